/*
 * Maintains SR_ServiceRelation rows, each tying a user to a house with a relation label and a
 * history flag, and keeps CRM_HouseInfo.RelationHouseID aligned with them. Insert and Update on an
 * entity write the row, then call UpdateRelationHouse(int), which deletes relations on the other
 * houses returned under that house and stamps the house's subtree with its ID. Delete and
 * TransferHistory first call UpdateRelationHouse(string) to re-stamp subtrees with their root,
 * while UsingHistory reactivates rows and then calls the int overload per row. Reads come from Get
 * or the SR_ServiceRelation_GetByQuery procedure and are mapped by ConvertEntity, and
 * comma-separated id strings go through ToIdList before being placed in IN clauses.
 */
namespace ServiceLib
{
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    /// <summary>
    /// Stateless data-access class; every method builds SQL and runs it through the static
    /// DataSource, so instances share nothing and can be created per call.
    /// </summary>
    public class ServiceRelation
    {
        public ReturnCode Insert(ServiceRelationEntity serviceRelation)
        {
            long id;
            // The generated id is discarded; callers that need it use the overload with the out
            // parameter.
            return Insert(serviceRelation, out id);
        }

        /// <summary>
        /// 添加，id 返回新记录的ID
        /// </summary>
        public ReturnCode Insert(ServiceRelationEntity serviceRelation, out long id)
        {
            // Every column value is passed as a typed parameter. EndDate is not in the column
            // list, so a new row gets whatever the table supplies for it.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RelationUserID", SqlDbType.BigInt, 8, serviceRelation.RelationUserID);
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, serviceRelation.HouseID);
            parameters.addParameter("@HouseName", SqlDbType.VarChar, 500, serviceRelation.HouseName);
            parameters.addParameter("@Relation", SqlDbType.VarChar, 500, serviceRelation.Relation);
            parameters.addParameter("@ParamValue", SqlDbType.Int, 4, serviceRelation.ParamValue);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, serviceRelation.CreateUserID);
            parameters.addParameter("@CreateDate", SqlDbType.DateTime, 8, serviceRelation.CreateDate);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, serviceRelation.UpdateUserID);
            parameters.addParameter("@UpdateDate", SqlDbType.DateTime, 8, serviceRelation.UpdateDate);
            parameters.addParameter("@BeginDate", SqlDbType.DateTime, 8, serviceRelation.BeginDate);
            parameters.addParameter("@IsHistory", SqlDbType.Int, 4, serviceRelation.IsHistory);
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("Insert into  SR_ServiceRelation(RelationUserID,HouseID,HouseName,Relation,ParamValue,CreateUserID,CreateDate,UpdateUserID,UpdateDate,IsHistory,BeginDate)");
            sql.AppendLine("     values(@RelationUserID,@HouseID,@HouseName,@Relation,@ParamValue,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@IsHistory,@BeginDate)");
            // SCOPE_IDENTITY returns the identity created by this batch, so the single-row result
            // carries the new ID.
            sql.AppendLine("select SCOPE_IDENTITY()");
            DataTable table = new DataTable();
            ReturnCode rtu = DataSource.Query(sql.ToString(), parameters, table);
            // Falls back to 0 when the query returns no row, so id is 0 if the insert produced no
            // result row.
            id = table.Rows.Count > 0 ? PublicFuction.CNullToInt64(table.Rows[0][0]) : 0;
            // The house subtree is only re-stamped after a successful insert, and the returned
            // code is then that of the follow-up statement rather than the insert.
            if (rtu.Code > 0)
            {
                // HouseID is held as a string on the entity, so Convert.ToInt32 throws if it is
                // empty or not numeric.
                rtu = UpdateRelationHouse(Convert.ToInt32(serviceRelation.HouseID));
            }
            return rtu;
        }

        private ReturnCode UpdateRelationHouse(int HouseID)
        { 
        ParameterList parameters = new ParameterList();
        parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
        StringBuilder sql = new StringBuilder();
        // The subquery excludes @HouseID itself, so the relation just inserted or updated on that
        // house survives while relations on houses under it are removed.
        sql.Append(" Delete SR_ServiceRelation where ID in (SELECT ID FROM SR_ServiceRelation WHERE HouseID IN (SELECT ID FROM  F_House_GetChildrenID(@HouseID) WHERE ID !=@HouseID)) ");
        sql.Append(" UPDATE dbo.CRM_HouseInfo SET RelationHouseID = @HouseID WHERE ID IN (SELECT ID FROM  F_House_GetChildrenID(@HouseID)) ");
        ReturnCode rtu = DataSource.Execute(sql.ToString(), parameters);
        return rtu;
        }

        /// <summary>
        /// For each relation ID in the list, finds the root above that relation's house and writes
        /// the root's ID into RelationHouseID for the house's subtree. This undoes the stamping
        /// done by the int overload, so callers run it before the relation is deleted or moved to
        /// history. A null or empty list does nothing and returns a default ReturnCode.
        /// </summary>
        private ReturnCode UpdateRelationHouse(string IDs)
        {
            ReturnCode rtu = new ReturnCode();
            
            if (!string.IsNullOrEmpty(IDs))
            {
                string[] aID = IDs.Split(',');
                foreach (string id in aID)
                {

                    ParameterList parameters = new ParameterList();
                    // Each entry is converted with Convert.ToInt32, so a non-numeric or blank
                    // entry throws here; this path does not use ToIdList filtering.
                    parameters.addParameter("@ID", SqlDbType.BigInt, 8, Convert.ToInt32(id));
                    StringBuilder sql = new StringBuilder(); 
                    //---------核心代码，首先取得表中的ID任意取得某个房子的ID，根据ID向上遍历查询出根节点，根据根节点替换子表中的RelationHouseID
                    sql.Append(" WITH House(ID,ParentID) AS    ");
                    // The anchor row is the house that relation @ID points to. The SQL reads
                    // SR_ServiceRelation, so the relation row must still exist when this runs.
                    sql.Append(" (SELECT  ID,ParentID FROM CRM_HouseInfo WITH(NOLOCK)   WHERE ID = (SELECT HouseID FROM SR_ServiceRelation WHERE ID = @ID)  "); 
                    sql.Append(" UNION ALL ");
                    // Each recursive step joins on B.ParentID = A.ID, which selects the parent of
                    // the previous row, so the CTE walks upward from the house to its ancestors.
                    sql.Append(" SELECT  A.ID,A.ParentID FROM CRM_HouseInfo A WITH(NOLOCK)  join House b ON B.ParentID =A.ID ) ");
                    // The root is the ancestor whose ParentID is 0. For example, with house 30
                    // under 20 under 10 (ParentID 0), the CTE yields 30, 20 and 10, and the
                    // subtree under 30 gets RelationHouseID = 10.
                    sql.Append(" UPDATE dbo.CRM_HouseInfo SET RelationHouseID = ( SELECT ID FROM House  WHERE House.ParentID = 0) WHERE ID IN ");
                    sql.Append("  ( SELECT ID FROM  F_House_GetChildrenID( (SELECT HouseID FROM SR_ServiceRelation WHERE ID = @ID) ) ) ");

                     rtu = DataSource.Execute(sql.ToString(), parameters);
                     // Stops on the first failing ID and returns its code, so IDs after it are
                     // left unchanged.
                     if (rtu.Code < 0)
                     {
                         return rtu;
                     }
                }
            }
            return rtu;
        }


        /// <summary>
        /// Rejects the change when the old and new houses have different roots. Otherwise it
        /// rewrites the row, stamps UpdateUserID and UpdateDate from the current user and clock,
        /// and re-stamps the new house's subtree.
        /// </summary>
        public ReturnCode Update(ServiceRelationEntity serviceRelation)
        {
            ReturnCode rtu = new ReturnCode();
            int BeforeHouseID = 0;
            int AfterHouseID = 0;

            //根据原始HouseID查询出父节点 
            string sql = "SELECT ID FROM F_House_GetFatherID((SELECT HouseID FROM SR_ServiceRelation WHERE ID = " + serviceRelation.ID + ")) WHERE ParentID =0";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null,dt);
            // Rows[0] throws if no root row is returned, for example when the relation ID does not
            // exist.
            BeforeHouseID = Convert.ToInt32(dt.Rows[0][0]);

            //根据传入HouseID查询出父节点 
             sql = "SELECT ID FROM F_House_GetFatherID(@HouseID) WHERE ParentID =0";
             ParameterList houseParameters = new ParameterList();
             houseParameters.addParameter("@HouseID", SqlDbType.BigInt, 8, serviceRelation.HouseID);
             dt = new DataTable();
            DataSource.Query(sql, houseParameters,dt);
            // Same lookup for the incoming HouseID; again the first row is required.
            AfterHouseID = Convert.ToInt32(dt.Rows[0][0]);

            //原始和修改后的父节点的ID必须相同，因为修改负责人对应的房产只能是同一项目
            if (BeforeHouseID != AfterHouseID)
            {
                // -6 is the code this class returns when the two roots differ; no data has been
                // written at this point.
                rtu.Code = -6;
                rtu.Summary = "修改负责人的房产必须为同一项目的房产，为同一负责人添加新的管理房产，请新增！";
                return rtu;
            }

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, serviceRelation.ID);
            parameters.addParameter("@RelationUserID", SqlDbType.BigInt, 8, serviceRelation.RelationUserID);
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, serviceRelation.HouseID);
            parameters.addParameter("@HouseName", SqlDbType.VarChar, 500, serviceRelation.HouseName);
            parameters.addParameter("@Relation", SqlDbType.VarChar, 500, serviceRelation.Relation);
            parameters.addParameter("@ParamValue", SqlDbType.Int, 4, serviceRelation.ParamValue);
            parameters.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            parameters.addParameter("@UpdateDate", SqlDbType.DateTime, 8, DateTime.Now);
            parameters.addParameter("@BeginDate", SqlDbType.DateTime, 8, serviceRelation.BeginDate);
            // DateTime.MinValue, the default for an unset EndDate, is stored as DateTime.MaxValue,
            // so an open-ended relation never holds the minimum date.
            parameters.addParameter("@EndDate", SqlDbType.DateTime, 8, serviceRelation.EndDate == DateTime.MinValue ? DateTime.MaxValue : serviceRelation.EndDate);
            parameters.addParameter("@IsHistory", SqlDbType.Int, 4, serviceRelation.IsHistory);
            StringBuilder sql2 = new StringBuilder();
            sql2.AppendLine("Update SR_ServiceRelation set RelationUserID=@RelationUserID,HouseID=@HouseID,HouseName=@HouseName,Relation=@Relation,ParamValue=@ParamValue,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,IsHistory=@IsHistory,BeginDate = @BeginDate,EndDate = @EndDate ");
            sql2.AppendLine("where ID=@ID");
            rtu = DataSource.Execute(sql2.ToString(), parameters);
            if (rtu.Code > 0)
            {
                // Only the new house's subtree is re-stamped; houses under the previous HouseID
                // keep their RelationHouseID values from before.
                rtu = UpdateRelationHouse(Convert.ToInt32(serviceRelation.HouseID));
            }
            return rtu;
        }        
        /// <summary>
        /// Re-stamps each relation's house subtree with its root before deleting the rows. The
        /// order matters because UpdateRelationHouse(string) looks up the house through the
        /// relation row, which is gone after the delete.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rtu = new ReturnCode();
            rtu = UpdateRelationHouse(ids);
            if (rtu.Code < 0)
                return rtu;

            // ToIdList drops entries that do not parse as long, though UpdateRelationHouse above
            // would already have thrown on such entries.
            rtu = DataSource.Execute("Delete from SR_ServiceRelation where id in(" + ToIdList(ids) + ")", null);
            return rtu;
        }

        public ReturnCode Delete(long id)
        {
            return this.Delete(id.ToString());
        }        

        /// <summary>
        /// Get returns an empty table for an unknown id, in which case Rows[0] throws rather than
        /// returning null.
        /// </summary>
        public ServiceRelationEntity GetEntity(long id)
        {
            DataTable dt = this.Get(id);
            return this.ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 获取查询结果:
        /// </summary>
        public List<ServiceRelationEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // An empty HouseID is passed to the procedure when the caller does not filter by
            // house.
            return GetListByQuery(pageSize, currentPage, condition, "", orderby, out totalCount);
        }

        /// <summary>
        /// Maps one page of rows from the procedure to entities, in the order returned; totalCount
        /// comes from the procedure's second result set.
        /// </summary>
        public List<ServiceRelationEntity> GetListByQuery(int pageSize, int currentPage, string condition, string HouseID, string orderby, out int totalCount)
        {
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, HouseID, orderby, out totalCount);
            List<ServiceRelationEntity> list = new List<ServiceRelationEntity>();
            ServiceRelationEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Builds an INSERT from a Hashtable whose keys are column names and whose values become
        /// quoted strings. Field and value lists are filled in the same enumeration pass, so their
        /// positions match even though Hashtable order is unspecified. This path does not call
        /// UpdateRelationHouse.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator md = ht.GetEnumerator();
            StringBuilder item = new StringBuilder();
            StringBuilder strFieldList = new StringBuilder();
            StringBuilder strValueList = new StringBuilder();
            while (md.MoveNext())
            {
                // Column names are wrapped in brackets after removing spaces and doubling any
                // closing bracket.
                strFieldList.Append("[" + PublicFuction.CStrToSqlStr(md.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!md.Value.ToString().Equals(""))
                {
                    // Empty-string values become SQL NULL, and all other values are inserted as
                    // quoted text, leaving type conversion to the server.
                    strValueList.Append("'" + PublicFuction.CStrToSqlStr(md.Value.ToString()) + "',");
                }
                else
                {
                    strValueList.Append("Null,");
                }
            }
            if (strFieldList.Length > 0)
            {
                item.AppendLine("Insert into SR_ServiceRelation ");
                item.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the value list is trimmed
                // the same way.
                item.AppendLine(strFieldList.ToString().Substring(0, strFieldList.ToString().Length - 1));
                item.AppendLine(")");
                item.AppendLine("values");
                item.AppendLine("(");
                item.AppendLine(strValueList.ToString().Substring(0, strValueList.ToString().Length - 1));
                item.AppendLine(")");
                item.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rtu = DataSource.Query(item.ToString(), (ParameterList)null, dt);
            // Reads the SCOPE_IDENTITY result from the first row; Rows[0] throws if the query
            // produced no result row.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rtu;
        }

        /// <summary>
        /// 修改
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Builds an UPDATE from a Hashtable of column names to values, targeting a single row
            // by id. Unlike the entity Update, it does no root check and no RelationHouseID
            // stamping.
            StringBuilder item = new StringBuilder();
            IDictionaryEnumerator e2 = ht.GetEnumerator();
            item.AppendLine("Update SR_ServiceRelation Set");

            int index = 1;
            while (e2.MoveNext())
            {
                // index only serves as a first-item flag: the first pair is written without a
                // leading comma, and every later pair gets one.
                if (index > 1)
                {
                    item.Append(",");
                }
                else
                {
                    ++index;
                }
                item.Append("[" + e2.Key.ToString().Replace("]", "]]") + "]=");
                // A value that is empty after trimming is stored as NULL. Otherwise the untrimmed
                // value is written with single quotes doubled.
                if (!e2.Value.ToString().Trim().Equals(""))
                {
                    item.Append("'" + e2.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    item.Append("Null");
                }
            }

            string sqlPre = string.Empty;
            if (item.Length > 0)
            {
                item.AppendLine(" where ID=" + id);
            }

            ReturnCode rtu = DataSource.Execute(item.ToString(),null);
            return rtu;
        }

        /// <summary>
        /// 开启
        /// </summary>
        public ReturnCode UsingHistory(string IDs)
        {
            string sql = string.Empty;

            sql = " UPDATE SR_ServiceRelation SET " +
                    " IsHistory=0,EndDate =NULL" +
                    " WHERE ID IN (" + ToIdList(IDs) + ") ";

            ReturnCode rtu = DataSource.Execute(sql.ToString(), (ParameterList)null);
            if (rtu.Code > 0)
            {
                //根据业主关系父节点
                ServiceRelationEntity mod = new ServiceRelationEntity();
                // The loop splits the raw IDs string rather than the ToIdList output, so every
                // entry must name an existing relation or GetEntity throws.
                string[] aID = IDs.Split(',');
                foreach (string id in aID)
                {
                    mod = GetEntity(PublicFuction.CNullToInt64(id));

                    // rtu is overwritten on each pass without an early exit, so only the last
                    // call's code is returned.
                    rtu = UpdateRelationHouse(PublicFuction.CNullToInt(mod.HouseID));
                }
            }
            return rtu;
        }

        /// <summary>
        /// 转移到历史状态
        /// </summary>
        public ReturnCode TransferHistory(string ids)
        {
            ReturnCode rtu = new ReturnCode();

            DataTable dt = new DataTable();
            // ISNULL treats a NULL IsHistory as 0, so only rows explicitly marked 1 count as
            // already historical.
            string sql = "SELECT ISNULL(IsHistory,0) FROM dbo.SR_ServiceRelation WITH(nolock) WHERE ID IN ("+ToIdList(ids)+") AND ISNULL(IsHistory,0) = 1";
            rtu = DataSource.Query(sql, (ParameterList)null,dt);
            if (rtu.Code < 0)
                return rtu;

            if (dt.Rows.Count > 0)
            {
                rtu.Code = -1;
                rtu.Summary = "勾选项中已有历史状态数据！";
                return rtu;
            }

            // Must run before IsHistory is set, and its failure stops the call before any row is
            // flagged.
            rtu = UpdateRelationHouse(ids);
            if (rtu.Code < 0)
            {
                return rtu;
            }

            rtu = DataSource.Execute("UPDATE SR_ServiceRelation SET IsHistory = 1,EndDate = GETDATE() WHERE ID  in("+ToIdList(ids)+")",null);

            return rtu;
        }

        #region 通用方法
        /// <summary>
        /// Rebuilds a comma-separated list, keeping only entries that parse as long after trimming.
        /// For example, " 12, x,7" becomes "12,7". Null or empty input is returned unchanged.
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> list = new List<string>();
            foreach (string id in ids.Split(','))
            {
                long value;
                if (long.TryParse(id.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// Loads one relation by id, with the three user names joined from System_Users. The left
        /// joins keep the row when a user ID has no match, leaving that name NULL.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder item = new StringBuilder();
            item.AppendLine("select a.*,a1.UserName as RelationUserName,a7.UserName as CreateUserName,a9.UserName as UpdateUserName from SR_ServiceRelation a ");
            item.AppendLine("          left join System_Users a1 on a.RelationUserID=a1.UserID ");           
            item.AppendLine("          left join System_Users a7 on a.CreateUserID=a7.UserID ");
            item.AppendLine("          left join System_Users a9 on a.UpdateUserID=a9.UserID ");
            item.AppendLine("where a.Id=" + id);
            DataTable dtb = new DataTable();
            DataSource.Query(item.ToString(), null, dtb);
            return dtb;
        }

        /// <summary>
        /// DBNull.ToString() gives an empty string, so each nullable column is copied only when
        /// non-empty and otherwise keeps the entity's default. The row must contain the joined name
        /// columns, because the DataRow indexer throws on a missing column.
        /// </summary>
        private ServiceRelationEntity ConvertEntity(DataRow dr)
        {
            ServiceRelationEntity model = new ServiceRelationEntity();
            if (dr["ID"].ToString() != "")
            {
                model.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["RelationUserID"].ToString() != "")
            {
                model.RelationUserID = Int64.Parse(dr["RelationUserID"].ToString());
            }
            model.RelationUserName = dr["RelationUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                // HouseID is kept as text, while the other ID columns are parsed to Int64.
                model.HouseID = dr["HouseID"].ToString();
            }
            model.HouseName = dr["HouseName"].ToString();
            model.Relation = dr["Relation"].ToString();
            if (dr["ParamValue"].ToString() != "")
            {
                model.ParamValue = int.Parse(dr["ParamValue"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                model.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            model.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                model.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                model.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            model.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                model.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["IsHistory"].ToString() != "")
            {
                model.IsHistory = int.Parse(dr["IsHistory"].ToString());
            }
            if (dr["BeginDate"].ToString() != "")
            {
                model.BeginDate = DateTime.Parse(dr["BeginDate"].ToString());
            }
            if (dr["EndDate"].ToString() != "")
            {
                model.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            }
            return model;
        }

        /// <summary>
        /// 获取查询结果
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string HouseID, string orderby, out int totalCount)
        {
            // currentPage is passed as @PageIndex; paging and the meaning of @Condition and
            // @OrderBy are handled inside the procedure.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@HouseID", SqlDbType.NVarChar, 0, HouseID);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rtu = DataSource.RunProc("SR_ServiceRelation_GetByQuery", paramList, ds);
            // The procedure must return two result sets: table 0 holds the page rows, and the
            // first cell of table 1 holds the total count.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount;
            // Same query with the total count discarded.
            return GetByQuery(pageSize, currentPage, condition, "", orderby, out totalCount);
        }

        private int GetByQueryCount(string condition)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rtu = DataSource.RunProc("SR_ServiceRelation_GetByQueryCount", paramList, ds);
            // The count is read from the first cell of the procedure's first result set.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
