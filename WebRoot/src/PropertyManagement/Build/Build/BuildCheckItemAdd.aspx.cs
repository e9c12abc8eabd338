/*
 * Serves the add/edit form for a check item, both for rendering and for the save request posted
 * back with Action=Save. Save reads the posted values and calls the service's add when no ID was
 * posted, or update otherwise. It writes an empty body on success or an error text, then ends the
 * response. Any other request fills the controls, from the stored record when an ID is given or
 * from the query-string house and class for a new item.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using WyglClass.Build;
using BelleRia;
using BelleRia.Base;

namespace Webroot.PropertyManagement.Build.Build
{
    public class BuildCheckItemAdd : BelleRia.Base.BasePage
    {
        protected HtmlForm Form1;
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnBack;
        /// <summary>
        /// Hides Page.ID, so inside this class ID refers to the hidden field that holds the record
        /// key.
        /// </summary>
        protected new HtmlInputHidden ID;
        protected HtmlInputHidden HouseID;
        protected HtmlGenericControl HouseName;
        protected HtmlInputHidden BuildClassID;
        protected HtmlGenericControl BuildClassName;
        protected HtmlInputText ItemName;
        protected HtmlTextArea ItemContent;
        protected HtmlInputText OrderID;
        protected RadioButtonList InputType;
        protected DropDownList ddlItemStatus;
        protected DropDownList ddlCheckItemClass;
        protected HtmlInputText MinValue;
        protected HtmlInputText MaxValue;
        protected HtmlInputText ValueUnit;

        /// <summary>
        /// One BuildCheckItem instance serves both InitData and Save within a request.
        /// </summary>
        private BuildCheckItem service = new BuildCheckItem();

        protected void Page_Load(object sender, EventArgs e)
        {
            // The Save branch ends the response inside Save, so the form markup is not rendered.
            if (Request["Action"] == "Save")
            {
                Save();
            }
            else
            {
                InitData();
            }
        }

        private void InitData()
        {
            // An ID of 0 means a new item, and the house and class then come from the query
            // string.
            int ID = PublicFuction.CNullToInt(Request["ID"]);
            if (ID != 0)
            {
                DataTable dt = service.findItem(ID.ToString());
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    this.ID.Value = dr["ID"].ToString(); ;
                    this.HouseID.Value = dr["HouseID"].ToString(); ;
                    string strHouseName = dr["HouseName"].ToString();
                    // A record with no house name is shown as "所有项目" instead of an empty label.
                    if (string.IsNullOrEmpty(strHouseName))
                    {
                        strHouseName = "所有项目";
                    }
                    // InnerHtml takes markup, so stored names are HTML-encoded first. The input
                    // values are set through Value.
                    HouseName.InnerHtml = Server.HtmlEncode(strHouseName);
                    this.BuildClassID.Value = dr["BuildClassID"].ToString();
                    BuildClassName.InnerHtml = Server.HtmlEncode(dr["ClassName"].ToString());
                    this.ItemName.Value = dr["ItemName"].ToString();
                    this.ItemContent.Value = dr["ItemContent"].ToString();
                    this.InputType.SelectedValue = dr["InputType"].ToString();
                    this.ddlItemStatus.SelectedValue = dr["ItemStatus"].ToString();
                    this.ddlCheckItemClass.SelectedValue = dr["CheckItemClass"].ToString();
                    // Range values are shown without trailing zeros after the decimal point,
                    // through NumFix.
                    this.MinValue.Value = NumFix(dr["MinValue"]);
                    this.MaxValue.Value = NumFix(dr["MaxValue"]);
                    this.ValueUnit.Value = dr["ValueUnit"].ToString();
                    this.OrderID.Value = dr["OrderID"].ToString();//顺序号

                    string HousebetaFlag = "select ParamValue from System_ParamValue where ParamTypeID='3032150504'"; // 内测客户判断
                    DataTable HousebetaDt = new DataTable();
                    BelleRia.DataSource.Query(HousebetaFlag, null, HousebetaDt);
                    string ParamValue = PublicFuction.CNullToStr(HousebetaDt.Rows[0]["ParamValue"]);
                    // When this parameter is "1", an existing item's name, content, order, input
                    // type and frequency are locked. Status, range and unit stay editable.
                    if (ParamValue == "1")
                    {
                        this.ItemName.Disabled = true;
                        this.ItemContent.Disabled = true;
                        this.OrderID.Disabled = true;
                        this.InputType.Enabled = false;
                        this.ddlCheckItemClass.Enabled = false;
                    }
                }
            }
            else
            {
                HouseID.Value = Request["houseid"];
                // The names arrive URL-encoded in the query string. They are decoded, then
                // HTML-encoded for InnerHtml.
                HouseName.InnerHtml = Server.HtmlEncode(Server.UrlDecode(Request["houseName"]));
                BuildClassID.Value = Request["classid"];
                BuildClassName.InnerHtml = Server.HtmlEncode(Server.UrlDecode(Request["className"]));
            }
        }
        //需要处理结尾为0的情况
        private string NumFix(object obj)
        {
            // Zeros are trimmed only when a '.' is present, so "100" stays "100". "12.500" becomes
            // "12.5", and "3.000" becomes "3." and then "3".
            string str = obj.ToString();
            if (str.IndexOf(".") > -1)
            {
                str = str.TrimEnd(new char[] { '0' });
            }
            return str.TrimEnd(new char[] { '.' });
        }

        public void Save()
        {
            int ID = PublicFuction.CNullToInt(Request["ID"]);
            // Text fields are URL-decoded because the client posts them encoded.
            string itemName = Server.UrlDecode(Request["ItemName"]);
            string itemContent = Server.UrlDecode(Request["ItemContent"]);

            // Numeric fields go through integer conversion and back to strings before they reach
            // the service.
            string buildClassID = PublicFuction.CNullToInt(Request["BuildClassID"]).ToString();
            string orderID = PublicFuction.CNullToInt(Request["OrderID"]).ToString();
            string houseID = PublicFuction.CNullToInt(Request["HouseID"]).ToString();

            string inputType = PublicFuction.CNullToInt(Request["InputType"]).ToString();//录入类型
            string itemStatus = PublicFuction.CNullToInt(Request["ItemStatus"]).ToString();//状态
            string checkItemClass = PublicFuction.CNullToInt(Request["CheckItemClass"]).ToString();//点检频次

            string minValue = null;
            string maxValue = null;
            string valueUnit = null;
            // Range and unit are only read for input type "2". For other types all three are
            // passed to the service as null.
            if (inputType == "2")
            {
                if (!string.IsNullOrEmpty(Request["MinValue"]))
                {
                    minValue = PublicFuction.CNullToDec(Request["MinValue"]).ToString();
                }
                if (!string.IsNullOrEmpty(Request["MaxValue"]))
                {
                    maxValue = PublicFuction.CNullToDec(Request["MaxValue"]).ToString();
                }
                valueUnit = Server.UrlDecode(Request["ValueUnit"]);
            }
            int result = 0;
            // Only add receives buildClassID and houseID. update is not given them, so editing
            // cannot move an item to another class or house.
            if (ID == 0)
            {
                result = service.add(itemName, itemContent, buildClassID, orderID, houseID, inputType, itemStatus, minValue, maxValue, valueUnit, checkItemClass);
            }
            else
            {
                result = service.update(ID.ToString(), itemName, itemContent, orderID, inputType, itemStatus, minValue, maxValue, valueUnit, checkItemClass);
            }
            Response.Clear();
            // An empty body tells the client the save worked (service result 100). Any other
            // result writes "未知错误".
            Response.Write((result == 100 ? "" : "未知错误"));
            Response.End();
        }
    }
}
