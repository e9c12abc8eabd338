/*
 * Exposes the embedded Crystal Reports layout XMJLZS_WuYe.rpt as a typed ReportClass, and adds a
 * component through which a report cache obtains new instances of it. The report class fixes the
 * resource names the base class loads the layout from. It reaches the layout's eight sections and
 * eight parameter fields by position, so each accessor stays correct only while the .rpt keeps
 * that order. CachedXMJLZS_WuYe implements ICachedReport: the cache asks it whether to cache and
 * for how long, and calls CreateReport for each new report.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportSource;

namespace WebRoot.OfficeManagement.RegisterManager.Report.Training.Report
{
	/// <summary>
	/// Summary description for XMJLZS_WuYe.
	/// </summary>
	public class XMJLZS_WuYe : CrystalDecisions.CrystalReports.Engine.ReportClass
	{
		/// <summary>
		/// The constructor does nothing; the layout is left to the ReportClass base, which finds it
		/// through the resource names below.
		/// </summary>
		public XMJLZS_WuYe()
		{
		}

		/// <summary>
		/// Short name of the embedded layout file; the setter discards assignments, so it cannot be
		/// changed at run time.
		/// </summary>
		public override string ResourceName
		{
			get
			{
				return "XMJLZS_WuYe.rpt";
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Always true; like every override here, the setter ignores what is assigned.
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
		/// Manifest resource name, made of this class's namespace plus the .rpt file name; renaming
		/// either without updating this string breaks the resource lookup.
		/// </summary>
		public override string FullResourceName
		{
			get
			{
				return "WebRoot.OfficeManagement.RegisterManager.Report.Training.Report.XMJLZS_WuYe.rpt";
			}
			set
			{
				// do nothing
			}
		}

		/// <summary>
		/// Each section accessor indexes ReportDefinition.Sections by position; Browsable(false)
		/// and Hidden keep these properties out of the property grid and out of designer-generated
		/// code.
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
		/// DetailSection2 sits at index 3, ahead of DetailSection1 at index 4, so these names do
		/// not follow section order; go by the index.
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
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection1
		{
			get
			{
				return this.ReportDefinition.Sections[4];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section GroupFooterSection1
		{
			get
			{
				return this.ReportDefinition.Sections[5];
			}
		}

		/// <summary>
		/// ReportFooterSection2 is index 6, and the page footer comes last at 7.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportFooterSection2
		{
			get
			{
				return this.ReportDefinition.Sections[6];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageFooterSection1
		{
			get
			{
				return this.ReportDefinition.Sections[7];
			}
		}

		/// <summary>
		/// Parameter accessors index DataDefinition.ParameterFields from 0 to 7; adding or
		/// reordering a parameter in the layout shifts every later index.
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

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_XHZ
		{
			get
			{
				return this.DataDefinition.ParameterFields[3];
			}
		}

		/// <summary>
		/// Indices 4 to 7 repeat the suffixes of 0 to 3 behind an XMJLCJ_WuYerpt_ prefix; they are
		/// separate entries in the collection, reached through separate accessors.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_XMJLCJ_WuYerpt_BB
		{
			get
			{
				return this.DataDefinition.ParameterFields[4];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_XMJLCJ_WuYerpt_QS
		{
			get
			{
				return this.DataDefinition.ParameterFields[5];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_XMJLCJ_WuYerpt_XHC
		{
			get
			{
				return this.DataDefinition.ParameterFields[6];
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_XMJLCJ_WuYerpt_XHZ
		{
			get
			{
				return this.DataDefinition.ParameterFields[7];
			}
		}
	}


	/// <summary>
	/// ToolboxBitmap gives the component the report.bmp icon from the assembly that holds
	/// ExportOptions when it is shown in a designer toolbox.
	/// </summary>
	[global::System.Drawing.ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedXMJLZS_WuYe : Component, ICachedReport
    {
        public CachedXMJLZS_WuYe()
        {
        }

        /// <summary>
        /// Always true, so the cache may keep instances of this report.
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
		/// Returns false, so cached instances do not declare shared database logon information.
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
        /// Uses the library-wide default timeout rather than a value of its own.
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
		/// Each call builds a fresh XMJLZS_WuYe for the cache.
		/// </summary>
		public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
		{
			XMJLZS_WuYe rpt = new XMJLZS_WuYe();
			// Copies this component's Site so the new report sits in the same container as its
			// cached wrapper.
			rpt.Site = this.Site;
			return rpt;
		}

        /// <summary>
        /// Returns null, so nothing request-specific is added to the cache key.
        /// </summary>
        public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
		{
			string key = null;

			return key;		
		}
    }
}
