/*
 * Code-behind for the edit form of a single party-A material. On first load, a positive ID in the
 * query string loads that record into the inputs and makes this an edit; otherwise only the
 * material-type dropdown is bound. The Ajax Save method receives the form as JSON and hands it to
 * Material.Save. CheckMaterialCode lets the client look up a material code before saving.
 * Permission code 305017 controls both the Save button and Save itself.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using WyglClass.StoreHouseNew.Entity;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagementNew
{
    public class PartyAMaterialDetail : BasePage
    {
        protected HtmlForm Form1;
        protected HtmlInputButton btnSave;
        protected Label lbl_SAPCode;
        protected HtmlInputText SAPCode;
        protected Label lbl_MaterialCode;
        protected HtmlInputText MaterialCode;
        protected Label lbl_SupplierCode;
        protected HtmlInputText SupplierCode;
        protected Label lbl_Supplier;
        protected HtmlInputText Supplier;
        protected Label lbl_SupplierVersion;
        protected HtmlInputText SupplierVersion;
        protected Label lbl_SupplyCycle;
        protected HtmlInputText SupplyCycle;
        protected Label lbl_UsePlace;
        protected HtmlInputText UsePlace;
        protected Label lbl_Remark;
        protected TextBox Remark;
        protected Label lbl_StoreHouseTypeId;
        protected DropDownList dMaterialType;
        protected Label lbl_Unit;
        protected HtmlInputText Unit;
        protected Label lbl_Price;
        protected HtmlInputText Price;
        protected Label lbl_UnitConvertRate;
        protected HtmlInputText UnitConvertRate;
        protected Label lbl_MaterialCatagory;
        protected HtmlInputText MaterialCatagory;
        protected Label lbl_Brand;
        protected HtmlInputText Brand;
        protected Label lbl_Spec;
        protected HtmlInputText Spec;
        protected Label lbl_Model;
        protected HtmlInputText Model;
        protected Label lbl_ColorNo;
        protected HtmlInputText ColorNo;

        /// <summary>
        /// Set only inside InitForm, so it keeps its default of 0 on postbacks and during Ajax
        /// calls.
        /// </summary>
        protected long CID = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PartyAMaterialDetail));
            // PartyAMaterialList is registered as well, so this page's script can also call that
            // class's Ajax methods.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PartyAMaterialList));

            if (!this.IsPostBack)
            {
                InitForm();
            }
            // The modify check runs on every request, postbacks included, so the Save button is
            // hidden whenever the right is missing.
            BelleRia.Base.Authorization objAuth = new BelleRia.Base.Authorization("305017");
            if (!objAuth.Modify)
            {
                this.btnSave.Visible = false;
            }
        }

        private void InitForm()
        {
            // A missing or non-numeric ID gives 0, which selects the "new material" branch.
            CID = BelleRia.Base.PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            if (CID > 0)//修改
            {
                DataTable dt = new WyglClass.StoreHouseNew.Material().QueryPartyAMaterialInfoByID(CID);
                // The inputs are filled only when exactly one row matches; with zero or several
                // rows they stay empty but the page still shows edit mode.
                if (dt.Rows.Count == 1)
                {
                    DataRow dr = dt.Rows[0];
                    this.SAPCode.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["SAPCode"]);
                    this.MaterialCode.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialCode"]);
                    this.SupplierCode.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["SupplierCode"]);
                    this.Supplier.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["Supplier"]);
                    this.SupplyCycle.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["SupplyCycle"]);
                    this.UsePlace.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["UsePlace"]);
                    this.Remark.Text = BelleRia.Base.PublicFuction.CNullToStr(dr["Remark"]);
                    // The dropdown is bound here with the stored MaterialType as its selection
                    // value, so in edit mode the record's type is preselected.
                    new BelleRia.BindData("305017", dMaterialType, 1, BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialType"]));
                    this.Unit.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["Unit"]);
                    // "{0:F}" uses the current culture's default number of decimals; under a
                    // two-digit culture, 1.5 becomes "1.50".
                    this.UnitConvertRate.Value = string.Format("{0:F}", BelleRia.Base.PublicFuction.CNullToDec(dr["UnitConvertRate"]));
                    this.Price.Value = BelleRia.Base.PublicFuction.KeepFourDec(BelleRia.Base.PublicFuction.CNullToDec(dr["Price"]));
                    this.MaterialCatagory.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["MaterialCatagory"]);
                    this.Brand.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["Brand"]);
                    this.Spec.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["Spec"]);
                    this.Model.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["Model"]);
                    this.ColorNo.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["ColorNo"]);
                    this.SupplierVersion.Value = BelleRia.Base.PublicFuction.CNullToStr(dr["SupplierVersion"]);
                }
                // The button label is switched to "save changes" for any positive ID, whether or
                // not a row was found.
                btnSave.Value = "保存更改";
            }
            else
            {
                // A new material gets the same dropdown bound with an empty selection value.
                new BelleRia.BindData("305017", this.dMaterialType, 1, "");//绑定物品类型
            }
        }

        /// <summary>
        /// 新增、修改入库物品
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string PartyAMaterialJson)
        {
            // This guards the Ajax call itself, since a hidden button does not stop script from
            // calling Save; the refusal uses code -200.
            if (!new BelleRia.Base.Authorization("305017").Modify)
            {
                BelleRia.Base.ReturnCode refused = new BelleRia.Base.ReturnCode();
                refused.Code = -200;
                refused.Summary = "无修改权限";
                return Newtonsoft.Json.JsonConvert.SerializeObject(refused);
            }
            // The JSON is mapped onto PartyAMaterialE by property name, and Material.Save decides
            // between insert and update.
            PartyAMaterialE Material = Newtonsoft.Json.JsonConvert.DeserializeObject<PartyAMaterialE>(PartyAMaterialJson);
            BelleRia.Base.ReturnCode rcode = new WyglClass.StoreHouseNew.Material().Save(Material);
            return Newtonsoft.Json.JsonConvert.SerializeObject(rcode);
        }

        /// <summary>
        /// 是否重复物料编码
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string CheckMaterialCode(string MaterialCode)
        {
            // The bool result is sent as JSON 1 or 0, so the client compares with a number rather
            // than true or false.
            int r = new WyglClass.StoreHouseNew.Material().IsExistBillNo(MaterialCode)?1:0;
            return Newtonsoft.Json.JsonConvert.SerializeObject(r);
        }
    }
}
