/*
 * Serves a member edit page and also answers its own Ajax save posts. A request whose method form
 * field is "save" copies the posted fields into a column hashtable, hands it with the posted id to
 * Member.Edit, and writes back only the returned code and summary as JSON. Any other request that
 * has an Id in the query string binds the job title and education lists, then loads that member
 * and fills every input from its row. With no Id, the page renders with nothing filled in.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using BelleRia.Base;

namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class StudentEdit : BasePage
    {
        private RegisterManagerLib.Member memberBll = new RegisterManagerLib.Member();

        protected void Page_Load(object sender, EventArgs e)
        {
            // A save is recognised by the method form field, not by IsPostBack.
            String method = Request.Form["method"];
            String id;
            if (method == "save") // ajax 保存操作
            {
                // On save, the record id comes from the posted form, presumably from hidId, which
                // the display path fills.
                id = Request.Form["id"];
                System.Collections.Hashtable htb = new System.Collections.Hashtable();
                htb.Add("MemberName", Request.Form["mName"]);
                // With no password posted, the PassWord key is left out of the hashtable
                // altogether rather than set to empty. A given password is stored only in its
                // Encrypt form.
                if (!String.IsNullOrEmpty(Request.Form["mPassword"])) // 密码留空时不修改
                    htb.Add("PassWord", BelleRia.Base.PublicFuction.Encrypt(Request.Form["mPassword"]));
                htb.Add("Sex", Request.Form["mSex"]);
                htb.Add("WorkCompany", Request.Form["mCompany"]);
                htb.Add("JobTitle", Request.Form["mJobTitle"]);
                htb.Add("OtherJobTitle", Request.Form["mOtherJobTitle"]);
                htb.Add("Phone", Request.Form["mPhone"]);
                htb.Add("Fax", Request.Form["mFax"]);
                htb.Add("Education", Request.Form["mEdu"]);
                htb.Add("BirthDay", Request.Form["mBirth"]);
                htb.Add("Address", Request.Form["mAddress"]);
                htb.Add("EntAddress", Request.Form["mEntAddress"]);
                htb.Add("Mobile", Request.Form["mMobile"]);
                htb.Add("CardID", Request.Form["mCardID"]);
                htb.Add("PostCode", Request.Form["mPostCode"]);
                htb.Add("Email", Request.Form["mEmail"]);
                htb.Add("JobTitleYears", Request.Form["mJobTitleYears"]);

                htb.Add("Ethnic", Request.Form["mEthnic"]);
                htb.Add("PostName", Request.Form["mPostName"]);
                htb.Add("WorkDept", Request.Form["mWorkDept"]);
                htb.Add("QualificationLevel", Request.Form["mQualificationLevel"]);
                // Edit receives the hashtable and the id. Every key except PassWord is always
                // present, even when its form field is null.
                BelleRia.Base.ReturnCode rtn = memberBll.Edit(htb, id);

                Response.Clear();
                // Only rtn.Code and rtn.Summary are serialized, not the whole ReturnCode.
                Response.Write(JsonConvert.SerializeObject(new gi<int, String>(rtn.Code, rtn.Summary)));
                // Response.End stops the page here, so no page markup follows the JSON.
                Response.End();
            }
            else
            {
                id = Request.QueryString["Id"];
                if (!string.IsNullOrEmpty(id))
                {
                    // The id is kept in the hidden field so the later save post can send it back.
                    this.hidId.Value = id;

                    BelleRia.Ado.SystemParamValue paramValue = new BelleRia.Ado.SystemParamValue();
                    System.Data.DataTable rtn = paramValue.findByType("10400501");
                    if (null != rtn)
                    {
                        this.selJobTitle.DataSource = rtn;
                        this.selJobTitle.DataTextField = "ParamValueName";
                        this.selJobTitle.DataValueField = "ParamValueID";
                        this.selJobTitle.DataBind();
                        // An extra option with value 0 is appended after binding. A stored
                        // JobTitle of 0 selects it, and the free text comes from OtherJobTitle.
                        this.selJobTitle.Items.Add(new ListItem("其它", "0"));
                    }

                    System.Data.DataTable edus = paramValue.findByType("5");
                    if (null != rtn)
                    {
                        this.selEducation.DataSource = edus;
                        this.selEducation.DataTextField = "ParamValueName";
                        this.selEducation.DataValueField = "ParamValueID";
                        this.selEducation.DataBind();
                    }

                    // Both lists are bound before the member row is read, so the SelectedValue
                    // assignments below have items to match.
                    System.Data.DataTable dt = memberBll.GetMemberById(id);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        System.Data.DataRow row = dt.Rows[0];
                        this.txtUserName.Value = BelleRia.Base.PublicFuction.CNullToStr(row["RegisterID"]);
                        // The password box is always cleared. Posting it back empty leaves the
                        // stored password as it is.
                        this.txtPassword.Value = ""; // 密码不回显，留空保存时不修改

                        this.txtCompany.Value = BelleRia.Base.PublicFuction.CNullToStr(row["WorkCompany"]);

                        this.txtName.Value = BelleRia.Base.PublicFuction.CNullToStr(row["MemberName"]);
                        this.txtFax.Value = BelleRia.Base.PublicFuction.CNullToStr(row["Fax"]);
                        this.txtPhoner.Value = BelleRia.Base.PublicFuction.CNullToStr(row["Phone"]);
                        this.txtAddress.Value = BelleRia.Base.PublicFuction.CNullToStr(row["Address"]);
                        this.txtEntAddress.Value = BelleRia.Base.PublicFuction.CNullToStr(row["EntAddress"]);
                        this.txtMobile.Value = BelleRia.Base.PublicFuction.CNullToStr(row["Mobile"]);
                        this.txtCardID.Value = BelleRia.Base.PublicFuction.CNullToStr(row["CardID"]);


                        this.selEducation.SelectedValue = BelleRia.Base.PublicFuction.CNullToStr(row["Education"]);
                        this.selJobTitle.SelectedValue = BelleRia.Base.PublicFuction.CNullToStr(row["JobTitle"]);
                        this.txtOtherJob.Value = BelleRia.Base.PublicFuction.CNullToStr(row["OtherJobTitle"]);
                        this.selSex.SelectedValue = BelleRia.Base.PublicFuction.CNullToStr(row["Sex"]);
                        String birthDay = BelleRia.Base.PublicFuction.CNullToStr(row["BirthDay"]);
                        // The stored birthday is parsed and reformatted, so a value that carries a
                        // midnight time part shows as the date alone. An empty value gives an
                        // empty box.
                        this.txtBirthday.Value = !String.IsNullOrEmpty(birthDay) ? DateTime.Parse(birthDay).ToString("yyyy-MM-dd") : "";

                        this.txtPostCode.Value = BelleRia.Base.PublicFuction.CNullToStr(row["PostCode"]);
                        this.txtJobTitleYears.Value = BelleRia.Base.PublicFuction.CNullToStr(row["JobTitleYears"]);
                        this.txtEmail.Value = BelleRia.Base.PublicFuction.CNullToStr(row["Email"]);

                        this.txtPostName.Value = BelleRia.Base.PublicFuction.CNullToStr(row["PostName"]);
                        this.txtWorkDept.Value = BelleRia.Base.PublicFuction.CNullToStr(row["WorkDept"]);
                        this.sltEthnic.Value = BelleRia.Base.PublicFuction.CNullToStr(row["Ethnic"]);
                        this.sltQualificationLevel.Value = BelleRia.Base.PublicFuction.CNullToStr(row["QualificationLevel"]);

                    }
                }
            }
        }
    }
}
