/*
 * Serves an ASP.NET review page for credit declarations: Page_Load answers two form posts that
 * export data, and AjaxPro methods answer the page's scripts for the list, deletion, batch
 * approval, batch publishing and sending back for refilling. Every entry point takes the user from
 * the session, preferring WEBUserID over UserID, and reads roles and permissions through the
 * shared developBll helper; these lookups are repeated on each property read rather than cached.
 * Search conditions reach stored procedures as named parameters built by CreateParameter, while ID
 * lists are first reduced to numeric comma lists by ToSafeIdList and then joined into SQL text.
 * Grid returns an escaped XML page whose action links depend on role ids "1", "2" and "3" and on
 * the record's status text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;
using Aspose.Cells;
using System.Drawing;
using AjaxPro;
using RegisterManager.Activity;
using Microsoft.JScript;
using BelleRia;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.CreditManager
{
    public partial class Check : BasePage
    {
        /// <summary>
        /// Single helper instance used by the properties and methods below for role, permission,
        /// checker-name, logging and publishing calls.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();

        //检查角色
        protected string[] CheckRoleIdArr
        {
            // Each read calls GetRoleID again for the session user; nothing is cached, so Grid,
            // which reads this property several times per row, repeats the lookup every time. If
            // neither WEBUserID nor UserID is in the session, calling ToString on the null UserID
            // entry throws.
            get { return developBll.GetRoleID(Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString()); }
        }

        //系统用户Id
        protected string SysRoleId
        {
            // Feeds the four permission properties below; like CheckRoleIdArr it runs a fresh
            // lookup on every read.
            get { return developBll.SelectRoleId(Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString()); }
        }

        //删除权限
        public bool deletePower
        {
            get {
                // Any row returned for operation code "1" and the user's system role grants the
                // right; an empty table means false. The three properties below follow the same
                // pattern with codes "3", "4" and "2", and each read runs a new query.
                DataTable dt = developBll.SetCheckOperateDropdown("1",SysRoleId);
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else { return false; }
            }
        }

        //发布、取消发布权限
        public bool publishPower
        {
            get
            {
                DataTable dt = developBll.SetCheckOperateDropdown("3", SysRoleId);
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else { return false; }
            }
        }

        //取消发布权限
        public bool notPublishPower
        {
            get
            {
                DataTable dt = developBll.SetCheckOperateDropdown("4", SysRoleId);
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else { return false; }
            }
        }

        //导入权限
        public bool uploadPower
        {
            get
            {
                DataTable dt = developBll.SetCheckOperateDropdown("2", SysRoleId);
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else { return false; }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this type with AjaxPro so the client script can call the methods marked
            // AjaxMethod; it runs on every load, before the export branches, so the script proxy
            // is emitted even when no export is requested.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Check));
            String UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            // The posted method field picks an export; any other value, including null on a plain
            // GET, only renders the page.
            String method = Request.Form["method"];
            //导出
            if (method == "downMain")
            {
                string condition = Request.Form["condition"];
                ParameterList param = CreateParameter(condition);
                int areaLenth = GetAreaStr(UserID).Length;
                param.addParameter("@userId", SqlDbType.VarChar, 20, UserID);
                DataTable dt = new DataTable();
                // The stored procedure runs here only to test whether the condition matches
                // anything; the report itself is produced by the print page opened in a new
                // window, which receives the same condition in its query string.
                DataSource.RunProc("Credit_ExportMainInfo", param, dt);
                if (dt.Rows.Count > 0)
                {
                    // JavaScriptStringEncode escapes the condition so it cannot end the JavaScript
                    // string literal the URL is placed in.
                    Response.Write("<script type='text/javascript'>window.open('../MemberManager/CompanyMemberPrint_Rdlc.aspx?type=15&condition="+HttpUtility.JavaScriptStringEncode(condition)+"');</script>");
                }
                else
                {
                    Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
                }
            }else if (method == "downList")
            {
                string condition = Request.Form["condition"];
                // Parses the condition the same way as the main-info export and adds the user id,
                // so both exports filter identically.
                ParameterList param = CreateParameter(condition);
                param.addParameter("@userId", SqlDbType.VarChar, 20, UserID);
                DataTable dt = new DataTable();
                DataSource.RunProc("Credit_ExportProjectInfo", param, dt);
                if (dt.Rows.Count > 0)
                {
                    // Once the loop finishes, dealNum reads "1000", the same value as
                    // outportTotalNum; both labels are set before the workbook is written.
                    outportTotalNum.Text = "1000";
                    for (int i = 0; i < 1000; i++)
                    {
                        dealNum.Text = (i + 1).ToString();
                    }
                    
                    ToExcelFast(form1, dt, "申报项目明细表.xls");
                    // Ends the response so no page markup follows the Excel bytes that ToExcelFast
                    // has written; in ASP.NET, Response.End stops the request by throwing
                    // ThreadAbortException.
                    Response.End();
                }
                else
                {
                    Response.Write("<script type='text/javascript'>alert('没有查询到记录');</script>");
                }
            }

        }

        /// <summary>
        ///快速导出Excel表格，参数（Page前台页面对象，DataTable数据来源，文件名）
        /// </summary>
        public void ToExcelFast(System.Web.UI.HtmlControls.HtmlForm Cons, System.Data.DataTable dt, String FileName)
        {
            // Appends the extension unless ".xls" occurs after the first character, so "report"
            // becomes "report.xls" and "申报项目明细表.xls" is left unchanged.
            if (FileName.ToLower().IndexOf(".xls") <= 0)
                FileName = FileName + ".xls";
            Workbook workbook = new Workbook();//工作簿 
            Worksheet sheet = workbook.Worksheets[0];//工作表 
            sheet.Name = "sheet1";
            Cells cells = sheet.Cells;//单元格 

            //为标题设置样式
            int colLenth = dt.Columns.Count;
            int rowLenth = dt.Rows.Count;
            // The style is read from A1 before anything is written, changed to white 13-point text
            // on solid gray, and then applied to each header cell.
            Aspose.Cells.Style styleTitle = cells["A1"].GetStyle();

            styleTitle.Pattern = BackgroundType.Solid;
            styleTitle.ForegroundColor = System.Drawing.Color.Gray;
            styleTitle.BackgroundColor = System.Drawing.Color.Gray;
            styleTitle.Font.Color = System.Drawing.Color.White;

            styleTitle.Font.Size = 13;//文字大小

            //设置标题
            string[] titleArr = { "序号","企业名称","合同甲方名称","项目名称","合同起始日期","合同截止日期","项目所在省份","项目所在城市","项目所在区县","项目所在街道","联系地址","开发企业名称",
                                  "物业管理处主任（项目经理）","项目经理手机","当年物业费收缴率（%）","年物业费收入（万元）","收费方式（包干制、酬金制）","是否老旧小区",
                                  "是否保障性住房项目","业主委员会情况（已成立、筹备中、未成立）","项目编码","物业类型","建筑面积（万m2）","物业费标准（元/m2/月）","户数",
                                  "审核状态（通过、未通过）","项目填报时间"};


            // Writes the 27 titles into row 0, columns 0 to 26; the data loop below fills those
            // same column indexes.
            for (int j = 0; j < titleArr.Length; j++)
            {
                cells[0, j].PutValue(titleArr[j]);
                cells[0, j].SetStyle(styleTitle);
            }
            cells.SetRowHeight(0, 15); //设置行的高度，第一个是行号 
            // currentRow advances once per sheet row, not once per data row, because a project
            // with several property types takes several sheet rows.
            int currentRow = 1;//当前行
            int beginRow = 1;//相同角色名称开始行数据
            // beginRow and currenCompanyName follow runs of consecutive data rows with the same
            // CompanyName; beginRow holds the sheet row where the current run starts.
            string currenCompanyName = null;//前一个合同乙方企业名称

            // Indexed by the PropertyType attribute: index 0 is blank and 1 to 10 name the types,
            // so any value outside 0 to 10 throws IndexOutOfRangeException and aborts the export.
            string[] propertyArr = { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业"};
            // These lists decode numeric columns by position: CostType 1 becomes 包干制 and 2 becomes
            // 酬金制, while index 0 of the first three lists is blank; statusList starts at 0, so
            // status 0 is 未审核, 1 is 审核通过 and 2 is 审核未通过.
            List<string> chargeList = new List<string> { "", "包干制", "酬金制" };
            List<string> committeeList = new List<string> { "", "未成立", "已成立", "筹备中" };//业主委员会
            List<string> IsOldList = new List<string> { "", "否", "是" };//是否老旧小区
            List<string> statusList = new List<string> { "未审核", "审核通过", "审核未通过" };//审核状态

            //遍历数据体，插入单元格数据
            int idx = 1;
            // idx numbers data rows, not sheet rows, so a project spread over three property-type
            // rows has one serial number in column 0, and that cell is merged below.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drow = dt.Rows[i];//行数据
                //获取前后两行是否是同角色
                string nextRole = PublicFuction.CNullToStr(drow["CompanyName"]);
                // currentRow starts at 1 and only grows, so the currentRow > 0 test always holds;
                // a run starts at the first row and whenever CompanyName differs from the previous
                // row's.
                if (i == 0 || (currentRow > 0 && nextRole != currenCompanyName))
                {
                    beginRow = currentRow;
                }
                currenCompanyName = nextRole;

                cells[currentRow, 0].PutValue(idx);
                idx++;
                cells[currentRow, 1].PutValue(PublicFuction.CNullToStr(drow["FirmName"]));
                cells[currentRow, 2].PutValue(nextRole);
                cells[currentRow, 3].PutValue(PublicFuction.CNullToStr(drow["ProjectName"]));
                cells[currentRow, 4].PutValue(PublicFuction.CNullToStr(drow["ContractBeginDate"]));
                cells[currentRow, 5].PutValue(PublicFuction.CNullToStr(drow["ContractCloseDate"]));
                cells[currentRow, 6].PutValue(PublicFuction.CNullToStr(drow["Province"]));
                cells[currentRow, 7].PutValue(PublicFuction.CNullToStr(drow["City"]));
                cells[currentRow, 8].PutValue(PublicFuction.CNullToStr(drow["Area"]));
                cells[currentRow, 9].PutValue(PublicFuction.CNullToStr(drow["Street"]));
                cells[currentRow, 10].PutValue(PublicFuction.CNullToStr(drow["Address"]));
                cells[currentRow, 11].PutValue(PublicFuction.CNullToStr(drow["DevelopName"]));
                cells[currentRow, 12].PutValue(PublicFuction.CNullToStr(drow["ProjectPerson"]));
                cells[currentRow, 13].PutValue(PublicFuction.CNullToStr(drow["ProjectManagePhone"]));

                cells[currentRow, 14].PutValue(PublicFuction.CNullToStr(drow["CostPercent"]));
                cells[currentRow, 15].PutValue(PublicFuction.CNullToStr(drow["YearCapital"]));
                // Each decoded value is taken from a list index, so an integer beyond the list's
                // last index, for example a CostType of 3, throws.
                cells[currentRow, 16].PutValue(chargeList[PublicFuction.CNullToInt(drow["CostType"])]);
                cells[currentRow, 17].PutValue(IsOldList[PublicFuction.CNullToInt(drow["IsOld"])]);
                // IsSecurity is decoded with the same 否/是 list as IsOld.
                cells[currentRow, 18].PutValue(IsOldList[PublicFuction.CNullToInt(drow["IsSecurity"])]);
                cells[currentRow, 19].PutValue(committeeList[PublicFuction.CNullToInt(drow["QwnersCommittee"])]);
                cells[currentRow, 20].PutValue(PublicFuction.CNullToStr(drow["ProjectCode"]));
                //物业类型——name
                string sonProperty = PublicFuction.CNullToStr(drow["SonProperty"]);
                // A record with no SonProperty XML takes exactly one sheet row: columns 21 to 24
                // stay empty, status and date are written, and continue skips the merge step,
                // since nothing spans rows.
                if (string.IsNullOrEmpty(sonProperty))
                {
                    cells[currentRow, 25].PutValue(statusList[PublicFuction.CNullToInt(drow["status"])]);//审核状态
                    cells[currentRow, 26].PutValue(PublicFuction.CNullToStr(drow["CreateDate"]));//项目填报时间
                    currentRow++;
                    continue;
                }
                // SonProperty holds an XML fragment whose root's child elements each describe one
                // property type; text that is not well-formed XML throws and stops the export.
                XElement xElements = XElement.Parse(sonProperty);
                var xElementList = xElements.Elements();
                if (xElementList != null)
                {
                    foreach (XElement xItem in xElementList)
                    {
                        // PropertyType, buildArea and CostStandard must be present on every child,
                        // since a missing attribute makes .Value throw NullReferenceException;
                        // ProjectHomeNum is optional and becomes blank when absent. A root with no
                        // children writes no row here and leaves currentRow unchanged.
                        cells[currentRow, 21].PutValue(propertyArr[PublicFuction.CStrToInt(xItem.Attribute("PropertyType").Value)]);//物业类型
                        cells[currentRow, 22].PutValue(xItem.Attribute("buildArea").Value);//建筑面积
                        cells[currentRow, 23].PutValue(xItem.Attribute("CostStandard").Value);//物业费标准
                        cells[currentRow, 24].PutValue(xItem.Attribute("ProjectHomeNum") == null ? "" : xItem.Attribute("ProjectHomeNum").Value);//户数
                        // Status and date are repeated on each property row and then merged when
                        // the project spans several rows.
                        cells[currentRow, 25].PutValue(statusList[PublicFuction.CNullToInt(drow["status"])]);//审核状态
                        cells[currentRow, 26].PutValue(PublicFuction.CNullToStr(drow["CreateDate"]));//项目填报时间
                        currentRow++;
                    }
                    //合并同一项目的单元格
                    int mergeCount = xElementList.Count();
                    // Columns 0 to 20 and 25 to 26 are merged vertically across the project's
                    // rows, while the per-type columns 21 to 24 stay separate. Example: three
                    // children written at rows 5, 6 and 7 leave currentRow at 8, so startRow is 8
                    // - 3 = 5 and each merge covers rows 5 to 7.
                    if (mergeCount > 1)
                    {
                        int startRow = currentRow - mergeCount;
                        workbook.Worksheets[0].Cells.Merge(startRow, 0, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 1, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 2, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 3, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 4, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 5, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 6, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 7, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 8, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 9, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 10, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 11, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 12, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 13, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 14, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 15, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 16, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 17, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 18, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 19, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 20, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 25, mergeCount, 1);
                        workbook.Worksheets[0].Cells.Merge(startRow, 26, mergeCount, 1);
                    }
                }
            }

            // Runs after all data and merges are in place, so the column widths fit the final
            // contents.
            sheet.AutoFitColumns();//自动调整宽高

            // Uses the BelleRia.Tools.Excel conversion, not the ToHexString defined in this class,
            // to turn the file name into the download name given to Save.
            FileName = BelleRia.Tools.Excel.ToHexString(FileName);
            sheet.Name = "sheet1";

            DataTable dts = SheetToDataTable(true, sheet);

            // 直接输出
            workbook.Save(FileName, SaveType.OpenInExcel, FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
        }

        #region DataTable的拓展方法
        /// <summary>
        /// Sheet转为DataTable,目前实现只针对单表Sheet，不会考虑动态列表的情况，如果有,则会存在过长数据缺失，过短数据导致空表看不见数据的情况。所以要求我们的列表为固定动态
        /// </summary>
        /// <param name="hasTitle"></param>
        /// <param name="sheet"></param>
        /// <returns></returns>
        private DataTable SheetToDataTable(bool hasTitle, Worksheet sheet)
        {
            // MaxRow and MaxColumn are zero-based indexes of the last used cell; for the 27-column
            // export, MaxColumn is 26.
            int rowCount = sheet.Cells.MaxRow;//获取有效行数，等于最大数据的索引（最大数据索引从0开始有效行数从1开始，相差1）.
            int columnsCount = sheet.Cells.MaxColumn; //最大数据列的索引从0开始有效行数从1开始，索引相差1

            DataTable result = new DataTable();
            // Column index in the table maps to sheet column index + 1, so sheet column 0 is not
            // read and the last sheet column is. With MaxColumn 26, the table gets 26 columns
            // titled from sheet columns 1 to 26, 企业名称 through 项目填报时间.
            for (int index = 0; index < columnsCount; index++)//这里数据有没有抬头的列名区别很大
            {
                string columnName = "column" + index;//默认都设置column1或者更多
                if (hasTitle)
                {
                    string temp = sheet.Cells[0, index + 1].StringValue;//这里的索引是从1开始的，应为MaxColumn和MaxRow是从0开始的
                    if (!string.IsNullOrEmpty(temp)) columnName = temp;
                }
                while (result.Columns.Contains(columnName)) columnName += "_1";//处理可能重名问题
                result.Columns.Add(new DataColumn(columnName, typeof(string)));
            }
            int rowsStartIndex = 1;//数据行起始索引为1
            // Row 0 is always skipped, even when hasTitle is false, and rows run through MaxRow
            // inclusive, so every sheet row below the header becomes a table row.
            for (int rowIndex = rowsStartIndex; rowIndex <= rowCount; rowIndex++)//Cells索引（列和行）实际从1开始的索引，而不是标准的从0开始，切记
            {
                DataRow dataRow = result.NewRow();
                // Copies sheet columns 1 to MaxColumn into table columns 0 to MaxColumn - 1,
                // always as text.
                for (int columnIndex = 1; columnIndex <= columnsCount; columnIndex++)
                {
                    //因为Cells的索引从1开始，所以这里要索引要存到datatable的话要从0开始实
                    dataRow[columnIndex - 1] = sheet.Cells[rowIndex, columnIndex].StringValue;
                }
                result.Rows.Add(dataRow);
            }
            return result;
        }
        #endregion

        #region 获取列表数据
        /// <summary>
        /// ReadWrite session state is required because Grid reads the session user id; the client
        /// passes a 1-based page number and the same condition string the exports use.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            String UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            //是否是红黑榜用户
            DataTable RedblackDt = developBll.IsOrNotCheckPerson(UserID);
            // Only users for whom IsOrNotCheckPerson returns rows get a list; everyone else
            // receives an empty string, not an empty TABLE document.
            if (RedblackDt.Rows.Count > 0)
            {
                //分页
                pageSize = pageSize > 0 ? pageSize : 20;
                // Turns the 1-based page into a 0-based one and clamps it at 0; a pageSize of 0 or
                // less has already been replaced by 20.
                currentPage--;
                currentPage = currentPage < 0 ? 0 : currentPage;

                string areaStr = GetAreaStr(UserID);

                ParameterList param = CreateParameter(condition);
                param.addParameter("@userId", SqlDbType.VarChar, 20, UserID);

                DataTable dt = new DataTable();
                DataSource.RunProc("Credit_GetCheckList", param, dt);

                // With 45 rows and pageSize 20: page index 2 gives 40 ≤ 45, so begin 40 and end
                // 45; page index 5 gives 100 > 45, so begin 45 - 45 % 20 = 40, the last page. With
                // 40 rows and page index 5, begin is 40 - 0 = 40 and end 40, so no items are
                // output. CurrentPage in the XML is the requested index, not the adjusted one.
                int beginIndex = currentPage * pageSize > dt.Rows.Count ? dt.Rows.Count - dt.Rows.Count % pageSize : currentPage * pageSize;
                int endIndex = (beginIndex + pageSize) > dt.Rows.Count ? dt.Rows.Count : beginIndex + pageSize;


                // 开始输出xml 
                StringBuilder sb = new StringBuilder();

                // Output shape: a TABLE root holding Count, PageSize and the 0-based CurrentPage,
                // then one Item per row whose fields are CDATA blocks carrying a CLASS attribute;
                // free-text fields are HTML-encoded, status and date fields are written as stored.
                sb.AppendLine("<TABLE>");
                sb.AppendLine("<Count>" + dt.Rows.Count.ToString() + "</Count>");
                sb.AppendLine("<PageSize>" + pageSize + "</PageSize>");
                sb.AppendLine("<CurrentPage>" + currentPage + "</CurrentPage>");
                for (int i = beginIndex; i < endIndex; i++)
                {
                    // FillType is passed as the last argument of GoAuditPage and GoEdit so the
                    // client can open the matching form.
                    string FillType = PublicFuction.CNullToStr(dt.Rows[i]["developInfoOrigin"]);//填报状态
                    sb.AppendLine("<Item>");

                    //序号
                    sb.AppendLine("<chk CLASS=\"Col0\">");
                    // The checkbox value is the record ID that the batch delete, pass and publish
                    // calls receive.
                    sb.AppendLine("<![CDATA[\n<input type=checkbox   value='" + dt.Rows[i]["ID"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;\">\n]]>");
                    sb.AppendLine("</chk>");

                    //ID
                    sb.AppendLine("<ID CLASS=\"Col0\">");
                    sb.AppendLine("<![CDATA[\n" + dt.Rows[i]["ID"].ToString() + "\n]]>");
                    sb.AppendLine("</ID>");
                    //申报名称
                    sb.AppendLine("<Title CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + HttpUtility.HtmlEncode(dt.Rows[i]["Title"].ToString()) + "\n]]>");
                    sb.AppendLine("</Title>");
                    //企业名称
                    sb.AppendLine("<CompanyName CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + HttpUtility.HtmlEncode(dt.Rows[i]["CompanyName"].ToString()) + "\n]]>");
                    sb.AppendLine("</CompanyName>");
                    //企业地址
                    sb.AppendLine("<CompanyAddress CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + HttpUtility.HtmlEncode(dt.Rows[i]["CompanyAddress"].ToString()) + "\n]]>");
                    sb.AppendLine("</CompanyAddress>");
                    //企业审核状态
                    sb.AppendLine("<TotalStatus CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + dt.Rows[i]["TotalStatus"].ToString() + "\n]]>");
                    sb.AppendLine("</TotalStatus>");
                    //项目审核状态
                    sb.AppendLine("<ProjectStatus CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + dt.Rows[i]["ProjectStatus"].ToString() + "\n]]>");
                    sb.AppendLine("</ProjectStatus>");

                    //我的项目审核状态
                    DataTable dtProject = new DataTable();//该企业 该区县的所有项目DataTable
                    // Declared outside the role-3 branch: for users without role "3" it stays
                    // empty, so unReviewdNum below is 0 and the project-audit link is never
                    // offered to them.
                    DataTable dtProjectStatus = new DataTable();
                    if (CheckRoleIdArr.Contains("3"))
                    {
                        sb.AppendLine("<MyProjectStatus CLASS=\"ColL\">");
                        // Restricts the declaration's projects to areas linked to the user in
                        // System_UserAreaRelation; the cell then shows 无 when none match, 未审核 when
                        // any matching project has status 0, and otherwise 已审核.
                        string sqlProject = "select ID from Register_CompanyProject where developId=" + dt.Rows[i]["ID"].ToString() + "and Area in (select AreaCode from System_UserAreaRelation where UserId=" + UserID + ")";
                        DataSource.Query(sqlProject, null, dtProject);//该企业 该区县的所有项目DataTable
                        if (dtProject.Rows.Count > 0)
                        {
                            //项目状态
                            string strStatus = "select * from Register_CompanyProject where developId=" + dt.Rows[i]["ID"].ToString() + "and status=0 and Area in (select AreaCode from System_UserAreaRelation where UserId=" + UserID + ")";
                            DataSource.Query(strStatus, null, dtProjectStatus);
                            if (dtProjectStatus.Rows.Count > 0)
                            {
                                sb.AppendLine("<![CDATA[\n 未审核 \n]]>");
                            }
                            else
                            {
                                sb.AppendLine("<![CDATA[\n 已审核 \n]]>");
                            }
                        }
                        else
                        {
                            sb.AppendLine("<![CDATA[\n 无 \n]]>");
                        }
                        sb.AppendLine("</MyProjectStatus>");
                    }
                    //企业区县级审核备注
                    sb.AppendLine("<CheckRemark CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + HttpUtility.HtmlEncode(dt.Rows[i]["CheckRemark"].ToString()) + "\n]]>");
                    sb.AppendLine("</CheckRemark>");
                    //企业市红黑榜审核备注
                    sb.AppendLine("<SecCheckRemark CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + HttpUtility.HtmlEncode(dt.Rows[i]["SecCheckRemark"].ToString()) + "\n]]>");
                    sb.AppendLine("</SecCheckRemark>");
                    //省级判定备注
                    sb.AppendLine("<FinalRemark CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + HttpUtility.HtmlEncode(dt.Rows[i]["FinalRemark"].ToString()) + "\n]]>");
                    sb.AppendLine("</FinalRemark>");
                    //发布状态
                    sb.AppendLine("<PublishState CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + dt.Rows[i]["publishState"].ToString() + "\n]]>");
                    sb.AppendLine("</PublishState>");
                    //上报日期
                    sb.AppendLine("<ReportDate CLASS=\"ColL\">");
                    sb.AppendLine("<![CDATA[\n" + dt.Rows[i]["ReportDate"].ToString() + "\n]]>");
                    sb.AppendLine("</ReportDate>");

                    // The op cell holds the action links; records whose TotalStatus is 未上报 get an
                    // empty cell.
                    sb.AppendLine("<op CLASS=\"ColC\">");
                    string developId = dt.Rows[i]["ID"].ToString();//申报信息ID
                    string projectStatus = dt.Rows[i]["ProjectStatus"].ToString();//项目审核状态
                    string totalStatus = dt.Rows[i]["TotalStatus"].ToString();//企业审核状态
                    string portionArea = dt.Rows[i]["Area"].ToString();//企业归属区县
                    if (totalStatus != "未上报")
                    {
                        // projectNum counts all of the declaration's projects in every area, while
                        // unReviewdNum counts only unreviewed ones in the user's areas.
                        int projectNum = GetProjectNum(dt.Rows[i]["ID"].ToString());
                        int unReviewdNum = dtProjectStatus.Rows.Count;
                        //项目审核(区县级审核之后省市级都可以有一次项目审核机会)
                        if (CheckRoleIdArr.Contains("3") && totalStatus != "区县级未通过" && projectStatus != "已审核" && unReviewdNum > 0 && projectNum > 0)
                        {
                            sb.AppendLine("<![CDATA[\n<a href='#' onclick='GoAuditPage(" + developId + "," + UserID + ",2,\"" + FillType + "\")'>项目审核</a>\n]]>");
                        }
                        //对于所属区县级单位审核
                        if (CheckRoleIdArr.Contains("3") && (totalStatus == "市级未通过" || ((projectStatus == "已审核" || projectNum <= 0) && totalStatus == "已上报待审")) && areaStr.Contains(portionArea))
                        {
                            sb.AppendLine("<![CDATA[\n<a href='#' onclick='GoAuditPage(" + developId + "," + UserID + ",3,\"" + FillType + "\")'>区县级审核</a>\n]]>");
                        }
                        //省红黑榜审核
                        if (CheckRoleIdArr.Contains("2") && (totalStatus == "区县级通过" || totalStatus == "省级未通过") && areaStr.Contains(portionArea))
                        {
                            sb.AppendLine("<![CDATA[\n<a href='#' onclick='GoAuditPage(" + developId + "," + UserID + ",4,\"" + FillType + "\")'>市级审核</a>\n]]>");
                            sb.AppendLine("<![CDATA[\n<a href='#' onclick='ReturnDevelopInfo(" + developId + ")'>退回重填</a>\n]]>");
                        }
                        //省级认定
                        if (CheckRoleIdArr.Contains("1") && totalStatus == "市级通过" && areaStr.Contains(portionArea))
                        {
                            sb.AppendLine("<![CDATA[\n<a href='#' onclick='GoAuditPage(" + developId + "," + UserID + ",5,\"" + FillType + "\")'>省级查阅</a>\n]]>");
                            sb.AppendLine("<![CDATA[\n<a href='#' onclick='ReturnDevelopInfo(" + developId + ")'>退回重填</a>\n]]>");
                        }
                        //申报企业审核
                        if ((CheckRoleIdArr.Contains("1") && totalStatus == "市级通过") || (CheckRoleIdArr.Contains("2") && (totalStatus == "区县级通过" || totalStatus == "省级未通过")) || (CheckRoleIdArr.Contains("3") && (totalStatus == "已上报待审" || totalStatus == "市级未通过") && (projectStatus == "已审核" || (projectStatus == "未审核" && projectNum == 0))))
                        {
                            if (areaStr.Contains(portionArea) && uploadPower)
                            {
                                sb.AppendLine("<![CDATA[\n<a href='#' onclick='GoEdit(" + developId + "," + UserID + ",\"" + FillType + "\")'>修改</a>\n]]>");
                            }
                        }
                    }
                    sb.AppendLine("</op>");
                    sb.AppendLine("</Item>");
                }
                sb.AppendLine("</TABLE>");
                // JScript escape percent-encodes the whole XML, so the client must unescape it
                // before parsing.
                return GlobalObject.escape(sb.ToString());
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        #region 删除记录
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Del(string ID)
        {
            // The delete permission is checked before the IDs are touched, so users without it
            // change nothing.
            if (!deletePower)
            {
                return "没有删除权限！";
            }
            // Reduces the ID list to numeric values before it is placed into the SQL text below.
            ID = ToSafeIdList(ID);
            String UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            DataTable developModelDt = new DataTable();
            // Collects the linked activity IDs before deletion, because those links disappear with
            // the declaration rows; OperateDataToDanYinStr turns them into the list used by the
            // third delete.
            string sqlQuery = "select WebResourceActivityID from Register_CompanyDeveloperInfo where ID in (" + ID + ")";
            DataSource.Query(sqlQuery, null, developModelDt);
            string modelIDS = developBll.OperateDataToDanYinStr(developModelDt);//申报模型ID

            DataTable developUserDt = new DataTable();
            string StrID = ID.Replace("'", "");
            // ID and CompanyName are read before the delete so each log entry can still name its
            // company afterwards.
            string sqluserQuery = "select ID,CompanyName from Register_CompanyDeveloperInfo where ID in (" + StrID + ")";
            DataSource.Query(sqluserQuery, null, developUserDt);

            //删除正式服务器表Register_CompanyDeveloperInfo,Register_CompanyProject,Register_WebResourceActivity
            StringBuilder str = new StringBuilder();
            // Projects go first, then declarations, then activities, all in a single Execute call.
            str.Append("delete from Register_CompanyProject where developId in (" + ID + ");");
            str.Append("delete from Register_CompanyDeveloperInfo where ID in (" + ID + ");");
            str.Append("delete from Register_WebResourceActivity where ID in (" + modelIDS + ");");
            ReturnCode ret = DataSource.Execute(str.ToString(), null);

            //记录申报表日志 str区分
            if (developUserDt.Rows.Count > 0)
            {
                // One log entry per deleted declaration, taken from the rows read before the
                // delete.
                for (int i = 0; i < developUserDt.Rows.Count; i++)
                {
                    developBll.AddDevelopOperateLogs(UserID, developUserDt.Rows[i]["ID"].ToString(), "check", "删除" + developUserDt.Rows[i]["CompanyName"].ToString() + "所有申报信息。");
                }
            }
            // The caller is shown whatever message Execute returned, whether it succeeded or
            // failed.
            return ret.Message.ToString();
        }
        #endregion

        #region 批量判定
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string BatchPass(string ID)
        {
            ID = ToSafeIdList(ID);
            string UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            string Name = developBll.GetCheckerName(UserID);
            // temArr holds one entry per requested ID and is compared below with the number of
            // eligible activities.
            string[] temArr = ID.Split(new char[] { ',' });

            DataTable dtStatus = new DataTable();
            string sqlStatus = "select status from Register_WebResourceActivity where ID in (select WebResourceActivityID from Register_CompanyDeveloperInfo where ID in(" + ID + ")) and status in (3,7)";
            DataSource.Query(sqlStatus, null, dtStatus);

            // Proceeds only when every ID has a linked activity in status 3 or 7. Example: IDs
            // "12,15" give 2 entries; if one activity is in status 5, only 1 row matches and the
            // whole batch is refused.
            if (temArr.Length == dtStatus.Rows.Count)
            {
                ParameterList param = new ParameterList();
                // The remark, prefixed with the checker's name, goes in as a parameter and is
                // shared by the activity and project updates.
                param.addParameter("@CheckRemark", SqlDbType.NVarChar, 4000, Name + "：批量审核通过！");

                StringBuilder str = new StringBuilder();
                //WebResourceActivity
                str.Append("update Register_WebResourceActivity set status=5,InfoStatus=1,ProjectStatus=1,SecCheckerUserID=" + UserID + ",SecCheckRemark=@CheckRemark" + ",SecCheckerDate=GETDATE(),FinalTotal=FirstTotal,BasicInfoFinalScore=BasicInfoFirstScore,GoodNegativeFinalScore=GoodNegativeFirstScore,BadNegativeFinalScore=BadNegativeFirstScore,BasicInfoAuditScore=BasicInfoFirstScore,FinalCheckExcellentScore=GoodNegativeFirstScore,FinalCheckNegativeScore=BadNegativeFirstScore,AuditTotalScore=FirstTotal");
                // The first statement sets status 5, records the checker and date, and copies
                // first-round scores into the final and audit score columns for activities of the
                // selected declarations.
                str.Append(" where ID in (select WebResourceActivityID from Register_CompanyDeveloperInfo where ID in(" + ID + "));");

                //NegativeInfo
                str.Append("update Register_NegativeInfo set FirstAudit=1,FirstAuditScore=NegativeScore,SecondAudit=1,SecondAuditScore=NegativeScore where developId in (" + ID + ");");

                //CompanyProject
                str.Append("update Register_CompanyProject set status=1,Remark=@CheckRemark,CheckerDate=GETDATE(),CheckerUserID=" + UserID + " where developId in(" + ID + ");");

                //CompanyDeveloperInfo
                str.Append("update Register_CompanyDeveloperInfo set FinalCompanyInfoScore=FirstCompanyInfoScore,FinalEmployeeInfoScore=FirstEmployeeInfoScore,FinalProfitInfoScore=FirstProfitInfoScore where ID in(" + ID + ");");

                //更新星级
                str.Append("update Register_WebResourceActivity set CreRank=case when AuditTotalScore>=95 then 'AAA' when AuditTotalScore>=90 and  AuditTotalScore<95 then 'AA' when AuditTotalScore>=80 and  AuditTotalScore<90 then 'A'else 'B' end where ID in (select WebResourceActivityID from Register_CompanyDeveloperInfo where ID in(" + ID + "))");

                // All five statements run in one Execute. The rank update must stay last because
                // it reads AuditTotalScore, which the first statement just set from FirstTotal: 95
                // or more gives AAA, 90 to under 95 AA, 80 to under 90 A, otherwise B, so a
                // FirstTotal of 92 yields AA.
                DataSource.Execute(str.ToString(), param);

                //记录申报表日志 str区分
                for (int i = 0; i < temArr.Length; i++)
                {
                    // Logs each requested ID separately, using the same checker name as the
                    // remark.
                    developBll.AddDevelopOperateLogs(UserID, temArr[i], "finalCheck", Name + "批量审核。");
                }

                return "批量审核成功！";
            }
            else
            {
                return "只能批量操作区县级通过和省级未通过的申报信息！";
            }
        }
        #endregion

        #region 批量发布
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string BatchPublish(string ID, string publishState, string declareYear)
        {
            ID = ToSafeIdList(ID);
            string UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            string Name = developBll.GetCheckerName(UserID);
            string[] temArr = ID.Split(new char[] { ',' });

            DataTable dtStatus = new DataTable();
            // With IDs given, every linked activity must be in status 5, compared by count as in
            // BatchPass; a non-numeric list becomes "0", matches no row and is refused. With no
            // IDs, PublishInfo is called with the empty value and success is reported without this
            // check.
            if (!string.IsNullOrEmpty(ID))
            {
                string sqlStatus = "select status from Register_WebResourceActivity where ID in (select WebResourceActivityID from Register_CompanyDeveloperInfo where ID in(" + ID + ")) and status=5";
                DataSource.Query(sqlStatus, null, dtStatus);

                if (temArr.Length == dtStatus.Rows.Count)
                {
                    developBll.PublishInfo(UserID, ID, publishState, "batch", declareYear);
                    return "批量操作成功！";
                }
                else
                {
                    return "只能批量发布市级通过的申报信息！";
                }
            }
            else
            {

                developBll.PublishInfo(UserID, ID, publishState, "batch", declareYear);
                return "批量操作成功！";
            }

        }
        #endregion

        #region 方法

        /// <summary>
        /// 根据查询条件创建参数
        /// </summary>
        private static ParameterList CreateParameter(string condition)
        {
            // An empty condition is replaced by every known key with an empty value, so each
            // parameter the procedures expect is still supplied.
            if (string.IsNullOrEmpty(condition))
            {
                condition = "declareTitle_§companyName_§totalStatus_§projectFirstStatus_§declareYear_§declareBeginTime_§declareEndTime_§publishState_§projectName_§developId_§";
            }

            ParameterList param = new ParameterList();

            if (condition.Length == 0)
            {
                return param;
            }

            string strCondition = condition;

            // The condition has the form "key_value§key_value§": segments are split on '§', and
            // the empty trailing segment is skipped. "companyName_abc§" yields @companyName =
            // "abc" as NVarChar(50).
            String[] strConditionArr = strCondition.Split('§');
            for (int i = 0; i < strConditionArr.Length; i++)
            {
                if (!String.IsNullOrEmpty(strConditionArr[i]))
                {
                    String strItem = strConditionArr[i].ToString();
                    // Only the text between the first and second '_' becomes the value, so
                    // "projectName_a_b" gives "a"; a segment with no '_' throws
                    // IndexOutOfRangeException.
                    String[] strCondArr = strItem.Split('_');
                    param.addParameter("@" + strCondArr[0], SqlDbType.NVarChar, 50, strCondArr[1]);
                }
                else
                {
                    continue;
                }
            }
            return param;
        }

        /// <summary>
        /// 过滤ID串，只保留数字ID，以逗号分割
        /// </summary>
        private static string ToSafeIdList(string ids)
        {
            // Null or empty input comes back unchanged; otherwise quotes are removed, items are
            // trimmed, and only those parsing as long are kept. "'12', 15,abc" becomes "12,15",
            // and a list with no numbers becomes "0".
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> idList = new List<string>();
            foreach (string item in ids.Replace("'", "").Split(','))
            {
                long id;
                if (long.TryParse(item.Trim(), out id))
                {
                    idList.Add(id.ToString());
                }
            }
            return idList.Count > 0 ? string.Join(",", idList) : "0";
        }

        /// <summary> 
        /// 将指定Uri地址字符串，将保留字符按ASCii码转换为十六进制字符串表示方式
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string ToHexString(string s)
        {
            // Copies letters, digits and the listed reserved characters as they are and
            // percent-encodes everything else as UTF-8 bytes, so "a b" becomes "a%20b".
            char[] chars = s.ToCharArray();
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < chars.Length; index++)
            {
                bool needToEncode = NeedToEncode(chars[index]);
                if (needToEncode)
                {
                    string encodedString = ToHexString(chars[index]);
                    builder.Append(encodedString);
                }
                else
                {
                    builder.Append(chars[index]);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// 判断字符是否需要转换为十六进制表示形式，不做编码处理的字符包括：
        /// ASCII范围内的字母、数字和 "$-_.+!*'(),@=&"。
        /// </summary>
        /// <param name="chr"></param>
        /// <returns></returns>
        private static bool NeedToEncode(char chr)
        {
            string reservedChars = "$-_.+!*'(),@=&";
            // The range test comes first so non-ASCII letters, which char.IsLetterOrDigit would
            // accept, are still encoded.
            if (chr > 127)
                return true;
            if (char.IsLetterOrDigit(chr) || reservedChars.IndexOf(chr) >= 0)
                return false;
            return true;
        }

        /// <summary>
        /// 将字符串中的字符转换为16进制表示形式，返回的格式形如： %24%28%29%B0 。
        /// 不能处理超出单字符范围（0..65535）的字符 
        /// </summary>
        /// <param name="chr"></param>
        /// <returns></returns>
        private static string ToHexString(char chr)
        {
            // Each UTF-8 byte becomes "%" plus lowercase hex, so 'é' (U+00E9, bytes C3 A9) becomes
            // "%c3%a9".
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] encodedBytes = utf8.GetBytes(chr.ToString());
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                builder.AppendFormat("%{0}", System.Convert.ToString(encodedBytes[i], 16));
            }

            return builder.ToString();
        }

        /// <summary>
        ///  获取用户所属区县编码
        /// </summary>
        public static string GetAreaStr(string UserID)
        {
            DataTable dt = new DataTable();
            // Returns the user's area codes in the quoted, comma-joined form built by
            // OperateTableDataToStr, which Grid searches with Contains.
            string sqlArea = "select AreaCode from System_UserAreaRelation where UserId=" + UserID;
            DataSource.Query(sqlArea, null, dt);
            return OperateTableDataToStr(dt);
        }

        /// <summary>
        /// 把表中某一列数据拼接为字符串逗号分割
        /// </summary>
        public static string OperateTableDataToStr(DataTable dt)
        {
            // Reads only the first column; rows "x" and "y" give "'x','y'", and an empty table
            // gives an empty string.
            string Str = string.Empty;
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Str += "'" + dt.Rows[i][0].ToString() + "'";
                    if (i != (dt.Rows.Count - 1))
                    {
                        Str += ",";
                    }
                }
            }
            return Str;
        }

        /// <summary>
        /// 根据填报ID获取模型填报信息
        /// </summary>
        public static DataTable GetDevelopInfo(string developId, string type)
        {
            // Both values are passed to Credit_GetCreditInfo as VarChar(20) parameters, and the
            // procedure's result fills the returned table.
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@developId", SqlDbType.VarChar, 20, developId);
            param.addParameter("@type", SqlDbType.VarChar, 20, type);
            DataSource.RunProc("Credit_GetCreditInfo", param, dt);
            return dt;
        }

        /// <summary>
        /// 根据填报ID获取项目数
        /// </summary>
        public static int GetProjectNum(string developId)
        {
            DataTable dt = new DataTable();
            // Counts every project of the declaration regardless of area, and returns 0 when there
            // are none.
            string sqlproject = "select ID from Register_CompanyProject where developId=" + developId;
            DataSource.Query(sqlproject, null, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows.Count;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region 退回重填
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string ReturnToFill(string ID, string Remark)
        {
            // The lookup below compares with "ID=", so a single ID is expected.
            ID = ToSafeIdList(ID);
            string UserID = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
            string Name = developBll.GetCheckerName(UserID);
            DataTable dtPortionArea = new DataTable();
            string sqlStatus = "select status from Register_WebResourceActivity  where ID in (select WebResourceActivityID from Register_CompanyDeveloperInfo where ID=" + ID + ")";
            DataSource.Query(sqlStatus, null, dtPortionArea);
            string str = ",";

            // Expects the lookup to return a row; with none, Rows[0] throws. Status 3 stores the
            // remark in SecCheckRemark, 5 or 7 in FinalRemark, and any other status clears str so
            // no remark column is set.
            switch (dtPortionArea.Rows[0][0].ToString())
            {
                //退回省级未判定备注
                case "3":
                    str = str + "SecCheckRemark=@Remark";
                    break;
                //退回市级不通过
                case "5":
                case "7":
                    str = str + "FinalRemark=@Remark";
                    break;
                default:
                    str = "";
                    break;
            }

            string[] temArr = ID.Split(new char[] { ',' });
            //更新归属状态
            string sql = "update Register_WebResourceActivity set BeforeStatus=" + dtPortionArea.Rows[0][0].ToString() + ",status=1" + str + " where ID in (select WebResourceActivityID from Register_CompanyDeveloperInfo where ID=" + ID + ")";
            // The update saves the current status in BeforeStatus and sets status 1; the parameter
            // is created only when str names a remark column, because otherwise the SQL has no
            // @Remark.
            ParameterList param = null;
            if (str.Length > 0)
            {
                param = new ParameterList();
                param.addParameter("@Remark", SqlDbType.NVarChar, 4000, Name + ":" + Remark);
            }
            ReturnCode ret = DataSource.Execute(sql, param);
            // Only return code 100 is reported as success; any other code is reported as failure.
            if (ret.Code == 100)
            {
                return "退回成功！";
            }
            else
            {
                return "退回失败！";
            }

        }
        #endregion
    }
}
