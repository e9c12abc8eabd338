/*
 * Reads BPM task data for a given account or task and returns it as task collections, paged entity
 * lists, a plain DataTable or "1"/"2" timeliness flags. Each method builds SQL text or a parameter
 * list for a stored procedure, runs it through DataSource into a DataTable or DataSet, and then
 * wraps the rows. Most BPM table names get the BPMDBSetting.DBNameSql prefix. The exceptions are
 * the QueryMyTask overload that takes a SqlConnection and GetZxzgTixing, where names resolve in
 * the connection's own database. The QueryHistory and WaringQueryHistory overloads are chains that
 * fill in defaults and end in one full method each, which binds every filter and returns one page
 * plus a total count. The class has no fields, so calls share no state and can be made in any
 * order.
 */
using System;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;
using System.Data.SqlClient;
using System.Data;
using BelleRia.BPMWorkFlow;

namespace PrideNex.Client
{
    /// <summary>
    /// Reads workflow task lists, paged history searches, reminders and 72-hour timeliness checks
    /// from the BPM tables.
    /// </summary>
    public class NSTask
    {
        //查询某用户的代办任务
        public NSBPMTaskListCollection QueryMyTask(string account)
        {
            // Only unfinished human steps of running tasks are returned. A delegated step shows
            // only to its agent, and an undelegated step shows only to its owner. The newest step
            // comes first.
            string SQL = @"SELECT s.TaskID,s.StepID,
                t.ProcessName,p.MemberFullName  as OwnerPosition,
                t.OwnerAccount,t.AgentAccount,
                t.CreateAt,t.Description,s.NodeName as StepName,
                s.ReceiveAt,s.Share,t.State,
                t.SerialNum,s.TimeoutFirstNotifyDate,
                s.TimeoutDeadline,s.TimeoutNotifyCount,
                s.NodePath,t.UrgentLevel,u.UserName as OwnerFullName
                FROM "
                + BPMDBSetting.DBNameSql +
                @"BPMInstProcSteps s with(nolock)
                INNER JOIN " + BPMDBSetting.DBNameSql + @"BPMInstTasks t with(nolock) ON s.TaskID = t.TaskID 
                LEFT JOIN " + BPMDBSetting.DBNameSql + @"BPMSysMemberIDMap p with(nolock) ON s.OwnerPositionID = p.ID 
                left join System_Users u  with(nolock) on t.OwnerAccount = u.Account
                WHERE t.State='Running' 
                AND s.FinishAt IS NULL 
                AND s.HumanStep=1
                AND 
                (
	                (
		                s.AgentAccount IS NULL 
		                AND s.OwnerAccount=@Account
	                ) 
	                OR 
	                (
		                s.AgentAccount IS NOT NULL 
		                AND s.AgentAccount=@Account
	                )
                ) 
                ORDER BY s.StepID DESC";
            // One @Account parameter serves both branches of the WHERE clause: it is compared with
            // the step owner when there is no agent, and with the agent otherwise.
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.NVarChar, 50, account);

            DataTable dtRet = new DataTable();
            // Runs on the default DataSource connection. The BPM tables carry the DBNameSql
            // prefix, but System_Users has none, so it resolves in that connection's own database.
            // Rows arrive ordered by StepID descending, and nothing in this method sorts them
            // again.
            DataSource.Query(SQL, param, dtRet);

            NSBPMTaskListCollection ret = new NSBPMTaskListCollection();
            // Read fills the collection from the table before the merge below, so the collection
            // passed to AddThirdSystemTask already holds the BPM rows.
            ret.Read(dtRet);

            // Tasks from the third-party system are merged into the result after the BPM rows are
            // read.
            ret = new ThirdSystemTaskCollection().AddThirdSystemTask(ret);
            // The local reference is replaced by whatever AddThirdSystemTask returns, and that
            // object is what the caller receives.
            return ret;
        }

