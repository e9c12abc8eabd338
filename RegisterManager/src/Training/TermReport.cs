/*
 * Holds term report settings and, for new terms, reads a training category's default reports.
 * TrainingReportKind gives explicit values to the three report kinds.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Training
{
    /// <summary>
    /// 期次报表（表 Register_TrainingTermReport：期次用的登记表、证书、成绩报表）
    /// </summary>
    public class TermReport : RegisterBase
    {
        public TermReport()
            : base("Register_TrainingTermReport")
        {
        }

        /// <summary>
        /// 培训类别默认的报表（新建期次时带出）
        /// </summary>
        public DataTable GetCateDefaultReport(string cateID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CateID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(cateID));
            DataTable dt = new DataTable();
            // Reads Register_TrainingCategoryReport rather than this class's table. Rows are
            // sorted by report kind and then by ID, so rows of one kind stay together.
            DataSource.Query("Select A.* From Register_TrainingCategoryReport A WITH(NOLOCK) Where A.TrainingCategoryID=@CateID Order By A.TrainingReportKind,A.ID", p, dt);
            return dt;
        }
    }

    /// <summary>
    /// 培训报表种类
    /// </summary>
    public enum TrainingReportKind
    {
        /// <summary>登记表</summary>
        Apply = 1,
        /// <summary>证书</summary>
        Cert = 2,
        /// <summary>成绩</summary>
        Score = 3
    }
}
