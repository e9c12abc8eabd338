/*
 * Reads and writes rows of the Quality_TaskStep table and maps them to TaskStepEntity objects.
 * Typed Insert and Update send parameterized SQL, while the Hashtable overloads build column lists
 * and quoted literals from dictionary keys and values. Delete first checks that every selected
 * step still has StepStatus 0 or NULL, and removes nothing if any does not. Reads join
 * System_Users to supply user names and pass each row through ConvertEntity. The paged list comes
 * from a stored procedure whose second result table carries the total count. All database work
 * goes through DataSource.Query, Execute or RunProc.
 */
using System;
using System.Web;
using System.Collections;
using System.Text;
using System.Data;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Quality
{
    /// <summary>
    ///任务处理过程管理
    /// </summary>
    public class TaskStep
    {
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="taskStep">实体</param>
        /// <returns></returns>
        public ReturnCode Insert(TaskStepEntity taskStep)
        {
            // ID is not bound here because the table assigns it on insert. NextStepID is sent as
            // given, so a step can point at its successor when it is created.
            ParameterList ps = new ParameterList();
            ps.addParameter("@TaskID", SqlDbType.BigInt, 8, taskStep.TaskID);
            ps.addParameter("@NextStepID", SqlDbType.BigInt, 8, taskStep.NextStepID);
            ps.addParameter("@StepName", SqlDbType.NVarChar, 50, taskStep.StepName);
            ps.addParameter("@OrderID", SqlDbType.Int, 4, taskStep.OrderID);
            ps.addParameter("@StepStatus", SqlDbType.TinyInt, 1, taskStep.StepStatus);
            ps.addParameter("@OpUserID", SqlDbType.BigInt, 8, taskStep.OpUserID);
            ps.addParameter("@CreateUserID", SqlDbType.BigInt, 8, taskStep.CreateUserID);
            ps.addParameter("@CreateDate", SqlDbType.DateTime, 8, taskStep.CreateDate);

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Insert into  Quality_TaskStep(TaskID,NextStepID,StepName,OrderID,StepStatus,OpUserID,CreateUserID,CreateDate)");
            sb.AppendLine("     values(@TaskID,@NextStepID,@StepName,@OrderID,@StepStatus,@OpUserID,@CreateUserID,@CreateDate)");
            // SCOPE_IDENTITY selects the ID that this insert generated into dt, but only rc is
            // returned. The Hashtable overload is the one that hands the new ID back.
            sb.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), ps, dt);

            return rc;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="taskStep">实体</param>
        /// <returns></returns>
        public ReturnCode Update(TaskStepEntity taskStep)
        {
            ParameterList ps = new ParameterList();
            // Every listed column is overwritten, so properties left at their default values
            // replace stored data. CreateUserID and CreateDate are not in the SET list and keep
            // their values.
            ps.addParameter("@ID", SqlDbType.BigInt, 8, taskStep.ID);
            ps.addParameter("@TaskID", SqlDbType.BigInt, 8, taskStep.TaskID);
            ps.addParameter("@NextStepID", SqlDbType.BigInt, 8, taskStep.NextStepID);
            ps.addParameter("@StepName", SqlDbType.NVarChar, 50, taskStep.StepName);
            ps.addParameter("@OrderID", SqlDbType.Int, 4, taskStep.OrderID);
            ps.addParameter("@StepStatus", SqlDbType.TinyInt, 1, taskStep.StepStatus);
            ps.addParameter("@OpUserID", SqlDbType.BigInt, 8, taskStep.OpUserID);
            ps.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, taskStep.UpdateUserID);
            ps.addParameter("@UpdateDate", SqlDbType.DateTime, 8, taskStep.UpdateDate);

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Update Quality_TaskStep set TaskID=@TaskID,NextStepID=@NextStepID,StepName=@StepName,OrderID=@OrderID,StepStatus=@StepStatus,OpUserID=@OpUserID,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sb.AppendLine("where ID=@ID");

            // If no row has the given ID, the statement changes nothing.
            ReturnCode rc = DataSource.Execute(sb.ToString(), ps);

            return rc;
        }

        /// <summary>
        /// 删除(如果条件超过10万请分解条件分开删除)
        /// </summary>
        /// <param name="ids">ID列表</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // ToIdList keeps only integer tokens, so the list can be placed straight into IN(...).
            // For example, "3, '7',x" becomes "3,7".
            string idList = ToIdList(ids);

            //状态不是下发的不能删除
            string sqlCheck = "select count(1) from Quality_TaskStep where StepStatus>0 and ID in (" + idList + ")";
            DataSet dsResult = new DataSet();
            DataSource.Query(sqlCheck, dsResult);
            // The first cell holds the count. A single selected step with StepStatus above 0
            // rejects the whole batch before any row is deleted.
            int count = PublicFuction.CNullToInt(dsResult.Tables[0].Rows[0][0]);
            if (count > 0)
            {
                rc.Code = -1;
                rc.Message = "要删除的任务步骤状态已变更，不允许删除";
                return rc;
            }
            else
            {
                // No parameters are passed because idList holds only digits and commas.
                rc = DataSource.Execute("Delete from Quality_TaskStep where id in(" + idList + ")", null);

                return rc;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // The single ID goes through the list path, so the same status check applies to it.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 根据主键取得实体
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>TaskStep实体</returns>
        public TaskStepEntity GetEntity(long id)
        {
            // Rows[0] throws IndexOutOfRangeException when no row has this ID.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 根据条件取得步骤实体
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns>TaskStep实体</returns>
        public TaskStepEntity GetByTaskIDEntity(string where)
        {
            // Only the first row is converted. No ORDER BY is applied, so when several rows match,
            // which one is returned is not fixed.
            DataTable dt = GetByTaskID(where);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据条件检索分页列表
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序字段</param>
        /// <param name="totalCount">总的记录条数</param>
        /// <returns>List TaskStep实体</returns>
        public List<TaskStepEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the stored procedure's second result table, not from the
            // number of rows on this page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TaskStepEntity> list = new List<TaskStepEntity>();
            TaskStepEntity taskStep;
            foreach (DataRow dr in dt.Rows)
            {
                taskStep = ConvertEntity(dr);
                list.Add(taskStep);
            }
            return list;
        }

        //-----------------------------------低阶方法------------------------

        /// <summary>
        /// 动态插入,会自动识别自动增长列
        /// </summary>
        /// <param name="ht">Columns-Values组成的哈希表</param>
        /// <param name="id">返回ID号</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {

            // Hashtable order is unspecified, but columns and values are appended in the same
            // pass, so their positions stay aligned.
            IDictionaryEnumerator idic = ht.GetEnumerator();

            StringBuilder sbCols = new StringBuilder();
            StringBuilder sbVals = new StringBuilder();

            while (idic.MoveNext())
            {
                // Each key goes through CStrToSqlStr, loses its spaces and has "]" doubled inside
                // brackets. For example, "Step Name" becomes [StepName].
                sbCols.Append("[" + PublicFuction.CStrToSqlStr(idic.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // A value whose text is exactly empty becomes SQL Null. Any other value is sent as
                // quoted text for SQL Server to convert to the column type. Every value must be
                // non-null, or ToString throws.
                if (!idic.Value.ToString().Equals(""))
                {
                    sbVals.Append("'" + PublicFuction.CStrToSqlStr( idic.Value.ToString()) + "',");
                }
                else
                {
                    sbVals.Append("Null,");
                }
            }

            StringBuilder comText = new StringBuilder();
            // An empty hashtable leaves comText empty.
            if (sbCols.Length > 0)
            {
                comText.AppendLine("Insert into Quality_TaskStep ");
                comText.AppendLine("(");
                // Substring drops the trailing comma left by the loop.
                comText.AppendLine(sbCols.ToString().Substring(0, sbCols.ToString().Length - 1));
                comText.AppendLine(")");
                comText.AppendLine("values");
                comText.AppendLine("(");
                comText.AppendLine(sbVals.ToString().Substring(0, sbVals.ToString().Length - 1));
                comText.AppendLine(")");
                // After the insert, the batch reads the new row's FileID. It then assigns that
                // FileID to the session user's System_File rows whose FileID is zero or below.
                comText.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                comText.AppendLine("select @ID= SCOPE_IDENTITY()");
                // Session["UserID"] must be set, or ToString throws before any SQL runs.
                comText.AppendLine("select @UserID=" + HttpContext.Current.Session["UserID"].ToString() + ",@FileID=FileID from Quality_TaskStep  where ID=@ID");
                comText.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                // The final select makes the first cell of dt the new ID, not the result of the
                // System_File update.
                comText.AppendLine("select @ID");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(comText.ToString(), null, dt);
            // id is 0 when the batch returns no row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 动态修改
        /// </summary>
        /// <param name="ht">Columns-Values组成的哈希表</param>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder comText = new StringBuilder();
            // The assignment list is built in a single pass over the hashtable, in whatever order
            // it enumerates.
            IDictionaryEnumerator idic = ht.GetEnumerator();
            comText.AppendLine("Update Quality_TaskStep Set");
            int i = 1;
            while (idic.MoveNext())
            {
                // The first pass skips the comma and raises i to 2, and every later pass puts a
                // comma first. For example, {StepName:"A", OrderID:""} with id 5 gives "Set
                // [StepName]='A',[OrderID]=Null where ID=5", though the order may vary.
                if (i > 1)
                {
                    comText.Append(",");
                }
                else
                {
                    i++;
                }
                // Unlike Insert, keys are not passed through CStrToSqlStr and keep their spaces;
                // only "]" is doubled.
                comText.Append("[" + idic.Key.ToString().Replace("]", "]]") + "]=");
                // Whitespace-only values also become Null here, because the text is trimmed before
                // the empty check. Insert tests for exactly "".
                if (!idic.Value.ToString().Trim().Equals(""))
                {
                    comText.Append("'" + idic.Value.ToString().Replace("'","''") + "'");
                }
                else
                {
                    comText.Append("Null");
                }
            }

            // The header line is already appended, so this test always passes and the WHERE clause
            // is always added.
            if (comText.Length > 0)
            {
                comText.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = DataSource.Execute(comText.ToString(), null);

            return rc;
        }
        /// <summary>
        /// 根据文件ID查询某文件的数目
        /// </summary>
        /// <param name="fileid"></param>
        /// <returns></returns>
        public int GetFileCount(string fileid)
        {
            ParameterList ps = new ParameterList();
            // fileid is bound as NVarChar, and SQL Server converts it when comparing it with
            // System_File.FileID.
            ps.addParameter("@FileID", SqlDbType.NVarChar, 50, fileid);
            string sql = "select COUNT(1) from System_File  where FileID=@FileID";
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, ps, dt);
            // The returned code is not consulted. The count is read from the first cell.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);

        }
        /// <summary>
        /// 取得一个实体
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder sql = new StringBuilder();
            // System_Users is joined four times under separate aliases, one for each user column.
            // Left joins keep the step row when a user is missing, and ConvertEntity then sees an
            // empty name.
            sql.AppendLine("select a.*,a6.UserName as OpUserName,a9.UserName as FollowUserName,a13.UserName as CreateUserName,a15.UserName as UpdateUserName from Quality_TaskStep a ");
            sql.AppendLine("          left join System_Users a6 on a.OpUserID=a6.UserID ");
            sql.AppendLine("          left join System_Users a9 on a.FollowUserID=a9.UserID ");
            sql.AppendLine("          left join System_Users a13 on a.CreateUserID=a13.UserID ");
            sql.AppendLine("          left join System_Users a15 on a.UpdateUserID=a15.UserID ");
            // id is a long, so the concatenation can only insert a number.
            sql.AppendLine("where a.Id=" + id + "");
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }

        private DataTable GetByTaskID(string where)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select a.*,a6.UserName as OpUserName,a9.UserName as FollowUserName,a13.UserName as CreateUserName,a15.UserName as UpdateUserName from Quality_TaskStep a ");
            sql.AppendLine("          left join System_Users a6 on a.OpUserID=a6.UserID ");
            sql.AppendLine("          left join System_Users a9 on a.FollowUserID=a9.UserID ");
            sql.AppendLine("          left join System_Users a13 on a.CreateUserID=a13.UserID ");
            sql.AppendLine("          left join System_Users a15 on a.UpdateUserID=a15.UserID ");
            // Quality_Task is joined as b so that the caller's where text can filter on task
            // columns.
            sql.AppendLine("          left join Quality_Task b on a.TaskID=b.ID ");
            // where is appended verbatim after "1=1", so it must begin with AND, or be empty to
            // match all rows.
            sql.AppendLine("where 1=1 "+where);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);

            return dt;
        }
        /// <summary>
        /// 将查询出的DataRow转换成实体
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <returns></returns>
        private TaskStepEntity ConvertEntity(DataRow dr)
        {
            // DBNull.ToString() returns "", so a NULL numeric or date column leaves the property
            // at its default. A NULL string column becomes "". Every column read below must exist
            // in the row, or the indexer throws ArgumentException; this includes the joined user
            // names.
            TaskStepEntity taskStep = new TaskStepEntity();
            if (dr["ID"].ToString() != "")
            {
                taskStep.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["TaskID"].ToString() != "")
            {
                taskStep.TaskID = long.Parse(dr["TaskID"].ToString());
            }
            if (dr["NextStepID"].ToString() != "")
            {
                taskStep.NextStepID = long.Parse(dr["NextStepID"].ToString());
            }
            taskStep.StepName = dr["StepName"].ToString();
            if (dr["OrderID"].ToString() != "")
            {
                taskStep.OrderID = int.Parse(dr["OrderID"].ToString());
            }
            if (dr["StepStatus"].ToString() != "")
            {
                taskStep.StepStatus = byte.Parse(dr["StepStatus"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                taskStep.OpUserID = long.Parse(dr["OpUserID"].ToString());
            }
            taskStep.OpUserName = dr["OpUserName"].ToString();
            if (dr["OpDate"].ToString() != "")
            {
                // The date is parsed back from its ToString text, which uses the current culture,
                // so both conversions rely on the same culture.
                taskStep.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            }
            taskStep.OpRemark = dr["OpRemark"].ToString();
            if (dr["FollowUserID"].ToString() != "")
            {
                taskStep.FollowUserID = long.Parse(dr["FollowUserID"].ToString());
            }
            taskStep.FollowUserName = dr["FollowUserName"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                taskStep.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr["OpResult"].ToString() != "")
            {
                taskStep.OpResult = byte.Parse(dr["OpResult"].ToString());
            }
            taskStep.Rectification = dr["Rectification"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                taskStep.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            taskStep.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                taskStep.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                taskStep.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            taskStep.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                taskStep.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            return taskStep;
        }

        /// <summary>
        /// 根据条件检索分页数据列表
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // The procedure returns the page rows in Tables[0] and the total count in Tables[1].
            ReturnCode rc = DataSource.RunProc("Quality_TaskStep_GetByQuery", ps, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// This overload discards the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out  totalCount);

        }

        /// <summary>
        /// 根据条件检索记录条数
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            // The count procedure returns its number in the first cell of its first table.
            ReturnCode rc = DataSource.RunProc("Quality_TaskStep_GetByQueryCount", ps, ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 将逗号分隔的ID列表整理为只含数字的列表
        /// </summary>
        /// <param name="ids">ID列表</param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    // Spaces and then single quotes are trimmed, so "'12'" parses. Tokens such as
                    // "1.5" or "abc" are dropped, and value.ToString() normalizes "007" to "7".
                    if (long.TryParse(part.Trim().Trim('\''), out value))
                    {
                        list.Add(value.ToString());
                    }
                }
            }
            // When no token parses, the result is an empty string.
            return string.Join(",", list.ToArray());
        }
    }
}
