namespace WebRoot.PropertyManagement.Report
{
    public partial class Charge_Permanent_Residence
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;

        protected global::System.Web.UI.WebControls.TextBox AttendDepartmentID;

        protected global::System.Web.UI.WebControls.TextBox AttendDepartmentName;

        protected global::System.Web.UI.WebControls.PlaceHolder HouseKindHolder;

        protected global::System.Web.UI.WebControls.PlaceHolder HouseTypeHolder;

        protected global::System.Web.UI.HtmlControls.HtmlSelect CustomerType;

        protected global::System.Web.UI.HtmlControls.HtmlSelect RentCustomerType;
    }
}
