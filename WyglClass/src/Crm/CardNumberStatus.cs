/*
 * Reads and writes card number status rows in the CRM_CardNumberStatus table through a DataSource
 * helper. CardNumberStatusEntity holds one row's values. CardNumberStatus writes an entity with
 * parameterised insert and update statements, and it reads rows back either by id or one page at a
 * time through a stored procedure. ConvertEntity turns each returned DataRow back into an entity.
 * Bulk status changes and deletes take a comma-separated id string, which SafeIds cuts down to
 * parsed integers before it is placed in the SQL text. The Hashtable overloads build their column
 * lists from the table's keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia.Base;
using BelleRia;
namespace WyglClass.Crm
{
    /// <summary>
    /// Holds one CRM_CardNumberStatus row. Insert and Update do not write UserName or CustomerName;
    /// ConvertEntity fills them when a read query returns those columns.
    /// </summary>
    public class CardNumberStatusEntity
    {
        private long _ID;
        private string _CardNumber;
        private long _SalonCardRuleID;
        private short _Status;
        private long _UserID;
        private string _UserName;
        private DateTime _OperateTime;
        public CardNumberStatusEntity()
        { }
        public CardNumberStatusEntity(long iD, string cardNumber, long salonCardRuleID, short status, long userID, string userName, DateTime operateTime)
        {
            _ID = iD;
            _CardNumber = cardNumber;
            _SalonCardRuleID = salonCardRuleID;
            _Status = status;
            _UserID = userID;
            _UserName = userName;
            _OperateTime = operateTime;
        }

        /// <summary>
        /// ConvertEntity sets this only when the result table has a CustomerName column; otherwise
        /// it stays null.
        /// </summary>
        private string _CustomerName;//会员姓名
        public string CustomerName
        {
            get { return this._CustomerName; }
            set { this._CustomerName = value; }
        }
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string CardNumber
        {
            get { return _CardNumber; }
            set { _CardNumber = value; }
        }
        public long SalonCardRuleID
        {
            get { return _SalonCardRuleID; }
            set { _SalonCardRuleID = value; }
        }
        public short Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        public DateTime OperateTime
        {
            get { return _OperateTime; }
            set { _OperateTime = value; }
        }
    }
    public class CardNumberStatus
    {
        /// <summary>
        /// 插入表CRM_CardNumberStatus
        /// </summary>
        /// <param name="id">新增记录编号</param>
        public ReturnCode Insert(CardNumberStatusEntity cardNumberStatus,out long id)
        {
            // Only UserID is stored. The user's name is joined in from System_Users when the row
            // is read back.
            ParameterList pl = new ParameterList();            
            pl.addParameter("@CardNumber", System.Data.SqlDbType.VarChar, 36, cardNumberStatus.CardNumber);
            pl.addParameter("@SalonCardRuleID", System.Data.SqlDbType.BigInt, 8, cardNumberStatus.SalonCardRuleID);
            pl.addParameter("@Status", System.Data.SqlDbType.SmallInt, 2, cardNumberStatus.Status);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, cardNumberStatus.UserID);
            pl.addParameter("@OperateTime", System.Data.SqlDbType.DateTime, 8, cardNumberStatus.OperateTime);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  CRM_CardNumberStatus(CardNumber,SalonCardRuleID,Status,UserID,OperateTime)");
            sb.AppendLine("     values(@CardNumber,@SalonCardRuleID,@Status,@UserID,@OperateTime)");
            // SCOPE_IDENTITY() returns the identity value that this batch's insert produced, so
            // the single cell returned is the new row's ID.
            sb.AppendLine("select SCOPE_IDENTITY()");          
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), pl,dt);
            // When no row comes back, id falls back to 0, so 0 means no new key was read.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }


        /// <summary>
        /// 修改表CRM_CardNumberStatus
        /// </summary>
        public ReturnCode Update(CardNumberStatusEntity cardNumberStatus)
        {
            // Overwrites every stored column of the row whose ID matches the entity's ID with the
            // entity's current values.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, cardNumberStatus.ID);
            pl.addParameter("@CardNumber", System.Data.SqlDbType.VarChar, 36, cardNumberStatus.CardNumber);
            pl.addParameter("@SalonCardRuleID", System.Data.SqlDbType.BigInt, 8, cardNumberStatus.SalonCardRuleID);
            pl.addParameter("@Status", System.Data.SqlDbType.SmallInt, 2, cardNumberStatus.Status);
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, cardNumberStatus.UserID);
            pl.addParameter("@OperateTime", System.Data.SqlDbType.DateTime, 8, cardNumberStatus.OperateTime);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update CRM_CardNumberStatus set CardNumber=@CardNumber,SalonCardRuleID=@SalonCardRuleID,Status=@Status,UserID=@UserID,OperateTime=@OperateTime");
            sb.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(sb.ToString(), pl);           
            return rc;
        }
        /// <summary>
        /// 修改卡号状态
        /// </summary>
        /// <param name="status">1未使用 2已使用</param>
        public ReturnCode UpdateStatus(string ids, int status, long userID)
        {
            StringBuilder sb = new StringBuilder();
            // status and userID are integers and go into the SQL as their decimal text.
            // OperateTime comes from the database server's getdate(), not from the caller.
            sb.AppendLine("Update CRM_CardNumberStatus set Status=" + status + ",UserID=" + userID + ",OperateTime=getdate()");
            // SafeIds keeps only the numeric entries, so "5, x,7" becomes "5,7".
            sb.AppendLine("where ID IN(" + SafeIds(ids) + ")");
            ReturnCode rc = DataSource.Execute(sb.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 物理删除
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Removes the rows outright, not by changing Status, and uses the same id filtering as
            // UpdateStatus.
            rc = DataSource.Execute("Delete from CRM_CardNumberStatus where id in(" + SafeIds(ids) + ")",null);
            return rc;
        }

        public ReturnCode Delete(long id)
        {
            // Sends a single id through the string overload: 42 becomes "42" and passes SafeIds
            // unchanged.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 获取实体类
        /// </summary>
        public CardNumberStatusEntity GetEntity(long id)
        {
            // Takes the first row returned by Get. When no row matches the id, Rows[0] throws an
            // IndexOutOfRangeException.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 根据查询条件获取实体类
        /// </summary>
        public List<CardNumberStatusEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is read from the procedure's second result set, not counted from this
            // page's rows.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby,out totalCount);

            List<CardNumberStatusEntity> list = new List<CardNumberStatusEntity>();
            CardNumberStatusEntity m;
            foreach (DataRow dr in dt.Rows)
            {
                m = ConvertEntity(dr);
                list.Add(m);
            }
            return list;
        }
        /// <summary>
        /// 哈希表插入
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Each key becomes a bracketed column name and each value a quoted literal. Field and
            // value are appended in the same pass, so their positions stay aligned whatever order
            // the Hashtable enumerates in.
            System.Collections.IDictionaryEnumerator c = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            while (c.MoveNext())
            {
                // Spaces are stripped and ] is doubled so the key stays inside its [ ] quoting.
                strField.Append("[" + PublicFuction.CStrToSqlStr(c.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty-string value is written as NULL, not as ''.
                if (!c.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(c.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }
            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into CRM_CardNumberStatus ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma the loop leaves, so "[A],[B]," becomes
                // "[A],[B]".
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null, dt);
            // There is no empty-result check here, unlike the entity overload, so Rows[0] throws
            // if the batch returns no row.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }
        /// <summary>
        /// 哈希表更新
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            // Builds one SET list from the table's pairs. The WHERE clause uses the id argument,
            // not a value from the table.
            StringBuilder strSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator c = ht.GetEnumerator();
            strSql.AppendLine("Update CRM_CardNumberStatus Set");
            // i only records whether the first pair has been written, so a comma goes before every
            // pair after the first.
            int i = 1;
            while (c.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append("[" + c.Key.ToString().Replace("]", "]]") + "]=");
                // A value that is blank after trimming becomes NULL. Other values are quoted with
                // any single quote doubled, so O'Neil becomes 'O''Neil'.
                if (!c.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + c.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            // strSql already holds the Update header, so this test is always true and the WHERE
            // clause is always appended.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// The left join keeps the status row even when its UserID has no System_Users match.
        /// UserName is then DBNull, which ConvertEntity turns into an empty string.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.*,a4.UserName as UserName from CRM_CardNumberStatus a ");
            sb.AppendLine("          left join System_Users a4 on a.UserID=a4.UserID ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// A NULL column arrives as DBNull, whose ToString() is "". Each numeric or date field is
        /// therefore parsed only when its text is non-empty; otherwise it keeps its default of 0 or
        /// DateTime.MinValue.
        /// </summary>
        private CardNumberStatusEntity ConvertEntity(DataRow dr)
        {
            var cardNumberStatus = new CardNumberStatusEntity();
            if (dr["ID"].ToString() != "")
            {
                cardNumberStatus.ID = Int64.Parse(dr["ID"].ToString());
            }
            cardNumberStatus.CardNumber = dr["CardNumber"].ToString();
            if (dr["SalonCardRuleID"].ToString() != "")
            {
                cardNumberStatus.SalonCardRuleID = Int64.Parse(dr["SalonCardRuleID"].ToString());
            }
            if (dr["Status"].ToString() != "")
            {
                cardNumberStatus.Status = Int16.Parse(dr["Status"].ToString());
            }
            if (dr["UserID"].ToString() != "")
            {
                cardNumberStatus.UserID = Int64.Parse(dr["UserID"].ToString());
            }
            cardNumberStatus.UserName = dr["UserName"].ToString();
            if (dr["OperateTime"].ToString() != "")
            {
                cardNumberStatus.OperateTime = DateTime.Parse(dr["OperateTime"].ToString());
            }
            if (dr.Table.Columns.Contains("CustomerName"))
            {
                cardNumberStatus.CustomerName = dr["CustomerName"].ToString();
            }
            return cardNumberStatus;
        }
        /// <summary>
        /// The procedure must return two result sets: the page's rows first, then a count in the
        /// first cell of the second result set.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_CardNumberStatus_GetByQuery", parms, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same query, with the total count discarded.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalRecords = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalRecords);
        }

        /// <summary>
        /// Returns the first cell of the count procedure's first result set.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_CardNumberStatus_GetByQueryCount", parms, ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Splits on commas, trims each piece and keeps only the pieces that parse as long, writing
        /// each one back in canonical form. For example, " 7, 08,abc" yields "7,8". Null input, or
        /// input with no valid piece, yields an empty string.
        /// </summary>
        private static string SafeIds(string ids)
        {
            List<string> list = new List<string>();
            if (ids != null)
            {
                foreach (string s in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(s.Trim(), out value))
                    {
                        list.Add(value.ToString());
                    }
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
