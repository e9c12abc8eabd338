/*
 * Reads and writes house records in the Wygl_Build_Build table and maps them to BuildHouseEntity
 * objects. Writes come in two forms: entity-based Insert and Update with typed parameters, and
 * Hashtable-based Insert and Update that turn keys into bracketed column names and values into
 * quoted literals. Reads go through Get, one row joined to System_Users for the incumbent's name,
 * or through the paged procedure Wygl_Build_Build_GetByQuery, and both kinds of row pass through
 * ConvertEntity. The Hashtable Insert also uses the session's UserID to attach that user's
 * System_File rows to the new record's FileID.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Build
{
    /// <summary>
    /// 房屋类
    /// </summary>
    public class BuildHouse
    {

        #region 基本操作

        /// <summary>
        /// 插入
        /// </summary>
        public ReturnCode Insert(BuildHouseEntity buildHouse, out long id)
        {
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@ClassID", SqlDbType.BigInt, 8, buildHouse.ClassID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, buildHouse.HouseID);
            paramList.addParameter("@BuildID", SqlDbType.VarChar, 255, buildHouse.BuildID);
            paramList.addParameter("@BuildName", SqlDbType.VarChar, 255, buildHouse.BuildName);
            paramList.addParameter("@Location", SqlDbType.VarChar, 255, buildHouse.Location);
            paramList.addParameter("@IncumbentID", SqlDbType.BigInt, 8, buildHouse.IncumbentID);
            paramList.addParameter("@HouseArea", SqlDbType.VarChar, 255, buildHouse.HouseArea);
            paramList.addParameter("@FileID", SqlDbType.BigInt, 8, buildHouse.FileID);
            paramList.addParameter("@Remark", SqlDbType.VarChar, 255, buildHouse.Remark);
            paramList.addParameter("@Amount", SqlDbType.Int, 8, buildHouse.Amount);

            StringBuilder strSql = new StringBuilder();
            // BuildType is written as the literal 2, so every row inserted through this method
            // gets that type whatever the entity holds.
            strSql.AppendLine("Insert into  Wygl_Build_Build(ClassID,HouseID,BuildID,BuildName,Location,IncumbentID,HouseArea,FileID,Remark,Amount,BuildType)");
            strSql.AppendLine("     values(@ClassID,@HouseID,@BuildID,@BuildName,@Location,@IncumbentID,@HouseArea,@FileID,@Remark,@Amount,2)");
            // SCOPE_IDENTITY returns the identity created by this insert in the same scope, which
            // becomes the out id.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dtTmp = new DataTable();
            ReturnCode result = DataSource.Query(strSql.ToString(), paramList, dtTmp);
            // If no row comes back, id is set to 0 while the ReturnCode is still passed through.
            if (dtTmp.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dtTmp.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return result;
        }

        /// <summary>
        /// 修改
        /// </summary>
        public ReturnCode Update(BuildHouseEntity buildHouse)
        {
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@ID", SqlDbType.BigInt, 8, buildHouse.ID);
            paramList.addParameter("@ClassID", SqlDbType.BigInt, 8, buildHouse.ClassID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, buildHouse.HouseID);
            paramList.addParameter("@BuildID", SqlDbType.VarChar, 255, buildHouse.BuildID);
            paramList.addParameter("@BuildName", SqlDbType.VarChar, 255, buildHouse.BuildName);
            paramList.addParameter("@Location", SqlDbType.VarChar, 255, buildHouse.Location);
            paramList.addParameter("@IncumbentID", SqlDbType.BigInt, 8, buildHouse.IncumbentID);
            paramList.addParameter("@HouseArea", SqlDbType.VarChar, 255, buildHouse.HouseArea);
            paramList.addParameter("@FileID", SqlDbType.BigInt, 8, buildHouse.FileID);
            paramList.addParameter("@Remark", SqlDbType.VarChar, 255, buildHouse.Remark);
            paramList.addParameter("@Amount", SqlDbType.Int, 8, buildHouse.Amount);

            StringBuilder strSql = new StringBuilder();
            // Every listed column is overwritten, so an entity field left at its default (0 or
            // null) replaces the stored value; BuildType is not touched.
            strSql.AppendLine("Update Wygl_Build_Build set ClassID=@ClassID,HouseID=@HouseID,BuildID=@BuildID,BuildName=@BuildName,Location=@Location,IncumbentID=@IncumbentID,HouseArea=@HouseArea,FileID=@FileID,Remark=@Remark,Amount=@Amount");
            strSql.AppendLine("where ID=@ID");
            ReturnCode result = DataSource.Execute(strSql.ToString(), paramList);
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode result = new ReturnCode();
            StringBuilder idList = new StringBuilder();
            // Each part is trimmed of spaces and kept only if it parses as a long, e.g. "3, 4,x"
            // gives "3,4"; unlike findItemByIDs, quoted parts such as "'3'" are dropped.
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    if (idList.Length > 0)
                    {
                        idList.Append(",");
                    }
                    idList.Append(value);
                }
            }
            result = DataSource.Execute("Delete from Wygl_Build_Build where id in(" + idList.ToString() + ")", null);
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ReturnCode Delete(long id)
        {
            // Formats the ID as text and reuses the string overload's parsing.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 获取实体，带默认值
        /// </summary>
        public BuildHouseEntity GetEntity(long id)
        {
            // Returns null when no row has that ID, so callers must check before use.
            DataTable dataBase = Get(id);
            if (dataBase.Rows.Count == 0)
            {
                return null;
            }
            return ConvertEntity(dataBase.Rows[0]);
        }

        #region 自定义查询

        /// <summary>
        /// 自定义查询
        /// </summary>
        public List<BuildHouseEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes straight from the procedure's second result set, while the rows
            // come from its first.
            DataTable dtTmp = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            List<BuildHouseEntity> listTmp = new List<BuildHouseEntity>();

            BuildHouseEntity entityTmp;
            foreach (DataRow dr in dtTmp.Rows)
            {
                entityTmp = ConvertEntity(dr);
                listTmp.Add(entityTmp);
            }

            return listTmp;
        }
        #endregion
        #endregion

        /// <summary>
        /// Columns and values are appended in the same enumeration pass, so they stay aligned even
        /// though Hashtable order is not fixed. Each key is passed through CStrToSqlStr, has spaces
        /// removed and "]" doubled, and is bracketed; an empty value becomes Null, and any other
        /// value is quoted after CStrToSqlStr.
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbColumn = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                sbColumn.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            if (sbColumn.Length > 0)
            {
                sbSql.AppendLine("Insert into Wygl_Build_Build ");
                sbSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop, in both the column list and
                // the value list.
                sbSql.AppendLine(sbColumn.ToString().Substring(0, sbColumn.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");

                // These steps must follow the insert directly: SCOPE_IDENTITY gives the new ID,
                // its FileID is read, and System_File rows created by the session user with FileID
                // <= 0 are pointed at it.
                sbSql.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                sbSql.AppendLine("select @ID= SCOPE_IDENTITY()");
                // The session's UserID is placed into the SQL text, so a session without it makes
                // ToString throw before any SQL runs.
                sbSql.AppendLine("select @UserID=" + HttpContext.Current.Session["UserID"].ToString() + ",@FileID=FileID from Wygl_Build_Build  where ID=@ID");
                sbSql.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");

                // The final select returns the new ID as the first cell, which is read into id
                // below.
                sbSql.AppendLine("select @ID");
            }

            DataTable dtTmp = new DataTable();
            ReturnCode result = DataSource.Query(sbSql.ToString(), null, dtTmp);
            id = PublicFuction.CNullToInt64(dtTmp.Rows[0][0]);
            return result;
        }

        /// <summary>
        /// Builds "Update ... Set [key]='value',..." from the Hashtable; icou only ensures that no
        /// comma comes before the first pair.
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            sbSql.AppendLine("Update Wygl_Build_Build Set");
            int icou = 1;
            while (myEnumerator.MoveNext())
            {
                if (icou > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    icou++;
                }
                // Only "]" is doubled in the key here; spaces are not removed and CStrToSqlStr is
                // not applied, unlike the Hashtable Insert.
                sbSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // The emptiness test uses the trimmed value, so a whitespace-only value becomes
                // Null, but a non-empty value is written untrimmed with single quotes doubled.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            string sWhere = string.Empty;
            // sbSql always holds the Update header at this point, so the where clause is always
            // appended.
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode result = DataSource.Execute(sbSql.ToString(), null);
            return result;
        }

        #region 自定义函数


        /// <summary>
        /// 获取数据
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // with(nolock) reads without taking shared locks; the left join keeps a house with no
            // matching user, leaving IncumbentUserName null.
            strSql.AppendLine("select a.*,a6.UserName as IncumbentUserName from Wygl_Build_Build a with(nolock) ");
            strSql.AppendLine("          left join System_Users a6 with(nolock) on a.IncumbentID=a6.UserID ");

            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 数据行转换成实体
        /// </summary>
        private BuildHouseEntity ConvertEntity(DataRow dr)
        {
            // DBNull.ToString() yields "", so null numeric columns are skipped and keep their
            // default 0, and null text columns become "". The row must contain every column read
            // here, including IncumbentUserName, or the indexer throws.
            BuildHouseEntity buildHouseEntity = new BuildHouseEntity();

            if (dr["ID"].ToString() != "")
            {
                buildHouseEntity.ID = long.Parse(dr["ID"].ToString());
            }

            if (dr["ClassID"].ToString() != "")
            {
                buildHouseEntity.ClassID = long.Parse(dr["ClassID"].ToString());
            }

            if (dr["HouseID"].ToString() != "")
            {
                buildHouseEntity.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["Amount"].ToString() != "")
            {
                buildHouseEntity.Amount = int.Parse(dr["Amount"].ToString());
            }

            buildHouseEntity.BuildID = dr["BuildID"].ToString();
            buildHouseEntity.BuildName = dr["BuildName"].ToString();
            buildHouseEntity.Location = dr["Location"].ToString();

            if (dr["IncumbentID"].ToString() != "")
            {
                buildHouseEntity.IncumbentID = long.Parse(dr["IncumbentID"].ToString());
            }
            buildHouseEntity.IncumbentUserName = dr["IncumbentUserName"].ToString();
            buildHouseEntity.HouseArea = dr["HouseArea"].ToString();

            if (dr["FileID"].ToString() != "")
            {
                buildHouseEntity.FileID = long.Parse(dr["FileID"].ToString());
            }
            buildHouseEntity.Remark = dr["Remark"].ToString();

            return buildHouseEntity;
        }

        /// <summary>
        /// 根据查询条件获取数据，返回分页
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();

            // The paging, the filtering by the condition text and the sorting are all done inside
            // the stored procedure.
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet dstTmp = new DataSet();
            ReturnCode result = DataSource.RunProc("Wygl_Build_Build_GetByQuery", paramList, dstTmp);

            // The procedure must return two result sets: rows in the first and the total count in
            // the first cell of the second.
            totalCount = PublicFuction.CNullToInt(dstTmp.Tables[1].Rows[0][0]);

            return dstTmp.Tables[0];
        }

        /// <summary>
        /// 根据查询条件获取数据，返回分页
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Same paged query when the caller does not need the total.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 根据查询条件获取数据
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList paramList = new ParameterList();

            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet dstTmp = new DataSet();
            ReturnCode result = DataSource.RunProc("Wygl_Build_Build_GetByQueryCount", paramList, dstTmp);

            // The count is the first cell of the procedure's first result set.
            return PublicFuction.CNullToInt(dstTmp.Tables[0].Rows[0][0]);
        }
        #endregion
    }
}
