/*
 * Shows and edits the detail rows of a developer recharge batch. Page_Load registers the AJAX
 * methods and reads id and type from the query string. For a positive id, it refuses the request
 * if ChargeOperatorLock reports the id as locked under kind 2, and otherwise takes that lock.
 * Page_Load also sets DBAccessID from the UsingDBAccess setting and deleteMenu from the Delete
 * right for the page markup. Query renders paged detail rows, with checkboxes and refund links
 * chosen by paid amounts, a permission and a frozen flag. DelBatch and DelDevelopCharge check the
 * Delete right before removing data, and their replies are not escaped.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WyglClass.Charge;
using BelleRia.Base;
using BelleRia;
using BelleRia.Tools;
using System.Text;
using WyglClass;
using AjaxPro;
using BelleRia.Ado;
using Microsoft.JScript;
namespace WebRoot.PropertyManagement.charge.Develop
{
    /// <summary>
    /// 交易型开发商充值--交易详情
    /// </summary>
    public class BatchDetail : BasePage
    {
        protected HtmlForm paramForm;
        protected HtmlInputHidden hidBatchId;
        protected TextBox txtHouseName;
        protected TextBox txtName;
        /// <summary>
        /// ID and type are the raw query-string values. ID is also the key of the operation lock.
        /// </summary>
        protected string ID = "";
        protected string type = "";
        protected long DBAccessID = 0;
        protected int deleteMenu = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(BatchDetail));
            ID = Request["id"];
            type = Request["type"];
            if (PublicFuction.CNullToInt64(ID) > 0)
            {
                WyglClass.Charge.ChargeOperatorLock ChargeOperatorLock = new WyglClass.Charge.ChargeOperatorLock();
                // This check runs on every load with a positive id. If another holder has the
                // lock, the exception aborts the page with a retry message. Otherwise a lock is
                // recorded for this id, and its expiry is handled inside ChargeOperatorLock.
                if (ChargeOperatorLock.IsDataLock(2, PublicFuction.CNullToInt64(ID)))
                {
                    throw new Exception("当前退款数据有其他人在操作中，请在五分钟后重试！");
                }
                else
                {
                    ChargeOperatorLock.InsertLock(2, PublicFuction.CNullToInt64(ID));
                }
            }
            // When UsingDBAccess is missing, the value is "0". Only exactly "1" triggers the
            // lookup, and otherwise DBAccessID stays 0.
            string dbAccess= System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] != null ? System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] : "0";
            if (dbAccess == "1")
            {
                DBAccessID = new DBAccessPageUrl().GetCheckedDBAccess(SystemUsers.UserID);
            }
            BelleRia.Base.AuthorizationNoMsg _moduleOutPut = new BelleRia.Base.AuthorizationNoMsg("30356503");
            // deleteMenu reflects the Delete right, for use by the page markup.
            deleteMenu = _moduleOutPut.Delete ? 1 : 0;

        }

        /// <summary>
        /// 退款明細列表
        /// </summary>
        /// <param name="PageSize">每页显示条数</param>
        /// <param name="CurrentPage">当前页数</param>
        /// <param name="Condition">查询条件</param> 
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Query(int PageSize, int CurrentPage, string Condition)
        {
            AuthorizationNoMsg _moduleOutPut = new AuthorizationNoMsg("30356503");
            // This local deleteMenu hides the field and comes from the Modify right, not Delete.
            // It is the value that gates the refund link below.
            int deleteMenu = _moduleOutPut.Modify ? 1 : 0;

            StringBuilder sb = new StringBuilder();
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            // Condition must have at least four '|'-separated parts, or these indexes throw. Part
            // 2 is the totals flag and part 3 selects the red column. The whole string is still
            // passed to GetDevelopChargeDetail.
            string TotalWithFilter = Condition.Split('|')[2];//是否包括小计和总计
            string FontCol = Condition.Split('|')[3];//字体颜色的列
            int Count = 0;
            // beginNumber is PageSize times the 0-based page, so row numbers continue across
            // pages. Size 20 on client page 2 starts at 21.
            int beginNumber = PageSize * (CurrentPage);
            
            DataTable dt = new ChargeDevelop().GetDevelopChargeDetail(PageSize, CurrentPage, Condition, TotalWithFilter, ref Count);
            sb.Append("<TABLE>");
            sb.Append("<Count>" + Count + "</Count>");
            sb.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            sb.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            int i = 0;
            foreach (DataRow dr in dt.Rows)
            {
                sb.Append("<Item>");
                sb.Append("<ID CLASS=\"Col0\" CID=\"" + dr["ID"].ToString() + "\">");
                // A checkbox appears only when both paid amounts are zero, so only rows with
                // nothing paid can be ticked.
                if (PublicFuction.CNullToDec(dr["HasChargePaid"]) == 0 && PublicFuction.CNullToDec(dr["HasPreChargePaid"]) == 0)
                {
                    sb.Append("<![CDATA[\n<input type=checkbox value='" + dr["ID"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">\n]]>");
                }
                // The running row number is written after the optional checkbox, inside the same
                // ID cell.
                sb.Append((beginNumber + i + 1) + "</ID>");
                sb.Append("<PrecinctName>");
                sb.Append("<![CDATA[\n");
                sb.Append(PublicFuction.CNullToStr(dr["PrecinctName"]));
                sb.Append("\n]]>");
                sb.Append("</PrecinctName>");
                sb.Append("<HouseName>");
                sb.Append("<![CDATA[\n");
                sb.Append(PublicFuction.CNullToStr(dr["HouseName"]));
                sb.Append("\n]]>");
                sb.Append("</HouseName>");
                sb.Append("<CustomerName>");
                sb.Append("<![CDATA[\n");
                sb.Append(PublicFuction.CNullToStr(dr["CustomerName"]));
                sb.Append("\n]]>");
                sb.Append("</CustomerName>");
                sb.Append("<IDNumber>");
                sb.Append("<![CDATA[\n");
                sb.Append(PublicFuction.CNullToStr(dr["IDNumber"]));
                sb.Append("\n]]>");
                sb.Append("</IDNumber>");
                sb.Append("<ParamValueName>");
                sb.Append("<![CDATA[\n");
                sb.Append(PublicFuction.CNullToStr(dr["ParamValueName"]));
                sb.Append("\n]]>");
                sb.Append("</ParamValueName>");
                sb.Append("<PreSettingName>");
                sb.Append("<![CDATA[\n");
                sb.Append(PublicFuction.CNullToStr(dr["PreSettingName"]));
                sb.Append("\n]]>");
                sb.Append("</PreSettingName>");
                sb.Append("<ShouldCharge>");
                sb.Append("<![CDATA[\n");
                // FontCol "1", "2" or "3" shows ShouldCharge, HasChargePaid or HasPreChargePaid in
                // red. Any other value leaves every amount plain.
                if (FontCol == "1")
                {
                    sb.Append("<font color=red>" + PublicFuction.CNullToStr(dr["ShouldCharge"]) + "</font>");
                }
                else
                {
                    sb.Append(PublicFuction.CNullToStr(dr["ShouldCharge"]));
                }
                sb.Append("\n]]>");
                sb.Append("</ShouldCharge>");
                sb.Append("<HasChargePaid>");
                sb.Append("<![CDATA[\n");
                if (FontCol == "2")
                {
                    sb.Append("<font color=red>" + PublicFuction.CNullToStr(dr["HasChargePaid"]) + "</font>");
                }
                else
                {
                    sb.Append(PublicFuction.CNullToStr(dr["HasChargePaid"]));
                }
                sb.Append("\n]]>");
                sb.Append("</HasChargePaid>");
                sb.Append("<HasPreChargePaid>");
                sb.Append("<![CDATA[\n");
                if (FontCol == "3")
                {
                    sb.Append("<font color=red>" + PublicFuction.CNullToStr(dr["HasPreChargePaid"]) + "</font>");
                }
                else
                {
                    sb.Append(PublicFuction.CNullToStr(dr["HasPreChargePaid"]));
                }
                sb.Append("\n]]>");
                sb.Append("</HasPreChargePaid>");
                sb.Append("<OperatorDate>");
                sb.Append("<![CDATA[\n");
                sb.Append(PublicFuction.CNullToDateString(dr["OperatorDate"]));
                sb.Append("\n]]>");
                sb.Append("</OperatorDate>");
                sb.Append("<Operation>");
                sb.Append("<![CDATA[\n");
                decimal PayMents = PublicFuction.CNullToDec(dr["HasChargePaid"]);
                // The refund link needs the Modify right, IsFrozen equal to 0 and an outstanding
                // amount above zero. ShouldCharge 100 with HasChargePaid 100 gives 0 and no link.
                // With 40 paid, it gives 60 and a link.
                if (deleteMenu == 1&&PublicFuction.CNullToInt(dr["IsFrozen"])==0&& PublicFuction.CNullToDec(dr["ShouldCharge"]) - PublicFuction.CNullToDec(dr["HasChargePaid"]) > 0)//金额为0的不能删除
                {
                    sb.Append("<a href=\"javascript:BackMoney('" + dr["ID"].ToString() + "')\" class=\"Blue\">退款</a>");
                }
                else
                { 
                   sb.Append("");
                }
                sb.Append("\n]]>");
                sb.Append("</Operation>");

                sb.Append("</Item>");
                i++;
            }

            sb.Append("</TABLE>");
            return GlobalObject.escape(sb.ToString());
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="batchID">批次ID</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string DelBatch(int batchID)
        {
            // The permission check comes first, and refusal returns plain text rather than an
            // escaped string.
            if (!new AuthorizationNoMsg("30356503").Delete)
            {
                return "操作失败:没有删除权限";
            }
            // The message from DelPatchByBatchID is returned unchanged.
            string Msg = new ChargeDevelop().DelPatchByBatchID(batchID);
            return Msg;
        }

        /// <summary>
        /// 删除开发商缴费批次明细
        /// </summary>
        /// <param name="CID">明细ID，逗号分隔</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string DelDevelopCharge(string CID)
        {
            if (!new AuthorizationNoMsg("30356503").Delete)
            {
                return "操作失败:没有删除权限";
            }
            try
            {
                // The comma-separated IDs go into a varchar(500) variable, so characters past 500
                // are cut off. f_splitstr splits them on commas, and detail rows whose ID matches
                // an F1 value are deleted.
                string sql = @"declare @DevelopChargeID varchar(500)
set @DevelopChargeID='{0}'
--删除应付数据
delete from Wygl_Charge_DevelpChargeDetail where ID in(select F1 from dbo.f_splitstr(@DevelopChargeID,','))
";
                // Quotes are doubled to keep the value inside the SQL string literal, and a null
                // CID becomes an empty string.
                sql = string.Format(sql, (CID ?? string.Empty).Replace("'", "''"));
                DataSource.Execute(sql, null);

                // Success is reported whenever no exception occurs, even if no row matched.
                return "操作成功";
            }
            catch (Exception ex)
            {
                // Any exception is reported as failure followed by its message.
                return "操作失败:" + ex.Message;
            }
        }


    }
}
