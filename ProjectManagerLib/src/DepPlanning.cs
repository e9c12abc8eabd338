/*
 * Manages monthly department work plans: one Project_DepPlanning header per year, month and
 * department, with detail rows in project_depplanningdetail that findby reads. isStartWF reports
 * workflow progress already attached to matching plans, and getPlan returns the headers. add
 * creates a header with a self-generated planningId under a static lock, update attaches a flowId
 * to a header, and delete removes a header by planningId.
 */
using System;
using BelleRia;
using System.Data;
using BelleRia.Ado;
using BelleRia.Base;

namespace ProjectManagerLib
{
    public class DepPlanning : BelleRia.BusinessBase
    {
        /// <summary>
        /// Shared across instances, so within this process the max-plus-one planningId read and the
        /// insert in add are serialized.
        /// </summary>
        private static readonly object addLock = new object();

        public DepPlanning()
            : base("Project_DepPlanning")
        {
        }

        /// <summary>
        /// 某年某月某部门是否已开启工作流程,如果开启则须进入原工作记划后再新建或删除工作派划
        /// yyyy-MM 月
        /// </summary>
        public DataTable isStartWF(String rYear, String rDate, String dutyCell)
        {
            // The left join is filtered on b's columns, so when any filter is given, only progress
            // rows with a matching plan remain. With all three filters empty, every progress row
            // is returned.
            string sql = " select a.* from wf_mainprogress a \n left join project_depplanning b on a.flowId =b.flowId and a.businessId = b.planningId \n where 1=1 \n";
            if (rYear != null && !rYear.Equals(""))
            {
                sql = sql + " and b.rYear = '" + PublicFuction.CStrToSqlStr(rYear) + "'";
            }
            if (rDate != null && !rDate.Equals(""))
            {
                sql = sql + " AND b.rDate = '" + PublicFuction.CStrToSqlStr(rDate) + "'";
            }
            if (dutyCell != null && !dutyCell.Equals(""))
            {
                sql = sql + " AND b.dutyCell = '" + PublicFuction.CStrToSqlStr(dutyCell) + "'";
            }
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }
        /// <summary>
        /// 某年月某部门工作计划
        /// </summary>
        public DataTable getPlan(String rYear, String rDate, String dutyCell)
        {
            // Each of rYear, rDate and dutyCell is skipped when null or empty.
            string sql = " select * from Project_DepPlanning where 1=1  \n";
            if (rYear != null && !rYear.Equals(""))
            {
                sql = sql + " and rYear = '" + PublicFuction.CStrToSqlStr(rYear) + "'";
            }
            if (rDate != null && !rDate.Equals(""))
            {
                sql = sql + " AND rDate = '" + PublicFuction.CStrToSqlStr(rDate) + "'";
            }
            if (dutyCell != null && !dutyCell.Equals(""))
            {
                sql = sql + " AND dutyCell = '" + PublicFuction.CStrToSqlStr(dutyCell) + "'";
            }
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }

        /// <summary>
        /// Returns plan detail rows with begin and end dates cut to yyyy-mm-dd (style 120, first 10
        /// characters) and the status name from paramTypeId 21. A dutyCell also brings in the
        /// details of its child departments, but only those flagged iscombine=1. condition is
        /// appended raw after the other filters, so it must start with a connective.
        /// </summary>
        public DataTable findby(String rYear, String rDate, String dutyCell, String condition)
        {
            string sql = @" select a.*,convert(varchar(10),a.begindate,120) as startdate, 
 convert(varchar(10),a.enddate,120) as finalDate,c.paramValueName as StatusName, 
 b.ryear,b.rdate,b.dutycell 
 from project_depplanningdetail a 
 left join project_depplanning b on a.planningId = b.planningId 
 left join system_paramValue c on a.status = c.paramValue and c.paramTypeId = 21  
 left join system_department d on b.dutycell = d.departmentId where 1=1 
";
            if (rYear != null && !rYear.Equals(""))
            {
                sql = sql + " and b.rYear = '" + PublicFuction.CStrToSqlStr(rYear) + "'";
            }
            if (rDate != null && !rDate.Equals(""))
            {
                sql = sql + " AND b.rDate = '" + PublicFuction.CStrToSqlStr(rDate) + "'";
            }
            if (dutyCell != null && !dutyCell.Equals(""))
            {
                sql = sql + " AND (b.dutyCell = '" + PublicFuction.CStrToSqlStr(dutyCell) + "' or ( d.fatherdepartmentId='" + PublicFuction.CStrToSqlStr(dutyCell) + "' and a.iscombine=1 ))  ";
            }
            if (condition != null)
            {
                sql = sql + condition + "\n";
            }
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }


