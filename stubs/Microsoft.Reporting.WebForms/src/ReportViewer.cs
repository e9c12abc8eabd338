// Stand-in for Microsoft.Reporting.WebForms (ReportViewer; outside library, not available): the viewer control, its local report (path, data sources, parameters) and the parameter/data-source types; no report engine renders the .rdlc here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    /// <summary>A named value handed to the report.</summary>
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new List<string> { value };
        }

        public string Name { get; set; }

        public List<string> Values { get; private set; }
    }

    /// <summary>A data set of the report: its name in the .rdlc and the rows (a DataTable, a list ...).</summary>
    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    /// <summary>A report processed on the web server from an .rdlc file.</summary>
    public class LocalReport
    {
        private readonly ReportDataSourceCollection _dataSources = new ReportDataSourceCollection();
        private readonly Dictionary<string, ReportParameter> _parameters = new Dictionary<string, ReportParameter>();

        public string ReportPath { get; set; }

        public bool EnableHyperlinks { get; set; }

        public bool EnableExternalImages { get; set; }

        public ReportDataSourceCollection DataSources { get { return _dataSources; } }

        /// <summary>Sets the parameters; a name set again keeps the last value.</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter p in parameters)
                _parameters[p.Name] = p;
        }

    }

    /// <summary>The viewer control; with no report engine it writes only a note naming the report.</summary>
    public class ReportViewer : WebControl
    {
        private readonly LocalReport _localReport = new LocalReport();

        public LocalReport LocalReport { get { return _localReport; } }

        public string HyperlinkTarget { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(_localReport.ReportPath))
                writer.WriteEncodedText("Report viewer not available on this server: " + System.IO.Path.GetFileName(_localReport.ReportPath));
        }
    }
}
