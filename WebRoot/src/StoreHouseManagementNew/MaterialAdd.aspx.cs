/*
 * Creates or edits a material record. On the first request InitForm fills the form from the
 * material named by the ID query value, or prepares an empty form with a new file ID. Two AjaxPro
 * methods let the browser check a chosen material class and save the material as JSON. Page_Load
 * hides the save button for users without the add right, and SaveMaterial checks the same right
 * again on the server.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using AjaxPro;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using Newtonsoft.Json;

using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;

namespace WebRoot.StoreHouseManagementNew
{
    public partial class MaterialAdd : BasePage
    {
        /// <summary>
        /// Filled from GetEditList only when an existing material already has a file ID; it stays
        /// empty for new materials and for materials without one.
        /// </summary>
        protected String FileList = "";
        protected long CID = 0;
        protected String Unit = "";
        protected String UnitName = "";

        /// <summary>
        /// AjaxPro registration and the rights check run on every request, so the save button stays
        /// hidden on postbacks as well.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(MaterialAdd));
            if (!IsPostBack)
            {
                InitForm();
            }

            Authorization Auth = new Authorization("305015");

            if (!Auth.Add)
            {
                this.btnSave.Visible = false;
            }
        }

        private void InitForm()
        {
            long fileID = 0;
            // A CID above zero means edit mode; a missing or zero ID leads to the new-material
            // branch.
            CID = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            if (CID > 0)
            {
                DataTable data = new Material().QueryMaterialInfoById(CID);
                // Rows[0] is read without a count check, so the ID must match an existing
                // material.
                DataRow Material = data.Rows[0];
                MaterialCode.Value = PublicFuction.CNullToStr(Material["MaterialCode"]);
                MaterialName.Value = PublicFuction.CNullToStr(Material["MaterialName"]);
                MaterialClassName.Value = PublicFuction.CNullToStr(Material["ClassName"]);
                hidMaterialClassID.Value = PublicFuction.CNullToStr(Material["MaterialClassID"]);
                new BindData("30501510", dMaterialAttributeList, 1, PublicFuction.CNullToStr(Material["MaterialAttributeId"]));

                // IsDisable above zero checks rd_IsDisable0 and anything else checks
                // rd_IsDisable1, so exactly one of the two is set.
                if (PublicFuction.CNullToInt(Material["IsDisable"]) > 0)
                {
                    rd_IsDisable0.Checked = true;
                    rd_IsDisable1.Checked = false;
                }
                else
                {
                    rd_IsDisable0.Checked = false;
                    rd_IsDisable1.Checked = true;
                }
                Remark.Text = PublicFuction.CNullToStr(Material["Remark"]);
                Unit = PublicFuction.CNullToStr(Material["Unit"]);
                UnitName = PublicFuction.CNullToStr(Material["UnitName"]);
                // Numeric fields are shown with {0:F}, e.g. 12.5 becomes 12.50 where the culture
                // uses two decimals.
                MinOrder.Value = string.Format("{0:F}", PublicFuction.CNullToDec(Material["MinOrder"]));
                RefPrice.Value = string.Format("{0:F}", PublicFuction.CNullToDec(Material["RefPrice"]));
                AmountLow.Value = string.Format("{0:F}", PublicFuction.CNullToDec(Material["AmountLow"]));
                AmountHigh.Value = string.Format("{0:F}", PublicFuction.CNullToDec(Material["AmountHigh"]));
                fileID = PublicFuction.CNullToInt64(Material["FileID"]);

                // A material with no attachments gets a fresh ID from getFileId, as a new material
                // does. Either way the ID goes into hidFileID.
                if (fileID > 0)
                {
                    FileList = new SystemFile().GetEditList(fileID);
                }
                else
                {
                    fileID = new SystemFile().getFileId();
                }
                hidFileID.Value = fileID.ToString();

                btnSave.Value = "保存更改";
            }
            else
            {
                // New materials bind the attribute list with "1" as the last argument, where edit
                // mode passes the stored MaterialAttributeId.
                new BindData("30501510", dMaterialAttributeList, 1, "1");

                fileID = new SystemFile().getFileId();
                hidFileID.Value = fileID.ToString();
            }
        }

        /// <summary>
        /// 选择资产类别前检查校验
        /// </summary>
        /// <param name="classID">物料分类ID</param>
        /// <returns>校验结果(JSON)</returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public String SelectMaterialClassCheck(long classID)
        {
            // The class-layer check result is serialized with Json.NET as it comes back, and the
            // caller reads its rows.
            DataTable data = new Material().CheckMaterialClassLayer(classID);

            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// 保存物料信息
        /// </summary>
        /// <param name="MaterialJson">物料信息</param>
        /// <returns>错误代码表</returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public String SaveMaterial(String MaterialJson)
        {
            // The add right is checked here too, so hiding the button alone does not stop a save.
            // A refusal returns Code -200 in the same ReturnCode JSON shape as a save result.
            if (!new Authorization("305015").Add)
            {
                ReturnCode refused = new ReturnCode();
                refused.Code = -200;
                refused.Summary = "没有新增权限";
                return JsonConvert.SerializeObject(refused);
            }
            MaterialE MaterialInfo = JsonConvert.DeserializeObject<MaterialE>(MaterialJson);

            ReturnCode ret = new Material().Save(MaterialInfo);

            return JsonConvert.SerializeObject(ret);
        }
    }
}
