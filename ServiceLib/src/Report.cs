/*
 * Builds and runs service-order report queries on SQL Server and returns each result as a
 * DataTable. ReportServicesList and ReportServicesListOrFinance each assemble one T-SQL batch in
 * the same order. First an optional house-name lookup, then a large select over Sr_Services
 * limited to the current operator's precincts, then the caller's Condition text. When the
 * IsShowCompliants field is "1", a union of complaint rows follows, and the batch ends by ordering
 * on reception date. The finance variant also builds and drops a temp table that maps each service
 * type to its top-level type name. MonthClassSummary and both Categories overloads pass parameters
 * to stored procedures through DataSource.RunProc and throw when the return code is negative,
 * while ServicesDetail selects orders received within a day range.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// 报表统计
    /// </summary>
    public class Report
    {
        /// <summary> 区分是否需要显示投诉件</summary>
        public string IsShowCompliants = "0";
        /// <summary>
        /// 构造函数
        /// </summary>
        public Report()
        { }

        #region 报表

        /// <summary>
        /// 获取服务单列表信息
        /// </summary>
        /// <param name="Condition">查询表达式</param>
        /// <returns></returns>
        public DataTable ReportServicesList(string Condition, string HouseID, string Between)
        {
            // sqlQuery receives the main select. Among its columns, D10, D20, D30 and DOther put
            // '√' in the single bucket that matches the minutes counted by DATEDIFF(n) between
            // ReceptionDate and DistributeDate. A 15-minute gap marks D20 and a 45-minute gap
            // marks DOther. A missing DistributeDate lands in D10. StateName maps states 1 and 2
            // (and NULL, read as 1) to the unfinished label and 3 and 4 to the finished one.
            string sqlQuery = "";
            // Stays empty unless complaint rows are requested, so concatenating it later adds
            // nothing in the default case.
            string sqlQuery1 = "";
            // Starts the batch by declaring @HouseName, so the select can always reference it.
            // When no HouseID is given, the variable is never assigned and every row's HouseName
            // column comes back NULL.
            string sqlQuery2 = "Declare @HouseName varchar(300)\n";
            ParameterList pms = new ParameterList();

            // The lookup statement and the @HouseID parameter are added together, only for a
            // non-empty HouseID. Otherwise the batch never mentions @HouseID, so no parameter is
            // needed.
            if (HouseID != null && !HouseID.Equals(""))
            {
                // 房产名
                sqlQuery2 += "Select  @HouseName=HouseName From Crm_HouseInfo Where ID =@HouseID \n";
                pms.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            }
            // Added unconditionally because the select always echoes @Between as the [Between]
            // column. A null Between is sent as an empty string and appears unchanged on every
            // row.
            pms.addParameter("@Between", SqlDbType.VarChar, 2000, Between ?? "");

            // PAS and PAAS keep each service's earliest PlansStartDate and ActualStartDate, and
            // PAE and PAAE keep the latest PlansEndDate and ActualEndDate. Row A survives only
            // when the self left join finds no row B of the same service with a more extreme date,
            // and Distinct folds ties into one row. The formatted columns return NULL when a date
            // falls on either boundary day written in the Case. Style 121 cut to 16 characters
            // keeps date plus hours and minutes, and style 108 cut to 5 keeps hours:minutes. The
            // inner join keeps only precincts linked to SystemUsers.UserID, whose value is written
            // into the text.
            sqlQuery = "Select  S.ID, S.ServicesID, S.precinctID,S.CustomerID, S.CustomerTypeID, S.CustomerName, S.CustomerRoomID, S.ContactName, S.ContactPhone, S.ContactAddress, \n" +
                        " S.AgentName, S.AgentPhoto, S.ServiceTypeID, S.ServiceLevel, S.Sources, S.Title, S.[Content], S.AppointDate, S.ExpectedDate, S.ReceptionDate, S.ReceptionUserID, S.Annex, \n" +
                        " S.RecordingAnnex, S.SpotCircs, S.PhotoAnnex, S.ProtocolAnnex, S.ProgramAnnex, S.EndCaseAnnex, S.FeedIsRepeat, S.ChargeSum, S.PaidSum, S.DisCount, S.Costs, \n" +
                        " S.IsRepeat, S.RelatedServicesID, S.CreateDate, S.CreateUserID, S.Remark, S.CustomerRoomName, S.ServiceState, S.IsCallBack, S.IsIssue, S.HouseType, S.LastTime, \n" +
                        " S.UpKeep, S.AllotIdea, S.OriginID, S.ItemTypeID, S.CostsTime, S.UpKeepTime, S.RemindCount, S.IsDelay, S.Progress, S.FlowID, S.WorkerIDs, S.WorkerNames, \n" +
                        " S.CustomerManager, S.IsChargePay, S.DistributeDate, S.EquipID, S.AccomplishTime, S.LeaderRemark ,\n" +
                        "S.BaseFinishTime, @HouseName As HouseName,@Between As [Between],\n" +
                    " Convert(varchar(16),S.ReceptionDate,121) As ReceptionDateF, \n" +
                    " Convert(varchar(5),S.DistributeDate,108) As DistributeDateTime, \n" +
                    " Case When DateDiff(y,PAS.PlansStartDate,'1900-01-01')=0 Then Null When DateDiff(y,PAS.PlansStartDate,'9999-01-01')=0 Then Null \n" +
                    " Else Convert(varchar(16),PAS.PlansStartDate,121) End As PlansStartDateF, \n" +
                    " Case When DateDiff(y,PAE.PlansEndDate,'1900-01-01')=0 Then Null When DateDiff(y,PAE.PlansEndDate,'9999-01-01')=0 Then Null \n" +
                    " Else Convert(varchar(16),PAE.PlansEndDate,121) End As PlansEndDateF, \n" +
                    " Case When DateDiff(y,PAAE.ActualEndDate,'1900-01-01')=0 Then Null When DateDiff(y,PAAE.ActualEndDate,'9999-01-01')=0 Then Null \n" +
                    " Else Convert(varchar(16),PAAE.ActualEndDate,121) End As ActualEndDateF, \n" +
                    " Case When DateDiff(y,PAAS.ActualStartDate,'1900-01-01')=0 Then Null When DateDiff(y,PAAS.ActualStartDate,'9999-01-01')=0 Then Null \n" +
                    " Else Convert(varchar(16),PAAS.ActualStartDate,121) End As ActualStartDateF, \n" +
                    "Convert(varchar(16),S.ReceptionDate,121) As ReceptionDateTime,\n"+
                    "Convert(varchar(5),PAAS.ActualStartDate,108) As ActualStartDateTime,\n"+
                    " pc.CompanyName As ConcertCompanyName ,"+
                    "Case When S.DistributeDate Is Null \n"+
                    "\tOR DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=10\n"+
                    "Then '√' ELSE ''\n"+
                    "END AS D10,\n"+
                    "Case When S.DistributeDate Is NOT Null \n"+
                    "\tAND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >10\n"+
                    "\tAND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=20\n"+
                    "Then '√' ELSE ''\n"+
                    "END AS D20,\n"+
                    "Case When S.DistributeDate Is NOT Null \n"+
                    "\tAND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >20\n"+
                    "\tAND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=30\n"+
                    "Then '√' ELSE ''\n"+
                    "END AS D30,\n"+
                    "Case When S.DistributeDate Is NOT Null \n"+
                    "\tAND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >30\t\n"+
                    "Then '√' ELSE ''\n"+
                    "END AS DOther, \n" +
                    " UC.ChargeUserName As ChargeUserName,H.HouseName PrecinctName,  \n" +
                    " P1.ParamValueName As TimelinessName,P2.ParamValueName As SatisfactionName,\n" +
                    " P3.ParamValueName As AttitudeName,P4.ParamValueName As AcceptanceName, \n" +
                    " case S.HouseType when '1' then '交付物业' when '2' then '未交付物业'  \n" +
                    " when '3' then '其他' when '4' then '其他' end HouseTypeName, \n" +
                    " PL.LevelName LevelName,CT.ServiceTypeName ,SN.ParamValueName SourcesName, \n" +
                    " case IsNull(S.IsRepeat,'0') when '0' then '一次' else '二次' end RepeatName,  RU.UserName ReceptionUserName ,\n" +
                    " case IsNull(S.ServiceState,'1') when '1' then '未完成' when '2' then '未完成' when '3' then '已完成' when '4' then '已完成' else '未完成' end StateName " +
                    " From Sr_Services S  WITH(NOLOCK) \n"+
                    "Inner Join CRM_OperatorHouse OP  WITH(NOLOCK) On OP.OperatorCode=" + SystemUsers.UserID + " And S.PrecinctID=OP.HouseID \n"+
                        " Left Join Crm_HouseInfo H  WITH(NOLOCK) On S.PrecinctID=H.ID " +
                        " Left JOIN( \n" +
                        " Select Distinct A.ServiceID,A.PlansStartDate From  SR_ProcessingProgram A   WITH(NOLOCK) \n" +
                        " Left Join SR_ProcessingProgram B  WITH(NOLOCK) On A.ServiceID=B.ServiceID And A.PlansStartDate >B.PlansStartDate  \n" +
                        " Where B.ID Is NULL And A.PlansStartDate Is Not NULL \n" +
                        " ) PAS On S.ID=PAS.ServiceID \n" +
                        "Left JOIN(\n" +
                        " Select Distinct A.ServiceID,A.PlansEndDate From  SR_ProcessingProgram A  WITH(NOLOCK)  \n" +
                        " Left Join SR_ProcessingProgram B WITH(NOLOCK)  On A.ServiceID=B.ServiceID And A.PlansEndDate <B.PlansEndDate  \n" +
                        " Where B.ID Is NULL And A.PlansEndDate Is Not NULL \n" +
                        " ) PAE On S.ID=PAE.ServiceID \n" +
                        "Left JOIN(\n" +
                        " Select Distinct A.ServiceID,A.ActualEndDate From  SR_ProcessingProgram A  WITH(NOLOCK)  \n" +
                        " Left Join SR_ProcessingProgram B  WITH(NOLOCK) On A.ServiceID=B.ServiceID And A.ActualEndDate <B.ActualEndDate  \n" +
                        " Where B.ID Is NULL And A.ActualEndDate Is Not NULL \n" +
                        " ) PAAE On S.ID=PAAE.ServiceID \n" +
                        "Left JOIN(\n" +
                        " Select Distinct A.ServiceID,A.ActualStartDate From  SR_ProcessingProgram A   WITH(NOLOCK) \n" +
                        " Left Join SR_ProcessingProgram B  WITH(NOLOCK) On A.ServiceID=B.ServiceID And A.ActualStartDate >B.ActualStartDate  \n" +
                        " Where B.ID Is NULL And A.ActualStartDate  Is Not NULL \n" +
                        " ) PAAS On S.ID=PAAS.ServiceID \n" +
                        "Left Join ( \n" +
                        " select distinct ServiceID,dbo.FmerChargeUserName(ServiceID) As ChargeUserName  from SR_ProcessingProgram  WITH(NOLOCK) Where IsNull(ChargeUserID,0)>0 \n" +
                        " ) UC ON  S.ID=UC.ServiceID \n" +
                        " Left Join SR_Feedback_View F  WITH(NOLOCK) ON S.ID=F.ServiceID \n" +
                        " Left Join System_ParamValue P1  WITH(NOLOCK) On P1.ParamTypeID=3030 And F.Timeliness=P1.ParamValue \n" +
                        " Left Join System_ParamValue P2  WITH(NOLOCK) On P2.ParamTypeID=3025 And F.Satisfaction=P2.ParamValue \n" +
                        " Left Join System_ParamValue P3  WITH(NOLOCK) On P3.ParamTypeID=3035 And F.Attitude=P3.ParamValue \n" +
                        " Left Join System_ParamValue P4  WITH(NOLOCK) On P4.ParamTypeID=3037 And F.Acceptance=P4.ParamValue \n" +
                        " Left Join WF_MainProgress MP  WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID \n" +
                        " Left Join WF_Flow WF  WITH(NOLOCK) ON MP.FlowID=WF.FlowID  \n" +
                        " Left Join System_Style SC  WITH(NOLOCK) ON WF.StyleID= SC.StyleID  \n" +
                        " Left join SR_ServiceLevel PL  WITH(NOLOCK) on S.ServiceLevel=PL.LevelID and PL.StyleID=SC.StyleCatalog \n" +
                        " Left join SR_ServiceType CT  WITH(NOLOCK) on S.ServiceTypeID=CT.ServiceTypeID \n" +
                        " left join System_ParamValue SN  WITH(NOLOCK) on SN.ParamTypeID='3015' And  S.Sources=SN.ParamValueID \n" +
                        " Left Join System_Users RU  WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID \n" +
                        " left join CRM_PurveyCompany pc  WITH(NOLOCK) on pc.ID=s.ConcertCompanyID \n"+
                    " Where IsNull(S.ServiceState,'1') Not IN('4') \n" ;

            // The select ends with the Where clause excluding state '4' (NULL counts as '1').
            // Condition is appended directly after it, so a non-empty Condition has to start with
            // a connective such as And to form valid SQL.
            if (Condition != null)
            {
                sqlQuery += Condition;
            }

            // The complaint half copies sqlQuery, Condition included, and replaces every "('W')"
            // literal with "('8')". It then keeps only rows whose MP progress has a sub-progress
            // at a step of a flow whose style catalog is '8' and whose InterfaceID contains '3'.
            // Union, unlike Union All, drops rows identical in both halves. If Condition holds no
            // "('W')", the second half is a narrower copy of the first and adds no new rows.
            if (IsShowCompliants.Equals("1"))
            {
                // 显示投诉件，查询投诉件，并置于查询结果之后
                sqlQuery1 += " \n Union \n" + sqlQuery.Replace("('W')", "('8')") +
                            "\n And mp.id in ( \n" +
                    "select distinct ProgressID from wf_subprogress a  WITH(NOLOCK) ,\n" +
                    "( \n" +
                        "select a.FlowID,a.StepID from wf_flowstep a WITH(NOLOCK)  ,WF_Flow b WITH(NOLOCK) ,System_Style c  WITH(NOLOCK) \n" +
                        "where b.styleid = c.StyleID and a.flowid=b.flowid \n" +
                        "and c.stylecatalog ='8' and charindex('3',InterfaceID) >0\n" +
                    ") b \n" +
                    "where a.flowid=b.flowid and a.stepid=b.stepid\n" +
                    ") \n";
            }

            // The Order By is added once after both halves, so it sorts the combined union result.
            // S.ReceptionDate works here because ReceptionDate is in the select list. The lookup
            // statement placed earlier in sqlQuery2 runs first, so @HouseName is set before the
            // select reads it.
            sqlQuery2 += sqlQuery + sqlQuery1 + " Order By S.ReceptionDate\n";

            // The @HouseName assignment produces no result set, so the rows filling result come
            // from the select (or union) alone.
            DataTable result = new DataTable();
            DataSource.Query(sqlQuery2, pms, result);
            return result;
        }

        /// <summary>
        /// 获取服务单财务统计列表信息
        /// </summary>
        /// <param name="Condition">查询表达式</param>
        /// <returns></returns>
        public DataTable ReportServicesListOrFinance(string Condition, string HouseID, string Between)
        {
            // Same three-part assembly as ReportServicesList. This batch also creates, fills and
            // finally drops #tmp_ServiceType, all inside the one batch sent to DataSource.Query.
            string sqlQuery = "";
            string sqlQuery1 = "";
            string sqlQuery2 = "Declare @HouseName varchar(300)\n";
            ParameterList pms = new ParameterList();

            // As in ReportServicesList, @HouseID is bound only when a non-empty HouseID causes the
            // lookup statement to be written.
            if (HouseID != null && !HouseID.Equals(""))
            {
                // 房产名
                sqlQuery2 += "Select  @HouseName=HouseName From Crm_HouseInfo Where ID =@HouseID \n";
                pms.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            }
            // Always bound, because the select always outputs @Between as the [Between] column.
            pms.addParameter("@Between", SqlDbType.VarChar, 2000, Between ?? "");

            // The recursive CTE starts with every type's own row, then climbs one parent per pass.
            // Each new row keeps the original ServiceTypeID but takes the parent's name and
            // FatherID. Only rows whose FatherID is NULL or empty, meaning the root has been
            // reached, go into the temp table. For example, with type 12 under 5 under root 1
            // named R, the rows for 12 are (12, own name, 5), (12, name of 5, 1) and (12, R,
            // null), so the table gets (12, R). The leading semicolon ends the create statement
            // before the with clause.
            sqlQuery2 +=
                "create table  #tmp_ServiceType(   \n"
                    + "ServiceTypeID\tBIGINT,  \n"
                    + "ServiceTypeName varchar(max)  \n"
                    + ")  \n"
                    + ";with cte as(  \n"
                    + "select a.ServiceTypeID,a.ServiceTypeName,a.FatherID from SR_ServiceType a    \n"
                    + "union all   \n"
                    + "select c.ServiceTypeID,b.ServiceTypeName,b.FatherID from SR_ServiceType b    \n"
                    + "inner join cte c on b.ServiceTypeID = c.FatherID)  \n"
                    + "insert #tmp_ServiceType  select distinct ServiceTypeID,ServiceTypeName from cte where FatherID is null or LEN(FatherID)=0  \n";

            // ArriveIsDelay and BaseFinishIsDelay apply a 24*60 = 1440 minute limit from
            // ReceptionDate. With no arrival (or base finish) yet, the time up to GetDate() is
            // measured instead. An order received at 08:00 and reached at 09:00 the next day
            // counts 1500 minutes and gets 1. SatisfactionF flags satisfaction values 1–3 and
            // SatisfactionFAll any value above 0. The charge joins return one row per linked
            // customer charge detail, so a service with several charges repeats. WorkLoad sums all
            // its processing rows, and FirstServiceTypeName comes from the temp table. Unlike the
            // plain list, UC here has no ChargeUserID filter.
            sqlQuery =
                "Select  S.ID, S.ServicesID, S.precinctID,S.CustomerID, S.CustomerTypeID, S.CustomerName, S.CustomerRoomID, S.ContactName, S.ContactPhone, S.ContactAddress, \n" +
                        " S.AgentName, S.AgentPhoto, S.ServiceTypeID, S.ServiceLevel, S.Sources, S.Title, S.[Content], S.AppointDate, S.ExpectedDate, S.ReceptionDate, S.ReceptionUserID, S.Annex, \n" +
                        " S.RecordingAnnex, S.SpotCircs, S.PhotoAnnex, S.ProtocolAnnex, S.ProgramAnnex, S.EndCaseAnnex, S.FeedIsRepeat, S.ChargeSum, S.PaidSum, S.DisCount, S.Costs, \n" +
                        " S.IsRepeat, S.RelatedServicesID, S.CreateDate, S.CreateUserID, S.Remark, S.CustomerRoomName, S.ServiceState, S.IsCallBack, S.IsIssue, S.HouseType, S.LastTime, \n" +
                        " S.UpKeep, S.AllotIdea,S.ArriveDate, \n" +
                        "Case When S.ArriveDate Is Null Then Null Else DateDiff(MINUTE,S.ReceptionDate,S.ArriveDate) End as ArriveMinute, \n" +
                        "Case When S.ArriveDate Is Null And  DateDiff(MINUTE,S.ReceptionDate,GetDate())>(24*60) Then 1 \n" +
                        " When  S.ArriveDate Is Null And  DateDiff(MINUTE,S.ReceptionDate,GetDate())<=(24*60) Then 0\n" +
                        " When  DateDiff(MINUTE,S.ReceptionDate,S.ArriveDate)<=(24*60) Then 0\n" +
                        " Else 1 End As ArriveIsDelay,\n" +
                        "S.BaseFinishTime, \n" +
                        "Case When S.BaseFinishTime Is Null Then Null Else DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime) End as BaseFinishMinute, \n" +
                        "Case When S.BaseFinishTime Is Null And  DateDiff(MINUTE,S.ReceptionDate,GetDate())>(24*60) Then 1 \n" +
                        " When  S.BaseFinishTime Is Null And  DateDiff(MINUTE,S.ReceptionDate,GetDate())<=(24*60) Then 0\n" +
                        " When  DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime)<=(24*60) Then 0\n" +
                        " Else 1 End As BaseFinishIsDelay,\n" +
                        "S.OriginID,U1.UserName OriginUserName,S.ItemTypeID, S.CostsTime, S.UpKeepTime, S.RemindCount, S.IsDelay, S.Progress, S.FlowID, S.WorkerIDs, S.WorkerNames, \n" +
                        " S.CustomerManager, S.IsChargePay, S.DistributeDate, S.EquipID, S.AccomplishTime, S.LeaderRemark " +
                        ",@HouseName As HouseName,@Between As [Between],\n" +
                    " Convert(varchar(16),S.ReceptionDate,121) As ReceptionDateF, \n" +
                    " Convert(varchar(5),S.DistributeDate,108) As DistributeDateTime, \n" +
                    " Case When DateDiff(y,PAS.PlansStartDate,'1900-01-01')=0 Then Null When DateDiff(y,PAS.PlansStartDate,'9999-01-01')=0 Then Null \n" +
                    " Else Convert(varchar(16),PAS.PlansStartDate,121) End As PlansStartDateF, \n" +
                    " Case When DateDiff(y,PAE.PlansEndDate,'1900-01-01')=0 Then Null When DateDiff(y,PAE.PlansEndDate,'9999-01-01')=0 Then Null \n" +
                    " Else Convert(varchar(16),PAE.PlansEndDate,121) End As PlansEndDateF, \n" +
                    " Case When DateDiff(y,PAAE.ActualEndDate,'1900-01-01')=0 Then Null When DateDiff(y,PAAE.ActualEndDate,'9999-01-01')=0 Then Null \n" +
                    " Else Convert(varchar(16),PAAE.ActualEndDate,121) End As ActualEndDateF, \n" +
                    " Case When DateDiff(y,PAAS.ActualStartDate,'1900-01-01')=0 Then Null When DateDiff(y,PAAS.ActualStartDate,'9999-01-01')=0 Then Null \n" +
                    " Else Convert(varchar(16),PAAS.ActualStartDate,121) End As ActualStartDateF, \n" +
                    " UC.ChargeUserName As ChargeUserName,H.HouseName PrecinctName,  \n" +
                        " Case When F.Satisfaction IN(1,2,3) Then 1 Else 0 End SatisfactionF, \n" +
                        " Case When F.Satisfaction >0 Then 1 Else 0 End SatisfactionFAll, \n" +
                        " Case When S.BaseFinishTime Is Null Then 0 When S.BaseFinishTime>'1900-01-01' And S.BaseFinishTime<'9999-01-01' Then 1 Else 0 End IsBaseFinish, \n" +
                    " P1.ParamValueName As TimelinessName,P2.ParamValueName As SatisfactionName,\n" +
                    " P3.ParamValueName As AttitudeName,P4.ParamValueName As AcceptanceName, \n" +
                    " case S.HouseType when '1' then '交付物业' when '2' then '未交付物业'  \n" +
                    " when '3' then '其他' when '4' then '其他' end HouseTypeName, \n" +
                    " PL.LevelName LevelName,CT.ServiceTypeName ,SN.ParamValueName SourcesName, \n" +
                    " case IsNull(S.IsRepeat,'0') when '0' then '一次' else '二次' end RepeatName,  RU.UserName ReceptionUserName ,\n" +
                        " case IsNull(S.ServiceState,'1') when '1' then '未完成' when '2' then '未完成' when '3' then '已完成' when '4' then '已完成' else '未完成' end StateName, " +
                        " IsNull(CL.ChargeSum,0) As ChargeItemSum,IsNull(CN.ChargeItemName,'无') As ChargeItemName,IsNull(PW.WorkLoad,0) As WorkLoad" +
                        " , tmp.ServiceTypeName as FirstServiceTypeName \n" +
                        " From Sr_Services S  WITH(NOLOCK) \n" +
                        "Inner Join CRM_OperatorHouse OP  WITH(NOLOCK) On OP.OperatorCode=" + SystemUsers.UserID + " And S.PrecinctID=OP.HouseID \n" +
                        " Left Join Crm_HouseInfo H WITH(NOLOCK)  On S.PrecinctID=H.ID " +
                        " Left JOIN( \n" +
                        " Select Distinct A.ServiceID,A.PlansStartDate From  SR_ProcessingProgram A  WITH(NOLOCK)  \n" +
                        " Left Join SR_ProcessingProgram B  WITH(NOLOCK) On A.ServiceID=B.ServiceID And A.PlansStartDate >B.PlansStartDate  \n" +
                        " Where B.ID Is NULL And A.PlansStartDate Is Not NULL \n" +
                        " ) PAS On S.ID=PAS.ServiceID \n" +
                        "Left JOIN(\n" +
                        " Select Distinct A.ServiceID,A.PlansEndDate From  SR_ProcessingProgram A  WITH(NOLOCK)  \n" +
                        " Left Join SR_ProcessingProgram B  WITH(NOLOCK) On A.ServiceID=B.ServiceID And A.PlansEndDate <B.PlansEndDate  \n" +
                        " Where B.ID Is NULL And A.PlansEndDate Is Not NULL \n" +
                        " ) PAE On S.ID=PAE.ServiceID \n" +
                        "Left JOIN(\n" +
                        " Select Distinct A.ServiceID,A.ActualEndDate From  SR_ProcessingProgram A   WITH(NOLOCK) \n" +
                        " Left Join SR_ProcessingProgram B  WITH(NOLOCK) On A.ServiceID=B.ServiceID And A.ActualEndDate <B.ActualEndDate  \n" +
                        " Where B.ID Is NULL And A.ActualEndDate Is Not NULL \n" +
                        " ) PAAE On S.ID=PAAE.ServiceID \n" +
                        "Left JOIN(\n" +
                        " Select Distinct A.ServiceID,A.ActualStartDate From  SR_ProcessingProgram A  WITH(NOLOCK)  \n" +
                        " Left Join SR_ProcessingProgram B  WITH(NOLOCK) On A.ServiceID=B.ServiceID And A.ActualStartDate >B.ActualStartDate  \n" +
                        " Where B.ID Is NULL And A.ActualStartDate  Is Not NULL \n" +
                        " ) PAAS On S.ID=PAAS.ServiceID \n" +
                        "Left Join ( \n" +
                        " select distinct ServiceID,dbo.FmerChargeUserName(ServiceID) As ChargeUserName  from SR_ProcessingProgram WITH(NOLOCK)  \n" +
                        " ) UC ON  S.ID=UC.ServiceID \n" +
                        " Left Join SR_Feedback_View F  WITH(NOLOCK) On S.ID=F.ServiceID \n" +
                        " Left Join System_ParamValue P1  WITH(NOLOCK) On P1.ParamTypeID=3030 And F.Timeliness=P1.ParamValue \n" +
                        " Left Join System_ParamValue P2  WITH(NOLOCK) On P2.ParamTypeID=3025 And F.Satisfaction=P2.ParamValue \n" +
                        " Left Join System_ParamValue P3  WITH(NOLOCK) On P3.ParamTypeID=3035 And F.Attitude=P3.ParamValue \n" +
                        " Left Join System_ParamValue P4  WITH(NOLOCK) On P4.ParamTypeID=3037 And F.Acceptance=P4.ParamValue \n" +
                        " Left Join WF_MainProgress MP  WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID \n" +
                        " Left Join WF_Flow WF  WITH(NOLOCK) ON MP.FlowID=WF.FlowID  \n" +
                        " Left Join System_Style SC  WITH(NOLOCK) ON WF.StyleID= SC.StyleID  \n" +
                        " Left join SR_ServiceLevel PL  WITH(NOLOCK) on S.ServiceLevel=PL.LevelID and PL.StyleID=SC.StyleCatalog \n" +
                        " Left join SR_ServiceType CT  WITH(NOLOCK) on S.ServiceTypeID=CT.ServiceTypeID \n" +
                        " left join System_ParamValue SN  WITH(NOLOCK) on SN.ParamTypeID='3015' And  S.Sources=SN.ParamValueID \n" +
                        " Left Join System_Users RU  WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID \n" +
                        " Left Join System_Users U1  WITH(NOLOCK) ON S.OriginID=U1.UserID \n" +
                        " Left Join ( \n" +
                        "      Select ServiceID,Sum(IsNUll(WorkLoad,0)) As WorkLoad From SR_ProcessingProgram  WITH(NOLOCK) Group By ServiceID \n " +
                        " ) PW On S.ID=PW.ServiceID \n" +
                        " Left Join Wygl_Charge_Business_RefDetail R  WITH(NOLOCK) \n" +
                        " On R.ReferTableName = 'Wygl_Charge_CustomerChargeDetail' \n" +
                        "     And R.BusinessTableName='SR_Services' \n" +
                        "     And R.BusinessID=S.ID \n" +
                        " Left Join [Wygl_Charge_CustomerChargeDetail] CL  WITH(NOLOCK) \n" +
                        " On R.ReferID=CL.ID \n" +
                        " Left Join Wygl_Charge_ChargeItem CN  WITH(NOLOCK) ON CN.ID=CL.ChargeItemID \n" +
                        " left join #tmp_ServiceType tmp on tmp.ServiceTypeID=S.ServiceTypeID  \n" +
                    " Where IsNull(S.ServiceState,'1') Not IN('4') \n" ;

            // Appended right after the Where clause that excludes state '4', so Condition must
            // begin with a connective such as And.
            if (Condition != null)
            {
                sqlQuery += Condition;
            }

            // Same complaint union as the plain list: sqlQuery is copied with "('W')" replaced by
            // "('8')" and restricted to progress records at the matching flow steps. Union removes
            // rows duplicated across both halves.
            if (IsShowCompliants.Equals("1"))
            {
                // 显示投诉件，查询投诉件，并置于查询结果之后
                sqlQuery1 += " \n Union \n" + sqlQuery.Replace("('W')", "('8')") +
                            "\n And mp.id in ( \n" +
                    "select distinct ProgressID from wf_subprogress a WITH(NOLOCK)  ,\n" +
                    "( \n" +
                        "select a.FlowID,a.StepID from wf_flowstep a  WITH(NOLOCK) ,WF_Flow b WITH(NOLOCK) ,System_Style c WITH(NOLOCK)  \n" +
                        "where b.styleid = c.StyleID and a.flowid=b.flowid \n" +
                        "and c.stylecatalog ='8' and charindex('3',InterfaceID) >0\n" +
                    ") b \n" +
                    "where a.flowid=b.flowid and a.stepid=b.stepid\n" +
                    ") \n";
            }

            // Ordering applies to the whole union. The temp table is referenced only inside these
            // selects, so the drop comes after them.
            sqlQuery2 += sqlQuery + sqlQuery1 + " Order By S.ReceptionDate\n";
            // Dropping at the end of the same batch removes the temp table before the call
            // returns. The next call can then create #tmp_ServiceType again in the same session.
            sqlQuery2 += "drop table #tmp_ServiceType ";
            DataTable result = new DataTable();
            DataSource.Query(sqlQuery2, pms, result);
            return result;
        }

        /// <summary>
        /// 报修派单月统计表View
        /// </summary>
        /// <param name="ht">参数集合，Key为参数名，Value为对应的参数值</param>
        /// <returns></returns>
        public DataTable MonthClassSummary(Hashtable ht)
        {
            // Each Hashtable entry becomes a VarChar(2000) parameter. The key is used as the
            // parameter name exactly as stored, and the value is passed through ToString. An entry
            // with a null value throws NullReferenceException before the procedure runs.
            DataTable dt = new DataTable();
            try
            {
                ParameterList pms = new ParameterList();
                IDictionaryEnumerator enu = ht.GetEnumerator();
                while (enu.MoveNext())
                {
                    pms.addParameter(enu.Key.ToString(), System.Data.SqlDbType.VarChar, 2000, enu.Value.ToString());
                }
                // RunProc fills dt from Services_MonthClassSummary and reports status in rc. The
                // parameter list is cleared before the code is checked, so the list is emptied
                // whether the call succeeded or not.
                ReturnCode rc = DataSource.RunProc("Services_MonthClassSummary", pms, dt);
                pms.clareParameters();
                // Only a negative Code counts as failure. It is surfaced as an Exception carrying
                // rc.Summary as its message.
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
                return dt;
            }
            catch
            {
                // Rethrows whatever was caught unchanged, including the rc failure raised above,
                // so callers see the original exception type and stack.
                throw;
            }

        }

        /// <summary>
        /// 获取房产维护费统计信息
        /// </summary>
        /// <param name="ht">参数集合，Key为参数名，Value为对应的参数值</param>
        /// <returns></returns>
        public DataTable Categories(Hashtable ht)
        {
            // Same pattern as MonthClassSummary, but against Services_MaintenanceCategories. Every
            // entry's key becomes a parameter name and its value a VarChar(2000) string, and a
            // null value throws before the call.
            DataTable dt = new DataTable();
            try
            {
                ParameterList pms = new ParameterList();
                IDictionaryEnumerator enu = ht.GetEnumerator();
                while (enu.MoveNext())
                {
                    pms.addParameter(enu.Key.ToString(), SqlDbType.VarChar, 2000, enu.Value.ToString());
                }
                // The same procedure also serves the typed overload below. This overload lets the
                // caller choose which parameters to send by choosing which keys to put in the
                // table.
                ReturnCode rc = DataSource.RunProc("Services_MaintenanceCategories", pms, dt);
                pms.clareParameters();
                if (rc.Code < 0)
                {
                    // A negative return code becomes an Exception whose message is rc.Summary. The
                    // catch below rethrows it unchanged.
                    throw new Exception(rc.Summary);
                }
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取房产维护费统计信息
        /// </summary>
        /// <param name="BeginDate">开始时间</param>
        /// <param name="EndDate">结束时间</param>
        /// <param name="HouseID">物业公司ID</param>
        /// <param name="HouseType">房产类型</param>
        /// <param name="ServiceType">服务类型</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="StyleID">服务模式</param>
        /// <param name="ServiceLevel">紧急程度</param>
        /// <param name="ReceptionUserID">单据原始录入人</param>
        /// <param name="SubUserID">单据负责人</param>
        /// <returns>房产维护费统计结果</returns>
        public DataTable Categories(string BeginDate, string EndDate, string HouseID, string HouseType, string ServiceType, long UserID, string StyleID, string ServiceLevel,string ReceptionUserID,string SubUserID)
        {
            // Binds the procedure's parameters from typed arguments. Optional filters are left out
            // of the call entirely when null or empty, instead of being sent as blank strings.
            DataTable dt = new DataTable();
            try
            {
                ParameterList pms = new ParameterList();
                // BeginDate and EndDate are always bound as VarChar(20), even when null. Their
                // format is whatever the caller supplies.
                pms.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                pms.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);

                // HouseID is bound only when non-empty. Its declared length here is 20, while
                // ReportServicesList declares 50.
                if (HouseID != null && !HouseID.Equals(""))
                {
                    pms.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                }
                if (HouseType != null && !HouseType.Equals(""))
                {
                    // Each comma becomes ',' so a list can sit inside a quoted SQL IN list. For
                    // example, "1,2,3" is sent as 1','2','3. The value is still declared
                    // VarChar(20).
                    pms.addParameter("@HouseType", SqlDbType.VarChar, 20, HouseType.Replace(",", "','"));
                }
                // StyleID is bound unconditionally, unlike the other optional filters, so a null
                // StyleID is still passed as a parameter.
                pms.addParameter("@StyleID", SqlDbType.VarChar, 50, StyleID);
                if (ServiceType != null && !ServiceType.Equals(""))
                {
                    pms.addParameter("@ServiceType", SqlDbType.VarChar, 200, ServiceType);
                }
                if (ServiceLevel != null && !ServiceLevel.Equals(""))
                {
                    pms.addParameter("@ServiceLevel", SqlDbType.VarChar, 200, ServiceLevel);
                }
                if (ReceptionUserID != null && !ReceptionUserID.Equals(""))
                {
                    pms.addParameter("@ReceptionUserID", SqlDbType.VarChar, 2000, ReceptionUserID);
                }
                if (SubUserID != null && !SubUserID.Equals(""))
                {
                    pms.addParameter("@SubUserID", SqlDbType.VarChar, 2000, SubUserID);
                }
                // UserID is passed as BigInt. The size argument 0 is given because the length does
                // not apply to a fixed-size integer type.
                pms.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                ReturnCode rc = DataSource.RunProc("Services_MaintenanceCategories", pms, dt);
                pms.clareParameters();
                // Fails on a null table or a negative code. The Exception thrown here has no
                // message of its own, and rc.Summary is not included.
                if (dt == null || rc.Code < 0)
                {
                    throw new Exception();
                }

                return dt;
            }
            catch (Exception ex)
            {
                // Any exception from the block, including the one above or a RunProc failure, is
                // replaced by a new Exception carrying only its Message. The original type and
                // stack trace are not kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取服务单明细信息
        /// </summary>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <returns>查询结果</returns>
        public DataTable ServicesDetail(string BeginDate, string EndDate)
        {
            // DateDiff(d,...) compares calendar days only. A row passes when its reception day is
            // not before @BeginDate's day and not after @EndDate's day, so both ends are inclusive
            // and times of day are ignored. Begin and end on the same day return that whole day.
            // TitleName cuts titles longer than 10 characters to 10 plus '...'. An empty FatherID
            // becomes '-1'. This query has no operator-house join and no state filter, and returns
            // newest orders first.
            string strSql = @"select  A.ID, A.ServicesID, A.precinctID,A.CustomerID, A.CustomerTypeID, A.CustomerName, A.CustomerRoomID, A.ContactName, A.ContactPhone, A.ContactAddress, 
 A.AgentName, A.AgentPhoto, convert(varchar(20),A.ServiceTypeID)  ServiceTypeID, A.ServiceLevel, A.Sources, A.Title, A.[Content], A.AppointDate, A.ExpectedDate, A.ReceptionDate, A.ReceptionUserID, A.Annex,  
 A.RecordingAnnex, A.SpotCircs, A.PhotoAnnex, A.ProtocolAnnex, A.ProgramAnnex, A.EndCaseAnnex, A.FeedIsRepeat, A.ChargeSum, A.PaidSum, A.DisCount, A.Costs,  
 A.IsRepeat, A.RelatedServicesID, A.CreateDate, A.CreateUserID, A.Remark, A.CustomerRoomName, A.ServiceState, A.IsCallBack, A.IsIssue, A.HouseType, A.LastTime,  
 A.UpKeep, A.AllotIdea, A.OriginID, A.ItemTypeID, A.CostsTime, A.UpKeepTime, A.RemindCount, A.IsDelay, A.Progress, A.FlowID, A.WorkerIDs, A.WorkerNames,  
 A.CustomerManager, A.IsChargePay, A.DistributeDate, A.EquipID, A.AccomplishTime, A.LeaderRemark,b.UserName ReceptionUserName,c.ServiceTypeName,  
 case When len(a.Title)>10 then left(a.Title,10)+'...' ELSE a.Title end TitleName, 
 S.ParamValueName As ServiceStateName, 
 f.ServiceTypeName TypeName,P.LevelName LevelName,h.ParamValueName SourcesName, 
 P1.HouseName As PrecinctName, 
 P2.ParamValueName As ProgressStatus, 
 case when c.FatherID = '' then '-1' else convert(varchar(20),c.FatherID)  end FatherID 
 from SR_Services a  WITH(NOLOCK) 
 left join System_Users b  WITH(NOLOCK) on a.ReceptionUserID=b.UserID 
 left join SR_ServiceType c  WITH(NOLOCK) on a.ServiceTypeID=c.ServiceTypeID 
 left join WF_MainProgress d  WITH(NOLOCK) on a.id=d.BusinessID And A.FlowID=D.FlowID 
 left join SR_ServiceType f  WITH(NOLOCK) on a.ServiceTypeID=f.ServiceTypeID 
 left join System_ParamValue S  WITH(NOLOCK) on S.ParamTypeID='3040' and a.ServiceState=S.ParamValueID 
 left join System_ParamValue P2  WITH(NOLOCK) on P2.ParamTypeID='2031' and d.ProgressStatus=P2.ParamValueID  
 LEFT JOIN WF_Flow WF WITH(NOLOCK)  ON WF.FlowId=D.FlowID  
 Left JOIN System_Style SS  WITH(NOLOCK) ON WF.StyleID= SS.StyleID 
 left join SR_ServiceLevel P  WITH(NOLOCK) on A.ServiceLevel=P.LevelID and P.StyleID=SS.StyleCatalog  
 left join System_ParamValue h  WITH(NOLOCK) on h.ParamTypeID='3015' and a.Sources=h.ParamValueID  
 left join CRM_HouseInfo P1  WITH(NOLOCK) on a.PrecinctID=P1.ID  
  where  DateDiff(d,a.ReceptionDate,@BeginDate)<=0  and DateDiff(d,a.ReceptionDate,@EndDate)>=0  
 order by a.ReceptionDate desc 
";
            // Both dates are bound as VarChar(50) strings, and SQL Server converts them when
            // DateDiff evaluates them. Text it cannot read as a date makes the query fail.
            ParameterList pms = new ParameterList();
            // A null BeginDate or EndDate is sent as an empty string instead of a null parameter.
            pms.addParameter("@BeginDate", SqlDbType.VarChar, 50, BeginDate ?? "");
            pms.addParameter("@EndDate", SqlDbType.VarChar, 50, EndDate ?? "");
            DataTable dt = new DataTable();
            // Query fills dt with the rows in the order set by the SQL, newest reception first.
            // The same table instance is then returned.
            DataSource.Query(strSql, pms, dt);
            return dt;
        }
    }
    #endregion 
}
