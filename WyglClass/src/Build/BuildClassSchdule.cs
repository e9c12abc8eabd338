/*
 * Holds and persists inspection schedule rows in Wygl_Build_BuildClassSchdule.
 * BuildClassSchduleEntity carries one row plus display names from joined tables. BuildClassSchdule
 * writes rows in two ways: from an entity through typed parameters, or from a Hashtable of column
 * names and values turned into literal SQL. It reads rows either by ID or one page at a time
 * through a stored procedure, and maps each DataRow with ConvertEntity. IsExistsName checks a
 * schedule name against other rows with the same house, and Delete passes a comma-joined ID list
 * to a stored procedure whose first result cell becomes the message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Build
{
    /// <summary>
    /// One schedule row. BuildClassName, TypeIDName, ClassIDName and HouseName are display values
    /// that ConvertEntity copies from query columns.
    /// </summary>
    public class BuildClassSchduleEntity
    {
        public BuildClassSchduleEntity()
        { }

        /// <summary>
        /// Sets the stored columns and CreateUserName. BuildClassName, TypeIDName, ClassIDName and
        /// HouseName stay null.
        /// </summary>
        public BuildClassSchduleEntity(long iD, long buildClassID, string schduleName, string typeID, byte classID, string comment, long houseID, int isUsed, string createUserName)
        {
            _ID = iD;
            _BuildClassID = buildClassID;
            _SchduleName = schduleName;
            _TypeID = typeID;
            _ClassID = classID;
            _Comment = comment;
            _IsUsed = isUsed;
            _HouseID = houseID;
            _CreateUserName = createUserName;
        }
        /// <summary>
        /// BuildClassName
        /// </summary>
        private string _BuildClassName;
        public string BuildClassName
        {
            get { return this._BuildClassName; }
            set { this._BuildClassName = value; }
        }

        /// <summary>
        /// TypeIDName
        /// </summary>
        private string _TypeIDName;
        public string TypeIDName
        {
            get { return this._TypeIDName; }
            set { this._TypeIDName = value; }
        }

        /// <summary>
        /// ClassIDName
        /// </summary>
        private string _ClassIDName;
        public string ClassIDName
        {
            get { return this._ClassIDName; }
            set { this._ClassIDName = value; }
        }
        /// <summary>
        /// 操作人
        /// </summary>
        private string _CreateUserName;
        public string CreateUserName
        {
            get { return this._CreateUserName; }
            set { this._CreateUserName = value; }
        }

        /// <summary>
        /// ID
        /// </summary>		
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// BuildClassID
        /// </summary>		
        private long _BuildClassID;
        public long BuildClassID
        {
            get { return _BuildClassID; }
            set { _BuildClassID = value; }
        }
        /// <summary>
        /// SchduleName
        /// </summary>		
        private string _SchduleName;
        public string SchduleName
        {
            get { return _SchduleName; }
            set { _SchduleName = value; }
        }
        /// <summary>
        /// TypeID
        /// </summary>		
        private string _TypeID;
        /// <summary>
        /// Held as text, not a number. The typed Insert and Update send it as VarChar with size 10.
        /// </summary>
        public string TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }
        /// <summary>
        /// ClassID
        /// </summary>		
        private byte _ClassID;
        /// <summary>
        /// A byte, sent as TinyInt and read back with byte.Parse, so its range is 0 to 255.
        /// </summary>
        public byte ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }
        /// <summary>
        /// Comment
        /// </summary>		
        private string _Comment;
        public string Comment
        {
            get { return _Comment; }
            set { _Comment = value; }
        }
        /// <summary>
        /// IsUsed
        /// </summary>		
        private int _IsUsed;
        /// <summary>
        /// Held as an int but sent as TinyInt and read back with byte.Parse, so only values from 0
        /// to 255 survive a write and a read.
        /// </summary>
        public int IsUsed
        {
            get { return _IsUsed; }
            set { _IsUsed = value; }
        }
        /// <summary>
        /// HouseID
        /// </summary>        
        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }
        private string _HouseName;
        public string HouseName
        {
            get { return this._HouseName; }
            set { this._HouseName = value; }
        }

    }

    public class BuildClassSchdule
    {

        #region demo insert
        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="BuildClassSchdule"></param>
        public ReturnCode Insert(BuildClassSchduleEntity buildClassSchdule, out long id)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@BuildClassID", SqlDbType.BigInt, 8, buildClassSchdule.BuildClassID);
            parameterList.addParameter("@SchduleName", SqlDbType.NVarChar, 255, buildClassSchdule.SchduleName);
            parameterList.addParameter("@TypeID", SqlDbType.VarChar, 10, buildClassSchdule.TypeID);
            parameterList.addParameter("@ClassID", SqlDbType.TinyInt, 1, buildClassSchdule.ClassID);
            parameterList.addParameter("@IsUsed", SqlDbType.TinyInt, 1, buildClassSchdule.IsUsed);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, buildClassSchdule.HouseID);
            parameterList.addParameter("@Comment", SqlDbType.NVarChar, 800, buildClassSchdule.Comment);
            parameterList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  Wygl_Build_BuildClassSchdule(BuildClassID,SchduleName,TypeID,ClassID,Comment,IsUsed,HouseID,CreateUserID)");
            sb.AppendLine("     values(@BuildClassID,@SchduleName,@TypeID,@ClassID,@Comment,@IsUsed,@HouseID,@CreateUserID)");
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.Query(sb.ToString(), parameterList, dt);
            if (dt.Rows.Count > 0)
            {
                // SCOPE_IDENTITY yields a numeric value, so it is converted to a long with
                // CNullToInt64.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return ret;
        }
        /// <summary>
        /// 修改实体
        /// </summary>
        /// <param name="BuildClassSchdule"></param>
        public ReturnCode Update(BuildClassSchduleEntity buildClassSchdule)
        {
            ParameterList parameterList = new ParameterList();

            parameterList.addParameter("@ID", SqlDbType.BigInt, 8, buildClassSchdule.ID);
            parameterList.addParameter("@BuildClassID", SqlDbType.BigInt, 8, buildClassSchdule.BuildClassID);
            parameterList.addParameter("@SchduleName", SqlDbType.NVarChar, 255, buildClassSchdule.SchduleName);
            parameterList.addParameter("@TypeID", SqlDbType.VarChar, 10, buildClassSchdule.TypeID);
            parameterList.addParameter("@ClassID", SqlDbType.TinyInt, 1, buildClassSchdule.ClassID);
            parameterList.addParameter("@Comment", SqlDbType.NVarChar, 800, buildClassSchdule.Comment);
            parameterList.addParameter("@IsUsed", SqlDbType.TinyInt, 1, buildClassSchdule.IsUsed);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 8, buildClassSchdule.HouseID);


            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update Wygl_Build_BuildClassSchdule set BuildClassID=@BuildClassID,SchduleName=@SchduleName,TypeID=@TypeID,ClassID=@ClassID,Comment=@Comment,IsUsed=@IsUsed,HouseID=@HouseID");
            sb.AppendLine("where ID=@ID");
            ReturnCode ret = DataSource.Execute(sb.ToString(), parameterList);
            return ret;
        }
        public ReturnCode Delete(string ids)
        {
            ParameterList parameterList = new ParameterList();
            string ErrMsg = "";
            parameterList.addParameter("@IDs", SqlDbType.NVarChar, 4000, ids);
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50, ErrMsg);

            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Wygl_Build_BuildClassSchdule_Delete", parameterList, ds);

            ret.Message = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
            return ret;
        }
        /// <summary>
        /// Turns the number into a one-element list, so Delete(7) follows the same path as
        /// Delete("7").
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }
        /// <summary>
        /// 实体对象
        /// </summary>
        /// <param name="id"></param>
        public BuildClassSchduleEntity GetEntity(long id)
        {

            DataTable dataTable = Get(id);
            return ConvertEntity(dataTable.Rows[0]);
        }

        /// <summary>
        /// 实体集合
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<BuildClassSchduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            DataTable dataTable = this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<BuildClassSchduleEntity> list = new List<BuildClassSchduleEntity>();
            BuildClassSchduleEntity entity;
            foreach (DataRow dr in dataTable.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht">
        /// string columns = "ID,BuildClassID,SchduleName,TypeID,ClassID,Comment,IsUsed";
        /// </param>
        /// <param name="id"></param>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator dice = ht.GetEnumerator();
            StringBuilder sql = new StringBuilder();
            StringBuilder columns = new StringBuilder();
            StringBuilder values = new StringBuilder();
            while (dice.MoveNext())
            {
                columns.Append("[" + PublicFuction.CStrToSqlStr(dice.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!dice.Value.ToString().Equals(""))
                {
                    values.Append("'" + PublicFuction.CStrToSqlStr(dice.Value.ToString()) + "',");
                }
                else
                {
                    values.Append("Null,");
                }
            }
            // An empty Hashtable leaves sql empty, and that empty text is still passed to
            // DataSource.Query.
            if (columns.Length > 0)
            {
                sql.AppendLine("Insert into " + "Wygl_Build_BuildClassSchdule ");
                sql.AppendLine("(");
                // Substring drops the trailing comma that the loop leaves after the last column;
                // the values list is trimmed the same way below.
                sql.AppendLine(columns.ToString().Substring(0, columns.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("values");
                sql.AppendLine("(");
                sql.AppendLine(values.ToString().Substring(0, values.ToString().Length - 1));
                sql.AppendLine(")");
                sql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.Query(sql.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return ret;
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sql = new StringBuilder();
            System.Collections.IDictionaryEnumerator dice = ht.GetEnumerator();
            sql.AppendLine("Update Wygl_Build_BuildClassSchdule Set");

            // cot only records whether the first pair has been written. It moves from 1 to 2 once,
            // and after that each pair is preceded by a comma.
            int cot = 1;
            while (dice.MoveNext())
            {
                if (cot > 1)
                {
                    sql.Append(",");
                }
                else
                {
                    cot++;
                }
                sql.Append("[" + dice.Key.ToString().Replace("]", "]]") + "]=");
                if (!dice.Value.ToString().Trim().Equals(""))
                {
                    sql.Append("'" + dice.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sql.Append("Null");
                }
            }
            string errMsg = string.Empty;
            // sql already holds the "Update ... Set" line at this point, so the WHERE clause is
            // added in every case.
            if (sql.Length > 0)
            {
                sql.AppendLine(" where ID=" + id);
            }
            ReturnCode ret = DataSource.Execute(sql.ToString(), null);
            return ret;
        }

        #region 检查名字是否存在
        /// <summary>
        /// 指定模板下，巡检计划名称存在 返回1 ,不存在返回0 ，出错返回 2
        /// </summary>                
        public int IsExistsName(BuildClassSchduleEntity o)
        {
            StringBuilder sql = new StringBuilder();
            string schduleName = (o.SchduleName ?? "").Replace("'", "''");
            if (o.ID > 0)
            {
                sql.AppendLine("select 1 from Wygl_Build_BuildClassSchdule a with(nolock) ");
                sql.AppendLine("where a.ID<>" + o.ID + " and isnull(a.HouseID,0)=" + PublicFuction.CNullToInt64(o.HouseID) + " and  a.SchduleName='" + schduleName + "'");
            }
            else
            {
                sql.AppendLine("select 1 from Wygl_Build_BuildClassSchdule a with(nolock) ");
                sql.AppendLine("where isnull(a.HouseID,0)=" + PublicFuction.CNullToInt64(o.HouseID) + " and  a.SchduleName='" + schduleName + "'");
            }

            DataTable dt = new DataTable();
            try
            {
                DataSource.Query(sql.ToString(), null, dt);
            }
            catch
            {
                return 2;
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                return 1;
            }
            else
                return 0;
        }
        #endregion

        /// <summary>
        /// 按id获取对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {


            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"select a.*,b.Name BuildClassName,D.HouseName,s.UserName CreateUserName  from Wygl_Build_BuildClassSchdule a with(nolock) 
                                left join CRM_HouseInfo d with(nolock) on d.ID=a.HouseID
	                            left join Wygl_Build_BuildClass b with(nolock) on a.BuildClassID=b.ID
                                LEFT JOIN dbo.System_Users s with(nolock) on s.UserID=a.CreateUserID");
            sql.AppendLine("where a.Id=" + id);


            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Numeric columns are parsed only when their text is non-empty. A DBNull, whose ToString
        /// is empty, leaves the property at 0, while string columns become empty strings. The three
        /// name columns are read only when the table has them.
        /// </summary>
        private BuildClassSchduleEntity ConvertEntity(DataRow dr)
        {
            BuildClassSchduleEntity entity = new BuildClassSchduleEntity();
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["BuildClassID"].ToString() != "")
            {
                entity.BuildClassID = long.Parse(dr["BuildClassID"].ToString());
            }
            entity.SchduleName = dr["SchduleName"].ToString();
            if (dr["TypeID"].ToString() != "")
            {
                entity.TypeID = dr["TypeID"].ToString();
            }
            if (dr["ClassID"].ToString() != "")
            {
                entity.ClassID = byte.Parse(dr["ClassID"].ToString());
            }
            if (dr.Table.Columns.Contains("BuildClassName"))
                entity.BuildClassName = dr["BuildClassName"].ToString();
            if (dr.Table.Columns.Contains("ClassIDName"))
                entity.ClassIDName = dr["ClassIDName"].ToString();
            if (dr.Table.Columns.Contains("TypeIDName"))
                entity.TypeIDName = dr["TypeIDName"].ToString();

            entity.Comment = dr["Comment"].ToString();

            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID = long.Parse(dr["HouseID"].ToString());
            }

            // Parsed as a byte, then widened into the int property.
            if (dr["IsUsed"].ToString() != "")
            {
                entity.IsUsed = byte.Parse(dr["IsUsed"].ToString());
            }

            // HouseName and CreateUserName are read without a Contains check, so every table
            // passed in must have these columns; Get supplies them through its joins.
            entity.HouseName = dr["HouseName"].ToString();
            entity.CreateUserName = dr["CreateUserName"].ToString();

            return entity;
        }

        /// <summary>
        /// Calls the paging procedure with the page index, page size, raw condition, order text and
        /// current user. The first result table is the page of rows, and the first cell of the
        /// second table is the total match count.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameterList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);

            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Wygl_Build_BuildClassSchdule_GetByQuery", parameterList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Runs the same query for callers that don't need the total; the count is read and then
        /// discarded.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int count = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out count);
        }
        /// <summary>
        /// Counts the matches for a condition through a separate procedure and reads the first cell
        /// of its first table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Wygl_Build_BuildClassSchdule_GetByQueryCount", parameterList, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

    }
}
