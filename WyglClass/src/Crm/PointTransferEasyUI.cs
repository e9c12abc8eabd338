/*
 * Saves, changes, deletes, audits and reads records of points moved from one customer to another
 * in the CRM_PointTransfer table. PointTransferEntity holds one row's values. PointTransfer turns
 * an entity, a Hashtable of column names to values, or an ID list into SQL text or stored
 * procedure calls run through DataSource, and turns result rows back into entities through
 * ConvertEntity. A single row is read by ID through Get. Pages are read through the
 * CRM_PointTransfer_GetByQuery procedure, whose second result set holds the total match count.
 * Audits run inside the CRM_PointTransfer_Audit procedure, which can return an error message
 * through an output parameter.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;
using BelleRia;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace WyglClass.Crm
{
    /// <summary>
    /// Holds one transfer row. The ten-argument constructor fills only the core columns; the
    /// customer names, Status and FileID are set through their properties, as ConvertEntity does
    /// when reading from the database.
    /// </summary>
    public class PointTransferEntity
    {
        private long _ID;
        private string _FromCustomerID;
        private string _ToCustomerID;
        private decimal _PointAmount;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _AuditUserID;
        private string _AuditUserName;
        /// <summary>
        /// DateTime.MinValue here stands for an unaudited transfer: Insert and Update write it as
        /// NULL, and ConvertEntity leaves it at MinValue when the column is NULL, so the value
        /// survives a read and a write.
        /// </summary>
        private DateTime _AuditDate;
        /// <summary>
        /// ConvertEntity sets this only when the result table has a FromCustomerName column;
        /// otherwise it stays null.
        /// </summary>
        private string _FromCustomerName;
        /// <summary>
        /// 源
        /// </summary>
        public string FromCustomerName
        {
            get { return _FromCustomerName; }
            set { _FromCustomerName = value; }
        }
        private string _ToCustomerName;
        public string ToCustomerName
        {
            get { return _ToCustomerName; }
            set { _ToCustomerName = value; }
        }
        /// <summary>
        /// Insert and Update never write this column; it is only filled when ConvertEntity reads a
        /// row back.
        /// </summary>
        private int _Status;
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// Like Status, this is read by ConvertEntity but never written by Insert or Update.
        /// </summary>
        private long _FileID;
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        public PointTransferEntity() { }
        public PointTransferEntity(long iD, string fromCustomerID, string toCustomerID, decimal pointAmount, long createUserID, string createUserName, DateTime createDate, long auditUserID, string auditUserName, DateTime auditDate)
        {
            this._ID = iD;
            this._FromCustomerID = fromCustomerID;
            this._ToCustomerID = toCustomerID;
            this._PointAmount = pointAmount;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._AuditUserID = auditUserID;
            this._AuditUserName = auditUserName;
            this._AuditDate = auditDate;
        }
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string FromCustomerID
        {
            get { return _FromCustomerID; }
            set { _FromCustomerID = value; }
        }
        public string ToCustomerID
        {
            get { return _ToCustomerID; }
            set { _ToCustomerID = value; }
        }
        public decimal PointAmount
        {
            get { return _PointAmount; }
            set { _PointAmount = value; }
        }
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        public long AuditUserID
        {
            get { return _AuditUserID; }
            set { _AuditUserID = value; }
        }
        public string AuditUserName
        {
            get { return _AuditUserName; }
            set { _AuditUserName = value; }
        }
        public DateTime AuditDate
        {
            get { return _AuditDate; }
            set { _AuditDate = value; }
        }
    }

    public class PointTransfer
    {
        /// <summary>
        /// Inserts the core columns and reads the new key from the SELECT SCOPE_IDENTITY() in the
        /// same batch, so the key is the identity made by this INSERT's scope. If no row comes
        /// back, id is 0 and the ReturnCode is passed back unchanged. ID, the names, Status and
        /// FileID on the entity are not written.
        /// </summary>
        public ReturnCode Insert(PointTransferEntity pointTransfer, out long id)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@FromCustomerID", SqlDbType.VarChar, 50, pointTransfer.FromCustomerID);
            parameterList.addParameter("@ToCustomerID", SqlDbType.VarChar, 50, pointTransfer.ToCustomerID);
            parameterList.addParameter("@PointAmount", SqlDbType.Decimal, 9, pointTransfer.PointAmount);
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, pointTransfer.CreateUserID);
            parameterList.addParameter("@CreateDate", SqlDbType.DateTime, 8, pointTransfer.CreateDate);
            parameterList.addParameter("@AuditUserID", SqlDbType.BigInt, 8, pointTransfer.AuditUserID);
            // A MinValue AuditDate is sent as DBNull, so the column stays NULL instead of holding
            // year 0001. SQL Server's datetime range starts in 1753, so it could not store that
            // date anyway.
            parameterList.addParameter("@AuditDate", SqlDbType.DateTime, 8, pointTransfer.AuditDate == DateTime.MinValue ? (object)DBNull.Value : pointTransfer.AuditDate);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  CRM_PointTransfer(FromCustomerID,ToCustomerID,PointAmount,CreateUserID,CreateDate,AuditUserID,AuditDate)");
            strSql.AppendLine("     values(@FromCustomerID,@ToCustomerID,@PointAmount,@CreateUserID,@CreateDate,@AuditUserID,@AuditDate)");
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.Query(strSql.ToString(), parameterList, dataTable);
            if (dataTable.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dataTable.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return returnCode;
        }

        /// <summary>
        /// Overwrites all seven core columns of the row whose ID matches, including CreateUserID
        /// and CreateDate, so the entity must carry their current values. Status and FileID are not
        /// touched.
        /// </summary>
        public ReturnCode Update(PointTransferEntity pointTransfer)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, pointTransfer.ID);
            parameterList.addParameter("@FromCustomerID", SqlDbType.VarChar, 50, pointTransfer.FromCustomerID);
            parameterList.addParameter("@ToCustomerID", SqlDbType.VarChar, 50, pointTransfer.ToCustomerID);
            parameterList.addParameter("@PointAmount", SqlDbType.Decimal, 9, pointTransfer.PointAmount);
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, pointTransfer.CreateUserID);
            parameterList.addParameter("@CreateDate", SqlDbType.DateTime, 8, pointTransfer.CreateDate);
            parameterList.addParameter("@AuditUserID", SqlDbType.BigInt, 8, pointTransfer.AuditUserID);
            parameterList.addParameter("@AuditDate", SqlDbType.DateTime, 8, pointTransfer.AuditDate == DateTime.MinValue ? (object)DBNull.Value : pointTransfer.AuditDate);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update CRM_PointTransfer set FromCustomerID=@FromCustomerID,ToCustomerID=@ToCustomerID,PointAmount=@PointAmount,CreateUserID=@CreateUserID,CreateDate=@CreateDate,AuditUserID=@AuditUserID,AuditDate=@AuditDate");
            strSql.AppendLine("where ID=@ID");
            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), parameterList);
            return returnCode;
        }

        /// <summary>
        /// Deletes every row whose id is in a comma-separated list. Every character other than a
        /// digit or comma is removed first, so "3, 7;9" becomes "3,79", which joins the last two
        /// numbers into one. A null or empty list leaves nothing inside IN().
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();
            returnCode = DataSource.Execute("Delete from CRM_PointTransfer where id in(" + Regex.Replace(ids ?? "", "[^0-9,]", "") + ")", null);
            return returnCode;
        }

        public ReturnCode Audit(string ids, int status,long userID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            parameterList.addParameter("@ids", SqlDbType.NVarChar, 800, ids);
            parameterList.addParameter("@Status", SqlDbType.Int, 8, status);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode returnCode = new ReturnCode();
            returnCode = DataSource.RunProc("CRM_PointTransfer_Audit", parameterList);
            // Codes at or below -9010, for example -9012, copy the procedure's message into
            // Summary. A code such as -9000 or 0 leaves Summary as it is.
            if (returnCode.Code <= -9010)
            {
                returnCode.Summary = parameterList.getParameter(0).Value.ToString();
            }
            return returnCode;
        }

        /// <summary>
        /// Goes through the string overload, so the same digit-and-comma filtering applies.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }

        /// <summary>
        /// Maps the first row Get returns. An unknown id leaves the table empty, and indexing
        /// Rows[0] then throws.
        /// </summary>
        public PointTransferEntity GetEntity(long id)
        {
            DataTable dataTable = Get(id);
            return this.ConvertEntity(dataTable.Rows[0]);
        }

        /// <summary>
        /// Maps each row of the requested page to an entity. totalCount is the number of matches
        /// across all pages, taken from the procedure's second result set.
        /// </summary>
        public List<PointTransferEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dataTable = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<PointTransferEntity> list = new List<PointTransferEntity>();
            PointTransferEntity item;
            foreach (DataRow dr in dataTable.Rows)
            {
                item = ConvertEntity(dr);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Builds an INSERT in which each key is a bracketed column name and each value a quoted
        /// string literal. An empty string becomes NULL. Fields and values are appended in the same
        /// pass of one enumerator, so their order stays matched whatever order the Hashtable gives.
        /// A null value would fail at ToString. The new key is read from SCOPE_IDENTITY as in the
        /// typed Insert.
        /// </summary>
        public ReturnCode Insert(Hashtable ht,out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder Field = new StringBuilder();
            StringBuilder Value = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // After CStrToSqlStr, spaces are removed from the key and any "]" is doubled
                // before the name is wrapped in brackets.
                Field.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "]" + ",");
                if (!(myEnumerator.Value.ToString()).Equals(""))
                {
                    Value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "'" + ",");
                }
                else
                {
                    Value.Append("Null" + ",");
                }
            }
            // An empty Hashtable leaves the SQL text empty, and the query still runs on it.
            if (Field.Length > 0)
            {
                strSql.AppendLine("Insert into CRM_PointTransfer ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma that the loop adds after the last field. The
                // same happens for the values below.
                strSql.AppendLine(Field.ToString().Substring(0, Field.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(Value.ToString().Substring(0, Value.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.Query(strSql.ToString(), null, dataTable);
            id = PublicFuction.CNullToInt64(dataTable.Rows[0][0]);
            return returnCode;
        }

        /// <summary>
        /// Builds "Update ... Set [col]='val',..." from the Hashtable and adds the ID condition.
        /// Unlike the Hashtable Insert, a value that is only whitespace becomes NULL, and quotes
        /// are doubled directly. For example {Status:"2", Remark:" "} with id 5 gives Set
        /// [Status]='2',[Remark]=Null where ID=5, in the Hashtable's own order.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update CRM_PointTransfer Set");
            // i only marks the first pair: it becomes 2 after the first pass and stays there, so
            // every later pair is prefixed with a comma.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string sql = string.Empty;
            // strSql always holds the "Update ... Set" header, so the condition is always
            // appended. An empty Hashtable yields "Set" followed directly by the where clause.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// Reads one row and resolves the creator's and auditor's names through two separate joins
        /// to System_Users. The joins are left joins, so the row still comes back, with null names,
        /// when a user ID has no match. id is a long, so only digits reach the SQL text.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a4.UserName as CreateUserName,a6.UserName as AuditUserName from CRM_PointTransfer a ");
            strSql.AppendLine("          left join System_Users a4 on a.CreateUserID=a4.UserID ");
            strSql.AppendLine("          left join System_Users a6 on a.AuditUserID=a6.UserID ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dataTable = new DataTable();
            DataSource.Query(strSql.ToString(), null, dataTable);
            return dataTable;
        }

        /// <summary>
        /// Each nullable column is checked with ToString() != "" because DBNull turns into an empty
        /// string; such fields keep their defaults (0 or DateTime.MinValue). The FileID, Status,
        /// ID, customer, user and date columns must exist in the row, or indexing by name throws.
        /// Only the two customer name columns are optional. Dates are parsed from their string form
        /// in the current culture.
        /// </summary>
        private PointTransferEntity ConvertEntity(DataRow dr)
        {
            PointTransferEntity pointTransfer = new PointTransferEntity();
            if (dr["FileID"].ToString() != "")
            {
                pointTransfer.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr.Table.Columns.Contains("FromCustomerName"))
            {
                pointTransfer.FromCustomerName =dr["FromCustomerName"].ToString();
            }
            if (dr.Table.Columns.Contains("ToCustomerName"))
            {
                pointTransfer.ToCustomerName = dr["ToCustomerName"].ToString();
            }
            if (dr["Status"].ToString() != "")
            {
                pointTransfer.Status = int.Parse(dr["Status"].ToString());
            }
            if (dr["ID"].ToString() != "")
            {
                pointTransfer.ID = long.Parse(dr["ID"].ToString());
            }
            pointTransfer.FromCustomerID = dr["FromCustomerID"].ToString();
            pointTransfer.ToCustomerID = dr["ToCustomerID"].ToString();
            if (dr["PointAmount"].ToString() != "")
            {
                pointTransfer.PointAmount = decimal.Parse(dr["PointAmount"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                pointTransfer.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            pointTransfer.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                pointTransfer.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["AuditUserID"].ToString() != "")
            {
                pointTransfer.AuditUserID = long.Parse(dr["AuditUserID"].ToString());
            }
            pointTransfer.AuditUserName = dr["AuditUserName"].ToString();
            if (dr["AuditDate"].ToString() != "")
            {
                pointTransfer.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            }
            return pointTransfer;
        }

        /// <summary>
        /// The procedure gets the page number, page size and the condition and order-by texts as
        /// plain strings. It returns two tables: the page rows first, then a single cell with the
        /// total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("CRM_PointTransfer_GetByQuery", parameterList, dataSet);
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            return dataSet.Tables[0];
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        private int GetByQueryCount(string condition)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dataSet = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("CRM_PointTransfer_GetByQueryCount", parameterList, dataSet);
            return PublicFuction.CNullToInt(dataSet.Tables[0].Rows[0][0]);
        }
    }
}
