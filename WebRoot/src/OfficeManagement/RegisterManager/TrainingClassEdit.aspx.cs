/*
 * Backs the page that edits a training-class notice and its registration-receipt settings, and
 * exposes AjaxPro methods that the browser script calls directly. On the first load, Page_Load
 * reads the numeric "id" query value and either fills the form from the stored record or fills it
 * with defaults. setData fills the form by calling GetClassTypeHtml, BindReportPrint and
 * BindAttach in turn. Save writes the notice to WEB_Resource, by update or by insert, and then
 * stores the receipt options under the ResourceId that results. Grid, Delete and
 * InsertUpdateClasses manage the course rows through TrainingClass and return escaped text that
 * the client script parses.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BelleRia;
using RegisterManagerLib;
using BelleRia.Entities;
using BelleRia.Ado;
using BelleRia.Base;
using System.IO;
using AjaxPro;
using System.Text;
using Microsoft.JScript;
using WebRoot.SystemManager.system;
using HumanResourceLib.Recruitting;
using Grove.ORM;


namespace WebRoot.OfficeManagement.RegisterManager
{
    public partial class TrainingClassEdit : BasePage
    {
        /// <summary>
        /// Shared by setData, which loads the record by id into it and reads columns through
        /// fieldByName, and by Save, which asks it for the highest business id when a new row is
        /// inserted.
        /// </summary>
        Resource rs = new Resource();
        /// <summary>
        /// Set only by BindReportPrint when the stored receipt settings carry a positive ViewDept
        /// value; otherwise it stays null.
        /// </summary>
        protected string hidViewDeptID;
        /// <summary>
        /// These are the default receipt names. clearData may replace them based on the company id,
        /// while BindReportPrint writes stored names straight into the text boxes instead.
        /// </summary>
        protected string CurReportName = "培训报名回执表";
        protected string PerReportName = "培训报名回执表";

        /// <summary>
        /// 培训班ID
        /// </summary>
        private long KeyID
        {
            // Gives the training-class record id from the query string, with 0 standing for "new
            // record".
            get
            {
                long id = 0;
                // TryParse leaves id at 0 when the value is missing or not a number, so "?id=abc"
                // gives 0 and Page_Load treats the page as a new entry.
                long.TryParse(Request.QueryString["id"], out id);
                return id;
            }
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration lets client script call the [AjaxMethod] members of this page and of
            // DepartmentTree.
            Utility.RegisterTypeForAjax(typeof(TrainingClassEdit));
            Utility.RegisterTypeForAjax(typeof(DepartmentTree));

            // Data is loaded only on the first request; on postbacks the controls keep what the
            // user entered.
            if (!IsPostBack)
            {
                // Keeps the session user id in ViewState across round trips.
                ViewState["userID"] = getSession("userid").ToString();

                // A positive id means an existing notice is being edited; anything else starts a
                // blank form.
                if (this.KeyID > 0)
                {
                    setData();
                }
                else
                {
                    clearData();
                }
            }
        }

        /// <summary>
        /// 获取培训班类型
        /// </summary>
        /// <returns></returns>
        private string GetClassTypeHtml(string checkedValue)
        {
            // Builds a radio-button group from the class-type parameter rows. ParamValueID becomes
            // both the value and the id suffix, and ParamValueName becomes the label; only the
            // option whose id equals checkedValue is checked, so an empty checkedValue checks
            // none.
            StringBuilder sb = new StringBuilder();
            //判断是否选中，选中则显示添加
            SystemParamValue spv = new SystemParamValue();
            //类型表      
            DataTable dt;
            // Reads the options from the system parameter group with this fixed id.
            dt = spv.queryParam(10604534);

            int i = 0;
            foreach (DataRow r in dt.Rows)
            {
                // The comparison is an exact string match on ParamValueID.
                string chkState = r["ParamValueID"].ToString() == checkedValue ? "checked=\"checked\"" : "";
                sb.AppendLine("<input type=\"radio\"  id=\"ckbClassType_" + r["ParamValueID"].ToString() + "\" value='" + r["ParamValueID"].ToString() + "' class=\"Null\" name=\"ckbClassType\" " + chkState + " >");
                sb.AppendLine("<label for=\"ckbClassType_" + r["ParamValueID"].ToString() + "\">" + r["ParamValueName"].ToString() + "</label>");
                i++;
                // Since i equals 4 only once, a single break follows the fourth option: 7 options
                // render as 4 then 3, and 10 options as 4 then 6.
                if (i == 4)
                {
                    sb.AppendLine("<br/>");
                }
            }

            return sb.ToString();

        }

        /// <summary>
        /// 重置数据
        /// </summary>
        protected override void clearData()
        {
            // Puts the form into its new-record state.
            Content.Value = "";
            // The three date fields default to today's date in yyyy-MM-dd form.
            txtPublicDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
            txtStartDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
            txtCourseStartDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
            // Pre-selects the class type whose ParamValueID is "1", if such an option exists.
            litClassType.Text = this.GetClassTypeHtml("1");

            // The company id chooses the receipt names. For 165 the company and personal names
            // differ; for the other two ids listed both names get the same text; any other company
            // keeps the field defaults.
            int companyId = new SystemCompany().CompanyID;
            if (companyId == 125)
            {
                PerReportName = CurReportName = "样例市项目经理培训报名表";
            }
            else if (companyId == 76)
            {
                PerReportName = CurReportName = "样例进修中心报名表";
            }
            else if (companyId == 165)
            {
                CurReportName = "企业报名表";
                PerReportName = "个人报名表";
            }

            // The text boxes get whatever names the branches above left in place.
            txtCompanyReportName.Text = CurReportName;
            txtPersonalReportName.Text = PerReportName;
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        protected override void setData()
        {
            // Fills the form for an existing notice; it reads from the TrainingClass query, the rs
            // resource record, the receipt settings and the file table.
            if (this.KeyID > 0)
            {
                TrainingClass entity = new TrainingClass();
                // Only the first returned row supplies the class type; with no rows the type is
                // empty and no radio button is checked.
                DataTable dtClass = entity.Query(" and a.resourceID=" + KeyID);
                string classType = dtClass.Rows.Count > 0 ? dtClass.Rows[0]["TrainingClassType"].ToString() : "";
                litClassType.Text = this.GetClassTypeHtml(classType);
                // The form is filled only when the lookup returns a row; otherwise the controls
                // keep their markup defaults.
                rs.findById(KeyID.ToString());
                if (rs.Datatable != null && rs.Datatable.Rows.Count > 0)
                {
                    // Keeps the record id in the page so Save can tell an update from an insert.
                    this.hidID.Value = this.KeyID.ToString();
                    this.hidResourceId.Value = PublicFuction.CNullToStr(rs.fieldByName("ResourceId"));
                    this.Content.Value = PublicFuction.CNullToStr(rs.fieldByName("content"));
                    this.txtTitle.Text = PublicFuction.CNullToStr(rs.fieldByName("title"));
                    this.txtCourseStartDate.Value = PublicFuction.CNullToDate(rs.fieldByName("CourseStartDate")).ToString("yyyy-MM-dd");
                    this.txtStartDate.Value = PublicFuction.CNullToDate(rs.fieldByName("StartDate")).ToString("yyyy-MM-dd");
                    this.txtPublicDate.Value = PublicFuction.CNullToDate(rs.fieldByName("PublicDate")).ToString("yyyy-MM-dd");
                    this.txtValidDays.Text = rs.fieldByName("LimitDay").ToString();
                    this.txtFromBy.Text = PublicFuction.CNullToStr(rs.fieldByName("fromBy"));
                    // The raw FileId text goes to the hidden field, which Save later parses with
                    // Int64.Parse; the parsed copy below is used to bind the attachments.
                    this.hidFileID.Value = rs.fieldByName("FileId").ToString();
                    long fileId = PublicFuction.CStrToInt64(rs.fieldByName("FileId").ToString());
                    this.txtKeywords.Value = rs.fieldByName("keywords").ToString();
                    // Each radio button is checked only on an exact "0" or "1"; any other value
                    // leaves both unchecked.
                    this.rdoIsRadioTrainingClass_0.Checked = rs.fieldByName("IsRadioTrainingClass").ToString() == "0";
                    this.rdoIsRadioTrainingClass_1.Checked = rs.fieldByName("IsRadioTrainingClass").ToString() == "1";
                    // Receipt settings are keyed by ResourceId, not by the row id used in the
                    // query string.
                    this.BindReportPrint(PublicFuction.CNullToInt64(rs.fieldByName("ResourceId")));
                    this.BindAttach(fileId);
                }
            }
        }

        /// <summary>
        /// 绑定报名回执表列表
        /// </summary>
        /// <param name="resourceId"></param>
        private void BindReportPrint(long resourceId)
        {
            // Copies the stored receipt-print options into the form controls, using only the first
            // returned row; when there are no rows, nothing changes.
            MemberRegister memberRegister = new MemberRegister();
            DataTable reportPrint = memberRegister.GetReportPrint(resourceId);

            if (reportPrint.Rows.Count > 0)
            {
                // Only a positive department id triggers the lookup, and the department's
                // AncestorName fills txtViewDept; the box is set empty when the lookup returns no
                // row.
                long viewDept = reportPrint.Rows[0]["ViewDept"] != null ? PublicFuction.CStrToInt64(reportPrint.Rows[0]["ViewDept"].ToString()) : -1;
                if (viewDept > 0)
                {
                    DataTable depTable = new SystemDepartment().findDepName(viewDept.ToString());
                    this.hidViewDeptID = viewDept.ToString();
                    this.txtViewDept.Text = depTable.Rows.Count > 0 ? depTable.Rows[0]["AncestorName"].ToString() : "";
                }
                txtCompanyReportName.Text = reportPrint.Rows[0]["CompanyReportName"].ToString();
                txtPersonalReportName.Text = reportPrint.Rows[0]["PersonalReportName"].ToString();
                // Flag columns use "1" for checked; the radio pairs map "0" to the _0 control and
                // "1" to the _1 control.
                ckbPrintPaged.Checked = reportPrint.Rows[0]["PrintPaged"].ToString() == "1";
                rdoIsShowHotel_0.Checked = reportPrint.Rows[0]["IsShowHotel"].ToString() == "0";
                rdoIsShowHotel_1.Checked = reportPrint.Rows[0]["IsShowHotel"].ToString() == "1";
                rdoIsShowCerMailAddr_0.Checked = reportPrint.Rows[0]["IsShowCerMailAddr"].ToString() == "0";
                rdoIsShowCerMailAddr_1.Checked = reportPrint.Rows[0]["IsShowCerMailAddr"].ToString() == "1";

                rdHotelDateModify_0.Checked = reportPrint.Rows[0]["HotelDateModify"].ToString() == "0";
                rdHotelDateModify_1.Checked = reportPrint.Rows[0]["HotelDateModify"].ToString() == "1";
                rdIsHotelFeeUnion_0.Checked = reportPrint.Rows[0]["IsHotelFeeUnion"].ToString() == "0";
                rdIsHotelFeeUnion_1.Checked = reportPrint.Rows[0]["IsHotelFeeUnion"].ToString() == "1";
                rdoStudentType1.Checked = reportPrint.Rows[0]["StudentType"].ToString() == "1";
                rdoStudentType2.Checked = reportPrint.Rows[0]["StudentType"].ToString() == "2";
                rdoStudentType3.Checked = reportPrint.Rows[0]["StudentType"].ToString() == "3";

                // The mapping here runs opposite to the control numbering: "2" checks
                // rdoMemberType1, "1" checks rdoMemberType2 and "0" checks rdoMemberType3.
                rdoMemberType1.Checked = reportPrint.Rows[0]["MemberType"].ToString() == "2";
                rdoMemberType2.Checked = reportPrint.Rows[0]["MemberType"].ToString() == "1";
                rdoMemberType3.Checked = reportPrint.Rows[0]["MemberType"].ToString() == "0";

                txtWarmTips.Value = reportPrint.Rows[0]["WarmTips"].ToString();
                // PayModeShow is read as a string of flags where character n being '1' checks
                // ckbPayModeShow_n; for example, "1010" checks _0 and _2. The first four
                // characters are read, so the stored value is expected to hold at least four.
                string payModeShow = reportPrint.Rows[0]["PayModeShow"].ToString();
                ckbPayModeShow_0.Checked = payModeShow.Substring(0, 1) == "1";
                ckbPayModeShow_1.Checked = payModeShow.Substring(1, 1) == "1";
                ckbPayModeShow_2.Checked = payModeShow.Substring(2, 1) == "1";
                ckbPayModeShow_3.Checked = payModeShow.Substring(3, 1) == "1";

                // Agency ids go into a hidden field for the round trip, and the names go into a
                // span for display.
                hidAgencyIds.Value = reportPrint.Rows[0]["AgencyIds"].ToString();
                spnAgencyNames.InnerText = reportPrint.Rows[0]["AgencyNames"].ToString();

            }


        }

        /// <summary>
        /// 附件绑定
        /// </summary>
        /// <param name="fileId"></param>
        private void BindAttach(long fileId)
        {
            // Binds the attachment repeater after adding two computed columns to each file row.
            SystemFile sf = new SystemFile();
            DataTable attachTable = sf.QueryFile(fileId);
            string serverFolder = Request.PhysicalApplicationPath;
            // The columns must exist before the loop assigns to them.
            attachTable.Columns.Add("serverurl");
            attachTable.Columns.Add("serverFileName");
            foreach (DataRow r in attachTable.Rows)
            {
                string url = r["url"].ToString();
                // serverurl is the URL-encoded physical application path joined with the stored
                // relative url.
                r["serverurl"] = Server.UrlEncode(serverFolder + url);
                // Takes the text after the last backslash, so "upload\\a\\b.doc" gives "b.doc"; a
                // url without a backslash makes LastIndexOf return -1 and keeps the whole string.
                r["serverFileName"] = url.Substring(url.LastIndexOf('\\') + 1);

            }
            rptAttach.DataSource = attachTable;
            rptAttach.DataBind();
        }


        /// <summary>
        /// 将培训班模板信息转化成sql语句
        /// </summary>
        /// <param name="trainingClasses"></param>
        private String ConvertToAllInsertSql(String trainingClasses, String dbTableName)
        {
            // Splits the text into records on '№' and joins one insert statement per record, each
            // ending in a newline.
            String result = string.Empty;
            string[] trainingClass = trainingClasses.Split('№');
            foreach (string classinfo in trainingClass)
            {
                result += ConvertToOneInsertSql(classinfo, dbTableName);
            }
            return result;
        }
        /// <summary>
        /// 将一条培训班信息转化成sql语句
        /// </summary>
        private String ConvertToOneInsertSql(String trainingClass, String dbTableName)
        {
            // Cells are split on '§' and each cell on '∝' into a column and a value; any cell
            // without exactly one '∝' is skipped.
            string[] cells = trainingClass.Split('§');
            string cols = string.Empty;
            string values = string.Empty;
            // count only marks that the first accepted pair has been written, so commas go between
            // later pairs.
            int count = 0;
            foreach (string cell in cells)
            {
                string[] item = cell.Split('∝');
                if (item.Length == 2)
                {
                    if (count == 0)
                    {
                        cols += item[0];
                        values += item[1];
                        count++;
                    }
                    else
                    {
                        cols += "," + item[0];
                        values += "," + item[1];
                    }
                }
            }
            // Values go in as given, so "A∝1§B∝'x'" with table T produces "insert into T (A,B)
            // values(1,'x')". A record with no valid cells yields empty column and value lists.
            return "insert into " + dbTableName + " (" + cols + ") values(" + values + ")  \n";

        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="id"></param>
        /// <param name="resourceId"></param>
        /// <param name="userId"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="pucblicDate"></param>
        /// <param name="fromBy"></param>
        /// <param name="startDate"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Save(string id, string resourceId, string userId, string title, string content,
            string pucblicDate, string courseStartDate, string fromBy, string startDate, string limitDay, string fileId,
            byte isRadioTrainingClass, string keywords,
            string companyReportName, string personalReportName, int printPaged, int isShowHotel, int hotelDateModify,
            int isHotelFeeUnion, string warmTips, string payModeShow, int studentType, string agencyIds, string agencyNames, int memberType, string ViewDeptID,string IsShowCerMailAddr)
        {
            // The userId argument is ignored and replaced by the session user id.
            userId = getSession("userid").ToString();

            string operateInfo = "";

            // The factory is used only on the insert path.
            EntityFactory ef = new EntityFactory(SysConfig.ConnectionString);
            try
            {
                #region MyRegion

                // The hashtable supplies the columns for the generated UPDATE, and wr carries the
                // same values for the insert path; when a column is added, both must be kept in
                // step.
                Hashtable ht = new Hashtable();
                ht.Add("State", 1);
                ht.Add("TypeId", 1);
                ht.Add("KindId", "10600101");
                ht.Add("Title", title);
                ht.Add("Content", content);
                ht.Add("Keywords", keywords);
                ht.Add("CreateBy", userId);
                ht.Add("CourseStartDate", courseStartDate);
                ht.Add("PublicDate", pucblicDate);
                ht.Add("StartDate", startDate);
                ht.Add("LimitDay", limitDay);
                ht.Add("FromBy", fromBy);
                // Int64.Parse throws on an empty or non-numeric fileId or resourceId; the catch
                // below then returns the message text.
                ht.Add("FileId", Int64.Parse(fileId));
                ht.Add("ResourceId", Int64.Parse(resourceId));
                #endregion

                EWebResource wr = new EWebResource();
                // A missing or non-numeric id parses to 0, which selects the insert branch.
                wr.ID = PublicFuction.CStrToInt64(id);
                wr.ResourceId = Int64.Parse(resourceId);
                wr.TypeId = 1;
                wr.State = 1;
                //10600101为培训通知，类型为1
                wr.KindId = "10600101";
                wr.Title = title;
                wr.Content = content;
                wr.Keywords = keywords;
                wr.CreateBy = userId;
                wr.PublicDate = PublicFuction.CStrToDate(pucblicDate);
                wr.StartDate = PublicFuction.CStrToDate(startDate);
                wr.LimitDay = PublicFuction.CStrToInt(limitDay);
                wr.FromBy = fromBy;
                wr.FileId = Int64.Parse(fileId);
                // The course start date is set on the entity only when one was supplied.
                if (!string.IsNullOrWhiteSpace(courseStartDate))
                    wr.CourseStartDate = PublicFuction.CStrToDate(courseStartDate);
                // An existing row is updated through SQL built from the hashtable and keyed by id;
                // on this path ResourceId comes from the client.
                if (wr.ID > 0)
                {
                    string UpdateSQL = PublicFunction.GetUpdateSql(ht, "WEB_Resource", PublicFuction.CStrToInt64(id));
                    BelleRia.DataSource.Execute(UpdateSQL, (ParameterList)null);
                }
                else
                {
                    // A new row gets ViewState 0 and the next business id: if the current maximum
                    // is 120, ResourceId becomes 121.
                    wr.ViewState = 0;
                    wr.ResourceId = rs.getMaxBusinessId() + 1;
                    ef.Insert(wr);
                }
                // The reply starts as "ID$ResourceId$". If a later step fails, the error text
                // follows the last '$', so the client can still read the ids.
                operateInfo = wr.ID + "$" + wr.ResourceId + "$";

                MemberRegister memberRegister = new MemberRegister();
                // Receipt options, including isRadioTrainingClass, are saved under the ResourceId
                // settled above, so this call must come after the resource write.
                memberRegister.UpdateReportPrint(wr.ResourceId, isRadioTrainingClass, companyReportName, personalReportName,
                     printPaged, isShowHotel, hotelDateModify, isHotelFeeUnion, warmTips, payModeShow, studentType, agencyIds, agencyNames, memberType, ViewDeptID,IsShowCerMailAddr);
            }
            catch (Exception e)
            {
                // Appending rather than replacing keeps any ids already written in front of the
                // message.
                operateInfo += new PublicFrame().GetReplacedMessage(e.Message);
            }
            // The reply is escaped so client script can unescape it.
            return GlobalObject.escape(operateInfo);
        }

        /// <summary>
        ///ajax删除一个附件
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.None)]
        public string DeleteOneFile(string FilePath, string id)
        {
            string operateInfo = "";
            try
            {
                // Both the base folder and the requested path are normalised with GetFullPath,
                // which resolves ".." segments. The file is removed only when the resolved path
                // still starts with the base folder and the file exists.
                string baseFolder = Path.GetFullPath(Server.MapPath("/") + "upload\\contractMamager\\");
                FilePath = Path.GetFullPath(baseFolder + FilePath);
                if (FilePath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) && File.Exists(FilePath))
                    File.Delete(FilePath);
                SystemFile file = new SystemFile();
                // The file record is deleted by id even when no disk file was removed; a
                // non-numeric id throws and comes back as the message.
                file.del(long.Parse(id));
            }
            catch (Exception e)
            {
                operateInfo = new PublicFrame().GetReplacedMessage(e.Message);

            }
            // An empty reply means success.
            return GlobalObject.escape(operateInfo);
        }

        /// <summary>
        /// 培训课程表格
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder PageString = new StringBuilder();
            // A page size of zero or less falls back to 20, and the page number is moved from
            // 1-based to 0-based and floored at 0.
            PageSize = (PageSize <= 0 ? 20 : PageSize);
            CurrentPage--;//当前页码；
            CurrentPage = (CurrentPage < 0 ? 0 : CurrentPage);
            TrainingClass entity = new TrainingClass();
            DataTable dt = entity.Query(PublicFrame.FormatCondition(Condition));
            // When the query returns no table, the reply holds a Count of 0 with no items.
            if (dt == null)
            {
                PageString.Append("<TABLE>");
                PageString.Append("<Count>0</Count>");
                PageString.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
                PageString.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
                PageString.Append("</TABLE>");
                return GlobalObject.escape(PageString.ToString());
            }
            // A start beyond the row count is clamped to the start of the last partial page. With
            // 45 rows, size 20 and page index 3, 60 is greater than 45, so first is 45 - 5 = 40
            // and rows 40 to 44 are shown. With exactly 40 rows, first becomes 40 and the page is
            // empty. The CurrentPage echoed in the reply is not adjusted.
            int first = CurrentPage * PageSize > dt.Rows.Count ? dt.Rows.Count - dt.Rows.Count % PageSize : CurrentPage * PageSize;
            // The end index is capped at the row count.
            int end = first + PageSize > dt.Rows.Count ? dt.Rows.Count : first + PageSize;
            // The reply is an XML-like TABLE holding Count, PageSize, CurrentPage and one Item per
            // row. Element names serve as column slots for the client grid; for example,
            // StudyPlace carries the price inputs.
            PageString.Append("<TABLE>");
            PageString.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
            PageString.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            PageString.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            for (int i = first; i < end; i++)
            {
                PageString.Append("<Item>");
                PageString.Append("<ID CLASS=\"Col0\" CID=\"" + dt.Rows[i]["ID"].ToString() + "\">");
                // The editable HTML inputs are wrapped in CDATA so they can sit inside the XML.
                PageString.Append("<![CDATA[\n");
                PageString.Append("<input type=\"hidden\" id=\"ID\" name=\"ID\" Value=\"" + dt.Rows[i]["ID"].ToString() + "\" />");
                PageString.Append("<input type=\"text\" style=\"width:20px;\" id=\"OrderID\" name=\"OrderID\" Value=\"" + dt.Rows[i]["OrderID"].ToString() + "\" />");
                PageString.Append("\n]]></ID>");

                PageString.Append("<TrainingClassName><![CDATA[\n");
                PageString.Append("<textarea id=\"txtTrainingClassName\" name=\"TrainingClassName\" style=\"width:100%;\" cols=\"20\" rows=\"1\">" + dt.Rows[i]["TrainingClassName"].ToString() + "</textarea>");
                PageString.Append("\n]]></TrainingClassName>");

                PageString.Append("<StudyPlace><![CDATA[\n");
                PageString.Append("非会员价 <input type=\"text\" id=\"txtPrice\" name=\"Price\" style=\"width:40px;\"  value=\"" + dt.Rows[i]["Price"].ToString() + "\"  />  <br/>");
                PageString.Append("会&nbsp;员&nbsp;价 <input type=\"text\" id=\"txtDiscountPrice\" name=\"DiscountPrice\"  style=\"width:40px;\"  value=\"" + dt.Rows[i]["DiscountPrice"].ToString() + "\"  /><br/>");
                PageString.Append("住宿费单人间 <input type=\"text\" id=\"txtHotelPrice\" name=\"HotelPrice\" style=\"width:40px;\"  value=\"" + dt.Rows[i]["HotelPrice"].ToString() + "\"  /><br/>");
                PageString.Append("住宿费双人间 <input type=\"text\" id=\"txtHotelPrice2\" name=\"HotelPrice2\" style=\"width:40px;\"  value=\"" + dt.Rows[i]["HotelPrice2"].ToString() + "\"  /><br/>");
                PageString.Append("住宿人员餐费 <input type=\"text\" id=\"txtHotelMealsPrice\" name=\"HotelMealsPrice\" style=\"width:40px;\"  value=\"" + dt.Rows[i]["HotelMealsPrice"].ToString() + "\"  /><br/>");
                PageString.Append("非住宿餐费 <input type=\"text\" id=\"txtLunchPrice\" name=\"lunchPrice\" style=\"width:40px;\"  value=\"" + dt.Rows[i]["lunchPrice"].ToString() + "\"  /><br/>");
                PageString.Append("\n]]></StudyPlace>");

                PageString.Append("<QuestionKind><![CDATA[\n");
                PageString.Append("餐数<input type=\"text\" id=\"txtMealsCount\" name=\"MealsCount\" style=\"width:30px;\"  value=\"" + dt.Rows[i]["MealsCount"].ToString() + "\"  />  <br/>");
                PageString.Append("住宿<input type=\"text\" id=\"txtHotelCount\" name=\"HotelCount\"  style=\"width:30px;\"  value=\"" + dt.Rows[i]["HotelCount"].ToString() + "\"  /> <br/>");
                PageString.Append("人数<input type=\"text\" id=\"txtStudentCount\" name=\"StudentCount\" style=\"width:30px;\"  value=\"" + dt.Rows[i]["StudentCount"].ToString() + "\"  /> ");
                PageString.Append("\n]]></QuestionKind>");

                PageString.Append("<StudyDate><![CDATA[\n");
                // Status "0" checks the normal option and any other value checks the stopped
                // option; the group name carries the row index so each row's pair stays separate.
                if (dt.Rows[i]["Status"].ToString() == "0")
                {
                    PageString.Append(" <input id=\"rdYes\" name=\"Status" + i + "\" type=\"radio\" value=\"0\" checked=\"true\" />正常<br/>");
                    PageString.Append(" <input id=\"rdNo\" name=\"Status" + i + "\" type=\"radio\" value=\"1\" />停止");

                }
                else
                {
                    PageString.Append(" <input id=\"rdYes\" name=\"Status" + i + "\" type=\"radio\" value=\"0\" />正常<br/>");
                    PageString.Append(" <input id=\"rdNo\" name=\"Status" + i + "\" type=\"radio\" value=\"1\" checked=\"true\"  />停止");

                }
                PageString.Append("\n]]></StudyDate>");


                PageString.Append("<ClassHour><![CDATA[\n");
                PageString.Append("时间 <input type=\"text\" id=\"KindCount\" name=\"StudyDate\" style=\"width:120px;\"  value=\"" + dt.Rows[i]["StudyDate"].ToString() + "\"  /><br/>");
                PageString.Append("地点 <input type=\"text\" id=\"KindCount\" name=\"StudyPlace\" style=\"width:120px;\"  value=\"" + dt.Rows[i]["StudyPlace"].ToString() + "\"  /><br/>");
                PageString.Append("联系 <input type=\"text\" id=\"KindCount\" name=\"StudyLink\" style=\"width:120px;\"  value=\"" + dt.Rows[i]["StudyLink"].ToString() + "\"  />");
                PageString.Append("\n]]></ClassHour>");


                PageString.Append("<Price><![CDATA[\n");
                // Date input ids carry the row index i, so each WdatePicker bound points at its
                // partner field in the same row: a begin date is capped by its end date, and an
                // end date starts no earlier than its begin date.
                PageString.Append("本地 <input type=\"text\" style=\"width:80px;\" id=\"txtRegisterBeginDate" + i.ToString() + "\"   name=\"RegisterBeginDate\"  value=\"" + PublicFuction.CNullToDate(dt.Rows[i]["RegisterBeginDate"], "yyyy-MM-dd") + "\" class=\"DTB Wdate\" onfocus=\"WdatePicker({maxDate:'#F{$dp.$D(\\'txtRegisterEndDate" + i.ToString() + "\\');}'})\" />");
                PageString.Append("结束 <input type=\"text\" style=\"width:80px;\" id=\"txtRegisterEndDate" + i.ToString() + "\"  name=\"RegisterEndDate\"  value=\"" + PublicFuction.CNullToDate(dt.Rows[i]["RegisterEndDate"], "yyyy-MM-dd") + "\" class=\"DTB Wdate\"  onfocus=\"WdatePicker({minDate:'#F{$dp.$D(\\'txtRegisterBeginDate" + i.ToString() + "\\');}'})\" /><br/>");
                PageString.Append("外地 <input type=\"text\" style=\"width:80px;\" id=\"txtOutsideRegisterBeginDate" + i.ToString() + "\"  name=\"OutsideRegisterBeginDate\"  value=\"" + PublicFuction.CNullToDate(dt.Rows[i]["OutsideRegisterBeginDate"], "yyyy-MM-dd") + "\" class=\"DTB Wdate\"  onfocus=\"WdatePicker({maxDate:'#F{$dp.$D(\\'txtOutsideRegisterEndDate" + i.ToString() + "\\');}'})\" />");
                PageString.Append("结束 <input type=\"text\" style=\"width:80px;\" id=\"txtOutsideRegisterEndDate" + i.ToString() + "\"  name=\"OutsideRegisterEndDate\"  value=\"" + PublicFuction.CNullToDate(dt.Rows[i]["OutsideRegisterEndDate"], "yyyy-MM-dd") + "\" class=\"DTB Wdate\"  onfocus=\"WdatePicker({minDate:'#F{$dp.$D(\\'txtOutsideRegisterBeginDate" + i.ToString() + "\\');}'})\" /><br/>");
                PageString.Append("说明 <input type=\"text\" id=\"KindCount\" name=\"RegisterEndDateContent\" style=\"width:190px;\"  value=\"" + dt.Rows[i]["RegisterEndDateContent"].ToString() + "\"  /><br/>");
                PageString.Append("\n]]></Price>");

                PageString.Append("<DiscountPrice><![CDATA[\n");
                PageString.Append("开始 <input type=\"text\"  style=\"width:80px;\" id=\"txtTrainingBeginDate" + i.ToString() + "\"   name=\"TrainingBeginDate\" value=\"" + PublicFuction.CNullToDate(dt.Rows[i]["TrainingBeginDate"], "yyyy-MM-dd") + "\"  class=\"DTB Wdate\" onfocus=\"WdatePicker({maxDate:'#F{$dp.$D(\\'txtTrainingEndDate" + i.ToString() + "\\');}'})\" /><br/>");
                PageString.Append("结束 <input type=\"text\"  style=\"width:80px;\" id=\"txtTrainingEndDate" + i.ToString() + "\"   name=\"TrainingEndDate\" value=\"" + PublicFuction.CNullToDate(dt.Rows[i]["TrainingEndDate"], "yyyy-MM-dd") + "\" class=\"DTB Wdate\" onfocus=\"WdatePicker({minDate:'#F{$dp.$D(\\'txtTrainingBeginDate" + i.ToString() + "\\');}'})\" /><br/>");
                // The textarea shows the content between its tags, which is where it displays the
                // text; the value attribute does not do that.
                PageString.Append("说明 <textarea  id=\"KindCount\"  name=\"TrainingEndDateContent\"  style=\"width:80px;\"  value=\"" + dt.Rows[i]["TrainingEndDateContent"].ToString() + "\" >" + dt.Rows[i]["TrainingEndDateContent"].ToString() + "</textarea><br/>");
                PageString.Append("\n]]></DiscountPrice>");

                PageString.Append("<RegisterBeginDate><![CDATA[\n");
                PageString.Append("<textarea id=\"txtRemark\" name=\"Remark\"  style=\"width:100%;\" cols=\"20\" rows=\"1\">" + dt.Rows[i]["Remark"].ToString() + "</textarea>");
                PageString.Append("\n]]></RegisterBeginDate>");

                PageString.Append("<DifficultyLevel CLASS=\"ColC\"><![CDATA[\n");
                // The link only calls the client Del function; server-side removal goes through
                // Delete.
                PageString.Append("<a href=\"javascript:void(0);\" onclick=\"Del(this);\">删除</a>");
                PageString.Append("\n]]></DifficultyLevel>");
                PageString.Append("</Item>");


            }
            PageString.Append("</TABLE>");
            return GlobalObject.escape(PageString.ToString());
        }


        /// <summary>
        /// 删除培训课程
        /// </summary>
        /// <param name="IDList">ID称以逗号隔开的字符串，前后以逗号相连，以便于比较</param>
        /// <returns>服务器返回的结果</returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Delete(string IDList)
        {
            // Rebuilds the list with each non-empty piece parsed to a long, so ",5,7," becomes
            // "-1,5,7"; the leading -1 keeps the list non-empty when no ids are given.
            string[] strIDList = IDList.Split(',');
            string newIDList = "-1";
            foreach (string ID in strIDList)
            {
                if (!string.IsNullOrEmpty(ID))
                {
                    newIDList += "," + PublicFuction.CStrToInt64(ID);
                }
            }
            if (strIDList.Length < 1)
            {
                return "";
            }

            TrainingClass entity = new TrainingClass();

            // Returns DeleteMore's result, escaped for the client.
            return GlobalObject.escape(entity.DeleteMore(newIDList));
        }

        /// <summary>
        /// 批量插入\更新培训课程
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string InsertUpdateClasses(string trainingClasses)
        {
            // Passes the raw batch text to InsertUpdateMore and returns only its Summary, escaped.
            TrainingClass entity = new TrainingClass();
            return GlobalObject.escape(entity.InsertUpdateMore(trainingClasses).Summary);

        }
    }
}
