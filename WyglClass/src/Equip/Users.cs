/*
 * Reads and writes rows of Wygl_Equip_Users through the BelleRia DataSource. The typed Insert and
 * Update bind an entity's fields as parameters, while the Hashtable overloads write column names
 * and literal values straight into the SQL text. Both inserts return the new identity. In the same
 * batch, they attach the creating user's System_File rows that still hold a zero (or non-positive)
 * FileID to the new row's FileID. Reads go either through Get, a joined single-row query, or
 * through stored procedures that return rows in their first table and a count in their second;
 * ConvertEntity turns rows from both paths into UsersEntity objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Equip
{
    public class Users
    {
        /// <summary>
        /// 新增关联用户销售名单
        /// </summary>
        /// <param name="users">实体</param>
        /// <param name="id">新增ID</param>
        /// <returns>调用结果</returns>
        public ReturnCode Insert(UsersEntity users, out long id)
        {
            // Parameter sizes follow the column types: 8 for bigint and datetime, 9 for the
            // decimal ManageArea, and 50 and 20 characters for the two nvarchar columns.
            ParameterList p = new ParameterList();

            p.addParameter(@"@UserID", SqlDbType.BigInt, 8, users.UserID);
            p.addParameter(@"@PrecinctID", SqlDbType.BigInt, 8, users.PrecinctID);
            p.addParameter(@"@ManageArea", SqlDbType.Decimal, 9, users.ManageArea);
            p.addParameter(@"@WorkLicense", SqlDbType.NVarChar, 50, users.WorkLicense);
            p.addParameter(@"@WorkLicenseValidity", SqlDbType.DateTime, 8, users.WorkLicenseValidity);
            p.addParameter(@"@WorkLicenseCheck", SqlDbType.DateTime, 8, users.WorkLicenseCheck);
            p.addParameter(@"@FileID", SqlDbType.BigInt, 8, users.FileID);
            p.addParameter(@"@CreateUserID", SqlDbType.BigInt, 8, users.CreateUserID);
            p.addParameter(@"@UpdateDate", SqlDbType.DateTime, 8, users.UpdateDate);
            p.addParameter(@"@UpdateUserID", SqlDbType.BigInt, 8, users.UpdateUserID);
            p.addParameter(@"@ProjectNo", SqlDbType.NVarChar, 20, users.ProjectNo);
            p.addParameter(@"@IsProjectUser", SqlDbType.TinyInt, 8, users.IsProjectUser);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"Insert into  Wygl_Equip_Users(UserID,PrecinctID,ManageArea,WorkLicense,WorkLicenseValidity,WorkLicenseCheck,FileID,CreateUserID,UpdateDate,UpdateUserID,ProjectNo,IsProjectUser)");
            sb.AppendLine(@"     values(@UserID,@PrecinctID,@ManageArea,@WorkLicense,@WorkLicenseValidity,@WorkLicenseCheck,@FileID,@CreateUserID,@UpdateDate,@UpdateUserID,@ProjectNo,@IsProjectUser)");
            // SCOPE_IDENTITY has to stay right after the insert in the same batch so it reports
            // the ID generated by this insert; id is read from the first cell of dt below.
            sb.AppendLine(@"select SCOPE_IDENTITY()");
            // System_File rows with the same CreateUserID whose FileID is still 0 are set to the
            // entity's FileID; rows holding any other FileID are left unchanged.
            sb.AppendLine(@"update System_File set FileID =@FileID where FileID=0 and CreateUserID =@CreateUserID");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(), p, dt);

            // If no row came back, id falls back to 0 instead of throwing, and rc still carries
            // the call result.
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
        /// 更新关联用户销售名单
        /// </summary>
        /// <param name="users">实体</param>
        /// <returns>调用结果</returns>
        public ReturnCode Update(UsersEntity users)
        {
            // Every column except ID and CreateDate is overwritten, so a field left at its default
            // in the entity is written as that default.
            ParameterList p = new ParameterList();

            p.addParameter(@"@ID", SqlDbType.BigInt, 8, users.ID);
            p.addParameter(@"@UserID", SqlDbType.BigInt, 8, users.UserID);
            p.addParameter(@"@PrecinctID", SqlDbType.BigInt, 8, users.PrecinctID);
            p.addParameter(@"@ManageArea", SqlDbType.Decimal, 9, users.ManageArea);
            p.addParameter(@"@WorkLicense", SqlDbType.NVarChar, 50, users.WorkLicense);
            p.addParameter(@"@WorkLicenseValidity", SqlDbType.DateTime, 8, users.WorkLicenseValidity);
            p.addParameter(@"@WorkLicenseCheck", SqlDbType.DateTime, 8, users.WorkLicenseCheck);
            p.addParameter(@"@FileID", SqlDbType.BigInt, 8, users.FileID);
            p.addParameter(@"@CreateUserID", SqlDbType.BigInt, 8, users.CreateUserID);
            p.addParameter(@"@UpdateDate", SqlDbType.DateTime, 8, users.UpdateDate);
            p.addParameter(@"@UpdateUserID", SqlDbType.BigInt, 8, users.UpdateUserID);
            p.addParameter(@"@ProjectNo", SqlDbType.NVarChar, 20, users.ProjectNo);
            p.addParameter(@"@IsProjectUser", SqlDbType.TinyInt, 8, users.IsProjectUser);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"Update Wygl_Equip_Users set UserID=@UserID,PrecinctID=@PrecinctID,ManageArea=@ManageArea,WorkLicense=@WorkLicense,WorkLicenseValidity=@WorkLicenseValidity,WorkLicenseCheck=@WorkLicenseCheck,FileID=@FileID,CreateUserID=@CreateUserID,UpdateDate=@UpdateDate,UpdateUserID=@UpdateUserID,ProjectNo=@ProjectNo,IsProjectUser=@IsProjectUser");
            sb.AppendLine(@"where ID=@ID");

            ReturnCode rc = DataSource.Execute(sb.ToString(), p);

            return rc;
        }
        /// <summary>
        /// 删除关联用户销售名单
        /// </summary>
        /// <param name="ids">IDs以‘,’连接</param>
        /// <returns>调用结果</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();

            List<string> idList = new List<string>();
            // A null ids is treated as empty. Each comma-separated piece is trimmed and kept only
            // if it parses as a long, and the parsed value replaces the raw text; for example, "
            // 3, x ,07" yields "3,7".
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    idList.Add(value.ToString());
                }
            }

            // The kept IDs form a literal IN list, e.g. "id in(3,7)", and no parameters are
            // passed.
            rc = DataSource.Execute(@"Delete from Wygl_Equip_Users where id in(" + string.Join(",", idList.ToArray()) + @")", null);

            return rc;
        }
        /// <summary>
        /// 删除关联用户销售名单
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>调用结果</returns>
        public ReturnCode Delete(long id)
        {
            // A single ID goes through the same parsing and IN-list path as the string overload.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 获取关联用户销售名单
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>关联用户销售名单实体</returns>
        public UsersEntity GetEntity(long id)
        {
            DataTable dt = Get(id);

            // Rows[0] assumes Get found a row, so an unknown id throws instead of returning null.
            return ConvertEntity(dt.Rows[0]);
        }
        /// <summary>
        /// 获取关联用户销售名单
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>关联用户销售名单实体List</returns>
        public List<UsersEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Filtering, paging and sorting happen in the stored procedure; this loop only
            // converts the returned rows, keeping their order.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<UsersEntity> entityList = new List<UsersEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                UsersEntity entity = ConvertEntity(dr);
                entityList.Add(entity);
            }

            return entityList;
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="ht">传入HashTable</param>
        /// <param name="id">ID</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {

            // Keys become column names and values become literals, both appended in the same loop,
            // so the nth column lines up with the nth value even though Hashtable order is
            // unspecified.
            System.Collections.IDictionaryEnumerator hi = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbColumns = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();

            while (hi.MoveNext())
            {
                // Each key goes through CStrToSqlStr, loses its spaces and is bracket-quoted; a
                // trailing comma is added every time and cut off after the loop.
                sbColumns.Append(QuoteIdentifier(PublicFuction.CStrToSqlStr(hi.Key.ToString()).Replace(" ", "")) + @",");
                // Only an exactly empty string becomes Null here (no Trim, unlike Update); any
                // other value is sent as quoted text, leaving the server to convert it for numeric
                // or date columns.
                if (!hi.Value.ToString().Equals(""))
                {
                    sbValues.Append(@"'" + PublicFuction.CStrToSqlStr(hi.Value.ToString()) + @"',");
                }
                else
                {
                    sbValues.Append("Null,");
                }
            }

            // With an empty Hashtable nothing is appended and sb stays empty.
            if (sbColumns.Length > 0)
            {
                sb.AppendLine("Insert into Wygl_Equip_Users ");
                sb.AppendLine("(");
                sb.AppendLine(sbColumns.ToString().Substring(0, sbColumns.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length - 1));
                sb.AppendLine(")");
                // Unlike the typed Insert, the file link uses the FileID stored on the new row and
                // the session user, and it claims System_File rows whose FileID is zero or
                // negative.
                sb.AppendLine("declare @ID bigint, @FileID bigint,@UserID bigint");
                sb.AppendLine("select @ID= SCOPE_IDENTITY()");
                // Session["UserID"] must be set in the current HTTP context, and its text is
                // placed directly into the batch.
                sb.AppendLine("select @UserID=" + System.Web.HttpContext.Current.Session[@"UserID"].ToString() + @",@FileID=FileID from Wygl_Equip_Users  where ID=@ID");
                sb.AppendLine("Update System_File Set FileID=@FileID Where CreateUserID=@UserID And FileID<=0");
                // The assignment selects return no result set, so this final select is the one
                // whose value fills dt.
                sb.AppendLine("select @ID");
            }

            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.Query(sb.ToString(), null, dt);
            // The first cell of the first row becomes id, so the batch must have returned a row.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return rtn;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht">传入HashTable</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();
            System.Collections.IDictionaryEnumerator hi = ht.GetEnumerator();

            // Builds "Update Wygl_Equip_Users Set [k1]='v1',[k2]=Null where ID=n". The i flag only
            // marks whether the first pair has been written, so a comma goes before every later
            // pair.
            sb.AppendLine("Update Wygl_Equip_Users Set");
            int i = 1;

            while (hi.MoveNext())
            {
                if (i > 1) sb.Append(",");
                else i++;
                sb.Append(QuoteIdentifier(hi.Key.ToString()) + "=");
                // Emptiness is tested after Trim, so blank text becomes Null. A non-blank value is
                // written untrimmed with its single quotes doubled, e.g. a'b becomes 'a''b'. Keys
                // are bracket-quoted only, unlike in the Insert overload.
                if (!hi.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + hi.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sb.Append("Null");
                }
            }
            if (sb.Length > 0)
                sb.AppendLine(@" where ID=" + id + "");

            ReturnCode rtn = DataSource.Execute(sb.ToString(), null);

            return rtn;
        }

        /// <summary>
        /// 判断是否已经存在
        /// </summary>
        /// <param name="UserID">当前用户ID</param>
        /// <param name="oldUserID">初始用户ID</param>
        /// <param name="PrecinctID">当前房屋ID</param>
        /// <param name="oldPrecinctID">初始房屋ID</param>
        public bool IsExist(long userID, long oldUserID, long PrecinctID, long oldPrecinctID)
        {
            // Returns true when the user/precinct pair may be saved: no row in the table has that
            // pair yet or, outside import, the pair is unchanged from its original values.
            int totalCount;
            if (oldUserID == -999)//数据导入时，oldUserID为-999
            {
                // The import path skips the unchanged-pair shortcut and relies on the count alone.
                // The condition fragment starts with And and uses alias A.
                totalCount = GetByQueryCount(" And A.UserID =" + userID + " And A.PrecinctID=" + PrecinctID);
                if (totalCount == 0) return true;
                return false;
            }
            // Example: userID 5 and precinct 9 with the same old values returns true without a
            // query, while changing to precinct 10 returns false if a row already holds 5/10.
            if (userID == oldUserID && PrecinctID == oldPrecinctID) return true;
            totalCount = GetByQueryCount(" And A.UserID =" + userID + " And A.PrecinctID=" + PrecinctID);
            if (totalCount == 0) return true;
            return false;
        }

        //统计该用户中IsDifficulty为0的记录数
        public int IsUser0(long userID)
        {
            // Counts System_Users rows, not Wygl_Equip_Users rows, for this user with IsDifficulty
            // 0, and returns 0 unless the query gives exactly one row.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"select count(1) ret from System_Users a with(nolock)  ");
            sb.AppendLine(@"where  a.UserID=  " + userID + @" and a.IsDifficulty=0 ");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            int i = 0;
            if (dt != null && dt.Rows.Count == 1)
            {
                i = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return i;
        }

        //查询用户名册
        public DataTable QueryUsersMuster(string condition, out long totalCount)
        {
            ParameterList rc = new ParameterList();

            // The procedure must return the rows in its first table and the total in the first
            // cell of its second; the total is converted as an int before widening to long.
            rc.addParameter(@"@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();

          var rt=  DataSource.RunProc(@"Wygl_Equip_Users_MusterReport", rc, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private static string QuoteIdentifier(string name)
        {
            // Doubling ] keeps a name inside one identifier, e.g. a]b becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            // Adds display values: the linked user's name and IsDifficulty (a1), the creator and
            // updater names (a9, a11), Money from HR_SalaryUserWell rows with WellID 1, the house
            // name for PrecinctID, and the linked user's department. Left joins keep the row when
            // any of these is missing.
            sb.AppendLine("select a.*,a1.UserName as UserName,a9.UserName as CreateUserName,a11.UserName as UpdateUserName ,s1.Money as Money,s2.HouseName as HouseName,s3.AncestorName as DepartmentName,a1.IsDifficulty from Wygl_Equip_Users a with(nolock) ");
            sb.AppendLine(@"          left join System_Users a1 with(nolock) on a.UserID=a1.UserID ");
            sb.AppendLine(@"          left join System_Users a9 with(nolock) on a.CreateUserID=a9.UserID ");
            sb.AppendLine(@"          left join System_Users a11 with(nolock) on a.UpdateUserID=a11.UserID ");
            sb.AppendLine(@"  left join (select UserID,Money from HR_SalaryUserWell with(nolock) where WellID =1) s1 on a.UserID= s1.UserID  ");
            sb.AppendLine(@"  left join CRM_HouseInfo s2 with(nolock) on a.PrecinctID =s2.ID  ");
            sb.AppendLine(@"  left join System_Department s3 with(nolock) on a1.DepartmentID =s3.DepartmentID  ");
            sb.AppendLine(@"where a.Id=" + id + "");

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);

            return dt;
        }

        private UsersEntity ConvertEntity(DataRow dr)
        {
            UsersEntity entity = new UsersEntity();

            #region Set Value
            // DepartmentName and HouseName are read only if present, so rows without them still
            // convert; every other column is indexed directly and must exist in whichever query
            // produced the row.
            if (dr.Table.Columns.Contains("DepartmentName"))
            {
                entity.DepartmentName = dr[@"DepartmentName"].ToString();
            }
            if (dr.Table.Columns.Contains("HouseName"))
            {
                entity.HouseName = dr[@"HouseName"].ToString();
            }
            // A DBNull cell prints as an empty string, so these checks keep the entity's default
            // for nulls instead of letting Parse fail.
            if (dr[@"Money"].ToString() != "")
            {
                entity.Money = decimal.Parse(dr["Money"].ToString());
            }
            if (dr[@"ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr[@"UserID"].ToString() != "")
            {
                entity.UserID = long.Parse(dr["UserID"].ToString());
            }
            entity.UserName = dr[@"UserName"].ToString();
            if (dr[@"PrecinctID"].ToString() != "")
            {
                entity.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
            }
            if (dr[@"ManageArea"].ToString() != "")
            {
                entity.ManageArea = decimal.Parse(dr["ManageArea"].ToString());
            }
            entity.WorkLicense = dr[@"WorkLicense"].ToString();
            if (dr[@"WorkLicenseValidity"].ToString() != "")
            {
                entity.WorkLicenseValidity = DateTime.Parse(dr["WorkLicenseValidity"].ToString());
            }
            if (dr[@"WorkLicenseCheck"].ToString() != "")
            {
                entity.WorkLicenseCheck = DateTime.Parse(dr["WorkLicenseCheck"].ToString());
            }
            if (dr[@"FileID"].ToString() != "")
            {
                entity.FileID = long.Parse(dr["FileID"].ToString());
            }
            if (dr[@"CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr[@"CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr[@"CreateUserName"].ToString();
            if (dr[@"UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr[@"UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr[@"UpdateUserName"].ToString();
            // These three go through the CNullTo helpers instead of the empty-string check, and
            // IsDifficulty is kept as text.
            entity.IsDifficulty = PublicFuction.CNullToStr(dr[@"IsDifficulty"]);
            entity.ProjectNo = PublicFuction.CNullToStr(dr[@"ProjectNo"]);
            entity.IsProjectUser = PublicFuction.CNullToInt(dr[@"IsProjectUser"]);
            #endregion

            return entity;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList rc = new ParameterList();

            // currentPage goes to PageIndex and pageSize to PageSize. condition and orderby are
            // passed as text, declared as nvarchar 1000 and 250.
            rc.addParameter(@"@PageIndex", SqlDbType.Int, 4, currentPage);
            rc.addParameter(@"@PageSize", SqlDbType.Int, 4, pageSize);
            rc.addParameter(@"@Condition", SqlDbType.NVarChar, 1000, condition);
            rc.addParameter(@"@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            DataSource.RunProc(@"Wygl_Equip_Users_GetByQuery", rc, ds);
            // The second table's first cell holds the total count reported by the procedure.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
           
            return ds.Tables[0];

        }
        private DataTable GetByQuery(int pageSize,int currentPage ,string condition, string orderby)
        {
            int totalCount = 0;
            // Same query with the total count discarded.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        private int GetByQueryCount(string condition)
        {
            ParameterList rc = new ParameterList();

            rc.addParameter(@"@Condition", SqlDbType.NVarChar, 1000, condition);
           
            DataSet ds = new DataSet();
            DataSource.RunProc(@"Wygl_Equip_Users_GetByQueryCount", rc, ds);
          
            // The count procedure's first table holds the match count in its first cell, which
            // IsExist compares with 0.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

        }

    }
}
