/*
 * Reads and writes house delivery records in Crm_HouseDelivery through the BelleRia DataSource
 * helpers. It works in two ways: by building SQL text from a Hashtable of column names and values,
 * or by calling stored procedures with parameter lists. The typed Insert and Update overloads pack
 * their arguments into a Hashtable and hand it to the Hashtable-based Insert and Update, which
 * compose the statements. Update reads the current row through Get before writing, so it can
 * record a change of DeliveryCheckStatus in Crm_HouseDeliveryCheckStatus. The paged queries that
 * report a total read it from a second result set after the page.
 */
using System;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Delivery
{
    public class HouseDelivery
    {
        /// <summary>
        /// Inserts one row into Crm_HouseDelivery whose columns are the Hashtable keys, and returns
        /// through id the identity the database assigns. Keys and values are appended in the same
        /// enumeration pass, so the column list and the value list stay aligned even though
        /// Hashtable order is unpredictable.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, long UserID, out long id)
        {
            System.Collections.IDictionaryEnumerator en = ht.GetEnumerator();
            System.Text.StringBuilder strK = new System.Text.StringBuilder();
            System.Text.StringBuilder strKey = new System.Text.StringBuilder();
            System.Text.StringBuilder strV = new System.Text.StringBuilder();
            while (en.MoveNext())
            {
                // Each column name loses all its spaces and has every ']' doubled, so the name
                // stays inside its brackets. Every entry ends with a comma that is cut off later.
                strKey.Append("[" + PublicFuction.CStrToSqlStr(en.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // A null value, or one whose text is empty, is written as SQL Null. Anything else
                // is quoted, numbers included, so a HouseID of 12 becomes '12' and the server
                // converts it.
                if (en.Value != null && !en.Value.ToString().Equals(""))
                {
                    strV.Append("'" + PublicFuction.CStrToSqlStr(en.Value.ToString()) + "',");
                }
                else
                {
                    strV.Append("Null,");
                }
            }
            // With an empty Hashtable no statement is built, and strK stays empty when it is sent
            // to Query.
            if (strKey.Length > 0)
            {
                // The batch first sets FileID on the System_File rows that UserID created and that
                // still have FileID<=0. They receive the FileID taken from the Hashtable.
                strK.AppendLine("update System_File set FileID=" + PublicFuction.CNullToInt64(ht["FileID"]) + " where FileID<=0 and CreateUserID= " + UserID);
                strK.AppendLine(" Insert into Crm_HouseDelivery ");
                strK.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the same is done for the
                // value list below.
                strK.AppendLine(strKey.ToString().Substring(0, strKey.ToString().Length - 1));
                strK.AppendLine(")");
                strK.AppendLine("values");
                strK.AppendLine("(");
                strK.AppendLine(strV.ToString().Substring(0, strV.ToString().Length - 1));
                strK.AppendLine(")");
                // SCOPE_IDENTITY returns the identity generated by the insert in this batch. It
                // comes back as the first cell of the result.
                strK.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.Query(strK.ToString(), null, dt);
            // id is 0 when the batch returns no row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rtn;
        }

        /// <summary>
        /// Updates the delivery with the given ID, setting each Hashtable key as a column, and
        /// writes a history row when DeliveryCheckStatus changes.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            System.Collections.IDictionaryEnumerator en = ht.GetEnumerator();

            // The row is read before the update so that the old DeliveryCheckStatus is still
            // available for the comparison afterwards.
            DataTable dtOld = Get(id);

            str.AppendLine("Update Crm_HouseDelivery Set");
            // i only marks the first pair: it moves from 1 to 2 after the first key, so every
            // later pair is preceded by a comma, giving for example [A]='1',[B]=Null.
            int i = 1;
            while (en.MoveNext())
            {
                if (i > 1)
                {
                    str.Append(",");
                }
                else
                {
                    i++;
                }
                str.Append("[" + en.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Insert, the value is trimmed before the emptiness test, so
                // whitespace-only text is also stored as Null. Single quotes inside the value are
                // doubled.
                if (en.Value != null && !en.Value.ToString().Trim().Equals(""))
                {
                    str.Append("'" + en.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    str.Append("Null");
                }
            }
            if (str.Length > 0)
            {
                str.AppendLine(" where ID=" + id);
            }

            ReturnCode rtn = DataSource.Execute(str.ToString(), null);

            // History is written only when the old row existed and the update returned code 100.
            // The result of the history insert is discarded, so the caller sees only the update's
            // code.
            if (dtOld.Rows.Count > 0 && rtn.Code == 100)
            {
                int oldDeliveryCheckStatus = PublicFuction.CNullToInt(dtOld.Rows[0]["DeliveryCheckStatus"]);
                // Example: an old status of 1 and a new status of 2 insert a row with
                // PrevDeliveryCheckStatus 1 and CurrDeliveryCheckStatus 2, stamped with the server
                // time and the UpdateUserID from the Hashtable.
                if (oldDeliveryCheckStatus != PublicFuction.CNullToInt(ht["DeliveryCheckStatus"]))
                {
                    string HouseDeliveryID = ("insert Crm_HouseDeliveryCheckStatus(HouseID,DeliveryID,PrevDeliveryCheckStatus,CurrDeliveryCheckStatus,CreateDate,CreateUserID) values(" + dtOld.Rows[0]["HouseID"] + "," + dtOld.Rows[0]["ID"] + "," + oldDeliveryCheckStatus + "," + PublicFuction.CNullToInt(ht["DeliveryCheckStatus"]) + ",getdate()," + PublicFuction.CNullToInt64(ht["UpdateUserID"]) + ")");
                    DataSource.Execute(HouseDeliveryID, null);
                }
            }
            

            return rtn;
        }

        /// <summary>
        /// Deletes several deliveries, and the problem rows that reference them, given a
        /// comma-separated list of IDs.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            // Each piece is trimmed and parsed as a long, and any piece that does not parse
            // becomes 0. So "3, x,7" turns into "3,0,7", and a null list becomes "0".
            string safeIds = string.Join(",", Array.ConvertAll((ids ?? "").Split(','), s => { long v; return long.TryParse(s.Trim(), out v) ? v.ToString() : "0"; }));
            ReturnCode rtn = new ReturnCode();
            // Problem rows that reference the deliveries are deleted first in the same batch, then
            // the deliveries themselves.
            rtn = DataSource.Execute("Delete from Crm_HouseDeliveryProblem where DeliveryID in(" + safeIds + ") Delete from Crm_HouseDelivery where id in(" + safeIds + ")", null);
            return rtn;
        }
        /// <summary>
        /// Removes only the Crm_HouseDelivery row; its rows in Crm_HouseDeliveryProblem are left in
        /// place.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode rtn = new ReturnCode();
            rtn = DataSource.Execute("Delete from Crm_HouseDelivery where id =" + id, null);
            return rtn;
        }


        /// <summary>
        /// Returns one page of deliveries filtered by a raw SQL condition, and returns the total
        /// number of matching rows through totalCount.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Without a given sort, the highest IDs come first. Any sort that is passed in must
            // refer to the table through the alias a.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.AppendLine("select * from ");
            str.AppendLine("(");
            str.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            str.AppendLine("         a.*");
            str.AppendLine("     from Crm_HouseDelivery a");
            // The condition is appended after "where 1=1", so it has to begin with "and", for
            // example " and a.HouseID=5". An empty condition matches every row.
            str.AppendLine("     where 1=1 " + condition);
            str.AppendLine(") mail");
            // currentPage counts from 0: with pageSize 20 and currentPage 2, the rows kept are 41
            // to 60.
            str.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            str.AppendLine("");
            // The count query repeats the same condition, and its result arrives as the second
            // table of the DataSet.
            str.AppendLine("select COUNT(*) from Crm_HouseDelivery a where 1=1 " + condition);

            DataSet ds = new DataSet();

            DataSource.Query(str.ToString(), ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }
        /// <summary>
        /// Uses the same paging as the condition-based overload, but passes the filters as
        /// parameters to CRM_HouseDelivery_Search. That procedure returns the page first and the
        /// total count second.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string deliveryCode, long houseID, string customerName, string deliveryKind, string beginDeliveryDate, string endDeliveryDate, string deliveryCheckStatus, string beginDeliveryCheckDate, string endDeliveryCheckDate, string opUserName, string problemType, string problemStatus, string orderby, out int totalCount)
        {
            DataSet ds = new DataSet();

            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            // The row bounds are sent as VarChar parameters; for pageSize 20 and currentPage 1
            // they are 21 and 40.
            pl.addParameter("@BeginIndex", System.Data.SqlDbType.VarChar, 10, pageSize * currentPage + 1);
            pl.addParameter("@EndIndex", System.Data.SqlDbType.VarChar, 10, pageSize * (currentPage + 1));
            // Null values of some text filters are turned into empty strings. deliveryKind,
            // deliveryCheckStatus, problemType, problemStatus and orderby are passed as given.
            pl.addParameter("@DeliveryCode", System.Data.SqlDbType.VarChar, 50, deliveryCode==null?"":deliveryCode);
            pl.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 10, houseID);
            pl.addParameter("@CustomerName", System.Data.SqlDbType.NVarChar, 50, customerName==null?"":customerName);
            pl.addParameter("@DeliveryKind", System.Data.SqlDbType.VarChar, 20, deliveryKind);
            pl.addParameter("@BeginDeliveryDate", System.Data.SqlDbType.VarChar, 50, beginDeliveryDate == null ? "" : beginDeliveryDate);
            pl.addParameter("@EndDeliveryDate", System.Data.SqlDbType.VarChar, 50, endDeliveryDate == null ? "" : endDeliveryDate);
            pl.addParameter("@DeliveryCheckStatus", System.Data.SqlDbType.VarChar, 20, deliveryCheckStatus);
            pl.addParameter("@BeginDeliveryCheckDate", System.Data.SqlDbType.VarChar, 50, beginDeliveryCheckDate == null ? "" : beginDeliveryCheckDate);
            pl.addParameter("@EndDeliveryCheckDate", System.Data.SqlDbType.VarChar, 50, endDeliveryCheckDate == null ? "" : endDeliveryCheckDate);
            pl.addParameter("@ProblemType", System.Data.SqlDbType.VarChar, 100, problemType);
            pl.addParameter("@ProblemStatus", System.Data.SqlDbType.VarChar, 10, problemStatus);
            pl.addParameter("@OpUserName", System.Data.SqlDbType.VarChar, 50, opUserName==null?"":opUserName);
            pl.addParameter("@OrderBy", System.Data.SqlDbType.VarChar, 50, orderby);

            DataSource.RunProc("CRM_HouseDelivery_Search", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 按条件查询交房信息
        /// </summary>
        /// <param name="pageSize">每页显示行数</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Builds the same page query as the counting overload but without the count.
            // GetByQueryCount, called with the same condition, supplies the total.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.AppendLine("select * from ");
            str.AppendLine("(");
            str.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            str.AppendLine("         a.*");
            str.AppendLine("     from Crm_HouseDelivery a");
            str.AppendLine("     where 1=1 " + condition);
            str.AppendLine(") mail");
            str.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            str.AppendLine("");

            DataSet ds = new DataSet();

            DataSource.Query(str.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Counts deliveries matching a condition that, as in GetByQuery, must begin with "and".
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.AppendLine("select COUNT(*) from Crm_HouseDelivery a where 1=1 " + condition);

            DataSet ds = new DataSet();

            DataSource.Query(str.ToString(), ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Returns the delivery with the given ID, together with the operator, creator and updater
        /// user names, the operator's department name and the house name. The left joins keep the
        /// row even when a referenced user, department or house is missing. The table is empty when
        /// no delivery has that ID.
        /// </summary>
        public DataTable Get(long id)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.AppendLine("select a.*,a12.UserName as OpUserName,a13.DepartmentName as OpDepartmentName,a16.UserName as CreateUserName,a18.UserName as UpdateUserName,hi.HouseName from Crm_HouseDelivery a ");
            str.AppendLine("     left join System_Users a12 on a.OpUserID=a12.UserID ");
            str.AppendLine("     left join System_Department a13 on a.OpDepartmentID=a13.DepartmentID ");
            str.AppendLine("     left join System_Users a16 on a.CreateUserID=a16.UserID ");
            str.AppendLine("     left join System_Users a18 on a.UpdateUserID=a18.UserID ");
            str.AppendLine("     left join Crm_HouseInfo hi on a.HouseID=hi.ID ");
            str.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(str.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Passes the house ID to Crm_HouseDelivery_GetByHouseID and returns the first result set.
        /// </summary>
        public DataTable GetByHouseID(long houseID)
        {
            DataSet ds = new DataSet();

            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, houseID);

            DataSource.RunProc("Crm_HouseDelivery_GetByHouseID", pl, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// Lists the ResKind '5' houses that are the given house or lie under it, each with its
        /// sale customer and its deliveries, ordered by OrderStr.
        /// </summary>
        public DataTable GetByHouse(long HouseID,bool includeRenter)
        {
            // The subtree test builds each house's path as its ancestorid followed by its own id
            // and a '|', and matches when the target id appears between pipes. So a path '|1|4|9|'
            // matches HouseID 1, 4 or 9. The left joins keep houses that have no sale or no
            // delivery, with null delivery columns. A house with several sales or deliveries
            // yields one row per combination. Phone takes the stored CustomerPhone first.
            // Otherwise, customer kind '1' joins four individual numbers with spaces, and kind '2'
            // uses the group's LinkPhone.
            string strSql = "select hd1.ID as DeliveryID, hd1.DeliveryCode,isnull(hd1.CustomerID, ci.ID) as CustomerID, isnull(hd1.CustomerName,ci.CustomerName ) as CustomerName, hd1.DeliveryAgent,hd1.DeliveryAgentPhone,hd1.DeliveryKind,hd1.DeliveryDate ,hd1.DeliveryCheckStatus,hd1.DeliveryCheckDate, hd1.DeliveryCheckAdvice,hd1.DeliveryRevisitAdvice,hd1.FileID,hd1.OpUserID,hd1.OpDepartmentID,hd1.OpDate, hi.ID as HouseID,hi.OrderStr,hi.HouseName,isnull(hd1.CustomerPhone,case ci.CustomerKind when '1' then IsNull(ii.MobilePhone,'')+' '+IsNull(ii.WorkPhone,'')+' '+IsNull(ii.HomePhone,'')+' '+IsNull(ii.HurryPhone,'') when '2' then gi.LinkPhone else '' end) as Phone from Crm_HouseInfo hi  left join Wygl_Tenement_Sales ts  on hi.ID = ts.HouseID left join Wygl_Tenement_CustomerInfo ci  on ts.CustomerID = ci.ID left join Wygl_Tenement_IndividualInfo ii on ci.ID = ii.CustomerID left join Wygl_Tenement_GroupInfo gi on ci.ID=gi.CustomerID left join Crm_HouseDelivery hd1 on hd1.HouseID = hi.ID where (hi.ID = @HouseID or hi.ID in (Select ID From Crm_HouseInfo y  Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|'+ convert(varchar,@HouseID)+'|%' ))";
            strSql += " and hi.ResKind='5'";
            strSql += " order by hi.OrderStr";

            ParameterList para = new ParameterList();

            para.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, para, dt);

            // Every Phone value, whether it is a stored CustomerPhone or assembled customer
            // numbers, is replaced in place by the result of CustomerInfo.DecryptLinkPhone.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["Phone"] = WyglClass.Tenement.CustomerInfo.DecryptLinkPhone(dt.Rows[i]["Phone"].ToString());
            }

            return dt; 
        }

        /// <summary>
        /// Obtains a new delivery code from System_GetSystemCode through its output parameter. It
        /// returns an empty string if no row comes back.
        /// </summary>
        public string GetDeliveryCode()
        {
            string strSql = "declare @systemCode varchar(20) " +
                        "exec System_GetSystemCode '301507', @systemCode output " +
                        "select @systemCode as DeliveryCode";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);

            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToStr(dt.Rows[0]["DeliveryCode"]);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Builds a Hashtable of the new delivery's columns and inserts it through the
        /// Hashtable-based Insert, returning that call's code and the new ID.
        /// </summary>
        public ReturnCode Insert(long opUserID,string departmentID,string opDate,string DeliveryDate, int DeliveryKind, long houseID, long CustomerID, string CustomerPhone, string DeliveryAgent, string DeliveryAgentPhone, int DeliveryCheckStatus, string DeliveryCheckDate, string DeliveryCheckAdvice,long lUserID,string CustomerName,out long DeliveryID)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            // A fresh code is fetched on every call, before the row is written.
            string strDeliveryCode = GetDeliveryCode();

            ht.Add("DeliveryCode", strDeliveryCode);
            ht.Add("HouseID",houseID);
            ht.Add("CustomerID",CustomerID);
            ht.Add("CustomerPhone",CustomerPhone);
            ht.Add("DeliveryAgent",DeliveryAgent);
            ht.Add("DeliveryAgentPhone",DeliveryAgentPhone);
            ht.Add("DeliveryKind",DeliveryKind);
            ht.Add("DeliveryDate",DeliveryDate);
            ht.Add("DeliveryCheckStatus",DeliveryCheckStatus);
            ht.Add("DeliveryCheckDate",DeliveryCheckDate);
            ht.Add("DeliveryCheckAdvice",DeliveryCheckAdvice);
            // The empty revisit advice ends up as Null, since the Hashtable-based Insert writes
            // empty text that way.
            ht.Add("DeliveryRevisitAdvice", "");
            BelleRia.Ado.SystemFile sf = new SystemFile();
            // The file ID obtained here is stored in the row. The Hashtable-based Insert also
            // assigns it to the pending System_File rows of lUserID.
            long fileid = sf.getFileId();
            ht.Add("FileID",fileid);
            ht.Add("OpUserID",opUserID);
            ht.Add("OpDepartmentID",departmentID);
            ht.Add("OpDate",opDate);
            ht.Add("CustomerName",CustomerName);

            // lUserID is not stored as a column of the delivery; it serves only as the
            // CreateUserID filter of the System_File update.
            return Insert(ht,lUserID,out DeliveryID);
        }

        /// <summary>
        /// Finds the deliveries of one house whose check date falls on the same calendar day as
        /// checkDate. A datediff by day ignores the time part.
        /// </summary>
        public DataTable Query(long houseID,string checkDate)
        {
            string strSql = "select * from Crm_HouseDelivery where HouseID=@HouseID and datediff(day,@CheckDate,DeliveryCheckDate)=0  ";

            ParameterList para = new ParameterList();

            para.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            para.addParameter("@CheckDate", SqlDbType.VarChar, 20, checkDate);
            
            DataTable dt = new DataTable();
            DataSource.Query(strSql, para,dt);

            return dt;
        }

        /// <summary>
        /// Maps delivery kind 1 or 2 to its label; any other value gives an empty string.
        /// </summary>
        public static string GetDeliveryKindName(int value)
        {
            string retStr = "";
            switch (value)
            {
                case 1: retStr = "毛胚";break;
                case 2: retStr = "精装修";break;
            }
            return retStr;
        }

        /// <summary>
        /// Maps check status 1 to 3 to its label; any other value, including 0, gives the fallback
        /// label.
        /// </summary>
        public static string GetDeliveryCheckStatusName(int value)
        {
            string retStr = "";
            switch (value)
            {
                case 1: retStr = "待收"; break;
                case 2: retStr = "已收"; break;
                case 3: retStr = "拒收"; break;
                default: retStr = "其他"; break;
            }
            return retStr;
        }

        /// <summary>
        /// Rebuilds the full set of editable columns and passes them to the Hashtable-based Update,
        /// which also logs a change of check status.
        /// </summary>
        public ReturnCode Update(long ID,long lUserID, string DeliveryDate, int DeliveryKind, long houseID, long CustomerID, string CustomerPhone, string DeliveryAgent, string DeliveryAgentPhone, int DeliveryCheckStatus, string DeliveryCheckDate, string DeliveryCheckAdvice,string CustomerName)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            
            // The existing DeliveryCode is read again and written back unchanged. If the row is
            // missing, the code becomes empty and is therefore stored as Null.
            DataTable dtCurrent = Get(ID);
            string strDeliveryCode = dtCurrent.Rows.Count > 0 ? PublicFuction.CNullToStr(dtCurrent.Rows[0]["DeliveryCode"]) : "";

            ht.Add("DeliveryCode", strDeliveryCode);
            ht.Add("HouseID", houseID);
            ht.Add("CustomerID", CustomerID);
            ht.Add("CustomerPhone", CustomerPhone);
            ht.Add("DeliveryAgent", DeliveryAgent);
            ht.Add("DeliveryAgentPhone", DeliveryAgentPhone);
            ht.Add("DeliveryKind", DeliveryKind);
            ht.Add("DeliveryDate", DeliveryDate);
            ht.Add("DeliveryCheckStatus", DeliveryCheckStatus);
            ht.Add("DeliveryCheckDate", DeliveryCheckDate);
            ht.Add("DeliveryCheckAdvice", DeliveryCheckAdvice);
            
            // UpdateUserID must be in the Hashtable, because Update uses it as the CreateUserID of
            // the status history row.
            ht.Add("UpdateUserID", lUserID);
            // UpdateDate gets the local date in yyyy-MM-dd form, with no time part.
            ht.Add("UpdateDate", System.DateTime.Now.ToString("yyyy-MM-dd"));
            ht.Add("CustomerName", CustomerName);

            return Update(ht, ID);
        }

        /// <summary>
        /// 客户房屋查房情况统计
        /// </summary>
        public DataTable SummaryCheckStatus(long HouseID)
        {
            // Counts deliveries per DeliveryCheckStatus for the houses whose ancestorid path
            // contains HouseID, including the house itself. When HouseID is 0, every house is
            // counted. COUNT of the column skips nulls, so a group of deliveries without a status
            // shows a count of 0.
            string strSql = "select hd.DeliveryCheckStatus,COUNT(DeliveryCheckStatus) as ICount from Crm_HouseDelivery hd,CRM_HouseInfo hi  where hi.ID=hd.HouseID and (hi.ID IN( Select ID From Crm_HouseInfo y  Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|'+ convert(varchar,@HouseID)+'|%' ) or @HouseID=0) group by hd.DeliveryCheckStatus order by hd.DeliveryCheckStatus";
            ParameterList para = new ParameterList();

            para.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, para, dt);

            return dt; 
        }

        /// <summary>
        /// Passes the house, the date range and summaryType to
        /// CRM_HouseDelivery_SummaryCheckStatus_Histroy and returns its rows.
        /// </summary>
        public DataTable SummaryCheckStatusHistroy(long HouseID,string beginDate,string endDate,int summaryType)
        {

            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 20, beginDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 20, endDate);
            pl.addParameter("@SummaryType", SqlDbType.Int, 0, summaryType);

            DataTable dt = new DataTable();
            DataSource.RunProc("CRM_HouseDelivery_SummaryCheckStatus_Histroy", pl, dt);

            return dt;
        }
    }
}
