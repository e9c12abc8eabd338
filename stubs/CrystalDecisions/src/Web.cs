// Stand-in for the CrystalReports web viewer (CrystalDecisions.Web; outside product, not available): plain controls letting the report pages run; the viewer writes a note instead of a rendered report.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Web
{
    /// <summary>Declares the report a viewer shows.</summary>
    public class CrystalReportSource : Control
    {
        private readonly ReportDocument _reportDocument = new ReportDocument();

        public ReportDocument ReportDocument { get { return _reportDocument; } }
    }

    public class GroupTreeStyle
    {
        public bool ShowLines { get; set; }
    }

    public class CrystalReportViewer : WebControl
    {
        private readonly GroupTreeStyle _groupTreeStyle = new GroupTreeStyle();

        public bool DisplayGroupTree { get; set; }

        public bool HasToggleGroupTreeButton { get; set; }

        public GroupTreeStyle GroupTreeStyle { get { return _groupTreeStyle; } }

        /// <summary>A ReportDocument or a CrystalReportSource.</summary>
        public object ReportSource { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.WriteEncodedText(ReportSource == null ? string.Empty : "Report viewer not available on this server.");
        }
    }
}
