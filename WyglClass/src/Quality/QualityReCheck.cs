/*
 * Stores and reads re-check headers in Quality_QualityReCheck by building SQL text and passing it
 * to DataSource. Insert and Update turn a Hashtable of column/value pairs into one statement. The
 * deletes remove Quality_QualityReCheckDetail rows before the header rows in the same batch. The
 * queries join each re-check to its inspection record, departments, users and check standard, and
 * page through the rows with row_number. ToIdList is shared by Delete(string) and UpdatePlanState
 * to reduce a comma-separated ID string to numbers. The remaining lookups return 0 or an empty
 * string when no row comes back.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;
using System.Data.SqlClient;

namespace WyglClass.Quality
{
    /// <summary>
    /// 顺检表
    /// </summary>
    public class QualityReCheck
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht">添加结果的Hashtable，Hashtable的健将插入QualityReCheck表中相应的字段。</param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values are appended in the same loop, so the column list and the value list
            // stay aligned in whatever order the Hashtable enumerates them.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            System.Text.StringBuilder sql = new StringBuilder();
            StringBuilder insertKeySql = new StringBuilder();
            StringBuilder insertValueSql = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // Spaces are removed from each column name and any ']' is doubled before the name
                // is wrapped in brackets; the trailing comma is cut off later.
                insertKeySql.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exact empty string becomes SQL Null; unlike Update, whitespace is not
                // trimmed first. A null value throws here because ToString is called on it.
                if (!myEnumerator.Value.ToString().Equals(""))
                {

                    insertValueSql.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    insertValueSql.Append("Null,");
                }
            }
            // With an empty Hashtable no statement is built, and an empty string is passed to
            // Query.
            if (insertKeySql.Length > 0)
            {
                sql.AppendLine("Insert into Quality_QualityReCheck ");
                sql.AppendLine("(");
                // Drops the trailing comma, so keys A and B give "[A],[B]," and then "[A],[B]".
                sql.AppendLine(insertKeySql.ToString().Substring(0, insertKeySql.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(insertValueSql.ToString().Substring(0, insertValueSql.ToString().Length - 1));
                sql.AppendLine(")");
                // Returns the identity value created by this insert as a single-row result, which
                // is read into dt.
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(sql.ToString(), null, dt);
            // The new ID is read only when the query reports a positive code, and the first row is
            // assumed to exist; otherwise id is 0.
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
        /// 修改
        /// </summary>
        /// <param name="ht">修改的Hashtable</param>
        /// <param name="id">修改的ID</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            System.Text.StringBuilder sql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            sql.AppendLine("Update Quality_QualityReCheck Set");
            // i only marks the first pair: the first assignment gets no comma and every later one
            // is prefixed by one. For example, {A:"1", B:" "} gives [A]='1',[B]=Null.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    i++;
                }
                sql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty or whitespace-only are written as Null; other values have
                // single quotes doubled and are stored as string literals.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            string where = string.Empty;
            // sql already holds the Update header, so this test always passes and the ID filter is
            // always appended.
            if (sql.Length > 0)
            {
                sql.AppendLine(" where ID=" + id);
            }
            ReturnCode returnCode = DataSource.Execute(sql.ToString());
            return returnCode;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            StringBuilder sql = new StringBuilder();

            // The IDs are reduced to numbers first: "3,'5',x" becomes "3,5". Detail rows go first
            // so that no detail is left pointing at a deleted header.
            string idList = ToIdList(ids);
            sql.AppendLine("Delete from Quality_QualityReCheckDetail  where ReCheckID  IN(" + idList + ") ");
            sql.AppendLine("Delete from Quality_QualityReCheck where id in(" + idList + ")");



            ReturnCode returnCode = new ReturnCode();
            returnCode = DataSource.Execute(sql.ToString());
            return returnCode;
        }

        /// <summary>
        /// 删除 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode returnCode = new ReturnCode();
            // Both deletes run as one batch, detail rows before the header row, matching the
            // string overload.
            returnCode = DataSource.Execute("Delete from Quality_QualityReCheckDetail where ReCheckID =" + id + " Delete from Quality_QualityReCheck where id =" + id);
            return returnCode;
        }



        /// <summary>
        /// 根据条件返回结果 
        /// </summary> 
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            // orderby is inserted as raw SQL inside the OVER clause, so it may refer to any of the
            // aliases a to g; it defaults to newest ID first.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            System.Text.StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name QualityCheckStandardName,b.CheckDate,g.DepartmentName DepartmentName1 ");
            sb.AppendLine("     from Quality_QualityReCheck a");
            sb.AppendLine("        left join Quality_QualityRecord b on a.RecordID=b.ID");
            sb.AppendLine("        left join System_Department c on a.DepartmentID=c.DepartmentID");
            sb.AppendLine("        left join System_Department g on b.DepartmentID=g.DepartmentID");
            sb.AppendLine("        left join System_Users d on a.ReCheckUserID=d.UserID");
            sb.AppendLine("        left join System_Users e on b.CheckUserID=e.UserID ");
            sb.AppendLine("        left join Quality_QualityCheckStandard f on b.QualityCheckStandardID=f.ID ");
            // condition is appended raw after "where 1=1", so it must begin with "and" or be
            // empty.
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            // currentPage counts from zero: with pageSize 20 and currentPage 2 this selects
            // rowIndex 41 through 60.
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sb.AppendLine("");
            // The second statement counts every matching row with the same joins and condition,
            // without paging, and becomes Tables[1].
            sb.AppendLine("select COUNT(*) from Quality_QualityReCheck a");
            sb.AppendLine("        left join Quality_QualityRecord b on a.RecordID=b.ID");
            sb.AppendLine("        left join System_Department c on a.DepartmentID=c.DepartmentID");
            sb.AppendLine("        left join System_Department g on b.DepartmentID=g.DepartmentID");
            sb.AppendLine("        left join System_Users d on a.ReCheckUserID=d.UserID");
            sb.AppendLine("        left join System_Users e on b.CheckUserID=e.UserID ");
            sb.AppendLine("        left join Quality_QualityCheckStandard f on b.QualityCheckStandardID=f.ID ");
            sb.AppendLine("where 1=1 " + condition);


            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            // The total count comes from the second result set and the page rows from the first.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据条件返回结果 
        /// </summary>    
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Same paging as the overload above, but without the g join and without the CheckDate
            // and DepartmentName1 columns, so condition and orderby must not use alias g here.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            System.Text.StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name QualityCheckStandardName ");
            sb.AppendLine("     from Quality_QualityReCheck a");
            sb.AppendLine("        left join Quality_QualityRecord b on a.RecordID=b.ID");
            sb.AppendLine("        left join System_Department c on a.DepartmentID=c.DepartmentID");
            sb.AppendLine("        left join System_Users d on a.ReCheckUserID=d.UserID");
            sb.AppendLine("        left join System_Users e on b.CheckUserID=e.UserID ");
            sb.AppendLine("        left join Quality_QualityCheckStandard f on b.QualityCheckStandardID=f.ID ");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            sb.AppendLine("");


            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询返回行数
        /// </summary>
        /// <param name="condition">条件SQL语句</param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            // Counts with the same joins as the four-argument GetByQuery, which has no g alias, so
            // condition must not refer to it.
            System.Text.StringBuilder sb = new StringBuilder();
            sb.AppendLine("select COUNT(*) from Quality_QualityReCheck a");
            sb.AppendLine("        left join Quality_QualityRecord b on a.RecordID=b.ID");
            sb.AppendLine("        left join System_Department c on a.DepartmentID=c.DepartmentID");
            sb.AppendLine("        left join System_Users d on a.ReCheckUserID=d.UserID");
            sb.AppendLine("        left join System_Users e on b.CheckUserID=e.UserID ");
            sb.AppendLine("        left join Quality_QualityCheckStandard f on b.QualityCheckStandardID=f.ID ");
            sb.AppendLine("where 1=1 " + condition);


            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 根据ID 返回QualityReCheck的某条记录。
        /// </summary>
        /// <param name="id">记录的id</param>
        /// <returns></returns>
        public DataTable Get(long id)
        {

            // Returns an empty table when no row has this ID. The department of the inspection
            // record is named CheckDepartmentName here, not DepartmentName1.
            System.Text.StringBuilder sql = new StringBuilder();

            sql.AppendLine("	    select");
            sql.AppendLine("         a.*,c.DepartmentName,d.UserName ReCheckUserName ,e.UserName CheckUserName ,f.Name QualityCheckStandardName,g.DepartmentName CheckDepartmentName,b.CheckDate ");
            sql.AppendLine("     from Quality_QualityReCheck a");
            sql.AppendLine("        left join Quality_QualityRecord b on a.RecordID=b.ID");
            sql.AppendLine("        left join System_Department c on a.DepartmentID=c.DepartmentID");
            sql.AppendLine("        left join System_Department g on b.DepartmentID=g.DepartmentID");
            sql.AppendLine("        left join System_Users d on a.ReCheckUserID=d.UserID");
            sql.AppendLine("        left join System_Users e on b.CheckUserID=e.UserID ");
            sql.AppendLine("        left join Quality_QualityCheckStandard f on b.QualityCheckStandardID=f.ID ");
            sql.AppendLine("     where  a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取某次顺检的所有项目
        /// </summary>
        /// <param name="reCheckID">顺检表ID</param>
        /// <param name="whereCondition">附加条件</param>
        /// <returns></returns>
        public DataTable GetReCheckItems(long reCheckID, string whereCondition)
        {
            DataTable dt = new DataTable();

            StringBuilder sql = new StringBuilder();
            // A temp table holds the number of System_File rows for each FileID used by any
            // re-check detail. It is joined below as Cnt0 and lives only for this batch.
            sql.AppendLine(" select COUNT(*) cnt,FileID into #tmpFile ");
            sql.AppendLine(" from System_File where ");
            sql.AppendLine(" FileID in(select FileID from Quality_QualityReCheckDetail where FileID > 0)  ");

            sql.AppendLine(" group by FileID ");

            sql.AppendLine("select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID,c.ItemName CheckContent ,c.CheckMethod,c.ItemScore");
            sql.AppendLine("     ,z.CheckRemark,isnull(z.CheckScore,0) CheckScore,isnull(z.CheckScore2,0) CheckScore2,isnull(z.IsPass,0) IsPass,z.ID RecordDetailID");
            sql.AppendLine("     ,z.ReviseRequirement,z.RevisePlan,z.ReviseResult,z.ReviewResult,c.OrderStr,c.IsOneVoteItem,z.IsMustItem,z.IsInvolve,z.IsQualified,isnull(z.IsItemInvolve,0) IsItemInvolve");
            sql.AppendLine("     ,z.SpanStatus,z.ContentStatus ,a.ItemScore RangScore,z.CheckDate,x.ReCheckRemark,x.IsConform,x.ConformCause,x.ID ReCheckDetailID,x.IsReChecked,isnull(z0.Cnt,0) Cnt0");
            sql.AppendLine(" from Quality_QualityCheckStandardItem a ");
            // The standard items form three levels: roots with ItemKind 1 and ParentID 0, their
            // ItemKind 2 children, and the ItemKind 3 grandchildren that carry the check contents.
            sql.AppendLine("     left join Quality_QualityCheckStandardItem b on a.ID=b.ParentID and b.ItemKind=2");
            sql.AppendLine("     left join Quality_QualityCheckStandardItem c on b.ID=c.ParentID and c.ItemKind=3");
            sql.AppendLine("     left join Quality_QualityRecordDetail z on c.ID=z.QualityItemID");
            sql.AppendLine("     left join Quality_QualityRecord y on z.QualityRecordID=y.ID ");
            sql.AppendLine("     left join Quality_QualityReCheckDetail x on x.RecordDetailID =z.ID ");
            sql.AppendLine("     left join #tmpFile z0 on x.FileID=z0.FileID and x.FileID>0");


            // The conditions on y and x require a checked inspection record and a detail row of
            // this re-check, so only contents that were re-checked here are returned.
            sql.AppendLine(" where a.ItemKind=1 and a.ParentID=0 and y.IsChecked=1 and x.ReCheckID = " + reCheckID);
            // Drops span or item rows that have no ItemKind 3 content under them.
            sql.AppendLine("     and isnull(c.ID,0)<>0");
            // whereCondition is appended raw after the fixed filters, so it must start with "and"
            // or be empty.
            sql.AppendLine(" " + whereCondition);
            sql.AppendLine(" order by CheckSpanID,OrderStr ");
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取某次巡检的所有项目
        /// </summary>
        /// <param name="recordID">巡检ID</param>
        /// <param name="whereCondition">附加条件</param>
        /// <returns></returns>
        public DataTable GetRecordItems(long recordID, string whereCondition)
        {
            DataTable dt = new DataTable();

            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" select COUNT(*) cnt,FileID into #tmpFile ");
            sql.AppendLine(" from System_File where ");
            sql.AppendLine(" FileID in(select FileID from Quality_QualityReCheckDetail where FileID > 0)");

            sql.AppendLine(" group by FileID ");

            sql.AppendLine("select a.ID CheckSpanID,a.ItemName CheckSpan,b.ID CheckItemID,b.ItemName CheckItem, c.ID CheckContentID,c.ItemName CheckContent ,c.CheckMethod,c.ItemScore");
            sql.AppendLine("     ,z.CheckRemark,isnull(z.CheckScore,0) CheckScore,isnull(z.CheckScore2,0) CheckScore2,isnull(z.IsPass,0) IsPass,z.ID RecordDetailID");
            sql.AppendLine("     ,z.ReviseRequirement,z.RevisePlan,z.ReviseResult,z.ReviewResult,c.OrderStr,c.IsOneVoteItem,z.IsMustItem,z.IsInvolve,z.IsQualified,isnull(z.IsItemInvolve,0) IsItemInvolve");
            sql.AppendLine("     ,z.SpanStatus,z.ContentStatus ,a.ItemScore RangScore,z.CheckDate,x.ReCheckRemark,x.IsConform,x.ConformCause,x.ID ReCheckDetailID,x.IsReChecked,isnull(z0.Cnt,0) Cnt0");
            sql.AppendLine(" from Quality_QualityCheckStandardItem a ");
            sql.AppendLine("     left join Quality_QualityCheckStandardItem b on a.ID=b.ParentID and b.ItemKind=2");
            sql.AppendLine("     left join Quality_QualityCheckStandardItem c on b.ID=c.ParentID and c.ItemKind=3");
            // The record ID is placed in the join, not the where clause, so only detail rows of
            // that record attach to each content.
            sql.AppendLine("     left join Quality_QualityRecordDetail z on c.ID=z.QualityItemID and z.QualityRecordID=" + recordID);
            sql.AppendLine("     left join Quality_QualityRecord y on z.QualityRecordID=y.ID and y.ID=" + recordID);
            sql.AppendLine("     left join Quality_QualityReCheckDetail x on x.RecordDetailID =z.ID ");
            sql.AppendLine("     left join #tmpFile z0 on x.FileID=z0.FileID and x.FileID>0");


            // There is no ReCheckID filter, so re-check columns come from any re-check detail
            // linked to the record detail and are null where none exists.
            sql.AppendLine(" where a.ItemKind=1 and a.ParentID=0 and y.IsChecked=1 ");
            sql.AppendLine("     and isnull(c.ID,0)<>0");
            sql.AppendLine(" " + whereCondition);
            sql.AppendLine(" order by CheckSpanID,OrderStr ");
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 质量顺检表详细保存
        /// </summary>
        /// <param name="reCheckID"></param>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode QualityReCheckDetailSave(long reCheckID, string saveStr)
        {
            // reCheckID and saveStr go to the stored procedure unchanged; saveStr is sent as
            // varchar with size -1, which is varchar(max).
            ParameterList parms = new ParameterList();
            parms.addParameter("@ReCheckID", SqlDbType.BigInt, 8, reCheckID);
            parms.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            ReturnCode returnCode = DataSource.RunProc("Quality_QualityReCheckDetailSave", parms);
            return returnCode;
        }

        /// <summary>
        /// 质量顺检表多条巡检记录生成
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode Frequency_ReCheck(string ids, long userID)
        {
            ParameterList parms = new ParameterList();
            // ids is passed as a single nvarchar(1000) string and is not run through ToIdList.
            parms.addParameter("@RecordIDs", SqlDbType.NVarChar, 1000, ids);
            parms.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode returnCode = DataSource.RunProc("Quality_QualityReCheck_Multiple_Save", parms);
            return returnCode;
        }


        /// <summary>
        /// 质量顺检表多条记录巡检状态修改
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public ReturnCode UpdatePlanState(string ids, int state)
        {
            ReturnCode returnCode = new ReturnCode();
            // Changes PlanState on the inspection records in Quality_QualityRecord, not on
            // re-check rows. The IDs are reduced by ToIdList first.
            string sql = "Update Quality_QualityRecord set PlanState=" + state + " where ID IN(" + ToIdList(ids) + ")";

            returnCode = DataSource.Execute(sql);
            return returnCode;
        }

        /// <summary>
        /// Builds a numeric IN list. Each comma-separated part is trimmed of spaces and then of
        /// single quotes, and parts that do not parse as long are skipped: " '12' , abc, 7" gives
        /// "12,7".
        /// </summary>
        private static string ToIdList(string ids)
        {
            StringBuilder list = new StringBuilder();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    if (list.Length > 0)
                    {
                        list.Append(",");
                    }
                    list.Append(value);
                }
            }
            // A null or wholly unparsable input gives "NULL", so IN(NULL) matches no rows instead
            // of producing invalid SQL.
            return list.Length > 0 ? list.ToString() : "NULL";
        }
        /// <summary>
        /// 获取参数 根据巡检记录首选ID
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public int IsItemShow(string ParamTypeID)
        {
            int ParamValue = 0;
            // Top 1 has no order by, so if several rows share the type, which one is read is not
            // fixed. No row gives 0.
            string sql = "select top 1 * from System_ParamValue where ParamTypeID = @ParamTypeID";
            ParameterList parms = new ParameterList();
            parms.addParameter("@ParamTypeID", SqlDbType.NVarChar, -1, ParamTypeID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, parms, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    ParamValue = PublicFuction.CNullToInt(dt.Rows[0]["ParamValue"]);
                }
            }
            return ParamValue;
        }

        /// <summary>
        /// 获取用户部门ID
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string GetDepartmentsID(long userID)
        {
            string DepartmentsID = "";
            // Removes a leading and trailing comma from the stored list: ",3,5," becomes
            // "|,3,5,|", then "3,5,|", then "3,5". Only the first row for the user is read.
            string sql = "select REPLACE(REPLACE(REPLACE(REPLACE('|'+DepartmentsID+'|', ',,','|'),'|,',''),',|',''),'|','') DepartmentsID from System_UserPermission with(nolock) where UserID=" + userID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    DepartmentsID = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
            }
            return DepartmentsID;
        }

        /// <summary>
        /// 获取当前公司ID
        /// </summary>
        /// <returns></returns>
        public long GetCompanyID()
        {
            long companyID = 0;
            // Reads CompanyID from the first row returned, with no filter or order; an empty table
            // gives 0.
            string countSql = "SELECT CompanyID FROM dbo.System_Company";

            DataTable dataTable = new DataTable();
            DataSource.Query(countSql, null, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                companyID = PublicFuction.CNullToInt64(dataTable.Rows[0]["CompanyID"]);

            }
            return companyID;
        }

        /// <summary>
        /// 获取参数是否开启
        /// </summary>
        /// <returns></returns>
        public long GetParamValueID(string ID)
        {
            long ParamValueID = 0;
            // Matches only the row whose ParamValueID is 1 for the given type, and returns its
            // ParamValue, not an ID.
            string countSql = "SELECT ParamValue FROM System_ParamValue where ParamValueID=1 and " + " ParamTypeID=@ParamTypeID";
            ParameterList parms = new ParameterList();
            parms.addParameter("@ParamTypeID", SqlDbType.NVarChar, -1, ID);

            DataTable dataTable = new DataTable();
            DataSource.Query(countSql, parms, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                ParamValueID = PublicFuction.CNullToInt64(dataTable.Rows[0]["ParamValue"]);

            }
            return ParamValueID;
        }

        /// <summary>
        /// 是否合格或评分
        /// </summary>
        /// <param name="recordID"></param>
        /// <returns></returns>
        public int GetIsQualifiedOrScore(int recordID)
        {
            int IsQualifiedOrScore = 0;
            // Joins the inspection record to its check standard; 0 is returned when the record or
            // its standard is not found.
            string sql = " select IsQualifiedOrScore from Quality_QualityCheckStandard a ,Quality_QualityRecord b where " +
                         " a.ID=b.QualityCheckStandardID and b.ID=" + recordID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    IsQualifiedOrScore = PublicFuction.CNullToInt(dt.Rows[0]["IsQualifiedOrScore"]);
                }
            }
            return IsQualifiedOrScore;
        }
    }
}
