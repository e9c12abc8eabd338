/*
 * Reads and writes rows of UnderTake_RecordDetailProblem through DataSource. It covers create,
 * edit and delete, assignment of the rectification and review users, and an approval workflow that
 * moves ProblemStatus and IsVerify between fixed values. Every method that takes a comma-separated
 * id string first passes it through ToIdList, which parses each piece as a 64-bit integer, so the
 * text spliced into the IN clauses holds only digits, signs and commas. Read paths take a
 * DataTable from Get or the paging procedure and map it with ConvertEntity, which relies on the
 * user-name columns that Get aliases from System_Users. The check methods only report through
 * ReturnCode, and the Verify methods update every listed id whatever its current status, so any
 * gating between them happens in the caller.
 */
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System;
using System.Data;
using System.Globalization;
using System.Text;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// Has no instance fields, so one instance can serve any number of calls and nothing is carried
    /// from one call to the next.
    /// </summary>
    public class UnderTakeRecordDetailProblem
    {
        #region  方法
        #region 添加验收明细问题
        /// <summary>
		/// 添加验收明细问题(自动创建ID)
		/// </summary>
		/// <param name="underTakeRecordDetailProblem">添加验收明细问题的实体类</param>
		/// <returns></returns>
		public ReturnCode Insert(UnderTakeRecordDetailProblemEntity underTakeRecordDetailProblem, out long id)
        {
            #region 创建参数
            // Every column except ID is bound as a typed parameter, so the entity's values are not
            // written into the SQL text; the remark parameters are declared with length 2000, and
            // position and title with 500.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RecordDetailID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.RecordDetailID);
            paramList.addParameter("@RectificationUserID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.RectificationUserID);
            paramList.addParameter("@RectificationDate", SqlDbType.DateTime, 8, underTakeRecordDetailProblem.RectificationDate);
            paramList.addParameter("@RectificationRemark", SqlDbType.VarChar, 2000, underTakeRecordDetailProblem.RectificationRemark);
            paramList.addParameter("@RectificationFileID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.RectificationFileID);
            paramList.addParameter("@ReviewUserID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.ReviewUserID);
            paramList.addParameter("@ReviewDate", SqlDbType.DateTime, 8, underTakeRecordDetailProblem.ReviewDate);
            paramList.addParameter("@ReviewRemark", SqlDbType.VarChar, 2000, underTakeRecordDetailProblem.ReviewRemark);
            paramList.addParameter("@ReviewFileID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.ReviewFileID);
            paramList.addParameter("@CheckPosition", SqlDbType.VarChar, 500, underTakeRecordDetailProblem.CheckPosition);
            paramList.addParameter("@ProblemTitle", SqlDbType.VarChar, 500, underTakeRecordDetailProblem.ProblemTitle);
            paramList.addParameter("@ProblemStatus", SqlDbType.Int, 4, underTakeRecordDetailProblem.ProblemStatus);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, underTakeRecordDetailProblem.CreateDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakeRecordDetailProblem.UpdateDate);
            #endregion

            #region  生成执行语句
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  UnderTake_RecordDetailProblem(RecordDetailID,RectificationUserID,RectificationDate,RectificationRemark,RectificationFileID,ReviewUserID,ReviewDate,ReviewRemark,ReviewFileID,CheckPosition,ProblemTitle,ProblemStatus,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            strSql.AppendLine("     values(@RecordDetailID,@RectificationUserID,@RectificationDate,@RectificationRemark,@RectificationFileID,@ReviewUserID,@ReviewDate,@ReviewRemark,@ReviewFileID,@CheckPosition,@ProblemTitle,@ProblemStatus,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // SCOPE_IDENTITY in the same batch returns the identity made by this INSERT in this
            // scope, so rows a trigger inserts into other tables do not change the id handed back.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            #endregion

            //返回主键ID
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), paramList, dt);
            // When the batch returns no row, id falls back to 0; rc is returned in both cases, so
            // only rc tells a failed call from a successful one.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        #endregion
        #region 修改验收明细问题
        /// <summary>
		/// 修改验收明细问题
		/// </summary>
		/// <param name="underTakeRecordDetailProblem">修改验收明细问题的实体类</param>
		/// <returns></returns>
		public ReturnCode Update(UnderTakeRecordDetailProblemEntity underTakeRecordDetailProblem)
        {
            #region 创建参数
            // Every column is rewritten from the entity, CreateUserID and CreateDate included, so
            // the entity must hold the full stored row (for example one read with GetEntity), or
            // those values are replaced by whatever the entity carries.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.ID);
            paramList.addParameter("@RecordDetailID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.RecordDetailID);
            paramList.addParameter("@RectificationUserID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.RectificationUserID);
            paramList.addParameter("@RectificationDate", SqlDbType.DateTime, 8, underTakeRecordDetailProblem.RectificationDate);
            paramList.addParameter("@RectificationRemark", SqlDbType.VarChar, 2000, underTakeRecordDetailProblem.RectificationRemark);
            paramList.addParameter("@RectificationFileID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.RectificationFileID);
            paramList.addParameter("@ReviewUserID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.ReviewUserID);
            paramList.addParameter("@ReviewDate", SqlDbType.DateTime, 8, underTakeRecordDetailProblem.ReviewDate);
            paramList.addParameter("@ReviewRemark", SqlDbType.VarChar, 2000, underTakeRecordDetailProblem.ReviewRemark);
            paramList.addParameter("@ReviewFileID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.ReviewFileID);
            paramList.addParameter("@CheckPosition", SqlDbType.VarChar, 500, underTakeRecordDetailProblem.CheckPosition);
            paramList.addParameter("@ProblemTitle", SqlDbType.VarChar, 500, underTakeRecordDetailProblem.ProblemTitle);
            paramList.addParameter("@ProblemStatus", SqlDbType.Int, 4, underTakeRecordDetailProblem.ProblemStatus);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.CreateUserID);
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, underTakeRecordDetailProblem.CreateDate);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakeRecordDetailProblem.UpdateUserID);
            paramList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakeRecordDetailProblem.UpdateDate);
            #endregion

            #region  生成执行语句
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update UnderTake_RecordDetailProblem set RecordDetailID=@RecordDetailID,RectificationUserID=@RectificationUserID,RectificationDate=@RectificationDate,RectificationRemark=@RectificationRemark,RectificationFileID=@RectificationFileID,ReviewUserID=@ReviewUserID,ReviewDate=@ReviewDate,ReviewRemark=@ReviewRemark,ReviewFileID=@ReviewFileID,CheckPosition=@CheckPosition,ProblemTitle=@ProblemTitle,ProblemStatus=@ProblemStatus,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            // Only the row whose ID equals the entity's ID is touched; an ID that matches no row
            // updates nothing, and the statement raises no error for it.
            strSql.AppendLine("where ID=@ID");
            #endregion

            return DataSource.Execute(strSql.ToString(), paramList);
        }
        #endregion

        #region 删除验收明细问题(基础)

        /// <summary>
        /// 删除验收明细问题(基础)
        /// </summary>
        /// <param name="ids">id字符串</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // ToIdList rewrites the list as plain integers before it is concatenated into the IN
            // clause, so ' 3, 5' becomes '3,5'; a null, empty or non-numeric piece throws before
            // any SQL runs.
            ids = ToIdList(ids);
            ReturnCode r = new ReturnCode();
            r = DataSource.Execute("Delete from UnderTake_RecordDetailProblem where id in(" + ids + ")", null);
            return r;
        }

        #endregion
        #region 修改整改人
        /// <summary>
        /// 修改整改人及已分派状态
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode UpdateUserID(string ids,string UserID)
        {
            ids = ToIdList(ids);
            ReturnCode r = new ReturnCode();
            // A null or empty UserID stores NULL; otherwise the value goes through ToIdList, so '
            // 42 ' is written as 42. ProblemStatus moves from 0 or NULL to 1, and any other status
            // is kept, so reassigning a problem that has moved on does not send it back to 1.
            r = DataSource.Execute("update  UnderTake_RecordDetailProblem set RectificationUserID="+(string.IsNullOrEmpty(UserID)?"NULL":ToIdList(UserID))+ ",ProblemStatus=(case when ISNULL(ProblemStatus,0)=0 THEN 1 ELSE ProblemStatus END ) where id in(" + ids + ")", null);
            return r;
        }
        /// <summary>
        /// 修改复查人及已分派状态
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode UpdateUserID2(string ids, string UserID)
        {
            ids = ToIdList(ids);
            ReturnCode r = new ReturnCode();
            // Same rule as UpdateUserID but for ReviewUserID; both methods raise status 0 or NULL
            // to 1, so whichever is called first makes that move.
            r = DataSource.Execute("update  UnderTake_RecordDetailProblem set ReviewUserID=" + (string.IsNullOrEmpty(UserID) ? "NULL" : ToIdList(UserID))+ ",ProblemStatus=(case when ISNULL(ProblemStatus,0)=0 THEN 1 ELSE ProblemStatus END ) where id in(" + ids + ")", null);
            return r;
        }
        #endregion

        #region 审批
        /// <summary>
        /// 检查是否含有待审核的数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode CheckReviewStatus(string ids) {

            ids = ToIdList(ids);
            ReturnCode r = new ReturnCode();
            DataSet ds = new DataSet();
            // ISNULL turns a NULL ProblemStatus into 0, so only rows holding exactly 3 are
            // counted; 3 is the status Verify3 writes when it returns problems to pending review.
            r = DataSource.Query(@"select COUNT(*) from UnderTake_RecordDetailProblem where ISNULL(ProblemStatus,0)=3 AND ID IN(" + ids + ")", ds);
            // Any counted row sets Code to -999 and leaves the query's Summary in place; for ids
            // '4,9' with only row 9 at status 3, the count is 1 and the result is -999.
            if (PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]) > 0)
            {
                r.Code = -999;
            }

            return r;
        }

        /// <summary>
        /// 检查审批状态
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="type">1正常审核和通过2即审即通 3是驳回</param>
        /// <returns></returns>
        public ReturnCode CheckVerifyStatus(string ids,string type)
        {

            ids = ToIdList(ids);
            ReturnCode r = new ReturnCode();
            DataSet ds = new DataSet();
            // Types '1' and '2' require status 3. Any other type, null included, requires status 1
            // or 4 together with IsVerify 1 or 2. That set contains the pairs Verify1 writes (4
            // with 1) and Verify2 writes (1 with 2).
            if(type == "1" || type == "2")
            {
               r = DataSource.Query(string.Format(@"select COUNT(*) from UnderTake_RecordDetailProblem a where  a.id in({0}) AND ISNULL(a.ProblemStatus,0) IN(3)", ids), ds);
            }else{
                r = DataSource.Query(string.Format(@"select COUNT(*) from UnderTake_RecordDetailProblem a where  a.id in({0}) AND ISNULL(a.ProblemStatus,0) IN(1,4) AND ISNULL(IsVerify,0) in( 1,2)", ids), ds);
            }
            
            // The count is only examined when the query reports a Code above 0; otherwise the
            // query's own Code and Summary pass through untouched.
            if (r.Code > 0)
            {
                if (PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]) > 0)
                {
                    // The count must equal the number of comma-separated pieces. For '5,6,7' with
                    // two matching rows, 2 differs from 3, so Code becomes -999. A list naming the
                    // same id twice, such as '5,5', counts one row against two pieces and fails
                    // the same way.
                    if (PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]) != ids.Split(',').Length)
                    {
                        r.Code = -999;
                        // The message asks for pending-review rows on types 1 and 2 and for
                        // already reviewed rows on any other type.
                        if (type == "1" || type == "2")
                        {
                            r.Summary = "请选择待审核的数据";
                        }
                        else
                        {
                            r.Summary = "请选择已审核的数据";
                        }

                    }
                    
                }
                else
                {
                    // A count of zero fails with the same -999 code and the same type-dependent
                    // message as a partial match.
                    r.Code = -999;
                    if (type == "1" || type == "2")
                    {
                        r.Summary = "请选择待审核的数据";
                    }
                    else
                    {
                        r.Summary = "请选择已审核的数据";
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// 审批通过
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Verify1(string ids)
        {
            ids = ToIdList(ids);
            ReturnCode r = new ReturnCode();
            // Writes SystemUsers.UserID as VerifyUserID and sets ProblemStatus 4 with IsVerify 1
            // on every listed id, without looking at each row's current status and without writing
            // a log row.
            r = DataSource.Execute(@"update  UnderTake_RecordDetailProblem set VerifyUserID="+ SystemUsers.UserID +@",ProblemStatus=4,IsVerify=1 where id in(" + ids + ")", null);
            return r;
        }
        /// <summary>
        /// 审批驳回
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Verify2(string ids,string Remark)
        {
            ids = ToIdList(ids);
            ReturnCode r = new ReturnCode();
            ParameterList paramList = new ParameterList();
            // Only the remark is bound as a parameter; the log insert in the same batch reads it
            // once for each id.
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 4000, Remark);
            // The batch runs three statements in order. First it sends each problem back to status
            // 1 with IsVerify 2 and clears ReviewPush. Next it writes one
            // UnderTake_RecordDetailProblemLog row per id with OpType 2, OpStatus 0, OpFileID 0
            // and the current time. Last it clears ReviewPush on every schedule reached through
            // record and record detail. The WHERE on D.ID drops rows where the left joins found no
            // problem, so only schedules linked to these ids change.
            r = DataSource.Execute($@"update  UnderTake_RecordDetailProblem set VerifyUserID={SystemUsers.UserID},ProblemStatus=1,IsVerify=2,ReviewPush = 0 where id in({ids})
                                                    INSERT INTO UnderTake_RecordDetailProblemLog(ProblemID,OpUserID,OpFileID,OpRemark,OpDate,OpType,OpStatus)
                                                    select ID,{SystemUsers.UserID},0,@Remark,GETDATE(),2,0 from  UnderTake_RecordDetailProblem WHERE ID IN ({ids});

                                                    update a set A.ReviewPush = 0 from UnderTake_RecordSchedule a with(nolock)
                                                    left join UnderTake_Record b with(nolock) on b.ScheduleID = a.id
                                                    left join UnderTake_RecordDetail C with(nolock) on C.UnderTakeRecordID = b.id
                                                    LEFT JOIN UnderTake_RecordDetailProblem D with(nolock) on D.RecordDetailID = C.ID
                                                    WHERE D.ID IN ({ids})




                                                    ", paramList);
            return r;
        }
        #endregion
        #region 退回待审核
        /// <summary>
        /// 退回待审核
        /// </summary>
        /// <param name="ids">id字符串</param>
        /// <returns></returns>
        public ReturnCode Verify3(string ids)
        {
            ids = ToIdList(ids);
            ReturnCode r = new ReturnCode();
            // Works like the reject path but returns rows to pending review: status 3, IsVerify 0
            // and VerifyPush cleared on the problems, then VerifyPush cleared on the linked
            // schedules. Unlike Verify2, it writes no log row.
            r = DataSource.Execute($@"update  UnderTake_RecordDetailProblem set VerifyUserID={SystemUsers.UserID},ProblemStatus=3,IsVerify=0,VerifyPush = 0 where id in({ids});
                                                    update a set A.VerifyPush = 0 from UnderTake_RecordSchedule a with(nolock)
                                                    left join UnderTake_Record b with(nolock) on b.ScheduleID = a.id
                                                    left join UnderTake_RecordDetail C with(nolock) on C.UnderTakeRecordID = b.id
                                                    LEFT JOIN UnderTake_RecordDetailProblem D with(nolock) on D.RecordDetailID = C.ID
                                                    WHERE D.ID IN ({ids})

                                                    ", null);
            return r;
        }
        #endregion

        #region 删除验收明细问题
        /// <summary>
        /// 删除验收明细问题
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {

            // The long is turned into its decimal text and sent through the string overload, so it
            // goes through the same ToIdList step and a single DELETE.
            return Delete(id.ToString());
        }

        #endregion

        #region 取得验收明细问题实体类
        /// <summary>
        /// 取得验收明细问题实体类
        /// </summary> 
        /// <param name="id">主键ID</param>
        /// <returns>实体类</returns>
        public UnderTakeRecordDetailProblemEntity GetEntity(long id)
        {
            // Rows[0] throws IndexOutOfRangeException when no row matches the id, so this method
            // never returns null; when several rows come back, only the first is mapped.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion

        #region 取得验收明细问题实体类数据集
        /// <summary>
        /// 取得验收明细问题实体类数据集
        /// </summary>
        /// <param name="pageSize">分页大小</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        public System.Collections.Generic.List<UnderTakeRecordDetailProblemEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Each row of the current page is mapped through ConvertEntity, so the procedure's
            // result must carry the same user-name columns that Get adds; totalCount is filled by
            // GetByQuery from the procedure's second table.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            System.Collections.Generic.List<UnderTakeRecordDetailProblemEntity> al = new System.Collections.Generic.List<UnderTakeRecordDetailProblemEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                UnderTakeRecordDetailProblemEntity d = ConvertEntity(dr);
                al.Add(d);
            }
            return al;
        }

        /// <summary>
        /// Returns the same page as GetListByQuery but as the raw DataTable, which keeps any extra
        /// columns the procedure returns that ConvertEntity would drop.
        /// </summary>
        public System.Data.DataTable GetDataTableByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }
        #endregion

        #region 生成插入SQL
        /// <summary>
        /// 生成插入SQL
        /// </summary>
        /// <param name="ht">HashTable对象</param>
        /// <returns></returns>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Keys become column names and values become quoted literals in the Hashtable's
            // enumeration order, which is not insertion order. Columns and values still line up
            // because both builders are appended in the same pass.
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();

            StringBuilder sbCols = new StringBuilder();
            StringBuilder sbVals = new StringBuilder();

            while (ide.MoveNext())
            {
                // After PublicFuction.CStrToSqlStr, spaces are removed from the key and any ] is
                // doubled before the key is wrapped in brackets, so the column name never contains
                // a space.
                sbCols.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // A value whose text is empty is written as Null; every other value is sent as a
                // quoted string, and SQL Server converts it to the column's type.
                if (!ide.Value.ToString().Equals(""))
                {
                    sbVals.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    sbVals.Append("Null,");
                }
            }
            if (sbCols.Length > 0)
            {
                sbSql.AppendLine("Insert into UnderTake_RecordDetailProblem ");
                sbSql.AppendLine("(");
                // Substring drops the comma left after the last column, and the same is done for
                // the last value below.
                sbSql.AppendLine(sbCols.ToString().Substring(0, sbCols.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbVals.ToString().Substring(0, sbVals.ToString().Length - 1));
                sbSql.AppendLine(")");

                // After the insert, the batch captures the new id and reads the session user and
                // the new row's ReviewFileID. It then sets that FileID on every System_File row
                // created by that user whose FileID is still 0 or below.
                sbSql.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                sbSql.AppendLine("select @ID= SCOPE_IDENTITY()");
                // The session value is read through HttpContext.Current, so this overload needs an
                // active web request with a UserID in session; without one, a
                // NullReferenceException is thrown before any SQL runs.
                sbSql.AppendLine("select @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",@FileID=ReviewFileID from UnderTake_RecordDetailProblem  where ID=@ID");
                sbSql.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");

                // The final select returns @ID, so the new id comes back as the first cell of the
                // result table.
                sbSql.AppendLine("select @ID");
            }

            DataTable dt = new DataTable();
            ReturnCode r = DataSource.Query(sbSql.ToString(), null, dt);
            // id is 0 when the batch yields no row, matching the entity overload.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return r;
        }
        #endregion
        #region 生成更新SQL
        /// <summary>
        /// Builds one UPDATE for the row with the given id from the Hashtable's pairs. Unlike the
        /// insert overload, it escapes keys and values itself, doubling ] in names and ' in values.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            sbSql.AppendLine("Update UnderTake_RecordDetailProblem Set");
            // i only tells the first pair apart from the rest: the first pass raises it to 2
            // without writing a comma, and each later pass writes a comma before its column.
            int i = 1;
            while (ide.MoveNext())
            {
                if (i > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    i = i + 1;
                }
                sbSql.Append("[" + ide.Key.ToString().Replace("]", "]]") + "]=");

                // Values are trimmed only for this test, so a value made only of spaces becomes
                // Null, while any other value keeps its spaces inside the literal.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            string strFileID = string.Empty;
            // sbSql already holds the UPDATE header at this point, so the where clause is always
            // added; id is a long and is written as plain digits.
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }

            ReturnCode r = DataSource.Execute(sbSql.ToString(), null);
            return r;
        }
        #endregion
        /// <summary>
        /// 获取详情信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetByID(long ID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.Int, 4, ID);


            DataSet ds = new DataSet();
            // Returns the procedure's first result table; the ReturnCode from RunProc is not
            // passed back to the caller.
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordDetailProblem_GetByID", paramList, ds);

            return ds.Tables[0];
        }

        /// <summary>
        /// 获取详情信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public  DataTable GetDetailByID(long ID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.Int, 4, ID);


            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordDetailProblemLog_GetByID_PDA", paramList, ds);

            // Like GetByID, hands back only the first table of the log procedure and keeps its
            // ReturnCode to itself.
            return ds.Tables[0];
        }
        #region 取得验收明细问题DataTable
        /// <summary>
        /// 取得验收明细问题DataTable
        /// </summary> 
        /// <param name="id">主键ID</param>
        /// <returns>DataTable</returns>
        public DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // Each user id column joins its own System_Users alias to supply
            // RectificationUserName, ReviewUserName, CreateUserName and UpdateUserName, which
            // ConvertEntity reads. The left joins keep the problem row when a user id is NULL or
            // matches no user.
            strSql.AppendLine("select a.*,a2.UserName as RectificationUserName,a6.UserName as ReviewUserName,a13.UserName as CreateUserName,a15.UserName as UpdateUserName from UnderTake_RecordDetailProblem a ");

            strSql.AppendLine("          left join System_Users a2 on a.RectificationUserID=a2.UserID ");
            strSql.AppendLine("          left join System_Users a6 on a.ReviewUserID=a6.UserID ");
            strSql.AppendLine("          left join System_Users a13 on a.CreateUserID=a13.UserID ");
            strSql.AppendLine("          left join System_Users a15 on a.UpdateUserID=a15.UserID ");
            // id is a long, so the concatenation adds only digits to the statement.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }
        #endregion

        #endregion

        #region 共用方法

        //将逗号分隔的ID串规范为整数列表
        private static string ToIdList(string ids)
        {
            // A null list is treated as empty, and its single empty piece then fails long.Parse
            // with FormatException, so callers throw instead of running SQL with an empty IN list.
            string[] parts = (ids ?? string.Empty).Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                // NumberStyles.Integer accepts surrounding whitespace and a leading sign, and the
                // invariant culture fixes the output, so ' 007' becomes '7' and '-3' stays '-3'.
                // Letters or decimals throw FormatException, and values past the long range throw
                // OverflowException.
                parts[i] = long.Parse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }

        //转实体
        private UnderTakeRecordDetailProblemEntity ConvertEntity(DataRow dr)
        {
            UnderTakeRecordDetailProblemEntity model = new UnderTakeRecordDetailProblemEntity();
            // DBNull.Value.ToString() is an empty string, so each NULL column leaves the entity
            // property at its default instead of failing the parse.
            if (dr["ID"].ToString() != "")
            {
                model.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["RecordDetailID"].ToString() != "")
            {
                model.RecordDetailID = long.Parse(dr["RecordDetailID"].ToString());
            }
            if (dr["RectificationUserID"].ToString() != "")
            {
                model.RectificationUserID = long.Parse(dr["RectificationUserID"].ToString());
            }
            // The name columns exist only in rows from a query that aliases them, as Get does; a
            // row without them makes the DataRow indexer throw ArgumentException.
            model.RectificationUserName = dr["RectificationUserName"].ToString();
            if (dr["RectificationDate"].ToString() != "")
            {
                // DateTime.Parse uses the current culture, so the value's ToString text is parsed
                // back under the same culture settings it was written with.
                model.RectificationDate = DateTime.Parse(dr["RectificationDate"].ToString());
            }
            model.RectificationRemark = dr["RectificationRemark"].ToString();
            if (dr["RectificationFileID"].ToString() != "")
            {
                model.RectificationFileID = long.Parse(dr["RectificationFileID"].ToString());
            }
            if (dr["ReviewUserID"].ToString() != "")
            {
                model.ReviewUserID = long.Parse(dr["ReviewUserID"].ToString());
            }
            model.ReviewUserName = dr["ReviewUserName"].ToString();
            if (dr["ReviewDate"].ToString() != "")
            {
                model.ReviewDate = DateTime.Parse(dr["ReviewDate"].ToString());
            }
            model.ReviewRemark = dr["ReviewRemark"].ToString();
            if (dr["ReviewFileID"].ToString() != "")
            {
                model.ReviewFileID = long.Parse(dr["ReviewFileID"].ToString());
            }
            model.CheckPosition = dr["CheckPosition"].ToString();
            model.ProblemTitle = dr["ProblemTitle"].ToString();
            if (dr["ProblemStatus"].ToString() != "")
            {
                model.ProblemStatus = int.Parse(dr["ProblemStatus"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                model.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            model.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                model.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                model.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            model.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                model.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }

            return model;
        }

        //通过条件取得数据集,带分页
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // The procedure must return the page rows in its first table and the total row count
            // in the first cell of its second table; @PageIndex takes currentPage as given.
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordDetailProblem_GetByQuery", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        //通过条件取得数据集
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the total count for callers that only need the page rows.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        //通过条件取得数据行数,不带分页
        private int GetByQueryCount(string condition)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_RecordDetailProblem_GetByQueryCount", paramList, ds);

            // The count is the first cell of the procedure's first table, and CNullToInt turns
            // that cell into the int returned.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

    }

}
