/*
 * Reads and writes outgoing message records in the CRM_MessageSend table, following the same
 * pattern as the card number status code. MessageSendEntity carries one row, including delivery,
 * response and link-id fields. MessageSend binds all of these as typed parameters for insert and
 * update. When SendTime or ResponseTime is DateTime.MinValue, it is sent as NULL, and a NULL
 * column is read back as MinValue, so an unset time survives a read-modify-save cycle. Rows come
 * back by id or one page at a time from a stored procedure, and ConvertEntity maps each DataRow to
 * an entity. Deletes accept a comma-separated id list filtered by SafeIds.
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
    /// Holds one CRM_MessageSend row. Insert and Update write every property except ID, which is
    /// either generated by the database or used to pick the row.
    /// </summary>
    public class MessageSendEntity
    {
        private long _ID;
        private long _MessageID;
        private string _Destination;
        private Int16 _MessagePrior;
        /// <summary>
        /// Schedule and Expire are kept as text, not as dates. They are bound as VarChar(20) and
        /// read back without parsing.
        /// </summary>
        private string _Schedule;
        private string _Expire;
        private string _MessageContent;
        private Int16 _ReadStatus;
        /// <summary>
        /// DateTime.MinValue stands for an unset time. Insert and Update bind it as NULL, and
        /// ConvertEntity leaves the property at MinValue when the column is NULL.
        /// </summary>
        private DateTime _SendTime;
        private DateTime _ResponseTime;
        private long _ResponseID;
        private Int16 _MessageStatus;
        private string _ResponseValue;
        private string _ResponseMessageID;
        /// <summary>
        /// The four link ids default to 0 when not set. Insert and Update write that 0 as a value,
        /// not as NULL.
        /// </summary>
        private long _MemberRegisterID;
        private long _MemberRegisterID_Pay;
        private long _TermStudentID;
        private long _TrainingCourseID;
        public MessageSendEntity()
        { }
        public MessageSendEntity(long iD, long messageID, string destination, Int16 messagePrior, string schedule, string expire, string messageContent, Int16 readStatus, DateTime sendTime, DateTime responseTime, long responseID, Int16 messageStatus, string responseValue, string responseMessageID, long memberRegisterID, long memberRegisterID_Pay, long termStudentID, long trainingCourseID)
        {
            _ID = iD;
            _MessageID = messageID;
            _Destination = destination;
            _MessagePrior = messagePrior;
            _Schedule = schedule;
            _Expire = expire;
            _MessageContent = messageContent;
            _ReadStatus = readStatus;
            _SendTime = sendTime;
            _ResponseTime = responseTime;
            _ResponseID = responseID;
            _MessageStatus = messageStatus;
            _ResponseValue = responseValue;
            _ResponseMessageID = responseMessageID;
            _MemberRegisterID = memberRegisterID;
            _MemberRegisterID_Pay = memberRegisterID_Pay;
            _TermStudentID = termStudentID;
            _TrainingCourseID = trainingCourseID;
        }
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 短信编号
        /// </summary>
        public long MessageID
        {
            get { return _MessageID; }
            set { _MessageID = value; }
        }
        /// <summary>
        /// 接收方
        /// </summary>
        public string Destination
        {
            get { return _Destination; }
            set { _Destination = value; }
        }
        public Int16 MessagePrior
        {
            get { return _MessagePrior; }
            set { _MessagePrior = value; }
        }
        public string Schedule
        {
            get { return _Schedule; }
            set { _Schedule = value; }
        }
        public string Expire
        {
            get { return _Expire; }
            set { _Expire = value; }
        }
        public string MessageContent
        {
            get { return _MessageContent; }
            set { _MessageContent = value; }
        }
        /// <summary>
        /// 发送状态 0：未发送  1：已发送
        /// </summary>
        public Int16 ReadStatus
        {
            get { return _ReadStatus; }
            set { _ReadStatus = value; }
        }
        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendTime
        {
            get { return _SendTime; }
            set { _SendTime = value; }
        }
        public DateTime ResponseTime
        {
            get { return _ResponseTime; }
            set { _ResponseTime = value; }
        }
        public long ResponseID
        {
            get { return _ResponseID; }
            set { _ResponseID = value; }
        }
        public Int16 MessageStatus
        {
            get { return _MessageStatus; }
            set { _MessageStatus = value; }
        }
        public string ResponseValue
        {
            get { return _ResponseValue; }
            set { _ResponseValue = value; }
        }
        public string ResponseMessageID
        {
            get { return _ResponseMessageID; }
            set { _ResponseMessageID = value; }
        }
        public long MemberRegisterID
        {
            get { return _MemberRegisterID; }
            set { _MemberRegisterID = value; }
        }
        public long MemberRegisterID_Pay
        {
            get { return _MemberRegisterID_Pay; }
            set { _MemberRegisterID_Pay = value; }
        }
        public long TermStudentID
        {
            get { return _TermStudentID; }
            set { _TermStudentID = value; }
        }
        public long TrainingCourseID
        {
            get { return _TrainingCourseID; }
            set { _TrainingCourseID = value; }
        }
    }
    public class MessageSend
    {
        /// <summary>
        /// 插入表CRM_MessageSend
        /// </summary>
        /// <param name="id">新增记录编号</param>
        public ReturnCode Insert(MessageSendEntity messageSend, out long id)
        {
            // Values are bound as parameters, so message text and destination are never spliced
            // into the SQL. The parameter names must stay in the same order as the column list
            // below.
            ParameterList pl = new ParameterList();
            pl.addParameter("@MessageID", System.Data.SqlDbType.BigInt, 8, messageSend.MessageID);
            pl.addParameter("@Destination", System.Data.SqlDbType.VarChar, 12, messageSend.Destination);
            pl.addParameter("@MessagePrior", System.Data.SqlDbType.SmallInt, 2, messageSend.MessagePrior);
            pl.addParameter("@Schedule", System.Data.SqlDbType.VarChar, 20, messageSend.Schedule);
            pl.addParameter("@Expire", System.Data.SqlDbType.VarChar, 20, messageSend.Expire);
            pl.addParameter("@MessageContent", System.Data.SqlDbType.VarChar, 1000, messageSend.MessageContent);
            pl.addParameter("@ReadStatus", System.Data.SqlDbType.SmallInt, 2, messageSend.ReadStatus);
            // A SendTime of DateTime.MinValue is bound as DBNull, so the column is stored as NULL.
            // The (object) cast lets both branches of ?: share one type.
            pl.addParameter("@SendTime", System.Data.SqlDbType.DateTime, 8, messageSend.SendTime == DateTime.MinValue ? (object)DBNull.Value : messageSend.SendTime);
            // ResponseTime follows the same MinValue-to-NULL rule as SendTime.
            pl.addParameter("@ResponseTime", System.Data.SqlDbType.DateTime, 8, messageSend.ResponseTime == DateTime.MinValue ? (object)DBNull.Value : messageSend.ResponseTime);
            pl.addParameter("@ResponseID", System.Data.SqlDbType.BigInt, 8, messageSend.ResponseID);
            pl.addParameter("@MessageStatus", System.Data.SqlDbType.SmallInt, 2, messageSend.MessageStatus);
            pl.addParameter("@ResponseValue", System.Data.SqlDbType.VarChar, 200, messageSend.ResponseValue);
            pl.addParameter("@ResponseMessageID", System.Data.SqlDbType.NVarChar, 255, messageSend.ResponseMessageID);
            pl.addParameter("@MemberRegisterID", System.Data.SqlDbType.BigInt, 8, messageSend.MemberRegisterID);
            pl.addParameter("@MemberRegisterID_Pay", System.Data.SqlDbType.BigInt, 8, messageSend.MemberRegisterID_Pay);
            pl.addParameter("@TermStudentID", System.Data.SqlDbType.BigInt, 8, messageSend.TermStudentID);
            pl.addParameter("@TrainingCourseID", System.Data.SqlDbType.BigInt, 8, messageSend.TrainingCourseID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  CRM_MessageSend(MessageID,Destination,MessagePrior,Schedule,Expire,MessageContent,ReadStatus,SendTime,ResponseTime,ResponseID,MessageStatus,ResponseValue,ResponseMessageID,MemberRegisterID,MemberRegisterID_Pay,TermStudentID,TrainingCourseID)");
            sb.AppendLine("     values(@MessageID,@Destination,@MessagePrior,@Schedule,@Expire,@MessageContent,@ReadStatus,@SendTime,@ResponseTime,@ResponseID,@MessageStatus,@ResponseValue,@ResponseMessageID,@MemberRegisterID,@MemberRegisterID_Pay,@TermStudentID,@TrainingCourseID)");
            // SCOPE_IDENTITY() returns the identity created by this batch's insert, so the single
            // cell returned is the new ID.
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), pl, dt);
            // When no row comes back, id is set to 0, so 0 means no new key was read.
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
        /// 修改表CRM_MessageSend
        /// </summary>
        public ReturnCode Update(MessageSendEntity messageSend)
        {
            // Rewrites every column of the row matched by ID. The two times use the same
            // MinValue-to-NULL rule as Insert, so an entity read with NULL times and saved back
            // keeps them NULL.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, messageSend.ID);
            pl.addParameter("@MessageID", System.Data.SqlDbType.BigInt, 8, messageSend.MessageID);
            pl.addParameter("@Destination", System.Data.SqlDbType.VarChar, 12, messageSend.Destination);
            pl.addParameter("@MessagePrior", System.Data.SqlDbType.SmallInt, 2, messageSend.MessagePrior);
            pl.addParameter("@Schedule", System.Data.SqlDbType.VarChar, 20, messageSend.Schedule);
            pl.addParameter("@Expire", System.Data.SqlDbType.VarChar, 20, messageSend.Expire);
            pl.addParameter("@MessageContent", System.Data.SqlDbType.VarChar, 1000, messageSend.MessageContent);
            pl.addParameter("@ReadStatus", System.Data.SqlDbType.SmallInt, 2, messageSend.ReadStatus);
            pl.addParameter("@SendTime", System.Data.SqlDbType.DateTime, 8, messageSend.SendTime == DateTime.MinValue ? (object)DBNull.Value : messageSend.SendTime);
            pl.addParameter("@ResponseTime", System.Data.SqlDbType.DateTime, 8, messageSend.ResponseTime == DateTime.MinValue ? (object)DBNull.Value : messageSend.ResponseTime);
            pl.addParameter("@ResponseID", System.Data.SqlDbType.BigInt, 8, messageSend.ResponseID);
            pl.addParameter("@MessageStatus", System.Data.SqlDbType.SmallInt, 2, messageSend.MessageStatus);
            pl.addParameter("@ResponseValue", System.Data.SqlDbType.VarChar, 200, messageSend.ResponseValue);
            pl.addParameter("@ResponseMessageID", System.Data.SqlDbType.NVarChar, 255, messageSend.ResponseMessageID);
            pl.addParameter("@MemberRegisterID", System.Data.SqlDbType.BigInt, 8, messageSend.MemberRegisterID);
            pl.addParameter("@MemberRegisterID_Pay", System.Data.SqlDbType.BigInt, 8, messageSend.MemberRegisterID_Pay);
            pl.addParameter("@TermStudentID", System.Data.SqlDbType.BigInt, 8, messageSend.TermStudentID);
            pl.addParameter("@TrainingCourseID", System.Data.SqlDbType.BigInt, 8, messageSend.TrainingCourseID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update CRM_MessageSend set MessageID=@MessageID,Destination=@Destination,MessagePrior=@MessagePrior,Schedule=@Schedule,Expire=@Expire,MessageContent=@MessageContent,ReadStatus=@ReadStatus,SendTime=@SendTime,ResponseTime=@ResponseTime,ResponseID=@ResponseID,MessageStatus=@MessageStatus,ResponseValue=@ResponseValue,ResponseMessageID=@ResponseMessageID,MemberRegisterID=@MemberRegisterID,MemberRegisterID_Pay=@MemberRegisterID_Pay,TermStudentID=@TermStudentID,TrainingCourseID=@TrainingCourseID");
            sb.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(sb.ToString(), pl);
            return rc;
        }

        /// <summary>
        /// 物理删除
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Deletes the rows physically. Non-numeric entries in ids are dropped by SafeIds
            // before the statement is built.
            rc = DataSource.Execute("Delete from CRM_MessageSend where id in(" + SafeIds(ids) + ")", null);
            return rc;
        }

        public ReturnCode Delete(long id)
        {
            // Sends one id through the string overload; 42 becomes "42" and passes SafeIds
            // unchanged.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 获取实体类
        /// </summary>
        public MessageSendEntity GetEntity(long id)
        {
            // Uses the first row from Get. When no row has this id, Rows[0] throws an
            // IndexOutOfRangeException.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 根据查询条件获取实体类
        /// </summary>
        public List<MessageSendEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the procedure's second result set, not from the number of rows
            // in this page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            List<MessageSendEntity> list = new List<MessageSendEntity>();
            MessageSendEntity m;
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
            // Builds an INSERT from arbitrary key/value pairs: keys become bracketed column names
            // and values become quoted literals. Both lists are filled in one pass, so they match
            // position by position.
            System.Collections.IDictionaryEnumerator c = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            while (c.MoveNext())
            {
                // Spaces are removed and ] is doubled so the key cannot end its [ ] quoting early.
                strField.Append("[" + PublicFuction.CStrToSqlStr(c.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty-string value becomes NULL. Any other value, including whitespace, is
                // written as a quoted string.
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
                strSql.AppendLine("Insert into CRM_MessageSend ");
                strSql.AppendLine("(");
                // Cuts off the comma left after the last field, so "[A],[B]," becomes "[A],[B]".
                // The value list is trimmed the same way.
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
            // This overload reads Rows[0] without a row check, so an empty result throws where the
            // entity overload would return 0.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }
        /// <summary>
        /// 哈希表更新
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            // Writes only the columns named in the table, for the row whose ID is the id argument.
            StringBuilder strSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator c = ht.GetEnumerator();
            strSql.AppendLine("Update CRM_MessageSend Set");
            // i flips to 2 after the first pair, so every later pair is preceded by a comma.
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
                // Blank-after-trim values become NULL. Other values keep their original text with
                // single quotes doubled, so it's becomes 'it''s'.
                if (!c.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + c.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            // The Update header is always present at this point, so the WHERE clause is always
            // appended.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// There is no join here, so every entity field comes straight from CRM_MessageSend
        /// columns.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.* from CRM_MessageSend a ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Every column named here must exist in the row, or the indexer throws. Nullable numeric
        /// and date columns read as "" through DBNull.ToString(), so each is parsed only when
        /// non-empty and otherwise keeps its default.
        /// </summary>
        private MessageSendEntity ConvertEntity(DataRow dr)
        {
            var messageSend = new MessageSendEntity();
            if (dr["ID"].ToString() != "")
            {
                messageSend.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["MessageID"].ToString() != "")
            {
                messageSend.MessageID = Int64.Parse(dr["MessageID"].ToString());
            }
            // Text columns are copied directly; a NULL becomes an empty string, not null.
            messageSend.Destination = dr["Destination"].ToString();
            if (dr["MessagePrior"].ToString() != "")
            {
                messageSend.MessagePrior = Int16.Parse(dr["MessagePrior"].ToString());
            }
            messageSend.Schedule = dr["Schedule"].ToString();
            messageSend.Expire = dr["Expire"].ToString();
            messageSend.MessageContent = dr["MessageContent"].ToString();
            if (dr["ReadStatus"].ToString() != "")
            {
                messageSend.ReadStatus = Int16.Parse(dr["ReadStatus"].ToString());
            }
            // A NULL SendTime leaves the property at DateTime.MinValue, which Insert and Update
            // turn back into NULL.
            if (dr["SendTime"].ToString() != "")
            {
                messageSend.SendTime = DateTime.Parse(dr["SendTime"].ToString());
            }
            if (dr["ResponseTime"].ToString() != "")
            {
                messageSend.ResponseTime = DateTime.Parse(dr["ResponseTime"].ToString());
            }
            if (dr["ResponseID"].ToString() != "")
            {
                messageSend.ResponseID = Int64.Parse(dr["ResponseID"].ToString());
            }
            if (dr["MessageStatus"].ToString() != "")
            {
                messageSend.MessageStatus = Int16.Parse(dr["MessageStatus"].ToString());
            }
            messageSend.ResponseValue = dr["ResponseValue"].ToString();
            messageSend.ResponseMessageID = dr["ResponseMessageID"].ToString();
            if (dr["MemberRegisterID"].ToString() != "")
            {
                messageSend.MemberRegisterID = Int64.Parse(dr["MemberRegisterID"].ToString());
            }
            if (dr["MemberRegisterID_Pay"].ToString() != "")
            {
                messageSend.MemberRegisterID_Pay = Int64.Parse(dr["MemberRegisterID_Pay"].ToString());
            }
            if (dr["TermStudentID"].ToString() != "")
            {
                messageSend.TermStudentID = Int64.Parse(dr["TermStudentID"].ToString());
            }
            if (dr["TrainingCourseID"].ToString() != "")
            {
                messageSend.TrainingCourseID = Int64.Parse(dr["TrainingCourseID"].ToString());
            }
            return messageSend;
        }
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_MessageSend_GetByQuery", parms, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same paging call, with the total count thrown away.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalRecords = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalRecords);
        }

        /// <summary>
        /// Returns only the count: the first cell of the first result set.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_MessageSend_GetByQueryCount", parms, ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Splits on commas, trims each piece and keeps only the pieces that parse as long, writing
        /// them in canonical form. For example, "3, 004 ,y" becomes "3,4". Null input, or input
        /// with no numeric piece, gives an empty string.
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
