/*
 * Stores and reads call records in the CRM_CallInOut table. Add, both Edit overloads and Del build
 * SQL text from a hashtable or a condition string and run it through DataSource.Execute. Start,
 * PickUp and End call the stored procedure CallCenter_Call with Flag 1, 2 and 3 respectively.
 * Search and Query share the Services_CallInout_Search procedure, whose second result table
 * carries the total row count. Add, End and PickUp read the user id from the HTTP session and
 * Start, Search and Query from SystemUsers.UserID, so these calls need a live request context.
 */
namespace ServiceLib.CallCenter
{
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using ServiceLib;
    using ServiceLib.Entity;
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;
    using System.Web;

    public partial class CallInOut : BusinessBase
    {
        public CallInOut() : base("CRM_CallInOut")
        {
        }

        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            ParameterList p = null;
            string cmdText = "Begin Transaction \n";
            cmdText = cmdText + "DECLARE @MaxID bigint \n";
            // The table-wide max+1 path is taken when LogID is "HollyCRM" or "JMVBCTI", or when
            // LogID converts to 0 and a non-empty CallsheetId is given. For example, LogID "" with
            // CallsheetId "A1" takes this path, while LogID "57" writes 57 as given.
            if (((ht["LogID"].ToString() == "HollyCRM") ||
                 (ht["LogID"].ToString() == "JMVBCTI")) ||
                ((ht["CallsheetId"] != null) && ((PublicFuction.CNullToInt64(ht["LogID"]) == 0L) && !string.IsNullOrEmpty(ht["CallsheetId"].ToString()))))
            {
                // UPDLOCK with HOLDLOCK keeps the read range locked until Commit, so two inserts
                // running at once cannot compute the same max+1.
                cmdText = cmdText + " SELECT @MaxID=ISNULL(Max(LogID),0)+1 FROM CRM_CallInOut WITH (UPDLOCK, HOLDLOCK) \n";
            }
            else
            {
                cmdText = cmdText + " SELECT @MaxID=@LogID \n";
                p = new ParameterList();
                p.addParameter("@LogID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["LogID"]));
            }
            cmdText = cmdText + "Insert Into CRM_CallInOut\n(";
            // Hashtable.Add throws if the caller already supplied a "UserID" key, so callers must
            // not pass one.
            ht.Add("UserID", HttpContext.Current.Session["UserID"].ToString());
            // LogID is removed so it is not emitted as a data column, because the statement
            // appends LogID itself, bound to @MaxID.
            ht.Remove("LogID");
            IDictionaryEnumerator de = ht.GetEnumerator();
            while (de.MoveNext())
            {
                sbField.Append("[" + PublicFuction.CStrToSqlStr(de.Key.ToString()) + "],");
                // An empty-string value becomes SQL NULL. A null value in the hashtable would
                // throw on ToString.
                if (!de.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(de.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("NULL,");
                }
            }
            // Because UserID was added above, sbField always has at least one column at this
            // point, so this branch always runs.
            if (!sbField.ToString().Equals(""))
            {
                // Substring drops the trailing comma from both lists. For example, "[A],[UserID],"
                // becomes "[A],[UserID]".
                cmdText = cmdText + sbField.ToString().Substring(0, sbField.ToString().Length - 1) + ",LogID \n)Values(\n" + sbValue.ToString().Substring(0, sbValue.ToString().Length - 1) + ",@MaxID)\n";
            }
            cmdText = cmdText + " Commit Transaction";
            return DataSource.Execute(cmdText, p);
        }

        /// <summary>
        /// Records the end of a call with Flag 3, passing the end time, recording file, callsheet
        /// id, pick-up time and FileID. Any exception, including a missing session, is caught, and
        /// a freshly constructed ReturnCode is returned instead.
        /// </summary>
        public ReturnCode End(string LogID, string EndTime, string RecordFileName, string CallsheetId, string PickUpTime, long FileID)
        {
            try
            {
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                parameterList.addParameter("@LogID", SqlDbType.VarChar, 500, LogID);
                parameterList.addParameter("@Flag", SqlDbType.BigInt, 0, "3");
                parameterList.addParameter("@EndTime", SqlDbType.VarChar, 500, EndTime);
                parameterList.addParameter("@RecordFileName", SqlDbType.VarChar, 500, RecordFileName);
                parameterList.addParameter("@CallsheetId", SqlDbType.VarChar, 500, CallsheetId);
                parameterList.addParameter("@PickUpTime", SqlDbType.VarChar, 500, PickUpTime);
                parameterList.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
                return DataSource.RunProc("CallCenter_Call", parameterList);
            }
            catch
            {
                return new ReturnCode();
            }
        }

        /// <summary>
        /// Updates rows with SET [key]='value'. Quotes in values are doubled, and values that are
        /// empty or whitespace only become NULL. Condition is appended after "Where 1=1", so it
        /// must be empty or begin with a connector, for example " And LogID=5".
        /// </summary>
        public ReturnCode Edit(Hashtable ht, string Condition)
        {
            StringBuilder sb = new StringBuilder();
            string cmdText = "Begin Transaction \nUpdate CRM_CallInOut Set ";
            IDictionaryEnumerator de = ht.GetEnumerator();
            while (de.MoveNext())
            {
                sb.Append("\n [" + de.Key + "]=");
                if (!de.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + de.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sb.Append("Null,");
                }
            }
            if (!sb.ToString().Equals(""))
            {
                cmdText = cmdText + sb.ToString().Substring(0, sb.ToString().Length - 1) + " \n Where 1=1 \n" + Condition;
            }
            cmdText = cmdText + " Commit Transaction";
            return DataSource.Execute(cmdText, null);
        }

        /// <summary>
        /// Works like the condition overload, but limits the update to the single row whose ID
        /// equals the given number.
        /// </summary>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            StringBuilder sb = new StringBuilder();
            string cmdText = "Begin Transaction \nUpdate CRM_CallInOut Set ";
            IDictionaryEnumerator de = ht.GetEnumerator();
            while (de.MoveNext())
            {
                sb.Append("\n [" + de.Key.ToString() + "]=");
                if (!de.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + de.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sb.Append("Null,");
                }
            }
            if (!sb.ToString().Equals(""))
            {
                cmdText = cmdText + sb.ToString().Substring(0, sb.ToString().Length - 1) + " \n Where ID=" + ID + " \n";
            }
            cmdText = cmdText + " Commit Transaction";
            return DataSource.Execute(cmdText, null);
        }

