/*
 * Data access for the CRM_InvestAnswer table, plus two detail queries over survey results. Insert
 * and Update build SQL text from a Hashtable that maps column names to values, turning empty
 * values into Null. The Delete overloads, Get and the paging queries splice numbers or
 * caller-supplied condition and ordering text into statements. The link-detail queries pass
 * question and answer IDs as parameters instead. All calls go through BelleRia.DataSource, and
 * page numbers are zero-based.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;

namespace WyglClass.Invest
{
    /// <summary>
    /// 答案数据访问接口
    /// </summary>
    public class InvestAnswer
    {
        /// <summary>
        /// 添加答案
        /// </summary>
        public BelleRia.Base.ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values are appended in the same pass, so the column list and the value list
            // stay aligned even though Hashtable order is unspecified.
            IDictionaryEnumerator ide = ht.GetEnumerator();

            StringBuilder strSubInsert = new StringBuilder();
            StringBuilder strKeys = new StringBuilder();
            StringBuilder strValues = new StringBuilder();
            while (ide.MoveNext())
            {
                // Spaces are removed from the column name and any "]" is doubled so the name fits
                // inside the brackets.
                strKeys.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string becomes Null here; a value made only of spaces is
                // inserted as quoted text, unlike Update, which trims first.
                if (!ide.Value.ToString().Equals(""))
                {
                    strValues.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }
            // Both lists end with a trailing comma, which the Substring calls below drop; when the
            // Hashtable has no keys, no statement is built.
            if (strKeys.Length > 0)
            {
                strSubInsert.AppendLine("Insert into CRM_InvestAnswer ");
                strSubInsert.AppendLine("(");
                strSubInsert.AppendLine(strKeys.ToString().Substring(0, strKeys.ToString().Length - 1));
                strSubInsert.AppendLine(")");
                strSubInsert.AppendLine("values");
                strSubInsert.AppendLine("(");
                strSubInsert.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSubInsert.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity created by this insert,
                // which is read back from the first cell into id.
                strSubInsert.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.Query(strSubInsert.ToString(), null, dt);
            id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }
        /// <summary>
        /// 更新答案
        /// </summary>
        public BelleRia.Base.ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSQL = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            strSQL.AppendLine("Update CRM_InvestAnswer Set");
            int I = 1;
            while (ide.MoveNext())
            {
                if (I > 1)
                {
                    strSQL.Append(",");
                }
                else
                {
                    I += 1;
                }
                strSQL.Append("[" + ide.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty after trimming become Null; other values are wrapped in
                // single quotes, with any single quote inside doubled.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    strSQL.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSQL.Append("Null");
                }
            }
            // The Update header already makes the builder non-empty, so the ID filter is appended
            // in every case.
            if (strSQL.Length > 0)
            {
                strSQL.AppendLine(" where ID=" + id);
            }
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.Execute(strSQL.ToString(), null);
            return rc;
        }
        /// <summary>
        /// 批量删除ids
        /// </summary>
        public BelleRia.Base.ReturnCode Delete(string ids)
        {
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            StringBuilder idList = new StringBuilder();
            // A null ids string counts as empty. Each item is stripped of surrounding spaces and
            // single quotes and kept only if it parses as a long: "1, '2',x" becomes "1,2".
            foreach (string item in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(item.Trim().Trim('\'').Trim(), out value))
                {
                    if (idList.Length > 0)
                    {
                        idList.Append(",");
                    }
                    idList.Append(value);
                }
            }
            // With no valid ID, a default ReturnCode is returned and the database is not touched.
            if (idList.Length == 0)
            {
                return rc;
            }
            // Every ID in the list is a parsed long, so the IN list holds only digits and commas.
            rc = BelleRia.DataSource.Execute("Delete from CRM_InvestAnswer where id in(" + idList.ToString() + ")", null);
            return rc;
        }
        /// <summary>
        /// 删除id
        /// </summary>
        public BelleRia.Base.ReturnCode Delete(long id)
        {
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            rc = BelleRia.DataSource.Execute("Delete from CRM_InvestAnswer where id =" +
                id, null);
            return rc;
        }
        /// <summary>
        /// 按当前页与条件获取答案列表
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // condition is appended after "where 1=1 ", so a non-empty condition has to begin with
            // a connector such as "And". orderby is inserted into the row_number window as given.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;        //默认排序
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("select * from ");
            strSQL.AppendLine("(");
            strSQL.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strSQL.AppendLine("         a.*");
            strSQL.AppendLine("     from CRM_InvestAnswer a");
            strSQL.AppendLine("     where 1=1 " + condition);
            strSQL.AppendLine(") mail");
            // currentPage is zero-based: pageSize 10 and currentPage 2 select rowIndex 21 to 30.
            strSQL.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSQL.AppendLine("");
            // A second statement in the same batch counts all matching rows with the same
            // condition; its result arrives as Tables[1] and fills totalCount.
            strSQL.AppendLine("select COUNT(*) from CRM_InvestAnswer a where 1=1 " + condition);
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(strSQL.ToString(), ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 按当前页与条件获取答案列表
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Same page query as the overload above but without the count statement, so only one
            // result table comes back.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;        //默认排序
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("select * from ");
            strSQL.AppendLine("(");
            strSQL.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strSQL.AppendLine("         a.*");
            strSQL.AppendLine("     from CRM_InvestAnswer a");
            strSQL.AppendLine("     where 1=1 " + condition);
            strSQL.AppendLine(") mail");
            strSQL.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSQL.AppendLine("");
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(strSQL.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 按条件获取答案总数
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            StringBuilder strSQL = new StringBuilder();
            // Uses the same alias a and "where 1=1 " prefix as GetByQuery, so a condition written
            // for the page query gives the matching total here.
            strSQL.AppendLine("select COUNT(*) from CRM_InvestAnswer a where 1=1 " + condition);
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(strSQL.ToString(), ds);
            return BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 获取答案 by id
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("select a.* from CRM_InvestAnswer a ");
            // id is a long, so only digits reach the statement; an unknown id returns an empty
            // table.
            strSQL.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 调查详情的明细联动查询
        /// </summary>
        public DataTable GetLinkDetail(string QuestionID, string AnswerID)
        {
            // Left joins keep result rows that have no matching user, department, question or
            // answer. ISNULL keeps FullName from becoming null: a missing department yields "->"
            // followed by the user name.
            string strSQL = @"SELECT ISNULL(C.AncestorName,'')+'->'+ISNULL(B.UserName,'') AS FullName,D.QuestionName,E.AnswerName,A.AnswerValue
                        FROM CRM_InvestResult A
                        LEFT JOIN System_Users B ON A.RowID=B.UserID
                        LEFT JOIN System_Department C ON B.DepartmentID=C.DepartmentID
                        LEFT JOIN CRM_InvestQuestion D ON A.QuestionID=D.ID
                        LEFT JOIN CRM_InvestAnswer E ON A.QuestionID=E.QuestionID AND A.AnswerID=E.ID
                        WHERE A.QuestionID=@QuestionID AND A.AnswerID=@AnswerID";
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@QuestionID", SqlDbType.VarChar, 50, QuestionID);
            pl.addParameter("@AnswerID", SqlDbType.VarChar, 50, AnswerID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSQL, pl, dt);
            return dt;
        }
        /// <summary>
        /// 按对象查询调查结果明细的明细联动
        /// </summary>
        public DataTable GetLinkDetailByTarget(string InvestPlanID, string QuestionID, string AnswerID)
        {
            string strSQL = string.Empty;
            // Reads the plan's InvestTarget to decide which table supplies the names in FullName.
            string strTarget = "select InvestTarget from CRM_InvestPlan where ID=@InvestPlanID";
            BelleRia.Base.ParameterList plTarget = new BelleRia.Base.ParameterList();
            plTarget.addParameter("@InvestPlanID", SqlDbType.VarChar, 50, InvestPlanID);
            DataTable dtTarget = new DataTable();
            BelleRia.DataSource.Query(strTarget, plTarget, dtTarget);
            // Only a found plan whose InvestTarget text is "0" uses Register_Member names. A
            // missing plan or any other value falls to the user-and-department query, which is the
            // same one GetLinkDetail runs.
            if (dtTarget.Rows.Count > 0 && dtTarget.Rows[0][0].ToString().Equals("0"))
            {
                strSQL = @"SELECT B.MemberName AS FullName,D.QuestionName,E.AnswerName,A.AnswerValue
                        FROM CRM_InvestResult A
                        LEFT JOIN Register_Member B ON A.RowID=B.ID
                        LEFT JOIN CRM_InvestQuestion D ON A.QuestionID=D.ID
                        LEFT JOIN CRM_InvestAnswer E ON A.QuestionID=E.QuestionID AND A.AnswerID=E.ID
                        WHERE A.QuestionID=@QuestionID AND A.AnswerID=@AnswerID";
            }
            else
            {
                strSQL = @"SELECT ISNULL(C.AncestorName,'')+'->'+ISNULL(B.UserName,'') AS FullName,D.QuestionName,E.AnswerName,A.AnswerValue
                        FROM CRM_InvestResult A
                        LEFT JOIN System_Users B ON A.RowID=B.UserID
                        LEFT JOIN System_Department C ON B.DepartmentID=C.DepartmentID
                        LEFT JOIN CRM_InvestQuestion D ON A.QuestionID=D.ID
                        LEFT JOIN CRM_InvestAnswer E ON A.QuestionID=E.QuestionID AND A.AnswerID=E.ID
                        WHERE A.QuestionID=@QuestionID AND A.AnswerID=@AnswerID";
            }
            // Both query variants use these two parameters, which are added after the SQL text has
            // been chosen.
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@QuestionID", SqlDbType.VarChar, 50, QuestionID);
            pl.addParameter("@AnswerID", SqlDbType.VarChar, 50, AnswerID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSQL, pl, dt);
            return dt;
        }
    }
}
