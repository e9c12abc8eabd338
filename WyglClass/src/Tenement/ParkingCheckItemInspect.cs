/*
 * Reads and writes rows of the Wygl_Tenement_ParkingCheckItemInspect table, where each row records
 * the result of one check item under one parking inspect plan. Inserts, updates and deletes go
 * through DataSource in one of three ways: as parameterized SQL, as stored procedures, or as SQL
 * text built from a Hashtable that maps column names to values. Reads go through private helpers.
 * Get joins the item, plan, parking and user tables for one ID, and GetByQuery pages rows through
 * a stored procedure. ConvertEntity then turns each resulting DataRow into a
 * ParkingCheckItemInspectEntity. The class keeps no state between calls, so each method can be
 * called on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    public class ParkingCheckItemInspect
    {
        #region 添加操作
        /// <summary>
        /// 添加操作
        /// </summary>
        /// <returns>操作代码</returns>
        public ReturnCode Insert(ParkingCheckItemInspectEntity ParkingCheckItemInspect, out long id)
        {
            // Each entity field maps to a parameter of the same name used in the insert text
            // below, and the sizes follow the column types: 8 bytes for BigInt and DateTime, 1 for
            // TinyInt.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckItemID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.CheckItemID);
            pl.addParameter("@ParkingInspectPlanID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.ParkingInspectPlanID);
            pl.addParameter("@ItemResult", SqlDbType.TinyInt, 1, ParkingCheckItemInspect.ItemResult);
            pl.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, ParkingCheckItemInspect.ItemRemark);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.FileID);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.OpUserID);
            pl.addParameter("@OpDate", SqlDbType.DateTime, 8, ParkingCheckItemInspect.OpDate);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, ParkingCheckItemInspect.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, ParkingCheckItemInspect.UpdateDate);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  Wygl_Tenement_ParkingCheckItemInspect(CheckItemID,ParkingInspectPlanID,ItemResult,ItemRemark,FileID,OpUserID,OpDate,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sb.AppendLine("     values(@CheckItemID,@ParkingInspectPlanID,@ItemResult,@ItemRemark,@FileID,@OpUserID,@OpDate,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // SCOPE_IDENTITY returns the identity generated by this insert in the same batch, so
            // the first cell of the result is the new row's ID.
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sb.ToString(), pl, dt);
            // If the batch yields no row, id is set to 0, so callers can treat 0 as no new ID;
            // result still carries the code from DataSource.
            if (dt.Rows.Count > 0)
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            else
                id = 0;
            return result;
        }
        #endregion

        #region 批量添加操作
        /// <summary>
        /// 批量添加操作
        /// </summary>
        /// <returns>操作代码</returns>
        public ReturnCode InsertMulti(ParkingCheckItemInspectEntity ParkingCheckItemInspect, string checkItemIDs)
        {
            // Unlike Insert, the check items arrive as one string in @CheckItemIDs and the stored
            // procedure creates the rows, so no new ID is handed back.
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first and without a value, so getParameter(0) below reads it after
            // the procedure runs.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@CheckItemIDs", SqlDbType.NVarChar, 4000, checkItemIDs);
            pl.addParameter("@ParkingInspectPlanID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.ParkingInspectPlanID);
            pl.addParameter("@ItemResult", SqlDbType.TinyInt, 1, ParkingCheckItemInspect.ItemResult);
            pl.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, ParkingCheckItemInspect.ItemRemark);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.FileID);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.OpUserID);
            pl.addParameter("@OpDate", SqlDbType.DateTime, 8, ParkingCheckItemInspect.OpDate);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.CreateUserID);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.UpdateUserID);

            ReturnCode code = DataSource.RunProc("Wygl_Tenement_ParkingCheckItemInspect_InsertMulti", pl);
            // For codes at or below -9010 the @ErrMsg value is copied into Summary. For example,
            // -9010 or -9012 copy it, while -9009 or 0 leave Summary unchanged.
            if (code.Code <= -9010)
            {
                code.Summary = pl.getParameter(0).Value.ToString();
            }
            return code;
        }
        #endregion


        #region 编辑操作
        /// <summary>
        /// 编辑操作
        /// </summary>
        /// <returns>操作代码</returns>
        public ReturnCode Update(ParkingCheckItemInspectEntity ParkingCheckItemInspect)
        {
            ParameterList pl = new ParameterList();
            // ID selects the row to change, and every other column is sent as well, whatever value
            // the entity holds for it.
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.ID);
            pl.addParameter("@CheckItemID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.CheckItemID);
            pl.addParameter("@ParkingInspectPlanID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.ParkingInspectPlanID);
            pl.addParameter("@ItemResult", SqlDbType.TinyInt, 1, ParkingCheckItemInspect.ItemResult);
            pl.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, ParkingCheckItemInspect.ItemRemark);
            pl.addParameter("@FileID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.FileID);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.OpUserID);
            pl.addParameter("@OpDate", SqlDbType.DateTime, 8, ParkingCheckItemInspect.OpDate);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.CreateUserID);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, ParkingCheckItemInspect.CreateDate);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, ParkingCheckItemInspect.UpdateUserID);
            pl.addParameter("@UpdateDate", SqlDbType.DateTime, 8, ParkingCheckItemInspect.UpdateDate);
            ReturnCode code = DataSource.RunProc("Wygl_Tenement_ParkingCheckItemInspect_Update", pl);
            return code;
        }
        #endregion


        #region 删除操作
        /// <summary>
        /// 删除操作
        /// </summary>
        /// <returns>操作代码</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            // The whole string goes to the procedure unchanged in @IDs, up to 4000 characters, and
            // the procedure decides how it is read.
            pl.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItemInspect_Delete", pl);

            return rc;
        }

        public ReturnCode Delete(Int64 id)
        {
            // A single ID is deleted by passing its decimal text to the string overload, so both
            // paths run the same procedure.
            return Delete(id.ToString());
        }
        #endregion


        #region 获取实体
        /// <summary>
        /// 获取实体
        /// </summary> 
        public ParkingCheckItemInspectEntity GetEntity(Int64 id)
        {
            // Get returns an empty table when no row has this ID, and Rows[0] then throws, so
            // callers must pass an existing ID.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion


        #region 根据条件获取一个泛型集合
        /// <summary>
        /// 根据条件获取一个泛型集合
        /// </summary>
        public List<ParkingCheckItemInspectEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the second result set of the paging procedure, not from the
            // number of rows in this page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ParkingCheckItemInspectEntity> list = new List<ParkingCheckItemInspectEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                ParkingCheckItemInspectEntity instance = ConvertEntity(dr);
                list.Add(instance);
            }
            return list;
        }
        #endregion

        #region 添加操作
        /// <summary>
        /// 添加操作
        /// </summary>
        /// <param name="ht">类属性和库字段对照哈希</param>
        /// <returns>操作代码</returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys are column names and values are the text to store. Field and value are appended
            // in the same loop pass, so the two lists stay in step whatever order the Hashtable
            // enumerates in.
            IDictionaryEnumerator idic = ht.GetEnumerator();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            while (idic.MoveNext())
            {
                // The key goes through CStrToSqlStr, then has its spaces removed and each ]
                // doubled before being wrapped in brackets.
                sbField.Append("[" + PublicFuction.CStrToSqlStr(idic.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");//不能用空格构造字段列表
                // An empty string value becomes SQL Null, and any other value is quoted as text
                // after CStrToSqlStr for the server to convert to the column type. Every value
                // must be non-null, since ToString is called on it.
                if (!idic.Value.ToString().Equals(""))
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(idic.Value.ToString()) + "',");
                else
                    sbValue.Append("Null,");
            }

            // With an empty Hashtable no SQL text is built, and id comes out 0 unless the query
            // returns a row.
            if (sbField.Length > 0)
            {
                sb.AppendLine("Insert into Wygl_Tenement_ParkingCheckItemInspect ");
                sb.AppendLine("(");
                // Substring drops the trailing comma left after the last field, and the value list
                // below is trimmed the same way.
                sb.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sb.AppendLine(")");

                sb.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                sb.AppendLine("select @ID= SCOPE_IDENTITY()");
                // Reads the logged-in user from Session["UserID"], so this overload needs a web
                // request with that session value set. It also reads back the FileID just stored
                // on the new row.
                sb.AppendLine("select @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",@FileID=FileID from Wygl_Tenement_ParkingCheckItemInspect  where ID=@ID");
                // Every System_File row created by that user with FileID 0 or less gets the new
                // row's FileID. For example, if the new row has FileID 57 and the user is 12, user
                // 12's rows with FileID ≤ 0 become 57.
                sb.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                // The statements above only assign variables and update rows, so this select is
                // the sole result set and its cell is the new ID read into dt.
                sb.AppendLine("select @ID");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }
        #endregion

        #region 修改操作
        /// <summary>
        /// 修改操作
        /// </summary>
        /// <param name="ht">类属性和库字段对照哈希</param>
        /// <returns>操作代码</returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator idic = ht.GetEnumerator();
            sb.AppendLine("Update Wygl_Tenement_ParkingCheckItemInspect Set");
            // i marks the first pair: it is 1 only on the first pass, which skips the comma and
            // moves i to 2. Every later pair is therefore preceded by a comma.
            int i = 1;
            while (idic.MoveNext())
            {
                if (i > 1)
                    sb.Append(",");
                else
                    i++;
                // Only ] in the column name is escaped, by doubling, before the name is bracketed.
                sb.Append("[" + idic.Key.ToString().Replace("]", "]]") + "]=");
                // A value that is empty after trimming becomes Null, so "  " sets the column to
                // Null. Other values are written untrimmed, with each ' doubled.
                if (!idic.Value.ToString().Trim().Equals(""))
                    sb.Append("'" + idic.Value.ToString().Replace("'", "''") + "'");
                else
                    sb.Append("Null");
            }
            string recordRuleCode = string.Empty;
            // sb already holds the Update header here, so its length is above zero and the where
            // clause is always appended, with id written as its number text.
            if (sb.Length > 0)
                sb.AppendLine(" where ID=" + id + "");
            // Execute runs the text with no parameters, and no result rows are read back.
            ReturnCode rc = DataSource.Execute(sb.ToString(), null);
            return rc;
        }
        #endregion



        #region 私有方法
        #region 获取单条实体对应的DataTable  Get(Int64 id)
        /// <summary>
        /// 获取单条对象对应的数据库表
        /// </summary>
        private DataTable Get(Int64 id)
        {
            StringBuilder sb = new StringBuilder();

            // Left joins keep the inspect row even when its check item, plan, parking or users are
            // missing. The joined names then come back as DBNull, which ConvertEntity reads as
            // empty text.
            sb.AppendLine("select a.*,b.ItemName CheckItemName,b.ItemContent CheckItemContent,d.ParkingName,a6.UserName as OpUserName,a8.UserName as CreateUserName,a10.UserName as UpdateUserName from Wygl_Tenement_ParkingCheckItemInspect a ");
            sb.AppendLine("          left join Wygl_Tenement_ParkingCheckItem b on b.ID=a.CheckItemID");
            sb.AppendLine("          left join Wygl_Tenement_ParkingItemInspectPlan c on a.ParkingInspectPlanID=c.ID ");
            sb.AppendLine("          left join Wygl_Tenement_Parking d on c.ParkingID=d.ID");
            sb.AppendLine("          left join System_Users a6 on a.OpUserID=a6.UserID ");
            sb.AppendLine("          left join System_Users a8 on a.CreateUserID=a8.UserID ");
            sb.AppendLine("          left join System_Users a10 on a.UpdateUserID=a10.UserID ");
            // The ID is written into the text as a number, so no parameters are passed, and a
            // missing row gives an empty table.
            sb.AppendLine("where a.Id=" + id + "");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        #endregion

        #region 将DataRow转成实体  ConvertEntity(DataRow dr)
        /// <summary>
        /// 将DataRow转成实体
        /// </summary>
        private ParkingCheckItemInspectEntity ConvertEntity(DataRow dr)
        {
            // Each column is read as text. An empty string, which DBNull gives, leaves the
            // entity's default, and anything else is parsed to the property type.
            ParkingCheckItemInspectEntity entity = new ParkingCheckItemInspectEntity();
            if (dr["ID"].ToString() != "")
                entity.ID = Int64.Parse(dr["ID"].ToString());
            if (dr["CheckItemID"].ToString() != "")
                entity.CheckItemID = Int64.Parse(dr["CheckItemID"].ToString());
            if (dr["CheckItemName"].ToString() != "")
                entity.CheckItemName = dr["CheckItemName"].ToString();
            if (dr["CheckItemContent"].ToString() != "")
                entity.CheckItemContent = dr["CheckItemContent"].ToString();
            if (dr["ParkingInspectPlanID"].ToString() != "")
                entity.ParkingInspectPlanID = Int64.Parse(dr["ParkingInspectPlanID"].ToString());
            // ParkingName and HouseName are tested with Columns.Contains because Get supplies
            // ParkingName but not HouseName. Every other column read here must exist in the row,
            // or the indexer throws.
            if (dr.Table.Columns.Contains("ParkingName") && dr["ParkingName"].ToString() != "")
                entity.ParkingName = dr["ParkingName"].ToString();
            if (dr.Table.Columns.Contains("HouseName") && dr["HouseName"].ToString() != "")
                entity.HouseName = dr["HouseName"].ToString();
            if (dr["ItemResult"].ToString() != "")
                entity.ItemResult = byte.Parse(dr["ItemResult"].ToString());
            // ItemRemark and the three user names are copied without a test, so a DBNull value
            // becomes an empty string rather than staying null.
            entity.ItemRemark = dr["ItemRemark"].ToString();
            if (dr["FileID"].ToString() != "")
                entity.FileID = Int64.Parse(dr["FileID"].ToString());
            if (dr["OpUserID"].ToString() != "")
                entity.OpUserID = Int64.Parse(dr["OpUserID"].ToString());
            entity.OpUserName = dr["OpUserName"].ToString();
            if (dr["OpDate"].ToString() != "")
                entity.OpDate = DateTime.Parse(dr["OpDate"].ToString());
            if (dr["CreateUserID"].ToString() != "")
                entity.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            if (dr["UpdateUserID"].ToString() != "")
                entity.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());

            return entity;
        }
        #endregion

        #region 根据条件获取一个数据表DataTable
        /// <summary>
        /// 根据条件获取一个数据表DataTable
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            // currentPage goes to @PageIndex. The procedure is read as returning the page rows in
            // table 0 and the total count in table 1.
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItemInspect_GetByQuery", pl, ds);
            // The count is the first cell of the second table, so the procedure must return both
            // tables or the indexing throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 重载：根据条件获取一个数据表DataTable
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Serves callers that need only the page: the count is read into a local and
            // discarded.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获取符合条件的记录条数
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItemInspect_GetByQueryCount", pl, ds);
            // The count is the first cell of the first result table, so an empty result throws
            // here.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
        #endregion

    }
}
