/*
 * Serves a paged list and an Excel export of call-log rows, both read through
 * CallInOutLog.GetCallInoutLogList with the same six filter values. The client calls GridList
 * through AjaxPro and gets back an escaped XML-like string: a total count, page info, then one
 * Item element per row. A request that carries type=Excel runs GetExcel during Page_Load instead.
 * GetExcel reads the filters from the key parameter, copies the rows into a DataTable with Chinese
 * headers, and hands it to DoExportExcel, which streams an Excel 2003 workbook into the response.
 * Both paths expect the filter string as six '$'-separated fields in the same order.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using ServiceLib.CallCenter;
using System.Data.SqlClient;

namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class CRM_CallInOutByLogList : BasePage
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The Authorization object is built only on the first GET, so postbacks skip it.
            if (!IsPostBack)
            {
                Authorization Auth = new Authorization("602066");
            }
            // Registration runs on every request, so the client proxy for GridList is still
            // available after postbacks.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CRM_CallInOutByLogList));

            //获取操作类型
            string action = Request["type"];
            // With type=Excel the response becomes the workbook download from GetExcel. Any other
            // value, or none, renders the page normally.
            switch (action)
            {
                case "Excel":
                    GetExcel();
                    break;
            }
        }

        //列表
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public String GridList(int pageSize, int currentPage, string Condition)
        {
            //默认20条
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client sends a one-based page number. It becomes zero-based here and is clamped,
            // so a client page of 0 or less maps to the first page.
            currentPage -= 1;
            currentPage = currentPage < 0 ? 0 : currentPage;

            StringBuilder sb = new StringBuilder();
            string sPrecinctID = "";
            string sProjectNo = "";
            string sOperatType = "";
            long iOperatorID = 0;
            string _BeginTime = "";
            long _CallerTypeLableID = 0;

            // A null or empty Condition leaves every filter at its empty or zero default.
            if (!string.IsNullOrEmpty(Condition))
            {
                // Condition needs at least six '$'-separated parts in this order: precinct,
                // project, operation type, operator id, begin time and label id. With fewer parts
                // the indexing below throws. The two numeric fields pass through CNullToInt64.
                string[] _CondInfo = Condition.Split('$');
                sPrecinctID = _CondInfo[0];
                sProjectNo = _CondInfo[1];
                sOperatType = _CondInfo[2];
                iOperatorID = PublicFuction.CNullToInt64(_CondInfo[3]);
                _BeginTime = _CondInfo[4];
                _CallerTypeLableID = PublicFuction.CNullToInt64(_CondInfo[5]);
            }

            //获取解除录音关系记录
            DataSet ds = new CallInOutLog().GetCallInoutLogList(pageSize, currentPage, sPrecinctID, sProjectNo, sOperatType, iOperatorID, _BeginTime, _CallerTypeLableID);

            if (ds != null && ds.Tables.Count > 0)
            {
                sb.AppendLine("<TABLE>");
                // The total count is read from column num in the first row of the second result
                // table, so the query must return at least two tables.
                sb.AppendLine("<Count>" + ds.Tables[1].Rows[0]["num"] + "</Count>");
                sb.AppendLine("<PageSize>" + pageSize + "</PageSize>");
                // CurrentPage is echoed back zero-based, not as the client sent it.
                sb.AppendLine("<CurrentPage>" + currentPage + "</CurrentPage>");

                int iINdex = 0;

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    iINdex++;
                    sb.AppendLine("<Item>");
                    sb.AppendLine("         <ID CLASS=\"Col0\">");
                    // This is a running row number across pages. With pageSize 20 and client page
                    // 3, currentPage is 2, so the first row shows 20*2+1 = 41.
                    sb.AppendLine("             <![CDATA[\n" + (pageSize * currentPage + iINdex) + "\n]]>");
                    sb.AppendLine("         </ID>");
                   
                    sb.AppendLine("<DepartmentName>");
                    // Only DepartmentName goes through CNullToStr. The other fields are
                    // concatenated directly, where a DBNull value becomes an empty string.
                    sb.AppendLine("<![CDATA[\n" + PublicFuction.CNullToStr(dr["DepartmentName"]) + "\n]]>");
                    sb.AppendLine("</DepartmentName>");

                    sb.AppendLine("<HouseName>");
                    sb.AppendLine("<![CDATA[\n" + dr["HouseName"] + "\n]]>");
                    sb.AppendLine("</HouseName>");

                    sb.AppendLine("         <CallerTypeLableName CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["CallerTypeLableName"] + "\n]]>");
                    sb.AppendLine("         </CallerTypeLableName>");

                    sb.AppendLine("         <CreateTime CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["CreateTime"] + "\n]]>");
                    sb.AppendLine("         </CreateTime>");

                    sb.AppendLine("         <CallerNum CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["CallerNum"] + "\n]]>");
                    sb.AppendLine("         </CallerNum>");

                    sb.AppendLine("         <CallerTypeName CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["CallerTypeName"] + "\n]]>");
                    sb.AppendLine("         </CallerTypeName>");

                    sb.AppendLine("         <ContactName CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["ContactName"] + "\n]]>");
                    sb.AppendLine("         </ContactName>");

                    sb.AppendLine("         <ServiceTypeName CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["ServiceTypeName"] + "\n]]>");
                    sb.AppendLine("         </ServiceTypeName>");

                    sb.AppendLine("         <ServicesID CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["ServicesID"] + "\n]]>");
                    sb.AppendLine("         </ServicesID>");

                    sb.AppendLine("         <CustomerRoomName CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["CustomerRoomName"] + "\n]]>");
                    sb.AppendLine("         </CustomerRoomName>");

                    sb.AppendLine("         <UpdateTime CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["UpdateTime"] + "\n]]>");
                    sb.AppendLine("         </UpdateTime>");

                    sb.AppendLine("         <UserName CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["UserName"] + "\n]]>");
                    sb.AppendLine("         </UserName>");

                    sb.AppendLine("         <RemarkLog CLASS=\"ColL\">");
                    sb.AppendLine("             <![CDATA[\n" + dr["RemarkLog"] + "\n]]>");
                    sb.AppendLine("         </RemarkLog>");
                    sb.AppendLine("</Item>");
                }
                sb.AppendLine("</TABLE>");
            }
            // The whole markup is passed through JScript escape, so the client must unescape it
            // before parsing.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }

        //解除录音关系记录
        void GetExcel()
        {
            // Filter defaults and parsing match GridList, but the filters come from the key
            // request parameter.
            string sPrecinctID = "";
            string sProjectNo = "";
            string sOperatType = "";
            long iOperatorID = 0;
            string _BeginTime = "";
            long _CallerTypeLableID = 0;

            if (!string.IsNullOrEmpty(Request["key"]))
            {
                string[] _CondInfo = Request["key"].Split('$');
                sPrecinctID = _CondInfo[0];
                sProjectNo = _CondInfo[1];
                sOperatType = _CondInfo[2];
                iOperatorID = PublicFuction.CNullToInt64(_CondInfo[3]);
                _BeginTime = _CondInfo[4];
                _CallerTypeLableID = PublicFuction.CNullToInt64(_CondInfo[5]);
            }

            // pageSize falls back to 5000 when it is missing, zero or unparseable. The page number
            // is one-based and goes through Math.Max(page - 1, 0), so 0 and 1 both fetch the first
            // page.
            int pageSize = PublicFuction.CNullToInt(Request["pageSize"]) == 0 ? 5000 : PublicFuction.CNullToInt(Request["pageSize"]);
            int currentPage = PublicFuction.CNullToInt(Request["page"]);
            //获取解除录音关系记录
            DataSet ds = new CallInOutLog().GetCallInoutLogList(pageSize, Math.Max(currentPage - 1, 0), sPrecinctID, sProjectNo, sOperatType, iOperatorID, _BeginTime, _CallerTypeLableID);

            if (ds != null && ds.Tables.Count > 0)
            {
                // Numbering restarts at 1 in each exported file, unlike the cross-page numbering
                // in GridList.
                int iIndex = 1;

                // These names are both the DataTable keys and the header row written to the sheet.
                // Renaming one means changing the matching assignment in the loop as well.
                DataTable dtExcel = new DataTable();
                dtExcel.Columns.Add("序号");
                dtExcel.Columns.Add("地区/分公司");
                dtExcel.Columns.Add("项目");
                dtExcel.Columns.Add("标签");
                dtExcel.Columns.Add("通话时间");
                dtExcel.Columns.Add("电话号码");
                dtExcel.Columns.Add("通话类型");
                dtExcel.Columns.Add("报事人");
                dtExcel.Columns.Add("报事分类");
                dtExcel.Columns.Add("原始单号");
                dtExcel.Columns.Add("原始房号");
                dtExcel.Columns.Add("操作时间");
                dtExcel.Columns.Add("操作人");

                DataRow row;
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    row = dtExcel.NewRow();

                    row["序号"] = iIndex++;
                    row["地区/分公司"] = PublicFuction.CNullToStr(dr["DepartmentName"]);
                    row["项目"] = PublicFuction.CNullToStr(dr["HouseName"]);
                    row["标签"] = PublicFuction.CNullToStr(dr["CallerTypeLableName"]);
                    row["通话时间"] = PublicFuction.CNullToStr(dr["CreateTime"]);
                    row["电话号码"] = PublicFuction.CNullToStr(dr["CallerNum"]);
                    row["通话类型"] = PublicFuction.CNullToStr(dr["CallerTypeName"]);
                    row["报事人"] = PublicFuction.CNullToStr(dr["ContactName"]);
                    row["报事分类"] = PublicFuction.CNullToStr(dr["ServiceTypeName"]);
                    row["原始单号"] = PublicFuction.CNullToStr(dr["ServicesID"]); 
                    row["原始房号"] = PublicFuction.CNullToStr(dr["CustomerRoomName"]);
                    row["操作时间"] = PublicFuction.CNullToStr(dr["UpdateTime"]);
                    row["操作人"] = PublicFuction.CNullToStr(dr["UserName"]);

                    dtExcel.Rows.Add(row);
                }

                // The base name is the fixed title plus today's date in yyyy-MM-dd form.
                string fileName = "解除录音关系记录" + System.DateTime.Now.ToString("yyyy-MM-dd");
                #region 如果超过5000条就分页导出
                // A page suffix is added for page 2 and beyond, and for page 1 only when it
                // returned exactly 5000 rows. For example, page=2 with pageSize=5000 gives a name
                // ending in (2-5000).
                if (currentPage > 1 || (currentPage == 1 && ds.Tables[0].Rows.Count == 5000))
                {
                    fileName = fileName + "(" + currentPage + "-" + pageSize + ")";
                }
                #endregion
                // When the query returns null or no tables, nothing is written and the request
                // falls through to normal page rendering.
                this.DoExportExcel(fileName + ".xls", dtExcel);
            }
        }

        /// <summary>
        /// Builds a one-sheet workbook from the table and writes it straight to the current
        /// Response.
        /// </summary>
        private void DoExportExcel(string fileName, DataTable dt)
        {
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();
            Aspose.Cells.Worksheet sheet = workbook.Worksheets[0];
            Aspose.Cells.Cells cells = sheet.Cells;

            //定义表头样式
            Aspose.Cells.Style HeadStyle = cells["A1"].GetStyle();
            HeadStyle.Pattern = Aspose.Cells.BackgroundType.Solid;
            HeadStyle.ForegroundColor = System.Drawing.Color.Gray;
            HeadStyle.BackgroundColor = System.Drawing.Color.Gray;
            HeadStyle.Font.Color = System.Drawing.Color.White;

            for (int i = 0; i < dt.Columns.Count; i++)
            {
                cells[0, i].SetStyle(HeadStyle);
            }

            sheet.Cells.ImportDataTable(dt, true, "A1");
            sheet.AutoFitColumns();
            // The file name is converted with PublicFunction.ToHexString before it is passed to
            // Save.
            fileName = PublicFunction.ToHexString(fileName);
            // Saving to Response with OpenInExcel sends the workbook as the HTTP response, in
            // Excel 2003 format.
            workbook.Save(fileName, Aspose.Cells.SaveType.OpenInExcel, Aspose.Cells.FileFormatType.Excel2003, Response);
        }
    }

}
