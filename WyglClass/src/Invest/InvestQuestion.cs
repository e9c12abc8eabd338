/*
 * Reads and writes survey question rows in CRM_InvestQuestion by building SQL text and passing it
 * to DataSource.Query, DataSource.Execute or DataSource.RunProc. Insert and Update turn each
 * Hashtable entry into a bracketed column name paired with a quoted literal or Null. The delete
 * methods either validate a list of numeric ids, or first check CRM_InvestResult and then remove a
 * question's answers along with the question. The paged queries number rows with row_number over a
 * caller-supplied order and pick one zero-based page. The remaining methods only pass typed
 * parameters to stored procedures, and no state is kept between calls.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;

using BelleRia.Base;
using BelleRia;
using System.Data;

namespace WyglClass.Invest
{
    /// <summary>
    /// 投资调查-题目管理
    /// </summary>
    public class InvestQuestion
    {
        /// <summary>
        /// 插入一条数据
        /// </summary>
        /// <param name="ht">需要插入的数据的Hashtable表达</param>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Names and values are appended in the same pass over the enumerator, so the n-th
            // column always lines up with the n-th value, whatever order the Hashtable yields.
            IDictionaryEnumerator idictEnumerator = ht.GetEnumerator();
            StringBuilder SBfname = new StringBuilder();
            StringBuilder SBfvalue = new StringBuilder();
            StringBuilder SB = new StringBuilder();
            //循环把对应关系描述进去
            while (idictEnumerator.MoveNext())
            {
                // The key has its spaces removed and any ']' doubled, so the name stays inside one
                // pair of brackets. Every name ends with a comma that is cut off when the
                // statement is assembled.
                SBfname.Append("[" + PublicFuction.CStrToSqlStr(idictEnumerator.Key.ToString()).Replace(" ","").Replace("]", "]]") + "],");
                //判断是否为空，为空的使用null
                if (!idictEnumerator.Value.ToString().Equals(""))
                {
                    SBfvalue.Append("'" + PublicFuction.CStrToSqlStr(idictEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    SBfvalue.Append("Null,");
                }
            }
            // With an empty Hashtable nothing is appended, so an empty command string reaches
            // DataSource.Query.
            if (SBfname.Length > 0)
            {
                SB.AppendLine("Insert into CRM_InvestQuestion ");
                SB.AppendLine("(");
                // Substring drops the trailing comma, e.g. "[A],[B]," becomes "[A],[B]". The value
                // list below is trimmed the same way.
                SB.AppendLine(SBfname.ToString().Substring(0, SBfname.ToString().Length - 1));
                SB.AppendLine(")");
                SB.AppendLine("values");
                SB.AppendLine("(");
                SB.AppendLine(SBfvalue.ToString().Substring(0, SBfvalue.ToString().Length - 1));
                SB.AppendLine(")");
                // SCOPE_IDENTITY runs in the same batch as the insert, so it returns the identity
                // value that insert created. It comes back as the first cell of dt.
                SB.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(SB.ToString(), null, dt);

            // If the query returns no row, the out id is 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ht">Hashtable对象</param>
        /// <param name="id">更新的编号</param>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder SB = new StringBuilder();
            IDictionaryEnumerator idictEnumerator = ht.GetEnumerator();
            //数据库更新语句
            SB.AppendLine("Update CRM_InvestQuestion Set");
            // i works only as a first-item flag. The first pair gets no leading comma and i
            // becomes 2, so every later pair is prefixed with ','. For example, keys A and B give
            // "[A]='x',[B]=Null".
            int i = 1;
            while (idictEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    SB.Append(",");
                }
                else
                {
                    i++;
                }
                // Unlike Insert, the key is not passed through CStrToSqlStr and its spaces are
                // kept. Only ']' is doubled.
                SB.Append("[" + idictEnumerator.Key.ToString().Replace("]", "]]") + "]=");

                // The emptiness test trims the value, so a value of only spaces is stored as Null.
                // Any other value is written untrimmed, with each single quote doubled.
                if (!idictEnumerator.Value.ToString().Trim().Equals(""))
                {
                    SB.Append("'" + idictEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    SB.Append("Null");
                }
            }
            //修改编号
            if (SB.Length > 0)
            {
                SB.AppendLine(" where ID=" + id);
            }

            // No parameters are passed, because the whole statement, including the id, is literal
            // text.
            ReturnCode rc = DataSource.Execute(SB.ToString(), null);
            return rc;

        }
        /// <summary>
        /// 删除数据(批量删除)
        /// </summary>
        /// <param name="ids">要删除的编号</param>
        public ReturnCode Delete(string ids)
        {
            // When the id text fails validation, the method returns Code -1 with a format-error
            // summary and runs no SQL.
            ReturnCode rc = new ReturnCode();
            string idList = BuildIdList(ids);
            if (idList == null)
            {
                rc.Code = -1;
                rc.Summary = "编号格式不正确";
                return rc;
            }
            // idList is rebuilt from parsed longs, so only digits, signs and commas reach the IN
            // list.
            rc = DataSource.Execute("Delete from CRM_InvestQuestion where id in(" + idList + ")", null);
            return rc;
        }

        /// <summary>
        /// 将逗号分隔的编号转换为数字列表，格式不正确时返回null
        /// </summary>
        private static string BuildIdList(string ids)
        {
            // A null input is rejected in the same way as a badly formatted one.
            if (ids == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            // The split drops empty entries, so "3,,07" yields "3" and "07". A part made only of
            // spaces is kept, trims to "", fails TryParse, and the whole list is rejected.
            foreach (string part in ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long value;
                if (!long.TryParse(part.Trim(), out value))
                {
                    // One bad part rejects the whole list rather than skipping it, so a partial
                    // delete never happens.
                    return null;
                }
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                // The parsed value is appended, not the original text, so "07" is written as "7"
                // and " 3 " as "3".
                sb.Append(value);
            }
            // Input with no ids at all, such as "" or ",,", gives null, so the caller reports a
            // format error instead of running "in()".
            return sb.Length > 0 ? sb.ToString() : null;
        }
        /// <summary>
        /// 删除数据(单条，连同其答案)
        /// </summary>
        /// <param name="id">要删除的编号</param>
        public ReturnCode Delete(long id)
        {
            // The check result comes from Tables[0] of the DataSet. A row there means at least one
            // CRM_InvestResult record uses this QuestionID.
            ReturnCode rc = new ReturnCode();
            string sql = "select 1 from CRM_InvestResult where QuestionID IN("+id+") ";
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // -9010 is the same code that UpdateOneQuestion maps to its "cannot modify"
                // message for the same situation.
                rc.Code = -9010;
                rc.Summary = "已有客户参加此题目的调查,不能删除";
                return rc;
            }
           
            // Both deletes are sent in one batch, answers first and then the question, so no
            // answer rows are left with this QuestionID once the question is gone.
            rc = DataSource.Execute("delete from CRM_InvestAnswer where QuestionID =" + id 
               + "  Delete from CRM_InvestQuestion where id =" + id, null);
            return rc;
        }
        /// <summary>
        /// 根据条件获取数据
        /// </summary>
        /// <param name="pageSize">页尺寸</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        /// <param name="totalCount">返回符合条件的总记录数</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no order given, the newest IDs come first. The order text is placed directly
            // inside the OVER clause and may use the aliases a, b and c.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*,b.QuestionGroupName,c.InvestItemName,");
            // Each QuestionKind code from 1 to 8 gets a display label. A code outside that range
            // gives NULL, because the CASE has no ELSE.
            sb.AppendLine("         case a.QuestionKind when 1 then '单选' when 2 then '多选' when 3 then '短输入' when 4 then '单选，后缀一个输入' when 5 then '多选，后缀一个输入' when 6 then '长输入' when 7 then '有序多选' when 8 then '组合题型' end  QuestionKindName");
            sb.AppendLine("     from CRM_InvestQuestion a");
            sb.AppendLine("         join CRM_InvestQuestionGroup b on a.QuestionGroupID=b.ID");
            sb.AppendLine("         join CRM_InvestItem c on b.InvestItemID=c.ID");
            // condition is raw SQL appended after "where 1=1", so it must start with a connector
            // such as " and ...".
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20, page 0 covers rows 1–20 and page 2
            // covers rows 41–60.
            sb.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sb.AppendLine("");
            // The second statement counts rows with the same joins and condition but without
            // paging, and its result becomes Tables[1].
            sb.AppendLine("select COUNT(*) from CRM_InvestQuestion a ");
            sb.AppendLine("         join CRM_InvestQuestionGroup b on a.QuestionGroupID=b.ID");
            sb.AppendLine("         join CRM_InvestItem c on b.InvestItemID=c.ID");
            sb.AppendLine("where 1=1 " + condition);

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            // totalCount is the full filtered count, not the number of rows on this page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 根据条件获取数据
        /// </summary>
        /// <param name="pageSize">页尺寸</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // This overload uses the same default order and paging as the one above. It also
            // returns b.InvestItemID, but it omits QuestionKindName and the count.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*,b.QuestionGroupName,b.InvestItemID,c.InvestItemName");
            sb.AppendLine("     from CRM_InvestQuestion a");
            sb.AppendLine("         join CRM_InvestQuestionGroup b on a.QuestionGroupID=b.ID");
            sb.AppendLine("         join CRM_InvestItem c on b.InvestItemID=c.ID");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            sb.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sb.AppendLine("");

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据条件获取数据数量
        /// </summary>
        /// <param name="condition">查询条件</param>

        public int GetByQueryCount(string condition)
        {
            StringBuilder sb = new StringBuilder();
            // The count uses only CRM_InvestQuestion, with no joins. The condition can therefore
            // reference only alias a, and questions whose group or item has no match are still
            // counted, unlike in the joined queries.
            sb.AppendLine("select COUNT(*) from CRM_InvestQuestion a where 1=1 " + condition);

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 根据编号获得详细信息
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>查询记录</returns>
        public DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.* from CRM_InvestQuestion a ");
            // If no question has this id, the returned table has no rows.
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// 投资调查-插入一道题目
        /// </summary>
        /// <param name="investCode">编码</param>
        /// <param name="planName">方案名称</param>
        /// <param name="investItemName">调查项目</param>
        /// <param name="questionGroupName">题目分组</param>
        /// <param name="questionGroupOrderByID">题目分组排序码</param>
        /// <param name="questionName">题目内容</param>
        /// <param name="questionKind">题目类型(1:单选,2:多选,3:自由输入)</param>
        /// <param name="isGotta">必须回答(0:否,1:是)</param>
        /// <param name="minAnswerCount">最少回答个数</param>
        /// <param name="maxAnswerCount">最多回答个数</param>
        /// <param name="answerNames">答案集合，使用||连接</param>
        /// <param name="answerParentID">答案的父亲ID</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode InsertOneQuestion(string investCode, string planName,
            string investItemName, string questionGroupName, int questionGroupOrderByID,
            string questionName, int questionKind, string isGotta, int minAnswerCount,
            int maxAnswerCount, string answerNames, long answerParentID)
        {
            // The insert logic lives in the stored procedure Crm_Invest_InsertOneQuestion. This
            // method only packs the arguments as typed parameters and returns the procedure's
            // ReturnCode.
            ParameterList pl = new ParameterList();

            pl.addParameter("@InvestCode", SqlDbType.VarChar, 4, investCode);
            pl.addParameter("@PlanName", SqlDbType.VarChar, 200, planName);
            pl.addParameter("@InvestItemName", SqlDbType.VarChar, 200, investItemName);
            pl.addParameter("@QuestionGroupName", SqlDbType.VarChar, 200, questionGroupName);
            pl.addParameter("@QuestionGroupOrderByID", SqlDbType.Int, 4, questionGroupOrderByID);
            pl.addParameter("@QuestionName", SqlDbType.VarChar, 200, questionName);
            pl.addParameter("@QuestionKind", SqlDbType.Int, 4, questionKind);
            pl.addParameter("@IsGotta", SqlDbType.Char, 1, isGotta);
            pl.addParameter("@MinAnswerCount", SqlDbType.Int, 4, minAnswerCount);
            pl.addParameter("@MaxAnswerCount", SqlDbType.Int, 4, maxAnswerCount);
            pl.addParameter("@AnswerNames", SqlDbType.VarChar, 2000, answerNames);
            // answerParentID goes as a BigInt, matching the long ids used by the other methods.
            pl.addParameter("@AnswerParentID", SqlDbType.BigInt, 8, answerParentID);
            ReturnCode rc = DataSource.RunProc("Crm_Invest_InsertOneQuestion", pl);
            return rc;
        }

        /// <summary>
        /// 投资调查-插入一道组合题
        /// </summary>
        /// <param name="investPlanID">方案ID</param>
        /// <param name="investItemName">调查项目名称</param>
        /// <param name="questionGroupName">问题分组名称</param>
        /// <param name="questionGroupOrderByID">问题分组排序ID</param>
        /// <param name="questionName">问题名称</param>
        /// <param name="questionKind">问题分类</param>
        /// <param name="isGotta">必须回答</param>
        /// <param name="minAnswerCount">最少回答个数</param>
        /// <param name="maxAnswerCount">最多回答个数</param>
        /// <param name="answerSaveStr">答案保存字符串()</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode InsertOneQuestionComplex(long investPlanID,
            string investItemName, string questionGroupName, int questionGroupOrderByID,
            string questionName, int questionKind, string isGotta, int minAnswerCount,
            int maxAnswerCount, string answerSaveStr)
        {
            ParameterList pl = new ParameterList();

            // This procedure takes the plan as a numeric id, where InsertOneQuestion takes an
            // invest code and a plan name.
            pl.addParameter("@InvestPlanID", SqlDbType.BigInt, 8, investPlanID);
            pl.addParameter("@InvestItemName", SqlDbType.VarChar, 200, investItemName);
            pl.addParameter("@QuestionGroupName", SqlDbType.VarChar, 200, questionGroupName);
            pl.addParameter("@QuestionGroupOrderByID", SqlDbType.Int, 4, questionGroupOrderByID);
            pl.addParameter("@QuestionName", SqlDbType.VarChar, 200, questionName);
            pl.addParameter("@QuestionKind", SqlDbType.Int, 4, questionKind);
            pl.addParameter("@IsGotta", SqlDbType.Char, 1, isGotta);
            pl.addParameter("@MinAnswerCount", SqlDbType.Int, 4, minAnswerCount);
            pl.addParameter("@MaxAnswerCount", SqlDbType.Int, 4, maxAnswerCount);
            // The answer string is passed with size -1 rather than a fixed length like the other
            // text parameters.
            pl.addParameter("@AnswerSaveStr", SqlDbType.VarChar, -1, answerSaveStr);
            ReturnCode rc = DataSource.RunProc("Crm_Invest_InsertOneQuestionComplex", pl);
            return rc;
        }

        /// <summary>
        /// 投资调查-修改一道题目
        /// </summary>
        /// <param name="questionID">问题ID</param>
        /// <param name="isGotta">是否必须回答</param>
        /// <param name="updateStr">更新描述字符串</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode UpdateOneQuestion(long questionID, string isGotta, string updateStr)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@QuestionID", SqlDbType.BigInt, 8, questionID);
            pl.addParameter("@IsGotta", SqlDbType.Char, 1, isGotta);
            // updateStr is the only parameter sent as NVarChar, again with size -1.
            pl.addParameter("@UpdateStr", SqlDbType.NVarChar, -1, updateStr);
            ReturnCode rc = DataSource.RunProc("Crm_Invest_UpdateOneQuestion", pl);
            // The procedure reports -9010 when the question is already in use. Only that code gets
            // its summary replaced, and every other result passes through unchanged.
            if (rc.Code == -9010)
            {
                rc.Summary = "已有客户参加此题目的调查，不能修改";
            }
            return rc;
        }

        /// <summary>
        /// 投资调查-重设组合题型的第一个选项的父亲ID
        /// </summary>
        /// <param name="questionID">问题ID</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode SetFirstAnswerParent(long questionID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@QuestionID", SqlDbType.BigInt, 8, questionID);
            // Only the question id is sent. Choosing and resetting the first answer's parent
            // happens inside Crm_Invest_SetFirstAnswerParent.
            ReturnCode rc = DataSource.RunProc("Crm_Invest_SetFirstAnswerParent", pl);
            return rc;
        }
       

    }
}
