/*
 * Serves a charge-adjustment page that picks charge items and standards, lists charge details with
 * editable adjustment amounts, and merges batch or all-row adjustments. Page_Load registers the
 * Ajax types and, on the first request only, fills the toolbar string, the IsMain value and the
 * charge item dropdown. After that, client script calls GetCharge, Query, MergeSelct,
 * MergeAllSelct and IsInBPM, and each one returns a plain string. The query and merge logic is
 * delegated to ShouldChargeModify, and these methods only shape its results into escaped XML,
 * delimited lists or "message|json" strings.
 */
namespace WebRoot.PropertyManagement.charge.ChargeCalc
{
    using System;
    using System.Data;
    using AjaxPro;
    using BelleRia;
    using BelleRia.Base;
    using System.Text;
    using System.Web;
    using Microsoft.JScript;
    using WyglClass.Charge;

    public class ShouldChargeModifyForBPMEmpty : BasePage
    {
        /// <summary>
        /// Bracketed array literal of [element id, number, caption] entries, built by
        /// InitAuthorization, listing the five toolbar buttons.
        /// </summary>
        public string Toolbar_Top = string.Empty;
        /// <summary>
        /// Stays 0 unless IsMainServer finds the UsingDBAccess setting equal to "1".
        /// </summary>
        public long IsMain = 0;

        protected System.Web.UI.HtmlControls.HtmlForm paramForm;
        /// <summary>
        /// 收费项目
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlSelect ChargeItemID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registers this page and two other page types so client script gets proxies for their
            // AjaxMethod members.
            Utility.RegisterTypeForAjax(typeof(ShouldChargeModifyForBPMEmpty));
            Utility.RegisterTypeForAjax(typeof(ShouldChargeModifyForBPM));
            Utility.RegisterTypeForAjax(typeof(ShouldChargeDiscountForBPM));
            // Ajax callbacks and postbacks skip this block, so the toolbar, IsMain and dropdown
            // are only built on the first GET.
            if (!this.IsPostBack)
            {
                this.InitAuthorization();
                this.IsMainServer();
                this.BindControl();
            }
        }