        /// <summary>
        /// Condition follows "Where 1=1", so an empty Condition deletes every row in the table.
        /// </summary>
        public ReturnCode Del(string Condition)
        {
            string cmdText = " Delete CRM_CallInOut Where 1=1 \n" + Condition;
            return DataSource.Execute(cmdText, null);
        }

        /// <summary>
        /// Counts only rows with CallerType 0 for this caller number. COUNT returns exactly one
        /// row, so Rows[0] exists whenever the query succeeds.
        /// </summary>
        public long GetCallInCount(string Phone)
        {
            string cmdText = " Select Count(*) As Count From CRM_CallInOut A WITH(NOLOCK) Where A.CallerNum=@Phone And A.CallerType=0";
            DataTable data = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@Phone", SqlDbType.VarChar, 0, Phone);
            DataSource.Query(cmdText, p, data);
            return PublicFuction.CNullToInt64(data.Rows[0][0]);
        }

        /// <summary>
        /// The inner query keeps the highest ID for each distinct non-null CallerNum, so the result
        /// is the latest record per caller, newest first, with at most count rows. rowName is
        /// inserted as the select list, so it must be valid column text for alias a. Returns null
        /// unless the query's code is 100.
        /// </summary>
        public DataTable GetNewRecord(int count, string rowName)
        {
            string cmdText = "select top " + count + " " + rowName + " from CRM_CallInOut a Right Join" + "(select max(ID) ID from CRM_CallInOut where CallerNum is not null" + "  group by CallerNum) b on a.ID = b.ID" + "\torder by a.ID desc";

            DataTable data = new DataTable();
            ReturnCode rc = DataSource.Query(cmdText, null, data);
            if (rc.Code == 100)
            {
                return data;
            }
            return null;
        }

