/*
 * Reads and writes equipment inspection plan rows in Wygl_Equip_EquipInspectPlan through
 * DataSource. It uses parameterized SQL text, stored procedures and, in a few methods, SQL built
 * from strings. Insert stores one row and reads back its identity, while InsertMulti hands a comma
 * list of equipment IDs and cycle settings to a procedure. InsertMultiByType first finds the
 * equipment of a class plan and calls InsertMulti once per equipment. Reads go through Get or the
 * paged GetByQuery procedure and then ConvertEntity, which maps each DataRow to an
 * EquipInspectPlanEntity. The class holds no fields, and every method builds its own
 * ParameterList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia.Base;
using System.Collections;
using BelleRia;

namespace WyglClass.Equip
{
    /// <summary>
    /// 设备巡查计划执行
    /// 让计划可以循环执行
    /// </summary>
    public class EquipInspectPlan2
    {
        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="equipInspectPlan"></param>
        /// <returns></returns>
        public ReturnCode Insert(EquipInspectPlanEntity equipInspectPlan, out long id)
        {
            // The parameter names must match the @ placeholders in the INSERT text below, and each
            // carries an explicit SqlDbType and size.
            ParameterList paramList = new ParameterList();
            #region 参数
            paramList.addParameter("@EquipID", SqlDbType.BigInt, 8, equipInspectPlan.EquipID);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, equipInspectPlan.PlanDate);
            paramList.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, equipInspectPlan.PlanStatus);
            paramList.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, equipInspectPlan.CycleTypeID);
            paramList.addParameter("@CheckItemCount", SqlDbType.Int, 4, equipInspectPlan.CheckItemCount);
            paramList.addParameter("@CompleteCount", SqlDbType.Int, 4, equipInspectPlan.CompleteCount);
            paramList.addParameter("@CompleteRate", SqlDbType.Decimal, 5, equipInspectPlan.CompleteRate);
            paramList.addParameter("@OpStartTime", SqlDbType.DateTime, 8, equipInspectPlan.OpStartTime);
            paramList.addParameter("@OpEndTime", SqlDbType.DateTime, 8, equipInspectPlan.OpEndTime);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, equipInspectPlan.OpUserID);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, equipInspectPlan.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, equipInspectPlan.CreateDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, equipInspectPlan.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, equipInspectPlan.UpdateDate);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, equipInspectPlan.HouseID);
            paramList.addParameter("@ItemKind", SqlDbType.TinyInt, 1, equipInspectPlan.ItemKind);
            #endregion

            #region SQL脚本
            StringBuilder xmlText = new StringBuilder();
            xmlText.AppendLine("Insert into  Wygl_Equip_EquipInspectPlan(EquipID,PlanDate,PlanStatus,CycleTypeID,CheckItemCount,CompleteCount,CompleteRate,OpStartTime,OpEndTime,OpUserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate,HouseID,ItemKind)");
            xmlText.AppendLine("     values(@EquipID,@PlanDate,@PlanStatus,@CycleTypeID,@CheckItemCount,@CompleteCount,@CompleteRate,@OpStartTime,@OpEndTime,@OpUserID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@HouseID,@ItemKind)");
            // SCOPE_IDENTITY() runs in the same batch, so the query returns the identity generated
            // by this insert as a one-row, one-column result that fills dt.
            xmlText.AppendLine("select SCOPE_IDENTITY()");

            #endregion

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(xmlText.ToString(), paramList, dt);
            // If no row came back, id is set to 0 rather than read, so callers judge success from
            // the returned ReturnCode and not from id alone.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return result;
        }

        /// <summary>
        /// 批量创建
        /// </summary>
        /// <param name="equipInspectPlan"></param>
        /// <param name="equipIDs"></param>
        /// <returns></returns>
        public ReturnCode InsertMulti(EquipInspectPlanEntity equipInspectPlan, string equipIDs)
        {
            ParameterList paramList = new ParameterList();
            #region 参数
            // @ErrMsg is added first and with no value, because after the procedure runs it is
            // read back by index 0; it must stay the first parameter for that read to work.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            // equipIDs is a comma-separated list sent as one string (InsertMultiByType passes a
            // single ID); size -1 is the ADO.NET convention for a MAX-length string.
            paramList.addParameter("@equipIDs", SqlDbType.NVarChar, -1, equipIDs);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, equipInspectPlan.PlanDate);
            paramList.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, equipInspectPlan.PlanStatus);
            paramList.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, equipInspectPlan.CycleTypeID);
            paramList.addParameter("@CycleCount", SqlDbType.Int, 1, equipInspectPlan.CycleCount);
            paramList.addParameter("@CycleValue", SqlDbType.Int, 1, equipInspectPlan.CycleValue);
            paramList.addParameter("@CycErrSpan", SqlDbType.TinyInt, 1, equipInspectPlan.CycErrSpan);
            paramList.addParameter("@CycErrDays", SqlDbType.Int, 1, equipInspectPlan.CycErrDays);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, equipInspectPlan.CreateUserID);
            // The entity's OpStartTime and OpEndTime are sent as the cycle window @CycStartTime
            // and @CycEndTime, not as operation times.
            paramList.addParameter("@CycStartTime", SqlDbType.DateTime, 8, equipInspectPlan.OpStartTime);
            paramList.addParameter("@CycEndTime", SqlDbType.DateTime, 8, equipInspectPlan.OpEndTime);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, equipInspectPlan.HouseID);
            paramList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, equipInspectPlan.ScheduleID);
            paramList.addParameter("@ClassPlanID", SqlDbType.BigInt, 8, equipInspectPlan.ClassPlanID);

            #endregion
            ReturnCode result = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_InsertMulti", paramList);
            // A Code at or below -9010 is treated as an error reported by the procedure, and the
            // text it left in @ErrMsg replaces Summary; any other Code returns result unchanged.
            if (result.Code <= -9010)
                result.Summary = paramList.getParameter(0).Value.ToString();
            return result;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="equipInspectPlan"></param>
        /// <returns></returns>
        public ReturnCode Update(EquipInspectPlanEntity equipInspectPlan)
        {
            // Every column is written from the entity, including CreateUserID and CreateDate, so
            // callers pass an entity loaded with GetEntity and then changed; any field left unset
            // on the entity is written too.
            ParameterList paramList = new ParameterList();
            #region 参数
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, equipInspectPlan.ID);
            paramList.addParameter("@EquipID", SqlDbType.BigInt, 8, equipInspectPlan.EquipID);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, equipInspectPlan.PlanDate);
            paramList.addParameter("@PlanStatus", SqlDbType.TinyInt, 1, equipInspectPlan.PlanStatus);
            paramList.addParameter("@CycleTypeID", SqlDbType.TinyInt, 1, equipInspectPlan.CycleTypeID);
            paramList.addParameter("@CheckItemCount", SqlDbType.Int, 4, equipInspectPlan.CheckItemCount);
            paramList.addParameter("@CompleteCount", SqlDbType.Int, 4, equipInspectPlan.CompleteCount);
            paramList.addParameter("@CompleteRate", SqlDbType.Decimal, 5, equipInspectPlan.CompleteRate);
            paramList.addParameter("@OpStartTime", SqlDbType.DateTime, 8, equipInspectPlan.OpStartTime);
            paramList.addParameter("@OpEndTime", SqlDbType.DateTime, 8, equipInspectPlan.OpEndTime);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, equipInspectPlan.OpUserID);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, equipInspectPlan.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, equipInspectPlan.CreateDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, equipInspectPlan.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, equipInspectPlan.UpdateDate);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, equipInspectPlan.HouseID);
            paramList.addParameter("@ItemKind", SqlDbType.TinyInt, 1, equipInspectPlan.ItemKind);
            #endregion

            #region SQL脚本
            StringBuilder xmlText = new StringBuilder();
            xmlText.AppendLine("Update Wygl_Equip_EquipInspectPlan set EquipID=@EquipID,PlanDate=@PlanDate,PlanStatus=@PlanStatus,CycleTypeID=@CycleTypeID,CheckItemCount=@CheckItemCount,CompleteCount=@CompleteCount,CompleteRate=@CompleteRate,OpStartTime=@OpStartTime,OpEndTime=@OpEndTime,OpUserID=@OpUserID,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,HouseID=@HouseID,ItemKind=@ItemKind");
            xmlText.AppendLine("where ID=@ID");
            #endregion

            // Execute runs the statement without reading rows; the ReturnCode is passed straight
            // back.
            ReturnCode result = DataSource.Execute(xmlText.ToString(), paramList);
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids, string reason)
        {
            // 删除缓存信息
            var service = new Tenement.PlanDeleteService();
            // The deletion is recorded with the raw ids string and the reason before any row is
            // removed, using the Equip plan kind.
            service.AddDeleteInfo(Tenement.PlanKind.Equip, ids, reason);

            // 删除计划
            string safeIds = string.Join(",", (ids ?? "").Split(',')
                .Select(s => s.Trim().Trim('\''))
                .Where(s => { long v; return long.TryParse(s, out v); }));
            ReturnCode result = new ReturnCode();
            // ids is split on commas, each piece is trimmed of spaces and single quotes, and only
            // pieces that parse as long are kept. For example, "1, '2',x,3" becomes "1,2,3", which
            // is placed inside in(...).
            result = DataSource.Execute("Delete from Wygl_Equip_EquipInspectPlan where id in(" + safeIds + ")", null);
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id, string reason)
        {
            // Forwards to the string overload, so a single ID takes the same record-then-delete
            // path.
            return Delete(id.ToString(), reason);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="condition"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public ReturnCode DeleteByScheduleID(long scheduleID, string condition, string reason) {
            // Unlike Delete, no PlanDeleteService call is made here; the plan kind, the current
            // SystemUsers.UserID and the reason go to the procedure together with the schedule and
            // the extra condition text.
            var parhms = new ParameterList();
            parhms.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            parhms.addParameter("@Condition", SqlDbType.VarChar, 0, condition);

            parhms.addParameter("@kind", SqlDbType.Int, 0, Tenement.PlanKind.Equip);
            parhms.addParameter("@userid", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            parhms.addParameter("@reason", SqlDbType.VarChar, 200, reason);
            return DataSource.RunProc("Wygl_Equip_EquipInspectPlan_DeleteByScheduleID", parhms);
        }

        /// <summary>
        /// 实体类
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EquipInspectPlanEntity GetEntity(long id)
        {
            // Precondition: id must name an existing row, because Rows[0] is read without a count
            // check and throws IndexOutOfRangeException on an empty table.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<EquipInspectPlanEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // GetByQuery returns only the requested page and sets totalCount from the procedure's
            // second result set; each page row is then mapped by ConvertEntity.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EquipInspectPlanEntity> list = new List<EquipInspectPlanEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                EquipInspectPlanEntity entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Builds an INSERT from a Hashtable whose keys are column names and whose values become
        /// quoted string literals. Fields and values are appended in the same enumeration pass, so
        /// each column stays paired with its value.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder xmlText = new StringBuilder();
            StringBuilder xmlField = new StringBuilder();
            StringBuilder xmlValues = new StringBuilder();
            while (myEnumerator.MoveNext())
            {

                // Keys go through CStrToSqlStr, have spaces removed and get any ] doubled before
                // being wrapped in brackets, so a key "Plan Status" becomes [PlanStatus].
                xmlField.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");

                // Each value must be non-null because ToString() is called on it; an empty string
                // becomes SQL Null, while any other value, numbers included, is written as a
                // quoted literal.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    xmlValues.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    xmlValues.Append("Null,");
                }
            }
            // The hashtable must hold at least one entry, or no statement is built and dt has no
            // row for the identity read that follows.
            if (xmlField.Length > 0)
            {
                xmlText.AppendLine("Insert into Wygl_Equip_EquipInspectPlan ");
                xmlText.AppendLine("(");

                // Both lists end with a trailing comma, which is removed here by cutting the last
                // character.
                xmlText.AppendLine(xmlField.ToString().Substring(0, xmlField.ToString().Length - 1));
                xmlText.AppendLine(")");
                xmlText.AppendLine("values");
                xmlText.AppendLine("(");

                xmlText.AppendLine(xmlValues.ToString().Substring(0, xmlValues.ToString().Length - 1));
                xmlText.AppendLine(")");
                // As in the typed Insert, the identity of the new row is returned by the same
                // batch.
                xmlText.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(xmlText.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return result;

        }

        /// <summary>
        /// Builds "Update ... Set [A]='x',[B]=Null where ID=id" from the Hashtable. Unlike the
        /// hashtable Insert, keys are only bracketed with ] doubled, and values have single quotes
        /// doubled directly rather than through CStrToSqlStr.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder xmlText = new StringBuilder();
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            xmlText.AppendLine("Update Wygl_Equip_EquipInspectPlan Set");
            // i only marks whether a pair has been written: it becomes 2 after the first entry,
            // and every later entry is prefixed with a comma. Two entries A="x" and B=" " give
            // [A]='x',[B]=Null.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    xmlText.Append(",");
                }
                else
                {
                    i = i + 1;
                }
                xmlText.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");

                // A value that is blank after trimming becomes Null, but a non-blank value is
                // written untrimmed.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    xmlText.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    xmlText.Append("Null");
                }
            }

            if (xmlText.Length > 0)
            {
                // The numeric id is appended as digits, limiting the update to the row with that
                // ID.
                xmlText.AppendLine(" where ID=" + id);
            }
            ReturnCode result = DataSource.Execute(xmlText.ToString(), null);
            return result;
        }


        /// <summary>
        /// 主页面上显示，很多成功率的统计
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="opDateBegin"></param>
        /// <param name="opDateEnd"></param>
        /// <returns></returns>
        public DataTable CompleteRateSum(long houseID, DateTime opDateBegin, DateTime opDateEnd)
        {
            // Fills a table from the procedure for one house and an operation-date range; the
            // ReturnCode is kept local, so callers only see the table.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            paramList.addParameter("@OpDateBegin", SqlDbType.DateTime, 8, opDateBegin);
            paramList.addParameter("@OpDateEnd", SqlDbType.DateTime, 8, opDateEnd);

            DataTable result = new DataTable();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_CompleteRateSum", paramList, result);
            return result;
        }

        /// <summary>
        /// Takes the same inputs and calls in the same way as CompleteRateSum, but runs
        /// Wygl_Equip_EquipInspectPlan_RateSum.
        /// </summary>
        public DataTable RateSum(long houseID, DateTime opDateBegin, DateTime opDateEnd)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            paramList.addParameter("@OpDateBegin", SqlDbType.DateTime, 8, opDateBegin);
            paramList.addParameter("@OpDateEnd", SqlDbType.DateTime, 8, opDateEnd);

            DataTable result = new DataTable();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_RateSum", paramList, result);
            return result;
        }

        /// <summary>
        /// 根据设备ID获取某期间内的巡检计划。
        /// </summary>
        /// <param name="equipID"></param>
        /// <param name="opDateBegin"></param>
        /// <param name="opDateEnd"></param>
        /// <returns></returns>
        public DataTable GetByEquipID(long equipID, DateTime opDateBegin, DateTime opDateEnd)
        {
            // Returns the plans of one equipment for the date range as filled by the procedure;
            // the ReturnCode is not passed back.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@EquipID", SqlDbType.BigInt, 8, equipID);
            paramList.addParameter("@OpDateBegin", SqlDbType.DateTime, 8, opDateBegin);
            paramList.addParameter("@OpDateEnd", SqlDbType.DateTime, 8, opDateEnd);

            DataTable result = new DataTable();
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_GetByEquipID", paramList, result);
            return result;
        }


        /// <summary>
        /// 保存bug处理内容
        /// </summary>
        /// <param name="planID"></param>
        /// <param name="bugDealIsDone"></param>
        /// <param name="bugDealUserID"></param>
        /// <param name="bugDealRemark"></param>
        /// <returns></returns>
        public ReturnCode SaveBugDeal(long planID, int bugDealIsDone , long bugDealUserID, string bugDealRemark)
        {
            // bugDealIsDone is sent as an Int flag together with the dealing user and a remark of
            // up to 500 characters. Get later shows BugDealUserID's name as BugDealUserName
            // through its System_Users join.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            paramList.addParameter("@bugDealIsDone", SqlDbType.Int, 8, bugDealIsDone);
            paramList.addParameter("@bugDealUserID", SqlDbType.BigInt, 8, bugDealUserID);
            paramList.addParameter("@bugDealRemark", SqlDbType.NVarChar, 500, bugDealRemark);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_SaveBugDeal", paramList);
            return result;
        }

        /// <summary>
        /// Follows the same pattern as SaveBugDeal for the uncompleted-plan fields; Get exposes
        /// UnCompOpUserID's name as UnCompOpUserName.
        /// </summary>
        public ReturnCode SaveUnComp(long planID, int unCompIsDone, long unCompOpUserID, string unCompRemark)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            paramList.addParameter("@UnCompIsDone", SqlDbType.Int, 8, unCompIsDone);
            paramList.addParameter("@UnCompOpUserID", SqlDbType.BigInt, 8, unCompOpUserID);
            paramList.addParameter("@UnCompRemark", SqlDbType.NVarChar, 500, unCompRemark);

            ReturnCode result = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_SaveUnComp", paramList);
            return result;
        }

        /// <summary>
        /// 与已存在的计划是否存在交叉
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="equipID"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public bool Exists(long houseID, long equipID, DateTime begin, DateTime end, out string result)
        {
            // A row clashes unless its CycErrBeginDate is on or after @end or its CycErrEndDate is
            // before @begin. With an existing window of day 10 to day 20, a new day 20 to day 30
            // clashes, a new day 21 to day 30 does not, and a new day 1 to day 10 does not because
            // 10>=10.
            string text = @"
SELECT EquipName,CycErrBeginDate,CycErrEndDate from Wygl_Equip_EquipInspectPlan a with(nolock)
JOIN Wygl_Equip_EquipSchedule b with(nolock) ON a.ScheduleID=b.ID AND b.HouseID= @houseID
JOIN dbo.Wygl_Equip_Equip c with(nolock) ON a.EquipID=c.ID
where  a.EquipID=@equipID 
and not (a.CycErrBeginDate>=@end OR a.CycErrEndDate<@begin)";

            DataTable ta = new DataTable();
            var paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@houseID", System.Data.SqlDbType.BigInt, 8, houseID);
            paramList.addParameter("@equipID", System.Data.SqlDbType.BigInt, 8, equipID);
            // The bounds are sent as SqlDbType.Date, so any time of day on begin and end is
            // dropped before the comparison.
            paramList.addParameter("@begin", System.Data.SqlDbType.Date, 0, begin);
            paramList.addParameter("@end", System.Data.SqlDbType.Date, 0, end);

            // The inner join to Wygl_Equip_EquipSchedule limits matches to plans that have a
            // schedule in the given house; plans without a matching schedule are never reported.
            BelleRia.DataSource.Query(text, paramList, ta);

            var isAny = ta.Rows.Count > 0;
            if (isAny)
            {
                // Only the first clashing row is reported, naming the equipment and its window
                // formatted by CNullToDateString.
                var row = ta.Rows[0];
                result = string.Format("[{0}]在{1}~{2}已经存在巡检计划"
                    , row["EquipName"]
                    , PublicFuction.CNullToDateString(row["CycErrBeginDate"])
                    , PublicFuction.CNullToDateString(row["CycErrEndDate"])
                );
            }
            else
            {
                // result is empty when nothing overlaps, so callers can test either the bool or
                // the string.
                result = "";
            }
            return isAny;

        }

        /// <summary>
        /// 根据设备类型批量生成巡检计划
        /// </summary>
        public ReturnCode InsertMultiByType(long houseID, long ScheduleID, DateTime begin, DateTime end, string planid)
        {
            // An empty template ID returns at once with only Summary set to the message; no query
            // runs.
            if (string.IsNullOrEmpty(planid))
            {
                return new ReturnCode { Summary = "巡检模板不能为空！" };
            }

            // Picks every equipment whose ClassID equals the class plan's EquipClassID and whose
            // InspectType is 1 (NULL counts as 0), along with the plan's cycle type and error span
            // settings.
            var text = "SELECT b.ID,a.CycleType,a.CycErrSpan,a.CycErrDays FROM Wygl_Equip_EquipClassPlan a with(nolock)\r\nJOIN Wygl_Equip_Equip b with(nolock) ON a.EquipClassID=b.ClassID\r\nWHERE a.ID =@planID AND HouseID=@houseID And isnull(b.InspectType,0)=1";

            var paramList = new BelleRia.Base.ParameterList();
            paramList.addParameter("@houseID", System.Data.SqlDbType.BigInt, 8, houseID);
            // planid arrives as a string and is converted with CNullToInt64 here and again for
            // ClassPlanID below.
            paramList.addParameter("@planID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(planid));

            var ta = new DataTable();
            BelleRia.DataSource.Query(text, paramList, ta);

            var planHandle = new EquipInspectPlan();

            int successRows = 0;
            string errorInfo = "";
            foreach (DataRow dr in ta.Rows)
            {
                var CycleType = PublicFuction.CNullToByte(dr["CycleType"]);
                var CycErrDays = PublicFuction.CNullToSnt(dr["CycErrDays"]);
                var CycErrSpan = PublicFuction.CNullToSnt(dr["CycErrSpan"]);
                var iEquipID = PublicFuction.CNullToInt64(dr["ID"]);
                var iBeginTime = begin;
                var iEndTime = end;

                // CycleCount and CycleValue are fixed at 1, the window comes from begin and end
                // for every equipment, and ClassPlanID ties each generated plan to the template.
                var entity = new EquipInspectPlanEntity
                {
                    PlanDate = new DateTime(1900, 1, 1),
                    CycleTypeID = CycleType,
                    CycleCount = 1,
                    CycleValue = 1,
                    CycErrSpan = CycErrSpan,
                    CycErrDays = CycErrDays,
                    OpStartTime = iBeginTime,
                    OpEndTime = iEndTime,
                    ScheduleID = ScheduleID,
                    CreateUserID = BelleRia.Ado.SystemUsers.UserID,
                    HouseID = houseID,
                    ClassPlanID = PublicFuction.CNullToInt64(planid)
                };

                // InsertMulti runs once per equipment with a single ID, so a failure for one
                // equipment does not stop the others.
                var ret = InsertMulti(entity, iEquipID.ToString());
                // A positive Code adds to successRows, and any other Code appends its Summary as
                // one line of errorInfo. Codes 3, 2 and -9011 give a total of 5 and one error
                // line.
                if (ret.Code > 0)
                {
                    successRows += ret.Code;
                }
                else
                {
                    errorInfo += ret.Summary + "\r\n";
                }
            }

            // Leading '-' characters are trimmed from the collected messages; Code is the sum from
            // the successful calls and is 0 when none succeeded or no equipment matched.
            var returnCode = new ReturnCode { Code = successRows, Summary = errorInfo.TrimStart('-') };
            return returnCode;
        }

        /// <summary>
        /// 根据计划设备 ID,获取巡检点Location
        /// </summary>
        /// <param name="planIDs"></param>
        /// <returns></returns>
        public DataTable GetLocation(string planIDs)
        {
            // The plan IDs go to the procedure as one string, and the filled table is returned
            // without the ReturnCode.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@planIDs", SqlDbType.NVarChar, -1, planIDs);

            DataTable result = new DataTable();

            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_GetLocation", paramList, result);
            return result;
        }

        /// <summary>
        /// Returns every column of the plan plus EquipName and the names of five user IDs. The left
        /// joins give NULL names for missing equipment or users instead of dropping the row, and
        /// ConvertEntity relies on this column shape.
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder xmlText = new StringBuilder();
            xmlText.AppendLine("select a.*,b.EquipName,a10.UserName as OpUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,a14.UserName as BugDealUserName,a15.UserName as UnCompOpUserName  from Wygl_Equip_EquipInspectPlan a with(nolock) ");
            xmlText.AppendLine("          left join Wygl_Equip_Equip b with(nolock) on a.EquipID=b.ID ");
            xmlText.AppendLine("          left join System_Users a10 with(nolock) on a.OpUserID=a10.UserID ");
            xmlText.AppendLine("          left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            xmlText.AppendLine("          left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");
            xmlText.AppendLine("          left join System_Users a14 with(nolock) on a.BugDealUserID=a14.UserID ");
            xmlText.AppendLine("          left join System_Users a15 with(nolock) on a.UnCompOpUserID=a15.UserID ");
            xmlText.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(xmlText.ToString(), null, dt);
            return dt;
        }
        #region 基础方法
        /// <summary>
        /// 记录转换实体类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private EquipInspectPlanEntity ConvertEntity(DataRow dr)
        {
            EquipInspectPlanEntity rv = new EquipInspectPlanEntity();
            // A NULL column's DBNull.ToString() is "", so each property is set only when its text
            // is non-empty and otherwise keeps its initial value. Values are parsed back from
            // text, so DateTime and Decimal parsing follow the current culture.
            if (dr["ScheduleID"].ToString() != "")
            {
                rv.ScheduleID = Int64.Parse(dr["ScheduleID"].ToString());
            }
            if (dr["CycErrSpan"].ToString() != "")
            {
                rv.CycErrSpan = Int16.Parse(dr["CycErrSpan"].ToString());
            }
            if (dr["CycErrDays"].ToString() != "")
            {
                rv.CycErrDays = Int32.Parse(dr["CycErrDays"].ToString());
            }
            if (dr["ID"].ToString() != "")
            {
                rv.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["EquipID"].ToString() != "")
            {
                rv.EquipID = Int64.Parse(dr["EquipID"].ToString());
            }
            // EquipName is the only optional column, read only if present; OpUserName,
            // CreateUserName and UpdateUserName are read unconditionally, so any source table must
            // carry those three.
            if (dr.Table.Columns.Contains("EquipName"))
            {
                if (dr["EquipName"].ToString() != "")
                {
                    rv.EquipName = dr["EquipName"].ToString();
                }
            }
            if (dr["PlanDate"].ToString() != "")
            {
                rv.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr["PlanStatus"].ToString() != "")
            {
                rv.PlanStatus = byte.Parse(dr["PlanStatus"].ToString());
            }
            if (dr["CycleTypeID"].ToString() != "")
            {
                rv.CycleTypeID = byte.Parse(dr["CycleTypeID"].ToString());
            }
            if (dr["CheckItemCount"].ToString() != "")
            {
                rv.CheckItemCount = Int32.Parse(dr["CheckItemCount"].ToString());
            }
            if (dr["CompleteCount"].ToString() != "")
            {
                rv.CompleteCount = Int32.Parse(dr["CompleteCount"].ToString());
            }
            if (dr["CompleteRate"].ToString() != "")
            {
                rv.CompleteRate = Decimal.Parse(dr["CompleteRate"].ToString());
            }
            if (dr["OpStartTime"].ToString() != "")
            {
                rv.OpStartTime = DateTime.Parse(dr["OpStartTime"].ToString());
            }
            if (dr["OpEndTime"].ToString() != "")
            {
                rv.OpEndTime = DateTime.Parse(dr["OpEndTime"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                rv.OpUserID = Int64.Parse(dr["OpUserID"].ToString());
            }
            // The user name columns are copied without the empty check, so a NULL name becomes an
            // empty string.
            rv.OpUserName = dr["OpUserName"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                rv.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            rv.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                rv.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                rv.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            rv.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                rv.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["HouseID"].ToString() != "")
            {
                rv.HouseID = Int64.Parse(dr["HouseID"].ToString());
            }
            if (dr["ItemKind"].ToString() != "")
            {
                rv.ItemKind = byte.Parse(dr["ItemKind"].ToString());
            }

            return rv;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure applies Condition and OrderBy as text and returns two result sets:
            // table 0 is the requested page, and the first cell of table 1 is the total match
            // count.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_GetByQuery", paramList, ds);
            // The count set must come back even when the page is empty, because its first row is
            // read without a check.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据条件获取数据列表
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">检索条件</param>
        /// <param name="orderby">排序方式</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // This overload drops the total count and returns only the page table.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获取检索后记录总数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            // The count is read from the first cell of the first result set returned by the count
            // procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Wygl_Equip_EquipInspectPlan_GetByQueryCount", paramList, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
