/*
 * Exposes the embedded Crystal Reports layout ZYGWPXSZGZ.rpt as a typed ReportClass, plus
 * CachedZYGWPXSZGZ, through which a report cache builds and keeps instances of it. The report
 * class names the embedded resource that the base class loads the layout from. It reaches the
 * layout's seven sections and four parameter fields by index, so the accessors follow the order
 * saved in the .rpt. The cached component reports fixed caching settings and returns a fresh
 * report, sharing its own Site, from each CreateReport call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

namespace WebRoot.OfficeManagement.RegisterManager.Report.Training.Report
{
	/// <summary>
	/// Summary description for ZYGWPXSZGZ.
	/// </summary>
	public class ZYGWPXSZGZ : CrystalDecisions.CrystalReports.Engine.ReportClass
	{
		/// <summary>
		/// Empty; the layout is found by the base class through the resource names below.
		/// </summary>
		public ZYGWPXSZGZ()
		{
		}

		/// <summary>
		/// Short resource name of the .rpt; the setter does nothing.
		/// </summary>
		public override string ResourceName
		{
			get
			{
				return "ZYGWPXSZGZ.rpt";
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Returns true regardless of assignments.
		/// </summary>
		public override bool NewGenerator
		{
			get
			{
				return true;
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Manifest name built from namespace and file name; changing either without this string
		/// breaks the lookup.
		/// </summary>
		public override string FullResourceName
		{
			get
			{
				return "WebRoot.OfficeManagement.RegisterManager.Report.Training.Report.ZYGWPXSZGZ.rpt";
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Section accessors index ReportDefinition.Sections by position and stay out of the
		/// property grid and designer code.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportHeaderSection1
		{
			get
			{
				return this.ReportDefinition.Sections[0];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageHeaderSection1
		{
			get
			{
				return this.ReportDefinition.Sections[1];
			}
		}

		/// <summary>
		/// Index 2 is the group header that precedes the detail section.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section GroupHeaderSection1
		{
			get
			{
				return this.ReportDefinition.Sections[2];
			}
		}

		/// <summary>
		/// The detail section is index 3, between group header and group footer.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection2
		{
			get
			{
				return this.ReportDefinition.Sections[3];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection1
		{
			get
			{
				return this.ReportDefinition.Sections[4];
			}
		}

		/// <summary>
		/// The report footer sits at index 5, ahead of the page footer at 6.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportFooterSection2
		{
			get
			{
				return this.ReportDefinition.Sections[5];
			}
		}

		/// <summary>
		/// The page footer is the last of the seven sections; added sections would shift these
		/// indices.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageFooterSection1
		{
			get
			{
				return this.ReportDefinition.Sections[6];
			}
		}

		/// <summary>
		/// Parameter accessors index DataDefinition.ParameterFields from 0 to 3.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_BB
		{
			get
			{
				return this.DataDefinition.ParameterFields[0];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_QS
		{
			get
			{
				return this.DataDefinition.ParameterFields[1];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_XHC
		{
			get
			{
				return this.DataDefinition.ParameterFields[2];
			}
		}

		/// <summary>
		/// Index 3 is the last parameter; inserting one earlier in the layout moves it.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_XHZ
		{
			get
			{
				return this.DataDefinition.ParameterFields[3];
			}
		}
	}


	/// <summary>
	/// The toolbox icon report.bmp comes from the assembly that holds ExportOptions.
	/// </summary>
	[global::System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedZYGWPXSZGZ : Component, ICachedReport
    {
        public CachedZYGWPXSZGZ()
        {
        }

        /// <summary>
        /// Instances are always cacheable; assignments are ignored.
        /// </summary>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsCacheable
		{
			get
			{
					return true;
			}
			set
			{
				// do nothing;
			}
		}

		/// <summary>
		/// Returns false, so logon information is not shared among cached instances.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ShareDBLogonInfo
		{
			get
			{
					return false;
			}
			set
			{
				// do nothing;
			}
		}

        /// <summary>
        /// Takes the default timeout from CachedReportConstants; the setter has no effect.
        /// </summary>
        [Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual TimeSpan CacheTimeOut
		{
			get
			{
					return CachedReportConstants.DEFAULT_TIMEOUT;
			}
			set
			{
				// do nothing;
			}
		}

		/// <summary>
		/// Each call returns a newly built ZYGWPXSZGZ.
		/// </summary>
		public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
		{
			ZYGWPXSZGZ rpt = new ZYGWPXSZGZ();
			// Gives the report this component's Site, so it sits in the same container.
			rpt.Site = this.Site;
			return rpt;
		}

        /// <summary>
        /// A null result adds nothing request-specific to the cache key.
        /// </summary>
        public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
		{
			string key = null;

			return key;		
		}
    }
}