        /// <summary>
        /// Returns the LogID of the first row matching the callsheet id, or 0 when none matches.
        /// </summary>
        public long GetLogID(string CallsheetId)
        {
            string cmdText = "Select LogID From CRM_CallInout Where CallsheetId=@CallsheetId";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@CallsheetId", SqlDbType.VarChar, 200, CallsheetId);

            DataTable dataTable = new DataTable();
            DataSource.Query(cmdText, parameterList, dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dataTable.Rows[0][0]);
            }
            else
                return 0L;
        }

        /// <summary>
        /// Looks up a city by number prefix. Numbers not starting with 0 are cut to 7 characters
        /// and matched on PhoneNum, for example "13812345678" becomes "1381234". Numbers starting
        /// with 0 are matched on AreaCode: 3 characters for 01/02, otherwise 4. For example,
        /// "0215551234" becomes "021" and "05711234" becomes "0571". Shorter input is used whole,
        /// for example "055". Returns "" when no row is found.
        /// </summary>
        public string GetPhoneCity(string phone)
        {
            string str = "";
            string cmdText = string.Empty;
            if (!phone.StartsWith("0"))
            {
                if (phone.Length >= 7)
                    phone = phone.Substring(0, 7);

                cmdText = "select DISTINCT CityName from CRM_Phone2City where PhoneNum =@PhoneNum";

            }
            else
            {
                if (phone.Length >= 3)
                {
                    if ((phone.StartsWith("02")) || (phone.StartsWith("01")))
                    {
                        phone = phone.Substring(0, 3);
                    }
                    else if (phone.Length >= 4)
                    {
                        phone = phone.Substring(0, 4);
                    }
                }
                cmdText = "select DISTINCT CityName from CRM_Phone2City where AreaCode=@PhoneNum";
            }
            DataTable dataTable = new DataTable();
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PhoneNum", SqlDbType.VarChar, phone.Length, phone);
            DataSource.Query(cmdText, parameterList, dataTable);
            if ((dataTable != null) && (dataTable.Rows.Count > 0))
            {
                str = dataTable.Rows[0]["CityName"].ToString();
            }
            return str;
        }

        public NSList<CallInoutEntity> Search(Hashtable ht)
        {
            if (ht["@UserID"] == null)
                ht.Add("@UserID", SystemUsers.UserID);

            ParameterList p = PublicFunction.Hashtable2Pl(ht);

            DataSet ds = new DataSet();
            DataSource.RunProc("Services_CallInout_Search", p, ds);
            DataTable dt = ds.Tables[0];
            int count = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return new NSList<CallInoutEntity>(dt) { RecodeCount = count };
        }

        /// <summary>
        /// Seconds of talk time are the difference from PickUpTime to EndTime, which is NULL if
        /// either is NULL. CallerType 1 and 0 get fixed labels, and every other value a third. The
        /// filter on R means that only calls with a matching CRM_Record row appear.
        /// </summary>
        public DataTable QueryCustomerHisty(long CustomerID)
        {
            string cmdText = "Select \r\n    A.*,\r\n    DATEDIFF(SECOND,A.PickUpTime,A.EndTime) As SECOND,\r\n    Case When A.CallerType=1 Then '呼出' when A.CallerType=0 then '呼入' Else '其他' End As CallerTypeName,\r\n    U.UserName\r\n    From CRM_CallInout A   with (nolock) \r\n    Left Join System_Users U   with (nolock)  On A.UserID=U.UserID \r\n    Left Join CRM_Record R  with (nolock)  On A.LogID=R.LogID\r\n    Where R.CustomerID=@CustomerID\r\n    Order By A.ID Desc \r\n    ";
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            DataSource.Query(cmdText, p, dt);
            return dt;
        }

        /// <summary>
        /// Uses the same columns as the customer history, but filters on caller number, so here the
        /// CRM_Record join does not remove rows.
        /// </summary>
        public DataTable QueryPhoneHisty(string Phone)
        {
            string cmdText = "Select \r\n    A.*,\r\n    DATEDIFF(SECOND,A.PickUpTime,A.EndTime) As SECOND,\r\n    Case When A.CallerType=1 Then '呼出' when A.CallerType=0 then '呼入' Else '其他' End As CallerTypeName,\r\n    U.UserName\r\n    From CRM_CallInout A  with (nolock) \r\n    Left Join System_Users U  with (nolock)  On A.UserID=U.UserID \r\n    Left Join CRM_Record R  with (nolock)  On A.LogID=R.LogID\r\n    Where A.CallerNum=@Phone\r\n    Order By A.ID Desc \r\n    ";
            ParameterList p = new ParameterList();
            p.addParameter("@Phone", SqlDbType.VarChar, 0, Phone);
            DataTable dt = new DataTable();
            DataSource.Query(cmdText, p, dt);
            return dt;
        }

