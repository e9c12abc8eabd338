/*
 * Reads and writes rows of Wygl_Build_Users through the shared DataSource helper and maps them
 * into UsersEntity objects. The typed Insert and Update send every column as a ParameterList
 * value, while the Hashtable overloads build SQL text from key/value pairs, quoting column names
 * with QuoteColumn and values as literals. Both inserts also attach pending System_File rows to
 * the new record's FileID in the same batch. Single reads go through Get, which joins user,
 * salary, house and department names, and then through ConvertEntity. Paged lists, counts and the
 * roster report come from stored procedures whose results are read by table position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Build
{
    public class Users
    {
        /// <summary>
        /// Sends one batch: the insert, SELECT SCOPE_IDENTITY() so the new key comes back as the
        /// first cell of the first result row, then an update that gives this record's FileID to
        /// System_File rows with FileID 0 made by the same CreateUserID. The update returns no
        /// rows, so dt holds only the identity row; when nothing comes back the new ID is reported
        /// as 0.
        /// </summary>
        public ReturnCode Insert(UsersEntity users, out long id)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, users.UserID);
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 8, users.PrecinctID);
            paras.addParameter("@ManageArea", SqlDbType.Decimal, 9, users.ManageArea);
            paras.addParameter("@WorkLicense", SqlDbType.NVarChar, 50, users.WorkLicense);
            paras.addParameter("@WorkLicenseValidity", SqlDbType.DateTime, 8, users.WorkLicenseValidity);
            paras.addParameter("@WorkLicenseCheck", SqlDbType.DateTime, 8, users.WorkLicenseCheck);
            paras.addParameter("@FileID", SqlDbType.BigInt, 8, users.FileID);
            paras.addParameter("@CreateUserID", SqlDbType.BigInt, 8, users.CreateUserID);
            paras.addParameter("@UpdateDate", SqlDbType.DateTime, 8, users.UpdateDate);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, users.UpdateUserID);
            paras.addParameter("@ProjectNo", SqlDbType.NVarChar, 20, users.ProjectNo);
            paras.addParameter("@IsProjectUser", SqlDbType.TinyInt, 8, users.IsProjectUser);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Insert into  Wygl_Build_Users(UserID,PrecinctID,ManageArea,WorkLicense,WorkLicenseValidity,WorkLicenseCheck,FileID,CreateUserID,UpdateDate,UpdateUserID,ProjectNo,IsProjectUser)");
            sbSql.AppendLine("     values(@UserID,@PrecinctID,@ManageArea,@WorkLicense,@WorkLicenseValidity,@WorkLicenseCheck,@FileID,@CreateUserID,@UpdateDate,@UpdateUserID,@ProjectNo,@IsProjectUser)");
            sbSql.AppendLine("select SCOPE_IDENTITY()");
            sbSql.AppendLine("update System_File set FileID =@FileID where FileID=0 and CreateUserID =@CreateUserID");
            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.Query(sbSql.ToString(), paras, dt);
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return ret;
        }

        /// <summary>
        /// Overwrites every column of the row matching users.ID, CreateUserID included, so the
        /// entity must carry the stored values for all fields it is not meant to change; unset
        /// properties are written as they stand.
        /// </summary>
        public ReturnCode Update(UsersEntity users)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@ID", SqlDbType.BigInt, 8, users.ID);
            paras.addParameter("@UserID", SqlDbType.BigInt, 8, users.UserID);
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 8, users.PrecinctID);
            paras.addParameter("@ManageArea", SqlDbType.Decimal, 9, users.ManageArea);
            paras.addParameter("@WorkLicense", SqlDbType.NVarChar, 50, users.WorkLicense);
            paras.addParameter("@WorkLicenseValidity", SqlDbType.DateTime, 8, users.WorkLicenseValidity);
            paras.addParameter("@WorkLicenseCheck", SqlDbType.DateTime, 8, users.WorkLicenseCheck);
            paras.addParameter("@FileID", SqlDbType.BigInt, 8, users.FileID);
            paras.addParameter("@CreateUserID", SqlDbType.BigInt, 8, users.CreateUserID);
            paras.addParameter("@UpdateDate", SqlDbType.DateTime, 8, users.UpdateDate);
            paras.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, users.UpdateUserID);
            paras.addParameter("@ProjectNo", SqlDbType.NVarChar,20, users.ProjectNo);
            paras.addParameter("@IsProjectUser", SqlDbType.TinyInt, 8, users.IsProjectUser);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update Wygl_Build_Users set UserID=@UserID,PrecinctID=@PrecinctID,ManageArea=@ManageArea,WorkLicense=@WorkLicense,WorkLicenseValidity=@WorkLicenseValidity,WorkLicenseCheck=@WorkLicenseCheck,FileID=@FileID,CreateUserID=@CreateUserID,UpdateDate=@UpdateDate,UpdateUserID=@UpdateUserID,ProjectNo=@ProjectNo,IsProjectUser=@IsProjectUser");
            sbSql.AppendLine("where ID=@ID");

            ReturnCode ret = DataSource.Execute(sbSql.ToString(), paras);
            return ret;
        }

        /// <summary>
        /// 根据ID批量删除业务员
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // Keeps only comma-separated parts that parse as long, written back out from the
            // parsed number, so only digits reach the IN list; for example "3, x,07" becomes
            // "3,7". A null argument is treated as an empty list.
            List<string> idList = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    idList.Add(value.ToString());
                }
            }
            ReturnCode ret = new ReturnCode();
            ret = DataSource.Execute("Delete from Wygl_Build_Users where id in(" + string.Join(",", idList.ToArray()) + ")", null);
            return ret;
        }

        /// <summary>
        /// 根据ID删除业务员
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Routes through the list overload so both deletes share the same parsing path.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 根据ID获取业务员信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UsersEntity GetEntity(long id)
        {
            // Reads row 0 without checking the count, so the ID must exist; Get's left joins still
            // return the row when the related user, house or department rows are missing.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 按查询条件返回List封装类（只查询并返回需要显示的字段）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<UsersEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // ConvertEntity reads Money, UserName, CreateUserName, UpdateUserName and IsDifficulty
            // without checking that they exist, so the procedure's result set must include them;
            // only DepartmentName and HouseName may be absent.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<UsersEntity> list = new List<UsersEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                UsersEntity model = ConvertEntity(dr);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 插入数据，返回Key
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Keys and values are appended in the same enumeration pass, so the n-th column always
            // lines up with the n-th value even though Hashtable order is unspecified. Column
            // names go through CStrToSqlStr, lose all spaces and are bracket-quoted; values go
            // through CStrToSqlStr inside single quotes.
            IDictionaryEnumerator num = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKeys = new StringBuilder();  //插入的字段列名
            StringBuilder sbValues = new StringBuilder(); //字段的值
            while (num.MoveNext())
            {
                sbKeys.Append(QuoteColumn(PublicFuction.CStrToSqlStr(num.Key.ToString()).Replace(" ", "")) + ",");
                // Only an exact empty string becomes Null here; a value of spaces is stored as a
                // quoted string, unlike the Hashtable Update, which trims first.
                if (!num.Value.ToString().Equals(""))
                {
                    sbValues.Append("'" + PublicFuction.CStrToSqlStr(num.Value.ToString()) + "',");
                }
                else
                {
                    sbValues.Append("Null,");
                }
            }

            // With an empty table no statement is built, so everything after the insert depends on
            // at least one entry.
            if (sbKeys.Length > 0)
            {
                sbSql.AppendLine("Insert into Wygl_Build_Users ");
                sbSql.AppendLine("(");
                // Substring removes the trailing comma left by the loop; the values list below is
                // trimmed the same way.
                sbSql.AppendLine(sbKeys.ToString().Substring(0, sbKeys.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length - 1));
                sbSql.AppendLine(")");
                // After the insert, the new key is held in @ID, the FileID is read back from the
                // stored row, and System_File rows with FileID 0 or below made by the session user
                // are pointed at it. The final select @ID is the result set read as the returned
                // key.
                sbSql.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                sbSql.AppendLine("select @ID= SCOPE_IDENTITY()");
                // The user ID comes from the web session, not from the table, so this only works
                // inside a request whose session holds UserID.
                sbSql.AppendLine("select @UserID=" + HttpContext.Current.Session["UserID"].ToString() + ",@FileID=FileID from Wygl_Build_Users  where ID=@ID");
                sbSql.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                sbSql.AppendLine("select @ID");

            }
            DataTable dt = new DataTable();
            ReturnCode ret = DataSource.Query(sbSql.ToString(), null, dt);

            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return ret;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Builds "Update Wygl_Build_Users Set [K1]='v1',[K2]=Null where ID=5". The counter i
            // only suppresses the comma before the first pair: the first pass raises it to 2, and
            // every later pass prepends a comma.
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator dictEnum = ht.GetEnumerator();
            sb.AppendLine("Update Wygl_Build_Users Set");
            int i = 1;
            while (dictEnum.MoveNext())
            {
                if (i > 1)
                {
                    sb.Append(",");
                }
                else
                {
                    i++;
                }
                // The key is bracket-quoted but, unlike the Hashtable Insert, not run through
                // CStrToSqlStr nor stripped of spaces.
                sb.Append(QuoteColumn(dictEnum.Key.ToString()) + "=");
                // Values that are empty after trimming become Null; others have single quotes
                // doubled and are wrapped in quotes.
                if (!dictEnum.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + dictEnum.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sb.Append("Null");
                }
            }

            // The header line is appended first, so this test always passes and the where clause
            // is always added.
            if (sb.Length > 0)
            {
                sb.AppendLine(" where ID=" + id);

            }
            ReturnCode ret = DataSource.Execute(sb.ToString(), null);
            return ret;
        }

        /// <summary>
        /// 根据userId,PrecinctId验证是否已存在(添加，true才可添加)
        /// oldUserId 传-999
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="oldUserId"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="oldPrecinctID"></param>
        /// <returns></returns>
        public bool IsExist(long userID, long oldUserID, long PrecinctID, long oldPrecinctID)
        {
            // Returns true when the pair is free to use. An oldUserID of -999 marks an add: the
            // pair is free only if no row holds it. In an edit, keeping the same user and precinct
            // is always allowed; changing either one, say from 5/10 to 5/11, counts rows holding
            // 5/11 and allows the change only if there are none.
            if (oldUserID == -999)
            {
                int count = GetByQueryCount(" And A.UserID =" + userID + " And A.PrecinctID=" + PrecinctID + "");
                if (count == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (userID == oldUserID && PrecinctID == oldPrecinctID)
                {
                    return true;
                }

                int count = GetByQueryCount(" And A.UserID =" + userID + " And A.PrecinctID=" + PrecinctID + "");
                if (count == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// 工号是否启用，1启用
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int IsUser0(long userID)
        {
            // Counts System_Users rows with this UserID and IsDifficulty 0, and returns that
            // count. If the query returns other than exactly one row, the result stays 0.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select count(1) ret from System_Users a with(nolock)  ");
            sb.AppendLine("where  a.UserID=  " + userID + " and a.IsDifficulty=0 ");

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            int ret = 0;
            if (dt != null && dt.Rows.Count == 1)
            {
                ret = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return ret;
        }

        /// <summary>
        /// 工资人员花名册（导出报表用）
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="totalCount">总条数</param>
        /// <returns></returns>
        public DataTable QueryUsersMuster(string condition, out long totalCount)
        {
            // The procedure returns two tables: table 0 holds the roster rows and table 1 holds
            // the total in its first cell. The total is converted as an int before being widened
            // to long.
            ParameterList paras = new ParameterList();
            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Wygl_Build_Users_MusterReport", paras, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据ID取单个记录表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            // Money comes only from HR_SalaryUserWell rows with WellID 1. The department is found
            // through the joined user's DepartmentID, not through the record itself. Aliases a9
            // and a11 supply the creator and updater names.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.*,a1.UserName as UserName,a9.UserName as CreateUserName,a11.UserName as UpdateUserName ,s1.Money as Money,s2.HouseName as HouseName,s3.AncestorName as DepartmentName,a1.IsDifficulty from Wygl_Build_Users a with(nolock) ");
            sb.AppendLine("          left join System_Users a1 with(nolock) on a.UserID=a1.UserID ");
            sb.AppendLine("          left join System_Users a9 with(nolock) on a.CreateUserID=a9.UserID ");
            sb.AppendLine("          left join System_Users a11 with(nolock) on a.UpdateUserID=a11.UserID ");
            sb.AppendLine("  left join (select UserID,Money from HR_SalaryUserWell with(nolock) where WellID =1) s1 on a.UserID= s1.UserID  ");
            sb.AppendLine("  left join CRM_HouseInfo s2 with(nolock) on a.PrecinctID =s2.ID  ");
            sb.AppendLine("  left join System_Department s3 with(nolock) on a1.DepartmentID =s3.DepartmentID  ");
            sb.AppendLine("where a.Id=" + id + "");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 将数据行转换成实体类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private UsersEntity ConvertEntity(DataRow dr)
        {
            // A DBNull cell turns into "" under ToString, so each != "" guard leaves the entity's
            // default value in place for null columns instead of failing in Parse. Columns other
            // than DepartmentName and HouseName are read by name without a check, so a missing one
            // throws.
            UsersEntity model = new UsersEntity();
            if (dr.Table.Columns.Contains("DepartmentName")) { model.DepartmentName = dr["DepartmentName"].ToString(); };
            if (dr.Table.Columns.Contains("HouseName")) { model.HouseName = dr["HouseName"].ToString(); };
            if (dr["Money"].ToString() != "") { model.Money = decimal.Parse(dr["Money"].ToString()); };
            if (dr["ID"].ToString() != "") { model.ID = long.Parse(dr["ID"].ToString()); };
            if (dr["UserID"].ToString() != "") { model.UserID = long.Parse(dr["UserID"].ToString()); };
            model.UserName = dr["UserName"].ToString();
            if (dr["PrecinctID"].ToString() != "") { model.PrecinctID = long.Parse(dr["PrecinctID"].ToString()); };
            if (dr["ManageArea"].ToString() != "") { model.ManageArea = decimal.Parse(dr["ManageArea"].ToString()); };
            model.WorkLicense = dr["WorkLicense"].ToString();
            if (dr["WorkLicenseValidity"].ToString() != "") { model.WorkLicenseValidity = DateTime.Parse(dr["WorkLicenseValidity"].ToString()); };
            if (dr["WorkLicenseCheck"].ToString() != "") { model.WorkLicenseCheck = DateTime.Parse(dr["WorkLicenseCheck"].ToString()); };
            if (dr["FileID"].ToString() != "") { model.FileID = long.Parse(dr["FileID"].ToString()); };
            if (dr["CreateDate"].ToString() != "") { model.CreateDate = DateTime.Parse(dr["CreateDate"].ToString()); };
            if (dr["CreateUserID"].ToString() != "") { model.CreateUserID = long.Parse(dr["CreateUserID"].ToString()); };
            model.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "") { model.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString()); };
            if (dr["UpdateUserID"].ToString() != "") { model.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString()); };
            model.UpdateUserName = dr["UpdateUserName"].ToString();
            model.IsDifficulty = PublicFuction.CNullToStr(dr["IsDifficulty"]);
            model.ProjectNo = PublicFuction.CNullToStr(dr["ProjectNo"]);
            model.IsProjectUser = PublicFuction.CNullToInt(dr["IsProjectUser"]);
            return model;
        }


        /// <summary>
        /// 按条件分页返回数据集
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // currentPage goes to @PageIndex. Table 0 of the result holds the page rows and the
            // first cell of table 1 holds the total matching count, which the caller gets through
            // totalCount.
            ParameterList paras = new ParameterList();
            paras.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Wygl_Build_Users_GetByQuery", paras, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private static string QuoteColumn(string name)
        {
            // Bracket-quotes a name and doubles any closing bracket inside it, the T-SQL escape
            // for delimited identifiers, so "a]b" becomes "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Calls the five-argument overload and throws away the total count.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 按条件 查询表格总记录总数
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            // The count procedure returns a single table whose first cell is the number of rows
            // matching the condition text.
            ParameterList paras = new ParameterList();
            paras.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode ret = DataSource.RunProc("Wygl_Build_Users_GetByQueryCount", paras, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
    }
}
