/*
 * Reads and writes question-and-answer replies in TR_AQ_Answer by building SQL text and running it
 * through the inherited DataSource. Add and Reply stamp each new answer with the session user, the
 * current time, a cleared IsTop flag and an expert flag from IsExpertReply. They then insert the
 * answer and raise the parent question's Replys count in one transaction batch. Del deletes
 * answers and lowers that count to match. Query returns joined answer and user rows, optionally
 * paged by ID, and WeekTop ranks users by pinned answers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using System.Web;
using BelleRia.Base;
using BelleRia.Ado;
using BelleRia;

namespace TrainingManagerLib
{
    public class Answer : BelleRia.BusinessBase
    {
        /// <summary>
        /// Passes the table name TR_AQ_Answer to BusinessBase.
        /// </summary>
        public Answer()
            : base("TR_AQ_Answer")
        {

        }
        /// <summary>
        /// 根据查询规则查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Condition is appended after "Where 1=1", so a non-null Condition must begin with a
            // connective such as " And ...".
            string sql = @"Select A.*,U.UserName
 From TR_AQ_Answer A WITH(NOLOCK) 
 Inner join System_Users U WITH(NOLOCK) On A.CreateUserID = U.UserID Where 1=1 " + "\n";

            if (Condition != null) sql += Condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);
            return dt;
        }


        public DataTable Query(string Condition, int top, int pageIndex, string cols, string orderBy)
        {
            // The extra join to System_Department lets cols, Condition and orderBy refer to D as
            // well as A and U.
            string sql = "Select " + (top > 0 ? "top " + top : "") + cols + "\n"
            + @" From TR_AQ_Answer A WITH(NOLOCK) 
 Inner join System_Users U WITH(NOLOCK)  On A.CreateUserID = U.UserID
 Inner join System_Department D WITH(NOLOCK)  On U.DepartmentID = D.DepartmentID Where 1=1 " + "\n";

            // Keyset paging: the subquery takes the first (pageIndex-1)*top IDs in descending
            // order and keeps rows below their minimum. With top 20 and pageIndex 3, it reads 40
            // IDs and returns rows with smaller IDs. Pages line up only when orderBy sorts by A.ID
            // descending and the same Condition is used.
            if (pageIndex > 1)
            {
                sql = sql + " And A.ID<(Select min(ID) From (Select top " + (pageIndex - 1) * top + " A.ID From TR_AQ_Answer A WITH(NOLOCK) Inner join System_Users U WITH(NOLOCK) On A.CreateUserID = U.UserID Inner join System_Department D WITH(NOLOCK) On U.DepartmentID = D.DepartmentID Where 1=1 " + ((Condition != null) ? Condition : "") + " Order By A.ID desc) as tb)";
            }

            if (Condition != null) sql += Condition;

            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + "  Order by " + orderBy;
            }

            DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);
            return dt;
        }
        public ReturnCode Add(Hashtable ht, Hashtable htItem, long QID, long KindID)
        {
            ReturnCode ret = new ReturnCode();
            StringBuilder strFiled = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            string sql = "Begin Transaction \nInsert Into TR_AQ_Answer\n(";

            // Requires a numeric UserID in the current web session; long.Parse throws otherwise.
            long iUserID = long.Parse(HttpContext.Current.Session["UserID"].ToString());
            // Hashtable.Add throws if the caller's ht already holds any of these four keys.
            ht.Add("CreateUserID", iUserID);
            DateTime dtCT = System.DateTime.Now;
            ht.Add("CreateTime", dtCT);
            ht.Add("IsTop", 0);
            ht.Add("IsExpertReply", IsExpertReply(iUserID, KindID));

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                strFiled.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()) + "],");
                // An empty string becomes SQL NULL. Every other value is quoted as text after
                // CStrToSqlStr, including numbers, booleans and the DateTime.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("NULL,");
                }
            }
            if (!strFiled.ToString().Equals(""))
            {
                // The trailing comma is cut from both lists. Because four keys were just added,
                // the lists are never empty here.
                sql = sql + strFiled.ToString().Substring(0, strFiled.ToString().Length - 1) + "\n)Values(\n" + strValue.ToString().Substring(0, strValue.ToString().Length - 1) + ")\n";
            }
            // The insert and the counter update run in one transaction batch, so Replys moves
            // together with the new answer row.
            sql = sql + "Update TR_AQ_Question Set Replys=Replys+1 Where ID=" + QID + "\n";

            sql += "Commit Transaction";

            ret = DataSource.Execute(sql, null);

            return ret;
        }


        /// <summary>
        /// Builds the same SQL as Add, step by step.
        /// </summary>
        public ReturnCode Reply(Hashtable ht, Hashtable htItem, long QID, long KindID)
        {
            ReturnCode ret = new ReturnCode();
            StringBuilder strFiled = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            string sql = "Begin Transaction \nInsert Into TR_AQ_Answer\n(";

            long iUserID = long.Parse(HttpContext.Current.Session["UserID"].ToString());
            ht.Add("CreateUserID", iUserID);
            DateTime dtCT = System.DateTime.Now;
            ht.Add("CreateTime", dtCT);
            ht.Add("IsTop", 0);
            ht.Add("IsExpertReply", IsExpertReply(iUserID, KindID));

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                strFiled.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()) + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("NULL,");
                }
            }
            if (!strFiled.ToString().Equals(""))
            {
                sql = sql + strFiled.ToString().Substring(0, strFiled.ToString().Length - 1) + "\n)Values(\n" + strValue.ToString().Substring(0, strValue.ToString().Length - 1) + ")\n";
            }
            sql = sql + "Update TR_AQ_Question Set Replys=Replys+1 Where ID=" + QID + "\n";

            sql += "Commit Transaction";

            ret = DataSource.Execute(sql, null);

            return ret;
        }

        /// <summary>
        /// 是否专家回复
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="ValueID"></param>
        /// <returns></returns>
        public bool IsExpertReply(long UserId, long ValueID)
        {
            // Reads the comma-separated list of expert user IDs stored for this kind. Add and
            // Reply pass their KindID as ValueID.
            string sql = "Select ParamValue From System_ParamValue WITH(NOLOCK) Where ParamTypeID='1040305005' And ParamValueID=" + ValueID;

            DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);

            string Param = null;
            if (dt.Rows.Count > 0)
            {
                Param = dt.Rows[0]["ParamValue"].ToString();
                if (!string.IsNullOrEmpty(Param))
                {
                    // Wrapping the list in commas matches whole IDs only. For "12,345", user 34
                    // looks for ",34," and is not found, while user 345 is found.
                    Param = "," + Param + ",";

                    return Param.IndexOf("," + UserId + ",") >= 0;
                }
                else return false;
            }
            else return false;
        }
        public ReturnCode Del(string IDs, long QID)
        {
            string[] strs = IDs.Split(',');
            // Replys is lowered by the number of comma-separated entries in IDs, so "3,7,9"
            // subtracts 3. Both statements run in one transaction.
            string sql = "Begin Transaction \nDelete From TR_AQ_Answer Where ID IN(" + PublicFuction.FormatIN(IDs) + ") \n" + "Update TR_AQ_Question Set Replys =Replys -" + strs.Length + " Where ID=" + QID + "\nCommit Transaction";
            return DataSource.Execute(sql, null);
        }

        public ReturnCode Top(long QID)
        {
            // The argument is compared with the answer's own ID, not with a question ID.
            string sql = "Update TR_AQ_Answer Set IsTop=1 Where ID = " + QID + "\n";

            return DataSource.Execute(sql, null);
        }

        public DataTable WeekTop(int top)
        {
            DateTime d = System.DateTime.Now;
            // The filter covers the current calendar month, from the first of this month up to the
            // first of the next month. Users are counted by how many pinned answers they wrote,
            // and the most-pinned users come first.
            string sql = "Select " + (top > 0 ? "top " + top : "") + " U.UserName,COUNT(1) [count]\n From TR_AQ_Answer A WITH(NOLOCK) \n Inner join System_Users U WITH(NOLOCK) On A.CreateUserID = U.UserID Where A.IsTop=1 and A.CreateTime>'" + d.ToString("yyyy-MM-01") + "' \n and A.CreateTime <'" + d.AddMonths(1).ToString("yyyy-MM-01") + "'\n group by a.CreateUserID,u.UserName\n having COUNT(1)>0\n order by COUNT(1) desc";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null,dt);
            return dt;

        }
        /// <summary>
        /// Returns the Monday of the current week, keeping the current time of day. Tuesday steps
        /// back 1 day and Sunday steps back 6 days. Monday returns the current time unchanged.
        /// </summary>
        private DateTime weekBegin()
        {
            DateTime date = System.DateTime.Now;
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Friday:
                    date = DateTime.Now;
                    return date.AddDays(-4);
                case DayOfWeek.Monday:
                    return DateTime.Now;
                case DayOfWeek.Saturday:
                    date = DateTime.Now;
                    return date.AddDays(-5);
                case DayOfWeek.Sunday:
                    date = DateTime.Now;
                    return date.AddDays(-6);
                case DayOfWeek.Thursday:
                    date = DateTime.Now;
                    return date.AddDays(-3);
                case DayOfWeek.Tuesday:
                    date = DateTime.Now;
                    return date.AddDays(-1);
                case DayOfWeek.Wednesday:
                    date = DateTime.Now;
                    return date.AddDays(-2);
                default:
                    return DateTime.Now;
            }
        }

    }
}
