/*
 * Stores, reads and deletes inspection-schedule rows of Wygl_Equip_EquipClassSchdule. The typed
 * Insert and Update bind entity properties as SQL parameters, while the Hashtable overloads build
 * the statement text from key/value pairs and turn empty values into Null. Reads take one of two
 * routes: Get returns one row joined to the equipment-class and house names, and GetByQuery calls
 * a paged stored procedure. ConvertEntity maps a row from either route onto an entity. Both
 * inserts end with SELECT SCOPE_IDENTITY(), so the new ID comes back as the single cell of the
 * result table, and deletes are left to a stored procedure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Equip
{
    /// <summary>
    /// 名 称:设备运行巡检设置
    /// 功 能:设备运行巡检设置基本功能
    /// 说 明:设备运行巡检设置
    /// </summary>
    public class EquipClassSchdule
    {
        #region ========成员方法========

        /// <summary>
        /// 新增实体更新数据
        /// </summary>
        /// <param name="EquipClassSchduleEntity">需要添加或修改的实体对象</param>
        public BelleRia.Base.ReturnCode Insert(EquipClassSchduleEntity equipClassSchdule, out Int64 id)
        {
            // The third argument is the declared size: 8 bytes for BigInt, 1 for TinyInt, and the
            // character length for the NVarChar and VarChar columns.
            BelleRia.Base.ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@EquipClassID", SqlDbType.BigInt, 8, equipClassSchdule.EquipClassID);
            parameterList.addParameter("@SchduleName", SqlDbType.NVarChar, 255, equipClassSchdule.SchduleName);
            parameterList.addParameter("@TypeID", SqlDbType.VarChar, 10, equipClassSchdule.TypeID);
            parameterList.addParameter("@ClassID", SqlDbType.TinyInt, 1, equipClassSchdule.ClassID);

            parameterList.addParameter("@IsUsed", SqlDbType.TinyInt, 1, equipClassSchdule.IsUsed);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, equipClassSchdule.HouseID);

            parameterList.addParameter("@Comment", SqlDbType.NVarChar, 800, equipClassSchdule.Comment);

            System.Text.StringBuilder sql_I = new StringBuilder();
            // The column list is in a different order from the addParameter calls; SQL Server
            // matches @names, not positions, so the order of the calls does not matter.
            sql_I.AppendLine("Insert into  Wygl_Equip_EquipClassSchdule(EquipClassID,SchduleName,TypeID,ClassID,Comment,IsUsed,HouseID)");
            sql_I.AppendLine("     values(@EquipClassID,@SchduleName,@TypeID,@ClassID,@Comment,@IsUsed,@HouseID)");
            // SCOPE_IDENTITY gives the identity created by this insert in the same batch, so the
            // query returns one row holding the new ID.
            sql_I.AppendLine("select SCOPE_IDENTITY()");

            DataTable result = new DataTable();
            BelleRia.Base.ReturnCode returncode = BelleRia.DataSource.Query(sql_I.ToString(), parameterList, result);
            // If no result row comes back, id is set to 0, so callers should test both returncode
            // and id.
            if (result.Rows.Count > 0)
            {
                // SCOPE_IDENTITY yields a decimal value, so the cell is converted through
                // CNullToInt64 rather than cast directly to long.
                id = PublicFuction.CNullToInt64(result.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return returncode;
        }

        /// <summary>
        /// 更新表Wygl_Equip_EquipClassSchdule中的一条数据(全参数)
        /// </summary>
        /// <param name="EquipClassSchduleEntity">需要添加或修改的实体对象</param>
        /// <returns>数据库操作代码</returns>
        public BelleRia.Base.ReturnCode Update(EquipClassSchduleEntity equipClassSchdule)
        {
            BelleRia.Base.ParameterList parameterList = new ParameterList();
            // @ID is used only in the WHERE clause. Every other listed column is overwritten with
            // the entity's value, so the entity should be fully loaded, for example through
            // GetEntity, before one field is changed.
            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, equipClassSchdule.ID);
            parameterList.addParameter("@EquipClassID", SqlDbType.BigInt, 8, equipClassSchdule.EquipClassID);
            parameterList.addParameter("@SchduleName", SqlDbType.NVarChar, 255, equipClassSchdule.SchduleName);
            parameterList.addParameter("@TypeID", SqlDbType.VarChar, 10, equipClassSchdule.TypeID);
            parameterList.addParameter("@ClassID", SqlDbType.TinyInt, 1, equipClassSchdule.ClassID);
            parameterList.addParameter("@Comment", SqlDbType.NVarChar, 800, equipClassSchdule.Comment);
            parameterList.addParameter("@IsUsed", SqlDbType.TinyInt, 1, equipClassSchdule.IsUsed);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, equipClassSchdule.HouseID);

            System.Text.StringBuilder sql_update = new StringBuilder();
            sql_update.AppendLine("Update Wygl_Equip_EquipClassSchdule set EquipClassID=@EquipClassID,SchduleName=@SchduleName,TypeID=@TypeID,ClassID=@ClassID,Comment=@Comment,IsUsed=@IsUsed,HouseID=@HouseID");
            sql_update.AppendLine("where ID=@ID");
            // Execute is used instead of Query because no result set is read back.
            BelleRia.Base.ReturnCode returncode = BelleRia.DataSource.Execute(sql_update.ToString(), parameterList);

            return returncode;
        }

        /// <summary>
        /// 逻辑删除设备巡检方案表Wygl_Equip_EquipClassSchdule中的记录
        /// <param name="Id"> 删除标识</param>
        /// <returns>数据库操作代码</returns>
        public BelleRia.Base.ReturnCode Delete(String ids)
        {
            ParameterList targetParamList = new ParameterList();
            string ErrMsg = "";
            // The whole ids string goes to the stored procedure as a single NVarChar(4000) value;
            // the Int64 overload sends one ID as text.
            targetParamList.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            // @ErrMsg is sent with an empty value. The message shown to callers comes from the
            // first returned table, not from this parameter.
            targetParamList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50, ErrMsg);
            DataSet ds = new DataSet();
            ReturnCode returncode = DataSource.RunProc("Wygl_Equip_EquipClassSchdule_Delete", targetParamList, ds);
            // The first cell of the first returned table replaces returncode.Message. If the
            // procedure returns no table or no row, this indexing throws.
            returncode.Message = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
            return returncode;
        }

        /// <summary>
        /// 删除设备巡检方案表Wygl_Equip_EquipClassSchdule中的记录
        /// <param name="Id"> 删除标识</param>
        /// <returns>数据库操作代码</returns>
        public BelleRia.Base.ReturnCode Delete(Int64 id)
        {
            // A long is formatted as plain digits, e.g. 42 becomes "42", which is the same text
            // form the string overload receives.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 返回实体
        /// <param name="id"> 标识</param>
        /// </summary>
        /// <returns></returns>
        public EquipClassSchduleEntity GetEntity(long id)
        {
            // Get returns an empty table for an ID that does not exist, and Rows[0] then throws,
            // so only IDs known to exist should be passed.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 返回实体集合
        /// <param name="pageSize"> 每页显示多少行</param>
        /// <param name="currentPage"> 当前页码</param>
        /// <param name="condition"> 查询条件</param> 
        /// <param name="orderby"> 排序条件</param> 
        /// </summary>
        /// <returns></returns>
        public List<EquipClassSchduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is the procedure's overall match count, not the number of rows on this
            // page.
            DataTable rs = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EquipClassSchduleEntity> keepers = new List<EquipClassSchduleEntity>();
            EquipClassSchduleEntity keeper;
            foreach (DataRow row in rs.Rows)
            {
                // Each row becomes a new entity, and an empty page yields an empty list.
                keeper = ConvertEntity(row);
                keepers.Add(keeper);
            }
            return keepers;
        }



        #endregion

        #region 其他附件方法
        /// <summary>
        /// Each Hashtable key is used as a column name and its value as the column value. Every
        /// non-empty value is quoted as a string literal. Field names and values are appended in
        /// the same loop, so both lists keep the Hashtable's enumeration order and stay aligned.
        /// </summary>
        public BelleRia.Base.ReturnCode Insert(Hashtable ht, out Int64 id)
        {
            IDictionaryEnumerator it = ht.GetEnumerator();
            StringBuilder insertFields_SB = new StringBuilder();
            StringBuilder insertValues_SB = new StringBuilder();
            StringBuilder sql_Insert = new StringBuilder();
            while (it.MoveNext())
            {

                // Spaces are stripped from the key and any ] is doubled so the name stays inside
                // its brackets, e.g. key "Is Used" becomes [IsUsed].
                insertFields_SB.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(it.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Value.ToString() is called on every value, so values must not be null. An empty
                // string becomes SQL Null, e.g. Comment="" is written as Null.
                if (!it.Value.ToString().Equals(""))
                {
                    insertValues_SB.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
                }
                else
                {
                    insertValues_SB.Append("Null,");
                }
            }
            // With an empty Hashtable no statement text is built, and the empty string is still
            // passed to Query.
            if (insertFields_SB.Length > 0)
            {
                sql_Insert.AppendLine("Insert into Wygl_Equip_EquipClassSchdule ");
                sql_Insert.AppendLine("(");
                // Substring drops the comma left after the last field, e.g. "[A],[B]," becomes
                // "[A],[B]"; the value list is trimmed the same way.
                sql_Insert.AppendLine(insertFields_SB.ToString().Substring(0, insertFields_SB.ToString().Length - 1));
                sql_Insert.AppendLine(")");
                sql_Insert.AppendLine("values");
                sql_Insert.AppendLine("(");
                sql_Insert.AppendLine(insertValues_SB.ToString().Substring(0, insertValues_SB.ToString().Length - 1));
                sql_Insert.AppendLine(")");
                sql_Insert.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable result = new DataTable();
            var returncode = BelleRia.DataSource.Query(sql_Insert.ToString(), null, result);
            // The new ID is taken from the same SCOPE_IDENTITY cell as in the typed Insert, or 0
            // if no row came back.
            id = result.Rows.Count > 0 ? PublicFuction.CNullToInt64(result.Rows[0][0]) : 0;
            return returncode;
        }

        /// <summary>
        /// 更新表Wygl_Equip_EquipClassSchdule中的数据(哈希表)
        /// </summary>
        /// <param name="ht">存储了需要添加或修改数据的哈希表</param>
        /// <returns>数据库操作代码</returns>
        public BelleRia.Base.ReturnCode Update(Hashtable ht, long id)
        {
            // Builds text such as Update ... Set [Name]='x',[Comment]=Null where ID=5, with one
            // assignment per Hashtable pair.
            StringBuilder sql_Update = new StringBuilder();
            IDictionaryEnumerator it = ht.GetEnumerator();

            sql_Update.AppendLine("Update Wygl_Equip_EquipClassSchdule Set");

            // k only marks the first pair: it goes from 1 to 2 after the first assignment, and a
            // comma is written before each later one.
            int k = 1;
            //将哈希表中数据全部进行更新
            while (it.MoveNext())
            {
                if (k > 1) sql_Update.Append(",");
                else k = k + 1;
                sql_Update.Append("[" + it.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike the Hashtable Insert, the value is trimmed before the empty test, so "  "
                // becomes Null. Non-empty values keep their spaces and have single quotes doubled.
                if (!it.Value.ToString().Trim().Equals(""))
                    sql_Update.Append("'" + it.Value.ToString().Replace("'", "''") + "'");
                else sql_Update.Append("Null");
            }
            string condition = string.Empty;
            // The header line already makes the length positive, so the ID filter is appended on
            // every call. An empty Hashtable therefore leaves a Set clause with no assignments.
            if (sql_Update.Length > 0)
            {
                sql_Update.AppendLine(" where ID=" + id);
            }

            BelleRia.Base.ReturnCode returncode = BelleRia.DataSource.Execute(sql_Update.ToString(), null);
            return returncode;
        }

        /// <summary>
        /// Returns 1 if another schedule in the same house already has this name, 0 if none does,
        /// and 2 if the query throws. For a saved record (ID &gt; 0) its own row is excluded, so
        /// saving without renaming is not reported as a duplicate.
        /// </summary>
        public int IsExistsName(EquipClassSchduleEntity eqClassSchdEntity)
        {
            StringBuilder sb_where = new StringBuilder();
            DataTable dt;
            // Single quotes are doubled because the name is placed inside a SQL literal, e.g. Pump
            // 'A' becomes Pump ''A''. A null name concatenates as empty text, so the query then
            // looks for SchduleName=''.
            string schduleName = eqClassSchdEntity.SchduleName == null ? null : eqClassSchdEntity.SchduleName.Replace("'", "''");
            if (eqClassSchdEntity.ID > 0)
            {
                sb_where.AppendLine("select 1 from Wygl_Equip_EquipClassSchdule a with(nolock) ");
                // isnull(a.HouseID,0) makes rows stored without a house compare equal to house 0.
                sb_where.AppendLine("where a.ID<>" + eqClassSchdEntity.ID + " and isnull(a.HouseID,0)=" + PublicFuction.CNullToInt64(eqClassSchdEntity.HouseID) + " and  a.SchduleName='" + schduleName + "'");
            }
            else
            {
                sb_where.AppendLine("select 1 from Wygl_Equip_EquipClassSchdule a with(nolock) ");
                sb_where.AppendLine("where isnull(a.HouseID,0)=" + PublicFuction.CNullToInt64(eqClassSchdEntity.HouseID) + " and  a.SchduleName='" + schduleName + "'");
            }
            dt = new DataTable();
            // Only an exception from Query is caught; the ReturnCode it returns is not examined.
            try
            {
                BelleRia.DataSource.Query(sb_where.ToString(), null, dt);
            }
            catch
            {
                return 2;
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                return 1;
            }
            return 0;
        }
        #endregion

        #region ========辅助方法========
        /// <summary>
        /// 根据ID查询设备巡检方案表Wygl_Equip_EquipClassSchdule中的记录
        /// </summary>
        /// <param name="id">标识</param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder sb_where = new StringBuilder();

            // The left joins keep the schedule row even when the class or house is missing; the
            // names are then null. The aliases EquipClassName and HouseName are the columns
            // ConvertEntity reads.
            sb_where.AppendLine(@"select a.*,b.Name EquipClassName,D.HouseName  from Wygl_Equip_EquipClassSchdule a with(nolock) 
                         left join CRM_HouseInfo d with(nolock) on d.ID=a.HouseID
	                    left join Wygl_Equip_EquipClass b with(nolock) on a.EquipClassID=b.ID");
            // id is a long, so it is concatenated as digits only.
            sb_where.AppendLine("where a.Id=" + id);
            DataTable dt = new System.Data.DataTable();
            BelleRia.DataSource.Query(sb_where.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// 把数据行转换为对象实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private EquipClassSchduleEntity ConvertEntity(DataRow dr)
        {
            // A DBNull cell's ToString() is "", so an empty check leaves that numeric property at
            // its default instead of letting Parse throw. The columns read without a check,
            // including HouseName, must be present in every source row.
            EquipClassSchduleEntity equipClassSchdule = new EquipClassSchduleEntity();
            if (dr["ID"].ToString() != "") equipClassSchdule.ID = long.Parse(dr["ID"].ToString());
            if (dr["EquipClassID"].ToString() != "") equipClassSchdule.EquipClassID = long.Parse(dr["EquipClassID"].ToString());
            equipClassSchdule.SchduleName = dr["SchduleName"].ToString();
            if (dr["TypeID"].ToString() != "") equipClassSchdule.TypeID = dr["TypeID"].ToString();
            if (dr["ClassID"].ToString() != "") equipClassSchdule.ClassID = byte.Parse(dr["ClassID"].ToString());
            // These three name columns are optional. Get supplies EquipClassName but not
            // ClassIDName or TypeIDName, so those properties are filled only when another query
            // returns them.
            if (dr.Table.Columns.Contains("EquipClassName")) equipClassSchdule.EquipClassName = dr["EquipClassName"].ToString();
            if (dr.Table.Columns.Contains("ClassIDName")) equipClassSchdule.ClassIDName = dr["ClassIDName"].ToString();
            if (dr.Table.Columns.Contains("TypeIDName")) equipClassSchdule.TypeIDName = dr["TypeIDName"].ToString();

            equipClassSchdule.Comment = dr["Comment"].ToString();
            if (dr["HouseID"].ToString() != "") equipClassSchdule.HouseID = long.Parse(dr["HouseID"].ToString());
            if (dr["IsUsed"].ToString() != "") equipClassSchdule.IsUsed = byte.Parse(dr["IsUsed"].ToString());
            // HouseName is read without a Columns.Contains check, so a row lacking that column
            // makes this line throw; Get provides it through the CRM_HouseInfo join.
            equipClassSchdule.HouseName = dr["HouseName"].ToString();
            return equipClassSchdule;
        }

        /// <summary>
        /// 查询得到设备巡检方案表Wygl_Equip_EquipClassSchdule的数据集(分页)
        /// </summary>
        /// <param name="pageSize">每页显示数据</param>
        /// <param name="currentPage">显示第几页数据</param>
        /// <param name="condition">数据表查询条件（WHERE 之后的SQL语句） </param>
        /// <param name="orderby">排序条件 （ORDER BY 之后的SQL语句）</param>
        /// <returns>查询结果数据集DataTable</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            // The current user's ID is sent with the filter and sort text, so the procedure gets
            // the user's ID with each paged query.
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            DataSet dataSet = new DataSet();
            ReturnCode returncode = DataSource.RunProc("Wygl_Equip_EquipClassSchdule_GetByQuery", parameterList, dataSet);
            // The procedure returns the page rows in table 0 and the total match count in the
            // first cell of table 1.
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);
            return dataSet.Tables[0];
        }

        /// <summary>
        /// 查询得到设备巡检方案表Wygl_Equip_EquipClassSchdule的数据集
        /// </summary>
        /// <param name="condition">数据表查询条件（WHERE 之后的SQL语句） </param>
        /// <param name="orderby">排序条件 （ORDER BY 之后的SQL语句）</param>
        /// <returns>查询结果数据集DataTable</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // A convenience overload that discards the total count.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 查询得到设备巡检方案表Wygl_Equip_EquipClassSchdule的数据集记录行数
        /// </summary>
        /// <param name="condition">数据表查询条件（WHERE 之后的SQL语句） </param>
        /// <returns>数据集记录行数</returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dataSet = new DataSet();
            ReturnCode returncode = DataSource.RunProc("Wygl_Equip_EquipClassSchdule_GetByQueryCount", parameterList, dataSet);
            // The count is the first cell of the procedure's only table read here.
            return PublicFuction.CNullToInt(dataSet.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
