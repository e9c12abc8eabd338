/*
 * Server side of the material edit page. On the first request it reads one material row by the ID
 * query-string value and fills the form controls and dropdowns from it. It also keeps the
 * attachment ID in ViewState so GetEditFileList can build the attachment list later. Registering
 * the type with AjaxPro exposes the AjaxMethod members to client script, which loads the supplier
 * price grid, queries balances and outbound bills for a material, and posts the edited material
 * plus its supplier list as JSON to SaveMaterial. Page_Load and SaveMaterial both check the Modify
 * right of the same authorization code, so hiding the save button is matched by a server-side
 * refusal.
 */
using System;
using System.Collections.Generic;
using System.Data;
#region 以下using语句由示例代码向导自动生成
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
#endregion 
using System.Text;
using BelleRia;
using BelleRia.Base;
using WyglClass.StoreHouse;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using Newtonsoft.Json;
using WyglClass.StoreHouseNew.Entity;

namespace WebRoot.StoreHouseManagementNew
{
    /// <summary>
    /// 物资编辑
    /// </summary>
    public class MaterialEdit : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.WebControls.TextBox MaterialCode;
        protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected System.Web.UI.WebControls.TextBox NCCode;
        protected System.Web.UI.WebControls.TextBox SAPCode;
        protected System.Web.UI.WebControls.TextBox MaterialName;
        protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator2;
        protected System.Web.UI.HtmlControls.HtmlInputText txtMaterialClassName;
        protected System.Web.UI.HtmlControls.HtmlInputText txtMaterialClassID;
        protected System.Web.UI.WebControls.CompareValidator Comparevalidator1;
        protected System.Web.UI.WebControls.DropDownList txtMaterialType;
        protected System.Web.UI.WebControls.DropDownList dMaterialAttributeList;
        protected System.Web.UI.WebControls.TextBox Spec;
        protected System.Web.UI.WebControls.TextBox Model;
        protected System.Web.UI.WebControls.TextBox txtBrand;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.TextBox MaterialBarCode;
        protected System.Web.UI.HtmlControls.HtmlSelect IsDisable;
        protected System.Web.UI.WebControls.DropDownList dAssistUnit;
        protected System.Web.UI.WebControls.TextBox AssistToMain;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.TextBox Package;
        protected System.Web.UI.WebControls.CompareValidator CompareValidator4;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.TextBox MinOrder;
        protected System.Web.UI.WebControls.CompareValidator CompareValidator5;
        protected System.Web.UI.WebControls.DropDownList CostArithmetic;
        protected System.Web.UI.WebControls.TextBox RefPrice;
        protected System.Web.UI.WebControls.CompareValidator CompareValidator2;
        protected System.Web.UI.HtmlControls.HtmlTableRow tr_AmountLowL;
        protected System.Web.UI.HtmlControls.HtmlTableRow tr_AmountLow;
        protected System.Web.UI.WebControls.TextBox AmountLow;
        protected System.Web.UI.WebControls.CompareValidator CompareValidator3;
        protected System.Web.UI.HtmlControls.HtmlTableRow tr_AmountHighL;
        protected System.Web.UI.HtmlControls.HtmlTableRow tr_AmountHigh;
        protected System.Web.UI.WebControls.TextBox AmountHigh;
        protected System.Web.UI.WebControls.CompareValidator CompareValidator6;
        protected System.Web.UI.WebControls.TextBox Remark;
        protected System.Web.UI.HtmlControls.HtmlAnchor btnAdd;
        protected System.Web.UI.HtmlControls.HtmlAnchor btnDel;
        /// <summary>
        /// 返回附件编号
        /// </summary>
        public string EditFileID = "";
        /// <summary>
        /// Public so the page markup can read them; set only in InitForm and not kept in ViewState,
        /// so they stay empty on postbacks.
        /// </summary>
        public string Unit = "";
        public string UnitName = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 将所有的用户控件都能实现Ajax调用

            AjaxPro.Utility.RegisterTypeForAjax(typeof(MaterialEdit));
            // Controls are filled only on the first request, because on postback their values come
            // back from ViewState and refilling would overwrite the user's edits.
            if (!IsPostBack)
            {
                InitForm();//初始化表单
            }

