/*
 * Page_Load does nothing, so all server behavior of this page is whatever BasePage provides.
 */
using System;
#region 以下using语句由示例代码向导自动生成
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
#endregion 
using WyglClass.StoreHouse;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WyglClass.StoreHouseNew;
using Newtonsoft.Json;

namespace WebRoot.StoreHouseManagementNew
{
    /// <summary>
    /// 物资档案
    /// </summary>
    public class MaterialIndex : BasePage
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
