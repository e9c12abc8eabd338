/*
 * Exposes two AjaxPro methods that pass a filter string and BaseDN to HDOrganizationSync's
 * department and user test routines and return each result as text. Page_Load registers the page
 * type so client script can call them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BelleRia.Base;

namespace WebRoot
{
    public partial class IDMSyncTest : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(IDMSyncTest));
        }

        /// <summary>
        /// Read gives the method read-only access to session state.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string DeptSync(string filter, string BaseDN)
        {
            return new Obtelix.Interface.HDOrganizationSync().SyncDeptTest(filter, BaseDN).ToString();
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string UserSync(string filter, string BaseDN)
        {
            return new Obtelix.Interface.HDOrganizationSync().SyncUserTest(filter, BaseDN).ToString();
        }
    }
}
