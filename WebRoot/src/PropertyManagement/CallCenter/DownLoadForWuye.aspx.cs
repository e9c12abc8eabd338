/*
 * Hands a file download to BPMUpDownFile.DownloadFile when the query string carries a non-empty
 * fileID; without one the page just renders normally.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Ado;
using BelleRia.Base;
using PrideNex;

namespace webroot.PropertyManagement.CallCenter
{
    public partial class DownLoadForWuye : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

            string fileID = this.Request.QueryString["fileID"];
            if (!string.IsNullOrEmpty(fileID))
            {
                BPMUpDownFile.DownloadFile(fileID, false);
            }
        }
    }
}
