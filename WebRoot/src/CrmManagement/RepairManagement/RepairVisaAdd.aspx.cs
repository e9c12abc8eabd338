/*
 * Code-behind for a page that adds or edits one node in a tree of repair visa items, with Save and
 * Delete exposed to client script through AjaxPro. On the first request, Page_Load reads the query
 * string, sets Flag from the record's layer and sets button visibility from the Authorization
 * rights for MenuID. It then fills the form through InitUpdate for an existing record or InitAdd
 * for a new one. Save and Delete check the same rights again on their own and return
 * "code#summary" strings. All members share the bllRepairVisa service object.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ServiceLib;
using BelleRia.Base;

namespace WebRoot.CrmManagement.RepairManagement
{
    public partial class RepairVisaAdd : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every load, including postbacks, so the client proxy for Save and
            // Delete is always emitted.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RepairVisaAdd));
            if (!IsPostBack)
            {
                Authorization auth = new Authorization(MenuID);
               

                long id = 0;
                long parentID = 0;

                // TryParse leaves 0 when the key is missing or not a number, so id 0 means a new
                // record and parentID 0 means no parent.
                long.TryParse(Request.QueryString["id"], out id);
                long.TryParse(Request.QueryString["ParentID"], out parentID);
                string houseid = PublicFuction.CNullToStr(Request.QueryString["HouseID"]);
                string housename = PublicFuction.CNullToStr(Request.QueryString["HouseName"]);

                int layerID=0;
                string name = PublicFuction.CNullToStr(Request.QueryString["name"]);



                // The lookup runs even when id is 0; the layer is the first column of the first
                // row, and stays 0 when no row comes back.
                DataTable dtLayerID = bllRepairVisa.GetVisaLayerByID(id);
                if (dtLayerID.Rows.Count != 0)
                    layerID = PublicFuction.CNullToInt(dtLayerID.Rows[0][0]);

                // Example: id 5 with layer 2 gives Flag 2; a layer other than 1 or 2 leaves the
                // field's initial value of 3.
                if (id == 0)
                    Flag = 0;
                else if (layerID == 1)
                    Flag = 1;
                else if (layerID == 2)
                    Flag = 2;
                
                if (id > 0)
                {
                    // In edit mode these buttons appear only when the user has the Modify right.
                    btnSave.Visible = btnDelete.Visible = btnDelete.Visible = btnVisaUpload.Visible = auth.Modify;

                    InitUpdate(id);
                }
                else
                {
                    btnSave.Value = "保存";
                    btnVisaUpload.Visible = btnSave.Visible = auth.Add;
                    btnDelete.Visible = false;
                    btnAdd.Visible = false;

                    // A missing or non-numeric HouseID becomes 0 here, while the raw string is
                    // still shown in txtPrecinctID.
                    InitAdd(parentID,PublicFuction.CNullToInt64(houseid));
                    txtPrecinctName.Value = housename;
                    txtPrecinctID.Value = houseid;
                }
            }
        }
        private string MenuID = "602210";

        /// <summary>
        /// Stays 3 for an existing record whose layer is neither 1 nor 2.
        /// </summary>
        public int Flag = 3;

        ServiceLib.RepairManagement.RepairVisa bllRepairVisa = new ServiceLib.RepairManagement.RepairVisa();

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="id"></param>
        private void InitUpdate(long id)
        {
            // When no row is found, every field keeps its markup default.
            DataTable dt = bllRepairVisa.Get(id);
            if(dt.Rows.Count>0)
            {
                txtVisaName.Value = dt.Rows[0]["VisaName"].ToString();
                txtOrderID.Value = dt.Rows[0]["OrderID"].ToString();
                txtRemark.Value = dt.Rows[0]["Remark"].ToString();
                hidParentID.Value = dt.Rows[0]["ParentID"].ToString();
                txtParentAncestorName.Value = dt.Rows[0]["ParentAncestorName"].ToString();
                txtBrand.Value = dt.Rows[0]["Brand"].ToString();
                txtUnit.Value = dt.Rows[0]["Unit"].ToString();
                txtJY.Value = dt.Rows[0]["IsJY"].ToString();
                txtMaterialPrice.Value = dt.Rows[0]["MaterialPrice"].ToString();
                txtMaterialLoss.Value = dt.Rows[0]["MaterialLoss"].ToString();
                txtOtherFee.Value = dt.Rows[0]["OtherFee"].ToString();
                txtDismantlePrice.Value = dt.Rows[0]["DismantlePrice"].ToString();
                txtCode.Value = dt.Rows[0]["Code"].ToString();
                txtPrecinctName.Value = PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                txtPrecinctID.Value = PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]);
                // Checked only when the column text is exactly "1"; null or any other value leaves
                // it unchecked.
                chkIsClose.Checked = (dt.Rows[0]["IsClose"].ToString() == "1" ? 1 : 0) != 0;
                chkCalTaxRate.Checked = (dt.Rows[0]["CalTaxRate"].ToString() == "1" ? 1 : 0) != 0;
                txtNo.Value = dt.Rows[0]["VisaNo"].ToString();
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="parentID"></param>
        private void InitAdd(long parentID)
        {
            // The next order number is the parent's ChildMaxOrderID plus one, so 4 gives 5.
            if (parentID > 0)
            {
                DataTable dt = bllRepairVisa.Get(parentID);
                if (dt.Rows.Count > 0)
                {
                    hidParentID.Value = dt.Rows[0]["ID"].ToString();
                    txtParentAncestorName.Value = dt.Rows[0]["AncestorName"].ToString();
                    txtOrderID.Value = (PublicFuction.CNullToInt(dt.Rows[0]["ChildMaxOrderID"]) + 1).ToString();
                }

            }
            else
            {
                // Reached when parentID is 0 or negative, so this is the largest order number
                // among root-level items.
                int maxOrderID = bllRepairVisa.GetChildMaxOrderID(parentID);
                txtOrderID.Value = (maxOrderID + 1).ToString();
            }
        }
        // 新增签证时显示序号
        private void InitAdd(long parentID,long Precinctid)
        {

            if (parentID > 0)
            {
                // If the parent row is missing, the parent fields and order number stay empty.
                DataTable dt = bllRepairVisa.Get(parentID);
                if (dt.Rows.Count > 0)
                {
                    hidParentID.Value = dt.Rows[0]["ID"].ToString();
                    txtParentAncestorName.Value = dt.Rows[0]["AncestorName"].ToString();
                    txtOrderID.Value = (PublicFuction.CNullToInt(dt.Rows[0]["ChildMaxOrderID"]) + 1).ToString();
                }

            }
            else
            {
                int maxOrderID = bllRepairVisa.GetChildMaxOrderID(parentID);
                txtOrderID.Value = (maxOrderID + 1).ToString();
            }
            // The visa number is fetched in both branches, using the parent and the precinct (0
            // when none was given).
            txtNo.Value = bllRepairVisa.GetVisaNo(parentID, Precinctid);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public String Save(long iD, string  className,long parentID, int orderID, string remark, long userID, string Brand, string Unit, string JY, double MaterialPrice, double MaterialLoss, double OtherFee, double DismantlePrice, string Code, int IsClose, string PrecinctID,int CalTaxRate,string VisaNo)
        {
            // The userID argument is overwritten with the session user, so the value sent by the
            // client is ignored.
            userID = PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]);
            Authorization auth = new Authorization(MenuID);
            // Rights are checked here because Ajax calls do not pass through Page_Load; an update
            // (iD > 0) needs Modify, and an insert needs Add.
            if (iD > 0 ? !auth.Modify : !auth.Add) throw new UnauthorizedAccessException();
            ReturnCode rc = bllRepairVisa.TreeInsertUpdate(iD, parentID, className, orderID, remark, userID, Brand, Unit, JY, MaterialPrice, MaterialLoss, OtherFee, DismantlePrice, Code, IsClose, PrecinctID,CalTaxRate, VisaNo);
            // Code -1 is reported as a duplicate overall order number, and -2 as a duplicate visa
            // name.
            if (rc.Code == -1)
                rc.Summary = "总序号重复";
            if(rc.Code ==-2)
                rc.Summary="签证名称重复";
            
            // The result is escaped, so the client must unescape it before splitting on '#'.
            return Microsoft.JScript.GlobalObject.escape(rc.Code.ToString()+"#"+rc.Summary);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string Delete(long id)
        {
            // Deleting requires the Modify right.
            if (!new Authorization(MenuID).Modify) throw new UnauthorizedAccessException();
            ReturnCode rc = bllRepairVisa.Delete(id);
            // Any negative code is reported as the visa already being selected by a maintenance
            // repair order.
            if (rc.Code < 0)
                rc.Summary = "签证已被维保修单选择";

            // Unlike Save, this string is returned unescaped.
            return rc.Code.ToString() + "#" + rc.Summary; ;
        }
    }
}