        /// <summary>
        /// Runs the same query as QueryMyTask(account), with an optional process filter. A null or
        /// empty processName leaves the filter out, so the call then behaves like the
        /// single-argument overload.
        /// </summary>
        public NSBPMTaskListCollection QueryMyTask(string account, string processName)
        {
            // The ProcessName clause is spliced in under the same IsNullOrEmpty test that adds
            // @ProcessName below. The two checks must stay in step, or the SQL would refer to a
            // parameter that was never declared.
            string SQL = @"SELECT s.TaskID,s.StepID,
                t.ProcessName,p.MemberFullName  as OwnerPosition,
                t.OwnerAccount,t.AgentAccount,
                t.CreateAt,t.Description,s.NodeName as StepName,
                s.ReceiveAt,s.Share,t.State,
                t.SerialNum,s.TimeoutFirstNotifyDate,
                s.TimeoutDeadline,s.TimeoutNotifyCount,
                s.NodePath,t.UrgentLevel,u.UserName as OwnerFullName
                FROM "
                + BPMDBSetting.DBNameSql +
                @"BPMInstProcSteps s with(nolock)
                INNER JOIN " + BPMDBSetting.DBNameSql + @"BPMInstTasks t with(nolock) ON s.TaskID = t.TaskID 
                LEFT JOIN " + BPMDBSetting.DBNameSql + @"BPMSysMemberIDMap p with(nolock) ON s.OwnerPositionID = p.ID 
                left join System_Users u  with(nolock) on t.OwnerAccount = u.Account
                WHERE t.State='Running' " + (string.IsNullOrEmpty(processName) ? "" : " AND t.ProcessName=@ProcessName") + @"
                AND s.FinishAt IS NULL 
                AND s.HumanStep=1
                AND 
                (
	                (
		                s.AgentAccount IS NULL 
		                AND s.OwnerAccount=@Account
	                ) 
	                OR 
	                (
		                s.AgentAccount IS NOT NULL 
		                AND s.AgentAccount=@Account
	                )
                ) 
                ORDER BY s.StepID DESC";
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.NVarChar, 50, account);
            if (!string.IsNullOrEmpty(processName))
            {
                param.addParameter("@ProcessName", SqlDbType.NVarChar, 100, processName);
            }

            DataTable dtRet = new DataTable();
            DataSource.Query(SQL, param, dtRet);

            NSBPMTaskListCollection ret = new NSBPMTaskListCollection();
            ret.Read(dtRet);

