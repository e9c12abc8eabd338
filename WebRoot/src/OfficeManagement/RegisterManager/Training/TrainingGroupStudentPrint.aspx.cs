/*
 * Prints the students of one training term through an RDLC report. On the first request BindReport
 * picks the layout from the Type query value, loads the term's students for TermID, and either
 * shows the viewer's no-data message or binds the table together with the report parameters.
 * GetReportPath and GetParam switch on the same Type value, so a new layout needs matching cases
 * in both.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using RegisterManagerLib.Training;

namespace WebRoot.OfficeManagement.RegisterManager.Training
{
    public class TrainingGroupStudentPrint : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected WebRoot.ExtendControl.ReportViewerControl rptViewer;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens only on the initial request; postbacks leave the viewer as it is.
            if (!IsPostBack)
            {
                BindReport();
            }
        }

        #region 公共
        private void BindReport()
        {
            rptViewer.ReportPath = GetReportPath();
            // Lets the report show images referenced by external URLs.
            rptViewer.Viewer.LocalReport.EnableExternalImages = true;
            DataTable dt = GetDataSource();
            // A null table (missing or non-positive TermID) and an empty one both end in the
            // no-data message, and then no parameters are set.
            if (dt == null || dt.Rows.Count <= 0)
            {
                rptViewer.SetNoDataMessage();
            }
            else
            {
                rptViewer.SetReportData(dt);
                rptViewer.SetReportParameters(GetParam());
            }
        }

        private string GetReportPath()
        {
            string type = Request.QueryString["Type"];
            switch (type)
            {
                // Type "1", a missing Type and any unknown value share the plain list layout; "2"
                // and "3" pick the sign-in sheet layouts.
                case "1":                   
                default:
                    return "OfficeManagement/RegisterManager/Training/TrainingGroupStudentPrint.rdlc";               
                case "3":                 
                    return "OfficeManagement/RegisterManager/Training/TrainingGroupStudentPrint_Sign3.rdlc";                
                case "2":                   
                    return "OfficeManagement/RegisterManager/Training/TrainingGroupStudentPrint_Sign.rdlc";                
            }
        }
        #endregion
        #region 通知单打印
        private DataTable GetDataSource()
        {
            int totalCount = 0;
            Int64 termID = PublicFuction.CNullToInt64(Request.QueryString["TermID"]);
            // A non-positive term ID returns null without querying, which BindReport turns into
            // the no-data message.
            if (termID <= 0) return null;
            TrainingGroup bll = new TrainingGroup();
            // Requests page 0 with size 999, ordered by term order, then group, term leaders
            // first, group leaders first, then student number.
            DataTable dt = bll.GetByQueryStudent(999, 0, " and a1.TermID= " + termID, " A1.OrderID,A.GroupID,A.TermLeader desc,A.GroupLeader desc,b.StudentNo ", out totalCount);            
            return dt;
        }
        /// <summary>
        /// 取得参数
        /// </summary>
        /// <returns></returns>
        private Hashtable GetParam()
        {
            Hashtable param = new Hashtable();
            string type = Request.QueryString["Type"];
            switch (type)
            {
                // Only Type "2" gets parameters; "3" and every other value fall to default and
                // return an empty Hashtable.
                case "1":                  
                default:                    
                    break;                
                case "2":                   

                    //签到日
                    DateTime SignDate1 = PublicFuction.CNullToDate(Request.QueryString["SignDate1"]);
                    DateTime SignDate2 = PublicFuction.CNullToDate(Request.QueryString["SignDate2"]);
                    DateTime SignDate3 = PublicFuction.CNullToDate(Request.QueryString["SignDate3"]);
                    DateTime SignDate4 = PublicFuction.CNullToDate(Request.QueryString["SignDate4"]);
                    DateTime SignDate5 = PublicFuction.CNullToDate(Request.QueryString["SignDate5"]);
                    DateTime SignDate6 = PublicFuction.CNullToDate(Request.QueryString["SignDate6"]);
                    DateTime SignDate7 = PublicFuction.CNullToDate(Request.QueryString["SignDate7"]);

                    // Each converted SignDateN value is added under its query-string name.
                    param.Add("SignDate1", SignDate1);
                    param.Add("SignDate2", SignDate2);
                    param.Add("SignDate3", SignDate3);
                    param.Add("SignDate4", SignDate4);
                    param.Add("SignDate5", SignDate5);
                    param.Add("SignDate6", SignDate6);
                    param.Add("SignDate7", SignDate7);
                    break;                
            }
            return param;
        }

        #endregion
    }
}
