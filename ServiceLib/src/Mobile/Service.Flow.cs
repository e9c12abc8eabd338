/*
 * Mobile-side workflow helpers for service orders: each method builds a T-SQL text by
 * concatenating its arguments, many of them passed through ToSqlText or ToSqlNumber, and runs it
 * through DataSource, or hands the work to workflow classes. The query methods look up flow steps
 * and their actions by style catalog, precinct, step and optional flow or service type, and fall
 * back to flows with PrecinctID -1 when the specific search finds nothing. CreateService uses the
 * private lookups to insert a service row. It then starts a progress through StartFlow, gets the
 * step 1 Activity via GetActivity, performs the chosen action, and records the next step's users
 * and a transfer row, in that order. SystemUsers.UserID supplies the acting user throughout.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Web.Services.Protocols;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia.Entities.Workflow;
using BelleRia.Business.Workflow;
using BelleRia.Business;
using ServiceLib;
using ServiceLib.Entity;
using WorkFlowLib;

namespace ServiceLib.Mobile
{
	/// <summary>
	/// 事物处理相关服务
	/// </summary>
	public partial class Service : BelleRia.BusinessBase
	{
        /// <summary>
        /// 工单(Type=1)工单受理的操作对象设置
        /// </summary>
        /// <param name="FlowID">流程ID</param>
        /// <param name="ID">工单ID</param>
        /// <returns></returns>
        public DataTable GetOperatorSet(int FlowID, long ID)
        {
            DataTable dt = new DataTable();
            // Two statements run as one batch. The first copies the service's BackOrderUserID,
            // with spaces removed, into @backorderuser, and the second joins operator settings
            // against that list. Both sides are wrapped in commas before the LIKE so only whole
            // IDs match: for the list '5,12', ',5,12,' matches '%,12,%' but not '%,1,%'. A setting
            // with UserID -1 matches any service. Rows are limited to step 1 of FlowID and to
            // actions with ActionFlag 2 or 3. The result is empty when BackOrderUserID is null or
            // ID matches no service.
            string sql =
                @"  declare @backorderuser varchar(max)  select @backorderuser=replace(BackOrderUserID,' ','') from SR_Services where ID="
                + ID
                + @"  select  wsa.JumpStep ,s.UserID,sr.BackOrderUserID,wf.InterfaceID,s.DirectSupervisorUserID DirectSupervisor  from SR_Services sr   WITH(NOLOCK) inner  join SR_OperatorSetting  s   WITH(NOLOCK)    on  (s.UserID=-1 or ','+@backorderuser+',' like '%,'+cast(s.UserID as varchar(20))+',%')  inner join   WF_FlowStep wf  WITH(NOLOCK) on sr.FlowID=wf.FlowID   inner join WF_StepAction wsa  WITH(NOLOCK) on wf.FlowID=wsa.FlowId and wf.StepID=wsa.StepId   and wsa.ActionFlag in (2,3)     where  @backorderuser is not null and wf.FlowID="
                + (FlowID)
                + @"  and wf.StepID=1  and sr.ID=" + ID;
            // dt is created here and returned as passed, so callers get a table object rather than
            // null even when nothing matches.
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 工单受理 指定工单受理人
        /// </summary>
        /// <param name="ID">工单ID</param>
        /// <returns></returns>
        public long GetDepartmentUserID(long ID)
        {
            // Returned unchanged as 0 when the query yields no rows.
            long userid = 0;
            DataTable dt = new DataTable();
            // The SELECT runs only when the service has a BackOrderUserID and a reminder rule with
            // ChangeTargetType 2 matches the service's type and level; otherwise the batch returns
            // no rows. For each listed user it yields the UserID stored on that user's department,
            // unless that is the user themself, in which case it takes the parent department's
            // UserID. Example: user 7 in a department whose UserID is 7 gives the parent
            // department's UserID, or NULL if the LEFT JOIN finds no parent.
            string sql = @"  declare @backorderuser varchar(max)  select @backorderuser=replace(BackOrderUserID,' ','') from SR_Services where ID=" + ID + @"  IF @backorderuser is not null AND EXISTS (SELECT 1 FROM SR_Service_Remind sr WITH(NOLOCK)   INNER JOIN SR_Services s  WITH(NOLOCK)  ON  sr.ServiceTypeID=s.ServiceTypeID  and sr.ServiceLevelID=s.ServiceLevel WHERE sr.ChangeTargetType=2  AND S.ID=" + ID + " )  BEGIN   SELECT CASE when s3.UserID=su.UserID THEN s5.UserID ELSE s3.UserID END  FROM System_Users su  WITH(NOLOCK)  inner join System_Department s3  WITH(NOLOCK) on  su.DepartmentID=s3.DepartmentID  LEFT JOIN System_Department s5 WITH(NOLOCK) on  s3.FatherDepartmentID=s5.DepartmentID  WHERE (su.UserID=-1 or ','+@backorderuser+',' like '%,'+cast(su.UserID as varchar(20))+',%')  end ";
            DataSource.Query(sql, null, dt);
            // Only the first row is used; with several listed users, no ORDER BY fixes which one
            // comes first.
            if (dt.Rows.Count > 0)
            {
                 userid = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return userid;
        }
        /// <summary>
        /// 更新是否升级到的工单方式
        /// </summary>
        /// <param name="ID"></param>
        public void UpdateOldService(long ID)
        {
            // IsToUpgrade and ServiceState change in one statement, so they are written together;
            // an ID with no row simply updates nothing.
            string sql = "Update SR_Services " + " Set " + "IsToUpgrade=1" + ", ServiceState=8 " + " Where " + "ID="+ID;
            DataSource.Execute(sql,null);
        }
        /// <summary>
        /// 更新反馈次数
        /// </summary>
        /// <param name="ID"></param>
        public void UpdateFeedBackCount(long ID)
        {
            // The increment happens inside the UPDATE rather than as a read and write-back in C#,
            // so each call adds one to whatever count is stored at that moment.
            string sql = "Update SR_Services " + " Set " + "FeedBackCount=FeedBackCount+1 " + " Where " + "ID=" + ID;
            DataSource.Execute(sql, null);
        }
        /// <summary>
        /// 更新WF_MainProgress中的标题
        /// </summary>
        /// <param name="ID">主键</param>
        /// <param name="title">标题</param>
        public void UpdateMainProgressTitle(long ID, string title)
        {
            // The title is quote-escaped by ToSqlText. The match is on BusinessID, so every main
            // progress row whose BusinessID equals ID receives the same title.
            string sql = "Update WF_MainProgress " + " Set " + "title='" + ToSqlText(title) + "' " + " Where " + "BusinessID=" + ID;
            DataSource.Execute(sql, null);
        }
		public ReturnCode SetFileID(long FileID, string Condtion)
		{
			// Links uploaded files to FileID, touching only rows that the current user created,
			// whose URL contains Condtion and whose FileID is still 0 or less, so files already
			// linked keep their FileID. An empty Condtion yields LIKE '%%', which matches every
			// URL among that user's unlinked files. The ReturnCode from Execute is passed back as
			// is.
			string sql = "Update System_File With(ROWLOCK)" + " Set FileID=" + FileID + " Where CreateUserID=" + SystemUsers.UserID + " and URL like '%"+ToSqlText(Condtion)+"%' and "+"  FileID<=0";
			return DataSource.Execute(sql,null);
		}
        /// <summary>
        /// 获取后续步骤操作人
        /// </summary>
        /// <param name="StyleID">一级风格ID</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="Actionid">操作ID</param>
        /// <param name="Stepid">步骤ID</param>
        /// <param name="FlowID">流程ID</param>
        /// <param name="ServiceTypeID">事务分类ID</param>
        ///  <returns></returns>
        public DataTable GetNextProcessUser(string StyleID, string PrecinctID, string Actionid, string Stepid, string FlowID, string ServiceTypeID)
        {
            DataTable dt = new DataTable();
            // StyleID is escaped as text, while PrecinctID and Stepid become numbers. Actionid
            // keeps its raw form because it is compared with "0" below and converted only where it
            // enters the SQL.
            StyleID = ToSqlText(StyleID);
            PrecinctID = ToSqlNumber(PrecinctID);
            Stepid = ToSqlNumber(Stepid);
            // Holds an optional extra filter on w.FlowId; it stays empty unless the service type
            // has a flow configured.
            string FlowId = string.Empty;           
            // A ServiceTypeID that is missing, non-numeric or 0 skips the lookup, and a type row
            // whose FlowId is 0 or less also leaves the filter empty. Example: type 9 with FlowId
            // 40 appends " and w.FlowId=40" to each precinct-based query.
            if (PublicFuction.CNullToInt64(ServiceTypeID) > 0)
            {
                DataTable dtFlow = new DataTable();
                string sql = "select FlowId from SR_ServiceType  WITH(NOLOCK) where ServiceTypeID=" + ToSqlNumber(ServiceTypeID);
                DataSource.Query(sql,null,dtFlow);
                if (dtFlow != null && dtFlow.Rows.Count > 0 && PublicFuction.CNullToInt64(dtFlow.Rows[0]["FlowId"]) > 0)
                {
                    FlowId = " and w.FlowId=" + dtFlow.Rows[0]["FlowId"].ToString();
                }
            }
           
            // Default query: in-use flows of the style catalog and precinct, restricted to one
            // action of step Stepid. The catalog literal ends with a space; SQL Server ignores
            // trailing spaces when comparing strings with =, so 'W ' still matches 'W'.
            string sqlNew = @"select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w  WITH(NOLOCK)  ,WF_StepAction wfs WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and w.IsUsing=1  and ss.StyleCatalog='" + StyleID + @" 'and  w.PrecinctID =" + PrecinctID + " and actionid=" + ToSqlNumber(Actionid) + " and wf.StepID=" + Stepid+FlowId;
            // Actionid "0" lists every action of the step instead of one. It also excludes any
            // flow in which some step's comma-separated InterfaceID contains 21; the surrounding
            // commas keep 121 or 210 from matching.
            if (Actionid == "0")//默认为操作
            {
                sqlNew = @"select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w WITH(NOLOCK)   ,WF_StepAction wfs  WITH(NOLOCK)  where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and w.IsUsing=1  and wfs.FlowId not in (select FlowID from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')  and ss.StyleCatalog='" + StyleID + @" 'and  w.PrecinctID =" + PrecinctID + " and wf.StepID=" + Stepid+FlowId;
            }

            // FlowID "0" means no flow was chosen, so the flow is found by precinct; any other
            // value goes straight to that flow.
            if (FlowID == "0")
            {
                DataSource.Query(sqlNew, null, dt);
                
                // Fallback: when the precinct has no matching flow, the same search is repeated
                // against flows whose PrecinctID is -1, keeping the action choice and the
                // service-type filter. Example: precinct 15 with no in-use flow for the style
                // falls through to the -1 rows.
                if (dt == null || dt.Rows.Count == 0)
                {
                    if (Actionid == "0")
                    {
                        sqlNew = @"select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w WITH(NOLOCK)   ,WF_StepAction wfs  WITH(NOLOCK)  where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and w.IsUsing=1  and wfs.FlowId not in (select FlowID from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')  and ss.StyleCatalog='" + StyleID + @" '  and wf.StepID=" + Stepid + @" and w.PrecinctID ='-1'" + FlowId;
                    }
                    else
                    {
                        sqlNew = @"select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w  ,WF_StepAction wfs WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and w.IsUsing=1  and ss.StyleCatalog='" + StyleID + @" '  and actionid=" + ToSqlNumber(Actionid) + " and wf.StepID=" + Stepid + @" and w.PrecinctID ='-1'" + FlowId;
                    }
                    // dt is reused; the first query left it without rows, so afterwards it holds
                    // only the fallback's rows.
                    DataSource.Query(sqlNew, null, dt);
                }
            }
            else
            {
                // An explicit FlowID ignores precinct, IsUsing and the service-type filter, so
                // this query also returns actions of a flow whose IsUsing is not 1.
                sqlNew = @"select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w  WITH(NOLOCK)  ,WF_StepAction wfs WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and ss.StyleCatalog='" + StyleID + @" '  and actionid=" + ToSqlNumber(Actionid) + " and wf.StepID=" + Stepid+"and wfs.FlowId="+ToSqlNumber(FlowID);
                DataSource.Query(sqlNew, null, dt);
            }

            // Each row describes one action of the step: its flow, action ID and name, type, flag
            // and jump target, plus the step's interface, user-assignment and step flag settings.
            return dt;
        }
        /// <summary>
        /// Works like GetNextProcessUser, but instead of one chosen action it returns every action
        /// of the step whose ActionFlag is 2, 3 or 5, together with the flow's GroupHouseId.
        /// </summary>
        public DataTable GetFlowAndJumpStep(string StyleID, string PrecinctID, string Stepid, string FlowID, string ServiceTypeID)
        {
            DataTable dt = new DataTable();
            StyleID = ToSqlText(StyleID);
            PrecinctID = ToSqlNumber(PrecinctID);
            Stepid = ToSqlNumber(Stepid);
            // The base query has no precinct filter of its own; one is added only in the
            // ServiceTypeID branch below. Flows whose steps carry interface 21 are excluded here
            // and in the fallback.
            string sqlNew = @"select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag,w.GroupHouseId  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w WITH(NOLOCK)   ,WF_StepAction wfs WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID and (wfs.ActionFlag=2 or wfs.ActionFlag=3 or wfs.ActionFlag=5) and wfs.FlowId not in (select FlowID from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%')  and w.IsUsing=1  and ss.StyleCatalog='" + StyleID + @"' and wf.StepID=" + Stepid;

            // This is a string comparison, so only the exact text "0" skips the branch; an empty
            // ServiceTypeID still runs the lookup, where ToSqlNumber turns it into 0. When the
            // type has a flow, the search pins that flow; otherwise it narrows to the precinct.
            // With ServiceTypeID "0" neither filter nor the ORDER BY is added, so the first query
            // can return flows of any precinct.
            if (ServiceTypeID != "0")
            {
                DataTable dtFlow = new DataTable();
                string sql = "select FlowId from SR_ServiceType  WITH(NOLOCK) where ServiceTypeID=" + ToSqlNumber(ServiceTypeID);
                DataSource.Query(sql, null, dtFlow);
                if (dtFlow != null && dtFlow.Rows.Count > 0 && PublicFuction.CNullToInt64(dtFlow.Rows[0]["FlowId"]) > 0)
                {
                    sqlNew += " and w.FlowID=" + dtFlow.Rows[0]["FlowId"];
                }
                else
                {
                    sqlNew += " and w.PrecinctID =" + PrecinctID;
                }                
                sqlNew += " order by wfs.FlowId desc";
            }

            // This is the same two-stage search as in GetNextProcessUser: run the built query, and
            // if it returns nothing, fall back to PrecinctID -1 flows ordered by FlowId
            // descending. The fallback drops the service-type flow filter.
            if (FlowID == "0")
            {
                DataSource.Query(sqlNew, null, dt);
                
                if (dt == null || dt.Rows.Count == 0)
                {

                    sqlNew = @"select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag,w.GroupHouseId  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w WITH(NOLOCK)   ,WF_StepAction wfs  WITH(NOLOCK)  where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID and (wfs.ActionFlag=2 or wfs.ActionFlag=3 or wfs.ActionFlag=5) and wfs.FlowId not in (select FlowID from WF_FlowStep WITH(NOLOCK)  where ','+InterfaceID+',' like '%,21,%')  and w.IsUsing=1  and w.PrecinctID ='-1' and ss.StyleCatalog='" + StyleID + @" '  and wf.StepID=" + Stepid + " order by wfs.FlowId desc";
                    DataSource.Query(sqlNew, null, dt);
                }
            }
            else
            {
                // An explicit flow is filtered only by style, step, action flag and FlowID,
                // without the IsUsing check or the interface exclusion.
                sqlNew = @"select wfs.FlowId,wfs.StepId,wfs.ActionId,wfs.ActionName,wf.InterfaceID ,  wfs.ActionType,wfs.ActionFlag,wfs.JumpStep,wf.FixStepUserWay,wf.StepFlag,w.GroupHouseId  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss WITH(NOLOCK) ,WF_Flow w  WITH(NOLOCK)  ,WF_StepAction wfs  WITH(NOLOCK)  where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID and (wfs.ActionFlag=2 or wfs.ActionFlag=3 or wfs.ActionFlag=5) and ss.StyleCatalog='" + StyleID + @" '  and wf.StepID=" + Stepid + "and wfs.FlowId=" + ToSqlNumber(FlowID) + " order by wfs.FlowId desc";
                DataSource.Query(sqlNew, null, dt);
            }
                           
            return dt;
        }
        public DataTable GetFlowAndJumpStep2(string FlowID)
        {
            DataTable dt = new DataTable();
            // Returns the step 1 actions of one flow, each with its jump target and the flow's
            // StyleID. There is no IsUsing or action-flag filter, so every action of the first
            // step appears.
            string sqlNew = @"select wfs.FlowId,wf.InterfaceID ,  wfs.JumpStep,ss.StyleID  from WF_FlowStep wf WITH(NOLOCK) ,System_Style ss,WF_Flow w  WITH(NOLOCK)  ,WF_StepAction wfs  WITH(NOLOCK)   where ss.StyleID=w.StyleID and w.FlowID=wf.FlowID and wfs.FlowId=w.FlowID and   wfs.StepId=wf.StepID  and wf.StepID=1 and wfs.FlowId="+ToSqlNumber(FlowID);
            
                DataSource.Query(sqlNew, null, dt);

            return dt;
        }
        /// <summary>
        /// 获取默认流程对应的后续操作人
        /// </summary>
        /// <param name="FlowID">流程ID</param>
        /// <param name="StepID">步骤ID</param>
        /// <param name="CustomerRoomID">房间ID数组（半角逗号分隔）</param>
        /// <returns></returns>
        public DataTable GetALLProcessUser(string FlowID,string StepID,string CustomerRoomID,string Precinctid)
        {
            DataTable dt = new DataTable();
            // The table created above is replaced by the one BindHouseUser returns, so the result
            // is exactly what WorkFlowStepUser produces for these precinct, room, flow and step
            // arguments.
            dt=new WorkFlowStepUser().BindHouseUser(Precinctid,CustomerRoomID, FlowID, StepID);
            return dt;        
        }
        /// <summary>
        /// 查询可以撤销的流程步骤记录
        /// </summary>
        /// <param name="Flowid"></param>
        /// <param name="ProgressID"></param>
        /// <param name="CurrentStep"></param>
        /// <returns></returns>
        public DataTable GetAllInterfaceIDByCurrentStep(int Flowid, int ProgressID, int CurrentStep)
        {
            string sql;
            // The subquery finds the earliest sub-progress of this progress that sits at
            // CurrentStep. The outer query returns that one and every earlier sub-progress, newest
            // first. Example: sub-progresses 10 (step 1), 11 (step 2), 12 (step 3) and 13 (step 2)
            // with CurrentStep 2 give 11 and then 10. If the progress never reached CurrentStep,
            // the subquery yields NULL, the comparison is never true and the table is empty.
            sql = " select distinct SubProgressID, wf.StepId,InterfaceID ,stepflag  from WF_FlowStep  wf  WITH(NOLOCK) ,   WF_SubProgress ws  WITH(NOLOCK) "
                  + "  where wf.FlowID="+Flowid+"  and ProgressID="+ProgressID+"  and wf.FlowID=ws.FlowID and wf.StepID=ws.StepID  and ws.SubProgressID <=(select top 1 SubProgressID from WF_SubProgress where "
                  + " FlowID="+Flowid+"  and ProgressID="+ProgressID+" and StepID="+CurrentStep+" order by  SubProgressID asc)  order by ws.SubProgressID desc";
            
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        public void doFlowAction(ref ServiceEntity Info)
        {
           // Advances a service one step. The action configured for its current step is carried
           // out on the latest sub-progress of that step, and then Info.CurrentStep moves to the
           // action's JumpStep, which the caller sees through ref.
           FlowStep step =GetAction(Info.FlowID,Info.CurrentStep);
           Activity aty= GetActivity(Info.ProgressID,Info.FlowID,Info.CurrentStep);
            // A sub-progress newly built by GetActivity has no stored row yet. Saving first gives
            // it one, and read then reloads the activity before doAction runs on it.
            if (!aty.IsPersistent)
            {
                 aty.save();
            }
            aty.read();
            BelleRia.Entities.EInformation infor= new BelleRia.Entities.EInformation();
            // The format string has one placeholder, so the advice text is the action name alone.
            infor.Advice = string.Format("{0}",step.ActionName,step.JumpStepName);                       
            infor.UserId = SystemUsers.UserID;
            aty.CurrProgress.doAction(aty, PublicFuction.CNullToInt(step.ActionID), infor);
            // This is set after doAction, so the step stored in Info changes only when the action
            // call returns without throwing.
            Info.CurrentStep = step.JumpStep;          
        }
        public  ReturnCode CreateService(long precinctID,long customerID,long customerRoomID,string name,string phone,string address,string content,int site,string styleID,long photoAnnexID, string ActionName, string BindUsers, string ActionID, long NextStepID)
        {
            // Result codes: 100 for success, -3 when no flow template exists for the style, user
            // and precinct, -1 when the insert fails, and -2 when starting the flow or performing
            // the action throws, with the exception message in Summary.
            ReturnCode res = new ReturnCode();
            res.Code = 100;
            ServiceLib.Service ser = new ServiceLib.Service();
            // A positive customerID uses type "1"; otherwise the customer type comes from the
            // parameter table via GetCustomerTypeID.
            string customerTypeID = customerID > 0 ? "1" : GetCustomerTypeID(); //选择的是业主，那么客户类型ID随意选择1，如果是3000机构需要其他类型（默认指定）
            // GetServiceTypeID throws when no type exists. This call is outside the try below, so
            // that exception reaches the caller instead of becoming a result code.
            int serviceTypeID = GetServiceTypeID(styleID,site);
            string serviceLevelID = GetServiceLevel(styleID);           
            // The flow title is the content cut to 140 characters by ToShortString; the record's
            // short content passed to add is cut to 50.
            string pContent = StringExtend.ToShortString(content, 140);
            int flowID = GetDefaultFlowID(styleID, SystemUsers.UserID,precinctID);           
            // Checked before the insert, so a missing template returns -3 without calling add.
            if (flowID <= 0)
            {
            	res.Code = -3;
            	res.Summary = "找不到当前项目对应的流程模版，请联系管理员！";
            	return res;
            }
            long stepID = 1;//默认创建
            // Inserts the service row, passing fixed 1900-01-01 values for two date arguments. The
            // new ID comes back in result, and a value of 0 or less counts as failure.
            long result = ser.add(precinctID,customerID.ToString(),customerTypeID,name,customerRoomID.ToString(),address,name,phone,address,"","",serviceTypeID, serviceLevelID,"5",StringExtend.ToShortString(content,50),content,new DateTime(1900,1,1),new DateTime(1900,1,1),DateTimeExtend.ToSqlDateTime(DateTime.Now),PublicFuction.CNullToInt( SystemUsers.UserID),0,"","",0,"0","0",DateTime.Now,PublicFuction.CNullToInt( SystemUsers.UserID),"","1","",flowID.ToString(),"","");
            if(result > 0)
            {
                 // Fields not covered by add are written in a second update keyed by the new ID.
                 // ReportPhoto is included only when photoAnnexID is positive, and NWCode is
                 // always the fixed "2520".
                 Hashtable ht=new Hashtable();
                 ht.Add("Site", site);//受理地址
                 ht.Add("NWCode", "2520");//网络类型暂时默认
                 if(photoAnnexID > 0)
                 {
                      ht.Add("ReportPhoto",photoAnnexID);//[事由手机图片]附件关联
                 }
                 new ServiceLib.Service().UpdateService(result,ht);
            }
            else
            {
            	res.Code = -1;
            	res.Summary = "创建失败，数据异常，请联系管理员！";
            	
            }
            // Flow handling runs only when the insert succeeded. If any call inside the try
            // throws, Code becomes -2 and the calls after the failing one are skipped.
            if (res.Code > 0)
            {
            	//处理流程
            	try
            	{
            		//第一步：启动流程，创建主线进度
            		int progressID = StartFlow(flowID.ToString(), result, pContent);
            		// Loads the latest step 1 sub-progress of the new progress, or builds one; as
            		// in doFlowAction, a new one is saved before read.
            		Activity activity = GetActivity(progressID, flowID, stepID);
            		if (!activity.IsPersistent)
            			activity.save();
            		activity.read();
            		BelleRia.Entities.EInformation information = new BelleRia.Entities.EInformation();
            		information.Advice = ActionName;
            		information.UserId = PublicFuction.CNullToInt64(SystemUsers.UserID.ToString());
            		// Performs the caller-chosen ActionID, parsed with CStrToInt64, instead of
            		// looking the action up as doFlowAction does. Next-step users and the transfer
            		// record are then written, both keyed by progressID; the transfer uses the
            		// SubProgressID of the activity that just acted.
            		activity.CurrProgress.doAction(activity, PublicFuction.CStrToInt64(ActionID), information);
            		//第二步：把流程操作人写入流程表
                    new WorkFlow().WF_ProgressUserInsert(progressID, flowID, NextStepID, BindUsers);//添加下一步操作人
            		//第三步：在流程迁移表里插入流转记录
                    new WorkFlowSubTransfer().WF_WorkFlowTransfer(progressID, activity.Info.SubProgressID, flowID, "");
            	}
            	catch(Exception e)
            	{
            		res.Code = -2;
                	res.Summary = "创建失败,流程异常,原因:"+e.Message;
            	}
            }
           	return res;
        }
        public static Activity GetActivity(long ProgressID, long FlowID, long StepID)
        {
            string condition;
            string orderCondition;
            // The query filters on progress, flow and step and orders by subProgressID descending,
            // so the object returned is the most recent sub-progress when the step was visited
            // more than once.
            condition = "ProgressID=" + ProgressID + " and FlowID=" + FlowID + " and StepID=" + StepID;
            orderCondition = "ProgressID,subProgressID DESC";
            ESubProgress eBeginProgress = Runtime.GetFactory().GetObject(typeof(ESubProgress), condition, orderCondition) as ESubProgress;
            // With no sub-progress yet, a new unsaved entity starts now with Wait status and the
            // current session user. Callers check IsPersistent and save it.
            if (eBeginProgress == null)
            {
                eBeginProgress = new ESubProgress();
                //新建对象                     
                eBeginProgress.ProgressID = ProgressID;
                eBeginProgress.FlowID = FlowID;
                eBeginProgress.StepID = StepID;
                eBeginProgress.StartDate = DateTime.Now;
                eBeginProgress.OperatorStatus = (int)OperatorStatusType.Wait;
                eBeginProgress.UserID = PublicFuction.CNullToInt64(SystemUsers.UserID);
            }
            Activity activity = new Activity(eBeginProgress);
            return activity;
        }
        /// <summary>
        /// Same lookup as the overload above; the only difference is that a newly built
        /// sub-progress takes its UserID from userid instead of the session user.
        /// </summary>
        public static Activity GetActivity(long ProgressID, long FlowID, long StepID, string userid)
        {
            string condition;
            string orderCondition;
            condition = "ProgressID=" + ProgressID + " and FlowID=" + FlowID + " and StepID=" + StepID;
            orderCondition = "ProgressID,subProgressID DESC";
            ESubProgress eBeginProgress = Runtime.GetFactory().GetObject(typeof(ESubProgress), condition, orderCondition) as ESubProgress;
            if (eBeginProgress == null)
            {
                eBeginProgress = new ESubProgress();
                //新建对象                     
                eBeginProgress.ProgressID = ProgressID;
                eBeginProgress.FlowID = FlowID;
                eBeginProgress.StepID = StepID;
                eBeginProgress.StartDate = DateTime.Now;
                eBeginProgress.OperatorStatus = (int)OperatorStatusType.Wait;
                eBeginProgress.UserID = PublicFuction.CNullToInt64(userid);
            }
            Activity activity = new Activity(eBeginProgress);
            return activity;
        }
        public int start2(string flowId, string businessId, string userId, string title,long stepid)
        {
            // The main progress starts in Run status with CurrentStep set to stepid.
            Progress progress = new Progress(new BelleRia.Entities.Workflow.EMainProgress()
            {
                FlowID = PublicFuction.CNullToInt64(flowId),
                BusinessID = PublicFuction.CNullToInt64(businessId),
                Writer = PublicFuction.CNullToInt64(userId),
                Title = title,
                ProgressStatus = (int)ProgressStatusType.Run,
                CurrentStep = stepid,//起始步骤
            });
            try
            {
                // Saving first gives progress.Info its ProgressID, which the sub-progress needs.
                // The sub-progress is placed at the flow's BeginStep, not at stepid, with
                // OperatorStatus 3 and the writer as its user.
                progress.save();
                ESubProgress eSubProgress = new ESubProgress();

                eSubProgress.ProgressID = progress.Info.ProgressID;
                eSubProgress.FlowID = progress.Info.FlowID;
                eSubProgress.StepID = progress.CurrFlow.BeginStep.Info.StepID;
                eSubProgress.OperatorStatus = 3;
                eSubProgress.UserID = progress.Info.Writer;

                Activity activity = new Activity(eSubProgress);
                activity.save();
                // ProgressID is narrowed from long to int for the return value.
                return (int)progress.Info.ProgressID;
            }
            catch
            {
                // Any failure in saving or in building the activity returns -100 in place of an
                // ID; a main progress saved before the failure is not removed here.
                return -100;
            }
        }
        /// <summary>
        /// This variant of StartFlow uses the local start2, so the main progress records stepid as
        /// its current step. In both variants the creating user is then registered as operator of
        /// step 1.
        /// </summary>
        private int StartFlowNew(string FlowID, long BusinessID, string title, long stepid)
        {
            WorkFlow flow = new WorkFlow();
            //创建一个新进度
            int progressID = start2(FlowID, BusinessID.ToString(), SystemUsers.UserID.ToString(), title, stepid);
            flow.WF_ProgressUserInsert(progressID, long.Parse(FlowID), 1,SystemUsers.UserID.ToString());
            return progressID;
        }
        /// <summary>
        /// Starts the flow via WorkFlow.start2 and registers the current user for step 1.
        /// long.Parse throws on a non-numeric FlowID; CreateService passes the text of an int.
        /// </summary>
        private int StartFlow(string FlowID, long BusinessID, string title)
        {
            WorkFlow flow = new WorkFlow();
            //创建一个新进度
            int progressID = flow.start2(FlowID, BusinessID.ToString(), SystemUsers.UserID.ToString(), title);
            flow.WF_ProgressUserInsert(progressID, long.Parse(FlowID), 1, SystemUsers.UserID.ToString());
            return progressID;
        }

        

        /// <summary>
        /// 获取默认服务等级
        /// </summary>
        /// <returns>服务等级</returns>
        private string GetServiceLevel(string styleID)
        {
        	// Takes the first LevelID for the style in the column's sort order, and returns ""
        	// when the style has none.
        	string sql = "SELECT LevelID "
						+ " From "+ " SR_ServiceLevel Where StyleID IN('"+ToSqlText(styleID)+"') "
						+ " Order By LevelID ";
        	DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);
            string vlaue = "";
            if (dt.Rows.Count > 0)
            {
                vlaue = dt.Rows[0]["LevelID"].ToString();
            }
            return vlaue;
        }
        private int GetServiceTypeID(string styleID,int site)
        {
        	System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
        	sbSql.AppendLine(" DECLARE @ServiceTypeID INT");
            // The batch tries up to three sources in turn, each guarded by a check that
            // @ServiceTypeID is still NULL or 0. For style W at site 1 it first tries a type with
            // a fixed name. Next, for W, 8, J and K, it tries the type named by
            // getParamValue("60200009", n) for n from 1 to 4. Finally it takes any type of the
            // style, ordered by LayerID and ServiceTypeID. ToUpper makes "w" match "W", and
            // styleID must not be null.
            if ("W".Equals(styleID.ToUpper()) && site == 1)
            {
                sbSql.Append(" SELECT @ServiceTypeID = ServiceTypeID  From "+ " SR_ServiceType Where StyleID='W' and ServiceTypeName='公共维修'");
            }
        	sbSql.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
        	sbSql.AppendLine("Begin");
        	switch(styleID.ToUpper())
        	{
        		case "W":////维修
                    sbSql.AppendLine("SELECT @ServiceTypeID = A.ServiceTypeID "+ " From "+ " SR_ServiceType A "+ " WITH(NOLOCK) Where 1=1 " + "And A.StyleID='W' " + "And A.ServiceTypeName='"+PublicFuction.CStrToSqlStr(new SystemParamValue().getParamValue("60200009","1"))+"' " );
        		break;
        		case "8":
                    sbSql.AppendLine(" SELECT @ServiceTypeID =A.ServiceTypeID "+ " From "+ " SR_ServiceType A "+ " WITH(NOLOCK) Where 1=1 " + "And A.StyleID='8' " + "And A.ServiceTypeName='"+PublicFuction.CStrToSqlStr(new SystemParamValue().getParamValue("60200009","2"))+"'");
        		break;
        		case "J":
                    sbSql.AppendLine("SELECT @ServiceTypeID = A.ServiceTypeID " + " From " + " SR_ServiceType A " + " WITH(NOLOCK) Where 1=1 " + " And A.StyleID='J' " + "And A.ServiceTypeName='" + PublicFuction.CStrToSqlStr(new SystemParamValue().getParamValue("60200009", "3")) + "'");
        		break;
                case "K":
                sbSql.AppendLine(" SELECT @ServiceTypeID = A.ServiceTypeID "+ " From "+ " SR_ServiceType A "+ " WITH(NOLOCK) Where 1=1 " + "And A.StyleID='K' " + "And A.ServiceTypeName='"+PublicFuction.CStrToSqlStr(new SystemParamValue().getParamValue("60200009","4"))+"'" );
        		break;
        	}
        	sbSql.AppendLine("End");
        	
            sbSql.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
        	sbSql.AppendLine(" BEGIN");
            sbSql.AppendLine(" \tSELECT @ServiceTypeID = ServiceTypeID  From "+ " SR_ServiceType " + " WITH(NOLOCK) Where StyleID='" + ToSqlText(styleID) + "'"+ " order by LayerID,ServiceTypeID");
            sbSql.AppendLine(" END");
            sbSql.AppendLine(" SELECT @ServiceTypeID AS ServiceTypeID");
            
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(),null, dt);
            int vlaue = 0;
            if (dt.Rows.Count > 0)
            {
            	vlaue = PublicFuction.CNullToInt(dt.Rows[0]["ServiceTypeID"]);
            }
            // The value is converted with CNullToInt, and 0 after conversion means no type was
            // found. The exception text names the flow title so the user can tell which category
            // setting is missing.
            if(vlaue == 0)
            {
            	throw(new Exception(string.Format("{0}事务还没设置分类，请到设置中心->事务设置-事分分类设置中设置{0}分类!",ServiceLib.Service.getflowTitle(styleID))));
            }
            return vlaue;
        }
        private string GetCustomerTypeID()
        {
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // Looks up the customer type in parameter type 3055: first the value with the fixed
            // name, then any value of that type if the first lookup left NULL or 0. The variable
            // is named ServiceTypeID but holds this parameter value.
            sbSql.AppendLine(" DECLARE @ServiceTypeID INT ");
            sbSql.AppendLine(" SELECT @ServiceTypeID = ParamValue "+ " From "+ " dbo.System_ParamValue  WITH(NOLOCK) WHERE ParamTypeID='3055' and ParamValueName='其他'");
            sbSql.AppendLine(" IF(IsNull(@ServiceTypeID,0)=0)");
            sbSql.AppendLine(" BEGIN");
            sbSql.AppendLine(" \tSELECT @ServiceTypeID = ParamValue "+ " From "+ " dbo.System_ParamValue  WITH(NOLOCK) WHERE ParamTypeID='3055' \t");
            sbSql.AppendLine(" END");
            sbSql.AppendLine(" SELECT @ServiceTypeID AS ServiceTypeID");
            sbSql.AppendLine(" ");

            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            string vlaue = "";
            if (dt.Rows.Count > 0)
            {
                vlaue = PublicFuction.CNullToStr(dt.Rows[0]["ServiceTypeID"]);
            }
            else
            {
                vlaue = "4";
            }
            return vlaue;
        }
        /// <summary>
        /// 获取默认流程
        /// </summary>
        /// <param name="StyleID">风格ID</param>
        /// <returns></returns>
        private int GetDefaultFlowID(string StyleID,long CreateUserID,long precinctID)
        {
            // Hands the lookup to ServiceLib.Service.FindDefaultFlowID; CreateService treats a
            // result of 0 or less as no template.
            int result = 0;
            ServiceLib.Service service =new ServiceLib.Service();
            result = service.FindDefaultFlowID(StyleID, CreateUserID,precinctID);
            return result;
        }
           
        //与sev业务报表相关的web服务
        public DataTable GetServiceReport(Hashtable ht)
        {
            DataTable dt=new DataTable();
            try
            {
                // Each Hashtable entry becomes a VarChar(2000) parameter, with the key as its name
                // and the value passed through CStrToSqlStr. The session's UserID is added as
                // BigInt @UserID before the procedure runs.
                ParameterList pars = new ParameterList();
                System.Collections.IDictionaryEnumerator en = ht.GetEnumerator();
                while (en.MoveNext())
                {
                    pars.addParameter(en.Key.ToString(), System.Data.SqlDbType.VarChar, 2000, PublicFuction.CStrToSqlStr(en.Value.ToString()));
                }
                pars.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("Services_MonthBind_Mobile", pars, dt);
                return dt;
            }
            catch
            {
                // Any exception, such as a missing session UserID or a null value in ht, returns
                // dt as it stands, empty or partly filled, instead of propagating.
                return dt;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string ToSqlText(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal: O'Neil
            // becomes O''Neil, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 转换为SQL数值，无效时为0
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            // TryParse leaves 0 on failure, so null, "" or "12a" all give "0", while "42" gives
            // "42". The result is always an integer's digits with an optional minus sign.
            long number;
            long.TryParse(value, out number);
            return number.ToString();
        }
	}
}