        public ReturnCode SetBackCall(long LogID, string CallID)
        {
            ReturnCode rc = new ReturnCode();
            if (LogID <= 0L)
            {
                rc.Code = -100;
                rc.Summary = string.Format("没有指定回拨记录LogID({0})", LogID);
                return rc;
            }
            if (string.IsNullOrEmpty(CallID))
            {
                rc.Code = -100;
                rc.Summary = string.Format("新的回拨记录没有产生CallID({0})", CallID);
                return rc;
            }
            string cmdText = "\r\nDeclare @LastBackID bigint\r\nSelect @LastBackID=LogID From CRM_CallInOut Where CallsheetId=@CallID\r\nUpdate CRM_CallInOut \r\nSet LastBackID=@LastBackID\r\nWhere LogID=@LogID\r\n";
            ParameterList p = new ParameterList();
            p.addParameter("@LogID", SqlDbType.BigInt, 0, LogID);
            p.addParameter("@CallID", SqlDbType.VarChar, 0, CallID);
            return DataSource.Execute(cmdText, p);
        }

        /// <summary>
        /// Opens a call with Flag 1 and returns the first cell of the procedure's first row as a
        /// long, or 0 when no row comes back.
        /// </summary>
        public long Start(string LogID, string AgentID, string CallerNum, string StartTime, string CallsheetId, int CallerType, string RecordFileName)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@LogID", SqlDbType.VarChar, 500, LogID);
            p.addParameter("@Flag", SqlDbType.BigInt, 0, "1");
            p.addParameter("@AgentID", SqlDbType.VarChar, 200, AgentID);
            p.addParameter("@CallerNum", SqlDbType.VarChar, 200, CallerNum);
            p.addParameter("@StartTime", SqlDbType.VarChar, 200, StartTime);
            p.addParameter("@CallsheetId", SqlDbType.VarChar, 200, CallsheetId);
            p.addParameter("@CallerType", SqlDbType.Int, 0, CallerType);
            p.addParameter("@RecordFileName", SqlDbType.VarChar, 500, RecordFileName);

            DataTable dt = new DataTable();
            DataSource.RunProc("CallCenter_Call", p, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
                return 0;

        }

        /// <summary>
        /// Marks a call as picked up with Flag 2. Exceptions are caught, and a new ReturnCode is
        /// returned.
        /// </summary>
        public ReturnCode PickUp(string LogID, string CallsheetId, string RecordFileName)
        {
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                p.addParameter("@LogID", SqlDbType.VarChar, 500, LogID);
                p.addParameter("@Flag", SqlDbType.BigInt, 0, "2");
                p.addParameter("@CallsheetId", SqlDbType.VarChar, 200, CallsheetId);
                p.addParameter("@RecordFileName", SqlDbType.VarChar, 500, RecordFileName);
                return DataSource.RunProc("CallCenter_Call", p);
            }
            catch
            {
                return new ReturnCode();
            }
        }

        /// <summary>
        /// Passes an empty CallsheetId to the three-argument overload.
        /// </summary>
        public ReturnCode PickUp(string LogID, string RecordFileName)
        {
            return PickUp(LogID, string.Empty, RecordFileName);
        }

        /// <summary>
        /// Uses the same procedure as Search, plus paging parameters. totalCount stays 0 when the
        /// procedure returns only one table.
        /// </summary>
        public DataTable Query(int pageSize, int currentPage, Hashtable ht, out int totalCount)
        {
            totalCount = 0;
            if (ht["@UserID"] == null)
                ht.Add("@UserID", SystemUsers.UserID);

            ParameterList p = PublicFunction.Hashtable2Pl(ht);
            p.addParameter("@CurrentPage", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);

            DataSet ds = new DataSet();
            DataSource.RunProc("Services_CallInout_Search", p, ds);

            if (ds.Tables.Count > 1)
            {
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }

            return ds.Tables[0];
        }
    }
}
