/*
 * Reads and writes survey plans in CRM_InvestPlan and the item, question group, question and
 * result tables linked under them. Each method builds either a SQL string or a ParameterList and
 * passes it to DataSource, then returns a ReturnCode, a DataTable or a value read from it. Insert
 * and Update build their statements from a Hashtable of column/value pairs, and Insert reads back
 * the new identity. The paged queries number rows with row_number over a caller-supplied order and
 * keep one zero-based page window. UpdateInvestPlan moves Status between 0, 1 and 2 from the plan
 * dates, and the list queries read that Status.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;

using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

//调查方案类
namespace WyglClass.Invest
{
    public class InvestPlan
    {
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Hashtable order is not defined, but each key and its value are appended in the same
            // pass, so the Nth column always lines up with the Nth value.
            IDictionaryEnumerator e = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (e.MoveNext())
            {
                // The column name goes through CStrToSqlStr, loses its spaces and has ] doubled so
                // it stays inside the brackets; for example, key "Plan Name" becomes [PlanName].
                sbKey.Append("[" + PublicFuction.CStrToSqlStr(e.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only a value whose string is exactly empty becomes Null. A whitespace-only value
                // is still quoted here, whereas Update trims before testing.
                if (!e.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(e.Value.ToString()) + "',");
                }
                else 
                {
                    sbValue.Append("Null,");                        
                }                
            }
            // The statement is built only when at least one column exists. The Substring calls
            // drop the trailing comma from both lists.
            if (sbKey.Length > 0)
            {
                sbSql.AppendLine("Insert into CRM_InvestPlan ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbKey.ToString().Substring(0, sbKey.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                // SCOPE_IDENTITY returns the identity generated by this insert's scope, so the
                // first cell of the result is the new plan ID.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null, dt);
            // If no row comes back, id is 0; otherwise the cell is converted with CNullToInt64.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;

            return rc;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator e = ht.GetEnumerator();
            sbSql.AppendLine("Update CRM_InvestPlan Set");
            // i only decides where commas go. The first pair gets none and sets i to 2, and every
            // later pair is preceded by a comma. For example, {A:"1", B:""} yields
            // [A]='1',[B]=Null, in whatever order the Hashtable gives.
            int i = 1;      //设置flag主要为了与,的设置
            while (e.MoveNext())
            {
                if (i > 1) { sbSql.Append(","); }
                else { i++; }

                sbSql.Append("[" + e.Key.ToString().Replace("]", "]]") + "]=");
                // Values are trimmed only for the emptiness test, so "  " becomes Null. Non-empty
                // values are written untrimmed with single quotes doubled.
                if (!e.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + e.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }

            // sbSql already holds the Update header, so the where clause is always appended. id is
            // a long and goes in unquoted.
            if (sbSql.Length > 0) { sbSql.AppendLine(" where ID=" + id); }
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);

            return rc;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ParameterList paramLst = new ParameterList();

            // All IDs travel as one nvarchar(max) string, and Delete(long) sends a single ID
            // through the same path.
            paramLst.addParameter("@IDs", System.Data.SqlDbType.NVarChar, -1, ids);
            ReturnCode rc = DataSource.RunProc("CRM_InvestPlan_Delete", paramLst);
            // Return code -9010 from the procedure is reported as customers having already taken
            // part in the survey, which blocks the delete.
            if (rc.Code == -9010)
            {
                rc.Summary = "已有客户参加调查，不能删除";
            }
            return rc;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }

        /// <summary>
        /// 根据条件获取对应page的表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string InvestPlanTypeID, string orderby, out int totalCount)
        {
            // With no order given, the newest IDs come first. condition is appended after "where
            // 1=1", so it must begin with an operator such as " and ...".
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            // row_number starts at 1 and follows orderby, which decides what each page contains.
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            // Status 0 and 1 get their own labels, and any other value is labelled as ended.
            sbSql.AppendLine("         a.*,case a.Status when 0 then '未开始' when 1 then '进行中' else '结束' end StatusName");
            sbSql.AppendLine("     from CRM_InvestPlan a");
            sbSql.AppendLine("     Left Join CRM_InvestPlanType B On A.InvestPlanTypeID=B.ID ");
            sbSql.AppendLine("     where 1=1 " + condition);
            // The type filter is skipped for "" or "0", and a null ID becomes ''. Type T's path is
            // AncestorID+ID+'|'. A plan matches when its type's path starts with T's path, so T
            // and every type below it qualify.
            if (InvestPlanTypeID != "" && InvestPlanTypeID != "0") sbSql.AppendLine("      And Exists(Select 1 From CRM_InvestPlanType T Where T.ID=CONVERT(varchar(20),'" + (InvestPlanTypeID ?? "").Replace("'", "''") + "') And B.AncestorID+Convert(varchar(20),B.ID)+'|' Like T.AncestorID+Convert(varchar(20),T.ID)+'|%')   ");
            sbSql.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20 and currentPage 2, the window is rows 41
            // to 60.
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sbSql.AppendLine("");

            // A second statement in the same batch counts every matching row with the same
            // condition and type filter, giving the total that paging needs.
            sbSql.AppendLine("select COUNT(*) from CRM_InvestPlan a Left Join CRM_InvestPlanType B On A.InvestPlanTypeID=B.ID where 1=1 " + condition);
            if (InvestPlanTypeID != "" && InvestPlanTypeID != "0") sbSql.AppendLine("      And Exists(Select 1 From CRM_InvestPlanType T Where T.ID=CONVERT(varchar(20),'" + (InvestPlanTypeID ?? "").Replace("'", "''") + "') And B.AncestorID+Convert(varchar(20),B.ID)+'|' Like T.AncestorID+Convert(varchar(20),T.ID)+'|%')   ");

            DataSet dsPage = new DataSet();
            DataSource.Query(sbSql.ToString(), dsPage);
            // The batch returns two result sets: Tables[0] is the page and Tables[1] holds the
            // count.
            totalCount = PublicFuction.CNullToInt(dsPage.Tables[1].Rows[0][0]);
            return dsPage.Tables[0];
        }

        /// <summary>
        /// Pages like the overload above but without the type join, status label or count. Pair it
        /// with GetByQueryCount and the same condition, which may refer only to alias a.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSql.AppendLine("         a.*");
            sbSql.AppendLine("     from CRM_InvestPlan a");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sbSql.AppendLine("");

            DataSet dsPage = new DataSet();
            DataSource.Query(sbSql.ToString(), dsPage);
            return dsPage.Tables[0];
        }

        /// <summary>
        /// 获取总记录数目
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sbSql = new StringBuilder();
            // Uses alias a so that a condition written for the four-argument GetByQuery also works
            // here.
            sbSql.AppendLine("select COUNT(*) from CRM_InvestPlan a where 1=1 " + condition);
            DataSet dsPage = new DataSet();
            DataSource.Query(sbSql.ToString(), dsPage);
            return PublicFuction.CNullToInt(dsPage.Tables[0].Rows[0][0]);
        }

        //获取当前调查方案
        public DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            // The left join keeps a plan whose type row is missing, with InvestPlanTypeName left
            // null.
            sbSql.AppendLine("select a.*,b.InvestPlanTypeName from CRM_InvestPlan a ");
            sbSql.AppendLine("     left join CRM_InvestPlanType b on a.InvestPlanTypeID = b.ID ");
            sbSql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }

        //获取某方案所有客户回答信息
        public DataTable GetResult(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            // Follows plan to item, item to question group, and group to question, then returns
            // every result row for those questions.
            sbSql.AppendLine(" select * from CRM_InvestResult where QuestionID IN(");
            sbSql.AppendLine("      select c.ID from CRM_InvestItem a  ");
            sbSql.AppendLine("      join CRM_InvestQuestionGroup b on a.ID=b.InvestItemID   ");
            sbSql.AppendLine("      join CRM_InvestQuestion c on b.ID=c.QuestionGroupID    ");
            sbSql.AppendLine("      where a.InvestID =  " + id);
            sbSql.AppendLine("  )");

            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }

        //获取下一个可用的investType
        public int GetMaxInvestType()
        {
            StringBuilder sbSql = new StringBuilder();
            // An aggregate without group by returns exactly one row, so the else branch runs only
            // when Query fills no rows. On an empty table max gives NULL, and the value returned
            // then depends on CNullToInt.
            sbSql.AppendLine("select max(a.InvestType)+1 from CRM_InvestPlan a");
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
            {
                return 1;
            }
        }

        public DataTable Query(string Condition)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("	    select ");
            // BID, UserID and OpDate come from the subquery and are null for plans the current
            // user has not answered.
            sbSql.AppendLine("         a.*,case a.Status when 0 then '未开始' when 1 then '进行中' else '结束' end StatusName,b.ID BID,b.RowID UserID,b.OpDate");
            sbSql.AppendLine("     from CRM_InvestPlan a");
            sbSql.AppendLine("     left join (  ");
            sbSql.AppendLine("         select a.ID,e.RowID,MAX(e.OpDate) OpDate from CRM_InvestPlan a ");
            sbSql.AppendLine("         inner join CRM_InvestItem b on a.ID = b.InvestID");
            sbSql.AppendLine("         inner join CRM_InvestQuestionGroup c on b.ID = c.InvestItemID");
            sbSql.AppendLine("         inner join CRM_InvestQuestion d on c.ID = d.QuestionGroupID");
            sbSql.AppendLine("         inner join CRM_InvestResult e on d.ID = e.QuestionID");
            // The subquery keeps only InvestTarget=1 plans answered by the current user and groups
            // by plan, so OpDate is that user's latest answer time.
            sbSql.AppendLine("         where a.InvestTarget=1 and e.RowID=" + SystemUsers.UserID);
            sbSql.AppendLine("         group by e.rowid,a.ID");
            sbSql.AppendLine("     ) b on a.ID = b.ID");
            sbSql.AppendLine("     where 1=1 " + Condition);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>更改调查状态</summary>
        public void UpdateInvestPlan()
        {
            StringBuilder sbSql = new StringBuilder();
            // The updates run only if some unfinished row's Status disagrees with its dates. Every
            // update excludes Status 2, so an ended plan never changes again.
            sbSql.AppendLine("if exists (select 1 from CRM_InvestPlan where ((BeginDate > GETDATE() and Status <> 0)");
            // A plan counts as in progress until one minute after EndDate. With EndDate 10:00, it
            // is still 1 at 10:00:30 and is set to 2 at 10:01:30.
            sbSql.AppendLine("     or (BeginDate < GETDATE() and DATEADD(MINUTE,1,EndDate) > GETDATE() and Status <> 1)");
            sbSql.AppendLine("     or (DATEADD(MINUTE,1,EndDate) < GETDATE() and Status <> 2)) and Status<>2)");
            sbSql.AppendLine("begin");
            sbSql.AppendLine("     update CRM_InvestPlan set Status = 0 where BeginDate > GETDATE() and Status <> 0 and Status<>2");
            sbSql.AppendLine("     update CRM_InvestPlan set Status = 1 where BeginDate < GETDATE() and DATEADD(MINUTE,1,EndDate) > GETDATE() and Status <> 1 and Status<>2");
            // The three date ranges do not overlap. A row whose BeginDate equals the current time
            // exactly matches none of them and keeps its Status.
            sbSql.AppendLine("     update CRM_InvestPlan set Status = 2 where DATEADD(MINUTE,1,EndDate) < GETDATE() and Status <> 2");
            sbSql.AppendLine("end");

            DataSource.Execute(sbSql.ToString(), null);
        }

        /// <summary>获取调查种类中的item</summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByQueryInvestItem(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            // Uses the same row_number window as GetByQuery, applied to CRM_InvestItem.
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSql.AppendLine("         a.*");
            sbSql.AppendLine("     from CRM_InvestItem a");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sbSql.AppendLine("");

            DataSet dsPage = new DataSet();
            DataSource.Query(sbSql.ToString(), dsPage);
            return dsPage.Tables[0];
        }

        public ReturnCode BatchAddInvestItem(long investPlanID, string itemSaveStr)
        {
            ParameterList paras = new ParameterList();
            // The whole save string goes to CRM_InvestItem_BatchAdd, and its format is defined by
            // that procedure.
            paras.addParameter("@InvestPlanID", SqlDbType.BigInt, 8, investPlanID);
            paras.addParameter("@ItemSaveStr", SqlDbType.NVarChar, -1, itemSaveStr);
            ReturnCode rc = DataSource.RunProc("CRM_InvestItem_BatchAdd", paras);
            return rc;
        }

        /// <summary>删除调查种类</summary>
        public ReturnCode DeleteInvestItem(long investItemID)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@InvestItemID", SqlDbType.BigInt, 8, investItemID);
            ReturnCode rc = DataSource.RunProc("CRM_InvestItem_Delete", paras);
            // Here -9010 means the survey category still has questions.
            if (rc.Code == -9010)
            {
                rc.Summary = "此调查分类存在题目，不能删除";
            }
            return rc;
        }

        /// <summary>获取调查列表</summary>
        public DataTable GetInvestList()
        {
            DataTable dt = new DataTable();
            // Lists only plans with InvestTarget=0 and Status=1, the in-progress value set by
            // UpdateInvestPlan.
            string Sql = string.Format("select ID,PlanName,InvestType,BeginDate from CRM_InvestPlan where InvestTarget=0 and Status=1");
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        /// <summary>判断是否答题完毕</summary>
        public bool IfWriteDone(string investType, string memberId)
        {
            DataTable dt = new DataTable();
            // Walks plan, item, group, question and result through nested IN lists. memberId is
            // matched against CRM_InvestPlan.RowID, and both arguments have quotes doubled, with
            // null treated as ''. Any result row means true.
            string Sql = string.Format("select * from CRM_InvestResult where QuestionID in (select ID from CRM_InvestQuestion where QuestionGroupID in (select ID from CRM_InvestQuestionGroup where InvestItemID in (select ID from CRM_InvestItem where InvestID in (select ID from CRM_InvestPlan where InvestType='{0}' and RowID='{1}'))))", (investType ?? "").Replace("'", "''"), (memberId ?? "").Replace("'", "''"));
            DataSource.Query(Sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public ReturnCode SaveInvestResult(string addResult, string memberId)
        {
            ParameterList paras = new ParameterList();
            // Both values are sent as varchar(20).
            paras.addParameter("@ChooseOption", SqlDbType.VarChar, 20, addResult);
            paras.addParameter("@MemberId", SqlDbType.VarChar, 20, memberId);
            ReturnCode rc = DataSource.RunProc("Register_Invest_UpdateAnswer", paras);

            // Codes 100 and 0 count as success. Any other code keeps its Code but gets a generic
            // save-failed summary.
            if (rc.Code != 100 && rc.Code != 0)
            {
                rc.Summary = "保存失败！请联系管理员！";
            }
            return rc;
        }

        public bool CheckIfJoin(string memberId)
        {
            DataTable dt = new DataTable();
            ParameterList paras = new ParameterList();
            paras.addParameter("@MemberId", SqlDbType.VarChar, 20, memberId);
            // The answer depends only on whether the procedure returns rows. Its ReturnCode is not
            // read.
            DataSource.RunProc("Register_Invest_CheckIfJoin", paras, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
