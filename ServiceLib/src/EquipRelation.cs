/*
 * Reads and writes rows of the Wygl_Equip_HouseEquipRelation table, which ties a house to project,
 * leader and manager users, through the DataSource helper. The typed Insert and Update bind each
 * column as a parameter from an EquipRelationEntity. The Hashtable overloads instead write column
 * names and quoted values straight into the SQL text. Reads go either by single ID through Get and
 * ConvertEntity, or page by page through a stored procedure whose rows ConvertEntity maps one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BelleRia;
using BelleRia.Base;
using System.Data;
using BelleRia.Ado;

namespace ServiceLib
{
    /// <summary>
    /// 设备房屋关系
    /// </summary>
    public class EquipRelation
    {

        #region 插入、修改、删除
        /// <summary>
        /// 插入设备房屋关系
        /// </summary>
        /// <param name="serviceRelation"> 设备属性</param>
        /// <returns>返回码类</returns>
        public ReturnCode Insert(EquipRelationEntity serviceRelation)
        {
            // Every entity value, the Create and Update audit fields included, is bound as a typed
            // parameter; VarChar sizes of 500 cap the user ID and name strings, and HouseID is
            // bound as BigInt.
            ParameterList param = new ParameterList();
            param.addParameter("@HouseID", SqlDbType.BigInt, 8, serviceRelation.HouseID);
            param.addParameter("@HouseName", SqlDbType.VarChar, 500, serviceRelation.HouseName);
            param.addParameter("@ProjectUserID", SqlDbType.VarChar, 500, serviceRelation.ProjectUserID);
            param.addParameter("@LeaderUserID", SqlDbType.VarChar, 500, serviceRelation.LeaderUserID);
            param.addParameter("@ManagerUserID", SqlDbType.VarChar, 500, serviceRelation.ManagerUserID);
            param.addParameter("@ProjectUserName", SqlDbType.VarChar, 500, serviceRelation.ProjectUserName);
            param.addParameter("@LeaderUserName", SqlDbType.VarChar, 500, serviceRelation.LeaderUserName);
            param.addParameter("@ManagerUserName", SqlDbType.VarChar, 500, serviceRelation.ManagerUserName);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, serviceRelation.CreateUserID);
            param.addParameter("@CreateDate", SqlDbType.DateTime, 8, serviceRelation.CreateDate);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, serviceRelation.UpdateUserID);
            param.addParameter("@UpdateDate", SqlDbType.DateTime, 8, serviceRelation.UpdateDate);

            StringBuilder sbSelCmd = new StringBuilder();
            sbSelCmd.AppendLine("Insert into  Wygl_Equip_HouseEquipRelation(HouseID,HouseName,ProjectUserID,LeaderUserID,ManagerUserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate,ProjectUserName,LeaderUserName,ManagerUserName)");
            sbSelCmd.AppendLine("     values(@HouseID,@HouseName,@ProjectUserID,@LeaderUserID,@ManagerUserID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@ProjectUserName,@LeaderUserName,@ManagerUserName)");
            // The batched SCOPE_IDENTITY select returns the new row's identity as a one-row result
            // that DataSource.Query loads into dt; only the ReturnCode leaves this method.
            sbSelCmd.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rCode = DataSource.Query(sbSelCmd.ToString(), param, dt);
            return rCode;
        }

        /// <summary>
        /// 更新设备房屋关系
        /// </summary>
        /// <param name="serviceRelation">设备属性</param>
        /// <returns></returns>
        public ReturnCode Update(EquipRelationEntity serviceRelation)
        {
            ReturnCode rCode = new ReturnCode();
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, serviceRelation.ID);
            param.addParameter("@HouseID", SqlDbType.BigInt, 8, serviceRelation.HouseID);
            param.addParameter("@HouseName", SqlDbType.VarChar, 500, serviceRelation.HouseName);
            param.addParameter("@ProjectUserID", SqlDbType.VarChar, 500, serviceRelation.ProjectUserID);
            param.addParameter("@LeaderUserID", SqlDbType.VarChar, 500, serviceRelation.LeaderUserID);
            param.addParameter("@ManagerUserID", SqlDbType.VarChar, 500, serviceRelation.ManagerUserID);
            param.addParameter("@ProjectUserName", SqlDbType.VarChar, 500, serviceRelation.ProjectUserName);
            param.addParameter("@LeaderUserName", SqlDbType.VarChar, 500, serviceRelation.LeaderUserName);
            param.addParameter("@ManagerUserName", SqlDbType.VarChar, 500, serviceRelation.ManagerUserName);
            // The audit columns come from SystemUsers.UserID and the current clock, not from the
            // entity, so any UpdateUserID or UpdateDate the caller set is ignored; CreateUserID
            // and CreateDate are not in the SET list and keep their stored values.
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            param.addParameter("@UpdateDate", SqlDbType.DateTime, 8, System.DateTime.Now);

            StringBuilder sbSelCmd = new StringBuilder();
            sbSelCmd.AppendLine("Update Wygl_Equip_HouseEquipRelation set HouseID=@HouseID,HouseName=@HouseName,ProjectUserID=@ProjectUserID,LeaderUserID=@LeaderUserID,ManagerUserID=@ManagerUserID,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,ProjectUserName=@ProjectUserName,LeaderUserName=@LeaderUserName,ManagerUserName=@ManagerUserName ");
            // Only the row whose ID equals the entity's ID changes; an ID with no row updates
            // nothing.
            sbSelCmd.AppendLine("where ID=@ID");

            rCode = DataSource.Execute(sbSelCmd.ToString(), param);
            return rCode;

        }

        /// <summary>
        /// 删除设备房屋关系
        /// </summary>
        /// <param name="ids">要删除的设备房屋关系ID</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rCode = new ReturnCode();
            StringBuilder sbIds = new StringBuilder();
            // Each comma-separated part is trimmed of spaces and single quotes, and only parts
            // that parse as long are kept, so the IN list holds nothing but numbers and commas;
            // for example "3, '7',x" becomes "3,7" and x is dropped. A null ids is treated as an
            // empty string.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    // A comma goes before every kept value except the first, so skipped parts
                    // leave no stray separators.
                    if (sbIds.Length > 0)
                    {
                        sbIds.Append(",");
                    }
                    sbIds.Append(value);
                }
            }
            rCode = DataSource.Execute("Delete from Wygl_Equip_HouseEquipRelation where id in(" + sbIds.ToString() + ")", null);
            return rCode;
        }

        /// <summary>
        /// 删除设备房屋关系
        /// </summary>
        /// <param name="id">要删除的id</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Goes through the string overload, which builds an IN list holding just this one
            // value.
            return Delete(id.ToString());
        }
        #endregion

        #region 查询
        /// <summary>
        /// 通过设备房屋关系ID获取设备房屋关系信息的实体类
        /// </summary>
        /// <param name="id">设备房屋关系ID</param>
        /// <returns>设备房屋关系实体类</returns>
        public EquipRelationEntity GetEntity(Int64 id)
        {
            // Get returns the rows matching the ID; Rows[0] throws IndexOutOfRangeException when
            // none does, so the ID must exist.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }


        /// <summary>
        /// 通过设备房屋关系ID获取设备房屋关系信息的DataTable
        /// </summary>
        /// <param name="id">设备房屋关系ID</param>
        /// <returns>设备房屋关系DataTable</returns>
        private DataTable Get(Int64 id)
        {
            StringBuilder sbSelCmd = new StringBuilder();
            // The two left joins on System_Users turn CreateUserID and UpdateUserID into user
            // names and still keep the relation row when either user is not found.
            sbSelCmd.AppendLine("select a.*, ProjectUserName, LeaderUserName ManagerUserName,a7.UserName as CreateUserName,a9.UserName as UpdateUserName from Wygl_Equip_HouseEquipRelation a ");
            sbSelCmd.AppendLine("          left join System_Users a7 on a.CreateUserID=a7.UserID ");
            sbSelCmd.AppendLine("          left join System_Users a9 on a.UpdateUserID=a9.UserID ");
            sbSelCmd.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(sbSelCmd.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Maps one row from Get or the paging procedure onto an entity. A DBNull cell's ToString()
        /// gives an empty string, so each empty check leaves that property at its default instead
        /// of letting long.Parse or DateTime.Parse throw; name columns are copied as they are and
        /// become empty strings when NULL. The row must hold every column read here, UpdateUserName
        /// included, or the indexer throws.
        /// </summary>
        private EquipRelationEntity ConvertEntity(System.Data.DataRow dr)
        {
            EquipRelationEntity tempEntity = new EquipRelationEntity();

            if (dr["ID"].ToString() != "")
            {
                tempEntity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["HouseID"].ToString() != "")
            {
                // HouseID is bound as BigInt on insert but kept here in its string form.
                tempEntity.HouseID = dr["HouseID"].ToString();
            }
            tempEntity.HouseName = dr["HouseName"].ToString();
            if (dr["ProjectUserID"].ToString() != "")
            {
                tempEntity.ProjectUserID = dr["ProjectUserID"].ToString();
            }
            tempEntity.ProjectUserName = dr["ProjectUserName"].ToString();
            if (dr["LeaderUserID"].ToString() != "")
            {
                tempEntity.LeaderUserID = dr["LeaderUserID"].ToString();
            }
            tempEntity.LeaderUserName = dr["LeaderUserName"].ToString();
            if (dr["ManagerUserID"].ToString() != "")
            {
                tempEntity.ManagerUserID = dr["ManagerUserID"].ToString();
            }
            tempEntity.ManagerUserName = dr["ManagerUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                tempEntity.CreateDate = System.DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                tempEntity.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            tempEntity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                tempEntity.UpdateDate = System.DateTime.Parse(dr["UpdateDate"].ToString());
            }
            return tempEntity;
        }

        /// <summary>
        /// 查询所有的信息
        /// </summary>
        /// <returns></returns>
        public List<EquipRelationEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, string HouseID, out int totalCount)
        {
            // Rows keep the order the procedure returned them in; an empty page gives an empty
            // list while totalCount still carries the procedure's count.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, HouseID,out totalCount);
            List<EquipRelationEntity> list = new List<EquipRelationEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                EquipRelationEntity modelServiceRelation = ConvertEntity(dr);
                list.Add(modelServiceRelation);
            }
            return list;
        }


        /// <summary>
        /// 查询设备房屋关系表
        /// </summary> 
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, string HouseID, out int totalCount)
        {
            // Paging, filtering and ordering all happen inside the
            // Wygl_Equip_EquipRelation_GetByQuery procedure; condition and orderby go in as text
            // up to 1000 and 250 characters, and HouseID is sent as NVarChar of size 8.
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            param.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            param.addParameter("@HouseID", SqlDbType.NVarChar, 8, HouseID);
            param.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            totalCount =0;
            ReturnCode rCode = DataSource.RunProc("Wygl_Equip_EquipRelation_GetByQuery", param, ds);
            // The procedure must return two result sets, table 0 with the page rows and table 1
            // with a single count cell; a missing table or an empty count table makes these
            // indexers throw.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 通过查询条件和排序查询出设备房屋关系的DataTable
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>设备房屋关系的DataTable</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string HouseID, string orderby)
        {
            // This overload takes HouseID before orderby, the reverse of the out overload, and
            // passes them on in that overload's order; the total count is thrown away.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, HouseID, out totalCount);
        }


        /// <summary>
        /// 通过查询条件获取结果的行数
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>行数</returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rCode = DataSource.RunProc("Wygl_Equip_EquipRelation_GetByQueryCount", param, ds);
            // The count procedure filters by condition alone, and its count is read from the first
            // cell of the first result set.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

        /// <summary>
        /// Builds an INSERT whose columns are the Hashtable keys, so every key must name a column
        /// of the table. Keys go through CStrToSqlStr, lose their spaces and have ] doubled inside
        /// brackets; values go through CStrToSqlStr and are quoted, and an empty string becomes
        /// Null. For {HouseName:"A", Remark:""} this gives ([HouseName],[Remark]) values
        /// ('A',Null).
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out Int64 id)
        {
            System.Collections.IDictionaryEnumerator enumer = ht.GetEnumerator();
            StringBuilder sbSqlInsertX = new StringBuilder();
            StringBuilder sbSqlcol = new StringBuilder();
            StringBuilder sbSqlval = new StringBuilder();
            // Columns and values are appended in the same pass, so each value lines up with its
            // column whatever order the Hashtable enumerates in.
            while (enumer.MoveNext())
            {
                sbSqlcol.Append("[" + PublicFuction.CStrToSqlStr(enumer.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");

                if (!enumer.Value.ToString().Equals(""))
                {
                    sbSqlval.Append("'" + PublicFuction.CStrToSqlStr(enumer.Value.ToString()) + "',");
                }
                else
                {
                    sbSqlval.Append("Null,");
                }
            }
            if (sbSqlcol.Length > 0)
            {
                sbSqlInsertX.AppendLine("Insert into Wygl_Equip_HouseEquipRelation ");
                sbSqlInsertX.AppendLine("(");
                // Substring drops the trailing comma left by the last column; the value list is
                // trimmed the same way.
                sbSqlInsertX.AppendLine(sbSqlcol.ToString().Substring(0, sbSqlcol.ToString().Length - 1));
                sbSqlInsertX.AppendLine(")");
                sbSqlInsertX.AppendLine("values");
                sbSqlInsertX.AppendLine("(");
                sbSqlInsertX.AppendLine(sbSqlval.ToString().Substring(0, sbSqlval.ToString().Length - 1));
                sbSqlInsertX.AppendLine(")");
                sbSqlInsertX.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rCode1 = DataSource.Query(sbSqlInsertX.ToString(), null, dt);
            // The first cell of the result is the SCOPE_IDENTITY value, converted with
            // CNullToInt64 and handed back through id.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rCode1;
        }

        /// <summary>
        /// Builds an UPDATE that sets each Hashtable key as a bracketed column with ] doubled;
        /// values have single quotes doubled and are quoted, and a value that is empty or only
        /// whitespace is written as Null. Unlike the Hashtable Insert, keys keep their spaces and
        /// values skip CStrToSqlStr. For {Remark:"O'K", HouseName:" "} this gives
        /// [Remark]='O''K',[HouseName]=Null.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, Int64 id)
        {
            StringBuilder sbSqlXX = new StringBuilder();
            System.Collections.IDictionaryEnumerator enumer = ht.GetEnumerator();
            sbSqlXX.AppendLine("Update Wygl_Equip_HouseEquipRelation Set");
            // j only marks whether a pair has been written yet: the first pair gets no comma, and
            // every later pair is preceded by one.
            int j = 1;
            while (enumer.MoveNext())
            {
                if (j > 1)
                {
                    sbSqlXX.Append(",");
                }
                else
                {
                    j++;
                }
                sbSqlXX.Append("[" + enumer.Key.ToString().Replace("]", "]]") + "]=");
                if (!enumer.Value.ToString().Trim().Equals(""))
                {
                    sbSqlXX.Append("'" + enumer.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSqlXX.Append("Null");
                }

            }
            string ids = string.Empty;
            if (sbSqlXX.Length > 0)
            {
                sbSqlXX.AppendLine(" where ID=" + id);
            }
            ReturnCode rCode = DataSource.Execute(sbSqlXX.ToString(), null);


            return rCode;

        }


    }
}
