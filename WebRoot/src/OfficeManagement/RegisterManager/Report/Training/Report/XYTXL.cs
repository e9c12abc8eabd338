/*
 * Exposes the embedded Crystal Reports layout XYTXL.rpt as a typed ReportClass, and provides
 * CachedXYTXL, an ICachedReport component through which a report cache gets new instances. The
 * report class pins the resource names the base class loads from. It gives positional access to
 * the layout's five sections, none of them group sections, and to its five parameter fields. The
 * cached component keeps caching on and logon sharing off, and uses the default timeout.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

namespace WebRoot.OfficeManagement.RegisterManager.Report.Training.Report
{
	/// <summary>
	/// Summary description for XYTXL.
	/// </summary>
	public class XYTXL : CrystalDecisions.CrystalReports.Engine.ReportClass
	{
		/// <summary>
		/// Empty constructor; loading the layout is left to the base class through the resource
		/// names below.
		/// </summary>
		public XYTXL()
		{
		}

		/// <summary>
		/// File name of the embedded layout; assignments are discarded.
		/// </summary>
		public override string ResourceName
		{
			get
			{
				return "XYTXL.rpt";
			}
			set
			{
				// do nothing
			}
		}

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
		/// Namespace plus file name; it must match the name under which the .rpt is embedded in the
		/// assembly.
		/// </summary>
		public override string FullResourceName
		{
			get
			{
				return "WebRoot.OfficeManagement.RegisterManager.Report.Training.Report.XYTXL.rpt";
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Section accessors read ReportDefinition.Sections by position and are hidden from the
		/// property grid and from designer serialization.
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
		/// With no group header, the detail section is index 2 here.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection2
		{
			get
			{
				return this.ReportDefinition.Sections[2];
			}
		}

		/// <summary>
		/// Index 3 is the report footer and 4 the page footer; a reordered layout shifts them.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportFooterSection1
		{
			get
			{
				return this.ReportDefinition.Sections[3];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageFooterSection1
		{
			get
			{
				return this.ReportDefinition.Sections[4];
			}
		}

		/// <summary>
		/// Parameter accessors read DataDefinition.ParameterFields by position, 0 to 4.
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
		public CrystalDecisions.Shared.IParameterField Parameter_SLC
		{
			get
			{
				return this.DataDefinition.ParameterFields[2];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_SLZ
		{
			get
			{
				return this.DataDefinition.ParameterFields[3];
			}
		}

		/// <summary>
		/// Parameter_order is last, at index 4; a parameter inserted before it in the layout
		/// changes which field this returns.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_order
		{
			get
			{
				return this.DataDefinition.ParameterFields[4];
			}
		}
	}


	/// <summary>
	/// The designer toolbox shows this component with the report.bmp icon.
	/// </summary>
	[global::System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedXYTXL : Component, ICachedReport
    {
        public CachedXYTXL()
        {
        }

        /// <summary>
        /// Always cacheable; the setter ignores assignments.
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
		/// Logon information is not declared shareable between cached instances.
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
        /// The timeout comes from CachedReportConstants.DEFAULT_TIMEOUT and cannot be overridden
        /// through the setter.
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
		/// Builds a new XYTXL for every request from the cache.
		/// </summary>
		public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
		{
			XYTXL rpt = new XYTXL();
			// The report shares this component's Site, and so its container.
			rpt.Site = this.Site;
			return rpt;
		}

        /// <summary>
        /// A null key means no request-specific part is added to the cache key.
        /// </summary>
        public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
		{
			string key = null;

			return key;		
		}
    }
}
