/*
 * Reads and writes schedule rows and their related frequency, user, time-point and setting rows in
 * SQL Server. Most methods fill a ParameterList and run a named stored procedure through
 * DataSource.RunProc. Delete, the Hashtable-based Insert and Update, InspectionTimeDelete,
 * GetParamValue and GetDepartmentInfo build SQL text in the method instead. Reads go through the
 * private paged GetByQuery, and ConvertEntity turns its rows into BuildScheduleEntity objects.
 * Several wrappers declare @ErrMsg first and copy it into ReturnCode.Summary when the code is
 * -9010 or lower. The class has no fields, so calls share no state.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;

using BelleRia;
using BelleRia.Base;
using System.ServiceModel;
using Newtonsoft.Json.Linq;

namespace WyglClass.Build
{
    public class BuildSchedule
    {
        #region insert编辑时新增
        /// <summary>
        /// 新增
        /// </summary>
        /// <returns></returns>
        public ReturnCode Insert(BuildScheduleEntity parkingSchedule, out long id)
        {
            // Parameters are declared in the order and SQL types the add procedure receives. ID,
            // Xml and UpdateDate are not sent here, unlike in Update; the new key comes back in
            // the result table instead.
            ParameterList otherParameter = new ParameterList();
            otherParameter.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            otherParameter.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            otherParameter.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            otherParameter.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            otherParameter.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            otherParameter.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            otherParameter.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            otherParameter.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            otherParameter.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            otherParameter.addParameter("@CreateUserID", SqlDbType.BigInt, 8, parkingSchedule.CreateUserID);
            otherParameter.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            otherParameter.addParameter("@OperationType", SqlDbType.Char, 4, parkingSchedule.OperationType);
            otherParameter.addParameter("@AuditorID", SqlDbType.BigInt, 8, parkingSchedule.AuditorID);
            otherParameter.addParameter("@ReviewerID", SqlDbType.BigInt, 8, parkingSchedule.ReviewerID);
            otherParameter.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);
            otherParameter.addParameter("@DepartmentID", SqlDbType.BigInt, 8, parkingSchedule.DepartmentID);
            DataTable retDt = new DataTable();
            // The new row's key is taken from the first cell of the first row the procedure
            // returns.
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildSchedule_Add", otherParameter, retDt);

            // When the procedure returns no rows, id is set to 0, so a caller can read 0 as "no
            // key returned" alongside rc.
            if (retDt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(retDt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        #endregion
        #region update编辑时修改
        /// <summary>
        /// 更新人相关信息
        /// </summary>
        /// <param name="parkingSchedule"></param>
        /// <returns></returns>
        public ReturnCode Update(BuildScheduleEntity parkingSchedule)
        {
            // Sends @ID to select the row, plus @UpdateDate and @Xml, which Insert does not pass.
            // CreateUserID is not sent.
            ParameterList otherParameter = new ParameterList();
            otherParameter.addParameter("@ID", SqlDbType.BigInt, 8, parkingSchedule.ID);
            otherParameter.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            otherParameter.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            otherParameter.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            otherParameter.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            otherParameter.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            otherParameter.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            otherParameter.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            otherParameter.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            otherParameter.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            otherParameter.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            otherParameter.addParameter("@UpdateDate", SqlDbType.DateTime, 8, parkingSchedule.UpdateDate);
            // Size -1 is the SqlClient convention for an nvarchar(max) parameter, so Xml has no
            // length cap here.
            otherParameter.addParameter("@Xml", SqlDbType.NVarChar, -1, parkingSchedule.Xml);
            otherParameter.addParameter("@OperationType", SqlDbType.Char, 4, parkingSchedule.OperationType);
            otherParameter.addParameter("@AuditorID", SqlDbType.BigInt, 8, parkingSchedule.AuditorID);
            otherParameter.addParameter("@ReviewerID", SqlDbType.BigInt, 8, parkingSchedule.ReviewerID);
            otherParameter.addParameter("@PlanStatus", SqlDbType.Int, 4, parkingSchedule.PlanStatus);
            otherParameter.addParameter("@DepartmentID", SqlDbType.BigInt, 8, parkingSchedule.DepartmentID);
            DataTable retDt = new DataTable();
            // The result table is filled but not read; only the ReturnCode reports the outcome.
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildSchedule_Update", otherParameter, retDt);
            return rc;
        }

        #region delete编辑时删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // rc starts as a fresh ReturnCode and is returned with only Summary set when a
            // schedule is still referenced.
            ReturnCode rc = new ReturnCode();
            List<string> idList = new List<string>();
            // Each comma-separated piece is trimmed and kept only if it parses as a long, then
            // rewritten from the parsed value. For example, " 12, x,7 " becomes "12,7". A null ids
            // is treated as an empty string. The rebuilt list is what gets concatenated into every
            // statement below.
            foreach (string idItem in (ids ?? "").Split(','))
            {
                long idValue;
                if (long.TryParse(idItem.Trim(), out idValue))
                {
                    idList.Add(idValue.ToString());
                }
            }
            ids = string.Join(",", idList.ToArray());
            // Finds the names of the requested schedules that still have rows in
            // Wygl_Build_BuildInspectPlan. with(nolock) reads without waiting on locks.
            string sel = @"SELECT ScheduleName FROM Wygl_Build_BuildSchedule a with(nolock)  WHERE a.ID in(" + ids + ") and exists (select 1 from  Wygl_Build_BuildInspectPlan b with(nolock) where a.ID=b.ScheduleID)";

            DataTable dt = new DataTable();
            DataSource.Query(sel, null, dt);
            // If any schedule is referenced, nothing is deleted. The names are joined with commas,
            // so rows "A" and "B" give "A,B", and the fixed refusal text is appended to form
            // Summary.
            if (dt.Rows.Count > 0)
            {
                string str = "";
                foreach (DataRow dr in dt.Rows)
                {
                    str += dr[0].ToString() + ",";
                }
                rc.Summary = str.TrimEnd(',') + "下存在巡检记录，无法删除！";
                return rc;
            }

            // Deletes in one batch, children before parents. The user and inspection-time rows are
            // found through a subquery on Wygl_Build_Frequency, so they must go before the
            // frequency rows. The schedule rows go last. In any other order, those child rows
            // could no longer be reached by this statement.
            rc = DataSource.Execute(@"Delete from Wygl_Build_FrequencyUser where FrequencyID IN (  select ID from Wygl_Build_Frequency with(nolock) where ScheduleID in(" + ids + @"));
                                     Delete from Wygl_Build_FrequencyOfInspectionTime where FrequencyID IN (  select ID from Wygl_Build_Frequency with(nolock) where ScheduleID in(" + ids + @"));
                                     Delete from Wygl_Build_Frequency where ScheduleID in(" + ids + @"); 
                                     Delete from Wygl_Build_BuildSchedule where id in(" + ids + ");", null);

            return rc;
        }
        #endregion

        /// <summary>
        /// Hands the raw ids string to a separate procedure, capped at 2000 characters. Unlike
        /// Delete, it neither parses the ids nor runs the inspect-plan check in C#.
        /// </summary>
        public ReturnCode ForceDel(string ids)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@IDs", SqlDbType.NVarChar, 2000, ids);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildSchedule_ForceDel", param, dt);
            return rc;
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Routes a single id through the string overload, so the same reference check and
            // delete order apply.
            return Delete(id.ToString());
        }
        #endregion

        #region  根据主键获得
        /// <summary>
        /// 查询单个实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BuildScheduleEntity GetEntity(long id)
        {
            // Looks the row up through the paged query with a page size of 1. If no schedule has
            // this id, indexing Rows[0] throws instead of returning null.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion

        #region  获得过滤条件以后的实体集合
        /// <summary>
        /// 获得过滤条件以后的实体集合
        /// </summary>
        /// <param name="pageSize">页面容量</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">过滤条件</param>
        /// <returns>过滤条件以后的实体集合</returns>
        public List<BuildScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is the count for the whole filter, not the length of the returned list,
            // which holds at most one page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<BuildScheduleEntity> list = new List<BuildScheduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                BuildScheduleEntity entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }
        /// <summary>
        /// Runs the same query as GetListByQuery but returns the raw rows. This keeps any columns
        /// the procedure returns that ConvertEntity does not map.
        /// </summary>
        public DataTable GetQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            return dt;
        }
        #endregion
        #region 按字段新增与编辑
        #region 新增特定
        /// <summary>
        /// Builds an INSERT from column-name/value pairs. The column list and value list are
        /// appended in the same pass, so their positions stay matched even though Hashtable
        /// enumeration order is unspecified.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator isc = ht.GetEnumerator();

            StringBuilder cmdText = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();

            while (isc.MoveNext())
            {
                // Spaces are removed from the column name, a ']' inside it is doubled, and the
                // result is wrapped in brackets. This keeps any ']' in the name as part of the
                // identifier.
                sb.Append("[" + PublicFuction.CStrToSqlStr(isc.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty-string value is written as SQL Null, not as ''. Any other value is
                // quoted.
                if (!isc.Value.ToString().Equals(""))
                {
                    sb1.Append("'" + PublicFuction.CStrToSqlStr(isc.Value.ToString()) + "',");
                }
                else
                {
                    sb1.Append("Null,");
                }

            }

            // The loop leaves a trailing comma, which Substring(0, Length - 1) cuts off. For
            // example, "[ScheduleName],[Remark]," becomes "[ScheduleName],[Remark]".
            if (sb.Length > 0)
            {
                cmdText.AppendLine("Insert into " + "Wygl_Build_BuildSchedule ");
                cmdText.AppendLine("(");
                cmdText.AppendLine(sb.ToString().Substring(0, sb.ToString().Length - 1));
                cmdText.AppendLine(")");
                cmdText.AppendLine("values");
                cmdText.AppendLine("(");
                cmdText.AppendLine(sb1.ToString().Substring(0, sb1.ToString().Length - 1));
                cmdText.AppendLine(")");
                // SCOPE_IDENTITY() runs in the same batch, so it returns the identity value
                // generated by this insert. That value is the single cell read into id below.
                cmdText.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(cmdText.ToString(), null, dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;

        }
        #endregion


        #region 编辑
        /// <summary>
        /// 更新人相关信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Builds one UPDATE ... SET statement from the pairs and limits it to the row whose ID
            // matches.
            StringBuilder cmdText = new StringBuilder();
            IDictionaryEnumerator isc = ht.GetEnumerator();

            cmdText.AppendLine("Update " + "Wygl_Build_BuildSchedule" + " Set");
            int i = 1;
            // i only records whether the first pair has been written. The first pass increments it
            // instead of adding a comma, and every later pass prefixes a comma. For {A:"x", B:" "}
            // this yields [A]='x',[B]=Null.
            while (isc.MoveNext())
            {
                if (i > 1)
                {
                    cmdText.Append(",");
                }
                else
                {
                    i++;
                }
                cmdText.Append("[" + isc.Key.ToString().Replace("]", "]]") + "]=");
                // Emptiness is tested on the trimmed value, so whitespace-only values become Null.
                // Non-empty values are written untrimmed, with single quotes doubled.
                if (!isc.Value.ToString().Trim().Equals(""))
                {
                    cmdText.Append("'" + isc.Value.ToString().Replace("'", "''") + "'");

                }
                else
                {
                    cmdText.Append("Null");
                }


            }
            string conditionStr = string.Empty;
            if (cmdText.Length > 0)
            {
                // id is a long, so it is appended as plain digits.
                cmdText.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = DataSource.Execute(cmdText.ToString(), null);
            return rc;
        }

        #endregion

        #endregion

        #region 巡检周期与计划状态
        /// <summary>
        /// Maps a cycle code to its display label; input is trimmed first, so " 5 " matches "5".
        /// Codes "0" to "10" each have a label. Any other non-empty code gets the same label as
        /// "0", while null or empty gets a separate unknown label.
        /// </summary>
        public static string GetCycleType(string iTypeId)
        {
            if (!string.IsNullOrEmpty(iTypeId))
            {
                switch (iTypeId.Trim().ToLower())
                {
                    case "0":
                        return "其它";
                    case "1":
                        return "日巡检";
                    case "2":
                        return "周巡检";
                    case "3":
                        return "双周巡检";
                    case "4":
                        return "半月巡检";
                    case "5":
                        return "月巡检";
                    case "6":
                        return "季巡检";
                    case "7":
                        return "半年巡查";
                    case "8":
                        return "年巡检";
                    case "9":
                        return "双月巡检";
                    case "10":
                        return "半季巡检";
                    default:
                        return "其它";
                }
            }
            else
            {
                return "未知";
            }
        }

        /// <summary>
        /// Maps a plan status code to a label; "0", "1" and "2" each have one. Other non-empty
        /// codes get an unknown-status label. Null or empty returns the same label as "0", not the
        /// unknown one.
        /// </summary>
        public static string GetPlanStatusValue(string istat)
        {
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
            return "未巡检";
        }
        #endregion

        #region 复制巡检计划
        /// <summary>
        /// Runs the copy procedure for one schedule under the user id taken from
        /// BelleRia.Ado.SystemUsers.
        /// </summary>
        public ReturnCode CopySchedule(long id)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ScheduleID", SqlDbType.BigInt, 8, id);
            param.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // @ErrMsg has no value and sits at position 2. getParameter(2) below reads it by that
            // position, so adding or reordering parameters above it changes what is read.
            param.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildSchedule_Copy", param);
            // Any code below 1 counts as failure here, and the procedure's message replaces
            // Summary.
            if (rc.Code < 1)
            {
                rc.Summary = param.getParameter(2).Value.ToString();
            }
            return rc;

        }

        /// <summary>
        /// Runs the generate-by-frequency procedure for one schedule and user.
        /// </summary>
        public ReturnCode GenerateByFrequency(long scheduleID, long userID)
        {
            string strsql = "Wygl_Build_BuildSchedule_GenerateByFrequency";

            int iparamValue = GetParamValue();

            // A non-zero value from GetParamValue switches to the procedure with the "_hhd"
            // suffix. For example, 1 gives Wygl_Build_BuildSchedule_GenerateByFrequency_hhd, while
            // 0 keeps the base name.
            strsql += iparamValue == 0 ? "" : "_hhd";
            ParameterList param = new ParameterList();
            // @ErrMsg is added first so that getParameter(0) reads it. On a return code of -9010
            // or lower its text becomes Summary; higher codes leave Summary untouched.
            param.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            param.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            param.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc(strsql, param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;
        }

        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            // Follows the same flow as GenerateByFrequency, including the "_hhd" switch and the
            // -9010 threshold, but runs the "Again" procedure.
            string strsql = "Wygl_Build_BuildSchedule_GenerateByFrequencyAgain";

            int iparamValue = GetParamValue();

            strsql += iparamValue == 0 ? "" : "_hhd";
            ParameterList param = new ParameterList();
            param.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            param.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            param.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc(strsql, param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;
        }

        #endregion

        #region 巡检单位
        /// <summary>
        /// 根据巡检计划获取巡检单位
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure returns two result sets: the requested page in Tables[0] and the total
            // row count as a single cell in Tables[1]. Condition is nvarchar(max) here, unlike the
            // 1000-character cap in GetByQuery.
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            param.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            param.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            param.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_Frequency_GetByQuery", param, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 删除巡检单位
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Delete(string ids)
        {
            // The ids go to the procedure unparsed. With @ErrMsg first, a code of -9010 or lower
            // copies its text into Summary.
            ParameterList param = new ParameterList();
            param.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            param.addParameter("@ids", SqlDbType.NVarChar, -1, ids);
            ReturnCode rc = DataSource.RunProc("Wygl_Build_Frequency_Delete", param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 添加巡检单位
        /// </summary>
        /// <param name="scheduleID"></param>
        /// <param name="BuildIds"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Add(long scheduleID, string BuildIds)
        {
            // BuildIds is passed as a single nvarchar(max) value and is not parsed here.
            ParameterList param = new ParameterList();
            param.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            param.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            param.addParameter("@BuildIds", SqlDbType.NVarChar, -1, BuildIds);
            ReturnCode rc = DataSource.RunProc("Wygl_Build_Frequency_Add", param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 修改巡检单位
        /// </summary>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode Frequency_Save(string saveStr)
        {
            // saveStr is forwarded whole and is not parsed or checked in C#.
            ParameterList param = new ParameterList();
            param.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            param.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("Wygl_Build_Frequency_Save", param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 修改界面巡检单位负责人
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            // No @ErrMsg parameter is declared, so the returned code is the only outcome reported.
            // condition is capped at 3000 characters.
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            param.addParameter("@Condition", SqlDbType.NVarChar, 3000, condition);
            ReturnCode rc = DataSource.RunProc("Wygl_Build_Frequency_ChangeFrequencyUser", param);
            return rc;
        }
        #endregion

        #region 巡检单位巡检项
        /// <summary>
        /// Only the filled table reaches the caller; the procedure's ReturnCode is not passed on.
        /// </summary>
        public DataTable FrequencyCheckItemSet_GetByQuery(long frequencyID, long equipID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            param.addParameter("@EquipID", SqlDbType.BigInt, 8, equipID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_FrequencyCheckItemSet_GetByQuery", param, dt);
            return dt;
        }

        /// <summary>
        /// Sends the frequency id and the check-item id list to the save procedure as one
        /// nvarchar(max) value.
        /// </summary>
        public ReturnCode FrequencyCheckItemSetAdd(long frequencyID, string checkItemIDs)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            param.addParameter("@CheckItemIDs", SqlDbType.NVarChar, -1, checkItemIDs);
            ReturnCode rc = DataSource.RunProc("Wygl_Build_FrequencyCheckItemSet_Save", param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;

        }
        #endregion

        #region 根据ID查询
        /// <summary>
        /// 通过ID查询对应的巡检计划信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            // Requests page index 0 with a page size of 1, filtered on A.ID. The condition string
            // starts with " and ", and the long id is appended as digits.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "");
            return dt;
        }
        #endregion 

        #region 组装巡检计划信息为实体

        /// <summary>
        /// 组装巡检计划信息为实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private BuildScheduleEntity ConvertEntity(DataRow dr)
        {
            // Column values are read through ToString(), so DBNull becomes "" and the matching
            // property keeps its default. Non-empty text is parsed with the current culture's
            // Parse methods.
            BuildScheduleEntity entity = new BuildScheduleEntity();
            // HouseName is the only column checked for existence. Every other column is read by
            // name and must be present in the row's table, or the indexer throws.
            if (dr.Table.Columns.Contains("HouseName"))
            {
                entity.HouseName = dr["HouseName"].ToString();
            }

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
            // These fields fall back to explicit defaults instead of the entity's own:
            // OperationType to "0000", and AuditorID, ReviewerID and PlanStatus to 0.
            entity.OperationType = !string.IsNullOrEmpty(dr["OperationType"].ToString()) ? dr["OperationType"].ToString() : "0000";
            entity.AuditorID = !string.IsNullOrEmpty(dr["AuditorID"].ToString()) ? long.Parse(dr["AuditorID"].ToString()) : 0;
            entity.ReviewerID = !string.IsNullOrEmpty(dr["ReviewerID"].ToString()) ? long.Parse(dr["ReviewerID"].ToString()) : 0;
            entity.AuditorName = dr["AuditorName"].ToString();
            entity.ReviewerName = dr["ReviewerName"].ToString();
            entity.PlanStatus = !string.IsNullOrEmpty(dr["PlanStatus"].ToString()) ? int.Parse(dr["PlanStatus"].ToString()) : 0;

            // CompletionRate becomes display text with a percent sign: "85.50" gives "85.50%", and
            // a null value gives "0.00%". BugCount below falls back to 0 the same way.
            entity.CompletionRate = (!string.IsNullOrEmpty(dr["CompletionRate"].ToString()) ? dr["CompletionRate"].ToString() : "0.00") + "%";
            entity.BugCount = !string.IsNullOrEmpty(dr["BugCount"].ToString()) ? int.Parse(dr["BugCount"].ToString()) : 0;
            if (dr["DepartmentID"].ToString() != "")
            {
                entity.DepartmentID = long.Parse(dr["DepartmentID"].ToString());
            }
            entity.DepartmentName = dr["DepartmentName"].ToString();
            return entity;
        }
        #endregion

        #region 获取巡检计划数据
        /// <summary>
        /// 获取巡检计划数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paged read of schedules. The procedure must return the page in Tables[0] and the
            // total count in row 0, column 0 of Tables[1]; otherwise the indexing throws.
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            param.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            param.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildSchedule_GetByQuery", param, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取巡检计划数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the count for callers that only need rows, such as Get.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获取巡检计划数量
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            // Count-only query; the single cell of the first result set is the number of matching
            // schedules.
            ParameterList param = new ParameterList();
            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_BuildSchedule_GetByQueryCount", param, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

        #region 巡检指标
        /// <summary>
        /// Returns the settings table for one frequency id; the procedure's return code is not
        /// passed on.
        /// </summary>
        public DataTable FrequencySet_GetByQuery(long frequencyID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Build_FrequencySet_GetByQuery", param, dt);
            return dt;
        }

        /// <summary>
        /// Forwards saveStr whole, as nvarchar(max), to the save procedure for one frequency.
        /// </summary>
        public ReturnCode FrequencySetAdd(long frequencyID, string saveStr)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            param.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("Wygl_Build_FrequencySet_Save", param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// frequencyIDs is passed as varchar(max), not nvarchar like the other id lists in this
        /// class.
        /// </summary>
        public ReturnCode FrequencySetCopy(long frequencyID, string frequencyIDs)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            param.addParameter("@CopyFrequencyIDs", SqlDbType.VarChar, -1, frequencyIDs);
            ReturnCode rc = DataSource.RunProc("Wygl_Build_FrequencySet_Copy", param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// Sends a frequency id and a cycle value to the check procedure; the outcome is carried by
        /// the return code.
        /// </summary>
        public ReturnCode FrequencySetCheck(long frequencyID, int cycleValue)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@FrequencyID", SqlDbType.BigInt, 8, frequencyID);
            param.addParameter("@CycleValue", SqlDbType.Int, 4, cycleValue);
            ReturnCode rc = DataSource.RunProc("Wygl_Build_FrequencySet_Check", param);
            if (!(rc.Code > -9010))
            {
                rc.Summary = param.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #endregion

        #region 巡检时间点
        /// <summary>
        /// 删除巡检点时间
        /// </summary>
        /// <returns></returns>
        public ReturnCode InspectionTimeDelete(Int64 ScheduleID)
        {
            // Removes the inspection-time rows of every frequency under the schedule, leaving the
            // frequency rows and the schedule itself in place. ScheduleID is a long, so it enters
            // the SQL as digits.
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("DELETE Wygl_Build_FrequencyOfInspectionTime WHERE FrequencyID IN(SELECT ID FROM Wygl_Build_Frequency WITH(NOLOCK) WHERE ScheduleID=" + ScheduleID + ")", null);
            return rc;
        }
        #endregion

        #region 判断根据频率生成计划参数启用值
        /// <summary>
        /// 获取巡检计划中根据频率生成计划参数启用值
        /// </summary>
        /// <returns></returns>
        public int GetParamValue()
        {
            // Returns 0 when the parameter row is absent or its value does not parse as an int,
            // because TryParse sets iparamValue to 0 on failure. GenerateByFrequency and
            // GenerateByFrequencyAgain use this value to choose the procedure variant.
            int iparamValue = 0;
            DataTable dtParam = new DataTable();
            DataSource.Query("select ParamValue from System_ParamValue with(nolock) where paramtypeid='304568' and ParamValueID = '1'", null, dtParam);
            if (dtParam != null && dtParam.Rows != null && dtParam.Rows.Count > 0)
            {
                int.TryParse(dtParam.Rows[0]["ParamValue"].ToString(), out iparamValue);
            }
            return iparamValue;
        }
        #endregion

        #region 获取操作人部门默认值
        public DataTable GetDepartmentInfo(long UserID)
        {
            ParameterList param = new ParameterList();

            // The LEFT JOIN keeps the user row even when no department matches, in which case
            // DepartmentName is null. An unknown UserID yields an empty table.
            string strSql = @"SELECT b.DepartmentName,a.DepartmentID FROM dbo.System_Users a with(nolock)  LEFT JOIN dbo.System_Department b with(nolock) ON a.DepartmentID=b.DepartmentID  WHERE a.UserID=" + UserID;

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        #endregion
    }
}
