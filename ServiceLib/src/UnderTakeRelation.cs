/*
 * Reads and writes rows of the UnderTake_PushRelation table through DataSource, which takes SQL
 * text with a ParameterList or runs a stored procedure into a DataSet. Inserts and updates each
 * come in two forms: one binds every column from an UnderTakeRelationEntity, and the other builds
 * the column list from a Hashtable of column name to value, sending blank values as SQL NULL.
 * Reads go through private helpers that return DataTables, and ConvertEntity turns each row into
 * an entity for both GetEntity and GetListByQuery. Paging and filtering are done by a stored
 * procedure that returns the page in its first table and the total count in its second.
 */
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ServiceLib
{
    /// <summary>
    /// 干部关系员工作业务逻辑类
    /// </summary>
    public class UnderTakeRelation
    {
        /// <summary>
        /// 新增干部关系记录
        /// </summary>
        /// <param name="serviceRelation">新增的干部关系对象</param>
        /// <returns></returns>
        public ReturnCode Insert(UnderTakeRelationEntity serviceRelation)
        {
            // All twelve columns come from the entity, so the caller must fill CreateUserID,
            // CreateDate, UpdateUserID and UpdateDate itself; Update, by contrast, stamps the
            // update fields on its own.
            ParameterList paras = new ParameterList();
            paras.addParameter("@HouseID", SqlDbType.BigInt, 8, serviceRelation.HouseID);
            paras.addParameter("@HouseName", SqlDbType.VarChar, 500, serviceRelation.HouseName);
            paras.addParameter("@AreaUserID", SqlDbType.VarChar, 500, serviceRelation.AreaUserID);
            paras.addParameter("@LeaderUserID", SqlDbType.VarChar, 500, serviceRelation.LeaderUserID);
            paras.addParameter("@ManagerUserID", SqlDbType.VarChar, 500, serviceRelation.ManagerUserID);
            paras.addParameter("@AreaUserName", SqlDbType.VarChar, 500, serviceRelation.AreaUserName);
            paras.addParameter("@LeaderUserName", SqlDbType.VarChar, 500, serviceRelation.LeaderUserName);
            paras.addParameter("@ManagerUserName", SqlDbType.VarChar, 500, serviceRelation.ManagerUserName);
            paras.addParameter("@CreateUserID", SqlDbType.BigInt, 8, serviceRelation.CreateUserID);
            paras.addParameter("@CreateDate", SqlDbType.DateTime, 8, serviceRelation.CreateDate);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, serviceRelation.UpdateUserID);
            paras.addParameter("@UpdateDate", SqlDbType.DateTime, 8, serviceRelation.UpdateDate);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  UnderTake_PushRelation(HouseID,HouseName,AreaUserID,LeaderUserID,ManagerUserID,CreateUserID,CreateDate,UpdateUserID,UpdateDate,AreaUserName,LeaderUserName,ManagerUserName)");
            strSql.AppendLine("     values(@HouseID,@HouseName,@AreaUserID,@LeaderUserID,@ManagerUserID,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate,@AreaUserName,@LeaderUserName,@ManagerUserName)");
            // SCOPE_IDENTITY returns the new row's identity into dt, but this overload returns
            // only the ReturnCode, so the new id is available only from the Hashtable overload.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();

            ReturnCode code = DataSource.Query(strSql.ToString(), paras, dt);
            return code;
        }
        /// <summary>
        /// 更新干部关系记录
        /// </summary>
        /// <param name="serviceRelation">要更新的干部关系对象</param>
        /// <returns></returns>
        public ReturnCode Update(UnderTakeRelationEntity serviceRelation)
        {
            ReturnCode code = new ReturnCode();
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.BigInt, 8, serviceRelation.ID);
            paras.addParameter("@HouseID", SqlDbType.BigInt, 8, serviceRelation.HouseID);
            paras.addParameter("@HouseName", SqlDbType.VarChar, 500, serviceRelation.HouseName);
            paras.addParameter("@AreaUserID", SqlDbType.VarChar, 500, serviceRelation.AreaUserID);
            paras.addParameter("@LeaderUserID", SqlDbType.VarChar, 500, serviceRelation.LeaderUserID);
            paras.addParameter("@ManagerUserID", SqlDbType.VarChar, 500, serviceRelation.ManagerUserID);
            paras.addParameter("@AreaUserName", SqlDbType.VarChar, 500, serviceRelation.AreaUserName);
            paras.addParameter("@LeaderUserName", SqlDbType.VarChar, 500, serviceRelation.LeaderUserName);
            paras.addParameter("@ManagerUserName", SqlDbType.VarChar, 500, serviceRelation.ManagerUserName);
           
            // The update stamp comes from SystemUsers.UserID and the current time, not from the
            // entity, and the Create columns are absent from the SET list, so they keep their
            // stored values.
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            paras.addParameter("@UpdateDate", SqlDbType.DateTime, 8, DateTime.Now);
           
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update UnderTake_PushRelation set HouseID=@HouseID,HouseName=@HouseName,AreaUserID=@AreaUserID,LeaderUserID=@LeaderUserID,ManagerUserID=@ManagerUserID,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate,AreaUserName=@AreaUserName,LeaderUserName=@LeaderUserName,ManagerUserName=@ManagerUserName ");
            strSql.AppendLine("where ID=@ID");
            code = DataSource.Execute(strSql.ToString(), paras);
            return code;
        }

        /// <summary>
        /// 删除干部关系记录
        /// </summary>
        /// <param name="ids">要删除的干部关系ID</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode code = new ReturnCode();

            // Only parts that parse as long reach the SQL, after trimming spaces and single
            // quotes; for example "3, '7',x" splits into "3", " '7'" and "x", the first two become
            // 3 and 7, "x" is dropped, and the list reads "3,7".
            StringBuilder idList = new StringBuilder();
            if (ids != null)
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim(' ', '\''), out value))
                    {
                        if (idList.Length > 0)
                        {
                            idList.Append(",");
                        }
                        idList.Append(value);
                    }
                }
            }

            // Because idList holds only formatted long values and commas, the concatenated IN list
            // carries no caller text.
            code = DataSource.Execute("Delete from UnderTake_PushRelation where id in(" + idList.ToString() + ")", null);

            return code;
        }


        /// <summary>
        /// 删除干部关系记录
        /// </summary>
        /// <param name="id">要删除的干部关系ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Going through the string overload turns the single id into a one-item list, so both
            // overloads run the same delete.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 获取干部关系对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UnderTakeRelationEntity GetEntity(long id)
        { 
            DataTable dt = Get(id);
            
            // When no row has this id the table is empty and indexing Rows[0] throws, so callers
            // must pass an existing id.
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 分页查询，输出对象集合
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<UnderTakeRelationEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby,string HouseID, out int totalCount)
        {
            // totalCount is the stored procedure's overall match count, not the length of this
            // page; the list keeps the row order the procedure returned.
            DataTable dt = GetByQuery(pageSize, currentPage, condition,orderby,HouseID, out totalCount);
            List<UnderTakeRelationEntity> result = new List<UnderTakeRelationEntity>();
            UnderTakeRelationEntity ServiceEntity;

            foreach (DataRow dr in dt.Rows)
            {
                ServiceEntity = ConvertEntity(dr);
                result.Add(ServiceEntity);
            }
            return result;
        }

        public ReturnCode Insert(Hashtable ht, out long id)
        {

            // Each key is a column name and each value is converted with ToString, so values must
            // not be null; field and value lists are built in the same pass, which keeps them
            // aligned whatever order the Hashtable enumerates in.
            IDictionaryEnumerator ObjIdentifier = ht.GetEnumerator();

            StringBuilder strSql = new StringBuilder();
            StringBuilder strfield = new StringBuilder();

            StringBuilder strValues = new StringBuilder();

            ParameterList paras = new ParameterList();
            int index = 0;

            while (ObjIdentifier.MoveNext())
            {

                // Spaces are removed and ']' is doubled so the name stays inside its brackets; a
                // key "My]Col" becomes "[My]]Col]".
                strfield.Append("[" + PublicFuction.CStrToSqlStr(ObjIdentifier.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");

                // An empty string becomes a literal Null with no parameter, so parameter numbers
                // count only non-empty values: values "a", "", "b" give @Value0, Null, @Value1.
                if (!ObjIdentifier.Value.ToString().Equals(""))
                {
                    string value = ObjIdentifier.Value.ToString();
                    string paraName = "@Value" + index++;
                    // The declared NVarChar size equals the value's own length.
                    paras.addParameter(paraName, SqlDbType.NVarChar, value.Length, value);
                    strValues.Append(paraName + ",");
                }
                else
                {

                    strValues.Append("Null,");
                }
            }
            if (strfield.Length > 0)
            {

                strSql.AppendLine("Insert into UnderTake_PushRelation ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the value list below is
                // trimmed the same way.
                strSql.AppendLine(strfield.ToString().Substring(0, strfield.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(strSql.ToString(), paras, dt);
            // The first cell of the result holds the identity selected by SCOPE_IDENTITY after the
            // insert.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return code;
        }
        /// <summary>
        /// 指定字段名更新
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {


            // Builds "Update ... Set [col]=@ValueN, ..." from the Hashtable; unlike the Insert
            // overload, the key only has ']' doubled and keeps its spaces.
            StringBuilder strSql = new StringBuilder();

            IDictionaryEnumerator ObjIdentifier = ht.GetEnumerator();

            strSql.AppendLine("Update UnderTake_PushRelation Set");

            ParameterList paras = new ParameterList();
            int index = 0;

            // ilen works as a first-item flag: the first pair gets no comma and every later pair
            // is preceded by one.
            int ilen = 1;

            while (ObjIdentifier.MoveNext())
            {

                if (ilen > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    ilen++;
                }

                strSql.Append("[" + ObjIdentifier.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed before the blank test, so a whitespace-only value such as "
                // " is stored as Null, while non-blank values are still sent untrimmed.
                if (!ObjIdentifier.Value.ToString().Trim().Equals(""))
                {
                    string value = ObjIdentifier.Value.ToString();
                    string paraName = "@Value" + index++;
                    paras.addParameter(paraName, SqlDbType.NVarChar, value.Length, value);
                    strSql.Append(paraName);
                }
                else
                {
                    strSql.Append("Null");
                }
            }

            string strWhere = string.Empty;
            // strSql always starts with the UPDATE text, so this branch always runs; id is a long,
            // so the concatenated WHERE clause holds only digits and limits the update to that one
            // row.
            if (strSql.Length > 0)
            {

                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode code = DataSource.Execute(strSql.ToString(), paras);

            return code;

        }
        #region 私有函数

        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // System_Users is joined twice, once on the creator and once on the updater, to supply
            // CreateUserName and UpdateUserName; left joins keep the relation row when a user is
            // missing, leaving that name null.
            strSql.AppendLine("select a.*, AreaUserName, LeaderUserName ManagerUserName,a7.UserName as CreateUserName,a9.UserName as UpdateUserName from UnderTake_PushRelation a ");
            strSql.AppendLine("          left join System_Users a7 on a.CreateUserID=a7.UserID ");
            strSql.AppendLine("          left join System_Users a9 on a.UpdateUserID=a9.UserID ");
            strSql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        private UnderTakeRelationEntity ConvertEntity(DataRow dr)
        {
            UnderTakeRelationEntity entity = new UnderTakeRelationEntity();
            // Null columns turn into "" through ToString, so each blank test leaves the entity's
            // default value in place; every column read here must exist in the row, or the DataRow
            // indexer throws.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID = dr["HouseID"].ToString();
            }
            entity.HouseName = dr["HouseName"].ToString();
            if (dr["AreaUserID"].ToString() != "")
            {
                entity.AreaUserID = dr["AreaUserID"].ToString();
            }
            entity.AreaUserName = dr["AreaUserName"].ToString();
            if (dr["LeaderUserID"].ToString() != "")
            {
                entity.LeaderUserID = dr["LeaderUserID"].ToString();
            }
            entity.LeaderUserName = dr["LeaderUserName"].ToString();

            if (dr["ManagerUserID"].ToString() != "")
            {
                entity.ManagerUserID = dr["ManagerUserID"].ToString();
            }
            entity.ManagerUserName = dr["ManagerUserName"].ToString();
            
            if (dr["CreateDate"].ToString() != "")
            {
                // Dates make a round trip through their string form, parsed back with
                // DateTime.Parse under the current culture.
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                // UpdateUserID is parsed with long.Parse, so the column must hold an integer
                // whenever it is non-blank.
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            return entity;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,string HouseID, out int totalCount)
        {
            ParameterList paras = new ParameterList();
            // Paging, filtering and ordering all happen inside the stored procedure; this method
            // only passes the values through as parameters.
            paras.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paras.addParameter("@HouseID", SqlDbType.NVarChar,8, HouseID);
            paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);



            /*输出.............................*/
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_UnderTake_UnderTakeRelation_GetByQuery", paras, ds);
            // The procedure must return a second result table whose first cell is the total match
            // count; the page rows come from the first table.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition,string HouseID, string orderby)
        {
            int totalCount = 0;
            // The parameter order differs from the overload it calls, with HouseID before orderby
            // here, so the two are swapped when forwarding and the count is discarded.
            return GetByQuery(pageSize, currentPage, condition, orderby,HouseID, out totalCount);
        }

        private int GetByQueryCount(string condition)
        {
            ParameterList paras = new ParameterList();

            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            /*输出.............................*/
            DataSet ds = new DataSet();
            // This procedure takes only the condition and returns the count in the first cell of
            // its first table.
            ReturnCode code = DataSource.RunProc("Wygl_UnderTake_UnderTakeRelation_GetByQueryCount", paras, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
