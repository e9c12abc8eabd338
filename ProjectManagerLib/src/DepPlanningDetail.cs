/*
 * Reads and writes department planning detail rows in the Project_DepPlanningDetail table, which
 * the base class is constructed with. The add overloads assign each new row the next detailId by
 * reading the current maximum under a shared lock, then queue named parameters on the inherited
 * Parameters list and call submit. The update and delete methods queue parameters and a text
 * condition on that same inherited list before submitting. DepplanningSave, Get and GetPrint build
 * their own local ParameterList and go straight to DataSource, either to a stored procedure or to
 * an inline SQL batch.
 */
using System.Data;
using System.Data.SqlClient;

using System;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia;

namespace ProjectManagerLib
{
    /// <summary>
    /// 项目内容
    /// </summary>
    public class DepPlanningDetail : BelleRia.BusinessBase
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance in the process; both add
        /// overloads hold it from reading the maximum detailId until submit returns, so two
        /// concurrent adds cannot compute the same id.
        /// </summary>
        private static readonly object AddLock = new object();

        /// <summary>
        /// Passes the table name to the base class; TableName and the insert, update and delete
        /// statements that submit runs are built against it.
        /// </summary>
        public DepPlanningDetail()
            : base("Project_DepPlanningDetail")
        {

        }

        /// <summary>
        /// 取得项目最大的业务id
        /// </summary>
        /// <returns></returns>
        public long getMaxBusinessId()
        {
            // ISNULL turns the MAX of an empty table into 0, so the first add on an empty table
            // computes detailId 0 + 1 = 1.
            string sqlMaxBusinessId = " SELECT ISNULL(MAX(detailId),0) AS MaxID FROM " + TableName;

            DataTable dtbResult = new DataTable();
            DataSource.Query(sqlMaxBusinessId, null, dtbResult);
            // A MAX query returns one row even on an empty table, so the base implementation is
            // reached only when the query yields no row at all.
            if (dtbResult != null && dtbResult.Rows.Count > 0)
            {
                return Convert.ToInt64(dtbResult.Rows[0].ItemArray[0]);
            }
            return base.getMaxBusinessId();
        }

