/*
 * Reads and writes SR_Material rows through SQL strings, and passes the table name to its
 * BusinessBase constructor. Query returns every material matching a caller's condition, with each
 * decimal digit of Amount split into its own column. Add and Edit build INSERT and UPDATE
 * statements from a Hashtable of column/value pairs and wrap each in an explicit transaction. Del
 * removes the rows matched by a condition. Add reads UserID from the current HTTP session, so it
 * needs one.
 */
using System;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Web;
using System.Collections;

namespace ServiceLib
{
    public class Material : BusinessBase
    {
        #region "Construction"
        public Material()
            : base("SR_Material")
        { }
        #endregion

        #region "Query"


        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Each AmountN column pulls out one digit of Amount. For 1234.56, Amount1000 is
            // floor(1.23456 - floor(0.123456)*10) = 1, then Amount100 = 2, Amount10 = 3, Amount1 =
            // 4, Amount_10 = 5 and Amount_100 = 6. Place columns above the amount's size are null,
            // so leading zeros come out blank. The two fraction columns are null only when Amount
            // is 0.
            string strSQL = " Select A.*,\n" +
                            "	Case When A.Amount>=1000000 Then Convert(int,Floor(A.Amount/1000000-Floor(A.Amount/10000000)*10))	Else null End As Amount1000000,\n" +
                            "	Case When A.Amount>=100000 Then Convert(int,Floor(A.Amount/100000-Floor(A.Amount/1000000)*10)) Else null End As Amount100000, \n" +
                            "	Case When A.Amount>=10000 Then Convert(int,Floor(A.Amount/10000-Floor(A.Amount/100000)*10))	Else null End As Amount10000, \n" +
                            "	Case When A.Amount>=1000 Then Convert(int,Floor(A.Amount/1000-Floor(A.Amount/10000)*10))	Else null End As Amount1000,\n" +
                            "	Case When A.Amount>=100 Then Convert(int,Floor(A.Amount/100-Floor(A.Amount/1000)*10))	Else null End As Amount100,\n" +
                            "	Case When A.Amount>=10 Then Convert(int,Floor(A.Amount/10-Floor(A.Amount/100)*10))  Else null End As Amount10, \n" +
                            "	Case When A.Amount>=1 Then  Convert(int,Floor(A.Amount-Floor(A.Amount/10)*10)) Else null End As Amount1,\n" +
                            "	Case When A.Amount<>0 Then  Convert(int,Floor(A.Amount*10-Floor(A.Amount)*10)) Else null End As Amount_10,\n" +
                            "	Case When A.Amount<>0 Then  Convert(int,Floor(A.Amount*100-Floor(A.Amount*10)*10)) Else null End As Amount_100--,\n" +
                            " From [SR_Material] A  WITH(NOLOCK) \n" +
                            " Where 1=1 \n";
            // Condition follows Where 1=1, so it must start with And. A null condition returns all
            // rows ordered by ID.
            if (Condition != null) strSQL += Condition;
            strSQL += " Order By A.ID \n";

            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }

        #endregion

        #region"业务操作"

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            StringBuilder StrKey = new StringBuilder();
            StringBuilder StrValue = new StringBuilder();
            string Sql = "Begin Transaction \nInsert Into SR_Material\n(";

            // CreateUserID is added to the caller's own Hashtable before the columns are built.
            // Hashtable.Add throws if the caller already supplied that key.
            ht.Add("CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Empty values become NULL, and the other values are quoted after CStrToSqlStr.
                // Each entry ends in a comma that is trimmed below.
                StrKey.Append("[" + PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace("]", "]]") + "],");
                if (!enumerator.Value.ToString().Equals(""))
                { StrValue.Append("'" + PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',"); }
                else { StrValue.Append("NULL,"); }
            }
            // StrKey always holds at least CreateUserID at this point, so the Insert body is
            // always built.
            if (!StrKey.ToString().Equals(""))
            {
                Sql += StrKey.ToString().Substring(0, StrKey.ToString().Length - 1);
                Sql += "\n)Values(\n";
                Sql += StrValue.ToString().Substring(0, StrValue.ToString().Length - 1);
                Sql += ")\n";
            }

            Sql += "Commit Transaction";
            rc = DataSource.Execute(Sql, null);
            return rc;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="ht">键值</param>
        /// <param name="ID">ID</param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht, long ID)
        {
            StringBuilder StrValue = new StringBuilder();
            // Whitespace-only values become Null, and the other values are quoted with their
            // single quotes doubled.
            string Sql = "Begin Transaction \nUpdate SR_Material Set ";
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            while (enumerator.MoveNext())
            {
                StrValue.Append("\n [" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!enumerator.Value.ToString().Trim().Equals(""))
                    StrValue.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "',");
                else
                    StrValue.Append("Null,");
            }
            // With an empty Hashtable neither a SET list nor a WHERE clause is added, and the
            // batch keeps only "Update SR_Material Set" between the transaction statements.
            if (!StrValue.ToString().Equals(""))
            {
                Sql += StrValue.ToString().Substring(0, StrValue.ToString().Length - 1);
                Sql += " \n Where ID=" + ID + " \n";
            }
            Sql += "Commit Transaction";
            ReturnCode rc = DataSource.Execute(Sql, null);

            return rc;
        }

        /// <summary>
        /// 根据条件删除
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public ReturnCode Del(string Condition)
        {
            // Condition should begin with And. A null or empty condition leaves only Where 1=1,
            // which matches every row.
            string strSQL = " Delete SR_Material Where 1=1 \n" + Condition;
            return DataSource.Execute(strSQL, null);
        }
        #endregion
    }
}
