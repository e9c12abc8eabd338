/*
 * Wraps database access for one kind of inspection schedule, its per-equipment frequency rows,
 * their check items and the room and user sets linked to a schedule. Most methods share one
 * pattern: fill a ParameterList, run a stored procedure through DataSource.RunProc, and when the
 * returned code is -9010 or lower, replace Summary with the text of the first parameter (@ErrMsg).
 * Reads go from GetEntity or GetListByQuery through Get or GetByQuery to the paged procedure, then
 * through ConvertEntity into entities. Delete checks the ID list before any SQL runs, and it
 * refuses while inspect-plan rows still point at a schedule. The Hashtable overloads of Insert and
 * Update and the helper queries build SQL text directly instead of calling procedures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Data;

namespace WyglClass.Equip
{
    /// <summary>
    /// 公摊房计划
    /// </summary>
    public class PublicRoomSchedule
    {
        /// <summary>
        /// 计划生成频率
        /// </summary>
        public ReturnCode GenerateByFrequency(long scheduleID, long userID)
        {
            string proc = "Wygl_Equip_PublicRoomSchedule_GenerateByFrequency";
            ParameterList plist = new ParameterList();
            plist.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            plist.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            plist.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            var r = DataSource.RunProc(proc, plist);
            // Only codes of -9010 or lower swap in the procedure's message. For example, -9011
            // sets Summary to the @ErrMsg text, while -9000 keeps the Summary that RunProc
            // produced.
            if (r.Code <= -9010) { r.Summary = plist.getParameter(0).Value.ToString(); }
            return r;
        }

        /// <summary>
        /// 计划生成频率再生成
        /// </summary>
        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            // Same call shape as GenerateByFrequency; only the procedure name differs, so both
            // share the @ErrMsg index rule.
            string proc = "Wygl_Equip_PublicRoomSchedule_GenerateByFrequencyAgain";
            ParameterList plist = new ParameterList();
            plist.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            plist.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            plist.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            var r = DataSource.RunProc(proc, plist);
            if (r.Code <= -9010) { r.Summary = plist.getParameter(0).Value.ToString(); }
            return r;
        }

        /// <summary>
        /// 得到频率设备
        /// </summary>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList plist = new ParameterList();
            // currentPage is passed straight through as @PageIndex. Get passes 0 here with a page
            // size of 1.
            plist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            plist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // The condition is a SQL fragment handed to the procedure. Its size here is -1, while
            // the schedule query in GetByQuery caps it at 1000.
            plist.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            plist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dt = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomFrequency_GetByQuery", plist, dt);
            // The procedure must return two result sets: rows in the first, and the total in row
            // 0, column 0 of the second. Indexing Tables[1] throws if the second set is absent.
            totalCount = PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);
            return dt.Tables[0];
        }

        /// <summary>
        /// 巡检频率设备删除
        /// </summary>
        public ReturnCode Frequency_Delete(string ids)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // The whole ID list travels as one string; splitting it is left to the procedure.
            plist.addParameter("@ids", SqlDbType.NVarChar, -1, ids);
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomFrequency_Delete",plist);
            if (r.Code <= -9010) { r.Summary = plist.getParameter(0).Value.ToString(); }
            return r;
        }

        /// <summary>
        /// 巡检频率设备添加
        /// </summary>
        public ReturnCode Frequency_Add(long scheduleID,string EquipIds)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            plist.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            // All equipment IDs for the schedule go in one string parameter, alongside the single
            // schedule ID.
            plist.addParameter("@EquipIds", SqlDbType.NVarChar, -1, EquipIds);
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomFrequency_Add", plist);
            if (r.Code <= -9010) { r.Summary = plist.getParameter(0).Value.ToString(); }
            return r;
        }

        /// <summary>
        /// 保存巡检频率设备
        /// </summary>
        public ReturnCode Frequency_Save(string saveStr)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // saveStr is passed unparsed; its format is whatever the save procedure reads.
            plist.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomFrequency_Save",plist);
            if (r.Code <= -9010) { r.Summary = plist.getParameter(0).Value.ToString(); }
            return r;
        }

        /// <summary>
        /// 更新频率设备责任人
        /// </summary>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            // No @ErrMsg is declared here, so the ReturnCode from RunProc is returned as it is.
            // The condition is capped at 3000 characters.
            ParameterList plist = new ParameterList();
            plist.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            plist.addParameter("@Condition", SqlDbType.NVarChar, 3000, condition);
            ReturnCode r = DataSource.RunProc("Wygl_Equip_Frequency_ChangeFrequencyUser", plist);
            return r;
        }

        #region 删除计划
        /// <summary>
        /// 删除公摊房计划
        /// </summary>
        /// <param name="ids">计划ID，逗号分隔</param>
        public ReturnCode Delete(string ids)
        {
            ReturnCode r = new ReturnCode();
            // Each comma-separated piece, trimmed of spaces and single quotes, must parse as a
            // long. "12, '15'" passes. "12,,15" fails on the empty piece, and null or "" becomes
            // one empty piece, so it is rejected too.
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (!long.TryParse(part.Trim().Trim('\''), out value))
                {
                    // This early return carries only the message; no SQL has run yet.
                    r.Summary = "计划ID无效！";
                    return r;
                }
            }
            //验证计划下是否存在巡检记录
            string sql = @"SELECT ScheduleName FROM Wygl_Equip_PublicRoomSchedule a with(nolock)  WHERE a.ID in("+ids+") and exists (select 1 from  Wygl_Equip_PublicRoomInspectPlan b with(nolock) where a.ID=b.ScheduleID)";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // One referenced schedule blocks the whole batch. With names A and B found, Summary
            // becomes "A,B下存在巡检记录，无法删除！" and nothing is deleted.
            if (dt.Rows.Count > 0)
            {
                string name = "";
                foreach (DataRow row in dt.Rows)
                {
                    name += row[0].ToString() + ",";
                }
                r.Summary = name.TrimEnd(',') + "下存在巡检记录，无法删除！";
                return r;
            }

            // One batch removes the room links, then the user links, and the schedule rows last,
            // so the link rows are gone before their schedule.
            r = DataSource.Execute(@"Delete from Wygl_Equip_PublicRoomForRoom where ScheduleID IN (" + ids + @");
                                     Delete from Wygl_Equip_PublicRoomForUser where ScheduleID IN (" + ids + @");
                                     Delete from Wygl_Equip_PublicRoomSchedule where id in(" + ids + ");", null);
            return r;
        }

        /// <summary>
        /// 删除公摊房计划
        /// </summary>
        public ReturnCode Delete(long id)
        {
            // Formats the number and reuses the string overload, so a single ID goes through the
            // same validation and reference check.
            return (Delete(id.ToString()));
        }
        #endregion

        #region 公摊房计划实体获得并转化
        /// <summary>
        /// 获得公摊房计划
        /// </summary>
        public PublicRoomScheduleEntity GetEntity(long id)
        {
            // Get filters the paged query on A.ID. If no schedule has that id, Rows[0] throws
            // instead of returning null.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion

        #region 得到公摊房计划列表／分页
        /// <summary>
        /// 得到公摊房计划列表／分页
        /// </summary>
        public List<PublicRoomScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Rows are converted in the order the procedure returns them, and totalCount comes
            // unchanged from GetByQuery.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<PublicRoomScheduleEntity> list = new List<PublicRoomScheduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                PublicRoomScheduleEntity ppve = ConvertEntity(dr);
                list.Add(ppve);
            }
            return list;
        }

        /// <summary>
        /// Returns the raw page without ConvertEntity, so columns that the entity does not map stay
        /// available to the caller.
        /// </summary>
        public DataTable GetQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }
        #endregion

        #region 公摊房计划增加
        /// <summary>
        /// 公摊房计划增加
        /// </summary>
        public ReturnCode Insert(PublicRoomScheduleEntity parkingSchedule, out long id)
        {
            // The variable named proc holds the parameter list; the procedure name is given at the
            // RunProc call.
            ParameterList proc = new ParameterList();
            proc.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            proc.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            proc.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            proc.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            proc.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            proc.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            proc.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            proc.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);

            proc.addParameter("@CreateUserID", SqlDbType.BigInt, 8, parkingSchedule.CreateUserID);
            proc.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            proc.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);
            proc.addParameter("@DepartmentID", SqlDbType.BigInt, 8, parkingSchedule.DepartmentID);

            proc.addParameter("@CycleTypeID", SqlDbType.Int, 8, parkingSchedule.CycleTypeID);
            // The operator users and the room IDs each travel as one varchar string, of up to 500
            // and 4000 characters.
            proc.addParameter("@OpUserID", SqlDbType.VarChar, 500, parkingSchedule.OpUserID);
            proc.addParameter("@RoomIDs", SqlDbType.VarChar, 4000, parkingSchedule.RoomIDs);

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomSchedule_Add", proc, dt);
            // The new id is read from the first column of the procedure's first row. With no row
            // it is 0, which callers can test.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return r;
        }

        #endregion

        #region 公摊房计划更新
        /// <summary>
        /// 公摊房计划更新
        /// </summary>
        public ReturnCode Update(PublicRoomScheduleEntity parkingSchedule)
        {
            // Unlike Insert, this sends @ID and @UpdateDate and leaves out CreateUserID, so the
            // creator fields are not part of the update.
            ParameterList proc = new ParameterList();
            proc.addParameter("@ID", SqlDbType.BigInt, 8, parkingSchedule.ID);
            proc.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            proc.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            proc.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            proc.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            proc.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            proc.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            proc.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            proc.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            proc.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            proc.addParameter("@UpdateDate", SqlDbType.DateTime, 8, parkingSchedule.UpdateDate);
            proc.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);
            proc.addParameter("@DepartmentID", SqlDbType.BigInt, 8, parkingSchedule.DepartmentID);

            proc.addParameter("@CycleTypeID", SqlDbType.Int, 8, parkingSchedule.CycleTypeID);
            proc.addParameter("@OpUserID", SqlDbType.VarChar, 500, parkingSchedule.OpUserID);
            proc.addParameter("@RoomIDs", SqlDbType.VarChar, 4000, parkingSchedule.RoomIDs);

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomSchedule_Update", proc, dt);

            return r;
        }

        #endregion
        #region 表新增更新
        /// <summary>
        /// 计划新增
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Column names and values are appended in the same pass over the Hashtable. Its order
            // is arbitrary, but the two lists stay aligned position by position.
            System.Collections.IDictionaryEnumerator d = ht.GetEnumerator();
            StringBuilder sql = new StringBuilder();

            StringBuilder fieldName = new StringBuilder();
            StringBuilder fieldValue = new StringBuilder();
            while (d.MoveNext())
            {
                // Keys pass through CStrToSqlStr, have spaces stripped and are wrapped in brackets
                // to form column names.
                fieldName.Append("[" + PublicFuction.CStrToSqlStr(d.Key.ToString()).Replace(" ", "") + "],");

                // Only an exact empty string becomes NULL; every other value is written as a
                // quoted text literal. A null value throws at ToString.
                if (!d.Value.ToString().Equals(""))
                {
                    fieldValue.Append("'" + PublicFuction.CStrToSqlStr(d.Value.ToString()) + "',");
                }
                else
                {
                    fieldValue.Append("Null,");
                }
            }
            // With an empty Hashtable this is skipped and the batch stays empty.
            if (fieldName.Length > 0)
            {
                sql.AppendLine("Insert into Wygl_Equip_PublicRoomSchedule ");
                sql.AppendLine("(");
                // Substring drops the trailing comma, so "[A],[B]," becomes "[A],[B]".
                sql.AppendLine(fieldName.ToString().Substring(0, fieldName.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(fieldValue.ToString().Substring(0, fieldValue.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(sql.ToString(), null, dt);

            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return r;
        }

        /// <summary>
        /// 公摊房计划更新
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sql = new StringBuilder();
            System.Collections.IDictionaryEnumerator d = ht.GetEnumerator();
            sql.AppendLine("Update Wygl_Equip_PublicRoomSchedule Set");
            // count is used only as a first-item flag: the first pair gets no comma and each later
            // pair is prefixed with one. For example, {A:"1", B:""} with id 5 gives
            // Set[A]='1',[B]=Null where ID=5.
            int count = 1;
            while (d.MoveNext())
            {
                if (count > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    count++;
                }
                // Doubling ']' keeps each key inside one bracketed identifier, and doubling single
                // quotes below keeps each value a single literal.
                sql.Append("[" + d.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty or only whitespace become Null here, whereas Insert
                // converts only exact empty strings.
                if (!d.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + d.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            if (sql.Length > 0)
            {
                // The WHERE clause limits the update to the one row with the given id.
                sql.AppendLine(" where ID=" + id);
            }

            ReturnCode r = DataSource.Execute(sql.ToString(), null);

            return r;
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 根据计划类型(0其它,1日巡检,2周巡检,3月巡检,4年巡检)
        /// </summary>
        public static string GetCycleType(string iTypeId)
        {
            if (!string.IsNullOrEmpty(iTypeId))
            {
                // Input is trimmed before matching, so " 3 " gives "月巡检". "0" and any unmatched
                // code both give "其它", while null or empty gives "未知".
                switch (iTypeId.Trim().ToLower())
                {
                    case "0":
                        return "其它";
                    case "1":
                        return "日巡检";
                    case "2":
                        return "周巡检";
                    case "3":
                        return "月巡检";
                    case "4":
                        return "年巡检";
                    default:
                        return "其它";
                }
            }
            return "未知";
        }

        /// <summary>
        /// 根据计划状态(0  未巡检   1 部分巡检   2  已完成)
        /// </summary>
        public static string GetPlanStatusValue(string istat)
        {
            if (!string.IsNullOrEmpty(istat))
            {
                // Null or empty input gives "未巡检", the same text as "0". A non-empty unmatched
                // value such as "5" gives "未知状态".
                switch (istat.Trim().ToLower())
                {
                    case "0":
                        return "未巡检";
                    case "1":
                        return "部分巡检";
                    case "2":
                        return "已完成";
                    default:
                        return "未知状态";
                }
            }
            return "未巡检";
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 按ID得到公摊房计划
        /// </summary>
        private DataTable Get(long id)
        {
            // Asks for page index 0 with page size 1, and passes the id as a condition fragment
            // that starts with "and" and uses alias A.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "");
            return dt;
        }

        /// <summary>
        /// 把DataRow转化为公摊房计划实体
        /// </summary>
        private PublicRoomScheduleEntity ConvertEntity(DataRow dr)
        {
            // Only HouseName is checked for presence. Every other column is read directly, so a
            // result set missing one of them throws.
            PublicRoomScheduleEntity ent = new PublicRoomScheduleEntity();
            #region
            if (dr.Table.Columns.Contains("HouseName"))
            {
                ent.HouseName = dr["HouseName"].ToString();
            }
            // A DBNull field turns into "" through ToString, so null numeric and date columns
            // leave the entity's defaults, and text fields become "".
            if (dr["ID"].ToString() != "")
            {
                ent.ID = Int64.Parse(dr["ID"].ToString());
            }
            ent.ScheduleName = dr["ScheduleName"].ToString();
            if (dr["ScheduleYear"].ToString() != "")
            {
                ent.ScheduleYear = int.Parse(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                // Dates are parsed from their ToString text, so parsing relies on the same culture
                // that formatted them.
                ent.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                ent.ScheduleUserID = Int64.Parse(dr["ScheduleUserID"].ToString());
            }
            ent.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                ent.HouseID = Int64.Parse(dr["HouseID"].ToString());
            }
            ent.Remark = dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                ent.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            ent.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                ent.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                ent.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            ent.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                ent.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["CycleEnd"].ToString() != "")
            {
                ent.CycleEnd = DateTime.Parse(dr["CycleEnd"].ToString());
            }
            if (dr["CycleBegin"].ToString() != "")
            {
                ent.CycleBegin = DateTime.Parse(dr["CycleBegin"].ToString());
            }
            // A null PlanStatus is set to 0 explicitly, which GetPlanStatusValue shows as "未巡检".
            ent.PlanStatus = !string.IsNullOrEmpty(dr["PlanStatus"].ToString()) ? int.Parse(dr["PlanStatus"].ToString()) : 0;
            if (dr["DepartmentID"].ToString() != "")
            {
                ent.DepartmentID = Int64.Parse(dr["DepartmentID"].ToString());
            }
            if (dr["CycleTypeID"].ToString() != "")
            {
                ent.CycleTypeID = int.Parse(dr["CycleTypeID"].ToString());
            }
            ent.DepartmentName = dr["DepartmentName"].ToString();
            #endregion
            return ent;
        }

        /// <summary>
        /// 按条件及排序条件得到公摊房计划
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            // Core paged query behind Get, GetEntity, GetListByQuery and GetQuery. It has the same
            // two-result-set requirement as Frequency_GetByQuery.
            ParameterList plist = new ParameterList();
            plist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            plist.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            plist.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            plist.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dt = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomSchedule_GetByQuery", plist, dt);
            totalCount = PublicFuction.CNullToInt(dt.Tables[1].Rows[0][0]);

            return dt.Tables[0];
        }

        /// <summary>
        /// 按条件及排序条件得到公摊房计划
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Convenience overload for callers that need the page but not the total; the count is
            // read and then discarded.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        #endregion

        #region 巡检标准与巡检计划设备对应及方法执行结果
        /// <summary>
        /// 得到频率设备的巡检项
        /// </summary>
        public DataTable FrequencyCheckItemSet_GetByQuery(long frequencyID, long equipID)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            plist.addParameter("@EquipID", SqlDbType.BigInt, 8, equipID);
            DataTable dt = new DataTable();
            // Returns whatever table the procedure fills, matched by both frequency ID and
            // equipment ID.
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomFrequencyCheckItemSet_GetByQuery", plist, dt);
            return dt;
        }

        /// <summary>
        /// 巡检项保存
        /// </summary>
        public ReturnCode FrequencyCheckItemSetAdd(long frequencyID, string checkItemIDs)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            // The check item IDs are sent as one string for the procedure to store against the
            // frequency row.
            plist.addParameter("@CheckItemIDs", SqlDbType.NVarChar, -1, checkItemIDs);
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomFrequencyCheckItemSet_Save", plist);
            if (r.Code <= -9010) { r.Summary = plist.getParameter(0).Value.ToString(); }
            return r;
        }

        /// <summary>
        /// 从其他频率设备赋值到当前频率设备
        /// </summary>
        public ReturnCode FrequencyCheckItemSetUpCopy(long frequencyID, string frequencyIDs)
        {
            ParameterList plist = new ParameterList();            
            plist.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            // Several source frequency IDs travel in one varchar string; their check items are
            // copied onto frequencyID.
            plist.addParameter("@CopyFrequencyIDs", SqlDbType.VarChar, -1, frequencyIDs);
            ReturnCode r = DataSource.RunProc("Wygl_Equip_PublicRoomFrequencyCheckItemSetUp_Copy", plist);
            if (r.Code <= -9010) { r.Summary = plist.getParameter(0).Value.ToString(); }
            return r;
        }
        #endregion

        //删除规格巡检时间
        public ReturnCode InspectionTimeDelete(long ScheduleID)
        {
            ReturnCode r = new ReturnCode();
            // Removes the inspection-time rows of every frequency row belonging to the schedule
            // through a subquery; the frequency rows and the schedule itself remain.
            r = DataSource.Execute("DELETE Wygl_Equip_PublicRoomFrequencyOfInspectionTime WHERE FrequencyID IN(SELECT ID FROM Wygl_Equip_PublicRoomFrequency WITH(NOLOCK) WHERE ScheduleID="+ScheduleID+")",null);
            return r;
        }

        #region 辅助获得用户所属部门
        /// <summary>
        /// 获得部门名称及ID
        /// </summary>
        public DataTable GetDepartmentInfo(long UserID)
        {
            // The LEFT JOIN keeps a user with no matching department row, with a null
            // DepartmentName. An unknown user yields an empty table.
            string sql = @"SELECT b.DepartmentName,a.DepartmentID FROM dbo.System_Users a with(nolock)  LEFT JOIN dbo.System_Department b with(nolock) ON a.DepartmentID=b.DepartmentID  WHERE a.UserID=" + UserID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 判断是否为公摊房
        /// </summary>
        public bool ValidateIsPublicRoom(long HouseID)
        {
            // Returns true when at least one joined row passes every filter, even if several rooms
            // match. The r.HouseKind test in WHERE means a house with no room row never matches.
            string sql = "select A.ID  from CRM_HouseInfo A with (nolock)  LEFT JOIN dbo.CRM_RoomInfo r WITH(NOLOCK) ON a.ID=r.HouseID  where 1=1 and A.ResKind IN('5','6','7','8') and r.HouseKind=4 and A.id= " + HouseID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// 获得业务员名称及ID
        /// </summary>
        public DataTable GetOpUser(long ScheduleID)
        {
            // Returns one row per linked operator; UserName is null when no user row matches.
            string sql = @"SELECT a.OpUserID,b.UserName FROM Wygl_Equip_PublicRoomForUser a WITH(NOLOCK)  LEFT JOIN  dbo.System_Users b WITH(NOLOCK) ON a.OpUserID=b.UserID  WHERE ScheduleID= " + ScheduleID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 获得公摊房名称及房间id
        /// </summary>
        public DataTable GetRoomIDs(long ScheduleID)
        {
            // RoomID is joined to CRM_HouseInfo.ID, so the names listed come from the house table.
            string sql = @"SELECT a.RoomID,b.HouseName FROM Wygl_Equip_PublicRoomForRoom a WITH(NOLOCK)  LEFT JOIN  dbo.CRM_HouseInfo b WITH(NOLOCK) ON a.RoomID=b.ID  WHERE ScheduleID= " + ScheduleID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion
    }
}
