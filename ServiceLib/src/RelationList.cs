/*
 * Records and reads the contact entries kept for a service in SR_RelationList. Each add overload
 * runs one INSERT through DataSource.Execute with a typed ParameterList. The overloads that take a
 * call identifier wrap the insert in a transaction batch that first looks up a LogID in
 * CRM_CallInOut, tying the new entry to a call log row. update, Save and delete change rows by ID.
 * The find and query methods return DataTables that join user names, LinkType labels and, in some
 * cases, RecordFileName through that LogID. GetZxzgTixingIsContact reads the BPM database to pair
 * running tasks with their latest entry.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;
using System.Data.SqlClient;

namespace ServiceLib
{
    /// <summary>
    /// 业务管理—工作联系单BLL
    /// </summary>
    public class RelationList : BusinessBase
    {
        public RelationList()
            : base("SR_RelationList")
        {
        }


        #region add 新加

        /// <summary>
        /// 新加工作联系单记录
        /// </summary>
        public void add(long ServiceID, string CustomerID, int UserID, DateTime WorkTime
            , string LinkType, string CustomerIdea, string LinkContent, long InsertUser, DateTime InsertDate)
        {
            // Plain insert with no call lookup. A null string argument is bound as "", so those
            // NVarChar columns receive an empty string rather than NULL.
            string strSql = @" insert into SR_RelationList(ServiceID,CustomerID,UserID,WorkTime,LinkType,CustomerIdea,LinkContent,InsertUser,InsertDate) 
 values(@ServiceID,@CustomerID,@UserID,@WorkTime,@LinkType,@CustomerIdea,@LinkContent,@InsertUser,@InsertDate)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceID", SqlDbType.BigInt, 0, ServiceID);
            pl.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID ?? "");
            pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            pl.addParameter("@WorkTime", SqlDbType.DateTime, 0, WorkTime);
            pl.addParameter("@LinkType", SqlDbType.NVarChar, 0, LinkType ?? "");
            pl.addParameter("@CustomerIdea", SqlDbType.NVarChar, 0, CustomerIdea ?? "");
            pl.addParameter("@LinkContent", SqlDbType.NVarChar, 0, LinkContent ?? "");
            pl.addParameter("@InsertUser", SqlDbType.BigInt, 0, InsertUser);
            pl.addParameter("@InsertDate", SqlDbType.DateTime, 0, InsertDate);
            DataSource.Execute(strSql, pl);

        }

        /// <summary>
        /// Inserts an entry linked to a call by its Guid. ServiceID is taken as text and bound as
        /// NVarChar, leaving any conversion to the server. phoneNumber must not be null, because
        /// ToString is called on it; the other strings fall back to "".
        /// </summary>
        public void add(string ServiceID, string CustomerID, int UserID, DateTime WorkTime
            , string LinkType, string CustomerIdea, string LinkContent, long InsertUser, int IsContact, DateTime InsertDate, long FileID, int RelationType, string phoneNumber, string callGuid)
        {
            // @LogID starts at 0, so the stored LogID is 0 when no call Guid is given or when no
            // CRM_CallInOut row matches it.
            string strSql = @"Begin Transaction 
 Declare @LogID int=0 
";
            ParameterList pl = new ParameterList();
            if (!String.IsNullOrEmpty(callGuid))
            {
                // When one Guid has several log rows, Top 1 with "order by recordfilename desc"
                // picks the one whose file name sorts last, and the Case turns a null LogID into
                // 0. Example: rows (LogID null, file "b") and (LogID 15, file "a") give @LogID 0,
                // because the "b" row wins.
                strSql = strSql + " Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else 0 End ) From CRM_CallInOut  WITH(NOLOCK) Where Guid=@CallGuid order by recordfilename desc \n";
                pl.addParameter("@CallGuid", SqlDbType.NVarChar, 0, callGuid);
            }
            strSql = strSql + @" insert into SR_RelationList(ServiceID,CustomerID,UserID,WorkTime,LinkType,CustomerIdea,LinkContent,InsertUser,InsertDate,IsContact,FileID,RelationType,PhoneNumber,LogID) 
 values(@ServiceID,@CustomerID,@UserID,@WorkTime,@LinkType,@CustomerIdea,@LinkContent,@InsertUser,@InsertDate,@IsContact,@FileID,@RelationType,@PhoneNumber,@LogID)";
            // The lookup and the insert sit between one Begin Transaction and this Commit, and the
            // whole string goes to the server in a single Execute call.
            strSql += " Commit Transaction";
            pl.addParameter("@ServiceID", SqlDbType.NVarChar, 0, ServiceID ?? "");
            pl.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID ?? "");
            pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            pl.addParameter("@WorkTime", SqlDbType.DateTime, 0, WorkTime);
            pl.addParameter("@LinkType", SqlDbType.NVarChar, 0, LinkType ?? "");
            pl.addParameter("@CustomerIdea", SqlDbType.NVarChar, 0, CustomerIdea ?? "");
            pl.addParameter("@LinkContent", SqlDbType.NVarChar, 0, LinkContent ?? "");
            pl.addParameter("@InsertUser", SqlDbType.BigInt, 0, InsertUser);
            pl.addParameter("@InsertDate", SqlDbType.DateTime, 0, InsertDate);
            pl.addParameter("@IsContact", SqlDbType.Int, 0, IsContact);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pl.addParameter("@RelationType", SqlDbType.Int, 0, RelationType);
            pl.addParameter("@PhoneNumber", SqlDbType.NVarChar, 0, phoneNumber.ToString());
            DataSource.Execute(strSql, pl);

        }

        /// <summary>
        /// Records a RecordID and an IsContact flag but does no call lookup. ServiceID is a long
        /// here, bound as BigInt. QueryByRecordID reads rows back by this RecordID.
        /// </summary>
        public void add(long ServiceID, string CustomerID, int UserID, DateTime WorkTime
            , string LinkType, string CustomerIdea, string LinkContent, long InsertUser, int IsContact, DateTime InsertDate, long FileID, long RecordID)
        {
            string strSql = @" insert into SR_RelationList(ServiceID,CustomerID,UserID,WorkTime,LinkType,CustomerIdea,LinkContent,InsertUser,InsertDate,IsContact,FileID,RecordID) 
 values(@ServiceID,@CustomerID,@UserID,@WorkTime,@LinkType,@CustomerIdea,@LinkContent,@InsertUser,@InsertDate,@IsContact,@FileID,@RecordID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceID", SqlDbType.BigInt, 0, ServiceID);
            pl.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID ?? "");
            pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            pl.addParameter("@WorkTime", SqlDbType.DateTime, 0, WorkTime);
            pl.addParameter("@LinkType", SqlDbType.NVarChar, 0, LinkType ?? "");
            pl.addParameter("@CustomerIdea", SqlDbType.NVarChar, 0, CustomerIdea ?? "");
            pl.addParameter("@LinkContent", SqlDbType.NVarChar, 0, LinkContent ?? "");
            pl.addParameter("@InsertUser", SqlDbType.BigInt, 0, InsertUser);
            pl.addParameter("@InsertDate", SqlDbType.DateTime, 0, InsertDate);
            pl.addParameter("@IsContact", SqlDbType.Int, 0, IsContact);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pl.addParameter("@RecordID", SqlDbType.BigInt, 0, RecordID);
            DataSource.Execute(strSql, pl);

        }
        public ReturnCode add(string ServiceID, string CustomerID, long UserID, DateTime WorkTime
            , string LinkType, long InsertUser, int IsContact, DateTime InsertDate, long FileID, int RelationType, string phoneNumber, string CallsheetId)
        {
            string strSql = @"Begin Transaction 
 Declare @LogID int=0 
";
            ParameterList pl = new ParameterList();
            if (!String.IsNullOrEmpty(CallsheetId))
            {
                strSql = strSql + " Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else 0 End ) From CRM_CallInOut  WITH(NOLOCK) Where CallsheetId=@CallsheetId order by ID desc \n";
                pl.addParameter("@CallsheetId", SqlDbType.NVarChar, 0, CallsheetId);
            }
            strSql = strSql + @" insert into SR_RelationList(ServiceID,CustomerID,UserID,WorkTime,LinkType,InsertUser,InsertDate,IsContact,FileID,RelationType,PhoneNumber,LogID) 
 values(@ServiceID,@CustomerID,@UserID,@WorkTime,@LinkType,@InsertUser,@InsertDate,@IsContact,@FileID,@RelationType,@PhoneNumber,@LogID)";
            strSql += " Commit Transaction";
            pl.addParameter("@ServiceID", SqlDbType.NVarChar, 0, ServiceID ?? "");
            pl.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID ?? "");
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            pl.addParameter("@WorkTime", SqlDbType.DateTime, 0, WorkTime);
            pl.addParameter("@LinkType", SqlDbType.NVarChar, 0, LinkType ?? "");
            pl.addParameter("@InsertUser", SqlDbType.BigInt, 0, InsertUser);
            pl.addParameter("@InsertDate", SqlDbType.DateTime, 0, InsertDate);
            pl.addParameter("@IsContact", SqlDbType.Int, 0, IsContact);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pl.addParameter("@RelationType", SqlDbType.Int, 0, RelationType);
            pl.addParameter("@PhoneNumber", SqlDbType.NVarChar, 0, phoneNumber.ToString());
            return DataSource.Execute(strSql, pl);

        }

        /// <summary>
        /// Same as the first overload plus FileID; no IsContact, RelationType or LogID is written.
        /// </summary>
        public void add(long ServiceID, string CustomerID, int UserID, DateTime WorkTime
            , string LinkType, string CustomerIdea, string LinkContent, long InsertUser, DateTime InsertDate, long FileID)
        {
            string strSql = @" insert into SR_RelationList(ServiceID,CustomerID,UserID,WorkTime,LinkType,CustomerIdea,LinkContent,InsertUser,InsertDate,FileID) 
 values(@ServiceID,@CustomerID,@UserID,@WorkTime,@LinkType,@CustomerIdea,@LinkContent,@InsertUser,@InsertDate,@FileID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceID", SqlDbType.BigInt, 0, ServiceID);
            pl.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID ?? "");
            pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            pl.addParameter("@WorkTime", SqlDbType.DateTime, 0, WorkTime);
            pl.addParameter("@LinkType", SqlDbType.NVarChar, 0, LinkType ?? "");
            pl.addParameter("@CustomerIdea", SqlDbType.NVarChar, 0, CustomerIdea ?? "");
            pl.addParameter("@LinkContent", SqlDbType.NVarChar, 0, LinkContent ?? "");
            pl.addParameter("@InsertUser", SqlDbType.BigInt, 0, InsertUser);
            pl.addParameter("@InsertDate", SqlDbType.DateTime, 0, InsertDate);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            DataSource.Execute(strSql, pl);

        }
        /// <summary>
        /// 新加工作联系单记录，录音按编号关联：byCallsheetId 为 true 时 callID 是呼叫中心推送的 CallsheetId，否则是通话 Guid
        /// </summary>
        public ReturnCode add(string ServiceID, string CustomerID, int UserID, DateTime WorkTime
            , string LinkType, string CustomerIdea, string LinkContent, long InsertUser, int IsContact, DateTime InsertDate, long FileID, int RelationType, string phoneNumber, string callID, bool byCallsheetId)
        {
            // Combines the Guid and CallsheetId variants. Both lookups bind the same @CallID and
            // differ only in the column matched and the ordering: highest ID for CallsheetId,
            // last-sorting recordfilename for Guid. An empty callID skips the lookup, so LogID is
            // stored as 0.
            string strSql = @"Begin Transaction 
 Declare @LogID int=0 
";
            ParameterList pl = new ParameterList();
            if (!String.IsNullOrEmpty(callID))
            {
                strSql = strSql + (byCallsheetId
                    ? " Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else 0 End ) From CRM_CallInOut  WITH(NOLOCK) Where CallsheetId=@CallID order by ID desc \n"
                    : " Select Top 1 @LogID=(Case When LogID Is Not Null Then LogID Else 0 End ) From CRM_CallInOut  WITH(NOLOCK) Where Guid=@CallID order by recordfilename desc \n");
                pl.addParameter("@CallID", SqlDbType.NVarChar, 0, callID);
            }
            strSql = strSql + @" insert into SR_RelationList(ServiceID,CustomerID,UserID,WorkTime,LinkType,CustomerIdea,LinkContent,InsertUser,InsertDate,IsContact,FileID,RelationType,PhoneNumber,LogID) 
 values(@ServiceID,@CustomerID,@UserID,@WorkTime,@LinkType,@CustomerIdea,@LinkContent,@InsertUser,@InsertDate,@IsContact,@FileID,@RelationType,@PhoneNumber,@LogID)";
            strSql += " Commit Transaction";
            pl.addParameter("@ServiceID", SqlDbType.NVarChar, 0, ServiceID ?? "");
            pl.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID ?? "");
            pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            pl.addParameter("@WorkTime", SqlDbType.DateTime, 0, WorkTime);
            pl.addParameter("@LinkType", SqlDbType.NVarChar, 0, LinkType ?? "");
            pl.addParameter("@CustomerIdea", SqlDbType.NVarChar, 0, CustomerIdea ?? "");
            pl.addParameter("@LinkContent", SqlDbType.NVarChar, 0, LinkContent ?? "");
            pl.addParameter("@InsertUser", SqlDbType.BigInt, 0, InsertUser);
            pl.addParameter("@InsertDate", SqlDbType.DateTime, 0, InsertDate);
            pl.addParameter("@IsContact", SqlDbType.Int, 0, IsContact);
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pl.addParameter("@RelationType", SqlDbType.Int, 0, RelationType);
            // Unlike the other call-linked overloads, a null phoneNumber is accepted here and
            // stored as "".
            pl.addParameter("@PhoneNumber", SqlDbType.NVarChar, 0, phoneNumber ?? "");
            return DataSource.Execute(strSql, pl);
        }

        #endregion

        /// <summary>
        /// 修改
        /// </summary>
        public void update(long ID, int UserID, DateTime WorkTime, string LinkType, string CustomerIdea
            , string LinkContent, int IsContact, int RelationType)
        {
            // Overwrites seven columns of one row; ServiceID, CustomerID, FileID, InsertUser and
            // LogID are left as they are. ID is a long concatenated into the text, so the Where
            // clause is always numeric. A null LinkType, CustomerIdea or LinkContent is stored as
            // "".
            string strSql = @" update SR_RelationList set 
 UserID=@UserID, WorkTime=@WorkTime, LinkType=@LinkType, CustomerIdea=@CustomerIdea, IsContact=@IsContact, RelationType=@RelationType, LinkContent=@LinkContent 
 where ID=" + ID;
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            pl.addParameter("@WorkTime", SqlDbType.DateTime, 0, WorkTime);
            pl.addParameter("@LinkType", SqlDbType.NVarChar, 0, LinkType ?? "");
            pl.addParameter("@CustomerIdea", SqlDbType.NVarChar, 0, CustomerIdea ?? "");
            pl.addParameter("@IsContact", SqlDbType.Int, 0, IsContact);
            pl.addParameter("@RelationType", SqlDbType.Int, 0, RelationType);
            pl.addParameter("@LinkContent", SqlDbType.NVarChar, 0, LinkContent ?? "");
            DataSource.Execute(strSql, pl);

        }

        public ReturnCode Save(Hashtable ht, string ID)
        {
            StringBuilder strFilds = new StringBuilder();
            string strSQL = "Update " + TableName + " \n Set \n";

            ParameterList pl = new ParameterList();
            int valueIndex = 0;
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while (ide.MoveNext())
            {
                strFilds.Append("\n [" + ide.Key.ToString().Replace("]", "]]") + "]=");
                // valueIndex advances only for non-empty values, so parameter names stay
                // consecutive however many Nulls are mixed in. A null value in ht fails on
                // ToString.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    string paramName = "@Value" + valueIndex++;
                    strFilds.Append(paramName + ",");
                    pl.addParameter(paramName, SqlDbType.NVarChar, 0, ide.Value.ToString());
                }
                else
                    strFilds.Append("Null,");
            }
            // Substring drops the comma after the last assignment. If ht is empty, nothing is
            // appended here, so neither the Where clause nor @ID is added.
            if (!strFilds.ToString().Equals(""))
            {
                strSQL += strFilds.ToString().Substring(0, strFilds.ToString().Length - 1) + " \n Where ID=@ID";
                pl.addParameter("@ID", SqlDbType.NVarChar, 0, ID ?? "");
            }
            return DataSource.Execute(strSQL, pl);
        }

        /// <summary>
        /// 删除工作单
        /// </summary>
        public void delete(long ID)
        {
            // ID is a long, so only a number is concatenated; the result of Execute is not
            // returned.
            string strSql = @" delete from SR_RelationList where ID=" + ID;
            DataSource.Execute(strSql, null);

        }

        /// <summary>
        /// 查询工作单列表
        /// </summary>
        public DataTable findlist(long ServiceID, string CustomerID)
        {

            // Delegates with a null RelationType, so no RelationType filter applies; a ServiceID
            // of 0 still filters, because "0" is not empty.
            return findlist(ServiceID.ToString(), CustomerID, null);
        }

        /// <summary>
        /// condition is inserted verbatim after "where 1=1" and must start with AND. The
        /// CRM_CallInOut join on LogID adds RecordFileName, which stays null for entries with no
        /// matching log row. The newest WorkTime comes first.
        /// </summary>
        public DataTable findlist(string condition)
        {
            string strSql = @" select a.*,b.UserName,c.ParamValueName LinkTypeName,cio.RecordFileName  from SR_RelationList a  WITH(NOLOCK) 
 left join System_Users b  WITH(NOLOCK) on a.UserID=b.UserID 
 left join System_ParamValue c  WITH(NOLOCK) on a.LinkType = c.ParamValueID and c.ParamTypeID='3015' 
 left join CRM_CallInOut cio  WITH(NOLOCK) on cio.LogID=a.LogID 
 where 1=1 ";
            if (!String.IsNullOrEmpty(condition))
            {
                strSql = strSql + condition + " \n";
            }
            strSql = strSql + " order by WorkTime desc";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询工作单列表
        /// </summary>
        public DataTable findlist(string ServiceID, string CustomerID, string RelationType)
        {
            string strSql = @" select a.*,b.UserName,c.ParamValueName LinkTypeName,cio.RecordFileName  from SR_RelationList a  WITH(NOLOCK) 
 left join System_Users b  WITH(NOLOCK) on a.UserID=b.UserID 
 left join System_ParamValue c  WITH(NOLOCK) on a.LinkType = c.ParamValueID and c.ParamTypeID='3015' 
 left join CRM_CallInOut cio  WITH(NOLOCK) on cio.LogID=a.LogID 
 where 1=1 ";
            // Each filter is added only when its argument is non-empty, and each value is bound as
            // NVarChar, leaving conversion to the server. With all three arguments empty, every
            // entry is returned.
            ParameterList pl = new ParameterList();
            if (!String.IsNullOrEmpty(ServiceID))
            {
                strSql = strSql + " and a.ServiceID=@ServiceID \n";
                pl.addParameter("@ServiceID", SqlDbType.NVarChar, 0, ServiceID);
            }
            if (!string.IsNullOrEmpty(RelationType))
            {
                strSql = strSql + " and a.RelationType=@RelationType \n";
                pl.addParameter("@RelationType", SqlDbType.NVarChar, 0, RelationType);
            }
            if (CustomerID != "" && CustomerID != null)
            {
                strSql = strSql + " and a.CustomerID=@CustomerID \n";
                pl.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID);
            }
            strSql = strSql + " order by WorkTime desc";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DataTable Query(string Condition)
        {
            // Uses the same Condition contract as findlist(string) but without the CRM_CallInOut
            // join, so the result has no RecordFileName column.
            string sSql = @" select a.*,b.UserName,c.ParamValueName LinkTypeName  from SR_RelationList a  WITH(NOLOCK) 
 left join System_Users b  WITH(NOLOCK) on a.UserID=b.UserID 
 left join System_ParamValue c  WITH(NOLOCK) on a.LinkType = c.ParamValueID and c.ParamTypeID='3015' 
 where 1=1 ";
            if (!string.IsNullOrEmpty(Condition))
            {
                sSql = sSql + Condition;
            }
            sSql = sSql + " order by WorkTime desc";
            DataTable dt = new DataTable();
            DataSource.Query(sSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询工作单明细
        /// </summary>
        public DataTable findinfo(long ID)
        {
            // Returns the rows whose ID matches, with the user name joined. No LinkType label or
            // RecordFileName is joined here.
            string strSql = @" select a.*,b.UserName  from SR_RelationList a  WITH(NOLOCK) 
 left join System_Users b  WITH(NOLOCK) on a.UserID=b.UserID 
 where a.ID=" + ID;

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询工作单联系记录
        /// </summary>
        public DataTable GetRecordCount(string serviceID, string RelationType)
        {
            // Returns a single recordCount column; UNION ALL takes that name from the first
            // SELECT. The first SELECT counts the service's entries whose InsertDate falls on the
            // server's current calendar day, the second counts all of them. DATEDIFF(day, ...)
            // compares day boundaries, so an entry made late yesterday is excluded even minutes
            // later. Example: 2 entries today and 9 in all give counts 2 and 9.
            string sSql = @" select COUNT(*) as recordCount from SR_RelationList  WITH(NOLOCK) where DATEDIFF(day,getdate(),InsertDate)=0 and ServiceID=@ServiceID" + (string.IsNullOrEmpty(RelationType) ? "" : " and RelationType=@RelationType") +
                @" union all select COUNT(*) from SR_RelationList  WITH(NOLOCK) where ServiceID=@ServiceID" + (string.IsNullOrEmpty(RelationType) ? "" : " and RelationType=@RelationType");

            ParameterList pl = new ParameterList();
            pl.addParameter("@ServiceID", SqlDbType.NVarChar, 0, serviceID ?? "");
            // @RelationType is bound only when its filter text was included above, which keeps the
            // SQL and the parameter list in step.
            if (!string.IsNullOrEmpty(RelationType))
            {
                pl.addParameter("@RelationType", SqlDbType.NVarChar, 0, RelationType);
            }

            DataTable dt = new DataTable();
            DataSource.Query(sSql, pl, dt);
            return dt;
        }

        public DataTable QueryByRecordID(long ID)
        {
            // Reads the entries stored with a RecordID and joins BPM_投诉处理单 by matching its
            // ServicesID against ServiceID converted to varchar; entries with no matching row keep
            // those joined columns null. BPMDBSetting.DBNameSql is prefixed directly onto the
            // table name, so it has to carry its own qualifier, unlike DBName below, which gets
            // "..".
            string sSql = @"select sr.*,t.CustomerRoomName,t.CustomerID,t.ContactName as ComplaintContactName,t.TaskID from SR_RelationList sr  WITH(NOLOCK) left Join " + BPMDBSetting.DBNameSql + "BPM_投诉处理单 t  WITH(NOLOCK) on t.ServicesID = CONVERT(varchar,sr.ServiceID) where sr.RecordID = @RecordID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RecordID", SqlDbType.BigInt, 0, ID);

            DataTable dt = new DataTable();
            DataSource.Query(sSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询工作单联系记录
        /// </summary>
        public DataTable GetZxzgTixingIsContact(string Account)
        {
            // The cut-off is six months before the current local date, as yyyy-MM-dd text compared
            // against b.CreateAt.
            string beginDate = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd");
            // Starts from unfinished human steps of running BPM tasks whose process name is in the
            // list, then follows each task's form to that service's SR_RelationList entries. NOT
            // EXISTS keeps only the entry with the highest ID per service. A task with no entry
            // also survives: d.ID is null, so d1.ID > d.ID is never true and its d columns come
            // back null.
            string sql = @" select a.TaskID,a.StepID,a.NodeName,d.*   from " + BPMDBSetting.DBName + "..BPMInstProcSteps a with(nolock) "
                + " inner join " + BPMDBSetting.DBName + "..BPMInstTasks b with(nolock) ON a.TaskID = b.TaskID"
                + " LEFT JOIN " + BPMDBSetting.DBName + "..BPM_投诉处理单 c  WITH(NOLOCK) ON a.TaskID = c.TaskID"
                + @" LEFT JOIN SR_RelationList d  WITH(NOLOCK) ON c.ServicesID = d.ServiceID"
                + @" where b.State='Running' and a.FinishAt is null and a.HumanStep=1 "
                + @" and b.ProcessName in ('投诉单','意见单','其他单','表扬单','园区服务单','APP投诉单') "
                + @" and NOT EXISTS(SELECT 1 FROM SR_RelationList d1  with(nolock) WHERE d1.ID > d.ID AND d1.ServiceID = c.ServicesID)";
            // ExtRecipient has no table alias, so the query only compiles while exactly one joined
            // table has a column of that name.
            string strSql = sql + "  AND ExtRecipient=@Account and b.CreateAt >= @BeginDate ";

            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 0, Account);
            // @BeginDate is bound as a 10-character NVarChar, exactly the length of the yyyy-MM-dd
            // text.
            pl.addParameter("@BeginDate", SqlDbType.NVarChar, 10, beginDate); 

            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
    }
}
