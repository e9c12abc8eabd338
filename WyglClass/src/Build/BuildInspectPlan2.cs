/*
 * Reads and writes building inspection plan rows in the Wygl_Build_BuildInspectPlan table. It uses
 * parameterised SQL or stored procedures, both run through DataSource. Single-row inserts and
 * updates come in two forms: from a BuildInspectPlanEntity with a fixed column list, or from a
 * Hashtable whose keys become column names. Batch creation goes through the InsertMulti procedure,
 * and InsertMultiByType calls it once per building matched by a plan template. Read paths either
 * return raw DataTables or map rows through ConvertEntity, which needs the joined user-name
 * columns that Get and the paging procedure supply.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Data.SqlClient;
using System.Text;
using WyglClass.Tenement;

namespace WyglClass.Build
{
    /// <summary>
    /// Wygl_Build_BuildInspectPlan
    /// </summary>
    public class BuildInspectPlan2
    {
        #region 添加

        /// <summary>
        /// 添加
        /// </summary>
        public ReturnCode Insert(BuildInspectPlanEntity buildInspectPlan, out long id)
        {
            // Each entity property maps to one named parameter of the same name. Adding a column
            // means adding it here, to the column list and to the values list below.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@BuildID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.BuildID);
            paraList.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.PlanDate);
            paraList.addParameter("@PlanStatus", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.PlanStatus);
            paraList.addParameter("@CycleTypeID", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.CycleTypeID);
            paraList.addParameter("@CheckItemCount", System.Data.SqlDbType.Int, 4, buildInspectPlan.CheckItemCount);
            paraList.addParameter("@CompleteCount", System.Data.SqlDbType.Int, 4, buildInspectPlan.CompleteCount);
            paraList.addParameter("@CompleteRate", System.Data.SqlDbType.Decimal, 5, buildInspectPlan.CompleteRate);
            paraList.addParameter("@OpStartTime", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.OpStartTime);
            paraList.addParameter("@OpEndTime", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.OpEndTime);
            paraList.addParameter("@OpUserID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.OpUserID);
            paraList.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.CreateUserID);
            paraList.addParameter("@CreateDate", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.CreateDate);
            paraList.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.UpdateUserID);
            paraList.addParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.UpdateDate);
            paraList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.HouseID);
            paraList.addParameter("@ItemKind", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.ItemKind);


            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  Wygl_Build_BuildInspectPlan(BuildID,PlanDate,PlanStatus,CycleTypeID,CheckItemCount,CompleteCount,CompleteRate,OpStartTime,OpEndTime,OpUserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate,HouseID,ItemKind)");
            sb.AppendLine("     values(@BuildID,@PlanDate,@PlanStatus,@CycleTypeID,@CheckItemCount,@CompleteCount,@CompleteRate,@OpStartTime,@OpEndTime,@OpUserID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@HouseID,@ItemKind)");
            // Running SCOPE_IDENTITY() in the same batch returns the identity created by this
            // insert. The query therefore yields a one-row, one-column table holding the new ID.
            sb.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), paraList, dt);
            // If the batch produced no row, id is set to 0. The caller must check both rc and id,
            // because a zero id means no key came back.
            if (dt.Rows.Count > 0)
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                id = 0;
            return rc;
        }
        #endregion

        #region 添加多条
        /// <summary>
        /// 添加多条
        /// </summary>
        public ReturnCode InsertMulti(BuildInspectPlanEntity buildInspectPlan, string buildIDs)
        {
            // Only the fields the batch procedure uses are sent. Unlike Insert, the procedure
            // receives a building ID string rather than a single BuildID.
            ParameterList paraList = new ParameterList();

            // @ErrMsg is added first and given no value. Its value is read back by position 0
            // after the call, so it must stay the first parameter in the list.
            paraList.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 100);
            paraList.addParameter("@buildIDs", System.Data.SqlDbType.NVarChar, -1, buildIDs);
            paraList.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.PlanDate);
            paraList.addParameter("@PlanStatus", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.PlanStatus);
            paraList.addParameter("@CycleTypeID", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.CycleTypeID);
            paraList.addParameter("@CycleCount", System.Data.SqlDbType.Int, 1, buildInspectPlan.CycleCount);
            paraList.addParameter("@CycleValue", System.Data.SqlDbType.Int, 1, buildInspectPlan.CycleValue);

            paraList.addParameter("@CycErrSpan", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.CycErrSpan);
            paraList.addParameter("@CycErrDays", System.Data.SqlDbType.Int, 1, buildInspectPlan.CycErrDays);
            paraList.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.CreateUserID);
            // The entity's OpStartTime and OpEndTime are sent as the cycle start and end
            // (@CycStartTime, @CycEndTime), not as operation times.
            paraList.addParameter("@CycStartTime", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.OpStartTime);
            paraList.addParameter("@CycEndTime", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.OpEndTime);
            paraList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.HouseID);
            paraList.addParameter("@ScheduleID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.ScheduleID);
            paraList.addParameter("@ClassPlanID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.ClassPlanID);

            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_InsertMulti", paraList);

            // For return codes of -9010 or lower, the message in @ErrMsg replaces the summary. For
            // example, a code of -9012 surfaces the procedure's own text, while -5 keeps the
            // summary DataSource set.
            if (rc.Code <= -9010) rc.Summary = paraList.getParameter(0).Value.ToString();
            return rc;
        }
        #endregion


        #region 修改

        /// <summary>
        /// 修改
        /// </summary>
        public ReturnCode Update(BuildInspectPlanEntity buildInspectPlan)
        {
            // Every column, including CreateUserID and CreateDate, is overwritten from the entity.
            // A caller should start from a fully loaded entity (for example from GetEntity), or
            // unset fields will be written over the stored values.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.ID);
            paraList.addParameter("@BuildID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.BuildID);
            paraList.addParameter("@PlanDate", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.PlanDate);
            paraList.addParameter("@PlanStatus", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.PlanStatus);
            paraList.addParameter("@CycleTypeID", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.CycleTypeID);
            paraList.addParameter("@CheckItemCount", System.Data.SqlDbType.Int, 4, buildInspectPlan.CheckItemCount);
            paraList.addParameter("@CompleteCount", System.Data.SqlDbType.Int, 4, buildInspectPlan.CompleteCount);
            paraList.addParameter("@CompleteRate", System.Data.SqlDbType.Decimal, 5, buildInspectPlan.CompleteRate);
            paraList.addParameter("@OpStartTime", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.OpStartTime);
            paraList.addParameter("@OpEndTime", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.OpEndTime);
            paraList.addParameter("@OpUserID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.OpUserID);
            paraList.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.CreateUserID);
            paraList.addParameter("@CreateDate", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.CreateDate);
            paraList.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.UpdateUserID);
            paraList.addParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, buildInspectPlan.UpdateDate);
            paraList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, buildInspectPlan.HouseID);
            paraList.addParameter("@ItemKind", System.Data.SqlDbType.TinyInt, 1, buildInspectPlan.ItemKind);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update Wygl_Build_BuildInspectPlan set BuildID=@BuildID,PlanDate=@PlanDate,PlanStatus=@PlanStatus,CycleTypeID=@CycleTypeID,CheckItemCount=@CheckItemCount,CompleteCount=@CompleteCount,CompleteRate=@CompleteRate,OpStartTime=@OpStartTime,OpEndTime=@OpEndTime,OpUserID=@OpUserID,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,HouseID=@HouseID,ItemKind=@ItemKind");
            sb.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(sb.ToString(), paraList);
            return rc;
        }
        #endregion

        #region 删除

        /// <summary>
        /// 删除
        /// </summary>
        public ReturnCode Delete(string ids, string reason)
        {
            // The delete reason is recorded through PlanDeleteService with the raw ids string,
            // before the rows are removed and before the ids are filtered.
            PlanDeleteService pd = new PlanDeleteService();
            pd.AddDeleteInfo(PlanKind.Build, ids, reason);

            List<string> idList = new List<string>();
            // Only parts that parse as long are kept, after trimming, and are re-rendered from the
            // parsed value. For example, "12, x ,034" becomes "12,34". A null ids is treated as
            // empty.
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value)) idList.Add(value.ToString());
            }

            ReturnCode rc = new ReturnCode();
            // The IN list is built from the parsed numbers only, so no raw caller text reaches the
            // SQL.
            rc = DataSource.Execute("Delete from Wygl_Build_BuildInspectPlan where id in(" + string.Join(",", idList.ToArray()) + ")", null);
            return rc;

        }


        public ReturnCode Delete(long id, string reason)
        {
            // The single-ID form converts the number to text and reuses the list form, so both
            // paths record the reason the same way.
            return Delete(id.ToString(), reason);
        }
        #endregion

        #region 按照 ScheduleID删除
        /// <summary>
        /// 按照 ScheduleID删除
        /// </summary>
        public ReturnCode DeleteByScheduleID(long scheduleID, string condition, string reason)
        {
            // The schedule, a caller-supplied condition text, the plan kind and the reason are
            // passed to the procedure, which does the deletion.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ScheduleID", System.Data.SqlDbType.BigInt, 8, scheduleID);
            paraList.addParameter("@Condition", System.Data.SqlDbType.VarChar, 0, condition);
            paraList.addParameter("@kind", System.Data.SqlDbType.Int, 0, PlanKind.Build);
            // The current user comes from SystemUsers.UserID at call time rather than from a
            // parameter.
            paraList.addParameter("@userid", System.Data.SqlDbType.BigInt, 8, SystemUsers.UserID);
            paraList.addParameter("@reason", System.Data.SqlDbType.VarChar, 200, reason);
            return DataSource.RunProc("Wygl_Build_BuildInspectPlan_DeleteByScheduleID", paraList);
        }
        #endregion

        #region 得到实体

        /// <summary>
        /// 得到实体信息
        /// </summary>
        public BuildInspectPlanEntity GetEntity(long id)
        {

            // Loads the joined row through Get. If no row has this ID, Rows[0] throws, so callers
            // need an existing ID.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);


        }
        #endregion

        #region 分页列表查询

        /// <summary>
        /// 分页列表查询
        /// </summary>
        public List<BuildInspectPlanEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            // The paging procedure returns one page of rows plus the total count. Each row is
            // mapped through ConvertEntity, so the procedure's result must contain every column
            // that ConvertEntity reads unconditionally.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<BuildInspectPlanEntity> list = new List<BuildInspectPlanEntity>();
            BuildInspectPlanEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }

            return list;
        }
        #endregion



        #region 按照传入的Hashtable，插入记录到指定数据表中
        /// <summary>
        /// 按照传入的Hashtable，插入记录到指定数据表中
        /// </summary>
        /// <param name="ht">要插入的HashTable</param>
        public BelleRia.Base.ReturnCode Insert(Hashtable ht, out long id)
        {
            // Columns and values are appended in the same enumeration pass. Their positions
            // therefore always line up, even though Hashtable order is not fixed.
            IDictionaryEnumerator idEnumerator = ht.GetEnumerator();

            StringBuilder strSqlString = new StringBuilder();
            StringBuilder strSqlInsertColumns = new StringBuilder();
            StringBuilder strSqlInsertValues = new StringBuilder();

            while (idEnumerator.MoveNext())
            {
                // Spaces are removed from the key and any ']' is doubled, so the name stays inside
                // its bracket quoting. For example, the key "Plan Date" becomes [PlanDate].
                strSqlInsertColumns.Append("[" + PublicFuction.CStrToSqlStr(idEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Every non-empty value is sent as a quoted string literal, and the database
                // converts it to the column type. A value of exactly "" becomes SQL Null; a
                // whitespace-only value stays a quoted string.
                if (!idEnumerator.Value.ToString().Equals(""))
                {
                    strSqlInsertValues.Append("'" + PublicFuction.CStrToSqlStr(idEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    // Null is written unquoted so the column receives SQL NULL rather than an
                    // empty string.
                    strSqlInsertValues.Append("Null,");
                }

            }
            if (strSqlInsertColumns.Length > 0)
            {
                strSqlString.AppendLine("Insert into Wygl_Build_BuildInspectPlan ");
                strSqlString.AppendLine("(");
                // Substring drops the trailing comma left by the loop. For example,
                // "[BuildID],[HouseID]," becomes "[BuildID],[HouseID]".
                strSqlString.AppendLine(strSqlInsertColumns.ToString().Substring(0, strSqlInsertColumns.ToString().Length - 1));
                strSqlString.AppendLine(")");
                strSqlString.AppendLine("values");
                strSqlString.AppendLine("(");
                strSqlString.AppendLine(strSqlInsertValues.ToString().Substring(0, strSqlInsertValues.ToString().Length - 1));
                strSqlString.AppendLine(")");
                // The new identity is selected in the same batch, as in the entity-based Insert.
                strSqlString.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSqlString.ToString(), null, dt);
            // Unlike the entity-based Insert, this form reads Rows[0] without a row check, so a
            // batch that returns no row makes this line throw.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;

        }
        #endregion

        #region 按照传入的Hashtable，更新指定ID标识的记录到指定数据表中

        /// <summary>
        /// 按照传入的Hashtable，更新指定ID标识的记录到指定数据表中
        /// </summary>
        /// <param name="ht">Hashtable类型，将Hashtable中的Key,Value作为列名和列值待更新插入</param>
        /// <param name="id">更新时的ID标识</param>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSqlString = new StringBuilder();

            IDictionaryEnumerator idEnumerator = ht.GetEnumerator();

            strSqlString.AppendLine("Update Wygl_Build_BuildInspectPlan Set");
            // iCount only tells the first pair from the rest. No comma is written before the first
            // pair, and every later pair gets a leading comma.
            int iCount = 1;
            while (idEnumerator.MoveNext())
            {
                if (iCount > 1)
                {
                    strSqlString.Append(",");
                }
                else
                {
                    iCount++;
                }
                //列名需要加"[" 和 "]"
                strSqlString.Append("[" + idEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Here the value is trimmed before the empty test, so whitespace-only values also
                // become Null, unlike the Hashtable Insert. Single quotes are doubled inside the
                // literal.
                if (!idEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSqlString.Append("'" + idEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSqlString.Append("Null");
                }
            }
            if (strSqlString.Length > 0)
            {
                // The ID is appended as a number, so only the row with that ID is targeted.
                strSqlString.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(strSqlString.ToString(), null);
            return rc;

        }
        #endregion
        #region 在建工程进度表查询
        /// <summary>
        /// 在建工程进度表查询
        /// </summary>
        public System.Data.DataTable CompleteRateSum(long houseID, DateTime opDateBegin, DateTime opDateEnd, string buildCode, string buildName, DateTime planDateBegin, DateTime planDateEnd)
        {
            // The house filter, two date ranges (operation and plan) and the building code and
            // name filters are passed to the procedure. The filled table is returned without
            // checking rc, so on failure the caller gets whatever the table holds.
            ParameterList plist = new ParameterList();
            plist.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            plist.addParameter("@OpDateBegin", SqlDbType.DateTime, 8, opDateBegin);
            plist.addParameter("@OpDateEnd", SqlDbType.DateTime, 8, opDateEnd);
            plist.addParameter("@BuildCode", SqlDbType.VarChar, 100, buildCode);
            plist.addParameter("@BuildName", SqlDbType.VarChar, 100, buildName);
            plist.addParameter("@PlanDateBegin", SqlDbType.DateTime, 8, planDateBegin);
            plist.addParameter("@PlanDateEnd", SqlDbType.DateTime, 8, planDateEnd);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_CompleteRateSum", plist, dt);
            return dt;
        }
        #endregion
        #region 工程巡检表查询
        /// <summary>
        /// 工程巡检表查询
        /// </summary>
        public System.Data.DataTable RateSum(long houseID, DateTime opDateBegin, DateTime opDateEnd, string buildCode, string buildName, DateTime planDateBegin, DateTime planDateEnd)
        {
            // Takes the same parameters as CompleteRateSum but runs the RateSum procedure. Only
            // the procedure name differs.
            ParameterList plist = new ParameterList();
            plist.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            plist.addParameter("@OpDateBegin", SqlDbType.DateTime, 8, opDateBegin);
            plist.addParameter("@OpDateEnd", SqlDbType.DateTime, 8, opDateEnd);
            plist.addParameter("@BuildCode", SqlDbType.VarChar, 100, buildCode);
            plist.addParameter("@BuildName", SqlDbType.VarChar, 100, buildName);
            plist.addParameter("@PlanDateBegin", SqlDbType.DateTime, 8, planDateBegin);
            plist.addParameter("@PlanDateEnd", SqlDbType.DateTime, 8, planDateEnd);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_RateSum", plist, dt);
            return dt;
        }
        #endregion
        #region  查询计划是否已经做完
        /// <summary>
        /// 查询历史计划
        /// </summary>
        public DataTable GetByBuildID(long buildID, DateTime opDateBegin, DateTime opDateEnd)
        {
            // Returns the plans of one building in the given operation date range, as the
            // procedure selects them.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@BuildID", System.Data.SqlDbType.BigInt, 8, buildID);
            paraList.addParameter("@OpDateBegin", System.Data.SqlDbType.DateTime, 8, opDateBegin);
            paraList.addParameter("@OpDateEnd", System.Data.SqlDbType.DateTime, 8, opDateEnd);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_GetByBuildID", paraList, dt);
            return dt;
        }
        #endregion
        #region 保存剔出、备注
        /// <summary>
        /// 保存剔出、备注
        /// </summary>
        public ReturnCode SaveBugDeal(long planID, int bugDealIsDone, long bugDealUserID, string bugDealRemark)
        {
            // Saves the exclusion flag, handling user and remark for one plan through a procedure.
            // The flag is sent as an Int even though a size of 8 is given.
            ParameterList plist = new ParameterList();
            plist.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            plist.addParameter("@bugDealIsDone", SqlDbType.Int, 8, bugDealIsDone);
            plist.addParameter("@bugDealUserID", SqlDbType.BigInt, 8, bugDealUserID);
            plist.addParameter("@bugDealRemark", SqlDbType.NVarChar, 500, bugDealRemark);

            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_SaveBugDeal", plist);
            return rc;
        }
        #endregion
        #region 保存未完成计划
        /// <summary>
        /// 保存未完成计划
        /// </summary>
        public ReturnCode SaveUnComp(long planID, int unCompIsDone, long unCompOpUserID, string unCompRemark)
        {
            // Saves the unfinished flag, user and remark for one plan, mirroring SaveBugDeal with
            // the UnComp parameters.
            ParameterList plist = new ParameterList();
            plist.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            plist.addParameter("@UnCompIsDone", SqlDbType.Int, 8, unCompIsDone);
            plist.addParameter("@UnCompOpUserID", SqlDbType.BigInt, 8, unCompOpUserID);
            plist.addParameter("@UnCompRemark", SqlDbType.NVarChar, 500, unCompRemark);

            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_SaveUnComp", plist);
            return rc;
        }

        #endregion
        #region 判断是不是在该时间段内已经有了该建筑物该房屋的巡检计划
        /// <summary>
        /// 判断是不是在该时间段内已经有了该建筑物该房屋的巡检计划
        /// </summary>
        public bool Exists(long houseID,long buildID,DateTime begin,DateTime end,out string result)
        {
            // Finds plans for this building whose schedule belongs to this house and whose CycErr
            // window overlaps [begin, end). The test is true when the stored begin < @end and the
            // stored end >= @begin. For example, a stored window of days 10–20 against a request
            // of 20–25 overlaps, and against 5–10 it does not.
            string sql = @"
SELECT BuildName,CycErrBeginDate,CycErrEndDate from Wygl_Build_BuildInspectPlan a with(nolock)
JOIN Wygl_Build_BuildSchedule b with(nolock) ON a.ScheduleID=b.ID AND b.HouseID= @houseID
JOIN dbo.Wygl_Build_Build c with(nolock) ON a.BuildID=c.ID
where  a.BuildID=@buildID 
and not (a.CycErrBeginDate>=@end OR a.CycErrEndDate<@begin)";

            DataTable dt = new DataTable();
            ParameterList list = new ParameterList();
            list.addParameter("@houseID", SqlDbType.BigInt, 8, houseID);
            list.addParameter("@buildID", SqlDbType.BigInt, 8, buildID);
            // @begin and @end are sent as SQL Date, so any time of day on the arguments is dropped
            // before the comparison.
            list.addParameter("@begin", SqlDbType.Date, 0, begin);
            list.addParameter("@end", SqlDbType.Date, 0, end);
            DataSource.Query(sql, list, dt);
            bool exists = dt.Rows.Count > 0;

            // Only the first overlapping row is reported. The message names the building and that
            // row's window as date strings.
            if (exists)
            {
                DataRow row = dt.Rows[0];
                result = string.Format("[{0}]在{1}~{2}已经存在巡检计划", row["BuildName"], row["CycErrBeginDate"].CNullToDateString(), row["CycErrEndDate"].CNullToDateString());
            }
            else
            {
                result = "";
            }
            return exists;
        }
        #endregion
        #region 该房屋日期范围下选择模板批量添加巡检计划
        /// <summary>
        /// 该房屋日期范围下选择模板批量添加巡检计划
        /// </summary>
        public ReturnCode InsertMultiByType(long houseID,long ScheduleID, DateTime begin, DateTime end,string planid)
        {
            //批量增加巡检计划，根据模板号planid确定建筑物
            //只有Wygl_Build_Build中InspectType字段为1的建筑物才建立巡检计划

            if (string.IsNullOrEmpty(planid))
            {
                // An empty template ID stops before any query, returning a new ReturnCode with
                // only a summary message set.
                return new ReturnCode() { Summary = "巡检模板不能为空！" };
            }
            else
            {
                // Selects every building in this house whose class matches the template's class,
                // and only buildings with InspectType 1 (a NULL counts as 0). Each row also
                // carries the template's cycle type and error span and days.
                string sql = @"SELECT b.ID,a.CycleType,a.CycErrSpan,a.CycErrDays FROM Wygl_Build_BuildClassPlan a with(nolock)
JOIN Wygl_Build_Build b with(nolock) ON a.BuildClassID=b.ClassID
WHERE a.ID =@planID AND HouseID=@houseID And isnull(b.InspectType,0)=1";
                ParameterList list = new ParameterList();
                list.addParameter("@houseID", SqlDbType.BigInt, 8, houseID);
                list.addParameter("@planID", SqlDbType.BigInt, 8, planid.CNullToInt64());
                DataTable dt = new DataTable();
                DataSource.Query(sql, list, dt);
                BuildInspectPlan buildInspectPlan = new BuildInspectPlan();

                int i = 0;
                string errMsg = "";
                foreach (DataRow row in dt.Rows)
                {
                    // The template's cycle settings are converted per row, with the CNullTo
                    // helpers handling NULL columns.
                    byte cycleTypeID = row["CycleType"].CNullToByte();
                    Int16 cycErrDays = row["CycErrDays"].CNullToSnt();
                    Int16 CycErrSpan = row["CycErrSpan"].CNullToSnt();
                    long buildID = row["ID"].CNullToInt64();
                    // Each building gets one entity with a fixed PlanDate and a cycle count and
                    // value of 1. The begin and end arguments become OpStartTime and OpEndTime,
                    // which InsertMulti sends as the cycle start and end.
                    var planEntity = new BuildInspectPlanEntity()
                    {
                        PlanDate = new DateTime(1900, 01, 01),
                        CycleTypeID = cycleTypeID,
                        CycleCount = 1,
                        CycleValue = 1,
                        CycErrSpan = CycErrSpan,
                        CycErrDays = cycErrDays,
                        OpStartTime = begin,
                        OpEndTime = end,
                        ScheduleID = ScheduleID,
                        CreateUserID = SystemUsers.UserID,
                        HouseID = houseID,
                        ClassPlanID=planid.CNullToInt64()
                    };
                    // InsertMulti runs once per building with a single-ID string, so one
                    // building's failure does not stop the rest.
                    ReturnCode rc = InsertMulti(planEntity, buildID.ToString());
                    // Positive codes are summed into i. Any other code adds its summary as a new
                    // line of errMsg. For example, codes 4, 3 and -9011 with the message "m" give
                    // Code 7 and the summary "m\r\n".
                    if (rc.Code > 0)
                    {
                        i += rc.Code;
                    }
                    else
                    {
                        errMsg += rc.Summary + "\r\n";
                    }
                }
                // The combined result has the summed count as its code and the collected messages,
                // with leading '-' characters removed, as its summary.
                ReturnCode src = new ReturnCode()
                {
                    Code = i,
                    Summary = errMsg.TrimStart('-')
                };
                return src;
            }
            
        }

        #endregion

        #region 位置查询
        /// <summary>
        /// 位置查询
        /// </summary>
        public DataTable GetLocation(string planIDs)
        {
            // The plan IDs are passed to the procedure as one NVarChar(max) string, and its result
            // table is returned as is.
            ParameterList plist = new ParameterList();
            plist.addParameter("@planIDs", SqlDbType.NVarChar, -1, planIDs);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_GetLocation", plist, dt);
            return dt;
        }
        #endregion

        #region 获取

        /// <summary>
        /// 获取
        /// </summary>
        public DataTable Get(long id)
        {

            StringBuilder sSql = new StringBuilder();
            // The plan row is joined to its building name and to System_Users five times, once for
            // each user column, each aliased to a *UserName column. Left joins keep the plan row
            // when a user or building is missing and give NULL names instead.
            sSql.AppendLine(@"select a.*,b.BuildName,a10.UserName as OpUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,a14.UserName as BugDealUserName,a15.UserName as UnCompOpUserName  from Wygl_Build_BuildInspectPlan a with(nolock) ");
            sSql.AppendLine(@"          left join Wygl_Build_Build b with(nolock) on a.BuildID=b.ID ");
            sSql.AppendLine(@"          left join System_Users a10 with(nolock) on a.OpUserID=a10.UserID ");
            sSql.AppendLine(@"          left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            sSql.AppendLine(@"          left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");
            sSql.AppendLine(@"          left join System_Users a14 with(nolock) on a.BugDealUserID=a14.UserID ");
            sSql.AppendLine(@"          left join System_Users a15 with(nolock) on a.UnCompOpUserID=a15.UserID ");
            // id is a long, so it is appended as digits, and at most the one row with that ID
            // comes back.
            sSql.AppendLine(@"where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sSql.ToString(), null, dt);
            return dt;

        }
        #endregion


        #region 转换成实体类
        /// <summary>
        /// 转换成实体类
        /// </summary>
        private BuildInspectPlanEntity ConvertEntity(DataRow dr)
        {

            // Each column is converted only when its text form is non-empty. DBNull.ToString()
            // returns "", so NULL columns leave the entity's default value for that field.
            BuildInspectPlanEntity entity = new BuildInspectPlanEntity();
            // The values are parsed from their string form with the current culture. A non-empty
            // value that fails to parse, such as an oddly formatted date, throws instead of being
            // skipped.
            if (dr["ScheduleID"].ToString() != "")
            {
                entity.ScheduleID = long.Parse(dr["ScheduleID"].ToString());
            }
            if (dr["CycErrSpan"].ToString() != "")
            {
                entity.CycErrSpan = short.Parse(dr["CycErrSpan"].ToString());
            }
            if (dr["CycErrDays"].ToString() != "")
            {
                entity.CycErrDays = int.Parse(dr["CycErrDays"].ToString());
            }
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["BuildID"].ToString() != "")
            {
                entity.BuildID = long.Parse(dr["BuildID"].ToString());
            }
            // BuildName is optional: it is read only when the row's table has that column, so rows
            // without the building join still convert.
            if (dr.Table.Columns.Contains("BuildName") && dr["BuildName"].ToString() != "")
            {
                entity.BuildName = dr["BuildName"].ToString();
            }
            if (dr["PlanDate"].ToString() != "")
            {
                entity.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr["PlanStatus"].ToString() != "")
            {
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
            // The user-name columns are read without a presence check, so every source row must
            // include OpUserName, CreateUserName and UpdateUserName. A NULL name becomes "".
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
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["ItemKind"].ToString() != "")
            {
                entity.ItemKind = byte.Parse(dr["ItemKind"].ToString());
            }

            return entity;
        }
        #endregion

        #region  分页列表查询
        /// <summary>
        /// 分页列表查询
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // currentPage, pageSize, a condition text and an ordering text are handed to the
            // paging procedure. Condition is limited to 1000 characters and ordering to 250.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            paraList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            paraList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);


            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_GetByQuery", paraList, ds);
            // The procedure must return two tables: the page rows first, then a table whose first
            // cell is the total count. A missing second table makes this line throw.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 分页列表查询
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Same query as above, with the total count discarded for callers that need only the
            // rows.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 查询满足条件的项数
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_GetByQueryCount", paraList, ds);
            // The count procedure's first table's first cell is the number of matching rows. A
            // NULL becomes whatever CNullToInt returns for it.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }


        #endregion

    }
}
