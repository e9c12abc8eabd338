/*
 * Serves a training-term student list: the AJAX method Grid returns one page of students as an
 * escaped XML table, Delete and Alter change students, and a normal page load exports a sign-in
 * sheet. All of these go through the shared TermStudent object in bll, and the permission check
 * keyed by MenuID decides both which buttons show and whether the changing calls may run. When the
 * posted selTerm field holds a whole number, Page_Load looks up the term, its training class and
 * its category, then builds a table with one blank column per training day. ToExcelFast then
 * streams that table to the response as an Excel 97-2003 file.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class StudentList : BasePage
    {
        /// <summary>
        /// Shared data-access object used by Page_Load, GetByQuery, Delete and Alter.
        /// </summary>
        private global::RegisterManager.Training.TermStudent bll = new global::RegisterManager.Training.TermStudent();
        /// <summary>
        /// Key passed to every Authorization check in this page; its Modify flag gates buttons,
        /// edit links and the Delete and Alter calls.
        /// </summary>
        string MenuID = "10601515";
        protected void Page_Load(object sender, EventArgs e)
        {
            BelleRia.Base.Authorization ather = new BelleRia.Base.Authorization(this.MenuID);
             // A single chained assignment sets all five buttons to the Modify flag, so they are
             // either all visible or all hidden.
             this.btnShowDelete.Visible 
            =this.btnSend.Visible =  this.btnAlter.Visible =this.btnCopy.Visible=this.btnAddAlter.Visible = ather.Modify;

             CT1.IPATH = BasePage.IPATH;

            // 注册AJAX
            AjaxPro.Utility.RegisterTypeForAjax(typeof(StudentList));

            // The export runs only when the form posts selTerm; a plain page load skips the whole
            // block.
            string term = Request.Form["selTerm"];
            long termID;
            if (!String.IsNullOrEmpty(term) && long.TryParse(term, out termID))
            {
                // The parsed value replaces the raw text, so only digits reach the query text; for
                // example " 42" parses to 42 and becomes "42".
                term = termID.ToString();
                int record = 0;
                // Fetches page 0 with up to 1000 students of the term, ordered by student number;
                // the record count is not used here.
                DataTable dt = bll.GetByQuery(1000, 0, " and A.TermID=" + term, "A.StudentNo", out record);

                global::RegisterManager.Training.Term termbll = new global::RegisterManager.Training.Term();
                DataSet tms = termbll.GetTermByID(term);
                if (tms != null && tms.Tables != null && tms.Tables.Count > 0)
                {
                    DataTable termTable = tms.Tables[0];
                    if (termTable != null)
                    {
                        String trainingClassID = BelleRia.Base.PublicFuction.CNullToStr(termTable.Rows[0]["TrainingClassID"]);
                        String trainingCategoryID = BelleRia.Base.PublicFuction.CNullToStr(termTable.Rows[0]["TrainingCategoryID"]);
                        global::RegisterManager.Training.Category ctBll = new global::RegisterManager.Training.Category();
                        DataTable ctTable = ctBll.GetCategoryByID(trainingCategoryID);
                        RegisterManagerLib.TrainingClass classBll = new RegisterManagerLib.TrainingClass();
                        // termTable is reused here to hold the training-class row, which supplies
                        // the training start and end dates.
                        termTable = classBll.GetTrainingClass(" and ID=" + trainingClassID);
                        if (termTable != null && ctTable != null && termTable.Rows.Count > 0 && ctTable.Rows.Count > 0)
                        {
                            DateTime beginDate = BelleRia.Base.PublicFuction.CNullToDate(termTable.Rows[0]["TrainingBeginDate"]); //字符串转为时间
                            DateTime endDate = BelleRia.Base.PublicFuction.CNullToDate(termTable.Rows[0]["TrainingEndDate"]); //字符串转为时间

                            String className = BelleRia.Base.PublicFuction.CNullToStr(ctTable.Rows[0]["TrainingName"]);

                            #region ==== 构建数据 ====
                            DataTable reDt = new DataTable();
                            reDt.Columns.Add("序号");
                            reDt.Columns.Add("姓名");
                            reDt.Columns.Add("联系电话");
                            // Adds one column per day, both ends included, formatted as month and
                            // day; for 03-01 to 03-03 that is three columns. When the end is not
                            // later than the start, no date columns are added.
                            if (endDate > beginDate)
                            {
                                while (beginDate <= endDate)
                                {
                                    reDt.Columns.Add(beginDate.ToString("MM月dd日"));
                                    beginDate = beginDate.AddDays(1);
                                }
                            }
                            // Only serial number, name and phone are filled in; the date cells
                            // stay empty in every row.
                            DataRow reRow = null;
                            // Serial numbers start at 1 and follow the StudentNo order of the
                            // query.
                            Int32 d = 1;
                            foreach (DataRow row in dt.Rows)
                            {
                                reRow = reDt.NewRow();
                                reRow["序号"] = d;
                                reRow["姓名"] = BelleRia.Base.PublicFuction.CNullToStr(row["MemberName"]);
                                reRow["联系电话"] = BelleRia.Base.PublicFuction.CNullToStr(row["Mobile"]);
                                reDt.Rows.Add(reRow);

                                d++;
                            }
                            #endregion

                            // The title is the category's training name followed by the sheet
                            // label; the file is named "签到表.xls".
                            ToExcelFast(this.form1, reDt, "签到表.xls", className + "签到表");
                        }
                        else
                        {
                            // Reached when the class or category lookup returns no row: the
                            // response is cleared, the "training class does not exist" text is
                            // written, and End stops the page.
                            Response.Clear();
                            Response.Write("培训班不存在！");
                            Response.End();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asposel数据导出
        /// </summary>
        /// <param name="Cons">空间</param>
        /// <param name="dt">导出数据</param>
        /// <param name="FileName">文件名</param>
        /// <param name="title">表名</param>
        public void ToExcelFast(System.Web.UI.HtmlControls.HtmlForm Cons, System.Data.DataTable dt, string FileName, string title)
        {
            // Adds ".xls" when the lower-cased name does not contain it, or when it contains it
            // only at position 0; "签到表.xls" has it at index 3 and is kept as is.
            if (FileName.ToLower().IndexOf(".xls") <= 0) FileName = FileName + ".xls";
            Aspose.Cells.Workbook excelReport = new Aspose.Cells.Workbook();
            Aspose.Cells.Worksheet sheet1 = excelReport.Worksheets[0];
            sheet1.Name = "sheet1";
            Aspose.Cells.Cells cells = sheet1.Cells;
            // Writes the column names as headers in row index 1 (A2) and the data below them,
            // which leaves row 0 free for the title.
            sheet1.Cells.ImportDataTable(dt, true, "A2");
            int c = dt.Columns.Count;
            int r = dt.Rows.Count;
            sheet1.Cells.StandardHeight = 20;
            // Styles the header row across the table width plus five spare columns.
            for (int mm = 0; mm < c + 5; mm++)
            {
                cells[1, mm].Style.Font.Size = 10;
                cells[1, mm].Style.Font.Name = "宋体";
            }
            // Styles the data rows starting at index 2, through ten rows past the data count; with
            // 30 students that covers rows 2 to 39.
            for (int k = 2; k < r + 10; k++)
            {
                for (int mm = 0; mm < c + 5; mm++)
                {
                    cells[k, mm].Style.Font.Size = 10;
                    cells[k, mm].Style.Font.Name = "华文仿宋";
                }
            }


            // Merges row 0 across eight columns, starting at column 0, so the title spans them.
            sheet1.Cells.Merge(0, 0, 1, 8);
            cells[0, 0].Style.Font.Size = 10;
            cells[0, 0].Style.HorizontalAlignment = Aspose.Cells.TextAlignmentType.Center;
            cells[0, 0].Style.Font.IsBold = true; //粗体 

            sheet1.Cells[0, 0].PutValue(title);

            sheet1.AutoFitColumns();  //自动设置列宽


            // FileName is converted by ToHexString before it is used as the download name, and the
            // sheet name is the same text with hyphens removed.
            FileName = BelleRia.Tools.Excel.ToHexString(FileName);
            sheet1.Name = FileName.Replace("-", "");

            // OpenInExcel writes the workbook into the current HTTP response in Excel 97-2003
            // format.
            excelReport.Save(FileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel97To2003, System.Web.HttpContext.Current.Response);
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <returns>gridXML</returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            // A page size of zero or less falls back to 50. The client's page number is 1-based
            // and is turned into a 0-based index that is never below zero.
            pageSize = pageSize > 0 ? pageSize : 50;
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int record = 0;

            // condition must have the form "filter~N". The single character after '~' picks the
            // sort order: 1 sorts by registration ID, 3 by company, and anything else by student
            // number. For example, "and X=1~3" sorts by D.WorkCompany with the filter "and X=1".
            // Without a '~', the Substring on the next cut throws.
            string orderby = condition.Substring(condition.IndexOf('~') + 1, 1);
            if (orderby == "1")//报名号排序
            {
                orderby = "F.RegID";
            }
            else
                if (orderby == "3")//单位名称排序
                {
                    orderby = "D.WorkCompany";
                }
                else
                { orderby = "A.StudentNo"; }
            // Keeps only the filter part before the '~'.
            condition = condition.Substring(0, condition.IndexOf('~'));

            condition = BelleRia.PublicFrame.FormatCondition(condition);

            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out record);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("<TABLE>");
            // The XML header carries the total row count, the page size, and the 0-based page
            // index that was actually used.
            sb.AppendLine("     <Count>" + record + "</Count>");
            sb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            sb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            int counter = 0;
            if (dt.Rows != null)
            {
                // Permission is read once per call and decides below whether each row gets edit
                // and delete links.
                BelleRia.Base.Authorization Authorization = new BelleRia.Base.Authorization(MenuID);
                foreach (DataRow row in dt.Rows)
                {
                    counter++;
                    sb.AppendLine("     <Item>");
                    sb.AppendLine("         <ID CLASS=\"Col0\"><![CDATA[\n");
                    // The checkbox value is A_ID, the key that Delete and ShowMsg also receive.
                    sb.AppendLine("             <input type='checkbox' ID=\"CID\" name=\"CID\" value='" + row["A_ID"] + "' />");
                    sb.AppendLine("         \n]]></ID>");

                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(row["RegID"]) + "\n]]>");
                    sb.AppendLine("         </z>");
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(row["TermNo"]) + "</a>\n]]>");
                    sb.AppendLine("         </z>");
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(row["StudentNo"]) + "\n]]>");
                    sb.AppendLine("         </z>");
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    // The name and company are HTML-encoded; the other fields are written into the
                    // CDATA as they are.
                    sb.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["MemberName"])) + "\n]]>");
                    sb.AppendLine("         </z>");
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(row["Sex"]) + "\n]]>");
                    sb.AppendLine("         </z>");
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(row["CardID"]) + "\n]]>");
                    sb.AppendLine("         </z>");
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(row["WorkCompany"])) + "\n]]>");
                    sb.AppendLine("         </z>");
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(row["Mobile"]) + "\n]]>");
                    sb.AppendLine("         </z>");

                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    // A status of "3" shows as paid ("已付费"); any other value shows as approved
                    // ("审核通过").
                    sb.AppendLine("             <![CDATA[\n" + (BelleRia.Base.PublicFuction.CNullToStr(row["Status"]) == "3" ? "已付费" : "审核通过") + "\n]]>");
                    sb.AppendLine("         </z>");

                     //发送短信
                     sb.AppendLine("         <z CLASS=\"ColL\">");
                     // The anchor calls StudentList.ShowMsg with A_ID. It shows a sent count only
                     // when MsgCount is above zero, and otherwise its text is empty.
                     sb.AppendLine("             <![CDATA[\n <a href='#' onclick='StudentList.ShowMsg(" + row["A_ID"] + ")'>" + ((BelleRia.Base.PublicFuction.CNullToInt(row["MsgCount"]) > 0) ? "已发送(" + row["MsgCount"] + ")" : "") + "</a>\n]]>");
                     sb.AppendLine("         </z>");
                    //报到班号
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(row["OrgTermName"]) + "\n]]>");
                    sb.AppendLine("         </z>");
                    //编辑
                    sb.AppendLine("         <z CLASS=\"ColL\">");
                    // Without Modify, the cell is still written but stays empty, so every row
                    // keeps the same number of columns.
                    if (Authorization.Modify)
                    {
                        sb.AppendLine("             <![CDATA[\n<a href='#' onclick=\"return StudentList.Edit('" + BelleRia.Base.PublicFuction.CNullToStr(row["ID"]) + "')\" >修改</a> <a href='#' onclick=\"return StudentList.Del('" + BelleRia.Base.PublicFuction.CNullToStr(row["A_ID"]) + "')\" >删除</a>\n]]>");
                    }
                    sb.AppendLine("         </z>");
                    sb.AppendLine("     </Item>");
                }
            }
            sb.AppendLine("</TABLE>");

            // The XML is returned in JavaScript escape() encoding.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件(应有格式:and XXXX ...)</param>
        /// <param name="totalCount">输出total</param>
        /// <returns>Data.DataTable</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, String orderby, out int totalCount)
        {
            // An out parameter must be assigned; bll.GetByQuery then sets the real total.
            totalCount = 0;

            DataTable dt = bll.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            return dt;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public String Delete(String id)
        {
            // Rejects the call with UnauthorizedAccessException unless the user has the Modify
            // right for MenuID.
            if (!new BelleRia.Base.Authorization(this.MenuID).Modify)
            {
                throw new UnauthorizedAccessException();
            }
            BelleRia.Base.ReturnCode rtn = bll.TermStudentDelete(id);
            // When the failure summary names the foreign key from the training-group student
            // table, the user sees "student grouping already set, cannot delete" instead.
            if (rtn.Summary != null && rtn.Summary.Contains("FK_Register_TrainingGroupStudent_TermStudentID"))
            {
                rtn.Summary = "已设置学员分组，无法删除";
            }
            // The result is returned as "Code#Summary" in escape() encoding.
            return Microsoft.JScript.GlobalObject.escape(rtn.Code+"#"+rtn.Summary);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Alter(string ids, long userID)
        {
            // The userID sent by the client is replaced with the session's UserID before anything
            // else runs.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            if (!new BelleRia.Base.Authorization(this.MenuID).Modify)
            {
                throw new UnauthorizedAccessException();
            }
            // Saves the change for the given ids under the session user, and returns
            // "Code#Summary" in escape() encoding like Delete.
            BelleRia.Base.ReturnCode co = this.bll.StudentAlter_Save(ids, userID);
            return Microsoft.JScript.GlobalObject.escape(co.Code+"#"+co.Summary);
        }

    }
}
