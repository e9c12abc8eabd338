namespace WebRoot.PropertyManagement.Report
{
    public partial class ChargeRemittingBankToNc
    {
        /// <summary>
        /// paramForm 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm paramForm;
        /// <summary>
        /// txtDepartMentName 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtDepartMentName;
        /// <summary>
        /// sDepartMentID 控件。
        /// </summary>
        /// <remarks>
        /// 自动生成的字段定义。
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden sDepartMentID;
    }
}
