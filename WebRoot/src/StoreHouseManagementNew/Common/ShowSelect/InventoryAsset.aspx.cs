/*
 * Shows and saves the stock-count record of one asset. On first load, Page_Load reads the ID query
 * value into id, and InitForm fills the form's inputs from two Inventory queries; the isShowPlace
 * value is then read into odId. The page registers itself with AjaxPro so client script can post
 * the edited record as JSON to UpdateInventoryAsset. That method refreshes the book amount on the
 * server before saving and returns the save outcome as JSON.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections;
using BelleRia.Base;
using Newtonsoft.Json;

namespace WebRoot.StoreHouseManagementNew.Common.ShowSelect
{
    public partial class InventoryAsset : BasePage
    {

        /// <summary>
        /// Set from the isShowPlace query value on first load, after InitForm has already run.
        /// </summary>
        protected long odId = 0;
        protected string FileID = "";
        public long id = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration runs on every request, postbacks included, so client script can reach
            // UpdateInventoryAsset through AjaxPro.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(InventoryAsset));
            if (!IsPostBack)
            {
                if (Request["ID"] != null)
                {
                    // id must be set before InitForm, which reads it for both queries; without an
                    // ID value the inputs keep their markup defaults.
                    id = PublicFuction.CNullToInt64(Request["ID"]);
                    InitForm();
                }
                if (Request["isShowPlace"] != null)
                {
                    odId = PublicFuction.CNullToInt64(Request["isShowPlace"]);
                }
            }
        }

        /// <summary>
        /// Loads the detail row (page 0, size 1000000, filtered by ID) and the current book
        /// amounts, and fills the inputs only when both return at least one row; only the first row
        /// of each is read. The book amount shown is AccountAmount plus UseAmount, so 8 and 2
        /// display as 10.
        /// </summary>
        public void InitForm()
        {
            Hashtable ht = new Hashtable();
            ht.Add("@pageNo", 0);
            ht.Add("@pageSize", 1000000);
            ht.Add("@ID", id);
            long total = 0;
            DataTable dtinfo = new WyglClass.StoreHouseNew.Inventory().GetNowAccountAmount(PublicFuction.CNullToStr(id));
            DataTable tempDt = new WyglClass.StoreHouseNew.Inventory().QueryInventoryDetail(ht, out total);
            if (tempDt.Rows.Count > 0 && dtinfo.Rows.Count > 0)
            {
                DataRow dr = tempDt.Rows[0];
                int isInventory = PublicFuction.CNullToInt(dr["IsInventory"]);   // 0:未实际盘点，1：实际盘点
                hidAssetId.Value = id.ToString();
                FileID = PublicFuction.CNullToStr(dr["FileID"]).ToString();
                hidAccountPrice.Value = PublicFuction.CNullToDec(dr["AccountPrice"]).ToString();
                hidIsAddRow.Value = PublicFuction.CNullToStr(dr["IsAddRow"]);
                hidAssetStatusName.Value = PublicFuction.CNullToStr(dr["AssetStatusName"]).ToString();

                // A counted record shows its stored count date; an uncounted one shows the current
                // time.
                if (isInventory == 1) txtInventoryDate.Value = PublicFuction.CNullToStr(dr["InventoryDate"]);
                else txtInventoryDate.Value = PublicFuction.CNullToStr(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                
                //账面数量
                txtAccountAmount.Value = PublicFuction.CNullToStr(PublicFuction.CNullToDec(dtinfo.Rows[0]["AccountAmount"]) + PublicFuction.CNullToDec(dtinfo.Rows[0]["UseAmount"]));
                txtActualAmount.Value = PublicFuction.CNullToDec(dr["ActualAmount"]).ToString();
                UsePlace.Value = PublicFuction.CNullToStr(dr["ODUsePlace"]).ToString();
                //盘点结果
                string s = string.Empty;
                // Counted records take their result from the sign of AdjustAmount: above 0 gives
                // 盘盈, below 0 gives 盘亏, and 0 gives 盘实. Uncounted records show 未盘 whatever
                // AdjustAmount holds.
                if (isInventory == 1)   // 已实际盘点
                {
                    if (PublicFuction.CNullToDec(dr["AdjustAmount"]) > 0)
                        s = "盘盈";
                    else if (PublicFuction.CNullToDec(dr["AdjustAmount"]) < 0)
                        s = "盘亏";
                    else if (PublicFuction.CNullToDec(dr["AdjustAmount"]) == 0)
                        s = "盘实";
                }
                else
                {
                    s = "未盘";
                }
                txtInventroyResult.Value = s;
                //盘点差异数量
                txtDiffAmount.Value = PublicFuction.CNullToStr(dr["AdjustAmount"]);
                txtDiffReason.Value = PublicFuction.CNullToStr(dr["DiffReason"]);

                // The price input is enabled only when IsAddRow is "1", but it is filled either
                // way.
                if (PublicFuction.CNullToStr(dr["IsAddRow"]) == "1") txtAccountPrice.Disabled = false;
                txtAccountPrice.Value = PublicFuction.CNullToStr(dr["AccountPrice"]);
                txtRemark.Value = PublicFuction.CNullToStr(dr["Remark"]);
            }
        }


        /// <summary>
        /// The posted book amount is checked against the current AccountAmount plus UseAmount. If
        /// they differ, the current total replaces it and AdjustAmount becomes ActualAmount minus
        /// that total: posted 10, actual 9 and current 12 give AdjustAmount -3. If the lookup
        /// returns null or no rows, the posted values are saved as sent.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string UpdateInventoryAsset(string DetailJson)
        {
            WyglClass.StoreHouseNew.Entity.InventoryDetail detail = (WyglClass.StoreHouseNew.Entity.InventoryDetail)JsonConvert.DeserializeObject(DetailJson, typeof(WyglClass.StoreHouseNew.Entity.InventoryDetail));
            DataTable dt = new WyglClass.StoreHouseNew.Inventory().UpdateNowAccountAmount(PublicFuction.CNullToStr(detail.ID));
            if (dt != null && dt.Rows.Count > 0)
            {
                if (detail.AccountAmount != (PublicFuction.CNullToDec(dt.Rows[0]["AccountAmount"]) + PublicFuction.CNullToDec(dt.Rows[0]["UseAmount"])))
                {
                    detail.AccountAmount = PublicFuction.CNullToDec(dt.Rows[0]["AccountAmount"]) + PublicFuction.CNullToDec(dt.Rows[0]["UseAmount"]);
                    detail.AdjustAmount = detail.ActualAmount - detail.AccountAmount;
                }
            }
            ReturnCode rc = new WyglClass.StoreHouseNew.Inventory().UpdateInventoryAsset(detail);
            return JsonConvert.SerializeObject(rc);
        }
    }
}
