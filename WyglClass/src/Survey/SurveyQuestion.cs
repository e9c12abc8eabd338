/*
 * Reads and writes survey question rows in Quality_SurveyQuestion through DataSource, either by
 * building SQL text directly or by passing parameter lists to stored procedures. The generic
 * insert and update take a Hashtable that maps column names to values, and both turn empty strings
 * into NULL. The paged queries join each question to its group and survey item and select a page
 * by row_number. Deleting a single ID first checks Quality_SurveyResult and returns code -9010
 * when results exist; the stored-procedure updates give the same code a matching message. The
 * class has no fields, and the procedure wrappers add the current user from SystemUsers.UserID.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Survey
{
    /// <summary>
    /// 题目相关的接口
    /// </summary>
    public class SurveyQuestion
    {
        
        #region 插入信息
        /// <summary>
        /// 表单类-插入题目信息
        /// </summary>
        /// <param name="ht">哈西表</param>
        /// <param name="id">新增题目信息的ID</param>
        /// <returns></returns>
        public ReturnCode InsertSurveyQuestion(Hashtable ht, out long id)
        {
            // Columns and values are built in one pass over the same enumerator, so even though
            // Hashtable order is unspecified, the nth column always lines up with the nth value.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder sqlInsert = new StringBuilder();
            StringBuilder sqlInsertTag = new StringBuilder();
            StringBuilder sqlInsertValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // Keys go through CStrToSqlStr and have every space removed before they are
                // bracketed; each entry leaves a trailing comma that is cut off when the statement
                // is assembled.
                sqlInsertTag.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                // Every value must be non-null because ToString is called on it; an empty string
                // is how a caller stores NULL. Unlike the update, this check does not trim, so
                // whitespace-only values are kept as quoted text.
                if ((!myEnumerator.Value.ToString().Equals("")))
                {
                    sqlInsertValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sqlInsertValue.Append("Null,");
                }
            }
            // With an empty table nothing is appended, so sqlInsert stays empty and that empty
            // text is what reaches Query.
            if (sqlInsertTag.Length > 0)
            {
                sqlInsert.AppendLine("Insert Into Quality_SurveyQuestion ");
                sqlInsert.AppendLine("(");
                // Substring drops the last character, the trailing comma; for example "[A],[B],"
                // becomes "[A],[B]".
                sqlInsert.AppendLine(sqlInsertTag.ToString().Substring(0, sqlInsertTag.ToString().Length - 1));
                sqlInsert.AppendLine(")");
                sqlInsert.AppendLine("values");
                sqlInsert.AppendLine("(");
                sqlInsert.AppendLine(sqlInsertValue.ToString().Substring(0, sqlInsertValue.ToString().Length - 1));
                sqlInsert.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity value this insert created,
                // which comes back as the single cell of dtNewID.
                sqlInsert.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dtNewID = new DataTable();
            ReturnCode returnCode = DataSource.Query(sqlInsert.ToString(), null, dtNewID);
            // id falls back to 0 when no row came back; Query's return code is passed through
            // unchanged.
            id = dtNewID.Rows.Count > 0 ? PublicFuction.CNullToInt64(dtNewID.Rows[0][0]) : 0;
            return returnCode;
        }
        #endregion

        #region 更新题目的信息
        /// <summary>
        /// 表单类-更新题目的信息
        /// </summary>
        /// <param name="ht">哈西表</param>
        /// <param name="id">题目的ID</param>
        /// <returns></returns>
        public ReturnCode UpdateSurveyQuestion(Hashtable ht, long id)
        {
            StringBuilder sqlUpdate = new StringBuilder();
            IDictionaryEnumerator myEnumerator;
            myEnumerator = ht.GetEnumerator();
            sqlUpdate.AppendLine("Update Quality_SurveyQuestion Set");
            // id2 is only a first-item flag. The first pair gets no leading comma and raises it to
            // 2, so every later pair is prefixed with a comma, giving [A]=..,[B]=..
            int id2 = 1;
            //拼接需要修改的字段和值
            while (myEnumerator.MoveNext())
            {
                if (id2 > 1) sqlUpdate.Append(",");
                else id2++;
                // Keys are bracketed as given, without the space stripping or CStrToSqlStr used by
                // the insert.
                sqlUpdate.Append("[" + myEnumerator.Key.ToString() + "]=");
                // Values that are empty after trimming become NULL. Other values are quoted with
                // each single quote doubled, so O'Neil is written as 'O''Neil'.
                if ((!myEnumerator.Value.ToString().Trim().Equals("")))
                {
                    sqlUpdate.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sqlUpdate.Append("Null");
                }
            }
            //设置修改的约束条件
            if (sqlUpdate.Length > 0)
            {
                // The WHERE clause limits the statement to the row whose ID is the id argument.
                sqlUpdate.AppendLine(" Where ID=" + id);
            }
            ReturnCode returnCode = DataSource.Execute(sqlUpdate.ToString(), null);
            return returnCode;

        }
        #endregion

        #region 删除题目的信息
        /// <summary>
        /// 表单类-删除题目信息
        /// </summary>
        /// <param name="ids">题目信息的ID</param>
        /// <returns></returns>
        public ReturnCode DeleteSurveyQuestion(string ids)
        {
            ReturnCode returnCode = new ReturnCode();
            ParameterList paramList = new ParameterList();
            StringBuilder inList = new StringBuilder();
            // ids is a comma-separated list. Null counts as empty and blank entries are dropped,
            // so "5, 7,,9" yields three IDs, each trimmed before use.
            string[] idArray = (ids ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < idArray.Length; i++)
            {
                if (inList.Length > 0) inList.Append(",");
                // Each ID gets its own numbered parameter (@ID0, @ID1, ...) bound as BigInt, so
                // the IN list holds placeholders rather than the raw text.
                inList.Append("@ID" + i);
                paramList.addParameter("@ID" + i, SqlDbType.BigInt, 8, idArray[i].Trim());
            }
            // Unlike the single-ID overload, this removes only question rows: it neither checks
            // Quality_SurveyResult nor touches Quality_SurveyAnswer.
            returnCode = DataSource.Execute("Delete From Quality_SurveyQuestion Where id in(" + inList.ToString() + ")", paramList);
            return returnCode;

        }
        #endregion

        #region 删除题目
        /// <summary>
        /// Deletes one question together with its answers, but only when no row in
        /// Quality_SurveyResult refers to it.
        /// </summary>
        public ReturnCode DeleteSurveyQuestion(long id)
        {
            ReturnCode returnCode = new ReturnCode();

            // Any matching row at all blocks the delete, and only the row count is read. NOLOCK
            // lets the check read without taking shared locks.
            string sqlSelect = "select 1 from Quality_SurveyResult WITH(NOLOCK) where QuestionID IN(" + id + ") ";
            System.Data.DataSet dsResult = new System.Data.DataSet();
            DataSource.Query(sqlSelect, dsResult);
            if (dsResult.Tables[0].Rows.Count > 0)
            {
                // -9010 is also the code the two UpdateOne methods look for. The summary says
                // customers have already taken part in the survey for this question, so it cannot
                // be deleted.
                returnCode.Code = -9010;
                returnCode.Summary = "已有客户参加此题目的调查,不能删除";
                return returnCode;
            }


            // Both statements go in one batch, and the question's answers are deleted before the
            // question row itself.
            string sql = "Delete From Quality_SurveyAnswer Where QuestionID =" + id +
                                "  Delete from Quality_SurveyQuestion Where id =" + id;
            returnCode = DataSource.Execute(sql, null);
            return returnCode;
        }
        #endregion

        #region 查询
        /// <summary>
        /// 表单类-获取题目信息(参数不同重写)
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public DataTable GetSurveyQuestionByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // A null or empty orderby falls back to newest ID first. The value is placed into the
            // OVER clause exactly as written, so it must be valid ORDER BY text over aliases a, b
            // and c.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sql = new StringBuilder();
            #region SQL
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            sql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sql.AppendLine("         a.*,b.QuestionGroupName,c.SurveyItemName,");
            // QuestionKind values 1 to 8 map to display names; any other value yields NULL in
            // QuestionKindName.
            sql.AppendLine("         case a.QuestionKind when 1 then '单选' when 2 then '多选' when 3 then '短输入' when 4 then '单选，后缀一个输入' when 5 then '多选，后缀一个输入' when 6 then '长输入' when 7 then '有序多选' when 8 then '组合题型' end QuestionKindName");
            sql.AppendLine("     from Quality_SurveyQuestion a WITH(NOLOCK)");
            // Inner joins drop any question whose group is missing or belongs to a different
            // survey item, and any whose item is missing.
            sql.AppendLine("         join Quality_SurveyQuestionGroup b WITH(NOLOCK) on a.QuestionGroupID=b.ID and a.SurveyItemID=b.SurveyItemID");
            sql.AppendLine("         join Quality_SurveyItem c WITH(NOLOCK) on b.SurveyItemID=c.ID");
            // condition is appended after "where 1=1", so it must begin with its own AND, for
            // example " and a.SurveyItemID=3". An empty condition matches every joined row.
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") t");
            // currentPage is zero-based: with pageSize 20, page 0 covers rows 1..20 and page 2
            // covers rows 41..60.
            sql.AppendLine("where t.rowIndex between " +
                            (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sql.AppendLine("");
            // The count repeats the same joins and condition without paging, so totalCount covers
            // the whole filtered set. It is the second statement, which is why it is read from
            // Tables[1].
            sql.AppendLine("select COUNT(*) from Quality_SurveyQuestion a WITH(NOLOCK) ");

            sql.AppendLine("         join Quality_SurveyQuestionGroup b WITH(NOLOCK) on a.QuestionGroupID=b.ID and a.SurveyItemID=b.SurveyItemID");
            sql.AppendLine("         join Quality_SurveyItem c WITH(NOLOCK) on b.SurveyItemID=c.ID");
            sql.AppendLine("where 1=1 " + condition);
            #endregion
            DataSet dsSelect = new DataSet();
            DataSource.Query(sql.ToString(), dsSelect);
            totalCount = PublicFuction.CNullToInt(dsSelect.Tables[1].Rows[0][0]);
            return dsSelect.Tables[0];
        }
        /// <summary>
        /// 表单类-获取题目信息
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public DataTable GetSurveyQuestionByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sql = new StringBuilder();
            #region SQL
            sql.AppendLine("select * from ");
            sql.AppendLine("(");
            sql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            // Unlike the other overload, this one produces no QuestionKindName and sends no count
            // statement, so the result has a single table.
            sql.AppendLine("         a.*,b.QuestionGroupName,c.SurveyItemName");
            sql.AppendLine("     from Quality_SurveyQuestion a WITH(NOLOCK)");
            sql.AppendLine("         join Quality_SurveyQuestionGroup b WITH(NOLOCK) on a.QuestionGroupID=b.ID and a.SurveyItemID=b.SurveyItemID");
            sql.AppendLine("         join Quality_SurveyItem c WITH(NOLOCK) on b.SurveyItemID=c.ID");
            sql.AppendLine("     where 1=1 " + condition);
            sql.AppendLine(") t");
            sql.AppendLine("where t.rowIndex between " +
                            (pageSize * currentPage + 1) + " and " + pageSize * (currentPage + 1));
            sql.AppendLine("");
            #endregion
            DataSet dsSelect = new DataSet();
            DataSource.Query(sql.ToString(), dsSelect);
            return dsSelect.Tables[0];
        }


        /// <summary>
        /// 表单类-获取题目个数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public int GetSurveyQuestionCountByQuery(string condition)
        {
            StringBuilder sql = new StringBuilder();
            #region SQL
            // This count has no joins, so only alias a is in scope. A condition that refers to b
            // or c columns will not work here, and the number can differ from totalCount when
            // questions lack a matching group or item.
            sql.AppendLine("select COUNT(*) from Quality_SurveyQuestion a WITH(NOLOCK) where 1=1 " + condition);
            #endregion
            DataSet dsSelect = new DataSet();
            DataSource.Query(sql.ToString(), dsSelect);
            return PublicFuction.CNullToInt(dsSelect.Tables[0].Rows[0][0]);
        }

        public int GetQuestionMaxOrderID(long planid)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // Takes the highest QuestionOrder across all survey items of the plan. isnull turns a
            // plan with no questions into 0.
            sql.AppendLine("select isnull(max(a.QuestionOrder),0) from Quality_SurveyQuestion a join Quality_SurveyItem b on a.SurveyItemID=b.ID where b.SurveyPlanID=@PlanID");
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PlanID", SqlDbType.BigInt, 8, planid);
            DataSource.Query(sql.ToString(),paramList, dt);

            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }


        /// <summary>
        /// 获取题目信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetSurveyQuestion(long id)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select a.* from Quality_SurveyQuestion a WITH(NOLOCK) ");
            // A missing ID gives an empty table, not null.
            sql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
        #endregion


        #region 此页面完整功能
        /// <summary>
        /// Sends the plan code and name, the item, group and question names, the question settings
        /// and AnswerNames to Quality_Survey_InsertOneQuestion. The ReturnCode it gives back is
        /// returned unchanged.
        /// </summary>
        public ReturnCode InsertOneSurveyQuestion(string SurveyPlanCode, string SurveyPlanName, string SurveyItemName,
            string QuestionGroupName, string QuestionName, int QuestionKind, string IsGotta, int QuestionOrder,
            int MinAnswerCount, int MaxAnswerCount, string AnswerNames, long AnswerParentID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@SurveyPlanCode", SqlDbType.VarChar, 4, SurveyPlanCode);
            pList.addParameter("@SurveyPlanName", SqlDbType.VarChar, 120, SurveyPlanName);
            pList.addParameter("@SurveyItemName", SqlDbType.VarChar, 120, SurveyItemName);
            pList.addParameter("@QuestionGroupName", SqlDbType.VarChar, 120, QuestionGroupName);
            pList.addParameter("@QuestionName", SqlDbType.VarChar, 200, QuestionName);
            pList.addParameter("@QuestionKind", SqlDbType.Int, 4, QuestionKind);
            pList.addParameter("@IsGotta", SqlDbType.Char, 1, IsGotta);
            pList.addParameter("@QuestionOrder", SqlDbType.Int, 4, QuestionOrder);

            pList.addParameter("@MinAnswerCount", SqlDbType.Int, 4, MinAnswerCount);
            pList.addParameter("@MaxAnswerCount", SqlDbType.Int, 4, MaxAnswerCount);
            pList.addParameter("@AnswerNames", SqlDbType.VarChar, 2000, AnswerNames);
            pList.addParameter("@AnswerParentID", SqlDbType.BigInt, 8, AnswerParentID);
            // UserID comes from SystemUsers rather than from an argument, so callers cannot supply
            // it.
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode returnCode = DataSource.RunProc("Quality_Survey_InsertOneQuestion", pList);
            return returnCode;
        }

      
        /// <summary>
        /// Identifies the plan by SurveyPlanID instead of code and name, and sends answers as
        /// AnswerSaveStr instead of AnswerNames and AnswerParentID. QuestionName is declared with
        /// length 120 here, against 200 in InsertOneSurveyQuestion.
        /// </summary>
        public ReturnCode InsertOneSurveyQuestionComplex(long SurveyPlanID, string SurveyItemName,
          string QuestionGroupName, string QuestionName, int QuestionKind, string IsGotta, int QuestionOrder,
          int MinAnswerCount, int MaxAnswerCount, string AnswerSaveStr)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@SurveyPlanID", SqlDbType.BigInt, 8, SurveyPlanID);
            pList.addParameter("@SurveyItemName", SqlDbType.VarChar, 120, SurveyItemName);
            pList.addParameter("@QuestionGroupName", SqlDbType.VarChar, 120, QuestionGroupName);
            pList.addParameter("@QuestionName", SqlDbType.VarChar, 120, QuestionName);
            pList.addParameter("@QuestionKind", SqlDbType.Int, 4, QuestionKind);
            pList.addParameter("@IsGotta", SqlDbType.Char, 1, IsGotta);
            pList.addParameter("@QuestionOrder", SqlDbType.Int, 4, QuestionOrder);
            pList.addParameter("@MinAnswerCount", SqlDbType.Int, 4, MinAnswerCount);
            pList.addParameter("@MaxAnswerCount", SqlDbType.Int, 4, MaxAnswerCount);

            pList.addParameter("@AnswerSaveStr", SqlDbType.VarChar, 2000, AnswerSaveStr);
            
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode returnCode = DataSource.RunProc("Quality_Survey_InsertOneQuestionComplex", pList);
            return returnCode;

        }

        /// <summary>
        /// Sends only the question ID, IsGotta and UpdateStr; UpdateStr is passed through without
        /// being parsed here.
        /// </summary>
        public ReturnCode UpdateOneSurveyQuestion(long QuestionID,  string IsGotta, string UpdateStr)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@QuestionID", SqlDbType.BigInt, 8, QuestionID);
           
            pList.addParameter("@IsGotta", SqlDbType.Char, 1, IsGotta);
           
            // With SqlClient, NVarChar of size -1 means nvarchar(max), so UpdateStr is not held to
            // a fixed length like the 2000-character answer strings.
            pList.addParameter("@UpdateStr", SqlDbType.NVarChar, -1, UpdateStr);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode returnCode = DataSource.RunProc("Quality_Survey_UpdateOneQuestion", pList);
            // On -9010 only the summary is replaced, with a message that the question cannot be
            // modified because customers have already taken part. The code and every other result
            // pass through as the procedure set them.
            if (returnCode.Code == -9010)
            {
                returnCode.Summary = "已有客户参加此题目的调查，不能修改";
            }
            return returnCode;

        }

        /// <summary>
        /// Same as UpdateOneSurveyQuestion, but it also resends the plan, item, group, name, kind
        /// and order, and it leaves out MinAnswerCount and MaxAnswerCount.
        /// </summary>
        public ReturnCode UpdateOneSurveyQuestionComplex(long QuestionID, 
            long SurveyPlanID, string SurveyItemName, string QuestionGroupName, string QuestionName, int QuestionKind,  
            string IsGotta, int QuestionOrder,
            string UpdateStr)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@QuestionID", SqlDbType.BigInt, 8, QuestionID);

            pList.addParameter("@SurveyPlanID", SqlDbType.BigInt, 8, SurveyPlanID);
            pList.addParameter("@SurveyItemName", SqlDbType.VarChar, 120, SurveyItemName);
            pList.addParameter("@QuestionGroupName", SqlDbType.VarChar, 120, QuestionGroupName);
            pList.addParameter("@QuestionName", SqlDbType.VarChar, 120, QuestionName);
            pList.addParameter("@QuestionKind", SqlDbType.Int, 4, QuestionKind);

            pList.addParameter("@IsGotta", SqlDbType.Char, 1, IsGotta);
            pList.addParameter("@QuestionOrder", SqlDbType.Int, 4, QuestionOrder);

            pList.addParameter("@UpdateStr", SqlDbType.NVarChar, -1, UpdateStr);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            ReturnCode returnCode = DataSource.RunProc("Quality_Survey_UpdateOneQuestionComplex", pList);
            if (returnCode.Code == -9010)
            {
                returnCode.Summary = "已有客户参加此题目的调查，不能修改";
            }
            return returnCode;

        }
        #endregion

    }
}
