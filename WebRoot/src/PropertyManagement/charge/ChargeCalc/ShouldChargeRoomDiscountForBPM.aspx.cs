/*
 * Lists houses under a chosen set of houses as an XML-style grid with input fields for a room
 * discount form, and answers whether given IDs are in a process through
 * RoomDiscountProcess.IsInRentBPM. Query expands the comma-separated house IDs in its condition to
 * all their descendants through ParentID. It joins sales rows with TenementStatus 1, customers and
 * room info, then pages the result and writes one Item per row, with hidden inputs keyed by house
 * ID plus empty start, end and rate inputs. Page_Load registers the page for AjaxPro and, on first
 * load, builds the toolbar and sets IsMain.
 */
using System;
using System.Data;
using System.Configuration;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    public class ShouldChargeRoomDiscountForBPM : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm paramForm;
        /// <summary>
        /// Toolbar definition text built by InitAuthorization; it stays empty until the first
        /// non-postback load.
        /// </summary>
        public string Toolbar_Top = String.Empty;
        /// <summary>
        /// Stays 0 unless the UsingDBAccess app setting is "1", in which case IsMainServer copies
        /// the current DBAccessID into it.
        /// </summary>
        public long IsMain = 0;
        /// <summary>
        /// Read on first load from the ProcessType request parameter; Query overwrites it with the
        /// part of the condition after the pipe.
        /// </summary>
        protected int ProcessType = 0;
        #region 页面加载
        protected void Page_Load(object sender, System.EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ShouldChargeRoomDiscountForBPM));
            if (!IsPostBack)
            {
                ProcessType = PublicFuction.CNullToInt(Request["ProcessType"]);
                InitAuthorization();
                IsMainServer();
            }
        }
        #endregion

        #region Ajax更新记录    [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Read)]
        /// <summary>
        /// Ajax更新记录
        /// </summary>
        /// <param name="PageSize">每页记录数</param>
        /// <param name="CurrentPage">当前页数</param>
        /// <param name="condition">条件参数</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Query(int PageSize, int CurrentPage, string condition)
        {
            StringBuilder result = new StringBuilder();
            // A zero or negative page size falls back to 20.
            PageSize = PageSize > 0 ? PageSize : 20;//向页面传回的整个Grid的条数
            // The client sends a 1-based page number; it becomes 0-based here, and anything below
            // 1 becomes page 0.
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;//计算从第几条开始分页
            // The condition is "ids|type", for example "12,15|2": the comma-separated house IDs go
            // into the query and 2 becomes ProcessType.
            string[] array = condition.Split('|');
            condition = array[0];
            ProcessType = PublicFuction.CNullToInt(array[1]);
            DataTable dt = new DataTable();
            // With no IDs the table stays empty, and the reply is a Count of 0 plus the
            // no-information item.
            if (!string.IsNullOrEmpty(condition))
            {
                // The recursive CTE starts from the listed IDs and keeps adding houses whose
                // ParentID is already in the set, so choosing a parent also returns every house
                // beneath it; the item name and the price of 5 are constants in the select, not
                // read from charge tables.
                string sqlStr = @";with cte as(
		select ID,ParentID from CRM_HouseInfo where ID  IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))
		union all
		select b.ID,b.ParentID from CRM_HouseInfo b
			inner join cte c on b.ParentID = c.ID
	)
