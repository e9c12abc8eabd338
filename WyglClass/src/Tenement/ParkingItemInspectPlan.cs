/*
 * Reads and writes inspection plan rows in the Wygl_Tenement_ParkingItemInspectPlan table through
 * DataSource, and maps them to ParkingItemInspectPlanEntity. The typed insert and update bind
 * every column through a ParameterList. The Hashtable overloads instead build literal SQL from
 * key/value pairs, bracket-quoting the keys and writing blank values as Null. Delete first records
 * the ids and reason with PlanDeleteService and then removes the rows; bulk creation, schedule
 * deletion, rate totals and follow-up saves are left to stored procedures. Reads go through Get or
 * GetByQuery, and ConvertEntity turns their DataRows into entities, skipping empty cells.
 */
using BelleRia;
using BelleRia.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace WyglClass.Tenement
{

    /// <summary>
    /// Holds no state, so one instance can serve any number of calls. Each method builds its own
    /// parameters and SQL.
    /// </summary>
    public class ParkingItemInspectPlan
    {
        /// <summary>
        /// Binds all fourteen data columns except ID and runs the insert and SELECT
        /// SCOPE_IDENTITY() as one query, so the new identity comes back in the first cell of the
        /// result table. If that table has no rows, id is set to 0; the ReturnCode from
        /// DataSource.Query is returned either way.
        /// </summary>
        public ReturnCode Insert(ParkingItemInspectPlanEntity parkingItemInspectPlan, out long id)
        {
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@ParkingID", SqlDbType.BigInt, 8, parkingItemInspectPlan.ParkingID);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, parkingItemInspectPlan.PlanDate);
            paramList.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, parkingItemInspectPlan.PlanStatus);
            paramList.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, parkingItemInspectPlan.CycleTypeID);
            paramList.addParameter("@CheckItemCount", SqlDbType.Int, 4, parkingItemInspectPlan.CheckItemCount);
            paramList.addParameter("@CompleteCount", SqlDbType.Int, 4, parkingItemInspectPlan.CompleteCount);
            paramList.addParameter("@CompleteRate", SqlDbType.Decimal, 5, parkingItemInspectPlan.CompleteRate);
            paramList.addParameter("@OpStartTime", SqlDbType.DateTime, 8, parkingItemInspectPlan.OpStartTime);
            paramList.addParameter("@OpEndTime", SqlDbType.DateTime, 8, parkingItemInspectPlan.OpEndTime);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, parkingItemInspectPlan.OpUserID);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, parkingItemInspectPlan.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, parkingItemInspectPlan.CreateDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingItemInspectPlan.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, parkingItemInspectPlan.UpdateDate);

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Insert into  Wygl_Tenement_ParkingItemInspectPlan(ParkingID,PlanDate,PlanStatus,CycleTypeID,CheckItemCount,CompleteCount,CompleteRate,OpStartTime,OpEndTime,OpUserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sb.AppendLine("     values(@ParkingID,@PlanDate,@PlanStatus,@CycleTypeID,@CheckItemCount,@CompleteCount,@CompleteRate,@OpStartTime,@OpEndTime,@OpUserID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // Must stay in the same batch as the insert, because SCOPE_IDENTITY returns the
            // identity generated in the current scope. Run as a separate command, it would not see
            // this row.
            sb.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), paramList, dt);
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }


        /// <summary>
        /// Overwrites every column of the row whose ID matches, including CreateUserID and
        /// CreateDate. The entity must therefore carry the full current values, for example one
        /// loaded by GetEntity, since any property left at its default is written as that default.
        /// When no ID matches, nothing changes.
        /// </summary>
        public ReturnCode Update(ParkingItemInspectPlanEntity parkingItemInspectPlan)
        {

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, parkingItemInspectPlan.ID);
            paramList.addParameter("@ParkingID", SqlDbType.BigInt, 8, parkingItemInspectPlan.ParkingID);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, parkingItemInspectPlan.PlanDate);
            paramList.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, parkingItemInspectPlan.PlanStatus);
            paramList.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, parkingItemInspectPlan.CycleTypeID);
            paramList.addParameter("@CheckItemCount", SqlDbType.Int, 4, parkingItemInspectPlan.CheckItemCount);
            paramList.addParameter("@CompleteCount", SqlDbType.Int, 4, parkingItemInspectPlan.CompleteCount);
            paramList.addParameter("@CompleteRate", SqlDbType.Decimal, 5, parkingItemInspectPlan.CompleteRate);
            paramList.addParameter("@OpStartTime", SqlDbType.DateTime, 8, parkingItemInspectPlan.OpStartTime);
            paramList.addParameter("@OpEndTime", SqlDbType.DateTime, 8, parkingItemInspectPlan.OpEndTime);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, parkingItemInspectPlan.OpUserID);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, parkingItemInspectPlan.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, parkingItemInspectPlan.CreateDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingItemInspectPlan.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, parkingItemInspectPlan.UpdateDate);

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Update Wygl_Tenement_ParkingItemInspectPlan set ParkingID=@ParkingID,PlanDate=@PlanDate,PlanStatus=@PlanStatus,CycleTypeID=@CycleTypeID,CheckItemCount=@CheckItemCount,CompleteCount=@CompleteCount,CompleteRate=@CompleteRate,OpStartTime=@OpStartTime,OpEndTime=@OpEndTime,OpUserID=@OpUserID,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sb.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(sb.ToString(), paramList);

            return rc;
        }

        /// <summary>
        /// 作废
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids, string reason)
        {
            // The delete info is recorded before the ids are parsed and before any row is removed.
            // It receives the raw ids string and reason exactly as passed.
            PlanDeleteService sv = new PlanDeleteService();
            sv.AddDeleteInfo(PlanKind.Parking, ids, reason);

            List<string> idList = new List<string>();
            // Keeps only the pieces that parse as long after spaces and single quotes are trimmed,
            // and rebuilds each one from its parsed value, so only numeric text reaches the SQL.
            // For example "12, '34',x" becomes 12,34 and x is dropped. A null ids is treated as an
            // empty string.
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    idList.Add(value.ToString());
                }
            }

            ReturnCode rc = new ReturnCode();
            // The IN list holds only the numbers parsed above. A duplicate ID does no harm, since
            // IN matches each row once.
            rc = DataSource.Execute("Delete from Wygl_Tenement_ParkingItemInspectPlan where id in(" + string.Join(",", idList) + ")", null);
            return rc;
        }
        /// <summary>
        /// Deletes one plan with an empty reason by routing through the string overload, so the
        /// delete info is still recorded.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString(), "");
        }
        /// <summary>
        /// Passes the id text on with an empty reason. The string overload also accepts a
        /// comma-separated list.
        /// </summary>
        public ReturnCode Delete(string id)
        {
            return Delete(id, "");
        }

        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="scheduleID">计划模板ID</param>
        /// <param name="condition">条件</param>
        /// <param name="reason">作废原因</param>
        /// <returns></returns>
        public ReturnCode DeleteByScheduleID(long scheduleID, string condition, string reason)
        {
            // All selection happens in the stored procedure. It receives the schedule ID, the
            // condition text, the plan kind as its integer value and the current user from
            // SystemUsers.UserID, and its ReturnCode is returned unchanged.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            paramList.addParameter("@Condition", SqlDbType.VarChar, 0, condition);
            paramList.addParameter("@kind", SqlDbType.Int, 0, (int)PlanKind.Parking);
            paramList.addParameter("@userid", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            paramList.addParameter("@reason", SqlDbType.VarChar, 200, reason);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_DeleteByScheduleID", paramList);
            return rc;

        }

        /// <summary>
        /// Loads the joined row through Get and converts the first row. When no plan has this ID
        /// the table is empty and Rows[0] throws, so callers must pass an existing ID.
        /// </summary>
        public ParkingItemInspectPlanEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }


        /// <summary>
        /// Fetches one page through the stored procedure and maps each row with ConvertEntity,
        /// keeping the procedure's row order. totalCount is the overall match count from the second
        /// result set, not the number of rows on this page.
        /// </summary>
        public List<ParkingItemInspectPlanEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ParkingItemInspectPlanEntity> list = new List<ParkingItemInspectPlanEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                ParkingItemInspectPlanEntity entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Builds a literal INSERT from the hashtable, turning each key into a column and each
        /// value into a quoted string. Columns and values are appended in the same enumeration
        /// pass, so they stay paired even though Hashtable order is unspecified. The new ID comes
        /// from SELECT SCOPE_IDENTITY() in the same batch.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator em = ht.GetEnumerator();
            StringBuilder sbHead = new StringBuilder();
            StringBuilder sbHeadData = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            while (em.MoveNext())
            {
                // The key passes through CStrToSqlStr and has its spaces removed before bracket
                // quoting, so a key such as "Plan Date" becomes [PlanDate].
                sbHead.Append(QuoteColumnName(PublicFuction.CStrToSqlStr(em.Key.ToString()).Replace(" ", "")) + ",");
                // Only an exact empty string becomes Null. A value of only spaces is stored as
                // quoted text, whereas Update(Hashtable) trims the value first.
                if (!em.Value.ToString().Equals(""))
                {
                    sqlValue.Append("'" + PublicFuction.CStrToSqlStr(em.Value.ToString()) + "',");
                }
                else
                {
                    sqlValue.Append("Null,");
                }
            }

            if (sbHead.Length > 0)
            {
                sbHeadData.AppendLine("Insert into Wygl_Tenement_ParkingItemInspectPlan ");
                sbHeadData.AppendLine("(");
                // Drops the trailing comma left by the loop. This runs inside the length check
                // because Substring with a length of -1 would throw on an empty builder.
                sbHeadData.AppendLine(sbHead.ToString().Substring(0, sbHead.ToString().Length - 1));
                sbHeadData.AppendLine(")");
                sbHeadData.AppendLine("values");
                sbHeadData.AppendLine("(");
                sbHeadData.AppendLine(sqlValue.ToString().Substring(0, sqlValue.ToString().Length - 1));
                sbHeadData.AppendLine(")");

                sbHeadData.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sbHeadData.ToString(), null, dt);
            // Reads the identity from the first cell of the first result row.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// Builds a literal UPDATE for the row with the given ID, so only the keys in the hashtable
        /// change. Keys are bracket-quoted and values are wrapped in single quotes with any inner
        /// quotes doubled. A value that is empty after trimming becomes Null.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbUpdate = new StringBuilder();
            IDictionaryEnumerator em = ht.GetEnumerator();

            sbUpdate.AppendLine("Update Wygl_Tenement_ParkingItemInspectPlan Set");
            // n only marks the first pair. The first pass raises it to 2 without writing a comma,
            // and every later pass writes the separating comma first, which gives a=..,b=.. with
            // no trailing comma.
            int n = 1;
            while (em.MoveNext())
            {
                if (n > 1)
                {
                    sbUpdate.Append(",");
                }
                else
                {
                    n++;
                }
                sbUpdate.Append(QuoteColumnName(em.Key.ToString()) + "=");
                if (!em.Value.ToString().Trim().Equals(""))
                {
                    // Doubling single quotes keeps a value such as it's as one literal, 'it''s'.
                    sbUpdate.Append("'" + em.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbUpdate.Append("Null");
                }
            }
            if (sbUpdate.Length > 0)
            {
                // id is a long, so the text joined into the WHERE clause is only digits and an
                // optional sign.
                sbUpdate.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = DataSource.Execute(sbUpdate.ToString(), null);
            return rc;
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so the name
        /// cannot end the quoting early. For example a]b becomes [a]]b].
        /// </summary>
        private static string QuoteColumnName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Runs the rate summary procedure for a house over an operation date range and returns the
        /// filled table. The ReturnCode stays local, so callers get only the table.
        /// </summary>
        public DataTable RateSum(long houseID, DateTime opDateBegin, DateTime opDateEnd)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            param.addParameter("@OpDateBegin", SqlDbType.DateTime, 8, opDateBegin);
            param.addParameter("@OpDateEnd", SqlDbType.DateTime, 8, opDateEnd);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_RateSum", param, dt);
            return dt;
        }

        /// <summary>
        /// Same shape as RateSum but filtered by a single parking ID. The table is returned and the
        /// ReturnCode stays local.
        /// </summary>
        public DataTable GetByParkingID(long parking, DateTime opDateBegin, DateTime opDateEnd)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ParkingID", SqlDbType.BigInt, 8, parking);
            param.addParameter("@OpDateBegin", SqlDbType.DateTime, 8, opDateBegin);
            param.addParameter("@OpDateEnd", SqlDbType.DateTime, 8, opDateEnd);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_GetByParkingID", param, dt);
            return dt;
        }


        /// <summary>
        /// Passes the follow-up result for one plan to the stored procedure, which decides how it
        /// is stored. The remark is bound as NVarChar of size 500.
        /// </summary>
        public ReturnCode SaveBugDeal(long planID, int bugDealIsDone, long bugDealUserID, string bugDealRemark)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@planID", SqlDbType.BigInt, 8, planID);

            param.addParameter("@bugDealIsDone", SqlDbType.Int, 8, bugDealIsDone);
            param.addParameter("@bugDealUserID", SqlDbType.BigInt, 8, bugDealUserID);
            param.addParameter("@bugDealRemark", SqlDbType.NVarChar, 500, bugDealRemark);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_SaveBugDeal", param);
            return rc;
        }

        /// <summary>
        /// Mirrors SaveBugDeal for the incomplete-item follow-up fields, calling its own procedure
        /// with the same parameter shapes.
        /// </summary>
        public ReturnCode SaveUnComp(long planID, int unCompIsDone, long unCompOpUserID, string unCompRemark)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            param.addParameter("@UnCompIsDone", SqlDbType.Int, 8, unCompIsDone);
            param.addParameter("@UnCompOpUserID", SqlDbType.BigInt, 8, unCompOpUserID);
            param.addParameter("@UnCompRemark", SqlDbType.NVarChar, 500, unCompRemark);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_SaveUnComp", param);
            return rc;
        }


        public ReturnCode InsertMulti(long scheduleID, string parkingIDs, byte planStatus, string planDate, int cycleTypeID, short cycErrSpan, int cycErrDays,
                                        string cycBeginDate, string cycEndDate, long userID, string beginTime, string endTime)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pl.addParameter("@ParkingIDs", SqlDbType.NVarChar, 4000, parkingIDs);

            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, planDate);
            pl.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, planStatus);


            pl.addParameter("@CycleTypeID", SqlDbType.Int, 4, cycleTypeID);
            pl.addParameter("@CycErrSpan", SqlDbType.TinyInt, 1, cycErrSpan);
            pl.addParameter("@CycErrDays", SqlDbType.Int, 4, cycErrDays);
            pl.addParameter("@CycBeginDate", SqlDbType.DateTime, 8, cycBeginDate);
            pl.addParameter("@CycEndDate", SqlDbType.DateTime, 8, cycEndDate);


            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pl.addParameter("@BeginTime", SqlDbType.DateTime, 8, beginTime);
            pl.addParameter("@EndTime", SqlDbType.DateTime, 8, endTime);

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_InsertMulti", pl);
            // For codes at or below -9010, the text of the first parameter, @ErrMsg, is copied
            // into Summary. For example -9012 takes the message, while -9009 or 0 leave Summary as
            // RunProc returned it.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }


        #region 可能用到的局部函数
        /// <summary>
        /// Returns the plan row together with its parking name, ancestor name and the display names
        /// of five user columns. Every join is a LEFT JOIN, so the plan row still comes back when a
        /// user or parking record is missing; those names are then null. ConvertEntity reads the
        /// OpUserName, CreateUserName and UpdateUserName aliases produced here.
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select a.*,b.ParkingName,b.AncestorName,a10.UserName as OpUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,a14.UserName as BugDealUserName,a15.UserName as UnCompOpUserName  from Wygl_Tenement_ParkingItemInspectPlan a ");
            sbSql.AppendLine("          left join System_Users a10 on a.OpUserID=a10.UserID ");
            sbSql.AppendLine("          left join System_Users a11 on a.CreateUserID=a11.UserID ");
            sbSql.AppendLine("          left join System_Users a13 on a.UpdateUserID=a13.UserID ");
            sbSql.AppendLine("          left join Wygl_Tenement_Parking b on a.ParkingID=b.ID ");
            sbSql.AppendLine("          left join System_Users a14 on a.BugDealUserID=a14.UserID ");
            sbSql.AppendLine("          left join System_Users a15 on a.UnCompOpUserID=a15.UserID ");
            sbSql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// Copies a DataRow into a new entity. A cell whose text is empty, which includes DBNull,
        /// is skipped, so that property keeps the value a new entity starts with. ParkingName,
        /// AncestorName, HouseName and CycErrSpanName are read only when the column exists, which
        /// lets rows from different queries share this method. All other columns read here must be
        /// present, or the indexer throws.
        /// </summary>
        private ParkingItemInspectPlanEntity ConvertEntity(DataRow dr)
        {
            ParkingItemInspectPlanEntity entity = new ParkingItemInspectPlanEntity();
            // CycErrSpanName is copied even when empty, unlike the other optional text columns.
            if (dr.Table.Columns.Contains("CycErrSpanName"))
            {
                entity.CycErrSpanName = dr["CycErrSpanName"].ToString();
            }
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["ParkingID"].ToString() != "")
            {
                entity.ParkingID = long.Parse(dr["ParkingID"].ToString());
            }
            if (dr.Table.Columns.Contains("ParkingName") && dr["ParkingName"].ToString() != "")
            {
                entity.ParkingName = dr["ParkingName"].ToString();
            }
            if (dr.Table.Columns.Contains("AncestorName") && dr["AncestorName"].ToString() != "")
            {
                entity.AncestorName = dr["AncestorName"].ToString();
            }
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
            {
                entity.HouseName = dr["HouseName"].ToString();
            }
            if (dr["PlanDate"].ToString() != "")
            {
                // Values are parsed from their string form, so DateTime.Parse and decimal.Parse
                // follow the current culture's formats.
                entity.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr["PlanStatus"].ToString() != "")
            {
                // PlanStatus and CycleTypeID are parsed as byte, matching the TinyInt parameters
                // used when writing.
                entity.PlanStatus = byte.Parse(dr["PlanStatus"].ToString());
            }
            if (dr["CycleTypeID"].ToString() != "")
            {
                entity.CycleTypeID = byte.Parse(dr["CycleTypeID"].ToString());
            }
            if (dr["CheckItemCount"].ToString() != "")
            {
                entity.CheckItemCount = int.Parse(dr["CheckItemCount"].ToString());
            }
            if (dr["CompleteCount"].ToString() != "")
            {
                entity.CompleteCount = int.Parse(dr["CompleteCount"].ToString());
            }
            if (dr["CompleteRate"].ToString() != "")
            {
                entity.CompleteRate = decimal.Parse(dr["CompleteRate"].ToString());
            }
            if (dr["OpStartTime"].ToString() != "")
            {
                entity.OpStartTime = DateTime.Parse(dr["OpStartTime"].ToString());
            }
            if (dr["OpEndTime"].ToString() != "")
            {
                entity.OpEndTime = DateTime.Parse(dr["OpEndTime"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                entity.OpUserID = long.Parse(dr["OpUserID"].ToString());
            }
            // User names are assigned without an empty check. A user missing from the LEFT JOIN
            // gives an empty string here.
            entity.OpUserName = dr["OpUserName"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }

            return entity;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_GetByQuery", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }
        /// <summary>
        /// For callers that need only the page rows; the total count is read and discarded.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int count;
            return GetByQuery(pageSize, currentPage, condition, orderby, out count);
        }

        /// <summary>
        /// Returns only the number of rows matching the condition, read from the first cell of the
        /// first result table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_GetByQueryCount", paramList, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

    }
}
