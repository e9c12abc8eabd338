/*
 * Reads and writes maintenance man-hour rows through the shared DataSource query helper, or
 * through the inherited Parameters collection and submit. Each lookup builds SQL text and fills a
 * fresh DataTable. The man-hour summary sums hours per maintainer into a temp table, then joins
 * users and two department levels to get display names. Single-row writes add parameters first and
 * then call submit, so that order must hold. Bulk deletion takes a comma-separated MaintainID
 * list, which ToIdList first reduces to plain numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.Build
{
    public class MaintainManHour : BusinessBase
    {
        /// <summary>
        /// Hands BusinessBase the same name that the queries below use for the man-hour table; add
        /// and delete(int) write through the inherited submit.
        /// </summary>
        public MaintainManHour(): base("Wygl_Build_MaintainManHour")
        {
        }

        #region 查询维修记录

        public DataTable QueryMaintain(string strWhere)
        {
            string sql = "";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        #endregion

        #region 查询维修人工时

        public DataTable QueryManHour(string SqlWhere,string DepartmentIDs)
        {
            // SqlWhere is appended after "where 1=1", so it must be empty or start with AND, and
            // it may use the aliases a (man-hour), b (maintenance), c (user) and d (department).
            // isnull makes a null ManHour count as 0, and the group by gives one row per
            // maintainer.
            string sql = "select MaintianManID ,sum(isnull(ManHour,0)) ManHour  into #temp\r\n from Wygl_Build_MaintainManHour  a \r\n left join Wygl_Build_Maintain  b on a.MaintainID=b.ID\r\n left join System_Users c on a.MaintianManID = c.UserID\r\n left join System_Department d on c.DepartmentID = d.DepartmentID\r\n where 1=1 " + SqlWhere + "";
            // DepartmentIDs goes straight after "in" with no parentheses added, so the caller
            // passes a bracketed list such as (3,7). Because this filters on the left-joined d, a
            // man with no user row or no department never reaches the sum.
            sql +=" and d.DepartmentID in"+DepartmentIDs+"";
            // In this second statement c is the maintainer's own department and d is its parent,
            // so a parent "Ops" with child "Team A" gives "Ops Team A". A man with no parent
            // department gets a name that starts with a space.
            sql += "\r\n group by MaintianManID  \r\n select a.*,isnull(b.UserName,'') MaintianManName,isnull(d.DepartmentName,'') +' '+isnull(c.DepartmentName,'') DepartmentName from #temp a \r\n left join System_Users b on a.MaintianManID = b.UserID\r\n left join System_Department c on b.DepartmentID = c.DepartmentID\r\n";
            // Rows are ordered by the own department's OrderStr, and #temp is dropped at the end
            // of the same batch.
            sql += "\tleft join System_Department d on  d.DepartmentID = c.FatherDepartmentID \r\n  order by c.OrderStr\r\n drop table #temp";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        #endregion

        #region 查询维修记录(根据楼栋楼栋,计划ID,维修内容,维修时间)

        /// <summary>
        /// Returns at most one maintenance row, the one with the highest ID, whose four fields
        /// equal the arguments exactly. A null argument becomes an empty string, so it matches
        /// stored empty text, not NULL.
        /// </summary>
        public DataTable QueryMaintain(string BuildID, string PlanID, string FaultContent, string FaultDate)
        {
            string sql = " select top 1  * from Wygl_Build_Maintain where 1=1 and BuildID=@BuildID\r\n and PlanID=@PlanID\r\n and FaultContent=@FaultContent\r\n and FaultDate=@FaultDate\r\n order by ID  desc";
            ParameterList ps = new ParameterList();
            ps.addParameter("@BuildID", SqlDbType.VarChar, 50, BuildID ?? "");
            ps.addParameter("@PlanID", SqlDbType.VarChar, 50, PlanID ?? "");
            ps.addParameter("@FaultContent", SqlDbType.NVarChar, -1, FaultContent ?? "");
            ps.addParameter("@FaultDate", SqlDbType.VarChar, 50, FaultDate ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt;
        }

        #endregion

        public DataTable GetManInfoByMaintainID(string MaintainID)
        {
            // Defaults Type to "1".
            return GetManInfoByMaintainID(MaintainID, "1");
        }
        public DataTable GetManInfoByMaintainID(string MaintainID, string Type)
        {
            long lMaintainID = 0;
            // An unparsable MaintainID leaves lMaintainID at 0, so the query looks for
            // MaintainID=0 instead of failing. Only the parsed long is put into the SQL text.
            long.TryParse(MaintainID, out lMaintainID);
            string sqlString = string.Empty;
            sqlString = " select  * from WygL_Build_MaintainManHour where 1=1 and MaintainID=" + lMaintainID + " and Type =@Type\r\n order by ID  ";
            ParameterList ps = new ParameterList();
            ps.addParameter("@Type", SqlDbType.VarChar, 50, Type ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sqlString, ps, dt);
            return dt;
        }

        /// <summary>
        /// MaintainID and MaintianManID are always added. The other four are added only when
        /// non-null, so a null leaves that column out of the parameter set that submit receives.
        /// </summary>
        public int @add(string MaintainID, string MaintianManID, string MaintianManName, string ManHour, string Remark, string Type)
        {
            Parameters.addParameter("@MaintainID", MaintainID);
            Parameters.addParameter("@MaintianManID", MaintianManID);
            if (MaintianManName != null) Parameters.addParameter("@MaintianManName", MaintianManName);
            if (ManHour != null) Parameters.addParameter("@ManHour", ManHour);
            if (Remark != null) Parameters.addParameter("@Remark", Remark);
            if (Type != null) Parameters.addParameter("@Type", Type);
            return submit(OperatorType.Add,LoggerType.None);
        }

        public int delete(int ID)
        {
            // The condition text is built from an int, so only digits enter it.
            Parameters.addConditions("AND", "ID=" + ID.ToString());
            return submit(OperatorType.Delete);
        }
        /// <summary>
        /// ID here is a list of MaintainIDs, not row IDs: every man-hour row of those maintenance
        /// records that has the given Type is removed.
        /// </summary>
        public int delete(string ID, string Type)
        {
            string idList = ToIdList(ID);
            if (string.IsNullOrEmpty(idList))
            {
                // No entry parsed as a number, so nothing is sent to the database and 0 is
                // returned.
                return 0;
            }
            else
            {
                // The count runs before the delete in the same batch, so the number returned is
                // how many rows matched just before they were removed.
                string sqlString = " Select Count(*) As Count From WygL_Build_MaintainManHour Where MaintainID IN( " + idList + ") and Type=@Type\n" +
                      "  Delete WygL_Build_MaintainManHour Where  MaintainID IN( " + idList + ") and Type=@Type\n";
                ParameterList ps = new ParameterList();
                ps.addParameter("@Type", SqlDbType.VarChar, 50, Type ?? "");
                DataTable dt = new DataTable();
                DataSource.Query(sqlString, ps, dt);
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes around each part, and keeps only parts
        /// that parse as long, written back as plain digits. For example "'12', x, 007" gives
        /// "12,7"; null or all-invalid input gives an empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list);
        }
    }
}