        #region 添加项目内容
        /// <summary>
        /// 添加项目内容
        /// </summary>
        /// <param name="planningID"></param>
        /// <param name="content"></param>
        /// <param name="remark"></param>
        /// <param name="joinPerson"></param>
        /// <param name="joinPerName"></param>
        /// <param name="status"></param>
        /// <param name="scale"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="layer"></param>
        /// <param name="parentId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int add(string planningID,
                        string content,
                        string remark,
                        string joinPerson,
                        string joinPerName,
                        string status,
                        string scale,
                        string beginDate,
                        string endDate,
                        string layer,
                        string parentId,
                        string userId)
        {

            //标记列表项id
            lock (AddLock)
            {
            // Must stay inside the lock together with submit; if the maximum is read outside it,
            // two callers can both read 41 and both insert 42.
            long detailId = getMaxBusinessId() + 1;

            Parameters.addParameter("@detailId", Convert.ToString(detailId));
            Parameters.addParameter("@planningID", planningID);
            Parameters.addParameter("@content", content);
            // remark, joinPerson and joinPerName are queued only when non-null, so a null leaves
            // them out of the insert; every other value is queued even when null.
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (joinPerson != null)
            {
                Parameters.addParameter("@joinPerson", joinPerson);
            }
            if (joinPerName != null)
            {
                Parameters.addParameter("@joinPerName", joinPerName);
            }
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@beginDate", beginDate);
            Parameters.addParameter("@endDate", endDate);
            Parameters.addParameter("@layer", layer);
            Parameters.addParameter("@parentId", parentId);
            Parameters.addParameter("@userId", userId);

            //在系统目录中添加新建记录
            int result = submit(OperatorType.Add, LoggerType.UnLog);

            return result;
            }
        }
        #endregion

        #region 添加项目内容
        /// <summary>
        /// 添加项目内容
        /// </summary>
        /// <param name="planningID"></param>
        /// <param name="content"></param>
        /// <param name="remark"></param>
        /// <param name="joinPerson"></param>
        /// <param name="joinPerName"></param>
        /// <param name="status"></param>
        /// <param name="scale"></param>
        /// <param name="Schedule"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="layer"></param>
        /// <param name="parentId"></param>
        /// <param name="userId"></param>
        /// <param name="DepartmentID"></param>
        /// <param name="CreateDepartmentID"></param>
        /// <param name="DetailID"></param>
        /// <returns></returns>
        public int add(string planningID,
                        string content,
                        string remark,
                        string joinPerson,
                        string joinPerName,
                        string status,
                        string scale,
                        string Schedule,
                        string beginDate,
                        string endDate,
                        string layer,
                        string parentId,
                        string userId,
                        string DepartmentID,
                        string CreateDepartmentID,
                        out long DetailID
                       )
        {
            //标记列表项id
            lock (AddLock)
            {
            // The id is copied to the out parameter before submit runs, so the caller receives it
            // whatever submit returns.
            long detailId = getMaxBusinessId() + 1;
            DetailID = detailId;
            Parameters.addParameter("@detailId", Convert.ToString(detailId));
            Parameters.addParameter("@planningID", planningID);
            Parameters.addParameter("@content", content);
            // HttpContext.Current is read here and again in the test below; when
            // CreateDepartmentID is non-null there must be an HTTP request with a session, or the
            // Session lookup throws.
            System.Web.HttpContext HttpContextCurrent = System.Web.HttpContext.Current;
            // The CreateDepartmentID value is written to the @CreateUserID column, and only when a
            // session user name exists.
            if (CreateDepartmentID != null && System.Web.HttpContext.Current.Session["UserName"] != null)
            {
                Parameters.addParameter("@CreateUserID", CreateDepartmentID);
                // An empty or null remark becomes the session user name, the text 添加于 and the
                // current time, e.g. "<name>添加于<now>"; a remark that already has text is kept
                // unchanged.
                if (String.IsNullOrEmpty(remark))
                    remark = remark + HttpContextCurrent.Session["UserName"].ToString() + "添加于" + DateTime.Now.ToString();
            }
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (joinPerson != null)
            {
                Parameters.addParameter("@joinPerson", joinPerson);
            }
            if (joinPerName != null)
            {
                Parameters.addParameter("@joinPerName", joinPerName);
            }
            // Schedule is passed as NVarChar with size 4000 instead of the untyped overload the
            // other fields use.
            if (Schedule != null)
            {
                Parameters.addParameter("@Schedule", System.Data.SqlDbType.NVarChar, 4000, Schedule);
            }
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@beginDate", beginDate);
            Parameters.addParameter("@endDate", endDate);
            Parameters.addParameter("@layer", layer);
            Parameters.addParameter("@parentId", parentId);
            Parameters.addParameter("@userId", userId);

            //在系统目录中添加新建记录
            int result = submit(OperatorType.Add, LoggerType.UnLog);

            return result;
            }
        }
        #endregion

        /// <summary>
        /// 根据id删除我的工作中项目内容
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int delete(long Id)
        {
            // The id is formatted straight into the condition text, so the delete affects only
            // rows whose ID equals it.
            Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));

            int result = submit(OperatorType.Delete);

            return result;
        }

        /// <summary>
        /// 根据团队任务id删除我的工作中项目内容
        /// </summary>
        /// <param name="planningId"></param>
        /// <returns></returns>
        public int delete(string planningId)
        {
            // If planningId does not parse, TryParse leaves 0, so the condition becomes
            // planningId=0 and the delete targets rows with that value.
            long planningIdValue;
            long.TryParse(planningId, out planningIdValue);
            Parameters.addConditions("AND", "planningId=" + planningIdValue);

            int result = submit(OperatorType.Delete);

            return result;
        }

        /// <summary>
        /// 修改项目内容
        /// </summary>
        /// <param name="content"></param>
        /// <param name="remark"></param>
        /// <param name="joinPerson"></param>
        /// <param name="joinPerName"></param>
        /// <param name="status"></param>
        /// <param name="scale"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="userId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string content,
                            string remark,
                            string joinPerson,
                            string joinPerName,
                            string status,
                            string scale,
                            string beginDate,
                            string endDate,
                            string userId,
                            string id)
        {
            // Same optional-field rule as add: remark, joinPerson and joinPerName are queued only
            // when non-null. planningID, layer and parentId are not set, so an update leaves them
            // unchanged.
            Parameters.addParameter("@content", content);
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (joinPerson != null)
            {
                Parameters.addParameter("@joinPerson", joinPerson);
            }
            if (joinPerName != null)
            {
                Parameters.addParameter("@joinPerName", joinPerName);
            }
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@beginDate", beginDate);
            Parameters.addParameter("@endDate", endDate);
            Parameters.addParameter("@userId", userId);

            // A non-numeric id parses to 0, giving the condition ID=0.
            long idValue;
            long.TryParse(id, out idValue);
            Parameters.addConditions("AND", "ID=" + idValue);

            int result = submit(OperatorType.Update, LoggerType.UnLog);

            return result;
        }
        /// <summary>
        /// 修改项目内容
        /// </summary>
        /// <param name="content"></param>
        /// <param name="remark"></param>
        /// <param name="joinPerson"></param>
        /// <param name="joinPerName"></param>
        /// <param name="status"></param>
        /// <param name="scale"></param>
        /// <param name="Schedule"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="userId"></param>
        /// <param name="DepartmentID"></param>
        /// <param name="CreateDepartmentID"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string content,
                            string remark,
                            string joinPerson,
                            string joinPerName,
                            string status,
                            string scale,
                            string Schedule,
                            string beginDate,
                            string endDate,
                            string userId,
                            string DepartmentID,
                            string CreateDepartmentID,
                            string id)
        {
            Parameters.addParameter("@content", content);
            System.Web.HttpContext HttpContextCurrent = System.Web.HttpContext.Current;
            // As in add, a session user name is needed; an empty remark is replaced with the user
            // name, 修改于 and the current time.
            if (CreateDepartmentID != null && System.Web.HttpContext.Current.Session["UserName"] != null)
            {
                Parameters.addParameter("@CreateUserID", CreateDepartmentID);
                if (String.IsNullOrEmpty(remark))
                    remark = remark + HttpContextCurrent.Session["UserName"].ToString() + "修改于" + DateTime.Now.ToString();
            }
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (joinPerson != null)
            {
                Parameters.addParameter("@joinPerson", joinPerson);
            }
            if (joinPerName != null)
            {
                Parameters.addParameter("@joinPerName", joinPerName);
            }
            if (Schedule != null)
            {
                Parameters.addParameter("@Schedule", System.Data.SqlDbType.NVarChar, 4000, Schedule);
            }
            Parameters.addParameter("@status", status);
            Parameters.addParameter("@scale", scale);
            Parameters.addParameter("@beginDate", beginDate);
            Parameters.addParameter("@endDate", endDate);
            Parameters.addParameter("@userId", userId);

            long idValue;
            long.TryParse(id, out idValue);
            Parameters.addConditions("AND", "ID=" + idValue);

            int result = submit(OperatorType.Update, LoggerType.UnLog);

            return result;
        }

        /// <summary>
        /// 合并下级工作
        /// </summary>
        /// <param name="isCombine"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int update(string isCombine, string id)
        {
            // Sets only the isCombine column on the row whose ID parses from id, or on ID=0 when
            // parsing fails.
            Parameters.addParameter("@isCombine", isCombine);
            long idValue;
            long.TryParse(id, out idValue);
            Parameters.addConditions("AND", "ID=" + idValue);

            int result = submit(OperatorType.Update, LoggerType.UnLog);

            return result;
        }



        /// <summary>
        /// 部门计划保存
        /// </summary>
        /// <param name="deptID"></param>
        /// <param name="planingDate"></param>
        /// <param name="userID"></param>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode DepplanningSave(string deptID, DateTime planingDate, long userID, string saveStr)
        {
            // A local list that hides the inherited Parameters field, so conditions queued by add,
            // update or delete are neither used nor changed by this call.
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@DeptID", System.Data.SqlDbType.VarChar, 16, deptID);
            Parameters.addParameter("@PlaningDate", System.Data.SqlDbType.DateTime, 8, planingDate);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userID);
            // Size -1 on NVarChar is the SqlClient convention for nvarchar(max), so saveStr is not
            // cut to a fixed length.
            Parameters.addParameter("@SaveStr", System.Data.SqlDbType.NVarChar, -1, saveStr);
            // The procedure's ReturnCode is returned as is, except that the two codes below get
            // readable summaries.
            ReturnCode rt = DataSource.RunProc("Project_DepPlanning_Save", Parameters);
            // -9010 is reported as "the plan must have at least one item" and -9020 as "the
            // department does not exist"; any other code keeps the summary from the procedure.
            if (rt.Code == -9010) rt.Summary = "计划内容至少一项!";
            if (rt.Code == -9020) rt.Summary = "部门不存在!";
            return rt;
        }
        #region 信息显示
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="deptID">部门</param>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="condition">条件</param>
        /// <returns>计划</returns>
        public DataTable Get(string deptID, int year, int month, string condition)
        {
            // A local list again, independent of the inherited Parameters state.
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@deptID", System.Data.SqlDbType.VarChar, 16, deptID);
            Parameters.addParameter("@year", System.Data.SqlDbType.Int, 8, year);
            Parameters.addParameter("@month", System.Data.SqlDbType.Int, 8, month);
            // The batch first finds the department's plan for that year and month; if none
            // matches, @PlanningID stays NULL, the comparison with a.PlanningID matches no row and
            // the table comes back empty. Dates are converted with style 120 and cut to
            // varchar(10), giving yyyy-mm-dd text. The left join keeps detail rows whose status
            // has no entry for paramTypeId 21, with StatusName null. condition is appended
            // verbatim after the WHERE clause, so it must start with a connector such as " AND
            // ..." or with " ORDER BY ...".
            string sql = @"declare @PlanningID bigint 
select @PlanningID=PlanningID from Project_DepPlanning where [dutyCell]=@DeptID and [ryear]=@Year and  [rdate]=@Month
select a.ID,a.DetailID,a.PlanningID,a.Content,a.Remark,a.JoinPerson,a.Status,a.Scale,Convert(varchar(10),a.BeginDate,120) BeginDate,
      Convert(varchar(10),a.EndDate,120)EndDate,a.JoinPerName,a.ParentId,a.Layer,a.userId,a.IsCombine,a.CreateUserID,c.paramValueName as StatusName
 from Project_DepPlanningDetail a  
 left join system_paramValue c on a.status = c.paramValue and c.paramTypeId = 21   where a.PlanningID= @PlanningID " + condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql, Parameters, dt);
            return dt;
        }

        /// <summary>
        /// Same query with an empty condition, so all detail rows of the matching plan are
        /// returned.
        /// </summary>
        public DataTable Get(string deptID, int year, int month)
        {
            return Get(deptID, year, month, "");
        }
        public DataTable GetPrint(string deptID, int year, int month)
        {
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@deptID", System.Data.SqlDbType.VarChar, 16, deptID);
            Parameters.addParameter("@year", System.Data.SqlDbType.Int, 8, year);
            Parameters.addParameter("@month", System.Data.SqlDbType.Int, 8, month);
            DataTable dt = new DataTable();
            // The procedure's ReturnCode is not checked; the caller gets whatever rows were
            // filled, possibly none.
            DataSource.RunProc("Project_DepPlanning_Print", Parameters, dt);
            return dt;
        }
        #endregion
    }
}