            // Runs on every request, independent of the first-load branch above.
            Authorization _au = new Authorization("305015");
            if (!_au.Modify)
            {
                btnSave.Visible = false;
            }
        }

        /// <summary>
        ///  返回在修改界面要显示的附件列表
        /// </summary>
        public string GetEditFileList
        {
            get
            {

                // Reads the FileID that InitForm stored in ViewState. An empty string means the
                // material has no attachment, so empty markup is returned; otherwise the ID is
                // converted to Int64 for SystemFile.
                if (this.ViewState["FileID"].ToString() != "")
                    return new SystemFile().GetEditList(
                        PublicFuction.CNullToInt64(this.ViewState["FileID"]));
                else
                    return "";

            }
        }

        #region 初始化表单

        /// <summary>
        /// 初始化表单
        /// </summary>
        private void InitForm()
        {
            long ID;
            // TryParse leaves ID at 0 when the parameter is missing or not numeric, so only a
            // number is placed into the condition text below.
            long.TryParse(Request.QueryString["ID"], out ID);
            // An AND fragment on alias A that QueryMaterial takes as text; the newline ends the
            // fragment.
            string Condition = " And A.ID=" + ID + " \n";
            DataTable tb = new WyglClass.StoreHouse.Material().QueryMaterial(Condition);
            // With no matching row, the script alerts the user and calls parent.back().
            // Response.End then stops the request so the Rows[0] reads below never run on an empty
            // table.
            if (tb.Rows.Count < 1)
            {
                Response.Write("<script>alert(\"找不到该物资，可能已经在其他地方被删除！\");parent.back();</script>");
                Response.End();
            }
            txtMaterialClassID.Value = tb.Rows[0]["MaterialClassID"].ToString();
            txtMaterialClassName.Value = tb.Rows[0]["ClassName"].ToString();
            //填充 成本算法
            SystemParamValue ados = new SystemParamType().getValues("3050");
            // Cost-method items must be loaded before FindByValue further down can select the
            // stored value; each item's text is ParamValueName and its value is ParamValueID.
            foreach (DataRow dr in ados.Data.Tables[0].Rows)
            {
                CostArithmetic.Items.Add(new ListItem(dr["ParamValueName"].ToString(), dr["ParamValueID"].ToString()));
            }
            MaterialBarCode.Text = tb.Rows[0]["MaterialBarCode"].ToString();
            MaterialCode.Text = tb.Rows[0]["MaterialCode"].ToString();
            MaterialName.Text = tb.Rows[0]["MaterialName"].ToString();
            Spec.Text = tb.Rows[0]["Spec"].ToString();
            EditFileID = tb.Rows[0]["FileID"].ToString();
            // Copied into ViewState so GetEditFileList still has the ID on later requests, when
            // InitForm does not run.
            this.ViewState["FileID"] = EditFileID;
            Unit = tb.Rows[0]["Unit"].ToString();
            UnitName = tb.Rows[0]["UnitName"].ToString();
            NCCode.Text = PublicFuction.CNullToStr(tb.Rows[0]["NCCode"]);
            Model.Text = PublicFuction.CNullToStr(tb.Rows[0]["Model"]);
            AssistToMain.Text = PublicFuction.CNullToStr(tb.Rows[0]["AssistToMain"]);
            // BindData is used only for its effect on the dropdown, with the stored value passed
            // as the last argument.
            new BindData("30501510", dMaterialAttributeList, 1, PublicFuction.CNullToStr(tb.Rows[0]["MaterialAttributeId"]));
            ////辅助单位[类型1060]
            new BindData("1060", dAssistUnit, 1, PublicFuction.CNullToStr(tb.Rows[0]["AssistUnit"]));
            // FindByValue returns null when the stored cost method is not among the loaded items;
            // then nothing is explicitly selected and the list shows its default item.
            ListItem li = CostArithmetic.Items.FindByValue(tb.Rows[0]["CostArithmetic"].ToString());
            if (li != null)
            {
                li.Selected = true;
            }
            new BindData("30501501", txtMaterialType, 1, tb.Rows[0]["MaterialType"].ToString());

            // DBNull shows as empty text; otherwise the value is cast to decimal and shown with
            // two decimals, e.g. 12.5 becomes "12.50". The cast requires the column to hold a
            // decimal.
            RefPrice.Text = tb.Rows[0]["RefPrice"] is System.DBNull ? "" : ((decimal)tb.Rows[0]["RefPrice"]).ToString("F2");
            AmountLow.Text = tb.Rows[0]["AmountLowNoDec"] is System.DBNull ? "" : tb.Rows[0]["AmountLowNoDec"].ToString();
            Remark.Text = tb.Rows[0]["Remark"].ToString();
            txtBrand.Text = tb.Rows[0]["Brand"].ToString();
            AmountHigh.Text = tb.Rows[0]["AmountHighNoDec"] is System.DBNull ? "" : tb.Rows[0]["AmountHighNoDec"].ToString();
            // Always formatted to two decimals, e.g. 3 becomes "3.00".
            Package.Text = PublicFuction.CNullToDec(tb.Rows[0]["Package"]).ToString("F2");
            MinOrder.Text = PublicFuction.CNullToDec(tb.Rows[0]["MinOrder"]).ToString("F2");

            // The stored integer is used directly as the option index, so the select's option
            // order must line up with the stored values (0 selects the first option, 1 the
            // second).
            IsDisable.SelectedIndex = PublicFuction.CNullToInt(tb.Rows[0]["IsDisable"]);
            SAPCode.Text = PublicFuction.CNullToStr(tb.Rows[0]["SAPCode"]);
            // When this system parameter evaluates to 1, the code textbox is disabled so the
            // material code cannot be changed on this page.
            int MaterialCodeIsCreate = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30501505", "1"));
            if (MaterialCodeIsCreate == 1)
            {
                MaterialCode.Enabled = false;
            }

        }



        #endregion 

        #region 附件上传
        /// <summary>
        /// 附件上传
        /// </summary>
        /// <returns></returns>
        public string uploadFile()
        {
            // Only allocates a new file ID and returns it as text; nothing is stored on the page.
            SystemFile _sysFile = new SystemFile();
            long FileID = _sysFile.getFileId();
            return PublicFuction.CNullToStr(FileID);//一个文件编号
        }
        #endregion

        #region Ajax

        #region 读取供应商详细
        /// <summary>
        /// 读取供应商详细
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string GridDataBand(int PageSize, int CurrentPage, string Condition)
        {

            // A null or empty Condition returns an empty string with no query; otherwise Condition
            // carries the material ID.
            if (Condition != null && Condition.Length > 0)
            {
                long MaterialID;
                // A non-numeric value parses to 0, so only a number reaches the SQL fragment.
                long.TryParse(Condition, out MaterialID);
                string Condition2 = " And A.MaterialID =" + MaterialID + " \n";

                #region 表格填充

                StringBuilder Builder = new StringBuilder();
                // PageSize falls back to 20 when it is zero or less. CurrentPage turns from
                // 1-based into 0-based and is clamped at 0, so 0 or 1 both give 0 and 3 gives 2.
                PageSize = PageSize > 0 ? PageSize : 20;
                CurrentPage--;
                CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;

                DataTable tb = new WyglClass.StoreHouse.Material().QueryMaterialPurvey(Condition2);

                int CurrentPage2 = (CurrentPage * PageSize) > tb.Rows.Count ? tb.Rows.Count - tb.Rows.Count % PageSize : CurrentPage * PageSize;


                int EndIndex = CurrentPage2 + PageSize > tb.Rows.Count ? tb.Rows.Count : CurrentPage2 + PageSize;

                Builder.Append("<TABLE>");
                Builder.Append("<Count>" + tb.Rows.Count.ToString() + "</Count>");
                // The reported page size equals the row count and the current page is 0, and the
                // loop emits every row, so the client receives all supplier rows as one page
                // whatever PageSize and CurrentPage were.
                Builder.Append("<PageSize>" + tb.Rows.Count.ToString() + "</PageSize>");//页面尺寸
                Builder.Append("<CurrentPage>0</CurrentPage>");


                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    // Cell IDs carry the column and row number; TD_2_i is the target passed to
                    // InputPrice and TD_3_i is the date input's ID, so client script finds cells
                    // by these names.
                    string TDID1 = "TD_0_" + i.ToString();
                    string TDID2 = "TD_1_" + i.ToString();
                    string TDID3 = "TD_2_" + i.ToString();
                    string TDID4 = "TD_3_" + i.ToString();

                    Builder.Append("<Item>");

                    Builder.Append("<ID CLASS=\"ColC\" >");
                    // Every checkbox shares the name CID and carries the supplier row ID, so
                    // client script can collect the checked rows together.
                    Builder.Append("<![CDATA[\n" + "<input type=checkbox value='" + tb.Rows[i]["ID"].ToString() + "' ID=\"CID\" name=\"CID\" style=\"border:0:padding:0;background:null;\">");

                    Builder.Append("\n]]></ID>");


                    //供应商
                    Builder.Append("<PurveyCompany  WIDTH=\"120px\"  ID='" + TDID2 + "' >");
                    // Clicking the icon span calls SelectPurveyCompany on the client. The span
                    // after it holds the supplier ID in a PurveyCompany attribute and the name as
                    // text, both HTML-encoded.
                    Builder.Append("<![CDATA[\n<span class=\"SelectPurveyCompany\"  title=\"点击选取供应商\" onclick=\"SelectPurveyCompany(this)\" style=\"background-image:url(" + IPATH + "/images/crm/Complaints/showCode.gif);background-repeat:no-repeat; background-position: center center; cursor:hand;width:18px\"></span>");
                    Builder.Append("<span PurveyCompany=\"" + HttpUtility.HtmlEncode(tb.Rows[i]["PurveyID"].ToString()) + "\">" + HttpUtility.HtmlEncode(tb.Rows[i]["PurveyCompanyName"].ToString()) + "</span>\n]]></PurveyCompany>");



                    Builder.Append("<ExpiryDate CID=\"0\" CLASS=\"ColC\">");
                    // maxlength 10 matches the yyyy-MM-dd format used for the value, and
                    // WdatePicker opens on focus.
                    Builder.Append("<![CDATA[\n" + "<input type=\"text\" class=\"DTB Wdate\"  style=\"width: 200px\" maxlength=\"10\" value=\"" + PublicFuction.CNullToDate(tb.Rows[i]["ExpiryDate"], "yyyy-MM-dd") + "\"  ID='" + TDID4 + "'  onfocus=\"WdatePicker()\" /> " + "\n]]></ExpiryDate>");


                    //价格
                    Builder.Append("<Price ID=\"" + TDID3 + "\" ONCLICK=\"InputPrice('" + TDID3 + "')\"  CLASS=\"ColR\">");
                    Builder.Append(PublicFuction.CNullToDec(tb.Rows[i]["Price"]).ToString("F2"));
                    Builder.Append("</Price>");

                    Builder.Append("</Item>");
                }


                Builder.Append("</TABLE>");





                // The XML is escaped so it travels as a plain string through AjaxPro; the client
                // has to unescape it before parsing.
                return Microsoft.JScript.GlobalObject.escape(Builder.ToString());

                #endregion



            }
            else return "";



        }
        #endregion

        #region 保存数据
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SaveMaterial(string MaterialJson, string PurveyCompanyJson)
        {
            // Without the Modify right, "0" is returned before any JSON is read or data written.
            if (!new Authorization("305015").Modify)
            {
                return "0";
            }

            // Newtonsoft maps the JSON properties onto MaterialE and the supplier DTO list by
            // name, so client property names must match these types.
            MaterialE materialE = Newtonsoft.Json.JsonConvert.DeserializeObject<MaterialE>(MaterialJson);
            List<WyglClass.StoreHouse.Model.MaterialPurveyCompanyDto> lstMaterialPurveyCompany = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WyglClass.StoreHouse.Model.MaterialPurveyCompanyDto>>(PurveyCompanyJson);

            #region 无附件时创建附件编号
            // A FileID that prints as empty or "0" means the material has no attachment ID yet, so
            // a new one is allocated.
            if (string.IsNullOrEmpty(materialE.FileID.ToString()) || materialE.FileID.ToString() == "0")
            {

                materialE.FileID = new SystemFile().getFileId();
                //文件编号
                string an = " Update System_File set FileID= '" + materialE.FileID + "' where FileID=0 and DateDiff(DD,getdate(),datetime)=0 and CreateUserID=" + SystemUsers.UserID + " \n";
                DataSource.Execute(an, null);
            }
            #endregion

            // The material and its supplier list go to Update together, and its integer result is
            // returned to the client as text.
            int i = new WyglClass.StoreHouseNew.Material().Update(materialE, lstMaterialPurveyCompany);
            return i.ToString();

        }
        #endregion

        /// <summary>
        /// [删除供应商中检查物资 账面余额 是否存在]
        /// </summary>
        /// <param name="MaterialID"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string QueryMaterialLeftAmount(string MaterialID)
        {
            // Passes the material ID straight to the data layer and returns its string unchanged.
            return new WyglClass.StoreHouse.Material().QueryMaterialLeftAmount(MaterialID);
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string QueryStoreHouseBillOut(string MaterialID)
        {
            // Same pass-through as above, for outbound bills of the material.
            return new WyglClass.StoreHouse.Material().QueryStoreHouseBillOut(MaterialID);
        }

        #endregion
    }
}
