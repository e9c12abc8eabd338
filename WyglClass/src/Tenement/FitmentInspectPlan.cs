/*
 * Reads and writes rows of Wygl_Tenement_FitmentInspectPlan through the BelleRia DataSource
 * helper, using FitmentInspectPlanEntity as the row shape. The typed Insert and Update methods
 * bind every column as a parameter. The Hashtable overloads instead build column lists from
 * whatever keys the caller supplies. Single reads go through Get, which joins System_Users for
 * user names, and paged reads go through the GetByQuery stored procedure; both results pass
 * through ConvertEntity. Deletion first logs the request with PlanDeleteService and then removes
 * check details before their plans, while bulk generation and schedule-wide deletion are handed to
 * stored procedures.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Collections;
using BelleRia.Ado;
using System.Collections.Generic;
using WyglClass.Tenement;
 
namespace WyglClass.Tenement
{
    public class FitmentInspectPlan
    {
        /// <summary>
        /// Binds all fifteen writable columns and runs the INSERT and select SCOPE_IDENTITY() as
        /// one batch through Query, so the identity read back belongs to the row just inserted in
        /// this scope. ID itself is not bound.
        /// </summary>
        public ReturnCode Insert(FitmentInspectPlanEntity fitmentInspectPlan, out long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, fitmentInspectPlan.HouseID);
            pl.addParameter("@MasterID", SqlDbType.Int, 4, fitmentInspectPlan.MasterID);
            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, fitmentInspectPlan.PlanDate);
            pl.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, fitmentInspectPlan.PlanStatus);
            pl.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, fitmentInspectPlan.CycleTypeID);
            pl.addParameter("@CheckItemCount", SqlDbType.Int, 4, fitmentInspectPlan.CheckItemCount);
            pl.addParameter("@CompleteCount", SqlDbType.Int, 4, fitmentInspectPlan.CompleteCount);
            pl.addParameter("@CompleteRate", SqlDbType.Decimal, 5, fitmentInspectPlan.CompleteRate);
            pl.addParameter("@OpStartTime", SqlDbType.DateTime, 8, fitmentInspectPlan.OpStartTime);
            pl.addParameter("@OpEndTime", SqlDbType.DateTime, 8, fitmentInspectPlan.OpEndTime);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 8, fitmentInspectPlan.OpUserID);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, fitmentInspectPlan.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, fitmentInspectPlan.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, fitmentInspectPlan.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, fitmentInspectPlan.UpdateDate);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  Wygl_Tenement_FitmentInspectPlan(HouseID,MasterID,PlanDate,PlanStatus,CycleTypeID,CheckItemCount,CompleteCount,CompleteRate,OpStartTime,OpEndTime,OpUserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sb.AppendLine("     values(@HouseID,@MasterID,@PlanDate,@PlanStatus,@CycleTypeID,@CheckItemCount,@CompleteCount,@CompleteRate,@OpStartTime,@OpEndTime,@OpUserID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode c = DataSource.Query(sb.ToString(), pl, dt);
            // The batch normally yields one row holding the new identity. If no row comes back, id
            // is 0, so callers should check the returned ReturnCode rather than rely on id alone.
            if (dt.Rows.Count > 0)
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                id = 0;
            return c;
        }

        /// <summary>
        /// Overwrites every column of the row whose ID matches, including CreateUserID and
        /// CreateDate. The entity must therefore carry the current values of any field the caller
        /// does not mean to change, for example one loaded with GetEntity. An ID that matches no
        /// row updates nothing.
        /// </summary>
        public ReturnCode Update(FitmentInspectPlanEntity fitmentInspectPlan)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, fitmentInspectPlan.ID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, fitmentInspectPlan.HouseID);
            pl.addParameter("@MasterID", SqlDbType.Int, 4, fitmentInspectPlan.MasterID);
            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, fitmentInspectPlan.PlanDate);
            pl.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, fitmentInspectPlan.PlanStatus);
            pl.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, fitmentInspectPlan.CycleTypeID);
            pl.addParameter("@CheckItemCount", SqlDbType.Int, 4, fitmentInspectPlan.CheckItemCount);
            pl.addParameter("@CompleteCount", SqlDbType.Int, 4, fitmentInspectPlan.CompleteCount);
            pl.addParameter("@CompleteRate", SqlDbType.Decimal, 5, fitmentInspectPlan.CompleteRate);
            pl.addParameter("@OpStartTime", SqlDbType.DateTime, 8, fitmentInspectPlan.OpStartTime);
            pl.addParameter("@OpEndTime", SqlDbType.DateTime, 8, fitmentInspectPlan.OpEndTime);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 8, fitmentInspectPlan.OpUserID);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, fitmentInspectPlan.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, fitmentInspectPlan.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, fitmentInspectPlan.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, fitmentInspectPlan.UpdateDate);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update Wygl_Tenement_FitmentInspectPlan set HouseID=@HouseID,MasterID=@MasterID,PlanDate=@PlanDate,PlanStatus=@PlanStatus,CycleTypeID=@CycleTypeID,CheckItemCount=@CheckItemCount,CompleteCount=@CompleteCount,CompleteRate=@CompleteRate,OpStartTime=@OpStartTime,OpEndTime=@OpEndTime,OpUserID=@OpUserID,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sb.AppendLine("where ID=@ID");
            ReturnCode c = DataSource.Execute(sb.ToString(), pl);
            return c;
        }

        /// <summary>
        /// The raw id string and reason are logged through PlanDeleteService before anything is
        /// removed. One batch then runs two DELETE statements.
        /// </summary>
        public ReturnCode Delete(string ids, string reason)
        {
            PlanDeleteService delService = new PlanDeleteService();
            delService.AddDeleteInfo(PlanKind.Fitment, ids, reason);
            // Every piece of the input is reduced to a parsed integer, so only digits and commas
            // reach the IN lists below.
            string safeIds = SafeIdList(ids);
            ReturnCode ac = new ReturnCode();
            // Check details are deleted before the plans that own them, in the same batch, so no
            // FitmentCheckDetail row is left pointing at a removed plan. For example, "4,9"
            // removes details with FitmentInspectPlanID 4 or 9 and then plans 4 and 9.
            ac = DataSource.Execute("Delete from Wygl_Tenement_FitmentCheckDetail where FitmentInspectPlanID in(" + safeIds + ")   Delete from Wygl_Tenement_FitmentInspectPlan where id in(" + safeIds + ")", null);
            return ac;
        }

        /// <summary>
        /// Single-id convenience overload: the long becomes its decimal string and goes through the
        /// same logging and delete path with an empty reason.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString(), "");
        }

        public ReturnCode Delete(string id)
        {
            return Delete(id, "");
        }

        /// <summary>
        /// The stored procedure receives the schedule id, the caller's condition text, the kind
        /// PlanKind.Fitment, the current SystemUsers.UserID and the reason, which is bound as
        /// VarChar(200). Which plans are removed is decided inside the procedure.
        /// </summary>
        public ReturnCode DeleteByScheduleID(long scheduleID, string condition, string reason)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pl.addParameter("@Condition", SqlDbType.VarChar, 0, condition);
            pl.addParameter("@kind", SqlDbType.Int, 0, PlanKind.Fitment);
            pl.addParameter("@userid", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@reason", SqlDbType.VarChar, 200, reason);
            return DataSource.RunProc("Wygl_Tenement_FitmentInspectPlan_DeleteByScheduleID", pl);
        }

        /// <summary>
        /// Get returns an empty table when no row has that id, and Rows[0] then throws
        /// IndexOutOfRangeException, so callers must pass an existing id.
        /// </summary>
        public FitmentInspectPlanEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// GetByQuery also sets totalCount from the procedure's second result set. Each row of the
        /// page is mapped in order through ConvertEntity, and an empty page gives an empty list
        /// rather than null.
        /// </summary>
        public List<FitmentInspectPlanEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<FitmentInspectPlanEntity> _FitmentInspectPlans = new List<FitmentInspectPlanEntity>();
            FitmentInspectPlanEntity _FitmentInspectPlan;
            foreach (DataRow dr in dt.Rows)
            {
                _FitmentInspectPlan = ConvertEntity(dr);
                _FitmentInspectPlans.Add(_FitmentInspectPlan);
            }
            return _FitmentInspectPlans;
        }

        /// <summary>
        /// 新增装修巡视计划(通用方法)
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds a literal INSERT in which each key becomes a bracketed column and each value
            // a quoted literal. Both lists are appended in the same loop, so the nth column always
            // lines up with the nth value whatever order the Hashtable enumerates in. Values must
            // be non-null because ToString is called on each one.
            IDictionaryEnumerator e = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sb_0 = new StringBuilder();
            StringBuilder sb_1 = new StringBuilder();
            while (e.MoveNext())
            {
                // Spaces are stripped from the key and any ] is doubled so the name stays inside
                // its brackets. Each entry ends with a comma that is trimmed off below.
                sb_0.Append("[" + PublicFuction.CStrToSqlStr(e.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty-string value becomes SQL Null. A value made only of spaces is not empty
                // by this test and is stored as quoted spaces.
                if (!e.Value.ToString().Equals(""))
                    sb_1.Append("'" + PublicFuction.CStrToSqlStr(e.Value.ToString()) + "',");
                else
                    sb_1.Append("Null,");
            }
            if (sb_0.Length > 0)
            {
                sb.AppendLine("Insert into Wygl_Tenement_FitmentInspectPlan ");
                sb.AppendLine("(");
                // Substring drops the trailing comma, so "[HouseID],[PlanDate]," becomes
                // "[HouseID],[PlanDate]". The value list is trimmed the same way.
                sb.AppendLine(sb_0.ToString().Substring(0, sb_0.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sb_1.ToString().Substring(0, sb_1.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode c = DataSource.Query(sb.ToString(), null, dt);
            if (dt.Rows.Count > 0)
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                id = 0;
            return c;
        }

        /// <summary>
        /// 修改装修巡视计划(通用方法)
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Sets only the supplied columns of the row with the given id. Unlike the typed
            // Update, columns absent from the Hashtable keep their stored values.
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator e = ht.GetEnumerator();
            sb.AppendLine("Update Wygl_Tenement_FitmentInspectPlan Set");
            // i only records whether the first pair has been written: the first pass raises it to
            // 2 without a comma, and every later pass prefixes one. For example, {PlanStatus:"2",
            // OpUserID:""} yields [PlanStatus]='2',[OpUserID]=Null, in enumeration order.
            int i = 1;
            while (e.MoveNext())
            {
                if (i > 1)//逗号
                    sb.Append(",");
                else
                    i++;
                sb.Append("[" + e.Key.ToString().Replace("]", "]]") + "]=");
                // Values are trimmed before the emptiness test here, so whitespace-only values
                // also become Null. Any other value has each single quote doubled inside the
                // literal.
                if (!e.Value.ToString().Trim().Equals(""))
                    sb.Append("'" + e.Value.ToString().Replace("'", "''") + "'");
                else
                    sb.Append("Null");
            }
            if (sb.Length > 0)
                sb.AppendLine(" where ID=" + id);
            return DataSource.Execute(sb.ToString(), null);
        }

        /// <summary>
        /// 批量生成装修巡视计划
        /// </summary>
        /// <param name="scheduleID">进度表ID</param>
        /// <param name="houseIDs">房屋ID</param>
        /// <param name="planStatus">日常巡视状态1手动生成2自动生成</param>
        /// <param name="planDate">日常巡检生成日期</param>
        /// <param name="cycleTypeID">周期类型</param>
        /// <param name="cycErrSpan">偏差方式</param>
        /// <param name="cycErrDays">偏差天数</param>
        /// <param name="cycBeginDate">周期开始日期</param>
        /// <param name="cycEndDate">周期结束日期</param>
        /// <param name="userID">用户ID</param>
        public ReturnCode InsertMulti(long scheduleID, string houseIDs,
            byte planStatus, string planDate, int cycleTypeID,
            short cycErrSpan, int cycErrDays, string cycBeginDate, string cycEndDate,
            long userID)
        {
            // The house id string, the plan date and the cycle settings are all handed to the
            // InsertMulti stored procedure. This method only binds parameters and copies back an
            // error message.
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first and without a value because the failure branch reads it back
            // by position 0. Adding any parameter ahead of it would make that read return the
            // wrong one.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 4000);
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pl.addParameter("@HouseIDs", SqlDbType.NVarChar, 4000, houseIDs);
            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, planDate);
            pl.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, planStatus);
            pl.addParameter("@CycleTypeID", SqlDbType.Int, 4, cycleTypeID);
            pl.addParameter("@CycErrSpan", SqlDbType.TinyInt, 1, cycErrSpan);
            pl.addParameter("@CycErrDays", SqlDbType.Int, 4, cycErrDays);
            pl.addParameter("@CycBeginDate", SqlDbType.DateTime, 8, cycBeginDate);
            pl.addParameter("@CycEndDate", SqlDbType.DateTime, 8, cycEndDate);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode c = DataSource.RunProc("Wygl_Tenement_FitmentItemInspectPlan_InsertMulti", pl);
            // Codes of -9010 and below take this branch. A Code of -9010 copies the @ErrMsg text
            // into Summary, while -9009 or any higher code leaves Summary as the procedure set it.
            if (!(c.Code > -9010))
                c.Summary = pl.getParameter(0).Value.ToString();
            return c;
        }

        /// <summary>
        /// Three LEFT JOINs to System_Users, one alias per role, supply the OpUserName,
        /// CreateUserName and UpdateUserName columns that ConvertEntity reads without checking.
        /// Left joins keep the plan row even when a user id has no match. with(nolock) reads
        /// without shared locks, so uncommitted changes can be seen.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.*,a11.UserName as OpUserName,a12.UserName as CreateUserName,a14.UserName as UpdateUserName from Wygl_Tenement_FitmentInspectPlan a with(nolock) ");
            sb.AppendLine("          left join System_Users a11 with(nolock) on a.OpUserID=a11.UserID ");
            sb.AppendLine("          left join System_Users a12 with(nolock) on a.CreateUserID=a12.UserID ");
            sb.AppendLine("          left join System_Users a14 with(nolock) on a.UpdateUserID=a14.UserID ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Any column whose string form is empty is skipped. Because DBNull.ToString() returns an
        /// empty string, NULL columns leave the entity's defaults (0 or DateTime.MinValue). Numbers
        /// and dates are re-parsed from text using the current culture.
        /// </summary>
        private FitmentInspectPlanEntity ConvertEntity(DataRow dr)
        {
            FitmentInspectPlanEntity _FitmentInspectPlan = new FitmentInspectPlanEntity();
            // These three optional columns are read only when the source table has them, so both
            // Get's result and the paging procedure's result can be mapped. All other columns are
            // read without this check and must exist.
            if (dr.Table.Columns.Contains("ItemNames") && dr["ItemNames"].ToString() != "")
                _FitmentInspectPlan.ItemNames = dr["ItemNames"].ToString();
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
                _FitmentInspectPlan.HouseName = dr["HouseName"].ToString();
            if (dr.Table.Columns.Contains("CycErrSpanName") && dr["CycErrSpanName"].ToString() != "")
                _FitmentInspectPlan.CycErrSpanName = dr["CycErrSpanName"].ToString();
            if (dr["ID"].ToString() != "")
                _FitmentInspectPlan.ID = Int64.Parse(dr["ID"].ToString());
            if (dr["HouseID"].ToString() != "")
                _FitmentInspectPlan.HouseID = Int64.Parse(dr["HouseID"].ToString());
            if (dr["MasterID"].ToString() != "")
                _FitmentInspectPlan.MasterID = Int32.Parse(dr["MasterID"].ToString());
            if (dr["PlanDate"].ToString() != "")
                _FitmentInspectPlan.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            if (dr["PlanStatus"].ToString() != "")
                _FitmentInspectPlan.PlanStatus = Byte.Parse(dr["PlanStatus"].ToString());
            if (dr["CycleTypeID"].ToString() != "")
                _FitmentInspectPlan.CycleTypeID = Byte.Parse(dr["CycleTypeID"].ToString());
            if (dr["CheckItemCount"].ToString() != "")
                _FitmentInspectPlan.CheckItemCount = Int32.Parse(dr["CheckItemCount"].ToString());
            if (dr["CompleteCount"].ToString() != "")
                _FitmentInspectPlan.CompleteCount = Int32.Parse(dr["CompleteCount"].ToString());
            if (dr["CompleteRate"].ToString() != "")
                _FitmentInspectPlan.CompleteRate = Decimal.Parse(dr["CompleteRate"].ToString());
            if (dr["OpStartTime"].ToString() != "")
                _FitmentInspectPlan.OpStartTime = DateTime.Parse(dr["OpStartTime"].ToString());
            if (dr["OpEndTime"].ToString() != "")
                _FitmentInspectPlan.OpEndTime = DateTime.Parse(dr["OpEndTime"].ToString());
            if (dr["OpUserID"].ToString() != "")
                _FitmentInspectPlan.OpUserID = Int64.Parse(dr["OpUserID"].ToString());
            // User names are copied without the empty check, so an unmatched join gives an empty
            // string rather than null.
            _FitmentInspectPlan.OpUserName = dr["OpUserName"].ToString();
            if (dr["CreateUserID"].ToString() != "")
                _FitmentInspectPlan.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            _FitmentInspectPlan.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
                _FitmentInspectPlan.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            if (dr["UpdateUserID"].ToString() != "")
                _FitmentInspectPlan.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            _FitmentInspectPlan.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
                _FitmentInspectPlan.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            return _FitmentInspectPlan;
        }

        /// <summary>
        /// The procedure returns two result sets: table 0 holds the requested page of rows, and
        /// table 1 holds a single cell with the total count for the condition, which is copied into
        /// totalCount.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode c = DataSource.RunProc("Wygl_Tenement_FitmentInspectPlan_GetByQuery", pl, ds);
            //out参数输出
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// For callers that need only the rows; the count is read and discarded.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// Returns the first cell of the first result set of the count procedure, using the same
        /// condition text as the paged query.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode c = DataSource.RunProc("Wygl_Tenement_FitmentInspectPlan_GetByQueryCount", pl, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Keeps only the comma-separated pieces that parse as long after trimming, formats each
        /// one again and rejoins them. For example, " 12, 7,abc," becomes "12,7". Null or empty
        /// input is returned unchanged.
        /// </summary>
        private static string SafeIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
                return ids;
            List<string> parts = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                    parts.Add(value.ToString());
            }
            return string.Join(",", parts.ToArray());
        }
    }
}