select a.HouseName,a.ID as HouseID,b.CustomerID,c.CustomerName,dbo.Get_RoomStatusName(d.RoomStatus) RoomStatus,
d.ChargeArea,'物管费' as ChargeItemName,5 as Price
from Crm_HouseInfo a with(nolock) 
inner join Wygl_Tenement_Sales b with(nolock) on a.ID=b.HouseID and b.TenementStatus=1 
inner join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=b.CustomerID
inner join CRM_RoomInfo d with(nolock) on d.HouseID=a.ID
inner join cte on cte.ID=a.ID";
                // Quotes are doubled before the IDs go into the f_splitstr string literal, so a
                // quote cannot end that literal.
                sqlStr = String.Format(sqlStr, condition.Replace("'", "''"));
                DataSource.Query(sqlStr, null, dt);
            }
            // When the requested start lies beyond the rows, it drops to the start of the last
            // partial page: with 45 rows, page size 20 and 0-based page 5, 100 > 45, so beginNum =
            // 45 - 5 = 40 and endNum = 45.
            int beginNum = (CurrentPage * PageSize) > dt.Rows.Count ? dt.Rows.Count -
                                                                      (dt.Rows.Count % PageSize) : ((CurrentPage * PageSize));//计算从第几条开始分页
            int endNum = ((beginNum + PageSize) > dt.Rows.Count) ? (dt.Rows.Count) : (beginNum + PageSize);//计算分页到第几条结束分页
            result.Append("<TABLE>");
            // Count is the total before paging, and CurrentPage is sent back 0-based.
            result.Append("<Count>" + dt.Rows.Count.ToString() + "</Count>");
            result.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            result.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            if (dt.Rows.Count > 0)
            {
                for (int i = beginNum; i < endNum; i++)
                {
                    // Every value is HTML-encoded before it goes into attributes and text; houseID
                    // is also the suffix of each input's id and name, so a row's fields are found
                    // as HouseName_{id}, Price_{id} and so on.
                    string houseID = System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["HouseID"].ToString());
                    string customerID = System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["CustomerID"].ToString());
                    string houseName = System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["HouseName"].CNullToStr());
                    string roomStatus = System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["RoomStatus"].CNullToStr());
                    string chargeArea = System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["ChargeArea"].CNullToStr());
                    string customerName = System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["CustomerName"].CNullToStr());
                    string chargeItemName = System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["ChargeItemName"].CNullToStr());
                    string price = System.Web.HttpUtility.HtmlEncode(dt.Rows[i]["Price"].CNullToStr());
                    result.Append("<Item>");
                    result.Append("<ID CLASS=\"Col0\">");
                    result.Append("<![CDATA[\n");
                    // The checkbox value is the house ID, and all checkboxes share the name cbxId.
                    result.AppendFormat("<input type=checkbox value='{0}' ID=\"cbxId{0}\" name=\"cbxId\" style=\"border:0:padding:0;\">", houseID);
                    result.Append("\n]]>");
                    result.Append("</ID>");
                    result.Append("<HouseName CLASS=\"WordWarp\"  WIDTH=\"200px\">");
                    result.Append("<![CDATA[\n");
                    result.AppendFormat("<input type=hidden value='{0}' ID=\"HouseName_{1}\" name=\"HouseName_{1}\" style=\"border:0:padding:0;\">", houseName, houseID);
                    result.Append(houseName);
                    result.Append("\n]]>");
                    result.Append("</HouseName>");
                    result.Append("<RoomStatus CLASS=\"WordWarp\">");
                    result.Append("<![CDATA[\n");
                    result.AppendFormat("<input type=hidden value='{0}' ID=\"RoomStatus_{1}\" name=\"RoomStatus_{1}\" style=\"border:0:padding:0;\">", roomStatus, houseID);
                    result.Append(roomStatus);
                    result.Append("\n]]>");
                    result.Append("</RoomStatus>");
                    result.Append("<ChargeArea CLASS=\"WordWarp\">");
                    result.Append("<![CDATA[\n");
                    result.AppendFormat("<input type=hidden value='{0}' ID=\"ChargeArea_{1}\" name=\"ChargeArea_{1}\" style=\"border:0:padding:0;\">", chargeArea, houseID);
                    result.Append(chargeArea);
                    result.Append("\n]]>");
                    result.Append("</ChargeArea>");
                    result.Append("<CustomerName CLASS=\"ColR\">");
                    result.Append("<![CDATA[\n");
                    // The customer cell carries two hidden inputs, CustomerID and CustomerName,
                    // both keyed by house ID.
                    result.AppendFormat("<input type=hidden value='{0}' ID=\"CustomerID_{1}\" name=\"CustomerID_{1}\" style=\"border:0:padding:0;\">", customerID, houseID);
                    result.AppendFormat("<input type=hidden value='{0}' ID=\"CustomerName_{1}\" name=\"CustomerName_{1}\" style=\"border:0:padding:0;\">", customerName, houseID);
                    result.Append(customerName);
                    result.Append("\n]]>");
                    result.Append("</CustomerName>");
                    result.Append("<ChargeItemName CLASS=\"WordWarp\">");
                    result.Append("<![CDATA[\n");
                    result.AppendFormat("<input type=hidden value='{0}' ID=\"ChargeItemName_{1}\" name=\"ChargeItemName_{1}\" style=\"border:0:padding:0;\">", chargeItemName, houseID);
                    result.Append(chargeItemName);
                    result.Append("\n]]>");
                    result.Append("</ChargeItemName>");
                    result.Append("<Price CLASS=\"WordWarp\">");
                    result.Append("<![CDATA[\n");
                    result.AppendFormat("<input type=hidden value='{0}' ID=\"Price_{1}\" name=\"Price_{1}\" style=\"border:0:padding:0;\">", price, houseID);
                    result.Append(price);
                    result.Append("\n]]>");
                    result.Append("</Price>");
                    result.Append("<StartTime CLASS=\"WordWarp\">");
                    result.Append("<![CDATA[\n");
                    // The start and end inputs are empty text boxes limited to 10 characters that
                    // open WdatePicker with the yyyy-MM-dd format.
                    result.Append("<input class=\"len_100 Wdate\" id=\"StartTime_" + houseID + "\" name=\"StartTime_" + houseID + "\" type=\"text\"" +
                                 "maxlength=\"10\" onclick=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" />");
                    result.Append("\n]]>");
                    result.Append("</StartTime>");
                    result.Append("<EndTime CLASS=\"WordWarp\">");
                    result.Append("<![CDATA[\n");
                    result.Append("<input class=\"len_100 Wdate\" id=\"EndTime_" + houseID + "\" name=\"EndTime_" + houseID + "\" type=\"text\"" +
                                 "maxlength=\"10\" onclick=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" />");
                    result.Append("\n]]>");
                    result.Append("</EndTime>");
                    result.Append("<DiscountRate CLASS=\"WordWarp\">");
                    result.Append("<![CDATA[\n");
                    // The discount rate input starts empty; nothing from the query fills it.
                    result.Append("<input class=\"len_100\" id=\"DiscountRate_" + houseID + "\" name=\"DiscountRate_" + houseID + "\" type=\"text\"" +
                                 "maxlength=\"10\" />");
                    result.Append("\n]]>");
                    result.Append("</DiscountRate>");
                    result.Append("</Item>");
                }
            }
            else
            {
                // With no rows, a single NoInfo item replaces the data items.
                result.Append("<Item>");

                result.Append("<NoInfo CLASS=\"ColC\" >");
                result.Append("没有信息");
                result.Append("</NoInfo>");

                result.Append("</Item>");
            }
            result.Append("</TABLE>");

            // The whole XML string is escaped with JScript escape for the client to unescape.
            return Microsoft.JScript.GlobalObject.escape(result.ToString());
        }
        #endregion

        #region 获取是否主服务器
        public void IsMainServer()
        {
            // Only an UsingDBAccess setting of "1" sets IsMain; otherwise it stays 0.
            if (ConfigurationSettings.AppSettings["UsingDBAccess"] != null && ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                DBAccessPageUrl DBAU = new DBAccessPageUrl();
                BelleRia.Base.DBAccess DB_Access = DBAU.GetDBAccess();
                IsMain = DB_Access.DBAccessID;
            }

        }
        #endregion

        #region 初始化用户权限     void InitAuthorization()
        /// <summary>
        /// 初始化用户权限
        /// </summary>
        private void InitAuthorization()
        {
            // Builds a JavaScript-style array of [id, number, label] entries for the search, save
            // and close buttons; this method sets the same three buttons for every user.
            Toolbar_Top = "[ ";
            Toolbar_Top += "[\"button_search\", 1, \"查询\"],";
            Toolbar_Top += "[\"button_save\", 2, \"确定\"],";
            Toolbar_Top += "[\"button_close\", 5, \"关闭\"]";
            Toolbar_Top += "]";
        }
        #endregion

        #region 判断是否在免租流程中 [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Read)]
        /// <summary>
        /// 判断是否在免租流程中
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.Read)]
        public string IsInRentProcess(string ids)
        {
            // Returns "1" when IsInRentBPM returns true for the given ids, and "0" otherwise.
            return new PrideNex.Process.RoomDiscountProcess().IsInRentBPM(ids) ? "1" : "0";
        }
        #endregion
    }
}