            // The third-party merge gets no processName, so in this method it is not narrowed by
            // process, even when a filter was applied to the BPM rows.
            ret = new ThirdSystemTaskCollection().AddThirdSystemTask(ret);
            return ret;
        }

        public NSBPMTaskListCollection QueryMyTask(string account, SqlConnection BPMConn)
        {
            // Table names carry no database prefix here, so they resolve in BPMConn's current
            // database. This overload has no OwnerFullName column and adds no third-party tasks.
            string SQL = @"SELECT s.TaskID,s.StepID,
                t.ProcessName,p.MemberFullName  as OwnerPosition,
                t.OwnerAccount,t.AgentAccount,
                t.CreateAt,t.Description,s.NodeName as StepName,
                s.ReceiveAt,s.Share,t.State,
                t.SerialNum,s.TimeoutFirstNotifyDate,
                s.TimeoutDeadline,s.TimeoutNotifyCount,
                s.NodePath,t.UrgentLevel
                FROM BPMInstProcSteps s with(nolock)
                INNER JOIN BPMInstTasks t with(nolock) ON s.TaskID = t.TaskID 
                LEFT JOIN BPMSysMemberIDMap p with(nolock) ON s.OwnerPositionID = p.ID 
                WHERE t.State='Running' 
                AND s.FinishAt IS NULL 
                AND s.HumanStep=1
                AND 
                (
	                (
		                s.AgentAccount IS NULL 
		                AND s.OwnerAccount=@Account
	                ) 
	                OR 
	                (
		                s.AgentAccount IS NOT NULL 
		                AND s.AgentAccount=@Account
	                )
                ) 
                ORDER BY s.StepID DESC";
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.NVarChar, 50, account);

            DataTable dtRet = new DataTable();
            // BPMConn belongs to the caller. This method only passes it to DataSource.Query and
            // does not open, close or dispose it.
            DataSource.Query(BPMConn,SQL, param, dtRet);

            NSBPMTaskListCollection ret = new NSBPMTaskListCollection();
            ret.Read(dtRet);
            
            return ret;
        }

        //查询某用户的分享任务
        public NSBPMTaskListCollection QueryMyShareTask(string account)
        {
            // Owner name and department come from LEFT JOINs. Shared tasks whose owner has no user
            // or department row still appear, with those columns empty.
            string SQL = @"
                        SELECT t.*,d.AncestorName as OwnterDepartmentFullName,
                        u.UserName as OwnerFullName
                        FROM " + BPMDBSetting.DBNameSql + @"YZV_ShareTask t  with(nolock) 
                        LEFT JOIN dbo.System_Users u  with(nolock) ON t.OwnerAccount=u.Account
                        LEFT JOIN dbo.System_Department d  with(nolock) ON u.DepartmentID = d.DepartmentID
                        WHERE UserAccount=@UserAccount";

            ParameterList param = new ParameterList();
            param.addParameter("@UserAccount", SqlDbType.NVarChar, 100, account);

            DataTable dtRet = new DataTable();

            // YZV_ShareTask is read through the DBNameSql prefix. The dbo.System_Users and
            // dbo.System_Department joins have no database prefix, so they resolve in the default
            // connection's database.
            DataSource.Query(SQL, param, dtRet);

            // The collection is built with the true flag for shared-task rows.
            NSBPMTaskListCollection ret = new NSBPMTaskListCollection(true);
            ret.Read(dtRet);
            return ret;
        }

        //查询某些流程的整单信息及相关审批信息（基本信息见Task实体），用于流程模块
        public NSList<NSTaskEntity> QueryHistory(string processName, string taskTitle, string taskState,
                               string serialNum, string ownerAccount, string currHandlerAccount,
                               string createDateBegin, string createDateEnd,
                               string finishDateBegin, string finishDateEnd, string nodeName,
                               string opAccount, long opUserID,
                               bool isMyHistoryOnly, string exceptAccount,
                               int BindType,int orderByType, int PageIndex, int PageSize)
        {


            // Forwards to the overload that takes DepartmentID and ExcludeHanding, passing an
            // empty DepartmentID and false. From there the call reaches the full overload with a
            // null connection and empty name filters.
            return QueryHistory(processName, taskTitle, taskState,
                                serialNum, ownerAccount, currHandlerAccount,
                                createDateBegin, createDateEnd,
                                finishDateBegin, finishDateEnd, nodeName,
                                opAccount, opUserID,
                                isMyHistoryOnly, exceptAccount,
                                BindType, orderByType, PageIndex, PageSize, "", false);

        }

        /// <summary>
        /// This is the only short QueryHistory overload that passes a caller-supplied connection on
        /// to the full overload. Every other short overload ends up passing a null Conn, which
        /// means the default DataSource connection.
        /// </summary>
        public NSList<NSTaskEntity> QueryHistory(string processName, string taskTitle, string taskState,
                       string serialNum, string ownerAccount, string currHandlerAccount,
                       string createDateBegin, string createDateEnd,
                       string finishDateBegin, string finishDateEnd, string nodeName,
                       string opAccount, long opUserID,
                       bool isMyHistoryOnly, string exceptAccount,
                       int BindType, int orderByType, int PageIndex, int PageSize, SqlConnection Conn)
        {

            // BindType is always sent as 1 on this path, and the department and name filters are
            // empty strings.
            return QueryHistory(processName, taskTitle, taskState,
                                serialNum, ownerAccount, currHandlerAccount,
                                createDateBegin, createDateEnd,
                                finishDateBegin, finishDateEnd, nodeName,
                                opAccount, opUserID,
                                isMyHistoryOnly, exceptAccount,
                                1, orderByType, PageIndex, PageSize, 
                                "", false, Conn,"","","");
                                 

        }

        /// <summary>
        /// The shortest form. It supplies an empty exceptAccount to the next overload, which sets
        /// BindType to 1, DepartmentID to empty and ExcludeHanding to false before the full
        /// overload runs.
        /// </summary>
        public NSList<NSTaskEntity> QueryHistory(string processName, string taskTitle, string taskState,
                               string serialNum, string ownerAccount, string currHandlerAccount,
                               string createDateBegin, string createDateEnd,
                               string finishDateBegin, string finishDateEnd, string nodeName,
                               string opAccount, long opUserID,
                               bool isMyHistoryOnly,int orderByType, int PageIndex, int PageSize)
        {

            return QueryHistory(processName, taskTitle, taskState,
                                serialNum, ownerAccount, currHandlerAccount,
                                createDateBegin, createDateEnd,
                                finishDateBegin, finishDateEnd, nodeName,
                                opAccount, opUserID,
                                isMyHistoryOnly, "",
                                orderByType, PageIndex, PageSize);
                                 


        }

        /// <summary>
        /// Has no BindType parameter, so BindType is fixed at 1. DepartmentID is empty and
        /// ExcludeHanding is false.
        /// </summary>
        public NSList<NSTaskEntity> QueryHistory(string processName, string taskTitle, string taskState,
                               string serialNum, string ownerAccount, string currHandlerAccount,
                               string createDateBegin, string createDateEnd,
                               string finishDateBegin, string finishDateEnd, string nodeName,
                               string opAccount, long opUserID,
                               bool isMyHistoryOnly, string exceptAccount,
                               int orderByType, int PageIndex, int PageSize)
        {


            return QueryHistory(processName, taskTitle, taskState,
                                serialNum, ownerAccount, currHandlerAccount,
                                createDateBegin, createDateEnd,
                                finishDateBegin, finishDateEnd, nodeName,
                                opAccount, opUserID,
                                isMyHistoryOnly, exceptAccount,
                                1, orderByType, PageIndex, PageSize, "",false);

        }

        /// <summary>
        /// DepartmentName, OwnerUserName and CurrHandlerUserName are sent as empty strings from
        /// here. Name-based filtering is therefore reachable only by calling the full overload
        /// directly.
        /// </summary>
        public NSList<NSTaskEntity> QueryHistory(string processName, string taskTitle, string taskState,
                               string serialNum, string ownerAccount, string currHandlerAccount,
                               string createDateBegin, string createDateEnd,
                               string finishDateBegin, string finishDateEnd, string nodeName,
                               string opAccount, long opUserID,
                               bool isMyHistoryOnly, string exceptAccount,
                               int BindType, int orderByType, int PageIndex, int PageSize, string DepartmentID, bool ExcludeHanding)
        {

            // Passing a null connection routes the call to the default DataSource connection.
            return QueryHistory(processName, taskTitle, taskState,
                                serialNum, ownerAccount, currHandlerAccount,
                                createDateBegin, createDateEnd,
                                finishDateBegin, finishDateEnd, nodeName,
                                opAccount, opUserID,
                                isMyHistoryOnly, exceptAccount,
                                BindType, orderByType, PageIndex, PageSize, DepartmentID, ExcludeHanding,null,"","","");
        }

        /// <summary>
        /// The full form. It binds every filter, runs BPM_TaskQuery on Conn or on the default
        /// connection, and turns the two result sets into one page of entities plus a total count.
        /// </summary>
        public NSList<NSTaskEntity> QueryHistory(string processName, string taskTitle, string taskState,
                               string serialNum, string ownerAccount, string currHandlerAccount,
                               string createDateBegin, string createDateEnd,
                               string finishDateBegin, string finishDateEnd, string nodeName,
                               string opAccount, long opUserID,
                               bool isMyHistoryOnly, string exceptAccount,
                               int BindType, int orderByType, int PageIndex, int PageSize, string DepartmentID, bool ExcludeHanding,SqlConnection Conn,
                                string DepartmentName, string OwnerUserName, string CurrHandlerUserName)
        {

            // Every filter goes to the procedure as a parameter. The date bounds are passed as
            // strings of up to 20 characters and are not parsed here.
            ParameterList param = new ParameterList();
            // PageIndex and PageSize are passed through unchecked. Zero or negative values reach
            // BPM_TaskQuery as given, and the procedure decides how pages are counted.
            param.addParameter("@PageIndex", SqlDbType.Int, 0, PageIndex);
            param.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            param.addParameter("@ProcessName", SqlDbType.NVarChar, 100, processName);
            param.addParameter("@Title", SqlDbType.NVarChar, 100, taskTitle);
            param.addParameter("@State", SqlDbType.VarChar, 10, taskState);
            param.addParameter("@SerialNum", SqlDbType.NVarChar, 100, serialNum);
            param.addParameter("@OwnerAccount", SqlDbType.NVarChar, 100, ownerAccount);
            param.addParameter("@CurrHandlerAccount", SqlDbType.NVarChar, 100, currHandlerAccount);
            param.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, createDateBegin);
            param.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, createDateEnd);
            param.addParameter("@FinishDateBegin", SqlDbType.VarChar, 20, finishDateBegin);
            param.addParameter("@FinishDateEnd", SqlDbType.VarChar, 20, finishDateEnd);
            param.addParameter("@NodeName", SqlDbType.NVarChar, 100, nodeName);
            // Booleans are sent as Int 1 or 0. ExcludeHanding below uses the same mapping.
            param.addParameter("@IsMyHistoryOnly", SqlDbType.Int, 0, isMyHistoryOnly ? 1 : 0);
            param.addParameter("@OrderByType", SqlDbType.Int, 0, orderByType);
            param.addParameter("@OpUserID", SqlDbType.VarChar, 20, opUserID);
            param.addParameter("@OpAccount", SqlDbType.NVarChar, 100, opAccount);
            param.addParameter("@ExceptAccount", SqlDbType.NVarChar, 100, exceptAccount);
            param.addParameter("@BindType", SqlDbType.Int, 100, BindType);
            param.addParameter("@DepartmentID", SqlDbType.NVarChar, 200, DepartmentID);
            param.addParameter("@ExcludeHanding", SqlDbType.Int, 0, ExcludeHanding ? 1 : 0);
            param.addParameter("@DepartmentName", SqlDbType.NVarChar, 100, DepartmentName);
            param.addParameter("@OwnerUserName", SqlDbType.NVarChar, 100, OwnerUserName);
            param.addParameter("@CurrHandlerUserName", SqlDbType.NVarChar, 100, CurrHandlerUserName);
            // The procedure's result sets fill ds.Tables in the order they are returned. The
            // index-based reads below depend on that order.
            DataSet ds = new DataSet();
            // A null Conn means the default DataSource connection is used.
            if (Conn != null)
            {
                DataSource.RunProc(Conn, "BPM_TaskQuery", param, ds);
            }
            else
            {
                DataSource.RunProc("BPM_TaskQuery", param, ds);
            }
            // BPM_TaskQuery must return exactly two result sets: the page rows, then the total
            // count in the first cell of the second set. Any other shape returns null, so callers
            // must check for null.
            if (ds.Tables.Count == 2)
            {
                
                // Tables[0] becomes the entity list, and the first cell of Tables[1], converted
                // with CNullToInt, becomes RecodeCount. The second set must hold at least one row,
                // because Rows[0] is read without a check. For example, PageSize 20 with a count
                // of 45 means a caller needs three pages.
                return new NSList<NSTaskEntity>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };
            }
            else return null;
        }

        /// <summary>
        /// Forwards with an empty DepartmentID. The next overload adds empty name filters and a
        /// null connection.
        /// </summary>
        public NSList<NSTaskEntity> WaringQueryHistory(string processName, string taskTitle, string taskState,
                        string serialNum, string ownerAccount, string currHandlerAccount,
                        string createDateBegin, string createDateEnd,
                        string finishDateBegin, string finishDateEnd, string nodeName,
                        string exceptAccount,
                        int BindType, int orderByType, int PageIndex, int PageSize)
        {

            return WaringQueryHistory(processName, taskTitle, taskState,
                                serialNum, ownerAccount, currHandlerAccount,
                                createDateBegin, createDateEnd,
                                finishDateBegin, finishDateEnd, nodeName,
                                exceptAccount,
                                BindType, orderByType, PageIndex, PageSize,"");

        }


        /// <summary>
        /// In the WaringQueryHistory full overload, Conn comes last, after the three name filters.
        /// In the QueryHistory full overload, Conn comes before them. Keep the two orders distinct
        /// when editing calls.
        /// </summary>
        public NSList<NSTaskEntity> WaringQueryHistory(string processName, string taskTitle, string taskState,
                               string serialNum, string ownerAccount, string currHandlerAccount,
                               string createDateBegin, string createDateEnd,
                               string finishDateBegin, string finishDateEnd, string nodeName,
                               string exceptAccount,
                               int BindType, int orderByType, int PageIndex, int PageSize, string DepartmentID)
        {


            return WaringQueryHistory(processName, taskTitle, taskState,
                                serialNum, ownerAccount, currHandlerAccount,
                                createDateBegin, createDateEnd,
                                finishDateBegin, finishDateEnd, nodeName,
                                exceptAccount,
                                BindType, orderByType, PageIndex, PageSize, DepartmentID, "", "", "",null);

        }

        public NSList<NSTaskEntity> WaringQueryHistory(string processName, string taskTitle, string taskState,
                               string serialNum, string ownerAccount, string currHandlerAccount,
                               string createDateBegin, string createDateEnd,
                               string finishDateBegin, string finishDateEnd, string nodeName,
                               string exceptAccount,
                               int BindType, int orderByType, int PageIndex, int PageSize, string DepartmentID,
                               string DepartmentName, string OwnerUserName, string CurrHandlerUserName, SqlConnection Conn)
        {

            // Unlike BPM_TaskQuery, this procedure is not sent IsMyHistoryOnly, OpUserID,
            // OpAccount or ExcludeHanding.
            ParameterList param = new ParameterList();
            // Each parameter here also appears in the QueryHistory list with the same name, SQL
            // type and length. A filter value therefore binds the same way for both procedures.
            param.addParameter("@PageIndex", SqlDbType.Int, 0, PageIndex);
            param.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            param.addParameter("@ProcessName", SqlDbType.NVarChar, 100, processName);
            param.addParameter("@Title", SqlDbType.NVarChar, 100, taskTitle);
            param.addParameter("@State", SqlDbType.VarChar, 10, taskState);
            param.addParameter("@SerialNum", SqlDbType.NVarChar, 100, serialNum);
            param.addParameter("@OwnerAccount", SqlDbType.NVarChar, 100, ownerAccount);
            param.addParameter("@CurrHandlerAccount", SqlDbType.NVarChar, 100, currHandlerAccount);
            param.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, createDateBegin);
            param.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, createDateEnd);
            param.addParameter("@FinishDateBegin", SqlDbType.VarChar, 20, finishDateBegin);
            param.addParameter("@FinishDateEnd", SqlDbType.VarChar, 20, finishDateEnd);
            param.addParameter("@NodeName", SqlDbType.NVarChar, 100, nodeName);
            param.addParameter("@OrderByType", SqlDbType.Int, 0, orderByType);
            param.addParameter("@ExceptAccount", SqlDbType.NVarChar, 100, exceptAccount);
            param.addParameter("@BindType", SqlDbType.Int, 100, BindType);
            param.addParameter("@DepartmentID", SqlDbType.NVarChar, 200, DepartmentID);

            param.addParameter("@DepartmentName", SqlDbType.NVarChar, 100, DepartmentName);
            param.addParameter("@OwnerUserName", SqlDbType.NVarChar, 100, OwnerUserName);
            param.addParameter("@CurrHandlerUserName", SqlDbType.NVarChar, 100, CurrHandlerUserName);
            DataSet ds = new DataSet();
            if (Conn != null)
            {
                DataSource.RunProc(Conn, "BPM_TaskQuery_WaringTask", param, ds);
            }
            else
            {
                DataSource.RunProc("BPM_TaskQuery_WaringTask", param, ds);
            }
            // This uses the same two-result-set contract as BPM_TaskQuery: page rows, then the
            // total count, or null for any other shape.
            if (ds.Tables.Count == 2)
            {

                return new NSList<NSTaskEntity>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };
            }
            else return null;
        }
        //根据taskIDs获得相关信息
        public NSList<NSTaskEntity> QueryByTaskIDs(string taskIDs)
        {
            // Only one leading and one trailing comma are removed before the IDs are cleaned.
            if (taskIDs.StartsWith(","))
            {
                // taskIDs must not be null, because StartsWith is called on it first. For example,
                // ",101,102," loses its leading comma here and its trailing comma below, giving
                // "101,102". ",,101" keeps one leading comma.
                taskIDs = taskIDs.Substring(1);
            }

            if (taskIDs.EndsWith(","))
            {
                // A lone "," becomes "" after the first test, so EndsWith sees an empty string,
                // nothing further is trimmed, and the query below is skipped.
                taskIDs = taskIDs.Substring(0, taskIDs.Length - 1);
            }
           

            // The table is created before the emptiness test, so the path that skips the query
            // still has an empty table to wrap.
            DataTable ret = new DataTable();

            // An empty list skips the query and returns an empty collection.
            if (!string.IsNullOrEmpty(taskIDs))
            {
                // The ID list goes into the SQL text itself, inside the IN clause, after passing
                // through NSBPMUtility.SafeIdList, rather than being bound as a parameter.
                // System_Users has no DBNameSql prefix and adds OwnerUserName through a left join,
                // so tasks without a user row are kept.
                string SQL = "select a.*,u.UserName as OwnerUserName from " + BPMDBSetting.DBNameSql + "BPMInstTasks a  with(nolock) left join  System_Users u  with(nolock) on a.OwnerAccount=u.Account " + " where a.TaskID in(" + NSBPMUtility.SafeIdList(taskIDs) + ")";

                // No parameters are bound. The cast on null selects the Query overload that takes
                // a ParameterList.
                DataSource.Query(SQL, (ParameterList)null, ret);
            }

            return new NSList<NSTaskEntity>(ret);
        }


        /// <summary>
        /// 预约阶段提醒
        /// </summary>
        public DataTable GetZxzgTixing(string Account, string bpmConn)
        {
            // Only tasks created in the last six months are included. The cutoff is compared as a
            // yyyy-MM-dd string, so a run on the 15th uses the 15th of the month six months
            // earlier.
            string BeginDate = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd");
            // Only unfinished human steps of running tasks in the listed complaint-type processes
            // are considered. They are matched on ExtRecipient rather than the step owner.
            string SQL = @" select a.TaskID,a.StepID,a.NodeName from BPMInstProcSteps a with(nolock) inner join BPMInstTasks b with(nolock) ON a.TaskID = b.TaskID where b.State='Running' and a.FinishAt is null  and a.HumanStep=1  and b.ProcessName in ('投诉单','意见单','其他单','表扬单','园区服务单','APP投诉单','鹰眼单') ";

            // Only the account and date filters are appended to the base SQL. ExtRecipient is
            // unqualified, so it must name a column in just one of the two joined tables, or SQL
            // Server rejects the query as ambiguous.
            string Where = SQL + " AND ExtRecipient=@Account and b.CreateAt >= @BeginDate ";
            ParameterList param = new ParameterList();
            param.addParameter("@Account", SqlDbType.NVarChar, 0, Account);
            param.addParameter("@BeginDate", SqlDbType.NVarChar, 10, BeginDate);
            DataTable dt_tixing = new DataTable();
            // bpmConn is a connection string. A new SqlConnection is built from it on every call
            // and handed to DataSource.Query. The query therefore runs in that connection's
            // database, which is why the table names here carry no DBNameSql prefix.
            SqlConnection con = new SqlConnection(bpmConn);
            DataSource.Query(con,Where, param, dt_tixing);

            // The result is one row per matching step, with the TaskID, StepID and NodeName
            // columns. It is returned as a raw DataTable, without being wrapped in an entity
            // collection.
            return dt_tixing;
        }


        //是否 是及时处理
        public string IsTimeliness(string TaskID)
        {
            #region 呼叫中心处理投诉  及时

            // A is the call-centre supervisor review step and B is a regional handling step after
            // it. The NOT EXISTS keeps only the first handling step after each A, because it
            // rejects any B that has an earlier handling step which also follows A. MAX takes the
            // longest of these gaps when the review ran more than once. DATEDIFF(HH) counts hour
            // boundaries crossed, so 10:59 to 11:01 counts as 1.
            string SQL = @"SELECT MAX(DATEDIFF(HH,a.FinishAt,b.FinishAt)) AS Hours  FROM "
                           + BPMDBSetting.DBNameSql +
                           @"BPMInstProcSteps A  with(nolock)  LEFT JOIN "
                           + BPMDBSetting.DBNameSql +
                           @"BPMInstProcSteps B  with(nolock) ON A.TaskID = B.TaskID  WHERE A.TaskID=@TaskID AND A.NodeName='呼叫中心主管审核'  AND b.NodeName='区域负责人处理' AND (B.StepID - A.StepID)>0 AND  NOT EXISTS(SELECT 1 FROM " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps D with(nolock)  WHERE D.NodeName='区域负责人处理' AND (D.StepID - B.StepID)<0 and D.TaskID = B.TaskID AND (D.StepID - A.StepID)>0) ";

            ParameterList param = new ParameterList();
            param.addParameter("@TaskID", SqlDbType.NVarChar, 0, TaskID);

            DataTable dt = new DataTable();
            // MAX ignores NULLs. A handling step that has no FinishAt yet makes DATEDIFF NULL and
            // adds nothing, so only finished pairs count toward Hours.
            DataSource.Query(SQL, param, dt);
            // I1 and I2 start at 0. Each is then set from its query's Hours cell through
            // CNullToDec, because that cell is NULL when no finished pair qualifies.
            decimal I1 = 0, I2 = 0;
            // An aggregate without GROUP BY always returns exactly one row, so this test passes
            // whenever the query runs. The Hours value in that row may still be NULL.
            if (dt.Rows.Count > 0)
            {
                I1 = PublicFuction.CNullToDec(dt.Rows[0]["Hours"]);
            }

            #endregion

            #region 回访不满意回退的及时处理

            // This covers supervisor revisit steps that were sent back with sysRecedeBack. B is
            // the first regional handling step after that revisit, with no other handling or
            // revisit step in between.
            string szzgfhsql = @"SELECT MAX(DATEDIFF(HH,a.FinishAt,b.FinishAt)) AS Hours  FROM "
                + BPMDBSetting.DBNameSql +
                @"BPMInstProcSteps A  with(nolock)  LEFT JOIN "
                + BPMDBSetting.DBNameSql +
                @"BPMInstProcSteps B  with(nolock) ON A.TaskID = B.TaskID  WHERE A.TaskID=@TaskID AND A.NodeName='呼叫中心主管审核回访' AND A.SelAction='sysRecedeBack'  AND b.NodeName='区域负责人处理' AND (B.StepID - A.StepID)>0 AND  NOT EXISTS(SELECT 1 FROM " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps D  with(nolock)  WHERE (D.NodeName='区域负责人处理' OR D.NodeName='呼叫中心主管审核回访') AND (D.StepID - B.StepID)<0 and D.TaskID = B.TaskID AND (D.StepID - A.StepID)>0) ";


            ParameterList paramszzgfh = new ParameterList();
            paramszzgfh.addParameter("@TaskID", SqlDbType.NVarChar, 0, TaskID);

            DataTable dtszzgfh = new DataTable();
            // Only revisit steps whose SelAction is sysRecedeBack can start a pair. If another
            // revisit step lies between A and B, B is rejected for that A.
            DataSource.Query(szzgfhsql, paramszzgfh, dtszzgfh);

            if (dtszzgfh.Rows.Count > 0)
            {
                I2 = PublicFuction.CNullToDec(dtszzgfh.Rows[0]["Hours"]);
            }
            // The slower of the two paths decides the result.
            if (I1 < I2)
            {
                // For example, 30 hours on the first path and 80 on the second sets I1 to 80,
                // which returns "2". With 30 and 50, I1 becomes 50 and the result is "1".
                I1 = I2;
            }

            #endregion


            // The result is "1" when within 72 counted hours and "2" otherwise. For example, 71
            // gives "1" and 72 gives "2".
            if (I1 < 72)
            {
                return "1";
            }
            else
                return "2";
        }

        //是否 是及时处理 预约
        public string IsTimelinessYY(string TaskID)
        {


            // This applies the same first-following-step rule to the submission step and the
            // branch-company handling step. The same 72-hour limit sets "1" or "2".
            string SQL = @"SELECT MAX(DATEDIFF(HH,a.FinishAt,b.FinishAt)) AS Hours  FROM "
                           + BPMDBSetting.DBNameSql +
                           @"BPMInstProcSteps A  with(nolock)  LEFT JOIN "
                           + BPMDBSetting.DBNameSql +
                           @"BPMInstProcSteps B  with(nolock) ON A.TaskID = B.TaskID  WHERE A.TaskID=@TaskID AND A.NodeName='送审'  AND b.NodeName='分子公司负责人处理' AND (B.StepID - A.StepID)>0 AND  NOT EXISTS(SELECT 1 FROM " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps D  with(nolock) WHERE D.NodeName='分子公司负责人处理' AND (D.StepID - B.StepID)<0 and D.TaskID = B.TaskID AND (D.StepID - A.StepID)>0) ";

            ParameterList param = new ParameterList();
            param.addParameter("@TaskID", SqlDbType.NVarChar, 0, TaskID);

            DataTable dt = new DataTable();
            // As in IsTimeliness, the single aggregate row has a NULL Hours value when no finished
            // handling step follows a submission step.
            DataSource.Query(SQL, param, dt);
            decimal I1 = 0;
            if (dt.Rows.Count > 0)
            {
                I1 = PublicFuction.CNullToDec(dt.Rows[0]["Hours"]);
            }
            // Hours counts hour boundaries crossed, not elapsed time. A submission finished at
            // 08:30 and handling finished at 08:10 three days later give 72, so the result is "2"
            // even though only 71 hours 40 minutes passed.
            if (I1 < 72)
            {
                return "1";
            }
            else
                return "2";
        }



        #region 移动端接口
        /// <summary>
        /// 获取当前所有流程
        /// </summary>
        public List<MobileProcessNameEntity> GetProcessNames(string account)
        {
            // Entries are added in the order the rows come back. GROUP BY alone does not promise a
            // sorted order, so callers should not assume the list is alphabetical.
            List<MobileProcessNameEntity> ret = new List<MobileProcessNameEntity>();
            // GROUP BY yields each process name once, across every task in the table.
            string naemSql = @"SELECT ProcessName FROM " + BPMDBSetting.DBNameSql + "BPMInstTasks GROUP BY ProcessName";
            DataTable dtProcessName = new DataTable();
            // The query has no parameters and no WHERE clause, so it returns each process name
            // found in BPMInstTasks, whatever its state.
            DataSource.Query(naemSql, (ParameterList)null, dtProcessName);
            if (dtProcessName != null && dtProcessName.Rows.Count > 0)
            {
                for (int i = 0; i < dtProcessName.Rows.Count; i++)
                {
                    MobileProcessNameEntity model = new MobileProcessNameEntity();
                    // DBNull.ToString returns an empty string, so a task with a NULL ProcessName
                    // yields one entry with an empty name instead of an exception.
                    model.ProcessName = dtProcessName.Rows[i]["ProcessName"].ToString();
                    ret.Add(model);
                }
            }
            // An empty table leaves the list empty, so the method returns an empty list and never
            // null.
            return ret;
        }
        #endregion
    }
}
