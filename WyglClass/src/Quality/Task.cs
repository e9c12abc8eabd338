/*
 * A data-access class for the Quality_Task table: it builds SQL text or parameter lists and hands
 * them to DataSource, which runs them and fills DataTables or returns a ReturnCode. Writes go
 * through Insert and Update, either from a TaskEntity with typed parameters or from a Hashtable
 * whose keys become column names. Both Insert overloads read the new identity back in the same
 * batch. Reads go through Get, a joined single-task query, or through the Quality_Task_GetByQuery
 * procedure for paging, and ConvertEntity turns each resulting row into a TaskEntity. Delete and
 * TransferTo pass their comma-separated id strings through ToIdList before splicing them into SQL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using BelleRia.Base;
using WyglClass.Quality;
using BelleRia;

namespace WyglClass.Quality
{
    /// <summary>
    /// Holds no state of its own: each call builds its own SQL and parameters, so one instance can
    /// serve any number of calls.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// 插入任务信息
        /// </summary>
        /// <param name="task">任务信息</param>
        /// <param name="id">系统生成Id</param>
        /// <returns></returns>
        public ReturnCode Insert(TaskEntity task,out long id)
        {
            // Every value travels as a typed parameter. UpdateUserID and UpdateDate are not part
            // of this insert, and the name fields that are filled by joins are never written.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TaskCode", SqlDbType.VarChar, 50, task.TaskCode);
            paramList.addParameter("@TaskName", SqlDbType.NVarChar, 50, task.TaskName);
            paramList.addParameter("@TaskContent", SqlDbType.NVarChar, 255, task.TaskContent);
            paramList.addParameter("@TaskStatus", SqlDbType.TinyInt, 1, task.TaskStatus);
            paramList.addParameter("@TaskKind", SqlDbType.TinyInt, 1, task.TaskKind);
            paramList.addParameter("@FollowUserID", SqlDbType.BigInt, 8, task.FollowUserID);
            paramList.addParameter("@StartDate", SqlDbType.DateTime, 8, task.StartDate);
            paramList.addParameter("@EndDate", SqlDbType.DateTime, 8, task.EndDate);
            paramList.addParameter("@SendUserID", SqlDbType.BigInt, 8, task.SendUserID);
            paramList.addParameter("@SendDate", SqlDbType.DateTime, 8, task.SendDate);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, task.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, task.CreateDate);
            paramList.addParameter("@TaskLayer", SqlDbType.BigInt, 8, task.TaskLayer);
            paramList.addParameter("@FileID", SqlDbType.NVarChar, 500, task.FileID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, task.HouseID);
            paramList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, task.DepartmentID);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  Quality_Task(TaskCode,TaskName,TaskContent,TaskStatus,TaskKind,FollowUserID,StartDate,EndDate,SendUserID,SendDate,CreateUserID,CreateDate,TaskLayer,FileID,HouseID,DepartmentID)");
            strSql.AppendLine("     values(@TaskCode,@TaskName,@TaskContent,@TaskStatus,@TaskKind,@FollowUserID,@StartDate,@EndDate,@SendUserID,@SendDate,@CreateUserID,@CreateDate,@TaskLayer,@FileID,@HouseID,@DepartmentID)");
            // SCOPE_IDENTITY() runs in the same batch and scope as the insert, so it returns the
            // ID just generated for this row and not one created by a trigger or by another
            // session.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode retCode= DataSource.Query(strSql.ToString(), paramList, dt);
            // The identity comes back as the first cell of the first row. If the query produced no
            // rows, id is set to 0, so a 0 only means something together with retCode.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return retCode;
        }

        /// <summary>
        /// 更新任务信息
        /// </summary>
        /// <param name="task">任务信息</param>
        /// <returns></returns>
        public ReturnCode Update(TaskEntity task)
        {
            ParameterList paramList = new ParameterList();
            // ID only selects the row in the WHERE clause; it is not one of the SET columns.
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, task.ID);

            paramList.addParameter("@TaskCode", SqlDbType.VarChar, 50,  task.TaskCode);
            paramList.addParameter("@TaskName", SqlDbType.NVarChar, 50,  task.TaskName);
            paramList.addParameter("@TaskContent", SqlDbType.NVarChar, 255,  task.TaskContent);
            paramList.addParameter("@TaskStatus", SqlDbType.TinyInt, 1,  task.TaskStatus);
            paramList.addParameter("@TaskKind", SqlDbType.TinyInt, 1, task.TaskKind);
            paramList.addParameter("@FollowUserID", SqlDbType.BigInt, 8,  task.FollowUserID);
            paramList.addParameter("@StartDate", SqlDbType.DateTime, 8,  task.StartDate);
            paramList.addParameter("@EndDate", SqlDbType.DateTime, 8,  task.EndDate);
            paramList.addParameter("@SendUserID", SqlDbType.BigInt, 8, task.SendUserID);
            paramList.addParameter("@SendDate", SqlDbType.DateTime, 8, task.SendDate);
            // CreateUserID, CreateDate and FileID are not in the SET list, so an update keeps
            // their stored values, and UpdateUserID and UpdateDate are written instead.
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, task.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, task.UpdateDate);
            paramList.addParameter("@TaskLayer", SqlDbType.TinyInt, 1, task.TaskLayer);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, task.HouseID);
            paramList.addParameter("@DepartmentID", SqlDbType.BigInt, 8, task.DepartmentID);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update Quality_Task set TaskCode=@TaskCode,TaskName=@TaskName,TaskContent=@TaskContent,TaskStatus=@TaskStatus,TaskKind=@TaskKind,FollowUserID=@FollowUserID,StartDate=@StartDate,EndDate=@EndDate,SendUserID=@SendUserID,SendDate=@SendDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,TaskLayer=@TaskLayer,HouseID=@HouseID,DepartmentID=@DepartmentID");
            strSql.AppendLine("where ID=@ID");
            ReturnCode retCode = DataSource.Execute(strSql.ToString(), paramList);
            return retCode;
        }

        /// <summary>
        /// 删除任务信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // Normalise first so that only numeric ids remain in the text spliced into the three
            // statements below; for example, "4, 9,x" becomes "4,9".
            ids = ToIdList(ids);
            ReturnCode retCode = new ReturnCode();
            // First guard: if any step of these tasks has a StepStatus above 0, the method returns
            // Code -1 with a message, and nothing is deleted.
            string strSql = "select count(1) from Quality_TaskStep with(nolock) where StepStatus>0 and TaskID in (" + ids + ")";
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            // count(1) yields exactly one row, so Tables[0].Rows[0] exists whenever the query ran.
            int count = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (count > 0)
            {
                retCode.Code = -1;
                retCode.Message = "要删除的关联任务步骤状态已变更，不允许删除";
                return retCode;
            }

            // Second guard, checked only after the steps pass: any task with a TaskStatus above 0
            // likewise blocks the whole batch.
            strSql = "select count(1) from Quality_Task with(nolock) where TaskStatus>0 and ID in (" + ids + ")";
            DataSet ds2 = new DataSet();
            DataSource.Query(strSql, ds2);
            int count2 = PublicFuction.CNullToInt(ds2.Tables[0].Rows[0][0]);
            if (count2 > 0)
            {
                retCode.Code = -1;
                retCode.Message = "要删除的任务状态已变更，不允许删除";
                return retCode;
            }

            // One batch in dependency order. Quality plans pointing at these tasks are detached
            // (IsImprove=0, TaskID=0), then their steps are removed, and only then the tasks
            // themselves. The ReturnCode from this call is what the caller sees.
            retCode = DataSource.Execute("update Quality_QualityPlan set IsImprove=0,TaskID=0 where TaskID in(" + ids + ");Delete from Quality_TaskStep where TaskID in(" + ids + ");Delete from Quality_Task where id in(" + ids + ");", null);                                                                                                  
            return retCode;
        }

        /// <summary>
        /// 删除任务信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Delegates to the string overload, so the same two status guards apply to a single
            // id.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 类型 转移type 1查房 2整改
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode TransferTo(string ids, int type, long ToUserID)
        {
            // Same normalisation as Delete: non-numeric pieces are dropped before the list is
            // inlined into the WHERE clause.
            ids = ToIdList(ids);
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@ids", SqlDbType.VarChar, 800, ids);

            paramList.addParameter("@ToUserID", SqlDbType.BigInt, 8, ToUserID);

            StringBuilder strSql = new StringBuilder();
            // Only type 1 touches the audit columns; every other value, not just 2, takes the
            // correction branch.
            if (type == 1)
            {
                // SET expressions read the row as it was before the update. OldAuditUserID
                // therefore receives the previous AuditUserID while AuditUserID becomes @ToUserID,
                // and TransferDate takes the database server's clock.
                strSql.AppendLine("Update Quality_MobileAudit set OldAuditUserID=AuditUserID,AuditUserID=@ToUserID,TransferDate=GETDATE()");
            }
            else
            {
                strSql.AppendLine("Update Quality_MobileAudit set OldCorrectionUserID=CorrectionUserID,CorrectionUserID=@ToUserID,TransferDate=GETDATE()");
            }
            // Targets Quality_MobileAudit rows by their own ID, using the normalised list written
            // into the text.
            strSql.AppendLine("where ID in (" + ids + ")");
            ReturnCode retCode = DataSource.Execute(strSql.ToString(), paramList);
            return retCode;
        }

        /// <summary>
        /// 获取任务信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TaskEntity GetEntity(long id)
        {
            // Get joins Quality_TaskStep, so a task with several steps returns one row per step
            // and only the first row is converted. An id with no row gives an empty table, and
            // Rows[0] then throws.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 获取任务信息列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<TaskEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the procedure's second result set and does not depend on how
            // many rows this page holds.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TaskEntity> taskList = new List<TaskEntity>();
            TaskEntity js;
            // Each row is converted on its own; an empty page yields an empty list, not null.
            foreach (DataRow dr in dt.Rows)
            {
                js = ConvertEntity(dr);
                taskList.Add(js);
            }
            return taskList;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Columns and values are appended in the same pass over the enumerator, so they stay
            // paired even though Hashtable order is unspecified.
            IDictionaryEnumerator iDicEnum = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strColumns = new StringBuilder();
            StringBuilder strValues = new StringBuilder();
            while (iDicEnum.MoveNext())
            {
                // Each key becomes a bracketed column name with spaces removed and a closing
                // bracket doubled; for example, the key "Task Name" gives [TaskName].
                strColumns.Append("[" + PublicFuction.CStrToSqlStr(iDicEnum.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string is stored as SQL Null. Any other value is sent as quoted text
                // for the database to convert to the column type. Each value must be non-null
                // because ToString is called on it.
                if (!iDicEnum.Value.ToString().Equals(""))
                {
                    strValues.Append("'" + PublicFuction.CStrToSqlStr(iDicEnum.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }
            // For an empty table nothing is built and the SQL text stays empty. Otherwise
            // Substring(0, Length - 1) cuts the trailing comma left by the loop; for example,
            // {TaskName:"A", FileID:""} gives ([TaskName],[FileID]) values ('A',Null).
            if (strColumns.Length > 0)
            {
                strSql.AppendLine("Insert into Quality_Task ");
                strSql.AppendLine("(");
                strSql.AppendLine(strColumns.ToString().Substring(0, strColumns.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode retCode = DataSource.Query(strSql.ToString(), null, dt);
            // id is 0 when no row came back.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return retCode;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht,long id)
        {
            
            IDictionaryEnumerator iDicEnum = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update Quality_Task Set");
            // count only records whether the first pair has been written. The first pass raises it
            // to 2 without a comma, and every later pass puts a comma before its pair.
            int count = 1;
            while (iDicEnum.MoveNext())
            {
                if (count > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    count++;
                }
                // Only a closing bracket in the key is escaped here; spaces are kept, unlike in
                // the Insert overload.
                strSql.Append("[" + iDicEnum.Key.ToString().Replace("]", "]]") + "]=");
                // Empty or whitespace-only values become Null. Other values are quoted with single
                // quotes doubled; for example, O'Neil is written 'O''Neil'.
                if (!iDicEnum.Value.ToString().Trim().Equals(""))
                {
                    
                    strSql.Append("'" + iDicEnum.Value.ToString().Replace("'","''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            if (strSql.Length > 0)
            {
                
                // The WHERE clause takes the long id directly, so only a number can reach the text
                // here.
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode retCode = DataSource.Execute(strSql.ToString(), null);
            return retCode;
        }

        /// <summary>
        /// 获取任务最新编号
        /// </summary>
        /// <returns></returns>
        public string GetTaskCode()
        {
            // System_GetSystemCode fills @systemCode through an output parameter, and the closing
            // select turns it into a one-row result named TaskCode.
            string strSql = "declare @systemCode varchar(20)" +
                            " exec System_GetSystemCode '30550310', @systemCode output" +
                            " select @systemCode as TaskCode";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // Returns an empty string when no row comes back.
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["TaskCode"]);
            }
            return "";
        }


        /// <summary>
        /// 获取任务信息列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public System.Data.DataTable GetDTByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Makes the same paging call as GetListByQuery but returns the raw table, so columns
            // the entity does not map are kept.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }


        #region 以下为内部辅助方法
        /// <summary>
        /// 根据Id，获取任务信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // TaskStatusName is computed in SQL: 1 gives '跟进中' (following up), 2 gives '已完成'
            // (completed), and any other value, including 0 and NULL, gives '未处理' (not handled).
            // Left joins keep the task even when a user, house, step or department row is missing,
            // leaving those names NULL.
            strSql.AppendLine("select a.*,a6.UserName as FollowUserName,a9.UserName as SendUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,b.StepName,b.OpDate,c.HouseName,d.DepartmentName,case when a.TaskStatus=1 then '跟进中' when a.TaskStatus=2 then '已完成' else '未处理' end TaskStatusName from Quality_Task a with(nolock) ");
            strSql.AppendLine("          left join System_Users a6 with(nolock) on a.FollowUserID=a6.UserID ");
            strSql.AppendLine("          left join System_Users a9 with(nolock) on a.SendUserID=a9.UserID ");
            strSql.AppendLine("          left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            strSql.AppendLine("          left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");
            strSql.AppendLine("          left join Crm_HouseInfo c with(nolock) on a.HouseID=c.ID ");
            strSql.AppendLine("          left join Quality_TaskStep b with(nolock) on a.ID=b.TaskID ");
            strSql.AppendLine("          left join System_Department d with(nolock) on d.DepartmentID=a.DepartmentID");
            // id is a long, so concatenation can only add a number to the text.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// DataRow转换为Entity
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private TaskEntity ConvertEntity(DataRow dr)
        {
            TaskEntity task = new TaskEntity();
            // A NULL cell is DBNull.Value, whose ToString() is empty. Each guarded field therefore
            // keeps its default (0 or DateTime.MinValue) when its column is NULL.
            if (dr["ID"].ToString() != "")
            {
                task.ID = Int64.Parse(dr["ID"].ToString());
            }
            // Unguarded string fields come back as "" rather than null for NULL cells.
            task.TaskCode = dr["TaskCode"].ToString();
            task.TaskName =dr["TaskName"].ToString();
            task.TaskContent = dr["TaskContent"].ToString();
            if (dr["TaskStatus"].ToString() != "")
            {
                task.TaskStatus = Byte.Parse(dr["TaskStatus"].ToString());
            }
            if (dr["TaskKind"].ToString() != "")
            {
                task.TaskKind = Byte.Parse(dr["TaskKind"].ToString());
            }
            if (dr["FollowUserID"].ToString() != "")
            {
                task.FollowUserID = Int64.Parse(dr["FollowUserID"].ToString());
            }
            task.FollowUserName = dr["FollowUserName"].ToString();
            if (dr["StartDate"].ToString() != "")
            {
                // DateTime.Parse reads back the text that ToString produced in the current
                // culture. The default format has no fractional seconds, so milliseconds do not
                // survive the round trip.
                task.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                task.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            }
            if (dr["SendUserID"].ToString() != "")
            {
                task.SendUserID =Int64.Parse(dr["SendUserID"].ToString());
            }
            task.SendUserName = dr["SendUserName"].ToString();
            if (dr["SendDate"].ToString() != "")
            {
                task.SendDate =DateTime.Parse(dr["SendDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                task.CreateUserID =Int64.Parse( dr["CreateUserID"].ToString());
            }
            task.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                task.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                task.UpdateUserID =Int64.Parse( dr["UpdateUserID"].ToString());
            }
            task.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                task.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            // StepName is the only column checked for existence. Every other column read here must
            // be present in the row, or the indexer throws ArgumentException.
            if (dr.Table.Columns.Contains("StepName") && dr["StepName"].ToString()!="")
            {
                task.StepName = dr["StepName"].ToString();
            }
            if (dr["TaskLayer"].ToString() != "")
            {
                task.TaskLayer = Int64.Parse(dr["TaskLayer"].ToString());
            }
            if (dr["FileID"] != null && dr["FileID"].ToString() != "")
            {
                task.FileID = dr["FileID"].ToString();
            }
            if (dr["OpDate"].ToString() != "")
            {
                task.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            }
            // The DataRow indexer returns DBNull.Value, not null, for empty cells. These branches
            // therefore run for each row, and NULLs are handed to the PublicFuction converters.
            if (dr["HouseID"] != null)
            {
                task.HouseID = PublicFuction.CNullToInt64(dr["HouseID"]);
            }
            if (dr["HouseName"] != null)
            {
                task.HouseName = PublicFuction.CNullToStr(dr["HouseName"]);
            }
            if (dr["DepartmentID"] != null)
            {
                task.DepartmentID = PublicFuction.CNullToInt64(dr["DepartmentID"]);
            }
            if (dr["DepartmentName"] != null)
            {
                task.DepartmentName = PublicFuction.CNullToStr(dr["DepartmentName"]);
            }
            if (dr["TaskStatusName"] != null)
            {
                task.TaskStatusName = PublicFuction.CNullToStr(dr["TaskStatusName"]);
            }
            return task;
        }

        /// <summary>
        /// 根据条件分页取数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            ParameterList paramList = new ParameterList();
            // @Condition is sent as nvarchar(max) (size -1), while @OrderBy is capped at 250
            // characters.
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode retCode = DataSource.RunProc("Quality_Task_GetByQuery", paramList, ds);
            // The procedure returns two result sets: the page rows first, then a single cell
            // holding the total match count. Both must be present, or the indexing here throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// 根据条件分页取数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the total count for callers that only need the page.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 取指定条件的记录数
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList paramList = new ParameterList();
            // This count procedure takes the condition as nvarchar(1000), narrower than the
            // max-length parameter GetByQuery passes.
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode retCode = DataSource.RunProc("Quality_Task_GetByQueryCount", paramList, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 将逗号分隔的Id串规范为只含数字的列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            List<string> idList = new List<string>();
            // A null input is treated as empty. Each piece is trimmed, kept only if it parses as a
            // long and written back in canonical form; for example, " 7,abc, 012 ,-3" becomes
            // "7,12,-3", and "abc" alone becomes "".
            foreach (string item in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(item.Trim(), out value))
                {
                    idList.Add(value.ToString());
                }
            }
            return string.Join(",", idList.ToArray());
        }
        #endregion
    }
}
