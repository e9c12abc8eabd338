/*
 * Reads and writes quality-check records and their detail rows in SQL Server through DataSource,
 * by building SQL text or calling stored procedures, and returns either a ReturnCode or the
 * resulting DataTable/DataSet. Insert and Update turn a Hashtable of column name to value into a
 * statement. Both then re-attach files the updating user stored today with FileID 0 to the
 * record's FileID. Paging goes either through a procedure that returns page rows plus a count
 * table, or through the inline row_number query used together with GetByQueryCount.
 * GetStandardItems and GetRecordItems put GetItemNameSql at the front of their batch, and workflow
 * state is read over a separate connection to the BPM database.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.BPMWorkFlow;

namespace WyglClass.Quality
{
    /// <summary>
    /// 质检记录
    /// </summary>
    public class QualityRecord
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht">条件</param>
        /// <param name="id">记录的ID</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values come from one pass over the enumerator, so the column list and the
            // value list stay aligned whatever order the Hashtable yields.
            IDictionaryEnumerator e = ht.GetEnumerator();
            StringBuilder s = new StringBuilder();
            // sbFiled gathers the bracketed column names and sbValues the matching literals; each
            // entry ends with a comma, and the last comma is cut off when the statement is
            // assembled.
            StringBuilder sbFiled = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            while (e.MoveNext())
            {
                // Spaces are removed from the key and any ']' is doubled so the name cannot end
                // the bracket early; for example the key "Check Date" becomes [CheckDate].
                sbFiled.Append("[" + PublicFuction.CStrToSqlStr(e.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty value becomes SQL NULL. Unlike Update, the value is not trimmed before
                // this test, so a value made only of spaces is stored as spaces.
                if (!e.Value.ToString().Equals(""))
                {
                    // Every non-empty value is sent as a quoted string literal, whatever the
                    // column type, and SQL Server converts it to that type.
                    sbValues.Append("'" + PublicFuction.CStrToSqlStr(e.Value.ToString()) + "',");
                }
                else
                {
                    sbValues.Append("Null,");
                }

            }

            // With an empty Hashtable nothing is appended, so s stays empty and no INSERT is
            // built.
            if (sbFiled.Length > 0)
            {
                s.AppendLine("Insert into Quality_QualityRecord ");
                s.AppendLine("(");
                // Substring drops the trailing comma, for example "[A],[B]," becomes "[A],[B]";
                // the value list is trimmed the same way.
                s.AppendLine(sbFiled.ToString().Substring(0, sbFiled.ToString().Length - 1));
                s.AppendLine(")");
                s.AppendLine("values");
                s.AppendLine("(");
                s.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length - 1));
                // The batch goes on to an UPDATE that reads ht["FileID"] and ht["UpdateUserID"].
                // Both keys must be present, because a missing key gives null and ToString throws
                // before any SQL runs.
                s.AppendLine(")");
                //更改附件,防止出现FileID丢失现象
                s.AppendLine("update System_File set FileID='" + ht["FileID"].ToString().Replace("'", "''") + "' where FileID=0 and DateDiff(DD,DateTime,getdate())=0 and CreateUserID='" + ht["UpdateUserID"].ToString().Replace("'", "''") + "'");
                // SCOPE_IDENTITY returns the identity the INSERT produced in this batch; the
                // UPDATE between them creates no identity. This SELECT is also the only statement
                // in the batch that returns rows.
                s.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            // A ReturnCode with Code greater than 0 is taken as success; callers must check rc
            // themselves.
            ReturnCode rc = DataSource.Query(s.ToString(), null, dt);

            if (rc.Code > 0)
            {
                // The new record ID is the first cell of the only row returned.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                // On failure id is 0, so a caller that ignores rc gets no usable ID.
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht">条件</param>
        /// <param name="id">记录的ID</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder s = new StringBuilder();
            IDictionaryEnumerator e = ht.GetEnumerator();
            // The SET list is filled with one [column]=value pair per Hashtable entry.
            s.AppendLine("Update Quality_QualityRecord Set");

            // i marks the first pair. The first pair gets no leading comma and moves i to 2, and
            // every later pair is prefixed with a comma; for example {A:"1", B:""} yields
            // [A]='1',[B]=Null.
            int i = 1;
            while (e.MoveNext())
            {
                if (i > 1)
                {
                    s.Append(",");
                }
                else
                {
                    i++;
                }
                // Only ']' is doubled in the key; unlike Insert, spaces are kept and CStrToSqlStr
                // is not applied.
                s.Append("[" + e.Key.ToString().Replace("]", "]]") + "]=");
                // The value is tested after Trim, so blank or whitespace-only values become NULL.
                // Other values are written untrimmed, with single quotes doubled.
                if (!e.Value.ToString().Trim().Equals(""))
                {
                    s.Append("'" + e.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    s.Append("Null");
                }

            }
            string whereCondition = string.Empty;
            if (s.Length > 0)
            {
                // The SET list is limited to the row whose ID is id. The next line appends the
                // same System_File re-link as Insert, which again needs the FileID and
                // UpdateUserID keys in ht.
                s.AppendLine(" where ID=" + id);
                //更改附件,防止出现FileID丢失现象
                s.AppendLine("update System_File set FileID='" + ht["FileID"].ToString().Replace("'", "''") + "' where FileID=0 and DateDiff(DD,DateTime,getdate())=0 and CreateUserID='" + ht["UpdateUserID"].ToString().Replace("'", "''") + "'");
            }

            // The UPDATE of the record and the UPDATE of System_File go out as one batch without
            // parameters, and the ReturnCode comes back to the caller unchanged.
            ReturnCode rc = DataSource.Execute(s.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids">记录的ID集</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ParameterList pl = new ParameterList();
            string ErrMsg = "";

            // The whole comma-separated ID string goes to the procedure as one nvarchar(4000)
            // value; the procedure does the splitting and deleting.
            pl.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            // @ErrMsg is only supplied as an empty input. The message is read from the procedure's
            // first result set instead.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50, ErrMsg);
            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_Delete", pl, dt);
            // The message is the first cell of the first table the procedure returns. If it
            // returns no table or no row, this indexing throws.
            rc.Message = PublicFuction.CNullToStr(dt.Tables[0].Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">记录的ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            // Removes one record row directly, without going through the delete procedure the
            // string overload uses.
            rc = DataSource.Execute("Delete from Quality_QualityRecord where id =" + id, null);
            return rc;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="totalCount">总条数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            // A null or empty orderby falls back to newest ID first.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            pl.addParameter("@PageSize", SqlDbType.BigInt, 8, pageSize);
            pl.addParameter("@PageIndex", SqlDbType.BigInt, 8, currentPage);
            // A size of -1 makes @Condition an nvarchar(max), so long filter text is not cut
            // short.
            pl.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            pl.addParameter("@Orderby", SqlDbType.NVarChar, 500, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_GetByQuery", pl, ds);
            // The procedure must return two tables: page rows first, then a table whose first cell
            // is the total row count.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder s = new StringBuilder();
            s.AppendLine("select * from ");
            s.AppendLine("(");
            // orderby is placed inside the OVER clause, so it must refer to columns of the inner
            // query's aliases a, b, c or d.
            s.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            s.AppendLine("         a.*,b.Name as QualityCheckStandardName,c.DepartmentName,d.UserName CheckUserName");
            s.AppendLine("     from Quality_QualityRecord a with(nolock)");
            s.AppendLine("         left join Quality_QualityCheckStandard b with(nolock) on a.QualityCheckStandardID=b.ID");
            s.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            s.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
            // condition is appended after "where 1=1", so it must be empty or begin with "and".
            s.AppendLine("     where 1=1 " + condition);
            s.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 20, page 0 selects rowIndex 1 to 20 and
            // page 2 selects 41 to 60.
            s.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            s.AppendLine("");
            DataSet ds = new DataSet();
            // No total is returned here; callers get it from GetByQueryCount with the same
            // condition string.
            DataSource.Query(s.ToString(),ds);
            return ds.Tables[0];
        }


        /// <summary>
        /// 查询记录总条数
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder s = new StringBuilder();        
            // Uses the same aliases and joins as the inline GetByQuery, so one condition string
            // works for both.
            s.AppendLine("select COUNT(*) from Quality_QualityRecord a with(nolock)");
            s.AppendLine("         left join Quality_QualityCheckStandard b with(nolock) on a.QualityCheckStandardID=b.ID");
            s.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            s.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
            s.AppendLine("where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(s.ToString(), ds);
            // Returns the first cell, the COUNT(*) result.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }


        /// <summary>
        /// 根据ID获取记录
        /// </summary>
        /// <param name="id">记录的ID</param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("	    select");
            s.AppendLine("         a.*,b.IsQualifiedOrScore,b.Name as QualityCheckStandardName,c.DepartmentName,d.UserName CheckUserName,m.ParamValueName CheckModeName,c.AncestorName DepartmentAncestorName ,n.IsReChecked,n.ID ReCheckID ,isnull(b.SumScore,0) SumScore, d1.UserName RevisePlanUserName ");
            s.AppendLine("     from Quality_QualityRecord a with(nolock)");
            s.AppendLine("         left join Quality_QualityCheckStandard b with(nolock) on a.QualityCheckStandardID=b.ID");
            s.AppendLine("         left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID");
            s.AppendLine("         left join System_Users d with(nolock) on a.CheckUserID=d.UserID");
            // Check mode names come from System_ParamValue rows with a fixed ParamTypeID; the
            // ParamTypeID column is unqualified here.
            s.AppendLine("         left join System_ParamValue m with(nolock) on a.CheckMode=m.ParamValue and ParamTypeID = '30551501' ");
            s.AppendLine("         left join System_Users d1 with(nolock) on a.RevisePlanUserID=d1.UserID");
            // Re-check rows are joined by RecordID. If a record has more than one re-check row,
            // this returns one row for each.
            s.AppendLine("  left join Quality_QualityReCheck n with(nolock) on n.RecordID =a.ID ");
            s.AppendLine("     where  a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(s.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取检查标准项
        /// </summary>
        /// <param name="tempRecordID">记录的ID</param>
        /// <param name="qualityCheckStandardID">检查标准ID</param>
        /// <returns></returns>
        public DataTable GetStandardItems(long tempRecordID, long qualityCheckStandardID)
        {
            DataTable dt = new DataTable();
            StringBuilder s = new StringBuilder();
            // GetItemNameSql must come first so @index1 and @index2 are declared and set before
            // the second union branch uses them.
            s.AppendLine(GetItemNameSql(qualityCheckStandardID));

            // The first branch walks the three-level item tree: a level-1 item (ItemKind 1,
            // ParentID 0) is the span, its level-2 child is the item, and the level-3 grandchild
            // is the content. It yields one row per content.
            s.AppendLine(" select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID,c.ItemName CheckContent ,c.CheckMethod,c.CheckRemark CheckMethodRemark,c.ItemScore");
            // Columns that GetRecordItems fills from detail rows get fixed defaults here: no
            // remark, score 0, IsPass 1, RecordDetailID 0, and IsItemInvolve 1.
            s.AppendLine(" ,'' CheckRemark,0 CheckScore,0 CheckScore2,1 IsPass,0 RecordDetailID,c.OrderStr,c.IsOneVoteItem,c.IsMustItem,0 IsInvolve,'' IsQualified,1 IsItemInvolve ,0 as PassCount,0 as AllCount");
            s.AppendLine(" ,0 SpanStatus,0 ContentStatus ,a.ItemScore RangScore,'1900-01-01' CheckDate,0 IsChecked,0 IsDoubt,'' ResponsibilityLevelStr");
            s.AppendLine(" from Quality_QualityCheckStandardItem a with(nolock) ");
            s.AppendLine(" left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2");
            s.AppendLine(" left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3");
            s.AppendLine("where a.ItemKind=1 and a.ParentID=0 and a.QualityCheckStandardID =" + qualityCheckStandardID);
            // Spans and items with no level-3 content would leave c null through the left joins;
            // this filter drops those rows.
            s.AppendLine(" and isnull(c.ID,0)<>0");
            s.AppendLine(" union ");
            // The second branch takes items with no ItemMasterID and no AncestorID. It cuts the
            // span and item names out of AncestorName at the '|' positions and uses the item's own
            // ID for the span, item and content IDs.
            s.AppendLine(" select a.ID CheckSpanID,substring(a.AncestorName,1,@index1-1) CheckSpan");
            s.AppendLine(",a.ID CheckItemID,substring(a.AncestorName,@index1+1,@index2-@index1-1) CheckItem");
            s.AppendLine(",a.ID CheckContentID,a.ItemName CheckContent,a.CheckMethod,a.CheckRemark CheckMethodRemark,a.ItemScore ");
            // Only this branch reads real PassCount and AllCount values from the record's detail
            // row; the first branch shows them as 0.
            s.AppendLine(",'' CheckRemark,0 CheckScore,0 CheckScore2,1 IsPass,0 RecordDetailID,a.OrderStr,a.IsOneVoteItem,a.IsMustItem,0 IsInvolve,'' IsQualified,1 IsItemInvolve ,z.PassCount,z.AllCount ");//抽查得到PassCount与总分AllCount
            // RangScore is fixed at 100.00 in this branch, while the first branch takes it from
            // the span's ItemScore.
            s.AppendLine(" ,0 SpanStatus,0 ContentStatus ,100.00 RangScore,'1900-01-01' CheckDate,z.IsChecked,z.IsDoubt,'' ResponsibilityLevelStr");
            s.AppendLine(" from Quality_QualityCheckStandardItem a with(nolock) ");
            // Detail rows are matched only for tempRecordID; items without a detail row for that
            // record get NULL in the z columns.
            s.AppendLine(" left join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + tempRecordID);
            s.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')='' and a.QualityCheckStandardID =" + qualityCheckStandardID);
            // This ORDER BY sorts the combined UNION result. UNION also removes rows that are
            // identical in every column.
            s.AppendLine(" order by CheckSpanID,OrderStr ");
            DataSource.Query(s.ToString(),null, dt);
            return dt;
        }

        /// <summary>
        /// 查询是否已抽查
        /// </summary>
        /// <param name="QualityRecordID"></param>
        /// <returns></returns>
        public int GetCheckeState(long QualityRecordID)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the record's IsChecked value, or 0 when no record has that ID.
            sb.AppendLine("select IsChecked from Quality_QualityRecord where ID=" + QualityRecordID);        
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else
                return 0;
        }
        
        /// <summary>
        /// Returns the record's CheckUserID, converted through CNullToInt, or 0 when no record has
        /// that ID.
        /// </summary>
        public long GetCheckUserID(long QualityRecordID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select CheckUserID from Quality_QualityRecord where ID=" + QualityRecordID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            else
                return 0;
        }
        /// <summary>
        /// 质检计划表UserIDS
        /// </summary>
        /// <returns></returns>
        public string SchduleCheckUserID(long QualityRecordID)
        {
            StringBuilder sb = new StringBuilder();
            // Calls the database scalar function with the record ID; the closing parenthesis is
            // appended on the next line.
            sb.AppendLine("select dbo.F_GetSchduleCheckUserID(" + QualityRecordID);
            sb.AppendLine(")");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            // Returns the function's value as text, or an empty string when no row comes back.
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            else
                return "";
        }


        /// <summary>
        /// 获取检查记录的检查项
        /// </summary>
        /// <param name="id">记录的ID</param>
        /// <param name="qualityCheckStandardID">检查标准ID</param>
        /// <returns></returns>
        public DataTable GetRecordItems(long id, long qualityCheckStandardID, string whereCondition)
        {
            DataTable dt = new DataTable();
            StringBuilder s = new StringBuilder();

            // condition0 filters the first union branch, where the content item is alias c, and
            // condition filters the second, where it is alias a. A whereCondition other than "0"
            // to "3" is appended verbatim to both branches, so an empty string applies no extra
            // filter.
            string condition0 = whereCondition;
            string condition = whereCondition;

            if (whereCondition == "0")
            {
                // "0" keeps involved items scored below full marks. For example, ItemScore 10 and
                // CheckScore 8 give 10 - 8 = 2 > 0, so with IsInvolve 0 the row is kept.
                condition0 = " and (isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))>0 and isnull(z.IsInvolve,0)=0  ";
                condition = " and (isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0))>0 and isnull(z.IsInvolve,0)=0";
            }
            if (whereCondition == "1")
            {
                // "1" is the complement of "0": items at or above full marks, or marked not
                // involved. For example, ItemScore 10 and CheckScore 10 give 0 <= 0, so the row is
                // kept.
                condition0 = " and ((isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))<=0 or isnull(z.IsInvolve,0)=1)";
                condition = " and ((isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0))<=0 or isnull(z.IsInvolve,0)=1)";
            }

            if (whereCondition == "2")
            {
                // "2" keeps involved items that are not passed. It refers only to detail columns,
                // so both branches use the same text.
                condition0 = "and Isnull(z.IsPass,0)!=1 and isnull(z.IsInvolve,0)=0 ";
                condition = condition0;
            }
            if (whereCondition == "3")
            {
                // "3" is the complement of "2": items passed or marked not involved.
                condition0 = "and (Isnull(z.IsPass,0)=1 or isnull(z.IsInvolve,0)=1 ) ";
                condition = condition0;
            }


            // GetItemNameSql must come first so @index1 and @index2 exist before the second branch
            // uses them.
            s.AppendLine(GetItemNameSql(qualityCheckStandardID));
            s.AppendLine(" declare @IsLCMode int ");
            // @IsLCMode is read once from a fixed parameter row and repeated on every output row;
            // it stays NULL if no row matches.
            s.AppendLine(" select @IsLCMode=ParamValue from System_ParamValue with(nolock) where ParamTypeID='30551535' and ParamValueID=7  ");

            // #tmpFile counts System_File rows per FileID referenced by any detail row's FileID,
            // FileID3 or FileID4, across all records. It supplies the attachment counts Cnt0, Cnt3
            // and Cnt4.
            s.AppendLine(" select COUNT(*) cnt,FileID into #tmpFile ");
            s.AppendLine(" from System_File with(nolock) where ");
            s.AppendLine(" FileID in(select FileID from Quality_QualityRecordDetail with(nolock) where FileID > 0) or ");
            s.AppendLine(" FileID in(select FileID3 from Quality_QualityRecordDetail with(nolock) where FileID3 > 0) or ");
            s.AppendLine(" FileID in(select FileID4 from Quality_QualityRecordDetail with(nolock) where FileID4 > 0) ");
            s.AppendLine(" group by FileID ");
            //公司名称：部门名称  
            s.AppendLine("  declare @DepartmentName varchar(200),@BranchCompany varchar(200),@AncestorName varchar(500) ");
            // The record's department name, branch company and ancestor path are read once into
            // variables and repeated on every row; all three stay NULL if the record does not
            // exist.
            s.AppendLine(" select @DepartmentName =b.DepartmentName,@BranchCompany=dbo.F_GetFengZiDepartmentNameByDepartmentID(b.ID,1),@AncestorName=b.AncestorName  from Quality_QualityRecord a with(nolock) ");
            s.AppendLine(" left join System_Department b with(nolock) on a.DepartmentID=b.DepartmentID ");
            s.AppendLine(" where a.ID= " + id);


            // The first branch is the three-level tree from GetStandardItems, now joined with this
            // record's detail rows instead of carrying defaults.
            s.AppendLine(" select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID,c.ItemName CheckContent ,c.CheckMethod,c.CheckRemark CheckMethodRemark,c.ItemScore");
            // Attachment counts fall back to 0 when a detail row has no file or its FileID has no
            // match in #tmpFile.
            s.AppendLine("     ,z.CheckRemark,isnull(z.CheckScore,0) CheckScore,isnull(z.CheckScore2,0) CheckScore2,z.IsPass,z.ID RecordDetailID,isnull(z0.Cnt,0) Cnt0,isnull(z3.Cnt,0) Cnt3,isnull(z4.Cnt,0) Cnt4");
            s.AppendLine("     ,z.ReviseRequirement,z.RevisePlan,z.ReviseResult,z.ReviewResult,c.OrderStr,c.IsOneVoteItem,z.IsMustItem,z.IsInvolve,z.IsQualified,isnull(z.IsItemInvolve,0) IsItemInvolve");
            s.AppendLine("     ,z.SpanStatus,z.ContentStatus ,a.ItemScore RangScore,z.CheckDate,z.IsRevisedPass,z.IsReviewedPass,z.PassCount,z.AllCount,d.Name,d.SumScore,g.UserName,e.CheckDate EcheckDate,h.ParamValueName,z.IsChecked,z.IsDoubt");
            // Items marked not involved get 0 in InvolveCheckScore and InvolveItemScore, so sums
            // over these columns leave them out. For example, IsInvolve 1 with ItemScore 10 gives
            // InvolveItemScore 0.
            s.AppendLine("     ,z.ReviseLimit,z.ReviseMeasure,z.CorrectMeasure,e.CheckSumScore,case when isnull(z.IsInvolve,0)=1 then 0 else  z.CheckScore end  InvolveCheckScore,case when isnull(z.IsInvolve,0)=1 then 0 else  c.ItemScore end  InvolveItemScore,@IsLCMode IsLCMode ,z.ReviseDate");
            // ScorePass holds the first label when CheckScore is below ItemScore and the second
            // otherwise; a missing score counts as 0.
            s.AppendLine("     ,case when (isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))>0 then '未达标' else '达标' end ScorePass ,h1.ParamValueName ResponsibilityLevelStr,p.HouseName");
            s.AppendLine("    ,@DepartmentName DepartmentName ,@BranchCompany BranchCompany ,@AncestorName AncestorDepartmentName,z.RevisePlanDate");
            s.AppendLine(" from Quality_QualityCheckStandardItem a with(nolock) ");
            s.AppendLine("     left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2");
            s.AppendLine("     left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3");
            s.AppendLine("     left join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID and z.QualityRecordID=" + id);
            s.AppendLine("     left join #tmpFile z0 on z.FileID=z0.FileID and z.FileID>0");
            s.AppendLine("     left join #tmpFile z3 on z.FileID3=z3.FileID and z3.FileID>0");
            s.AppendLine("     left join #tmpFile z4 on z.FileID4=z4.FileID and z4.FileID>0");
            s.AppendLine(" left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID");
            // The record header e, checker g and check mode h are reached through the detail row,
            // so these columns are NULL for items that have no detail row.
            s.AppendLine(" left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID");
            s.AppendLine(" left join System_Users g with(nolock) on e.CheckUserID =g.UserID");
            s.AppendLine(" left join System_ParamValue h with(nolock) on e.CheckMode=h.ParamValue and h.ParamTypeID =30551501");
            s.AppendLine(" left join System_ParamValue h1 with(nolock) on c.ResponsibilityLevel=h1.ParamValue and h1.ParamTypeID =30551550");
            // The house name comes from the standard's PrecinctID, not from the record.
            s.AppendLine(" left join CRM_HouseInfo p with(nolock) on p.ID=d.PrecinctID");
            s.AppendLine(" where a.ItemKind=1 and a.ParentID=0 and a.QualityCheckStandardID =" + qualityCheckStandardID);
            s.AppendLine("     and isnull(c.ID,0)<>0");
            // The preset or caller filter is added after the fixed WHERE conditions of the first
            // branch.
            s.AppendLine(" " + condition0);
            s.AppendLine(" union ");
            // The second branch lists the same columns in the same order as the first, because
            // UNION matches columns by position.
            s.AppendLine(" select a.ID CheckSpanID,substring(a.AncestorName,1,@index1-1) CheckSpan");
            s.AppendLine("     ,a.ID CheckItemID,substring(a.AncestorName,@index1+1,@index2-@index1-1) CheckItem");
            s.AppendLine("     ,a.ID CheckContentID,a.ItemName CheckContent,a.CheckMethod,a.CheckRemark CheckMethodRemark,a.ItemScore ");
            s.AppendLine("     ,z.CheckRemark,isnull(z.CheckScore,0) CheckScore,isnull(z.CheckScore2,0) CheckScore2,z.IsPass ,z.ID RecordDetailID");
            s.AppendLine("     ,isnull(z0.Cnt,0) Cnt0,isnull(z3.Cnt,0) Cnt3,isnull(z4.Cnt,0) Cnt4,z.ReviseRequirement,z.RevisePlan,z.ReviseResult,z.ReviewResult");
            s.AppendLine("     ,a.OrderStr,a.IsOneVoteItem,z.IsMustItem,z.IsInvolve,z.IsQualified,isnull(z.IsItemInvolve,0) IsItemInvolve");
            s.AppendLine("     ,z.SpanStatus,z.ContentStatus ,100.00 RangScore,z.CheckDate,z.IsRevisedPass,z.IsReviewedPass,z.PassCount,z.AllCount,d.Name,d.SumScore,g.UserName,e.CheckDate EcheckDate,h.ParamValueName,z.IsChecked,z.IsDoubt");
            s.AppendLine("     ,z.ReviseLimit,z.ReviseMeasure,z.CorrectMeasure,e.CheckSumScore,case when isnull(z.IsInvolve,0)=1 then 0 else  z.CheckScore end  InvolveCheckScore,case when isnull(z.IsInvolve,0)=1 then 0 else  a.ItemScore end  InvolveItemScore,@IsLCMode IsLCMode,z.ReviseDate ");
            s.AppendLine("     ,case when (isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0))>0 then '未达标' else '达标' end ScorePass,h1.ParamValueName ResponsibilityLevelStr,p.HouseName ");
            s.AppendLine("    ,@DepartmentName DepartmentName ,@BranchCompany BranchCompany ,@AncestorName AncestorDepartmentName,z.RevisePlanDate");
            s.AppendLine(" from Quality_QualityCheckStandardItem a with(nolock) ");
            // These items are their own content, so detail rows join directly on a.ID.
            s.AppendLine("     left join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + id);
            s.AppendLine("     left join #tmpFile z0 on z.FileID=z0.FileID and z.FileID>0");
            s.AppendLine("     left join #tmpFile z3 on z.FileID3=z3.FileID and z3.FileID>0");
            s.AppendLine("     left join #tmpFile z4 on z.FileID4=z4.FileID and z4.FileID>0");

            s.AppendLine(" left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID");
            s.AppendLine(" left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID");
            s.AppendLine(" left join System_Users g with(nolock) on e.CheckUserID =g.UserID");
            s.AppendLine(" left join System_ParamValue h with(nolock) on e.CheckMode=h.ParamValue and h.ParamTypeID =30551501");
            s.AppendLine(" left join System_ParamValue h1 with(nolock) on a.ResponsibilityLevel=h1.ParamValue and h1.ParamTypeID =30551550");
            s.AppendLine(" left join CRM_HouseInfo p with(nolock) on p.ID=d.PrecinctID");

            s.AppendLine(" where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')='' and a.QualityCheckStandardID =" + qualityCheckStandardID);
            // The filter for the second branch uses alias a in place of c.
            s.AppendLine(" " + condition);
            // Sorts the combined union by span, then by OrderStr.
            s.AppendLine(" order by CheckSpanID,OrderStr ");
            // The temp table is dropped at the end of the batch so the name is free if the same
            // session runs this query again.
            s.AppendLine(" drop table #tmpFile ");
            // The variable assignments and the SELECT INTO return no result sets, so the union is
            // the table that fills dt.
            DataSource.Query(s.ToString(),null, dt);
            return dt;
        }

        /// <summary>
        /// 获取项的名称的SQL
        /// </summary>
        /// <param name="qualityCheckStandardID"></param>
        /// <returns></returns>
        private string GetItemNameSql(long qualityCheckStandardID)
        {
            StringBuilder s = new StringBuilder();
            // Callers must put this text at the start of their batch and must not declare @index1
            // or @index2 again in that batch.
            s.AppendLine(" declare @index1 int,@index2 int ");
            // @index1 is the position of the first '|' and @index2 the position of the next '|'
            // after it. For 'AB|CD|EF' they are 3 and 6, and the callers' substrings give span
            // 'AB' (length 3-1) and item 'CD' (start 4, length 6-3-1).
            s.AppendLine(" select @index1=CHARINDEX('|',ancestorName),");
            s.AppendLine(" @index2=CHARINDEX('|',ancestorName,@index1+1) ");
            s.AppendLine(" from Quality_QualityCheckStandardItem with(nolock) ");
            // If several rows match, the variables keep the values from the last row assigned, and
            // every row is cut at those positions. If no row matches, both stay NULL and the
            // substrings yield NULL.
            s.AppendLine(" where isnull(ItemMasterID,0)=0 and isnull(AncestorID,'')='' and QualityCheckStandardID=" + qualityCheckStandardID);

            return s.ToString();
        }

        /// <summary>
        /// 保存质检记录
        /// </summary>
        /// <param name="qualityRecordID">质检记录ID</param>
        /// <param name="saveStr">保存的JSON串</param>
        /// <returns></returns>
        public ReturnCode QualityRecordDetailSave(long qualityRecordID, string saveStr)
        {
            ParameterList pl = new ParameterList();
            // The record ID and the whole save string are passed as they are; the procedure parses
            // saveStr.
            pl.addParameter("@QualityRecordID", SqlDbType.BigInt, 8, qualityRecordID);
            pl.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordDetailSave", pl);
            return rc;
        }

        /// <summary>
        /// 保存检查情况、整改要求等说明
        /// </summary>
        /// <param name="qualityRecordID">质检记录ID</param>
        /// <param name="tabIndex">2，整改要求，3，复查结果  1，检查情况</param>
        /// <param name="flowSummary">整改要求，复查结果</param>
        /// <param name="saveStr">检查情况</param>
        /// <returns></returns>
        public ReturnCode QualityRecordSaveFlowSummary(long qualityRecordID, Int32 tabIndex, string flowSummary, string saveStr, decimal reviseCost, Int32 reviseDays, long FollowUserID, int tabIndexStatus)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@QualityRecordID", SqlDbType.BigInt, 8, qualityRecordID);
            // tabIndex selects which text is saved, as listed in the summary; the procedure does
            // the dispatching.
            pl.addParameter("@TabIndex", SqlDbType.SmallInt, 8, tabIndex);
            pl.addParameter("@FlowSummary", SqlDbType.VarChar, 8000, flowSummary);
            pl.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            pl.addParameter("@ReviseCost", SqlDbType.Decimal, 18, reviseCost);
            pl.addParameter("@ReviseDays", SqlDbType.Int, 0, reviseDays);
            // The sender is always the signed-in user from SystemUsers.UserID, and the receiver is
            // FollowUserID.
            pl.addParameter("@FromUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@ToUserID", SqlDbType.BigInt, 8, FollowUserID);
            pl.addParameter("@TabIndexStatus", SqlDbType.Int, 4, tabIndexStatus);
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordSaveFlowSummary", pl);
            return rc;
        }

        /// <summary>
        /// 修改质检计划状态
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpdatePlanState(string ids, int state)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            // state is an int written straight into the SQL, while each ID is bound as its own
            // parameter. For example, ids "5, 7,,9" yields IN(@IDItem0,@IDItem1,@IDItem2) with
            // values "5", "7" and "9".
            string s = "Update Quality_QualityRecord set PlanState=" + state + " where ID IN(" + BuildIdParameterList(ids, pl) + ")";
            rc = DataSource.Execute(s, pl);
            return rc;
        }

        /// <summary>
        /// 将逗号分隔的ID集转换为参数列表
        /// </summary>
        private static string BuildIdParameterList(string ids, ParameterList pl)
        {
            StringBuilder sb = new StringBuilder();
            int n = 0;
            // A null ids is treated as an empty string; parts that are empty after trimming are
            // skipped.
            foreach (string part in (ids ?? "").Split(','))
            {
                string v = part.Trim();
                if (v.Length == 0)
                {
                    continue;
                }
                // n advances only for kept parts, so parameter names are consecutive from
                // @IDItem0, and duplicate IDs become separate parameters.
                string name = "@IDItem" + n++;
                // Each ID is bound as nvarchar(50), and SQL Server converts it when comparing with
                // the ID column.
                pl.addParameter(name, SqlDbType.NVarChar, 50, v);
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.Append(name);
            }
            // With no usable ID the list is "NULL". The IN clause stays valid and, because ID IN
            // (NULL) is never true, it updates no row.
            return sb.Length > 0 ? sb.ToString() : "NULL";
        }

        /// <summary>
        /// 修改整改结果延期状态
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpdateDelayState(string ids, int state, int reviseDays, string delayContent)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            string str = " DelayState=" + state;
            // -1 means ReviseDays is left unchanged. For example, state 1 with reviseDays 5 sets
            // "DelayState=1 ,ReviseDays=5".
            if (reviseDays != -1)
            {
                str += " ,ReviseDays=" + reviseDays;
            }
            // An empty delayContent leaves DelayContent unchanged. A null delayContent is not
            // equal to "", so it passes this test and sets the column to an empty string.
            if (delayContent != "")
            {
                str += " ,DelayContent=@DelayContent ";
                pl.addParameter("@DelayContent", SqlDbType.NVarChar, -1, delayContent ?? "");
            }
            // @DelayContent is added to pl before the ID parameters, and the names cannot collide
            // because the ID names all start with @IDItem.
            string s = "Update Quality_QualityRecord set " + str + " where ID IN(" + BuildIdParameterList(ids, pl) + ")";
            rc = DataSource.Execute(s, pl);
            return rc;
        }

        /// <summary>
        /// 获取检查记录流程状态
        /// </summary>
        /// <param name="showType"></param>
        /// <returns></returns>
        public int GetQualityRecordState(string recordID, int showType, string userID, out int taskID)
        {
            // The result is 0 for not started, 1 for running and 2 for finished; taskID stays 0
            // unless a task row is found.
            int state = 0; //0:流程未开始; 1.流程在运行; 2.流程结束
            taskID = 0;
            string bpmMaster = "BPM_检查记录及整改要求流程";
            // showType 3 or 4 reads the rectification-result workflow table; every other value
            // reads the check-record workflow table.
            if (showType == 3 || showType == 4)
            {

                bpmMaster = "BPM_整改结果及结果复查流程";
            }
            StringBuilder s = new StringBuilder();
            s.AppendLine(" declare @taskid int ");
            // The table name is concatenated, while the record ID is a parameter. If no row has
            // this RecordID, @taskid stays NULL and the next SELECT returns nothing.
            s.AppendLine(" select @taskid=taskid from " + bpmMaster + " with(nolock) where RecordID=@RecordID");
            s.AppendLine(" select * from BPMInstTasks with(nolock) where TaskID = @taskid ");
            ParameterList pl = new ParameterList();
            pl.addParameter("@RecordID", SqlDbType.NVarChar, 50, recordID ?? "");
            DataTable dt = new DataTable();
            // Workflow tables live in the BPM database, so this query uses its own connection
            // built from BPMUtility's connection string.
            SqlConnection cn = new SqlConnection(BPMUtility.BPMDBConnectionString);
            DataSource.Query(cn, s.ToString(), pl, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    taskID = PublicFuction.CNullToInt(dt.Rows[0]["TaskID"]);
                    string str = PublicFuction.CNullToStr(dt.Rows[0]["State"]);
                    // State is trimmed and lower-cased before comparing, so "Running" gives 1 and
                    // "Approved" gives 2. Any other state leaves 0 even though taskID has already
                    // been set.
                    str = str.ToLower().Trim();
                    if (str.Equals("running"))
                    {
                        state = 1;
                    }
                    if (str.Equals("approved"))
                    {
                        state = 2;
                    }
                }

            }
            return state;
        }

        public DataTable GetQualityRecordInfo(long taskID)
        {
            // The two workflow tables are combined by UNION, so both must have the same number of
            // columns with compatible types in the same order. Identical rows appear once.
            string str = " select * from BPM_检查记录及整改要求流程 a with(nolock) where TaskID=" + taskID;
            str = str + " union ";
            str = str + " select * from BPM_分子公司督导流程 b with(nolock)   where TaskID=" + taskID;
            DataTable dt = new DataTable();
            SqlConnection cn = new SqlConnection(BPMUtility.BPMDBConnectionString);
            DataSource.Query(cn, str, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取检查记录单打印信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetQualityRecordPrintInfo(string id)
        {
            ParameterList pl = new ParameterList();
            // The string id is given as a BigInt parameter value. The procedure's ReturnCode is
            // not returned, so the caller sees only the table.
            pl.addParameter("@RecordID", SqlDbType.BigInt, 8, id);
            DataTable dtb = new DataTable();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordForPrint", pl, dtb);
            return dtb;
        }

        /// <summary>
        /// 获取系统参数是否显示关联检查项
        /// </summary>
        /// <returns></returns>
        public int IsItemShow(string ParamTypeID)
        {
            int isShow = 0;
            // TOP 1 without ORDER BY returns any one matching row. The result is its ParamValue as
            // an int, or 0 when no row matches.
            string strSql = "select top 1 * from System_ParamValue with(nolock) where ParamTypeID = @ParamTypeID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.NVarChar, 50, ParamTypeID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            if (dt != null)
            {
                if (dt.Rows.Count>0)
                {
                    isShow = PublicFuction.CNullToInt(dt.Rows[0]["ParamValue"]);
                }

            }
            return isShow;
        }

        /// <summary>
        /// 获取用户授权的部门
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string GetDepartmentsID(long userID)
        {
            string departmentIDs = "";
            // The REPLACE chain wraps the list in '|', removes leading and trailing commas and
            // then drops the '|' marks. For example, ",1,2," becomes '|,1,2,|', then '1,2,|', then
            // '1,2'.
            string strSql = "select REPLACE(REPLACE(REPLACE(REPLACE('|'+DepartmentsID+'|', ',,','|'),'|,',''),',|',''),'|','') DepartmentsID from System_UserPermission with(nolock) where UserID=" + userID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    departmentIDs = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }

            }
            // Returns an empty string when the user has no permission row.
            return departmentIDs;
        }

        /// <summary>
        /// 获取当前公司ID
        /// </summary>
        /// <returns></returns>
        public long GetCompanyID()
        {
            long companyID=0;
            // Reads CompanyID from the first row of System_Company with no filter, or 0 when the
            // table is empty.
            string strSql = "SELECT CompanyID FROM dbo.System_Company";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                companyID = PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
            }
            return companyID;
        }

        /// <summary>
        /// 获取系统参数
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public long GetParamValueID(string ID)
        {
            long paramID = 0;
            // The argument is matched against ParamTypeID, and only the row with ParamValueID 1 is
            // read; the result is 0 when there is none.
            string strSql = "SELECT ParamValue FROM System_ParamValue with(nolock) where ParamValueID=1 and  ParamTypeID=@ParamTypeID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.NVarChar, 50, ID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                paramID = PublicFuction.CNullToInt64(dt.Rows[0]["ParamValue"]);
            }
            return paramID;
        }

        /// <summary>
        /// 整改要求、复查结果保存模板
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetParamValueDT(string ID)
        {
            // Returns every value of the given parameter type, ordered by row ID, as the list of
            // saved templates.
            string strSql = "SELECT ParamValue FROM System_ParamValue with(nolock) where ParamTypeID=@ParamTypeID Order By ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.NVarChar, 50, ID ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询质检评标准类型默认的是否分数
        /// </summary>
        /// <param name="standardID"></param>
        /// <returns></returns>
        public int GetIsQualifiedOrScore(int standardID)
        {
            int isQualifiedOrScore = 0;
            // Returns the standard's IsQualifiedOrScore, or 0 when no standard has that ID.
            string strSql = " select IsQualifiedOrScore from Quality_QualityCheckStandard with(nolock) where ID="+standardID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count>0)
                {
                    isQualifiedOrScore = PublicFuction.CNullToInt(dt.Rows[0]["IsQualifiedOrScore"]);
                }
                
            }
            return isQualifiedOrScore;
        }

        /// <summary>
        /// 获取质检计划的标题及联系部门、打印标题
        /// </summary>
        /// <param name="recordID"></param>
        /// <returns></returns>
        public DataTable GetQualityCheckStandardInfo(long recordID)
        {
            StringBuilder s = new StringBuilder();
            // Returns the record row together with its standard's name and score mode and its
            // department's ancestor path.
            s.AppendLine(" select a.*,b.IsQualifiedOrScore,b.Name QualityCheckStandardName,c.AncestorName DepartmentAncestorName ");
            s.AppendLine(" from Quality_QualityRecord a with(nolock) ");
            s.AppendLine(" left join Quality_QualityCheckStandard b with(nolock) on a.QualityCheckStandardID=b.ID ");
            s.AppendLine(" left join System_Department c with(nolock) on a.DepartmentID=c.DepartmentID ");
            s.AppendLine(" where a.ID=" + recordID);
            DataTable dt = new DataTable();
            DataSource.Query(s.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="totalCount">总条数</param>
        /// <returns></returns>
        public DataTable GetByQueryProc(int pageSize, int currentPage, string condition, string orderby, out int totalCount,string checkItem)
        {
            // orderby defaults to newest ID first, as in GetByQuery; checkItem is passed to the
            // procedure as an extra filter.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4,currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 0, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            pl.addParameter("@CheckItem", SqlDbType.NVarChar, 250, checkItem);            
            DataSet ds = new DataSet();            
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecordDetail_GetByQuery", pl,ds);
            // As with GetByQuery, the procedure must return page rows first and a table holding
            // the total count second.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取加权落实达标率
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataSet GetRevisedPassPer(long ID)
        {
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();
            // Each SELECT is a separate result set, in this order: allNum, passNum, DbNum. The
            // comma joins are inner joins with c.IsChecked = 1, so a record that is not checked
            // gives 0 for every count.
            sb.AppendLine("select COUNT(*) allNum from Quality_QualityRecordDetail a with(nolock),Quality_QualityRecord c with(nolock) where a.QualityRecordID=c.ID and a.QualityRecordID =" + ID + " and c.IsChecked =1");
            // passNum counts detail rows that passed or are marked not involved.
            sb.AppendLine("select COUNT(*) passNum from Quality_QualityRecordDetail b with(nolock),Quality_QualityRecord c  with(nolock)where b.QualityRecordID=c.ID and b.QualityRecordID =" + ID + " and (b.IsPass =1 or isnull(b.IsInvolve,0)=1 ) and c.IsChecked =1");

            // DbNum counts detail rows, from either tree shape, that reached full marks or are not
            // involved. UNION on z.ID counts a detail row once even if both branches find it.
            sb.AppendLine("select COUNT(1) DbNum from ( ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock)  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            // This is the same full-marks-or-not-involved rule as whereCondition "1" in
            // GetRecordItems.
            sb.AppendLine("and ((isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))<=0 or isnull(z.IsInvolve,0)=1) and e.IsChecked=1 ");
            sb.AppendLine("union ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock) ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')=''  ");
            sb.AppendLine("and ((isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0))<=0 or isnull(z.IsInvolve,0)=1)and e.IsChecked=1)a ");

            DataSource.Query(sb.ToString(),ds);
            return ds;
        }

        /// <summary>
        /// 获取加权复查达标率
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataSet GetReviewedPassPer(long ID)
        {
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();
            // The result sets come in this order: NoPassNum, reviewPassNum, NoDbNum, reviewDbNum.
            // All four require the record to be checked.
            sb.AppendLine("select COUNT(*) NoPassNum from Quality_QualityRecordDetail a with(nolock) ,Quality_QualityRecord c with(nolock) where a.QualityRecordID=c.ID and  a.QualityRecordID =" + ID + " and a.IsPass=0 and c.IsChecked =1");
            // reviewPassNum counts rows that failed, are involved and passed review.
            sb.AppendLine("select COUNT(*) reviewPassNum from Quality_QualityRecordDetail b with(nolock) ,Quality_QualityRecord c with(nolock) where b.QualityRecordID=c.ID and b.QualityRecordID =" + ID + " and b.IsPass =0 and isnull(b.IsInvolve,0)=0  and b.IsReviewedPass=1 and c.IsChecked =1");

            // NoDbNum counts involved detail rows scored below full marks, which is the rule of
            // whereCondition "0". For example, four such items give 4.
            sb.AppendLine("select COUNT(1) NoDbNum from ( ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a  with(nolock) ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            sb.AppendLine("and (isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1 ");
            sb.AppendLine("union ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock) ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + ID);          
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')=''");
            sb.AppendLine("and (isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0)>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1))a ");


            // reviewDbNum applies the same rule plus IsReviewedPass = 1. If three of those four
            // items passed review, it gives 3.
            sb.AppendLine("select COUNT(1) reviewDbNum from ( ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock)  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem b with(nolock) on a.ID=b.ParentID and b.ItemKind=2  ");
            sb.AppendLine("left join Quality_QualityCheckStandardItem c with(nolock) on b.ID=c.ParentID and c.ItemKind=3 ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on c.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where a.ItemKind=1 and a.ParentID=0 and isnull(c.ID,0)<>0 ");
            sb.AppendLine("and (isnull(c.ItemScore,0) - ISNULL(z.CheckScore,0))>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1 and  z.IsReviewedPass=1  ");
            sb.AppendLine("union ");
            sb.AppendLine("select z.ID ");
            sb.AppendLine("from Quality_QualityCheckStandardItem a with(nolock) ");
            sb.AppendLine("join Quality_QualityRecordDetail z with(nolock) on a.ID=z.QualityItemID and z.QualityRecordID=" + ID);
            sb.AppendLine("left join Quality_QualityCheckStandard d with(nolock) on a.QualityCheckStandardID=d.ID ");
            sb.AppendLine("left join Quality_QualityRecord e with(nolock) on z.QualityRecordID =e.ID ");
            sb.AppendLine("where isnull(a.ItemMasterID,0)=0 and isnull(a.AncestorID,'')='' ");
            sb.AppendLine("and (isnull(a.ItemScore,0) - ISNULL(z.CheckScore,0)>0 and isnull(z.IsInvolve,0)=0 and e.IsChecked=1  and  z.IsReviewedPass=1 ))a ");

            DataSource.Query(sb.ToString(), ds);
            return ds;
        }

        /// <summary>
        /// 审批或退审
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="Kind"></param>
        /// <returns></returns>
        public ReturnCode ReviewOrCancel(string ids, int Kind)
        {
            ParameterList pl = new ParameterList();
            string ErrMsg = "";

            // The ID list goes whole to the procedure as one value, and Kind tells it whether to
            // approve or cancel.
            pl.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50, ErrMsg);
            pl.addParameter("@Kind", SqlDbType.Int, 4, Kind);
            // The approver is always the signed-in user.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);//审批人

            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityRecord_ReviewOrCancel", pl, dt);
            // The procedure's message is the first cell of its first result set. It is put in
            // rc.Summary, where Delete(string) uses rc.Message, and the indexing throws if no row
            // comes back.
            rc.Summary = PublicFuction.CNullToStr(dt.Tables[0].Rows[0][0]);
            return rc;
        }
        
        
    }
}
