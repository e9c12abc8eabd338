/*
 * Maps rows of the System_StartAppPicture table to and from StartAppPictureEntity objects through
 * the BelleRia DataSource helpers. Writes come in two shapes: typed entities sent as command
 * parameters, and Hashtables whose keys and values are spliced into the SQL text as column names
 * and quoted literals. Both insert paths also rewrite the FileID of matching System_File rows in
 * the same batch, then read the new identity back from the last result. Reads go through Get for
 * one row or a paging stored procedure whose second result set carries the total count, and
 * ConvertEntity turns each DataRow into an entity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Collections;

namespace WyglClass
{
    /// <summary>
    /// Plain holder pairing a target index and name with an item index and name; it has no
    /// behaviour of its own.
    /// </summary>
    public class TargetItem
    {
        int _targeIndex;
        string _targeName;
        int _itemIndex;
        string _itemName;

        public int TargeIndex
        {
            set { _targeIndex = value; }
            get { return _targeIndex; }
        }
        public string TargeName
        {
            set { _targeName = value; }
            get { return _targeName; }
        }
        public int ItemIndex
        {
            set { _itemIndex = value; }
            get { return _itemIndex; }
        }
        public string ItemName
        {
            set { _itemName = value; }
            get { return _itemName; }
        }
    }

    /// <summary>
    /// One System_StartAppPicture row; CreateUserName is not written by either Insert or Update but
    /// is filled from System_Users by the join in Get.
    /// </summary>
    public class StartAppPictureEntity
    {
        private long _ID;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _StartDate;
        private DateTime _EndDate;
        private string _Title;
        private long _FileID;
        /// <summary>
        /// Stored and sent as an int (SqlDbType.Int), not a bool.
        /// </summary>
        private int _IsStop;

        public StartAppPictureEntity()
        { }
        /// <summary>
        /// Sets every field at once; the parameterless constructor leaves values at their defaults,
        /// which ConvertEntity keeps for columns that come back empty.
        /// </summary>
        public StartAppPictureEntity(long iD, long createUserID, string createUserName, DateTime startDate, DateTime endDate, string title, long fileID, int isStop)
        {
            _ID = iD;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _StartDate = startDate;
            _EndDate = endDate;
            _Title = title;
            _FileID = fileID;
            _IsStop = isStop;
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        public int IsStop
        {
            get { return _IsStop; }
            set { _IsStop = value; }
        }
    }
    public class StartAppPicture
    {
        /// <summary>
        /// The entity's ID and CreateUserName are ignored; the database assigns the ID and it is
        /// returned through id.
        /// </summary>
        public ReturnCode Insert(StartAppPictureEntity startAppPicture, out long id)
        {
            ParameterList condition = new ParameterList();
            condition.addParameter("@CreateUserID", SqlDbType.BigInt, 8, startAppPicture.CreateUserID);
            condition.addParameter("@StartDate", SqlDbType.DateTime, 8, startAppPicture.StartDate);
            condition.addParameter("@EndDate", SqlDbType.DateTime, 8, startAppPicture.EndDate);
            condition.addParameter("@Title", SqlDbType.NVarChar, 200, startAppPicture.Title);
            condition.addParameter("@FileID", SqlDbType.BigInt, 8, startAppPicture.FileID);
            condition.addParameter("@IsStop", SqlDbType.Int, 4, startAppPicture.IsStop);

            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("Insert into  System_StartAppPicture(CreateUserID,StartDate,EndDate,Title,FileID,IsStop)");
            strSQL.AppendLine("     values(@CreateUserID,@StartDate,@EndDate,@Title,@FileID,@IsStop)");
            // After the insert, System_File rows with FileID 0 that the same user created today
            // (DateDiff in days equals 0) are pointed at this picture's FileID. Both values are
            // longs, so the quotes only wrap numeric text.
            strSQL.AppendLine("update System_File set FileID='" + startAppPicture.FileID + "' where FileID=0 and DateDiff(DD,DateTime,getdate())=0 and CreateUserID='" + startAppPicture.CreateUserID + "'");
            // SCOPE_IDENTITY still returns the identity of the insert above, because the update in
            // between does not create one.
            strSQL.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSQL.ToString(), condition, dt);
            // An empty result leaves id at 0 while rc is still returned as the query reported it.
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
        /// Overwrites every column of the row whose ID matches, including CreateUserID, so the
        /// entity must carry all current values, not only the changed ones.
        /// </summary>
        public ReturnCode Update(StartAppPictureEntity startAppPicture)
        {
            ParameterList condition = new ParameterList();
            condition.addParameter("@ID", SqlDbType.BigInt, 8, startAppPicture.ID);
            condition.addParameter("@CreateUserID", SqlDbType.BigInt, 8, startAppPicture.CreateUserID);
            condition.addParameter("@StartDate", SqlDbType.DateTime, 8, startAppPicture.StartDate);
            condition.addParameter("@EndDate", SqlDbType.DateTime, 8, startAppPicture.EndDate);
            condition.addParameter("@Title", SqlDbType.NVarChar, 200, startAppPicture.Title);
            condition.addParameter("@FileID", SqlDbType.BigInt, 8, startAppPicture.FileID);
            condition.addParameter("@IsStop", SqlDbType.Int, 4, startAppPicture.IsStop);

            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("Update System_StartAppPicture set CreateUserID=@CreateUserID,StartDate=@StartDate,EndDate=@EndDate,Title=@Title,FileID=@FileID,IsStop=@IsStop");
            strSQL.AppendLine("where ID=@ID");

            ReturnCode rc = DataSource.Execute(strSQL.ToString(), condition);
            return rc;
        }

        public ReturnCode Delete(string ids)
        {
            // Each comma-separated piece is trimmed of spaces and single quotes and kept only if
            // it parses as a long, then written back in canonical form; for example "3, '7',x"
            // becomes "3,7".
            List<string> safeIds = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    safeIds.Add(value.ToString());
                }
            }
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete from System_StartAppPicture where id in(" + string.Join(",", safeIds.ToArray()) + ")", null);
            return rc;
        }

        /// <summary>
        /// Reuses the string overload with a one-element list.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return this.Delete(id.ToString());
        }

        public StartAppPictureEntity GetEntity(long id)
        {
            DataTable dtTemp = this.Get(id);
            // Returns null when no row has that ID.
            if (dtTemp.Rows.Count == 0) return null;
            return this.ConvertEntity(dtTemp.Rows[0]);
        }

        /// <summary>
        /// condition and orderby are passed as strings to the paging stored procedure; totalCount
        /// is the overall match count, not the size of the returned page.
        /// </summary>
        public List<StartAppPictureEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dtTemp = this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<StartAppPictureEntity> List = new List<StartAppPictureEntity>();
            foreach (DataRow drTemp in dtTemp.Rows)
            {
                StartAppPictureEntity entity = this.ConvertEntity(drTemp);
                List.Add(entity);
            }
            return List;
        }

        public ReturnCode Insert(Hashtable ht,out long id)
        {
            // Keys and values come from one enumerator in a single pass, so each column name stays
            // paired with its value even though Hashtable order is not fixed.
            IDictionaryEnumerator en = ht.GetEnumerator();
            StringBuilder strsql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            while (en.MoveNext())
            {
                // The key becomes a bracketed column name with spaces removed and closing brackets
                // doubled, e.g. "File ID" gives [FileID].
                strField.Append("[" + PublicFuction.CStrToSqlStr(en.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string turns into Null; a value of spaces is kept as a
                // quoted literal, unlike Update(Hashtable), which trims first.
                if (!en.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(en.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }
            if (strField.Length > 0)
            {
                strsql.AppendLine("Insert into System_StartAppPicture ");
                strsql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the values list below is
                // trimmed the same way.
                strsql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("values");
                strsql.AppendLine("(");
                strsql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                strsql.AppendLine("select @ID= SCOPE_IDENTITY()");
                // Reads the current web Session's UserID, so this overload needs an HttpContext
                // with that session key set; @FileID is read back from the row just inserted.
                strsql.AppendLine("select @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",@FileID=FileID from System_StartAppPicture  where ID=@ID");
                // Unlike the entity Insert, this links every System_File row of the user with
                // FileID zero or negative, with no date limit.
                strsql.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                strsql.AppendLine("select @ID");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strsql.ToString(), null,dt);
            // The final select @ID is the only result set, so its first cell is the new row's ID.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return rc;
        }

        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strsql = new StringBuilder();

            IDictionaryEnumerator en = ht.GetEnumerator();
            strsql.AppendLine("Update System_StartAppPicture Set");
            // i only marks the first pair: it moves to 2 after the first key so later pairs get a
            // leading comma; e.g. two keys give "[A]='1',[B]=Null".
            int i = 1;
            while (en.MoveNext())
            {
                if (i > 1)
                {
                    strsql.Append(",");
                }
                else
                {
                    i++;
                }
                strsql.Append("[" + en.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty or whitespace become Null; others are quoted with single
                // quotes doubled.
                if (!en.Value.ToString().Trim().Equals(""))
                {
                    strsql.Append("'" + en.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strsql.Append("Null");
                }
            }
            if (strsql.Length > 0)
            {
                strsql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(strsql.ToString(),null);

            return rc;
        }

        /// <summary>
        /// 根据ID获得记录
        /// </summary>
        /// <param name="id">对应记录ID,长整型</param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // The left join keeps the picture even when the creating user is missing from
            // System_Users; CreateUserName is then empty after ConvertEntity.
            strSql.AppendLine("select a.*,a1.UserName as CreateUserName from System_StartAppPicture a ");
            strSql.AppendLine("          left join System_Users a1 on a.CreateUserID=a1.UserID ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dtTemp = new DataTable();
            // Only the table is returned; with no rows GetEntity reports not found with null.
            DataSource.Query(strSql.ToString(), null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// dtaTable转化为Entity
        /// </summary>
        /// <param name="dr">datatable中当前行</param>
        /// <returns></returns>
        private StartAppPictureEntity ConvertEntity(DataRow dr)
        {
            StartAppPictureEntity entity = new StartAppPictureEntity();
            // A DBNull value gives "" from ToString, so each guarded column left empty keeps the
            // entity default (0 or DateTime.MinValue); string columns are copied as "" instead of
            // null.
            if (dr["ID"].ToString() != "") entity.ID = Int64.Parse(dr["ID"].ToString());
            if (dr["CreateUserID"].ToString() != "") entity.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            entity.CreateUserName = dr["CreateUserName"].ToString();
            // Dates go through text and DateTime.Parse, so they are read back in the current
            // culture's format.
            if (dr["StartDate"].ToString() != "") entity.StartDate = DateTime.Parse(dr["StartDate"].ToString());
            if (dr["EndDate"].ToString() != "") entity.EndDate = DateTime.Parse(dr["EndDate"].ToString());
            entity.Title = dr["Title"].ToString();
            if (dr["FileID"].ToString() != "") entity.FileID = Int64.Parse(dr["FileID"].ToString());
            if (dr["IsStop"].ToString() != "") entity.IsStop = Int32.Parse(dr["IsStop"].ToString());
            return entity;
        }

        /// <summary>
        /// 按临时表查分页
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页 </param>
        /// <param name="condition">WHERE等条件</param>
        /// <param name="orderby">ORDER排序</param>
        /// <param name="totalCount">执行后取得总数量</param>
        /// <returns>组数据</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameters = new ParameterList();
            // Page number and size pass straight to the procedure without checks here.
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // The procedure returns two result sets: rows of the page in the first, the total
            // count in the first cell of the second.
            ReturnCode rc = DataSource.RunProc("System_StartAppPicture_GetByQuery", parameters, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 按条件查询出表中的数据
        /// </summary>
        /// <param name="pageSize">分页显示的记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">筛选条件，SQL的WHERE部分</param>
        /// <param name="orderby">排序，SQL的ORDER BY部分</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            // Runs the same query and drops the count.
            return this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获得符合条件的记录数
        /// </summary>
        /// <param name="condition">筛选条件，SQL的WHERE部分</param>
        /// <returns>总记录数</returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            // The count comes from the first cell of the procedure's first result set.
            ReturnCode rc = DataSource.RunProc("System_StartAppPicture_GetByQueryCount", parameters, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
    }
}
