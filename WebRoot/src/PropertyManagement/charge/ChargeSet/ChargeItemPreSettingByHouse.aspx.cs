/*
 * Lists, saves and deletes per-house charge item presettings for a paged grid on the client.
 * Page_Load registers the class with AjaxPro so client script can call Grid, DoSave and DoDelete.
 * Each of those three methods builds the same Authorization object before doing any work. Grid
 * pages rows from GoodsTax.GetChargeItemPreByHouse into a TABLE/Item markup string whose cells
 * hold CDATA-wrapped HTML inputs. Save and delete pass the client's string straight to GoodsTax
 * and answer with "code|message". Every response goes through JScript escape, so the client has to
 * unescape it before use.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxPro;

using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.Tools;
using BelleRia.Ado;
using WyglClass.Charge;
using Microsoft.JScript;

namespace WebRoot.PropertyManagement.charge.ChargeSet
{
    /// <summary>
    ///房间个性收费项目预设置
    /// </summary>
    public class ChargeItemPreSettingByHouse : BasePage
    {
        protected HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on every request, postbacks included, so AjaxPro can emit the client
            // proxies for the AjaxMethod members.
            Utility.RegisterTypeForAjax(typeof(ChargeItemPreSettingByHouse));

            if (!IsPostBack)
            {
                // The instance is never read afterwards; only its construction matters here.
                BelleRia.Base.Authorization auth = new BelleRia.Base.Authorization("30350565");
            }
        }
        /// <summary>
        /// 根据条件，得到房间个性收费项目
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Grid(int pageSize, int currentPage, string condition)
        {
            BelleRia.Base.Authorization auth = new BelleRia.Base.Authorization("30350565");
            // A page size of zero or less falls back to 20.
            pageSize = pageSize > 0 ? pageSize : 20;
            // The client sends 1-based page numbers. They become 0-based and are clamped at 0, so
            // page 1, page 0 and page -3 all become 0. This 0-based value goes to
            // GetChargeItemPreByHouse and is echoed back in CurrentPage.
            currentPage--;
            currentPage = currentPage < 0 ? 0 : currentPage;
            int count = 0;
            DataTable dt = new GoodsTax().GetChargeItemPreByHouse(pageSize, currentPage, condition, out count);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<TABLE>");
            // Count is the total matching row count, set through the out parameter, not the number
            // of rows on this page.
            sb.AppendLine("     <Count>" + count + "</Count>");
            sb.AppendLine("     <PageSize>" + pageSize + "</PageSize>");
            sb.AppendLine("     <CurrentPage>" + currentPage + "</CurrentPage>");
            foreach (DataRow dr in dt.Rows)
            {
                // RowIndex is the checkbox value and the suffix of the checkIsWork_ and
                // txtpreMonth_ element ids. The client uses it to tie a row's inputs to its
                // selection checkbox.
                string rowIndex = PublicFuction.CNullToStr(dr["RowIndex"]);
                string houseId = PublicFuction.CNullToStr(dr["HouseID"]);
                string chargeItemId = PublicFuction.CNullToStr(dr["ChargeItemID"]);
                string taxid= PublicFuction.CNullToStr(dr["TaxID"]);
                sb.AppendLine("     <Item>");
                sb.AppendLine("         <ID CLASS=\"ColC\">");
                // The TaxID, HouseID and ChargeItemID attributes let client script build its save
                // or delete list from the ticked rows without another query.
                sb.AppendLine("             <![CDATA[\n<input type=\"checkbox\" value='" + rowIndex + "' TaxID='" + taxid + "' HouseID='" + houseId + "' ChargeItemID='" + chargeItemId + "' ID=\"cbxId" + rowIndex + "\" name=\"cbxId\" style=\"border:0:padding:0;\">\n]]>");
                sb.AppendLine("         </ID>");
                sb.AppendLine("         <RowIndex CLASS=\"ColC\">");
                sb.AppendLine("             <![CDATA[\n" + rowIndex + "\n]]>");
                sb.AppendLine("         </RowIndex>");
                sb.AppendLine("         <HouseName CLASS=\"ColC\">");
                sb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["HouseName"]) + "\n]]>");
                sb.AppendLine("         </HouseName>");
                sb.AppendLine("         <ChargeItemName CLASS=\"ColC\">");
                sb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["ChargeItemName"]) + "\n]]>");
                sb.AppendLine("         </ChargeItemName>");

                // Only an IsWork value of 1 renders the checkbox checked; any other value renders
                // it unchecked.
                string CheckBoxValue = string.Format("<input id=\"checkIsWork_{0}\" type=\"checkbox\"  />", rowIndex);
                if (PublicFuction.CNullToInt(dr["IsWork"]) == 1)
                {
                    CheckBoxValue = string.Format("<input id=\"checkIsWork_{0}\" type=\"checkbox\"  checked=true />", rowIndex);
                }
                sb.AppendLine("         <IsWork CLASS=\"ColC\">");
                sb.AppendLine("             <![CDATA[\n" + CheckBoxValue + "\n]]>");
                sb.AppendLine("         </IsWork>");


                // maxlength 7 fits the yyyy-MM month format that the WdatePicker produces.
                string txtpreMonth = "<input id=\"txtpreMonth_" + rowIndex + "\" maxlength=\"7\"  class=\"DTB Wdate\" onfocus=\"WdatePicker({dateFmt:'yyyy-MM'})\" type=\"text\" value=\"" + PublicFuction.CNullToStr(dr["preMonth"]) + "\" />";
                sb.AppendLine("         <preMonth CLASS=\"ColL\">");
                sb.AppendLine("             <![CDATA[\n" + txtpreMonth + "\n]]>");
                sb.AppendLine("         </preMonth>");
                sb.AppendLine("         <UserName CLASS=\"ColC\">");
                sb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToStr(dr["UserName"]) + "\n]]>");
                sb.AppendLine("         </UserName>");
                sb.AppendLine("         <UpdateDate CLASS=\"ColC\">");
                // UpdateDate is formatted to the second.
                sb.AppendLine("             <![CDATA[\n" + PublicFuction.CNullToDate(dr["UpdateDate"], "yyyy-MM-dd HH:mm:ss") + "\n]]>");
                sb.AppendLine("         </UpdateDate>");
                sb.AppendLine("     </Item>");
            }
            sb.AppendLine("</TABLE>");
            // escape percent-encodes the whole markup, CDATA sections included.
            return GlobalObject.escape(sb.ToString());
        }

        /// <summary>
        /// 批量保存房间收费针对设置
        /// </summary>
        /// <param name="saveList">保存列表信息</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string DoSave(string saveList)
        {
            BelleRia.Base.Authorization auth = new BelleRia.Base.Authorization("30350565");
            string ReturnValue = string.Empty;
            try
            {
  
                // saveList is passed unchanged; its format is whatever SaveChargeItemPre parses.
                ReturnCode rt = new GoodsTax().SaveChargeItemPre(saveList);

                // A positive code means success and returns "code|" with an empty message, e.g.
                // code 1 gives "1|". A zero or negative code appends the Summary text after the
                // bar.
                if (rt.Code > 0)
                {
                    ReturnValue = rt.Code + "|";
                }
                else
                {
                    ReturnValue = rt.Code + "|" + rt.Summary;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported as code -100 with the exception message, so the client
                // always gets the same "code|text" shape.
                ReturnValue = "-100|" + ex.Message;
            }
            return GlobalObject.escape(ReturnValue);
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string DoDelete(string taxIDs)
        {
            BelleRia.Base.Authorization auth = new BelleRia.Base.Authorization("30350565");
            string ReturnValue = string.Empty;
            try
            {
                // taxIDs is passed through unchanged, and the reply follows the same
                // "code|message" scheme as DoSave.
                ReturnCode rt = new GoodsTax().DeleteChargeItemPre(taxIDs);

                if (rt.Code > 0)
                {
                    ReturnValue = rt.Code + "|";
                }
                else
                {
                    ReturnValue = rt.Code + "|" + rt.Summary;
                }
            }
            catch (Exception ex)
            {
                ReturnValue = "-100|" + ex.Message;
            }
            return GlobalObject.escape(ReturnValue);
        }
    }
}
