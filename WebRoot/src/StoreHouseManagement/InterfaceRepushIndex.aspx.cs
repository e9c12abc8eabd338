/*
 * Code-behind for a page with no logic of its own. OnInit calls InitializeComponent, which
 * attaches the empty Page_Load to the Load event, and then hands initialisation to the BasePage
 * base class, so loading the page runs no page-specific code.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxPro;
using BelleRia.Base;

namespace WebRoot.StoreHouseManagement
{
    public class InterfaceRepushIndex : BasePage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form 设计器生成的代码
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
        #endregion
    }
}
