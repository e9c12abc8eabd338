/*
 * Exposes the embedded Crystal Reports layout YZWYHHGZS0D.rpt as a typed ReportClass, together
 * with CachedYZWYHHGZS0D, which lets a report cache create and hold instances of it. The report
 * class fixes the resource names used to find the layout. It exposes the layout's seven sections
 * and four parameter fields by index, so each accessor depends on the order saved in the .rpt. The
 * cached component returns constant caching settings and builds a new report, sited like itself,
 * each time CreateReport is called.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

namespace WebRoot.OfficeManagement.RegisterManager.Report.Training.Report
{
	/// <summary>
	/// Summary description for YZWYHHGZS0D.
	/// </summary>
	public class YZWYHHGZS0D : CrystalDecisions.CrystalReports.Engine.ReportClass
	{
		/// <summary>
		/// Nothing happens here; the base class loads the layout from the resource names below.
		/// </summary>
		public YZWYHHGZS0D()
		{
		}

		/// <summary>
		/// File name of the embedded layout; assignments have no effect.
		/// </summary>
		public override string ResourceName
		{
			get
			{
				return "YZWYHHGZS0D.rpt";
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Fixed at true; assignments are ignored.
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
		/// Full manifest name, namespace plus file name; it must stay in step with how the .rpt is
		/// embedded.
		/// </summary>
		public override string FullResourceName
		{
			get
			{
				return "WebRoot.OfficeManagement.RegisterManager.Report.Training.Report.YZWYHHGZS0D.rpt";
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Section accessors return ReportDefinition.Sections entries by position and are hidden
		/// from the property grid and designer serialization.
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
		/// Index 2 is the group header, so details start at 3.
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
		/// DetailSection2 is index 3 even though no DetailSection1 is exposed.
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
		/// The report footer is index 5 and the page footer is last at 6.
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
		/// Parameter accessors return DataDefinition.ParameterFields entries by position, 0 to 3.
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
		/// Parameter_XHZ is last, at index 3; reordering parameters in the layout changes what each
		/// accessor returns.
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
	/// Gives the component the report.bmp toolbox icon from the Crystal shared assembly.
	/// </summary>
	[global::System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedYZWYHHGZS0D : Component, ICachedReport
    {
        public CachedYZWYHHGZS0D()
        {
        }

        /// <summary>
        /// Always true, so the cache may keep instances.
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
		/// False: cached instances do not declare shared database logon.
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
        /// The library default timeout; the setter discards assignments.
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
		/// Creates a new YZWYHHGZS0D each time the cache needs one.
		/// </summary>
		public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
		{
			YZWYHHGZS0D rpt = new YZWYHHGZS0D();
			// The report takes this component's Site so both live in the same container.
			rpt.Site = this.Site;
			return rpt;
		}

        /// <summary>
        /// Returns null, adding no request-specific part to the cache key.
        /// </summary>
        public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
		{
			string key = null;

			return key;		
		}
    }
}
