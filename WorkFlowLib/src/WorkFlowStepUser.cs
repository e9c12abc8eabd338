/*
 * Reads and maintains the handler settings in WF_StepUser, which tie a workflow step (FlowID,
 * StepID) either to one user (UserType 0) or to a position value from System_ParamValue (UserType
 * 1) with a range flag. The lookups turn UserID into a display name, choosing the source table by
 * UserType. BindUser and BindHouseUser choose the next step's candidates through chains of
 * queries, where later queries depend on whether earlier ones returned rows. Writes go through
 * BusinessBase: conditions or parameters are queued on base.Parameters first and then applied by
 * submit, so every add call must come before its submit.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Text;
using System.Globalization;

namespace WorkFlowLib
{
    /// <summary>
    /// 名称：处理人设置
    /// </summary>
    public class WorkFlowStepUser : BusinessBase
	{
		/// <summary>
		/// Hands the table name WF_StepUser to BusinessBase; find and findUser read it back as
		/// base.TableName when building their SQL.
		/// </summary>
		public WorkFlowStepUser() : base("WF_StepUser")
		{
		}

		/// <summary>
		/// Normalises an id by parsing it as a 64-bit integer under the invariant culture and
		/// printing it back, so only digits and an optional sign go into SQL text.
		/// NumberStyles.Integer allows surrounding whitespace and a leading sign: " 0042 " becomes
		/// "42" and "-7" stays "-7". Text such as "12a" throws FormatException, a value beyond the
		/// long range throws OverflowException, and null throws ArgumentNullException, so a caller
		/// fails before any query is built.
		/// </summary>
		private static string ToIdText(string value)
		{
			return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 根据 是否参与工作流的活动 FlowStepByUser 查询。
		/// </summary>
		/// <returns> 查询到的行数。</returns>
		public int find(string flowID, string stepID)
		{
			// The CASE columns give readable labels. UserType 0 shows '特定处理人' and takes UserName
			// from System_Users, while UserType 1 shows '特定职位' and takes ParamValueName from
			// System_ParamValue. UserRangeName is filled only for UserType 1 with range 0 or 1,
			// and any other combination gives ''. Each join repeats the UserType test, so a row
			// picks up a name only from the source matching its own type. B2 adds the creator's
			// name through CreateUserID.
			string strSQL = "SELECT A.* ,case A.UserType when 0  then '特定处理人' when 1 then '特定职位' else '' end as UserTypeName, " +
                " case when A.UserRange=0 and A.UserType=1  then '仅当前项目范围下'  when A.UserRange=1 and A.UserType=1  then '全部' else '' end as UserRangeName, " +
                " case A.UserType when 0  then B.UserName when 1 then P.ParamValueName else '' end as UserName," +
                " B2.UserName as CreateUserName FROM " + base.TableName + " A " +
                " WITH(NOLOCK) " +
                "  LEFT JOIN System_Users B " +
                "  WITH(NOLOCK) ON A.UserId = B.UserId and A.UserType=0 " +
                " LEFT JOIN System_Users B2 " +
                "  WITH(NOLOCK) ON A.CreateUserID = B2.UserId " +
                "  LEFT JOIN System_ParamValue p " +
                "  WITH(NOLOCK) ON P.ParamValue = A.UserId and P.ParamTypeID='10400501' and A.UserType=1 WHERE A.FlowId = " + ToIdText(flowID) + " AND A.StepId = " + ToIdText(stepID);
			// The normalised ids are also queued as AND conditions on base.Parameters, which
			// submit receives along with the explicit SQL text.
			base.Parameters.addConditions("AND", "flowID=" + ToIdText(flowID));
			base.Parameters.addConditions("AND", "stepID=" + ToIdText(stepID));
			// submit runs the SQL above as a Select, and its return value is passed straight back
			// to the caller.
			return base.submit(strSQL, OperatorType.Select);
		}

		/// <summary>
		/// 根据 是否参与工作流的活动 FlowStepByUser 查询。
		/// </summary>
		/// <returns> 查询结果。</returns>
		public DataTable findUser(string flowID, string stepID)
		{
			// Uses the same name lookup as find but without the label and creator columns. The ids
			// are bound as @FlowID and @StepID, and the query runs through DataSource.Query into a
			// new DataTable instead of through submit.
			string strSQL = "SELECT A.* , case A.UserType when 0  then B.UserName when 1 then P.ParamValueName else '' end as UserName " +
                " FROM " + base.TableName + " A " +
                "  WITH(NOLOCK) " +
                " LEFT JOIN System_Users B " +
                "  WITH(NOLOCK) ON A.UserId = B.UserId and A.UserType=0 " +
                " LEFT JOIN System_ParamValue p " +
                "  WITH(NOLOCK) ON P.ParamValue = A.UserId and P.ParamTypeID='10400501' and A.UserType=1 WHERE A.FlowId = @FlowID AND A.StepId = @StepID ";
			// ToIdText runs here on both ids, so a null or non-integer id throws before
			// DataSource.Query is reached.
			base.Parameters.addConditions("AND", "flowID=" + ToIdText(flowID));
			base.Parameters.addConditions("AND", "stepID=" + ToIdText(stepID));

			ParameterList pm = new ParameterList();
			// The raw strings, not the ToIdText results, are bound as VarChar(50) values; null
			// becomes DBNull.
			pm.addParameter("@FlowID", SqlDbType.VarChar, 50, (object)flowID ?? DBNull.Value);
			pm.addParameter("@StepID", SqlDbType.VarChar, 50, (object)stepID ?? DBNull.Value);
			DataTable dt = new DataTable();
			DataSource.Query(strSQL,pm,dt);
			return dt;
    }

        /// <summary>
        /// 获得下一步的处理人信息
        /// </summary>
        public DataTable BindUser(string ProgressID, string FlowID, string StepID)
        {
            // The batch chooses among three result sets in T-SQL. If WF_SubProgress already has
            // rows with UserID > 0 for this progress and step, those handlers are returned in
            // SubProgressID order. Otherwise, when WF_ProgressUser has no rows for the progress
            // and step, the step's configured handlers in wf_stepuser are returned, leaving out
            // UserStatus 2 (a NULL status counts as 1 and is kept). In the remaining case, the
            // WF_ProgressUser rows are returned, grouped so each user appears once. FlowID,
            // StepID, UserID and UserName are present in all three shapes.
            string strSQL=" IF  EXISTS(SELECT * FROM WF_SubProgress  WITH(NOLOCK)  WHERE UserID>0  and ProgressID=@ProgressID and StepID=@StepID) "
                        +" \n BEGIN\n\t\tSELECT a.ProgressID,a.FlowID,a.StepID,a.UserID,D.UserName\n"
                        +"\t\tFROM WF_SubProgress A   WITH(NOLOCK) \n"
                        +"\t\t\tLEFT JOIN System_Users D   WITH(NOLOCK) ON A.UserID = D.UserID \n"
                        +"\t\t\tLEFT JOIN WF_FlowStep B   WITH(NOLOCK) ON A.FlowId = B.FlowId AND A.StepId = B.StepId  \n"
                        +"\t\tWHERE A.progressId = @ProgressID  and a.StepID=@StepID  \n"
                        +"\t\tORDER BY A.subprogressId \n\tEND\n\tELSE \n\tBEGIN"
                        +"\t\tif not exists(select * from WF_ProgressUser   WITH(NOLOCK) where ProgressID=@ProgressID and StepID=@StepID) \n"
                        +"\t\t\tbegin \n\t\t\t\tselect a.*, case A.UserType when 0  then b.UserName when 1 then P.ParamValueName else '' end as UserName from wf_stepuser a  WITH(NOLOCK)  \n"
                        +"\t\t\t\t\tleft join System_Users b   WITH(NOLOCK) on a.UserID=b.UserID and A.UserType=0 \n"
                        +"                 LEFT JOIN System_ParamValue p   WITH(NOLOCK) ON P.ParamValue = A.UserId and P.ParamTypeID='10400501' and A.UserType=1 "
                        + "\t\t\t\twhere a.FlowID=@FlowID and a.StepID=@StepID And IsNull(UserStatus,1) Not IN(2)  \n\t\t\tend \n\t\telse \n\t\t\tbegin \n"
                        +"\t\t\t\tselect a.ProgressID,a.FlowID,a.StepID,a.UserID, b.UserName  from WF_ProgressUser a  WITH(NOLOCK)  \n"
                        +"\t\t\t\t\tleft join System_Users b   WITH(NOLOCK) on a.UserID=b.UserID \n"
                        +"\t\t\t\twhere a.ProgressID=@ProgressID and a.StepID=@StepID \n\t\t\t\tgroup by a.ProgressID,a.FlowID,a.StepID,a.UserID,b.UserName \n\t\t\tend \nEND \n";

            // The same @ProgressID and @StepID values feed every branch of the batch; @FlowID is
            // used only in the wf_stepuser branch.
            ParameterList pm = new ParameterList();
            pm.addParameter("@ProgressID", SqlDbType.VarChar, 50, (object)ProgressID ?? DBNull.Value);
            pm.addParameter("@FlowID", SqlDbType.VarChar, 50, (object)FlowID ?? DBNull.Value);
            pm.addParameter("@StepID", SqlDbType.VarChar, 50, (object)StepID ?? DBNull.Value);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pm, dt);
            return dt;
        }


        /// <summary>
        /// 获得下一步的处理人信息(老客户查找上级有权限的人用)
        /// </summary>
        public DataTable BindHouseUser(string PrecinctID,string CustomerRoomID, string FlowID, string StepID)
        {
            // The four parameters are bound once, and this one list is passed to every query
            // below, so each query can use any of them.
            DataTable dt = new DataTable();
            ParameterList pm = new ParameterList();
            pm.addParameter("@PrecinctID", SqlDbType.VarChar, 50, (object)PrecinctID ?? DBNull.Value);
            pm.addParameter("@CustomerRoomID", SqlDbType.VarChar, 50, (object)CustomerRoomID ?? DBNull.Value);
            pm.addParameter("@FlowID", SqlDbType.VarChar, 50, (object)FlowID ?? DBNull.Value);
            pm.addParameter("@StepID", SqlDbType.VarChar, 50, (object)StepID ?? DBNull.Value);

            // Candidate operators come from CRM_OperatorHouse, assigned either to the customer
            // room itself or to any of its ancestors. An ancestor matches when its AncestorID,
            // followed by its HouseID and '|', is a prefix of the room's AncestorID: an operator
            // on house 12 with AncestorID '3|' matches a room whose AncestorID is '3|12|40|'. This
            // half links users through their primary B.Business to position-type (UserType 1)
            // handler rows of the step. It drops users with IsDifficulty 3 or UserStatus 2, adds
            // workload counts (0 when no summary row exists), and takes today's processed count by
            // comparing yyyy-mm-dd dates.
            string strSQL = " select distinct A.UserID as BusinessId,B.UserID, B.UserName,B.Asign,A.UserType,p.ParamValueName ,  isnull(sus.ProcessingCount,0) as ProcessingCount,isnull(sus.WaitProcessCount,0) as WaitProcessCount, isnull(suds.ProcessedCount,0) as NowProcessedCount,sd.DepartmentID,sd.AncestorName as DepartmentName, p.ParamValueName as NameForUserType  "
                               + " from  "
                               + " (select OperatorCode from CRM_OperatorHouse c "
                               + " WITH(NOLOCK)  where  c.HouseID = @CustomerRoomID     union"
                               + "   select   c.OperatorCode "
                               + "   from  CRM_HouseInfo X  WITH(NOLOCK) , CRM_OperatorHouse C "
                               + "   WITH(NOLOCK) "
                               + "     where  x.AncestorID like Convert(varchar,C.AncestorID)+Convert(varchar,C.HouseID)+'|%' and X.ID = @CustomerRoomID ) C  "
                               + " inner Join System_Users B  "
                               + " WITH(NOLOCK) on C.OperatorCode=B.UserID"
                               + " inner join WF_StepUser A "
                               + " WITH(NOLOCK) on B.Business=A.UserID"
                               + " inner join System_ParamValue p "
                               + " WITH(NOLOCK) on p.ParamTypeID='10400501' and  P.ParamValue = A.UserId"
                               + " left join System_Department sd"
                               + " WITH(NOLOCK) on sd.DepartmentID =B.DepartmentID"
                               + " left join SR_UserWorkload_Summary sus "
                               + " WITH(NOLOCK) on sus.UserID=b.UserID"
                               + " left join SR_UserDayWorkload_Summary suds "
                               + " WITH(NOLOCK) on suds.UserID=b.UserID "
                               + " and Convert(varchar(10),SummaryDateTime,120)= Convert(varchar(10),getdate(),120) where b.IsDifficulty!=3 and b.UserStatus!=2 and A.UserType=1 and A.FlowID=@FlowID and A.StepID=@StepID ";

            // The second half matches users through their extra position rows in
            // System_UserDepartment.BusinessID instead of B.Business. UNION merges the two halves
            // and removes rows that are identical in both.
            strSQL += "union "
                            + " select distinct A.UserID as BusinessId,B.UserID, B.UserName,B.Asign,A.UserType,p.ParamValueName ,  isnull(sus.ProcessingCount,0) as ProcessingCount,isnull(sus.WaitProcessCount,0) as WaitProcessCount, isnull(suds.ProcessedCount,0) as NowProcessedCount,sd.DepartmentID,sd.AncestorName as DepartmentName, p.ParamValueName as NameForUserType  "
                               + " from  "
                               + " (select OperatorCode from CRM_OperatorHouse c "
                               + " WITH(NOLOCK)  where  c.HouseID = @CustomerRoomID     union"
                               + "   select   c.OperatorCode "
                               + "   from  CRM_HouseInfo X  WITH(NOLOCK) , CRM_OperatorHouse C "
                               + "   WITH(NOLOCK) "
                               + "     where  x.AncestorID like Convert(varchar,C.AncestorID)+Convert(varchar,C.HouseID)+'|%' and X.ID = @CustomerRoomID ) C  "
                               + " inner Join System_Users B  "
                               + " WITH(NOLOCK) on C.OperatorCode=B.UserID"
                               + " inner join System_UserDepartment  sud "
                               + " WITH(NOLOCK) on sud.UserID=B.UserID"
                               + " inner join WF_StepUser A "
                               + " WITH(NOLOCK) on sud.BusinessID=A.UserID"
                               + " inner join System_ParamValue p "
                               + " WITH(NOLOCK) on p.ParamTypeID='10400501' and  P.ParamValue = A.UserId"
                               + " left join System_Department sd"
                               + " WITH(NOLOCK) on sd.DepartmentID =B.DepartmentID"
                               + " left join SR_UserWorkload_Summary sus "
                               + " WITH(NOLOCK) on sus.UserID=b.UserID"
                               + " left join SR_UserDayWorkload_Summary suds "
                               + " WITH(NOLOCK) on suds.UserID=b.UserID "
                               + " and Convert(varchar(10),SummaryDateTime,120)= Convert(varchar(10),getdate(),120) where  b.IsDifficulty!=3 and b.UserStatus!=2 and A.UserType=1 and A.FlowID=@FlowID and A.StepID=@StepID";
            // The room lookup runs only when CustomerRoomID is neither empty nor "0"; a null
            // CustomerRoomID passes this test. When it is skipped, dt stays empty and control
            // drops to the precinct fallback.
            if (CustomerRoomID != "" && CustomerRoomID != "0")
                DataSource.Query(strSQL,pm,dt);

            // When position-type candidates were found, the step's specific handlers (UserType 0)
            // are added next, leaving out anyone already listed.
            if (dt != null && dt.Rows.Count > 0)
            {
                    StringBuilder strBuBuilder = new StringBuilder();
                    //取含有特定处理人的，从角色中去除
                    if (dt.Rows.Count > 0)
                    {
                        // Builds the comma-separated UserID list for the NOT IN filter without a
                        // trailing comma: rows with UserID 5 and 9 give "5,9". The list cannot be
                        // empty, because this block runs only when dt has rows.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i == dt.Rows.Count - 1)
                            {
                                strBuBuilder.Append(dt.Rows[i]["UserID"].ToString());
                            }
                            else
                                strBuBuilder.Append(dt.Rows[i]["UserID"].ToString() + ",");

                        }
                    }

                    //查找除部门上级以及特定处理人角色上的人

                    strSQL = " select 0 as BusinessId, B.UserID,B.UserName,B.Asign,A.UserType ,'其他' as ParamValueName, isnull(sus.ProcessingCount,0) as ProcessingCount,isnull(sus.WaitProcessCount,0) as WaitProcessCount, isnull(suds.ProcessedCount,0) as NowProcessedCount ,sd.DepartmentID,sd.AncestorName as DepartmentName,'' as NameForUserType  "
                              + " from   System_Users B "
                              + " WITH(NOLOCK) "
                              + " inner  Join WF_StepUser A  "
                              + " WITH(NOLOCK) on B.UserID=A.UserID "
                              + " left join System_Department sd "
                              + " WITH(NOLOCK) on sd.DepartmentID =B.DepartmentID"
                              + " left join SR_UserWorkload_Summary sus "
                              + " WITH(NOLOCK) on sus.UserID=b.UserID"
                              + " left join SR_UserDayWorkload_Summary suds "
                              + " WITH(NOLOCK) on suds.UserID=b.UserID "
                              + "  and Convert(varchar(10),SummaryDateTime,120)= Convert(varchar(10),getdate(),120) where  b.IsDifficulty!=3 and b.UserStatus!=2 and A.UserType=0  and A.FlowID=@FlowID and A.StepID=@StepID and B.UserID not in (" + strBuBuilder.ToString() + ")  order by A.UserType desc ,A.UserID";
                    // Loads into the same dt that holds the position-type rows rather than into a
                    // new table. These rows carry BusinessId 0 and the label '其他'.
                    DataSource.Query(strSQL,pm,dt);
            }
            // This fallback runs when the room lookup was skipped or found nothing. Unlike the
            // room query, position-type handlers here must be operators assigned directly to
            // @PrecinctID, with no ancestor walk. They are matched first through the primary
            // position and then through System_UserDepartment.
            if (dt == null || dt.Rows.Count == 0)
            {
                //角色中的
                strSQL = "   select A.UserID as BusinessId,B.UserID, B.UserName,B.Asign,A.UserType,p.ParamValueName ,  isnull(sus.ProcessingCount,0) as ProcessingCount,isnull(sus.WaitProcessCount,0) as WaitProcessCount, isnull(suds.ProcessedCount,0) as NowProcessedCount,sd.DepartmentID,sd.AncestorName as DepartmentName, p.ParamValueName as NameForUserType  from "
                          + " CRM_OperatorHouse C "
                          + " WITH(NOLOCK)  "
                          + " inner Join System_Users B  "
                          + " WITH(NOLOCK) on C.OperatorCode=B.UserID"
                          + " inner join WF_StepUser A "
                          + " WITH(NOLOCK) on B.Business=A.UserID"
                          + " inner join System_ParamValue p "
                          + " WITH(NOLOCK) on p.ParamTypeID='10400501' and  P.ParamValue = A.UserId"
                          + " left join System_Department sd"
                          + " WITH(NOLOCK) on sd.DepartmentID =B.DepartmentID"
                          + " left join SR_UserWorkload_Summary sus "
                          + " WITH(NOLOCK) on sus.UserID=b.UserID"
                          + " left join SR_UserDayWorkload_Summary suds "
                          + " WITH(NOLOCK) on suds.UserID=b.UserID "
                          + " and Convert(varchar(10),SummaryDateTime,120)= Convert(varchar(10),getdate(),120) where  b.IsDifficulty!=3 and b.UserStatus!=2 and A.UserType=1 and A.FlowID=@FlowID and A.StepID=@StepID and C.HouseID=@PrecinctID"
                          + " Union all "
                          + "  select A.UserID as BusinessId,B.UserID, B.UserName,B.Asign,A.UserType,p.ParamValueName ,  isnull(sus.ProcessingCount,0) as ProcessingCount,isnull(sus.WaitProcessCount,0) as WaitProcessCount, isnull(suds.ProcessedCount,0) as NowProcessedCount,sd.DepartmentID,sd.AncestorName as DepartmentName, p.ParamValueName as NameForUserType  from "
                          + " CRM_OperatorHouse C "
                          + " WITH(NOLOCK)  "
                          + " inner Join System_Users B  "
                          + " WITH(NOLOCK) on C.OperatorCode=B.UserID"
                          + " inner join System_UserDepartment  sud "
                          + " WITH(NOLOCK) on sud.UserID=B.UserID"
                          + " inner join WF_StepUser A "
                          + " WITH(NOLOCK) on sud.BusinessID=A.UserID"
                          + " inner join System_ParamValue p "
                          + " WITH(NOLOCK) on p.ParamTypeID='10400501' and  P.ParamValue = A.UserId"
                          + " left join System_Department sd"
                          + " WITH(NOLOCK) on sd.DepartmentID =B.DepartmentID"
                          + " left join SR_UserWorkload_Summary sus "
                          + " WITH(NOLOCK) on sus.UserID=b.UserID"
                          + " left join SR_UserDayWorkload_Summary suds "
                          + " WITH(NOLOCK) on suds.UserID=b.UserID "
                          + " and Convert(varchar(10),SummaryDateTime,120)= Convert(varchar(10),getdate(),120) where  b.IsDifficulty!=3 and b.UserStatus!=2 and A.UserType=1 and A.FlowID=@FlowID and A.StepID=@StepID and C.HouseID=@PrecinctID Union all";

                // The precinct query ends in 'Union all', and this choice supplies its last part.
                // When a room is given, it adds specific handlers (UserType 0) who operate on the
                // room or its ancestors; otherwise it adds those who operate on the precinct
                // itself. UNION ALL keeps duplicates, unlike the room query's UNION. The union
                // takes its column names from the first select, so the A.UserID column here still
                // reads as BusinessId. The single ORDER BY sorts the whole result: position-type
                // rows first (UserType desc), then by UserID.
                if (CustomerRoomID != "" && CustomerRoomID != "0")
                    strSQL = strSQL
                      + " select distinct A.UserID, B.UserID,B.UserName,B.Asign,A.UserType ,'其他' as ParamValueName, isnull(sus.ProcessingCount,0) as ProcessingCount,isnull(sus.WaitProcessCount,0) as WaitProcessCount, isnull(suds.ProcessedCount,0) as NowProcessedCount,sd.DepartmentID,sd.AncestorName as DepartmentName,'' as NameForUserType  from "
                        + " (select OperatorCode from CRM_OperatorHouse c "
                       + " WITH(NOLOCK) where  c.HouseID = @CustomerRoomID     union"
                       + "   select   c.OperatorCode "
                       + "   from  CRM_HouseInfo X  WITH(NOLOCK) , CRM_OperatorHouse C "
                       + "   WITH(NOLOCK) "
                       + "     where  x.AncestorID like Convert(varchar,C.AncestorID)+Convert(varchar,C.HouseID)+'|%' and X.ID = @CustomerRoomID)"
                       +"  C  "
                       + " inner Join  System_Users B "
                       + " WITH(NOLOCK)  on C.OperatorCode=B.UserID "
                       + "inner  Join WF_StepUser A  "
                       +" WITH(NOLOCK) on B.UserID=A.UserID "
                       + " left join System_Department sd "
                       + " WITH(NOLOCK) on sd.DepartmentID =B.DepartmentID"
                      + " left join SR_UserWorkload_Summary sus "
                      + " WITH(NOLOCK) on sus.UserID=b.UserID"
                      + " left join SR_UserDayWorkload_Summary suds "
                      + " WITH(NOLOCK) on suds.UserID=b.UserID "
                      + "  and Convert(varchar(10),SummaryDateTime,120)= Convert(varchar(10),getdate(),120) where  b.IsDifficulty!=3 and b.UserStatus!=2 and A.UserType=0  and A.FlowID=@FlowID and A.StepID=@StepID order by A.UserType desc ,A.UserID";
                else
                    strSQL = strSQL + " select distinct A.UserID, B.UserID,B.UserName,B.Asign,A.UserType ,'其他' as ParamValueName, isnull(sus.ProcessingCount,0) as ProcessingCount,isnull(sus.WaitProcessCount,0) as WaitProcessCount, isnull(suds.ProcessedCount,0) as NowProcessedCount,sd.DepartmentID,sd.AncestorName as DepartmentName,'' as NameForUserType  from "
                        + " (select OperatorCode from CRM_OperatorHouse c "
                        + " WITH(NOLOCK) where  c.HouseID = @PrecinctID)"
                        + "  C  "
                       + " inner Join  System_Users B "
                       + " WITH(NOLOCK)  on C.OperatorCode=B.UserID "
                       + "inner  Join WF_StepUser A  "
                       +" WITH(NOLOCK) on B.UserID=A.UserID "
                       + " left join System_Department sd "
                       + " WITH(NOLOCK) on sd.DepartmentID =B.DepartmentID"
                      + " left join SR_UserWorkload_Summary sus "
                      + " WITH(NOLOCK) on sus.UserID=b.UserID"
                      + " left join SR_UserDayWorkload_Summary suds "
                      + " WITH(NOLOCK) on suds.UserID=b.UserID "
                      + "  and Convert(varchar(10),SummaryDateTime,120)= Convert(varchar(10),getdate(),120) where  b.IsDifficulty!=3 and b.UserStatus!=2 and A.UserType=0  and A.FlowID=@FlowID and A.StepID=@StepID order by A.UserType desc ,A.UserID";
                // Each fallback attempt loads into a fresh DataTable.
                dt = new DataTable();
                DataSource.Query(strSQL,pm,dt);

                // As a last resort, takes every specific handler (UserType 0) of the step not
                // excluded by IsDifficulty or UserStatus, with no house or precinct limit.
                if (dt == null || dt.Rows.Count==0)
                {
                    strSQL = " select 0 as BusinessId, B.UserID,B.UserName,B.Asign,A.UserType ,'其他' as ParamValueName, isnull(sus.ProcessingCount,0) as ProcessingCount,isnull(sus.WaitProcessCount,0) as WaitProcessCount, isnull(suds.ProcessedCount,0) as NowProcessedCount,sd.DepartmentID,sd.AncestorName as DepartmentName,'' as NameForUserType  from " 
                       + "  System_Users B  "
                       + " WITH(NOLOCK)  inner  Join WF_StepUser A  "
                       + " WITH(NOLOCK) on B.UserID=A.UserID "
                       + " left join System_Department sd "
                       + " WITH(NOLOCK) on sd.DepartmentID =B.DepartmentID"
                      + " left join SR_UserWorkload_Summary sus "
                      + " WITH(NOLOCK) on sus.UserID=b.UserID"
                      + " left join SR_UserDayWorkload_Summary suds "
                      + " WITH(NOLOCK) on suds.UserID=b.UserID "
                      + "  and Convert(varchar(10),SummaryDateTime,120)= Convert(varchar(10),getdate(),120) where  b.IsDifficulty!=3 and b.UserStatus!=2 and A.UserType=0  and A.FlowID=@FlowID and A.StepID=@StepID order by A.UserType desc ,A.UserID";

                    dt = new DataTable();
                    DataSource.Query(strSQL, pm, dt);
                }
            }
            // Returns the first non-empty result in this order: room positions plus the remaining
            // specific handlers, then the precinct set, then all specific handlers. The table can
            // still be empty.
            return dt;
        }

		/// <summary>
		///	批量重新设置特定流程步骤处理人
		/// </summary>
		/// <returns> 为1 成功,为0 失败</returns>
		public int batchSet(string flowID,string stepID,ArrayList userList)
		{
			//先删除已有老处理人设置
			base.Parameters.addConditions("AND", "flowID=" + ToIdText(flowID));
			base.Parameters.addConditions("AND", "stepID=" + ToIdText(stepID));
			// Deletes every existing handler row for the step before inserting, so the list
			// replaces the previous set. The delete's result is not checked, and the inserts run
			// regardless.
			base.submit(OperatorType.Delete,LoggerType.Msg);
			
			//重新设置新处理人
			int suc = 0;
			for(int i=0;i<userList.Count;i++)
			{
				// Each list element must be a string, or this cast throws InvalidCastException
				// after the delete has already run.
				string userID = (string)userList[i];
				base.Parameters.addParameter("@flowID", flowID);
				base.Parameters.addParameter("@stepID", stepID);
				base.Parameters.addParameter("@userID", userID);
				// Only inserts for which submit reports more than zero affected rows are counted
				// in suc.
				if(base.submit(OperatorType.Insert,LoggerType.Msg) > 0)
					suc++;
			}

			// Shows the count to the user: after three successful inserts the message reads
			// '成功设置3个人员!'.
			PublicFuction.PopMsg("成功设置" + suc + "个人员!");
			// Returns 100 whatever the insert count, so the actual count reaches the user only
			// through the message above.
			return 100;
		}

		/// <summary>
		/// 删除流程步骤处理人
		/// </summary>
		public ReturnCode DeleteUser(long flowID, long stepID, long userID)
		{
			ReturnCode ret = new ReturnCode();
			// Code starts at 100 and becomes -1 only when submit returns a negative value, so
			// deleting zero rows still reports 100.
			ret.Code = 100;
			// The ids are longs, so only their numeric text goes into the conditions. Flow, step
			// and user together select the rows to delete.
			base.Parameters.addConditions("AND", "flowID=" + flowID);
			base.Parameters.addConditions("AND", "stepID=" + stepID);
			base.Parameters.addConditions("AND", "UserID=" + userID);			
			if(base.submit(OperatorType.Delete,LoggerType.Msg) < 0)
			{
				ret.Code = -1;
				ret.Summary = "删除失败,数据库异常";
			}
			return ret;
		}

        public ReturnCode DeleteUserByID(string ID)
        {
            ReturnCode ret = new ReturnCode();
            ret.Code = 100;
            
            // ID is a comma-separated list, and each piece is normalised by ToIdText: "3, 07"
            // becomes "3,7" and gives the condition ID in (3,7). An empty piece, as from "3,,7" or
            // a trailing comma, throws before anything is deleted. A null ID throws at Split.
            string[] ids = ID.Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = ToIdText(ids[i]);
            }
            base.Parameters.addConditions("AND", "ID  in  (" + string.Join(",", ids) + ") ");
            // As in DeleteUser, only a negative submit result changes the code to -1.
            if (base.submit(OperatorType.Delete, LoggerType.Msg) < 0)
            {
                ret.Code = -1;
                ret.Summary = "删除失败,数据库异常";
            }
            return ret;
        }

		/// <summary>
		/// 新增处理人
		/// </summary>
		public ReturnCode AddUser(long flowID, long stepID, long userID)
		{
			ReturnCode ret = new ReturnCode();
			ret.Code = 100;
				base.Parameters.addParameter("@flowID", System.Convert.ToString(flowID));
				base.Parameters.addParameter("@stepID", System.Convert.ToString(stepID));
				base.Parameters.addParameter("@userID", System.Convert.ToString(userID));
				// Reports -1 only on a negative submit result; otherwise the code stays 100.
				if(base.submit(OperatorType.Insert,LoggerType.Msg) < 0)
				{
					ret.Code = -1;
					ret.Summary = "新增失败,数据库异常";
				}
			return ret;
		}

        /// <summary>
        /// 新增处理人
        /// </summary>
        public int AddUserNew(string flowID, string stepID,string CreateUserID,ArrayList userList,ArrayList userTypeList,ArrayList userRangeList)
        {

            int suc = 0;
            // userTypeList and userRangeList are read at the same index as userList, so they need
            // at least as many items. If they are shorter, ArgumentOutOfRangeException is thrown
            // partway through, after earlier inserts have already run. Nothing is deleted first,
            // so these rows are added to the step's existing handlers.
            for (int i = 0; i < userList.Count; i++)
            {
                string userID = (string)userList[i];
                string userType = (string)userTypeList[i];
                string userRange = (string)userRangeList[i];
               
                    base.Parameters.addParameter("@flowID", flowID);
                    base.Parameters.addParameter("@stepID", stepID);
                    base.Parameters.addParameter("@userID", userID);
                    // CreateUserID is the same for every row, while type and range come from the
                    // parallel lists.
                    base.Parameters.addParameter("@CreateUserID", CreateUserID);
                    base.Parameters.addParameter("@userType", userType);
                    base.Parameters.addParameter("@userRange", userRange);
                    if (base.submit(OperatorType.Insert, LoggerType.Msg) > 0)
                        suc++;
                }
            
            // Returns the number of inserts that reported affected rows, not a fixed code as
            // batchSet does.
            return suc;
        }
    }
}
