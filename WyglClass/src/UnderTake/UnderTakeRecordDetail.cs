/*
 * Writes and reads rows of the UnderTake_RecordDetail table through DataSource, and defines a
 * plain entity for a problem tied to a record detail. Insert and Update turn a Hashtable of column
 * names and values into SQL text, and Get reads one row by Id. Paging goes through the stored
 * procedure UnderTake_RecordDetail_GetByQuery with typed parameters instead of concatenated SQL.
 * Update can carry extra SQL that runs in the same batch right after the row is changed. The
 * entity only stores values: its full constructor copies twenty-one arguments into matching
 * fields, and each property reads or writes one of those fields.
 */
using BelleRia.Base;
using BelleRia;
using System.Data;
using System;
using System.Text;
using System.Collections;

namespace WyglClass.UnderTake
{
    public class UnderTakeRecordDetail
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values are gathered in one pass in the Hashtable's enumeration order, which
            // keeps column n paired with value n. A null value throws because ToString is called
            // on it.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Text.StringBuilder sb_Key = new System.Text.StringBuilder();
            System.Text.StringBuilder sb_Value = new System.Text.StringBuilder();

            while (myEnumerator.MoveNext())
            {
                // For example, the key "Check Position" becomes "[CheckPosition]" once spaces are
                // removed. Any closing bracket is doubled so that the bracket quoting still holds.
                sb_Key.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only the exact empty string is stored as Null. Whitespace is kept as a quoted
                // literal, which differs from Update.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sb_Value.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sb_Value.Append("Null,");
                }
            }

            // This guard keeps an empty Hashtable from reaching Substring with a length of -1.
            // Inside it, the last comma of each list is dropped and SCOPE_IDENTITY() follows the
            // insert in the same batch to return the new identity.
            if (sb_Key.Length > 0)
            {
                strSql.AppendLine("Insert into UnderTake_RecordDetail ");
                strSql.AppendLine("(");
                strSql.AppendLine(sb_Key.ToString().Substring(0, sb_Key.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(sb_Value.ToString().Substring(0, sb_Value.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(strSql.ToString(), null, dt);
            // The new identity is read from the first cell of the first row, or 0 when no row was
            // returned.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return returnCode;

        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <param name="appendSql"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id, string appendSql)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update UnderTake_RecordDetail Set");
            // i flags only the first entry. The first pass raises it to 2 without a comma, and
            // every later pass writes one first, so two entries give "[A]='1',[B]=Null".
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
                // Unlike Insert, column names keep their spaces here. Only closing brackets are
                // doubled.
                strSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");

                // Values that are only whitespace become Null after trimming. Other values have
                // each single quote doubled before being wrapped in quotes.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strWhere = string.Empty;
            // The Update header is already in the builder, so the ID filter is always added.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            // appendSql goes on its own line after the where clause and is sent in the same
            // Execute call, so it runs straight after the update. An empty or null value adds only
            // a line break.
            strSql.AppendLine(appendSql);
            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }

        //根据ID取值
        public DataTable Get(long id)
        {
            // Reads every column of the row with the given Id under the nolock hint, so the read
            // takes no shared locks.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.* from UnderTake_RecordDetail a with(nolock) ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 查询分页
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging and filtering happen inside the stored procedure. currentPage is passed as
            // @PageIndex, and condition and orderby go in as NVarChar parameters declared with
            // sizes 1000 and 250.
            BelleRia.Base.ParameterList para = new BelleRia.Base.ParameterList();
            para.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            para.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            para.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            para.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("UnderTake_RecordDetail_GetByQuery", para, ds);
            // The procedure has to return two result sets: the page rows first, then a count whose
            // first cell becomes totalCount.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Calls the five-argument overload and drops its total. Both overloads are private, so
            // only code inside this class can page this way.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
    }

    public class UnderTakeRecordDetailProblemEntity
    {
        /// <summary>
        /// Leaves every field at its default: 0 for the IDs and status, null for the strings and
        /// DateTime.MinValue for the dates.
        /// </summary>
        public UnderTakeRecordDetailProblemEntity()
        { }
        /// <summary>
        /// Assigns one argument per field in declaration order, so a caller must supply all
        /// twenty-one values, dates included.
        /// </summary>
        public UnderTakeRecordDetailProblemEntity(long iD, long recordDetailID, long rectificationUserID, string rectificationUserName, DateTime rectificationDate, string rectificationRemark, long rectificationFileID, long reviewUserID, string reviewUserName, DateTime reviewDate, string reviewRemark, long reviewFileID, string checkPosition, string problemTitle, int problemStatus, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            _ID = iD;
            _RECORDDETAILID = recordDetailID;
            _RECTIFICATIONUSERID = rectificationUserID;
            _RECTIFICATIONUSERNAME = rectificationUserName;
            _RECTIFICATIONDATE = rectificationDate;
            _RECTIFICATIONREMARK = rectificationRemark;
            _RECTIFICATIONFILEID = rectificationFileID;
            _REVIEWUSERID = reviewUserID;
            _REVIEWUSERNAME = reviewUserName;
            _REVIEWDATE = reviewDate;
            _REVIEWREMARK = reviewRemark;
            _REVIEWFILEID = reviewFileID;
            _CHECKPOSITION = checkPosition;
            _PROBLEMTITLE = problemTitle;
            _PROBLEMSTATUS = problemStatus;
            _CREATEUSERID = createUserID;
            _CREATEUSERNAME = createUserName;
            _CREATEDATE = createDate;
            _UPDATEUSERID = updateUserID;
            _UPDATEUSERNAME = updateUserName;
            _UPDATEDATE = updateDate;
        }
        #region Model
        /// <summary>
        /// Backing fields, one for each property below. The setters store whatever they are given,
        /// with no checks or conversions.
        /// </summary>
        private long _ID;
        private long _RECORDDETAILID;
        private long _RECTIFICATIONUSERID;
        private string _RECTIFICATIONUSERNAME;
        private DateTime _RECTIFICATIONDATE;
        private string _RECTIFICATIONREMARK;
        private long _RECTIFICATIONFILEID;
        private long _REVIEWUSERID;
        private string _REVIEWUSERNAME;
        private DateTime _REVIEWDATE;
        private string _REVIEWREMARK;
        private long _REVIEWFILEID;
        private string _CHECKPOSITION;
        private string _PROBLEMTITLE;
        private int _PROBLEMSTATUS;
        private long _CREATEUSERID;
        private string _CREATEUSERNAME;
        private DateTime _CREATEDATE;
        private long _UPDATEUSERID;
        private string _UPDATEUSERNAME;
        private DateTime _UPDATEDATE;
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// 行检表ID
        /// </summary>
        public long RecordDetailID
        {
            set { _RECORDDETAILID = value; }
            get { return _RECORDDETAILID; }
        }
        /// <summary>
        /// 整改人员
        /// </summary>
        public long RectificationUserID
        {
            // The rectification properties (user ID, name, date, remark and file ID) and the
            // review properties after them form two parallel groups of five.
            set { _RECTIFICATIONUSERID = value; }
            get { return _RECTIFICATIONUSERID; }
        }
        /// <summary>
        /// 整改人员姓名
        /// </summary>
        public string RectificationUserName
        {
            set { _RECTIFICATIONUSERNAME = value; }
            get { return _RECTIFICATIONUSERNAME; }
        }
        /// <summary>
        /// 整改日期
        /// </summary>
        public DateTime RectificationDate
        {
            set { _RECTIFICATIONDATE = value; }
            get { return _RECTIFICATIONDATE; }
        }
        /// <summary>
        /// 整改情境
        /// </summary>
        public string RectificationRemark
        {
            set { _RECTIFICATIONREMARK = value; }
            get { return _RECTIFICATIONREMARK; }
        }
        /// <summary>
        /// 整改图片ID
        /// </summary>
        public long RectificationFileID
        {
            set { _RECTIFICATIONFILEID = value; }
            get { return _RECTIFICATIONFILEID; }
        }
        /// <summary>
        /// 复查人员
        /// </summary>
        public long ReviewUserID
        {
            set { _REVIEWUSERID = value; }
            get { return _REVIEWUSERID; }
        }
        /// <summary>
        /// 复查姓名
        /// </summary>
        public string ReviewUserName
        {
            set { _REVIEWUSERNAME = value; }
            get { return _REVIEWUSERNAME; }
        }
        /// <summary>
        /// 复查日期
        /// </summary>
        public DateTime ReviewDate
        {
            set { _REVIEWDATE = value; }
            get { return _REVIEWDATE; }
        }
        /// <summary>
        /// 复查情境
        /// </summary>
        public string ReviewRemark
        {
            set { _REVIEWREMARK = value; }
            get { return _REVIEWREMARK; }
        }
        /// <summary>
        /// 复查图片ID
        /// </summary>
        public long ReviewFileID
        {
            set { _REVIEWFILEID = value; }
            get { return _REVIEWFILEID; }
        }
        /// <summary>
        /// 位置
        /// </summary>
        public string CheckPosition
        {
            set { _CHECKPOSITION = value; }
            get { return _CHECKPOSITION; }
        }
        /// <summary>
        /// 问题题目
        /// </summary>
        public string ProblemTitle
        {
            set { _PROBLEMTITLE = value; }
            get { return _PROBLEMTITLE; }
        }
        /// <summary>
        /// 当前状态
        /// </summary>
        public int ProblemStatus
        {
            // ProblemStatus is a bare int, and this class defines no named values for it.
            set { _PROBLEMSTATUS = value; }
            get { return _PROBLEMSTATUS; }
        }
        public long CreateUserID
        {
            // The create and update groups each pair a user ID and a user name with a date. They
            // hold whatever the constructor or callers assign, since nothing here fills them
            // automatically.
            set { _CREATEUSERID = value; }
            get { return _CREATEUSERID; }
        }
        public string CreateUserName
        {
            set { _CREATEUSERNAME = value; }
            get { return _CREATEUSERNAME; }
        }
        public DateTime CreateDate
        {
            set { _CREATEDATE = value; }
            get { return _CREATEDATE; }
        }
        public long UpdateUserID
        {
            set { _UPDATEUSERID = value; }
            get { return _UPDATEUSERID; }
        }
        public string UpdateUserName
        {
            set { _UPDATEUSERNAME = value; }
            get { return _UPDATEUSERNAME; }
        }
        public DateTime UpdateDate
        {
            set { _UPDATEDATE = value; }
            get { return _UPDATEDATE; }
        }
        #endregion Model
    }
}
