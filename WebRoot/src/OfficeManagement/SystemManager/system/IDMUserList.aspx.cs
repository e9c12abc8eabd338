/*
 * Serves a paged grid of IDM user records to browser script through AjaxPro, plus a call that
 * starts a user sync. Page_Load registers the class so its AjaxMethod members can be called from
 * the client. Grid turns the condition string into a parameter hashtable and adds paging values.
 * It then calls QueryIDMUserList and builds an XML table of rows, which it returns escaped; if an
 * exception occurs, the escaped message is returned instead. QueryIDMUserList runs a stored
 * procedure whose first result set holds the total count and whose second holds the page of rows.
 */
using System;
using System.Data;
using System.Collections;
using BelleRia.Base;
using System.Text;

namespace WebRoot.OfficeManagement.SystemManager.system
{
    /// <summary>
    /// IDMUserList 的摘要说明。
    /// </summary>
    public class IDMUserList : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSync;
        protected System.Web.UI.WebControls.Label lbl_Account;
        protected System.Web.UI.WebControls.Label lbl_UserName;
        protected System.Web.UI.WebControls.Label Label1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registering the type generates the client proxy; without it neither Grid nor Sync
            // can be reached from script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.SystemManager.system.IDMUserList));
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
            // The client sends a 1-based page number, which is turned into a 0-based index and
            // clamped at zero. For example, 1 becomes 0, and 0 becomes -1 and then 0.
            CurrentPage--;
            CurrentPage = (CurrentPage < 0) ? 0 : CurrentPage;

            Hashtable ht;
            //Field1#Field2
            //用#分割每个字段
            //与&符合unescape冲突,改用#

            try
            {
                ht = BelleRia.Base.PublicFunction.Str2HashTable(Condition);
                // Values already present in Condition take precedence, so the arguments are added
                // only when missing. The PageSize and CurrentPage echoed in the XML still come
                // from the arguments.
                if (!ht.ContainsKey("@PageNum"))
                {
                    ht.Add("@PageNum", CurrentPage);
                }
                if (!ht.ContainsKey("@PageSize"))
                {
                    ht.Add("@PageSize", PageSize);
                }
                long TotalRecords = 0;
                DataTable dt = QueryIDMUserList(ht, out TotalRecords);

                //建立返回值

                //总记录数
                strXml.Append("<TABLE>");
                // Count is the total number of matching rows across all pages, not the number of
                // Item elements in this reply.
                strXml.Append("<Count>" + TotalRecords + "</Count>");
                strXml.Append("<PageSize>" + PageSize + "</PageSize>");
                strXml.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");
                foreach (DataRow dr in dt.Rows)
                {
                    strXml.Append("<Item>");
                    //主要键
                    strXml.Append("<ID CLASS=\"Col0\" >");
                    // The first cell holds a checkbox whose value is the numeric row ID. Every row
                    // uses the name CID, so checked boxes form one group on the client.
                    strXml.Append("<![CDATA[\n<input type=checkbox  value='" + BelleRia.Base.PublicFuction.CNullToInt(dr["ID"]) + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                    strXml.Append("</ID>");
                    // The remaining cells are z elements in a fixed order: Alias, CN,
                    // EmployeeNumber, Mobile, TelephoneNumber, DepartmentName, ERPDeptName,
                    // ParamValueName, Positionname, ERPPositionName. Client columns depend on this
                    // order. Values go inside CDATA without HTML encoding.
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["Alias"]) + " \n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n" + BelleRia.Base.PublicFuction.CNullToStr(dr["CN"]) + " \n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["EmployeeNumber"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["Mobile"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["TelephoneNumber"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["DepartmentName"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["ERPDeptName"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["ParamValueName"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["Positionname"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("<z CLASS=\"ColL\">");
                    strXml.Append("<![CDATA[\n " + BelleRia.Base.PublicFuction.CNullToStr(dr["ERPPositionName"]) + "\n]]>");
                    strXml.Append("</z>");
                    strXml.Append("</Item>");
                }
                strXml.Append("</TABLE>");

                // JScript escape percent-encodes characters such as '<' and spaces, so the client
                // must unescape the reply before parsing it as XML.
                strResult = Microsoft.JScript.GlobalObject.escape(strXml.ToString());
            }
            catch (Exception ex)
            {
                // On any failure the client receives the escaped exception text in place of the
                // XML table.
                strResult = Microsoft.JScript.GlobalObject.escape(ex.Message);
            }
            //完成
            return strResult;
        }
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Sync()
        {
            // Returns the result of SyncUser as a string for the client to display or test.
            Obtelix.Interface.HDOrganizationSync org = new Obtelix.Interface.HDOrganizationSync();
            return org.SyncUser().ToString();

        }

        /// <summary>
        /// Converts the hashtable to a ParameterList and runs Proc_IDMUser_Query. The procedure
        /// must return at least two tables, and the first must hold at least one row, or indexing
        /// throws; Grid catches that throw.
        /// </summary>
        public DataTable QueryIDMUserList(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            BelleRia.DataSource.RunProc("Proc_IDMUser_Query", pl, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
    }
}
