/*
 * Lists IDM user sync log rows in a paged AjaxPro grid and exports the same query to Excel.
 * Page_Load registers the class for AjaxPro and, on a first request carrying toexcel=1, runs
 * ToExcel. Both Grid and ToExcel build a parameter hashtable from a condition string and call
 * QueryIDMUserLogList. That method runs a stored procedure returning a total count in its first
 * table and the rows in its second. Grid renders the rows as escaped XML cells, while ToExcel
 * renames the columns to Chinese headings and passes the table to the Excel writer.
 */
using System;
using System.Data;
using System.Collections;
using BelleRia.Base;
using System.Text;
using System.Data.SqlClient;

namespace WebRoot.OfficeManagement.SystemManager.system
{
    /// <summary>
    /// IDMUserLogList 的摘要说明。
    /// </summary>
    public class IDMUserLogList : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbl_Account;
        protected System.Web.UI.WebControls.Label lbl_UserName;
        protected System.Web.UI.WebControls.Label Label1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.SystemManager.system.IDMUserLogList));
            if (!IsPostBack)
            {
                // The export runs only on a non-postback request whose toexcel value converts to
                // 1.
                if (BelleRia.Base.PublicFuction.CNullToInt(Request["toexcel"]) == 1) ToExcel();
            }
        }

        private void ToExcel()
        {
            Hashtable ht = new Hashtable();
            string Condition = Request["Condition"];

            // The file name is a fixed prefix followed by today's date in yyyy-MM-dd form.
            string filename = "推送云平台日志" + DateTime.Now.ToString("yyyy-MM-dd");
            // Condition and filename are passed by ref, so FormatRequest can replace either one
            // before it is used below.
            new BelleRia.Tools.Excel().FormatRequest(ref Condition, ref filename);
            //检索条件存在
            if (Condition != null && !Condition.Equals(""))
            {
                ht = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
            }

            // A page size of 999999 makes the export fetch effectively all rows on one page;
            // @PageNum is not added here. Condition must not already contain @PageSize, because
            // Hashtable.Add throws on a duplicate key.
            ht.Add("@PageSize", 999999);
            long TotalRecords = 0;
            //总记录数
            DataTable dt = QueryIDMUserLogList(ht, out TotalRecords);
            // The renamed columns become the Excel headers. Each named column must exist in the
            // result, since the indexer returns null for an unknown name and the assignment then
            // throws.
            dt.Columns["rows"].ColumnName = "序号";
            dt.Columns["CN"].ColumnName = "姓名";
            dt.Columns["Alias"].ColumnName = "账号";
            dt.Columns["Mobile"].ColumnName = "IDM手机号码";
            dt.Columns["MobilePhone"].ColumnName = "ERP手机号码";
            dt.Columns["DepartmentName"].ColumnName = "IDM部门";
            dt.Columns["ERPDeptName"].ColumnName = "ERP部门";
            dt.Columns["UpdateDate"].ColumnName = "IDM更新时间";
            dt.Columns["LastUpdateDatetime"].ColumnName = "ERP更新时间";
            dt.Columns["SyncDateTime"].ColumnName = "Sync同步时间";
            dt.Columns["SyncStatus"].ColumnName = "推送状态";
            dt.Columns["SyncMessage"].ColumnName = "推送报文";
            // StaffStatus and Reserve5 are assigned their existing names, so their headers stay in
            // English.
            dt.Columns["StaffStatus"].ColumnName = "StaffStatus";
            dt.Columns["Reserve5"].ColumnName = "Reserve5";
            dt.Columns["UserStatus"].ColumnName = "账号状态";
            // The page's Form1 is passed to the Excel writer together with the renamed table and
            // the file name.
            new BelleRia.Tools.Excel().ToExcel(this.Form1, dt, filename);
        }
        /// <summary>
        /// 根据搜索条件,刷新数据表格
        /// </summary>
        /// <param name="PageSize">每页记录数</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="Condition">查询条件 #1=XXX%23#2=YYYY</param>
        /// <returns>xml:
        /// <TABLE>
        /// <Count>100</Count>
        /// <PageSize>20</PageSize>
        /// <CurrentPage>0</CurrentPage>
        /// <Item>
        ///		<key></key>
        ///		<ID CLASS="Col0"/>
        ///		<B CLASS="Col1"/>
        ///		<ID CLASS="Col2"/>
        ///		<B CLASS="Col3"/>
        ///		<Name></name>
        ///	</Item>
        ///	</TABLE>
        ///	
        /// </returns>
        /// Condition参数示例:@FixedAssetsClassID=1
        /// 这样定义是用于以后方便扩展查询条件
        /// ACCESS 采用 DatePart(Q,FillingTime)
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int PageSize, int CurrentPage, string Condition)
        {
            string strResult = string.Empty;
            //定义xml内容

            System.Text.StringBuilder strXml = new System.Text.StringBuilder();

            //当没有预设PageSize时使用默认的20
            PageSize = (PageSize > 0) ? PageSize : 20;
            // Converts the 1-based page number to a 0-based index and clamps it at zero: 1 becomes
            // 0, and 0 or less also becomes 0.
            CurrentPage--;
            CurrentPage = (CurrentPage < 0) ? 0 : CurrentPage;

            Hashtable ht;
            //Field1#Field2
            //用#分割每个字段
            //与&符合unescape冲突,改用#

            try
            {
                ht = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
                // Paging values already in Condition win, and the arguments fill in only the
                // missing keys.
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                long TotalRecords = 0;
                DataTable dt = QueryIDMUserLogList(ht, out TotalRecords);

                //建立返回值

                //总记录数
                strXml.Append("<TABLE>");
                strXml.Append("<Count>" + TotalRecords + "</Count>");
                strXml.Append("<PageSize>" + PageSize + "</PageSize>");
                strXml.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");
                // i numbers rows within the current page starting at 1, so every page's first row
                // shows 1 rather than its overall position.
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    i++;
                    strXml.Append("<Item>");
                    //主要键
                    strXml.Append("<ID CLASS=\"Col0\" >");
                    strXml.Append(i);
                    strXml.Append("</ID>");
                    // Cell order is CN, Alias, Mobile, MobilePhone, DepartmentName, ERPDeptName,
                    // UpdateDate, LastUpdateDatetime, SyncStatus, SyncMessage, StaffStatus,
                    // Reserve5, UserStatus. The client column layout depends on this order.
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["CN"]) + " \n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["Alias"]) + " \n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["Mobile"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["MobilePhone"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["DepartmentName"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["ERPDeptName"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["UpdateDate"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["LastUpdateDatetime"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["SyncStatus"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    // Only SyncMessage is HTML-encoded, so markup characters inside the pushed
                    // message display as text instead of being interpreted by the grid.
                    strXml.Append("<![CDATA[\n " + System.Web.HttpUtility.HtmlEncode(BelleRia.Base.PublicFuction.CNullToStr(dr["SyncMessage"])) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["StaffStatus"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["Reserve5"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["UserStatus"]) + "\n]]>");
                    strXml.Append("</z>");

                    strXml.Append("</Item>");
                }
                strXml.Append("</TABLE>");

                // The reply is JScript-escaped and must be unescaped on the client before XML
                // parsing.
                strResult = Microsoft.JScript.GlobalObject.escape(strXml.ToString());
            }
            catch (Exception ex)
            {
                // On any exception, including a missing result table, the escaped message replaces
                // the XML.
                strResult = Microsoft.JScript.GlobalObject.escape(ex.Message);
            }
            //完成
            return strResult;
        }
       
        /// <summary>
        /// Runs Proc_IDMUserSmart_Query and expects two result tables: a single-cell total count
        /// first, then the rows.
        /// </summary>
        public DataTable QueryIDMUserLogList(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            BelleRia.DataSource.RunProc("Proc_IDMUserSmart_Query", pl, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
    }
}
