/*
 * Reads and writes rows of Wygl_Build_BuildCheckItemInspect through the DataSource helper. Each
 * row records the result for one check item under one inspection plan. Writes come in two forms:
 * typed parameters taken from a BuildCheckItemInspectEntity, or SQL text built from a Hashtable
 * whose keys are column names. The entity-based Insert also recounts FileCount on the parent
 * Wygl_Build_BuildInspectPlan row, and the entity-based Update runs the plan's CalcRate procedure,
 * each in the same batch. Reads come from Get or the paged GetByQuery procedure, and ConvertEntity
 * maps each returned row to an entity. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using System.Web;

namespace WyglClass.Build
{
    public class BuildCheckItemInspect
    {
        /// <summary>
        /// Inserts one row from the entity and reads the new identity into id. It then recomputes
        /// FileCount on the plan named by BuildInspectPlanID. ItemValue and RecheckStatus are not
        /// written by this overload, so use InsertMulti or Update to set them.
        /// </summary>
        public ReturnCode Insert(BuildCheckItemInspectEntity BuildCheckItemInspect, out long id)
        {
            ParameterList sqlParam = new ParameterList();
            sqlParam.addParameter("@CheckItemID", SqlDbType.BigInt, 8, BuildCheckItemInspect.CheckItemID);
            sqlParam.addParameter("@BuildInspectPlanID", SqlDbType.BigInt, 8, BuildCheckItemInspect.BuildInspectPlanID);
            sqlParam.addParameter("@ItemResult", SqlDbType.TinyInt, 1, BuildCheckItemInspect.ItemResult);
            sqlParam.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, BuildCheckItemInspect.ItemRemark);
            sqlParam.addParameter("@FileID", SqlDbType.BigInt, 8, BuildCheckItemInspect.FileID);
            sqlParam.addParameter("@OpUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.OpUserID);
            sqlParam.addParameter("@OpDate", SqlDbType.DateTime, 8, BuildCheckItemInspect.OpDate);
            sqlParam.addParameter("@CreateUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.CreateUserID);
            sqlParam.addParameter("@CreateDate", SqlDbType.DateTime, 8, BuildCheckItemInspect.CreateDate);
            sqlParam.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.UpdateUserID);
            sqlParam.addParameter("@UpdateDate", SqlDbType.DateTime, 8, BuildCheckItemInspect.UpdateDate);
            sqlParam.addParameter("@ServicesID", SqlDbType.BigInt, 8, BuildCheckItemInspect.ServicesID);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  Wygl_Build_BuildCheckItemInspect(CheckItemID,BuildInspectPlanID,ItemResult,ItemRemark,FileID,OpUserID,OpDate,CreateUserID,CreateDate,UpdateUserID,UpdateDate,ServicesID)");
            strSql.AppendLine("     values(@CheckItemID,@BuildInspectPlanID,@ItemResult,@ItemRemark,@FileID,@OpUserID,@OpDate,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@ServicesID)");
            // The identity is selected before the plan update so that it is the batch's first
            // result, which is the value read from row 0, column 0 below.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            strSql.AppendLine("update Wygl_Build_BuildInspectPlan ");
            // Only inspect rows whose FileID matches a System_File row are counted. For example, a
            // plan with three inspect rows, two of them linked to existing files, gets FileCount
            // 2.
            strSql.AppendLine("set FileCount=(SELECT  COUNT(*) FROM Wygl_Build_BuildCheckItemInspect AS t1 WITH(NOLOCK) ");
            strSql.AppendLine("JOIN dbo.System_File AS t2 WITH(NOLOCK) ON t1.FileID = t2.FileID ");
            strSql.AppendLine("WHERE t1.BuildInspectPlanID = @BuildInspectPlanID) ");
            strSql.AppendLine("where ID=@BuildInspectPlanID");
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(strSql.ToString(), sqlParam, dt);
            // When no row comes back, id is set to 0 and no exception is raised, so 0 means no new
            // ID was read.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return result;
        }
        /*批量插入 */
        public ReturnCode InsertMulti(BuildCheckItemInspectEntity BuildCheckItemInspect,string checkItemIDs)
        {
            ParameterList sqlParam = new ParameterList();
            // @ErrMsg is added first and without a value, so it is the parameter read back by
            // index 0 below. Keep it in first place if parameters are added.
            sqlParam.addParameter("@ErrMsg",SqlDbType.NVarChar,50);
            sqlParam.addParameter("@CheckItemIDs", SqlDbType.NVarChar, 4000, checkItemIDs);
            sqlParam.addParameter("@BuildInspectPlanID", SqlDbType.BigInt, 8, BuildCheckItemInspect.BuildInspectPlanID);
            sqlParam.addParameter("@ItemResult", SqlDbType.TinyInt, 1, BuildCheckItemInspect.ItemResult);
            sqlParam.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, BuildCheckItemInspect.ItemRemark);
            sqlParam.addParameter("@FileID", SqlDbType.BigInt, 8, BuildCheckItemInspect.FileID);
            sqlParam.addParameter("@OpUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.OpUserID);
            sqlParam.addParameter("@OpDate", SqlDbType.DateTime, 8, BuildCheckItemInspect.OpDate);
            sqlParam.addParameter("@CreateUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.CreateUserID);
            sqlParam.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.UpdateUserID);
            sqlParam.addParameter("@ItemValue", SqlDbType.Decimal, 18, BuildCheckItemInspect.ItemValue);
            sqlParam.addParameter("@RecheckStatus", SqlDbType.BigInt, 8, BuildCheckItemInspect.RecheckStatus);
            ReturnCode result=DataSource.RunProc("Wygl_Build_BuildCheckItemInspect_InsertMulti",sqlParam);
            // Codes at or below -9010 replace Summary with the @ErrMsg text. For example, -9011
            // takes the procedure's message, while -9000 keeps whatever Summary RunProc set.
            if (result.Code <= -9010)
            {
                result.Summary = sqlParam.getParameter(0).Value.ToString();
            }
            return result;
        }
        /// <summary>
        /// Overwrites every listed column of the row with this ID from the entity, then runs
        /// Wygl_Build_BuildInspectPlan_CalcRate. Only the plan named in the entity's
        /// BuildInspectPlanID is passed to that procedure. ServicesID is not updated here.
        /// </summary>
        public ReturnCode Update(BuildCheckItemInspectEntity BuildCheckItemInspect)
        {
            ParameterList sqlParam = new ParameterList();
            sqlParam.addParameter("@ID", SqlDbType.BigInt, 8, BuildCheckItemInspect.ID);
            sqlParam.addParameter("@CheckItemID", SqlDbType.BigInt, 8, BuildCheckItemInspect.CheckItemID);

            sqlParam.addParameter("@BuildInspectPlanID", SqlDbType.BigInt, 8, BuildCheckItemInspect.BuildInspectPlanID);

            sqlParam.addParameter("@ItemResult", SqlDbType.TinyInt, 1, BuildCheckItemInspect.ItemResult);
            sqlParam.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, BuildCheckItemInspect.ItemRemark);
            sqlParam.addParameter("@FileID", SqlDbType.BigInt, 8, BuildCheckItemInspect.FileID);
            sqlParam.addParameter("@OpUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.OpUserID);
            sqlParam.addParameter("@OpDate", SqlDbType.DateTime, 8, BuildCheckItemInspect.OpDate);
            sqlParam.addParameter("@CreateUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.CreateUserID);
            sqlParam.addParameter("@CreateDate", SqlDbType.DateTime, 8, BuildCheckItemInspect.CreateDate);
            sqlParam.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.UpdateUserID);
            sqlParam.addParameter("@UpdateDate", SqlDbType.DateTime, 8, BuildCheckItemInspect.UpdateDate);
            sqlParam.addParameter("@ItemValue", SqlDbType.Decimal, 18, BuildCheckItemInspect.ItemValue);
            sqlParam.addParameter("@RecheckStatus", SqlDbType.BigInt, 8, BuildCheckItemInspect.RecheckStatus);
            // The recheck columns are bound only when RecheckStatus is positive. With 0 or a
            // negative value, the stored recheck columns keep their old values. This test and the
            // one at the SET clause below must stay identical, or the SQL will reference
            // parameters that were never added.
            if (BuildCheckItemInspect.RecheckStatus > 0)
            {
                sqlParam.addParameter("@RecheckFileID", SqlDbType.BigInt, 8, BuildCheckItemInspect.RecheckFileID);
                sqlParam.addParameter("@RecheckRemark", SqlDbType.NVarChar, 200, BuildCheckItemInspect.RecheckRemark);
                sqlParam.addParameter("@RecheckUserID", SqlDbType.BigInt, 8, BuildCheckItemInspect.RecheckUserID);
                sqlParam.addParameter("@RecheckDate", SqlDbType.DateTime, 8, BuildCheckItemInspect.RecheckDate);
            }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update Wygl_Build_BuildCheckItemInspect set CheckItemID=@CheckItemID,BuildInspectPlanID=@BuildInspectPlanID,ItemResult=@ItemResult,ItemRemark=@ItemRemark,FileID=@FileID,OpUserID=@OpUserID,OpDate=@OpDate,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,ItemValue=@ItemValue,RecheckStatus=@RecheckStatus");
            if (BuildCheckItemInspect.RecheckStatus > 0)
            {
                // The leading comma continues the SET list started on the previous statement line.
                strSql.AppendLine(",RecheckFileID=@RecheckFileID,RecheckRemark=@RecheckRemark,RecheckUserID=@RecheckUserID,RecheckDate=@RecheckDate ");
            }
            strSql.AppendLine("where ID=@ID");
            // The procedure runs after the UPDATE in the same batch, so it sees the row's new
            // values.
            strSql.AppendLine("exec Wygl_Build_BuildInspectPlan_CalcRate @BuildInspectPlanID=@BuildInspectPlanID ");
            ReturnCode result = DataSource.Execute(strSql.ToString(), sqlParam);

            return result;
        }
        /// <summary>
        /// Passes the ids string whole, as one NVarChar(2000) value, together with the plan and
        /// user IDs. How the list is split and how the rows are removed is left to the procedure.
        /// </summary>
        public ReturnCode Delete(string ids,long planID,long userID)
        {
            ParameterList sqlParam = new ParameterList();
            sqlParam.addParameter("@DelIDs", SqlDbType.NVarChar, 2000,ids);
            sqlParam.addParameter("@planID", SqlDbType.BigInt, 8, planID);
            sqlParam.addParameter("@userID", SqlDbType.BigInt, 8, userID);

            ReturnCode result = DataSource.RunProc("Wygl_Build_BuildCheckItemInspect_Delete", sqlParam);
            return result;
        }
        /// <summary>
        /// The single-ID form passes 0 for both planID and userID.
        /// </summary>
        public ReturnCode Delete(Int64 id)
        {
            return Delete(id.ToString(),0,0);
        }

        /// <summary>
        /// Changes only RecheckStatus on one row. Unlike Update, it does not touch the recheck
        /// fields and does not run the plan recalculation. Both values are bound as NVarChar(50)
        /// text.
        /// </summary>
        public ReturnCode EditStatus(string id, string value)
        {
            ParameterList sqlParam = new ParameterList();
            sqlParam.addParameter("@RecheckStatus", SqlDbType.NVarChar, 50, value);
            sqlParam.addParameter("@ID", SqlDbType.NVarChar, 50, id);
            string strSql = "update Wygl_Build_BuildCheckItemInspect set RecheckStatus=@RecheckStatus where ID=@ID";
            ReturnCode result = DataSource.Execute(strSql.ToString(), sqlParam);
            return result;
        }
        /// <summary>
        /// Loads one inspect row joined to its check item, plan, building and three user-name
        /// lookups. The column aliases match the names ConvertEntity reads. Left joins keep the
        /// inspect row when a lookup is missing, leaving those columns NULL. When no row has this
        /// ID, the table is returned empty.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,b.InputType,b.ItemName CheckItemName,");
            // The row's own ItemContent wins when it is non-empty. Otherwise the check item's text
            // is used. For example, an empty a.ItemContent with b.ItemContent 'X' gives 'X'.
            strSql.AppendLine("CASE WHEN ISNULL(a.ItemContent,'')<>'' THEN a.ItemContent ELSE b.ItemContent END CheckItemContent,d.BuildID BuildNo,");
            strSql.AppendLine("d.BuildName,a6.UserName as OpUserName,a8.UserName as CreateUserName,a10.UserName as UpdateUserName,b.ItemStatus,");
            // fileUrl is SavePath and URL joined by '|', taken from the System_File row with the
            // highest id for this FileID. It is NULL when no file row exists, and also when either
            // part is NULL under SQL Server's default null concatenation.
            strSql.AppendLine("(SELECT TOP 1 SavePath+'|'+URL FROM dbo.System_File WHERE FileID=a.fileID ORDER BY id DESC) AS fileUrl");


            strSql.AppendLine("          from Wygl_Build_BuildCheckItemInspect a with(nolock) ");
            strSql.AppendLine("          left join Wygl_Build_BuildCheckItem b with(nolock) on b.ID=a.CheckItemID");
            strSql.AppendLine("          left join Wygl_Build_BuildInspectPlan c with(nolock) on a.BuildInspectPlanID=c.ID ");
            strSql.AppendLine("          left join Wygl_Build_Build d with(nolock) on c.BuildID=d.ID ");
            strSql.AppendLine("          left join System_Users a6 with(nolock) on a.OpUserID=a6.UserID ");
            strSql.AppendLine("          left join System_Users a8 with(nolock) on a.CreateUserID=a8.UserID ");
            strSql.AppendLine("          left join System_Users a10 with(nolock) on a.UpdateUserID=a10.UserID ");
            // id is a long, so the appended text contains only digits and an optional minus sign.
            strSql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// Rows[0] is read without a check, so an ID with no row throws instead of returning null.
        /// </summary>
        public BuildCheckItemInspectEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// Converts each row of the requested page. totalCount comes from GetByQuery, not from the
        /// number of rows in the page.
        /// </summary>
        public List<BuildCheckItemInspectEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize,currentPage,condition,orderby,out totalCount);
            List<BuildCheckItemInspectEntity> buildList = new List<BuildCheckItemInspectEntity>();
            foreach (DataRow o in dt.Rows)
            {
                BuildCheckItemInspectEntity build = ConvertEntity(o);
                buildList.Add(build);
            }
            return buildList;
        }
        /// <summary>
        /// Builds an INSERT from the Hashtable, using keys as column names and values as quoted
        /// literals. Columns and values are appended in the same pass, so they stay paired in
        /// Hashtable enumeration order. After the insert, the batch takes the new ID, reads that
        /// row's FileID, and stamps it onto System_File rows of the session user, then returns the
        /// ID.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator item = ht.GetEnumerator();

            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = new StringBuilder();
            StringBuilder strSql2 = new StringBuilder();
            while (item.MoveNext())
            {
                // Each key passes through CStrToSqlStr, then has its spaces removed and any ']'
                // doubled, and is wrapped in brackets. For example, the key "Item Remark" becomes
                // [ItemRemark].
                strSql1.Append("[" + PublicFuction.CStrToSqlStr(item.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty value becomes NULL. A whitespace-only value is stored as
                // text here, unlike the Hashtable Update, which trims before testing.
                if (!item.Value.ToString().Equals(""))
                {
                    strSql2.Append("'" + PublicFuction.CStrToSqlStr(item.Value.ToString()) + "',");
                }
                else
                {
                    strSql2.Append("Null,");
                }
            }

            // With an empty Hashtable no SQL is built, yet the query and the read of row 0 below
            // still run.
            if (strSql1.Length > 0)
            {
                strSql.AppendLine("Insert into Wygl_Build_BuildCheckItemInspect ");
                strSql.AppendLine("(");
                strSql.AppendLine(strSql1.ToString().Substring(0, strSql1.ToString().Length - 1));//去掉最后一个逗号","
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strSql2.ToString().Substring(0, strSql2.ToString().Length - 1));//去掉最后一个逗号","
                strSql.AppendLine(")");

                strSql.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                strSql.AppendLine("select @ID= SCOPE_IDENTITY()");
                // The user ID comes from the ASP.NET session, so this overload needs a current
                // HttpContext with a "UserID" session entry. Outside a request,
                // HttpContext.Current is null and this line throws.
                strSql.AppendLine("select @UserID=" + HttpContext.Current.Session["UserID"].ToString() + ",@FileID=FileID from Wygl_Build_BuildCheckItemInspect  where ID=@ID");
                // System_File rows created by this user that still carry a FileID of 0 or below
                // take the FileID stored on the new row. For example, a new row with FileID 57
                // gives those file rows FileID 57.
                strSql.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                strSql.AppendLine("select @ID");
            }

            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode result = DataSource.Query(strSql.ToString(), null, dt);
            // The result table is read without checking for rows, so a failed batch that returns
            // nothing throws here.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return result;
        }
        /// <summary>
        /// Builds an UPDATE of the row with this ID from the Hashtable's key and value pairs, in
        /// enumeration order.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht,long id)
        {
            StringBuilder strSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator item = ht.GetEnumerator();
            strSql.AppendLine("Update Wygl_Build_BuildCheckItemInspect Set");
            // i acts only as a first-pair flag. It becomes 2 after the first pair, so every later
            // pair is preceded by a comma.
            int i = 1;
            while (item.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                // Unlike the Insert overload, the key is neither passed through CStrToSqlStr nor
                // stripped of spaces. Only ']' is doubled.
                strSql.Append("[" + item.Key.ToString().Replace("]", "]]") + "]=");
                // Whitespace-only values become NULL. Other values are quoted with single quotes
                // doubled, so O'Neil is written as 'O''Neil'.
                if (!item.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + item.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            // strSql already holds the UPDATE header at this point, so this test always passes and
            // the WHERE clause is always appended.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode result = DataSource.Execute(strSql.ToString(), null);
            return result;
        }

        /// <summary>
        /// Copies a result row into a new entity. A column whose text is "" (DBNull included)
        /// leaves the field at its default: 0, null or DateTime.MinValue. Columns guarded by
        /// Columns.Contains are optional. Every other column must be present, or the DataRow
        /// indexer throws. Numbers and dates are parsed with the current culture.
        /// </summary>
        private BuildCheckItemInspectEntity ConvertEntity(DataRow dr)
        {
            BuildCheckItemInspectEntity result = new BuildCheckItemInspectEntity();
            if (dr["ID"].ToString() != "")
            {
                result.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CheckItemID"].ToString() != "")
            {
                result.CheckItemID = long.Parse(dr["CheckItemID"].ToString());
            }
            if (dr["CheckItemName"].ToString() != "")
            {
                result.CheckItemName = dr["CheckItemName"].ToString();
            }

            if (dr["CheckItemContent"].ToString() != "")
            {
                result.CheckItemContent = dr["CheckItemContent"].ToString();
            }
            if (dr["BuildInspectPlanID"].ToString() != "")
            {
                result.BuildInspectPlanID = long.Parse(dr["BuildInspectPlanID"].ToString());
            }
            if (dr.Table.Columns.Contains("BuildName") && dr["BuildName"].ToString() != "")
            {
                result.BuildName = dr["BuildName"].ToString();
            }
            if (dr.Table.Columns.Contains("BuildNo") && dr["BuildNo"].ToString() != "")
            {
                result.BuildNo = dr["BuildNo"].ToString();
            }
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
            {
                result.HouseName = dr["HouseName"].ToString();
            }
            if (dr["ItemResult"].ToString() != "")
            {
                result.ItemResult = long.Parse(dr["ItemResult"].ToString());
            }
            // Copied without a check, so a NULL remark becomes "" rather than null. OpUserName,
            // CreateUserName and UpdateUserName below behave the same way.
            result.ItemRemark = dr["ItemRemark"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                result.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr["OpUserID"].ToString() != "")
            {
                result.OpUserID = long.Parse(dr["OpUserID"].ToString());
            }
            result.OpUserName = dr["OpUserName"].ToString();
            if (dr["OpDate"].ToString() != "")
            {
                result.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                result.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            result.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                result.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                result.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            result.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                result.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["ItemValue"].ToString() != "")
            {
                result.ItemValue = decimal.Parse(dr["ItemValue"].ToString());
            }
            if (dr["ItemStrValue"].ToString() != "")
            {
                result.ItemStrValue = dr["ItemStrValue"].ToString();
            }
            if (dr["RecheckStatus"].ToString() != "")
            {
                result.RecheckStatus = long.Parse(dr["RecheckStatus"].ToString());
            }
            if (dr["RecheckFileID"].ToString() != "")
            {
                result.RecheckFileID = long.Parse(dr["RecheckFileID"].ToString());
            }
            if (dr["RecheckRemark"].ToString() != "")
            {
                result.RecheckRemark = dr["RecheckRemark"].ToString();
            }
            if (dr["RecheckUserID"].ToString() != "")
            {
                result.RecheckUserID = long.Parse(dr["RecheckUserID"].ToString());
            }
            if (dr["RecheckDate"].ToString() != "")
            {
                result.RecheckDate = DateTime.Parse(dr["RecheckDate"].ToString());
            }
            if (dr.Table.Columns.Contains("InputType") && dr["InputType"].ToString() != "")
            {
                result.InputType = long.Parse(dr["InputType"].ToString());
            }
            // When the column exists, ItemResultName is always assigned, even as an empty string.
            if (dr.Table.Columns.Contains("ItemResultName"))
            {
                result.ItemResultName = dr["ItemResultName"].ToString();
            }
            // A MaxValue column that is present but empty yields 9999999.9999. When the column is
            // absent, the value stays 0. MinValue below follows the same pattern with
            // -9999999.9999.
            if (dr.Table.Columns.Contains("MaxValue") && dr["MaxValue"].ToString() != "")
            {
                result.MaxValue = decimal.Parse(dr["MaxValue"].ToString());
            }
            else if (dr.Table.Columns.Contains("MaxValue") && dr["MaxValue"].ToString() == "")
            {
                result.MaxValue = decimal.Parse("9999999.9999");
            }
            if (dr.Table.Columns.Contains("MinValue") && dr["MinValue"].ToString() != "")
            {
                result.MinValue = decimal.Parse(dr["MinValue"].ToString());
            }
            else if (dr.Table.Columns.Contains("MinValue") && dr["MinValue"].ToString() == "")
            {
                result.MinValue = decimal.Parse("-9999999.9999");
            }
            if (dr.Table.Columns.Contains("PlanDate") && dr["PlanDate"].ToString() != "")
            {
                result.PlanDate = DateTime.Parse(dr["PlanDate"].ToString());
            }
            if (dr.Table.Columns.Contains("ServicesID") && dr["ServicesID"].ToString() != "")
            {
                result.ServicesID = long.Parse(dr["ServicesID"].ToString());
            }
            if (dr.Table.Columns.Contains("ServicesNo"))
            {
                result.ServicesNo = dr["ServicesNo"].ToString();
            }
            // ItemStatus and fileUrl are read without Contains checks, so every query feeding
            // ConvertEntity, including the GetByQuery procedure, must return both columns.
            if (!string.IsNullOrEmpty(dr["ItemStatus"].ToString()))
            {
                result.ItemStatus = Int32.Parse(dr["ItemStatus"].ToString());
            }
            if (!string.IsNullOrEmpty(dr["fileUrl"].ToString()))
            {
                result.fileUrl = dr["fileUrl"].ToString();
            }
            return result;
        }
        /// <summary>
        /// The procedure must return two tables: the page rows first, then a single cell holding
        /// the total count. condition and orderby are passed through as text, and their use is
        /// decided inside the procedure.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode result = DataSource.RunProc("Wygl_Build_BuildCheckItemInspect_GetByQuery", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same as the five-argument form but discards the total count.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// condition is appended directly after "WHERE 1=1", so it must begin with " AND" and use
        /// the alias A. For example, " AND A.BuildInspectPlanID=5" counts the rows of plan 5.
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            string sql = "SELECT COUNT(*) FROM Wygl_Build_BuildCheckItemInspect A with(nolock) WHERE 1=1" + condition;

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, null, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
    }
}