        /// <summary>
        /// 是否主服务
        /// </summary>
        public void IsMainServer()
        {
            // The null check comes first, so a missing setting leaves IsMain at 0 rather than
            // comparing against a missing key.
            if (System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] != null && System.Configuration.ConfigurationSettings.AppSettings["UsingDBAccess"] == "1")
            {
                DBAccessPageUrl d = new DBAccessPageUrl();
                DBAccess m = d.GetDBAccess();
                IsMain = m.DBAccessID;
            }
        }

        /// <summary>
        /// 初始化Toobar
        /// </summary>
        private void InitAuthorization()
        {
            Toolbar_Top = "[ ";
            Toolbar_Top += "[\"button_search\", 1, \"查询\"],";
            Toolbar_Top += "[\"button_save\", 2, \"确定\"],";
            Toolbar_Top += "[\"btnModifyDiscount\", 3, \"调整减免金额(批量)\"],";
            Toolbar_Top += "[\"btnModifyDiscountAll\", 4, \"调整减免金额(全部)\"],";
            Toolbar_Top += "[\"button_close\", 5, \"关闭\"]";
            Toolbar_Top += "]";
        }

        /// <summary>
        /// 绑定控件
        /// </summary>
        private void BindControl()
        {
            // ChargeItemTypeID is selected only because SQL Server requires ORDER BY columns to
            // appear in the select list when DISTINCT is used. An item can still appear twice if
            // it had more than one name or type.
            string strSql = @"select distinct a.ChargeItemID Value, b.ChargeItemName Label, b.ChargeItemTypeID
from Wygl_Charge_CustomerChargeDetail a with (nolock) 
inner join Wygl_Charge_ChargeItem b with (nolock)  on b.ID = a.ChargeItemID
order by b.ChargeItemTypeID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            foreach (DataRow dr in dt.Rows)
            {
                // The option text is the item name and its value is the item ID.
                this.ChargeItemID.Items.Add(new System.Web.UI.WebControls.ListItem(dr["Label"].ToString(), dr["Value"].ToString()));
            }

        }

        /// <summary>
        /// 获得标准名称
        /// </summary>
        /// <param name="ChargeItemID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetCharge(string ChargeItemID)
        {
            string strInfo = string.Empty;
            try
            {
                long chargeItemId;
                // If parsing fails, chargeItemId stays 0 and the query simply matches standards
                // for item 0.
                long.TryParse(ChargeItemID, out chargeItemId);
                // Only standards on houses linked to the logged-in operator's UserID in
                // CRM_OperatorHouse are returned.
                string strSql = @"select a.ID Value, a.ChargeName Label
from Wygl_Charge_ChargeStandard a with (nolock) 
where  a.ChargeItemID = " + chargeItemId.ToString() + @" and a.HouseID in (select HouseID from CRM_OperatorHouse where OperatorCode = " + Session["UserID"].ToString() + @")";
                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    // Each standard is written as "id￡name" with a trailing "§". For example, two
                    // rows give "5￡A§6￡B§".
                    strInfo += dr["Value"].ToString() + "￡" + dr["Label"].ToString() + "§";
                }
                // Drops the final "§", so "5￡A§6￡B§" becomes "5￡A§6￡B". With no rows, the result
                // stays an empty string.
                if (strInfo.Length > 0) strInfo = strInfo.Substring(0, strInfo.Length - 1);
            }
            catch (Exception eErr)
            {
                // On failure, the reworded error message is returned in place of the list, through
                // the same escaped string.
                strInfo = new MemberCS.MemberPublic().GetReplacedMessage(eErr.Message);
            }
            // GlobalObject.escape applies JScript escape encoding, so the client must unescape the
            // result before splitting on "§" and "￡".
            return GlobalObject.escape(strInfo);
        }

        /// <summary>
        /// 批量
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string MergeSelct(string info)
        {
            string strMsg = string.Empty;
            string strDetail = string.Empty;
            DataTable dtReturn = new ShouldChargeModify().MergeSelctEmpty(info, out strMsg);
            if (dtReturn != null && dtReturn.Rows.Count > 0)
            {
                // Any "|" inside the JSON is changed to "/", so the single "|" added below is the
                // only separator between the message and the JSON.
                strDetail = PublicFunction.Data2Json(dtReturn);
                //替换竖线
                strDetail = strDetail.Replace("|", "/");
            }
            // Always returns "message|json". When there are no rows the JSON part is empty, giving
            // "message|".
            return strMsg + "|" + strDetail;
        }
        /// <summary>
        /// 全部替换
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string MergeAllSelct(string info,string DiscountCalcType,string NewSubCharge)
        {
            string strMsg = string.Empty;
            string strDetail = string.Empty;
            DataTable dtReturn = new ShouldChargeModify().MergeSelctEmpty(info,DiscountCalcType,NewSubCharge,out strMsg);
            // Unlike MergeSelct, this returns an empty string with no message when the merge
            // yields no rows.
            if (dtReturn != null && dtReturn.Rows.Count > 0)
            {
                strDetail = PublicFunction.Data2Json(dtReturn);
                //替换竖线
                strDetail = strDetail.Replace("|", "/");

                return strMsg + "|" + strDetail;
            }
            else return "";
        }
        /// <summary>
        /// 是否在调整流程中
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string IsInBPM(string ids)
        {
            // Returns "1" when ShouldChargeModify reports the given ids as already in a modify
            // workflow, otherwise "0".
            return new ShouldChargeModify().IsInModifyBPM(ids) ? "1" : "0";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="PageSize">页大小</param>
        /// <param name="CurrentPage">当前页码</param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string Query(int PageSize, int CurrentPage, string condition)
        {
            StringBuilder Builder = new StringBuilder();

            // A non-positive PageSize falls back to 20. The client's one-based page number is made
            // zero-based and clamped at 0.
            PageSize = PageSize > 0 ? PageSize : 20;
            CurrentPage -= 1;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            DataTable dtInfo = new DataTable();
            // A condition of 16 characters or fewer is passed to GetModifyInfoDetail. Longer
            // conditions go to GetModifyInfo. This length test also decides the ID column and the
            // initial input values below.
            if (condition.Length <= 16)
            {
                dtInfo = new ShouldChargeModify().GetModifyInfoDetail(System.Web.HttpUtility.UrlDecode(condition));
            }
            else
                dtInfo = new ShouldChargeModify().GetModifyInfo(System.Web.HttpUtility.UrlDecode(condition));
            // If the requested page starts past the end, the start jumps to the last partial page.
            // For example, 45 rows with PageSize 20 and CurrentPage 5 gives 100 > 45, so
            // BeginIndex is 45 - 5 = 40.
            int BeginIndex = CurrentPage * PageSize > dtInfo.Rows.Count ? dtInfo.Rows.Count - dtInfo.Rows.Count % PageSize : CurrentPage * PageSize;
            // The end is capped at the row count, so the example above emits rows 40 to 44.
            int EndIndex = BeginIndex + PageSize > dtInfo.Rows.Count ? dtInfo.Rows.Count : BeginIndex + PageSize;

            Builder.Append("<TABLE>");
            Builder.Append("<Count>" + dtInfo.Rows.Count.ToString() + "</Count>");
            Builder.Append("<PageSize>" + PageSize.ToString() + "</PageSize>");
            // Echoes the zero-based page index, not the number the client sent.
            Builder.Append("<CurrentPage>" + CurrentPage.ToString() + "</CurrentPage>");
            if (dtInfo.Rows.Count > 0)
            {
                for (int i = BeginIndex; i < EndIndex; i++)
                {
                    // Detail rows key on ChargeDetailID and filter rows key on ID. This key
                    // becomes the checkbox value and the suffix of every input id in the row.
                    string chargedetailId = "0";
                    if (condition.Length <= 16)
                    {
                        chargedetailId = dtInfo.Rows[i]["ChargeDetailID"].ToString();
                    }
                    else
                        chargedetailId = dtInfo.Rows[i]["ID"].ToString();
                    Builder.Append("<Item>");
                    Builder.Append("<ID CLASS=\"Col0\">");
                    Builder.Append("<![CDATA[\n");
                    // The checkbox carries RoundType as a custom attribute, so client script can
                    // read the rounding rule for each selected row.
                    Builder.AppendFormat("<input type=checkbox value='{0}' ID=\"cbxId{0}\" name=\"cbxId\" roundType='{1}' style=\"border:0:padding:0;\">", chargedetailId, PublicFuction.CNullToStr(dtInfo.Rows[i]["RoundType"]));
                    Builder.Append("\n]]>");
                    Builder.Append("</ID>");

                    Builder.Append("<HouseName CLASS=\"WordWarp\"  WIDTH=\"200px\">");
                    Builder.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dtInfo.Rows[i]["HouseName"])));
                    Builder.Append("</HouseName>");
                    Builder.Append("<CustomerName CLASS=\"ColR\">");
                    Builder.Append(HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dtInfo.Rows[i]["CustomerName"])));
                    Builder.Append("</CustomerName>");
                    Builder.Append("<ChargeName CLASS=\"ColR\">");
                    Builder.Append(PublicFuction.CNullToStr(dtInfo.Rows[i]["ChargeName"]));
                    Builder.Append("</ChargeName>");
                    Builder.Append("<CalcDate CLASS=\"ColR\">");
                    Builder.Append(PublicFuction.CNullToStr(dtInfo.Rows[i]["CalcDate"]));
                    Builder.Append("</CalcDate>");
                    Builder.Append("<Price CLASS=\"ColR\">");
                    Builder.Append(PublicFuction.CNullToStr(dtInfo.Rows[i]["Price"]));
                    Builder.Append("</Price>");
                    Builder.Append("<Amount CLASS=\"ColR\">");
                    Builder.Append(PublicFuction.CNullToStr(dtInfo.Rows[i]["Amount"]));
                    Builder.Append("</Amount>");
                    Builder.Append("<BeforeAmount CLASS=\"ColR\">");
                    Builder.Append(PublicFuction.CNullToStr(dtInfo.Rows[i]["ActualChargeSum"]));
                    Builder.Append("</BeforeAmount>");
                    Builder.Append("<LackChargeSum CLASS=\"ColR\">");
                    Builder.Append(PublicFuction.CNullToStr(dtInfo.Rows[i]["LackChargeSum"]));
                    Builder.Append("</LackChargeSum>");
                    Builder.Append("<ModifyAmount CLASS=\"ColR\">");
                    Builder.Append("<Action ><![CDATA[\n");
                    //CustomerID,ChargeItemID,HouseName,ActualChargeSum,LackChargeSum,ModifyAmount
                    Builder.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"CustomerID_{0}\" value=\"{1}\" />",
                        chargedetailId, HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dtInfo.Rows[i]["CustomerID"])));
                    Builder.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"ChargeItemID_{0}\" value=\"{1}\" />",
                        chargedetailId, HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dtInfo.Rows[i]["ChargeItemID"])));
                    Builder.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"HouseName_{0}\" value=\"{1}\" />",
                        chargedetailId, HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dtInfo.Rows[i]["HouseName"])));
                    Builder.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"BeforeAmount_{0}\" value=\"{1}\" />",
                         chargedetailId, PublicFuction.CNullToStr(dtInfo.Rows[i]["ActualChargeSum"]));
                    Builder.AppendFormat("<input type=\"hidden\" style=\"width:60px\" id=\"LackChargeSum_{0}\" value=\"{1}\" />",
                        chargedetailId, PublicFuction.CNullToStr(dtInfo.Rows[i]["LackChargeSum"]));
                    // Detail results prefill the stored ModifyAmount, while filter results start
                    // at 0.
                    if (condition.Length <= 16)
                    {
                        Builder.AppendFormat(@"<input type=""text"" style=""width:60px"" onblur=""setAmount({0},'m')"" id=""ModifyAmount_{0}"" value=""{1}"" />",
                             chargedetailId, PublicFuction.CNullToStr(dtInfo.Rows[i]["ModifyAmount"]));
                    }
                    else
                    {
                        Builder.AppendFormat("<input type=\"text\" style=\"width:60px\" onblur=\"setAmount({0},'m')\" id=\"ModifyAmount_{0}\" value=\"0\" />",
                            chargedetailId);
                    }
                    Builder.Append("\n]]></Action>");
                    Builder.Append("</ModifyAmount>");
                    Builder.Append("<AfterAmount CLASS=\"ColR\">");
                    Builder.Append("<Action ><![CDATA[\n");
                    // The after amount follows the same rule: prefilled from AfterAmount for
                    // detail results, 0 otherwise.
                    if (condition.Length <= 16)
                    {
                        Builder.AppendFormat("<input type=\"text\" style=\"width:60px\" onblur=\"setAmount({0},'a')\" id=\"AfterAmount_{0}\" value=\"{1}\" />",
                             chargedetailId, PublicFuction.CNullToStr(dtInfo.Rows[i]["AfterAmount"]));
                    }
                    else
                    {
                        Builder.AppendFormat("<input type=\"text\" style=\"width:60px\" onblur=\"setAmount({0},'a')\" id=\"AfterAmount_{0}\" value=\"0\" />",
                             chargedetailId);
                    }
                    Builder.Append("\n]]></Action>");
                    Builder.Append("</AfterAmount>");
                    Builder.Append("<ErrorMsg CLASS=\"ColR\">");
                    // The ErrorMsg column is optional. When the table lacks it, the cell is left
                    // empty instead of throwing.
                    Builder.Append(dtInfo.Columns.Contains("ErrorMsg") ? PublicFuction.CNullToStr(dtInfo.Rows[i]["ErrorMsg"]) : "");
                    Builder.Append("</ErrorMsg>");
                    Builder.Append("</Item>");
                }
            }
            else
            {
                // With zero rows, one Item holding a "no charge information" note replaces the
                // grid rows, while Count still reads 0.
                Builder.Append("<Item>");
                Builder.Append("<NoInfo CLASS=\"ColC\" >");
                Builder.Append("没有收款信息");
                Builder.Append("</NoInfo>");
                Builder.Append("</Item>");
            }
            Builder.Append("</TABLE>");
            // The whole XML is JScript-escaped before being returned, like GetCharge.
            return GlobalObject.escape(Builder.ToString());
        }

    }
}
