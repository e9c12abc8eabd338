/*
 * Shows a paged operation log for vehicle records, optionally read from another database that the
 * user may access. On first load, Page_Load sets the begin date to today. When the UsingDBAccess
 * setting is "1", it also fills the DBAccess dropdown with the user's databases and preselects one
 * through GetJsArray. Grid, called through AjaxPro, splits the condition into a filter and a
 * database ID, checks that ID against the user's allowed list, and calls
 * SystemOperationLog.QueryCar. It passes either a connection from DBConnection or null, then
 * returns escaped XML rows.
 */
using System;
using System.Data;
using BelleRia.Base;
using System.Text;

using System.Data.SqlClient;

namespace WebRoot.OfficeManagement.SystemManager.system
{
    /// <summary>
    /// OperationCarLog 的摘要说明。
    /// </summary>
    public class OperationCarLog : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm FlowListFrom;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSearch;
        protected System.Web.UI.HtmlControls.HtmlSelect DBAccess;
        protected System.Web.UI.WebControls.TextBox txtUserID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidUserID;
        protected System.Web.UI.WebControls.DropDownList TypeID;
        protected System.Web.UI.WebControls.TextBox beginDate;
        protected System.Web.UI.WebControls.TextBox endDate;
        protected System.Web.UI.WebControls.TextBox Summary;

