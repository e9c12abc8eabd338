/*
 * Loads every training category into cTable on each load so the control's markup can render them;
 * no filtering or paging happens here.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManager.Training;

namespace WebRoot.OfficeManagement.RegisterManager.UserControl
{
	public class CategoryTerm : System.Web.UI.UserControl
	{
        protected System.Data.DataTable cTable = null;

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Category cate = new Category();
            cTable = cate.GetAllCategory();
        }
    }
}
