/*
 * Loads one member record, chosen by the ID query-string value, into an edit form and saves
 * changes back through Ajax calls. On the first request, FillDataToCtrl reads the row. It shows
 * either the company section (MemberType "1") or the person section with its dropdown lists, then
 * fills the contact fields both types share. The browser later calls Save with one serialized
 * field string, which becomes a Hashtable passed with the record ID to
 * RegisterManagerLib.Member.Edit. PasswordEncrypt exposes the same Encrypt routine that Save
 * compares against.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BelleRia.Base;
using BelleRia;
namespace WebRoot.OfficeManagement.RegisterManager
{
    public class MemberEdit : BasePage 
    {
        protected HtmlForm myFrom;
        protected HtmlInputButton btnSave;
        protected HtmlInputButton btnBack;
        protected HtmlInputRadioButton MemberType_2;
        protected HtmlInputRadioButton MemberType_1;
        protected HtmlInputText RegisterID;
        protected HtmlInputText PassWord;
        protected HtmlInputText MemberName;
        protected HtmlSelect QualificationLevel;
        protected HtmlGenericControl company;
        protected HtmlInputText MemberID;
        protected HtmlSelect IsMember;
        protected HtmlInputText LinkMan;
        protected HtmlGenericControl person;
        protected HtmlInputText CardID;
        protected HtmlInputRadioButton Sex1;
        protected HtmlInputRadioButton Sex2;
        protected HtmlSelect sltEthnic;
        protected HtmlInputText BirthDay;
        protected HtmlSelect Education;
        protected HtmlSelect Major;
        protected HtmlInputText OtherMajor;
        protected HtmlInputText txtJobTitleYears;
        protected HtmlSelect WorkDateYear;
        protected HtmlSelect WorkDateMonth;
        protected HtmlInputText WorkCompany;
        protected HtmlInputText txtWorkDept;
        protected HtmlSelect JobTitle;
        protected HtmlInputText OtherJobTitle;
        protected HtmlInputText txtPostName;
        protected HtmlInputText Mobile;
        protected HtmlInputText Phone;
        protected HtmlInputText Fax;
        protected HtmlInputText Address;
        protected HtmlInputText PostCode;
        protected HtmlInputText Email;

        /// <summary>
        /// Ajax registration runs on every request so Save and PasswordEncrypt stay callable. The
        /// form is filled only on the first, non-postback request, and any exception there is shown
        /// through PopMsg instead of failing the page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //注册Ajax
            AjaxPro.Utility.RegisterTypeForAjax(typeof(MemberEdit));
            try
            {
                if (!IsPostBack)
                {
                    FillDataToCtrl();
                }
            }
            catch (Exception ex)
            {
                PublicFuction.PopMsg(ex.Message);
            }
        }

        private void FillDataToCtrl()
        {
            // With no ID the page warns and leaves every control empty. A non-numeric ID is not
            // rejected here: TryParse leaves id at 0, so "ID=abc" queries " and a.ID = 0".
            if (Request.QueryString["ID"] == null)
            {
                PublicFuction.PopMsg("传入的参数错误！");
                return;
            }
            long id;
            long.TryParse(Request.QueryString["ID"], out id);
            DataTable dt = new RegisterManagerLib.Member().Query(" and a.ID = " + id);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the value "1" counts as a company; any other value, including an empty one,
                // takes the person branch. Each branch hides the other section.
                if (dt.Rows[0]["MemberType"].ToString() == "1")//单位
                {
                    if (!string.IsNullOrEmpty(dt.Rows[0]["IsMember"].ToString()))
                    {
                        this.IsMember.Value = dt.Rows[0]["IsMember"].ToString();
                    }
                    this.MemberType_1.Checked = true;
                    this.MemberType_2.Checked = false;
                    this.person.Visible = false;

                    this.LinkMan.Value = dt.Rows[0]["LinkMan"].ToString();
                }
                else
                {
                    this.MemberType_1.Checked = false;
                    this.MemberType_2.Checked = true;
                    this.company.Visible = false;

                    this.BirthDay.Value = PublicFuction.CNullToDate(dt.Rows[0]["BirthDay"].ToString(), "yyyy-MM-dd");

                    // Years run from the current year down 60 years (61 items, newest first), and
                    // months run 1 to 12 without zero padding. Both lists are built before the
                    // values below are set so the stored date has items to match.
                    for (int year = System.DateTime.Now.Year; year >= System.DateTime.Now.Year - 60; year--)
                    {
                        this.WorkDateYear.Items.Add(new ListItem(year + "年", year.ToString()));
                    }
                    for (int month = 1; month <= 12; month++)
                    {
                        this.WorkDateMonth.Items.Add(new ListItem(month + "月", month.ToString()));
                    }
                    if (PublicFuction.CNullToStr(dt.Rows[0]["BeginWorkDate"]) != "")
                    {
                        this.WorkDateYear.Value = PublicFuction.CNullToDate(dt.Rows[0]["BeginWorkDate"], "yyyy");
                        // Month.ToString() gives "3" rather than "03", matching the unpadded month
                        // values added above, while the "yyyy" format matches the year values.
                        this.WorkDateMonth.Value = PublicFuction.CNullToDate(dt.Rows[0]["BeginWorkDate"]).Month.ToString();
                    }

                    new BindData("5", this.Education, 7, dt.Rows[0]["Education"].ToString());
                    new BindData("10400562", this.Major, 7, dt.Rows[0]["Major"].ToString());
                    // The last bound option is relabelled 其他 (other), which pairs with the
                    // free-text OtherMajor box; JobTitle gets the same treatment below.
                    this.Major.Items[this.Major.Items.Count - 1].Text = "其他";
                    this.OtherMajor.Value = dt.Rows[0]["OtherMajor"].ToString();
                    this.WorkCompany.Value = dt.Rows[0]["WorkCompany"].ToString();
                    new BindData("10400501", this.JobTitle, 7, dt.Rows[0]["JobTitle"].ToString());
                    this.JobTitle.Items[this.JobTitle.Items.Count - 1].Text = "其他";
                    this.OtherJobTitle.Value = dt.Rows[0]["OtherJobTitle"].ToString();

                    // Any value other than 男, including empty, checks Sex2.
                    if (dt.Rows[0]["Sex"].ToString() == "男")
                    {
                        this.Sex1.Checked = true;
                        this.Sex2.Checked = false;
                    }
                    else
                    {
                        this.Sex1.Checked = false;
                        this.Sex2.Checked = true;
                    }
                }
                // From here on the fields apply to both member types.
                this.RegisterID.Value = dt.Rows[0]["RegisterID"].ToString();
                this.MemberName.Value = dt.Rows[0]["MemberName"].ToString();
                this.MemberID.Value = dt.Rows[0]["MemberID"].ToString();

                if (dt.Rows[0]["Password"].ToString().Length > 0)
                {
                    this.PassWord.Value = ""; // 密码不回显，留空保存时不修改
                }

                this.Address.Value = dt.Rows[0]["Address"].ToString();
                this.PostCode.Value = dt.Rows[0]["PostCode"].ToString();
                this.Phone.Value = dt.Rows[0]["Phone"].ToString();
                this.Fax.Value = dt.Rows[0]["Fax"].ToString();
                this.Mobile.Value = dt.Rows[0]["Mobile"].ToString();
                this.Email.Value = dt.Rows[0]["Email"].ToString();
                this.CardID.Value = dt.Rows[0]["CardID"].ToString();
                this.txtPostName.Value = dt.Rows[0]["PostName"].ToString();
                this.txtJobTitleYears.Value = dt.Rows[0]["JobTitleYears"].ToString();
                this.txtWorkDept.Value = dt.Rows[0]["WorkDept"].ToString();

                this.sltEthnic.Value = dt.Rows[0]["Ethnic"].ToString();
                new BindData("10400568", this.QualificationLevel, 7, dt.Rows[0]["QualificationLevel"].ToString());
            }
        }

        [AjaxPro.AjaxMethod()]
        public string Save(string SaveString)
        {
            // The client sends every field in one string. ID is taken out so it reaches Edit
            // separately from the column values, and it defaults to "0" when absent.
            Hashtable SaveData = PublicFunction.Str2HashTable(SaveString);

            string ID = "0";
            if (SaveData["ID"] != null)
            {
                ID = SaveData["ID"].ToString();
                SaveData.Remove("ID");
            }
            // A blank password is dropped only for an existing record (ID above 0), so Edit leaves
            // the stored one untouched. The Encrypt("") check catches a blank that was first run
            // through PasswordEncrypt. Keys are copied into an ArrayList because removing from a
            // Hashtable while enumerating its own Keys throws.
            if (PublicFuction.CNullToInt64(ID) > 0) // 修改时密码留空（或为空串的密文）则不修改
                foreach (string key in new ArrayList(SaveData.Keys))
                    if (key.Equals("Password", StringComparison.OrdinalIgnoreCase) && (SaveData[key].ToString() == "" || SaveData[key].ToString() == PublicFuction.Encrypt("")))
                        SaveData.Remove(key);
            RegisterManagerLib.Member member = new RegisterManagerLib.Member();
            BelleRia.Base.ReturnCode code = member.Edit(SaveData, ID);
            // A positive code comes back as its number; anything else comes back as the Summary
            // text.
            if (code.Code > 0)
                return code.Code.ToString();
            else
                return code.Summary;
        }

        [AjaxPro.AjaxMethod()]
        public string PasswordEncrypt(string password)
        {
            return  PublicFuction.Encrypt(password);
        }

    }
}
