/*
 * Builds and runs SQL text for the UnderTake_ReCheck table and its related record, detail, file
 * and parameter tables, and returns the results as ReturnCode values, DataTables or scalar values.
 * Insert and Update turn a Hashtable of column/value pairs into a single statement. The deletes
 * and UpdatePlanState first pass their comma-separated id lists through ToIdList. The list queries
 * join each recheck to its UnderTake_Record, departments, users and check standard, and page the
 * rows with row_number. The item queries expand the three-level check standard item tree against
 * the record details. No state is shared between calls; every method opens its own round trip
 * through DataSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Data;
using System.Collections;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// UnderTakeReCheck类，UnderTake_ReCheck表数据操作类
    /// </summary>
    public class UnderTakeReCheck
    {
        /// <summary>
        /// 新增数据操作
        /// </summary>
        /// <param name="ht">字供数据</param>
        /// <returns>返回状态码</returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values are read in the same pass over the Hashtable, so the column list and
            // value list stay aligned even though Hashtable order is not fixed.
            IDictionaryEnumerator de = ht.GetEnumerator();
            StringBuilder insertSql = new StringBuilder();
            StringBuilder sbSqlKey = new StringBuilder();
            StringBuilder sbSqlValue = new StringBuilder();

            while (de.MoveNext())
            {
                // Each column name has its spaces removed and any ']' doubled before it is wrapped
                // in brackets; a comma follows every name and is cut off later.
                sbSqlKey.Append("[" + PublicFuction.CStrToSqlStr(de.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // The value is compared untrimmed, so only an exact empty string becomes SQL Null;
                // "  " is stored as the quoted spaces, unlike in Update, which trims first.
                if (!de.Value.ToString().Equals(""))
                {
                    sbSqlValue.Append("'" + PublicFuction.CStrToSqlStr(de.Value.ToString()) + "',");
                }
                else
                {
                    sbSqlValue.Append("Null,");
                }
            }
            if (sbSqlKey.Length > 0)
            {
                insertSql.AppendLine("Insert into UnderTake_ReCheck ");
                insertSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop, e.g. "[A],[B]," becomes
                // "[A],[B]"; the same is done for the value list on the matching line below.
                insertSql.AppendLine(sbSqlKey.ToString().Substring(0, sbSqlKey.ToString().Length - 1));
                insertSql.AppendLine(")");
                insertSql.AppendLine("values");
                insertSql.AppendLine("(");
                insertSql.AppendLine(sbSqlValue.ToString().Substring(0, sbSqlValue.ToString().Length - 1));
                insertSql.AppendLine(")");
                // SCOPE_IDENTITY() runs in the same batch as the insert, so the query's single
                // result cell is the identity value generated by this insert.
                insertSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(insertSql.ToString(), null, dt);
            // The new id is taken from the first cell only when the call reports a positive code;
            // otherwise the out value is 0.
            if (returnCode.Code > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return returnCode;
        }

        /// <summary>
        /// 根据ID更新一条记录
        /// </summary>
        /// <param name="ht">字段数据</param>
        /// <param name="id">ID，标识一条记录的唯一性</param>
        /// <returns>返回状态码</returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Produces "Update UnderTake_ReCheck Set [k1]='v1',[k2]=Null where ID=n" from the
            // Hashtable. Values have single quotes doubled and are always sent as quoted strings.
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator de = ht.GetEnumerator();
            sbSql.AppendLine("Update UnderTake_ReCheck Set");
            int p = 1;
            while (de.MoveNext())
            {
                // p is 1 only for the first pair; it is then raised to 2, so every later pair is
                // preceded by a comma. E.g. {Remark:"ok", IsConform:""} yields
                // "[Remark]='ok',[IsConform]=Null".
                if (p > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    p++;
                }
                sbSql.Append("[" + de.Key.ToString().Replace("]", "]]") + "]=");

                // Values that are empty or only whitespace are written as Null.
                if (!de.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + de.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            //确定要更新记录向导条件
            if (sbSql.Length > 0)
            {
                // sbSql already holds the "Update ... Set" header at this point, so the where
                // clause by id is appended in every call.
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode returnCode = DataSource.Execute(sbSql.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// 根据ID删除数据
        /// </summary>
        /// <param name="ids">ID集合</param>
        /// <returns>返回状态码</returns>
        public ReturnCode Delete(string ids)
        {
            // ToIdList keeps only entries that parse as integers, so only numbers reach the IN
            // lists below; an input with none becomes "0".
            ids = ToIdList(ids);
            StringBuilder delSql = new StringBuilder();
            // Detail rows that refer to the rechecks are removed before the rechecks themselves,
            // in one batch, so no detail row is left pointing at a removed recheck.
            delSql.AppendLine("Delete from UnderTake_ReCheckDetail  where UnderTakeReCheckID  IN(" + ids + ") ");
            delSql.AppendLine("Delete from UnderTake_ReCheck where id in(" + ids + ")");
            ReturnCode rt = new ReturnCode();
            rt = DataSource.Execute(delSql.ToString(), null);
            return rt;
        }

        /// <summary>
        /// 根据ID删除数据
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>返回状态码</returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode rt = new ReturnCode();
            // Same two deletes as the list overload, for a single id, details first.
            rt = DataSource.Execute("Delete from UnderTake_ReCheckDetail  where UnderTakeReCheckID =" + id + " Delete from UnderTake_ReCheck where id =" + id, null);
            return rt;
        }

        /// <summary>
        /// 查询UnderTake_ReCheck表中数据并返回DataTable
        /// </summary>
        /// <param name="pageSize">页数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        /// <param name="totalCount">查询出的总行数</param>
        /// <returns>DataTable[0] 返回查询出的数据，DataTable[1]返回总行数</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // An empty order falls back to newest id first. Both orderby and condition are
            // inserted as raw SQL text; condition follows "where 1=1 ", so it must start with
            // "and" and may use the aliases a to g.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSql.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name CheckStandardName,b.CheckDate,g.DepartmentName DepartmentName1 ");
            sbSql.AppendLine("     from UnderTake_ReCheck a with(nolock)");
            sbSql.AppendLine("        left join UnderTake_Record b with(nolock) on a.UnderTakeRecordID=b.ID");
            sbSql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sbSql.AppendLine("        left join System_Department g with(nolock) on b.DepartmentID=g.DepartmentID");
            sbSql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sbSql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sbSql.AppendLine("        left join UnderTake_CheckStandard f with(nolock) on b.CheckStandardID=f.ID ");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20 and currentPage 2 the range is 41 to 60;
            // currentPage 0 gives rows 1 to 20.
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sbSql.AppendLine("");
            // The second statement counts over the same joins and condition without paging, so the
            // total matches the filter used for the page.
            sbSql.AppendLine("select COUNT(*) from UnderTake_ReCheck a with(nolock)");
            sbSql.AppendLine("        left join UnderTake_Record b with(nolock) on a.UnderTakeRecordID=b.ID");
            sbSql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sbSql.AppendLine("        left join System_Department g with(nolock) on b.DepartmentID=g.DepartmentID");
            sbSql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sbSql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sbSql.AppendLine("        left join UnderTake_CheckStandard f with(nolock) on b.CheckStandardID=f.ID ");
            sbSql.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            // The DataSet holds two tables: the page rows first, then the single count cell read
            // here.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询UnderTake_ReCheck表中数据并返回DataTable
        /// </summary>
        /// <param name="pageSize">页数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序方式</param>
        /// <returns>DataTable 返回查询出的数据</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Same paging as the other overload but without the count query, without the g
            // department join and without the CheckDate and DepartmentName1 columns, so condition
            // must not refer to alias g here.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSql.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name CheckStandardName ");
            sbSql.AppendLine("     from UnderTake_ReCheck a with(nolock)");
            sbSql.AppendLine("        left join UnderTake_Record b with(nolock) on a.UnderTakeRecordID=b.ID");
            sbSql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sbSql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sbSql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sbSql.AppendLine("        left join UnderTake_CheckStandard f with(nolock) on b.CheckStandardID=f.ID ");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sbSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询UnderTake_ReCheck表中数据行数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>返回所查数据的总行数</returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sbSql = new StringBuilder();
            // Counts rows under the same joins as the second GetByQuery overload (no alias g), so
            // condition may use aliases a to f only.
            sbSql.AppendLine("select COUNT(*) from UnderTake_ReCheck a with(nolock)");
            sbSql.AppendLine("        left join UnderTake_Record b with(nolock) on a.UnderTakeRecordID=b.ID");
            sbSql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sbSql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sbSql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sbSql.AppendLine("        left join UnderTake_CheckStandard f with(nolock) on b.CheckStandardID=f.ID ");
            sbSql.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 根据ID查询数据信息
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>DataTable 返回查询出的数据</returns>
        public DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            // Returns the recheck row by id with the same lookups as the list query; the record's
            // department comes back as CheckDepartmentName rather than DepartmentName1.
            sbSql.AppendLine("	    select");
            sbSql.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name CheckStandardName,g.DepartmentName CheckDepartmentName,b.CheckDate ");
            sbSql.AppendLine("     from UnderTake_ReCheck a with(nolock)");
            sbSql.AppendLine("        left join UnderTake_Record b with(nolock) on a.UnderTakeRecordID=b.ID");
            sbSql.AppendLine("        left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            sbSql.AppendLine("        left join System_Department g with(nolock) on b.DepartmentID=g.DepartmentID");
            sbSql.AppendLine("        left join System_Users d with(nolock) on a.ReCheckUserID=d.UserID");
            sbSql.AppendLine("        left join System_Users e with(nolock) on b.CheckUserID=e.UserID ");
            sbSql.AppendLine("        left join UnderTake_CheckStandard f with(nolock) on b.CheckStandardID=f.ID ");
            sbSql.AppendLine("     where  a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取复检记录中的考核项目详情
        /// </summary>
        /// <param name="reCheckID"></param>
        /// <param name="whereCondition"></param>
        /// <returns></returns>
        public DataTable GetReCheckItems(long reCheckID, string whereCondition)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // #tmpFile holds, for each positive FileID used by any recheck detail, the number of
            // System_File rows with that FileID; it is joined below as Cnt0.
            sbSql.AppendLine(" select COUNT(*) cnt,FileID into #tmpFile ");
            sbSql.AppendLine(" from System_File with(nolock) where ");
            sbSql.AppendLine(" FileID in(select FileID from UnderTake_ReCheckDetail with(nolock) where FileID > 0)  ");
            sbSql.AppendLine(" group by FileID ");
            sbSql.AppendLine("select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID,c.ItemName CheckContent ,c.CheckMethod,c.ItemScore");
            sbSql.AppendLine("     ,z.CheckRemark,isnull(z.CheckScore,0) CheckScore,isnull(z.CheckScore2,0) CheckScore2,isnull(z.IsPass,0) IsPass,z.ID RecordDetailID");
            sbSql.AppendLine("     ,z.ReviseRequirement,z.RevisePlan,z.ReviseResult,z.ReviewResult,c.OrderStr,c.IsOneVoteItem,z.IsMustItem,z.IsInvolve,z.IsQualified,isnull(z.IsItemInvolve,0) IsItemInvolve");
            sbSql.AppendLine("     ,z.SpanStatus,z.ContentStatus ,a.ItemScore RangScore,z.CheckDate,x.ReCheckRemark,x.IsConform,x.ConformCause,x.ID ReCheckDetailID,x.IsReChecked,isnull(z0.Cnt,0) Cnt0");
            // The standard items form a three-level tree: a is a top-level item (ItemKind 1,
            // ParentID 0), b its ItemKind 2 children and c their ItemKind 3 children. Each result
            // row is one level-3 item with its record detail z and recheck detail x.
            sbSql.AppendLine(" from UnderTake_CheckStandardItem a with(nolock) ");
            sbSql.AppendLine("     left join UnderTake_CheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2");
            sbSql.AppendLine("     left join UnderTake_CheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3");
            sbSql.AppendLine("     left join UnderTake_RecordDetail z with(nolock) on c.ID=z.UnderTakeItemID");
            sbSql.AppendLine("     left join UnderTake_Record y with(nolock) on z.UnderTakeRecordID=y.ID ");
            sbSql.AppendLine("     left join UnderTake_ReCheckDetail x with(nolock) on x.UnderTakeRecordDetailID =z.ID ");
            sbSql.AppendLine("     left join #tmpFile z0 on x.FileID=z0.FileID and x.FileID>0");
            // Filtering on y.IsChecked and x.UnderTakeReCheckID in the where clause drops every
            // row that has no checked record and no detail for this recheck, even though the joins
            // are left joins.
            sbSql.AppendLine(" where a.ItemKind=1 and a.ParentID=0 and y.IsChecked=1 and x.UnderTakeReCheckID = " + reCheckID);
            // Rows whose branch stops before level 3 (c.ID null) are removed.
            sbSql.AppendLine("     and isnull(c.ID,0)<>0");
            // whereCondition is appended as raw SQL after the fixed filters, so it must start with
            // "and" or be empty.
            sbSql.AppendLine(" " + whereCondition);
            // Sorted by the top-level item, then by the content item's OrderStr, so items print
            // grouped by their top-level item.
            sbSql.AppendLine(" order by CheckSpanID,OrderStr ");
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取抽检记录中的考核项目详情
        /// </summary>
        /// <param name="recordID"></param>
        /// <param name="whereCondition"></param>
        /// <returns></returns>
        public DataTable GetRecordItems(long recordID, string whereCondition)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // Same temp table and column list as GetReCheckItems; the rows are selected by the
            // record rather than by the recheck.
            sbSql.AppendLine(" select COUNT(*) cnt,FileID into #tmpFile ");
            sbSql.AppendLine(" from System_File with(nolock) where ");
            sbSql.AppendLine(" FileID in(select FileID from UnderTake_ReCheckDetail with(nolock) where FileID > 0)");
            sbSql.AppendLine(" group by FileID ");
            sbSql.AppendLine("select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID,c.ItemName CheckContent ,c.CheckMethod,c.ItemScore");
            sbSql.AppendLine("     ,z.CheckRemark,isnull(z.CheckScore,0) CheckScore,isnull(z.CheckScore2,0) CheckScore2,isnull(z.IsPass,0) IsPass,z.ID RecordDetailID");
            sbSql.AppendLine("     ,z.ReviseRequirement,z.RevisePlan,z.ReviseResult,z.ReviewResult,c.OrderStr,c.IsOneVoteItem,z.IsMustItem,z.IsInvolve,z.IsQualified,isnull(z.IsItemInvolve,0) IsItemInvolve");
            sbSql.AppendLine("     ,z.SpanStatus,z.ContentStatus ,a.ItemScore RangScore,z.CheckDate,x.ReCheckRemark,x.IsConform,x.ConformCause,x.ID ReCheckDetailID,x.IsReChecked,isnull(z0.Cnt,0) Cnt0");
            sbSql.AppendLine(" from UnderTake_CheckStandardItem a with(nolock) ");
            sbSql.AppendLine("     left join UnderTake_CheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2");
            sbSql.AppendLine("     left join UnderTake_CheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3");
            // recordID is applied in the join conditions of z and y; the y.IsChecked=1 filter in
            // the where clause then keeps only items that have a detail row in this record.
            sbSql.AppendLine("     left join UnderTake_RecordDetail z with(nolock) on c.ID=z.UnderTakeItemID and z.UnderTakeRecordID=" + recordID);
            sbSql.AppendLine("     left join UnderTake_Record y with(nolock) on z.UnderTakeRecordID=y.ID and y.ID=" + recordID);
            // x is not limited to one recheck, so an item with detail rows in several rechecks of
            // the record appears once per such detail.
            sbSql.AppendLine("     left join UnderTake_ReCheckDetail x with(nolock) on x.UnderTakeRecordDetailID =z.ID ");
            sbSql.AppendLine("     left join #tmpFile z0 on x.FileID=z0.FileID and x.FileID>0");
            sbSql.AppendLine(" where a.ItemKind=1 and a.ParentID=0 and y.IsChecked=1 ");
            sbSql.AppendLine("     and isnull(c.ID,0)<>0");
            sbSql.AppendLine(" " + whereCondition);
            sbSql.AppendLine(" order by CheckSpanID,OrderStr ");
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }
        
        /// <summary>
        /// 复检保存操作
        /// </summary>
        /// <param name="reCheckID"></param>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode UnderTakeReCheckDetailSave(long reCheckID, string saveStr)
        {
            ParameterList parms = new ParameterList();
            // A size of -1 sends @SaveStr as varchar(max), so the saved string is not limited by a
            // fixed length; its layout is decided by the stored procedure.
            parms.addParameter("@ReCheckID", SqlDbType.BigInt, 8, reCheckID);
            parms.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            ReturnCode returnCode = DataSource.RunProc("UnderTake_ReCheckDetailSave", parms);
            return returnCode;
        }

        /// <summary>
        /// 批量生成复查
        /// </summary>
        /// <param name="ids">抽检记录id</param>
        /// <param name="userID">复查员</param>
        /// <returns></returns>
        public ReturnCode Frequency_ReCheck(string ids, long userID)
        {
            ParameterList parms = new ParameterList();
            // ids is passed unchanged as one nvarchar(1000) string of record ids; the procedure
            // UnderTake_ReCheck_Multiple_Save creates the rechecks for the user.
            parms.addParameter("@RecordIDs", SqlDbType.NVarChar, 1000, ids);
            parms.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode returnCode = DataSource.RunProc("UnderTake_ReCheck_Multiple_Save", parms);
            return returnCode;
        }



        /// <summary>
        /// 通过ID更新整改计划状态值
        /// </summary>
        /// <param name="ids">ids用逗号(,)分隔</param>
        /// <param name="state">整改计划状态。当为0时，表示未填写，当为1时，表示计划中，为2时表示有通过的计划</param>
        /// <returns></returns>
        public ReturnCode UpdatePlanState(string ids, int state)
        {
            ReturnCode returnCode = new ReturnCode();
            // Sets PlanState on UnderTake_Record rows, not on rechecks; ids go through ToIdList
            // first.
            string sqlStr = "Update UnderTake_Record set PlanState=" + state + " where ID IN(" + ToIdList(ids) + ")";
            returnCode = DataSource.Execute(sqlStr, null);
            return returnCode;
        }


        /// <summary>
        /// 返回参数表中的参数是否存在
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public int IsItemShow(string ParamTypeID)
        {
            int idata = 0;
            // Single quotes in the parameter type are doubled and null becomes an empty string
            // before it is placed in the quoted literal.
            string sqlstr = "select top 1 * from System_ParamValue with(nolock) where ParamTypeID = '" + (ParamTypeID ?? string.Empty).Replace("'", "''") + "'";
            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first matching row is read; 0 is returned when no row matches or
                    // the value converts to 0.
                    idata = PublicFuction.CNullToInt(dt.Rows[0]["ParamValue"]);
                }
            }
            return idata;
        }

        /// <summary>
        /// 根据登录人的ID获取其所在组织结构DepartmentID
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string GetDepartmentsID(long userID)
        {
            string DepartmentsID = "";
            // The REPLACE chain wraps the stored list in '|' and strips edge commas. E.g.
            // ",12,15," becomes "|,12,15,|", then "12,15,|" after '|,' is removed, "12,15|" after
            // ',|' is removed, and "12,15" once the remaining '|' is removed.
            string sqlstr = "select REPLACE(REPLACE(REPLACE(REPLACE('|'+DepartmentsID+'|', ',,','|'),'|,',''),',|',''),'|','') DepartmentsID from System_UserPermission with(nolock) where UserID=" + userID;
            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Returns the first row's value, or an empty string when the user has no
                // permission row.
                DepartmentsID = PublicFuction.CNullToStr(dt.Rows[0][0]);
            }
            return DepartmentsID;
        }

        /// <summary>
        /// 获取公司ID
        /// </summary>
        /// <returns></returns>
        public long GetCompanyID()
        {
            long companyID = 0;
            // Reads every company row but returns only the first CompanyID, or 0 when the table is
            // empty.
            string sqlstr = "SELECT CompanyID FROM dbo.System_Company with(nolock)";
            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                companyID = PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
            }
            return companyID;
        }
        /// <summary>
        /// 获取是否显示检项
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public long GetParamValueID(string ID)
        {
            long ParamValue = 0;
            // Looks only at the row with ParamValueID 1 for the given type, and returns its
            // ParamValue as a number, or 0 when that row is absent.
            string sqlstr = "SELECT ParamValue FROM System_ParamValue with(nolock) where ParamValueID=1 and  ParamTypeID='" + (ID ?? string.Empty).Replace("'", "''") + "'";
            DataTable dt = new DataTable();
            DataSource.Query(sqlstr, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ParamValue = PublicFuction.CNullToInt64(dt.Rows[0]["ParamValue"]);
            }
            return ParamValue;
        }

        /// <summary>
        /// 获取巡查规则是合格制还是扣分制
        /// </summary>
        /// <returns></returns>
        public int GetIsQualifiedOrScore(int recordID)
        {
            int ret = 0;
            // Finds the check standard through the record's CheckStandardID; a record id with no
            // match yields 0.
            string strSql = @" select IsQualifiedOrScore from UnderTake_CheckStandard a with(nolock) ,UnderTake_Record b with(nolock) where  a.ID=b.CheckStandardID and b.ID="+recordID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ret = PublicFuction.CNullToInt(dt.Rows[0]["IsQualifiedOrScore"]);
            }
            return ret;
        }

        /// <summary>
        /// 将逗号分隔的ID串整理为只含数字的列表
        /// </summary>
        /// <param name="ids">ids用逗号(,)分隔</param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            // A null input is treated as empty, so Split yields one empty part, which fails to
            // parse.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                // Whitespace and single quotes around each part are removed before parsing. E.g. "
                // '12', abc ,7" gives 12 and 7, and "abc" is dropped.
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            // Parsed values are joined without spaces, e.g. "12,7"; when nothing parses the result
            // is "0".
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "0";
        }
    }
}
