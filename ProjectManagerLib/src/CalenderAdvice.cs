/*
 * Reads and writes per-user calendar advice rows in Project_CalenderAdvice and companion rows in
 * Project_CalenderOtherInfo by building SQL text and running it through DataSource. Queries join
 * each row to its owner, the advice creator, the owner's department and a parameter-value name,
 * then append a filter supplied by the caller. Updates and inserts take a Hashtable that maps
 * column name to value, so every key must be a real column name. Updates also need a "UserID" key,
 * which limits the change to that user's rows. Deletion takes a comma-separated list of numeric
 * IDs.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ProjectManagerLib
{
    public class CalenderAdvice : BusinessBase
    {
        /// <summary>
        /// Passes only the table name to BusinessBase; every method below writes its own SQL and
        /// calls DataSource directly instead of using the base's parameter submit.
        /// </summary>
        public CalenderAdvice() : base("Project_CalenderAdvice") { }

        #region 查询
        /// <summary>
        /// Conditon is appended right after "Where 1=1", so it has to begin with a connective such
        /// as "And ..."; null adds no filter. Rows come back ordered by A.ID. The two user joins
        /// differ: U is the row's owner (UserID) and U1 is its creator (CreateUserID), exposed as
        /// AdviceUserName.
        /// </summary>
        public DataTable Query(string Conditon)
        {
            string strSql = @" Select A.* ,U.UserName,U1.UserName As AdviceUserName,D.DepartmentName,D.AncestorName,f.ParamValueName As BusinessName  
 From Project_CalenderAdvice A  WITH(NOLOCK)  Left Join System_Users U  WITH(NOLOCK) On A.UserID=U.UserID 
 Left Join System_Users U1  WITH(NOLOCK) On A.CreateUserID=U1.UserID 
 Left Join System_Department D  WITH(NOLOCK) On U.DepartmentID=D.DepartmentID 
 left join system_paramvalue f  WITH(NOLOCK) on U.Business = f.paramvalue and f.paramtypeid = '10400501' 
 Where 1=1 \n";
            if (Conditon != null)
                strSql += Conditon;
            strSql += " Order By A.ID  ";
            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            return table;
        }

        /// <summary>
        /// Follows the same pattern as Query for Project_CalenderOtherInfo, but without the creator
        /// join or the business-name join.
        /// </summary>
        public DataTable QueryOtherInfo(string Conditon)
        {
            string strSql = @" Select A.* ,U.UserName,D.DepartmentName,D.AncestorName 
 From Project_CalenderOtherInfo A WITH(NOLOCK)  Left Join System_Users U  WITH(NOLOCK) On A.UserID=U.UserID 
 Left Join System_Department D  WITH(NOLOCK) On U.DepartmentID=D.DepartmentID 
 Where 1=1 \n";
            if (Conditon != null)
                strSql += Conditon;
            strSql += " Order By A.ID  ";
            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            return table;
        }
        #endregion
        #region 更新
        /// <summary>
        /// Sets every key of ht as a column on the advice rows of ht["UserID"] whose [DateTime]
        /// falls on the same calendar day as Date. The time of day on either side is ignored,
        /// because DateDiff with d counts day boundaries. A null or empty table does nothing, and a
        /// missing "UserID" key makes ht["UserID"].ToString() throw.
        /// </summary>
        public void Update(Hashtable ht, DateTime Date)
        {
            if (ht == null || ht.Count == 0)
            {
                return;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" Declare @T int 
Update Project_CalenderAdvice set 
");
            IDictionaryEnumerator it = ht.GetEnumerator();
            while (it.MoveNext())
            {
                // Each pair is written as col='value', so every value is sent as a string literal
                // and SQL Server converts it to the column type. Hashtable order is unspecified,
                // but the order of a SET list does not matter.
                strSql.Append(it.Key + "='" + PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
            }
            // The dummy assignment @T=1 closes the SET list and absorbs the trailing comma left by
            // the loop; without it the statement would end in ",Where" and fail to parse.
            strSql.Append(" @T=1 Where DateDiff(d,[DateTime],'" + Date.ToString("yyyy-MM-dd") + "')=0  And UserID='" + PublicFuction.CStrToSqlStr(ht["UserID"].ToString()) + "' \n");
            DataSource.Execute(strSql.ToString(), null);
        }
        /// <summary>
        /// Works like Update but targets one row by ID, and still requires that row to belong to
        /// ht["UserID"]; if it doesn't, no row changes and nothing reports it.
        /// </summary>
        public void EditAdvice(Hashtable ht, long ID)
        {
            if (ht == null || ht.Count == 0)
            {
                return;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" Declare @T int 
Update Project_CalenderAdvice set 
");
            IDictionaryEnumerator it = ht.GetEnumerator();
            while (it.MoveNext())
            {
                strSql.Append(it.Key + "='" + PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
            }

            strSql.Append(" @T=1 Where ID=" + ID + " And UserID='" + PublicFuction.CStrToSqlStr(ht["UserID"].ToString()) + "' \n");
            DataSource.Execute(strSql.ToString(), null);
        }

        /// <summary>
        /// Builds one INSERT from ht and adds "Select SCOPE_IDENTITY()" in the same batch, so the
        /// new identity value comes back as the first cell of the result. For ht = {Title:"a",
        /// Note:""} the statement is ([Title],[Note]) Values('a',NULL). The order follows Hashtable
        /// enumeration, and columns stay aligned with values because both lists are built in the
        /// same pass.
        /// </summary>
        public ReturnCode Add(Hashtable ht, out long ID)
        {
            ReturnCode rtn = new ReturnCode();
            StringBuilder strSql_l = new StringBuilder();
            StringBuilder strSql_v = new StringBuilder();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Insert Into Project_CalenderAdvice\n(");
            IDictionaryEnumerator it = ht.GetEnumerator();
            while (it.MoveNext())
            {
                strSql_l.Append("[" + PublicFuction.CStrToSqlStr(it.Key.ToString()) + "],");
                // An empty string becomes SQL NULL rather than ''.
                if (!it.Value.ToString().Equals(""))
                {
                    strSql_v.Append("'" + PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
                }
                else
                {
                    strSql_v.Append("NULL,");
                }
            }
            if (!strSql_l.ToString().Equals(""))
            {
                // Substring drops the final comma from both the column list and the value list.
                strSql.Append(strSql_l.ToString().Substring(0, strSql_l.ToString().Length - 1) + "\n)Values(\n" + strSql_v.ToString().Substring(0, strSql_v.ToString().Length - 1) + ")\n");
            }
            strSql.Append("Select SCOPE_IDENTITY() \n");
            DataTable table = new DataTable();
            rtn = DataSource.Query(strSql.ToString(), null, table);
            // With no result row ID is 0; otherwise it is the identity converted through
            // CNullToInt64. The query's ReturnCode is returned in both cases.
            if (table.Rows.Count > 0)
            {
                ID = PublicFuction.CNullToInt64(table.Rows[0][0]);
            }
            else
            {
                ID = 0;
            }
            return rtn;
        }


        /// <summary>
        /// Uses the same insert-and-return-identity flow as Add, against Project_CalenderOtherInfo.
        /// </summary>
        public ReturnCode AddOtherInfo(Hashtable ht, out long ID)
        {
            ReturnCode rtn = new ReturnCode();
            StringBuilder strSql_l = new StringBuilder();
            StringBuilder strSql_v = new StringBuilder();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Insert Into Project_CalenderOtherInfo\n(");
            IDictionaryEnumerator it = ht.GetEnumerator();
            while (it.MoveNext())
            {
                strSql_l.Append("[" + PublicFuction.CStrToSqlStr(it.Key.ToString()) + "],");
                if (!it.Value.ToString().Equals(""))
                {
                    strSql_v.Append("'" + PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
                }
                else
                {
                    strSql_v.Append("NULL,");
                }
            }
            if (!strSql_l.ToString().Equals(""))
            {
                strSql.Append(strSql_l.ToString().Substring(0, strSql_l.ToString().Length - 1) + "\n)Values(\n" + strSql_v.ToString().Substring(0, strSql_v.ToString().Length - 1) + ")\n");
            }
            strSql.Append("Select SCOPE_IDENTITY() \n");
            DataTable table = new DataTable();
            rtn = DataSource.Query(strSql.ToString(), null, table);
            if (table.Rows.Count > 0)
            {
                ID = PublicFuction.CNullToInt64(table.Rows[0][0]);
            }
            else
            {
                ID = 0;
            }
            return rtn;
        }

        /// <summary>
        /// Works like EditAdvice for Project_CalenderOtherInfo: the row is chosen by ID and must
        /// also match ht["UserID"].
        /// </summary>
        public void EditOtherInfo(Hashtable ht, long ID)
        {
            if (ht == null || ht.Count == 0)
            {
                return;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@" Declare @T int 
Update Project_CalenderOtherInfo set 
");
            IDictionaryEnumerator it = ht.GetEnumerator();
            while (it.MoveNext())
            {
                strSql.Append(it.Key + "='" + PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
            }

            strSql.Append(" @T=1 Where ID=" + ID + " And UserID='" + PublicFuction.CStrToSqlStr(ht["UserID"].ToString()) + "' \n");
            DataSource.Execute(strSql.ToString(), null);
        }
        #endregion
        #region 删除
        /// <summary>
        /// Accepts input such as "3, '7',x". Each part is trimmed of spaces and single quotes and
        /// kept only if it parses as a long, which gives "3,7". If nothing survives (null, empty or
        /// all invalid), the list becomes NULL, and "ID IN(NULL)" matches no row, so nothing is
        /// deleted.
        /// </summary>
        public ReturnCode Del(string ID)
        {
            StringBuilder idList = new StringBuilder();
            if (ID != null)
            {
                foreach (string part in ID.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim().Trim('\''), out value))
                    {
                        if (idList.Length > 0)
                            idList.Append(",");
                        idList.Append(value);
                    }
                }
            }
            if (idList.Length == 0)
                idList.Append("NULL");
            String strSql = @"Delete Project_CalenderAdvice Where ID IN(" + idList.ToString() + @") 
";
            return DataSource.Execute(strSql.ToString(), null);
        }

        #endregion
    }
}
