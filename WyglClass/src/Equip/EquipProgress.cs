/*
 * Reads and writes equipment inspection schedules through the BelleRia data layer. The
 * entity-based Insert and Update send each field to stored procedures, while the Hashtable
 * overloads compose INSERT and UPDATE text from key/value pairs. Reads go through the private
 * GetByQuery, which expects a page of rows in result table 0 and the total count in table 1;
 * ConvertEntity then maps each row to EquipProgressEntity. Delete refuses schedules that still
 * have inspection plans, and otherwise removes frequency users, then frequencies, then the
 * schedules. Several procedures return an @ErrMsg output that is copied into ReturnCode.Summary
 * when the returned code is at or below a fixed threshold.
 */
using BelleRia;
using BelleRia.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace WyglClass.Equip
{
    /// <summary>
    /// Has no fields, so every method builds its own parameter list and tables, and one instance
    /// can serve any number of calls.
    /// </summary>
    public class EquipProgress
    {
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="parkingSchedule"></param>
        /// <returns></returns>
        public ReturnCode Insert(EquipProgressEntity parkingSchedule, out long id)
        {
            // Parameter names, types and sizes must match the Add procedure; unlike Update, this
            // sends no @ID, @UpdateDate or @Xml.
            ParameterList pl = new ParameterList();

            pl.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            pl.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            pl.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            pl.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            pl.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            pl.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            pl.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, parkingSchedule.CreateUserID);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            pl.addParameter("@OperationType", SqlDbType.Char, 4, parkingSchedule.OperationType);
            pl.addParameter("@AuditorID", SqlDbType.BigInt, 8, parkingSchedule.AuditorID);
            pl.addParameter("@ReviewerID", SqlDbType.BigInt, 8, parkingSchedule.ReviewerID);
            pl.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);

            System.Data.DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_Add", pl, dt);

            // The procedure is expected to return the new key in the first cell of its first row;
            // if no row comes back, id falls back to 0.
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
        /// 修改
        /// </summary>
        /// <param name="parkingSchedule"></param>
        /// <returns></returns>
        public ReturnCode Update(EquipProgressEntity parkingSchedule)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@ID", SqlDbType.BigInt, 8, parkingSchedule.ID);
            pl.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            pl.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            pl.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            pl.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            pl.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            pl.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            pl.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, parkingSchedule.UpdateDate);
            // A size of -1 sends Xml as an unbounded nvarchar, so the text is not cut to a fixed
            // length.
            pl.addParameter("@Xml", SqlDbType.NVarChar, -1, parkingSchedule.Xml);
            pl.addParameter("@OperationType", SqlDbType.Char, 4, parkingSchedule.OperationType);
            pl.addParameter("@AuditorID", SqlDbType.BigInt, 8, parkingSchedule.AuditorID);
            pl.addParameter("@ReviewerID", SqlDbType.BigInt, 8, parkingSchedule.ReviewerID);
            pl.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_Update", pl, dt);

            return rc;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Reduces the list to numeric ids only, so the text spliced into the IN clauses below
            // holds only digits and commas.
            ids = ToIdList(ids);
            #region 验证下面是否存在巡检记录 END
            // Selects the names of requested schedules that still have rows in
            // Wygl_Equip_EquipInspectPlan; any hit blocks the whole batch, not just those
            // schedules.
            string sql = "SELECT ScheduleName FROM Wygl_Equip_EquipSchedule a with(nolock)  WHERE a.ID in(" + ids + ") and exists (select 1 from  Wygl_Equip_EquipInspectPlan b with(nolock) where a.ID=b.ScheduleID)";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                string strErr = "";
                // Joins the blocking names, e.g. rows "A" and "B" give "A,B," and then "A,B" after
                // TrimEnd, before the fixed message text is added; nothing is deleted on this
                // path.
                foreach (DataRow dr in dt.Rows)
                {
                    strErr += dr[0].ToString() + ",";
                }
                rc.Summary = strErr.TrimEnd(',') + "下存在巡检记录，无法删除！";
                return rc;
            }

            #endregion 验证下面是否存在巡检记录 END  
            // Order matters: the first statement finds Frequency rows by ScheduleID to remove
            // their users, so it must run before those Frequency rows are deleted, and the
            // schedules go last.
            rc = DataSource.Execute(@"Delete from Wygl_Equip_FrequencyUser where FrequencyID IN (  select ID from Wygl_Equip_Frequency with(nolock) where ScheduleID in(" + ids + @"));
                                     Delete from Wygl_Equip_Frequency where ScheduleID in(" + ids + @"); 
                                     Delete from Wygl_Equip_EquipSchedule where id in(" + ids + ");", null);
            return rc;
        }

        /// <summary>
        /// 将编号集合整理为只含数字编号的列表
        /// </summary>
        /// <param name="ids">编号集合,使用,进行分隔</param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Trims each piece and keeps only those that parse as long, re-emitted in canonical
            // form: " 12, abc,+7 ,," becomes "12,7". Null input is treated as empty and yields "".
            List<string> list = new List<string>();
            foreach (string s in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(s.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        /// <param name="ids">编号集合,必须使用,进行分隔</param>
        /// <returns></returns>
        public ReturnCode ForceDel(string ids)
        {
            ParameterList pl = new ParameterList();
            // Passes ids to the procedure as given; it skips ToIdList and the inspection-plan
            // check that Delete runs in C#.
            pl.addParameter("@IDs", SqlDbType.NVarChar, 2000, ids);

            DataTable dt = new DataTable();

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_ForceDel", pl, dt);

            return rc;
        }

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Routes through Delete(string), so a single id gets the same inspection-plan check
            // and cascade.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 检索单条实体
        /// </summary>
        /// <returns></returns>
        public EquipProgressEntity GetEntity(long id)
        {
            // Asks for page size 1 filtered on A.ID; when no row matches, Rows[0] throws instead
            // of returning null.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 获取计划进度 列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<EquipProgressEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the procedure's second result table and counts all matches,
            // not just the rows in this page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EquipProgressEntity> list = new List<EquipProgressEntity>();

            foreach (DataRow dr in dt.Rows)
            {
                EquipProgressEntity entity = ConvertEntity(dr);
                list.Add(entity);
            }

            return list;
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="ht">对象哈希表</param>
        /// <param name="id">新增的id</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator hte = ht.GetEnumerator();

            StringBuilder insetStr = new StringBuilder();       //新增记录sql
            StringBuilder insetKeyStr = new StringBuilder();    //新增记录的字段名
            StringBuilder insetValueStr = new StringBuilder();  //新增记录字段对应的值
            // Keys and values are appended in the same pass, so column names and values stay in
            // the same order.
            while (hte.MoveNext())
            {
                // Column names are passed through CStrToSqlStr, stripped of spaces and have ]
                // doubled before being wrapped in brackets.
                insetKeyStr.Append("[" + PublicFuction.CStrToSqlStr(hte.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty value string is written as SQL Null; any other value becomes a quoted
                // literal, so the server converts it to the column type.
                if (!hte.Value.ToString().Equals(""))
                {
                    insetValueStr.Append("'" + PublicFuction.CStrToSqlStr(hte.Value.ToString()) + "',");
                }
                else
                {
                    insetValueStr.Append("Null" + ",");
                }
            }

            // When the table is empty, no statement is built and the query text stays empty.
            if (insetKeyStr.Length > 0)
            {
                insetStr.AppendLine("Insert into Wygl_Equip_EquipSchedule ");
                insetStr.AppendLine("(");
                // Substring drops the trailing comma left by the loop, e.g. "[A],[B]," becomes
                // "[A],[B]".
                insetStr.AppendLine(insetKeyStr.ToString().Substring(0, insetKeyStr.ToString().Length - 1));
                insetStr.AppendLine(")");
                insetStr.AppendLine("values");
                insetStr.AppendLine("(");
                insetStr.AppendLine(insetValueStr.ToString().Substring(0, insetValueStr.ToString().Length - 1));
                insetStr.AppendLine(")");
                // SCOPE_IDENTITY returns the identity created by this insert, which is read below
                // as the new id.
                insetStr.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();

            ReturnCode rc = DataSource.Query(insetStr.ToString(), null, dt);

            if (dt.Rows.Count > 0)
            {
                // With no returned row, id is 0.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return rc;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht">对象哈希表</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder updateStr = new StringBuilder();      //更新记录sql
            IDictionaryEnumerator hte = ht.GetEnumerator();

            updateStr.AppendLine("Update Wygl_Equip_EquipSchedule Set");
            // k only marks the first pass: the first pair gets no leading comma and k becomes 2,
            // and every later pair is prefixed with a comma, e.g. "[A]='1',[B]=Null".
            int k = 1;
            while (hte.MoveNext())
            {
                if (k > 1)
                {
                    updateStr.Append(",");
                }
                else
                {
                    k++;
                }
                updateStr.Append("[" + hte.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Insert, whitespace-only values are also written as Null here, because the
                // value is trimmed before the check.
                if (!hte.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes in the value are doubled before it is enclosed in quotes.
                    updateStr.Append("'" + hte.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    updateStr.Append("Null");
                }
            }

            string strOrg = string.Empty;

            if (updateStr.Length > 0)
            {
                // The header line is always appended first, so this check always passes and the
                // WHERE on ID is always added.
                updateStr.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(updateStr.ToString(), null);
            return rc;
        }

        /// <summary>
        ///根据值获取类型
        /// </summary>
        /// <param name="iTypeId"></param>
        /// <returns></returns>
        public static string GetCycleType(string iTypeId)
        {
            if (!string.IsNullOrEmpty(iTypeId))
            {
                // Trimmed before matching, so " 5 " matches "5"; ToLower has no effect on digit
                // strings.
                switch (iTypeId.Trim().ToLower())
                {
                    case "0": { return "其它"; }
                    case "1": { return "日巡检"; }
                    case "2": { return "周巡检"; }
                    case "3": { return "双周巡检"; }
                    case "4": { return "半月巡检"; }
                    case "5": { return "月巡检"; }
                    case "6": { return "季巡检"; }
                    case "7": { return "半年巡查"; }
                    case "8": { return "年巡检"; }
                    case "9": { return "双月巡检"; }
                    case "10": { return "半季巡检"; }
                    default: { return "其它"; }
                }
            }
            else
            {
                return "未知";
            }
        }

        /// <summary>
        /// Maps a plan status code to its label; null or empty input returns the same label as "0",
        /// and any other unknown code returns a separate label.
        /// </summary>
        public static string GetPlanStatusValue(string istat)
        {
            if (!string.IsNullOrEmpty(istat))
            {
                switch (istat.Trim().ToLower())
                {
                    case "0": { return "未巡检"; }
                    case "1": { return "部分巡检"; }
                    case "2": { return "已完成"; }
                    default: { return "未知状态"; }
                }
            }
            else
            {
                return "未巡检";
            }
        }

        /// <summary>
        /// 复制计划
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode CopySchedule(long id)
        {
            ParameterList pl = new ParameterList();
            // The current user is taken from SystemUsers.UserID, not passed in by the caller.
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, id);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            DataTable dt = new DataTable();

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_Copy", pl);
            // getParameter(2) reads @ErrMsg by position as the third parameter added; reordering
            // the addParameter calls would make this read another parameter.
            if (rc.Code < 1)
            {
                rc.Summary = pl.getParameter(2).Value.ToString();
            }
            return rc;
        }

        #region 生成计划

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequency(long scheduleID, long userID)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first because getParameter(0) below reads it by position.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pl.addParameter("@userID", SqlDbType.BigInt, 8, userID);

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_GenerateByFrequency", pl);
            // Only codes at or below -9010 replace Summary with the procedure's message; other
            // codes keep whatever the data layer set.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 生成再次
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            ParameterList pl = new ParameterList();
            // Same parameter order and error handling as GenerateByFrequency; only the procedure
            // differs.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pl.addParameter("@userID", SqlDbType.BigInt, 8, userID);

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_GenerateByFrequencyAgain", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }

        #endregion 生成计划

        #region 巡检

        /// <summary>
        /// 获取巡检内容 列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // The condition is sent as an unbounded nvarchar here, while the schedule query limits
            // it to 1000 characters.
            pl.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_GetByQuery", pl, ds);
            // Expects a second result table holding the total count in its first cell; if that
            // table or row is missing, indexing throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 删除频率
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Delete(string ids)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // @ErrMsg must stay first, because getParameter(0) reads it after the call.
            pl.addParameter("@ids", SqlDbType.NVarChar, -1, ids);

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_Delete", pl);

            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }

            return rc;
        }

        /// <summary>
        /// 在某个任务下的增加设备
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="EquipIds"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Add(long scheduleID, string EquipIds)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            // Equipment ids go as one unbounded string, and the procedure is left to split it.
            pl.addParameter("@EquipIds", SqlDbType.NVarChar, -1, EquipIds);

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_Add", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }

            return rc;
        }

        /// <summary>
        /// 批量更新巡检内容
        /// </summary>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Save(string saveStr)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // The whole batch is sent as one unbounded string; any error text comes back through
            // @ErrMsg at position 0.
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_Save", pl);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 批量更改人员
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            // The condition is limited to 3000 characters, and no error message is read back from
            // this procedure.
            pl.addParameter("@Condition", SqlDbType.NVarChar, 3000, condition);

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_ChangeFrequencyUser", pl);
            return rc;
        }

        #endregion 巡检

        /// <summary>
        /// 外部调用存储过程，因为任务状态将会变动
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpadteInfo()
        {
            // Takes no parameters; the procedure works on its own criteria, so the caller gets
            // only the return code.
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipProgressUpadteInfo", null);
            return rc;
        }

        /// <summary>
        /// 根据编号检索单条记录
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            // The condition starts with " and", so it is expected to be appended after an existing
            // filter in the procedure; page index 0 and size 1 ask for the first matching row.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "");

            return dt;
        }

        /// <summary>
        /// 将DataRow转换为对象实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private EquipProgressEntity ConvertEntity(DataRow dr)
        {
            EquipProgressEntity parkingSchedule = new EquipProgressEntity();
            // HouseName is the only column checked before reading; every other column is read
            // directly, so a result set without one of them throws.
            if (dr.Table.Columns.Contains("HouseName"))
            {
                parkingSchedule.HouseName = dr["HouseName"].ToString();
            }
            // A database null turns into "" through ToString, so these checks leave the entity's
            // defaults in place instead of failing to parse.
            if (dr["ID"].ToString() != "") parkingSchedule.ID = long.Parse(dr["ID"].ToString());
            parkingSchedule.ScheduleName = dr["ScheduleName"].ToString();


            if (dr["ScheduleYear"].ToString() != "") parkingSchedule.ScheduleYear = int.Parse(dr["ScheduleYear"].ToString());
            if (dr["ScheduleDate"].ToString() != "") parkingSchedule.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            if (dr["ScheduleUserID"].ToString() != "") parkingSchedule.ScheduleUserID = long.Parse(dr["ScheduleUserID"].ToString());
            parkingSchedule.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["HouseID"].ToString() != "") parkingSchedule.HouseID = long.Parse(dr["HouseID"].ToString());
            if (dr["FinishRate"].ToString() != "") parkingSchedule.FinishRate = decimal.Parse(dr["FinishRate"].ToString());
            if (dr["IsAudit"].ToString() != "") parkingSchedule.IsAudit = byte.Parse(dr["IsAudit"].ToString());
            if (dr["AuditUserID"].ToString() != "") parkingSchedule.AuditUserID = long.Parse(dr["AuditUserID"].ToString());
            parkingSchedule.AuditUserName = dr["AuditUserName"].ToString();
            if (dr["AuditDate"].ToString() != "") parkingSchedule.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            parkingSchedule.Remark = dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "") parkingSchedule.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            parkingSchedule.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "") parkingSchedule.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            if (dr["UpdateUserID"].ToString() != "") parkingSchedule.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            parkingSchedule.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "") parkingSchedule.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            if (dr["CycleEnd"].ToString() != "") parkingSchedule.CycleEnd = DateTime.Parse(dr["CycleEnd"].ToString());
            if (dr["CycleBegin"].ToString() != "") parkingSchedule.CycleBegin = DateTime.Parse(dr["CycleBegin"].ToString());
            if (dr["IsGenerate"].ToString() != "") parkingSchedule.IsGenerate = byte.Parse(dr["IsGenerate"].ToString());
            // Null text columns get fixed fallbacks: OperationType becomes "0000", and the id and
            // count columns become 0.
            parkingSchedule.OperationType = (!string.IsNullOrEmpty(dr["OperationType"].ToString())) ? dr["OperationType"].ToString() : "0000";
            parkingSchedule.AuditorID = (!string.IsNullOrEmpty(dr["AuditorID"].ToString())) ? long.Parse(dr["AuditorID"].ToString()) : 0;
            parkingSchedule.ReviewerID = (!string.IsNullOrEmpty(dr["ReviewerID"].ToString())) ? long.Parse(dr["ReviewerID"].ToString()) : 0;
            parkingSchedule.AuditorName = dr["AuditorName"].ToString();
            parkingSchedule.ReviewerName = dr["ReviewerName"].ToString();
            parkingSchedule.PlanStatus = (!string.IsNullOrEmpty(dr["PlanStatus"].ToString())) ? int.Parse(dr["PlanStatus"].ToString()) : 0;
            // Stored as display text with a percent sign, e.g. 45.50 gives "45.50%" and a null
            // gives "0.00%".
            parkingSchedule.CompletionRate = ((!string.IsNullOrEmpty(dr["CompletionRate"].ToString())) ? dr["CompletionRate"].ToString() : "0.00") + "%";
            parkingSchedule.BugCount = (!string.IsNullOrEmpty(dr["BugCount"].ToString())) ? int.Parse(dr["BugCount"].ToString()) : 0;
            return parkingSchedule;
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipProgress_GetByQuery", pl, ds);
            // The count in table 1 covers every row matching the condition, so callers can page
            // through the results.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 获取所有计划进度
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;

            // Wraps the overload above and discards the total count.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_GetByQueryCount", pl, ds);

            // Reads the count from the first cell of the procedure's first and only expected
            // result table.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
    }
}
