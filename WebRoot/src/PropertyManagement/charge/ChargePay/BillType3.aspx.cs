/*
 * Fills the Remark dropdown from the System_ParamValue rows of parameter type 30350105 on the
 * first load, and registers the page for Ajax.
 */
namespace WebRoot.PropertyManagement.charge.ChargePay
{
	using System;
	using System.Web;
	using AjaxPro;
	using BelleRia;
	using BelleRia.Base;
	using WyglClass.Charge;

	public class BillType3 : BasePage
	{
        protected string ID = "0";

        protected System.Web.UI.HtmlControls.HtmlSelect Remark;

        private void Page_Load(object sender, System.EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(BillType3));
            if (!IsPostBack)
            {
                new BindData().BindDataForHtml(Remark, "Label", "Value", @"select ParamValue Value, ParamValueName Label from System_ParamValue  with (nolock) where ParamTypeID = '30350105'");
            }
        }

        /// <summary>
        /// InitializeComponent attaches Page_Load before base.OnInit runs, which is how Page_Load
        /// gets wired to the Load event.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(Page_Load);
		}

	}
}
