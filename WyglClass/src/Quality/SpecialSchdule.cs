/*
 * Reads and writes special schedule data: groups in Quality_SpecialSchdule, their sub-schedules,
 * the users and conditions of those sub-schedules, and the plans, plan details and revise logs
 * beneath them. Deletes either refuse when child rows exist or cascade bottom-up through the
 * dependent tables. Inserts and updates build SQL text from a Hashtable of column/value pairs.
 * Generation, auditing and the saving of check users and conditions are handed to stored
 * procedures whose @ErrMsg value is read back on failure. Every comma-separated ID list spliced
 * into SQL first goes through SafeIds, every Hashtable key used as a column goes through
 * QuoteColumn, and every paged list expects its procedure to return the total count in a second
 * result table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Quality
{
    /// <summary>
    /// 专项计划类
    /// </summary>
    public class SpecialSchdule
    {
        /// <summary>
        /// 根据ID批量删除计划
        /// </summary>
        public ReturnCode DeleteSchdule(string ids)
        {
            // SafeIds reduces the input to plain integers joined by commas, or "0" when nothing
            // parses, so the IN lists below are never empty; for example "3, '7',x" becomes "3,7".
            ids = SafeIds(ids);
            ReturnCode ExecModel = new ReturnCode();
            // Counts sub-schedules that belong to any of the groups; a single child anywhere
            // blocks the whole batch, so either all listed groups are deleted or none.
            string strSql = "select count(1) from Quality_SpecialSubSchdule with(nolock) where SchduleID in (" + ids + ")";
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            int num = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            // On a blocked delete, Code is set to -1 with a message and no delete statement is
            // sent.
            if (num > 0)
            {
                ExecModel.Code = -1;
                ExecModel.Message = "要删除的专项计划组下还存在子计划";
            }
            else
            {
                // Only the group rows are removed here, because the count above found no
                // sub-schedules depending on them.
                ExecModel = BelleRia.DataSource.Execute("Delete from Quality_SpecialSchdule where ID in(" + ids + ");", null);
            }
            return ExecModel;
        }

        /// <summary>
        /// Deletes the groups together with everything beneath them, without the child check that
        /// DeleteSchdule performs.
        /// </summary>
        public ReturnCode DeleteAllSchdule(string ids)
        {
            ids = SafeIds(ids);
            ReturnCode ExecModel = new ReturnCode();
            // Statements run from the deepest table upward: revise logs, plan details, plans,
            // conditions by either side, users, sub-schedules, then groups. Each earlier statement
            // finds its rows by joining through Quality_SpecialSubSchdule on SchduleID, so those
            // sub-schedule rows must still exist when it runs. Moving their delete earlier would
            // leave the deeper rows unreachable. All statements are sent in one Execute call.
            ExecModel = BelleRia.DataSource.Execute("Delete from Quality_SpecialSubPlanDetailReviseLog where PlanDetailID in (select a.ID from Quality_SpecialSubPlanDetail a with(nolock) join Quality_SpecialSubPlan b with(nolock) on a.PlanID=b.ID join Quality_SpecialSubSchdule c with(nolock) on b.SubSchduleID=c.ID where c.SchduleID in(" + ids + "));Delete from Quality_SpecialSubPlanDetail where PlanID in(select b.ID from Quality_SpecialSubPlan b with(nolock) join Quality_SpecialSubSchdule c with(nolock) on b.SubSchduleID=c.ID where c.SchduleID in(" + ids + "));Delete from Quality_SpecialSubPlan where SubSchduleID in(select ID from Quality_SpecialSubSchdule with(nolock) where SchduleID in(" + ids + "));Delete from Quality_SpecialSubSchduleCondition where SubSchduleID in(select ID from Quality_SpecialSubSchdule with(nolock) where SchduleID in(" + ids + "));Delete from Quality_SpecialSubSchduleCondition where AnotherSubSchduleID in(select ID from Quality_SpecialSubSchdule with(nolock) where SchduleID in(" + ids + "));Delete from Quality_SpecialSubSchduleUser where SubSchduleID in(select ID from Quality_SpecialSubSchdule with(nolock) where SchduleID in(" + ids + "));Delete from Quality_SpecialSubSchdule where SchduleID in(" + ids + ");Delete from Quality_SpecialSchdule where ID in(" + ids + ");", null);
            return ExecModel;
        }


        /// <summary>
        /// 根据ID批量删除计划
        /// </summary>
        public ReturnCode DeleteSubSchdule(string ids)
        {
            ids = SafeIds(ids);
            ReturnCode ExecModel = new ReturnCode();
            // The guard checks only for plans. Users and conditions attached to the sub-schedule
            // do not block the delete and are removed along with it.
            string strSql = "select count(1) from Quality_SpecialSubPlan with(nolock) where SubSchduleID in (" + ids + ")";
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            int num = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            if (num > 0)
            {
                ExecModel.Code = -1;
                ExecModel.Message = "要删除的专项子计划下还存在任务";
            }
            else
            {
                // Condition rows are deleted by both SubSchduleID and AnotherSubSchduleID, because
                // a condition can point at a sub-schedule from either column. The sub-schedule row
                // itself goes last.
                ExecModel = BelleRia.DataSource.Execute("Delete from Quality_SpecialSubSchduleUser where SubSchduleID in(" + ids + ");Delete from Quality_SpecialSubSchduleCondition where SubSchduleID in(" + ids + ");Delete from Quality_SpecialSubSchduleCondition where AnotherSubSchduleID in(" + ids + ");Delete from Quality_SpecialSubSchdule where ID in(" + ids + ");", null);

            }
            return ExecModel;
        }

        /// <summary>
        /// Works like DeleteAllSchdule but starts at the sub-schedule level, so parent group rows
        /// are left in place.
        /// </summary>
        public ReturnCode DeleteAllSubSchdule(string ids)
        {
            ids = SafeIds(ids);
            ReturnCode ExecModel = new ReturnCode();
            // Revise logs are located through plan details and plans, and plan details through
            // plans. The plan rows must therefore be deleted after both of those statements, which
            // the order here keeps.
            ExecModel = BelleRia.DataSource.Execute("Delete from Quality_SpecialSubPlanDetailReviseLog where PlanDetailID in (select a.ID from Quality_SpecialSubPlanDetail a with(nolock) join Quality_SpecialSubPlan b with(nolock) on a.PlanID=b.ID where b.SubSchduleID in(" + ids + "));Delete from Quality_SpecialSubPlanDetail where PlanID in(select ID from Quality_SpecialSubPlan with(nolock) where SubSchduleID in(" + ids + ")) ;Delete from Quality_SpecialSubPlan where SubSchduleID in(" + ids + ");Delete from Quality_SpecialSubSchduleCondition where SubSchduleID in(" + ids + ");Delete from Quality_SpecialSubSchduleCondition where AnotherSubSchduleID in(" + ids + ");Delete from Quality_SpecialSubSchduleUser where SubSchduleID in(" + ids + ");Delete from Quality_SpecialSubSchdule where ID in(" + ids + ");", null);
            return ExecModel;

        }
        /// <summary>
        /// 生成专项计划组
        /// </summary>
        public ReturnCode Generate(long schduleID)
        {
            ParameterList cmdParms = new ParameterList();
            // @ErrMsg is added first so that getParameter(0) below reads it; inserting another
            // parameter ahead of it would change that index.
            cmdParms.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            cmdParms.addParameter("@SchduleID", SqlDbType.BigInt, 8, schduleID);
            // The user ID passed to the procedure is read from SystemUsers.UserID at call time.
            cmdParms.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID); ;
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_SpecialSchdule_Generate", cmdParms);
            // When Code is -9010 or lower, Summary receives the @ErrMsg text. For example, Code
            // -9010 copies the message, while Code -9009 leaves Summary as RunProc returned it.
            if (!(ExecModel.Code > -9010))
            {
                ExecModel.Summary = cmdParms.getParameter(0).Value.ToString();
            }
            return ExecModel;
        }

        /// <summary>
        /// Same flow as Generate, but the whole ID string goes to the procedure as one NVarChar
        /// value of size -1, without passing through SafeIds.
        /// </summary>
        public ReturnCode GenerateAllSchdule(string schduleIDs)
        {
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // The list is passed exactly as the caller supplied it, so its format must be whatever
            // Quality_SpecialSchdule_GenerateAll accepts.
            cmdParms.addParameter("@SchduleIDs", SqlDbType.NVarChar, -1, schduleIDs);
            cmdParms.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID); ;
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_SpecialSchdule_GenerateAll", cmdParms);
            if (!(ExecModel.Code > -9010))
            {
                ExecModel.Summary = cmdParms.getParameter(0).Value.ToString();
            }
            return ExecModel;
        }
        /// <summary>
        /// 生成专项子计划
        /// </summary>
        public ReturnCode GenerateSubSchdule(long subSchduleID)
        {
            // Same parameter layout as Generate; @ErrMsg stays at index 0, which the read below
            // depends on.
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            cmdParms.addParameter("@SubSchduleID", SqlDbType.BigInt, 8, subSchduleID);
            cmdParms.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID); ;
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_SpecialSubSchdule_Generate", cmdParms);
            if (!(ExecModel.Code > -9010))
            {
                ExecModel.Summary = cmdParms.getParameter(0).Value.ToString();
            }
            return ExecModel;
        }
        /// <summary>
        /// 更新专项生成状态
        /// </summary>
        public ReturnCode UpdateZT(string ids)
        {
            ids = SafeIds(ids);
            ReturnCode ExecModel = new ReturnCode();
            // Sets IsCreate to 1 on every sub-schedule of the listed groups first, then on the
            // groups. The inner select resolves the same rows as a direct SchduleID IN filter
            // would.
            string strSql = "update Quality_SpecialSubSchdule set IsCreate=1 where ID in (select ID from Quality_SpecialSubSchdule with(nolock) where SchduleID in(" + ids + "));update Quality_SpecialSchdule set IsCreate=1 where ID in(" + ids + ")";
            ExecModel = BelleRia.DataSource.Execute(strSql, null);
            return ExecModel;
        }
        /// <summary>
        /// 根据ID返回专项计划组实体
        /// </summary>
        /// <param name="id">ID</param>
        public SpecialSchduleEntity GetEntity(long id)
        {
            // When no row has this ID, Rows[0] throws instead of returning null, so callers must
            // pass an existing ID.
            DataTable dt = GetSchdule(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 带分页返回专项计划组列表
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">页号</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">总条数</param>
        public List<SpecialSchduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the procedure's second result table, and each page row is
            // mapped through ConvertEntity in order.
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<SpecialSchduleEntity> li = new List<SpecialSchduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                SpecialSchduleEntity singleEntity = this.ConvertEntity(dr);
                li.Add(singleEntity);
            }
            return li;
        }
        /// <summary>
        /// 根据ID获取专项计划组
        /// </summary>
        /// <param name="id">ID</param>
        public System.Data.DataTable GetSchdule(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // The user names, house name and two parameter names come from left joins, so a group
            // whose referenced rows are missing is still returned, with null in those columns.
            strSql.AppendLine(" select a.*,a9.UserName as SchduleUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,b.HouseName,h.ParamValueName CheckLayerName,i.ParamValueName ClassTypeName ");
            strSql.AppendLine(" from Quality_SpecialSchdule a with(nolock)");
            strSql.AppendLine(" left join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID ");
            strSql.AppendLine(" left join System_Users a9 with(nolock) on a.SchduleUserID=a9.UserID ");
            strSql.AppendLine(" left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            strSql.AppendLine(" left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");
            // CheckLayer and ClassType are cast to varchar(10) so they can be compared with the
            // text ParamValue column. Each join is limited to one fixed ParamTypeID, so codes from
            // different parameter types cannot mix.
            strSql.AppendLine(" left join System_ParamValue h with(nolock) on h.ParamValue=cast(a.CheckLayer as varchar(10)) and h.ParamTypeID=30551555 ");
            strSql.AppendLine(" left join System_ParamValue i with(nolock) on i.ParamValue=cast(a.ClassType as varchar(10)) and i.ParamTypeID=30550615 ");
            // id is a long, so the concatenated filter contains only digits and an optional minus
            // sign.
            strSql.AppendLine("where a.ID=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 根据ID获取专项子计划
        /// </summary>
        /// <param name="id">ID</param>
        public System.Data.DataTable GetSubSchdule(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // IsExistsCondition is a count rather than a flag: 0 when the sub-schedule owns no
            // condition rows, otherwise the number of them.
            strSql.AppendLine(" select a.*,b.Name StandardName,a9.UserName as AuditUserName,a11.UserName as CreateUserName,a13.UserName as UpdateUserName,(select count(1) from Quality_SpecialSubSchduleCondition with(nolock) where SubSchduleID=a.ID) IsExistsCondition,");
            // for xml path('') concatenates ",id" for each user, stuff removes the first comma,
            // and isnull turns "no users" into an empty string; for example, users 5 and 9 give
            // ",5,9" and then "5,9".
            strSql.AppendLine(" isnull(stuff((select ',' + convert(varchar(max),q.UserID) from Quality_SpecialSubSchduleUser q with(nolock) where q.SubSchduleID=a.ID for xml path('') ),1,1,'' ),'') CheckUserIDs,");
            // Builds the same comma list with user names. A user with no System_Users row yields a
            // null name, which under default null concatenation drops that entry from the list.
            strSql.AppendLine(" isnull(stuff((select ',' + convert(varchar(max),u.UserName) from Quality_SpecialSubSchduleUser q with(nolock) left join System_Users u with(nolock) on u.UserID=q.UserID  where q.SubSchduleID=a.ID for xml path('') ),1,1,'' ),'') CheckUserNames");
            strSql.AppendLine(" from Quality_SpecialSubSchdule a with(nolock)");
            strSql.AppendLine(" left join Quality_QualityCheckStandard b with(nolock) on a.StandardID=b.ID ");
            strSql.AppendLine(" left join System_Users a9 with(nolock) on a.AuditUserID=a9.UserID ");
            strSql.AppendLine(" left join System_Users a11 with(nolock) on a.CreateUserID=a11.UserID ");
            strSql.AppendLine(" left join System_Users a13 with(nolock) on a.UpdateUserID=a13.UserID ");
            strSql.AppendLine("where a.ID=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 根据子计划条件获取子计划依据数据
        /// </summary>
        /// <param name="strCondition">条件</param>
        public System.Data.DataTable GetSubSchduleCondition(string strCondition)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select a.*,b.SchduleID,c.SchduleName AnotherSubSchduleName");
            strSql.AppendLine(" from Quality_SpecialSubSchduleCondition a with(nolock)");
            // The inner join drops condition rows whose owning sub-schedule no longer exists. The
            // left join below keeps rows whose other sub-schedule is missing, with a null
            // AnotherSubSchduleName.
            strSql.AppendLine(" join Quality_SpecialSubSchdule b with(nolock) on a.SubSchduleID=b.ID ");
            strSql.AppendLine(" left join Quality_SpecialSubSchdule c with(nolock) on a.AnotherSubSchduleID=c.ID ");
            // strCondition is appended directly after "where 1=1", so it must begin with its own "
            // and ..." clause; an empty string returns every condition row.
            strSql.AppendLine("where 1=1" + strCondition);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取专项子计划列表
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">页号</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">总条数</param>
        public System.Data.DataTable SubSchdule_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList cmdParms = new ParameterList();
            // PageIndex and PageSize are passed straight through; any interpretation of them
            // happens inside the procedure.
            cmdParms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            cmdParms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            cmdParms.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            cmdParms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // The procedure must return two result sets: the page rows in table 0 and the total
            // count in the first cell of table 1. With fewer tables, the reads below throw.
            ReturnCode ExecModel = DataSource.RunProc("Quality_SpecialSubSchdule_GetByQuery", cmdParms, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same paging contract as SubSchdule_GetByQuery, applied to sub-plans through
        /// Quality_SpecialSubPlan_GetByQuery.
        /// </summary>
        public System.Data.DataTable SubPlan_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            cmdParms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            cmdParms.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            cmdParms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode ExecModel = DataSource.RunProc("Quality_SpecialSubPlan_GetByQuery", cmdParms, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same paging contract, applied to plan details through
        /// Quality_SpecialSubDetail_GetByQuery.
        /// </summary>
        public System.Data.DataTable Detail_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            cmdParms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            cmdParms.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            cmdParms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode ExecModel = DataSource.RunProc("Quality_SpecialSubDetail_GetByQuery", cmdParms, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same paging contract, applied to detail log rows through
        /// Quality_SpecialSubDetailLog_GetByQuery.
        /// </summary>
        public System.Data.DataTable DetailLog_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            cmdParms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            cmdParms.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            cmdParms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode ExecModel = DataSource.RunProc("Quality_SpecialSubDetailLog_GetByQuery", cmdParms, ds);
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

       
        /// <summary>
        /// 批量修改检查人
        /// </summary>
        /// <param name="ID">检查人</param> 
        /// <param name="PlanID">计划ID</param> 
        public ReturnCode ModifyCheckUser(long ID, string PlanID)
        {
            // ID is the check user bound as @ID, and PlanID is the list of plan IDs. Only the list
            // is normalised and concatenated into the statement.
            PlanID = SafeIds(PlanID);
            ReturnCode ExecModel = new ReturnCode();
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            // Every listed plan gets the same CheckUserID. An unparsable list becomes "0" and
            // updates no plan whose ID differs from 0.
            ExecModel = BelleRia.DataSource.Execute("update Quality_SpecialSubPlan set CheckUserID=@ID where ID IN (" + PlanID + ")", cmdParms);
            return ExecModel;
        }
        /// <summary>
        /// 插入专项计划组
        /// </summary>
        /// <param name="ht">插入数据</param>
        /// <param name="id">返回Id</param>
        /// <returns>执行结果</returns>
        public ReturnCode InsertSchdule(Hashtable ht, out long id)
        {
            // Column names and values are collected in one pass over the Hashtable, so the nth
            // column always pairs with the nth value even though Hashtable order is unspecified.
            // For example, {SchduleName:"A", Remark:""} yields ([SchduleName],[Remark]) values
            // ('A',Null), possibly in the other order.
            IDictionaryEnumerator Enumerator = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strCondition = new StringBuilder();
            while (Enumerator.MoveNext())
            {
                // Spaces are removed from the key before bracketing, so "Schdule Name" becomes
                // [SchduleName].
                strField.Append(QuoteColumn(PublicFuction.CStrToSqlStr(Enumerator.Key.ToString()).Replace(" ", "")) + ",");

                // Only an exactly empty string becomes NULL here. A whitespace-only value is
                // inserted as quoted text, unlike UpdateSchdule, which trims before testing.
                if (!Enumerator.Value.ToString().Equals(""))
                {
                    // Every non-empty value is inserted as a quoted string literal, so SQL Server
                    // converts it to the column's type and rejects text it cannot convert.
                    strCondition.Append("'" + PublicFuction.CStrToSqlStr(Enumerator.Value.ToString()) + "',");
                }
                else
                {
                    strCondition.Append("Null,");
                }
            }

            // With an empty Hashtable no statement is built, and an empty string is passed to
            // Query.
            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into Quality_SpecialSchdule ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the same happens for the
                // value list below.
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strCondition.ToString().Substring(0, strCondition.ToString().Length - 1));
                strSql.AppendLine(")");
                // SCOPE_IDENTITY() runs in the same batch, so the single returned row carries the
                // identity generated by this insert.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode ExecModel = BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            // id is 0 when the query returns no rows.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return ExecModel;
        }

        /// <summary>
        /// 修改专项计划组
        /// </summary>
        /// <param name="ht">修改数据</param>
        /// <param name="id">修改记录ID</param>
        /// <returns>执行结果</returns>
        public ReturnCode UpdateSchdule(Hashtable ht, long id)
        {
            // Builds "Update ... Set [k1]='v1',[k2]=Null where ID=id" from the Hashtable. Keys are
            // bracketed but keep their spaces, unlike InsertSchdule.
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator Enumerator = ht.GetEnumerator();

            strSql.AppendLine("Update Quality_SpecialSchdule Set");
            // i works as a first-item flag: the first pair gets no leading comma, and every later
            // pair is preceded by one.
            int i = 1;
            while (Enumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append(QuoteColumn(Enumerator.Key.ToString()) + "=");
                // Values that are empty after trimming become NULL. Other values have single
                // quotes doubled before being wrapped in quotes.
                if (!Enumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + Enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strCondition = string.Empty;
            if (strSql.Length > 0)
            {
                // id is a long, so the where clause restricts the update to the single row with
                // that ID.
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode ExecModel = BelleRia.DataSource.Execute(strSql.ToString(), null);
            return ExecModel;
        }

        /// <summary>
        /// 插入专项子计划
        /// </summary>
        /// <param name="ht">插入数据</param>
        /// <param name="id">返回Id</param>
        /// <returns>执行结果</returns>
        public ReturnCode InsertSubSchdule(Hashtable ht, out long id)
        {
            // Same construction as InsertSchdule, targeting Quality_SpecialSubSchdule; the
            // column/value pairing and the empty-string-to-NULL rule are identical.
            IDictionaryEnumerator Enumerator = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strCondition = new StringBuilder();
            while (Enumerator.MoveNext())
            {
                strField.Append(QuoteColumn(PublicFuction.CStrToSqlStr(Enumerator.Key.ToString()).Replace(" ", "")) + ",");

                if (!Enumerator.Value.ToString().Equals(""))
                {
                    strCondition.Append("'" + PublicFuction.CStrToSqlStr(Enumerator.Value.ToString()) + "',");
                }
                else
                {
                    strCondition.Append("Null,");
                }
            }

            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into Quality_SpecialSubSchdule ");
                strSql.AppendLine("(");
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strCondition.ToString().Substring(0, strCondition.ToString().Length - 1));
                strSql.AppendLine(")");
                // The identity of the new sub-schedule row is returned through this select and
                // read into id below.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode ExecModel = BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return ExecModel;
        }

        /// <summary>
        /// 修改专项子计划
        /// </summary>
        /// <param name="ht">修改数据</param>
        /// <param name="id">修改记录ID</param>
        /// <returns>执行结果</returns>
        public ReturnCode UpdateSubSchdule(Hashtable ht, long id)
        {
            // Same construction as UpdateSchdule, targeting Quality_SpecialSubSchdule. Values that
            // are empty after trimming become NULL, and single quotes are doubled.
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator Enumerator = ht.GetEnumerator();

            strSql.AppendLine("Update Quality_SpecialSubSchdule Set");
            int i = 1;
            while (Enumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append(QuoteColumn(Enumerator.Key.ToString()) + "=");
                if (!Enumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + Enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strCondition = string.Empty;
            if (strSql.Length > 0)
            {
                // The where clause limits the update to the one sub-schedule whose ID equals id.
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode ExecModel = BelleRia.DataSource.Execute(strSql.ToString(), null);
            return ExecModel;
        }

        /// <summary>
        /// 草稿任务生成
        /// </summary>
        /// <param name="SchduleIDs">选中考评ID</param>
        public ReturnCode GenerateTask(string SchduleIDs)
        {
            ParameterList cmdParms = new ParameterList();
            // The ID string is passed unchanged as a VarChar of size 0. No @ErrMsg parameter is
            // registered, so the ReturnCode is returned exactly as RunProc produced it.
            cmdParms.addParameter("@SchduleIDs", SqlDbType.VarChar, 0, SchduleIDs);
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_QualitySpecial_AutoGenerate", cmdParms);
            return ExecModel;
        }


        /// <summary>
        /// 保存检查人
        /// </summary>
        public ReturnCode SaveCheckUser(string checkUserIDs, long subSchduleID)
        {
            ParameterList cmdParms = new ParameterList();

            cmdParms.addParameter("@SubSchduleID", SqlDbType.BigInt, 8, subSchduleID);
            cmdParms.addParameter("@CheckUserIDs", SqlDbType.NVarChar, -1, checkUserIDs);
            cmdParms.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // @ErrMsg is the fourth parameter, so it is read back below as getParameter(3); adding
            // or reordering parameters above it would change that index.
            cmdParms.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_SpecialSchdule_SaveCheckUser", cmdParms);
            if (!(ExecModel.Code > -9010))
                ExecModel.Summary = cmdParms.getParameter(3).Value.ToString();
            return ExecModel;
        }

        /// <summary>
        /// 审核计划
        /// </summary>
        public ReturnCode GoAudit(long planID, string ids, int auditStatus, string reviseLimit, string remark)
        {
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@PlanID", SqlDbType.BigInt, 8, planID);
            cmdParms.addParameter("@DetailIDs", SqlDbType.NVarChar, -1, ids);
            cmdParms.addParameter("@AuditStatus", SqlDbType.Int, 4, auditStatus);
            // reviseLimit arrives as a string and is bound to a DateTime parameter, so its text
            // must be a date the data layer can convert.
            cmdParms.addParameter("@ReviseLimit", SqlDbType.DateTime, 10, reviseLimit);
            cmdParms.addParameter("@Remark", SqlDbType.NVarChar, -1, remark);
            cmdParms.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // @ErrMsg is the seventh parameter added, which is why the failure branch reads
            // getParameter(6).
            cmdParms.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_SpecialPlan_Audit", cmdParms);
            if (!(ExecModel.Code > -9010))
                ExecModel.Summary = cmdParms.getParameter(6).Value.ToString();
            return ExecModel;
        }

        /// <summary>
        /// 保存子计划条件
        /// </summary>
        public ReturnCode SaveCondition(string saveStr, string newStr, long subSchduleID)
        {
            ParameterList cmdParms = new ParameterList();

            cmdParms.addParameter("@SubSchduleID", SqlDbType.BigInt, 8, subSchduleID);
            cmdParms.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            cmdParms.addParameter("@NewSaveStr", SqlDbType.NVarChar, -1, newStr);
            cmdParms.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // @ErrMsg is fifth here, matching getParameter(4) below. saveStr and newStr are passed
            // through as text for the procedure to interpret.
            cmdParms.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_SpecialSchdule_SaveConditon", cmdParms);
            if (!(ExecModel.Code > -9010))
                ExecModel.Summary = cmdParms.getParameter(4).Value.ToString();
            return ExecModel;
        }
        /// <summary>
        /// 将DataRow转换为SpecialSchduleEntity对象实体
        /// </summary>
        /// <param name="dr">包含明细信息的DataRow</param>
        private SpecialSchduleEntity ConvertEntity(DataRow dr)
        {
            // Nullable columns are tested with ToString() != "", because DBNull.ToString() returns
            // an empty string. Skipped fields keep the entity's defaults. Non-empty text that does
            // not parse makes the Parse calls throw.
            SpecialSchduleEntity sl = new SpecialSchduleEntity();
            if (dr["ID"].ToString() != "")
            {
                sl.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                sl.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            // Name columns come from joins, so they are read only when present, which lets rows
            // without those columns still convert. A DBNull name becomes an empty string.
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"] != null)
            {
                sl.HouseName = dr["HouseName"].ToString();
            }
            // SchduleName is read without a presence check, so every row passed in must contain
            // that column; a DBNull value becomes an empty string.
            sl.SchduleName = dr["SchduleName"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                // byte.Parse throws OverflowException for values outside 0 to 255, so CheckLayer
                // must stay within that range.
                sl.CheckLayer = byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr.Table.Columns.Contains("CheckLayerName") && dr["CheckLayerName"] != null)
            {
                sl.CheckLayerName = dr["CheckLayerName"].ToString();
            }
            if (dr["ClassType"].ToString() != "")
            {
                sl.ClassType = int.Parse(dr["ClassType"].ToString());
            }
            if (dr.Table.Columns.Contains("ClassTypeName") && dr["ClassTypeName"] != null)
            {
                sl.ClassTypeName = dr["ClassTypeName"].ToString();
            }
            if (dr["SchduleYear"].ToString() != "")
            {
                sl.SchduleYear = DateTime.Parse(dr["SchduleYear"].ToString());
            }
            if (dr["StartDate"].ToString() != "")
            {
                sl.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                sl.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            }
            if (dr["SchduleDate"].ToString() != "")
            {
                sl.SchduleDate = DateTime.Parse(dr["SchduleDate"].ToString());
            }
            if (dr["SchduleUserID"].ToString() != "")
            {
                sl.SchduleUserID = long.Parse(dr["SchduleUserID"].ToString());
            }
            if (dr.Table.Columns.Contains("SchduleUserName") && dr["SchduleUserName"] != null)
            {
                sl.SchduleUserName = dr["SchduleUserName"].ToString();
            }
            sl.Remark = dr["Remark"].ToString();
            if (dr["IsCreate"].ToString() != "")
            {
                // IsCreate is parsed as a byte; UpdateZT is the method here that sets it to 1.
                sl.IsCreate = byte.Parse(dr["IsCreate"].ToString());
            }
            if (dr["FinishDate"].ToString() != "")
            {
                sl.FinishDate = DateTime.Parse(dr["FinishDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                sl.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            // CreateUserName and UpdateUserName are read without Columns.Contains, so the source
            // row must include them. GetSchdule provides both through its left joins.
            sl.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                sl.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                sl.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            sl.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                sl.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            return sl;
        }


        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            cmdParms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // Unlike the sub-schedule queries, which pass the condition with size -1, this one
            // declares @Condition with size 1000. It also passes the user ID to the procedure.
            cmdParms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            cmdParms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            cmdParms.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_SpecialSchdule_GetByQuery", cmdParms, ds);
            // The total count is read from the first cell of the second result table, the same
            // contract as the other paged methods.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Convenience overload that runs the same paged query and discards the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int num = 0;
            return this.GetByQuery(pageSize, currentPage, condition, orderby, out num);
        }
        /// <summary>
        /// Returns the first cell of the count procedure's first result table as the number of
        /// groups that match the condition.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList cmdParms = new ParameterList();
            cmdParms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode ExecModel = BelleRia.DataSource.RunProc("Quality_SpecialSchdule_GetByQueryCount", cmdParms, ds);
            return BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 将逗号分隔的ID串规整为只含数字的列表
        /// </summary>
        private static string SafeIds(string ids)
        {
            List<string> list = new List<string>();
            // A null input is treated as empty. Each part is trimmed of whitespace and then of
            // single quotes, and parts that are not a valid long are dropped.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    // Re-formatting the parsed value normalises it, so "007" becomes "7" and "+5"
                    // becomes "5". Duplicates are kept.
                    list.Add(value.ToString());
                }
            }
            // Returns "0" when no part parses, so a caller's "IN (...)" clause always receives at
            // least one number.
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "0";
        }

        /// <summary>
        /// 将列名包装为带方括号的标识符
        /// </summary>
        private static string QuoteColumn(string name)
        {
            // Closing brackets inside the name are doubled so the whole name stays a single
            // bracketed identifier; for example, "a]b" becomes "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
