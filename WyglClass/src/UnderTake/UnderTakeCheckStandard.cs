/*
 * Reads and writes check standards in UnderTake_CheckStandard, along with their precinct links in
 * UnderTake_CheckStandardPrecinct. Insert and Update take a Hashtable of columns in which a
 * "PrecinctID" entry is not a column: its comma list is written to the link table inside the same
 * transaction batch. Delete(string) refuses with Code -99 when records, plan details, schedules or
 * schedule relations reference the ids. Otherwise it removes frequencies, point items, links,
 * users, problem items, items and the standards in one batch, and Delete(long) adds its own record
 * check before delegating. The userID overload of GetByQuery limits the list to standards linked
 * to houses the operator is assigned, plus their ancestors. Item listing and copying go through
 * stored procedures.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// Holds no state; every method builds its SQL text and runs it through DataSource.
    /// </summary>
    public class UnderTakeCheckStandard
    {

        #region 方法

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="ht">字段信息</param>
        /// <param name="id">返回记录ID</param>
        /// <returns></returns>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            string PrecinctIDs = string.Empty;
            while (enumerator.MoveNext())
            {
                // The "PrecinctID" key is kept out of the column list, because precincts live in
                // the link table rather than on the standard row.
                if (enumerator.Key.ToString() != "PrecinctID")
                {
                    sb1.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                    if (!enumerator.Value.ToString().Equals(""))
                    {
                        sb2.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                    }
                    else
                    {
                        sb2.Append("Null,");
                    }
                }
                else
                {
                    // Holds the raw comma list, for example "3,8", which is inserted into the
                    // batch below as a quoted literal.
                    PrecinctIDs = BelleRia.Base.PublicFuction.CStrToSqlStr(enumerator.Value.ToString());
                }
            }
            if (sb1.Length > 0)
            {
                // The standard row and its precinct links are wrapped in one explicit transaction
                // inside a single batch.
                sb.AppendLine("BEGIN transaction");
                sb.AppendLine("DECLARE @PrecinctIDs VARCHAR(max),@CheckStandardID bigint");
                sb.AppendLine("Insert into UnderTake_CheckStandard ");
                sb.AppendLine("(");
                sb.AppendLine(sb1.ToString().Substring(0, sb1.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sb2.ToString().Substring(0, sb2.ToString().Length - 1));
                sb.AppendLine(")");
                // The new identity is captured into a variable before the link insert runs, so the
                // value selected at the end is the standard's ID.
                sb.AppendLine("select @CheckStandardID= SCOPE_IDENTITY()");
                if (!string.IsNullOrEmpty(PrecinctIDs))
                {
                    sb.AppendLine("set @PrecinctIDs ='" + PrecinctIDs + "'");
                    sb.AppendLine("INSERT INTO UnderTake_CheckStandardPrecinct(CheckStandardID,PrecinctID)");
                    // Adds one link row for each value that f_splitstr returns in F1 from the
                    // comma list. With "3,8" the new standard gets links to 3 and 8.
                    sb.AppendLine("select @CheckStandardID,F1 from f_splitstr(@PrecinctIDs,',')");
                }
                sb.AppendLine("select @CheckStandardID");
                sb.AppendLine("commit TRANSACTION");
            }
            DataTable dt = new DataTable();
            ReturnCode objReturnCode = DataSource.Query(sb.ToString(), null, dt);
            // id falls back to 0 when no row came back.
            id = dt.Rows.Count > 0 ? BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return objReturnCode;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();

            System.Collections.IDictionaryEnumerator enumerator = ht.GetEnumerator();
            string PrecinctIDs = string.Empty;
            // The transaction is opened before the loop, so the column updates and the precinct
            // replacement commit together.
            sb.AppendLine("BEGIN transaction");
            sb.AppendLine("DECLARE @PrecinctIDs VARCHAR(max)");
            sb.AppendLine("Update UnderTake_CheckStandard Set");
            int i = 1;
            while (enumerator.MoveNext())
            {
                // As in Insert, the precinct list is taken out of the column assignments.
                if (enumerator.Key.ToString() != "PrecinctID")
                {
                    if (i > 1)
                        sb.Append(",");
                    else
                        i++;
                    sb.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                    // Trimmed values that are empty, including whitespace-only ones, are written
                    // as NULL.
                    if (!enumerator.Value.ToString().Trim().Equals(""))
                    {
                        sb.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                    }
                    else
                    {
                        sb.Append("Null");
                    }
                }
                else
                {
                    PrecinctIDs = BelleRia.Base.PublicFuction.CStrToSqlStr(enumerator.Value.ToString());
                }
            }
            string str = string.Empty;
            // sb always holds the header lines at this point, so the where clause is always
            // appended.
            if (sb.Length > 0)
            {
                sb.AppendLine(" where ID=" + id);
                // Links are replaced only when a non-empty precinct list was supplied. If the key
                // is missing or empty, the existing links are left unchanged.
                if (!string.IsNullOrEmpty(PrecinctIDs))
                {
                    sb.AppendLine("DELETE UnderTake_CheckStandardPrecinct WHERE CheckStandardID=" + id);
                    sb.AppendLine("set @PrecinctIDs ='" + PrecinctIDs + "'");
                    sb.AppendLine("INSERT INTO UnderTake_CheckStandardPrecinct(CheckStandardID,PrecinctID)");
                    // The numeric id is written straight into the select so each new link row
                    // points at this standard.
                    sb.AppendLine("select " + id + ",F1 from f_splitstr(@PrecinctIDs,',')");
                }
            }
            // The commit is appended unconditionally, closing the transaction opened at the top of
            // the batch.
            sb.AppendLine("commit TRANSACTION");
            ReturnCode objReturnCode = DataSource.Execute(sb.ToString(), null);
            return objReturnCode;
        }

        /// <summary>
        /// 删除集合
        /// </summary>
        /// <param name="ids">ID集合</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode objReturnCode = new ReturnCode();
            // The ids are normalised by ToIdList, so the same digits-only list is used by every
            // check and delete below.
            ids = ToIdList(ids);
            //检查是否有绑定查验记录
            DataTable dt = new DataTable();
            // The checks run in order, and the first dependency found returns -99 before anything
            // is deleted.
            DataSource.Query(" select count(*) from UnderTake_Record a with(nolock) where a.CheckStandardID IN(" + ids + ")", null, dt);
            if (dt.Rows[0][0].ToString() != "0")
            {
                objReturnCode.Code = -99;
                objReturnCode.Summary = "该记录已经存在关联的查验记录信息！";
                return objReturnCode;
            }

            //检查是否有绑定查验计划
            DataTable dt1 = new DataTable();
            // Plan details reference items rather than standards, so the query joins through
            // UnderTake_CheckStandardItem to reach CheckStandardID.
            DataSource.Query(" select count(1) from UnderTake_PlanDetail a with(nolock) left join UnderTake_CheckStandardItem b with(nolock) on b.ID=a.ItemID where b.CheckStandardID IN(" + ids + ")", null, dt1);
            if (dt1.Rows[0][0].ToString() != "0")
            {
                objReturnCode.Code = -99;
                objReturnCode.Summary = "该记录已经存在关联的查验记录信息！";
                return objReturnCode;
            }
            DataTable dt2 = new DataTable();
            DataSource.Query(" select count(*) from UnderTake_Schdule a with(nolock) where a.CheckStandardID IN(" + ids + ")", null, dt2);
            if (dt2.Rows[0][0].ToString() != "0")
            {
                objReturnCode.Code = -99;
                objReturnCode.Summary = "该记录已经存在关联的查验计划信息！";
                return objReturnCode;
            }

            //检查是否有绑定年度核查计划
            DataTable dt3 = new DataTable();
            DataSource.Query(" select count(*) from UnderTake_RecordScheduleRelation a with(nolock) where a.StandardID IN(" + ids + ")", null, dt3);
            if (dt3.Rows[0][0].ToString() != "0")
            {
                objReturnCode.Code = -99;
                objReturnCode.Summary = "该记录已经存在关联的年度核查计划信息！";
                return objReturnCode;
            }

            DataTable dt4 = new DataTable();
            // Frequencies are not a blocking dependency: when any exist, a delete statement for
            // them is queued to run with the main batch.
            DataSource.Query(" select count(1) from UnderTake_Frequency a with(nolock) left join UnderTake_CheckStandardItem b with(nolock) on b.ID=a.ItemID where b.CheckStandardID IN(" + ids + ")", null, dt4);
            string deleFrequenys = "";
            string delePoints = "";
            if (dt4.Rows[0][0].ToString() != "0")
            {
                // Ends with ";" because it is concatenated directly before the following
                // statements.
                deleFrequenys = "delete UnderTake_Frequency from UnderTake_Frequency a left join UnderTake_CheckStandardItem b on b.ID=a.ItemID where b.CheckStandardID IN(" + ids + ");";
            }
            DataTable dt5 = new DataTable();
            DataSource.Query("select count(1) from UnderTake_PointItem a with(nolock) left join UnderTake_CheckStandardItem b with(nolock) on b.ID=a.ItemID where b.CheckStandardID IN(" + ids + ")", null, dt5);
            if (dt5.Rows[0][0].ToString() != "0")
            {
                //查询参数，验证是否是一对一还是一对多
                string isOneToOne = new BelleRia.Ado.SystemParamValue().getParamValue("30551210", "1");
                // When the looked-up parameter returns "1", only the point items are deleted.
                // Otherwise any UnderTake_Point row no longer referenced by a point item is
                // removed as well.
                if (isOneToOne == "1")
                {
                    delePoints = "delete UnderTake_PointItem from UnderTake_PointItem a left join UnderTake_CheckStandardItem b on b.ID=a.ItemID where b.CheckStandardID IN(" + ids + ")";
                }
                else
                {
                    delePoints = "delete UnderTake_PointItem from UnderTake_PointItem a left join UnderTake_CheckStandardItem b on b.ID=a.ItemID where b.CheckStandardID IN(" + ids + ");delete UnderTake_Point where ID not in (select PointID from UnderTake_PointItem)";
                }
            }
            // Precinct links are cleared first in the combined batch.
            string deleteHouses = "delete UnderTake_CheckStandardPrecinct where CheckStandardID in (" + ids + ");";
            // Child rows go before parents: links, frequencies, points, users, problem items,
            // items, then the standards. The whole string is sent in one Execute with no explicit
            // transaction.
            objReturnCode = DataSource.Execute(deleteHouses + deleFrequenys + delePoints + " delete UnderTake_StandardUser where CheckStandardID in (" + ids + ");delete from UnderTake_ProblemItem where ItemID  in (select ID from UnderTake_CheckStandardItem  A WHERE A.CheckStandardID IN (" + ids + "));Delete from UnderTake_CheckStandardItem where CheckStandardID IN(" + ids + ")  ;Delete from UnderTake_CheckStandard where id in(" + ids + ")");
            return objReturnCode;
        }

        private static string ToIdList(string ids)
        {
            // Splits, trims, drops empty pieces and reparses each piece as long. For example "
            // 4,,05" becomes "4,5", and non-numeric input throws before any query runs.
            return string.Join(",", ids.Split(',')
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .Select(s => long.Parse(s).ToString()));
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode objReturnCode = new ReturnCode();
            DataTable dt = new DataTable();
            // Repeats the record check done by Delete(string), but with its own message, before
            // delegating to that method.
            DataSource.Query(@" select count(*) from UnderTake_Record a with(nolock) where a.CheckStandardID IN(" + id + ")", null, dt);
            if (dt.Rows[0][0].ToString() != "0")
            {
                objReturnCode.Code = -99;
                objReturnCode.Summary = "该查验分类已经存在查验记录，不能删除！";
                return objReturnCode;
            }
            // The single id is passed to the list overload as text, so the remaining dependency
            // checks and deletes run there.
            objReturnCode = Delete(id.ToString());

            return objReturnCode;
        }

        /// <summary>
        /// 根据查询条件获取列表
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount,string userID)
        {
            // Default order is " t.ID desc". Because the insert below uses SELECT DISTINCT t.ID,
            // the ORDER BY can only reference t.ID.
            orderby = string.IsNullOrEmpty(orderby) ? " t.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            // The identity column numbers the IDs in the sorted order in which they are inserted,
            // and that numbering drives the paging below.
            sb.AppendLine("CREATE TABLE #PageIndex(IndexID INT IDENTITY(1,1),iID BIGINT)");
            //创建数据权限临时表
            sb.AppendLine("CREATE TABLE #templateTable(ID BIGINT,ParentID BIGINT)");
            // The recursive CTE starts from the houses assigned to this operator and walks up
            // ParentID to add every ancestor. An operator assigned a unit under building 10 under
            // precinct 2 therefore gets all three rows.
            sb.AppendLine(";WITH cte AS");
            sb.AppendLine(" (");
            sb.AppendLine(" SELECT ID,ParentID,ResKind FROM CRM_HouseInfo with (nolock) WHERE ID IN(");
            // A null userID is treated as an empty string, and any single quote is doubled.
            sb.AppendLine(" select HouseID from CRM_OperatorHouse with (nolock) where OperatorCode = '" + (userID ?? string.Empty).Replace("'", "''") + "'");
            sb.AppendLine(" )");
            sb.AppendLine(" UNION ALL");
            sb.AppendLine(" SELECT b.ID,b.ParentID,b.ResKind FROM CRM_HouseInfo b with (nolock) ");
            sb.AppendLine(" INNER JOIN cte c ON b.ID = c.ParentID");
            sb.AppendLine(" )");
            sb.AppendLine(" INSERT INTO #templateTable");
            string isOpenHosePermission = new BelleRia.Ado.SystemParamValue().getParamValue("30551204", "1");
            if (isOpenHosePermission == "0")
            {
                sb.AppendLine(" select * from (");
                sb.AppendLine(" select distinct 0 as ID,0 as ParentID from CRM_HouseInfo with (nolock) ");
                sb.AppendLine(" UNION ALL");
                sb.AppendLine(" select ID,ParentID from cte)t");
            }
            else
            {
                sb.AppendLine(" select ID,ParentID from cte");
            }
            sb.AppendLine(" insert into #PageIndex(iID)");
            sb.AppendLine(" SELECT distinct t.ID FROM(");
            // The condition fragment can filter on t's columns: Name, IsMaster, Status,
            // PrecinctID, ClassID, AncestorID and UserName.
            sb.AppendLine(" select a.ID,a.Name,a.IsMaster,a.Status,e.PrecinctID,b.ID as ClassID,b.AncestorID,c.UserName");
            sb.AppendLine(" from UnderTake_CheckStandard a with(nolock)");
            sb.AppendLine(" left join UnderTake_CheckClass b with(nolock) on a.CheckClassID=b.ID");
            sb.AppendLine(" left join System_Users c with(nolock) on c.UserID=a.CreateUserID");
            sb.AppendLine(" left join UnderTake_CheckStandardPrecinct e with(nolock) on e.CheckStandardID=a.ID)t");
            // The inner join keeps only standards that have a precinct link inside the operator's
            // house set. Standards with no links drop out here.
            sb.AppendLine(" inner join #templateTable temp on temp.ID=t.PrecinctID where 1=1 " + condition + " Order By " + orderby);
            // The second query fetches full rows only for IDs in #PageIndex. A standard with
            // several precincts appears once because #PageIndex holds distinct IDs.
            sb.AppendLine(" select z.IndexID ,t.* from ( ");
            sb.AppendLine("     SELECT a.*,b.CheckClassName,c.UserName CreateUserName,n.PrecinctIDs PrecinctListIDs,n.PrecinctNames HouseNames");
            sb.AppendLine("     from UnderTake_CheckStandard a with(nolock)");
            sb.AppendLine("     left join UnderTake_CheckClass b with(nolock) on a.CheckClassID=b.ID ");
            sb.AppendLine("     left join System_Users c with(nolock) on c.UserID=a.CreateUserID ");
            //取楼栋
            sb.AppendLine(" LEFT JOIN  ");
            sb.AppendLine(" ( ");
            sb.AppendLine(" SELECT b.CheckStandardID, ");
            // FOR XML PATH('') concatenates ",id" pieces, and STUFF removes the leading comma:
            // ",3,8" becomes "3,8". Names are built the same way.
            sb.AppendLine(" STUFF((  ");
            sb.AppendLine(" SELECT ','+ CAST(PrecinctID AS VARCHAR(50)) FROM UnderTake_CheckStandardPrecinct a with(nolock) WHERE b.CheckStandardID = a.CheckStandardID FOR XML PATH('') ");
            sb.AppendLine(" ),1 ,1, '') PrecinctIDs, ");
            sb.AppendLine(" STUFF((  ");
            sb.AppendLine(" SELECT ','+ ResName FROM UnderTake_CheckStandardPrecinct c with(nolock)  LEFT JOIN CRM_HouseInfo f with(nolock) ON c.PrecinctID=f.ID WHERE b.CheckStandardID = c.CheckStandardID FOR XML PATH('') ");
            sb.AppendLine(" ),1 ,1, '') PrecinctNames  ");
            sb.AppendLine(" FROM UnderTake_CheckStandardPrecinct b with(nolock) LEFT JOIN CRM_HouseInfo d with(nolock) ON b.PrecinctID=d.ID ");
            sb.AppendLine(" GROUP BY b.CheckStandardID ");
            sb.AppendLine(" ) n ON a.ID=n.CheckStandardID)t ");
            sb.AppendLine(" Inner join #PageIndex Z on t.ID=Z.iID ");
            // Pages by IndexID and is zero-based: pageSize 10 with currentPage 1 returns IndexIDs
            // 11–20.
            sb.AppendLine(" where Z.IndexID between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sb.AppendLine(" Order By Z.IndexId");
            // The total is the number of distinct IDs that passed the permission and condition
            // filters, returned as the second result set.
            sb.AppendLine(" Select count(*) from #PageIndex ");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            totalCount = 0;
            //分页
            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件获取列表
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Pages like the userID overload but applies no house permission filter, and columns
            // are addressed through alias a, or b for the class.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select * from ");
            sb.AppendLine(" (");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("            a.*,b.CheckClassName");
            sb.AppendLine("     from UnderTake_CheckStandard a with(nolock)");
            sb.AppendLine("     left join UnderTake_CheckClass b with(nolock) on a.CheckClassID=b.ID ");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(" ) mail");
            sb.AppendLine(" where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sb.AppendLine(" ");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件获取列表的总记录数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sb = new StringBuilder();
            // Counts with the same join as the unfiltered GetByQuery, so a condition written for
            // that method works here too.
            sb.AppendLine(" select COUNT(*) from UnderTake_CheckStandard a with(nolock)");
            sb.AppendLine(" left join UnderTake_CheckClass b with(nolock) on a.CheckClassID=b.ID ");
            sb.AppendLine(" where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 判断是否有相同的查验标准维护
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetSameSum(string condition)
        {
            int count = 0;
            // The inner join counts one row per precinct link, so standards without links are
            // never counted. The condition can filter on both a and b.
            string sql = "select count(1) from UnderTake_CheckStandard a with(nolock) " +
                         "inner join UnderTake_CheckStandardPrecinct b with(nolock) " +
                         "on b.CheckStandardID=a.ID" +
                         " where 1=1 " + condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                count = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return count;
        }
        /// <summary>
        /// 获取某条记录
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            // Returns one standard with its class name and the name of the standard named by
            // StandardMasterID. Its precinct IDs and house names come back as comma lists, under
            // the aliases PrecinctID and HouseName.
            DataSource.Query("select a.CheckClassID,a.Name,a.SumScore,a.Remark,a.StandardMasterID,a.Status,a.IsQualifiedOrScore,b.CheckClassName" +
                            ",a1.Name MasterName," +
                            "n.PrecinctIDs PrecinctID,n.PrecinctNames HouseName " +
                            "from UnderTake_CheckStandard a with(nolock) " +
                            "left join UnderTake_CheckStandard a1 with(nolock) on a.StandardMasterID=a1.ID " +
                            "left join UnderTake_CheckClass b with(nolock) on a.CheckClassID=b.ID " +
                            "LEFT JOIN  (  " +
                            "SELECT b.CheckStandardID,  STUFF(( " +
                            "SELECT ','+ CAST(PrecinctID AS VARCHAR(50)) FROM UnderTake_CheckStandardPrecinct a with(nolock) WHERE b.CheckStandardID = a.CheckStandardID FOR XML PATH('') " +
                            "),1 ,1, '') PrecinctIDs,  STUFF(( " +
                            "SELECT ','+ ResName FROM UnderTake_CheckStandardPrecinct c with(nolock)  LEFT JOIN CRM_HouseInfo f with(nolock) ON c.PrecinctID=f.ID WHERE b.CheckStandardID = c.CheckStandardID FOR XML PATH('') " +
                            "),1 ,1, '') PrecinctNames  " +
                            "FROM UnderTake_CheckStandardPrecinct b with(nolock) LEFT JOIN CRM_HouseInfo d with(nolock) ON b.PrecinctID=d.ID  WHERE b.CheckStandardID=" + id +
                            "GROUP BY b.CheckStandardID  ) n ON a.ID=n.CheckStandardID " +
                            " WHERE a.ID=" + id, null, dt);
            return dt;
        }
        #endregion


        #region 存储过程封装
        /// <summary>
        /// 获取查验标准明细
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // currentPage and pageSize are passed unchanged. The procedure is expected to return
            // rows in the first table and the total in the second.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.BigInt, 8, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.BigInt, 8, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode objReturnCode = DataSource.RunProc("UnderTake_CheckStandardItem_GetByQuery", paramList, ds);
            // totalCount stays 0 when the second result set has no row.
            totalCount = 0;
            //分页
            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }


        /// <summary>
        /// 复制记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Copy(long id)
        {
            ParameterList paramList = new ParameterList();
            // The source standard's ID and the current user's ID go to the copy procedure, which
            // creates the copy.
            paramList.addParameter("@FromStandardID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            ReturnCode objReturnCode = DataSource.RunProc("UnderTake_CheckStandard_Copy", paramList);
            return objReturnCode;
        }
        #endregion

    }
}
