/*
 * An ASP.NET page whose AjaxPro methods let the browser page through charge reminder rows,
 * remember which rows were ticked on each page in session, and push reminders for the ticked ids
 * or for every row matching a filter. Page_Load registers the page for AjaxPro and sets three
 * "1"/"0" flags from menu rights. SendCheck and SendAll check the same rights codes again before
 * calling the service. QueryData and SendAll parse the same filter string with ConditionToDict and
 * call the same QueryChargeData. QueryData builds an escaped XML-like table, ticking rows whose
 * ids AddCheck stored in the session array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;
using WyglClass.Charge;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.charge.ChargeReminder
{
    public class ChargeReminderApp : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Each flag is "1" when the current user holds the matching menu right and "0" otherwise;
        /// Page_Load resets them on every request.
        /// </summary>
        protected string ShowSendAll = "0";
        protected string ShowSendCheck = "0";
        protected string ShowConfig = "0";

        /// <summary>
        /// QueryData, SendCheck and SendAll all call this one service instance.
        /// </summary>
        private WyglClass.Charge.ChargeReminderApp service = new WyglClass.Charge.ChargeReminderApp();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering the type lets AjaxPro expose the methods marked AjaxMethod to client
            // script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeReminderApp));
            // Right 3035230601 also gates SendAll and 3035230602 gates SendCheck; 3035230603 is
            // only read here.
            ShowSendAll = new BelleRia.Ado.SystemMenu().IsMenuRightByUserID(BelleRia.Ado.SystemUsers.UserID, "3035230601") ? "1" : "0";
            ShowSendCheck = new BelleRia.Ado.SystemMenu().IsMenuRightByUserID(BelleRia.Ado.SystemUsers.UserID, "3035230602") ? "1" : "0";
            ShowConfig = new BelleRia.Ado.SystemMenu().IsMenuRightByUserID(BelleRia.Ado.SystemUsers.UserID, "3035230603") ? "1" : "0";
        }

        /// <summary>
        /// Splits "key∝value" pairs joined by §. For example, "HouseID∝12§CustomerType∝" gives
        /// HouseID→"12" and CustomerType→"". Empty segments are skipped, and a repeated key keeps
        /// its last value. A null or empty condition returns null, and every non-empty segment must
        /// contain ∝.
        /// </summary>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            Dictionary<string, string> con = null;
            if (!String.IsNullOrEmpty(condition))
            {
                con = new Dictionary<string, string>();
                string[] conditions = condition.Split('§');
                for (int i = 0; i < conditions.Length; i++)
                {
                    if (!string.IsNullOrEmpty(conditions[i]))
                    {
                        string[] conditiones = conditions[i].Split('∝');
                        con[conditiones[0]] = conditiones[1];
                    }
                }
            }
            return con;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string QueryData(int PageSize, int CurrentPage, string condition)
        {
            // The client sends a 1-based page, which becomes 0-based and is clamped at 0. For
            // example, PageSize 10 and page 3 become 2, giving rows 21 to 30.
            PageSize = PageSize > 0 ? PageSize : 10;
            CurrentPage = CurrentPage - 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            Int64 beginIndex = PageSize * CurrentPage + 1;
            Int64 endIndex = PageSize * (CurrentPage + 1);


            // The indexers below need all five keys present in a non-empty condition; only an
            // empty value is tolerated, and it leaves the field as "".
            Dictionary<string, string> dictCon = ConditionToDict(condition);
            string HouseID = "";
            string CustomerType = "";
            string ChargeSumStart = "";
            string ChargeSumEnd = "";
            string AppPushStatus = "";
            if (!string.IsNullOrEmpty(dictCon["HouseID"]))
            {
                HouseID = dictCon["HouseID"];
            }
            if (!string.IsNullOrEmpty(dictCon["CustomerType"]))
            {
                CustomerType = dictCon["CustomerType"];
            }
            if (!string.IsNullOrEmpty(dictCon["ChargeSumStart"]))
            {
                ChargeSumStart = dictCon["ChargeSumStart"];
            }
            if (!string.IsNullOrEmpty(dictCon["ChargeSumEnd"]))
            {
                ChargeSumEnd = dictCon["ChargeSumEnd"];
            }
            if (!string.IsNullOrEmpty(dictCon["AppPushStatus"]))
            {
                AppPushStatus = dictCon["AppPushStatus"];
            }

            // Slot CurrentPage + 1 holds the '#'-separated ids ticked on that 1-based page through
            // AddCheck. A null slot becomes "" so Split gets a string, and the page must stay
            // below the array's 30000 slots.
            string[] checkArr = SessionCheckArr();
            if (checkArr[CurrentPage + 1] == null) checkArr[CurrentPage + 1] = "";

            string[] ArrCheckData = checkArr[CurrentPage + 1].Split('#');

            System.Data.DataSet ds = new System.Data.DataSet();
            // Table 0 holds the rows in the requested range, and the first cell of table 1 holds
            // the total match count.
            ds = service.QueryChargeData(beginIndex, endIndex, HouseID, CustomerType, ChargeSumStart, ChargeSumEnd, AppPushStatus);

            System.Text.StringBuilder MyData = new System.Text.StringBuilder();

            MyData.Append("<TABLE>");
            // Count is the total across all pages, while CurrentPage goes back as the 0-based
            // value.
            MyData.Append("<Count>" + PublicFuction.CNullToInt64(ds.Tables[1].Rows[0][0]) + "</Count>");
            MyData.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            MyData.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");


            System.Data.DataTable dt = ds.Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // Contains compares whole split ids, so a stored "12" does not tick row "112".
                    string strChecked = (ArrCheckData.Contains(dt.Rows[i]["ID"].ToString()) ? "checked=\"checked\"" : "");
                    MyData.Append("<Item>");
                    MyData.Append("<ID CLASS=\"Col0\">");
                    MyData.Append("<![CDATA[\n");

                    // The page attribute carries the same 1-based number QueryData uses to pick
                    // the session slot, and sendCount and noticeCount are copied from the row.
                    MyData.AppendFormat("<input type=checkbox value='{0}' page=\"{3}\" onclick='RecordRow(this)' {4} ID=\"cbxId{0}\" sendCount='{1}' noticeCount='{2}' name=\"cbxId\" style=\"border:0:padding:0;\">", dt.Rows[i]["ID"], dt.Rows[i]["SendCount"], dt.Rows[i]["NoticeCount"], CurrentPage + 1, strChecked);

                    MyData.Append("\n]]>");
                    MyData.Append("</ID>");

                    MyData.Append("<ID CLASS=\"Col0\">");
                    // This sequence number restarts at 1 on every page.
                    MyData.AppendFormat("<![CDATA[\n{0}\n]]>", (i + 1));
                    MyData.Append("</ID>");

                    MyData.Append("<HouseName CLASS=\"ColL\">");
                    // The text fields go through SecurityElement.Escape so <, & and quotes cannot
                    // break the markup; the checkbox markup above is inside CDATA instead.
                    MyData.Append(System.Security.SecurityElement.Escape(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["HouseName"])));
                    MyData.Append("</HouseName>");

                    MyData.Append("<CustomerName CLASS=\"ColL\">");
                    MyData.Append(System.Security.SecurityElement.Escape(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"])));
                    MyData.Append("</CustomerName>");

                    MyData.Append("<CustomerType CLASS=\"ColL\">");
                    MyData.Append(System.Security.SecurityElement.Escape(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["CustomerType"])));
                    MyData.Append("</CustomerType>");

                    MyData.Append("<ShouldPay CLASS=\"ColL\">");
                    MyData.Append(System.Security.SecurityElement.Escape(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["ShouldPay"])));
                    MyData.Append("</ShouldPay>");

                    MyData.Append("<DelaySum CLASS=\"ColL\">");
                    MyData.Append(System.Security.SecurityElement.Escape(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["DelaySum"])));
                    MyData.Append("</DelaySum>");

                    MyData.Append("<LackSum CLASS=\"ColL\">");
                    MyData.Append(System.Security.SecurityElement.Escape(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["LackSum"])));
                    MyData.Append("</LackSum>");

                    MyData.Append("<AppStatus CLASS=\"ColL\">");
                    MyData.Append(System.Security.SecurityElement.Escape(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[i]["AppStatus"])));
                    MyData.Append("</AppStatus>");

                    MyData.Append("</Item>");
                }
            }

            MyData.Append("</TABLE>");

            // The whole result is passed through JScript escape, so the client must unescape it
            // before parsing.
            return Microsoft.JScript.GlobalObject.escape(MyData.ToString());
        }

        /// <summary>
        /// The right is checked on the server, so a call without 3035230602 returns "0|无权限" and
        /// nothing is pushed. The ids go to PushReminderData unchanged; SendAll passes the same
        /// method a comma-separated list.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string SendCheck(string ids,string state)
        {
            if (!new BelleRia.Ado.SystemMenu().IsMenuRightByUserID(BelleRia.Ado.SystemUsers.UserID, "3035230602"))
            {
                return Microsoft.JScript.GlobalObject.escape("0|无权限");
            }
            string result = service.PushReminderData(ids, state);
            return Microsoft.JScript.GlobalObject.escape(result.ToString());
        }

        /// <summary>
        /// Replaces whatever was stored for that page without checking any rights. The page must
        /// lie between 0 and 29999.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void AddCheck(int page, string checkedString)
        {
            SessionCheckArr()[page] = checkedString;
        }

        /// <summary>
        /// A 30000-slot array is created on first use and kept in session, so selections last
        /// across requests until the session ends. The method is static but reads the current
        /// request's session each time.
        /// </summary>
        private static string[] SessionCheckArr()
        {
            string[] arr = HttpContext.Current.Session["ChargeReminderCheckArr"] as string[];
            if (arr == null)
            {
                arr = new string[30000];
                HttpContext.Current.Session["ChargeReminderCheckArr"] = arr;
            }
            return arr;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string SendAll(string condition, string state)
        {
            if (!new BelleRia.Ado.SystemMenu().IsMenuRightByUserID(BelleRia.Ado.SystemUsers.UserID, "3035230601"))
            {
                return Microsoft.JScript.GlobalObject.escape("0|无权限");
            }
            // One query covers rows 1 to 100000, so at most that many matching ids are pushed.
            Int64 beginIndex = 1;
            Int64 endIndex = 100000;


            Dictionary<string, string> dictCon = ConditionToDict(condition);
            string HouseID = "";
            string CustomerType = "";
            string ChargeSumStart = "";
            string ChargeSumEnd = "";
            string AppPushStatus = "";
            if (!string.IsNullOrEmpty(dictCon["HouseID"]))
            {
                HouseID = dictCon["HouseID"];
            }
            if (!string.IsNullOrEmpty(dictCon["CustomerType"]))
            {
                CustomerType = dictCon["CustomerType"];
            }
            if (!string.IsNullOrEmpty(dictCon["ChargeSumStart"]))
            {
                ChargeSumStart = dictCon["ChargeSumStart"];
            }
            if (!string.IsNullOrEmpty(dictCon["ChargeSumEnd"]))
            {
                ChargeSumEnd = dictCon["ChargeSumEnd"];
            }
            if (!string.IsNullOrEmpty(dictCon["AppPushStatus"]))
            {
                AppPushStatus = dictCon["AppPushStatus"];
            }

            string ids = "";

            System.Data.DataSet ds = new System.Data.DataSet();
            ds = service.QueryChargeData(beginIndex, endIndex, HouseID, CustomerType, ChargeSumStart, ChargeSumEnd, AppPushStatus);
            // As in QueryData, the result is expected to carry the count table as a second table;
            // only table 0 rows are collected.
            if (ds.Tables.Count > 1)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    ids += ds.Tables[0].Rows[i]["ID"] + ",";
                }
            }
            if (!string.IsNullOrEmpty(ids))
            {
                // Drops the trailing comma, so "5,8," becomes "5,8".
                ids = ids.Substring(0, ids.Length - 1);
                string result = service.PushReminderData(ids, state);
                return Microsoft.JScript.GlobalObject.escape(result.ToString());
            }
            else
            {
                // When no row matches, the service is not called and the page returns this
                // message.
                return Microsoft.JScript.GlobalObject.escape("0|无催缴数据");
            }
            
        }

        
    }
}
