/*
 * Stores and reads building inspection schedules (table Wygl_Build_BuildSchedule) and their
 * frequency rows by building a ParameterList for a stored procedure or composing SQL text, then
 * passing it to DataSource. Reads go through the private GetByQuery, which expects two result
 * tables: the page of rows, then a one-cell total count. ConvertEntity then maps each row to a
 * BuildProgressEntity. Writes return the ReturnCode from DataSource. Where a procedure reports a
 * message through an @ErrMsg parameter, the method copies it into Summary once Code passes a
 * threshold. The class keeps no fields, so every call is independent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using System.Data;
using BelleRia.Base;
using System.Collections;

namespace WyglClass.Build
{
    public class BuildProgress
    {
        /// <summary>
        /// Sends every editable schedule field to Wygl_Build_BuildSchedule_Add. The new key comes
        /// back in the first cell of the result table. Unlike Update, it sends CreateUserID but not
        /// ID, UpdateDate or Xml.
        /// </summary>
        public ReturnCode Insert(BuildProgressEntity parkingSchedule, out long id)
        {
            ParameterList l = new ParameterList();
            l.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            l.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            l.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            l.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            l.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            l.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            l.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            l.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            l.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            l.addParameter("@CreateUserID", SqlDbType.BigInt, 8, parkingSchedule.CreateUserID);
            l.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            l.addParameter("@OperationType", SqlDbType.Char, 4, parkingSchedule.OperationType);
            l.addParameter("@AuditorID", SqlDbType.BigInt, 8, parkingSchedule.AuditorID);
            l.addParameter("@ReviewerID", SqlDbType.BigInt, 8, parkingSchedule.ReviewerID);
            l.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);
            DataTable dt = new DataTable();
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildSchedule_Add", l, dt);
            // If the procedure returns no rows, id is 0, so callers can treat 0 as "no key
            // returned" whatever Code says.
            if (dt.Rows.Count > 0) id = PublicFuction.CNullToInt64(dt.Rows[0][0]); else id = 0;
            return r;
        }

        public ReturnCode Update(BuildProgressEntity parkingSchedule)
        {
            ParameterList l = new ParameterList();
            l.addParameter("@ID", SqlDbType.BigInt, 8, parkingSchedule.ID);
            l.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            l.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            l.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            l.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            l.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            l.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            l.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            l.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            l.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            l.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            l.addParameter("@UpdateDate", SqlDbType.DateTime, 8, parkingSchedule.UpdateDate);
            // Size -1 passes the Xml text with no fixed length limit, unlike the 100 and 500
            // limits on the name and remark.
            l.addParameter("@Xml", SqlDbType.NVarChar, -1, parkingSchedule.Xml);
            l.addParameter("@OperationType", SqlDbType.Char, 4, parkingSchedule.OperationType);
            l.addParameter("@AuditorID", SqlDbType.BigInt, 8, parkingSchedule.AuditorID);
            l.addParameter("@ReviewerID", SqlDbType.BigInt, 8, parkingSchedule.ReviewerID);
            l.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);
            DataTable dt = new DataTable();
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildSchedule_Update", l, dt);
            return r;
        }

        /// <summary>
        /// Removes schedules listed as comma-separated ids. It refuses the whole batch if any of
        /// them is referenced by an inspection plan, and in that case it deletes nothing.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode r = new ReturnCode();

            // Keeps only the pieces that parse as long, so only digits and commas reach the SQL
            // below. Example: " 12, x,7" becomes "12,7". Null becomes an empty list.
            ids = string.Join(",", (ids ?? "").Split(',').Select(s => s.Trim()).Where(s => { long v; return long.TryParse(s, out v); }).ToArray());

            // Returns the name of each listed schedule that has at least one row in
            // Wygl_Build_BuildInspectPlan with a matching ScheduleID.
            string sql = @"SELECT ScheduleName FROM Wygl_Build_BuildSchedule a with(nolock)  WHERE a.ID in(" + ids + ") and exists (select 1 from  Wygl_Build_BuildInspectPlan b with(nolock) where a.ID=b.ScheduleID)";


            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                string sValue = "";

                foreach (DataRow dr in dt.Rows)
                {
                    sValue += dr[0].ToString() + ",";
                }
                // Joins the blocking names with commas and adds a fixed message, e.g. names A and
                // B give "A,B" followed by the message. It returns before any delete runs.
                r.Summary = sValue.TrimEnd(',') + "下存在巡检记录，无法删除！";

                return r;
            }

            // Runs three deletes in one batch, children first. FrequencyUser rows are found
            // through a subquery on Wygl_Build_Frequency, so they must go while those frequency
            // rows still exist. The schedules themselves are deleted last.
            r = DataSource.Execute(
                @"Delete from Wygl_Build_FrequencyUser where FrequencyID IN (  select ID from Wygl_Build_Frequency with(nolock) where ScheduleID in(" + ids + @"));
                                     Delete from Wygl_Build_Frequency where ScheduleID in(" + ids + @"); 
                                     Delete from Wygl_Build_BuildSchedule where id in(" + ids + ");", null);

            return r;
        }


        /// <summary>
        /// Passes ids unchanged, up to 2000 characters, to Wygl_Build_BuildSchedule_ForceDel. It
        /// skips the inspection-plan check and the id filtering that Delete(string) applies.
        /// </summary>
        public ReturnCode ForceDel(string ids)
        {
            ParameterList l = new ParameterList();
            l.addParameter("@IDs", SqlDbType.NVarChar, 2000, ids);
            DataTable dt = new DataTable();
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildSchedule_ForceDel", l, dt);
            return r;
        }

        public ReturnCode Delete(long id)
        {
            // Goes through the string overload, so the inspection-plan check still applies to a
            // single id.
            return Delete(id.ToString());
        }

        /// <summary>
        /// Loads one schedule by key. If no row matches, Rows[0] throws instead of returning null.
        /// </summary>
        public BuildProgressEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// Returns one page of entities. totalCount is the procedure's overall count, not the
        /// length of the list.
        /// </summary>
        public List<BuildProgressEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<BuildProgressEntity> arr = new List<BuildProgressEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                BuildProgressEntity entity = ConvertEntity(dr);
                arr.Add(entity);
            }
            return arr;
        }

        /// <summary>
        /// Builds an INSERT from column-name keys and text values. Keys and values are appended in
        /// the same loop, so they stay paired even though Hashtable order is unspecified.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator hte = ht.GetEnumerator();
            StringBuilder Sqlstr = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (hte.MoveNext())
            {
                // Removes spaces from the column name and wraps it in brackets. For example,
                // "Schedule Name" becomes [ScheduleName].
                sbKey.Append("[" + PublicFuction.CStrToSqlStr(hte.Key.ToString()).Replace(" ", "") + "],");
                if (!hte.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(hte.Value.ToString()) + "',");
                }
                else
                {
                    // An empty string value is written as SQL NULL, not ''. A value of only spaces
                    // is kept as-is here, while Update turns it into NULL.
                    sbValue.Append("Null,");
                }
            }
            if (sbKey.Length > 0)
            {
                Sqlstr.AppendLine("Insert into Wygl_Build_BuildSchedule ");
                Sqlstr.AppendLine("(");
                // Drops the trailing comma left by the loop. The same is done for the value list
                // below.
                Sqlstr.AppendLine(sbKey.ToString().Substring(0, sbKey.ToString().Length - 1));
                Sqlstr.AppendLine(")");
                Sqlstr.AppendLine("values");
                Sqlstr.AppendLine("(");
                Sqlstr.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                Sqlstr.AppendLine(")");
                // Makes the batch return the new identity value as a one-cell result, which is
                // then read into id. With an empty Hashtable no statement is built at all.
                Sqlstr.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();

            ReturnCode r = DataSource.Query(Sqlstr.ToString(), null, dt);
            if (dt.Rows.Count > 0) id = PublicFuction.CNullToInt64(dt.Rows[0][0]); else id = 0;
            return r;
        }

        /// <summary>
        /// Builds an UPDATE of the given columns for the row whose ID is id. Keys escape ']' and
        /// values escape single quotes by doubling them.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder s = new StringBuilder();
            IDictionaryEnumerator hte = ht.GetEnumerator();
            s.AppendLine("Update Wygl_Build_BuildSchedule Set");
            int i = 1;
            while (hte.MoveNext())
            {
                // i only lets the first pair skip the leading comma. For example, {A:"x", B:" "}
                // gives "[A]='x',[B]=Null".
                if (i > 1)
                    s.Append(",");
                else
                    i++;
                s.Append("[" + hte.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty after trimming become NULL. Other values are written
                // untrimmed.
                if (!hte.Value.ToString().Trim().Equals(""))
                {
                    s.Append("'" + hte.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    s.Append("Null");
                }
            }
            string q = string.Empty;
            if (s.Length > 0)
            {
                // The SET header is always present, so this check always holds and every statement
                // is limited to the one ID.
                s.AppendLine(" where ID=" + id);
            }
            ReturnCode r = DataSource.Execute(s.ToString(), null);
            return r;
        }

        /// <summary>
        /// Maps a cycle-type code from "0" to "10" to its display label. Surrounding spaces are
        /// ignored, so " 5 " matches "5".
        /// </summary>
        public static string GetCycleType(string iTypeId)
        {
            if (!string.IsNullOrEmpty(iTypeId))
            {
                switch (iTypeId.Trim().ToLower())
                {
                    case "0": return "其它";
                    case "1": return "日巡检";
                    case "2": return "周巡检";
                    case "3": return "双周巡检";
                    case "4": return "半月巡检";
                    case "5": return "月巡检";
                    case "6": return "季巡检";
                    case "7": return "半年巡查";
                    case "8": return "年巡检";
                    case "9": return "双月巡检";
                    case "10": return "半季巡检";
                    // Codes outside 0 to 10 get the same label as "0". Null or empty input gets a
                    // separate label instead.
                    default: return "其它";
                }
            }
            else
            {
                return "未知";
            }

        }
        /// <summary>
        /// Maps plan status codes 0, 1 and 2 to labels. Null or empty input gets the same label as
        /// "0", while any other code gets its own label.
        /// </summary>
        public static string GetPlanStatusValue(string istat)
        {
            string retresult = "未巡检";
            if (!string.IsNullOrEmpty(istat))
            {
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
            else
            {
                return retresult;
            }
        }
        /// <summary>
        /// 复制指定时间周期设备巡检计划
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode CopySchedule(long id)
        {
            // Copies a schedule through Wygl_Build_BuildSchedule_Copy, recording the currently
            // signed-in user as the one acting.
            ParameterList l = new ParameterList();
            l.addParameter("@ScheduleID", SqlDbType.BigInt, 8, id);
            l.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // No value is given, so this parameter receives the procedure's message. Its position
            // 2 is read back below and must match the order the parameters are added.
            l.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            DataTable dt = new DataTable();
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildSchedule_Copy", l);
            // Any Code below 1 counts as failure here and picks up the message. The frequency
            // methods below use -9010 as their threshold instead.
            if (r.Code < 1)
            {
                r.Summary = l.getParameter(2).Value.ToString();
            }
            return r;
        }
        /// <summary>
        /// 通过频次生成指定时间周期设备巡检计划
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequency(long scheduleID, long userID)
        {

            // Generates the plan for a schedule from its frequencies. @ErrMsg is added first, so
            // it sits at position 0 for the read-back.
            ParameterList l = new ParameterList();
            l.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            l.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            l.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildSchedule_GenerateByFrequency", l);
            // Only codes at or below -9010 take the procedure's message. For example, -9012 sets
            // Summary, while -1 leaves whatever DataSource put there.
            if (r.Code <= -9010)
            {
                r.Summary = l.getParameter(0).Value.ToString();
            }
            return r;
        }


        /// <summary>
        /// 再次通过频次生成指定时间周期设备巡检计划
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            // Same parameters and message handling as GenerateByFrequency, but for
            // Wygl_Build_BuildSchedule_GenerateByFrequencyAgain.
            ParameterList l = new ParameterList();
            l.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            l.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            l.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildSchedule_GenerateByFrequencyAgain", l);
            if (r.Code <= -9010)
            {
                r.Summary = l.getParameter(0).Value.ToString();
            }
            return r;
        }

        #region 频次
        #region 查询
        /// <summary>
        /// Pages frequency rows the same way GetByQuery pages schedules. Here the condition is sent
        /// with no length limit rather than the 1000-character cap.
        /// </summary>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList l = new ParameterList();
            l.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            l.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            l.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            l.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Build_Frequency_GetByQuery", l, ds);
            // The second result table holds the total count in its first cell. Its absence would
            // throw here.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion
        #region 删除
        /// <summary>
        /// 删除计划频率
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Delete(string ids)
        {

            // Deletes the frequencies named in ids through Wygl_Build_Frequency_Delete. The
            // message is read from position 0 when Code is at or below -9010.
            ParameterList l = new ParameterList();
            l.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            l.addParameter("@ids", SqlDbType.NVarChar, -1, ids);
            ReturnCode r = DataSource.RunProc("Wygl_Build_Frequency_Delete", l);
            if (r.Code <= -9010)
            {
                r.Summary = l.getParameter(0).Value.ToString();
            }
            return r;
        }
        #endregion
        #region 增加
        /// <summary>
        /// 添加频次
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="BuildIds"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Add(long scheduleID, string BuildIds)
        {

            // Adds frequencies for the buildings listed in BuildIds under a schedule. BuildIds is
            // passed as one unbounded string.
            ParameterList l = new ParameterList();
            l.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            l.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            l.addParameter("@BuildIds", SqlDbType.NVarChar, -1, BuildIds);
            ReturnCode r = DataSource.RunProc("Wygl_Build_Frequency_Add", l);
            if (r.Code <= -9010)
            {
                r.Summary = l.getParameter(0).Value.ToString();
            }
            return r;

        }
        #endregion
        #region 保存
        /// <summary>
        /// 保存频次
        /// </summary>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Save(string saveStr)
        {
            // Saves frequencies from a single encoded string that the procedure parses. This
            // method does not inspect its format.
            ParameterList l = new ParameterList();
            l.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            l.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode r = DataSource.RunProc("Wygl_Build_Frequency_Save", l);
            if (r.Code <= -9010)
            {
                r.Summary = l.getParameter(0).Value.ToString();
            }
            return r;
        }
        #endregion
        #region 批量修改执行人员
        /// <summary>
        /// 批量修改执行人员
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            // Assigns UserID as the executor for frequencies matching the condition, which may be
            // up to 3000 characters. There is no @ErrMsg, so Summary is not touched.
            ParameterList l = new ParameterList();
            l.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            l.addParameter("@Condition", SqlDbType.NVarChar, 3000, condition);
            ReturnCode r = DataSource.RunProc("Wygl_Build_Frequency_ChangeFrequencyUser", l);
            return r;
        }
        #endregion
        #endregion
        #region 修复旧表数据
        /// <summary>
        /// Runs Wygl_Build_BuildProgressUpadteInfo with no parameters and returns its code.
        /// </summary>
        public ReturnCode UpadteInfo()
        {
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildProgressUpadteInfo", null);
            return r;
        }
        #endregion
        #region 公共方法
        private DataTable Get(long id)
        {
            // Asks for page index 0 with page size 1 and a condition fragment that starts with "
            // and ". Other callers' conditions follow the same shape.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "");
            return dt;
        }

        /// <summary>
        /// Maps one result row to an entity. Every column named here except HouseName must exist,
        /// or the indexer throws.
        /// </summary>
        private BuildProgressEntity ConvertEntity(DataRow dr)
        {
            BuildProgressEntity entity = new BuildProgressEntity();
            // HouseName is the only optional column, so rows from result sets without it still
            // convert.
            if (dr.Table.Columns.Contains("HouseName")) { entity.HouseName = dr["HouseName"].ToString(); }

            // DBNull turns into "" through ToString, so a database NULL leaves the property at its
            // default, such as 0 or DateTime.MinValue. Parsing uses the current culture.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            entity.ScheduleName = dr["ScheduleName"].ToString();
            if (dr["ScheduleYear"].ToString() != "")
            {
                entity.ScheduleYear = int.Parse(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                entity.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                entity.ScheduleUserID = long.Parse(dr["ScheduleUserID"].ToString());
            }
            entity.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["FinishRate"].ToString() != "")
            {
                entity.FinishRate = decimal.Parse(dr["FinishRate"].ToString());
            }
            if (dr["IsAudit"].ToString() != "")
            {
                entity.IsAudit = byte.Parse(dr["IsAudit"].ToString());
            }
            if (dr["AuditUserID"].ToString() != "")
            {
                entity.AuditUserID = long.Parse(dr["AuditUserID"].ToString());
            }
            entity.AuditUserName = dr["AuditUserName"].ToString();
            if (dr["AuditDate"].ToString() != "")
            {
                entity.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            }
            entity.Remark = dr["Remark"].ToString();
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
            if (dr["CycleEnd"].ToString() != "")
            {
                entity.CycleEnd = DateTime.Parse(dr["CycleEnd"].ToString());
            }
            if (dr["CycleBegin"].ToString() != "")
            {
                entity.CycleBegin = DateTime.Parse(dr["CycleBegin"].ToString());
            }
            if (dr["IsGenerate"].ToString() != "")
            {
                entity.IsGenerate = byte.Parse(dr["IsGenerate"].ToString());
            }
            // A null OperationType becomes "0000", the same width as the 4-character parameter
            // that Insert and Update send.
            entity.OperationType = !string.IsNullOrEmpty(dr["OperationType"].ToString()) ? dr["OperationType"].ToString() : "0000";


            entity.AuditorID = !string.IsNullOrEmpty(dr["AuditorID"].ToString()) ? long.Parse(dr["AuditorID"].ToString()) : 0;
            entity.ReviewerID = !string.IsNullOrEmpty(dr["ReviewerID"].ToString()) ? long.Parse(dr["ReviewerID"].ToString()) : 0;
            entity.AuditorName = dr["AuditorName"].ToString();
            entity.ReviewerName = dr["ReviewerName"].ToString();
            entity.PlanStatus = !string.IsNullOrEmpty(dr["PlanStatus"].ToString()) ? int.Parse(dr["PlanStatus"].ToString()) : 0;
            // Adds a percent sign to the raw text. For example, 85.50 becomes "85.50%" and NULL
            // becomes "0.00%".
            entity.CompletionRate = (!string.IsNullOrEmpty(dr["CompletionRate"].ToString()) ? dr["CompletionRate"].ToString() : "0.00") + "%";
            entity.BugCount = !string.IsNullOrEmpty(dr["BugCount"].ToString()) ? int.Parse(dr["BugCount"].ToString()) : 0;

            return entity;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList l = new ParameterList();
            l.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            l.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            l.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            l.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildProgress_GetByQuery", l, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Overload for callers that do not need the total. The count is still read, so table 1
        /// must still exist.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// Gets only the count for a condition from a separate procedure, reading the first cell of
        /// table 0.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList l = new ParameterList();
            l.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode r = DataSource.RunProc("Wygl_Build_BuildSchedule_GetByQueryCount", l, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
