/*
 * Lists paid development-charge detail sums page by page and lets the user delete records or run
 * batch closing and its reversal, all through AjaxPro calls. Page_Load registers the class for
 * Ajax, selects a DB access id when configuration asks for it, and turns the delete permission for
 * menu code "30356504" into a 1/0 flag. Query asks ChargeDevelop for one page of rows and renders
 * them as an XML-like string with CDATA cells, escaped for the client. Each delete or closing
 * method checks its own permission on the same menu code, then hands its arguments to
 * ChargeDevelop and returns that call's string result.
 */
using System;
using System.Text;
using System.Data;
using AjaxPro;
using BelleRia.Ado;
using BelleRia.Base;

namespace WebRoot.PropertyManagement.charge.Develop
{
    public class DevelopDetailSum : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm paramForm;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidBatchId;
        protected System.Web.UI.WebControls.TextBox txtHouseName;
        protected System.Web.UI.WebControls.TextBox txtName;
        /// <summary>
        /// Reset to 0 on every load and only replaced when the UsingDBAccess setting is exactly
        /// "1".
        /// </summary>
        protected long DBAccessID = 0;
        /// <summary>
        /// Holds 1 when the user has delete permission and 0 otherwise, as an int rather than a
        /// bool.
        /// </summary>
        protected int deleteMenu = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on each load so that the client-side proxies for the AjaxMethod
            // members are emitted with the page.
            Utility.RegisterTypeForAjax(typeof(DevelopDetailSum));
            DBAccessID = 0;
            // A missing setting falls back to "0", which leaves DB access selection off.
            string usingDBAccess = System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] != null ? (string)System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] : "0";
            if (usingDBAccess == "1")
            {
                DBAccessID = new BelleRia.Base.DBAccessPageUrl().GetCheckedDBAccess(SystemUsers.UserID);
            }
            //删除操作
            BelleRia.Base.AuthorizationNoMsg authorization = new BelleRia.Base.AuthorizationNoMsg("30356504");
            // This flag only reflects the permission; every Ajax method below repeats its own
            // check rather than relying on it.
            deleteMenu = authorization.Delete ? 1 : 0;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Query(int PageSize, int CurrentPage, string Condition)
        {
            StringBuilder sb = new StringBuilder();

            // A zero or negative page size falls back to 20 rows.
            PageSize = PageSize > 0 ? PageSize : 20;
            // The client sends a 1-based page number that is made 0-based and clamped at 0. For
            // example, CurrentPage 3 with PageSize 20 becomes 2, so startRow is 40. The 0-based
            // value is also what is written to <CurrentPage>.
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            int recordCount = 0;
            int startRow = PageSize * CurrentPage;
            // The ref argument is filled with the total number of matching records, not only the
            // rows on this page.
            DataTable dtDetailList = new WyglClass.Charge.ChargeDevelop().GetDevelopPaidChargeDetailSum(PageSize, CurrentPage, Condition, ref recordCount);

            sb.Append("<TABLE>");
            sb.Append("<Count>" + recordCount + "</Count>");
            sb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            sb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            int index = 0;
            decimal decShouldCharge = 0;
            decimal decHasPreChargeSum = 0;//定金冲应收
            foreach (DataRow rowDetail in dtDetailList.Rows)
            {
                sb.Append("<Item>");
                // The ID cell carries the record's IDS both as a CID attribute and as the value of
                // its checkbox.
                sb.Append("<ID CLASS=\"Col0\" CID=\"" + rowDetail["IDS"].ToString() + "\">");
                sb.Append("<![CDATA[\n<input type=checkbox value='" + rowDetail["IDS"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                // The three ints are added before the string is appended, so this gives a running
                // row number. With startRow 40, the first row shows 41.
                sb.Append(startRow + index + 1 + "</ID>");
                sb.Append("<PrecinctName>");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["PrecinctName"]));
                sb.Append("\n]]>");
                sb.Append("</PrecinctName>");
                sb.Append("<HouseName>");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["HouseName"]));
                sb.Append("\n]]>");
                sb.Append("</HouseName>");
                sb.Append("<CustomerName>");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["CustomerName"]));
                sb.Append("\n]]>");
                sb.Append("</CustomerName>");
                sb.Append("<IDNumber>");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["IDNumber"]));
                sb.Append("\n]]>");
                sb.Append("</IDNumber>");
                sb.Append("<ParamValueName>");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["ParamValueName"]));
                sb.Append("\n]]>");
                sb.Append("</ParamValueName>");
                sb.Append("<PreSettingName>");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["PreSettingName"]));
                sb.Append("\n]]>");
                sb.Append("</PreSettingName>");
                sb.Append("<ShouldCharge>");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["ShouldCharge"]));
                sb.Append("\n]]>");
                sb.Append("</ShouldCharge>");
                sb.Append("<HasChargePaid>");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["HasChargePaid"]));
                sb.Append("\n]]>");
                sb.Append("</HasChargePaid>");
                // The "Pre_" prefix plus IDS gives each pre-charge cell an id that is unique per
                // record on the page.
                sb.Append("<HasPreChargePaid id=\"Pre_" + rowDetail["IDS"].ToString() + "\">");
                sb.Append("<![CDATA[\n");
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(rowDetail["HasPreChargePaid"]));
                sb.Append("\n]]>");
                sb.Append("</HasPreChargePaid>");
                sb.Append("<RestPreChargePaid>");
                sb.Append("<![CDATA[\n");
                // The remaining amount is HasChargePaid minus HasPreChargePaid, with both
                // converted to decimal first. For example, 500 paid and 200 pre-paid gives 300.
                sb.Append(BelleRia.Base.PublicFuction.CNullToStr(BelleRia.Base.PublicFuction.CNullToDec(rowDetail["HasChargePaid"])-BelleRia.Base.PublicFuction.CNullToDec(rowDetail["HasPreChargePaid"])));
                sb.Append("\n]]>");
                sb.Append("</RestPreChargePaid>"); 
                sb.Append("<Operation>");
                sb.Append("<![CDATA[\n");
                decShouldCharge = BelleRia.Base.PublicFuction.CNullToDec(rowDetail["HasChargePaid"]);
                decHasPreChargeSum = BelleRia.Base.PublicFuction.CNullToDec(rowDetail["HasPreChargePaid"]);
                // The detail link passes the row's IDS to the client function DevelopDetail.
                sb.Append("<a href=\"javascript:DevelopDetail('" + rowDetail["IDS"].ToString() + "')\" class=\"Blue\">查看明细</a>");
                sb.Append("\n]]>");
                sb.Append("</Operation>");
                sb.Append("</Item>");
                index++;
            }
            sb.Append("</TABLE>");
            // The whole markup is escaped with JScript escape, so the client must unescape it
            // before parsing.
            return Microsoft.JScript.GlobalObject.escape(sb.ToString());
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string DelBatch(int batchID)
        { //删除定金导入批次
            // The method returns "100" on success and the permission message when delete rights
            // are missing.
            if (!new BelleRia.Base.AuthorizationNoMsg("30356504").Delete) return "没有删除权限";
            new WyglClass.Charge.ChargeDevelop().DelPatchByBatchID(batchID);
            return "100";
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string DelBatchByIDs(string CIDs)
        { //按ID删除定金信息
            if (!new BelleRia.Base.AuthorizationNoMsg("30356504").Delete) return "没有删除权限";
            // The comma-style ID list is passed to DelByIds exactly as received, and that method's
            // result string is returned unchanged.
            string result = new WyglClass.Charge.ChargeDevelop().DelByIds(CIDs);
            return result;
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string DelBatchAll(string condition)
        { //按条件删除定金信息
            if (!new BelleRia.Base.AuthorizationNoMsg("30356504").Delete) return "没有删除权限";
            // The condition string goes to DelBatchAll unmodified, so the filtering it applies
            // depends on what the client sends.
            string result = new WyglClass.Charge.ChargeDevelop().DelBatchAll(condition);
            return result;
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string ClosingAll(string ClosingDate, string BatchID,string HouseName,string Name,string HouseID)
        { //条件批量日结
            // Batch closing requires Modify permission, not Delete. All five filter arguments are
            // forwarded in the same order.
            if (!new BelleRia.Base.AuthorizationNoMsg("30356504").Modify) return "没有修改权限";
            string result = new WyglClass.Charge.ChargeDevelop().ClosingAll(ClosingDate, BatchID, HouseName, Name,HouseID);
            return result;
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string unClosingAll(string ClosingDate, string BatchID, string HouseName, string Name,string HouseID)
        { //条件批量反日结
            if (!new BelleRia.Base.AuthorizationNoMsg("30356504").Modify) return "没有修改权限";
            // The reversal takes the same filters and the same Modify permission as ClosingAll.
            string result = new WyglClass.Charge.ChargeDevelop().unClosingAll(ClosingDate, BatchID, HouseName, Name,HouseID);
            return result;
        }
    }
}
