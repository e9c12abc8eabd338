/*
 * Stores and reads the stage items configured per precinct in Wygl_Tenement_FitmentStage. Entities
 * go through typed-parameter Insert and Update, loose column sets through SQL text built from a
 * Hashtable, and a paging procedure returns rows that ConvertEntity turns into FitmentStageEntity
 * objects. Single reads use a direct select that left-joins CRM_HouseInfo for the precinct name.
 * GetFitmentStageByFitmentID lists a house's stages by joining through CRM_RoomInfo on PrecinctID.
 * No state is kept between calls.
 */
using System;
namespace WyglClass.Tenement
{
    public class FitmentStage
    {
        #region 添加一条Wygl_Tenement_FitmentStage数据
        /// <summary>
        /// 添加一条Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="fitmentStage">实体类</param>
        public BelleRia.Base.ReturnCode Insert(FitmentStageEntity fitmentStage,out long id)
        {
            // CreateUserID is bound as a 4-byte Int, matching the entity's int property, while the
            // schedule table's user IDs are bound as BigInt.
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, fitmentStage.PrecinctID);
            parameterList.addParameter("@ItemName", System.Data.SqlDbType.NVarChar, 100, fitmentStage.ItemName);
            parameterList.addParameter("@OrderID", System.Data.SqlDbType.Int, 4, fitmentStage.OrderID);
            parameterList.addParameter("@CycleType", System.Data.SqlDbType.Int, 4, fitmentStage.CycleType);
            parameterList.addParameter("@CreateDate", System.Data.SqlDbType.DateTime, 8, fitmentStage.CreateDate);
            parameterList.addParameter("@CreateUserID", System.Data.SqlDbType.Int, 4, fitmentStage.CreateUserID);
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("Insert into  Wygl_Tenement_FitmentStage(PrecinctID,ItemName,OrderID,CycleType,CreateDate,CreateUserID)");
            strSql.AppendLine("     values(@PrecinctID,@ItemName,@OrderID,@CycleType,@CreateDate,@CreateUserID)");
            // SCOPE_IDENTITY() in the same batch returns the new row's ID as the only cell of dt.
            // If no row comes back, id is set to 0.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Query(strSql.ToString(), parameterList,dt);
            if (dt.Rows.Count > 0)
            {
                id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return ReturnCode;
        }
        #endregion

