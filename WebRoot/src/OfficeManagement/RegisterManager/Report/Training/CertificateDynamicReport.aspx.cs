/*
 * Shows a term's report in a Crystal Reports viewer, taking both the layout path and the SQL from
 * stored report definitions. During page init it fetches the term's definitions of kind 2 or 3,
 * loads the layout named by the first, and calls FullReportTable. That method turns query-string
 * keys into @-named SQL parameters, runs the first definition's SQL for the main report and the
 * second's for the first subreport. The viewer is bound to the report source only when that step
 * returns true.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using ReportManagerLib;
using BelleRia;
using BelleRia.Base;

//training
using RegisterManager.Training;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;
using CrystalDecisions.Web;


namespace WebRoot.OfficeManagement.RegisterManager.Report.Training
{
	public class CertificateDynamicReport : System.Web.UI.Page
	{
		protected string reportId;
		protected string termId;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
		protected CrystalDecisions.Web.CrystalReportSource CrystalReportSource1;

		/// <summary>
		/// Page_Init takes a single EventArgs, a signature ASP.NET does not auto-wire, so OnInit
		/// calls it itself once base initialisation has run.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Page_Init(e);
		}


		protected void Page_Init(EventArgs e)
		{
			ReportManagerLib.Report report = new ReportManagerLib.Report();

			reportId = Request.QueryString["ReportID"];
			string reportType = Request.QueryString["reportType"];
			termId = Request.QueryString["termid"];           

            DataTable dt = null;
            
            TermReport termReportBLL = new global::RegisterManager.Training.TermReport();
            int recordCount;
            int termIdValue;
            // TryParse leaves termIdValue at 0 when termid is missing or not a number, so the
            // filter then reads TermID = 0; only the parsed int is put into the filter text.
            int.TryParse(termId, out termIdValue);
            // The ascending sort on TrainingReportKind matters: FullReportTable treats row 0 as
            // the master query and row 1 as the subreport query, so a kind 2 row comes before a
            // kind 3 row.
            dt = termReportBLL.GetByQuery(100, 0, " and A.TermID = " + termIdValue + " and B.TrainingReportKind in(2,3)", "B.TrainingReportKind asc", out recordCount);

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                string SQLValue = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["SqlText"]);
                string FineReportURL = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["FineReportURL"]);

                // Server.MapPath turns the stored app-relative FineReportURL into a file path for
                // Load.
                CrystalReportSource1.ReportDocument.Load(Server.MapPath(FineReportURL));

                if (!string.IsNullOrEmpty(SQLValue) && !string.IsNullOrEmpty(FineReportURL))
                {
                    ParameterList par = new ParameterList();

                    //绑定子表
                    if (FullReportTable(dt.Rows))
                    {
                        CrystalReportSource1.DataBind();
                        // Hides the group tree and its toggle button so the viewer shows only the
                        // report pages.
                        this.CrystalReportViewer1.DisplayGroupTree = false;
                        this.CrystalReportViewer1.GroupTreeStyle.ShowLines = false;
                        this.CrystalReportViewer1.HasToggleGroupTreeButton = false;
                        this.CrystalReportViewer1.ReportSource = CrystalReportSource1;
                        this.CrystalReportViewer1.DataBind();
                    }
                }
            }
		}


		/// <summary>
		/// 通过URL获取数据源并填充报表
		/// </summary>
        private bool FullReportTable(DataRowCollection rows)
		{

			// Only the query string supplies parameters below; when Params is empty no query runs
			// and the method still returns true.
			if (Request.Params.Count > 0)
			{ 
				System.Collections.Specialized.NameValueCollection coll = Request.QueryString;

				// Get names of all keys into a string array.
				String [] arr1 = coll.AllKeys;
				String KeyName = "";
				String KeyValue = "";

				// Keys are taken by position: key 0 is always skipped, and each of PaperSize,
				// PaperOrientation and ToPrinter that is present skips one more. Example:
				// ReportID=5&PaperSize=A4&termid=7&kind=1 gives KeyStart 2, so @termid and @kind
				// are passed.
				int KeyStart = 1; //从第几个开始
				int KeyEnd = arr1.Length-1; //到第几个性质

				if (Request.Params["PaperSize"] != null) { KeyStart += 1; KeyEnd -= 1; }
				if (Request.Params["PaperOrientation"] != null) { KeyStart += 1; KeyEnd -= 1; }
				if (Request.Params["ToPrinter"] != null) { KeyStart += 1; KeyEnd -= 1; }

				ParameterList par1 = new ParameterList();
                ParameterList par2 = new ParameterList();

				for (int i = KeyStart; i < arr1.Length; i++) 
				{
					KeyName = arr1[i];		//键名
					// Reading by index returns all values of a repeated key joined by commas.
					KeyValue = coll[i];		//键值
                    // ASP.NET has already decoded the query string, so this is a second decode: a
                    // value sent as %2541 arrives here as %41 and ends up as A.
                    KeyValue = Server.UrlDecode(KeyValue);
					try { 
						// Two separate lists are built so the master and subreport queries each
						// get their own SqlParameter objects.
						par1.addParameter(new SqlParameter("@" + KeyName, KeyValue));
                        par2.addParameter(new SqlParameter("@" + KeyName, KeyValue));
					}
					catch(Exception) { 
						// A failure while building parameters stops before any query runs.
						return false; 
					}
				}

                DataTable dtMaster = new DataTable();
                // Row 0 holds the master SQL; its result table becomes the main report's data
                // source.
                string MasterSqlText = BelleRia.Base.PublicFuction.CNullToStr(rows[0]["SqlText"]);
                DataSource.RunProc(MasterSqlText, par1, dtMaster);
                CrystalReportSource1.ReportDocument.SetDataSource(dtMaster);
                
                // A second row feeds only the first subreport; any further rows are ignored.
                if (rows.Count > 1)
                {
                    DataTable dt = new DataTable();
                    string SqlText = BelleRia.Base.PublicFuction.CNullToStr(rows[1]["SqlText"]);
                    DataSource.RunProc(SqlText, par2, dt);

                    CrystalReportSource1.ReportDocument.Subreports[0].SetDataSource(dt);
                    
                }
			}
            // Also reached when Request.Params is empty, in which case no data source was set.
            return true;
		}
	}
}
