/*
 * Builds a lodging report for one training class and exports it to Excel. On first load it fills
 * the registration-status checkboxes, the class dropdown and two date boxes that default to today.
 * A request with Action=Export calls GetExportDT, which filters registrations and adds one column
 * per day across the class dates, widened by configured days before and after. ExportExcel copies
 * the 15 fixed query columns under Chinese headers and appends the day columns by position.
 * DoExportExcel then streams an .xls file whose name ToHexString has percent-encoded.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.MeetingRegister.Report
{
    public class MemberRegisterHotelReportTrain : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnPrint;
        protected System.Web.UI.HtmlControls.HtmlSelect sContent;
        protected System.Web.UI.HtmlControls.HtmlInputText BeginDate;
        protected System.Web.UI.HtmlControls.HtmlInputText EndDate;
        protected System.Web.UI.WebControls.PlaceHolder MemberRegisterStatus;

        private string MenuID = "1060900515";

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.RegisterManager.Report.MemberRegisterReport));
            try
            {
                string Action = BelleRia.Base.PublicFuction.CNullToStr(Request["Action"]);
                // Export runs for any request carrying Action=Export, postback or not; otherwise
                // the controls are filled only on the first load.
                switch (Action)
                {
                    case "Export":
                        ExportExcel();
                        break;
                    default:

                        if (!Page.IsPostBack)
                        {
                            FillDataToCtrl();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown during export, ends as a popup message
                // instead of an error page.
                BelleRia.Base.PublicFuction.PopMsg(ex.Message);
            }
        }

        private void FillDataToCtrl()
        {
            BindDataMemberRegisterStatus();
            BindDataResource();
            BeginDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
            EndDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
        }
        private void BindDataMemberRegisterStatus()
        {
            //报名状态
            string sql = string.Format("select ParamValueName Label, ParamValue Value from System_ParamValue where ParamTypeID = '{0}' and ParamValue <> '0' order by ParamValue", 10400569);
            DataTable dtMemberRegisterStatus = new DataTable();
            BelleRia.DataSource.Query(sql, null, dtMemberRegisterStatus);
            for (int i = 0; i < dtMemberRegisterStatus.Rows.Count; i++)
            {
                DataRow dr = dtMemberRegisterStatus.Rows[i];
                string text = dr["Label"].ToString();
                string value = dr["Value"].ToString();
                // All boxes share the name MemberRegisterStatus, and the value suffix on each id
                // ties every label to its own checkbox.
                string html = "<input type=checkbox value=" + value + " name=MemberRegisterStatus id=MemberRegisterStatus" + value + " checked ><label for=MemberRegisterStatus" + value + ">" + text + "</label>";
                this.MemberRegisterStatus.Controls.Add(new System.Web.UI.LiteralControl(html));
            }
        }
        protected void BindDataResource()
        {
            // Each option shows the resource title followed by the class name in corner brackets,
            // with the newest publication first; the option value is the training class ID.
            String strSQL = $@"select b.ID,a.Title+'「'+b.TrainingClassName+'」' Title
                                    from  WEB_Resource a
                                    inner join Register_TrainingClass b on b.ResourceID=a.id
                                    where a.KindId='10600101' 
                                    order by a.PublicDate desc,b.ID desc";
            DataTable dt = new DataTable();

            BelleRia.DataSource.Query(strSQL.ToString(), null, dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sContent.Items.Add(new ListItem(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["Title"]), BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["ID"])));
            }
        }

        /// <summary>
        /// Returns one row per student registration for class ID. The optional filters are ignored
        /// when empty, and a dynamic set of per-day lodging columns comes after the 15 fixed
        /// columns.
        /// </summary>
        public DataTable GetExportDT(int ID, string Status, string BeginDate, string EndDate, string mTypes, string Hotels, string isWeChat)
        {
            var selActivityData = "";
            //查询培训班
            string strWhere = "";
            RegisterManagerLib.MemberRegister mr = new RegisterManagerLib.MemberRegister();
            // The day columns are added only if the class exists; otherwise the query returns just
            // the fixed columns.
            DataTable dtClass = mr.QueryTrainingClass(" And A.TrainingClassID=" + ID);
            if (dtClass != null && dtClass.Rows.Count > 0)
            {
                BelleRia.Ado.SystemParamValue spv = new BelleRia.Ado.SystemParamValue();
                int beforeDays = 0, afterDays = 0;
                // Keys "1" and "2" of this parameter give the days before and after the class; a
                // value that does not parse leaves 0.
                int.TryParse(spv.getParamValue("10704015", "1"), out beforeDays);
                int.TryParse(spv.getParamValue("10704015", "2"), out afterDays);
                var classStartTime = BelleRia.Base.PublicFuction.CStrToDate(dtClass.Rows[0]["TrainingBeginDate"].ToString()).AddDays(-beforeDays);
                var classEndTime = BelleRia.Base.PublicFuction.CStrToDate(dtClass.Rows[0]["TrainingEndDate"].ToString()).AddDays(afterDays);
                // Example: a class running from day B to day B+2, with 1 day before and 1 after,
                // spans B-1 to B+3, so 4+1 = 5 day columns are added.
                var days = (classEndTime - classStartTime).Days + 1;
                for (int i = 0; i < days; i++)
                {
                    var showColumnName = classStartTime.AddDays(i).ToString("yyyy-MM-dd");
                    var queryTime = classStartTime.AddDays(i).ToString("yyyyMMdd");
                    // Each day column is named yyyy-MM-dd and matches HotelDate as yyyyMMdd. The
                    // value comes from the student's IsHotel: 1, 3 or 5 give 1, 2 gives 0.5, and
                    // anything else gives NULL. When RegType is 4, the lookup is also narrowed to
                    // this student.
                    selActivityData += $" ,(select top 1(case when e.IsHotel=1 then 1 when e.IsHotel=2 then 0.5 when e.IsHotel=3 then 1 when e.IsHotel=5 then 1 else NULL end) from Register_Meeting_HotelList where MemberRegisterID=b.MemberRegisterID {(RegType == 4? "and TrainingClassStudentID =e.id" : "")}   and HotelDate='{queryTime}')'{showColumnName}'";
                }
            }
            if (!string.IsNullOrEmpty(isWeChat))
            {
                // "1" keeps members that have a wechatid; any other non-empty value keeps members
                // without one.
                strWhere += " and d.wechatid is " + (isWeChat == "1" ? "not" : "") + " null";
            }
            if (BeginDate != "")
                strWhere += " and a.RegisterDate >='" + BeginDate.Replace("'", "''") + "'";
            if (EndDate != "")
                strWhere += " and a.RegisterDate <='" + EndDate.Replace("'", "''") + " 23:59:59' ";
            if (Status != "")
                strWhere += " and a.Status in (" + ToNumberList(Status) + ")";

            if (mTypes != "")
                strWhere += "and d.memberType in(" + ToNumberList(mTypes) + ")";
            if (Hotels != "")
                strWhere += " and a.isHotel in(" + ToNumberList(Hotels) + ") ";
            strWhere += $@" and g.ID={ID}";

            // The ORDER BY is appended to the where text, so it must remain the last thing added
            // to strWhere.
            strWhere += " Order by a.RegisterID";
            // The day columns are inserted at {0}, after HotelName, so exactly 15 fixed columns
            // precede them; ExportExcel depends on that count.
            string strSQL = string.Format(@"select d.MemberName CompanyName,f.MemberName Name,f.Sex,f.Mobile,f.Phone,e.IsHotel
                            ,(case when f.JobTitle=0 then f.OtherJobTitle else  p2.ParamValueName  end) JobTitleName
                            ,(case when f.JobTitle=0 then f.OtherJobTitle else  p3.ParamValueName  end) JobTitleNameZzs
                            ,a.RegisterID,a.RegisterDate,h.Title,g.TrainingClassName,p1.ParamValueName StatusName
                            ,(case when e.IsHotel=1 then '标准单人间' when e.IsHotel=2 then '标准双人间(合)' when e.IsHotel=3 then '标准双人间(单)' when e.IsHotel=5 then '统一分配' else '不住宿' end)HotelDation
                            ,(select top 1 (case when e.IsHotel>0 then ISNULL(n.HotelName,'酒店设置错误') else NULL end) from Register_Meeting_HotelList m
                              left join  Register_Resource_MeetDatePlaces n on n.HotelID=m.HotelID and n.HotelDate=m.HotelDate where m.MemberRegisterID=b.MemberRegisterID and m.type=1 " + (RegType == 4? "and TrainingClassStudentID =e.id" : "") + @" )HotelName
                            {0}
                            from Register_MemberRegister a
                            inner join Register_MemberRegisterTrainingClass b on b.MemberRegisterID=a.ID
                            inner join Register_Member d on d.ID=a.MemberID
                            inner join Register_TrainingClassStudent e on e.MemberRegisterTrainingClassID=b.id
                            inner join Register_Member f on f.ID=e.MemberID
                            inner join Register_TrainingClass g on g.ID=b.TrainingClassID
                            inner join WEB_Resource h on h.id=g.ResourceID
                            Left Join System_ParamValue p1 on a.Status = p1.ParamValueID and p1.ParamTypeID = '10400569'
                            Left Join System_ParamValue p2 on f.JobTitle = p2.ParamValueID and p2.ParamTypeID = '10400501'
                            Left Join System_ParamValue p3 on f.JobTitle = p3.ParamValueID and p3.ParamTypeID = '107020'
                            where 1=1  {1} ", selActivityData, strWhere);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Turns a comma list into plain integers. For example, "1,'2', x" becomes "1,2". If no
        /// item parses, it returns "NULL", and IN (NULL) matches no rows.
        /// </summary>
        private static string ToNumberList(string values)
        {
            var numbers = new System.Collections.Generic.List<string>();
            foreach (string item in values.Split(','))
            {
                long number;
                if (long.TryParse(item.Trim().Trim('\''), out number))
                    numbers.Add(number.ToString());
            }
            return numbers.Count > 0 ? string.Join(",", numbers) : "NULL";
        }

        public void ExportExcel()
        {
            int Company = BasePage.CompanyID;
            int ID = BelleRia.Base.PublicFuction.CNullToInt(Request["ID"]);
            string Status = BelleRia.Base.PublicFuction.CNullToStr(Request["Status"]);
            string BeginDate = BelleRia.Base.PublicFuction.CNullToStr(Request["BeginDate"]);
            string EndDate = BelleRia.Base.PublicFuction.CNullToStr(Request["EndDate"]);
            string MemberType = BelleRia.Base.PublicFuction.CNullToStr(Request["MemberType"]);
            string IsHotel = BelleRia.Base.PublicFuction.CNullToStr(Request["IsHotel"]);
            string isWeChat = BelleRia.Base.PublicFuction.CNullToStr(Request["isWeChat"]);
            DataTable dt = GetExportDT(ID, Status, BeginDate, EndDate, MemberType, IsHotel, isWeChat);
            var dtColsList = new System.Collections.Generic.List<string>();
            // Index 15 is where the per-day columns start. Adding or removing a fixed column in
            // the query means changing this number.
            for (var colIndex = 15; colIndex < dt.Columns.Count; colIndex++)
            {
                dtColsList.Add(dt.Columns[colIndex].ColumnName);
            }

            //按照指定格式创建新的datatable
            DataTable dtNew = new DataTable();
            dtNew.Columns.Add("序号");
            dtNew.Columns.Add("报名号");
            dtNew.Columns.Add("姓名");
            dtNew.Columns.Add("性别");
            dtNew.Columns.Add("职位");
            dtNew.Columns.Add("手机号码");
            dtNew.Columns.Add("电话号码");
            dtNew.Columns.Add("报名单位");
            dtNew.Columns.Add("报名日期");
            dtNew.Columns.Add("报名状态");
            dtNew.Columns.Add("培训名称");
            dtNew.Columns.Add("报名主题");
            dtNew.Columns.Add("住宿意向");
            dtNew.Columns.Add("酒店名称");
            foreach (var item in dtColsList)
            {
                dtNew.Columns.Add(item);
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow rowNew = dtNew.NewRow();
                DataRow row = dt.Rows[i];
                // The sequence number is 1-based and follows the RegisterID order of the query.
                rowNew["序号"] = i + 1;
                rowNew["报名号"] = row["RegisterID"];
                rowNew["姓名"] = row["Name"];
                rowNew["性别"] = row["Sex"];
                // When CompanyID is 128, the job title comes from the lookup on parameter type
                // 107020; for any other company it comes from 10400501. Both fall back to
                // OtherJobTitle when JobTitle is 0.
                rowNew["职位"] = Company == 128 ? row["JobTitleNameZzs"] : row["JobTitleName"];
                rowNew["手机号码"] = row["Mobile"];
                rowNew["电话号码"] = row["Phone"];
                rowNew["报名单位"] = row["CompanyName"];
                rowNew["报名日期"] = row["RegisterDate"];
                rowNew["报名状态"] = row["StatusName"];
                rowNew["培训名称"] = row["TrainingClassName"];
                rowNew["报名主题"] = row["Title"];
                rowNew["住宿意向"] = row["HotelDation"];
                rowNew["酒店名称"] = row["HotelName"];
                foreach (var item in dtColsList)
                {
                    // Day columns keep their yyyy-MM-dd names, so source and target columns match
                    // by name.
                    rowNew[item]=row[item];
                }

                dtNew.Rows.Add(rowNew);
            }
            DoExportExcel("报名住宿明细" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls", dtNew);
        }
        private void DoExportExcel(string fileName, DataTable dt)
        {
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            Aspose.Cells.Worksheet worksheet = workbook.Worksheets[0];
            worksheet.Name = "人员住宿明细";
            Aspose.Cells.Cells cells = worksheet.Cells;
            // Header cells are styled before ImportDataTable writes the column names into row 0
            // and the data below them.
            Aspose.Cells.Style style = cells["A1"].GetStyle();//设置表头格式
            //表头背景为灰色
            style.Pattern = Aspose.Cells.BackgroundType.HorizontalStripe;
            style.ForegroundColor = System.Drawing.Color.Gray;
            style.BackgroundColor = System.Drawing.Color.Gray;
            //字体颜色为白色
            style.Font.Color = System.Drawing.Color.White;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                //生成表头单元格
                cells[0, i].SetStyle(style);
            }
            worksheet.Cells.ImportDataTable(dt, true, "A1");
            worksheet.AutoFitColumns();

            fileName = ToHexString(fileName);//解决下载乱码问题
            // The workbook is written straight into the HTTP response as an Excel download under
            // the encoded name.
            workbook.Save(fileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Default, this.Response);
        }

        /// <summary>   
        /// 在IE浏览器下导出文件名中文乱码的问题   
        /// 如果使用的Firefox浏览器，不存在           乱码的问题   
        /// 所以，想解决这个问题，两浏览器兼容！   
        /// </summary>   
        /// <param name="s"></param>   
        /// <returns></returns>
        public static string ToHexString(string s)
        {
            char[] charray = s.ToCharArray();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < charray.Length; i++)
            {
                // Only characters that NeedToEncode flags are replaced. For a name such as
                // "报名住宿明细….xls", each Chinese character becomes its UTF-8 bytes as %xx groups,
                // while the digits and ".xls" stay as they are.
                bool needToEncode = NeedToEncode(charray[i]);
                if (needToEncode)
                {
                    string strHex = ToHexString(charray[i]);
                    sb.Append(strHex);
                }
                else
                {
                    sb.Append(charray[i]);
                }
            }
            return sb.ToString();
        }

        private static bool NeedToEncode(char chr)
        {
            // Any character above 127 is encoded. ASCII letters, digits and the listed punctuation
            // pass through, and everything else, such as a space, is encoded too.
            string reservedChars = "$-_.+!*'(),@=&";
            if (chr > 127)
                return true;
            if (char.IsLetterOrDigit(chr) || reservedChars.IndexOf(chr) >= 0)
                return false;
            return true;
        }

        private static string ToHexString(char chr)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            byte[] encodedBytes = utf8.GetBytes(chr.ToString());
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                // Bytes are written in lowercase hex without zero-padding, so a byte below 0x10
                // produces a single hex digit after the %.
                sb.AppendFormat("%{0}", Convert.ToString(encodedBytes[i], 16));
            }
            return sb.ToString();
        }
    }
}
