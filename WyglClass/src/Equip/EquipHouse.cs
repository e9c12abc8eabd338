/*
 * Reads and writes equipment rows in Wygl_Equip_Equip. Writes take either an EquipHouseEntity sent
 * as typed parameters, or a Hashtable whose keys become column names and whose values are written
 * into the SQL text as quoted literals. Reads go through Get for one row or the
 * Wygl_Equip_Equip_GetByQuery procedure for a page, and ConvertEntity maps each returned DataRow
 * onto a new entity. Each method builds its own ParameterList and SQL, so the class keeps no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;

using BelleRia;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// 设备配置方案
    /// </summary>
    public class EquipHouse
    {
        
        #region 增删改
        /// <summary>
        /// 添加配置物品
        /// </summary>
        /// <param name="equipHouse">配置物品实体</param>
        /// <param name="id">返回Id</param>
        /// <returns>操作结果状态</returns>
        public ReturnCode Insert(EquipHouseEntity equipHouse,out long id)
        {
            // Every entity field is sent as a typed parameter, so none of its values are placed
            // into the SQL text.
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ClassID", System.Data.SqlDbType.BigInt, 8, equipHouse.ClassID);
            parameterList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, equipHouse.HouseID);
            parameterList.addParameter("@EquipID", System.Data.SqlDbType.VarChar, 255, equipHouse.EquipID);
            parameterList.addParameter("@EquipName", System.Data.SqlDbType.VarChar, 255, equipHouse.EquipName);
            parameterList.addParameter("@Location", System.Data.SqlDbType.VarChar, 255, equipHouse.Location);
            parameterList.addParameter("@IncumbentID", System.Data.SqlDbType.BigInt, 8, equipHouse.IncumbentID);
            parameterList.addParameter("@HouseArea", System.Data.SqlDbType.VarChar, 255, equipHouse.HouseArea);
            parameterList.addParameter("@FileID", System.Data.SqlDbType.BigInt, 8, equipHouse.FileID);
            parameterList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 255, equipHouse.Remark);
            parameterList.addParameter("@Amount", System.Data.SqlDbType.Int, 8, equipHouse.Amount);

            StringBuilder strSql = new StringBuilder();
            // EquipType is fixed at 2 for rows added through this method. Update below does not
            // change it.
            strSql.AppendLine("Insert into  Wygl_Equip_Equip(ClassID,HouseID,EquipID,EquipName,Location,IncumbentID,HouseArea,FileID,Remark,Amount,EquipType)");
            strSql.AppendLine("     values(@ClassID,@HouseID,@EquipID,@EquipName,@Location,@IncumbentID,@HouseArea,@FileID,@Remark,@Amount,2)");
            // SCOPE_IDENTITY returns the identity created by this insert in the same batch, and it
            // is read back as id.
            strSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), parameterList,dt);
            // If the batch returns no row, id is set to 0 and the ReturnCode is still returned.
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

        /// <summary>
        /// 修改配置物品
        /// </summary>
        /// <param name="equipHouse">配置物品实体</param>
        /// <returns>操作结果状态</returns>
        public ReturnCode Update(EquipHouseEntity equipHouse)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, equipHouse.ID);
            parameterList.addParameter("@ClassID", System.Data.SqlDbType.BigInt, 8, equipHouse.ClassID);
            parameterList.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, equipHouse.HouseID);
            parameterList.addParameter("@EquipID", System.Data.SqlDbType.VarChar, 255, equipHouse.EquipID);
            parameterList.addParameter("@EquipName", System.Data.SqlDbType.VarChar, 255, equipHouse.EquipName);
            parameterList.addParameter("@Location", System.Data.SqlDbType.VarChar, 255, equipHouse.Location);
            parameterList.addParameter("@IncumbentID", System.Data.SqlDbType.BigInt, 8, equipHouse.IncumbentID);
            parameterList.addParameter("@HouseArea", System.Data.SqlDbType.VarChar, 255, equipHouse.HouseArea);
            parameterList.addParameter("@FileID", System.Data.SqlDbType.BigInt, 8, equipHouse.FileID);
            parameterList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 255, equipHouse.Remark);
            parameterList.addParameter("@Amount", System.Data.SqlDbType.Int, 8, equipHouse.Amount);

            StringBuilder strSql = new StringBuilder();
            // Every listed column is overwritten from the entity, including fields left at default
            // values. EquipType and any unlisted columns keep their stored values.
            strSql.AppendLine("Update Wygl_Equip_Equip set ClassID=@ClassID,HouseID=@HouseID,EquipID=@EquipID,EquipName=@EquipName,Location=@Location,IncumbentID=@IncumbentID,HouseArea=@HouseArea,FileID=@FileID,Remark=@Remark,Amount=@Amount");
            strSql.AppendLine("where ID=@ID");

            ReturnCode rc = DataSource.Execute(strSql.ToString(), parameterList);

            return rc;
        }

        /// <summary>
        /// 删除设备配置列表数据
        /// </summary>
        /// <param name="ids">设备配置列表主键集</param>
        /// <returns>操作结果状态</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();

            ParameterList parameterList = new ParameterList();
            List<string> names = new List<string>();
            // A null ids gives no pieces. Pieces that do not parse as long are skipped but still
            // use up their index. For example, "3, x,9" produces @ID0 and @ID2 and the clause
            // "in(@ID0,@ID2)".
            string[] parts = ids == null ? new string[0] : ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                long value;
                if (long.TryParse(parts[i].Trim(), out value))
                {
                    string name = "@ID" + i;
                    parameterList.addParameter(name, System.Data.SqlDbType.BigInt, 8, value);
                    names.Add(name);
                }
            }

            rc = DataSource.Execute("Delete from Wygl_Equip_Equip where id in(" + string.Join(",", names.ToArray()) + ")", parameterList);

            return rc;
        }

        /// <summary>
        /// 删除设备配置列表数据
        /// </summary>
        /// <param name="id">设备配置列表ID</param>
        /// <returns>操作结果状态</returns>
        public ReturnCode Delete(long id)
        {
            // Sends the single id through the string overload, which binds it as @ID0.
            return Delete(id.ToString());
        }

        #endregion
        #region 查询
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="id">设备配置物品配置ID</param>   
        /// <returns>配置物品实体</returns>
        public EquipHouseEntity GetEntity(long id)
        {
            // Returns null when no row has this id. Otherwise the first row is converted.
            DataTable dt = Get(id);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return ConvertEntity(dt.Rows[0]);
        }




        /// <summary>
        /// 根据条件获取多行实体
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="currentPage">当前的页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>设备配置物品列表列表</returns>
        public List<EquipHouseEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the procedure's second result set. Each row of the page
            // becomes one entity.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EquipHouseEntity> list = new List<EquipHouseEntity>();
            EquipHouseEntity entity = null;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }
        #endregion
        #region 其他操作
        /// <summary>
        /// Builds an INSERT from the table's entries. Column and value lists are appended in the
        /// same enumeration pass, so they stay aligned whatever order the Hashtable yields.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strList = new StringBuilder();
            StringBuilder strReturnList = new StringBuilder();
            StringBuilder strReturnListValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // Keys pass through CStrToSqlStr, then lose spaces and have "]" doubled, before
                // being wrapped in brackets as column names.
                strList.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");

                // An empty string value is written as SQL Null. Any other value becomes a quoted
                // literal after CStrToSqlStr.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strReturnListValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strReturnListValue.Append("Null,");
                }


            }
            ParameterList parameterList = new ParameterList();
            // The statement is built only when the table has at least one entry.
            if (strList.Length > 0)
            {
                // The current user's ID is read from the session key "UserID".
                parameterList.addParameter("@CurrentUserID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));
                strReturnList.AppendLine("Insert into Wygl_Equip_Equip ");
                strReturnList.AppendLine("(");
                // Substring drops the trailing comma left by the loop.
                strReturnList.AppendLine(strList.ToString().Substring(0, strList.ToString().Length - 1));
                strReturnList.AppendLine(")");
                strReturnList.AppendLine("values");
                strReturnList.AppendLine("(");
                strReturnList.AppendLine(strReturnListValue.ToString().Substring(0, strReturnListValue.ToString().Length - 1));
                strReturnList.AppendLine(")");
                strReturnList.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                strReturnList.AppendLine("select @ID= SCOPE_IDENTITY()");
                // Reads back the new row's FileID so it can be linked to files.
                strReturnList.AppendLine("select @UserID=@CurrentUserID,@FileID=FileID from Wygl_Equip_Equip  where ID=@ID");
                // Every System_File row created by the current user with FileID 0 or less is given
                // the new row's FileID.
                strReturnList.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                strReturnList.AppendLine("select @ID");
            }


            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strReturnList.ToString(), parameterList, dt);
            // The first cell of the result, from "select @ID", becomes the new row's id.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// Builds an UPDATE of the given row from the table's entries, with values written into the
        /// SQL text rather than as parameters.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder strReturnList = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strReturnList.AppendLine("Update Wygl_Equip_Equip Set");
            // i only marks whether the first pair has been written, so a comma goes before every
            // pair except the first.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    strReturnList.Append(",");
                }
                else
                {
                    i++;
                }
                strReturnList.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");

                // Values that are empty or whitespace-only become Null. Insert checks for an
                // exactly empty string instead. For example, {Location:"B1", Remark:" "} gives
                // "[Location]='B1',[Remark]=Null", in Hashtable order.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes are doubled so that a value such as O'Neil stays inside its
                    // literal.
                    strReturnList.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strReturnList.Append("Null");
                }
            }
            string sqlWhere = string.Empty;

            if (strReturnList.Length > 0)
            {
                // id is a long, so the appended condition is always numeric, for example " where
                // ID=7".
                strReturnList.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = DataSource.Execute(strReturnList.ToString(), null);

            return rc;
        }

        #region
        private DataTable Get(long id)
        {
            StringBuilder strSqlCheck = new StringBuilder();

            // with(nolock) reads without taking shared locks. The left join leaves
            // IncumbentUserName null when no user matches IncumbentID.
            strSqlCheck.AppendLine("select a.*,a6.UserName as IncumbentUserName from Wygl_Equip_Equip a with(nolock) ");
            strSqlCheck.AppendLine("          left join System_Users a6 with(nolock) on a.IncumbentID=a6.UserID ");
            strSqlCheck.AppendLine("where a.Id=" + id);


            DataTable dtCheck = new DataTable();
            ReturnCode rcCheck = DataSource.Query(strSqlCheck.ToString(), null, dtCheck);

            return dtCheck;
        }

        /// <summary>
        /// 视图转实体
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>配置物品实体</returns>
        private EquipHouseEntity ConvertEntity(DataRow dr)
        {
            // Numeric columns are parsed only when their text is not empty; DBNull.ToString()
            // gives "", so null columns keep the entity's defaults. String columns receive "" for
            // null. The row must contain every column read here, including IncumbentUserName,
            // which Get supplies through its join.
            EquipHouseEntity entity = new EquipHouseEntity();
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["ClassID"].ToString() != "")
            {
                entity.ClassID = long.Parse(dr["ClassID"].ToString());
            }
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["Amount"].ToString() != "")
            {
                entity.Amount = int.Parse(dr["Amount"].ToString());
            }
            entity.EquipID = dr["EquipID"].ToString();
            entity.EquipName = dr["EquipName"].ToString();
            entity.Location = dr["Location"].ToString();
            if (dr["IncumbentID"].ToString() != "")
            {
                entity.IncumbentID = long.Parse(dr["IncumbentID"].ToString());
            }
            entity.IncumbentUserName = dr["IncumbentUserName"].ToString();
            entity.HouseArea = dr["HouseArea"].ToString();
            if (dr["FileID"].ToString() != "")
            {
                entity.FileID = long.Parse(dr["FileID"].ToString());
            }
            entity.Remark = dr["Remark"].ToString();
            return entity;
        }

        /// <summary>
        /// 根据查询条件查询，排序，并进行分页
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="currentPage">当前的页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parms = new ParameterList();
            // The procedure returns the page rows as its first result set and the total row count
            // in the first cell of its second.
            parms.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parms.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parms.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_GetByQuery", parms, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件查询，排序，并进行分页
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="currentPage">当前的页码</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Runs the same paged query and discards the total count.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 根据查询条件查询出查询记录的总数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>查询条件下的总记录数</returns>
        private int GetByQueryCount(string condition)
        {
            // Only the count is read, from the first cell of the procedure's first result set.
            ParameterList parms = new ParameterList();
            parms.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Equip_GetByQueryCount", parms, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
        #endregion
    }
}
