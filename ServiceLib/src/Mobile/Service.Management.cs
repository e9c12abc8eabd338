/*
 * Backs the mobile work-order service with database queries, workflow moves and one signed HTTP
 * call. Most methods build SQL or name a stored procedure, run it through DataSource with a
 * ParameterList, and turn the resulting DataTable into a scalar, a joined string or the table
 * itself. The two batch methods FeedBackFromApp and FeedBackFromTELLANEX select tickets finished
 * more than seven days ago and move each one to its feedback step before closing it. GetWelvenex
 * calls GetParamValue for the app id and endpoint, and GetSign calls it for the secret. GetSign
 * depends on BuildBizSignatureOriginalString and BuildSortedJsonString to put the JSON parameters
 * into a sorted form before hashing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Web.Services;
using System.Data;
using System.IO;
using System.Net;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WorkFlowLib;
using ServiceLib.Entity;

namespace ServiceLib.Mobile
{
    /// <summary>
    /// 工单管理服务类
    /// </summary>
    public partial class Service : BusinessBase
    {
        #region 基本管理
        #region 统计

        /// <summary>
        /// 按管理对象统计维修服务
        /// </summary>
        /// <param name="ht">条件</param>
        /// <returns>数据表</returns>
        public DataTable SummaryByManageObject(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                // Each Hashtable entry becomes a VarChar(2000) parameter named exactly by its key,
                // with the value passed through CStrToSqlStr, so keys have to match the
                // procedure's parameter names.
                ParameterList pl = new ParameterList();
                IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    pl.addParameter(myEnumerator.Key.ToString(), SqlDbType.VarChar, 2000, PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()));
                }
                // The current user's ID is read from the session and always added last. A missing
                // session value throws here, and the catch below turns that into an empty table.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                // Any failure here or above, including a null Hashtable, is swallowed and the
                // table is returned in whatever state it reached.
                DataSource.RunProc("Services_SummaryByManageObject", pl, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// 按管理对象统计维修服务趋势
        /// </summary>
        /// <param name="ht">条件</param>
        /// <returns>数据表</returns>
        public DataTable SummaryTrendByManageObject(Hashtable ht)
        {
            DataTable dt = new DataTable();
            try
            {
                // Builds the same kind of parameter list as SummaryByManageObject, one
                // VarChar(2000) parameter per entry plus the session user, but runs the trend
                // procedure.
                ParameterList pl = new ParameterList();
                IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    pl.addParameter(myEnumerator.Key.ToString(), SqlDbType.VarChar, 2000, PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()));
                }
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                DataSource.RunProc("Services_SummaryTrendByManageObject", pl, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        #endregion

        /// <summary>
        /// Returns the first matching house row mapped through NSList. When no row exists it
        /// returns a placeholder entity whose ID and HouseID are both the requested value, so
        /// callers never receive null.
        /// </summary>
        public HouseEntity GetHouseInfo(long HouseID)
        {
            var Sql = string.Format("Select * From CRM_HouseInfo Where ID={0}", HouseID);
            DataTable dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            List<HouseEntity> list = new NSList<HouseEntity>(dt);
            if (list.Count > 0) return list[0];
            return new HouseEntity { ID = HouseID, HouseID = HouseID };
        }


        /// <summary>
        /// 获取当前处理者编号
        /// </summary>
        /// <param name="ServiceID"></param>
        /// <returns></returns>
        public long GetCurrentStepUserID(long ServiceID)
        {
            // Joins the ticket to its main progress and sub-progress rows and keeps only sub-steps
            // whose OperatorStatus is not 4 or 5. There is no ORDER BY, so when several rows
            // match, the database decides which one comes first.
            var Sql = @"
                select SB.UserID from SR_services a WITH(NOLOCK) ,WF_SubProgress SB WITH(NOLOCK) ,WF_MainProgress mp WITH(NOLOCK)  where  
				a.ID = mp.BusinessID and mp.ProgressID = SB.ProgressID 
                and a.ID = @ID
                and sb.OperatorStatus not in(4,5)
            ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ServiceID);
            DataTable dt = new DataTable();
            DataSource.Query(Sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0]["UserID"]);
            }
            else
            {
                // -1 signals that no matching handler row was found.
                return -1;
            }
        }


        private string BuildUserIDInList(string userid, ParameterList pl)
        {
            string[] ids = (userid ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> names = new List<string>();
            for (int i = 0; i < ids.Length; i++)
            {
                string name = "@InUserID" + i;
                pl.addParameter(name, SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ids[i].Trim()));
                names.Add(name);
            }
            return names.Count > 0 ? string.Join(",", names) : "NULL";
        }

        /// <summary>
        /// Lists each user as "department ancestor name-&gt;user name". Entries are separated by
        /// ",\n" with no trailing separator, so two rows give "D1-&gt;A,\nD2-&gt;B". When no IDs or
        /// no rows are found, the result is an empty string.
        /// </summary>
        public string GetNextSetpUserName(string userid)
        {
            StringBuilder sb = new StringBuilder();
            ParameterList pl = new ParameterList();
            var sql = @"Select 
        D.AncestorName,
        A.UserName 
        From System_Users A WITH(NOLOCK) 
        Left Join System_Department D WITH(NOLOCK)  On A.DepartmentID=D.DepartmentID
        Where A.UserID in (" + BuildUserIDInList(userid, pl) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The last row is written without the separator so the result does not end
                    // with a comma.
                    if (i == dt.Rows.Count - 1)
                        sb.Append(string.Format("{0}->{1}", dt.Rows[i]["AncestorName"].ToString(), dt.Rows[i]["UserName"].ToString()));
                    else
                        sb.Append(string.Format("{0}->{1},\n", dt.Rows[i]["AncestorName"].ToString(), dt.Rows[i]["UserName"].ToString()));
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Joins the user names with ",\n" and returns an empty string when nothing matches.
        /// </summary>
        public string GetUserName(string userid)
        {
            StringBuilder sb = new StringBuilder();
            ParameterList pl = new ParameterList();
            // Only when the company ID is 229 is the account appended in parentheses and
            // re-aliased as UserName. Otherwise the plain UserName column is read, so both
            // branches produce the column the loop expects.
            var sql = @"Select 
        A.UserName " + (SystemCompany.Company.CompanyID == 229 ? @"+'('+Account+')' UserName" : "") + @"
        From System_Users A WITH(NOLOCK) 
        Where A.UserID in (" + BuildUserIDInList(userid, pl) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == dt.Rows.Count - 1)
                        sb.Append(string.Format("{0}", dt.Rows[i]["UserName"].ToString()));
                    else
                        sb.Append(string.Format("{0},\n", dt.Rows[i]["UserName"].ToString()));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        ///  返回 工作台-为反馈获取用戶
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public string GetTotalUserName(string userid)
        {
            // Unlike GetUserName, this always appends the account in parentheses, for every
            // company.
            StringBuilder sb = new StringBuilder();
            ParameterList pl = new ParameterList();
            var sql = @"Select 
        A.UserName +'('+A.Account+')' UserName
        From System_Users A WITH(NOLOCK) 
        Where A.UserID in (" + BuildUserIDInList(userid, pl) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i == dt.Rows.Count - 1)
                        sb.Append(string.Format("{0}", dt.Rows[i]["UserName"].ToString()));
                    else
                        sb.Append(string.Format("{0},\n", dt.Rows[i]["UserName"].ToString()));
                }
            }
            return sb.ToString();

        }




        /// <summary>
        /// Finds the ticket that follows ID in the current user's feedback queue and wraps around
        /// at the end. With ordered IDs 11, 12 and 13, an ID of "12" returns "13", "13" returns
        /// "11", and an ID not in the list returns "11". An empty queue returns
        /// PublicFuction.CNullToStr(0).
        /// </summary>
        public string WaitFeedBack(string BackResult, string StyleID, string ID)
        {
            DataTable dta1 = new DataTable();
            string sqlText = "";
            // Only tickets with ServiceState 7 at a current step whose comma-wrapped InterfaceID
            // list contains the whole element 9 are included. Wrapping "19,9" gives ",19,9,",
            // which matches "%,9,%", while "19" alone gives ",19,", which does not.
            string sqlText1 = @"  select distinct s.ID,s.Title,s.ContactName,s.ContactPhone,s.CustomerRoomID,S.CustomerRoomName,wfmp.BeginDate,s.LastFeedBackID,   case when sf.BackResultValue is null then '未回访' else p.ParamValueName end as BackResult,  case s.IsBackDelay when 1 then '已超时' else '未超时' end as IsBackDelay, s.FeedBackCount,   case st.StyleID when '8' then '投诉回访' when 'W' then '维修回访' when 'J' then '服务回访'   when 'K' then '咨询回访' else '其他回访' end as ServiceTypeName  from WF_MainProgress wfmp WITH(NOLOCK)  inner join SR_Services s WITH(NOLOCK)  on s.ID=wfmp.BusinessID   inner join WF_SubProgress_View wfsp WITH(NOLOCK)  on   wfsp.ProgressID=wfmp.ProgressID  inner join WF_ProgressUser wfpu  WITH(NOLOCK) on   wfpu.ProgressID=wfsp.ProgressID and wfpu.SubProgressID=wfsp.SubProgressID and wfpu.FlowID=wfsp.FlowID  and wfpu.UserID=@UserID  inner join  WF_FlowStep wffs  WITH(NOLOCK) on wffs.FlowID=wfmp.FlowID and  wffs.StepID=wfmp.CurrentStep       left join System_Users su  WITH(NOLOCK) on su.UserID=wfsp.UserID left join SR_ServiceType  st  WITH(NOLOCK) on st.ServiceTypeID=s.ServiceTypeID   left join SR_Feedback sf  WITH(NOLOCK) on sf.ServiceID=s.ID and s.LastFeedBackID=sf.ID   and (sf.BackResult is null or sf.BackResult=0)   left join System_ParamValue p  WITH(NOLOCK) on p.ParamTypeID='60204001'    and sf.BackResultValue=p.ParamValueID  left join System_ParamValue p2  WITH(NOLOCK) on p2.ParamTypeID='3015' and   p2.ParamValueID=s.Sources where wfmp.ProgressStatus in(1,2,3,4)  and s.ServiceState=7   and wfsp.operatorstatus  in (1,2,3,0,4) and  ','+wffs.InterfaceID+',' like '%,9,%' ";
            // A BackResult of "-1" applies no filter. "0" keeps rows with no BackResultValue, and
            // "1" keeps rows that have one.
            if (BackResult != "-1")
            {
                if (BackResult == "0")
                    sqlText1 = sqlText1 + "and  sf.BackResultValue is null  ";
                if (BackResult == "1")
                    sqlText1 = sqlText1 + "and  sf.BackResultValue is not null  ";
                else
                { sqlText1 = sqlText1 ?? ""; }
            }
            if (StyleID != "-1")
            {
                // This clause and the @StyleID parameter further down are guarded by the same
                // test, so the placeholder is never present without a bound value.
                sqlText1 = sqlText1 + "and st.StyleID=@StyleID";
            }
            // The sort order defines what "next" means in the loop below: by room, then by the
            // start date of the process.
            sqlText1 = sqlText1 + " order by s.CustomerRoomID asc, wfmp.BeginDate asc ";
            sqlText = sqlText + sqlText1;
            ParameterList pl = new ParameterList();
            // @UserID comes from SystemUsers.UserID here, not from the session as in the summary
            // methods, and restricts the queue to processes in which this user participates.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            if (StyleID != "-1")
            {
                pl.addParameter("@StyleID", SqlDbType.VarChar, 50, StyleID);
            }
            DataSource.Query(sqlText, pl, dta1);
            if (dta1.Rows.Count > 0)
            {
                for (int i = 0; i < dta1.Rows.Count; i++)
                {
                    // The comparison is between strings, so ID has to match the textual form of
                    // the ID column exactly.
                    if (ID == dta1.Rows[i]["ID"].ToString())
                    {
                        if (i < dta1.Rows.Count - 1)
                            return dta1.Rows[i + 1]["ID"].ToString();
                        else
                            return dta1.Rows[0]["ID"].ToString();
                    }
                }
                return dta1.Rows[0]["ID"].ToString();

            }
            else
                return PublicFuction.CNullToStr(0);

        }


        /// <summary>
        /// Returns the other tickets that share MergeID, leaving out BusinessID itself. Each row
        /// carries the ticket's columns plus its ProgressID and CurrentStep from the main progress.
        /// </summary>
        public DataTable GetMergeService(long MergeID, long BusinessID)
        {
            var sql = "select s.*,w.ProgressID,w.CurrentStep from SR_services s,WF_MainProgress w " +
            " where s.ID=w.BusinessID" +
            " and  s.MergeID=@MergeID " +
            " and s.ID!=@BusinessID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MergeID", SqlDbType.BigInt, 0, MergeID);
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;

        }

        //获取当RelateID相同的未关闭的工单
        public DataTable GetRelateService(long RelateID)
        {
            // The derived BackOrderUserName shows a fixed label when no OrderUserName exists.
            // Otherwise it shows BackOrderUserName when that is set, falling back to
            // OrderUserName. The state name is resolved through the parameter values of type
            // '3040'.
            string sql = "select case when A.OrderUserName is null then '未派单'  when A.BackOrderUserName is null and  A.OrderUserName is not null then A.OrderUserName  when  A.BackOrderUserName is not null then A.BackOrderUserName end as BackOrderUserName, " +
                "A.ID,A.Title,S.ParamValueName from SR_services A  WITH(NOLOCK)  " +
                 "left join  System_ParamValue S WITH(NOLOCK)  on S.ParamTypeID='3040' and A.ServiceState=S.ParamValue " +
                 " where A.RelateID=@RelateID " +
                  " and A.ID!=@RelateID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@RelateID", SqlDbType.BigInt, 0, RelateID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        //获取当RelateID相同的未关闭的工单 包含本身的工单
        public DataTable GetRelateService2(long RelateID)
        {
            // Uses the same projection as GetRelateService but selects only the row whose ID is
            // RelateID.
            string sql = "select case when A.OrderUserName is null then '未派单'  when A.BackOrderUserName is null and  A.OrderUserName is not null then A.OrderUserName  when  A.BackOrderUserName is not null then A.BackOrderUserName end as BackOrderUserName, " +
                "A.ID,A.Title,S.ParamValueName from SR_services A  WITH(NOLOCK)  " +
                 "left join  System_ParamValue S  WITH(NOLOCK) on S.ParamTypeID='3040' and A.ServiceState=S.ParamValue " +
                 " where A.ID=@RelateID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RelateID", SqlDbType.BigInt, 0, RelateID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Looks for flows of the precinct that have a step whose InterfaceID list contains 21,
        /// newest FlowID first. If PrecinctID is 0 or less, or nothing matches, it falls back to
        /// every flow step carrying 21. The first query returns only FlowID while the fallback
        /// returns all columns, so callers can rely only on FlowID being present.
        /// </summary>
        public DataTable GetProjectFlowID(long PrecinctID)
        {
            string sql = "";
            DataTable dt = new DataTable();
            if (PrecinctID > 0)
            {
                sql = string.Format(@"select b.FlowID from  WF_Flow a left join WF_FlowStep b on a.FlowID=b.FlowID where a.PrecinctID={0} and ','+b.InterfaceID+',' like '%,21,%' order by b.FlowID desc", PrecinctID);
                DataSource.Query(sql, null, dt);
            }
            if (dt == null || dt.Rows.Count < 1)
            {
                sql = @"select * from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,21,%' ";
                // The fallback fills the same DataTable, which is still empty at this point.
                DataSource.Query(sql, null, dt);
            }
            return dt;
        }

        public DataTable GetProjectFlowID()
        {
            // Passing 0 skips the precinct query and goes straight to the global fallback.
            return GetProjectFlowID(0);
        }

        public DataTable GetProjectServiceTypeID()
        {
            string sql = "";
            // Returns the top-layer service types (LayerID 1) of style 'W'.
            sql = @"select * from SR_serviceType WITH(NOLOCK)  where LayerID=1 and styleID='W' ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Returns the LevelID with the lowest OrderID for style 'w', or 0 when no level exists.
        /// </summary>
        public long GetProjectServiceLevelID()
        {
            long leftid = 0;
            string sql = "select top(1) LevelID from  SR_ServiceLevel WITH(NOLOCK) where StyleID='w' order by OrderID asc ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
                leftid = PublicFuction.CNullToInt64(dt.Rows[0]["LevelID"]);
            return leftid;
        }

        #endregion


        /// <summary>
        /// Returns the StepID of the first step in the given flow whose InterfaceID list contains
        /// 18, or 0 when there is none.
        /// </summary>
        public int GetPGStepID(long flowid)
        {
            string sql = "select * from WF_FlowStep  WITH(NOLOCK) where ','+InterfaceID+',' like '%,18,%' and  flowid=" + flowid;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["StepID"]);
            }
            return 0;
        }


        /// <summary>
        /// Closes tickets whose Sources is '8' and whose AccomplishTime is before 9999-01-01 and
        /// more than seven days old. A ticket finished 10 days ago qualifies, because DATEADD gives
        /// a time 3 days ago; one finished 5 days ago does not.
        /// </summary>
        public void FeedBackFromApp()
        {
            //获取App的闭单信息
            string sql = "select s.ID,M.ProgressID,s.FlowID,CurrentStep from SR_Services s WITH(NOLOCK) , WF_MainProgress m WITH(NOLOCK)  where s.Sources='8' and  s.AccomplishTime<'9999-01-01'  and Dateadd(day,7,s.AccomplishTime)<GETDATE() and  s.ServiceState=7  and s.ID=m.BusinessID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    FeedBackEntity et = new FeedBackEntity();
                    et.ProgressID = PublicFuction.CNullToInt64(dt.Rows[i]["ProgressID"]);
                    et.FlowID = PublicFuction.CNullToInt(dt.Rows[i]["FlowID"]);
                    et.CurrentStep = PublicFuction.CNullToInt(dt.Rows[i]["CurrentStep"]);
                    // Fixed values describe an automatic feedback: no back user (0), BackResult 1,
                    // FeedBackUserType 1 and Satisfaction 1.
                    et.Mode = 3;
                    et.BusinessID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);//要把ID返回
                    et.BackUserID = 0;
                    et.BackResult = 1;
                    et.FeedBackUserType = 1;
                    et.Satisfaction = 1;

                    int finishstepid = GetFeedBackStepID(et.FlowID);
                    // The highest sub-progress ID is read before any new sub-progress is added
                    // below, so it refers to the existing latest step.
                    int MaxSubProgressID = GetMaxSubProgress(et.ProgressID);
                    if (finishstepid > 0)
                    {
                        // If the process already sits at the feedback step, the latest
                        // sub-progress is stamped with "5星". The main progress is updated at that
                        // same step and then the ticket is finished.
                        if (finishstepid == et.CurrentStep)
                        {
                            UpdateSubProgress(MaxSubProgressID, et.ProgressID, "5星");
                            UpdateMainProgress(et.BusinessID, et.CurrentStep);
                            FinishService(et.BusinessID);
                        }
                        else
                        {
                            #region 跳转下一个步骤


                            // Otherwise a new sub-progress is added at the feedback step, using
                            // the same timestamp for both time arguments. The main progress is
                            // then moved to that step before the ticket is finished.
                            var sp = new WorkFlowSubProgress();
                            sp.add(
                                             PublicFuction.CNullToStr(et.ProgressID),
                                             PublicFuction.CNullToStr(et.FlowID),
                                             PublicFuction.CNullToStr(finishstepid),
                                             "0",
                                             "4",
                                             PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"),
                                             PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"),
                                             "7天后App业主评价5星满意闭单",
                                             "0");
                            UpdateMainProgress(et.BusinessID, finishstepid);
                            FinishService(et.BusinessID);
                            #endregion
                        }

                    }
                    // This runs for every selected row, including rows for which no feedback step
                    // was found and no workflow change was made.
                    FeedBackFromApp(et);
                }
            }
        }


        /// <summary>
        /// Follows the same close-out flow as FeedBackFromApp but without the Sources filter, so it
        /// applies to any ticket finished more than seven days ago with ServiceState 7.
        /// </summary>
        public void FeedBackFromTELLANEX()
        {
            string sql = "select s.ID,M.ProgressID,s.FlowID,CurrentStep from SR_Services s WITH(NOLOCK) , WF_MainProgress m WITH(NOLOCK)  where   s.AccomplishTime<'9999-01-01'  and Dateadd(day,7,s.AccomplishTime)<GETDATE() and  s.ServiceState=7  and s.ID=m.BusinessID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    FeedBackEntity et = new FeedBackEntity();
                    et.ProgressID = PublicFuction.CNullToInt64(dt.Rows[i]["ProgressID"]);
                    et.FlowID = PublicFuction.CNullToInt(dt.Rows[i]["FlowID"]);
                    et.CurrentStep = PublicFuction.CNullToInt(dt.Rows[i]["CurrentStep"]);
                    et.Mode = 3;
                    et.BusinessID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);//要把ID返回
                    et.BackUserID = 0;
                    et.BackResult = 1;
                    et.FeedBackUserType = 1;
                    // Differs from FeedBackFromApp by recording Satisfaction 5 and FeedBackStatus
                    // 1.
                    et.Satisfaction = 5;
                    et.FeedBackStatus = 1;

                    int finishstepid = GetFeedBackStepID(et.FlowID);
                    int MaxSubProgressID = GetMaxSubProgress(et.ProgressID);
                    if (finishstepid > 0)
                    {
                        if (finishstepid == et.CurrentStep)
                        {
                            // Uses UpdateSubProgress_TELLANEX rather than UpdateSubProgress to
                            // stamp the latest sub-progress.
                            UpdateSubProgress_TELLANEX(MaxSubProgressID, et.ProgressID, "5星");
                            UpdateMainProgress(et.BusinessID, et.CurrentStep);
                            FinishService(et.BusinessID);
                        }
                        else
                        {
                            #region 跳转下一个步骤


                            var sp = new WorkFlowSubProgress();
                            sp.add(
                                             PublicFuction.CNullToStr(et.ProgressID),
                                             PublicFuction.CNullToStr(et.FlowID),
                                             PublicFuction.CNullToStr(finishstepid),
                                             "0",
                                             "4",
                                             PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"),
                                             PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"),
                                             "7天后评价5星满意闭单",
                                             "0");
                            UpdateMainProgress(et.BusinessID, finishstepid);
                            FinishService(et.BusinessID);
                            #endregion
                        }

                    }
                    // Passes the entity to the FeedBackFromTELLANEX overload for every row,
                    // whether or not a feedback step was found.
                    FeedBackFromTELLANEX(et);
                }
            }
        }

        /// <summary>
        /// Returns the ticket's ServicesID column as a string, or an empty string when the ID does
        /// not exist.
        /// </summary>
        public string GetServicesID(long ID)
        {
            string sql = "select ServicesID from  SR_Services WITH(NOLOCK)  where ID=" + ID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0]["ServicesID"]);
            return "";
        }

        /// <summary>
        /// Sends an orderFinish request for ServicesID, with app id, endpoint and secret read from
        /// parameter IDs 2, 4 and 3. It returns true only when the JSON response has data whose
        /// result_status converts to 0.
        /// </summary>
        public bool GetWelvenex(string companyName, string ServicesID)
        {
            string app_id = GetParamValue(2);//配置ServiceID
            string Yajuleurl = GetParamValue(4);//配置地址
            bool IsSucess = false;
            // The timestamp is Unix time in whole seconds, truncated by the long cast, and the
            // same value goes into both the signed parameters and the query string.
            TimeSpan cha = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            Dictionary<string, string> pr = new Dictionary<string, string>();
            pr.Add("ver", "1.0");
            pr.Add("app_id", app_id);
            pr.Add("method", "property.ebaOrderLinkage.orderFinish");
            pr.Add("timestamp", ((long)cha.TotalSeconds).ToString());
            // The params value is a JSON object built by concatenation, for example
            // {"servicesId":"S1"}.
            pr.Add("params", "{\"servicesId\":\"" + ServicesID + "\"}");

            //调用 获取Sign
            string md5 = GetSign(pr);
            // The query string lists parameters in a different order from the signature. The sign
            // does not depend on this order because GetSign sorts the keys itself.
            string url = "ver=1.0";
            url += "&timestamp=" + (long)cha.TotalSeconds;
            url += "&method=property.ebaOrderLinkage.orderFinish";
            url += "&params={\"servicesId\":\"" + ServicesID + "\"}";
            url += "&app_id=" + app_id;
            url += "&sign=" + md5;

            // HttpGet throws when the request fails or returns an error status. Nothing here
            // catches that, so the exception reaches the caller.
            string HttpResult = HttpGet(Yajuleurl, url);

            // The raw response is logged before parsing, so it is kept even when deserialization
            // fails.
            new SystemOperationLog().add(String.Format("{0}接口返回的结果:{1}", companyName, HttpResult));

            //增加处理日志
            ResultResponse Result = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultResponse>(HttpResult);
            if (Result != null && Result.data != null)
            {
                if (PublicFuction.CNullToInt64(Result.data.result_status) == 0)
                {
                    IsSucess = true;
                }
            }
            // Logs the status, or null when the response or its data section is missing, and then
            // logs the final success flag.
            new SystemOperationLog().add(String.Format("结果:{0}", Result != null && Result.data != null ? (object)Result.data.result_status : null));
            new SystemOperationLog().add(String.Format("{0}接口返回的结果:{1}", companyName, IsSucess));

            return IsSucess;
        }
        /// <summary>
        /// Reads ParamValue for one ID under a single fixed parameter type and returns an empty
        /// string when that entry is absent.
        /// </summary>
        public string GetParamValue(long paramValueID)
        {
            string sql = "SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID='9010058080' AND ParamValueID=" + paramValueID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
            }
            return "";
        }
        public static string HttpGet(string Url, string postDataStr)
        {
            // The "?" is added only when a query string is present. Values are appended without
            // URL encoding, so the JSON braces and quotes are sent as they are.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            // The body is always decoded as UTF-8, whatever charset the response declares.
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();

            return retString;
        }


        /// <summary>
        /// Builds the MD5 sign: keys are sorted, the params value is replaced by its key-sorted
        /// JSON form, and "key=value" pairs are joined with "&amp;" before the secret is appended.
        /// </summary>
        private string GetSign(Dictionary<string, string> parameters)
        {
            //调用 获取秘钥
            string secret = GetParamValue(3);
            string Sign = "";
            // 第一步：检查参数是否已经排序
            parameters = parameters.OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value);


            // 第二步：把所有参数名和参数值串在一起
            StringBuilder query = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                if (pair.Key == "params")
                {
                    query.Append(pair.Key).Append("=");
                    // If the params JSON cannot be parsed, this writes "params=" with an empty
                    // value and the sign is still computed.
                    query.Append(BuildBizSignatureOriginalString(pair.Value)).Append("&");
                }
                else
                {
                    query.Append(pair.Key).Append("=").Append(pair.Value).Append("&"); ;
                }
            }
            // The trailing '&' is dropped and the secret is appended with no separator. For
            // example, "app_id=A&method=M&params={...}&timestamp=T&ver=1.0" is followed directly
            // by the secret before hashing.
            Sign = query.ToString().TrimEnd('&') + secret;

            Sign = WelvenexMd5Util.Md5(Sign);

            string sign = Sign;
            return sign;
        }

        /// <summary>
        /// Passes the values straight to Services_EditUserQueryRelation and returns that
        /// procedure's ReturnCode unchanged.
        /// </summary>
        public ReturnCode EditUserQueryRelation(string Business, string MobilePhone, long UserID, string DirectSupervisorUserID, string DirectSupervisorUserName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Business", SqlDbType.VarChar, 200, Business);
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 20, MobilePhone);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pl.addParameter("@DirectSupervisorUserID", SqlDbType.VarChar, 200, DirectSupervisorUserID);
            pl.addParameter("@DirectSupervisorUserName", SqlDbType.VarChar, 400, DirectSupervisorUserName);
            ReturnCode rc = DataSource.RunProc("Services_EditUserQueryRelation", pl);
            return rc;
        }

        /// <summary>
        /// Returns the current user's DirectSupervisorUserID as text, or "0" when the user has no
        /// settings row.
        /// </summary>
        public string GetSupervisorUserID()
        {
            string DirectSupervisorUserID = "0";
            var sql = string.Format(@"select DirectSupervisorUserID from  SR_OperatorSetting with(NOLOCK) where UserID='{0}'", SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
                DirectSupervisorUserID = PublicFuction.CNullToStr(dt.Rows[0]["DirectSupervisorUserID"]);
            return DirectSupervisorUserID;
        }

        /// <summary>
        /// Collects the UserID column returned by Services_GetPaymentDepartment into a comma list,
        /// so rows 5 and 7 give "5,7" and no rows give "".
        /// </summary>
        public string GetPaymentTypeUserID(string PaymentType)
        {
            //缴费
            string UserID = "";
            DataTable dt = new DataTable();
            // PaymentType is converted to Int64 before it goes into the condition fragment, so
            // only a number reaches the SQL text the procedure receives.
            string condition = " and b.PaymentType=" + PublicFuction.CNullToInt64(PaymentType);
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.VarChar, 200, condition);
            DataSource.RunProc("Services_GetPaymentDepartment", pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow i in dt.Rows)
                {
                    UserID += i["UserID"] + ",";
                }
            }
            return UserID.TrimEnd(',');
        }
        /// <summary>
        /// Joins the RelationUserID values returned by System_GetRoomUser with commas and drops the
        /// trailing comma, giving "" when there are no rows.
        /// </summary>
        public string GetRoomUserID(long RoomID)//缴费添加
        {
            string UserID = "";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@RoomID", SqlDbType.BigInt, 8, RoomID);
            DataSource.RunProc("System_GetRoomUser", pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow i in dt.Rows)
                {
                    UserID += i["RelationUserID"] + ",";
                }
            }
            return UserID.TrimEnd(',');
        }

        /// <summary>
        /// A recursive CTE walks from the room up through ParentID, and the first returned ancestor
        /// (or the room itself) with ResKind 2 supplies the result. An empty string is returned
        /// when none qualifies.
        /// </summary>
        public string GetGroupRoomId(string RoomID)
        {
            string GroupRoomId = string.Empty;
            var sql = @";WITH cte AS 
                    (SELECT  housename,id,ParentID,ResKind FROM CRM_HouseInfo with(nolock) WHERE ID=@RoomID " +
     @"UNION all SELECT  t.housename,t.id,t.ParentID,t.ResKind FROM cte c inner join CRM_HouseInfo t with(nolock) on c.ParentID=t.id)SELECT ID FROM cte where ResKind=2";

            ParameterList pl = new ParameterList();
            pl.addParameter("@RoomID", SqlDbType.VarChar, 50, RoomID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
                GroupRoomId = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);

            return GroupRoomId;
        }

        /// <summary>
        /// Defaults to 5 and uses the stored IsTitle only when it converts to a positive number. So
        /// 0 or null gives 5, and 3 gives 3.
        /// </summary>
        public int GetIsTitleById(long BusinessID)
        {
            int IsTitle = 5;
            var sql = string.Format(@"select IsTitle from SR_Services with(nolock) where ID={0}", BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0]["IsTitle"]) > 0)
            {
                IsTitle = PublicFuction.CNullToInt(dt.Rows[0]["IsTitle"]);
            }

            return IsTitle;
        }
        #region 构建重排序后的BODY体
        /// <summary>
        /// 构建重排序后的BODY体
        /// </summary>
        /// <param name="bizParamsString">业务参数字符串，形如：{"bodyParamA":"b",...,"bodyParamC":"d"}</param>
        public string BuildBizSignatureOriginalString(string bizParamsString)
        {
            // Null or empty input returns an empty string, and any parse or formatting exception
            // below also gives an empty string instead of being thrown.
            if (string.IsNullOrEmpty(bizParamsString))
            {
                return "";
            }

            try
            {
                // The JSON is parsed into a dictionary so its keys can be rewritten in sorted
                // order.
                Dictionary<string, object> json = WelvenexJsonUtil.JsonToDictionary(bizParamsString);

                return BuildSortedJsonString(json);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 简单实现一个json转换成有序字符串的方法
        /// </summary>
        private string BuildSortedJsonString(Dictionary<string, object> jsonObj)
        {
            // Writes the object back out as JSON text with the top-level keys in sorted order.
            // Each value is formatted by ProcessJsonValue and keys are quoted as they stand.
            if (jsonObj == null)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder(64);
            sb.Append("{");

            // Sorting keeps the string the same for the same keys no matter what order they had in
            // the input, which the signature needs.
            jsonObj = jsonObj.OrderBy(o => o.Key).ToDictionary(p => p.Key, p => p.Value);

            foreach (KeyValuePair<string, object> entry in jsonObj)
            {
                string key = entry.Key;
                Object value = entry.Value;

                sb.Append("\"" + key + "\":");
                
                ProcessJsonValue(sb, value);

                sb.Append(",");
            }

            // 去除最后的','
            if (jsonObj.Count > 0)
            {
                // The comma is removed only when at least one entry was written, so an empty
                // object becomes "{}".
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");

            return sb.ToString();
        }
        #endregion
    }
}
