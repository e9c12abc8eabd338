/*
 * Reads and writes quality plan rows in Quality_QualityPlan and queries related point, plan
 * detail, file and post-to-user data, all through the static DataSource helper. The typed Insert
 * and Update bind every value as a parameter, while the Hashtable overloads build SQL text
 * directly from keys and values. Delete by id list first counts Quality_QualityPlanDetail rows for
 * those plans and deletes only when there are none. GetEntity runs Get and then ConvertEntity,
 * which depends on the user-name columns Get adds. Several search methods append a caller
 * condition after "where 1=1", so that text must begin with an operator such as "and".
 */
using System;
using System.Data;
using BelleRia;
using System.Collections;
using BelleRia.Base;
using System.Text;



namespace WyglClass.Quality
{
    /// <summary>
    /// The class has no fields; each method builds its own ParameterList and command text, so an
    /// instance can be created per call and shares nothing between calls.
    /// </summary>
    public class QualityPlan
    {

        #region 新增（自带）
        /// <summary>
        /// 新增
        /// </summary>
        /// <returns></returns>
        public ReturnCode Insert(QualityPlanEntity qualityPlan)
        {
            // Binds the insertable entity fields. Check results, scores, counts and update audit
            // fields are not bound here, so a new row starts with database defaults for them.
            ParameterList p = new ParameterList();
            p.addParameter("@SchduleID", SqlDbType.BigInt, 8, qualityPlan.SchduleID);
            p.addParameter("@PointItemID", SqlDbType.BigInt, 8, qualityPlan.PointItemID);
            p.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualityPlan.PrecinctID);
            p.addParameter("@IsChecked", SqlDbType.TinyInt, 1, qualityPlan.IsChecked);
            p.addParameter("@PlanDate", SqlDbType.DateTime, 8, qualityPlan.PlanDate);
            p.addParameter("@PlanEndDate", SqlDbType.DateTime, 8, qualityPlan.PlanEndDate);
            p.addParameter("@PlanUserID", SqlDbType.BigInt, 8, qualityPlan.PlanUserID);
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualityPlan.CreateUserID);
            p.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualityPlan.CreateDate);
            p.addParameter("@CheckUserID", SqlDbType.BigInt, 8, qualityPlan.CheckUserID);
            p.addParameter("@FrequencyID", SqlDbType.BigInt, 8, qualityPlan.FrequencyID);
            p.addParameter("@CycleCount", SqlDbType.BigInt, 8, qualityPlan.CycleCount);
            p.addParameter("@CycleType", SqlDbType.BigInt, 8, qualityPlan.CycleType);
            p.addParameter("@CycleValue", SqlDbType.BigInt, 8, qualityPlan.CycleValue);

            StringBuilder SQL = new StringBuilder();
            SQL.AppendLine("Insert into  Quality_QualityPlan(SchduleID,PointItemID,PrecinctID,IsChecked,PlanDate,PlanUserID,CreateUserID,CreateDate,CheckUserID,FrequencyID,PlanEndDate,CycleCount,CycleType,CycleValue)");
            SQL.AppendLine("     values(@SchduleID,@PointItemID,@PrecinctID,@IsChecked,@PlanDate,@PlanUserID,@CreateUserID,@CreateDate,@CheckUserID,@FrequencyID,@PlanEndDate,@CycleCount,@CycleType,@CycleValue)");
            // Returns the identity created by the insert as a one-row result. It goes into the
            // local table below, and this overload returns only the ReturnCode; Insert(Hashtable,
            // out id) is the overload that reads the new id back.
            SQL.AppendLine("select SCOPE_IDENTITY()");

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.Query(SQL.ToString(), p, table);
            return rc;
        }
        #endregion

        #region 更新（自带）
        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        public ReturnCode Update(QualityPlanEntity qualityPlan)
        {
            // Binds the key plus every editable field, including check times, scores and pass
            // counts filled in once a check has been done.
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, qualityPlan.ID);
            p.addParameter("@SchduleID", SqlDbType.BigInt, 8, qualityPlan.SchduleID);
            p.addParameter("@PointItemID", SqlDbType.BigInt, 8, qualityPlan.PointItemID);
            p.addParameter("@PrecinctID", SqlDbType.BigInt, 8, qualityPlan.PrecinctID);
            p.addParameter("@IsChecked", SqlDbType.TinyInt, 1, qualityPlan.IsChecked);
            p.addParameter("@PlanDate", SqlDbType.DateTime, 8, qualityPlan.PlanDate);
            p.addParameter("@PlanEndDate", SqlDbType.DateTime, 8, qualityPlan.PlanEndDate);
            p.addParameter("@PlanUserID", SqlDbType.BigInt, 8, qualityPlan.PlanUserID);
            p.addParameter("@CheckUserID", SqlDbType.BigInt, 8, qualityPlan.CheckUserID);
            p.addParameter("@CheckDate", SqlDbType.DateTime, 8, qualityPlan.CheckDate);
            p.addParameter("@CheckStart", SqlDbType.DateTime, 8, qualityPlan.CheckStart);
            p.addParameter("@CheckEnd", SqlDbType.DateTime, 8, qualityPlan.CheckEnd);
            p.addParameter("@ItemScore", SqlDbType.Decimal, 9, qualityPlan.ItemScore);
            p.addParameter("@CheckScore", SqlDbType.Decimal, 9, qualityPlan.CheckScore);
            p.addParameter("@ItemCount", SqlDbType.Int, 4, qualityPlan.ItemCount);
            p.addParameter("@NoPassCount", SqlDbType.Int, 4, qualityPlan.NoPassCount);
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualityPlan.CreateUserID);
            p.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualityPlan.CreateDate);
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualityPlan.UpdateUserID);
            p.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualityPlan.UpdateDate);

            StringBuilder SQL = new StringBuilder();
            // CreateUserID and CreateDate are bound above but are not in the SET list, so the
            // stored creator and creation time stay unchanged. CycleCount, CycleType and
            // CycleValue are also left as stored.
            SQL.AppendLine("Update Quality_QualityPlan set SchduleID=@SchduleID,PointItemID=@PointItemID,PrecinctID=@PrecinctID,IsChecked=@IsChecked,PlanDate=@PlanDate,PlanUserID=@PlanUserID,CheckUserID=@CheckUserID,CheckDate=@CheckDate,CheckStart=@CheckStart,CheckEnd=@CheckEnd,ItemScore=@ItemScore,CheckScore=@CheckScore,ItemCount=@ItemCount,NoPassCount=@NoPassCount,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,PlanEndDate=@PlanEndDate");
            SQL.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(SQL.ToString(), p);
            return rc;
        }
        #endregion

        /// <summary>
        /// 当前任务标志 
        /// </summary>
        /// <param name="pid">点位计划id</param>
        /// <param name="tid">任务id</param>
        /// <returns></returns>
        public ReturnCode UpdateImprove(string pid, string tid)
        {
            // Marks one plan as needing improvement and links it to a task. Both ids are bound as
            // text, so the database converts @ID when it compares it with the ID column.
            ReturnCode rc = new ReturnCode();
            ParameterList p = new ParameterList();
            p.addParameter("@TaskID", SqlDbType.NVarChar, 50, tid);
            p.addParameter("@ID", SqlDbType.NVarChar, 50, pid);
            rc = DataSource.Execute("update Quality_QualityPlan set IsImprove=1,TaskID=@TaskID where ID=@ID", p);
            return rc;
        }

        #region 删除数据（自带）
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // Takes a comma-separated id list, for example "3,8", and refuses the whole delete if
            // any listed plan still has detail rows.
            ReturnCode rc = new ReturnCode();
            ParameterList bp = new ParameterList();
            // BuildIdParameters fills bp with one bigint parameter per id and returns their names
            // for the IN list.
            string bsql = "select count(1) from Quality_QualityPlanDetail where PlanID in (" + BuildIdParameters(ids, bp) + ")";
            DataSet ds = new DataSet();
            DataSource.Query(bsql, bp, ds);
            // The count query returns one row and one column; CNullToInt turns that cell into an
            // int before the check below.
            int deNum = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (deNum > 0)
            {
                // Code -1 with a message tells the caller that no rows were deleted because check
                // detail records still point at these plans.
                rc.Code = -1;
                rc.Message = "要删除的计划检查记录还存在检查明细记录";
            }
            else
            {
                // A second ParameterList is built for the delete command. BuildIdParameters
                // restarts at @ID0, so each command gets its own matching set of names.
                ParameterList dp = new ParameterList();
                rc = DataSource.Execute("Delete from Quality_QualityPlan where id in(" + BuildIdParameters(ids, dp) + ")", dp);
            }
            return rc;
        }

        private static string BuildIdParameters(string ids, ParameterList p)
        {
            StringBuilder names = new StringBuilder();
            string[] parts = ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                string name = "@ID" + i;
                if (names.Length > 0)
                    names.Append(",");
                names.Append(name);
                p.addParameter(name, SqlDbType.BigInt, 8, long.Parse(parts[i].Trim().Trim('\'')));
            }
            return names.ToString();
        }

        /// <summary>
        /// Single-id form; the id becomes a one-element list, so the same detail-row check applies.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }

        /// <summary>
        /// 根据自定义条件进行删除（传入时去处WHERE自带条件）
        /// </summary>
        /// <returns></returns>
        public ReturnCode ALLDelete(string condition, out long countCanDel, out long countCanNotDel)
        {
            // Both outs are set to zero first so they hold a value even if reading the results
            // fails.
            countCanDel = 0;
            countCanNotDel = 0;
            ParameterList p = new ParameterList();
            p.addParameter("@condition", SqlDbType.NVarChar, 1000, condition);
            // The two count parameters are added without values and read back by position after
            // the procedure runs, so their order here must match the getParameter indexes below.
            p.addParameter("@countCanDel", SqlDbType.BigInt, 8);
            p.addParameter("@countCanNotDel", SqlDbType.BigInt, 8);
            ReturnCode rs = DataSource.RunProc("Quality_QualityPlan_DeleteByCondition", p);
            countCanDel = PublicFuction.CNullToInt64(p.getParameter(1).Value);
            countCanNotDel = PublicFuction.CNullToInt64(p.getParameter(2).Value);
            return rs;
        }
        #endregion

        #region 查询自定义方法（自带）
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <returns></returns>
        public QualityPlanEntity GetEntity(long id)
        {
            // Get filters on the primary key, so at most one row comes back. When the id does not
            // exist, Rows[0] throws IndexOutOfRangeException.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据查询条件获取表，用于列表显示，分页
        /// </summary>
        /// <returns></returns>
        public DataTable GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Thin public wrapper over the private paged query; totalCount is filled from the
            // procedure's second result table.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }

        /// <summary>
        /// 根据查询条件获取表，用于列表显示，分页，报表专用
        /// </summary>
        /// <returns></returns>
        public DataTable GetListByQueryReorpt(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same contract as GetListByQuery, but it runs the report procedure, whose columns may
            // differ.
            DataTable dt = GetByQueryReport(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }
        #endregion







        #region 新增、修改数据（自带）
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds an INSERT from a Hashtable of column name to value. Field names and values
            // are appended in the same loop, so they stay in matching order even though Hashtable
            // order is unspecified.
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder strSQL = new StringBuilder();
            StringBuilder sField = new StringBuilder();
            StringBuilder sValue = new StringBuilder();
            //拼字段和值
            while (enumerator.MoveNext())
            {
                // Each key has spaces removed and any ] doubled inside the [ ] quoting before it
                // is used as a column name.
                sField.Append("[" + PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string becomes SQL Null, and any other value is quoted as text. A null
                // value would throw NullReferenceException at ToString. Example: {IsChecked:"1",
                // CheckUserID:""} gives "[IsChecked],[CheckUserID]" and "'1',Null".
                if (!enumerator.Value.ToString().Equals(""))
                    sValue.Append("'" + PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                else
                    sValue.Append("Null,");
            }
            if (sField.Length > 0)
            {
                strSQL.AppendLine("Insert into Quality_QualityPlan ");
                strSQL.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the same is done for the
                // value list.
                strSQL.AppendLine(sField.ToString().Substring(0, sField.ToString().Length - 1));
                strSQL.AppendLine(")");
                strSQL.AppendLine("values");
                strSQL.AppendLine("(");
                strSQL.AppendLine(sValue.ToString().Substring(0, sValue.ToString().Length - 1));
                strSQL.AppendLine(")");
                strSQL.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSQL.ToString(), null, dt);
            // The SCOPE_IDENTITY row supplies the new id; when no row comes back, id is 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Builds "Update ... Set [col]='value',..." from a Hashtable. Unlike Insert,
            // whitespace-only values also become Null here, and only single quotes in values are
            // doubled.
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            sb.AppendLine("Update Quality_QualityPlan Set");
            int i = 1;
            //拼字段=值
            while (enumerator.MoveNext())
            {
                // The first entry skips the comma and bumps i to 2, so every later entry is
                // prefixed with a comma. Example: {A:"x", B:""} gives "[A]='x',[B]=Null".
                if (i > 1)
                    sb.Append(",");
                else
                    i++;
                sb.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!enumerator.Value.ToString().Trim().Equals(""))
                    sb.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                else
                    sb.Append("Null");
            }
            string RelList = string.Empty;
            if (sb.Length > 0)
                sb.AppendLine(" where ID=" + id);
            ReturnCode rc = DataSource.Execute(sb.ToString(), null);
            return rc;
        }
        #endregion

        /// <summary>
        /// 查询点位表中要检查的点位信息
        /// </summary>
        /// <param name="wcondition"></param>
        /// <returns></returns>
        public DataTable SearchPosionData(string wcondition) {
            // Lists the distinct positions (with their display names) of frequency items that are
            // joined to a standard item; wcondition must begin with "and" because it follows
            // "where 1=1".
            DataTable dt = new DataTable();
            string sql = @"select A.Position,P.ParamValueName PositionName from  Quality_QualityFrequency A with(nolock)
                        inner join Quality_QualityCheckStandardItem B with(nolock) on B.ID=A.ItemID
                        inner join System_ParamValue P with(nolock) on P.ParamValue=A.Position and ParamTypeID=30551205
                        where 1=1 " + wcondition + " group by A.Position,P.ParamValueName";
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 计划查询
        /// </summary>
        /// <param name="wcondition"></param>
        /// <returns></returns>
        public DataTable SearchPlanData(string wcondition) {
            DataTable dt = new DataTable();
            // Returns each plan with checker name, schedule layer, item and point names, and
            // detail file and remark. Because of the left join to Quality_QualityPlanDetail, a
            // plan with several detail rows appears once per detail, and a plan with none appears
            // with null detail columns.
            string sql = @"select A.*,a2.UserName,b.CheckLayer,h.ItemName,f.PointName,n.FileID,n.CheckRemark DCheckRemark
                        from Quality_QualityPlan A   with(nolock)
                        left join System_Users a2 with(nolock) on A.CheckUserID=a2.UserID  
                        left join Quality_QualitySchdule b with(nolock) on b.ID=a.SchduleID 
                        left join Quality_QualityPointItem c with(nolock) on c.ID=a.PointItemID
	                    left join Quality_QualityPoint f with(nolock) on f.ID=c.PointID
	                    left join Crm_HouseInfo d with(nolock) on d.ID=a.PrecinctID
	                    left join Quality_QualityCheckStandard g with(nolock) on g.ID=b.StandardID
	                    left join Quality_QualityCheckStandardItem h with(nolock) on h.ID=c.ItemID
	                    left join Quality_QualityCheckStandardItem m with(nolock) on m.ID=h.ParentID
                        left join Quality_QualityPlanDetail n with(nolock) on n.PlanID=A.ID
                        where 1=1 " + wcondition;
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
        #region  保洁巡查岗位对应人员
        /// <summary>
        /// 查询是否存在试图
        /// </summary>
        /// <param name="SchduleID"></param>
        /// <param name="wcondition"></param>
        /// <param name="StandardID"></param>
        /// <returns></returns>
        public DataSet SearchPosionData(string SchduleID, string wcondition, string StandardID)
        {
            // The ids arrive as strings and are bound as Int, leaving conversion to the data
            // layer. wcondition is passed to the procedure as a parameter rather than spliced into
            // text.
            ParameterList p = new ParameterList();
            p.addParameter("@SchduleID", SqlDbType.Int, 8, SchduleID);
            p.addParameter("@StandardID", SqlDbType.Int, 8, StandardID);
            p.addParameter("@wcondition", SqlDbType.NVarChar, 1000, wcondition);
            DataSet ds = new DataSet();
            // Callers receive only the data set, which holds whatever result tables the procedure
            // returns.
            ReturnCode r = DataSource.RunProc("Quality_QualityPosionUser_Search", p, ds);
            return ds;
        }
        /// <summary>
        /// 依据排班编号查询出该排班中分配的保洁巡查岗位对应的人员
        /// </summary>
        /// <param name="schduleID"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable PosionUser_GetByQualityID(long schduleID, string condition)
        {
            // Returns the post-to-user rows for one schedule; the long schedule id is bound as
            // Int.
            ParameterList p = new ParameterList();
            p.addParameter("@SchduleID", SqlDbType.Int, 8, schduleID);
            p.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataTable table = new DataTable();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPosionUser_GetByQualityID", p, table);
            return table;
        }

        /// <summary>
        /// 依据排班编号将保洁巡查岗位对应的人员存入到Quality_QualityPosionUser表中
        /// </summary>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode PosionUser_SaveDate(string saveStr)
        {
            ParameterList p = new ParameterList();
            // Size -1 binds nvarchar(max), so a save string of any length reaches the procedure.
            p.addParameter("@SaveStr", System.Data.SqlDbType.NVarChar, -1, saveStr);
            return DataSource.RunProc("Quality_QualityPosionUser_SaveDate", p);
        } 
        #endregion
        public DataTable SearchPlanDetail(string wcondition)
        {
            DataTable dt = new DataTable();
            // Shows the item name with its check method appended after "——" when one exists.
            // Example: ItemName "Floor" with CheckMethod "Visual" gives "Floor——Visual", and an
            // empty or null method gives "Floor".
            string sql = @"select A.*,B.ItemName+case when ISNULL(B.CheckMethod,'')='' then '' else '——'+ ISNULL(B.CheckMethod,'') end ItemName
                        from  Quality_QualityPlanDetail A with(nolock)
                        left join Quality_QualityCheckStandardItem B with(nolock) on B.ID=A.ItemID
                        where 1=1 " + wcondition;
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 判断此附件id能否去掉文件名
        /// </summary>
        /// <param name="fileid"></param>
        /// <returns></returns>
        public int GetFileCount(string fileid) {
            // Counts System_File rows that carry the given FileID; the caller compares the count
            // with zero or with other values.
            string sql = "select COUNT(1) from System_File with(nolock)  where FileID=@FileID";
            ParameterList p = new ParameterList();
            p.addParameter("@FileID", SqlDbType.NVarChar, 100, fileid);
            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.Query(sql, p, ds);
            // COUNT always yields one row, so Rows[0][0] is present when the query succeeds.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);   
        }

        #region 自带
        /// <summary>
        /// 获取表数据
        /// </summary>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            // Selects the plan row plus four user names, one per user-id column. ConvertEntity
            // reads these aliased name columns, so the aliases must stay in step with it.
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("select a.*,a6.UserName as PlanUserName,a7.UserName as CheckUserName,a15.UserName as CreateUserName,a17.UserName as UpdateUserName from Quality_QualityPlan a with(nolock) ");
            strSQL.AppendLine("          left join System_Users a6 with(nolock) on a.PlanUserID=a6.UserID ");
            strSQL.AppendLine("          left join System_Users a7 with(nolock) on a.CheckUserID=a7.UserID ");
            strSQL.AppendLine("          left join System_Users a15 with(nolock) on a.CreateUserID=a15.UserID ");
            strSQL.AppendLine("          left join System_Users a17 with(nolock) on a.UpdateUserID=a17.UserID ");
            // id is a long, so it is appended as a bare number.
            strSQL.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 转换结果集为实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private QualityPlanEntity ConvertEntity(DataRow dr)
        {
            // Each id, date and number column is parsed only when its text is non-empty.
            // DBNull.ToString() returns "", so nulls leave the entity's default value. Name
            // columns are copied as text, so a null name becomes "".
            QualityPlanEntity entity = new QualityPlanEntity();
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["SchduleID"].ToString() != "")
            {
                entity.SchduleID = long.Parse(dr["SchduleID"].ToString());
            }
            if (dr["PointItemID"].ToString() != "")
            {
                entity.PointItemID = long.Parse(dr["PointItemID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                entity.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            if (dr["IsChecked"].ToString() != "")
            {
                entity.IsChecked = byte.Parse(dr["IsChecked"].ToString());
            }
            if (dr["PlanDate"].ToString() != "")
            {
                entity.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr["PlanEndDate"].ToString() != "")
            {
                entity.PlanEndDate = DateTime.Parse(dr["PlanEndDate"].ToString());
            }
            if (dr["PlanUserID"].ToString() != "")
            {
                entity.PlanUserID = long.Parse(dr["PlanUserID"].ToString());
            }
            entity.PlanUserName = dr["PlanUserName"].ToString();
            if (dr["CheckUserID"].ToString() != "")
            {
                entity.CheckUserID = long.Parse(dr["CheckUserID"].ToString());
            }
            entity.CheckUserName = dr["CheckUserName"].ToString();
            if (dr["CheckDate"].ToString() != "")
            {
                entity.CheckDate = DateTime.Parse(dr["CheckDate"].ToString());
            }
            if (dr["CheckStart"].ToString() != "")
            {
                entity.CheckStart = DateTime.Parse(dr["CheckStart"].ToString());
            }
            if (dr["CheckEnd"].ToString() != "")
            {
                entity.CheckEnd = DateTime.Parse(dr["CheckEnd"].ToString());
            }
            if (dr["ItemScore"].ToString() != "")
            {
                entity.ItemScore = decimal.Parse(dr["ItemScore"].ToString());
            }
            if (dr["CheckScore"].ToString() != "")
            {
                entity.CheckScore = decimal.Parse(dr["CheckScore"].ToString());
            }
            if (dr["ItemCount"].ToString() != "")
            {
                entity.ItemCount = int.Parse(dr["ItemCount"].ToString());
            }
            if (dr["NoPassCount"].ToString() != "")
            {
                entity.NoPassCount = int.Parse(dr["NoPassCount"].ToString());
            }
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
            if (dr["FrequencyID"].ToString() != "")
            {
                // FrequencyID is parsed as int although Insert binds it as BigInt, so a stored
                // value above int range would throw OverflowException here.
                entity.FrequencyID = int.Parse(dr["FrequencyID"].ToString());
            }
            return entity;
        }

        /// <summary>
        /// 根据查询条件取回列表
        /// </summary>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure is expected to return the requested page in table 0 and the total row
            // count in the first cell of table 1.
            ParameterList p = new ParameterList();
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            p.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            p.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetByQuery", p, ds);
            // Indexing Tables[1] assumes the procedure produced both result sets.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 报表专用
        /// </summary>
        /// <returns></returns>
        private DataTable GetByQueryReport(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same parameters and two-table result shape as GetByQuery, against the report
            // procedure.
            ParameterList p = new ParameterList();
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            p.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            p.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetByQuery_Report", p, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件取回列表
        /// </summary>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Overload for callers that need only the page; the total is read and discarded.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 取得记录总数
        /// </summary>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            // Returns the count from the first cell of the procedure's first result table.
            ParameterList p = new ParameterList();
            p.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetByQueryCount", p, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        } 
        #endregion
    }
}
