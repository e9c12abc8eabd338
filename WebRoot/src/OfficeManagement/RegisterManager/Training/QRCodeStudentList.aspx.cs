/*
 * Serves a page that lists training-term students and creates QR code images for selected
 * students. Page_Load registers the class with AjaxPro so client script can call Grid and
 * CreateCode, and when a numeric selTerm is posted it loads that term's class and category. Grid
 * returns one page of students as an escaped XML-style table. CreateCode writes one QR image per
 * selected student and stores each image name in the database. Both Ajax methods read students
 * through GetByQuery, which forwards to the shared TermStudent object.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManager.Training;
using System.Text;
using RegisterManagerLib;
using BelleRia.Base;
using BelleRia;
using Aspose.Cells;
using BelleRia.Tools;
using WebRoot.OfficeManagement.RegisterManager.Training;
using QRCodeLib;
using System.IO;
using Microsoft.JScript;

namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public class QRCodeStudentList : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnDownLoad;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected WebRoot.OfficeManagement.RegisterManager.UserControl.CategoryTermStu CT1;

        /// <summary>
        /// Shared TermStudent business object; Page_Load calls it directly, and the Ajax methods
        /// reach it through GetByQuery.
        /// </summary>
        TermStudent bll = new TermStudent();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Passes this page's IPATH on to the category/term user control.
            CT1.IPATH = IPATH;
            // Registers the page type with AjaxPro so client script can call the methods marked
            // AjaxMethod.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(QRCodeStudentList));


            string selTermID = Request.Form["selTerm"];
            long termID;
            // Only a non-empty value that parses as a long goes on. The parsed number, not the raw
            // form text, is placed into the student filter.
            if (!string.IsNullOrEmpty(selTermID) && long.TryParse(selTermID, out termID))
            {
                int totalCount = 0;
                // Reads up to 1000 students of the term, first page, ordered by student number.
                DataTable dt = bll.GetByQuery(1000, 0, " and A.TermID=" + termID, "A.StudentNo", out totalCount);

                global::RegisterManager.Training.Term tm = new global::RegisterManager.Training.Term();
                DataSet termDs = tm.GetTermByID(selTermID);
                if (termDs != null && termDs.Tables != null && termDs.Tables.Count > 0)
                {
                    DataTable termDt = termDs.Tables[0];
                    if (termDt != null)
                    {
                        string trainingClassID = PublicFuction.CNullToStr(termDt.Rows[0]["TrainingClassID"]);
                        string cateID = PublicFuction.CNullToStr(termDt.Rows[0]["TrainingCategoryID"]);

                        DataTable cateDt = new global::RegisterManager.Training.Category().GetCategoryByID(cateID);
                        TrainingClass tc = new TrainingClass();
                        // termDt is reused to hold the training class row, which supplies the
                        // begin and end dates read below.
                        termDt = tc.GetTrainingClass(" and ID=" + trainingClassID);

                        if (termDt != null && cateDt != null && termDt.Rows.Count > 0 && cateDt.Rows.Count > 0)
                        {
                            DateTime trainingBeginDate = PublicFuction.CNullToDate(termDt.Rows[0]["TrainingBeginDate"]);
                            DateTime trainingEndDate = PublicFuction.CNullToDate(termDt.Rows[0]["TrainingEndDate"]);
                            string trainingName = PublicFuction.CNullToStr(cateDt.Rows[0]["TrainingName"]);

                            DataTable dt2 = new DataTable();
                            dt2.Columns.Add("序号");
                            dt2.Columns.Add("姓名");
                            dt2.Columns.Add("联系电话");


                            if (trainingEndDate > trainingBeginDate)
                            {
                                for (; trainingBeginDate <= trainingEndDate; trainingBeginDate = trainingBeginDate.AddDays(1))
                                {
                                    dt2.Columns.Add(trainingBeginDate.ToString("MM月dd日"));
                                }
                            }

                            DataRow dr;
                            int i = 1;
                            foreach (DataRow mdr in dt.Rows)
                            {
                                dr = dt2.NewRow();
                                dr["序号"] = i;
                                dr["姓名"] = PublicFuction.CNullToStr(mdr["MemberName"]);
                                dr["联系电话"] = PublicFuction.CNullToStr(mdr["Mobile"]);
                                dt2.Rows.Add(dr);
                                i++;
                            }
                        }
                        else
                        {

                            // When the class or the category has no row, the response is cleared
                            // and replaced by a plain text message. Response.End then stops the
                            // request, so no page markup is sent.
                            Response.Clear();
                            Response.Write("培训班不存在！");
                            Response.End();
                        }
                    }

                }
            }
        }


        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            StringBuilder strb = new StringBuilder();
            // A page size of zero or less falls back to 50.
            pageSize = pageSize > 0 ? pageSize : 50;
            // The client sends a 1-based page number and the query expects 0-based, clamped at 0.
            // For example, 3 becomes 2, and 0 becomes -1 and then 0. The CurrentPage echoed below
            // is this 0-based value.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;


            int totalCount = 0;

            //根据查询类型确定排序字段
            string orderType = "";
            // The condition is "filter~k", and the single character after '~' picks the sort: "1"
            // sorts by F.RegID, "3" by D.WorkCompany, and anything else by A.StudentNo. For
            // example, "abc~3" sorts by D.WorkCompany with filter "abc". If there is no '~',
            // IndexOf gives -1, so Substring(0, -1) below throws.
            orderType = condition.Substring(condition.IndexOf('~') + 1, 1);
            if (orderType == "1")
            {
                orderType = "F.RegID";
            }
            else if (orderType == "3")
            {
                orderType = "D.WorkCompany";
            }
            else
            {
                orderType = "A.StudentNo";
            }
            // Strips the "~k" suffix so only the filter text goes to FormatCondition.
            condition = condition.Substring(0, condition.IndexOf('~'));


            condition = PublicFrame.FormatCondition(condition);
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderType, out totalCount);

            strb.AppendLine("<TABLE>");
            // The header carries the total row count, page size and page index, which the client
            // needs for paging.
            strb.AppendLine("     <Count>" + totalCount + "</Count>");
            strb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            strb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");


            int i = 0;
            if (dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    i++;
                    strb.AppendLine("     <Item>");
                    strb.AppendLine("         <ID CLASS=\"Col0\"><![CDATA[\n");

                    // Each row's checkbox value is A_ID, the student-term record ID that
                    // CreateCode later receives in its comma-separated ids.
                    strb.AppendLine("             <input type='checkbox' ID=\"CID\" name=\"CID\" value='" + dr["A_ID"] + "' />");

                    strb.AppendLine("         \n]]></ID>");

                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["TermNo"]) + "</a>\n]]>");
                    strb.AppendLine("         </z>");

                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["RegID"]) + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["StudentNo"]) + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["MemberName"]) + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["Sex"]) + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["CardID"]) + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["WorkCompany"]) + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    strb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["Mobile"]) + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    // Status "3" shows the paid label, and every other status shows the approved
                    // label.
                    strb.AppendLine("             <![CDATA[\n" + (PublicFuction.CNullToStr(dr["Status"]) == "3" ? "已付费" : "审核通过") + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("         <z CLASS=\"ColL\">");
                    // The generated label appears only when a QR image name has been stored for
                    // the row, which CreateCode does.
                    strb.AppendLine("             <![CDATA[\n" + (string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["QRCodeImageName"])) ? "" : "已生成") + "\n]]>");
                    strb.AppendLine("         </z>");
                    strb.AppendLine("     </Item>");
                }
            }


            strb.AppendLine("</TABLE>");
            // The whole XML text is escaped with JScript escape, so the client must unescape it
            // before parsing.
            return GlobalObject.escape(strb.ToString());
        }

        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            totalCount = 0;
            DataTable dt = bll.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string CreateCode(string ids, string QRCodeSaveDir)
        {
            // Rejects an empty directory, or one whose full path does not start with the
            // application's physical path, with a "-1#" code and message. The comparison ignores
            // case.
            if (string.IsNullOrEmpty(QRCodeSaveDir) || !Path.GetFullPath(QRCodeSaveDir).StartsWith(
                HttpContext.Current.Request.PhysicalApplicationPath, StringComparison.OrdinalIgnoreCase)) return "-1#二维码保存目录不在站点目录下";
            // Creates the target directory on first use.
            if (!Directory.Exists(QRCodeSaveDir))
            {
                Directory.CreateDirectory(QRCodeSaveDir);
            }
            int totalCount = 0;
            // ToIdList keeps only numeric IDs. At most 100 matching students are read, from the
            // first page, with no sort column.
            DataTable dt = GetByQuery(100, 0, " and A.ID in (" + ToIdList(ids) + ")", null, out totalCount);
            StringBuilder sqls = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                string guid = Guid.NewGuid().ToString();
                // The file name is appended directly to QRCodeSaveDir, so the directory must end
                // with a path separator. A new GUID per student keeps image names unique.
                string path = QRCodeSaveDir + guid + ".jpg";
                // The QR payload joins training code, term number, record ID, student number and
                // name with '#'. For example, "T1#2#15#S9#Li".
                string str = dr["TrainingCode"].ToString() + "#" + dr["TermNo"].ToString() + "#" + dr["A_ID"].ToString() + "#" + dr["StudentNo"].ToString() + "#" + dr["MemberName"].ToString();
                // The payload is escaped with JScript escape before encoding, so a reader of the
                // QR code must unescape it.
                string urlStr = GlobalObject.escape(str);
                QRCodeEncoder qrcode = new QRCodeEncoder();
                qrcode.EncodeAndSave(urlStr, path);

                // Collects one UPDATE per student that stores the image name for its record. All
                // of them are sent in a single Execute call afterwards.
                sqls.AppendFormat("update Register_TrainingTermStudent set QRCodeImageName='{0}.jpg' where ID={1};", guid, dr["A_ID"].ToString());
            }




            string strSqls = sqls.ToString();
            ReturnCode rc = new ReturnCode();
            // The database is touched only when at least one student row was found.
            if (!string.IsNullOrEmpty(strSqls))
            {
                rc = DataSource.Execute(strSqls, null);
            }

            // The result is "code#summary" from the ReturnCode.
            return rc.Code + "#" + rc.Summary;
        }

        /// <summary>
        /// Turns a comma-separated ID string into a clean list of longs. Items that do not parse
        /// are dropped, and numbers are rewritten in canonical form. For example, " 3,x,007"
        /// becomes "3,7". Null or empty input gives an empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string id in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(id.Trim(), out value))
                    {
                        list.Add(value.ToString());
                    }
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
