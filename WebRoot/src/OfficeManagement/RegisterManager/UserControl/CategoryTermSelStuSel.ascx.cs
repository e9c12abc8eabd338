/*
 * Loads every training category into cTable on each load and exposes two settings for the markup:
 * IPATH, which backs the protected iPath field, and ShowCateDetail, which is false unless the host
 * sets it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BelleRia.Base;
using RegisterManager.Training;

namespace WebRoot.OfficeManagement.RegisterManager.UserControl
{   
    public class CategoryTermSelStuSel : System.Web.UI.UserControl
    {
        protected System.Data.DataTable cTable = null;      
        protected string iPath;

        private bool showCateDetail = false;
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Category cate = new Category();
            cTable = cate.GetAllCategory();
        }

        public string IPATH
        {
            get { return iPath; }
            set { iPath = value; }
        }
        
        public bool ShowCateDetail
        {
            get { return showCateDetail; }
            set { showCateDetail = value; }
        }
    }
}
