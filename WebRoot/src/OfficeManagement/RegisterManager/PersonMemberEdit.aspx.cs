/*
 * Loads one member record, chosen by the ID query-string value, into the edit form on first load,
 * and exposes AjaxPro methods that script on the page calls to encrypt a password and to save the
 * edited fields. The page load fills controls through FillDataToCtrl; GetParamValueList turns a
 * stored expert value list into display names. Save takes a serialized field string, turns it into
 * a hashtable and passes it to Member.PersonEdit together with the member ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RegisterManagerLib;
using BelleRia;
using BelleRia.Base;
using System.Collections;
using BelleRia.Ado;

namespace WebRoot.OfficeManagement.RegisterManager
{
    public class PersonMemberEdit : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm myFrom;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton MemberType_2;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton MemberType_1;
        protected System.Web.UI.HtmlControls.HtmlInputText MemberID;
        protected System.Web.UI.HtmlControls.HtmlInputText RegisterID;
        protected System.Web.UI.HtmlControls.HtmlInputText PassWord;
        protected System.Web.UI.HtmlControls.HtmlInputText MemberName;
        protected System.Web.UI.HtmlControls.HtmlInputText WorkCompanyID;
        protected System.Web.UI.HtmlControls.HtmlInputText WorkCompany;
        protected System.Web.UI.HtmlControls.HtmlSelect IsExpert;
        protected System.Web.UI.HtmlControls.HtmlInputText ExpertListName;
        /// <summary>
        /// Holds the raw stored expert value list; ExpertListName shows the matching names built by
        /// GetParamValueList.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden ExpertList;
        protected System.Web.UI.HtmlControls.HtmlInputText CardID;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton Sex1;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton Sex2;
        protected System.Web.UI.HtmlControls.HtmlInputText txtWorkDept;
        protected System.Web.UI.HtmlControls.HtmlSelect JobTitle;
        protected System.Web.UI.HtmlControls.HtmlInputText OtherJobTitle;
        protected System.Web.UI.HtmlControls.HtmlInputText Mobile;
        protected System.Web.UI.HtmlControls.HtmlInputText Address;
        protected System.Web.UI.HtmlControls.HtmlInputText Email;
        

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type with AjaxPro so the methods marked AjaxMethod below can be
            // called from the browser.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(PersonMemberEdit));
            try
            {
                // Filling only on the first request keeps values posted back from the form from
                // being overwritten by database values.
                if (!IsPostBack)
                {
                    FillDataToCtrl();
                }
            }
            catch (Exception ex)
            {
                // Any exception while loading is shown to the user as a popup message instead of
                // an error page.
                BelleRia.Base.PublicFuction.PopMsg(ex.Message);
            }
        }

        private void FillDataToCtrl()
        {
            if (Request.QueryString["ID"] == null)
            {
                BelleRia.Base.PublicFuction.PopMsg("传入的参数错误！");
            }
            else
            {
                DataTable dt = new Member().Query(" and a.ID = " + BelleRia.Base.PublicFuction.CNullToInt(Request.QueryString["ID"]));
                if (dt != null && dt.Rows.Count>0)
                {
                    // Only the exact string "1" selects the first member type; any other value,
                    // including an empty one, selects the second.
                    if (dt.Rows[0]["MemberType"].ToString() == "1")
                    {
                        MemberType_1.Checked = true;
                        MemberType_2.Checked = false;
                    }
                    else
                    {
                        MemberType_1.Checked = false;
                        MemberType_2.Checked = true;
                    }
                    if (BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0]["IsExpert"]) == 1)
                    {
                        IsExpert.Value = "1";
                    }
                    else
                    {
                        IsExpert.Value = "0";
                    }
                    ExpertList.Value = dt.Rows[0]["ExpertList"].ToString();
                    // The stored value list is passed together with parameter type "10601202"; the
                    // names of the rows found are shown joined by commas.
                    ExpertListName.Value = GetParamValueList("10601202", dt.Rows[0]["ExpertList"].ToString());
                    WorkCompany.Value = dt.Rows[0]["WorkCompany"].ToString();
                    WorkCompanyID.Value = dt.Rows[0]["WorkCompanyID"].ToString();
                    //职称选择
                    BelleRia.BindData bindData8 = new BelleRia.BindData("10400501", JobTitle, BindData.BindDataType.JobTitle, dt.Rows[0]["JobTitle"].ToString());
                    // After binding, the text of the last job title option is replaced with "其他";
                    // OtherJobTitle holds the free-text title used with it.
                    JobTitle.Items[JobTitle.Items.Count - 1].Text = "其他";
                    OtherJobTitle.Value = dt.Rows[0]["OtherJobTitle"].ToString();

                    // Only the exact value "男" selects Sex1; every other value selects Sex2.
                    if (dt.Rows[0]["Sex"].ToString() == "男")
                    {
                        Sex1.Checked = true;
                        Sex2.Checked = false;
                    }
                    else
                    {
                        Sex1.Checked = false;
                        Sex2.Checked = true;
                    }
                }
                RegisterID.Value = dt.Rows[0]["RegisterID"].ToString();
                MemberName.Value = dt.Rows[0]["MemberName"].ToString();
                MemberID.Value = dt.Rows[0]["ID"].ToString();
                if (dt.Rows[0]["Password"].ToString().Length > 0)
                {
                    PassWord.Value = ""; // 密码不回显，留空保存时不修改
                }
                Address.Value = dt.Rows[0]["Address"].ToString();
                this.Mobile.Value = dt.Rows[0]["Mobile"].ToString();
                Email.Value = dt.Rows[0]["Email"].ToString();
                CardID.Value = dt.Rows[0]["CardID"].ToString();
                txtWorkDept.Value = dt.Rows[0]["WorkDept"].ToString();

   
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string SaveString)
        {
            // The serialized form string is turned into a hashtable of field name to value that
            // PersonEdit uses.
            Hashtable saveHash = BelleRia.Base.PublicFunction.Str2HashTable(SaveString);

            string MemberID = "0";

            // ID is taken out of the hashtable so that it is passed to PersonEdit separately and
            // not saved as an ordinary field; if it is missing, "0" is passed.
            if (saveHash["ID"] != null)
            {
                MemberID = saveHash["ID"].ToString();
                saveHash.Remove("ID");
            }
            // A copy of the keys is enumerated because removing entries from a Hashtable while
            // enumerating it directly throws. Because PasswordEncrypt lets the page send
            // ciphertext, an empty password can arrive either as "" or as Encrypt(""), so both are
            // dropped.
            if (BelleRia.Base.PublicFuction.CNullToInt64(MemberID) > 0) // 修改时密码留空（或为空串的密文）则不修改
                foreach (string key in new ArrayList(saveHash.Keys))
                    if (key.Equals("Password", StringComparison.OrdinalIgnoreCase) && (saveHash[key].ToString() == "" || saveHash[key].ToString() == BelleRia.Base.PublicFuction.Encrypt("")))
                        saveHash.Remove(key);
            ReturnCode rCode = new Member().PersonEdit(saveHash, MemberID);

            // A positive code is returned as its number; any other result returns the Summary
            // text, so the caller tells success from failure by whether the reply is a positive
            // number.
            if (rCode.Code > 0)
            {
                return rCode.Code.ToString();
            }
            else
                return rCode.Summary;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string PasswordEncrypt(string password)
        {
            // Lets page script get the ciphertext of a password before sending it to Save.
            return BelleRia.Base.PublicFuction.Encrypt(password);
        }

        /// <summary>
        /// Example: two matching rows named A and B give "A,B," in the loop, then the trailing
        /// comma is cut to "A,B"; no rows give an empty string.
        /// </summary>
        public string GetParamValueList(string TypeID, string ValueList)
        {
            string strValueName = string.Empty;
            DataTable dt = new SystemParamValue().QueryTypeIDAndValues(TypeID, ValueList);
            foreach (DataRow row in dt.Rows)
            {
                strValueName += row["ParamValueName"].ToString() + ",";
            }
            if (strValueName.Length > 0)
            {
                strValueName = strValueName.Substring(0, strValueName.Length - 1);
            }

            return strValueName;
        }
    }
}
