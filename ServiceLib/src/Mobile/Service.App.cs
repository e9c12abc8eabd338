/*
 * Carries out operations for the mobile app on service orders in SR_Services and their workflow
 * records in WF_MainProgress and WF_SubProgress. Each method builds SQL or names a stored
 * procedure and runs it through DataSource, then returns a ReturnCode, its Code, a DataTable or a
 * small entity. Creating a service reads the target step from GetAction before starting a flow
 * through WorkFlow. The app-close callback reads each main progress of a service, moves it to the
 * step from GetFeedBackStepID, closes the sub-progress and calls FinishService before recording
 * feedback. ProcessJsonValue writes JSON text recursively together with BuildSortedJsonString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;
using WorkFlowLib;
using BelleRia.Log;
using Newtonsoft.Json;
using ServiceLib.Entity;

namespace ServiceLib.Mobile
{
    /// <summary>
    /// app 提供服务的Lib
    /// </summary>
    /// 
    public partial class Service : BelleRia.BusinessBase
    {
        /// <summary>
        /// 更新相关信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Int32 updateYGC(Int64 CustomerID, Int64 id, Int32 servicekind)
        {
            // Placeholder {0} is the customer info ID when servicekind is 0 and
            // BelleRia.Ado.SystemUsers.UserID otherwise, and {2} picks which SELECT runs. For
            // CustomerKind '1' the four personal phones are joined with single spaces and nulls
            // become empty text, so a mobile '138' alone gives '138' plus three spaces; kind '2'
            // uses the group LinkPhone. @phone is varchar(50), so longer text is cut to 50
            // characters. For a kind other than 0 or 1 neither SELECT runs, and NULL is written
            // into all four contact columns.
            string strSql = string.Format(@" 
            declare @name varchar(50)
            declare @phone varchar(50)
            declare @serviceKind int={2}
            if(@serviceKind=0)
            begin
            select @name = b.CustomerName,@phone=case b.CustomerKind when '1' then IsNull(c.MobilePhone,'')+' '
            +IsNull(c.WorkPhone,'')+' '+IsNull(c.HomePhone,'')+' '+IsNull(c.HurryPhone,'') when '2' then d.LinkPhone else '' end
            from Wygl_Tenement_CustomerInfo b
            left join Wygl_Tenement_IndividualInfo c on b.ID=c.CustomerID
            left join Wygl_Tenement_GroupInfo d on b.ID=d.CustomerID
            Left Join CRM_CustomerBusiness cb on b.CustomerID=cb.CustomerID
            left join System_ParamValue cbp on cbp.ParamTypeID='1006' and cb.SpecialIdentity=cbp.ParamValueID
                           where b.ID={0};
            end
            if(@serviceKind=1)
            begin
            select @phone=MobilePhone,@name=username from System_Users where UserID={0}
            end
            update SR_services set CustomerName = @name,customerphone=@phone,ContactName=@name,ContactPhone=@phone where id ={1}", (servicekind == 0 ? CustomerID : BelleRia.Ado.SystemUsers.UserID), id, servicekind);
            ReturnCode rt = DataSource.Execute(strSql, null);
            
            // Only the Code of the ReturnCode is passed back; its Summary is dropped.
            return rt.Code;
        }

        /// <summary>
        /// 更新工单的说明
        /// </summary>
        /// <param name="progressID"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public Int32 updateYGC_SubProgress(Int64 progressID, string content)
        {
            
            // Only the newest sub-progress, the one with the highest SubProgressID for the flow,
            // gets the advice. With no sub-progress rows the maximum is NULL, so the WHERE matches
            // nothing and no row changes.
            string strSql = string.Format(@" 
            declare @SubProgressid int
            select @SubProgressid=max(SubProgressID) from WF_SubProgress where ProgressID={0}
            update WF_SubProgress set Advice=@Advice where ProgressID={0} and SubProgressID=@SubProgressid", progressID);
            ParameterList p = new ParameterList();
            // A null content is stored as an empty string rather than NULL.
            p.addParameter("@Advice", SqlDbType.NVarChar, 4000, content ?? string.Empty);
            ReturnCode rt = DataSource.Execute(strSql, p);
            return rt.Code;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="result"></param>
        /// <param name="value"></param>
        private void ProcessJsonValue(StringBuilder result, object value)
        {
            // Writes one value as JSON text. Null becomes null, strings go between double quotes
            // as given, and int, double, decimal and float use their default text. A
            // Dictionary<string, object> goes through BuildSortedJsonString, bool becomes true or
            // false, and an ArrayList becomes a bracketed list with each element passed back
            // through this method. Any other type, long included, falls to ToString. An ArrayList
            // of 1, "a", null and true becomes [1,"a",null,true].
            if (value == null)
            {
                result.Append("null");
            }
            else if (value is string)
            {
                result.Append("\"" + value + "\"");
            }
            else if (value is int || value is double || value is decimal || value is float)
            {
                result.Append(value);
            }
            else if (value is Dictionary<string, object>)
            {
                result.Append(BuildSortedJsonString((Dictionary<string, object>)value));
            }
            else if (value is bool)
            {
                // bool.ToString gives "True" or "False", which JSON needs in lower case.
                result.Append(value.ToString().ToLower());
            }
            else if (value is ArrayList)
            {
                result.Append("[");
                ArrayList obj = value as ArrayList;
                for (int i = 0; i < obj.Count; i++)
                {
                    ProcessJsonValue(result, obj[i]);
                    // A comma follows every element except the last, so an empty ArrayList yields
                    // [].
                    if (i < obj.Count - 1)
                    {
                        result.Append(",");
                    }
                }
                result.Append("]");
            }
            else
            {
                result.Append(value.ToString());
            }
        }

        

        /// <summary>
        /// 描述: 服务次数统计
        /// </summary>
        public ServiceCountEntity GetCustomerServiceCountDCS(long CustomerID, string HouseID)
        {
            string CountSql = "";
            // Counts by customer only when a positive CustomerID comes with an empty HouseID;
            // otherwise, including a null HouseID, it counts by CustomerRoomID using HouseID. The
            // parameter setup below repeats this choice, so the two conditions must stay
            // identical.
            if (CustomerID > 0 && HouseID == "")
            {
                // FinishCount counts non-cancelled services whose main progress has ProgressStatus
                // 5, AllCount counts all non-cancelled ones, and ProcessCount is the difference: 7
                // services with 3 at status 5 give AllCount 7, ProcessCount 4 and FinishCount 3.
                // Rows come from the inner join, so a service is counted once per matching
                // WF_MainProgress row.
                CountSql = @"
                        Declare 
                        @ProcessCount int ,
                        @FinishCount int,
                        @Count	int

                        Select 
                        @FinishCount=COUNT(*) 
                        From SR_Services S WITH(NOLOCK)
                        Inner Join WF_MainProgress M  WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
                        Where 
                        IsNull(S.IsCancel,0)=0
                        And S.CustomerID=@CustomerID
                        And M.ProgressStatus IN(5)

                        Select 
                        @Count=COUNT(*) 
                        From SR_Services S WITH(NOLOCK)
                        Inner Join WF_MainProgress M  WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
                        Where 
                        IsNull(S.IsCancel,0)=0
                        And S.CustomerID=@CustomerID

                        Select 
                        @Count As AllCount,
                        (IsNull(@Count,0)-IsNull(@FinishCount,0)) As ProcessCount,
                        @FinishCount As FinishCount";
            }
            else
            {
                CountSql = @"
                            Declare 
                            @ProcessCount int ,
                            @FinishCount int,
                            @Count	int

                            Select 
                            @FinishCount=COUNT(*) 
                            From SR_Services S WITH(NOLOCK)
                            Inner Join WF_MainProgress M  WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
                            Where 
                            IsNull(S.IsCancel,0)=0
                            And S.CustomerRoomID=@CustomerRoomID
                            And M.ProgressStatus IN(5)

                            Select 
                            @Count=COUNT(*) 
                            From SR_Services S WITH(NOLOCK)
                            Inner Join WF_MainProgress M  WITH(NOLOCK) On S.ID=M.BusinessID and S.FlowID=M.FlowID
                            Where 
                            IsNull(S.IsCancel,0)=0
                            And S.CustomerRoomID=@CustomerRoomID

                            Select 
                            @Count As AllCount,
                            (IsNull(@Count,0)-IsNull(@FinishCount,0)) As ProcessCount,
                            @FinishCount As FinishCount";
            }
            ParameterList parameter = new ParameterList();
            if (CustomerID > 0 && HouseID == "")
                parameter.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            else
                parameter.addParameter("@CustomerRoomID", SqlDbType.BigInt, 0, HouseID);
            DataTable CountTable = new DataTable();
            DataSource.Query(CountSql, parameter, CountTable);
            ServiceCountEntity Entity = new ServiceCountEntity();
            // The final SELECT of variables yields one row, and COUNT gives 0 when nothing
            // matches, so the entity then holds zeros; an empty table would leave its defaults.
            if (CountTable.Rows.Count > 0)
            {
                Entity.AllCount = BelleRia.Base.PublicFuction.CNullToInt(CountTable.Rows[0]["AllCount"]);
                Entity.ProcessCount = BelleRia.Base.PublicFuction.CNullToInt(CountTable.Rows[0]["ProcessCount"]);
                Entity.FinishCount = BelleRia.Base.PublicFuction.CNullToInt(CountTable.Rows[0]["FinishCount"]);
            }
            return Entity;
        }

        /// <summary>
        /// //获取服务的管理类型
        /// </summary>
        /// <param name="BusinessID">服务ID</param>
        /// <returns></returns>
        public DataTable GetManagementTypeById(Int64 BusinessID)
        {
            // BusinessID is an Int64, so the formatted text is digits only; an unknown ID returns
            // an empty table.
            string strSql = string.Format(@"select ManagementType,PurveyID from SR_Services with(nolock) where ID={0}", BusinessID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据服务Id获取部门负责人（设置了当值绑定的关系中的人员）
        /// </summary>
        /// <param name="Id">服务Id</param>
        /// <returns>部门负责人多个人，用','分隔</returns>
        public string GetBindUsers(Int64 Id)
        {
            string userId=string.Empty;
            DataTable dt=new DataTable();
            ParameterList p=new  ParameterList();
            // The Int64 ID is passed as a VarChar parameter and compared with a.ID by the server.
            p.addParameter("@ID",SqlDbType.VarChar,20,Id);
            StringBuilder sb = new StringBuilder();
            sb.Append(" select  DirectSupervisorUserID from  SR_Services a with(nolock) ");
            sb.Append(" left join SR_OperatorSetting b with(nolock) ");
            // The left join keeps the service row when its ReceptionUserID has no
            // SR_OperatorSetting entry, so that row gives a DBNull supervisor.
            sb.Append(" on a.ReceptionUserID=b.UserID where a.ID=@ID");
            DataSource.Query(sb.ToString(), p, dt);
            if (dt != null && dt.Rows.Count>0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    userId += (PublicFuction.CNullToStr(dr["DirectSupervisorUserID"]))+",";
                }
            }
            // Each value gets a trailing comma and all trailing commas are trimmed, so supervisor
            // rows 5 and 9 give "5,9" and an unknown service gives an empty string.
            return userId.TrimEnd(',');
        }

        /// <summary>
        /// 描述：根据accUserID獲取主管
        /// </summary>
        public DataTable GetAcceptByUserId(string UserID)
        {
            DataTable dt = new DataTable();
            List<string> ids = new List<string>();
            // Only comma-separated parts that parse as long are kept and rewritten in numeric
            // form, so the IN list holds digits only; "12, x,7" becomes "12,7". A null UserID is
            // treated as an empty string.
            foreach (string part in (UserID ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                    ids.Add(value.ToString());
            }
            string strsql = string.Format("select a.UserID,a.UserName,a.DepartmentID,b.DepartmentName,f.ParamValueName,f.ParamValue from System_Users a with(nolock) left join System_Department b with(nolock) on a.DepartmentID=b.DepartmentID left join system_paramvalue f on a.Business = f.paramvalue and f.paramtypeid = '10400501' where a.UserID in ({0}) ", string.Join(",", ids.ToArray()));
            DataSource.Query(strsql, null, dt);
            return dt;
           
        }
        /// <summary>
        /// APP创建服务用本地方法替代WebService中的方法
        /// </summary>

        public ReturnCode InsertSrWfSuprogres(string flowID, Int64 BusinessId, string Title, int stepid)
        {
            ReturnCode rt = new ReturnCode();
            rt.Code = 100;
            try
            {
                // Step 0 is treated as step 1 before the flow step is looked up.
                if (stepid == 0)
                    stepid = 1;
                // GetAction runs before start2, so an exception from it leaves no flow started by
                // this method; its JumpStep is the step handed to WF_ProgressUserInsert for the
                // new progress.
                FlowStep entity = GetAction(PublicFuction.CStrToInt(flowID), stepid);
                WorkFlow wf = new WorkFlow();
                long progressID = wf.start2(flowID, BusinessId.ToString(), "-1", Title);
                new WorkFlow().WF_ProgressUserInsert(progressID, PublicFuction.CStrToInt64(flowID), entity.JumpStep);
            }
            catch (Exception ex)
            {
                // Any exception from the three calls becomes Code -2 with its message, while
                // success keeps Code 100; a flow that start2 already began is not undone here.
                rt.Code = -2;
                rt.Summary = "创建失败,流程异常,原因:" + ex.Message;
            }
            return rt;
        }



        /// <summary>
        /// 判断是否安全服务,是随机点击(1)、轮巡(2)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="HouseId"></param>
        /// <returns></returns>
        public DataTable GetUserPower(string UserID, long HouseId)
        {
            string errMsg = string.Empty;
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@UserId", System.Data.SqlDbType.VarChar, 4000, UserID);
            p.addParameter("@HouseId", System.Data.SqlDbType.BigInt, 8, HouseId);
            // The ReturnCode from the procedure is not passed on, so callers see only the rows
            // filled into dt.
            ReturnCode rt = DataSource.RunProc("Services_GetServicePowerByUserId", p,dt);
            return dt;
        }


        /// <summary>
        /// 描述：app关闭服务单后的回调-记录
        /// </summary>
        public void FeedBackFromApp(Int32 BusinessID)
        {
            // A BusinessID of 0 or less does nothing.
            if (BusinessID > 0)
            {
                // One row comes back for each WF_MainProgress row of the service, and the loop
                // closes each in turn.
                string strSql = "select s.ID,M.ProgressID,s.FlowID,CurrentStep from SR_Services s WITH(NOLOCK) , WF_MainProgress m WITH(NOLOCK) where s.ID=" + BusinessID + " and s.ID=m.BusinessID";
                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        var model = new FeedBackEntity();
                        model.ProgressID = PublicFuction.CNullToInt64(dt.Rows[i]["ProgressID"]);
                        model.FlowID = PublicFuction.CNullToInt(dt.Rows[i]["FlowID"]);
                        model.CurrentStep = PublicFuction.CNullToInt(dt.Rows[i]["CurrentStep"]);
                        // These fixed values are what FeedBackFromApp(model) records for every app
                        // close.
                        model.Mode = 3;
                        model.BusinessID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        model.BackUserID = 0;
                        model.BackResult = 1;
                        model.FeedBackUserType = 1;
                        model.Satisfaction = 1;

                        #region 反馈 - 关闭

                        int Flow300ReturnID = GetFeedBackStepID(model.FlowID);//反馈  关闭
                        long MaxSubProgressID = GetMaxSubProgress(model.ProgressID);

                        // A step ID of 0 or less skips the closing, and only the feedback below is
                        // recorded.
                        if (Flow300ReturnID > 0)
                        {
                            // The two checks are exact opposites, so exactly one branch runs. If
                            // the flow already sits at the target step, the newest sub-progress is
                            // closed in place. Otherwise a new sub-progress with status "4" is
                            // added at that step and the main progress is moved there. Both
                            // branches end with FinishService.
                            if (Flow300ReturnID == model.CurrentStep)
                            {
                                UpdateSubProgressHD(MaxSubProgressID, model.ProgressID, "5星");
                                UpdateMainProgress(model.BusinessID, model.CurrentStep);
                                FinishService(model.BusinessID);
                            }
                            if (Flow300ReturnID != model.CurrentStep)
                            {
                                //添加子流程关闭
                                string news = "内部报事已完成";
                                WorkFlowSubProgress w = new WorkFlowSubProgress();
                                // Both the start and the end time come from DateTime.Now,
                                // formatted as yyyy-MM-dd HH:mm:ss.
                                w.add(PublicFuction.CNullToStr(model.ProgressID), PublicFuction.CNullToStr(model.FlowID), PublicFuction.CNullToStr(Flow300ReturnID), "0", "4", PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"), PublicFuction.CNullToStr(DateTime.Now, "yyyy-MM-dd HH:mm:ss"), news, "0");
                                UpdateMainProgress(model.BusinessID, Flow300ReturnID);
                                FinishService(model.BusinessID);
                            }
                        }

                        #endregion

                        // This calls the overload taking a FeedBackEntity, not this method again,
                        // and it runs whether or not the flow was closed above.
                        FeedBackFromApp(model);
                    }
                }
            }
        }

        /// <summary>
        /// 更新子流程为内部报事已完成
        /// </summary>
        /// <param name="SubProgressID"></param>
        /// <param name="ProgressID"></param>
        /// <param name="Star"></param>
        public void UpdateSubProgressHD(Int64 SubProgressID, Int64 ProgressID, string Star)
        {
            // Marks the given sub-progress as handled: DealDate becomes now, OperatorStatus 4, the
            // advice a fixed text and UserID the value of BelleRia.Ado.SystemUsers.UserID. Both
            // IDs are Int64 and are written as digits.
            string strSql = "Update WF_SubProgress  Set DealDate='" + PublicFuction.CNullToDate(DateTime.Now, "yyyy-MM-dd HH:mm:ss") + "', OperatorStatus=4 , Advice='内部报事已完成',UserID='" + BelleRia.Ado.SystemUsers.UserID + "'  Where ProgressID=" + ProgressID + " and SubProgressID=" + SubProgressID;
            DataSource.Execute(strSql, null);
        }

        private static ILogger logger_Err = new Logger();

        /// <summary>
        /// 流程动作实体类
        /// </summary>
        public class FlowStep
        {
            private int actionID;
            /// <summary>
            /// 动作ID
            /// </summary>
            public int ActionID
            {
                get { return actionID; }
                set { actionID = value; }
            }
            private string actionName;
            /// <summary>
            /// 动作名称
            /// </summary>
            public string ActionName
            {
                get { return actionName; }
                set { actionName = value; }
            }
            /// <summary>
            /// InsertSrWfSuprogres hands this step to WF_ProgressUserInsert right after starting
            /// the flow.
            /// </summary>
            private int jumpStep;
            /// <summary>
            /// 跳转节点ID
            /// </summary>
            public int JumpStep
            {
                get { return jumpStep; }
                set { jumpStep = value; }
            }
            private string jumpStepName;
            /// <summary>
            /// 跳转节点名称
            /// </summary>
            public string JumpStepName
            {
                get { return jumpStepName; }
                set { jumpStepName = value; }
            }
            private string nextUsers;
            /// <summary>
            /// 下步接收工单的用户ID
            /// </summary>
            public string NextUsers
            {
                get { return nextUsers; }
                set { nextUsers = value; }
            }
            private int actionFlag;
            /// <summary>
            /// 动作标记  1：未完成 2：完成
            /// </summary>
            public int ActionFlag
            {
                get { return actionFlag; }
                set { actionFlag = value; }
            }
        }

        /// <summary>
        /// 返回数据
        /// </summary>
        public class ResultResponse
        {

            /// <summary>
            /// 返回代码
            /// </summary>
            public string code { get; set; }

            /// <summary>
            /// 返回的信息（中文）
            /// </summary>
            public string msg_cn { get; set; }

            /// <summary>
            /// 返回的信息（英文）
            /// </summary>
            public string msg_en { get; set; }

            /// <summary>
            /// 返回的数据
            /// </summary>
            public data data { get; set; }

        }

        /// <summary>
        /// 返回的数据
        /// </summary>
        public class data
        {

            /// <summary>
            /// 返回的信息
            /// </summary>
            public string result_msg { get; set; }

            /// <summary>
            /// 返回的结果
            /// true:成功 false:失败
            /// </summary>
            public string result_status { get; set; }
        }
    }

}
