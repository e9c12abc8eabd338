/*
 * Reads and writes survey plans and their related records in SQL Server through
 * BelleRia.DataSource. Each call returns either a ReturnCode or a DataTable. Writes use one of two
 * routes: INSERT or UPDATE text built from a Hashtable of column-to-value pairs, or stored
 * procedures that take IDs and strings as parameters. Paged plan lists first number the matching
 * plan IDs in a #PageIndex temp table, then join back to fetch one page. Other lookups go from
 * plan code to items, then question groups, questions and answers, joined to the results saved for
 * one survey object. Many methods also send the current user from SystemUsers.UserID, and
 * UpdateSurveyPlan() with no arguments recomputes each plan's Status from its dates.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Survey
{
    /// <summary>
    /// Has no fields; every method builds its own SQL text or ParameterList and makes one
    /// BelleRia.DataSource call, so the methods can be called in any order.
    /// </summary>
    public class SurveyPlan
    {
        #region 问卷管理
        /// <summary>
        /// 添加问卷
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode InsertSurveyPlan(Hashtable ht, out long id)
        {
            // Each Hashtable entry becomes one column: the key is the column name and the value's
            // string form is the value. Fields and values are appended in the same loop, so they
            // stay aligned whatever order the Hashtable yields. Values must be non-null because
            // ToString is called on them.
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strFields = new StringBuilder();
            StringBuilder strValues = new StringBuilder();
            while (ide.MoveNext())
            {
                // The key goes through CStrToSqlStr, then spaces are removed and any ] is doubled
                // so the name fits inside the [ ] brackets.
                strFields.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string is written as SQL Null rather than ''. This test is not trimmed,
                // unlike UpdateSurveyPlan, so a value of a single space is stored as text.
                if (!ide.Value.ToString().Equals(""))
                {
                    // Every value, numeric or not, is sent as a quoted string literal and left to
                    // SQL Server's implicit conversion to the column type.
                    strValues.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }
            // With an empty Hashtable no INSERT text is built and strSql stays empty.
            if (strFields.Length > 0)
            {
                strSql.AppendLine("Insert Into Quality_SurveyPlan ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; for example "[A],[B],"
                // becomes "[A],[B]". The values list is trimmed the same way below.
                strSql.AppendLine(strFields.ToString().Substring(0, strFields.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSql.AppendLine(")");
                // SCOPE_IDENTITY() returns the identity created by this INSERT in the same batch,
                // so the query yields the new row's ID as a one-row result.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            // The text is run as a query with no parameter list, and its result rows are read from
            // dt.
            ReturnCode result = BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            // The new ID is the first cell, converted to long through CNullToInt64. id is assigned
            // whatever result says, so callers should check result too.
            id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return result;
        }

        /// <summary>
        /// 编辑问卷
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode UpdateSurveyPlan(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            strSql.AppendLine("Update Quality_SurveyPlan Set");
            // intCount only controls the comma. It is 1 for the first entry, becomes 2, and every
            // later entry gets a leading comma, giving for example "[A]='x',[B]=Null".
            int intCount = 1;
            while (ide.MoveNext())
            {
                if (intCount > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    intCount += 1;
                }
                // Unlike the insert, keys do not go through CStrToSqlStr and spaces are kept; only
                // ] is doubled inside the brackets.
                strSql.Append("[" + ide.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only for the empty test, so whitespace-only values become
                // Null while other values keep their spaces. Single quotes are doubled so the
                // value fits in the literal.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strResult = string.Empty;
            // strSql already holds the Update header here, so the Where clause is appended on
            // every call and limits the update to row id.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" Where ID=" + id);
            }
            // The statement runs with no parameter list, and the ReturnCode is returned unchanged.
            ReturnCode result = BelleRia.DataSource.Execute(strSql.ToString(), null);
            return result;
        }

        /// <summary>
        /// 复制问卷
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode CopySurveyPlan(long id)
        {
            ParameterList list = new ParameterList();
            // The plan ID and the current user's ID are the only inputs to
            // Quality_SurveyPlan_Copy.
            list.addParameter("@ID", SqlDbType.BigInt, 0, id);
            list.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode re = BelleRia.DataSource.RunProc("Quality_SurveyPlan_Copy", list);
            // Code -9010 gets a Chinese message saying the plan to copy no longer exists or was
            // deleted, and asking the user to query again. Other codes pass through untouched.
            if (re.Code == -9010)
            {
                re.Summary = "所选择复制的问卷数据不存在或已删除，请重新查询";
            }
            return re;
        }

        /// <summary>
        /// 删除问卷
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode DeleteSurveyPlan(string ids)
        {
            ParameterList list = new ParameterList();
            // ids is sent as one NVarChar(max) string (size -1), so several IDs can go in one
            // call. The procedure decides how the string is read.
            list.addParameter("@IDs", SqlDbType.NVarChar, -1, ids);
            ReturnCode re = BelleRia.DataSource.RunProc("Quality_SurveyPlan_Delete", list);
            // -9010 here becomes a message saying customers have already taken part in the survey,
            // so the plan cannot be deleted.
            if (re.Code == -9010)
            {
                re.Summary = "已有客户参加调查，不能删除";
            }
            return re;
        }
        /// <summary>
        /// 删除问卷实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DeleteSurveyPlan(long id)
        {
            // The long is turned into its decimal string, for example 42 becomes "42". The same
            // procedure and -9010 message are then used.
            return DeleteSurveyPlan(id.ToString());
        }

        /// <summary>
        /// 删除调查记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode DeleteSurveyRecord(string ids)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@IDs", SqlDbType.NVarChar, -1, ids);
            // Same pattern as DeleteSurveyPlan, but against Quality_SurveyRecord_Delete with the
            // same -9010 message.
            ReturnCode re = BelleRia.DataSource.RunProc("Quality_SurveyRecord_Delete", list);
            if (re.Code == -9010)
            {
                re.Summary = "已有客户参加调查，不能删除";
            }
            return re;
        }

        /// <summary>
        /// 查询问卷
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetSurveyPlanByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The default order is newest plan ID first. orderby is applied to the derived table t
            // below. Under SELECT DISTINCT, SQL Server requires ORDER BY items to appear in the
            // select list, which holds only t.ID.
            orderby = string.IsNullOrEmpty(orderby) ? "t.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();
            // Paging takes two steps in one batch. #PageIndex gets one row per matching plan ID,
            // numbered 1, 2, 3 and so on by its IDENTITY column in orderby order. The next select
            // joins back to it to take one page.
            strSql.AppendLine("CREATE TABLE #PageIndex(IndexID INT IDENTITY(1,1),iID BIGINT)");
            strSql.AppendLine(" insert into #PageIndex(iID)");
            strSql.AppendLine(" SELECT distinct t.ID FROM(");
            // PrecinctID lets condition filter on a target ID, and is 0 when a plan has no target.
            // A plan with several targets appears once per target, and DISTINCT reduces it to one
            // ID.
            strSql.AppendLine(" select a.*,isnull(b.TargetID,0) as PrecinctID");
            strSql.AppendLine(" from Quality_SurveyPlan a with(nolock)");
            strSql.AppendLine(" left join Quality_SurveyPlan_Target b with(nolock) on a.ID=b.SurveyPlanID)t");
            // condition follows "where 1=1", so it must be empty or start with a connector, for
            // example " and t.Status=1".
            strSql.AppendLine(" where 1=1 " + condition + " Order By " + orderby);
            strSql.AppendLine(" select z.IndexID ,t.* from ( ");
            // StatusName maps Status 0, Status 1 and any other value to the Chinese labels for not
            // started, in progress and ended.
            strSql.AppendLine("     SELECT a.*,case a.Status when 0 then '未开始' when 1 then '进行中' else '已结束' end StatusName,n.PrecinctIDs,n.PrecinctNames");
            strSql.AppendLine("     from Quality_SurveyPlan a with(nolock)");
            strSql.AppendLine(" LEFT JOIN  ");
            strSql.AppendLine(" ( ");
            strSql.AppendLine(" SELECT b.SurveyPlanID, ");
            // STUFF over FOR XML PATH('') builds a comma list. For example the subquery yields
            // ",12,15" and STUFF removes the first character, giving "12,15". PrecinctNames builds
            // the same kind of list from ResName in CRM_HouseInfo.
            strSql.AppendLine(" STUFF((  ");
            strSql.AppendLine(" SELECT ','+ CAST(TargetID AS VARCHAR(50)) FROM Quality_SurveyPlan_Target a with(nolock) WHERE b.SurveyPlanID = a.SurveyPlanID FOR XML PATH('') ");
            strSql.AppendLine(" ),1 ,1, '') PrecinctIDs, ");
            strSql.AppendLine(" STUFF((  ");
            strSql.AppendLine(" SELECT ','+ ResName FROM Quality_SurveyPlan_Target c with(nolock) LEFT JOIN CRM_HouseInfo f with(nolock) ON c.TargetID=f.ID WHERE b.SurveyPlanID = c.SurveyPlanID FOR XML PATH('') ");
            strSql.AppendLine(" ),1 ,1, '') PrecinctNames  ");
            strSql.AppendLine(" FROM Quality_SurveyPlan_Target b with(nolock) LEFT JOIN CRM_HouseInfo d with(nolock) ON b.TargetID=d.ID ");
            strSql.AppendLine(" GROUP BY b.SurveyPlanID ");
            strSql.AppendLine(" ) n ON a.ID=n.SurveyPlanID)t ");
            // The inner join keeps only plans numbered in #PageIndex and brings in their IndexID
            // for the page range and ordering.
            strSql.AppendLine(" Inner join #PageIndex Z on t.ID=Z.iID ");
            // currentPage is zero-based. With pageSize 20 and currentPage 2, the range is rows 41
            // to 60.
            strSql.AppendLine(" where Z.IndexID between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine(" Order By Z.IndexId");
            // The INSERT returns no rows, so the page select is Tables[0] and this count of all
            // matching IDs is Tables[1].
            strSql.AppendLine(" Select count(*) from #PageIndex ");
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(strSql.ToString(), ds);
            // totalCount is the full match count, not the page size, so callers can work out the
            // number of pages.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询问卷MOBILE
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetSurveyPlanByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // The batch is the same as the paged overload above but without the final count, so
            // only the page result set comes back.
            orderby = string.IsNullOrEmpty(orderby) ? "t.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();


            strSql.AppendLine("CREATE TABLE #PageIndex(IndexID INT IDENTITY(1,1),iID BIGINT)");
            strSql.AppendLine(" insert into #PageIndex(iID)");
            strSql.AppendLine(" SELECT distinct t.ID FROM(");
            strSql.AppendLine(" select a.*,isnull(b.TargetID,0) as PrecinctID");
            strSql.AppendLine(" from Quality_SurveyPlan a with(nolock)");
            strSql.AppendLine(" left join Quality_SurveyPlan_Target b with(nolock) on a.ID=b.SurveyPlanID)t");
            strSql.AppendLine(" where 1=1 " + condition + " Order By " + orderby);
            strSql.AppendLine(" select z.IndexID ,t.* from ( ");
            strSql.AppendLine("     SELECT a.*,case a.Status when 0 then '未开始' when 1 then '进行中' else '已结束' end StatusName,n.PrecinctIDs,n.PrecinctNames");
            strSql.AppendLine("     from Quality_SurveyPlan a with(nolock)");
            strSql.AppendLine(" LEFT JOIN  ");
            strSql.AppendLine(" ( ");
            strSql.AppendLine(" SELECT b.SurveyPlanID, ");
            strSql.AppendLine(" STUFF((  ");
            strSql.AppendLine(" SELECT ','+ CAST(TargetID AS VARCHAR(50)) FROM Quality_SurveyPlan_Target a with(nolock) WHERE b.SurveyPlanID = a.SurveyPlanID FOR XML PATH('') ");
            strSql.AppendLine(" ),1 ,1, '') PrecinctIDs, ");
            strSql.AppendLine(" STUFF((  ");
            strSql.AppendLine(" SELECT ','+ ResName FROM Quality_SurveyPlan_Target c with(nolock) LEFT JOIN CRM_HouseInfo f with(nolock) ON c.TargetID=f.ID WHERE b.SurveyPlanID = c.SurveyPlanID FOR XML PATH('') ");
            strSql.AppendLine(" ),1 ,1, '') PrecinctNames  ");
            strSql.AppendLine(" FROM Quality_SurveyPlan_Target b with(nolock) LEFT JOIN CRM_HouseInfo d with(nolock) ON b.TargetID=d.ID ");
            strSql.AppendLine(" GROUP BY b.SurveyPlanID ");
            strSql.AppendLine(" ) n ON a.ID=n.SurveyPlanID)t ");
            strSql.AppendLine(" Inner join #PageIndex Z on t.ID=Z.iID ");
            // This uses the same zero-based range; for example pageSize 10 and currentPage 0 give
            // rows 1 to 10.
            strSql.AppendLine(" where Z.IndexID between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine(" Order By Z.IndexId");
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询问卷所有记录(后台)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetSurveyRecordByQuery(int pageSize, int currentPage, string condition, string orderby, string houseid, out int totalCount)
        {
            ParameterList list = new ParameterList();
            // The default order names alias A, so any orderby passed in must use column names
            // valid inside Quality_SurveyPlan_QueryRecord.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            list.addParameter("@PageSize", SqlDbType.BigInt, 8, pageSize);
            list.addParameter("@PageIndex", SqlDbType.BigInt, 8, currentPage);
            list.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            list.addParameter("@Orderby", SqlDbType.NVarChar, 500, orderby);
            // houseid is sent as a free-form NVarChar(max) string next to the current user's ID.
            list.addParameter("@HouseID", SqlDbType.NVarChar, -1, houseid);
            list.addParameter("@OpUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            // re is not checked. The method reads Tables[1] for the total, so it relies on the
            // procedure returning the page first and one count row second.
            ReturnCode re = BelleRia.DataSource.RunProc("Quality_SurveyPlan_QueryRecord", list, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询第三方工作满意度调查记录(后台)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetSurveyThirdRecordByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList list = new ParameterList();
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            list.addParameter("@PageSize", SqlDbType.BigInt, 8, pageSize);
            list.addParameter("@PageIndex", SqlDbType.BigInt, 8, currentPage);
            list.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            list.addParameter("@Orderby", SqlDbType.NVarChar, 500, orderby);
            list.addParameter("@OpUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            // Same contract as GetSurveyRecordByQuery without a house filter: the page is the
            // first table and the count the second.
            ReturnCode re = BelleRia.DataSource.RunProc("Quality_SurveyPlan_QueryThirdRecord", list, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 删除调查记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode DeleteSurveyThirdRecord(string ids)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@IDs", SqlDbType.NVarChar, -1, ids);
            // Unlike the other delete methods, the ReturnCode is returned without mapping any code
            // to a message.
            ReturnCode re = BelleRia.DataSource.RunProc("Quality_SurveyThirdRecord_Delete", list);
            return re;
        }

        /// <summary>
        /// 查询单个调查记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetSurveyThirdRecord(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.* from Quality_ThirdSurveyData a WITH(NOLOCK) ");
            // id is a long, so only digits are concatenated into the SQL. An unknown id gives an
            // empty table.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 配置问卷
        /// </summary>
        /// <returns></returns>
        public DataTable GetSurveyPlan()
        {
            StringBuilder strSql = new StringBuilder();
            // No filter and no ordering: every plan row comes back in whatever order the server
            // returns.
            strSql.AppendLine("select a.* from Quality_SurveyPlan a WITH(NOLOCK) ");

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 查询问卷
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetSurveyPlan(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.* from Quality_SurveyPlan a WITH(NOLOCK)");
            // Looks up one plan by numeric ID. The result is an empty table when none exists.
            strSql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 查询问卷
        /// </summary>
        /// <param name="surveyPlanCode"></param>
        /// <returns></returns>
        public DataTable GetSurveyPlanByCode(string surveyPlanCode)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.* from Quality_SurveyPlan a WITH(NOLOCK)");
            strSql.AppendLine("where a.SurveyPlanCode=@SurveyPlanCode");
            ParameterList list = new ParameterList();
            // A null code is replaced with an empty string, so the parameter always has a value
            // and matches plans whose SurveyPlanCode is ''.
            list.addParameter("@SurveyPlanCode", SqlDbType.NVarChar, -1, surveyPlanCode ?? string.Empty);

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), list, dt);
            return dt;
        }

        /// <summary>
        /// 查询问卷
        /// </summary>
        /// <param name="surveyObjectID"></param>
        /// <returns></returns>
        public DataTable GetSurveyPlan(string surveyObjectID)
        {
            StringBuilder strSql = new StringBuilder();
            // Finds the plan a survey object belongs to through Quality_SurveyObject.SurveyPlanID.
            // A string argument selects this overload and a long selects the ID lookup.
            strSql.AppendLine("select a.* from Quality_SurveyPlan a WITH(NOLOCK) inner join Quality_SurveyObject b WITH(NOLOCK) on b.SurveyPlanID=a.ID ");
            strSql.AppendLine("where b.Id=@SurveyObjectID");
            ParameterList list = new ParameterList();
            // surveyObjectID is passed as-is here, with no ?? substitution, unlike the code
            // lookups.
            list.addParameter("@SurveyObjectID", SqlDbType.NVarChar, -1, surveyObjectID);

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), list, dt);
            return dt;
        }

        /// <summary>
        /// 获得问卷调查对象
        /// </summary>
        /// <param name="surveyPlanID"></param>
        /// <param name="surveyTarget"></param>
        /// <returns></returns>
        public DataTable GetSurveyTarget(long surveyPlanID, int surveyTarget)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.* from Quality_SurveyPlan_Target a WITH(NOLOCK)");
            // Both arguments are numeric types, so they are concatenated directly. The result
            // lists a plan's targets of one SurveyTarget kind.
            strSql.AppendLine("where a.SurveyPlanID=" + surveyPlanID + " and a.SurveyTarget=" + surveyTarget);

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取调查问题选项
        /// </summary>
        /// <param name="surveyPlanCode"></param>
        /// <returns></returns>
        public DataTable GetSurveyItem(string surveyPlanCode)
        {
            StringBuilder strSql = new StringBuilder();
            // Each item row repeats the plan-level IsAnonymous, SurveyTarget and SurveyPlanRemark
            // values. Rows are ordered by item ID, which sets the display order for the groups and
            // questions fetched next.
            strSql.AppendLine("select a.ID,a.SurveyItemName,b.IsAnonymous,b.SurveyTarget,b.SurveyPlanRemark ");
            strSql.AppendLine("from Quality_SurveyItem a WITH(NOLOCK) ");
            strSql.AppendLine("inner join Quality_SurveyPlan b WITH(NOLOCK) on a.SurveyPlanID = b.ID ");
            strSql.AppendLine("where b.SurveyPlanCode =@SurveyPlanCode");
            strSql.AppendLine("order by a.ID ");
            ParameterList list = new ParameterList();
            list.addParameter("@SurveyPlanCode", SqlDbType.NVarChar, -1, surveyPlanCode ?? string.Empty);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), list, dt);
            return dt;
        }

        /// <summary>
        /// 获取调查问题的组
        /// </summary>
        /// <param name="surveyItemID"></param>
        /// <returns></returns>
        public DataTable GetQuestionGroup(string surveyItemID)
        {
            StringBuilder strSql = new StringBuilder();
            // Groups belong to one item and come back by ascending ID. Their IDs feed
            // GetSurveyQuestion.
            strSql.AppendLine("select * from Quality_SurveyQuestionGroup WITH(NOLOCK) where SurveyItemID = @SurveyItemID order by ID");
            ParameterList list = new ParameterList();
            list.addParameter("@SurveyItemID", SqlDbType.NVarChar, -1, surveyItemID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), list, dt);
            return dt;
        }

        /// <summary>
        /// 获取调查问题
        /// </summary>
        /// <param name="surveyItemID"></param>
        /// <returns></returns>
        public DataTable GetSurveyQuestion(string surveyItemID, string questionGroupID)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns only shown main questions (IsShow 1 and IsMainQuestion '1') of one item and
            // group. Rows are ordered by QuestionOrder, with ID breaking ties.
            strSql.AppendLine("select * from Quality_SurveyQuestion WITH(NOLOCK) where IsShow = 1 and IsMainQuestion = '1' and SurveyItemID = @SurveyItemID and QuestionGroupID = @QuestionGroupID order by QuestionOrder,ID");
            ParameterList list = new ParameterList();
            list.addParameter("@SurveyItemID", SqlDbType.NVarChar, -1, surveyItemID);
            list.addParameter("@QuestionGroupID", SqlDbType.NVarChar, -1, questionGroupID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), list, dt);
            return dt;
        }

        /// <summary>
        /// 获得主问题对应的答案
        /// </summary>
        /// <param name="surveyObjectID"></param>
        /// <param name="questionID"></param>
        /// <returns></returns>
        public DataTable GetSurveyAnswer(string surveyObjectID, string questionID)
        {
            StringBuilder strSql = new StringBuilder();
            // The left join keeps every top-level answer (ParentID 0) of the question. IsChecked
            // holds the matching result's SurveyObjectID, or 0 with a null AnswerValue when this
            // object did not pick that answer.
            strSql.AppendLine("select a.*, isnull(b.SurveyObjectID,0) IsChecked,b.AnswerValue ");
            strSql.AppendLine("from Quality_SurveyAnswer a WITH(NOLOCK) ");
            strSql.AppendLine("left join Quality_SurveyResult b WITH(NOLOCK) on b.SurveyObjectID = @SurveyObjectID and b.AnswerID = a.ID ");
            strSql.AppendLine("where a.QuestionID = @QuestionID and a.ParentID = 0 order by a.ID ");
            ParameterList list = new ParameterList();
            list.addParameter("@SurveyObjectID", SqlDbType.NVarChar, -1, surveyObjectID);
            list.addParameter("@QuestionID", SqlDbType.NVarChar, -1, questionID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), list, dt);
            return dt;
        }

        /// <summary>
        /// 获得子问题对应的答案
        /// </summary>
        /// <param name="parentAnswerID"></param>
        /// <param name="surveyObjectID"></param>
        /// <param name="questionID"></param>
        /// <returns></returns>
        public DataTable GetSurveySonAnswer(string parentAnswerID, string surveyObjectID, string questionID)
        {
            StringBuilder strSql = new StringBuilder();
            // Same shape as GetSurveyAnswer, but for child answers of parentAnswerID. IsChecked
            // comes from the result's RowID instead of SurveyObjectID.
            strSql.AppendLine("select a.*, isnull(b.RowID,0) IsChecked,b.AnswerValue ");
            strSql.AppendLine("from Quality_SurveyAnswer a WITH(NOLOCK) ");
            strSql.AppendLine("left join Quality_SurveyResult b WITH(NOLOCK) on b.SurveyObjectID = @SurveyObjectID and b.AnswerID = a.ID ");
            strSql.AppendLine("where a.QuestionID = @QuestionID and a.ParentID = @ParentAnswerID order by a.ID ");
            ParameterList list = new ParameterList();
            list.addParameter("@SurveyObjectID", SqlDbType.NVarChar, -1, surveyObjectID);
            list.addParameter("@QuestionID", SqlDbType.NVarChar, -1, questionID);
            list.addParameter("@ParentAnswerID", SqlDbType.NVarChar, -1, parentAnswerID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), list, dt);
            return dt;
        }

        /// <summary>
        /// 获取调查结果
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetSurveyResult(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // Collects every saved result whose question belongs to any item of plan id. Rows for
            // all survey objects come back together.
            strSql.AppendLine(" select * from Quality_SurveyResult where QuestionID IN(");
            strSql.AppendLine("      select b.ID from Quality_SurveyItem a WITH(NOLOCK) ");
            strSql.AppendLine("      join Quality_SurveyQuestion b WITH(NOLOCK) on a.ID=b.SurveyItemID    ");
            strSql.AppendLine("      where a.SurveyPlanID =  " + id);
            strSql.AppendLine("  )");

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取下一个问卷编号(最大值加1)
        /// </summary>
        /// <returns>最大值</returns>
        public int GetMaxSurveyPlanType()
        {
            StringBuilder strSql = new StringBuilder();
            // For example, codes 1001 and 1002 give 1003, and SurveyPlanCode must convert to a
            // number for the +1. An aggregate without GROUP BY always returns one row, so with no
            // plans that row holds NULL and the result comes from CNullToInt rather than the else
            // branch.
            strSql.AppendLine("select max(a.SurveyPlanCode)+1 from Quality_SurveyPlan a WITH(NOLOCK)");

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// 根据查询条件取得数据
        /// </summary>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("	    select ");
            // BID, SurveyObjectID and OpDate come from t and stay null for plans with no matching
            // results.
            strSql.AppendLine("         a.*,case a.Status when 0 then '未开始' when 1 then '进行中' else '已结束' end StatusName,t.ID BID,t.SurveyObjectID,t.OpDate");
            strSql.AppendLine("     from Quality_SurveyPlan a WITH(NOLOCK)");
            strSql.AppendLine("     left join (  ");
            strSql.AppendLine("         select a.ID,d.SurveyObjectID,MAX(d.UpdateDate) OpDate from Quality_SurveyPlan a WITH(NOLOCK)");
            strSql.AppendLine("         inner join Quality_SurveyItem b WITH(NOLOCK) on a.ID = b.SurveyPlanID");
            strSql.AppendLine("         inner join Quality_SurveyQuestion c WITH(NOLOCK) on b.ID = c.SurveyItemID");
            strSql.AppendLine("         inner join Quality_SurveyResult d WITH(NOLOCK) on c.ID = d.QuestionID");
            strSql.AppendLine("         inner join Quality_SurveyObject e WITH(NOLOCK) on e.ID = d.SurveyObjectID");
            // Only plans with SurveyTarget 2 and results whose RowID equals the current user's ID
            // count. OpDate is therefore that user's latest UpdateDate per plan and survey object,
            // and a plan can appear once per object.
            strSql.AppendLine("         where a.SurveyTarget=2 and d.RowID=" + SystemUsers.UserID);
            strSql.AppendLine("         group by d.SurveyObjectID,a.ID");
            strSql.AppendLine("     ) t on a.ID = t.ID");
            // condition is appended after "where 1=1" and may use aliases a and t.
            strSql.AppendLine("     where 1=1 " + Condition);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 更新调查状态
        /// </summary>
        public void UpdateSurveyPlan()
        {
            StringBuilder strSql = new StringBuilder();
            // The updates run only when some plan that has not ended has a Status that disagrees
            // with its dates.
            strSql.AppendLine("if exists (select 1 from Quality_SurveyPlan WITH(NOLOCK) where ((BeginDate > GETDATE() and Status <> 0)");
            // EndDate gets one minute of grace: a plan ending at 10:00 counts as in progress until
            // 10:01.
            strSql.AppendLine("     or (BeginDate < GETDATE() and DATEADD(MINUTE,1,EndDate) > GETDATE() and Status <> 1)");
            strSql.AppendLine("     or (DATEADD(MINUTE,1,EndDate) < GETDATE() and Status <> 2)) and Status<>2)");
            strSql.AppendLine("begin");
            // The first two updates skip Status 2, so an ended plan is never reopened even if its
            // dates change. At the exact instant BeginDate equals GETDATE() no condition matches
            // and Status stays as it is.
            strSql.AppendLine("     update Quality_SurveyPlan set Status = 0 where BeginDate > GETDATE() and Status <> 0 and Status<>2");
            strSql.AppendLine("     update Quality_SurveyPlan set Status = 1 where BeginDate < GETDATE() and DATEADD(MINUTE,1,EndDate) > GETDATE() and Status <> 1 and Status<>2");
            // Any plan past EndDate plus one minute is set to 2, which the updates above then
            // leave alone.
            strSql.AppendLine("     update Quality_SurveyPlan set Status = 2 where DATEADD(MINUTE,1,EndDate) < GETDATE() and Status <> 2");
            strSql.AppendLine("end");
            BelleRia.DataSource.Execute(strSql.ToString(), null);
        }
        #endregion

        #region 问卷调查分类管理
        /// <summary>
        /// 调查分类查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetSurveyItemByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // There is no total count here, so callers get one page of items only.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            // row_number numbers the matching items 1 to n in orderby order. The outer filter
            // takes a zero-based page; for example pageSize 15 and currentPage 1 give rows 16 to
            // 30.
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            strSql.AppendLine("         a.*");
            strSql.AppendLine("     from Quality_SurveyItem a WITH(NOLOCK)");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") t");
            strSql.AppendLine("where t.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 批量新增及更新调查分类
        /// </summary>
        /// <param name="SurveyPlanID">调查ID</param>
        /// <param name="ItemSaveStr">调查分类XML</param>
        /// <param name="PrecinctIDs">问卷调查对象</param>
        /// <returns></returns>
        public ReturnCode BatchAddSurveyItem(long SurveyPlanID, string ItemSaveStr, string PrecinctIDs)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@SurveyPlanID", SqlDbType.BigInt, 8, SurveyPlanID);
            // All items arrive as one string (the parameter doc calls it XML) and the targets as
            // another. The procedure applies both in one call, with the current user's ID.
            list.addParameter("@ItemSaveStr", SqlDbType.NVarChar, -1, ItemSaveStr);
            list.addParameter("@PrecinctIDs", SqlDbType.NVarChar, -1, PrecinctIDs);
            list.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode re = BelleRia.DataSource.RunProc("Quality_SurveyItem_BatchAdd", list);
            return re;
        }

        /// <summary>
        /// 删除调查分类
        /// </summary>
        /// <param name="SurveyItemID"></param>
        /// <returns></returns>
        public ReturnCode DeleteSurveyItem(long SurveyItemID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@SurveyItemID", SqlDbType.BigInt, 8, SurveyItemID);
            ReturnCode re = BelleRia.DataSource.RunProc("Quality_SurveyItem_Delete", list);
            // -9010 becomes a message saying this category still has questions and cannot be
            // deleted.
            if (re.Code == -9010)
            {
                re.Summary = "此调查分类存在题目，不能删除";
            }
            return re;
        }

        /// <summary>
        /// 问卷调查对象查询
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrecinctList()
        {
            // The user ID is written into the batch as a number. User 1, or a user named admin,
            // gets every house with ResKind 1. Other users get ResKind 1 houses that are neither
            // stopped nor deleted and are linked through CRM_OperatorHouse: the assigned house
            // itself, houses in its AncestorID, or houses whose AncestorID contains it. The LIKE
            // tests match an ID framed by | characters, for example '%|25|%', so 125 does not
            // match 25.
            string strSql = @" DECLARE @UserID bigint
                            SET @UserID=" + SystemUsers.UserID + @"
                            IF EXISTS(select 1 from System_Users a WITH(NOLOCK) where a.UserID=@UserID and (@UserID=1 or a.UserName='admin'))
                            BEGIN
                              SELECT ID,HouseName FROM CRM_HouseInfo WITH(NOLOCK) WHERE ResKind=1
                            END
                            ELSE
                            BEGIN
                              SELECT A.ID,A.HouseName
                              FROM CRM_HouseInfo A WITH(NOLOCK)
                              INNER JOIN CRM_OperatorHouse B with(nolock) ON B.AncestorID like '%|' + CONVERT(VARCHAR(20),A.ID) + '|%' or (A.ID=B.HouseID) or A.AncestorID like + '%|' + CONVERT(VARCHAR(20),B.HouseID) + '|%'
                              WHERE B.OperatorCode = @UserID AND A.ResKind=1 AND ISNULL(A.IsStop,0)=0 AND ISNULL(A.IsDelete,0)=0
                            END";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;
        }
        #endregion

        #region 问卷调查结果统计
        /// <summary>
        /// 问卷调查结果统计
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="surveyPlanID"></param>
        /// <param name="houseid"></param>
        /// <returns></returns>
        public DataTable SurveyRecordCollect_Post(string condition, long surveyPlanID, string houseid)
        {
            ParameterList lst = new ParameterList();
            DataTable dtTemp = new DataTable();
            lst.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            lst.addParameter("@HouseID", SqlDbType.NVarChar, -1, houseid);
            lst.addParameter("@SurveyPlanID", SqlDbType.BigInt, 8, surveyPlanID);
            lst.addParameter("@OpUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rv = BelleRia.DataSource.RunProc("SurveyRecordCollect_Post", lst, dtTemp);
            // A negative Code is raised as an exception carrying the procedure's Summary. Callers
            // get either the filled table or an exception, never a failed ReturnCode.
            if (rv.Code < 0)
            {
                throw new Exception(rv.Summary);
            }
            return dtTemp;
        }

        /// <summary>
        /// 问卷调查结果统计
        /// </summary>
        public DataTable SurveyRecordCollectScore_Post(string condition, long surveyPlanID, string houseid)
        {
            ParameterList lst = new ParameterList();
            DataTable dtTemp = new DataTable();
            lst.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            lst.addParameter("@HouseID", SqlDbType.NVarChar, -1, houseid);
            lst.addParameter("@SurveyPlanID", SqlDbType.BigInt, 8, surveyPlanID);
            lst.addParameter("@OpUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // It takes the same parameters and follows the same exception rule as
            // SurveyRecordCollect_Post, but calls the score procedure.
            ReturnCode rv = BelleRia.DataSource.RunProc("SurveyRecordCollectScore_Post", lst, dtTemp);
            if (rv.Code < 0)
            {
                throw new Exception(rv.Summary);
            }
            return dtTemp;
        }

        #endregion
    }
}