        #region 修改一条Wygl_Tenement_FitmentStage数据
        /// <summary>
        /// 修改一条Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="fitmentStage">实体类</param>	
        public BelleRia.Base.ReturnCode Update(FitmentStageEntity fitmentStage)
        {
            // Every column, including CreateDate and CreateUserID, is overwritten from the entity.
            // An entity loaded with GetEntity should therefore be changed and saved back whole,
            // since a freshly built one would send its default values for those columns.
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            parameterList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, fitmentStage.ID);
            parameterList.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 8, fitmentStage.PrecinctID);
            parameterList.addParameter("@ItemName", System.Data.SqlDbType.NVarChar, 100, fitmentStage.ItemName);
            parameterList.addParameter("@OrderID", System.Data.SqlDbType.Int, 4, fitmentStage.OrderID);
            parameterList.addParameter("@CycleType", System.Data.SqlDbType.Int, 4, fitmentStage.CycleType);
            parameterList.addParameter("@CreateDate", System.Data.SqlDbType.DateTime, 8, fitmentStage.CreateDate);
            parameterList.addParameter("@CreateUserID", System.Data.SqlDbType.Int, 4, fitmentStage.CreateUserID);
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("Update Wygl_Tenement_FitmentStage set PrecinctID=@PrecinctID,ItemName=@ItemName,OrderID=@OrderID,CycleType=@CycleType,CreateDate=@CreateDate,CreateUserID=@CreateUserID");
            strSql.AppendLine("where ID=@ID");
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Execute(strSql.ToString(), parameterList);
            return ReturnCode;
        }
        #endregion

        #region 批量删除Wygl_Tenement_FitmentStage数据
        /// <summary>
        /// 批量删除Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="ids">ID串拼的字符串</param>
        public BelleRia.Base.ReturnCode Delete(string ids)
        {
            // Unlike the schedule delete, the message comes back as the first cell of the
            // procedure's first result table and is copied into Message. That table must have a
            // row, or Rows[0] throws.
            BelleRia.Base.ReturnCode ReturnCode = new BelleRia.Base.ReturnCode();
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            string strRemark = string.Empty;
            // ids travels as one NVarChar(4000) value, twice the size the schedule delete allows.
            parameterList.addParameter("@IDs", System.Data.SqlDbType.NVarChar, 4000, ids);
            System.Data.DataSet ds = new System.Data.DataSet();
            ReturnCode = BelleRia.DataSource.RunProc("Wygl_Tenement_FitmentStage_Delete", parameterList,ds);
            ReturnCode.Message = BelleRia.Base.PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
            return ReturnCode;
        }

        /// <summary>
        /// 批量删除Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="id">ID</param>
        public BelleRia.Base.ReturnCode Delete(long id)
        {
            // Wraps one ID as its decimal string, e.g. 7 becomes "7".
            return Delete(id.ToString());
        }
        #endregion

        #region 查询一条Wygl_Tenement_FitmentStage数据
        /// <summary>
        /// 查询一条Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="ID">Wygl_Tenement_FitmentStage的ID</param>
        /// <returns>FitmentStageEntity实体类</returns>
        public FitmentStageEntity GetEntity(long id)
        {
            // Get selects directly by ID. With no matching row Rows[0] throws, so the ID must
            // exist.
            System.Data.DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }
        #endregion

        #region 查询列表Wygl_Tenement_FitmentStage数据
        /// <summary>
        /// 查询列表Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="条件"></param>
        /// <param name="排序"></param>
        /// <returns>泛型集合</returns>
        public System.Collections.Generic.List<FitmentStageEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Each row from the paging procedure must carry HouseName, which ConvertEntity reads
            // unconditionally. totalCount is the procedure's own count and is independent of
            // list.Count.
            System.Data.DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            System.Collections.Generic.List<FitmentStageEntity> list = new System.Collections.Generic.List<FitmentStageEntity>();
            FitmentStageEntity fitmentStage;
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                fitmentStage = ConvertEntity(dr);
                list.Add(fitmentStage);
            }
            return list;
        }
        #endregion

        #region 将实体类添加到数据库
        /// <summary>
        /// 将实体类添加到数据库
        /// </summary>
        /// <param name="fitmentStage">实体</param>
        /// <returns>代码和消息</returns>
        public BelleRia.Base.ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {

            // Columns and values come from one enumeration, so they stay paired whatever order the
            // Hashtable yields. Example: {ItemName: "A", OrderID: ""} inserts 'A' and Null under
            // [ItemName] and [OrderID].
            System.Collections.IDictionaryEnumerator idc = ht.GetEnumerator(); // 属性循环变量
            System.Text.StringBuilder strSql = new System.Text.StringBuilder(); // Sql语句公共变量
            System.Text.StringBuilder SQLlist = new System.Text.StringBuilder();
            System.Text.StringBuilder SQLvalues = new System.Text.StringBuilder();
            while (idc.MoveNext())
            {
                SQLlist.Append("[" + BelleRia.Base.PublicFuction.CStrToSqlStr(idc.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");//把属性存到SQL语句后面用来插入
                // The test is not trimmed, so a value made of spaces is stored as text, whereas
                // Update(Hashtable) turns it into Null.
                if (!idc.Value.ToString().Equals(""))//当属性的值为“”时存NULL
                {
                    SQLvalues.Append("'" + BelleRia.Base.PublicFuction.CStrToSqlStr(idc.Value.ToString()) + "',");//把值存到SQL语句后面用来插入   
                }
                else
                {
                    SQLvalues.Append("Null,");
                }
            }

            if (SQLlist.Length > 0)
            {

                strSql.AppendLine("Insert into Wygl_Tenement_FitmentStage "); // 拼Insert语句
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the last item. With an empty ht this
                // block is skipped and the query text is empty.
                strSql.AppendLine(SQLlist.ToString().Substring(0, SQLlist.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(SQLvalues.ToString().Substring(0, SQLvalues.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            System.Data.DataTable dt=new System.Data.DataTable();
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Query(strSql.ToString(), null,dt);
            // There is no row-count check, so dt must contain the identity row or Rows[0] throws.
            id = BelleRia.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
                        
            return ReturnCode;//返回代码和消息
        }
        #endregion

        #region 实体类更新到数据库
        /// <summary>
        /// 实体类更新到数据库
        /// </summary>
        /// <param name="fitmentStage">实体</param>
        /// <returns>代码和消息</returns>
        public BelleRia.Base.ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder(); // Sql语句公共变量
            System.Collections.IDictionaryEnumerator idc = ht.GetEnumerator(); // 属性循环变量
            strSql.AppendLine("Update Wygl_Tenement_FitmentStage Set"); // 拼Update语句
            // i switches from 1 to 2 after the first pair, so every later pair gets a leading
            // comma. Example: {ItemName:"x'y", OrderID:"3"} gives [ItemName]='x''y',[OrderID]='3'
            // in enumeration order.
            int i = 1;
            while (idc.MoveNext())
            {
                if (i > 1) //逗号合适加合适不加
                {
                    strSql.Append(",");

                }
                else
                {
                    i++;
                }
                // Keys are used as column names with only ']' doubled; unlike in
                // Insert(Hashtable), they do not pass through CStrToSqlStr.
                strSql.Append("[" + idc.Key.ToString().Replace("]", "]]") + "]="); // 拼字段信息
                if (!idc.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + idc.Value.ToString().Replace("'", "''") + "'"); // 拼有条件的字段值信息，这里要注意model属性的值也有封号
                }
                else
                {
                    strSql.Append("Null"); // 拼没有条件的字段值信息
                }
            }
            string strWhere = string.Empty; // Where条件
            // The header is already in strSql, so the where clause on ID is always added.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id); // 附加Where语句

            }
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Execute(strSql.ToString(), null);

            return ReturnCode;
        }
        #endregion
        #region 根据装修ID,返回该装修项设置的装修阶段
        /// <summary>
        /// 根据装修ID,返回该装修项设置的装修阶段
        /// </summary>        
        /// <returns>返回DataTable</returns>
        public System.Data.DataTable GetFitmentStageByFitmentID(long HouseID)
        {
            // The argument is matched against CRM_RoomInfo.HouseID, and that room's PrecinctID
            // then selects the stages configured for the precinct.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // distinct collapses the duplicates that appear when several CRM_RoomInfo rows share
            // the HouseID, and the result is ordered by OrderID.
            strSql.AppendLine(" select distinct a.ID,a.ItemName,a.OrderID from Wygl_Tenement_FitmentStage a with(nolock) ");
            strSql.AppendLine(" join CRM_RoomInfo b with(nolock) on a.PrecinctID=b.PrecinctID");
            strSql.AppendLine(" where b.HouseID=" + HouseID);
            strSql.AppendLine(" order by a.OrderID");
            System.Data.DataTable dt = new System.Data.DataTable();
            BelleRia.Base.ReturnCode ReturnCode = BelleRia.DataSource.Query(strSql.ToString(), null,dt);
            // Unlike the other reads in this class, a negative return code is raised as an
            // Exception carrying the ReturnCode message.
            if (ReturnCode.Code < 0)
            {
                throw new Exception(ReturnCode.Message);
            }
            return dt;
        }
        
        #endregion
        #region 私有方法

        #region 查询Wygl_Tenement_FitmentStage数据
        /// <summary>
        /// 查询Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>返回DataTable</returns>
        private System.Data.DataTable Get(long id)
        {
            // Selects the stage together with its precinct's HouseName. The left join keeps a
            // stage whose PrecinctID has no CRM_HouseInfo row; HouseName is then NULL, and
            // ConvertEntity maps it to an empty string.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine("select a.*,b.HouseName from Wygl_Tenement_FitmentStage a with(nolock) ");
            strSql.AppendLine("left join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID ");
            strSql.AppendLine("where a.Id=" + id);
            System.Data.DataTable dt=new System.Data.DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null,dt);
            return dt;
        }
        #endregion

        #region 将DataRow转成实体类
        /// <summary>
        /// 将DataRow转成实体类
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <returns>FitmentStageEntity实体类</returns>
        private FitmentStageEntity ConvertEntity(System.Data.DataRow dr)
        {
            FitmentStageEntity fitmentStage = new FitmentStageEntity();
            // NULL columns read as "" through DBNull.ToString() and are skipped, leaving defaults
            // such as 0 or DateTime.MinValue.
            if (dr["ID"].ToString() != "")
            {
                fitmentStage.ID =long.Parse(dr["ID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                fitmentStage.PrecinctID =long.Parse(dr["PrecinctID"].ToString());
            }
            fitmentStage.ItemName=dr["ItemName"].ToString();
            if (dr["OrderID"].ToString() != "")
            {
                fitmentStage.OrderID =int.Parse(dr["OrderID"].ToString());
            }
            if (dr["CycleType"].ToString() != "")
            {
                fitmentStage.CycleType =int.Parse(dr["CycleType"].ToString());
            }
            if (dr["CreateDate"].ToString() != "")
            {
                fitmentStage.CreateDate =DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                fitmentStage.CreateUserID =int.Parse(dr["CreateUserID"].ToString());
            }
            // HouseName is read without checking that the column exists, so every row given here
            // must include it, as Get's join does.
            fitmentStage.HouseName = dr["HouseName"].ToString();
            return fitmentStage;
        }
        #endregion

        #region 查询Wygl_Tenement_FitmentStage数据--带总行数
        /// <summary>
        /// 查询Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="条件">条件</param>
        /// <param name="排序">排序</param>
        /// <param name="totalCount">总行数</param>
        /// <returns>返回DataTable</returns>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Tables[0] holds the page rows and the first cell of Tables[1] holds the total count.
            // returnCode is not inspected, so both tables must be present.
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            parameterList.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            System.Data.DataSet ds = new System.Data.DataSet();
            BelleRia.Base.ReturnCode returnCode = BelleRia.DataSource.RunProc("Wygl_Tenement_FitmentStage_GetByQuery", parameterList, ds);
            totalCount = (int)BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion

        #region 查询Wygl_Tenement_FitmentStage数据
        /// <summary>
        /// 查询Wygl_Tenement_FitmentStage数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="条件">条件</param>
        /// <param name="排序">排序</param>
        /// <returns>返回DataTable</returns>
        private System.Data.DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Drops the total count for callers that only need the rows.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        #endregion

        #region 根据条件进行计数
        /// <summary>
        /// 根据条件进行计数
        /// </summary>
        /// <param name="条件">条件</param>
        /// <returns>查询符合条件的总行数</returns>
        private int GetByQueryCount(string condition)
        {
            // Returns the first cell of the count procedure's first result table as the number of
            // rows matching condition.
            BelleRia.Base.ParameterList parameterList = new BelleRia.Base.ParameterList();
            parameterList.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            System.Data.DataSet ds = new System.Data.DataSet();
            BelleRia.Base.ReturnCode returnCode = BelleRia.DataSource.RunProc("Wygl_Tenement_FitmentStage_GetByQueryCount", parameterList, ds);
            return (int)BelleRia.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
        #endregion
    }
}
