/*
 * Reads and writes rows of the Wygl_Build_CycleTypeConfig table, each tying a precinct and an
 * equipment class to a cycle type, cycle count and cycle value. The typed Insert and Update bind
 * every field as a SQL parameter. The Hashtable overloads build column lists and quoted literals
 * from the dictionary's keys and values. Reads go through the private Get and GetByQuery helpers,
 * and ConvertEntity turns each row into an entity, so every row it converts must carry the joined
 * HouseName and EqiupClass columns. Deletes pass their id text through ToIdList so that only
 * numeric items reach the IN list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;
using CycleTypeConfigEntity = WyglClass.Equip.CycleTypeConfigEntity;
namespace WyglClass.Build
{
    /// <summary>
	/// 中文名称 ：CycleTypeConfig
	/// 功能描述 ：设备系统周期保养间隔
	/// 函数列表 ： 
	/// Insert   插入
	/// Update   更新
	/// Delete   删除
	/// Get      读取详细
	/// GetList  读取全部
	/// </summary>
    public class CycleTypeConfig
    {
        #region insert
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="cycleTypeConfig">Wygl_Build_CycleTypeConfigEntity实体类</param>
        /// <returns>在 ReturnCode内取IdentityCode即为ID</returns>
        public ReturnCode Insert(CycleTypeConfigEntity cycleTypeConfig,out long id)
        {
            // CreateDate and CreateUser are written only here; Update leaves them out, so they
            // keep the values they had at insert time.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CreateDate", SqlDbType.DateTime, 8, cycleTypeConfig.CreateDate);
            paramList.addParameter("@CreateUser", SqlDbType.BigInt, 8, cycleTypeConfig.CreateUser);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, cycleTypeConfig.PrecinctID);
            paramList.addParameter("@EqiupClassID", SqlDbType.BigInt, 8, cycleTypeConfig.EqiupClassID);
            paramList.addParameter("@Remarks", SqlDbType.VarChar, 200, cycleTypeConfig.Remarks);
            paramList.addParameter("@UseStatus", SqlDbType.TinyInt, 1, cycleTypeConfig.UseStatus);
            paramList.addParameter("@MenuType", SqlDbType.TinyInt, 1, cycleTypeConfig.MenuType);
            paramList.addParameter("@CycleTypeID", SqlDbType.Int, 8, cycleTypeConfig.CycleTypeID);
            paramList.addParameter("@CycleCount", SqlDbType.Int, 8, cycleTypeConfig.CycleCount);
            paramList.addParameter("@CycleValue", SqlDbType.Int, 8, cycleTypeConfig.CycleValue);
            System.Text.StringBuilder commandText = new System.Text.StringBuilder();
            commandText.AppendLine("Insert into  Wygl_Build_CycleTypeConfig(CreateDate,CreateUser,PrecinctID,EqiupClassID,Remarks,UseStatus,MenuType,CycleTypeID,CycleCount,CycleValue)");
            commandText.AppendLine("     values(@CreateDate,@CreateUser,@PrecinctID,@EqiupClassID,@Remarks,@UseStatus,@MenuType,@CycleTypeID,@CycleCount,@CycleValue)");
            // SCOPE_IDENTITY in the same batch returns the identity produced by this insert, so
            // the new ID comes back as the single cell of the first row of dt.
            commandText.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode retCode = DataSource.Query(commandText.ToString(), paramList, dt);
            // When the query returns no row, for example because it failed, id is set to 0, so
            // callers can test id > 0; the outcome itself is carried by retCode.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return retCode;
        }
        #endregion

        #region update
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="cycleTypeConfig">Wygl_Build_CycleTypeConfigEntity实体类</param>
        /// <returns>影响记录数量</returns>
        public ReturnCode Update(CycleTypeConfigEntity cycleTypeConfig)
        {            
            // Every editable column is set from the entity, so a field left at its default on the
            // entity overwrites the stored value; CreateDate and CreateUser are not touched.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, cycleTypeConfig.ID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, cycleTypeConfig.PrecinctID);
            paramList.addParameter("@EqiupClassID", SqlDbType.BigInt, 8, cycleTypeConfig.EqiupClassID);
            paramList.addParameter("@Remarks", SqlDbType.VarChar, 200, cycleTypeConfig.Remarks);
            paramList.addParameter("@UseStatus", SqlDbType.TinyInt, 1, cycleTypeConfig.UseStatus);
            paramList.addParameter("@MenuType", SqlDbType.TinyInt, 1, cycleTypeConfig.MenuType);
            paramList.addParameter("@CycleTypeID", SqlDbType.Int, 8, cycleTypeConfig.CycleTypeID);
            paramList.addParameter("@CycleCount", SqlDbType.Int, 8, cycleTypeConfig.CycleCount);
            paramList.addParameter("@CycleValue", SqlDbType.Int, 8, cycleTypeConfig.CycleValue);
            System.Text.StringBuilder commandText = new System.Text.StringBuilder();
            commandText.AppendLine("Update Wygl_Build_CycleTypeConfig set PrecinctID=@PrecinctID,EqiupClassID=@EqiupClassID,Remarks=@Remarks,UseStatus=@UseStatus,MenuType=@MenuType,CycleTypeID=@CycleTypeID,CycleCount=@CycleCount,CycleValue=@CycleValue");
            commandText.AppendLine("where ID=@ID");
            ReturnCode retCode =  DataSource.Execute(commandText.ToString(), paramList);
            return retCode;
        }
        /// <summary>
        /// Checks for a duplicate of the key (PrecinctID, EqiupClassID, MenuType).
        /// isnull(PrecinctID,0) lets a caller pass 0 to match rows whose PrecinctID is null. For
        /// example, when row 7 is edited with precinct 3, class 12 and menu 1, only other rows
        /// (ID&lt;&gt;7) with that key are counted, so saving row 7 unchanged does not count as a
        /// duplicate.
        /// </summary>
        public bool IsExsist(long ID, long PrecinctID, long EqiupClassID, int MenuType)
        {
            System.Text.StringBuilder commandText_Select = new System.Text.StringBuilder();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PrecinctID);
            paramList.addParameter("@EqiupClassID", SqlDbType.BigInt, 8, EqiupClassID);
            paramList.addParameter("@MenuType", SqlDbType.Int, 8, MenuType);
            // ID > 0 marks an edit of an existing row, and that row is then left out of the count;
            // an ID of 0 or less is treated as a new row.
            if (ID > 0)
            {//修改
                commandText_Select.AppendLine(" select count(1) ExsistNum  from Wygl_Build_CycleTypeConfig where isnull(PrecinctID,0)=@PrecinctID and EqiupClassID=@EqiupClassID and ID<>@ID and MenuType=@MenuType ");
            }
            else
            {
                commandText_Select.AppendLine(" select count(1) ExsistNum  from Wygl_Build_CycleTypeConfig where isnull(PrecinctID,0)=@PrecinctID and EqiupClassID=@EqiupClassID and MenuType=@MenuType  ");
            }
            DataTable dt = new DataTable();
            ReturnCode retCode = DataSource.Query(commandText_Select.ToString(), paramList, dt);
            
            long ExsistNum = 0;
            // If the query fails or returns no single row, ExsistNum stays 0 and the method
            // reports that no duplicate exists.
            if (dt!=null && dt.Rows.Count==1)
            {
                ExsistNum = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return ExsistNum > 0;
        }
        #endregion
        #region delete
        /// <summary>
        /// 根据id列表删除数据
        /// </summary>
        /// <param name="ids">主键id列表</param>
        /// <returns>影响记录数量</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode retCode = new ReturnCode();
            // ToIdList keeps only numeric items, so "5, 8,abc" becomes "5,8". A null input, or one
            // with no numeric items, leaves the IN parentheses empty.
            retCode = DataSource.Execute("Delete from Wygl_Build_CycleTypeConfig where id in("+ToIdList(ids)+")", null);
            return retCode;
        }
        public ReturnCode Delete(long id)
        {
            // A single id reuses the list path, so it goes through the same ToIdList filtering.
            return Delete(id.ToString());
        }
        #endregion
        #region getentity
        /// <summary>
        /// 功能描述：读取详细
        /// </summary>
        /// <param name="id">内码</param>
        /// <returns>Wygl_Build_CycleTypeConfigEntity实体类</returns>
        public CycleTypeConfigEntity GetEntity(long id)
        {
            // Rows[0] is read without a check, so an id that matches no row throws rather than
            // returning null.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion
        #region getlistbyquery
        /// <summary>
        /// 功能描述：分页条件查询
        /// </summary>
        /// <returns>Wygl_Build_CycleTypeConfigEntity实体类</returns>
        public System.Collections.Generic.List<CycleTypeConfigEntity> GetListByQuery(int pageSize,
            int currentPage, string condition, string orderby, out int totalCount)
        {
            // Pages through the stored procedure, converting each returned row with ConvertEntity;
            // totalCount comes from the procedure's second result set.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            System.Collections.Generic.List<CycleTypeConfigEntity> entityList = new System.Collections.Generic.List<CycleTypeConfigEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                CycleTypeConfigEntity entity = ConvertEntity(dr);
                entityList.Add(entity);
            }
            return entityList;
        }
        /// <summary>
        /// Returns the raw page table, so columns that ConvertEntity does not map stay available
        /// for export.
        /// </summary>
        public DataTable GetExportQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            return dt;
        }
        #endregion
        #region ORMapping
        #region 插入
        /// <summary>
        /// 功能描述：向数据源插入记录
        /// </summary>
        /// <param name="ht">插入数据值列表</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Each key becomes a bracketed column name with spaces removed, and each value becomes
            // a quoted literal, with an empty string sent as Null. The field and value builders
            // are filled in the same pass, so the i-th column always pairs with the i-th value,
            // whatever order the Hashtable enumerates in. For example, {Remarks:"a", UseStatus:""}
            // gives ([Remarks],[UseStatus]) values ('a',Null), possibly in the other order.
            System.Collections.IDictionaryEnumerator IDE = ht.GetEnumerator();

            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            System.Text.StringBuilder strSQLField = new System.Text.StringBuilder();
            System.Text.StringBuilder strSQLValue = new System.Text.StringBuilder();
            while (IDE.MoveNext())
            {
                strSQLField.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(IDE.Key.ToString()).Replace(" ", "") + "],");
                // Value.ToString() is called directly, so a null value throws; an empty string is
                // the way to store NULL.
                if (!IDE.Value.ToString().Equals(""))
                {
                    strSQLValue.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(IDE.Value.ToString()) + "',");
                }
                else
                {
                    strSQLValue.Append("Null,");
                }

            }
            // Substring drops the trailing comma left by the loop. An empty Hashtable leaves
            // strSQL empty, so the query text sent is empty and id ends as 0 if no row comes back.
            if (strSQLField.Length > 0)
            {
                strSQL.AppendLine("Insert into Wygl_Build_CycleTypeConfig ");
                strSQL.AppendLine("(");
                strSQL.AppendLine(strSQLField.ToString().Substring(0, strSQLField.ToString().Length - 1));
                strSQL.AppendLine(")");
                strSQL.AppendLine("values");
                strSQL.AppendLine("(");
                strSQL.AppendLine(strSQLValue.ToString().Substring(0, strSQLValue.ToString().Length - 1));
                strSQL.AppendLine(")");
                strSQL.AppendLine("select SCOPE_IDENTITY()");
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode retCode = DataSource.Query(strSQL.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return retCode;

        }
        #endregion


        #region 更新
        /// <summary>
        /// 功能描述：更新源记录中的记录
        /// </summary>
        /// <param name="ht">要更新的数据值</param>
        /// <param name="id">待更新记录的内码</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Update(System.Collections.Hashtable ht, long id)
        {

            // The literal is quoted with single quotes doubled. Here a value that is blank after
            // Trim becomes Null, which is stricter than Insert, where only an exact empty string
            // does.
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            System.Collections.IDictionaryEnumerator IDE = ht.GetEnumerator();
            strSQL.AppendLine("Update Wygl_Build_CycleTypeConfig Set");
            // i works as a first-item flag: the first pair gets no leading comma, then i becomes 2
            // and every later pair is preceded by a comma.
            int i = 1;
            while (IDE.MoveNext())
            {
                if (i > 1)
                {
                    strSQL.Append(",");
                }
                else
                {
                    i++;
                }
                strSQL.Append("[" + IDE.Key.ToString() + "]=");
                if (!IDE.Value.ToString().Trim().Equals(""))
                {
                    strSQL.Append("'" + IDE.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSQL.Append("Null");
                }

            }
            string sqlWhere = string.Empty;

            // strSQL already holds the Update header, so this test is always true and the WHERE
            // clause on the numeric id is always appended.
            if (strSQL.Length > 0)
            {
                strSQL.AppendLine(" where ID=" + id);

            }

            ReturnCode retCode = DataSource.Execute(strSQL.ToString(), null);
            return retCode;
        }
        #endregion




        #endregion


        #region 底层方法

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="id">内码</param>
        /// <returns>数据</returns>
        private DataTable Get(long id)
        {

            // Left joins keep a config row even when its house or class row is missing, and those
            // joined columns then come back null, which ConvertEntity turns into empty strings.
            // EqiupClass is the class's AncestorName. Because id is a long, the concatenated WHERE
            // holds only digits.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            strSql.AppendLine(" SELECT A.*,h.HouseName,e.AncestorName EqiupClass");
            strSql.AppendLine(" FROM [Wygl_Build_CycleTypeConfig] a");
            strSql.AppendLine(" left join CRM_HouseInfo h on h.ID=a.PrecinctID");
            strSql.AppendLine(" left join Wygl_Build_BuildClass e on e.ID=a.EqiupClassID ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }




        /// <summary>
        /// 实体转换
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>实体</returns>
        private CycleTypeConfigEntity ConvertEntity(DataRow dr)
        {
            // DBNull.ToString() returns an empty string, so each != "" test skips null columns and
            // leaves the entity's default value. DateTime.Parse and the integer Parse calls use
            // the current culture on the column's string form.
            CycleTypeConfigEntity __CycleTypeConfigEntity = new CycleTypeConfigEntity();
            // 内码
            if (dr["ID"].ToString() != "")
            {
                __CycleTypeConfigEntity.ID = Int64.Parse(dr["ID"].ToString());
            }
            // 创建日期
            if (dr["CreateDate"].ToString() != "")
            {
                __CycleTypeConfigEntity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            // 创建人
            if (dr["CreateUser"].ToString() != "")
            {
                __CycleTypeConfigEntity.CreateUser = Int64.Parse(dr["CreateUser"].ToString());
            }
            // 项目内码
            if (dr["PrecinctID"].ToString() != "")
            {
                __CycleTypeConfigEntity.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString());
            }
            // 设备类型内码
            if (dr["EqiupClassID"].ToString() != "")
            {
                __CycleTypeConfigEntity.EqiupClassID = Int64.Parse(dr["EqiupClassID"].ToString());
            }
            // 备注
            __CycleTypeConfigEntity.Remarks = dr["Remarks"].ToString();
            // 选用状态（0：未选用 1：已选用）
            if (dr["UseStatus"].ToString() != "")
            {
                __CycleTypeConfigEntity.UseStatus = Byte.Parse(dr["UseStatus"].ToString());
            }
            // 菜单分类  0：共同菜单 1：本项目
            if (dr["MenuType"].ToString() != "")
            {
                __CycleTypeConfigEntity.MenuType = Byte.Parse(dr["MenuType"].ToString());
            }
            //房产名称
            __CycleTypeConfigEntity.HouseName = dr["HouseName"].ToString();
            //设备系统类型
            __CycleTypeConfigEntity.EqiupClass = dr["EqiupClass"].ToString();

            if (dr["CycleTypeID"].ToString() != "")
            {
                __CycleTypeConfigEntity.CycleTypeID = Int32.Parse(dr["CycleTypeID"].ToString());
            }
            if (dr["CycleCount"].ToString() != "")
            {
                __CycleTypeConfigEntity.CycleCount = Int32.Parse(dr["CycleCount"].ToString());
            }
            if (dr["CycleValue"].ToString() != "")
            {
                __CycleTypeConfigEntity.CycleValue = Int32.Parse(dr["CycleValue"].ToString());
            }
            return __CycleTypeConfigEntity;
        }
        /// <summary>
        /// The procedure receives the page index, page size, raw condition and order text, plus the
        /// current user's id from SystemUsers.UserID. It is expected to return two tables: the page
        /// rows in Tables[0] and the total count at Tables[1] row 0, column 0. Fewer tables make
        /// the Tables[1] access throw.
        /// </summary>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition,
            string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            paramList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode retCode = DataSource.RunProc("Wygl_Build_CycleTypeConfig_GetByQuery", paramList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same query, with the total count discarded.
        /// </summary>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// Uses a separate count procedure that takes only the condition and returns the count in
        /// its first table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode retCode = DataSource.RunProc("Wygl_Build_CycleTypeConfig_GetByQueryCount", paramList, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 只保留逗号分隔列表中的数字内码
        /// </summary>
        /// <param name="ids">内码列表</param>
        /// <returns>内码列表</returns>
        private static string ToIdList(string ids)
        {
            // A null input is returned unchanged. Each comma-separated item is trimmed, parsed as
            // a long and written back in plain form, so " 007, x,12" becomes "7,12"; input with no
            // numeric items gives "".
            if (ids == null)
            {
                return ids;
            }
            System.Collections.Generic.List<string> idList = new System.Collections.Generic.List<string>();
            foreach (string item in ids.Split(','))
            {
                long value;
                if (long.TryParse(item.Trim(), out value))
                {
                    idList.Add(value.ToString());
                }
            }
            return string.Join(",", idList.ToArray());
        }



        #endregion
    }
}
