/*
 * Reads and writes building inspection task rows in Wygl_Build_BuildInspectTask through the
 * BelleRia DataSource. Save, update, copy, delete, distribute and the paged query go through
 * stored procedures, while single-row reads and Hashtable-based writes use inline SQL. Insert and
 * Update run their procedure first and apply the entity's PlanList pairs to
 * Wygl_Build_BuildInspectPlan only when the returned code is positive. Reads go through the
 * private Get or GetByQuery into a DataTable, and ConvertEntity turns each row into a
 * BuildInspectTaskEntity. Delete runs two count queries that can block it before it calls the
 * delete procedure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.Build
{
    /// <summary>
    /// Holds no state of its own: each method builds its own ParameterList and calls the static
    /// DataSource, so one instance can serve any number of calls.
    /// </summary>
    public class BuildInspectTask
    {
        #region 巡检任务信息操作
        /// <summary>
        /// 添加一个对象到数据库
        /// </summary>
        /// <param name="buildInspectTask">buildInspectTask</param>
        /// <returns>ReturnCode</returns>
        public BelleRia.Base.ReturnCode Insert(BuildInspectTaskEntity buildInspectTask)
        {
            // Every entity field except ID goes to the save procedure. TaskBuildsID is sized -1,
            // an unbounded NVarChar, so its length is not capped here.
            ParameterList param = new ParameterList();

            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, buildInspectTask.PrecinctID);
            param.addParameter("@TaskNo", SqlDbType.NVarChar, 80, buildInspectTask.TaskNo);
            param.addParameter("@TaskName", SqlDbType.NVarChar, 80, buildInspectTask.TaskName);
            param.addParameter("@TaskRemark", SqlDbType.NVarChar, 100, buildInspectTask.TaskRemark);
            param.addParameter("@TaskDate", SqlDbType.DateTime, 8, buildInspectTask.TaskDate);
            param.addParameter("@BeginHour", SqlDbType.DateTime, 8, buildInspectTask.BeginHour);
            param.addParameter("@EndHour", SqlDbType.DateTime, 8, buildInspectTask.EndHour);
            param.addParameter("@FirstUserID", SqlDbType.BigInt, 8, buildInspectTask.FirstUserID);
            param.addParameter("@SendExpireDate", SqlDbType.DateTime, 8, buildInspectTask.SendExpireDate);
            param.addParameter("@IsSend", SqlDbType.TinyInt, 1, buildInspectTask.IsSend);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, buildInspectTask.CreateUserID);
            param.addParameter("@CreateDate", SqlDbType.DateTime, 8, buildInspectTask.CreateDate);
            param.addParameter("@TaskBuildsID", SqlDbType.NVarChar, -1, buildInspectTask.TaskBuildsID);
            
            
            // The plan links below are written only when the procedure's Code is positive, so a
            // failed save leaves Wygl_Build_BuildInspectPlan untouched by this method.
            ReturnCode code = DataSource.RunProc(@"Wygl_Build_BuildInspectTask_Save",param);
            if (code.Code > 0)
            {
                if (buildInspectTask.PlanList != null && buildInspectTask.PlanList.Length > 0)
                {
                    string sql = "";
                    ParameterList planParam = new ParameterList();
                    // PlanList is read as flat pairs: plan ID, then ClassPlanID. For "11,5,12,6"
                    // the loop runs twice: ClassPlanID0=5 with PlanID0=11, and ClassPlanID1=6 with
                    // PlanID1=12. An odd trailing item is dropped by Length / 2, and the values go
                    // in as strings to BigInt parameters.
                    string[] list = buildInspectTask.PlanList.Split(',');
                    for (int j = 0; j < list.Length / 2; j++)
                    {
                        // Each statement gets numbered parameter names so that all pairs can share
                        // one ParameterList and run in a single Execute call.
                        sql += "update Wygl_Build_BuildInspectPlan set ClassPlanID=@ClassPlanID" + j + " where ID=@PlanID" + j + " ;";
                        planParam.addParameter("@ClassPlanID" + j, SqlDbType.BigInt, 8, list[j * 2 + 1]);
                        planParam.addParameter("@PlanID" + j, SqlDbType.BigInt, 8, list[j * 2]);
                    }
                    // A PlanList with one item gives Length / 2 of zero, so sql stays empty and
                    // the Execute is skipped.
                    if (sql != "")
                        DataSource.Execute(sql, planParam);
                }
            }
            
            // Only the save procedure's ReturnCode reaches the caller; the result of the plan
            // batch is discarded.
            return code;
        }

        /// <summary>
        /// 更新对象在数据库
        /// </summary>
        /// <param name="buildInspectTask">buildInspectTask</param>
        /// <returns>ReturnCode</returns>
        public BelleRia.Base.ReturnCode Update(BuildInspectTaskEntity buildInspectTask)
        {
            // Takes the same fields as Insert, plus @ID of the task being updated.
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, buildInspectTask.ID);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, buildInspectTask.PrecinctID);
            param.addParameter("@TaskNo", SqlDbType.NVarChar, 80, buildInspectTask.TaskNo);
            param.addParameter("@TaskName", SqlDbType.NVarChar, 80, buildInspectTask.TaskName);
            param.addParameter("@TaskRemark", SqlDbType.NVarChar, 100, buildInspectTask.TaskRemark);
            param.addParameter("@TaskDate", SqlDbType.DateTime, 8, buildInspectTask.TaskDate);
            param.addParameter("@BeginHour", SqlDbType.DateTime, 8, buildInspectTask.BeginHour);
            param.addParameter("@EndHour", SqlDbType.DateTime, 8, buildInspectTask.EndHour);
            param.addParameter("@FirstUserID", SqlDbType.BigInt, 8, buildInspectTask.FirstUserID);
            param.addParameter("@SendExpireDate", SqlDbType.DateTime, 8, buildInspectTask.SendExpireDate);
            param.addParameter("@IsSend", SqlDbType.TinyInt, 1, buildInspectTask.IsSend);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, buildInspectTask.CreateUserID);
            param.addParameter("@CreateDate", SqlDbType.DateTime, 8, buildInspectTask.CreateDate);
            param.addParameter("@TaskBuildsID", SqlDbType.NVarChar, -1, buildInspectTask.TaskBuildsID);
            ReturnCode code = DataSource.RunProc(@"Wygl_Build_BuildInspectTask_Update", param);
            if (code.Code > 0)
            {
                if (buildInspectTask.PlanList != null&& buildInspectTask.PlanList.Length>0)
                {
                    // Unlike Insert, each pair runs as its own statement with fixed parameter
                    // names, and each is followed by Wygl_Build_BuildInspectPlan_CalcRate for that
                    // plan ID. For "11,5", plan 11 gets ClassPlanID 5, and then CalcRate runs with
                    // @BuildInspectPlanID 11. No CalcRate call happens on the Insert path.
                    string[] list = buildInspectTask.PlanList.Split(',');
                    for (int j = 0; j < list.Length/2; j++)
                    {
                        string sql = "update Wygl_Build_BuildInspectPlan set ClassPlanID=@ClassPlanID where ID=@PlanID ;";
                        ParameterList sqlParam = new ParameterList();
                        sqlParam.addParameter("@ClassPlanID", SqlDbType.BigInt, 8, list[j * 2 + 1]);
                        sqlParam.addParameter("@PlanID", SqlDbType.BigInt, 8, list[j * 2]);
                        DataSource.Execute(sql, sqlParam);
                        ParameterList p = new ParameterList();
                        p.addParameter("@BuildInspectPlanID", SqlDbType.BigInt, 8, list[j * 2]);
                        DataSource.RunProc("Wygl_Build_BuildInspectPlan_CalcRate", p);
                    }
                       
                }
                    
            }
            return code;
        }

        /// <summary>
        /// 复制一个任务到数据库
        /// </summary>
        /// <param name="buildInspectTask">buildInspectTask</param>
        /// <returns>ReturnCode</returns>
        public BelleRia.Base.ReturnCode InsertCopy(BuildInspectTaskEntity buildInspectTask)
        {
            ParameterList param = new ParameterList();
            // The entity's ID is sent as @OldTaskID, and the other fields go as in Insert. Unlike
            // Insert and Update, PlanList is not applied, and the procedure's code is returned
            // directly.
            param.addParameter("@OldTaskID", SqlDbType.BigInt, 8, buildInspectTask.ID);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, buildInspectTask.PrecinctID);
            param.addParameter("@TaskNo", SqlDbType.NVarChar, 80, buildInspectTask.TaskNo);
            param.addParameter("@TaskName", SqlDbType.NVarChar, 80, buildInspectTask.TaskName);
            param.addParameter("@TaskRemark", SqlDbType.NVarChar, 100, buildInspectTask.TaskRemark);
            param.addParameter("@TaskDate", SqlDbType.DateTime, 8, buildInspectTask.TaskDate);
            param.addParameter("@BeginHour", SqlDbType.DateTime, 8, buildInspectTask.BeginHour);
            param.addParameter("@EndHour", SqlDbType.DateTime, 8, buildInspectTask.EndHour);
            param.addParameter("@FirstUserID", SqlDbType.BigInt, 8, buildInspectTask.FirstUserID);
            param.addParameter("@SendExpireDate", SqlDbType.DateTime, 8, buildInspectTask.SendExpireDate);
            param.addParameter("@IsSend", SqlDbType.TinyInt, 1, buildInspectTask.IsSend);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, buildInspectTask.CreateUserID);
            param.addParameter("@CreateDate", SqlDbType.DateTime, 8, buildInspectTask.CreateDate);
            param.addParameter("@TaskBuildsID", SqlDbType.NVarChar, -1, buildInspectTask.TaskBuildsID);

            ReturnCode code = DataSource.RunProc(@"Wygl_Build_BuildInspectTask_Copy", param);
            
            return code;
        }

        /// <summary>
        /// 从数据库中删除对象
        /// </summary>
        /// <param name="ids">ids</param>
        /// <returns>ReturnCode</returns>
        public BelleRia.Base.ReturnCode Delete(string ids)
        {
            // When either check below blocks the delete, this fresh ReturnCode is returned with
            // only Summary set, and the delete procedure is not called.
            ReturnCode code = new ReturnCode();
            // ToIdList keeps only parts that parse as long, so the text spliced into both count
            // queries holds just digits, minus signs and commas.
            string safeIds = ToIdList(ids);
            // Any selected task with IsSend=1 blocks the whole batch; the message says the
            // selection has dispatched records and cannot be deleted.
            string getCountSql = "SELECT count(ID) FROM Wygl_Build_BuildInspectTask with(nolock) WHERE IsSend=1 and ID in("+safeIds+") ";
            DataTable getCountDt=new DataTable();
            BelleRia.DataSource.Query(getCountSql, null, getCountDt);
            // The count comes back as one row with one cell. A count above zero returns here,
            // before the second query runs.
            if (getCountDt != null && getCountDt.Rows.Count > 0 && int.Parse(getCountDt.Rows[0][0].ToString()) > 0)
            {
                code.Summary = "选中的任务项有已派发记录，无法删除！"; return code;
            }

            // Second check: any selected task with InspectStatus above zero blocks the delete,
            // with a message that its inspection status has changed.
            string getSql = "SELECT count(ID) FROM Wygl_Build_BuildInspectTask with(nolock) WHERE InspectStatus>0 and ID in(" + safeIds + ") ";
            DataTable getDt = new DataTable();
            BelleRia.DataSource.Query(getSql, null, getDt);
            if (getDt != null && getDt.Rows.Count > 0 && int.Parse(getDt.Rows[0][0].ToString()) > 0)
            {
                code.Summary = "选中的任务项有巡检状态已改变记录，无法删除！"; return code;
            }

            ParameterList param = new ParameterList();
            // The raw ids string is passed here, not safeIds, as an unbounded NVarChar so a long
            // list is not cut.
            param.addParameter("@TaskIDs", SqlDbType.NVarChar, -1, ids);
            code = DataSource.RunProc(@"Wygl_Build_BuildInspectTask_Delete", param);
            return code;
        }
        /// <summary>
        /// 从数据库中删除一个对象
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>ReturnCode</returns>
        public BelleRia.Base.ReturnCode Delete( Int64 id)
        {
            // Formats the number and reuses the list path, so the same two checks apply to a
            // single ID.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 纳入任务管理
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Distribute(string id,string userid)
        {
            ParameterList param = new ParameterList();
            // Passes the user ID and the comma list of task IDs to the distribute procedure.
            // @TaskIDs is declared with size 3000, unlike the unbounded list in Delete.
            param.addParameter("@UserID", SqlDbType.BigInt, 8, userid);
            param.addParameter("@TaskIDs", SqlDbType.NVarChar, 3000, id);

            BelleRia.Base.ReturnCode code = BelleRia.DataSource.RunProc("Wygl_Build_BuildInspectTask_Distribute", param);
            return code;
        }
        /// <summary>
        /// 根据ID获取对象
        /// </summary>
        /// <param name="id">任务ID</param>
        /// <returns>BuildInspectTaskEntity对象</returns>
        public BuildInspectTaskEntity GetEntity(Int64 id)
        {
            // With no row for the ID, Rows[0] throws. If Get returns several rows, one per
            // schedule name, only the first is converted.
            System.Data.DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
            
        }
        /// <summary>
        /// 根据查询条件返回查询到的对象
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        /// <param name="userID">用户ID</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>List列表</returns>
        public List<BuildInspectTaskEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby,long userID, out int totalCount)
        {
            // Converts the rows of the requested page in order. totalCount is passed through
            // unchanged from GetByQuery's second result table.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, userID, out totalCount);
            List<BuildInspectTaskEntity> list = new List<BuildInspectTaskEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                BuildInspectTaskEntity buildInspectTask = ConvertEntity(dr);
                list.Add(buildInspectTask);
            }
            return list;
        }
        /// <summary>
        /// 根据查询条件返回查询到的对象
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>List列表</returns>
        public List<BuildInspectTaskEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same as the overload above, but passes -1 as the user ID to the query procedure.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby,-1, out totalCount);
            List<BuildInspectTaskEntity> list = new List<BuildInspectTaskEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                BuildInspectTaskEntity buildInspectTask = ConvertEntity(dr);
                list.Add(buildInspectTask);
            }
            return list;
        }
        #endregion

        #region  待定

        #region insert & update
        /**
		 * 通过一个Hashtable向表中插入一条记录
		 * @param ht Hashtable中的key对应着表的字段名,Hashtable中的value表示字段的值
		 * @param id 新记录的ID
		 * @return ReturnCode
		 */
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Columns and values are appended in the same pass, so the two lists stay aligned even
            // though Hashtable order is not fixed. Keys lose their spaces and get ] doubled before
            // being bracketed, and an empty value becomes Null instead of ''. For example,
            // {TaskNo:"T1", TaskRemark:""} gives ([TaskNo],[TaskRemark]) values ('T1',Null), in
            // either order.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder sqlSB = new StringBuilder();
            StringBuilder sqlSB1 = new StringBuilder();
            StringBuilder sqlSB2 = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                sqlSB1.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sqlSB2.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sqlSB2.Append("Null,");
                }
            }

            // Substring drops the trailing comma from each list. The appended select
            // SCOPE_IDENTITY() returns the identity from this insert as the query's single result
            // cell.
            if (sqlSB1.Length > 0)
            {
                sqlSB.AppendLine("Insert into Wygl_Build_BuildInspectTask ");
                sqlSB.AppendLine("(");
                sqlSB.AppendLine(sqlSB1.ToString().Substring(0, sqlSB1.ToString().Length - 1));
                sqlSB.AppendLine(")");
                sqlSB.AppendLine("values");
                sqlSB.AppendLine("(");
                sqlSB.AppendLine(sqlSB2.ToString().Substring(0, sqlSB2.ToString().Length - 1));
                sqlSB.AppendLine(")");
                sqlSB.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            // 执行插入操作并获取新记录ID
            ReturnCode code = DataSource.Query(sqlSB.ToString(), null, dt);
            // Reads the new ID from that first cell of the result table.
            id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return code;
        }

        /**
		 * 通过一个Hashtable更新表中的一条记录
		 * @param ht Hashtable中的key对应着表的字段名,Hashtable中的value表示字段的值
		 * @param id 要更新记录的ID
		 * @return ReturnCode
		 */
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sqlSB = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            sqlSB.AppendLine("Update Wygl_Build_BuildInspectTask Set");
            // i only tells the first field from the rest: the first pass raises it to 2, and every
            // later pass writes a comma before its field.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    sqlSB.Append(",");
                }
                else
                {
                    i++;
                }
                sqlSB.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Trim is used only for the empty test, so whitespace-only values become Null
                // while other values keep their spaces, with single quotes doubled. For example,
                // {Remark:" "} with id 7 gives Update Wygl_Build_BuildInspectTask Set
                // [Remark]=Null where ID=7.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sqlSB.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sqlSB.Append("Null");
                }
            }

            // The header is already in sqlSB, so this test holds on every call and the where
            // clause is always added.
            if (sqlSB.Length > 0)
            {
                sqlSB.AppendLine(" where ID=" + id);
            }
            // 执行更新操作
            ReturnCode code = DataSource.Execute(sqlSB.ToString(), null);
            return code;
        }
        #endregion


        #region 内部函数
        // 根据ID从数据库获取一条任务信息的DataTable
        private DataTable Get(long id)
        {
            StringBuilder strSQL = new StringBuilder();
            // Left joins keep the task row even when a lookup has no match. Five user name columns
            // come from System_Users, and HouseName comes from CRM_HouseInfo by PrecinctID.
            strSQL.AppendLine("select a.*,b.HouseName,a8.UserName as FirstUserName,a9.UserName as SecondUserName"
                +",a16.UserName as SendUserName,a17.UserName as TaskUserName,a20.UserName as CreateUserName"
                +",nn.ScheduleName from Wygl_Build_BuildInspectTask a with(nolock) ");
            strSQL.AppendLine("          left join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID ");
            strSQL.AppendLine("          left join System_Users a8 with(nolock) on a.FirstUserID=a8.UserID ");
            strSQL.AppendLine("          left join System_Users a9 with(nolock) on a.SecondUserID=a9.UserID ");
            strSQL.AppendLine("          left join System_Users a16 with(nolock) on a.SendUserID=a16.UserID ");
            strSQL.AppendLine("          left join System_Users a17 with(nolock) on a.TaskUserID=a17.UserID ");
            strSQL.AppendLine("          left join System_Users a20 with(nolock) on a.CreateUserID=a20.UserID ");
            strSQL.AppendLine("          left join  ");
            // The derived table lists each distinct schedule name per task across its plans. A
            // task whose plans fall in two schedules comes back as two rows, one per ScheduleName.
            strSQL.AppendLine("          (SELECT s.ScheduleName,e.TaskID  ");
            strSQL.AppendLine("          FROM Wygl_Build_BuildInspectPlan e WITH(NOLOCK)   ");
            strSQL.AppendLine("          LEFT JOIN Wygl_Build_BuildSchedule s WITH(NOLOCK) ON e.ScheduleID=s.ID  ");
            strSQL.AppendLine("          WHERE e.TaskID>0  ");
            strSQL.AppendLine("          GROUP BY s.ScheduleName,e.TaskID)nn on a.ID=nn.TaskID  ");
            // id is a long, so the spliced text is only a number.
            strSQL.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(strSQL.ToString(), (ParameterList)null, dt);
            return dt;
        }
        /// <summary>
        /// Empty cells, including DBNull, whose ToString is "", leave numeric and date fields at
        /// their defaults (0 or DateTime.MinValue), while string fields take the text as is. Every
        /// column read without a Contains check must exist in the row's table, or the indexer
        /// throws.
        /// </summary>
        private BuildInspectTaskEntity ConvertEntity(System.Data.DataRow dr)
        {
            BuildInspectTaskEntity buildInspectTask = new BuildInspectTaskEntity();

            if (dr["ID"].ToString() != "")
                buildInspectTask.ID = long.Parse(dr["ID"].ToString());

            if (dr["PrecinctID"].ToString() != "")
                buildInspectTask.PrecinctID = long.Parse(dr["PrecinctID"].ToString());

            buildInspectTask.HouseName = dr["HouseName"].ToString();

            buildInspectTask.TaskNo = dr["TaskNo"].ToString();

            buildInspectTask.TaskName = dr["TaskName"].ToString();

            buildInspectTask.TaskRemark = dr["TaskRemark"].ToString();

            if (dr["TaskDate"].ToString() != "")
                buildInspectTask.TaskDate = DateTime.Parse(dr["TaskDate"].ToString());

            if (dr["BeginHour"].ToString() != "")
                buildInspectTask.BeginHour = DateTime.Parse(dr["BeginHour"].ToString());

            if (dr["EndHour"].ToString() != "")
                buildInspectTask.EndHour = DateTime.Parse(dr["EndHour"].ToString());

            if (dr["FirstUserID"].ToString() != "")
                buildInspectTask.FirstUserID = long.Parse(dr["FirstUserID"].ToString());

            buildInspectTask.FirstUserName = dr["FirstUserName"].ToString();

            if (dr["SecondUserID"].ToString() != "")
                buildInspectTask.SecondUserID = long.Parse(dr["SecondUserID"].ToString());

            buildInspectTask.SecondUserName = dr["SecondUserName"].ToString();

            if (dr["InspectStatus"].ToString() != "")
                buildInspectTask.InspectStatus = byte.Parse(dr["InspectStatus"].ToString());

            if (dr["InspectStartDate"].ToString() != "")
                buildInspectTask.InspectStartDate = DateTime.Parse(dr["InspectStartDate"].ToString());

            if (dr["InspectEndDate"].ToString() != "")
                buildInspectTask.InspectEndDate = DateTime.Parse(dr["InspectEndDate"].ToString());

            if (dr["SendExpireDate"].ToString() != "")
                buildInspectTask.SendExpireDate = DateTime.Parse(dr["SendExpireDate"].ToString());

            if (dr["IsSend"].ToString() != "")
                buildInspectTask.IsSend = byte.Parse(dr["IsSend"].ToString());

            if (dr["SendDate"].ToString() != "")
                buildInspectTask.SendDate = DateTime.Parse(dr["SendDate"].ToString());

            if (dr["SendUserID"].ToString() != "")
                buildInspectTask.SendUserID = long.Parse(dr["SendUserID"].ToString());

            buildInspectTask.SendUserName = dr["SendUserName"].ToString();

            if (dr["TaskUserID"].ToString() != "")
                buildInspectTask.TaskUserID = long.Parse(dr["TaskUserID"].ToString());

            buildInspectTask.TaskUserName = dr["TaskUserName"].ToString();

            if (dr["BuildCount"].ToString() != "")
                buildInspectTask.BuildCount = int.Parse(dr["BuildCount"].ToString());

            if (dr["CompCount"].ToString() != "")
                buildInspectTask.CompCount = int.Parse(dr["CompCount"].ToString());

            if (dr["CreateUserID"].ToString() != "")
                buildInspectTask.CreateUserID = long.Parse(dr["CreateUserID"].ToString());

            buildInspectTask.CreateUserName = dr["CreateUserName"].ToString();

            if (dr["CreateDate"].ToString() != "")
                buildInspectTask.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());

            // PID is the only numeric field set to 0 explicitly when its cell is empty. It is
            // parsed with int.Parse into a long property.
            if (dr["PID"] != null && dr["PID"].ToString() != "")
                buildInspectTask.PID = int.Parse(dr["PID"].ToString());
            else
                buildInspectTask.PID = 0;

            // PlanList is the only column checked for existence, so rows without that column leave
            // PlanList null.
            if ((dr.Table.Columns.Contains("PlanList") && dr["PlanList"] != null))
                buildInspectTask.PlanList = dr["PlanList"].ToString(); 

            // ScheduleName is read without a check, so both Get's query and the query procedure's
            // first table must carry that column.
            buildInspectTask.ScheduleName = dr["ScheduleName"].ToString(); 
            return buildInspectTask;
        }

        /// <summary>
        /// The procedure returns the requested page as its first table and the total count in the
        /// first cell of its second table. GetListByQuery relies on both tables being present.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, long userID, out int totalCount)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            param.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            param.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            param.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            param.addParameter("@UserID", System.Data.SqlDbType.BigInt, 4, userID);
            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode code = BelleRia.DataSource.RunProc("Wygl_Build_BuildInspectTask_GetByQuery", param, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        // 将逗号分隔的ID串规范为只含整数的列表
        private static string ToIdList(string ids)
        {
            // Null input gives an empty string. Parts that do not parse are dropped, and the rest
            // are reformatted: " 3, x,5," becomes "3,5".
            if (ids == null)
                return "";
            List<string> list = new List<string>();
            foreach (string s in ids.Split(','))
            {
                long value;
                if (long.TryParse(s.Trim(), out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list.ToArray());
        }
        #endregion 内部函数
        #endregion
    }
}