        /// <summary>
        /// Menu identifier handed to Authorization in Page_Load.
        /// </summary>
        public string MenuID = "90100516";
        /// <summary>
        /// "1" turns on the database dropdown; the value stays "0" when the setting is absent.
        /// </summary>
        protected string usingDBAccess = "0";
        /// <summary>
        /// Holds the database ID chosen by GetJsArray during BindDBAccess; it stays 0 when the user
        /// has no databases.
        /// </summary>
        protected long DBAccessID = 0;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(WebRoot.OfficeManagement.SystemManager.system.OperationCarLog));

            BelleRia.Base.Authorization authorization = new BelleRia.Base.Authorization(this.MenuID);
            if (!this.IsPostBack)
            {
                // A missing UsingDBAccess setting is treated as "0", which skips the dropdown.
                usingDBAccess = System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] != null ? System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] : "0";
                if (usingDBAccess == "1")
                {
                    BindDBAccess();
                }
                beginDate.Text = DateTime.Now.ToString("yyyy-MM-dd");

            }

        }
        /// <summary>
        /// 绑定数据库连接
        /// </summary>
        private void BindDBAccess()
        {
            // Each database the current user may use becomes a dropdown item, with its name as the
            // text and its ID as the value.
            BelleRia.Base.DBAccess[] dbAccessList = new BelleRia.Base.DBAccessPageUrl().GetDBAccessByUserID(BelleRia.Ado.SystemUsers.UserID);
            foreach (BelleRia.Base.DBAccess dbl in dbAccessList)
            {
                DBAccess.Items.Add(new System.Web.UI.WebControls.ListItem(dbl.DBAccessName.ToString(), dbl.DBAccessID.ToString()));
            }
            string jsStr = GetJsArray(dbAccessList, out DBAccessID);
            if (DBAccess != null)
            {
                // An item is preselected only when one with the chosen ID exists, so an ID of 0
                // from an empty list selects nothing.
                if (DBAccess.Items.FindByValue(DBAccessID.ToString()) != null)
                    DBAccess.Items.FindByValue(DBAccessID.ToString()).Selected = true;
            }
        }
        /// <summary>
        /// </summary>
        /// <param name="dbArray"></param>
        /// <param name="checkedDBAccessID">找出Ischecked=1的那一个</param>
        /// <returns></returns>
        private string GetJsArray(BelleRia.Base.DBAccess[] dbArray, out long checkedDBAccessID)
        {
            // Builds a JavaScript array literal of [id,isChecked,'name','connStr'] entries and
            // reports the ID to preselect. For example, entries 3 (unchecked) and 5 (checked) give
            // [[3,0,'A','x'],[5,1,'B','y']] with 5 as the out value. If several entries are
            // checked, the last one wins. An empty array gives "[]" and 0.
            string js = string.Empty;
            long tempid = 0;
            foreach (BelleRia.Base.DBAccess db in dbArray)
            {
                if (!string.IsNullOrEmpty(js))
                    js += ",";
                js += "[" + db.DBAccessID + "," + db.IsChecked + ",'" + db.DBAccessName + "','" + db.ConnStr + "']";
                if (db.IsChecked == 1)
                {
                    tempid = db.DBAccessID;
                }
            }
            // When nothing is checked, the first entry is chosen and marked checked. This happens
            // after the string is built, so the string still shows 0 for that entry.
            if (dbArray.Length > 0 && tempid == 0)
            {
                tempid = dbArray[0].DBAccessID;
                dbArray[0].IsChecked = 1;
            }
            checkedDBAccessID = tempid;
            return "[" + js + "]";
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
        ///		<StaffCode CLASS="Col0"/>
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
            // Condition must have the form filter#databaseID. Without a '#', reading index 1
            // throws, and a null Condition throws on Split. There is no catch here, so these
            // errors reach AjaxPro.
            string[] conditionAndDBAccessID = Condition.Split('#');
            // Only the filter part is passed through FormatCondition; the database ID is read
            // separately.
            Condition = BelleRia.PublicFrame.FormatCondition(conditionAndDBAccessID[0]);
            int dBAccessID= BelleRia.Base.PublicFuction.CNullToInt(conditionAndDBAccessID[1]);//数据库访问ID
            //定义xml内容

            System.Text.StringBuilder strXml = new System.Text.StringBuilder();
            //当没有预设PageSize时使用默认的20
            PageSize = (PageSize > 0) ? PageSize : 20;
            // Turns the 1-based page number into a 0-based index, never below zero.
            CurrentPage--;
            CurrentPage = (CurrentPage < 0) ? 0 : CurrentPage;

            //查询出符合条件的记录总数，分页需要此参数。

            System.Data.DataTable dt = new System.Data.DataTable();

            long TotalRecords = 0;
            // A positive ID selects another database; 0, or a value that converts to 0, queries
            // with a null connection.
            if (dBAccessID > 0)
            {
                bool granted = false;
                // The requested ID counts as allowed only if it appears in the current user's
                // database list.
                foreach (BelleRia.Base.DBAccess dbl in new BelleRia.Base.DBAccessPageUrl().GetDBAccessByUserID(BelleRia.Ado.SystemUsers.UserID))
                {
                    if (dbl.DBAccessID == dBAccessID)
                        granted = true;
                }
                if (!granted)
                    return Microsoft.JScript.GlobalObject.escape("<TABLE><Count>0</Count><PageSize>" + PageSize + "</PageSize><CurrentPage>" + CurrentPage + "</CurrentPage></TABLE>");
                // QueryCar fills TotalRecords through ref for the Count element.
                dt = new BelleRia.Ado.SystemOperationLog().QueryCar(Condition, CurrentPage, PageSize, ref TotalRecords, this.DBConnection(dBAccessID));
            }
            else
            {
                dt = new BelleRia.Ado.SystemOperationLog().QueryCar(Condition, CurrentPage, PageSize, ref TotalRecords, null);
            }

            //建立返回值

            strXml.Append("<TABLE>");
            #region 建立返回值

            strXml.Append("<Count>" + TotalRecords + "</Count>");
            strXml.Append("<PageSize>" + PageSize + "</PageSize>");
            strXml.Append("<CurrentPage>" + CurrentPage + "</CurrentPage>");

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strXml.Append("<Item>");
                //主要键
                strXml.Append("<ID CLASS=\"Col0\" >");
                // Row numbers are 1-based within the current page.
                strXml.Append("<![CDATA[\n" + (i + 1));
                strXml.Append("\n]]></ID>");
                strXml.Append("<UserName><![CDATA[\n");
                // Values are written with ToString, so a DBNull field becomes an empty string.
                strXml.Append(dt.Rows[i]["UserName"].ToString());
                strXml.Append("\n]]></UserName>");
                strXml.Append("<Summary><![CDATA[\n");
                string strText = dt.Rows[i]["Summary"].ToString();
                // Summaries of 200 or more characters are split into 200-character pieces, with
                // <br/> after each full piece. For example, a length of 450 gives pageCount 2 and
                // the pieces 0–199<br/>, 200–399<br/> and 400–449. A length of exactly 400 gives
                // 0–199<br/> and then 200–399 with no trailing break, because the third pass
                // appends nothing.
                int pageCount = strText.Length / 200;
                if (pageCount > 0)
                {
                    for (int p = 0; p <= pageCount; p++)
                    {
                        if (strText.Length > (p + 1) * 200)
                            strXml.Append(strText.Substring(p * 200, 200) + "<br/>");
                        else if (strText.Length > (p) * 200)
                            strXml.Append(strText.Substring(p * 200, strText.Length - 200 * p));
                    }

                }
                else
                {
                    strXml.Append(dt.Rows[i]["Summary"].ToString());
                }
                strXml.Append("\n]]></Summary>");

                strXml.Append("<IP><![CDATA[\n");
                strXml.Append(dt.Rows[i]["IP"].ToString());
                strXml.Append("\n]]></IP>");
                strXml.Append("<OperatorDate><![CDATA[\n");
                strXml.Append(dt.Rows[i]["OperatorDate"].ToString());
                strXml.Append("\n]]></OperatorDate>");



                strXml.Append("</Item>");

            }
            #endregion
            strXml.Append("</TABLE>");

            return Microsoft.JScript.GlobalObject.escape(strXml.ToString());
        }
        /// <summary>
        /// continue the DBConnection by dbAccessID
        /// </summary>
        /// <param name="dBAccessID"></param>
        /// <returns></returns>
        public SqlConnection DBConnection(int dBAccessID)
        {
            // Looks up the stored connection string for the ID and decrypts it. The SqlConnection
            // is created but not opened or disposed here.
            string connStr = new BelleRia.Base.DBAccessPageUrl().GetServerConnStringByDBID(dBAccessID);
            SqlConnection Conn1 = new SqlConnection(BelleRia.Base.PublicFuction.Decrypt(connStr));
            return Conn1;
        }
    }
}
