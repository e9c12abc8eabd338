/*
 * Reads and writes the man-hour rows kept for equipment maintenance records, working in the table
 * Wygl_Equip_MaintainManHour through the data source of BusinessBase. The query methods build SQL
 * text, fill a new DataTable with DataSource.Query and return it. add and delete(int) instead
 * queue values on this.Parameters and then call submit, so the parameters must be added before
 * submit runs. Caller-supplied ID lists go through ToIdList before they are joined into SQL text.
 */
using System;
using System.Linq;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// 维修工时历史记录信息
    /// </summary>
    public class MaintainManHour : BusinessBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public MaintainManHour()
            :base("Wygl_Equip_MaintainManHour")
        {
        }
        public DataTable QueryMaintain(string strWhere)
        {
            string sql = "";
            
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Sums ManHour per maintenance person, counting null hours as 0, then adds each person's
        /// name and a department label of parent department name, a space and own department name,
        /// ordered by the department's OrderStr. SqlWhere is appended as-is after "where 1=1", so
        /// it must begin with "and" and may use the aliases a, b, c and d from the first select.
        /// </summary>
        public DataTable QueryManHour(string SqlWhere,string DepartmentIDs)
        {
            // DepartmentIDs may come wrapped in parentheses: "(3, 7)" is trimmed to "3, 7" and
            // becomes "3,7" after ToIdList.
            string sql = "select MaintianManID ,sum(isnull(ManHour,0)) ManHour  into #temp\r\n" +
                         " from Wygl_Equip_MaintainManHour  a \r\n" +
                         " left join Wygl_Equip_Maintain  b on a.MaintainID=b.ID\r\n" +
                         " left join System_Users c on a.MaintianManID = c.UserID\r\n" +
                         " left join System_Department d on c.DepartmentID = d.DepartmentID\r\n" +
                         " where 1=1 " + SqlWhere + " and d.DepartmentID in(" + ToIdList((DepartmentIDs ?? "").Trim('(', ')', ' ')) + ")\r\n" +
                         " group by MaintianManID  \r\n" +
                         " select a.*,isnull(b.UserName,'') MaintianManName,isnull(d.DepartmentName,'') +' '+isnull(c.DepartmentName,'') DepartmentName from #temp a \r\n" +
                         " left join System_Users b on a.MaintianManID = b.UserID\r\n" +
                         " left join System_Department c on b.DepartmentID = c.DepartmentID\r\n" +
                         "\tleft join System_Department d on  d.DepartmentID = c.FatherDepartmentID \r\n" + 
                         "  order by c.OrderStr\r\n" +
                         " drop table #temp";
            
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns at most one row, the one with the highest ID that matches all four values
        /// exactly.
        /// </summary>
        public DataTable QueryMaintain(string EquipID, string PlanID, string FaultContent, string FaultDate)
        {
            // TryParse leaves 0 when parsing fails, so a non-numeric EquipID or PlanID searches
            // for 0.
            long equipIDValue = 0;
            long.TryParse(EquipID, out equipIDValue);
            long planIDValue = 0;
            long.TryParse(PlanID, out planIDValue);

            string sql = " select top 1  * from Wygl_Equip_Maintain where 1=1 and EquipID=@EquipID" + "\r\n" +
                         " and PlanID=@PlanID" +
                         "\r\n and FaultContent=@FaultContent" +
                         "\r\n and FaultDate=@FaultDate" +
                         "\r\n order by ID  desc" +
                         "";
            ParameterList para = new ParameterList();
            para.addParameter("@EquipID", SqlDbType.BigInt, 8, equipIDValue);
            para.addParameter("@PlanID", SqlDbType.BigInt, 8, planIDValue);
            para.addParameter("@FaultContent", SqlDbType.NVarChar, 4000, FaultContent ?? "");
            // FaultDate is compared as text, so its format must match the stored value exactly.
            para.addParameter("@FaultDate", SqlDbType.NVarChar, 50, FaultDate ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, para, dt);
            return dt;
        }

        /// <summary>
        /// Uses Type "1" when the caller gives none.
        /// </summary>
        public DataTable GetManInfoByMaintainID(string  MaintainID)
        {
            return GetManInfoByMaintainID(MaintainID, "1");
        }

        public DataTable GetManInfoByMaintainID(string MaintainID, string Type)
        {
            // A MaintainID that is not a number becomes 0, and only this parsed number is joined
            // into the SQL text.
            Int64 ID=0;
            Int64.TryParse(MaintainID, out ID);

            string sqlWhere = string.Empty;
            sqlWhere = " select  * from WygL_Equip_MaintainManHour where 1=1 and MaintainID=" + ID + " and Type =@Type" +
                         "\r\n order by ID  ";
            ParameterList para = new ParameterList();
            para.addParameter("@Type", SqlDbType.NVarChar, 50, Type ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sqlWhere, para, dt);
            return dt;
        }

        public int add(
                            string MaintainID,
                            string MaintianManID,
                            string MaintianManName,
                            string ManHour,
                            string Remark,
                            string Type
            )
        {
            // MaintainID and MaintianManID are always queued; each later value is queued only when
            // it is not null.
            this.Parameters.addParameter("@MaintainID", MaintainID);
            this.Parameters.addParameter("@MaintianManID", MaintianManID);

            if (MaintianManName != null)
                this.Parameters.addParameter("@MaintianManName", MaintianManName);
            if (ManHour != null)
                this.Parameters.addParameter("@ManHour", ManHour);
            if (Remark != null)
                this.Parameters.addParameter("@Remark", Remark);
            if (Type != null)
                this.Parameters.addParameter("@Type", Type);

            return this.submit(OperatorType.Insert, LoggerType.Setting);
        }

        

        /// <summary>
        /// 删除一条维修记录信息
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns>返回服务器的执行情况</returns>
        public int delete(int ID)
        {
            // The condition is built from an int, so only digits and a sign can reach the SQL
            // text.
            this.Parameters.addConditions("AND",
                            "ID=" + ID.ToString());
            return this.submit(OperatorType.Delete);
        }

        public int delete(string ID,string Type)
        {
            // A null or empty ID returns 0 and sends no query.
            if (string.IsNullOrEmpty(ID))
            {
                return 0;
            }
            string idList = ToIdList(ID);
            // The count runs before the delete in the same batch, so the returned number is how
            // many rows matched before they were removed.
            string strSql = " Select Count(*) As Count From WygL_Equip_MaintainManHour Where MaintainID IN( " + idList + ") and Type=@Type\n" +
                            " Delete WygL_Equip_MaintainManHour Where  MaintainID IN( " + idList + ") and Type=@Type\n";
            ParameterList para = new ParameterList();
            para.addParameter("@Type", SqlDbType.NVarChar, 50, Type ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, para, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// Splits on commas, trims each part, drops empty parts and rewrites each as a parsed long,
        /// so " 12, ,007" becomes "12,7". A null input yields an empty string, while a part that is
        /// not a number, or is too large for a long, throws.
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", (ids ?? string.Empty).Split(',')
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .Select(s => long.Parse(s).ToString()));
        }
    }
}
