/*
 * Renders the send-summary report. On first load it points the report viewer at a fixed RDLC file,
 * collects the filter values from the request, fetches the matching rows from the service and
 * binds them. If the service returns nothing, the viewer shows its no-data message instead.
 * GetReportPath and GetDataSource are called in that order from BindReport, so the viewer is
 * configured before any data is set.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WebRoot.ExtendControl;
using System.Data;
using BelleRia.Base;

namespace WebRoot.CrmManagement.MessageManagement.MessageReport
{
    public partial class MessageSendCollectView : BasePage
    {
        ServiceLib.MessageGroupSend.MessageNew bll = new ServiceLib.MessageGroupSend.MessageNew();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindReport();
            }
        }

        #region 方法
        /// <summary>
        /// 绑定报表
        /// </summary>
        private void BindReport()
        {
            // Report hyperlinks are enabled and open in a new window.
            this.rptViewer.Viewer.LocalReport.EnableHyperlinks = true;
            this.rptViewer.Viewer.HyperlinkTarget = "_blank";
            // The RDLC path is fixed and relative to the site root.
            this.rptViewer.ReportPath = GetReportPath();
            // Allows the report to show images loaded from outside it.
            this.rptViewer.Viewer.LocalReport.EnableExternalImages = true;
            DataTable data = new DataTable();
            // The empty table created above is replaced by the service result.
            data = GetDataSource();

            // A null table and a table with no rows are handled the same way.
            if (data == null || data.Rows.Count <= 0)
            {
                rptViewer.SetNoDataMessage();
            }
            else
            {
                rptViewer.SetReportData(data);
            }
        }

        //取得报表 加载报表
        private string GetReportPath()
        {
            string strPath = "";
            strPath = "CrmManagement/MessageManagement/MessageReport/MessageSendCollect_Post.rdlc"; 
            return strPath;
        }

        /// <summary>
        /// 获取报表数据源
        /// </summary>
        /// <returns></returns>
        private DataTable GetDataSource()
        {
            //项目	组团	短信类型	类别	发送日期	发送数量	接受者电话	操作人
            string HouseIDs = BelleRia.Base.PublicFuction.CNullToStr(Request["HouseIDs"]);
            // Request[...] also searches the form fields, so the filters work whether they arrive
            // in a link or in a posted form.
            string Precincts = BelleRia.Base.PublicFuction.CNullToStr(Request["Precincts"]);
            string MessageGroupKinds = BelleRia.Base.PublicFuction.CNullToStr(Request["MessageGroupKinds"]);
            string BeginSendDate = BelleRia.Base.PublicFuction.CNullToStr(Request["txtBeginSendDate"]);
            string EndSendDate = BelleRia.Base.PublicFuction.CNullToStr(Request["txtEndSendDate"]);
            string OperatorID = BelleRia.Base.PublicFuction.CNullToStr(Request["hidOperatorID"]);
            // GroupKind is the one numeric filter; the rest are passed on as strings.
            int GroupKind = BelleRia.Base.PublicFuction.CNullToInt(Request["GroupKind"]);

            // All seven filters go unchanged to the service, which builds the report rows.
            DataTable dt = bll.GetMessageDataList_Post(HouseIDs, Precincts, MessageGroupKinds, BeginSendDate, EndSendDate, OperatorID, GroupKind);
            return dt;
        }
        #endregion
    }
}
