/*
 * Reads system parameters, maintains the mapping between precincts and service types, computes
 * planned end dates and builds the service reports for the SR_Services business object. Most
 * methods assemble a SQL string, bind some values through ParameterList, and run it through the
 * static DataSource, returning the filled DataTable. IsShowAccomplishDate, ShowMode and
 * ServiceType keep a loaded parameter in static fields, so once loaded they return it without
 * querying again. IsConsent rereads its value on every access. The report methods take a
 * caller-built Condition fragment that is appended verbatim after "Where 1=1".
 */
using System;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using WorkFlowLib;
using ServiceLib.Entity;
using System.Data.SqlClient;

namespace ServiceLib
{
    public partial class Service : BusinessBase
    {
        /// <summary>
        /// Passes "SR_Services" to BusinessBase; the report queries below read the same table under
        /// the alias S.
        /// </summary>
        public Service():base("SR_Services")
        {
        }

        /// <summary>
        /// Returns the static _StyleID, so every instance reports the same value.
        /// </summary>
        public string StyleID
        {
            get { return Service._StyleID; }
        }

        /// <summary>
        /// 是否显示要求完成时间(1:显示，0：隐藏)
        /// </summary>
        public static bool IsShowAccomplishDate
        {
            get
            {
                // A separate load flag is needed because a bool has no "not loaded" value; without
                // it a stored false would trigger the query on every read.
                if (!_IsShowAccomplishDate_Load)
                {
                    // Only the exact text "1" gives true, so "0", an empty value or " 1" all hide
                    // the date; "1" is also the default passed to getParamValue.
                    _IsShowAccomplishDate = ("1".Equals(new SystemParamValue().getParamValue("60200008", "1")));
                    // The flag is set after the value is stored, so a failing lookup leaves the
                    // cache unloaded and the next read tries again.
                    _IsShowAccomplishDate_Load = true;
                }

                return _IsShowAccomplishDate;
            }
        }
        /// <summary>
        /// 事务显示方式 0:老住户，新住户都看全部
        ///               1:老住户，只看自已提交的事务
        ///               2:新住户，看指定楼栋的全部
        ///               3:否则看指定楼栋的自已提交的事务
        /// </summary>
        public static int ShowMode
        {
            get
            {
                // A negative value marks the cache as empty; once a value of zero or more is
                // stored the parameter is not read again, while a loaded negative value makes
                // every read query again.
                if (_ShowMode < 0)
                {
                    _ShowMode = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("602006", "1"));
                }
                return _ShowMode;
            }
        }

        /// <summary>
        /// 查询栋座与事务类型 关系
        /// </summary>
        /// <returns></returns>
        public DataTable QueryPrecinctServiceType(string Condition)
        {
            // The left joins keep mapping rows whose house, service type or creator row is
            // missing, with null names in those columns.
            DataTable Dt = new DataTable();
            string sql = @" 
 SELECT A.*,B.ResName,D.ServiceTypeName,C.UserName FROM SR_ServiceType_Precinct A   WITH(NOLOCK) 
 Left join CRM_HouseInfo B   WITH(NOLOCK) on A.PrecinctID =B.ID 
 Left join SR_ServiceType D   WITH(NOLOCK) on A.ServiceTypeID =D.ServiceTypeID 
 Left join System_Users C   WITH(NOLOCK) ON A.CreateUserID = C.UserID 
 WHERE 1=1 ";
            // Condition is inserted after "WHERE 1=1", so it must start with AND and use the
            // aliases A, B, C or D; a null or empty Condition returns every mapping.
            if (!string.IsNullOrEmpty(Condition))
            {
                sql += Condition + "\n";
            }
            // Rows are grouped by precinct, with service type IDs descending within each precinct.
            sql += " ORDER BY A.PrecinctID,A.ServiceTypeID desc ";
            DataSource.Query(sql, null, Dt);
            return Dt;
        }

