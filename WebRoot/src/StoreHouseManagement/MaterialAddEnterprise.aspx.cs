/*
 * Prepares and saves a new material record. On the first request it fills the cost method list,
 * takes the material class name and ID from the query string and asks for a new code under that
 * class. It also obtains an attachment file ID and binds the type, attribute and assist-unit
 * lists. It then disables the code box when automatic coding is on and hides the amount rows for
 * CompanyID 2. Script then calls GetNewMaterialCode and SaveMaterial through AjaxPro.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BelleRia;
using BelleRia.Base;
using WyglClass.StoreHouse;
using System.Data;
using BelleRia.Tools;
using Ado = BelleRia.Ado;

namespace WebRoot.StoreHouseManagement
{
    public partial class MaterialAddEnterprise : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MaterialAddEnterprise));
            // Setup runs only on the first request, so postbacks keep the user's choices and do
            // not append the cost method items a second time.
            if (!IsPostBack)
            {
                initFrom();
            }
        }

        private void initFrom()
        {
            Ado.SystemParamValue value = new Ado.SystemParamType().getValues("3050");
            // Each row from the parameter group becomes one option, with ParamValueName as its
            // text and ParamValueID as its value.
            foreach (DataRow dr in value.Data.Tables[0].Rows)
            {
                CostArithmetic.Items.Add(new ListItem(dr["ParamValueName"].ToString(), dr["ParamValueID"].ToString()));
            }

            // The query string must carry MaterialClassName, since ToString is called on it
            // directly. The literal text undefined is skipped; any other value is unescaped and
            // then URI-decoded before it is shown.
            if (Request.QueryString["MaterialClassName"].ToString() != "undefined")
                txtMaterialClassName.Value = Microsoft.JScript.GlobalObject.decodeURIComponent(PublicFunction.unescape(Request.QueryString["MaterialClassName"]));
            
            long parentClassID = 0;
            // A missing or non-numeric MaterialClassID leaves 0, and then neither the class ID nor
            // a code is filled in.
            long.TryParse(Request.QueryString["MaterialClassID"], out parentClassID);
            if (parentClassID > 0)
            {
                this.txtMaterialClassID.Value = parentClassID.ToString();
                string strCode = Material.GetNewMaterialCode(parentClassID.ToString());
                // If no code comes back for the class, the box starts at 0001.
                if (!String.IsNullOrEmpty(strCode))
                {
                    MaterialCode.Text = strCode;
                }
                else
                {
                    MaterialCode.Text = "0001";
                }
            }
            //上传附件分类标识
            if (EditFileID == "") EditFileID = uploadFile();
            BindData oBindData = new BindData("30501501", txtMaterialType, 1, "");
            BindData oBindData2 = new BindData("30501510", dMaterialAttributeList, 1, "1");
            BindData oBindData3 = new BindData("1060", dAssistUnit, 1, "");

            //编码设置
            Int32 CodeAutoCreater = PublicFuction.CNullToInt(new Ado.SystemParamValue().getParamValue("30501505", "1"));

            if (CodeAutoCreater == 1)
            {
                MaterialCode.Enabled = false;
            }

            if (CompanyID == 2)
            {
                tr_AmountHigh.Attributes.Add("style", "display:none");
                tr_AmountHighL.Attributes.Add("style", "display:none");
                tr_AmountLow.Attributes.Add("style", "display:none");
                tr_AmountLowL.Attributes.Add("style", "display:none");
            }
        }

        /// <summary>
        /// 获得文件上传分类标识
        /// </summary>
        /// <returns></returns>
        public string uploadFile()
        {
            long EditFileID = new Ado.SystemFile().getFileId();
            return PublicFuction.CNullToStr(EditFileID);

        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string GetNewMaterialCode(long classID)
        {
            // Lets script request a fresh code for a class ID, using the same generator as the
            // initial load.
            return Material.GetNewMaterialCode(classID.ToString());
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string SaveMaterial(string MaterialCode, bool IsManuCode, string MaterialName, string MaterialClassID, string Spec, string Unit, string CostArithmetic, string RefPrice, string MaterialType, string Remark, string AmountLow
            , string MaterialBarCode, string FileID, string brand, string package, string minorder, string[] PurveyPrice, string AmountHigh, string IsDisable, string MaterialAttributeId, string NCCode
            , string AssistUnit, string AssistToMain, string Model)
        {
            // All form values arrive from the client as strings, apart from the manual-code flag
            // and the price array. The current user's ID is passed twice, in the two positions
            // after MaterialType, and the int that add returns is sent back as text.
            int uID = new Material().add(MaterialCode, IsManuCode, MaterialName, MaterialClassID, Spec, Unit, CostArithmetic, RefPrice, MaterialType, Ado.SystemUsers.UserID.ToString(), Ado.SystemUsers.UserID.ToString(), Remark, AmountLow, MaterialBarCode, FileID, brand, package, minorder, PurveyPrice, AmountHigh, IsDisable, MaterialAttributeId, NCCode, AssistUnit, AssistToMain,Model);

            return uID.ToString();
        }
        /// <summary>
        /// Public and initialised to empty; initFrom fills it only while it is still empty.
        /// </summary>
        public string EditFileID = "";
        protected HtmlForm Form1;
        protected RequiredFieldValidator Requiredfieldvalidator1;
        protected ValidationSummary ValidationSummary1;
        protected TextBox NCCode;
        protected RequiredFieldValidator Requiredfieldvalidator2;
        protected CompareValidator Comparevalidator1;
        protected DropDownList dMaterialAttributeList;
        protected Label Label7;
        protected HtmlSelect IsDisable;
        protected DropDownList dAssistUnit;
        protected TextBox AssistToMain;
        protected Label Label8;
        protected CompareValidator CompareValidator4;
        protected Label Label9;
        protected CompareValidator CompareValidator5;
        protected DropDownList CostArithmetic;
        protected CompareValidator CompareValidator2;
        protected HtmlTableRow tr_AmountLowL;
        protected HtmlTableRow tr_AmountLow;
        protected CompareValidator CompareValidator3;
        protected HtmlTableRow tr_AmountHighL;
        protected HtmlTableRow tr_AmountHigh;
        protected CompareValidator CompareValidator6;
        protected HtmlAnchor btnAdd;
        protected HtmlAnchor btnDel;

        protected HtmlInputButton btnSave;
        protected TextBox MaterialCode;
        protected TextBox MaterialName;
        protected HtmlInputText txtMaterialClassName;
        protected HtmlInputText txtMaterialClassID;
        protected DropDownList txtMaterialType;
        protected TextBox Spec;
        protected TextBox Model;
        protected TextBox txtBrand;
        protected TextBox MaterialBarCode;
        protected TextBox Package;
        protected TextBox MinOrder;
        protected TextBox RefPrice;
        protected TextBox AmountLow;
        protected TextBox AmountHigh;
        protected TextBox Remark;

    }
}
