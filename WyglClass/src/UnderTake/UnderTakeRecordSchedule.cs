/*
 * Reads and writes rows of the UnderTake_RecordSchedule table and calls stored procedures that
 * generate plans, attach templates and maintain frequency rows. Each method builds a ParameterList
 * or an SQL string, passes it to DataSource.Query, Execute or RunProc, and turns the resulting
 * ReturnCode or DataTable into its result. Reads go from GetEntity or GetListByQuery through
 * GetByQuery to the paging procedure, and ConvertEntity then maps each row to an entity. Most
 * procedure-based writes add @ErrMsg first, so it sits at index 0. When the returned code is at or
 * below -9010, its value is copied into ReturnCode.Summary. The class keeps no fields, so calls
 * share no state and need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BelleRia.Base;
using BelleRia;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace WyglClass.UnderTake
{
    public class UnderTakeRecordSchedule
    {
        /// <summary>
        /// 插入方法
        /// </summary>
        /// <param name="underTakeRecordSchedule">实列</param>
        /// <param name="id">输出ID</param>
        /// <returns></returns>
        public ReturnCode Insert(UnderTakeRecordScheduleEntity underTakeRecordSchedule, out long id)
        {
            // Parameters are bound by name, so their order here need not match the column list in
            // the INSERT below. All 21 columns are written, including both the create and the
            // update audit fields; ID is not supplied.
            ParameterList pList = new ParameterList();
            pList.addParameter("@CheckStandardID", SqlDbType.NVarChar, 2000, underTakeRecordSchedule.CheckStandardID);
            pList.addParameter("@ScheduleName", SqlDbType.NVarChar, 50, underTakeRecordSchedule.ScheduleName);
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, underTakeRecordSchedule.PrecinctID);
            pList.addParameter("@HouseName", SqlDbType.NVarChar, 50, underTakeRecordSchedule.HouseName);
            pList.addParameter("@StartDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.StartDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.EndDate);
            pList.addParameter("@ScheduleYear", SqlDbType.DateTime, 8, underTakeRecordSchedule.ScheduleYear);
            pList.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.ScheduleDate);
            pList.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, underTakeRecordSchedule.ScheduleUserID);
            pList.addParameter("@Remark", SqlDbType.NVarChar, 500, underTakeRecordSchedule.Remark);
            pList.addParameter("@IsCreate", SqlDbType.TinyInt, 1, underTakeRecordSchedule.IsCreate);
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakeRecordSchedule.CreateUserID);
            pList.addParameter("@CreateDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.CreateDate);
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakeRecordSchedule.UpdateUserID);
            pList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.UpdateDate);
            pList.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, underTakeRecordSchedule.CheckLayer);
            pList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, underTakeRecordSchedule.DepartmentID);
            pList.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, underTakeRecordSchedule.SchduleRule);
            pList.addParameter("@Iteration", System.Data.SqlDbType.Int, 4, underTakeRecordSchedule.Iteration);
            pList.addParameter("@FitType", System.Data.SqlDbType.Int, 4, underTakeRecordSchedule.FitType);
            pList.addParameter("@DeliveryDate", System.Data.SqlDbType.DateTime, 8, underTakeRecordSchedule.DeliveryDate);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  UnderTake_RecordSchedule(CheckStandardID,ScheduleName,StartDate,EndDate,ScheduleYear,ScheduleDate,ScheduleUserID,Remark,IsCreate,CreateUserID,CreateDate,UpdateUserID,UpdateDate,CheckLayer,DepartmentID,SchduleRule,PrecinctID,HouseName,Iteration,DeliveryDate,FitType)");
            strSql.AppendLine("     values(@CheckStandardID,@ScheduleName,@StartDate,@EndDate,@ScheduleYear,@ScheduleDate,@ScheduleUserID,@Remark,@IsCreate,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@CheckLayer,@DepartmentID,@SchduleRule,@PrecinctID,@HouseName,@Iteration,@DeliveryDate,@FitType)");
            // SCOPE_IDENTITY() returns the identity generated by the INSERT in this same batch,
            // and it comes back as the single row of dt.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), pList, dt);

            // With a row, the new key goes both to id and to rc.Code, so callers can read it from
            // either. With no row, id is 0 and rc is returned as the query produced it.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                rc.Code = (int)id;
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// 修改接口
        /// </summary>
        /// <param name="underTakeRecordSchedule">实例</param>

        public ReturnCode Update(UnderTakeRecordScheduleEntity underTakeRecordSchedule)
        {
            // Binds the same fields as Insert plus @ID, but leaves out CreateUserID and
            // CreateDate. The SET list below therefore never touches the stored creation audit
            // values.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, underTakeRecordSchedule.ID);
            pList.addParameter("@CheckStandardID", SqlDbType.NVarChar, 2000, underTakeRecordSchedule.CheckStandardID);
            pList.addParameter("@ScheduleName", SqlDbType.NVarChar, 50, underTakeRecordSchedule.ScheduleName);
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, underTakeRecordSchedule.PrecinctID);
            pList.addParameter("@HouseName", SqlDbType.NVarChar, 50, underTakeRecordSchedule.HouseName);
            pList.addParameter("@StartDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.StartDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.EndDate);
            pList.addParameter("@ScheduleYear", SqlDbType.DateTime, 8, underTakeRecordSchedule.ScheduleYear);
            pList.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.ScheduleDate);
            pList.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, underTakeRecordSchedule.ScheduleUserID);
            pList.addParameter("@Remark", SqlDbType.NVarChar, 500, underTakeRecordSchedule.Remark);
            pList.addParameter("@IsCreate", SqlDbType.TinyInt, 1, underTakeRecordSchedule.IsCreate);
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakeRecordSchedule.UpdateUserID);
            pList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakeRecordSchedule.UpdateDate);
            pList.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, underTakeRecordSchedule.CheckLayer);
            pList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, underTakeRecordSchedule.DepartmentID);
            pList.addParameter("@SchduleRule", SqlDbType.NVarChar, 10, underTakeRecordSchedule.SchduleRule);
            pList.addParameter("@Iteration", System.Data.SqlDbType.Int, 4, underTakeRecordSchedule.Iteration);
            pList.addParameter("@FitType", System.Data.SqlDbType.Int, 4, underTakeRecordSchedule.FitType);
            pList.addParameter("@DeliveryDate", System.Data.SqlDbType.DateTime, 8, underTakeRecordSchedule.DeliveryDate);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update UnderTake_RecordSchedule set CheckStandardID=@CheckStandardID,ScheduleName=@ScheduleName,HouseName=@HouseName,PrecinctID=@PrecinctID,FitType=@FitType,DeliveryDate=@DeliveryDate,Iteration=@Iteration,StartDate=@StartDate,EndDate=@EndDate,ScheduleYear=@ScheduleYear,ScheduleDate=@ScheduleDate,ScheduleUserID=@ScheduleUserID,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,CheckLayer=@CheckLayer,DepartmentID=@DepartmentID,SchduleRule=@SchduleRule");
            // Only the row whose ID equals the entity's ID is changed; an ID with no matching row
            // changes nothing.
            strSql.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(strSql.ToString(), pList);
            return rc;
        }

        /// <summary>
        /// 带有ID拼接的批量删除接口
        /// </summary>
        /// <param name="ids">已拼接的ID字符串</param>

        public ReturnCode Delete(string ids)
        {
            ParameterList pList = new ParameterList();
            // @ErrMsg must be the first parameter added, because the error branch below reads it
            // back by position 0 rather than by name.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // The ids string is passed whole; splitting it into keys is left to
            // UnderTake_RecordSchedule_Delete.
            pList.addParameter("@ids", SqlDbType.NVarChar, 4000, ids);

            ReturnCode rc = DataSource.RunProc("UnderTake_RecordSchedule_Delete", pList);
            // For codes at or below -9010, the @ErrMsg text replaces rc.Summary; any higher code
            // keeps the Summary that RunProc set.
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }

        /// <summary>
        /// 带ID参数的删除接口
        /// </summary>
        /// <param name="id">内码</param>
        public ReturnCode Delete(long id)
        {
            // Routes a single key through the batch path; for example, 42 becomes the ids string
            // "42".
            return Delete(id.ToString());
        }

        /// <summary>
        /// 根据ID返回查询出来的实例
        /// <param name="id">内码</param>
        /// <param name="userID">当前ID</param>
        /// </summary>
        public UnderTakeRecordScheduleEntity GetEntity(long id, long userID)
        {
            // Takes the first row of Get's result, so the ID must exist: an empty table makes
            // Rows[0] throw IndexOutOfRangeException.
            DataTable dt = Get(id, userID);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 带查询条件的查询接口
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">分页条件</param>
        /// <param name="totalCount">返回的总数</param>
        /// <param name="userID">用户ID</param>
        public List<UnderTakeRecordScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, long userID, out int totalCount)
        {
            // totalCount comes straight from GetByQuery. When that returns its empty fallback
            // table, the list is empty and the count is 0.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, userID, out totalCount);
            List<UnderTakeRecordScheduleEntity> list = new List<UnderTakeRecordScheduleEntity>();
            foreach (DataRow drow in dt.Rows)
            {
                UnderTakeRecordScheduleEntity entity = ConvertEntity(drow);
                list.Add(entity);
            }
            return list;
        }

        #region 以下是公共方法，不会做代码生成器生成

        /// <summary>
        /// 插入方法
        /// </summary>
        /// <param name="ht">插入数据的散列表</param>
        /// <param name="id">返回的内码</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Field names and values are appended in the same pass over the enumerator. The nth
            // column therefore always lines up with the nth value, even though Hashtable order is
            // unspecified.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            StringBuilder strSql = new StringBuilder();
            StringBuilder strFld = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                strFld.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string becomes SQL Null. A whitespace-only value is not trimmed here
                // and is stored as text, unlike in Update(Hashtable, long).
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }
            // Each builder ends with a trailing comma, and Substring drops that last character;
            // for example, "[A],[B]," becomes "[A],[B]".
            if (strFld.Length > 0)
            {
                strSql.AppendLine("Insert into UnderTake_RecordSchedule ");
                strSql.AppendLine("(");
                strSql.AppendLine(strFld.ToString().Substring(0, strFld.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new System.Data.DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null, dt);
            // id falls back to 0 when the batch returned no row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改方法
        /// </summary>
        /// <param name="ht">修改数据的散列表</param>
        /// <param name="id">修改的内码值</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update UnderTake_RecordSchedule Set");
            // i acts as a first-pair flag: it moves to 2 after the first assignment. Every later
            // pair is then preceded by a comma, and no comma is left trailing.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i = i + 1;
                }
                strSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only for the empty test: "  " writes Null, while a
                // non-blank value is written untrimmed.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            return rc;
        }
        #endregion
        /// <summary>
        /// 按频次生成计划
        /// </summary>
        /// <param name="scheduleID">内码</param>
        /// <param name="userID">当前用户</param>
        public ReturnCode GenerateByFrequency(long scheduleID, long userID)
        {
            // Passes the schedule and user keys to the generation procedure. @ErrMsg is added
            // first so the failure branch can read it back at index 0.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordSchedule_GenerateByFrequency", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 插入模板关联表
        /// </summary>
        /// <param name="scheduleID">内码</param>
        /// <param name="MouldID">模板ID</param>
        public ReturnCode InsertMould(long scheduleID, string MouldID)
        {
            // Unlike the other procedure calls, this one adds no @ErrMsg and copies no message, so
            // rc is returned exactly as RunProc produced it. MouldID travels as one VarChar
            // string.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pList.addParameter("@MouldID", SqlDbType.VarChar, 2000, MouldID);


            ReturnCode rc = DataSource.RunProc("UnderTake_RecordSchedule_InsertMould", pList);

            return rc;
        }
        /// <summary>
        /// 再次生成计划
        /// </summary>
        /// <param name="scheduleID">内码</param>
        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            // Same shape as GenerateByFrequency but calls the ...Again procedure; the user key is
            // bound by name as @userID.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pList.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordSchedule_GenerateByFrequencyAgain", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 按实列返回查询结果
        /// </summary>
        /// <param name="id">内码</param>
        /// <param name="userID">当前用户id</param>
        private DataTable Get(long id, long userID)
        {
            // Reuses the paged query with page size 1, page index 0, an empty order and a
            // condition built with a leading " and "; for example, id 15 gives " and a.ID=15". The
            // total count is discarded.
            return GetByQuery(1, 0, " and a.ID=" + id, userID, "");
        }
        /// <summary>
        /// Pages rows through UnderTake_RecordFrequency_GetByQuery with no fallback. The DataSet
        /// must hold a second table with at least one row, whose first cell holds the total; rc is
        /// not inspected.
        /// </summary>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new System.Data.DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordFrequency_GetByQuery", pList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 带ID拼接的批量删除接口
        /// </summary>
        /// <param name="ids">已拼接的ID字符串</param>
        public ReturnCode Frequency_Delete(string ids)
        {
            // Same @ErrMsg-at-index-0 pattern as Delete(string), sent to the frequency delete
            // procedure with the ids as one string.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ids", SqlDbType.NVarChar, -1, ids);

            ReturnCode rc = DataSource.RunProc("UnderTake_RecordFrequency_Delete", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 点击删除
        /// </summary>
        /// <param name="ids">已拼接的ID字符串</param>

        public ReturnCode Frequency_DeleteForce(string ids, long scheduleid)
        {
            // Sends the ids together with a schedule key. @ErrMsg stays first so the error branch
            // can read it by position.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@IDs", SqlDbType.NVarChar, -1, ids);
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleid);
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordFrequency_DeleteForce", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 新增部门
        /// </summary>
        /// <param name="DepartmentIds">已拼接的ID字符串</param>

        public ReturnCode Frequency_Add(long scheduleID, string DepartmentIds)
        {
            // DepartmentIds is passed as one string, like ids elsewhere, with the schedule key
            // alongside it.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pList.addParameter("@DepartmentIds", SqlDbType.NVarChar, -1, DepartmentIds);

            ReturnCode rc = DataSource.RunProc("UnderTake_RecordFrequency_Add", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="saveStr">保存的字符串</param>

        public ReturnCode Frequency_Save(string saveStr)
        {
            // saveStr is passed whole; its format is interpreted only by
            // UnderTake_RecordFrequency_Save.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);

            ReturnCode rc = DataSource.RunProc("UnderTake_RecordFrequency_Save", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        /// <summary>
        /// 判断是否绑定相同的部位
        /// </summary>
        /// <param name="CheckStandardID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public ReturnCode CheckHouse(string CheckStandardID, string HouseID)
        {
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();

            ParameterList pList = new ParameterList();
            // Creates one named parameter per non-empty id and keeps the split index in the name,
            // so names stay unique when blanks are skipped. For example, "3, ,7" yields
            // @CheckStandardID0='3' and @CheckStandardID2='7', and the IN list becomes
            // "@CheckStandardID0,@CheckStandardID2".
            List<string> standardParams = new List<string>();
            // A null CheckStandardID is treated as an empty string before splitting.
            string[] standardIds = (CheckStandardID ?? "").Split(',');
            for (int i = 0; i < standardIds.Length; i++)
            {
                if (standardIds[i].Trim() == "")
                {
                    continue;
                }
                string paramName = "@CheckStandardID" + i;
                pList.addParameter(paramName, SqlDbType.NVarChar, 50, standardIds[i].Trim());
                standardParams.Add(paramName);
            }
            // HouseID is compared against the PrecinctID column of the link table.
            pList.addParameter("@HouseID", SqlDbType.NVarChar, 50, HouseID);

            string str = string.Format(" select count(*) from UnderTake_CheckStandardPrecinct WHERE CheckStandardID in({0}) AND PrecinctID = @HouseID", string.Join(",", standardParams.ToArray()));

            rc = BelleRia.DataSource.Query(str, pList, dt);
            // When Query returns a positive code, the code is overwritten with the match count. 0
            // means no listed standard is bound to this house, and 2 means two are. A non-positive
            // code is returned untouched.
            if (rc.Code > 0)
            {
                rc.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }

            return rc;
        }
        /// <summary>
        /// 复制一行数据到实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private UnderTakeRecordScheduleEntity ConvertEntity(DataRow dr)
        {
            // Expects every column read below except StandardName, which is optional and checked
            // first. A missing column makes the row indexer throw ArgumentException.
            UnderTakeRecordScheduleEntity entity = new UnderTakeRecordScheduleEntity();
            if (dr.Table.Columns.Contains("StandardName"))
            {
                entity.StandardName = dr["StandardName"].ToString();
            }
            // Nullable columns are tested against "" because DBNull.Value.ToString() is empty.
            // Skipped fields keep the entity's defaults, and numbers are parsed from text, so "12"
            // becomes 12.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = Int64.Parse(dr["ID"].ToString());

            }
            if (dr["CheckStandardID"].ToString() != "")
            {
                entity.CheckStandardID = dr["CheckStandardID"].ToString();
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                entity.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString());
            }
            if (dr["FitType"].ToString() != "")
            {
                entity.FitType = Int32.Parse(dr["FitType"].ToString());
            }
            if (dr["Iteration"].ToString() != "")
            {
                entity.Iteration = Int32.Parse(dr["Iteration"].ToString());
            }
            if (dr["DeliveryDate"].ToString() != "")
            {
                // Dates round-trip through ToString and DateTime.Parse, and both steps use the
                // current culture.
                entity.DeliveryDate = DateTime.Parse(dr["DeliveryDate"].ToString());
            }
            // Text columns are copied without a null check, so a database null becomes an empty
            // string rather than null.
            entity.ScheduleName = dr["ScheduleName"].ToString();
            entity.HouseName = dr["HouseName"].ToString();
            if (dr["StartDate"].ToString() != "")
            {
                entity.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                entity.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            }
            if (dr["ScheduleYear"].ToString() != "")
            {
                entity.ScheduleYear = DateTime.Parse(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                entity.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                entity.ScheduleUserID = Int64.Parse(dr["ScheduleUserID"].ToString());
            }
            entity.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                entity.CheckLayer = Byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr["DepartmentID"].ToString() != "")
            {
                entity.DepartmentID = Int64.Parse(dr["DepartmentID"].ToString());
            }
            entity.DepartmentName = dr["DepartmentName"].ToString();
            entity.Remark = dr["Remark"].ToString();
            if (dr["IsCreate"].ToString() != "")
            {
                entity.IsCreate = Byte.Parse(dr["IsCreate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            entity.SchduleRule = dr["SchduleRule"].ToString();
            entity.CheckLayerName = dr["CheckLayerName"].ToString();
            entity.OpUserName = dr["OpUserName"].ToString();
            return entity;
        }
        /// <summary>
        /// 带查询条件的查询存储过程实现方法
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">分页条件</param>
        /// <param name="totalCount">返回的总数</param>
        /// <param name="userID">用户ID</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, long userID, out int totalCount)
        {
            // The paging inputs go to the procedure unchanged, and @Condition is sized to 1000
            // characters.
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordSchedule_GetByQuery", pList, ds);
            // The page is expected as table 0 and the total count as the first cell of table 1.
            // With fewer tables, the method returns a new empty table and a count of 0 instead of
            // throwing.
            if (ds.Tables.Count > 1)
            {
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                return ds.Tables[0];
            }
            else
            {
                totalCount = 0;
                DataTable table = new DataTable();
                return table;
            }
        }
        /// <summary>
        /// The argument order differs from the public overload: userID comes before orderby here.
        /// The total count is dropped.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, long userID, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, userID, out totalCount);
        }
    }
}
