/*
 * Stores work conclusions for plans in Project_PerConclude, each with a concludeId that the class
 * numbers itself. Every add takes a process-wide lock, reads MAX(concludeId) through
 * getMaxBusinessId and inserts that value plus one, so two adds in the same process cannot pick
 * the same number. The session-free add overloads take the creator from the web session, using 0
 * when it is absent, and call the overloads that take createUserID. Updates either write at once,
 * by ID or PlanningId, or first compare the stored row and return 100 when nothing differs.
 */
using System;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ProjectManagerLib
{
    /// <summary>
    /// 计划工作总结
    /// </summary>
    public class PerConclude : BusinessBase
    {
        /// <summary>
        /// This static lock is shared by all instances. It keeps the read of the maximum concludeId
        /// and the insert that uses it together for threads in this process.
        /// </summary>
        private static readonly object AddLock = new object();

        public PerConclude()
            : base("Project_PerConclude")
        {
        }
        public override int findAll()
        {
            return this.submit(OperatorType.query);
        }

        public DataTable findByWeek(string date1, string date2, string userId, string condition)
        {
            string sql = " SELECT * FROM " + this.TableName;
            ParameterList pl = new ParameterList();
            // The first filter present writes WHERE, and later filters check for " WHERE " to
            // choose AND or WHERE. This gives valid SQL for any combination of arguments.
            if (date1 != null && !date1.Equals(""))
            {
                sql += " WHERE RealBeginDate >= @BeginDate";
                pl.addParameter("@BeginDate", date1 + " 00:00:00");
            }
            if (date2 != null && !date2.Equals(""))
            {
                sql += (sql.Contains(" WHERE ") ? " AND" : " WHERE") + " RealBeginDate <= @EndDate";
                pl.addParameter("@EndDate", date2 + " 23:59:59");
            }
            if (userId != null && !userId.Equals(""))
            {
                sql += (sql.Contains(" WHERE ") ? " AND" : " WHERE") + " userId = @userId";
                pl.addParameter("@userId", userId);
            }
            // The condition text is appended as written after the filters. It has to bring its own
            // leading keyword, AND or WHERE, matching whether a WHERE has already been written.
            if (condition != null)
            {
                sql += condition;
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        public DataTable findByWeek(string date, string userId)
        {
            string sql = " SELECT *  FROM " + this.TableName;
            ParameterList pl = new ParameterList();
            if (date != null && !date.Equals(""))
            {
                // Both bounds apply to RealBeginDate on the same day, so only conclusions that
                // start on that date are returned.
                sql += " WHERE RealBeginDate >= @BeginDate";
                sql += " AND RealBeginDate <= @EndDate";
                pl.addParameter("@BeginDate", date + " 00:00:00");
                pl.addParameter("@EndDate", date + " 23:59:59");
            }
            if (userId != null && !userId.Equals(""))
            {
                sql += (sql.Contains(" WHERE ") ? " AND" : " WHERE") + " userId = @userId";
                pl.addParameter("@userId", userId);
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        public override long getMaxBusinessId()
        {
            // ISNULL turns an empty table into 0, so the first conclusion gets concludeId 1. With
            // a stored maximum of 41, the next add uses 42.
            string sql = " SELECT ISNULL(MAX(concludeId),0) AS MaxID FROM " + this.TableName;
            DataTable tb = new DataTable();
            DataSource.Query(sql, null, tb);
            if (tb != null && tb.Rows.Count > 0)
            {
                return Convert.ToInt64(tb.Rows[0].ItemArray[0]);
            }
            return base.getMaxBusinessId();
        }

        public DataTable findByID(string Id)
        {
            string sql = " SELECT *  FROM " + this.TableName + " where id =@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", Id);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        public int add(string planningId, string topic, string status, string beginDate, string endDate, string userId,
            string juge)
        {
            long createUserID = 0;
            // Reads the creator from the session when one is present, keeps 0 otherwise, and then
            // delegates to the overload that takes createUserID.
            if (System.Web.HttpContext.Current.Session["UserID"] != null)
            {
                createUserID = PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]);
            }
            return add(planningId, topic, status, beginDate, endDate, userId, juge, createUserID);
        }

        public int add(string planningId, string topic, string status, string beginDate, string endDate, string userId,
            string juge,long createUserID)
        {

            lock (AddLock)
            {
            // The maximum is read inside the lock, and the insert runs before the lock is
            // released. Moving either step outside the lock would let two threads pick the same
            // number.
            long busiId = this.getMaxBusinessId() + 1;
            this.Parameters.addParameter("@concludeId", Convert.ToString(busiId));
            this.Parameters.addParameter("@planningId", planningId);
            this.Parameters.addParameter("@topic", topic);
            this.Parameters.addParameter("@status", status);
            this.Parameters.addParameter("@beginDate", beginDate);
            this.Parameters.addParameter("@endDate", endDate);
            // The real dates start equal to the planned dates.
            this.Parameters.addParameter("@realBeginDate", beginDate);
            this.Parameters.addParameter("@realEndDate", endDate);
            this.Parameters.addParameter("@userId", userId);
            this.Parameters.addParameter("@juge", juge);
            this.Parameters.addParameter("@concludeDate", BelleRia.Base.PublicFuction.CDateToStr(DateTime.Now));
            this.Parameters.addParameter("@CreateUserID", createUserID.ToString());
            this.Parameters.addParameter("@CreateDateTime",DateTime.Now.ToString());
            return this.submit(OperatorType.add, LoggerType.update);
            }
        }

        public int add(string topic, string status, string percentRate, string beginDate, string endDate, string remark,
            string userId, string juge)
        {
            long concludeId = 0;
            // Calls the overload with the out parameter and discards the generated concludeId.
            return add(topic, status, percentRate, beginDate, endDate, remark, userId, juge,out concludeId);
        }

        public int add(string topic, string status, string percentRate, string beginDate, string endDate, string remark,
            string userId, string juge,out long concludeId)
        {
            long createUserID = 0;
            if (System.Web.HttpContext.Current.Session["UserID"] != null)
            {
                createUserID = PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]);
            }
            return add(topic, status, percentRate, beginDate, endDate, remark, userId, juge, createUserID, out concludeId);
        }

        public int add(string topic, string status, string percentRate, string beginDate, string endDate, string remark,
            string userId, string juge, long createUserID,out long concludeId)
        {
            lock (AddLock)
            {
            // The generated number is returned through concludeId, so the caller can link to the
            // new row without querying for it.
            concludeId = this.getMaxBusinessId() + 1;
            this.Parameters.addParameter("@concludeId", Convert.ToString(concludeId));
            this.Parameters.addParameter("@topic", topic);
            this.Parameters.addParameter("@status", status);
            if (percentRate != null)
                this.Parameters.addParameter("@percentRate", percentRate);
            this.Parameters.addParameter("@beginDate", beginDate);
            // A null or empty endDate leaves both end date columns out of the insert.
            if (!string.IsNullOrEmpty(endDate))
            {
                this.Parameters.addParameter("@endDate", endDate);
                this.Parameters.addParameter("@realEndDate", endDate);
            }
            this.Parameters.addParameter("@realBeginDate", beginDate);
            this.Parameters.addParameter("@userId", userId);
            this.Parameters.addParameter("@juge", juge);
            this.Parameters.addParameter("@concludeDate", BelleRia.Base.PublicFuction.CDateToStr(DateTime.Now));
            this.Parameters.addParameter("@CreateUserID", createUserID.ToString());
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);
            this.Parameters.addParameter("@CreateDateTime", DateTime.Now.ToString());
            return this.submit(OperatorType.add, LoggerType.update);
            }
        }

        public int delete(string Id)
        {
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return this.submit(OperatorType.delete, LoggerType.update);
        }
        public int deleteByplanningId(string planningId)
        {
            // Deletes every conclusion linked to the plan, not just one row.
            this.Parameters.addConditions("AND", "planningId=" + PublicFuction.CNullToInt64(planningId));
            return this.submit(OperatorType.delete, LoggerType.update);
        }
        public int update(string status, string percentRate, string realBeginDate, string realEndDate,
            string remark, string Id)
        {
            // Passes null as topic. Null never equals the stored topic, so when the row exists
            // this overload always reaches the write.
            return update(status, percentRate, realBeginDate, realEndDate,
            remark, null, Id);
        }
        public int update(string status, string percentRate, string realBeginDate, string realEndDate,
            string remark, string topic, string Id)
        {
            // Compares the stored row's column text with the arguments and stops at the first
            // difference. Dates are compared as the DateTime's ToString text, so the caller's
            // format must match it exactly.
            bool isChange = false;
            DataTable pcDT = findByID(Id);
            if (pcDT.Rows.Count > 0)
            {
                if (!isChange && !pcDT.Rows[0]["status"].ToString().Equals(status))
                {
                    isChange = true;
                }
                if (!isChange && !pcDT.Rows[0]["percentRate"].ToString().Equals(percentRate))
                {
                    isChange = true;
                }
                if (!isChange && !pcDT.Rows[0]["realBeginDate"].ToString().Equals(realBeginDate))
                {
                    isChange = true;
                }
                if (!isChange && !pcDT.Rows[0]["realEndDate"].ToString().Equals(realEndDate))
                {
                    isChange = true;
                }
                if (!isChange && !pcDT.Rows[0]["remark"].ToString().Equals(remark))
                {
                    isChange = true;
                }
                if (!isChange && !pcDT.Rows[0]["topic"].ToString().Equals(topic))
                {
                    isChange = true;
                }
            }
            // Returns 100 when nothing differs or when no row has this ID, and then writes
            // nothing.
            if (!isChange) return 100;
            this.Parameters.addParameter("@status", status);
            // A null argument leaves that column out, so its stored value is kept.
            if (percentRate != null)
                this.Parameters.addParameter("@percentRate", percentRate);
            if (topic != null)
                this.Parameters.addParameter("@topic", topic);
            if (realBeginDate != null)
                this.Parameters.addParameter("@realBeginDate", realBeginDate);
            if (realEndDate != null)
                this.Parameters.addParameter("@realEndDate", realEndDate);
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);
            this.Parameters.addParameter("@ChangeDate", DateTime.Now.ToString());
            this.Parameters.addConditions("AND", "ID=" + PublicFuction.CNullToInt64(Id));
            return this.submit(OperatorType.update, LoggerType.update);
        }
        public ReturnCode Update(System.Collections.Hashtable ht,long PlanningId)
        {
            string lvBusinessId = string.Empty;
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("Update Project_PerConclude set \n");
            // The SET list is built from the Hashtable entries, and every conclusion with this
            // PlanningId is updated. It runs through DataSource directly instead of submit.
            sbSql.Append(BelleRia.Base.PublicFunction.HashTable2UpdateSql(ht));
            sbSql.Append(" Where PlanningId=" + PlanningId.ToString());
            return BelleRia.DataSource.Execute(sbSql.ToString());
        }

        public int updateByPlanningID(string topic, string status, string percentRate, string realBeginDate,
            string realEndDate, string remark, string PlanningId)
        {
            // Updates all conclusions of the plan at once without comparing stored values. Null
            // optional fields are left out of the SET list.
            this.Parameters.addParameter("@topic", topic);
            this.Parameters.addParameter("@status", status);
            if (percentRate != null)
                this.Parameters.addParameter("@percentRate", percentRate);
            if (realBeginDate != null)
                this.Parameters.addParameter("@realBeginDate", realBeginDate);
            if (realEndDate != null)
                this.Parameters.addParameter("@realEndDate", realEndDate);
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);
            this.Parameters.addConditions("AND", "PlanningId=" + PublicFuction.CNullToInt64(PlanningId));
            return this.submit(OperatorType.update, LoggerType.update);
        }

        public int updateByPlanningID(string topic, string realBeginDate, string realEndDate, string remark, string PlanningId)
        {
            this.Parameters.addParameter("@topic", topic);
            if (realBeginDate != null)
                this.Parameters.addParameter("@realBeginDate", realBeginDate);
            if (realEndDate != null)
                this.Parameters.addParameter("@realEndDate", realEndDate);
            if (remark != null)
                this.Parameters.addParameter("@remark", remark);
            this.Parameters.addConditions("AND", "PlanningId=" + PublicFuction.CNullToInt64(PlanningId));
            return this.submit(OperatorType.update, LoggerType.update);
        }

        public DataTable Query(long ID)
        {
            // Adds the owner's and creator's names and a status name from parameter type 21 to the
            // single row with this ID.
            string sql = @" select  pc.*,pvStatus.ParamValueName as StatusName,u.UserName as CreateUserName,uOwner.UserName
                                from Project_PerConclude pc  WITH(NOLOCK) 
                                left join System_Users uOwner  WITH(NOLOCK) on uOwner.UserID = pc.UserID
                                left join System_Users u  WITH(NOLOCK) on u.UserID = pc.CreateUserID
                                left join System_ParamValue pvStatus  WITH(NOLOCK) on pvStatus.ParamValue = pc.Status and pvStatus.ParamTypeID='21'
                            where pc.ID = " + ID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;

        }
        public DataTable FindByConcludeID(long ConcludeID)
        {
            // Looks rows up by the generated concludeId, not by the table's ID column.
            string sql = "select * from Project_PerConclude  WITH(NOLOCK) where ConcludeID=" + ConcludeID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
