// MemberPermitPrint.aspx.cs - WebRoot.OfficeManagement.RegisterManager.Training.MemberPermitPrint
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia.Tools;
using RegisterManager.Training;


namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public partial class MemberPermitPrint : BasePage
    {
        /// <summary>
        /// On the first request only, reads a starting value from a system parameter row into cID
        /// and binds the rptPermit repeater to TermStudent records matching the query string's
        /// Condition. On postbacks Bind is skipped, so cID stays empty.
        /// </summary>
        protected string cID = "";
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.Bind();
            }
        }

        private void Bind()
        {
            //读取通知书编号开始值
            BelleRia.Ado.SystemParamValue param = new BelleRia.Ado.SystemParamValue();
            DataTable dtValue = param.queryParam(" and  ParamTypeID='10403015' and  ParamValueID=0 ");
            // Requires at least one parameter row to match the filter, since Rows[0] is read
            // directly.
            cID = dtValue.Rows[0]["ParamValue"].ToString();

            string condition = BelleRia.PublicFrame.FormatCondition(PublicFuction.CNullToStr(Request.QueryString["Condition"]));
            int totalCount = 0;
            // The out count is required by GetByQuery's signature but is not read here.
            this.rptPermit.DataSource = new TermStudent().GetByQuery(100, 0, condition, null, out totalCount);
            this.rptPermit.DataBind();
        }
    }
}
