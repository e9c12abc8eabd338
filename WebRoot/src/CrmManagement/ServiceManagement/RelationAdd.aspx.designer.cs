namespace WebRoot.CrmManagement.ServiceManagement
{
    public partial class RelationAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CompanyId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden UserName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden @operator;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden LogID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden businessno;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CallsheetId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Currphone;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CallerTypeLable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ServiceID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden CustomerID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden Flag;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden From;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden action;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden ids;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden RelationType;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBackHd;

        protected global::System.Web.UI.WebControls.TextBox txtPhoneNumber;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl btnCall;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnCallGuid;

        protected global::System.Web.UI.WebControls.TextBox txtWorkTimeDay;

        protected global::System.Web.UI.WebControls.TextBox txtWorkTimeHr;

        protected global::System.Web.UI.WebControls.TextBox txtWorkTimeMt;

        protected global::System.Web.UI.WebControls.RadioButtonList rblIsContact;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.RadioButtonList rblLinkType;

        protected global::System.Web.UI.WebControls.TextBox txtUserID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUserID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden FileID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden FileName;

        protected global::System.Web.UI.WebControls.TextBox txtLinkContent;

        protected global::System.Web.UI.WebControls.TextBox txtCustomerIdea;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
    }
}
