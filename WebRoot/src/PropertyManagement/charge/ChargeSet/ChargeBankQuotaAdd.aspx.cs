/*
 * Add and edit form for one bank quota record. Page_Load fills the bank and card-type dropdowns
 * from System_ParamValue, then either loads an existing record named by the "id" query value into
 * the inputs or preselects a bank from the "bankID" query value. The dropdowns are filled before
 * their Value is set, so that the assigned value can match an item. Save is called over AjaxPro
 * with the serialized form. It picks add or edit by whether a positive ID is present, checks the
 * matching right, and passes the fields to ChargeAllinpayBank.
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
using WyglClass.Charge;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.Basic;
using WyglClass;
namespace WebRoot.PropertyManagement.charge.ChargeSet
{
    public class ChargeBankQuotaAdd : BasePage
    {
        protected HtmlForm form1;
        protected HtmlInputButton btnBack;
        protected HtmlInputHidden hdnID;
        protected HtmlSelect BankID;
        protected HtmlSelect BankCardType;
        protected HtmlInputText BankCode;
        protected HtmlInputText Quota;
        protected HtmlTextArea Remark;

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ChargeBankQuotaAdd));
            DataTable dt = new DataTable();
            // Parameter type 30250025 supplies the bank choices, ordered by OrderID: the name is
            // shown and the value is submitted.
            String QueryString = "select ParamValue,ParamValueName from System_ParamValue with(nolock) where ParamTypeID = '30250025' order by OrderID ";
            DataSource.Query(QueryString, null, dt);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    BankID.Items.Add(new ListItem(PublicFuction.CNullToStr(dr["ParamValueName"]), PublicFuction.CNullToStr(dr["ParamValue"])));
                }
            }

            dt = new DataTable();
            QueryString = "select ParamValue,ParamValueName from System_ParamValue with(nolock) where ParamTypeID = '30250020' order by OrderID ";
            DataSource.Query(QueryString, null, dt);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    BankCardType.Items.Add(new ListItem(PublicFuction.CNullToStr(dr["ParamValueName"]), PublicFuction.CNullToStr(dr["ParamValue"])));
                }
            }

            //修改时，给连接框赋值
            if (PublicFuction.CNullToInt64(Request["id"]) > 0)
            {
                // A positive id means edit mode; if no record comes back, the inputs and hdnID
                // stay empty.
                ChargeAllinpayBank CAB = new ChargeAllinpayBank();
                DataTable dtQuota = CAB.GetBankQuotaByID(PublicFuction.CNullToInt64(Request["id"]));
                if (dtQuota.Rows.Count > 0)
                {
                    BankCode.Value = PublicFuction.CNullToStr(dtQuota.Rows[0]["BankCode"]);
                    Quota.Value = PublicFuction.CNullToStr(dtQuota.Rows[0]["Quota"]);
                    Remark.Value = PublicFuction.CNullToStr(dtQuota.Rows[0]["Remark"]);
                    // hdnID is filled only when the record is found, which is what carries the ID
                    // back into the saved form.
                    hdnID.Value = PublicFuction.CNullToStr(Request["id"]);
                    // The stored card type goes through an integer conversion before it is matched
                    // against the dropdown values.
                    BankCardType.Value = PublicFuction.CNullToInt(dtQuota.Rows[0]["BankCardType"]).ToString();
                    BankID.Value = PublicFuction.CNullToStr(dtQuota.Rows[0]["BankID"]);
                }
            }
            else
            {
                // For a new record the bank comes from the query string, so the list page can open
                // the form for a given bank.
                BankID.Value = PublicFuction.CNullToStr(Request["bankID"]);
            }

        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string Save(string SaveString)
        {
            ReturnCode rc = new ReturnCode();
            ChargeAllinpayBank client = new ChargeAllinpayBank();
            // The form string is turned into a Hashtable whose keys are the field names used below
            // and by ChargeAllinpayBank.
            Hashtable htbH = PublicFunction.Str2HashTable(SaveString);
            Authorization author = new Authorization("30350555");
            // A missing ID or one of zero or less takes the add path; a positive ID takes the edit
            // path.
            if (htbH["ID"] != null && Convert.ToInt64(htbH["ID"]) > 0)
            {
                if (!author.Modify)
                {
                    return Microsoft.JScript.GlobalObject.escape("没有修改权限");
                }
                // The edit path stamps the current user and time before the update.
                htbH["UpdateUserID"] = SystemUsers.UserID;
                htbH["UpdateDate"] = DateTime.Now;
                rc = client.EditBankQuota(htbH);
            }
            else
            {

                if (!author.Add)
                {
                    return Microsoft.JScript.GlobalObject.escape("没有添加权限");
                }
                rc = client.AddBankQuota(htbH);
            }
            // On success the result is the numeric code as text, and on failure it is an escaped
            // message, so the client tells them apart by whether a positive number came back.
            if (rc.Code > 0)
            {

                return rc.Code.ToString();
            }
            else
            {
                return Microsoft.JScript.GlobalObject.escape(rc.Summary);
            }

        }
    }
}