        /// <summary>
        /// 对栋座进行事务类型指定
        /// </summary>
        public void InsertPrecinctServiceType(string PrecinctIDs, string ServiceTypes, long CreateUserID)
        {
            // The timestamp is taken once, so every row inserted by one call shares the same
            // CreateDateTime text, formatted with the current culture.
            string ServiceTime = DateTime.Now.ToString();
            DataTable Dt = new DataTable();
            string sql = "";
            // Every precinct is paired with every type; for example "1,2" and "5,6,7" give six
            // pairs checked. An empty list or a trailing comma produces an empty string entry that
            // is still paired.
            string[] PrecinctID = PrecinctIDs.Split(',');
            string[] Types = ServiceTypes.Split(',');
            for (int i = 0; i < PrecinctID.Length; i++)
            {
                for (int j = 0; j < Types.Length; j++)
                {
                    // A fresh table per pair keeps Rows.Count limited to this pair's lookup
                    // instead of accumulating earlier results.
                    Dt = new DataTable();
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID[i]);
                    pl.addParameter("@ServiceTypeID", SqlDbType.VarChar, 50, Types[j]);
                    sql = "select  * from SR_ServiceType_Precinct   WITH(NOLOCK) where PrecinctID=@PrecinctID and ServiceTypeID=@ServiceTypeID";
                    DataSource.Query(sql, pl, Dt);
                    // Inserting only when the pair is absent lets the method be called again with
                    // overlapping lists without creating duplicate mappings.
                    if (Dt.Rows.Count == 0)
                    {
                        ParameterList insertPl = new ParameterList();
                        insertPl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, PrecinctID[i]);
                        insertPl.addParameter("@ServiceTypeID", SqlDbType.VarChar, 50, Types[j]);
                        // The precinct and type come from bound parameters, while CreateUserID and
                        // ServiceTime are written into the text as quoted literals.
                        sql = @" begin 
 insert into SR_ServiceType_Precinct(PrecinctID,ServiceTypeID,CreateUserID,CreateDateTime) 
 values (@PrecinctID,@ServiceTypeID,'" + CreateUserID + "','" + ServiceTime + @"' ) 
 end ";
                        DataSource.Execute(sql, insertPl);
                    }
                }
            }
        }

        /// <summary>
        /// 删除栋座,事务类型对照
        /// </summary>
        /// <param name="ID"></param>
        public void DeletePrecinctServiceType(string ID)
        {
            // Each ID gets its own placeholder, so "4,9" becomes "ID in (@ID0,@ID1)" with 4 and 9
            // bound separately.
            string[] IDs = ID.Split(',');
            string[] names = new string[IDs.Length];
            ParameterList pl = new ParameterList();
            for (int i = 0; i < IDs.Length; i++)
            {
                names[i] = "@ID" + i;
                pl.addParameter(names[i], SqlDbType.VarChar, 50, IDs[i]);
            }
            string sql = "delete from SR_ServiceType_Precinct where ID in (" + string.Join(",", names) + ")";
            DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// 存储过程实现 报时效 分析
        /// </summary>
        /// <returns></returns>
        public NSList<ServiceTimeOutDetailE> TimeOutDetail(string PrecinctIDs, DateTime CreateBeginDateTime, DateTime CreateEndDateTime, string ServiceTypeIDs, int PageIndex, int PageSize, string OrderBy)
        {
            // PageIndex is zero-based and both bounds are inclusive row numbers; PageIndex 2 with
            // PageSize 20 gives BeginIndex 41 and EndIndex 60.
            int BeginIndex = PageSize * PageIndex + 1;
            int EndIndex = PageSize * (PageIndex + 1);
            ParameterList pl = new ParameterList();
            pl.addParameter("@CreateDateBegin", SqlDbType.VarChar, 20, CreateBeginDateTime.ToDateTimeString());
            pl.addParameter("@CreateDateEnd", SqlDbType.VarChar, 20, CreateEndDateTime.ToDateTimeString());
            // The current user's ID from SystemUsers is sent along with the filters, so the
            // procedure receives who is asking.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 1000,PrecinctIDs);
            // Single quotes are removed from the type ID list before it is passed, so a quoted
            // list such as "'3','7'" arrives as "3,7".
            pl.addParameter("@ServiceTypeID", SqlDbType.VarChar, 8000, ServiceTypeIDs.Replace("'", ""));
            pl.addParameter("@BeginIndex", SqlDbType.Int, 0, BeginIndex);
            pl.addParameter("@EndIndex", SqlDbType.Int, 0, EndIndex);
            pl.addParameter("@OrderBy", SqlDbType.VarChar, 1000, OrderBy);
            DataTable dt = new DataTable();
            DataSource.RunProc("Services_TimeOutDetail", pl, dt);
            // The procedure's result table is wrapped directly into the typed list.
            NSList<ServiceTimeOutDetailE> result = new NSList<ServiceTimeOutDetailE>(dt);
            return result;
        }

        /// <summary>
        /// 判断是否选择了栋座
        /// </summary>
        public static bool IsPrecinctID(long HouseID, out string AncestorID)
        {
            // HouseID is a long, so formatting it into the text can only produce a number.
            string sql = string.Format(
                @"Select A.ParentID,A.ResKind,A.AncestorID From CRM_HouseInfo A   WITH(NOLOCK) Where A.ID={0}", HouseID);
            DataTable Dt = new DataTable();
            DataSource.Query(sql, null, Dt);
            // The out value must be assigned on every path, so it is cleared before the branch and
            // stays empty when no house row is found.
            AncestorID = string.Empty;
            if (Dt.Rows.Count > 0)
            {
                // AncestorID is returned whenever the house exists, even when the method then
                // returns false because ResKind is not 1.
                AncestorID = Dt.Rows[0]["AncestorID"].ToString();
                return PublicFuction.CNullToInt(Dt.Rows[0]["ResKind"]) == 1;
            }
            else
                return false;
        }

        //事务池的类型
        public static string getflowTitle(string StyleCatalog)
        {
            string ServiceTitle = string.Empty;
            // Upper-casing lets "j", "k" and "w" match; any other code returns an empty title, and
            // a null argument throws when ToUpper is called.
            switch (StyleCatalog.ToUpper())
            {
                case "8":
                    ServiceTitle = "投诉";
                    break;
                case "J":
                    ServiceTitle = "服务";
                    break;
                case "K":
                    ServiceTitle = "咨询";
                    break;
                case "W":
                    ServiceTitle = "维修";
                    break;
                default:
                    break;
            }
            return ServiceTitle;
        }

        /// <summary>
        /// 调用服务类时的服务类型来源
        /// </summary>
        /// <returns></returns>
        public static string ServiceType
        {
            // Assigning a value overrides the cached one; assigning an empty string makes the next
            // read query the database again.
            set { _ServiceType = value; }
            get
            {
                if (_ServiceType.Equals(string.Empty))
                {
                    // Only the first returned row's ParamValue is used when parameter type
                    // 60200001 has several values.
                    string sql = "select * from System_ParamValue   WITH(NOLOCK) where ParamTypeID='60200001'";
                    DataTable Dt = new DataTable();
                    DataSource.Query(sql, null, Dt);
                    if (Dt != null && Dt.Rows.Count > 0)
                    {
                        _ServiceType = Dt.Rows[0]["ParamValue"].ToString();
                    }
                    else
                    {
                        // The fallback "0" is cached as well, so a missing parameter is not looked
                        // up again on later reads.
                        _ServiceType = "0";
                    }
                }
                return _ServiceType;
            }
        }

        /// <summary>
        /// 各业务模块的状态菜单
        /// </summary>
        /// <param name="StyleCatalog"></param>
        /// <returns></returns>
        public string getMenuID(string StyleCatalog)
        {

            // Upper-cases like getflowTitle, but "W" and every unknown code share the same menu ID
            // instead of an empty result.
            switch (StyleCatalog.ToUpper())
            {
                case "8":
                    return "602012";
                case "J":
                    return "602013";
                case "K":
                    return "602014";
                case "W":
                    return "602010";
                default:
                    return "602010";
            }
        }

        /// <summary>
        /// 当前住户是否老住户
        /// </summary>
        /// <returns>0:代表新住户  1:代表老住户</returns>
        public static string IsConsent
        {
            get
            {
                // Nothing is cached here, so each read of IsConsent runs a parameter lookup, with
                // "1" when the parameter is missing.
                SystemParamValue sp = new SystemParamValue();
                return sp.getParamValue("602005", "1");
            }

        }

        /// <summary>
        /// 计算结束时间
        /// </summary>
        /// <param name="BeginPlanDate">开始时间</param>
        /// <param name="BusinessID">事务ID</param>
        /// <param name="ClassID">事务类型ID</param>
        /// <returns></returns>
        public DateTime getEndPlanDate(DateTime BeginPlanDate, long BusinessID, long ClassID, long LevelID)
        {
            string sql = string.Empty;
            // When IsConsent is "1", ConsentDay comes from the service type alone and BusinessID
            // and LevelID are ignored. Otherwise it comes from SR_ServiceLevel, matched on the
            // business's flow style catalog and LevelID, and ClassID is ignored.
            if (IsConsent == "1")//当前住户属性是老住户
            {
                // The begin time is formatted to minutes, so seconds are dropped; with ConsentDay
                // 3 the result is three days after BeginPlanDate at the same hour and minute, and
                // a null ConsentDay adds nothing.
                sql = "  Select Dateadd(d,IsNull(ConsentDay,0),'" + BeginPlanDate.ToString("yyyy-MM-dd HH:mm") + "')"
                    + " From SR_ServiceType   WITH(NOLOCK) Where ServiceTypeID= " + ClassID + " \n";
            }
            else
            {
                sql = " Select Dateadd(d,IsNull(SL.ConsentDay,0),'" + BeginPlanDate.ToString("yyyy-MM-dd HH:mm") + "') \n"
                    + "From SR_Services T   WITH(NOLOCK) \n"
                    + " Inner Join WF_Flow A   WITH(NOLOCK) On T.FlowID=A.FlowID \n"
                    + " Inner Join System_Style S   WITH(NOLOCK) On S.StyleID=A.StyleID \n"
                    + " Inner Join SR_ServiceLevel SL   WITH(NOLOCK) On S.StyleCatalog=SL.StyleID And SL.ID= " + LevelID + " \n"
                    + " Where T.ID=" + BusinessID + " \n";
            }

            DataTable Dt = new DataTable();
            DataSource.Query(sql, null, Dt);
            // When no row matches (unknown type, or a service whose flow, style or level row is
            // missing) the begin time is returned unchanged.
            if(Dt!=null && Dt.Rows.Count>0)
            {
                return  PublicFuction.CNullToDate(Dt.Rows[0][0]);
            }
           else
                return BeginPlanDate;
        }

        #region 服务报表
        /// <summary>
        /// Returns one row per service the current user may see through CRM_OperatorHouse, joined
        /// to program, feedback, parameter names and workflow. Dates in years 1900, 9000 or 9999
        /// are shown as null. ArriveIsDelay and BaseFinishIsDelay are 1 when the step took over
        /// 1440 minutes after reception, or is still missing after 1440 minutes. D10, D20, D30 and
        /// DOther mark the dispatch delay bucket; an undispatched service falls in D10.
        /// </summary>
        public System.Data.DataTable ReportServicesList(string Condition, string HouseID, string Between)
        {
            ParameterList pl = new ParameterList();
            // @HouseName stays null unless HouseID is given; it and @Between are repeated on every
            // row so the report header can show the chosen filters.
            string strsql = "Declare @HouseName varchar(1001)\n";
            if (!string.IsNullOrEmpty(HouseID))
            {
                strsql += "Select  @HouseName=HouseName From Crm_HouseInfo Where ID =@HouseID \n";
                pl.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            }
            pl.addParameter("@Between", SqlDbType.VarChar, 1000, Between ?? "");
            // The recursive CTE keeps each type's own ID while climbing FatherID, taking each
            // ancestor's name. Rows with no father are roots, so the temp table maps every type to
            // its top-level name; for type 12 under root 5 it yields (12, name of 5).
            strsql += "create table  #tmp_ServiceType(   \n"
                    + "ServiceTypeID	BIGINT,  \n"
                    + "ServiceTypeName varchar(max)  \n"
                    +")  \n"

                    +";with cte as(  \n"
                    +"select a.ServiceTypeID,a.ServiceTypeName,a.FatherID from SR_ServiceType a    \n"
                    +"union all   \n"
                    +"select c.ServiceTypeID,b.ServiceTypeName,b.FatherID from SR_ServiceType b    \n"
                    +"inner join cte c on b.ServiceTypeID = c.FatherID)  \n"
                    +"insert #tmp_ServiceType  select distinct ServiceTypeID,ServiceTypeName from cte where FatherID is null or LEN(FatherID)=0  \n"
                    +"Select S.ID, S.ServicesID, S.precinctID,S.CustomerID, \n"
                    +" S.CustomerTypeID, S.CustomerName, S.CustomerRoomID, S.ContactName, S.ContactPhone, S.ContactAddress, \n"
                    +" S.AgentName, S.AgentPhoto, S.ServiceTypeID, S.ServiceLevel, S.Sources, S.Title, S.[Content],\n"
                    +"  Case When Year(S.AppointDate) IN(1900,9000,9999) Then Null Else S.AppointDate End AppointDate,\n"
                    +"  Case When Year(S.ExpectedDate) IN(1900,9000,9999) Then Null Else S.ExpectedDate End As ExpectedDate,\n"
                    +" Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End As ReceptionDate ,\n"
                    +"  S.ReceptionUserID, S.Annex, S.Site, \n"
                    +" S.RecordingAnnex, S.SpotCircs, S.PhotoAnnex, S.ProtocolAnnex, S.ProgramAnnex, S.EndCaseAnnex, \n"
                    +"S.FeedIsRepeat, S.ChargeSum, S.PaidSum, S.DisCount, S.Costs, \n"
                    +" S.IsRepeat, S.RelatedServicesID, S.CreateDate, S.CreateUserID, S.Remark, S.CustomerRoomName, S.ServiceState, S.IsCallBack, S.IsIssue, S.HouseType, S.LastTime, \n"
                    +" S.UpKeep, S.AllotIdea,\n"
                    //标记为是否准匹
                    +"S.ArriveDate, \n"
                    +"Case When (S.ArriveDate Is Null or Year(S.ArriveDate) IN(1900,9999) ) Then Null Else DateDiff(MINUTE,S.ReceptionDate,S.ArriveDate) End as ArriveMinute, \n"
                    +"Case When (S.ArriveDate Is Null or Year(S.ArriveDate) IN(1900,9999) ) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())>(24*60) Then 1 \n"
                    +" When  (S.ArriveDate Is Null or Year(S.ArriveDate) IN(1900,9999) ) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())<=(24*60) Then 0\n"
                    +" When  DateDiff(MINUTE,S.ReceptionDate,S.ArriveDate)<=(24*60) Then 0\n"
                    +" Else 1 End As ArriveIsDelay,\n"
                    //标记为是否准匹（无时间）
                    +"S.BaseFinishTime, \n"
                    +"Case When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999) ) Then Null Else DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime) End as BaseFinishMinute, \n"
                    +"Case When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999) ) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())>(24*60) Then 1 \n"
                    +"     When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999) ) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())<=(24*60) Then 0\n"
                    +" When  DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime)<=(24*60) Then 0\n"
                    +" Else 1 End As BaseFinishIsDelay,\n"
                    +" S.MendCompany,S.RepeatCount,P6.ParamValueName As ServiceStatusAddName,\n"
                    +"S.OriginID,Case when ISNULL(S.BackOrderUserName,'')!='' then S.BackOrderUserName When IsNull(S.OriginName,'')='' Then U1.UserName Else S.OriginName End As OriginUserName,S.ItemTypeID, S.CostsTime, S.UpKeepTime, S.RemindCount, S.IsDelay, S.Progress, S.FlowID, S.WorkerIDs, S.WorkerNames, \n"
                    +" S.CustomerManager, S.IsChargePay, S.DistributeDate, S.EquipID, S.AccomplishTime, S.LeaderRemark  \n"
                    +",@HouseName As HouseName,@Between As [Between],\n" //参数信息
                    +"Case When Year(S.ReceptionDate) IN(1900,9999) Then Null Else Convert(varchar(16),S.ReceptionDate,121) End As ReceptionDateTime,\n"
                    +"Case When Year(S.ReceptionDate)IN(1900,9999) Then Null Else Convert(varchar(10),S.ReceptionDate,121) End As ReceptionDateYMD,\n"
                    +"Case When Year(S.ReceptionDate)IN(1900,9999) Then Null Else Right(Convert(varchar(16),S.ReceptionDate,121),5) End As ReceptionDateHM,\n"
                    +"Case When Year(S.DistributeDate) IN(1900,9999) Then Null Else Convert(varchar(5),S.DistributeDate,108) End As DistributeDateTime,\n"
                    +"Case When Year(P.ActualStartDate) IN(1900,9999) Then Null Else Convert(varchar(5),P.ActualStartDate,108) End As ActualStartDateTime,\n"
                    +"Case When Year(P.ActualStartDate) IN(1900,9999) Then Null Else Convert(varchar(10),P.ActualStartDate,121) End As ActualStartDate,\n"
                    +"P.Remark ProcessRemark,P.ProgramName, \n"
                    +"F.CustomerIdea,F.Satisfaction,\n"
                    +"Convert(varchar(30),F.BackDate,20) As BackDateTime,\n"
                    +"Convert(varchar(10),F.BackDate,121) As BackDate,\n"
                    +"FU.UserName BackUserName,\n"
                    +"Case When (S.DistributeDate Is Null or Year(S.DistributeDate) IN(1900,9999) ) \n"
                    +"	OR DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=10\n"
                    +"Then '√' ELSE ''\n"
                    +"END AS D10,\n"
                    +"Case When (S.DistributeDate Is NOT Null and Year(S.DistributeDate) not IN(1900,9999) ) \n"
                    +"	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >10\n"
                    +"	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=20\n"
                    +"Then '√' ELSE ''\n"
                    +"END AS D20,\n"
                    +"Case When (S.DistributeDate Is NOT Null and Year(S.DistributeDate) not IN(1900,9999) ) \n"
                    +"	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >20\n"
                    +"	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) <=30\n"
                    +"Then '√' ELSE ''\n"
                    +"END AS D30,\n"
                    +"Case When (S.DistributeDate Is NOT Null and Year(S.DistributeDate) not IN(1900,9999) ) \n"
                    +"	AND DATEDIFF(n,S.ReceptionDate,S.DistributeDate) >30\t\n"
                    +"Then '√' ELSE ''\n"
                    +"END AS DOther, \n"
                    +"U.UserName As ChargeUserName,UD.DepartmentName ChargeDepartmentName,UD.AncestorName ChargeAncestorName, \n"
                    +"P1.ParamValueName As TimelinessName,P2.ParamValueName As SatisfactionName,\n"
                    +"P3.ParamValueName As AttitudeName,P4.ParamValueName As AcceptanceName,\n"
                    +"P5.ParamValueName As StateName,PL.LevelName LevelName,CT.ServiceTypeName ,RU.UserName ReceptionUserName,CT.AncestorName, \n"
                    +"MP.ProgressStatus,MP2.ParamValueName As ProgressStatusName, \n"
                    +"P7.ParamValueName SiteName, \n"
                    +"P8.ParamValueName As ModeName,F.CustomerIdea, \n"
                    +"CASE Convert(varchar(20),SC.StyleCatalog) WHEN '8' THEN '投诉事务' WHEN 'J' THEN '服务事务' WHEN 'K' THEN '咨询事务' WHEN 'W' THEN '维修事务' ELSE '' END StyleCatalogName , \n"
                    +"tmp.ServiceTypeName as FirstServiceTypeName, \n"
                    +"WFSUser.UserName AS SecUserName \n"
                    +"From Sr_Services S  WITH(NOLOCK) \n"
                    +"Inner Join CRM_OperatorHouse OP   WITH(NOLOCK) On OP.OperatorCode=" + SystemUsers.UserID + " And S.PrecinctID=OP.HouseID \n"
                    + "Left Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID\n"
                    + "Left Join System_Users U   WITH(NOLOCK) On P.ChargeUserID=U.UserID\n"
                    + "Left Join System_Department UD   WITH(NOLOCK) On U.DepartmentID=UD.DepartmentID\n"
                    +"Left Join SR_Feedback_View F   WITH(NOLOCK) On S.ID=F.ServiceID \n"
                    +"Left Join System_Users FU   WITH(NOLOCK) ON F.BackUserID=FU.UserID \n"
                    + "Left Join System_ParamValue P1   WITH(NOLOCK) On P1.ParamTypeID=3030 And F.Timeliness=P1.ParamValue\n"
                    + "Left Join System_ParamValue P2   WITH(NOLOCK) On P2.ParamTypeID=3025 And F.Satisfaction=P2.ParamValue\n"
                    + "Left Join System_ParamValue P3   WITH(NOLOCK) On P3.ParamTypeID=3035 And F.Attitude=P3.ParamValue\n"
                    + "Left Join System_ParamValue P4   WITH(NOLOCK) On P4.ParamTypeID=3037 And F.Acceptance=P4.ParamValue\n"
                    + "Left Join System_ParamValue P5   WITH(NOLOCK) On P5.ParamTypeID=3040 And S.ServiceState=P5.ParamValue\n"
                    + "Left Join System_ParamValue P6   WITH(NOLOCK) On P6.ParamTypeID='602001' And S.ServiceStatusAdd=P6.ParamValueID\n"
                    + "Left Join System_ParamValue P7   WITH(NOLOCK) On P7.ParamTypeID='60200006' And S.Site=P7.ParamValueID\n"
                    + "Left Join System_ParamValue P8   WITH(NOLOCK) On P8.ParamTypeID=3038 And F.Mode=P8.ParamValue \n"
                    + "Left join SR_ServiceType CT   WITH(NOLOCK) on S.ServiceTypeID=CT.ServiceTypeID \n"
                    + "Left Join System_Users RU   WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID \n"
                    + "Left Join System_Users U1   WITH(NOLOCK) On S.OriginID=U1.UserID\n"
                    +"Left Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID \n"
                    +"Left Join WF_SubProgress WFS WITH(NOLOCK) ON WFS.ProgressID=mp.ProgressID and WFS.StepID='2' and WFS.ActionFlag='' \n"
                    +"Left Join System_Users WFSUser WITH(NOLOCK) ON WFSUser.UserID=WFS.UserID \n"
                    +"left join System_ParamValue MP2   WITH(NOLOCK) on MP2.ParamTypeID='2031' and MP.ProgressStatus=MP2.ParamValueID  \n"
                    +"Left Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID \n"
                    +"Left Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID \n"
                    +"Left join SR_ServiceLevel PL   WITH(NOLOCK) on S.ServiceLevel=PL.LevelID and PL.StyleID=SC.StyleCatalog \n"
                   
                    + " left join #tmp_ServiceType tmp on tmp.ServiceTypeID=S.ServiceTypeID  \n"
                    
                    +"Where 1=1 \n";

            // Condition is appended after "Where 1=1", so it must start with AND and may use the
            // aliases S, P, F, CT, MP, SC and the others above. Parameter 60200018 equal to 1,
            // which is also its default, orders by ServicesID; otherwise rows are ordered by
            // reception date, with placeholder years as null.
            if (Condition != null) { strsql += Condition; }
            if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60200018", "1")) == 1)
                strsql += " Order By S.ServicesID\n";
            else strsql += " Order By Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End\n";
            // The temp table is dropped in the same batch after the select, so each call creates
            // and removes its own #tmp_ServiceType.
            strsql+=" drop table #tmp_ServiceType ";//删除临时表
            System.Data.DataTable dt = new System.Data.DataTable();
            // The whole batch runs as one command; the select's result set fills dt.
            BelleRia.DataSource.Query(strsql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Day feeds the computed state column: a service counts as completed when AccomplishTime
        /// falls on or before Day's date. A null AccomplishTime is treated as 1900-01-01, so it
        /// counts as not completed for any later Day. DISTINCT collapses identical rows produced
        /// when the joins match several rows.
        /// </summary>
        public System.Data.DataTable ReportServicesList(string Condition, string Day)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Day", SqlDbType.VarChar, 50, Day ?? "");
            // Unlike the other overload there is no top-level type column and no header variables;
            // the back user comes from the sub-progress that matches the feedback's SubProgressID.
            string strsql = "Select distinct S.ID, S.ServicesID, S.precinctID,S.CustomerID, S.CustomerTypeID, S.CustomerName, S.CustomerRoomID, S.ContactName, S.ContactPhone, S.ContactAddress, \n"
                    +" S.AgentName, S.AgentPhoto, S.ServiceTypeID, S.ServiceLevel, S.Sources, S.Title, S.[Content], \n"
                    +"  Case When Year(S.AppointDate) IN(1900,9000,9999) Then Null Else S.AppointDate End AppointDate,\n"
                    +"  Case When Year(S.ExpectedDate) IN(1900,9000,9999) Then Null Else S.ExpectedDate End As ExpectedDate,\n"
                    +" Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End As ReceptionDate ,\n"
                    +"S.ReceptionUserID, S.Annex, \n"
                    +" S.RecordingAnnex, S.SpotCircs, S.PhotoAnnex, S.ProtocolAnnex, S.ProgramAnnex, S.EndCaseAnnex, S.FeedIsRepeat, S.ChargeSum, S.PaidSum, S.DisCount, S.Costs, \n"
                    +" S.IsRepeat, S.RelatedServicesID, S.CreateDate, S.CreateUserID, S.Remark, S.CustomerRoomName, S.ServiceState, S.IsCallBack, S.IsIssue, S.HouseType, S.LastTime, \n"
                    +" S.UpKeep, S.AllotIdea,\n"
                    //基础准匹 增加日期
                     +"S.BaseFinishTime,\n"
                    +"Case When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999)) Then Null Else DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime) End as BaseFinishMinute, \n"
                    +"Case When (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999)) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())>(24*60) Then 1 \n"
                    +"    When  (S.BaseFinishTime Is Null or Year(S.BaseFinishTime) IN(1900,9999)) And  DateDiff(MINUTE,S.ReceptionDate,GetDate())<=(24*60) Then 0\n"
                    +" When  DateDiff(MINUTE,S.ReceptionDate,S.BaseFinishTime)<=(24*60) Then 0\n"
                    +" Else 1 End As BaseFinishIsDelay,\n"
                    +" S.MendCompany,S.RepeatCount,P6.ParamValueName As ServiceStatusAddName,\n"
                    +"S.OriginID,U1.UserName OriginUserName,S.ItemTypeID, S.CostsTime, S.UpKeepTime, S.RemindCount, S.IsDelay, S.Progress, S.FlowID, S.WorkerIDs, S.WorkerNames, \n"
                    +" S.CustomerManager, S.IsChargePay, S.DistributeDate, S.EquipID, S.AccomplishTime, S.LeaderRemark  ,\n"
                    //参数日期
                    + "Case When Year(S.ReceptionDate) IN(1900,9999) Then Null Else Convert(varchar(16),S.ReceptionDate,121) End As ReceptionDateTime,\n"
                    + "Case When Year(S.DistributeDate) IN(1900,9999) Then Null Else Convert(varchar(5),S.DistributeDate,108) End As DistributeDateTime,\n"
                    + "Case When Year(P.ActualStartDate) IN(1900,9999) Then Null Else Convert(varchar(5),P.ActualStartDate,108) End As ActualStartDateTime,\n"
                    + "Case When Year(P.ActualStartDate) IN(1900,9999) Then Null Else Convert(varchar(10),P.ActualStartDate,121) End As ActualStartDate,\n"
                    + "Convert(varchar(16),F.BackDate,121) As BackDateTime,\n"
                    + "Convert(varchar(10),F.BackDate,121) As BackDate,UB.UserName As BackUserName,\n"
                    + "P.Remark ProcessRemark,P.ProgramName, \n"
                    + "U.UserName As ChargeUserName,UR.UserName as ReceiveUserName, \n"
                    + "P1.ParamValueName As TimelinessName,P2.ParamValueName As SatisfactionName,\n"
                    + "P3.ParamValueName As AttitudeName,P4.ParamValueName As AcceptanceName,\n"
                    + "Case When DateDiff(d,IsNull(S.AccomplishTime,'1900-01-01'),@Day)<=0 Then '已完成' Else '未完成' End As StateName,\n"
                    + "P5.ParamValueName As StateName,PL.LevelName LevelName,CT.ServiceTypeName ,RU.UserName ReceptionUserName,CT.AncestorName From Sr_Services S  WITH(NOLOCK) \n"
                    +"Inner Join CRM_OperatorHouse OP   WITH(NOLOCK) On OP.OperatorCode=" + SystemUsers.UserID + " And S.PrecinctID=OP.HouseID \n"
                    + "Left Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID\n"
                    + "Left Join System_Users U  WITH(NOLOCK)  On P.ChargeUserID=U.UserID\n"
                    +"Left Join SR_Feedback_View F   WITH(NOLOCK) On S.ID=F.ServiceID\n"
                    + "Left Join System_ParamValue P1   WITH(NOLOCK) On P1.ParamTypeID=3030 And F.Timeliness=P1.ParamValue\n"
                    + "Left Join System_ParamValue P2   WITH(NOLOCK) On P2.ParamTypeID=3025 And F.Satisfaction=P2.ParamValue\n"
                    + "Left Join System_ParamValue P3   WITH(NOLOCK) On P3.ParamTypeID=3035 And F.Attitude=P3.ParamValue\n"
                    + "Left Join System_ParamValue P4   WITH(NOLOCK) On P4.ParamTypeID=3037 And F.Acceptance=P4.ParamValue\n"
                    + "Left Join System_ParamValue P5   WITH(NOLOCK) On P5.ParamTypeID=3040 And S.ServiceState=P5.ParamValue\n"
                    + "Left Join System_ParamValue P6   WITH(NOLOCK) On P6.ParamTypeID='602001' And S.ServiceStatusAdd=P6.ParamValueID\n"
                    + " Left join SR_ServiceType CT   WITH(NOLOCK) on S.ServiceTypeID=CT.ServiceTypeID \n"
                    + " Left Join System_Users RU   WITH(NOLOCK) ON S.ReceptionUserID=RU.UserID \n"
                    + " Left Join System_Users U1   WITH(NOLOCK) ON S.OriginID=U1.UserID \n"
                    +"Left Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID And S.FlowID=MP.FlowID \n"
                    +"Left Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID \n"
                    +"Left Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID \n"
                    +" Left join SR_ServiceLevel PL   WITH(NOLOCK) on S.ServiceLevel=PL.LevelID and PL.StyleID=SC.StyleCatalog \n"
                    + "Left Join WF_SubProgress SP   WITH(NOLOCK) On MP.ProgressID=SP.ProgressID And F.SubProgressID=SP.SubProgressID \n"
                    + " Left Join System_Users UB   WITH(NOLOCK) On SP.UserID=UB.UserID \n"
                    +" left join System_Users UR   WITH(NOLOCK) on S.ReceiveUserID=UR.UserID \n"
                    +"Where 1=1 \n";

            // The same Condition and ordering rules apply as in the other overload, with the
            // aliases of this query.
            if (Condition != null) { strsql += Condition; }
            if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("60200018", "1")) == 1)
                strsql += " Order By S.ServicesID\n";
            else  strsql += " Order By  Case When Year(S.ReceptionDate) IN(1900,9000,9999) Then Null Else S.ReceptionDate End \n";
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(strsql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Each Hashtable entry becomes a VarChar(2000) parameter named exactly by its key. The
        /// parameters are bound by name, so the enumeration order does not matter.
        /// </summary>
        public DataTable DelayYear(Hashtable ht)
        {
            DataTable Dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
                while (ide.MoveNext())
                {
                    // A null value throws here, which the catch turns into returning the empty
                    // table.
                    pl.addParameter(ide.Key.ToString(), SqlDbType.VarChar, 2000, ide.Value.ToString());
                }
                // The procedure's result fills Dt; any failure in building or running the call is
                // caught and the table is returned as it stands, possibly empty.
                DataSource.RunProc("Services_DelayYear", pl, Dt);
                pl.clareParameters();// 清空参数
                return Dt;
            }
            catch
            {
                return Dt;
            }
        }

        /// <summary>
        /// 工作量统计
        /// </summary>
        /// <param name="Condition"></param>
        /// <param name="HouseID"></param>
        /// <param name="Between"></param>
        /// <returns></returns>
        public System.Data.DataTable WorkLoad(string Condition, string HouseID, string Between)
        {
            // Sums P.WorkLoad per charge user; services with no processing program or no charge
            // user are counted under ID 0, which gets a fixed label instead of a user name. Unlike
            // the service lists, this query has no CRM_OperatorHouse join.
            ParameterList pl = new ParameterList();
            string strsql = "Declare @HouseName varchar(300)\n";
            if (!string.IsNullOrEmpty(HouseID))
            {
                strsql += "Select  @HouseName=HouseName From Crm_HouseInfo Where ID =@HouseID \n";
                pl.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            }
            pl.addParameter("@Between", SqlDbType.VarChar, 1000, Between ?? "");
            strsql += @"Select A.*, 
@HouseName As HouseName,@Between As [Between],
Case 
When A.ChargeUserID=0 Then '其他人'
Else U.UserName 
End As UserName From (
Select IsNull(P.ChargeUserID,0) As ChargeUserID,Sum(IsNull(P.WorkLoad,0)) As WorkLoad
From Sr_Services S  WITH(NOLOCK) 
Left Join SR_ProcessingProgram P   WITH(NOLOCK) On S.ID=P.ServiceID
Left Join WF_MainProgress MP   WITH(NOLOCK) ON S.ID=MP.BusinessID  And S.FlowID=MP.FlowID
Left Join WF_Flow WF   WITH(NOLOCK) ON MP.FlowID=WF.FlowID 
Left Join System_Style SC   WITH(NOLOCK) ON WF.StyleID= SC.StyleID 
Where 1=1 
";
            // Condition is applied inside the inner query before grouping, so it filters services
            // before their workload is summed and may use S, P, MP, WF and SC.
            if (Condition != null) { strsql += Condition; }
            // The grouping key repeats the IsNull expression so that null and 0 charge users fall
            // into one group, which the outer join then names from System_Users.
            strsql += @" Group by IsNull(P.ChargeUserID,0) 
 ) A  
 Left Join System_Users U   WITH(NOLOCK) On A.ChargeUserID=U.UserID 
";
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(strsql, pl, dt);
            return dt;
        }

        #endregion
    }
}
