/*
 * Code-behind for an attachment upload page. On first load it copies the fileID query-string value
 * into the protected nFileID field, which the page markup can read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BelleRia.Base;


namespace WebRoot.PropertyManagement.charge.Develop
{
    public class FileUpload : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden OFileID;
        protected string nFileID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                nFileID = PublicFuction.CNullToStr(Request["fileID"]);
            }
        }
    }
}
