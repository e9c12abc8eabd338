/*
 * Reads and writes UnderTake_Plan rows and related records through DataSource, using typed
 * ParameterList parameters, SQL text built from strings, or stored procedures. Inserts and updates
 * come in two forms: one binds the fields of an UnderTakePlanEntity, and the other turns a
 * Hashtable of column names and values into literal SQL in which blank values become Null.
 * GetEntity runs Get and passes the first row to ConvertEntity. The paged list methods call
 * private wrappers that take the page from the procedure's first result table and the total count
 * from its second. The search methods append a caller-supplied condition string after "where 1=1".
 */
using System;
using BelleRia;
using BelleRia.Base;
using System.Data;
using System.Text;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// Has no fields, so each call builds its own parameters and SQL, and instances share no state.
    /// </summary>
    public class UnderTakePlan
    {
        /// <summary>
        /// Binds fourteen plan fields and runs the insert followed by select SCOPE_IDENTITY(), so
        /// the new identity arrives in the local table dt. Only the ReturnCode goes back to the
        /// caller; the Hashtable overload is the one that hands out the new id. Check dates, scores
        /// and counts are not written here and are set later through Update.
        /// </summary>
        public ReturnCode Insert(UnderTakePlanEntity qualityPlan)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@SchduleID", SqlDbType.BigInt, 8, qualityPlan.SchduleID);
            pl.addParameter("@PointItemID", SqlDbType.BigInt, 8, qualityPlan.PointItemID);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualityPlan.PrecinctID);
            pl.addParameter("@IsChecked", SqlDbType.TinyInt, 1, qualityPlan.IsChecked);
            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, qualityPlan.PlanDate);
            pl.addParameter("@PlanEndDate", SqlDbType.DateTime, 8, qualityPlan.PlanEndDate);
            pl.addParameter("@PlanUserID", SqlDbType.BigInt, 8, qualityPlan.PlanUserID);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualityPlan.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualityPlan.CreateDate);
            pl.addParameter("@CheckUserID", SqlDbType.BigInt, 8, qualityPlan.CheckUserID);
            pl.addParameter("@FrequencyID", SqlDbType.BigInt, 8, qualityPlan.FrequencyID);
            pl.addParameter("@CycleCount", SqlDbType.BigInt, 8, qualityPlan.CycleCount);
            pl.addParameter("@CycleType", SqlDbType.BigInt, 8, qualityPlan.CycleType);
            pl.addParameter("@CycleValue", SqlDbType.BigInt, 8, qualityPlan.CycleValue);
            StringBuilder strSql = new System.Text.StringBuilder();
            // The column list and the values list must stay in the same order as each other.
            // Parameters are matched by name, so the order of the addParameter calls above does
            // not matter.
            strSql.AppendLine("Insert into  UnderTake_Plan(SchduleID,PointItemID,PrecinctID,IsChecked,PlanDate,PlanUserID,CreateUserID,CreateDate,CheckUserID,FrequencyID,PlanEndDate,CycleCount,CycleType,CycleValue)");
            strSql.AppendLine("     values(@SchduleID,@PointItemID,@PrecinctID,@IsChecked,@PlanDate,@PlanUserID,@CreateUserID,@CreateDate,@CheckUserID,@FrequencyID,@PlanEndDate,@CycleCount,@CycleType,@CycleValue)");
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), pl, dt);
            return rc;
        }

        /// <summary>
        /// Matches the row by ID and writes seventeen columns. CreateUserID, CreateDate,
        /// FrequencyID and the three Cycle columns keep the values they had at insert time.
        /// </summary>
        public ReturnCode Update(UnderTakePlanEntity underTakePlan)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, underTakePlan.ID);
            pl.addParameter("@SchduleID", SqlDbType.BigInt, 8, underTakePlan.SchduleID);
            pl.addParameter("@PointItemID", SqlDbType.BigInt, 8, underTakePlan.PointItemID);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 8, underTakePlan.PrecinctID);
            pl.addParameter("@IsChecked", SqlDbType.TinyInt, 1, underTakePlan.IsChecked);
            pl.addParameter("@PlanDate", SqlDbType.DateTime, 8, underTakePlan.PlanDate);
            pl.addParameter("@PlanEndDate", SqlDbType.DateTime, 8, underTakePlan.PlanEndDate);
            pl.addParameter("@PlanUserID", SqlDbType.BigInt, 8, underTakePlan.PlanUserID);
            pl.addParameter("@CheckUserID", SqlDbType.BigInt, 8, underTakePlan.CheckUserID);
            pl.addParameter("@CheckDate", SqlDbType.DateTime, 8, underTakePlan.CheckDate);
            pl.addParameter("@CheckStart", SqlDbType.DateTime, 8, underTakePlan.CheckStart);
            pl.addParameter("@CheckEnd", SqlDbType.DateTime, 8, underTakePlan.CheckEnd);
            pl.addParameter("@ItemScore", SqlDbType.Decimal, 9, underTakePlan.ItemScore);
            pl.addParameter("@CheckScore", SqlDbType.Decimal, 9, underTakePlan.CheckScore);
            pl.addParameter("@ItemCount", SqlDbType.Int, 4, underTakePlan.ItemCount);
            pl.addParameter("@NoPassCount", SqlDbType.Int, 4, underTakePlan.NoPassCount);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakePlan.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, underTakePlan.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakePlan.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakePlan.UpdateDate);
            StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("Update UnderTake_Plan set SchduleID=@SchduleID,PointItemID=@PointItemID,PrecinctID=@PrecinctID,IsChecked=@IsChecked,PlanDate=@PlanDate,PlanUserID=@PlanUserID,CheckUserID=@CheckUserID,CheckDate=@CheckDate,CheckStart=@CheckStart,CheckEnd=@CheckEnd,ItemScore=@ItemScore,CheckScore=@CheckScore,ItemCount=@ItemCount,NoPassCount=@NoPassCount,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,PlanEndDate=@PlanEndDate");
            strSql.AppendLine("where ID=@ID");
            ReturnCode rc=DataSource.Execute(strSql.ToString(), pl);
            return rc;
        }

        /// <summary>
        /// Sets IsImprove to 1 and stores tid in TaskID for one plan. Both values are sent as
        /// NVarChar(50), and pid is compared with ID on the server side.
        /// </summary>
        public ReturnCode UpdateImprove(string pid, string tid)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaskID", SqlDbType.NVarChar, 50, tid);
            pl.addParameter("@ID", SqlDbType.NVarChar, 50, pid);
            rc = DataSource.Execute("update UnderTake_Plan set IsImprove=1,TaskID=@TaskID where ID=@ID", pl);
            return rc;
        }
        /// <summary>
        /// Takes a comma-separated id list. It returns Code -1 without deleting anything if the
        /// list does not parse or if any listed plan still has UnderTake_PlanDetail rows. Otherwise
        /// it removes all the listed plans in one statement.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();

            string idList;
            if (!TryJoinIds(ids, out idList))
            {
                rc.Code = -1;
                rc.Message = "要删除的计划ID无效";
                return rc;
            }

            // idList is rebuilt by TryJoinIds from parsed Int64 values. For example, " 5, '7' ,,"
            // becomes "5,7", so only numbers reach the IN list.
            string ssql = "select count(1) from UnderTake_PlanDetail with(nolock) where PlanID in (" + idList + ")";
            DataSet ds = new DataSet();
            DataSource.Query(ssql, ds);
            // The count covers all listed plans together, so a single detail row under any one id
            // blocks the delete of the whole batch.
            int tmpcount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (tmpcount > 0)
            {
                rc.Code = -1;
                rc.Message = "要删除的计划还存在查验明细记录";
                return rc;
            }

            // null is passed as the parameter list because the statement carries the ids as
            // literal text.
            rc = DataSource.Execute("Delete from UnderTake_Plan where id in(" + idList + ")", null);
            return rc;
        }
        /// <summary>
        /// Sends the single id through the same parsing and detail-row check as the list form.
        /// </summary>
        public ReturnCode Delete(Int64 id)
        {
            return Delete(id.ToString());
        }

        /// <summary>
        /// Leaves the choice of rows to the stored procedure UnderTake_Plan_DeleteByCondition and
        /// reports how many plans could and could not be deleted. Both counts start at 0 so they
        /// are assigned even if the procedure sets nothing.
        /// </summary>
        public ReturnCode ALLDelete(string condition, out Int64 countCanDel, out Int64 countCanNotDel)
        {
            countCanDel = 0;
            countCanNotDel = 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            // These two parameters are added without a value. After RunProc returns, their Value
            // fields are read back as the counts.
            pl.addParameter("@CountCanDel", SqlDbType.BigInt, 8);
            pl.addParameter("@CountCanNotDel", SqlDbType.BigInt, 8);
            ReturnCode rc = DataSource.RunProc("UnderTake_Plan_DeleteByCondition", pl);
            // Indexes 1 and 2 follow the order of the addParameter calls above (Condition,
            // CountCanDel, CountCanNotDel). Reordering those calls changes which value lands in
            // which out parameter.
            countCanDel = PublicFuction.CNullToInt64(pl.getParameter(1).Value);
            countCanNotDel = PublicFuction.CNullToInt64(pl.getParameter(2).Value);
            return rc;
        }

        /// <summary>
        /// Maps only the first row returned by Get. If no plan has this id, Rows[0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public UnderTakePlanEntity GetEntity(Int64 id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// Pass-through to the private GetByQuery. totalCount is the number of matching rows across
        /// all pages, not the number of rows in the returned page.
        /// </summary>
        public DataTable GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }
        /// <summary>
        /// Same as GetListByQuery, but the rows come from the procedure
        /// UnderTake_Plan_GetByQuery_Report.
        /// </summary>
        public DataTable GetListByQueryReorpt(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQueryReport(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }

        /// <summary>
        /// Builds a literal INSERT in which the Hashtable keys are the columns and the values are
        /// quoted strings, then returns the new identity through id. Hashtable enumeration order is
        /// not fixed, but each field and its value are appended in the same loop pass, so they stay
        /// paired. For example, {SchduleID:"3", CheckUserID:""} yields ([SchduleID],[CheckUserID])
        /// values ('3',Null), with the two columns in either order.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out Int64 id)
        {
            System.Collections.IDictionaryEnumerator Ienum = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strFields = new StringBuilder();
            StringBuilder strValues = new StringBuilder();
            while (Ienum.MoveNext())
            {
                // The key is passed through CStrToSqlStr, then has its spaces removed and any ]
                // doubled, and is wrapped in brackets as a column name.
                strFields.Append("[" + PublicFuction.CStrToSqlStr(Ienum.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");

                // Only an exact empty string becomes Null, so a value of spaces is stored quoted;
                // Update trims before this test. A null value in the table makes ToString throw.
                if (!Ienum.Value.ToString().Equals(""))
                {
                    strValues.Append("'" + PublicFuction.CStrToSqlStr(Ienum.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }
            // With an empty Hashtable, strSql stays empty but is still passed to DataSource.Query,
            // and id falls back to 0 when dt has no rows.
            if (strFields.Length > 0)
            {
                strSql.AppendLine("Insert into UnderTake_Plan ");
                strSql.AppendLine("(");
                // Substring removes the trailing comma the loop leaves after the last field. It
                // does the same for the values on the matching line below.
                strSql.AppendLine(strFields.ToString().Substring(0, strFields.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null, dt);//改为返回id
            // The first cell holds the SCOPE_IDENTITY() result; if no row comes back, id is 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;

            return rc;
        }

        /// <summary>
        /// Builds "Update UnderTake_Plan Set [k1]='v1',[k2]=Null where ID=&lt;id&gt;" from the
        /// Hashtable. Unlike Insert, keys only have ] doubled, values only have single quotes
        /// doubled, and a value that is empty after Trim becomes Null.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, Int64 id)
        {
            StringBuilder strSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator Ienum = ht.GetEnumerator();
            strSql.AppendLine("Update UnderTake_Plan Set");
            // n acts as a first-item flag. The first pass raises it to 2 without writing a comma,
            // and every later pass writes a comma before its field.
            int n = 1;
            while (Ienum.MoveNext())
            {
                if (n > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    n++;
                }
                strSql.Append("[" + Ienum.Key.ToString().Replace("]", "]]") + "]=");
                if (!Ienum.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + Ienum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strCondition = string.Empty;
            if (strSql.Length > 0)
            {
                // id is an Int64, so concatenating it adds only a number to the where clause.
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// Lists each Position used by frequency rows once, with its name taken from
        /// System_ParamValue entries of a fixed ParamTypeID. wcondition is placed between "where
        /// 1=1" and the group by, so it must start with "and" (for example " and A.ItemID=5") and
        /// cannot contain its own grouping or ordering.
        /// </summary>
        public DataTable SearchPosionData(string wcondition)
        {
            DataTable dt = new DataTable();
            string ssql = @"select A.Position,P.ParamValueName PositionName from  UnderTake_Frequency A with(nolock)
                        inner join UnderTake_CheckStandardItem B with(nolock) on B.ID=A.ItemID
                        inner join System_ParamValue P with(nolock) on P.ParamValue=A.Position and ParamTypeID=30551205
                        where 1=1 " + wcondition + @" group by A.Position,P.ParamValueName";
            DataSource.Query(ssql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Returns plan rows with the checker's user name, check layer, item name, point name and
        /// detail columns. Because UnderTake_PlanDetail is left-joined on PlanID, a plan with three
        /// detail rows appears three times, and a plan with none appears once with null FileID and
        /// DCheckRemark. wcondition must start with "and".
        /// </summary>
        public DataTable SearchPlanData(string wcondition)
        {
            DataTable dt = new DataTable();
            string ssql = @"select A.*,a2.UserName,b.CheckLayer,h.ItemName,f.PointName,n.FileID,n.CheckRemark DCheckRemark
                        from UnderTake_Plan A   with(nolock)
                        left join System_Users a2 with(nolock) on A.CheckUserID=a2.UserID  
                        left join UnderTake_Schdule b with(nolock) on b.ID=a.SchduleID 
                        left join UnderTake_PointItem c with(nolock) on c.ID=a.PointItemID
                        left join UnderTake_Point f with(nolock) on f.ID=c.PointID
                        left join Crm_HouseInfo d with(nolock) on d.ID=a.PrecinctID
                        left join UnderTake_CheckStandard g with(nolock) on g.ID=b.CheckStandardID
                        left join UnderTake_CheckStandardItem h with(nolock) on h.ID=c.ItemID
                        left join UnderTake_CheckStandardItem m with(nolock) on m.ID=h.ParentID
                        left join UnderTake_PlanDetail n with(nolock) on n.PlanID=A.ID
                        where 1=1 " + wcondition;
            DataSource.Query(ssql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Passes the schedule id and standard id as strings into Int parameters of
        /// UnderTake_PosionUser_Search. It returns every result table the procedure fills, as a
        /// DataSet.
        /// </summary>
        public DataSet SearchPosionData(string SchduleID, string wcondition, string StandardID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@SchduleID", SqlDbType.Int, 8, SchduleID);
            pl.addParameter("@CheckStandardID", SqlDbType.Int, 8, StandardID);
            pl.addParameter("@wcondition", SqlDbType.NVarChar, 1000, wcondition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_PosionUser_Search", pl, ds);
            return ds;
        }

        /// <summary>
        /// 获取巡检岗位的质检员岗位用户 UnderTake_PosionUser
        /// </summary>
        /// <param name="schduleID"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable PosionUser_GetByUnderTakeID(Int64 schduleID, string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@SchduleID", SqlDbType.Int, 8, schduleID);
            // The condition is handed to the procedure as a parameter rather than concatenated
            // into SQL here.
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UnderTake_PosionUser_GetByUnderTakeID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存岗位数据 UnderTake_PosionUser
        /// </summary>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode PosionUser_SaveDate(string saveStr)
        {
            ParameterList pl = new ParameterList();
            // A size of -1 is the ADO.NET convention for NVarChar(max), so saveStr is not cut at a
            // fixed length. Its format is whatever the procedure parses.
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            return DataSource.RunProc("UnderTake_PosionUser_SaveDate", pl);
        }
        /// <summary>
        /// Returns detail rows with two derived columns. ItemName is the item name followed by "——"
        /// and the check method when a method exists. AllName is standard name &gt; parent item
        /// &gt; item, for example "S&gt;P&gt;I". With SQL Server's default null handling, AllName
        /// is NULL whenever any of its three parts is missing.
        /// </summary>
        public DataTable SearchPlanDetail(string wcondition)
        {
            DataTable dt = new DataTable();
            string ssql = @"select A.*
                        ,B.ItemName+case when ISNULL(B.CheckMethod,'')='' then '' else '——'+ ISNULL(B.CheckMethod,'') end ItemName
                        ,g.Name+'>'+m.ItemName+'>'+h.ItemName AllName
                        from  UnderTake_PlanDetail A with(nolock)
                        left join UnderTake_CheckStandardItem B with(nolock) on B.ID=A.ItemID
                        left join UnderTake_Plan a2 with(nolock) on a2.ID=a.PlanID
                        left join UnderTake_Schdule b2 with(nolock) on b2.ID=a2.SchduleID 
                        left join UnderTake_PointItem c with(nolock) on c.ID=a2.PointItemID
                        left join UnderTake_CheckStandard g with(nolock) on g.ID=b2.StandardID
                        left join UnderTake_CheckStandardItem h with(nolock) on h.ID=c.ItemID
                        left join UnderTake_CheckStandardItem m with(nolock) on m.ID=h.ParentID
                        where 1=1 " + wcondition;
            DataSource.Query(ssql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取图片文件数量
        /// </summary>
        /// <param name="fileid"></param>
        /// <returns></returns>
        public int GetFileCount(string fileid)
        {
            string strSql = "select COUNT(1) from System_File with(nolock)  where FileID=@FileID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.NVarChar, 50, fileid);
            DataTable dt = new DataTable();
            ReturnCode rc=DataSource.Query(strSql, pl, dt);
            // COUNT always returns exactly one row, so Rows[0] exists whenever the query ran.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        #region Private Method

        /// <summary>
        /// Normalizes a comma-separated id list. Each part is trimmed of spaces, then single
        /// quotes, then spaces again, so "' 5 '" becomes "5". Empty parts are skipped. It fails on
        /// null input, on any part that is not an Int64, or when no number remains. Numbers are
        /// re-emitted from the parsed values, so " 007, '12' ,," gives "7,12".
        /// </summary>
        private static bool TryJoinIds(string ids, out string idList)
        {
            idList = null;
            if (ids == null)
            {
                return false;
            }
            StringBuilder sb = new StringBuilder();
            foreach (string part in ids.Split(','))
            {
                string s = part.Trim().Trim('\'').Trim();
                if (s.Length == 0)
                {
                    continue;
                }
                Int64 value;
                if (!Int64.TryParse(s, out value))
                {
                    return false;
                }
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append(value);
            }
            if (sb.Length == 0)
            {
                return false;
            }
            idList = sb.ToString();
            return true;
        }

        /// <summary>
        /// Loads one plan by id with four joins to System_Users, giving PlanUserName,
        /// CheckUserName, CreateUserName and UpdateUserName, which ConvertEntity expects. It
        /// returns an empty table when the id is not found.
        /// </summary>
        private DataTable Get(Int64 id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a6.UserName as PlanUserName,a7.UserName as CheckUserName,a15.UserName as CreateUserName,a17.UserName as UpdateUserName from UnderTake_Plan a with(nolock) ");
            strSql.AppendLine("          left join System_Users a6 with(nolock) on a.PlanUserID=a6.UserID ");
            strSql.AppendLine("          left join System_Users a7 with(nolock) on a.CheckUserID=a7.UserID ");
            strSql.AppendLine("          left join System_Users a15 with(nolock) on a.CreateUserID=a15.UserID ");
            strSql.AppendLine("          left join System_Users a17 with(nolock) on a.UpdateUserID=a17.UserID ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Copies each column into the entity and skips any whose text is empty. DBNull.ToString()
        /// returns an empty string, so null columns leave the entity's default values in place.
        /// Values go through ToString and Parse, both of which use the current culture. The four
        /// user names are assigned directly, so an unmatched join gives "". The row must contain
        /// every column named here; otherwise the DataRow indexer throws ArgumentException. The
        /// Cycle columns are not read.
        /// </summary>
        private UnderTakePlanEntity ConvertEntity(DataRow dr)
        {
            UnderTakePlanEntity qualityPlanEntity = new UnderTakePlanEntity();

            if (dr["ID"].ToString() != "")
            {
                qualityPlanEntity.ID = Int64.Parse(dr["ID"].ToString());
            }

            if (dr["SchduleID"].ToString() != "")
            {
                qualityPlanEntity.SchduleID = Int64.Parse(dr["SchduleID"].ToString());
            }
            if (dr["PointItemID"].ToString() != "")
            {
                qualityPlanEntity.PointItemID = Int64.Parse(dr["PointItemID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                qualityPlanEntity.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString());
            }
            if (dr["IsChecked"].ToString() != "")
            {
                qualityPlanEntity.IsChecked = byte.Parse(dr["IsChecked"].ToString());
            }
            if (dr["PlanDate"].ToString() != "")
            {
                qualityPlanEntity.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr["PlanEndDate"].ToString() != "")
            {
                qualityPlanEntity.PlanEndDate = DateTime.Parse(dr["PlanEndDate"].ToString());
            }
            if (dr["PlanUserID"].ToString() != "")
            {
                qualityPlanEntity.PlanUserID = Int64.Parse(dr["PlanUserID"].ToString());
            }
            qualityPlanEntity.PlanUserName = dr["PlanUserName"].ToString();
            if (dr["CheckUserID"].ToString() != "")
            {
                qualityPlanEntity.CheckUserID = Int64.Parse(dr["CheckUserID"].ToString());
            }
            qualityPlanEntity.CheckUserName = dr["CheckUserName"].ToString();
            if (dr["CheckDate"].ToString() != "")
            {
                qualityPlanEntity.CheckDate = DateTime.Parse(dr["CheckDate"].ToString());
            }
            if (dr["CheckStart"].ToString() != "")
            {
                qualityPlanEntity.CheckStart = DateTime.Parse(dr["CheckStart"].ToString());
            }
            if (dr["CheckEnd"].ToString() != "")
            {
                qualityPlanEntity.CheckEnd = DateTime.Parse(dr["CheckEnd"].ToString());
            }
            if (dr["ItemScore"].ToString() != "")
            {
                qualityPlanEntity.ItemScore = decimal.Parse(dr["ItemScore"].ToString());
            }
            if (dr["CheckScore"].ToString() != "")
            {
                qualityPlanEntity.CheckScore = decimal.Parse(dr["CheckScore"].ToString());
            }
            if (dr["ItemCount"].ToString() != "")
            {
                qualityPlanEntity.ItemCount = int.Parse(dr["ItemCount"].ToString());
            }
            if (dr["NoPassCount"].ToString() != "")
            {
                qualityPlanEntity.NoPassCount = int.Parse(dr["NoPassCount"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                qualityPlanEntity.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            qualityPlanEntity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                qualityPlanEntity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                qualityPlanEntity.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            qualityPlanEntity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                qualityPlanEntity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["FrequencyID"].ToString() != "")
            {
                qualityPlanEntity.FrequencyID = int.Parse(dr["FrequencyID"].ToString());
            }

            return qualityPlanEntity;
        }

        /// <summary>
        /// The procedure returns the page rows in its first table and the total count in the first
        /// cell of its second table. currentPage is passed through as-is, so whether pages are
        /// counted from 0 or 1 is decided by the procedure.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_Plan_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        private DataTable GetByQueryReport(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_Plan_GetByQuery_Report", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same query, with the total count discarded.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int n;
            return GetByQuery(pageSize, currentPage, condition, orderby, out n);
        }
        #endregion
    }
}
