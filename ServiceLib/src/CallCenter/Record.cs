/*
 * Stores and reads call-center notes in CRM_Record, which are tied to call rows in CRM_CallInOut
 * and to customer rows. The read methods build SQL text and fill DataTables through the inherited
 * DataSource. Add and Edit each assemble one T-SQL batch that may first create a customer, then
 * resolve or create a call-log row, and then insert or update the note. When a note's status
 * changes, Save and Edit call ESBInterFace, which sends a progress message only for notes that
 * IsESB2Record recognizes. Many methods read UserID, AgentID or the client address from the
 * current HTTP context, so they need a live web request. The phone-encryption flag is read lazily
 * from a system parameter and cached per instance.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.UI;
using KindID = BelleRia.Tools.ESB.KindID;
using WorkStatus = BelleRia.Tools.ESB.WorkStatus;
using BelleRia.Base;
using BelleRia;
using BelleRia.Ado;
using BelleRia.BPMWorkFlow;
using ServiceLib.Entity;
#endregion

namespace ServiceLib.CallCenter
{
    public class Record : BelleRia.BusinessBase
    {
        #region 构造函数
        /// <summary>
        /// Cached phone-encryption flag, where null means not loaded yet; the IsPhoneNumberEncrypt
        /// getter fills it on first read.
        /// </summary>
        private System.Nullable<bool> isPhoneNumberEncrypt = null;
        public Record()
            : base("CRM_Record")
        {
        }
        #endregion // end of 构造函数


        #region  获取DataTable


        /// <summary>
        /// 根据ID，查询一个客户记录
        /// </summary>
        /// <returns></returns>
        public DataTable Get(long ID)
        {
            // ID is a long, so it is formatted into the SQL as plain digits; the table comes back
            // empty when no row matches.
            string strQuery = string.Format(@"Select A.* From CRM_Record A Where A.ID={0}", ID);
            DataTable objTable = new DataTable();
            DataSource.Query(strQuery, null, objTable);
            return objTable;
        }

        /// <summary>
        /// 判断坐席产生的记事是否存在,如果存在返回true，反之则为false
        /// </summary>
        /// <param name="LogID"></param>
        /// <returns></returns>
        public bool IsLogIDExists(long LogID)
        {
            // "top 1 1" returns at most one row, so Rows.Count is either 0 or 1.
            string strQuery = string.Format("Select top 1 1 From CRM_Record A Where A.LogID={0}", LogID);
            DataTable objTable = new DataTable();
            DataSource.Query(strQuery, null, objTable);
            return objTable.Rows.Count > 0;
        }

        /// <summary>
        /// 根据条件，查询记事
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // The query starts from CRM_CallInOut and left-joins the note, so calls without a note
            // still appear with every A.* column null. KindName and StyleCatalog take the
            // parameter matched by A.KindID and fall back to the one matched by A.Kind. A null
            // Status is shown under the name for status 1. PhoneTime is the number of seconds from
            // pickup to end, or 0 while EndTime is null. The BPM database name is spliced into two
            // joins.
            string strQuery = @" Select distinct 
                    A.*,
                    CI.ID As CID,CI.LogID As CLogID,CI.CallerNum,CI.CallerType,U.UserName As CreateUserName ,
                    V.UserName DealUserName ,C.CustomerName ,C.HouseID,IsNull(HP.HouseName,'其他') As PrecinctName, H.HouseName, 
                    Case When P.ParamValueName Is Null Then PP.ParamValueName Else P.ParamValueName End  As KindName,
                    Case When P.ParamValue Is Null Then PP.ParamValue Else P.ParamValue End  As StyleCatalog,
                    P1.ParamValueName As StatusName,IsNull(P2.ParamValueName,'暂无评价') As EvaluateLevelName,
                    CI.StartTime,CI.PickUpTime,CI.EndTime,CI.RecordFileName,CI.RecordFileID,
                    Case When CI.EndTime Is Not Null Then DateDiff(second,CI.PickUpTime,CI.EndTime)
	                    Else 0 End  As PhoneTime,su.UserName As AgentName, 
                        HP.py + '_' + HP.ResName  ResName ,
                        Case
	                        When CI.CallerType=1 Then '呼出'
	                        When CI.CallerType=0 Then '呼入'
	                        When CI.CallerType=2 Then 'APP' Else '无' End As CallerTypeName,bt.SerialNum as SerialNum
                    From CRM_CallInOut CI  with (nolock) 
                    Left Join [CRM_Record] A  with (nolock) On A.LogID Is Not Null And A.LogID=CI.LogID  And Len(CI.CallerNum)>0
                    Left Join " + BPMDBSetting.DBName + @"..BPMInstProcSteps PS with (nolock) On PS.TaskID=A.TaskID 
                    Left Join [Crm_HouseInfo] HP  with (nolock) On A.PrecinctID=HP.ID 
                    Left Join [System_Users] U  with (nolock) On A.CreateUserID=U.UserID 
                    Left Join [System_Users] V  with (nolock) On A.DealUserID=V.UserID 
                    Left Join [System_Users] su  with (nolock) On CI.UserID=su.UserID 
                    Left Join [Wygl_Tenement_CustomerInfo] C  with (nolock) On A.CustomerID=C.ID
                    Left Join [Crm_HouseInfo] H  with (nolock) On C.HouseID=H.ID
                    Left Join System_ParamValue P  with (nolock) On A.KindID=P.ParamValueID And P.ParamTypeID='602060'
                    Left Join System_ParamValue PP  with (nolock) On A.Kind=PP.ParamValueID And PP.ParamTypeID='602060'
                    Left Join System_ParamValue P1  with (nolock) On IsNull(A.Status,1)=P1.ParamValueID and P1.ParamTypeID='3040'
                    Left Join CRM_CustomerEvaluateDetail E  with (nolock) On A.ID=E.SourceID And E.SourceTable='CRM_Record'
                    Left Join System_ParamValue P2  with (nolock) On P2.ParamTypeID='30253000' And P2.ParamValueID=E.EvaluateLevel
                     left join " + BPMDBSetting.DBName + @"..BPMInstTasks bt  with (nolock) on bt.TaskID=a.TaskID  
                    
                 Where 1=1 
";
            // The caller's text follows "Where 1=1" verbatim, so it must begin with a connector
            // such as "And ..."; a null Condition applies no filter.
            if (Condition != null)
                strQuery += Condition;

            // Newest notes come first; call rows with no note have a null A.ID, which SQL Server
            // sorts after all values in descending order.
            strQuery += @" Order By A.ID Desc 
"; ;
            DataTable objTable = new DataTable();
            DataSource.Query(strQuery, null, objTable);
            return objTable;
        }
        /// <summary>
        /// 新加一条记事
        /// </summary>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            // The generated ID is discarded. The overload removes several keys from ht, so the
            // caller's table is changed after the call.
            long ID = 0;
            return Add(ht, out ID);
        }

        /// <summary>
        /// Returns 0 when the batch returned no row, for example after its catch block rolled back;
        /// the ReturnCode is not exposed here.
        /// </summary>
        public long AddReturnRecordID(Hashtable ht)
        {
            long ID = 0;
            Add(ht, out ID);
            return ID;
        }

        /// <summary>
        /// Creates a customer across several tables in one batch and returns ent with the new ID
        /// and CustomerID filled in. The batch does the following in order. The text CustomerID is
        /// one more than the largest numeric CustomerID (e.g. 1005 gives 1006, and an empty table
        /// gives 1). IndividualInfo is keyed by the identity ID, while the investigate and business
        /// rows use the text CustomerID. When both HouseID and RelationID are positive, it finds
        /// another customer in the same house. If that customer has no family yet, it creates one
        /// and marks that customer as household head. It then writes the relation in both
        /// directions and puts the new customer in that family.
        /// </summary>
        public CustomerEntity AddCustomer(CustomerEntity ent)
        {
            string sql = @"
Declare 
    @ID bigint,
    @MaxCustomerID varchar(36)  
Select @MaxCustomerID = max(convert(bigint,CustomerID)) from Wygl_Tenement_CustomerInfo where ISNUMERIC(CustomerID)=1 

Select @MaxCustomerID = convert(bigint,isnull(@MaxCustomerID,0))+1  
Insert Into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,HouseID,LogName,NickName,DepartmentID,PrecinctID,CustomerType,UpdateUserID)
Values(@MaxCustomerID,@CustomerName,'1',@HouseID,@CustomerName,@CustomerName,@DepartmentID,@PrecinctID,'000010',@UserID) 

Select @ID=SCOPE_IDENTITY()

Insert Into Wygl_Tenement_IndividualInfo(CustomerID,CustomerSurName,CustomerFirstName,Appellation,IDType,IsMerge,Gender,MobilePhone,AssociateType,Remark)
Values(@ID,@CustomerSurName,@CustomerFirstName,'0','0','2',@Gender,@MobilePhone,'1,2,3,4,5',@Remark) 

Insert Into CRM_CustomerInvestigate(CustomerID,DutyID)Values(@MaxCustomerID,'0') 
Insert Into CRM_CustomerBusiness (CustomerID,CustomerType,SpecialIdentity) values (@MaxCustomerID,'','') 



declare @BetwweenRelationID int
IF(@RelationID>0)
Begin
select @BetwweenRelationID = ID from CRM_CustomerRelationSet where RelationID = @RelationID
End
Declare 
    @CustomerFamilyID bigint,
    @MainCustomerID varchar(max),
    @MainID bigint

IF(@HouseID>0 And @RelationID>0)
Begin
    Select @MainID=ID,@MainCustomerID=CustomerID,@CustomerFamilyID=CustomerFamilyID From Wygl_Tenement_CustomerInfo where HouseID=@HouseID And ID<>@ID

    IF(@MainID>0 And IsNull(@CustomerFamilyID,0)=0)
    Begin
    Insert into Wygl_Tenement_CustomerFamily (
    [petCount2],[personCount],[userID],[residenceCount],[familyCode],[customerID],[perCapitaIncome],[livingArea],[petCount]
    )values(
    '0','0',@UserID,'0','2',@MainID,'0','0','0'
    )
    select @CustomerFamilyID=SCOPE_IDENTITY()
    update Wygl_Tenement_CustomerInfo set CustomerFamilyID=@CustomerFamilyID,IsHouseHold =1 where id=@MainID  
End


if(@CustomerFamilyID>0 And isnull(@BetwweenRelationID,0)>0 And IsNull(@MainCustomerID,'')!='')
begin
     insert into CRM_CustomerRelation (CustomerID, AnotherCustomerID, BetweenRelation) values (@MaxCustomerID, @MainCustomerID, @RelationID)
     insert into CRM_CustomerRelation (CustomerID, AnotherCustomerID, BetweenRelation) values (@MainCustomerID, @MaxCustomerID, @BetwweenRelationID)
     update Wygl_Tenement_CustomerInfo set CustomerFamilyID = @CustomerFamilyID  where ID=@ID
end

End

Select @ID As ID,@MaxCustomerID As CustomerID
";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerName", System.Data.SqlDbType.NVarChar, 0, ent.CustomerName);
            // The first character becomes the surname and the rest the first name, e.g. a
            // two-character name splits 1+1. An empty name makes Substring(0, 1) throw, and a null
            // name throws before any SQL runs.
            pl.addParameter("@CustomerSurName", System.Data.SqlDbType.NVarChar, 0, ent.CustomerName.Substring(0, 1));
            pl.addParameter("@CustomerFirstName", System.Data.SqlDbType.NVarChar, 0, ent.CustomerName.Substring(1, ent.CustomerName.Length - 1));
            pl.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 0, ent.MobilePhone);
            pl.addParameter("@PrecinctID", System.Data.SqlDbType.NVarChar, 0, ent.PrecinctID);

            // The department is derived from the precinct only when the caller left it at 0, and
            // ent itself is updated with the found value.
            if (ent.DepartmentID == 0 && ent.PrecinctID > 0)
            {
                ent.DepartmentID = GetDepartmentID(ent.PrecinctID);
            }
            pl.addParameter("@DepartmentID", System.Data.SqlDbType.BigInt, 0, ent.DepartmentID);
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, ent.HouseID);
            pl.addParameter("@Gender", System.Data.SqlDbType.BigInt, 0, ent.Gender);
            pl.addParameter("@RelationID", System.Data.SqlDbType.Int, 0, ent.RelationID);
            pl.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 0, ent.Remark);

            // SystemUsers.UserID becomes the customer's UpdateUserID and the userID of any family
            // row created.
            pl.addParameter("@UserID", System.Data.SqlDbType.NVarChar, 0, SystemUsers.UserID);
            ReturnCode obj = new ReturnCode();         
            DataTable objdata = new DataTable();
            DataSource.Query(sql, pl, objdata);
            // When no row comes back, ent keeps its incoming CustomerID and ID.
            if (objdata.Rows.Count > 0)
            {
                ent.CustomerID = objdata.Rows[0]["CustomerID"].ToString();
                ent.ID = PublicFuction.CNullToInt64(objdata.Rows[0]["ID"].ToString());
            }

            return ent;
        }


        /// <summary>
        /// Looks up the DepartmentID of the CRM_HouseInfo row whose ID equals the given precinct
        /// ID; returns 0 when no row matches.
        /// </summary>
        public long GetDepartmentID(long PrecinctID)
        {
            string sql = @"Select DepartmentID from CRM_HouseInfo Where ID=@HouseID ";                        
            DataTable objdata = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            DataSource.Query(sql, pl, objdata);
            if (objdata.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CNullToInt64(objdata.Rows[0][0]);
            }
            else
                return 0;
        }

        /// <summary>
        /// 新加一条记事
        /// 
        /// </summary>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht, out long ID)
        {
            // The whole insert runs as one T-SQL batch inside a transaction wrapped in try/catch,
            // so the optional new customer, the optional placeholder call row and the note are all
            // committed or rolled back together. OLDStatus is taken out of ht here so that it does
            // not become a column.
            ID = 0;
            string strOLDStatus = string.Empty;
            if (ht["OLDStatus"] != null)
            {
                strOLDStatus = ht["OLDStatus"].ToString();
                ht.Remove("OLDStatus");
            }
            ReturnCode objRC = new ReturnCode();
            StringBuilder strKey = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            // @LogID starts from ht["LogID"] unless that key is missing or holds the marker
            // literal tested on this line, in which case it starts as Null. @CustomerID starts
            // from ht["CustomerID"].
            string strQuery = @"Begin try 
Begin Transaction 
 Declare @CustomerID bigint,@LogID int,@ToCheckDate DateTime 
Select @CustomerID=" + PublicFuction.CNullToInt64(ht["CustomerID"]) + @", 
@LogID=" + (ht["LogID"] != null && ht["LogID"].ToString() != "HollyCRM" ? PublicFuction.CNullToInt(ht["LogID"]).ToString() : "Null") + @"
";
            // When a call row with this Guid exists, its LogID replaces @LogID; if there are
            // several such rows, the one with the largest recordfilename wins. A missing row or a
            // null LogID leaves @LogID unchanged.
            if (ht["GUID"] != null)
            {
                strQuery += @"Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else @LogID End ) From CRM_CallInOut Where Guid='" + PublicFuction.CStrToSqlStr(ht["GUID"].ToString()) + "' order by recordfilename desc \n";
            }
            // This lookup runs after the Guid lookup, so when both keys are given the CallsheetId
            // match has the final say.
            if (ht["CallsheetId"] != null)
            {
                strQuery += @"Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else @LogID End ) From CRM_CallInOut Where CallsheetId='" + PublicFuction.CStrToSqlStr(ht["CallsheetId"].ToString()) + "' order by recordfilename desc \n";
            }

            // Only the exact string "1" stamps @ToCheckDate; otherwise it stays null. IsToCheck
            // itself is left in ht and is written as a column as well.
            if (ht["IsToCheck"] != null && ht["IsToCheck"].ToString().Equals("1"))
            {
                strQuery += @" Select @ToCheckDate=GetDate() 
";
            }

            // These two keys are removed because their values reach the insert through @CustomerID
            // and @LogID, which are appended after the loop.
            if (ht["CustomerID"] != null)
                ht.Remove("CustomerID");
            if (ht["LogID"] != null)
                ht.Remove("LogID");

            // A CustomerName makes the batch create a customer, using the same max+1 numbering as
            // AddCustomer. @CustomerID then switches to the new identity ID when that ID is
            // positive. The mobile number goes through EncryptPhoneForSales, while Phone is stored
            // as the home phone. Session["UserID"] must be set, or ToString throws.
            if (ht["CustomerName"] != null)
            {
                string strCustomerName = PublicFuction.CStrToSqlStr(ht["CustomerName"].ToString());
                string strPhone = ht["Phone"] != null ? PublicFuction.CStrToSqlStr(ht["Phone"].ToString()) : string.Empty;
                string MobilePhone = ht["MobilePhone"] != null ? ht["MobilePhone"].ToString() : string.Empty;
                strQuery += @" Declare @ID bigint,@MaxCustomerID varchar(36)   
 Select @MaxCustomerID = max(convert(bigint,CustomerID)) from Wygl_Tenement_CustomerInfo where ISNUMERIC(CustomerID)=1  
 Select @MaxCustomerID = isnull(@MaxCustomerID,0)+1  
  Insert Into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,HouseID,CardNumber,LogName,LogPwd,NickName,
  WhoInput,CustomerStatus,DepartmentID,CustomerType) 
  Values(@MaxCustomerID,'" + strCustomerName + @"','1','0',Null,'" + strCustomerName + @"',Null,'" + strCustomerName + @"',
  '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"','1','-1','00000')  
  Select @ID=SCOPE_IDENTITY(),@CustomerID=(Case When IsNull(@ID,-1)>0 Then @ID Else @CustomerID End )   
 Insert Into Wygl_Tenement_IndividualInfo 
  (CustomerID,    CustomerSurName,    CustomerFirstName,  Appellation,  IDType,   IDNumber,   Birthday,   NativePlace,
  ProvinceID,CityID,Address,MailAddress,HttpAddress,WorkPhone,    HomePhone,                  MobilePhone,                Email,Msn,QQ,   AssociateType,
  LinkMan,HurryPhone,WorkUnit,WorkPlace,BankID,BankCardNumber,BirthPlace,Nationality,WorkUnitPropertyID,WorkUnitScaleID,LivingCity)
  Values
  (@ID,           '" + strCustomerName.Substring(0, 1) + @"','" + strCustomerName.Substring(1, strCustomerName.Length - 1) + @"',      '0',        '0',        Null,       Null,       Null,
  Null,Null,Null,Null,Null,Null,                                  '" + strPhone + @"', '" + PublicFuction.CStrToSqlStr(EncryptPhoneForSales(MobilePhone)) + @"', Null,Null,Null, '1,2,4',
  Null,Null,Null,Null,'0',Null,Null,Null,'0','0',Null) 
  if not Exists(select 1 from CRM_CustomerInvestigate where CustomerID=@MaxCustomerID)  
   Insert Into CRM_CustomerInvestigate(CustomerID,VocationID,DutyID)  
   Values (@MaxCustomerID,'0','0') 
   
";
                // Customer fields are removed so that they are not also inserted as CRM_Record
                // columns.
                ht.Remove("CustomerName");
                if (ht["Phone"] != null)
                    ht.Remove("Phone");
                if (ht["MobilePhone"] != null)
                    ht.Remove("MobilePhone");
            }



            // hst holds the column values for a placeholder CRM_CallInOut row. UserID is taken
            // from the session first, then from CreateUserID, and is otherwise an empty string.
            Hashtable hst = new Hashtable();
            if (System.Web.HttpContext.Current.Session["UserID"] != null)
                hst.Add("UserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            else
            {
                if (ht["CreateUserID"] != null)
                    hst.Add("UserID", ht["CreateUserID"].ToString());
                else
                {
                    hst.Add("UserID", "");
                }
            }
            // AgentID defaults to "0" when the session has none.
            hst.Add("AgentID", System.Web.HttpContext.Current.Session["AgentID"] != null ? System.Web.HttpContext.Current.Session["AgentID"].ToString() : "0"); ;
            if (ht["StartTime"] != null)
            {
                hst.Add("StartTime", ht["StartTime"].ToString());
                ht.Remove("StartTime");
            }
            else
            {
                // Without a StartTime, the text GetDate() is passed as the StartTime value.
                hst.Add("StartTime", "GetDate()");
            }
            if (ht["PickUpTime"] != null)
            {
                hst.Add("PickUpTime", ht["PickUpTime"].ToString());
                ht.Remove("PickUpTime");
            }
            if (ht["EndTime"] != null)
            {
                hst.Add("EndTime", ht["EndTime"].ToString());
                ht.Remove("EndTime");
            }
            if (ht["CallerType"] != null)
            {
                // A missing or empty CallerType becomes "0", which Query shows under its inbound
                // caption.
                string tempCallerType = !string.IsNullOrEmpty(ht["CallerType"].ToString()) ? ht["CallerType"].ToString() : "0";
                hst.Add("CallerType", tempCallerType);
                ht.Remove("CallerType");
            }
            else
            {
                hst.Add("CallerType", "0");
            }
            if (ht["CallerNum"] != null)
            {
                hst.Add("CallerNum", ht["CallerNum"].ToString());
                ht.Remove("CallerNum");
            }

            // The variable name @LogID is passed as the value, so the placeholder row uses the id
            // that the batch computes.
            hst.Add("LogID", "@LogID");

            // This branch runs only when no LogID was given or found. It picks a fresh negative
            // id, one below the smallest existing LogID, or -1 when the smallest is positive or
            // the table is empty (min 57 gives -1, min -3 gives -4). UPDLOCK with HOLDLOCK keeps
            // the range locked until commit, so concurrent Adds cannot pick the same id. The new
            // call row is needed because Query reaches notes only through CRM_CallInOut.
            strQuery += @"
IF(@LogID Is Null) 
Begin 
 select @LogID=(Case When Min(LogID)>0 Then -1 Else ISNULL(Min(LogID),0)-1 End ) from Crm_CallInOut WITH (UPDLOCK, HOLDLOCK) 
" + BelleRia.Base.PublicFunction.GetInsertSql1(hst, "CRM_CallInOut") + @"End 
";

            // CallsheetId served only the LogID lookup and is removed before the remaining keys
            // become columns.
            ht.Remove("CallsheetId");
            strQuery += @"Insert Into CRM_Record
(";
            // CreateUserID falls back to the session user; this throws when the session has no
            // UserID either.
            if (ht["CreateUserID"] == null)
            {
                ht.Add("CreateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            }
            // Each remaining key becomes a bracket-quoted column, and each null or empty value
            // becomes NULL. Keys and values are appended in the same pass, so they stay aligned
            // even though Hashtable order is unspecified.
            System.Collections.IDictionaryEnumerator obj = ht.GetEnumerator();
            while (obj.MoveNext())
            {
                strKey.Append(QuoteColumnName(obj.Key.ToString()) + ",");
                if (obj.Value != null && !String.IsNullOrEmpty(obj.Value.ToString()))
                {
                    strValue.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(obj.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("NULL,");
                }
            }
            // These three columns are always appended, so both lists are non-empty and the
            // Substring calls only strip the final comma.
            strKey.Append("[CustomerID],[LogID],[ToCheckDate],");
            strValue.Append("@CustomerID,@LogID,@ToCheckDate,");
            if (!strKey.ToString().Equals(""))
            {
                strQuery += strKey.ToString().Substring(0, strKey.ToString().Length - 1) + @"
)Values(
" + strValue.ToString().Substring(0, strValue.ToString().Length - 1) + @")
";
            }

            // SCOPE_IDENTITY returns the CRM_Record identity here, because the note insert is the
            // last identity insert in this scope.
            strQuery += @" select SCOPE_IDENTITY() as  ID 
";
            strQuery += @"Commit Transaction 
";
            strQuery += @"End try 
";
            strQuery += @"Begin catch 
";
            // The catch block rolls back everything the batch did and re-raises the message at
            // severity 16, so the failure surfaces as an SQL error rather than ending quietly.
            strQuery += @"ROLLBACK TRANSACTION 
Declare @ErrMsg nvarchar(4000) 
Select @ErrMsg=ERROR_MESSAGE() 
RAISERROR(@ErrMsg,16,1) 
";
            strQuery += @"End catch 
";
            DataTable objdata = new DataTable();
            objRC = DataSource.Query(strQuery, null, objdata);
                       
            // ID stays 0 when the batch returned no row.
            if (objdata.Rows.Count > 0)
            {
                 ID = BelleRia.Base.PublicFuction.CNullToInt64(objdata.Rows[0]["ID"]);
            }
            return objRC;
        }

        /// <summary>
        /// 修改一条记事
        /// 
        /// </summary>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht, long ID)
        {
            // Updates a note and notifies the ESB when the stored Status changes. The old status
            // is read from the database in the same batch, not supplied by the caller. A failure
            // in the notification is reported as Code -999, but the update has already been
            // executed and is not undone.
            ReturnCode objRC = new ReturnCode();
            string str = string.Empty;
            if (ht["Status"] != null)
            {
                // This select runs before the update, so objdata receives the pre-update Status.
                str += string.Format("Select Status From CRM_Record Where ID={0}\n", ID);
            }

            str += BelleRia.Base.PublicFunction.GetUpdateSql(ht, "CRM_Record", ID);
            DataTable objdata = new DataTable();
            objRC = DataSource.Query(str, null, objdata);

            // The stored value is trimmed before it is compared as a string with the new one; an
            // unchanged status sends nothing.
            if (objRC.Code >= 0 && ht["Status"] != null && objdata.Rows.Count > 0)
            {
                string OLDStatus = objdata.Rows[0]["Status"].ToString().Trim();
                if (!ht["Status"].ToString().Equals(OLDStatus))
                {
                    try
                    {
                        ESBInterFace(BelleRia.Base.PublicFuction.CNullToInt(ht["Status"]), ID);
                    }
                    catch (Exception ex)
                    {
                        objRC.Code = -999;
                        objRC.Summary = ex.Message;
                    }
                }
            }

            return objRC;
        }

        /// <summary>
        /// Updates a note inside a transaction and can create a new customer first, using the same
        /// SQL as Add. Unlike Save, it takes the old status from the caller's OLDStatus key instead
        /// of reading it from the database.
        /// </summary>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            string strOLDStatus = string.Empty;
            if (ht["OLDStatus"] != null)
            {
                strOLDStatus = ht["OLDStatus"].ToString();
                ht.Remove("OLDStatus");
            }
            StringBuilder strValue = new StringBuilder();
            string sqlQuery = @"Begin Transaction 
 Declare @CustomerID bigint,@LogID int,@ToCheckDate DateTime 
Select @CustomerID=" + PublicFuction.CNullToInt64(ht["CustomerID"]) + @" 
";
            if (ht["CustomerName"] != null)
            {
                string strCustomerName = BelleRia.Base.PublicFuction.CStrToSqlStr(ht["CustomerName"].ToString());
                string strPhone = ht["Phone"] != null ? BelleRia.Base.PublicFuction.CStrToSqlStr(ht["Phone"].ToString()) : string.Empty;
                string MobilePhone = ht["MobilePhone"] != null ? ht["MobilePhone"].ToString() : string.Empty;
                sqlQuery += @" Declare @ID bigint,@MaxCustomerID varchar(36)   
 Select @MaxCustomerID = max(convert(bigint,CustomerID)) from Wygl_Tenement_CustomerInfo where ISNUMERIC(CustomerID)=1  
 Select @MaxCustomerID = isnull(@MaxCustomerID,0)+1  
  Insert Into Wygl_Tenement_CustomerInfo(CustomerID,CustomerName,CustomerKind,HouseID,CardNumber,LogName,LogPwd,NickName,
  WhoInput,CustomerStatus,DepartmentID,CustomerType) 
  Values(@MaxCustomerID,'" + strCustomerName + @"','1','0',Null,'" + strCustomerName + @"',Null,'" + strCustomerName + @"',
  '" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @"','1','-1','00000')  
  Select @ID=SCOPE_IDENTITY(),@CustomerID=(Case When IsNull(@ID,-1)>0 Then @ID Else @CustomerID End )   
 Insert Into Wygl_Tenement_IndividualInfo 
  (CustomerID,    CustomerSurName,    CustomerFirstName,  Appellation,  IDType,   IDNumber,   Birthday,   NativePlace,
  ProvinceID,CityID,Address,MailAddress,HttpAddress,WorkPhone,    HomePhone,                  MobilePhone,                Email,Msn,QQ,   AssociateType,
  LinkMan,HurryPhone,WorkUnit,WorkPlace,BankID,BankCardNumber,BirthPlace,Nationality,WorkUnitPropertyID,WorkUnitScaleID,LivingCity)
  Values
  (@ID,           '" + strCustomerName.Substring(0, 1) + @"','" + strCustomerName.Substring(1, strCustomerName.Length - 1) + @"',      '0',        '0',        Null,       Null,       Null,
  Null,Null,Null,Null,Null,Null,                                  '" + strPhone + @"', '" + BelleRia.Base.PublicFuction.CStrToSqlStr(EncryptPhoneForSales(MobilePhone)) + @"', Null,Null,Null, '1,2,4',
  Null,Null,Null,Null,'0',Null,Null,Null,'0','0',Null) 
  if not Exists(select 1 from CRM_CustomerInvestigate where CustomerID=@MaxCustomerID)  
   Insert Into CRM_CustomerInvestigate(CustomerID,VocationID,DutyID)  
   Values (@MaxCustomerID,'0','0') 
   
";
                ht.Remove("CustomerName");
                if (ht["Phone"] != null)
                    ht.Remove("Phone");
                if (ht["MobilePhone"] != null)
                    ht.Remove("MobilePhone");
            }
            // CustomerID is rewritten only when the caller passed one or a new customer was
            // created, which is detected by @MaxCustomerID appearing in the SQL. For example, a
            // CustomerName alone sets CustomerID to the new identity.
            bool blnSetCustomerID = ht["CustomerID"] != null || sqlQuery.Contains("@MaxCustomerID");
            if (ht["CustomerID"] != null)
                ht.Remove("CustomerID");
            sqlQuery += @"Update CRM_Record Set ";
            if (blnSetCustomerID)
                strValue.Append("\n [CustomerID]=@CustomerID,");
            System.Collections.IDictionaryEnumerator obj = ht.GetEnumerator();
            while (obj.MoveNext())
            {
                strValue.Append("\n " + QuoteColumnName(obj.Key.ToString()) + "=");
                // A null value would throw here, and a whitespace-only value is stored as Null.
                // Single quotes are doubled inline.
                if (!obj.Value.ToString().Trim().Equals(""))
                {
                    strValue.Append("'" + obj.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }

            // IsToCheck equal to "1" also stamps ToCheckDate with the current time; IsToCheck
            // itself was already written by the loop.
            if (ht["IsToCheck"] != null && ht["IsToCheck"].ToString().Equals("1"))
            {
                strValue.Append(@"
 [ToCheckDate]=GetDate(),");
            }
            if (!strValue.ToString().Equals(""))
            {
                sqlQuery += strValue.ToString().Substring(0, strValue.ToString().Length - 1) + @" 
 Where ID=" + ID + @" 
";
            }

            sqlQuery += "Commit Transaction";
            ReturnCode rs = DataSource.Execute(sqlQuery, null);
            // A missing OLDStatus counts as the empty string, so any Status given without it sends
            // a notification.
            if (rs.Code >= 0 && ht["Status"] != null && !ht["Status"].ToString().Equals(strOLDStatus))
            {
                try
                {
                    ESBInterFace(BelleRia.Base.PublicFuction.CNullToInt(ht["Status"]), ID);
                }
                catch (Exception ex)
                {
                    rs.Code = -999;
                    rs.Summary = ex.Message;
                }
            }
            return rs;
        }


        /// <summary>
        /// 判断传入的事实体ID是不是CRM接口同步而来,并且返回ESB接口需要的类型
        /// </summary>
        /// <param name="ID">实体ID</param>
        /// <param name="KindID">ESB接口需要的类型</param>
        /// <returns></returns>
        public bool IsESB2Record(long ID, ref KindID KindID)
        {


            string strSql = string.Format(@"Select A.KindID,P.ParamFlag From CRM_Record A 
Left Join System_ParamValue P On A.KindID=P.ParamValueID And P.ParamTypeID='602060'Where A.ID={0} And A.[KEY]='603001'", ID);

            DataTable objTable = new DataTable();
            DataSource.Query(strSql, null, objTable);
            if (objTable.Rows.Count > 0)
            {
                try
                {
                    KindID = (BelleRia.Tools.ESB.KindID)BelleRia.Base.PublicFuction.CNullToInt(objTable.Rows[0]["ParamFlag"]);
                }
                catch
                {
                    KindID = default(BelleRia.Tools.ESB.KindID);
                }
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Maps a note status to an ESB WorkStatus and outputs a display name. Status 0 or below is
        /// a deletion marker: -1 yields the deleted-prefix name with -1 appended and returns
        /// Submited. Positive values take their name from parameter type 3040: 2 and 5 give
        /// Processing, 3 and 4 give Disposaled, and any other value (e.g. 1) gives Submited.
        /// </summary>
        public WorkStatus GetWorkStatus(int Status, ref string StatusName)
        {
            if (Status > 0)
                StatusName = new BelleRia.Ado.SystemParamValue().getParamValueName("3040", Status);
            else
            {
                StatusName = string.Format("已删除{0}", Status);
                return WorkStatus.Submited;
            }
            switch (Status)
            {

                case 2:
                case 5:
                    return WorkStatus.Processing;
                case 3:
                case 4:
                    return WorkStatus.Disposaled;
                default:
                    return WorkStatus.Submited;
            }
        }

        /// <summary>
        /// Does nothing for notes that IsESB2Record rejects. Otherwise it sends a progress message
        /// whose NWCode matches that note key, with the note ID as OrderID and the status name as
        /// Remark.
        /// </summary>
        public void ESBInterFace(int Status, long ID)
        {
            KindID KindID = default(KindID);
            if (!IsESB2Record(ID, ref KindID))
                return;

            //同步处理单更新接口
            BelleRia.Tools.ESBProgress objProgress = new BelleRia.Tools.ESBProgress();
            objProgress.NWCode = "603001";
            objProgress.OrderID = ID.ToString();
            string StatusName = string.Empty;
            objProgress.OrderStatus = GetWorkStatus(Status, ref StatusName);
            objProgress.KindID = KindID;
            objProgress.Remark = StatusName;
            BelleRia.Tools.ESB.doAction(objProgress);
        }

        /// <summary>
        /// 删除记事
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public ReturnCode Del(string Condition)
        {
            // Removes the notes selected by Condition, which must start with a connector such as
            // "And"; a null or empty Condition selects every row. Before deleting, each matched
            // note with a non-empty KEY is reported to the ESB with status -1, and that reporting
            // runs outside the delete statement.
            string strQuery = " Select ID,[KEY] From CRM_Record Where  1=1 \n";
            strQuery += Condition;
            DataTable objTable = new DataTable();
            DataSource.Query(strQuery, null, objTable);
            for (int i = 0, j = objTable.Rows.Count; i < j; i++)
            {
                DataRow objRow = objTable.Rows[i];
                if (!string.IsNullOrEmpty(objRow["KEY"].ToString()))
                {
                    ESBInterFace(-1, BelleRia.Base.PublicFuction.CNullToInt64(objRow["ID"]));
                }
            }
            // Call rows are deleted first, because their subquery needs the matching notes to
            // still exist.
            strQuery = " Delete CRM_CallInOut where LogID in ( select LogID from CRM_Record where 1=1 " + Condition + " ) \n";
            strQuery += " \nDelete CRM_Record Where 1=1 \n";
            strQuery += Condition;
            strQuery += " \n";
            // The log entry records the Condition text with its single quotes doubled, the session
            // user and the client address; a missing session UserID throws before anything is
            // deleted.
            strQuery += " \n insert into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID) values (" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",'删除客服记事。[" + (Condition ?? string.Empty).Replace("'", "''") + "]',getdate(),'" + System.Web.HttpContext.Current.Request.UserHostAddress + "',0) ";
            ReturnCode objRC = DataSource.Execute(strQuery, null);
            return objRC;

        }

        /// <summary>
        /// 申请审核
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public ReturnCode ToCheck(string Condition)
        {
            // Marks every note matched by Condition as submitted for checking (IsToCheck = 1) and
            // stamps the current time.
            string strQuery = " update CRM_Record set IsToCheck = 1 ,ToCheckDate = getdate()  from CRM_Record Where 1=1 \n" + Condition;
            return DataSource.Execute(strQuery, null);

        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Check(string ID, string IsEffective, string DealUserID, string CheckUserID, string CheckRemark)
        {
            ParameterList pl = new ParameterList();
            // An empty DealUserID or "0" writes Null instead of the parameter. The log summary
            // embeds IsEffective through string concatenation in SQL.
            string strQuery = " update CRM_Record set IsEffective = @IsEffective ,CheckDate = getdate(),\nDealUserID = " + (DealUserID.Equals(string.Empty) || DealUserID.Equals("0") ? "Null" : "@DealUserID") + ", CheckRemark = @CheckRemark  from CRM_Record Where ID = @ID";
            strQuery += " \n insert into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID) values (@CheckUserID,'修改记事审核结果为[' + @IsEffective + ']。',getdate(),'" + System.Web.HttpContext.Current.Request.UserHostAddress + "',0) ";
            pl.addParameter("@IsEffective", System.Data.SqlDbType.NVarChar, 0, IsEffective);
            pl.addParameter("@DealUserID", System.Data.SqlDbType.NVarChar, 0, DealUserID);
            pl.addParameter("@CheckRemark", System.Data.SqlDbType.NVarChar, 0, CheckRemark);
            pl.addParameter("@ID", System.Data.SqlDbType.NVarChar, 0, ID);
            pl.addParameter("@CheckUserID", System.Data.SqlDbType.NVarChar, 0, CheckUserID);
            return DataSource.Execute(strQuery, pl);

        }

        /// <summary>
        /// 重新审核
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode ReCheck(string ID, string CheckUserID, string CheckRemark)
        {
            ParameterList pl = new ParameterList();
            // Resets a note for resubmission: IsToCheck becomes 2, IsEffective and DealUserID
            // become 0, and ToCheckDate is cleared.
            string strQuery = " update CRM_Record set IsToCheck = 2 ,IsEffective = 0 ,DealUserID = 0 ,ToCheckDate = null, CheckRemark = @CheckRemark  from CRM_Record Where ID = @ID";
            strQuery += " \n insert into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID) values (@CheckUserID,'修改记事审核状态为重新提交。',getdate(),'" + System.Web.HttpContext.Current.Request.UserHostAddress + "',0) ";
            pl.addParameter("@CheckRemark", System.Data.SqlDbType.NVarChar, 0, CheckRemark);
            pl.addParameter("@ID", System.Data.SqlDbType.NVarChar, 0, ID);
            pl.addParameter("@CheckUserID", System.Data.SqlDbType.NVarChar, 0, CheckUserID);
            return DataSource.Execute(strQuery, pl);

        }

        /// <summary>
        /// 打开审核教案的结果对话框时显示结果
        /// </summary>
        /// <param name="ID">记事ID</param>
        /// <returns></returns>
        public DataTable QueryCheckByID(string ID)
        {
            // Returns at most one row for the given note ID, with the dealing user's name joined
            // in; DealUserName is null when no user matches.
            string sqlQuery = @" Select A.IsEffective ,a.CheckRemark ,a.DealUserID ,b.UserName DealUserName, A.Status  
 From [CRM_Record] A 
 left join System_Users b on a.DealUserID = b.UserID 
 Where a.ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.NVarChar, 0, ID);
            DataTable objTable = new DataTable();
            DataSource.Query(sqlQuery, pl, objTable);
            return objTable;
        }

        #endregion
        #region  报表统计方法

        /// <summary>
        /// 记事统计
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public DataSet QueryReport(Hashtable ht, string UserID)
        {
            // Turns ht into stored-procedure parameters, adds @UserID, and fills the DataSet from
            // CallCenter_Report_RecordReport. Any exception is swallowed and the DataSet is
            // returned as it stands, possibly empty or partly filled.
            DataSet objSet = new DataSet();
            try
            {
                ParameterList pl = BelleRia.Base.PublicFunction.Hashtable2Pl(ht);
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, UserID);
                DataSource.RunProc("[CallCenter_Report_RecordReport]", pl, objSet);
                pl.clareParameters();
                return objSet;
            }
            catch
            {
                return objSet;
            }
        }

        #endregion
        /// <summary>
        /// Loads the flag on first read; assigning null makes the next read reload it from the
        /// system parameter.
        /// </summary>
        public bool? IsPhoneNumberEncrypt
        {
            get
            {
                if (isPhoneNumberEncrypt == null)
                {
                    isPhoneNumberEncrypt = GetIsPhoneNumberEncrypt();
                }
                return isPhoneNumberEncrypt;
            }
            set { isPhoneNumberEncrypt = value; }
        }

        /// <summary>
        /// True only when the first row of parameter type 30250008 has ParamValue exactly "1"; no
        /// rows gives false, so this never returns null.
        /// </summary>
        private bool? GetIsPhoneNumberEncrypt()
        {

            DataTable dt = new SystemParamValue().findByType("30250008");
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ParamValue"].ToString() == "1";
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Wraps a name in brackets and doubles any ']', e.g. a]b becomes [a]]b].
        /// </summary>
        private static string QuoteColumnName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Returns the phone unchanged when encryption is off or the phone is null or empty;
        /// otherwise it returns PublicFuction.Encrypt(phone).
        /// </summary>
        public string EncryptPhoneForSales(string phone)
        {
            return !IsPhoneNumberEncrypt.HasValue || (IsPhoneNumberEncrypt.Value == false || string.IsNullOrEmpty(phone)) ? phone : BelleRia.Base.PublicFuction.Encrypt(phone);

        }



    }
}
