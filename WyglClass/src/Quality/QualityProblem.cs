/*
 * Stores quality problem records in Quality_QualityProblem and manages their link rows in
 * Quality_QualityProblemItem. QualityProblemEntity holds the table's columns plus the creator and
 * updater user names, and only reads fill those names, because Get joins System_Users twice.
 * QualityProblem has typed-parameter Insert and Update, Hashtable overloads that write literal
 * SQL, deletes filtered through ToIdList, single-row reads through Get and paged reads through a
 * stored procedure, with every row mapped by ConvertEntity. Item links are saved in batches by a
 * procedure whose error text comes back through an extra parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Quality
{
    /// <summary>
    /// Holds one problem row. Insert and Update never send CreateUserName or UpdateUserName;
    /// ConvertEntity fills them from the System_Users joins in Get.
    /// </summary>
    public class QualityProblemEntity
    {
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _ProblemName;
        public string ProblemName
        {
            get { return _ProblemName; }
            set { _ProblemName = value; }
        }
        private long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        private string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        private long _UpdateUserID;
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        private string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
        public QualityProblemEntity()
        {
        }
        /// <summary>
        /// Assigns every field in parameter order. The parameterless constructor instead leaves the
        /// ids at 0, the strings null and the dates at DateTime.MinValue.
        /// </summary>
        public QualityProblemEntity(long iD, string problemName, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            _ID = iD;
            _ProblemName = problemName;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
        }
    }

    public class QualityProblem
    {
        #region insert
        /// <summary>
        /// Inserts ProblemName and the four audit fields with bound parameters; the user names are
        /// not sent. The SELECT SCOPE_IDENTITY() in the same batch puts the new key in the first
        /// cell of tb. id becomes 0 when that table is empty.
        /// </summary>
        public ReturnCode Insert(QualityProblemEntity qualityProblem, out long id)
        {
            ParameterList parameterList = new ParameterList();
			parameterList.addParameter("@ProblemName", SqlDbType.NVarChar, 500,qualityProblem.ProblemName);
			parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8,qualityProblem.CreateUserID);
			parameterList.addParameter("@CreateDate", SqlDbType.DateTime, 8,qualityProblem.CreateDate);
			parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8,qualityProblem.UpdateUserID);
			parameterList.addParameter("@UpdateDate", SqlDbType.DateTime, 8,qualityProblem.UpdateDate);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Insert into  Quality_QualityProblem(ProblemName,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sbSql.AppendLine("     values(@ProblemName,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            sbSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable tb = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), parameterList, tb);
            if (tb.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(tb.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        #endregion

        #region update
        /// <summary>
        /// Writes all five editable columns, including CreateUserID and CreateDate, to the row
        /// chosen by the ID parameter. The caller must carry the original creation values on the
        /// entity, or they are replaced.
        /// </summary>
        public ReturnCode Update(QualityProblemEntity qualityProblem)
        {
            ParameterList parameterList = new ParameterList();
			parameterList.addParameter("@ID", SqlDbType.BigInt, 8,qualityProblem.ID);
			parameterList.addParameter("@ProblemName", SqlDbType.NVarChar, 500,qualityProblem.ProblemName);
			parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8,qualityProblem.CreateUserID);
			parameterList.addParameter("@CreateDate", SqlDbType.DateTime, 8,qualityProblem.CreateDate);
			parameterList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8,qualityProblem.UpdateUserID);
			parameterList.addParameter("@UpdateDate", SqlDbType.DateTime, 8,qualityProblem.UpdateDate);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update Quality_QualityProblem set ProblemName=@ProblemName,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sbSql.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), parameterList);
            return rc;
        }
        #endregion
		#region delete
        /// <summary>
        /// Deletes the problems listed in ids. ToIdList keeps only the parts that parse as long;
        /// input with none becomes "in(NULL)", which deletes nothing.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete from Quality_QualityProblem where id in(" + ToIdList(ids) + ")", null);
            return rc;
        }

        /// <summary>
        /// Works like its counterpart in QualityPointExamin: "7 ,abc, 9" becomes "7,9", and null,
        /// empty or wholly unparseable input becomes the word NULL. DeleteItemProblem relies on it
        /// too.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (ids != null)
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim(), out value))
                        list.Add(value.ToString());
                }
            }
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "NULL";
        }
        #endregion

        #region delete

        /// <summary>
        /// Goes through the string overload, so one id follows the same path as a list.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// The id must exist. With no matching row, Get returns an empty table and Rows[0] throws.
        /// </summary>
        public QualityProblemEntity GetEntity(long id)
        {
            DataTable tb = Get(id);
            return ConvertEntity(tb.Rows[0]);
        }
        #endregion

        #region GetListByQuery
        /// <summary>
        /// Converts the page returned by the procedure row by row. totalCount comes from its second
        /// result set, not from the list length.
        /// </summary>
        public List<QualityProblemEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable tb = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<QualityProblemEntity> listQualityProblem = new List<QualityProblemEntity>();
            foreach (DataRow dr in tb.Rows)
            {
                QualityProblemEntity entity = ConvertEntity(dr);
                listQualityProblem.Add(entity);
            }
            return listQualityProblem;
        }
        #endregion
        #region insert
        /// <summary>
        /// Builds the INSERT text from ht in a single pass, adding one bracketed column (spaces
        /// removed, ']' doubled) and one value per entry, so column and value positions match
        /// whatever order the Hashtable yields. Non-empty values are quoted after
        /// PublicFuction.CStrToSqlStr, and an empty string is written as Null. The trailing commas
        /// are trimmed, and SELECT SCOPE_IDENTITY() returns the new key, or 0 if no row comes back.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                sbField.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                else
                    sbValue.Append("Null,");
            }
            if (sbField.Length > 0)
            {
                sbSql.AppendLine("Insert into Quality_QualityProblem ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable tb = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null, tb);
            id = tb.Rows.Count > 0 ? PublicFuction.CNullToInt64(tb.Rows[0][0]) : 0;
            return rc;
        }

        #endregion
        #region update
        /// <summary>
        /// Writes each ht entry as [key]='value' with single quotes doubled, and the j flag keeps a
        /// comma off the first pair. A value that trims to empty becomes Null. Only the row whose
        /// ID equals id is changed.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            sbSql.AppendLine("Update Quality_QualityProblem Set");
            int j = 1;
            while (myEnumerator.MoveNext())
            {
                if (j > 1)
                    sbSql.Append(",");
                else
                    j++;
                sbSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                    sbSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                else
                    sbSql.Append("Null");
            }
            string condition = string.Empty;
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }
        #endregion

        #region save
        /// <summary>
        /// Passes saveStr and ItemID to the Quality_QualityProblemItem_SaveBatch procedure. saveStr
        /// is declared with size -1, which SqlClient treats as nvarchar(max).
        /// </summary>
        public ReturnCode SaveItemProblem(string saveStr,long ItemID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ItemID", SqlDbType.BigInt, 8, ItemID);
            parameterList.addParameter("@saveStr", SqlDbType.NVarChar, -1, saveStr);
            // @ErrMsg is added third and without a value, so getParameter(2) reads it after the
            // call. Adding a parameter before it would shift that index.
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            ReturnCode rc = DataSource.RunProc("Quality_QualityProblemItem_SaveBatch", parameterList);
            // For a return code of -9010 or lower, the text in @ErrMsg replaces rc.Summary. Any
            // other code leaves Summary as RunProc returned it.
            if (rc.Code <= -9010)
                rc.Summary = parameterList.getParameter(2).Value.ToString();
            return rc;
        }
        /// <summary>
        /// Deletes link rows from Quality_QualityProblemItem by their own Id, not by problem or
        /// item. The list passes through ToIdList, so unparseable input deletes nothing.
        /// </summary>
        public ReturnCode DeleteItemProblem(string Ids)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("delete   from Quality_QualityProblemItem ");
            sbSql.AppendLine("where Id in( " + ToIdList(Ids) + " )");
            return DataSource.Execute(sbSql.ToString(), null);
        }
        #endregion

        #region Get
        /// <summary>
        /// Reads one problem by id and resolves CreateUserName and UpdateUserName through two left
        /// joins on System_Users. A missing user leaves the name null instead of dropping the row.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select a.*,a2.UserName as CreateUserName,a4.UserName as UpdateUserName from Quality_QualityProblem a ");
            sbSql.AppendLine("          left join System_Users a2 on a.CreateUserID=a2.UserID ");
            sbSql.AppendLine("          left join System_Users a4 on a.UpdateUserID=a4.UserID ");
            sbSql.AppendLine("where a.Id=" + id);
            DataTable tb = new DataTable();
            DataSource.Query(sbSql.ToString(), null, tb);
            return tb;
        }
        #endregion
        #region ConvertEntity
        /// <summary>
        /// Maps a row onto an entity. Numeric and date columns are parsed only when their text is
        /// non-empty, since a DBNull cell gives "" and would make Parse throw. ProblemName and the
        /// two user names are copied as they are, so a null there becomes an empty string. The row
        /// must carry CreateUserName and UpdateUserName columns, or the DataRow indexer throws.
        /// </summary>
        private QualityProblemEntity ConvertEntity(DataRow dr)
        {
            QualityProblemEntity entity = new QualityProblemEntity();
			            if (dr["ID"].ToString() != "")
            {
                entity.ID =(long)(long.Parse(dr["ID"].ToString()));
            }
			            entity.ProblemName =(string)(dr["ProblemName"].ToString());
			            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID =(long)(long.Parse(dr["CreateUserID"].ToString()));
            }
			            entity.CreateUserName =(string)(dr["CreateUserName"].ToString());
			            if (dr["CreateDate"].ToString() != "")
            {
                // The date is parsed back from its string form using the current culture, the same
                // culture ToString used to write it.
                entity.CreateDate =(DateTime)(DateTime.Parse(dr["CreateDate"].ToString()));
            }
			            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID =(long)(long.Parse(dr["UpdateUserID"].ToString()));
            }
			            entity.UpdateUserName =(string)(dr["UpdateUserName"].ToString());
			            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate =(DateTime)(DateTime.Parse(dr["UpdateDate"].ToString()));
            }
			
            return entity;
        }
        #endregion

        #region GetByQuery
        /// <summary>
        /// Runs Quality_QualityProblem_GetByQuery with the page index, page size, filter and sort
        /// text. The procedure must return the page rows as its first result set and a single-cell
        /// total as its second.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet set = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityProblem_GetByQuery", parameterList, set);
            totalCount = PublicFuction.CNullToInt(set.Tables[1].Rows[0][0]);
            return set.Tables[0];
        }

        /// <summary>
        /// Runs the same paged query and discards the total.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// Runs the count procedure for the filter alone and returns the first cell of its first
        /// result set, converted by CNullToInt.
        /// </summary>
        private Int32 GetByQueryCount(string condition)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet set = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityProblem_GetByQueryCount", parameterList, set);
            return PublicFuction.CNullToInt( set.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
