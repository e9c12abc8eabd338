/*
 * Reads and writes inspection records in UnderTake_Record, together with their check-standard
 * items, detail rows, attachment links and BPM workflow rows. Each public method builds either a
 * SQL batch or a ParameterList and hands it to BelleRia.DataSource through Query, Execute or
 * RunProc. It then turns the first cell, the first table or the ReturnCode into its own result.
 * The class holds no fields, so calls are independent and can come in any order. Insert and Update
 * both append the same System_File update, which binds today's unlinked attachments.
 * GetStandardItems depends on GetItemNameSql being placed first in the same batch, and
 * UpdatePlanState and UpdateDelayState share AddIdParameters.
 */
using System.Collections;
using System.Data;

using BelleRia;
using BelleRia.Base;
using System;
using System.Data.SqlClient;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// Stateless: every method creates its own builders, tables and parameter lists, so one
    /// instance can serve any number of calls.
    /// </summary>
    public class UnderTakeRecord
    {
        /// <summary>
        /// Builds one batch in three parts: an INSERT with one column per hashtable entry, an
        /// attachment update, and SELECT SCOPE_IDENTITY(). The new id is read from that last
        /// result. ht must contain FileID and UpdateUserID, because ht["FileID"].ToString() is
        /// called on them. Because every entry becomes a column, these two keys are also written
        /// into UnderTake_Record.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Hashtable order is unspecified, but each key and its value are appended in the same
            // pass. So the n-th column always lines up with the n-th value.
            System.Collections.IDictionaryEnumerator e = ht.GetEnumerator();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            System.Text.StringBuilder keySb = new System.Text.StringBuilder();
            System.Text.StringBuilder valueSb = new System.Text.StringBuilder();
            ParameterList pl = new ParameterList();
            while (e.MoveNext())
            {
                // Each key is passed through CStrToSqlStr, has its spaces removed and any ']'
                // doubled, and is then bracketed. For example, key "Check Date" becomes
                // [CheckDate],. The trailing comma is cut off later.
                keySb.Append("[" + PublicFuction.CStrToSqlStr(e.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exact empty string becomes Null here; whitespace-only text is kept as a
                // quoted literal, unlike in Update. A null hashtable value would throw on
                // ToString().
                if (!e.Value.ToString().Equals(""))
                {
                    // Every non-empty value goes in as a quoted string literal, whatever the
                    // column type, so 5 is written as '5'. SQL Server then converts it implicitly
                    // to the column's type.
                    valueSb.Append("'" + PublicFuction.CStrToSqlStr(e.Value.ToString()) + "',");
                }
                else
                {
                    valueSb.Append("Null,");
                }
            }
            // With an empty hashtable nothing is appended, so Query receives an empty command and
            // a parameter list with no entries.
            if (keySb.Length > 0)
            {
                strSql.AppendLine("Insert into UnderTake_Record ");
                strSql.AppendLine("(");
                strSql.AppendLine(keySb.ToString().Substring(0, keySb.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(valueSb.ToString().Substring(0, valueSb.ToString().Length - 1));
                strSql.AppendLine(")");

                //修改附件信息
                strSql.AppendLine("update System_File set FileID=@FileID where FileID=0 and DateDiff(DD,DateTime,getdate())=0 and CreateUserID=@UpdateUserID");
                // The attachment update gives ht["FileID"] to System_File rows that still have
                // FileID 0, were created today (DateDiff in days equals 0) and were created by
                // ht["UpdateUserID"]. Files uploaded before the record existed are claimed this
                // way.
                pl.addParameter("@FileID", SqlDbType.NVarChar, 4000, ht["FileID"].ToString());
                pl.addParameter("@UpdateUserID", SqlDbType.NVarChar, 4000, ht["UpdateUserID"].ToString());

                // The SELECT must come last. The INSERT and UPDATE return no result set, so this
                // is the one that fills dt. SCOPE_IDENTITY still reports the INSERT's identity,
                // because the System_File update inserts nothing.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), pl, dt);
            // A positive rc.Code counts as success, and then the first cell is read as the id. On
            // any other code, id is set to 0 and rc is still returned to the caller.
            if (rc.Code > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// Builds "Update UnderTake_Record Set [k]='v',... where ID=id" followed by the same
        /// attachment update as Insert. So ht must also contain FileID and UpdateUserID here.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            IDictionaryEnumerator e = ht.GetEnumerator();
            strSql.AppendLine("Update UnderTake_Record Set");
            ParameterList pl = new ParameterList();
            // i works as a first-item flag. The first pass raises it to 2 without writing a comma,
            // and every later pass writes a comma first. For example, {A:"1", B:""} becomes
            // [A]='1',[B]=Null.
            int i = 1;
            while (e.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                // Only ']' is doubled in the key here. Unlike Insert, spaces are kept and
                // CStrToSqlStr is not applied.
                strSql.Append("[" + e.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only for the emptiness test, so whitespace-only input
                // becomes Null. Non-empty values keep their spaces and have single quotes doubled,
                // so O'Neil is written as 'O''Neil'.
                if (!e.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + e.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string strid = string.Empty;
            // strSql already holds the "Update ... Set" header from the start of the method, so
            // this branch runs for every call, including one with an empty ht.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);

                //修改附件信息
                strSql.AppendLine("update System_File set FileID=@FileID where FileID=0 and DateDiff(DD,DateTime,getdate())=0 and CreateUserID=@UpdateUserID");
                pl.addParameter("@FileID", SqlDbType.NVarChar, 4000, ht["FileID"].ToString());
                pl.addParameter("@UpdateUserID", SqlDbType.NVarChar, 4000, ht["UpdateUserID"].ToString());
            }

            // Execute runs the record update and the attachment update in one batch, and its
            // ReturnCode is returned unchanged.
            ReturnCode rc = DataSource.Execute(strSql.ToString(), pl);
            return rc;

        }

        /// <summary>
        /// 根据ids删除多个记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // The whole comma-separated ids string goes to UnderTake_Record_Delete as one
            // NVarChar(4000) value; the splitting happens in the procedure. @ErrMsg is sent empty.
            // The message is taken from the first cell of the first returned table instead, so the
            // procedure must return at least one row.
            ParameterList pl = new ParameterList();
            string ErrMsg = "";

            pl.addParameter("@IDs", System.Data.SqlDbType.NVarChar, 4000, ids);
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50, ErrMsg);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_Record_Delete", pl, ds);
            // This overwrites whatever message DataSource set on rc with the procedure's first
            // cell.
            rc.Message = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// Deletes one row by id without parameters. The long is formatted into the text, and null
        /// is passed as the parameter list.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete from UnderTake_Record where id =" + id, null);
            return rc;
        }

        /// <summary>
        /// Paging and counting happen inside UnderTake_Record_GetByQuery. Tables[0] holds the page
        /// rows, and the first cell of Tables[1] holds the total. A null or empty orderby falls
        /// back to "A.ID desc". The ReturnCode is not checked, so the two tables must exist.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            pl.addParameter("@PageSize", System.Data.SqlDbType.BigInt, 8, pageSize);
            pl.addParameter("@PageIndex", System.Data.SqlDbType.BigInt, 8, currentPage);
            pl.addParameter("@Condition", System.Data.SqlDbType.NVarChar, -1, condition);
            pl.addParameter("@Orderby", SqlDbType.NVarChar, 500, orderby);

            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("UnderTake_Record_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

			/// <summary>
        /// 查询所有数据。分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
			// Pages are zero-based here. condition is appended after "where 1=1", so it must be
			// empty or begin with " and ...". It may refer to the aliases a, b, c and d.
			orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
			
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            // orderby goes inside row_number() over(...). It therefore decides which rows get
            // which rowIndex, and so which rows fall on which page.
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
			
			//查询语句
			strSql.AppendLine("         a.*,b.Name as CheckStandardName,c.DepartmentName,d.UserName CheckUserName");
			
			strSql.AppendLine("     from UnderTake_Record a with(nolock)");
			strSql.AppendLine("         left join UnderTake_CheckStandard b with(nolock) on a.CheckStandardID=b.ID");
			strSql.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
			strSql.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
			strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            // Rows from pageSize*currentPage+1 to pageSize*(currentPage+1) are kept. For example,
            // pageSize 20 and currentPage 2 give rows 41 to 60, and currentPage 0 gives rows 1 to
            // 20.
            strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(strSql.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询所有数据数量
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            // Uses the same joins and the same condition as the paged GetByQuery, so a condition
            // that works there works here and the count matches its row set.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
			strSql.AppendLine("select COUNT(*) from UnderTake_Record a with(nolock)");
			strSql.AppendLine("         left join UnderTake_CheckStandard b with(nolock) on a.CheckStandardID=b.ID");
			strSql.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
			strSql.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
            strSql.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            BelleRia.DataSource.Query(strSql.ToString(), ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Returns the record with names joined from the standard, department, users and parameter
        /// values. The left join to UnderTake_ReCheck gives one row per matching recheck, or one
        /// row with null n columns when there is none.
        /// </summary>
        public DataTable Get(long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("	    select");
			
			//查询语句
			strSql.AppendLine("         a.*,b.IsQualifiedOrScore,b.Name as CheckStandardName,c.DepartmentName,d.UserName CheckUserName,m.ParamValueName CheckModeName,c.AncestorName DepartmentAncestorName ,n.IsReChecked,n.ID ReCheckID ,isnull(b.SumScore,0) SumScore, d1.UserName RevisePlanUserName ");
			
			strSql.AppendLine("     from UnderTake_Record a with(nolock)");
			strSql.AppendLine("         left join UnderTake_CheckStandard b with(nolock) on a.CheckStandardID=b.ID");
			strSql.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
			strSql.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
			// The ParamTypeID filter sits in the ON clause, so a record with no matching parameter
			// value still appears, with a null CheckModeName.
			strSql.AppendLine("         left join System_ParamValue m with(nolock) on a.CheckMode=m.ParamValue and ParamTypeID = '30551501' ");
            strSql.AppendLine("         left join System_Users d1 with(nolock) on a.RevisePlanUserID=d1.UserID");
            strSql.AppendLine("  left join UnderTake_ReCheck n with(nolock) on n.UnderTakeRecordID =a.ID ");
            strSql.AppendLine("     where  a.Id=" + id);
            DataTable dt = new DataTable();
			BelleRia.DataSource.Query(strSql.ToString(),null, dt);
			return dt;
        }

        /// <summary>
        /// 取标准项目
        /// </summary>
        /// <param name="tempRecordID"></param>
        /// <param name="checkStandardID"></param>
        /// <returns></returns>
        public DataTable GetStandardItems(long tempRecordID, long checkStandardID)
        {
            // Returns one row per checkable item of a standard, pre-filled with defaults for a new
            // check: CheckScore 0, IsPass 1, CheckDate '1900-01-01', status fields 0. The first
            // branch walks the three-level tree: ItemKind 1 is the span, 2 the item, 3 the
            // content. The second branch covers flat items, and their existing answers for
            // tempRecordID come from UnderTake_RecordDetail.
            DataTable dt = new DataTable();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // GetItemNameSql must go first in this batch, because it declares and fills @index1
            // and @index2, which the second branch uses.
            strSql.AppendLine(GetItemNameSql(checkStandardID));
            strSql.AppendLine(" select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID");
            strSql.AppendLine(" ,c.ItemName CheckContent ");
            strSql.AppendLine("  ,c.CheckMethod CheckMethod");
            strSql.AppendLine(" ,c.CheckRemark CheckMethodRemark,c.ItemScore");
            strSql.AppendLine(" ,'' CheckRemark,0 CheckScore,0 CheckScore2,1 IsPass,0 RecordDetailID,c.OrderStr,c.IsOneVoteItem,c.IsMustItem,0 IsInvolve,'' IsQualified,1 IsItemInvolve ,0 as PassCount,0 as AllCount");
            strSql.AppendLine(" ,0 SpanStatus,0 ContentStatus ,a.ItemScore RangScore,'1900-01-01' CheckDate,0 IsChecked,0 IsDoubt,'' ResponsibilityLevelStr");
            strSql.AppendLine(" from UnderTake_CheckStandardItem a with(nolock) ");
            strSql.AppendLine(" left join UnderTake_CheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2");
            strSql.AppendLine(" left join UnderTake_CheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3");
            strSql.AppendLine("where a.ItemKind=1 and a.ParentID=0 and a.CheckStandardID =" + checkStandardID);
            // Spans and items that have no content row of ItemKind 3 are left out.
            strSql.AppendLine(" and isnull(c.ID,0)<>0");
            strSql.AppendLine(" union ");
            // The span and item names of flat items are cut out of AncestorName at the '|'
            // positions. For example, with "A|B|C", @index1 is 2 and @index2 is 4, which gives
            // CheckSpan "A" and CheckItem "B". The two indexes are computed once, from one row of
            // the standard, and used for every row.
            strSql.AppendLine(" select a.ID CheckSpanID,substring(a.AncestorName,1,@index1-1) CheckSpan");
            strSql.AppendLine(",a.ID CheckItemID,substring(a.AncestorName,@index1+1,@index2-@index1-1) CheckItem");
            strSql.AppendLine(",a.ID CheckContentID");
            // A non-empty CheckContent or CheckMethod stored in the detail row z takes the place
            // of the standard's own text.
            strSql.AppendLine(",CASE WHEN ISNULL(z.CheckContent,'')<>'' THEN z.CheckContent ELSE a.ItemName END CheckContent ");
            strSql.AppendLine(",CASE WHEN ISNULL(z.CheckMethod,'')<>'' THEN z.CheckMethod ELSE a.CheckMethod END CheckMethod  ");
            strSql.AppendLine(",a.CheckRemark CheckMethodRemark,a.ItemScore ");
            // Both branches must keep the same column list in the same order, because union pairs
            // columns by position.
            strSql.AppendLine(",'' CheckRemark,0 CheckScore,0 CheckScore2,1 IsPass,0 RecordDetailID,a.OrderStr,a.IsOneVoteItem,a.IsMustItem,0 IsInvolve,'' IsQualified,1 IsItemInvolve ,z.PassCount,z.AllCount ");
            strSql.AppendLine(" ,0 SpanStatus,0 ContentStatus ,100.00 RangScore,'1900-01-01' CheckDate,z.IsChecked,z.IsDoubt,'' ResponsibilityLevelStr");
            strSql.AppendLine(" from UnderTake_CheckStandardItem a with(nolock) ");
            strSql.AppendLine(" left join UnderTake_RecordDetail z with(nolock) on a.ID=z.UnderTakeItemID and z.UnderTakeRecordID=" + tempRecordID);
            strSql.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')='' and a.CheckStandardID =" + checkStandardID);
            // union removes identical rows, and the order by applies to the combined result of
            // both branches.
            strSql.AppendLine(" order by CheckSpanID,OrderStr ");
            BelleRia.DataSource.Query(strSql.ToString(),null, dt);
            return dt;
        }

        /// <summary>
        /// Returns IsChecked for the record, or 0 when no record has that ID.
        /// </summary>
        public int GetCheckeState(long underTakeRecordID)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select IsChecked from UnderTake_Record where ID=" + underTakeRecordID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else
                return 0;
        }

        /// <summary>
        /// The value is converted with CNullToInt, then widened to long on return. It is 0 when no
        /// record has that ID.
        /// </summary>
        public long GetCheckUserID(long underTakeRecordID)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select CheckUserID from UnderTake_Record where ID=" + underTakeRecordID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else
                return 0;
        }

        //取计划检查人
        public string SchduleCheckUserID(long underTakeRecordID)
        {
            // Calls the scalar function dbo.F_GetSchduleCheckUserID with the record id and returns
            // its result as a string, or "" when no row comes back.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select dbo.F_GetSchduleCheckUserID(" + underTakeRecordID);
            strSql.AppendLine(")");
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            else
                return "";
        }

        /// <summary>
        /// 取检查和记录明细的项目
        /// </summary>
        /// <param name="id"></param>
        /// <param name="checkStandardID"></param>
        /// <param name="whereCondition"></param>
        /// <returns></returns>
        public DataTable GetRecordItems(long id, long checkStandardID,string whereCondition)
        {
			// All filtering and joining happen in UnderTake_GetRecordItems. whereCondition is sent
			// as VarChar of maximum length, not NVarChar.
			DataTable dtResult = new DataTable();
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@id", SqlDbType.BigInt, 8, id);
            pl.addParameter("@checkStandardID", SqlDbType.BigInt,8, checkStandardID);
            pl.addParameter("@whereCondition", SqlDbType.VarChar, -1, whereCondition);
            BelleRia.DataSource.RunProc("UnderTake_GetRecordItems", pl, dtResult);
            return dtResult;
        }



        private string GetItemNameSql(long checkStandardID)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine(" declare @index1 int,@index2 int ");
            strSql.AppendLine(" select @index1=CHARINDEX('|',ancestorName),");
            strSql.AppendLine(" @index2=CHARINDEX('|',ancestorName,@index1+1) ");
            strSql.AppendLine(" from UnderTake_CheckStandardItem with(nolock) ");
            strSql.AppendLine(" where isnull(ItemMasterID,0)=0 and isnull(AncestorID,'')='' and CheckStandardID=" + checkStandardID);
            return strSql.ToString();
        }



        //保存确认明细情况
        public ReturnCode UnderTakeRecordDetailSave(long underTakeRecordID, string saveStr)
        {
            // The record id and the full saveStr, sent as NVarChar of maximum length, go to
            // UnderTake_RecordDetailSave. How saveStr is laid out is decided by that procedure.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UnderTakeRecordID", System.Data.SqlDbType.BigInt, 8, underTakeRecordID);
            pl.addParameter("@SaveStr", System.Data.SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordDetailSave", pl);
            return rc;
        }

        //保存流程摘要和选中标记
        public ReturnCode UnderTakeRecordSaveFlowSummary(long underTakeRecordID, int tabIndex, string flowSummary, string saveStr, decimal reviseCost, int reviseDays, long FollowUserID, int tabIndexStatus)
        {
            // @FromUserID always comes from the logged-in user, BelleRia.Ado.SystemUsers.UserID,
            // while @ToUserID comes from FollowUserID. FlowSummary is sent as VarChar(8000), and
            // saveStr as NVarChar of maximum length.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UnderTakeRecordID", SqlDbType.BigInt, 8, underTakeRecordID);
            pl.addParameter("@TabIndex", SqlDbType.SmallInt, 8, tabIndex);
            pl.addParameter("@FlowSummary", SqlDbType.VarChar, 8000, flowSummary);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            pl.addParameter("@ReviseCost", SqlDbType.Decimal, 18, reviseCost);
            pl.addParameter("@ReviseDays", SqlDbType.Int, 0, reviseDays);

            pl.addParameter("@FromUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            pl.addParameter("@ToUserID", SqlDbType.BigInt, 8, FollowUserID);
            pl.addParameter("@TabIndexStatus", SqlDbType.Int, 4, tabIndexStatus);

            ReturnCode rc = DataSource.RunProc("UnderTake_RecordSaveFlowSummary", pl);
            return rc;
        }

        //修改整改计划状态
        public ReturnCode UpdatePlanState(string ids, int state)
        {
            // state is an int, so it goes into the text as-is. The ids become bound parameters
            // @ID0, @ID1, ... through AddIdParameters, and all listed records get the same
            // PlanState.
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            string strSql = "Update UnderTake_Record set PlanState=" + state + " where ID IN(" + AddIdParameters(pl, ids) + ")";
            rc = DataSource.Execute(strSql, pl);
            return rc;
        }

        /// <summary>
        /// Splits ids on commas, trims each part and skips empty ones. Each remaining part is added
        /// to pl as a BigInt parameter, and the method returns their names joined by commas. A null
        /// ids is treated as "". Numeric conversion of each part is left to the parameter layer.
        /// </summary>
        private static string AddIdParameters(ParameterList pl, string ids)
        {
            System.Text.StringBuilder names = new System.Text.StringBuilder();
            string[] parts = (ids ?? "").Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length == 0)
                {
                    continue;
                }
                // The name uses the position in the split array, so skipped blanks leave gaps but
                // names never collide. For example, "5, ,7" gives "@ID0,@ID2".
                string name = "@ID" + i;
                if (names.Length > 0)
                {
                    names.Append(",");
                }
                names.Append(name);
                pl.addParameter(name, SqlDbType.BigInt, 8, part);
            }
            return names.ToString();
        }

        //修改整改延期状态
        public ReturnCode UpdateDelayState(string ids, int state, int reviseDays, string delayContent)
        {
            // reviseDays of -1 leaves ReviseDays unchanged, and delayContent of "" leaves
            // DelayContent unchanged. For example, state 1, reviseDays -1 and delayContent "x"
            // with ids "9" give: set  DelayState=1 ,DelayContent=@DelayContent  where ID IN(@ID0).
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            string setStr = " DelayState=" + state;
            if (reviseDays != -1)
            {
                setStr += " ,ReviseDays=" + reviseDays;
            }
            if (delayContent != "")
            {
                setStr = setStr + " ,DelayContent=@DelayContent ";
                // A null delayContent is not equal to "", so it reaches this line and is bound as
                // DBNull, which sets the column to NULL.
                pl.addParameter("@DelayContent", SqlDbType.NVarChar, -1, (object)delayContent ?? DBNull.Value);
            }
            // The id parameters go into the same pl after @DelayContent, so every name needed by
            // the statement is bound in one list.
            string strSql = "Update UnderTake_Record set " + setStr + " where ID IN(" + AddIdParameters(pl, ids) + ")";
            rc = DataSource.Execute(strSql, pl);
            return rc;
        }



        //获取当前记录整改情况，0未开启，1运行中，2已完成
        public int GetUnderTakeRecordState(string recordID, int showType, string userID, out int taskID)
        {
            // Returns 0, 1 or 2 from the BPM task state: "running" gives 1, "approved" gives 2,
            // and any other state or a missing row gives 0. showType 3 or 4 selects the second BPM
            // table name, and every other value uses the first. taskID is 0 unless a task row is
            // found.
            int result = 0;
            taskID = 0;
            string BPMTableName = "BPM_检查记录及整改要求流程";
            if (showType == 3 || showType == 4)
            {
                BPMTableName = "BPM_整改结果及结果复查流程";
            }
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine(" declare @taskid int ");
            // The table name must be part of the text, because identifiers cannot be parameters.
            // If no row matches, @taskid stays NULL, TaskID = NULL matches nothing, and the result
            // is empty.
            strSql.AppendLine(" select @taskid=taskid from " + BPMTableName + " with(nolock) where RecordID=@RecordID");
            strSql.AppendLine(" select * from BPMInstTasks with(nolock) where TaskID = @taskid ");
            DataTable dt = new DataTable();
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@RecordID", SqlDbType.BigInt, 8, recordID);
            
            // A separate connection built from BPMDBConnectionString is passed in, so this batch
            // runs on the BPM database instead of DataSource's usual one.
            SqlConnection conn = new SqlConnection(BelleRia.BPMWorkFlow.BPMUtility.BPMDBConnectionString);
            BelleRia.DataSource.Query(conn,strSql.ToString(), pl, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    taskID = BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0]["TaskID"]);
                    string state = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["State"]);
                    // The state is lowercased and trimmed so that values such as "Running " or
                    // "APPROVED" still match.
                    state = state.ToLower().Trim();
                    if (state.Equals("running"))
                    {
                        //运行中
                        result = 1;
                    }
                    if (state.Equals("approved"))
                    {
                        //已完成
                        result = 2;
                    }
                }
            }

            return result;

        }

        public DataTable GetUnderTakeRecordInfo(long taskID)
        {
            // Looks the task up in two BPM tables at once. union pairs the columns of select * by
            // position, so both tables must have compatible column lists, and identical rows are
            // merged.
            string strSql = " select * from BPM_检查记录及整改要求流程 a with(nolock) where TaskID=" + taskID;
            strSql += " union ";
            strSql += " select * from BPM_分子公司督导流程 b with(nolock)   where TaskID=" + taskID;

            DataTable dt = new DataTable();
            // Like GetUnderTakeRecordState, this runs on a separate connection to the BPM
            // database.
            SqlConnection conn = new SqlConnection(BelleRia.BPMWorkFlow.BPMUtility.BPMDBConnectionString);
            BelleRia.DataSource.Query(conn, strSql, null, dt);

            return dt;
        }


        //获取打印信息
        public DataTable GetUnderTakeRecordPrintInfo(string id)
        {
            // The string id is bound as BigInt for UnderTake_RecordForPrint. The ReturnCode is not
            // checked; the table is returned as filled.
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@RecordID", System.Data.SqlDbType.BigInt, 8, id);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordForPrint", pl, dt);
            return dt;
        }



        /// <summary>
        /// Returns the ParamValue of one System_ParamValue row for the given type, converted to
        /// int, or 0 when the type has no rows. A null type is sent as "".
        /// </summary>
        public int IsItemShow(string ParamTypeID)
        {
            int result = 0;
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.NVarChar, 4000, ParamTypeID ?? "");
            string strSql = "select top 1 * from System_ParamValue with(nolock) where ParamTypeID = @ParamTypeID";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, pl, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    result = BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0]["ParamValue"]);
                }
            }
            return result;
        }

        public string GetDepartmentsID(long userID)
        {
            string DepartmentsID = "";
            // Wraps the stored list in '|' and applies the REPLACE chain to strip leading and
            // trailing commas. For example, ",1,2," becomes '|,1,2,|', then '1,2,|' after removing
            // '|,', then '1,2' after removing ',|'.
            string strSql = "select REPLACE(REPLACE(REPLACE(REPLACE('|'+DepartmentsID+'|', ',,','|'),'|,',''),',|',''),'|','') DepartmentsID from System_UserPermission with(nolock) where UserID=" + userID;
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    DepartmentsID = BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            return DepartmentsID;
        }

        /// <summary>
        /// Joins every DepartmentID the user has in System_UserDepartmentRight into a comma list,
        /// such as "3,7". It returns "" when there are none.
        /// </summary>
        public string GetManageDepartmentsID(long userID)
        {
            System.Text.StringBuilder DepartmentsID = new System.Text.StringBuilder();
            string strSql = "SELECT DepartmentID FROM System_UserDepartmentRight with(nolock) where UserID=" + userID;
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        DepartmentsID.Append(dr["DepartmentID"] + ",");
                    }
                    // The trailing comma is removed only when at least one row was appended, so
                    // the empty case never calls Remove on an empty builder.
                    DepartmentsID.Remove(DepartmentsID.Length - 1, 1);
                }
            }
            return DepartmentsID.ToString();
        }


        public long GetCompanyID()
        {
            // Returns the CompanyID of the first row in System_Company, or 0 when the table is
            // empty.
            long CompanyID = 0;
            string strSql = "SELECT CompanyID FROM dbo.System_Company with(nolock)";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    CompanyID = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
                }
            }
            return CompanyID;
        }

        public long GetParamValueID(string ID)
        {
            // Despite the variable's name, this holds the ParamValue of the row with ParamValueID
            // 1 for the given ParamTypeID. It is 0 when no such row exists.
            long CompanyID = 0;
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.NVarChar, 4000, ID ?? "");
            string strSql = "SELECT ParamValue FROM System_ParamValue with(nolock) where ParamValueID=1 and  ParamTypeID=@ParamTypeID";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                CompanyID = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0]["ParamValue"]);
            }
            return CompanyID;
        }

        public DataTable GetParamValueDT(string ID)
        {
            // Returns every ParamValue of the given type, ordered by ID. The table is empty when
            // the type is unknown or the argument is null.
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.NVarChar, 4000, ID ?? "");
            string strSql = "SELECT ParamValue FROM System_ParamValue with(nolock) where ParamTypeID=@ParamTypeID Order By ID";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, pl, dt);
            return dt;
        }

        public int GetIsQualifiedOrScore(int standardID)
        {
            // Returns the standard's IsQualifiedOrScore flag, or 0 when no standard has that ID.
            int result = 0;
            string strSql = " select IsQualifiedOrScore from UnderTake_CheckStandard with(nolock) where ID=" + standardID;
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    result = BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0]["IsQualifiedOrScore"]);
                }
            }
            return result;
        }

        public DataTable GetUnderTakeCheckStandardInfo(long recordID)
        {
            // Returns the record with its standard's name and flag and its department's
            // AncestorName. It is a lighter version of Get, without the user, parameter or recheck
            // joins.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine(" select a.*,b.IsQualifiedOrScore,b.Name CheckStandardName,c.AncestorName DepartmentAncestorName ");
            strSql.AppendLine(" from UnderTake_Record a with(nolock) ");
            strSql.AppendLine(" left join UnderTake_CheckStandard b with(nolock) on a.CheckStandardID=b.ID ");
            strSql.AppendLine(" left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID ");
            strSql.AppendLine(" where a.ID=" + recordID);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }



       
        public DataTable GetByQueryProc(int pageSize, int currentPage, string condition, string orderby, out int totalCount, string checkItem)
        {
            // Works like the procedure-based GetByQuery, but calls
            // UnderTake_RecordDetail_GetByQuery with Int-sized paging, a checkItem filter and
            // condition sized 0. It reads the page from Tables[0] and the total from the first
            // cell of Tables[1].
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 0, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            pl.addParameter("@CheckItem", SqlDbType.NVarChar, 250, checkItem);
            System.Data.DataSet ds = new System.Data.DataSet();
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("UnderTake_RecordDetail_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        public DataSet GetRevisedPassPer(long ID)
        {
            // Returns three one-row tables for the record: allNum counts all detail rows, passNum
            // counts those passed or marked not involved, and DbNum counts items scored at or
            // above their ItemScore or not involved. All three counts are 0 unless the record's
            // IsChecked is 1.
            DataSet ds = new DataSet();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select COUNT(*) allNum from UnderTake_RecordDetail a with(nolock),UnderTake_Record c with(nolock) where a.UnderTakeRecordID=c.ID and a.UnderTakeRecordID =" + ID + " and c.IsChecked =1");
            strSql.AppendLine("select COUNT(*) passNum from UnderTake_RecordDetail b with(nolock),UnderTake_Record c  with(nolock)where b.UnderTakeRecordID=c.ID and b.UnderTakeRecordID =" + ID + " and (b.IsPass =1 or isnull(b.IsInvolve,0)=1 ) and c.IsChecked =1");
            // DbNum counts distinct z.ID values across the tree branch and the flat branch, which
            // mirror the two branches of GetStandardItems. union removes duplicates, so a detail
            // matched by both branches is counted once.
            strSql.AppendLine("select COUNT(1) DbNum from ( ");

            strSql.AppendLine("select z.ID ");
            strSql.AppendLine("from UnderTake_CheckStandardItem a with(nolock)  ");
            strSql.AppendLine("left join UnderTake_CheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            strSql.AppendLine("left join UnderTake_CheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            strSql.AppendLine("join UnderTake_RecordDetail z with(nolock) on c.ID=z.UnderTakeItemID and z.UnderTakeRecordID=" + ID);
            strSql.AppendLine("left join UnderTake_CheckStandard d with(nolock) on a.CheckStandardID=d.ID ");
            strSql.AppendLine("left join UnderTake_Record e with(nolock) on z.UnderTakeRecordID =e.ID ");
            strSql.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            // An item reaches the standard when ItemScore minus CheckScore is at most 0. For
            // example, ItemScore 10 and CheckScore 10 give 0 and count, while CheckScore 8 gives 2
            // and counts only if IsInvolve is 1.
            strSql.AppendLine("and ((isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))<=0 or isnull(z.IsInvolve,0)=1) and e.IsChecked=1 ");
            strSql.AppendLine("union ");
            strSql.AppendLine("select z.ID ");
            strSql.AppendLine("from UnderTake_CheckStandardItem a with(nolock) ");
            strSql.AppendLine("join UnderTake_RecordDetail z with(nolock) on a.ID=z.UnderTakeItemID and z.UnderTakeRecordID=" + ID);
            strSql.AppendLine("left join UnderTake_CheckStandard d with(nolock) on a.CheckStandardID=d.ID ");
            strSql.AppendLine("left join UnderTake_Record e with(nolock) on z.UnderTakeRecordID =e.ID ");
            strSql.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')=''  ");
            strSql.AppendLine("and ((isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0))<=0 or isnull(z.IsInvolve,0)=1)and e.IsChecked=1)a ");

            BelleRia.DataSource.Query(strSql.ToString(), ds);
            return ds;
        }

        public DataSet GetReviewedPassPer(long ID)
        {
            // Returns four one-row tables for a checked record. NoPassNum counts details with
            // IsPass 0, and reviewPassNum counts those that are also involved and have
            // IsReviewedPass 1. NoDbNum counts involved items scored below their ItemScore, and
            // reviewDbNum counts those that also have IsReviewedPass 1.
            DataSet ds = new DataSet();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select COUNT(*) NoPassNum from UnderTake_RecordDetail a with(nolock) ,UnderTake_Record c with(nolock) where a.UnderTakeRecordID=c.ID and  a.UnderTakeRecordID =" + ID + " and a.IsPass=0 and c.IsChecked =1");
            strSql.AppendLine("select COUNT(*) reviewPassNum from UnderTake_RecordDetail b with(nolock) ,UnderTake_Record c with(nolock) where b.UnderTakeRecordID=c.ID and b.UnderTakeRecordID =" + ID + " and b.IsPass =0 and isnull(b.IsInvolve,0)=0  and b.IsReviewedPass=1 and c.IsChecked =1");
            strSql.AppendLine("select COUNT(1) NoDbNum from ( ");

            strSql.AppendLine("select z.ID ");
            strSql.AppendLine("from UnderTake_CheckStandardItem a  with(nolock) ");
            strSql.AppendLine("left join UnderTake_CheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            strSql.AppendLine("left join UnderTake_CheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            strSql.AppendLine("join UnderTake_RecordDetail z with(nolock) on c.ID=z.UnderTakeItemID and z.UnderTakeRecordID=" + ID);
            strSql.AppendLine("left join UnderTake_CheckStandard d with(nolock) on a.CheckStandardID=d.ID ");
            strSql.AppendLine("left join UnderTake_Record e with(nolock) on z.UnderTakeRecordID =e.ID ");
            strSql.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            // This is the opposite of the test in GetRevisedPassPer. With ItemScore 10 and
            // CheckScore 8, the difference is 2, which is greater than 0, so the item counts here
            // while IsInvolve is 0.
            strSql.AppendLine("and (isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1 ");
            strSql.AppendLine("union ");
            strSql.AppendLine("select z.ID ");
            strSql.AppendLine("from UnderTake_CheckStandardItem a with(nolock) ");
            strSql.AppendLine("join UnderTake_RecordDetail z with(nolock) on a.ID=z.UnderTakeItemID and z.UnderTakeRecordID=" + ID);
            strSql.AppendLine("left join UnderTake_CheckStandard d with(nolock) on a.CheckStandardID=d.ID ");
            strSql.AppendLine("left join UnderTake_Record e with(nolock) on z.UnderTakeRecordID =e.ID ");
            strSql.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')=''");
            strSql.AppendLine("and (isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0)>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1))a ");


            // The fourth table repeats the NoDbNum query and adds z.IsReviewedPass=1 to both
            // branches, so reviewDbNum is never larger than NoDbNum.
            strSql.AppendLine("select COUNT(1) reviewDbNum from ( ");

            strSql.AppendLine("select z.ID ");
            strSql.AppendLine("from UnderTake_CheckStandardItem a with(nolock)  ");
            strSql.AppendLine("left join UnderTake_CheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            strSql.AppendLine("left join UnderTake_CheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            strSql.AppendLine("join UnderTake_RecordDetail z with(nolock) on c.ID=z.UnderTakeItemID and z.UnderTakeRecordID=" + ID);
            strSql.AppendLine("left join UnderTake_CheckStandard d with(nolock) on a.CheckStandardID=d.ID ");
            strSql.AppendLine("left join UnderTake_Record e with(nolock) on z.UnderTakeRecordID =e.ID ");
            strSql.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            strSql.AppendLine("and (isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1 and  z.IsReviewedPass=1  ");
            strSql.AppendLine("union ");
            strSql.AppendLine("select z.ID ");
            strSql.AppendLine("from UnderTake_CheckStandardItem a with(nolock) ");
            strSql.AppendLine("join UnderTake_RecordDetail z with(nolock) on a.ID=z.UnderTakeItemID and z.UnderTakeRecordID=" + ID);
            strSql.AppendLine("left join UnderTake_CheckStandard d with(nolock) on a.CheckStandardID=d.ID ");
            strSql.AppendLine("left join UnderTake_Record e with(nolock) on z.UnderTakeRecordID =e.ID ");
            strSql.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')='' ");
            strSql.AppendLine("and (isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0)>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1  and  z.IsReviewedPass=1 ))a ");

            BelleRia.DataSource.Query(strSql.ToString(), ds);

            return ds;

        }



        public ReturnCode ReviewOrCancel(string ids, int Kind)
        {
            // Kind is passed to UnderTake_Record_ReviewOrCancel without change, and @UserID comes
            // from the logged-in user. As in Delete, @ErrMsg is sent empty, and the procedure's
            // first cell is read instead.
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            string ErrMsg = "";
            pl.addParameter("@IDs", System.Data.SqlDbType.NVarChar, 4000, ids);
            pl.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50, ErrMsg);
            pl.addParameter("@Kind", System.Data.SqlDbType.Int, 4, Kind);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_Record_ReviewOrCancel", pl, ds);
            // Unlike Delete, the procedure's message goes into rc.Summary, so rc.Message keeps
            // what DataSource set.
            rc.Summary = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// Assigns ReviseUserID for one record using bound parameters. The string id is bound as
        /// BigInt, and the ReturnCode from Execute is returned unchanged.
        /// </summary>
        public ReturnCode GoReviseUser(string id, long ToUserID)
        {
            BelleRia.Base.ParameterList pl = new BelleRia.Base.ParameterList();
            pl.addParameter("@id", SqlDbType.BigInt, 8, id);
            pl.addParameter("@ToUserID", SqlDbType.BigInt, 8, ToUserID);
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("Update UnderTake_Record set ReviseUserID=@ToUserID");
            strSql.AppendLine("where ID=@id");
            ReturnCode rc = DataSource.Execute(strSql.ToString(), pl);
            return rc;
        }



    }
}
