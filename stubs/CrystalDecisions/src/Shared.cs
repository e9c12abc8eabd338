// Stand-in for CrystalDecisions.Shared and CrystalDecisions.ReportSource (CrystalReports; outside product, not available): the types the designer-generated report classes name.
using System;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Shared
{
    public interface IParameterField
    {
        string Name { get; set; }
    }

    public class ExportOptions
    {
    }

    /// <summary>The request a cached report is made for.</summary>
    public class RequestContext
    {
    }
}

namespace CrystalDecisions.ReportSource
{
    /// <summary>A report that a cache may keep between requests.</summary>
    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        ReportDocument CreateReport();
        string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request);
    }

    public static class CachedReportConstants
    {
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromHours(6);
    }
}