        /// <summary>
        /// Returns the same columns as the other findby, but selects details by date overlap with
        /// one month instead of by rYear and rDate.
        /// </summary>
        public DataTable findby(String yyMM, String dutyCell, String condition)
        {
            string sql = @" select a.*,convert(varchar(10),a.begindate,120) as startdate, 
 convert(varchar(10),a.enddate,120) as finalDate,c.paramValueName as StatusName, 
 b.ryear,b.rdate,b.dutycell 
 from project_depplanningdetail a 
 left join project_depplanning b on a.planningId = b.planningId 
 left join system_paramValue c on a.status = c.paramValue and c.paramTypeId = 21  
 left join system_department d on b.dutycell = d.departmentId where 1=1 
";
            if (!string.IsNullOrEmpty(yyMM))
            {
                // yyMM must parse once "-01" is appended. dtime is the first day of that month at
                // midnight and endMonth is its last day; for a 30-day month,
                // AddMonths(1).AddDays(-1) gives day 30.
                DateTime dtime = DateTime.Parse(yyMM + "-01");
                DateTime endMonth = dtime.AddMonths(1).AddDays(-1);

                // A detail matches if it begins inside the month, covers the whole month, or ends
                // inside it.
                sql += " AND ((a.BeginDate >= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss") + "' AND a.BeginDate <= '" + endMonth.ToString("yyyy-MM-dd HH:mm:ss") + "') ";
                sql += "    OR (a.BeginDate <= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss") + "' AND a.EndDate >= '" + endMonth.ToString("yyyy-MM-dd HH:mm:ss") + "') ";
                sql += "    OR (a.EndDate >= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss") + "' AND a.EndDate <= '" + endMonth.ToString("yyyy-MM-dd HH:mm:ss") + "')) ";
            }
            if (dutyCell != null && !dutyCell.Equals(""))
            {
                sql = sql + " AND (b.dutyCell = '" + PublicFuction.CStrToSqlStr(dutyCell) + "' or ( d.fatherdepartmentId='" + PublicFuction.CStrToSqlStr(dutyCell) + "' and a.iscombine=1 ))  ";
            }
            if (condition != null)
            {
                sql = sql + condition + "\n";
            }
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }

        /// <summary>
        /// Works as in DepConclude: an empty table gives 0, so the first plan gets planningId 1.
        /// </summary>
        public Int64 getMaxBusinessId()
        {
            String sql = " SELECT ISNULL(MAX(planningId),0) AS MaxID FROM " + this.TableName;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            if (table != null && table.Rows.Count > 0)
                return Convert.ToInt64(table.Rows[0].ItemArray[0]);
            return base.getMaxBusinessId();
        }

        /// <summary>
        /// planningId is the maximum plus one, computed and inserted while addLock is held.
        /// closeFlag starts at "0" and planningDate at the current local time. Returns the new
        /// planningId when submit's result is non-negative, otherwise submit's result.
        /// </summary>
        public long add(String flowId, String userId, String topic,
            String ryear, String rdate, String dutyCell)
        {
            Int64 planningId;
            Int64 id = 0;
            lock (addLock)
            {
            planningId = this.getMaxBusinessId() + 1;
            Parameters.addParameter("@planningId", PublicFuction.CNullToStr(planningId));
            Parameters.addParameter("@flowId", flowId);
            Parameters.addParameter("@userId", userId);
            Parameters.addParameter("@topic", topic);
            Parameters.addParameter("@planningDate", PublicFuction.CDateToStr(DateTime.Now));
            Parameters.addParameter("@ryear", ryear);
            Parameters.addParameter("@rdate", rdate);
            Parameters.addParameter("@dutyCell", dutyCell);
            Parameters.addParameter("@closeFlag", "0");
            id = submit(OperatorType.Create, LoggerType.None);
            }
            if (id >= 0)
            {
                id = planningId;
            }
            return id;
        }

        /// <summary>
        /// Removes the header whose planningId matches; detail rows are not touched here.
        /// </summary>
        public int delete(string planningId)
        {
            this.Parameters.addConditions("AND", "planningId='" + PublicFuction.CStrToSqlStr(planningId) + "'");
            return this.submit(OperatorType.Delete, LoggerType.None);
        }


        /// <summary>
        /// Only flowId changes; the header is chosen by planningId, quoted as a string.
        /// </summary>
        public int update(string flowId, String planningId)
        {
            Parameters.addParameter("@flowId", flowId);
            Parameters.addConditions("AND", "planningId='" + PublicFuction.CStrToSqlStr(planningId) + "'");
            return submit(OperatorType.Update, LoggerType.None);
        }


    }
}
