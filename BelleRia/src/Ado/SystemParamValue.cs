/*
 * Reads and maintains rows of the System_ParamValue table, where each value is addressed by
 * ParamTypeID plus ParamValueID and may be scoped by precinct, group or company. Lookups either
 * query the database or, when the IsRunCache switch is on, filter one full copy of the table kept
 * in HttpRuntime.Cache under "System_ParamValue". Both caching switches are read from the table
 * itself and held in static fields, and static hashtables memoize single values and each type's
 * ManageLevel across instances. Most write methods call InitCache afterwards, which empties the
 * value hashtable and reloads the cached table. Group- and company-scoped lookups fall back to the
 * unscoped value when no scoped row exists.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using BelleRia.Base;
using System.Web;
using System.Collections.Generic;
using System.Text;
using System.Xml;
namespace BelleRia.Ado
{
    /// <summary>
    /// 系统参数值
    /// </summary>
    public class SystemParamValue : BusinessBase
    {
        /// <summary>
        /// The table name handed to the base class is the same one every query below targets;
        /// members such as submit, Parameters, TableName, Datatable and dataSet are inherited.
        /// </summary>
        public SystemParamValue() : base("System_ParamValue")
        {
        }

        #region 
        /// <summary>
        /// Delegates to the two-argument query with a default sort of OrderID then ParamValueID;
        /// Condition is pasted after "Where 1=1", so it must be empty or start with AND/OR and may
        /// reference the aliases A, C and d.
        /// </summary>
        public DataTable query(string Condition)
        {
            return query(Condition, "A.OrderID,A.ParamValueID");
        }

        /// <summary>
        /// 获取所有参数值，并插入到系统缓存中
        /// </summary>
        /// <returns></returns>
        private DataTable GetAllParamValue()
        {
            // Loads every row of the table regardless of Status, group, company or precinct; the
            // cached lookups depend on this unfiltered copy and add their own Status filters where
            // they need one.
            DataTable dtTemp = new DataTable();

            // The only ordering is by ParamTypeID, so rows inside one type have no guaranteed
            // order, and a cached Select that gives no sort returns matches in that unspecified
            // order.
            DataSource.Query("Select A.* From System_ParamValue A WITH(NOLOCK)  Order By ParamTypeID ", null, dtTemp);

            return dtTemp;
        }

        /// <summary>
        /// 初始化缓存
        /// </summary>
        private void InitCache()
        {
            // The value hashtable is emptied even when system caching is off, because the
            // GetParamValue overloads store entries in htValue whatever the switches say; after
            // any write that calls this method, memoized values are read from the database again.
            lock (_lock)
            {
                htValue.Clear();
            }

            // With IsRunCache off no table is kept in HttpRuntime.Cache, so the full reload is
            // skipped.
            if (!IsRunCache)
                return;


            // The database read happens before the old entry is touched, keeping the gap between
            // Remove and Insert short; a reader that hits that gap finds no entry and runs
            // InitCache itself.
            DataTable dtTemp = GetAllParamValue();

            if (HttpRuntime.Cache.Get("System_ParamValue") != null)
                HttpRuntime.Cache.Remove("System_ParamValue");

            // Insert is called without expiration or dependency arguments, so the entry stays
            // until the next InitCache or until the ASP.NET runtime evicts it; ParamValue reloads
            // it on the next miss.
            HttpRuntime.Cache.Insert("System_ParamValue", dtTemp);

        }

        /// <summary>
        /// 获取所有参数值，先从缓存里读
        /// </summary>
        /// <returns></returns>
        private DataTable ParamValue()
        {
            // Returns a fresh full-table load on every call when system caching is off.
            if (!IsRunCache)
            {
                return GetAllParamValue();
            }
            else
            {
                // A missing entry, on first use or after eviction, triggers a reload through
                // InitCache before the entry is read.
                if (HttpRuntime.Cache["System_ParamValue"] == null)
                    InitCache();

                // The entry is read again after any reload; the as cast gives null instead of
                // throwing when the entry is gone or is not a DataTable.
                return HttpRuntime.Cache["System_ParamValue"] as DataTable;
            }
        }

        /// <summary>
        /// 是否进行系统缓存，仅针对SystemParamValue类的 getParamValue相关方法有效
        /// </summary>
        public static bool IsRunCache
        {
            get
            {
                // The switch is read lazily from the row with ParamTypeID 901009 and ParamValueID
                // 1 and kept in a static field for the life of the process; InitCache does not
                // reset it, so changing that row takes effect only after a restart.
                if (String.IsNullOrEmpty(_IsRunCache))
                {
                    string str = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID=901009 And ParamValueID=1 ");
                    DataTable dt = new DataTable();
                    DataSource.Query(str, null, dt);
                    // If the row is missing, _IsRunCache stays empty, the property returns false,
                    // and the query runs again on the next access.
                    if (dt.Rows.Count > 0)
                        _IsRunCache = dt.Rows[0][0].ToString().Trim();

                }

                // Only text equal to "1" after trimming turns caching on: "1" or " 1 " enable it,
                // while "01" or "yes" do not.
                return _IsRunCache.Equals("1");
            }
        }

        /// <summary>
        /// 是否进行哈希表缓存
        /// </summary>
        public static bool IsRunHashtableCache
        {
            get
            {
                // -1 is the not-yet-read marker; unlike IsRunCache, a missing row stores 0, so the
                // query is not repeated on later accesses.
                if (_IsRunHashtableCache == -1)
                {
                    // Reads ParamValueID 2 of the same parameter type as IsRunCache; here the type
                    // id is quoted, leaving the conversion to SQL Server.
                    string str = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='901009' And ParamValueID=2 ");
                    DataTable dt = new DataTable();
                    DataSource.Query(str, null, dt);
                    // The trimmed text goes through CNullToInt and any positive result enables the
                    // hashtable, so "1" or "2" enable it and "0" disables it.
                    if (dt.Rows.Count > 0)
                        _IsRunHashtableCache = PublicFuction.CNullToInt(dt.Rows[0][0].ToString().Trim());
                    else
                    {
                        _IsRunHashtableCache = 0;
                    }
                }
                return _IsRunHashtableCache > 0;
            }
        }

        public DataTable query(string Condition, string orderBy)
        {
            // Builds a listing with two derived columns: PrecinctName is the literal 所有项目 (all
            // projects) for PrecinctID 0, otherwise the top-level CRM_HouseInfo name (ParentID 0,
            // ResKind '1') for that ID; fatherParamTypeIDName and fatherTypeID come from the type
            // 10405010 row whose ParamValue equals A.fatherParamTypeID. Condition and orderBy are
            // pasted into the text unchanged.
            string sql = @" Select A.*,case when A.PrecinctID =0 then '所有项目' else C.HouseName end PrecinctName,d.ParamValueName fatherParamTypeIDName,d.ParamValueID fatherTypeID 
From System_ParamValue A  WITH(NOLOCK) 
LEFT JOIN CRM_HouseInfo C  WITH(NOLOCK) ON C.ParentID=0 and C.ResKind='1' and C.ID=A.PrecinctID 
 left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='10405010' Where 1=1 " +
                                    Condition + @" 
 Order By " + orderBy;

            DataTable dtTemp = new DataTable();

            DataSource.Query(sql, null, dtTemp);

            return dtTemp;
        }

        public DataTable query(string Condition, string orderBy, long paramid)
        {
            // Defaults keep the result shape fixed: for types without a parent lookup the two
            // parent columns come back as an empty string and the number 0.
            string colName = @"''", ParamTypeID = "0";
            // This condition must list exactly the same ids as the join branches below; an id that
            // switches the columns to d without a matching join would leave alias d undefined in
            // the query. Id 30 qualifies only when SystemCompany reports CompanyID 332.
            if ((paramid == 251017) || (paramid == 10400537) || ((paramid == 30) && (new SystemCompany().CompanyID.Equals(332)))
                 || (paramid == 10400501) || (paramid == 10400519) || (paramid == 30352507) || (paramid == 30550615))
            {
                colName = @"d.ParamValueName";
                ParamTypeID = "d.ParamValueID";
            }
            string sql = @" Select A.*,case when A.PrecinctID =0 then '所有项目' else C.HouseName end PrecinctName," + colName + " fatherParamTypeIDName," + ParamTypeID + @" fatherTypeID From System_ParamValue A 
                        LEFT JOIN CRM_HouseInfo C  WITH(NOLOCK) ON C.ParentID=0 and C.ResKind='1' and C.ID=A.PrecinctID";
            // Each branch joins d to a different parent parameter type; the parent row is matched
            // by its ParamValue against the child's fatherParamTypeID, not by its ParamValueID.
            if (paramid == 251017)//对比项目公共设施
            {
                sql += @" left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='251017' ";
            }
            else if (paramid == 10400537)//岗位
            {
                sql += @" left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='10405010' ";
            }
            else if ((paramid == 30) && (new SystemCompany().CompanyID.Equals(332)))//证件类型
            {
                sql += @" left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='1040051505' ";
            }
            else if (paramid == 10400501)//工种
            {
                sql += @" left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='10400519' ";
            }
            else if (paramid == 10400519)//人员类别
            {
                sql += @" left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='10400525' ";
            }
            else if (paramid == 30352507)//支票银行 
            {
                sql += @" left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='30353420' ";
            }
            else if (paramid == 30550615)//图纸状态 
            {
                sql += @" left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='30551565' ";
            }
            // Condition must be empty or start with AND/OR; orderBy may name columns of A, C and,
            // for the listed ids, d.
            sql += @" Where 1=1 " + Condition + @" Order By " + orderBy;
            DataTable dtTemp = new DataTable();

            DataSource.Query(sql, null, dtTemp);

            return dtTemp;
        }

        /// <summary>
        /// 耦合性非常强的方法，
        /// 只能在Web应用程序中使用
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public DataTable queryParam(long ParamTypeID)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dtParam = ParamValue();
                // Filters the cached full table with a DataTable expression equivalent to the SQL
                // branch: this type, Status 1, sorted by OrderID then ParamValueID; DR2DataTable
                // turns the matching rows into the returned table.
                DataRow[] dr = dtParam.Select("ParamTypeID='" + ParamTypeID.ToString() + "' And Status=1  ", "OrderID,ParamValueID");

                return PublicFunction.DR2DataTable(dr);
            }

            else
            {
                // Uncached path returns the same enabled rows of the type from the database;
                // ParamTypeID is a long, so its text holds only digits and an optional minus sign.
                string sql = "Select A.* From System_ParamValue A   WITH(NOLOCK) Where A.ParamTypeID='" + ParamTypeID + "' And A.Status=1 Order By A.OrderID,A.ParamValueID ";
                DataTable dtTemp = new DataTable();
                DataSource.Query(sql, null, dtTemp);
                return dtTemp;
            }
        }

        /// <summary>
        /// 耦合性非常强的方法，
        /// 只能在Web应用程序中使用
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public DataTable queryParamBillType(long ParamTypeID)
        {
            //使用系统缓存
            string billRoleWhere = new SystemRoleChargeItem().GetBillTypeRole2(SystemUsers.UserID);
            // billRoleWhere, computed for the current SystemUsers.UserID before either branch, is
            // pasted into IN (...) both as a DataTable expression and as SQL, so it has to be a
            // non-empty comma list of literals valid in both syntaxes.
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dtParam = ParamValue();
                DataRow[] dr = dtParam.Select("ParamTypeID='" + ParamTypeID.ToString() + "' And Status=1 and ParamValue in (" + billRoleWhere + ") ", "OrderID,ParamValueID");

                return PublicFunction.DR2DataTable(dr);
            }

            else
            {
                string sql = "Select A.* From System_ParamValue A   WITH(NOLOCK) Where A.ParamTypeID='" + ParamTypeID + "' And A.Status=1 and ParamValue in (" + billRoleWhere + ") Order By A.OrderID,A.ParamValueID ";
                DataTable dtTemp = new DataTable();
                DataSource.Query(sql, null, dtTemp);
                return dtTemp;
            }
        }

        /// <summary>
        /// 获取指定ParamTypeID值的参数ParamValue，返回DataTable
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="fatherParamTypeID"></param>
        /// <returns></returns>
        public DataTable queryParam(long ParamTypeID, long fatherParamTypeID)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dtParam = ParamValue();
                // Matches the parent through the fatherParamValueID column, not fatherParamTypeID;
                // the long is quoted in both the cached filter and the SQL, and both sort
                // ascending by OrderID then ParamValueID.
                DataRow[] dr = dtParam.Select("ParamTypeID='" + ParamTypeID.ToString() + "' And Status=1 and fatherParamValueID='" + fatherParamTypeID + "'", "OrderID ASC,ParamValueID ASC");

                return PublicFunction.DR2DataTable(dr);
            }

            else
            {
                string sql = "Select * From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='" + ParamTypeID.ToString() + "' And Status=1 and fatherParamValueID='" + fatherParamTypeID + "' Order By OrderID ASC,ParamValueID ASC";
                DataTable dtTemp = new DataTable();
                DataSource.Query(sql, null, dtTemp);
                return dtTemp;
            }
        }

        /// <summary>
        /// 获取指定ParamTypeID值的参数ParamValue，返回DataTable
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public DataTable queryParam(long ParamTypeID, string ParamValueString)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dtParam = ParamValue();
                DataRow[] dr = dtParam.Select("ParamTypeID='" + ParamTypeID.ToString() + "' And Status=1 and ParamValue='" + ParamValueString + "'", "OrderID ASC,ParamValueID ASC");

                return PublicFunction.DR2DataTable(dr);
            }

            else
            {
                // The value text is passed through CStrToSqlStr before it is placed between
                // quotes; only enabled rows of the type are returned.
                string sql = "Select * From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='" + ParamTypeID.ToString() + "' And Status=1 and ParamValue='" + PublicFuction.CStrToSqlStr(ParamValueString) + "' Order by OrderID ASC,ParamValueID ASC";
                DataTable dtTemp = new DataTable();
                DataSource.Query(sql, null, dtTemp);
                return dtTemp;
            }
        }

        /// <summary>
        /// 根据ParamTypeID和ParamValue值返回其对应的ParamValueName
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns>Param值</returns>
        public string GetParamValueByValueString(string ParamTypeID, string ParamValueString)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dtParam = ParamValue();
                // Takes the first enabled match; this Select gives no sort, so with several
                // matches the row follows the cached table's order rather than OrderID as in the
                // SQL branch.
                DataRow[] dr = dtParam.Select("ParamTypeID='" + ParamTypeID + "' And Status=1 And ParamValue= '" + ParamValueString + "'");

                if (dtParam != null && dr.Length > 0)
                {
                    // Returns ParamValueName, trimmed; an empty string means either no match or a
                    // blank name.
                    return dr[0]["ParamValueName"].ToString().Trim();
                }
                return string.Empty;
            }

            else
            {
                // Both ids are escaped with CStrToSqlStr and quoted; the first row by OrderID then
                // ParamValueID supplies the name.
                string sql = "Select ParamValueName From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='" + PublicFuction.CStrToSqlStr(ParamTypeID) + "' And Status=1 and ParamValue='" + PublicFuction.CStrToSqlStr(ParamValueString) + "' Order by OrderID ASC,ParamValueID ASC";
                DataTable dtTemp = new DataTable();
                DataSource.Query(sql, null, dtTemp);
                if (dtTemp.Rows.Count > 0)
                    return dtTemp.Rows[0][0].ToString().Trim();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        ///  根据ParamTypeID和ParamValueID返回其对应的ParamValue
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string getParamValue(string ParamTypeID, string ParamValueID)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dt = ParamValue();
                // ParamValueID goes into the expression unquoted, so it must be numeric text; "5"
                // with type "30" builds ParamTypeID='30' And ParamValueID=5. No Status filter
                // applies.
                DataRow[] dr = dt.Select("ParamTypeID='" + ParamTypeID + "' And ParamValueID=" + ParamValueID + " ");

                if (dt != null && dr.Length > 0)
                {
                    // A single match is returned directly; several matches mean the same ID exists
                    // for more than one group or company, so the type's ManageLevel decides.
                    if (dr.Length == 1)
                    {
                        return dr[0]["ParamValue"].ToString().Trim();
                    }
                    else
                    {
                        int ManageLevel = GetParamTypeManageLevel(ParamTypeID);
                        // ManageLevel 0 means no scoping, so the first cached match wins; any
                        // other level goes to the overload taking ManageLevel, which looks up the
                        // user's group when the level is 1.
                        if (ManageLevel == 0)
                        {
                            return dr[0]["ParamValue"].ToString().Trim();
                        }
                        else
                        {
                            return getParamValue(ParamTypeID, ParamValueID, ManageLevel);
                        }
                    }
                }
                return string.Empty;
            }

            else
            {
                // The uncached path decides by ManageLevel up front even if only one row exists:
                // level 0 uses GetParamValue with its hashtable memo after CNullToInt64 and
                // CNullToInt conversions; other levels use the ManageLevel overload. Example:
                // ManageLevel 1 with rows for ParamValueID 3 under GroupID '' and the user's group
                // returns the group's row.
                int ManageLevel = GetParamTypeManageLevel(ParamTypeID);
                if (ManageLevel == 0)
                {
                    return GetParamValue(PublicFuction.CNullToInt64(ParamTypeID), PublicFuction.CNullToInt(ParamValueID));
                }
                else
                {
                    return getParamValue(ParamTypeID, ParamValueID, ManageLevel);
                }
            }
        }

        /// <summary>
        /// 根据ParamTypeID获取参数类型信息
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public DataTable GetParamType(string ParamTypeID)
        {
            // Returns every column of the matching System_ParamType row; GetParamTypeManageLevel
            // reads its ManageLevel column.
            string str = string.Format(@"Select * From System_ParamType  WITH(NOLOCK) Where ParamTypeID='{0}' ", PublicFuction.CStrToSqlStr(ParamTypeID));
            DataTable dt = new DataTable();
            DataSource.Query(str, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据ParamTypeID及逗号分隔的ParamValue值列表取参数值(含ParamValueName)
        /// </summary>
        public DataTable QueryTypeIDAndValues(string ParamTypeID, string ValueList)
        {
            ParameterList p = new ParameterList();
            // Bound parameters are used here instead of escaping; a null ParamTypeID is sent as an
            // empty string.
            p.addParameter("@ParamTypeID", SqlDbType.NVarChar, 0, ParamTypeID ?? "");
            StringBuilder values = new StringBuilder();
            int i = 0;
            // Builds one placeholder per non-empty item: "A, B,,C" yields @V0='A', @V1='B',
            // @V2='C' and the list "@V0,@V1,@V2"; items are trimmed, but an item of only spaces
            // survives the split and becomes an empty-string parameter.
            foreach (string value in (ValueList ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                values.Append(i > 0 ? "," : "").Append("@V" + i);
                p.addParameter("@V" + i, SqlDbType.NVarChar, 0, value.Trim());
                i++;
            }
            DataTable dt = new DataTable();
            // With no items the method returns an empty table without columns and skips the
            // database, since "In()" would not be valid SQL.
            if (i == 0)
            {
                return dt;
            }
            // No Status filter, so disabled values are included; sorted by OrderID then
            // ParamValueID.
            DataSource.Query("Select * From System_ParamValue WITH(NOLOCK) Where ParamTypeID=@ParamTypeID And ParamValue In(" + values + ") Order by OrderID ASC,ParamValueID ASC", p, dt);
            return dt;
        }

        /// <summary>
        /// 查询结果（SystemParamType.getValues 查到的参数值在 Tables[0]）
        /// </summary>
        public DataSet Data
        {
            // Hands out the inherited dataSet itself, so callers see tables added or removed by
            // later submit calls such as those in setSafety and getSafety.
            get { return dataSet; }
        }

        /// <summary>
        /// 文件保存目录：参数类别下启用的参数值（第一列 ParamValue 为绝对路径），按 OrderID、ParamValueID 排序
        /// </summary>
        /// <param name="ParamTypeID">参数类别编号（如 2010）</param>
        /// <returns></returns>
        public DataTable SelectFilePath(long ParamTypeID)
        {
            // Only the ParamValue column of enabled rows is returned, so callers read column 0;
            // the numeric type id is sent as a VarChar(100) parameter.
            string sql = "Select A.ParamValue From System_ParamValue A WITH(NOLOCK) Where A.ParamTypeID=@ParamTypeID And A.Status=1 Order By A.OrderID,A.ParamValueID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", SqlDbType.VarChar, 100, ParamTypeID.ToString());
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 根据ParamTypeID获取参数类型名称ParamFlagName
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <returns></returns>
        public DataTable GetParamValueName(string ParamTypeID)
        {
            // Returns every column of every row of the type, with no Status filter and no ORDER
            // BY, so row order is not fixed.
            string str = string.Format(@"Select * From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='{0}' ", PublicFuction.CStrToSqlStr(ParamTypeID));
            DataTable dt = new DataTable();
            DataSource.Query(str, null, dt);
            return dt;
        }

        public int GetParamTypeManageLevel(string ParamTypeID)
        {
            // Memoizes each type's ManageLevel in the static htParamTypeLevel keyed by the type id
            // text, so "30" and " 30" are separate keys. InitCache never clears this table, so a
            // changed ManageLevel is only seen after a restart.
            if (htParamTypeLevel.ContainsKey(ParamTypeID))
            {
                return PublicFuction.CNullToInt(htParamTypeLevel[ParamTypeID]);
            }
            else
            {
                // An unknown type, or one whose ManageLevel converts to 0, yields 0, and that 0 is
                // memoized like any other level.
                int ManageLevel = 0;
                DataTable dtParamType = GetParamType(ParamTypeID);
                if (dtParamType != null && dtParamType.Rows.Count > 0)
                {
                    ManageLevel = PublicFuction.CNullToInt(dtParamType.Rows[0]["ManageLevel"]);
                }
                // Hashtable.Add throws on a duplicate key; if another caller stored the same type
                // first, the exception is swallowed and the freshly read level is still returned.
                try
                {
                    htParamTypeLevel.Add(ParamTypeID, ManageLevel);
                }
                catch { }
                return ManageLevel;
            }
        }

        /// <summary>
        /// 获取集团公司层级的系统参数值 
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string getParamValue(string ParamTypeID, string ParamValueID, string GroupID, string CompanyID)
        {
            string strParamValue = string.Empty;
            if (IsRunCache)
            {
                DataTable dt = ParamValue();
                // ISNULL in the DataTable expression treats a NULL CompanyID or GroupID as '', so
                // passing empty strings selects rows with no company and no group; ParamValueID is
                // unquoted and must be numeric.
                DataRow[] dr = dt.Select("ParamTypeID='" + ParamTypeID + "' And ParamValueID=" + ParamValueID + " AND ISNULL(CompanyID,'')='" + CompanyID + "' AND ISNULL(GroupID,'')='" + GroupID + "'");

                if (dt != null && dr.Length > 0)
                {
                    strParamValue = dr[0]["ParamValue"].ToString().Trim();
                }
            }
            else
            {
                // The uncached path asks for the exact group and company row; this lookup has no
                // hashtable memo.
                strParamValue = GetParamValue(PublicFuction.CNullToInt64(ParamTypeID), PublicFuction.CNullToInt(ParamValueID), GroupID, CompanyID);
            }
            // An empty result, whether from no scoped row or from a scoped row with a blank value,
            // falls back to the two-argument getParamValue, which applies the ManageLevel rules.
            // Example: GroupID 'G1', CompanyID 'C1' with no such row returns the ungrouped or
            // user-group value instead.
            if (String.IsNullOrEmpty(strParamValue))
            {
                strParamValue = getParamValue(ParamTypeID, ParamValueID);
            }

            return strParamValue;
        }

        /// <summary>
        /// 根据映射值获取参数值名称ParamValueName
        /// </summary>
        /// <param name="ParamTypeID">参数类型ID</param>
        /// <param name="_ParamValue">参数ParamValue名称</param>
        /// <returns></returns>
        public string getParamValueName(string ParamTypeID, string _ParamValue)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dt = ParamValue();
                // No Status filter here, so disabled rows can supply the name; the first match in
                // cached order wins.
                DataRow[] dr = dt.Select("ParamTypeID='" + ParamTypeID + "' And ParamValue='" + _ParamValue + "' ");

                if (dt != null && dr.Length > 0)
                {
                    return dr[0]["ParamValueName"].ToString().Trim();
                }
                return string.Empty;
            }

            else
            {
                // The uncached SQL has no ORDER BY, so with several rows the database decides
                // which name comes first.
                string sql = "Select ParamValueName From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='" + PublicFuction.CStrToSqlStr(ParamTypeID) + "' And  ParamValue='" + PublicFuction.CStrToSqlStr(_ParamValue) + "'";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0].ToString().Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 根据ParamValueID获取参数值名称ParamValueName
        /// </summary>
        /// <param name="ParamTypeID">参数类型ID</param>
        ///  <param name="ParamValueID">参数类型值</param>
        /// <returns></returns>
        public string getParamValueName(string ParamTypeID, long ParamValueID)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dt = ParamValue();
                // ParamValueID is quoted in the cached expression but numeric in the SQL below;
                // both branches fall through to the final empty-string return when nothing
                // matches.
                DataRow[] dr = dt.Select("ParamTypeID='" + ParamTypeID + "' And ParamValueID='" + ParamValueID + "' ");

                if (dt != null && dr.Length > 0)
                {
                    return dr[0]["ParamValueName"].ToString().Trim();
                }
            }

            else
            {
                // The long is formatted directly into the SQL, while the type id is escaped and
                // quoted.
                string sql = string.Format(@"Select ParamValueName From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='{0}' And  ParamValueID={1}"
                                            , PublicFuction.CStrToSqlStr(ParamTypeID), ParamValueID);
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 根据映射值、父参数获取参数值名称ParamValueName
        /// </summary>
        /// <param name="ParamTypeID">参数类型ID</param>
        /// <param name="_ParamValue">参数ParamValue名称</param>
        /// <param name="fatherParamValueID">父参数</param>
        /// <returns></returns>
        public string getParamValueName(string ParamTypeID, string _ParamValue, string fatherParamValueID)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dt = ParamValue();
                // Adds a match on fatherParamValueID to the value lookup; no Status filter
                // applies, and the first cached match supplies the name.
                DataRow[] dr = dt.Select("ParamTypeID='" + ParamTypeID + "' And ParamValue='" + _ParamValue + "' And fatherParamValueID='" + fatherParamValueID + "' ");

                if (dt != null && dr.Length > 0)
                {
                    return dr[0]["ParamValueName"].ToString().Trim();
                }
                return string.Empty;
            }

            else
            {
                string sql = "Select ParamValueName From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='" + PublicFuction.CStrToSqlStr(ParamTypeID) + "' And  ParamValue='" + PublicFuction.CStrToSqlStr(_ParamValue) + "' And fatherParamValueID='" + PublicFuction.CStrToSqlStr(fatherParamValueID) + "' ";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0].ToString().Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 根据映射值获取参数值说明文字(如部门参数说明文字为该部门的报表发送邮箱)
        /// </summary>
        /// <param name="ParamTypeID">参数类型ID</param>
        /// <param name="ParamValueID">参数ParamValueID</param>
        /// <returns></returns>
        public string getParamText(string ParamTypeID, string ParamValueID)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dt = ParamValue();
                // Reads the ParamText column of rows of any status; on a miss both branches fall
                // through to the final empty string.
                DataRow[] dr = dt.Select("ParamTypeID='" + ParamTypeID + "' And ParamValueID='" + ParamValueID + "' ");

                if (dt != null && dr.Length > 0)
                {
                    return dr[0]["ParamText"].ToString().Trim();
                }
            }

            else
            {
                // Both ids are escaped and quoted; the first row the database returns supplies the
                // text.
                string sql = string.Format(@"Select ParamText From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='{0}' And  ParamValueID='{1}'"
                                           , PublicFuction.CStrToSqlStr(ParamTypeID), PublicFuction.CStrToSqlStr(ParamValueID));
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取说明文字ParamText
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string getParamText(string ParamTypeID, string ParamValueID, int manageLevel)
        {
            string retVal = string.Empty;
            StringBuilder sql = new StringBuilder();
            // Builds a batch whose @GroupID stays unset unless manageLevel is 1, in which case it
            // becomes the current user's OwnerGroupID; the INNER JOIN means a user without a
            // matching System_Department row is left unset too.
            sql.AppendLine("DECLARE @GroupID VARCHAR(100)");
            if (manageLevel == 1)
            {
                sql.AppendLine("SELECT @GroupID=a.OwnerGroupID FROM dbo.System_Users a WITH(NOLOCK) ");
                sql.AppendLine("INNER JOIN dbo.System_Department b  WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
                sql.AppendLine("WHERE a.UserID=@UserID");
            }
            // ISNULL turns an unset or NULL group into '', so the filter below then matches rows
            // whose GroupID is NULL or empty.
            sql.AppendLine("SELECT @GroupID=ISNULL(@GroupID,'')");
            sql.AppendLine("SELECT ParamText FROM dbo.system_paramValue a WITH(NOLOCK) ");
            sql.AppendLine("INNER JOIN System_ParamType b  WITH(NOLOCK) ON a.ParamTypeID=b.ParamTypeID");
            sql.AppendLine("WHERE a.ParamTypeID=@ParamTypeID AND a.ParamValueID=@ParamValueID");
            // Only types whose System_ParamType.ParamKind is 1 take part; for other kinds the
            // query returns nothing and the fallback below is used.
            sql.AppendLine("AND ISNULL(b.ParamKind,0)=1 ");
            sql.AppendLine("AND ISNULL(a.GroupID,'')=@GroupID");

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@ParamTypeID", SqlDbType.VarChar, 200, ParamTypeID);
            paramList.addParameter("@ParamValueID", SqlDbType.VarChar, 200, ParamValueID);

            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), paramList, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    retVal = PublicFuction.CNullToStr(dt.Rows[0]["ParamText"]);
                }
                else
                {
                    // With no scoped row this falls back to the two-argument getParamText, which
                    // ignores group and ParamKind and may read the cache. Example: level 1, user
                    // in group G2, no G2 row for the value, so the text of the first row matching
                    // the type and id is returned.
                    retVal = getParamText(ParamTypeID, ParamValueID);
                }
            }
            return retVal;
        }

        /// <summary>
        /// 获取ParamValue
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string GetParamValue(long ParamTypeID, int ParamValueID)
        {
            // The memo key is "type_value", e.g. ParamTypeID 30 and ParamValueID 5 give "30_5";
            // the keys built by the precinct overload always contain at least two underscores, so
            // the two kinds never collide.
            string key = string.Format("{0}_{1}", ParamTypeID, ParamValueID);
            // The memo is only read when IsRunHashtableCache is on, yet successful lookups below
            // are stored whatever the switch says.
            if (IsRunHashtableCache)
            {
							
                // A hit returns the stored text without touching the database.
                if (htValue.ContainsKey(key))
                {
                    return htValue[key].ToString();
                }
            }
            // Both ids are numbers, so they are formatted straight into the SQL; the first row's
            // ParamValue, trimmed, is the answer.
            string str = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} ", ParamTypeID, ParamValueID);
            DataTable dt = new DataTable();
            DataSource.Query(str, null, dt);
            if (dt.Rows.Count > 0)
            {
                string strValue = dt.Rows[0][0].ToString().Trim();
                // Only found values are memoized; a miss returns an empty string and is queried
                // again next time. A duplicate key from a concurrent store makes Add throw, which
                // is ignored.
                try
                {
                    lock (_lock)
                    {
                        htValue.Add(key, strValue);
                    }
                }
                catch { }
                return strValue;
            }
            else
                return string.Empty;
        }



        /// <summary>
        /// 获取ParamFlag
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string GetParamFlag(string ParamTypeID, string ParamValueID)
        {
            // Reads ParamFlag with no Status filter and no memo; an empty string means no row or a
            // blank flag.
            string str = string.Format(@"Select ParamFlag From System_ParamValue  WITH(NOLOCK) Where ParamTypeID='{0}' And ParamValueID='{1}' ", PublicFuction.CStrToSqlStr(ParamTypeID), PublicFuction.CStrToSqlStr(ParamValueID));
            DataTable dt = new DataTable();
            DataSource.Query(str, null, dt);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString().Trim();
            else
                return string.Empty;
        }


        /// <summary>
        /// 获取集团公司层级的系统参数值 
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string GetParamValue(long ParamTypeID, int ParamValueID, string GroupID, string CompanyID)
        {
            // Placeholder {2} receives CompanyID and {3} receives GroupID, matching the columns
            // they are compared with; ISNULL makes NULL columns equal ''.
            string str = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} AND ISNULL(CompanyID,'')='{2}' AND ISNULL(GroupID,'')='{3}'",
                                        ParamTypeID, ParamValueID, PublicFuction.CStrToSqlStr(CompanyID), PublicFuction.CStrToSqlStr(GroupID));
            DataTable dt = new DataTable();
            DataSource.Query(str, null, dt);
            if (dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString().Trim();
            else
                return string.Empty;
        }

        /// <summary>
        /// 获取集团公司层级的系统参数值 
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string GetParamValue(long ParamTypeID, string PrecinctID,string ParamValueName)
        {
            // The memo key is "type_precinct_name", e.g. 30, "12" and "Cash" give "30_12_Cash";
            // values found are stored under the lock even when the hashtable switch is off.
            string key = string.Format("{0}_{1}_{2}", ParamTypeID, PrecinctID,ParamValueName);
            if (IsRunHashtableCache)
            {

                if (htValue.ContainsKey(key))
                {
                    return htValue[key].ToString();
                }
            }
            // PrecinctID is compared as quoted text and the name must match exactly; no Status
            // filter applies.
            string str = string.Format(@"Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And PrecinctID='{1}' AND ParamValueName = '{2}' ", ParamTypeID, PublicFuction.CStrToSqlStr(PrecinctID), PublicFuction.CStrToSqlStr(ParamValueName));
            DataTable dt = new DataTable();
            DataSource.Query(str, null, dt);
            if (dt.Rows.Count > 0)
            {
                string strValue = dt.Rows[0][0].ToString().Trim();
                try
                {
                    lock (_lock)
                    {
                        htValue.Add(key, strValue);
                    }
                }
                catch { }
                return strValue;
            }
            else
                return string.Empty;
        }


        /// <summary>
        /// 获取ParamValue
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public static string GetParamValue(DataTable dt, long ParamTypeID, int ParamValueID)
        {
            // Works only on a table the caller supplies, which must have ParamTypeID, ParamValueID
            // and ParamValue columns, such as the one GetParam returns; unlike the other lookups
            // the value is not trimmed.
            DataRow[] dr = dt.Select(string.Format(@"ParamTypeID='{0}' And ParamValueID={1}", ParamTypeID, ParamValueID));
            if (dr.Length > 0)
                return dr[0]["ParamValue"].ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// 通过ParamTypeID获得entity
        /// </summary>
        /// <param name="Condition">条件</param>
        /// <returns></returns>
        public DataTable queryParam(string Condition)
        {
            // Enabled rows only; Condition is appended after Status=1 and must be empty or start
            // with AND/OR; sorted by type, then OrderID, then ParamValueID.
            string Sql = @" Select * From System_ParamValue  WITH(NOLOCK)  
Where Status=1 " + Condition + @" 
Order By ParamTypeID,OrderID,ParamValueID 
";

            DataTable dtTemp = new DataTable();

            DataSource.Query(Sql, null, dtTemp);

            return dtTemp;
        }


        /// <summary>
        /// 通过OrderID获得entity
        /// </summary>
        /// <param name="Condition">条件</param>
        /// <returns></returns>
        public DataTable selectParam(string Condition)
        {
            // Same filter as queryParam(string) but ordered by OrderID first, so values of
            // different types interleave by their OrderID.
            string Sql = @" Select * From System_ParamValue   WITH(NOLOCK) 
Where Status=1 " + Condition + @" 
Order By OrderID,ParamTypeID,ParamValueID 
";

            DataTable dtTemp = new DataTable();

            DataSource.Query(Sql, null, dtTemp);

            return dtTemp;
        }

        /// <summary>
        /// 通过OrderID获得entity
        /// </summary>
        /// <param name="Condition">条件</param>
        /// <returns></returns>
        public DataTable selectParamAll(string Condition)
        {
            // Like selectParam without the Status filter, so disabled rows are included.
            string Sql = @" Select * From System_ParamValue   WITH(NOLOCK) 
Where 1=1 " + Condition + @" 
Order By OrderID,ParamTypeID,ParamValueID 
";

            DataTable dtTemp = new DataTable();

            DataSource.Query(Sql, null, dtTemp);

            return dtTemp;
        }



        /// <summary>
        /// 获取id
        /// </summary>
        /// <returns>最大的BusinessId</returns>
        public long getMaxBusinessId(string paramTypeID)
        {
            // ISNULL(MAX(...),0) makes the query return a row even for a type with no values,
            // giving 0, so the first value added to a new type gets ParamValueID 1; for existing
            // IDs 1, 2 and 7 the add methods compute 8.
            string sql = " SELECT ISNULL(MAX(ParamValueID),0) AS MaxID FROM " + TableName + " WITH(NOLOCK) WHERE ParamTypeID = '" + PublicFuction.CStrToSqlStr(paramTypeID) + "'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // The base-class getMaxBusinessId is used only when no row comes back at all.
            if (dt != null && dt.Rows.Count > 0)
            {
                return System.Convert.ToInt64(dt.Rows[0].ItemArray[0]);
            }
            else
                return base.getMaxBusinessId();
        }

        public ReturnCode SetParamValue(long ParamTypeID, long ParamValueID, string ParamValue)
        {
            // One batch does an update-or-insert: an existing row for the type and value id gets
            // the new ParamValue; otherwise a row with only these three columns is inserted and
            // the other columns take their defaults. Both ids are numbers pasted into the text,
            // while the value is escaped.
            string sql = "IF Exists(SELECT ParamValue FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID = " + ParamTypeID + " And ParamValueID=" + ParamValueID + " )\n" + @"Begin
 Update System_ParamValue WITH(ROWLOCK) Set ParamValue='" + PublicFuction.CStrToSqlStr(ParamValue) + @"' Where ParamTypeID = " + ParamTypeID + " And ParamValueID=" + ParamValueID + @" 
End
Else 
Begin
 Insert Into System_ParamValue(ParamTypeID,ParamValueID,ParamValue)Select " + ParamTypeID + "," + ParamValueID + ",'" + PublicFuction.CStrToSqlStr(ParamValue) + @"' 
End
";

            ReturnCode ret = DataSource.Execute(sql, null);

            // The cache is rebuilt whatever the execution result, and the ReturnCode is passed
            // back unchanged.
            InitCache();

            return ret;
        }

        public static DataTable GetParam(string ParamTypeID, string ParamValueID)
        {

            // Both filters are pasted into IN (...) unchanged, so each must be a comma list such
            // as "30,31"; an empty or null argument drops that filter, and with both empty every
            // row of the table is returned.
            string sql = @" SELECT ParamTypeID,ParamValueID,ParamValue,ParamValueName,CompanyID,GroupID From System_ParamValue  WITH(NOLOCK) Where 1=1 
";

            if (!string.IsNullOrEmpty(ParamTypeID))
            {
                sql += @" And ParamTypeID IN( " + ParamTypeID + ") ";
            }
            if (!string.IsNullOrEmpty(ParamValueID))
            {
                sql += @" And ParamValueID IN(" + ParamValueID + @") 
";
            }

            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);

            return dt;
        }


        public DataTable GetParamItem(string ParamTypeID, string GroupID, string CompanyID, bool useUpperLevelWhenNotExists)
        {
            int ManageLevel = 0;
            // ManageLevel comes from the static memo, so the delegated overload sees the level
            // read when the type was first looked up.
            ManageLevel = GetParamTypeManageLevel(ParamTypeID);
            return GetParamItem(ParamTypeID, ManageLevel, GroupID, CompanyID, useUpperLevelWhenNotExists);
        }

        public DataTable GetParamItem(string ParamTypeID, int ManageLevel, string GroupID, string CompanyID,
            bool useUpperLevelWhenNotExists)
        {
            // Level 0 returns only the unscoped rows: CompanyID and GroupID must be exactly '', so
            // rows where they are NULL are left out. ParamTypeID is pasted into IN (...) and, if
            // empty, rows of all types are returned.
            if (ManageLevel == 0)
            {
                string sql = @" SELECT ParamTypeID,ParamValueID,ParamValue,ParamValueName,CompanyID,GroupID From System_ParamValue  WITH(NOLOCK) Where 1=1 
";

                if (!string.IsNullOrEmpty(ParamTypeID))
                {
                    sql += @" And ParamTypeID IN( " + ParamTypeID + ") ";
                }
                sql += @" and CompanyID ='' and GroupID =''";


                DataTable dt = new DataTable();

                DataSource.Query(sql, null, dt);

                return dt;
            }
            else if (ManageLevel == 1)
            {
                // The DECLARE is commented out, so @GroupID is the caller's parameter; the first
                // statement turns a NULL group into ''.
                string sql = @"
                   -- DECLARE @GroupID VARCHAR(100)
                   -- SELECT @GroupID=a.OwnerGroupID FROM dbo.System_Users a
                   -- WHERE a.UserID=@UserID
                    SELECT @GroupID=ISNULL(@GroupID,'')";
                // With fallback: the group's own rows with CompanyID '' plus, for every
                // ParamValueID the group has no row for, the rows with GroupID ''. Example: group
                // G1 has IDs 1 and 2, ungrouped rows have 1, 2 and 3, giving G1's 1 and 2 and the
                // ungrouped 3. The NOT IN subquery counts any G1 row, whatever its CompanyID.
                if (useUpperLevelWhenNotExists)
                {
                    sql += @"
	                select  ParamTypeID,ParamValueID,ParamValue,ParamValueName,CompanyID,GroupID 
                    from System_ParamValue  WITH(NOLOCK) where ParamTypeID = @ParamTypeID and 
	                ((GroupID =@GroupID and CompanyID='') or (GroupID ='' and ParamValueID not in (
		                select  ParamValueID from System_ParamValue  WITH(NOLOCK) where ParamTypeID = @ParamTypeID and GroupID =@GroupID)))
                ";
                }
                else
                {
                    // Without fallback only the group's rows with CompanyID '' are returned,
                    // possibly none.
                    sql += @"
	                select  ParamTypeID,ParamValueID,ParamValue,ParamValueName,CompanyID,GroupID 
                    from System_ParamValue  WITH(NOLOCK) where ParamTypeID = @ParamTypeID and GroupID =@GroupID and CompanyID=''
                ";
                }

                ParameterList param = new ParameterList();
                param.addParameter("@ParamTypeID", SqlDbType.VarChar, 100, ParamTypeID);
                param.addParameter("@GroupID", SqlDbType.VarChar, 100, GroupID);
                DataTable dt = new DataTable();
                DataSource.Query(sql, param, dt);

                return dt;
            }
            else
            {
                // Any level other than 0 or 1 takes this company path; @GroupID and @CompanyID are
                // parameters, and NULLs become ''.
                string sql = @"
                    --DECLARE @GroupID VARCHAR(100)
                    SELECT @GroupID=ISNULL(@GroupID,'')
                    SELECT @CompanyID=ISNULL(@CompanyID,'') ";

                if (useUpperLevelWhenNotExists)
                {
                    // With fallback a table variable collects row IDs in priority order: company
                    // rows, then group rows for ParamValueIDs not yet taken, then any remaining
                    // row of the type whatever its scope. Example: C1 has ID 1, G1 has 1 and 2,
                    // ungrouped rows have 1 to 3; the result is C1's 1, G1's 2 and every row with
                    // ParamValueID 3. An empty CompanyID makes the first step take every row whose
                    // CompanyID is ''.
                    sql += @"
               declare @tbParamValue table(
		                ID				bigint,
		                ParamValueID	bigint
	                )
	                insert into @tbParamValue
	                select ID,ParamValueID from System_ParamValue  WITH(NOLOCK) where ParamTypeID = @ParamTypeID  and CompanyID =@CompanyID
	
	                insert into @tbParamValue
	                select ID,ParamValueID from System_ParamValue  WITH(NOLOCK) where ParamTypeID = @ParamTypeID and GroupID = @GroupID and ParamValueID not in 
	                (select ParamValueID from @tbParamValue )
	
	                insert into @tbParamValue
	                select ID,ParamValueID from System_ParamValue  WITH(NOLOCK) where ParamTypeID = @ParamTypeID and ParamValueID not in 
	                (select ParamValueID from @tbParamValue )
	
	                select ParamTypeID,ParamValueID,ParamValue,ParamValueName,CompanyID,GroupID  from 
	                System_ParamValue  WITH(NOLOCK) where ParamTypeID = @ParamTypeID and ID in(
		                select ID from @tbParamValue)
                ";
                }
                else
                {
                    // Without fallback only the rows of the given company are returned.
                    sql += @"
	                select  ParamTypeID,ParamValueID,ParamValue,ParamValueName,CompanyID,GroupID 
                    from System_ParamValue  WITH(NOLOCK) where ParamTypeID = @ParamTypeID and CompanyID=@CompanyID
                ";
                }

                ParameterList param = new ParameterList();
                param.addParameter("@ParamTypeID", SqlDbType.VarChar, 100, ParamTypeID);
                param.addParameter("@GroupID", SqlDbType.VarChar, 100, GroupID);
                param.addParameter("@CompanyID", SqlDbType.VarChar, 100, CompanyID);
                DataTable dt = new DataTable();
                DataSource.Query(sql, param, dt);

                return dt;
            }

        }


        /// <summary>
        /// 打印模式参数说明
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="SelectID"></param>
        /// <returns></returns>
        public static string GetPrintParam(string ParamTypeID, string SelectID)
        {
            string retStr = "";
            // Reads every row of the type, enabled or not, ordered by OrderID.
            string sql = " SELECT * FROM System_ParamValue  WITH(NOLOCK) WHERE ParamTypeID = '" + PublicFuction.CStrToSqlStr(ParamTypeID) + "' Order By OrderID \n";
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            StringBuilder strhtm = new StringBuilder();
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                // One disabled checkbox and label per row; a box is checked only when SelectID is
                // non-null and equals the row's ParamValueID text, so a null SelectID leaves every
                // box unchecked.
                strhtm.Append("<input type=checkbox disabled=disabled " + (!(SelectID == null || !dtTemp.Rows[i]["ParamValueID"].ToString().Equals(SelectID)) ? "checked" : "") + " /><label>" + dtTemp.Rows[i]["ParamValueName"].ToString() + "</label>");
            }

            retStr = strhtm.ToString();
            return retStr;
        }

        /// <summary>
        /// 插入XML格式的字符串
        /// </summary>
        /// <param name="xmlTable"></param>
        /// <returns></returns>
        public int InsertXml(string xmlTable, string ParamTypeID)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // Setting XmlResolver to null stops LoadXml from fetching external resources the
                // document refers to.
                doc.XmlResolver = null;
                doc.LoadXml(xmlTable);
                // Each Item element must contain a ValueName child; if one lacks it,
                // SelectSingleNode returns null, the InnerText access throws, and the catch
                // returns -31 before anything is executed.
                XmlNodeList xl = doc.GetElementsByTagName("Item");
                StringBuilder strSql = new StringBuilder();
                // The batch first deletes every row of the type, so the XML replaces the whole
                // list; with no usable items the type ends up empty.
                strSql.Append("Delete System_ParamValue Where ParamTypeID='" + PublicFuction.CStrToSqlStr(ParamTypeID) + "' \n");
                for (int i = 0; i < xl.Count; i++)
                {
                    bool dat = false;
                    string insertStr = "Insert Into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamValue,OrderID)values(";
                    insertStr += "'" + PublicFuction.CStrToSqlStr(ParamTypeID) + "',";//参数类型ID
                    // The item's position i becomes ParamValueID, OrderID and ParamValue alike, so
                    // skipped items leave gaps. Example: ValueNames "A", "" and "C" insert rows
                    // for A with 0 and for C with 2 in all three columns.
                    insertStr += "'" + i.ToString() + "',";//参数ID
                    string ParamValueName = xl[i].SelectSingleNode("ValueName").InnerText.Trim();
                    if (ParamValueName.Length > 0)
                    {
                        insertStr += "'" + PublicFuction.CStrToSqlStr(ParamValueName.Trim()) + "',";//名称                                              
                    }
                    else
                    {
                        dat = true;
                    }
                    insertStr += "'" + i.ToString() + "',";//顺序
                    insertStr += "'" + i.ToString() + "') \n";
                    // Items with a blank ValueName are built but never appended to the batch.
                    if (!dat)
                    {
                        strSql.Append(insertStr);
                    }
                }
                // The delete and all inserts run in one Execute call; its Code is returned and the
                // cache is rebuilt afterwards.
                int ret = DataSource.Execute(strSql.ToString(), null).Code;
                InitCache();
                return ret;
            }
            catch
            {
                // Any exception, including malformed XML, returns -31 without rebuilding the
                // cache.
                return -31;
            }
        }
        /// <summary>
        /// 判断是否使用
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable findIsUsed(string id, string TypeID)
        {
            string sql = "";
            // The id here is the row's ID column, not ParamValueID; it is escaped and quoted once
            // and the quoted text is reused in whichever query is built.
            id = "'" + PublicFuction.CStrToSqlStr(id) + "'";

            if (TypeID == "10400537")
            {
                // Because the WHERE tests columns of b, the left join acts like an inner join:
                // only certificates whose CertificateName and CertificateType point at this value
                // row come back.
                sql = @" SELECT * FROM HR_Certificate a   WITH(NOLOCK) 
 left join System_ParamValue  b  WITH(NOLOCK)  on b.ParamTypeID = 10400537 and b.ParamValueID = a.CertificateName and b.fatherParamTypeID=a.CertificateType 
 WHERE b.ParamTypeID = " + TypeID + " and b.ID = " + id;
            }
            else if (TypeID == "30551205")
            {
                // Two sources are combined with UNION ALL; rows holding 1 come from schedule users
                // and rows holding 2 from check-standard frequencies, and any row means the value
                // is referenced.
                sql = @" SELECT 1 FROM Quality_QualitySchduleUser a  WITH(NOLOCK) 
 left join System_ParamValue  b  WITH(NOLOCK)  on b.ParamTypeID = 30551205 and b.ParamValueID = a.Position 
 WHERE b.ParamTypeID = " + TypeID + " and b.ID = " + id
+ " UNION ALL "
+ @" SELECT 2 FROM Quality_QualityCheckStandard a WITH(NOLOCK)   INNER JOIN Quality_QualityCheckStandardItem b WITH(NOLOCK) ON a.id = b.QualityCheckStandardID   INNER JOIN Quality_QualityFrequency c WITH(NOLOCK) ON b.id = c.ItemID   left join System_ParamValue d WITH(NOLOCK) on d.ParamTypeID = 30551205 and d.ParamValueID = c.Position 
 WHERE d.ParamTypeID = " + TypeID + " and d.ID = " + id;                                                                                               
            }
                else if (TypeID == "30350005")//支付方式
            {
                // Counts non-cancelled rows in three tables whose BillType equals the value's
                // ParamValue, treating NULL as ''; the outer filter keeps only positive counts, so
                // an empty result means no use was found. Each {0} is replaced by the quoted id.
                sql = @"select * from(
select COUNT(1) TotalCount from Wygl_Charge_ChargePayment a with(nolock) 
inner join System_ParamValue sp with(nolock) on sp.ParamTypeID=30350005 and isnull(sp.ParamValue,'')=isnull(a.BillType,'')
where sp.ID={0} and IsCanceled=0
union all
select Count(1) TotalCount from Wygl_Charge_ChargeDepositDetail a with(nolock) 
inner join System_ParamValue sp with(nolock) on sp.ParamTypeID=30350005 and isnull(sp.ParamValue,'')=isnull(a.BillType,'')
where sp.ID={0} and IsCanceled=0
union all
select Count(1) TotalCount from Wygl_Charge_PrePaymentDetail a with(nolock) 
inner join System_ParamValue sp with(nolock) on sp.ParamTypeID=30350005 and isnull(sp.ParamValue,'')=isnull(a.BillType,'')
where sp.ID={0} and IsCanceled=0)gb where gb.TotalCount>0";
                sql = string.Format(sql, id);
            }
            // For any other TypeID the query text stays empty and is passed to DataSource.Query as
            // it is.
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        public DataTable findIsCharge(string id, string TypeID)
        {
            string sql1 = "";
            id = "'" + PublicFuction.CStrToSqlStr(id) + "'";
            // Both id and TypeID are escaped and quoted for pasting into the three batches.
            TypeID = "'" + PublicFuction.CStrToSqlStr(TypeID) + "'";
            string sql2 = "";
            string sql3 = "";
            // Each batch first loads the value's ParamValue into a varchar(100) variable, then
            // looks for one row whose DiscountType equals it; if no value row exists the variable
            // stays NULL and nothing matches.
            sql1 = @" DECLARE @ParamValue varchar(100) 
 select @ParamValue = ParamValue from System_ParamValue where ParamTypeID = " + TypeID + " and ID = " + id + @" 
 select top(1) 1  from  Wygl_Charge_CustomerChargeDetail a  WITH(NOLOCK) where DiscountType =@ParamValue ";
            sql2 = @" DECLARE @ParamValue varchar(100) 
 select @ParamValue = ParamValue from System_ParamValue where ParamTypeID = " + TypeID + " and ID = " + id + @" 
 select top(1) 1  from  Wygl_Charge_ChargePayment a  WITH(NOLOCK) where DiscountType =@ParamValue ";
            sql3 = @" DECLARE @ParamValue varchar(100) 
 select @ParamValue = ParamValue from System_ParamValue where ParamTypeID = " + TypeID + " and ID = " + id + @" 
 select top(1) 1  from  Wygl_Charge_DiscountDetail a  WITH(NOLOCK) where DiscountType =@ParamValue ";
            DataTable dt1 = new DataTable();
            // The three tables are checked in order and the first non-empty result is returned, so
            // later queries run only when earlier ones find nothing; with no use at all a new
            // empty table comes back.
            DataSource.Query(sql1, null, dt1);
            if (dt1.Rows.Count >0)
            { 
                return dt1;
            }
             DataTable dt2 = new DataTable();
            DataSource.Query(sql2, null, dt2);
            if (dt2.Rows.Count > 0)
            {
                return dt2;
            }  
            DataTable dt3 = new DataTable();
            DataSource.Query(sql3, null, dt3);
            if (dt3.Rows.Count > 0)
            {
                return dt3;
            }
            return new DataTable();
        }
        /// <summary>
        /// 获取指定ParamTypeID、指定项目范围值的参数ParamValue，返回DataTable
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="Precincts"></param>
        /// <returns></returns>
        public DataTable QueParamPrecinct(long ParamTypeID, string Precincts)
        {
            //使用系统缓存
            if (IsRunCache)
            {
                //显示系统缓存里的数据
                DataTable dtParam = ParamValue();
                // Precincts is pasted into IN (...) in both the DataTable expression and the SQL,
                // so it must be a non-empty comma list such as "0,12"; only enabled rows are
                // returned, sorted by OrderID then ParamValueID.
                DataRow[] dr = dtParam.Select("ParamTypeID='" + ParamTypeID.ToString() + "' And Status=1 And PrecinctID in(" + Precincts + ") ", "OrderID,ParamValueID");

                return PublicFunction.DR2DataTable(dr);
            }

            else
            {
                string sql = "Select A.* From System_ParamValue A  WITH(NOLOCK)  Where A.ParamTypeID='" + ParamTypeID + "' And A.Status=1 And PrecinctID in(" + Precincts + ")  Order By A.OrderID,A.ParamValueID ";
                DataTable dtTemp = new DataTable();
                DataSource.Query(sql, null, dtTemp);
                return dtTemp;
            }
        }
        /// <summary>
        /// 多项目读取该项目的字典值；否则取多项目的字典值
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public DataTable QueParamPrecinctOrNone(long ParamTypeID, string PrecinctID)
        {
            // One batch: if the precinct has any enabled values of the type, those are returned;
            // otherwise the enabled values with PrecinctID 0. Example: precinct 12 with no rows of
            // its own gets the PrecinctID 0 list.
            string sql = @"
             if exists( Select 1 From System_ParamValue A  WITH(NOLOCK)  Where A.ParamTypeID=@ParamTypeID And A.Status=1 And PrecinctID = @PrecinctID)
 begin
	 Select A.* From System_ParamValue A  WITH(NOLOCK)  
	 Where A.ParamTypeID=@ParamTypeID And A.Status=1 And PrecinctID  =@PrecinctID   Order By A.OrderID,A.ParamValueID
 end
 else
 begin
	Select A.* From System_ParamValue A  WITH(NOLOCK)  
	Where A.ParamTypeID=@ParamTypeID And A.Status=1 and a.PrecinctID=0   Order By A.OrderID,A.ParamValueID
 end
            ";
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@ParamTypeID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ParamTypeID));
            // PrecinctID arrives as text and is converted with CNullToInt64 before being sent as
            // BigInt; the type id travels as VarChar(100).
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PrecinctID));

            DataSource.Query(sql, param, dt);

            return dt;
        }

        /// <summary>
        /// 获取系统参数值(添加项目PRECINCTID)
        /// </summary>
        /// <param name="DataCode"></param>
        /// <param name="PrecinctS"></param>
        /// <param name="List"></param>
        public void GetSystemParamValueByPrecinct(string DataCode, string PrecinctS, List<SystemParamValueEntity> List)
        {
            // PrecinctS is pasted into IN (...) and must be a comma list; no Status filter is
            // applied, and rows come sorted by OrderID then ParamValueID.
            string sql = @"select * from System_ParamValue  WITH(NOLOCK) where ParamTypeID='" + PublicFuction.CStrToSqlStr(DataCode) + "' and PrecinctID in(" + PrecinctS + ") Order By OrderID,ParamValueID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Appends one entity per row, built from ParamValueID and ParamValueName as text,
                // to the caller's list without clearing it first.
                SystemParamValueEntity entity = new SystemParamValueEntity(PublicFuction.CNullToStr(dt.Rows[i]["ParamValueID"]),
                                                                            PublicFuction.CNullToStr(dt.Rows[i]["ParamValueName"]));
                List.Add(entity);
            }
        }
        #endregion

        #region 

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public int add(string paramTypeID, string paramValueName, string paramValue, string orderId, string precinctID)
        {
            // The new ParamValueID is one above the current maximum for the type, e.g. a maximum
            // of 7 gives 8.
            long max = getMaxBusinessId(paramTypeID) + 1;
            // Values are queued on the inherited Parameters collection and used by submit to
            // insert into the table given to the base constructor.
            this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
            this.Parameters.addParameter("@paramTypeID", paramTypeID);
            this.Parameters.addParameter("@paramValueName", paramValueName);
            this.Parameters.addParameter("@paramValue", paramValue);
            this.Parameters.addParameter("@orderId", orderId);
            this.Parameters.addParameter("@precinctID", precinctID);
            int ret = this.submit(OperatorType.Insert);
            // The cache is rebuilt whether or not the insert succeeded; the submit code is
            // returned unchanged.
            InitCache();
            return ret;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public int add1(string paramTypeID, string paramValueName, string paramValue, string orderId, string precinctID,string fatherParamTypeID)
        {
            long max = getMaxBusinessId(paramTypeID) + 1;
            this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
            this.Parameters.addParameter("@paramTypeID", paramTypeID);
            this.Parameters.addParameter("@paramValueName", paramValueName);
            this.Parameters.addParameter("@paramValue", paramValue);
            this.Parameters.addParameter("@orderId", orderId);
            this.Parameters.addParameter("@precinctID", precinctID);
            // An empty fatherParamTypeID leaves that column out of the insert.
            if (fatherParamTypeID != "")
                this.Parameters.addParameter("@fatherParamTypeID", fatherParamTypeID);
            //经纠纷业务员类别   2015-05-26
            if (fatherParamTypeID != "" && paramTypeID == "10052001")
            {
                // For type 10052001 the parent id is also copied into fatherParamValueID.
                this.Parameters.addParameter("@fatherParamValueID", fatherParamTypeID);
            }
            //诚意金业务员类别   2015-08-11
            if (fatherParamTypeID != "" && paramTypeID == "102021")
            {
                // Types 102021 and 102022 get the fixed fatherParamValueID values "1" and "2", but
                // only when a parent id was given.
                this.Parameters.addParameter("@fatherParamValueID", "1");
            }
            //折让金业务员类别   2015-08-11
            if (fatherParamTypeID != "" && paramTypeID == "102022")
            {
                this.Parameters.addParameter("@fatherParamValueID", "2");
            }
            // Unlike add, this insert is submitted with LoggerType.Business.
            int ret = this.submit(OperatorType.Insert, LoggerType.Business);
            InitCache();
            return ret;
        }
        /// <summary>
        /// 添加科目
        /// </summary>
        /// <returns></returns>
        public long add2(string paramTypeID, string paramValueName, string paramValue, string orderId)
        {
            long max = getMaxBusinessId(paramTypeID) + 1;
            this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
            this.Parameters.addParameter("@paramTypeID", paramTypeID);
            this.Parameters.addParameter("@paramValueName", paramValueName);
            this.Parameters.addParameter("@paramValue", paramValue);
            this.Parameters.addParameter("@orderId", orderId);
            // Success is recognized only by the code 100; then the cache is rebuilt and the new
            // ParamValueID is returned, otherwise -1 is returned and the cache is left as it was.
            // The insert uses LoggerType.NoLogger.
            if (this.submit(OperatorType.Insert, LoggerType.NoLogger) == 100)
            {
                InitCache();
                return max;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public int add3(string paramTypeID, string paramValueName, string paramValue, string orderId, string precinctID, string ParamFlag)
        {
            long max = getMaxBusinessId(paramTypeID) + 1;
            // Here ParamValueID is set to paramValue itself, so paramValue must be a number not
            // yet used in the type.
            this.Parameters.addParameter("@paramValueID", paramValue);
            this.Parameters.addParameter("@paramTypeID", paramTypeID);
            this.Parameters.addParameter("@paramValueName", paramValueName);
            this.Parameters.addParameter("@paramValue", paramValue);
            this.Parameters.addParameter("@orderId", orderId);
            this.Parameters.addParameter("@precinctID", precinctID);
            // ParamFlag is sent only when it is not the empty string.
            if (ParamFlag != "")
                this.Parameters.addParameter("@ParamFlag", ParamFlag);
            int ret = this.submit(OperatorType.Insert, LoggerType.Business);
            InitCache();
            return ret;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public int add4(string paramTypeID, string paramValueName, string paramValue, string orderId, string precinctID, string fatherParamTypeID, string paramText)
        {
            long max = getMaxBusinessId(paramTypeID) + 1;
            this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
            this.Parameters.addParameter("@paramTypeID", paramTypeID);
            this.Parameters.addParameter("@paramValueName", paramValueName);
            this.Parameters.addParameter("@paramValue", paramValue);
            this.Parameters.addParameter("@orderId", orderId);
            this.Parameters.addParameter("@precinctID", precinctID);
            // Same as add1 without the fatherParamValueID rules, with ParamText always written.
            this.Parameters.addParameter("@paramText", paramText);
            if (fatherParamTypeID != "")
                this.Parameters.addParameter("@fatherParamTypeID", fatherParamTypeID);
            int ret = this.submit(OperatorType.Insert, LoggerType.Business);
            InitCache();
            return ret;
        }

        /// <summary>
        /// 添加电子签章参数
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="paramValueName"></param>
        /// <param name="paramValue"></param>
        /// <param name="orderId"></param>
        /// <param name="precinctID"></param>
        /// <param name="fatherParamTypeID"></param>
        /// <param name="isApp"></param>
        /// <param name="CW_Code"></param>
        /// <param name="CW_Name"></param>
        /// <param name="IsHidden"></param>
        /// <returns></returns>
        public int add4(string paramTypeID, string paramValueName, string paramValue, string orderId, string precinctID,  string fatherParamTypeID,int isApp,string CW_Code,string CW_Name,int IsHidden)
        {
            long max = getMaxBusinessId(paramTypeID) + 1;
            this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
            this.Parameters.addParameter("@paramTypeID", paramTypeID);
            this.Parameters.addParameter("@paramValueName", paramValueName);
            this.Parameters.addParameter("@paramValue", paramValue);
            this.Parameters.addParameter("@orderId", orderId);
            this.Parameters.addParameter("@precinctID", precinctID);
            // The integer flags are sent as text; CW_Code and CW_Name are always written, the
            // parent id only when non-empty.
            this.Parameters.addParameter("@isApp", isApp.ToString());
            this.Parameters.addParameter("@IsHidden", IsHidden.ToString());
            this.Parameters.addParameter("@CW_Code", CW_Code);
            this.Parameters.addParameter("@CW_Name", CW_Name);
            if (fatherParamTypeID != "")
                this.Parameters.addParameter("@fatherParamTypeID", fatherParamTypeID);
            int ret = this.submit(OperatorType.Insert, LoggerType.Business);
            InitCache();
            return ret;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public int add5(string paramTypeID, string paramValueName, string paramValue, string orderId, string precinctID, string fatherParamTypeID,string paramFlagName,string  BankCode ,string  BYBankCode1)
        {
            long max = getMaxBusinessId(paramTypeID) + 1;
            this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
            this.Parameters.addParameter("@paramTypeID", paramTypeID);
            this.Parameters.addParameter("@paramValueName", paramValueName);
            this.Parameters.addParameter("@paramValue", paramValue);
            this.Parameters.addParameter("@orderId", orderId);
            this.Parameters.addParameter("@precinctID", precinctID);
            // The two bank codes are written only for type 30250025.
            if (paramTypeID == "30250025")
            {
                this.Parameters.addParameter("@BankCode", BankCode);
                this.Parameters.addParameter("@BYBankCode1", BYBankCode1);
            }
            int ret = this.submit(OperatorType.Insert, LoggerType.Business);
            InitCache();
            return ret;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public int delete(long Id)
        {
            // Deletes by the row's ID column, not by ParamValueID, and rebuilds the cache
            // afterwards.
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            int ret = this.submit(OperatorType.Delete, LoggerType.Business);
            InitCache();
            return ret;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        public int update(string paramValueName, string paramValue, string orderId, string precinctID, long id)
        {
            // A null argument leaves its column out of the update, so only non-null fields change;
            // the update user and time are always stamped.
            if (paramValueName != null)
                this.Parameters.addParameter("@paramValueName", paramValueName);
            if (paramValue != null)
                this.Parameters.addParameter("@paramValue", paramValue);
            if (orderId != null)
                this.Parameters.addParameter("@orderId", orderId);
            if (precinctID != null)
                this.Parameters.addParameter("@precinctID", precinctID);
            this.Parameters.addParameter("@UpdateUserID", SystemUsers.UserID.ToString());
            // UpdateTime is sent as DateTime.Now.ToString(), which uses the current culture's date
            // format.
            this.Parameters.addParameter("@UpdateTime", DateTime.Now.ToString());
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
            int ret = this.submit(OperatorType.Update);
            InitCache();
            return ret;
        }

        /// <summary>
        /// 修改(优化)
        /// </summary>
        /// <returns></returns>
        public int update11(string paramValueName, string paramValue, string orderId, string precinctID, long id, string fatherParamTypeID)
        {
            if (paramValueName != null)
                this.Parameters.addParameter("@paramValueName", paramValueName);
            if (paramValue != null)
                this.Parameters.addParameter("@paramValue", paramValue);
            if (orderId != null)
                this.Parameters.addParameter("@orderId", orderId);
            if (precinctID != null)
                this.Parameters.addParameter("@precinctID", precinctID);
            // fatherParamTypeID is always written, unlike the optional fields above; the update is
            // logged with LoggerType.Business.
            this.Parameters.addParameter("@fatherParamTypeID", fatherParamTypeID);
            this.Parameters.addParameter("@UpdateUserID", SystemUsers.UserID.ToString());
            this.Parameters.addParameter("@UpdateTime", DateTime.Now.ToString());
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
            int ret = this.submit(OperatorType.Update, LoggerType.Business);
            InitCache();
            return ret;
        }

        /// <summary>
        /// 修改(优化)
        /// </summary>
        /// <returns></returns>
        public int update1(string paramValueName, string paramValue, string orderId, string precinctID, long id, string fatherParamTypeID)
        {
            // num starts at 100 so that, when no guard query applies, the update runs.
            int num = 100;
            string sql = "";
            // Guard for paramValue "1": if the edited row is type 30350017 value 1 and row
            // 10000000/76 currently holds 0, the batch selects -1 and the update is refused.
            if (paramValue == "1")
            {
                sql ="if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ID ="+id+" and ParamTypeID = '30350017' and ParamValueID = 1) \n"+
                    "begin \n"+
                    "	if exists (select 1 from System_ParamValue  WITH(NOLOCK) where ParamTypeID = '10000000' and ParamValueID = 76 and ParamValue = 0) \n"+
                    "	begin \n"+
                    "		select -1 \n"+
                    "	end \n"+
                    "end  ";
            }
            else if (paramValue == "0")
            {
                // Guard for paramValue "0": if the edited row is 10000000/76 and row 30350017/1
                // currently holds 1, the batch selects -2. Together the two guards keep these
                // update paths from producing 30350017/1 = 1 while 10000000/76 = 0.
                sql = "if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ID =" + id + " and ParamTypeID = '10000000' and ParamValueID = 76) \n" +
                    "begin \n" +
                    "	if exists (select 1 from System_ParamValue  WITH(NOLOCK) where ParamTypeID = '30350017' and ParamValueID = 1 and ParamValue = 1) \n" +
                    "	begin \n" +
                    "		select -2 \n" +
                    "	end  \n" +
                    "end ";
            }
            if (sql.Length > 0)
            {
                DataTable dt = new DataTable();
                // When the guard batch selects nothing, no row comes back and num keeps 100.
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    num = int.Parse(dt.Rows[0][0].ToString());
                }
            }
            // Only a positive num lets update11 run; its result replaces num, so callers get -1,
            // -2 or the update's code.
            if (num > 0)
            {
                num =update11(paramValueName, paramValue, orderId, precinctID, id, fatherParamTypeID);
            }
            return num;
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        public int update2(string paramValueName, string paramValue, string orderId, string precinctID, long id)
        {
            // Same guard as update1, followed by the five-argument update, which does not write
            // fatherParamTypeID and is submitted without a logger type.
            int num = 100; 
            string sql = ""; 
            if (paramValue == "1")
            {
                sql = "if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ID =" + id + " and ParamTypeID = '30350017' and ParamValueID = 1) \n" +
                    "begin \n" +
                    "	if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ParamTypeID = '10000000' and ParamValueID = 76 and ParamValue = 0) \n" +
                    "	begin \n" +
                    "		select -1 \n" +
                    "	end \n" +
                    "end  ";
            }
            else if (paramValue == "0")
            {
                sql = "if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ID =" + id + " and ParamTypeID = '10000000' and ParamValueID = 76) \n" +
                    "begin \n" +
                    "	if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ParamTypeID = '30350017' and ParamValueID = 1 and ParamValue = 1) \n" +
                    "	begin \n" +
                    "		select -2 \n" +
                    "	end  \n" +
                    "end ";
            }
            if (sql.Length > 0)
            {
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    num = int.Parse(dt.Rows[0][0].ToString());
                }
            }
            if (num > 0)
            {
                num = update(paramValueName, paramValue, orderId, precinctID, id);
            }
            return num; 
        }
        
        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        public int update(string paramValueName, long id)
        {
            // Only the name changes; no update user or time is stamped, and the cache is rebuilt
            // afterwards.
            if (paramValueName != null)
                this.Parameters.addParameter("@paramValueName", paramValueName);
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
            int ret = this.submit(OperatorType.Update);
            InitCache();
            return ret;
        }

        /// <summary>
        /// 用于快捷键的更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode update(Hashtable ht, long ID)
        {
            // The SQL text is produced by PublicFunction.GetUpdateSql from the column/value pairs
            // in ht for the row with this ID and executed directly rather than through the
            // Parameters collection.
            string sql = PublicFunction.GetUpdateSql(ht, "System_ParamValue", ID);

            return DataSource.Execute(sql, null);
        }

        public ReturnCode add(Hashtable ht)
        {
            // Inserts the pairs in ht through PublicFunction.GetInsertSql and returns the raw
            // ReturnCode.
            string sql = PublicFunction.GetInsertSql(ht, "System_ParamValue");

            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 修改，EHR 专用
        /// </summary>
        /// <returns></returns>
        public int update3(string paramValueName, string paramValue, string orderId, string precinctID, long id, string paramFlag)
        {
            if (paramValueName != null)
                this.Parameters.addParameter("@paramValueName", paramValueName);
            if (paramValue != null)
                this.Parameters.addParameter("@paramValue", paramValue);
            // ParamValueID is set from paramValue as well, so the two columns stay equal for rows
            // maintained here; ParamFlag is always written.
            this.Parameters.addParameter("@paramValueID", paramValue);
            if (orderId != null)
                this.Parameters.addParameter("@orderId", orderId);
            if (precinctID != null)
                this.Parameters.addParameter("@precinctID", precinctID);
            this.Parameters.addParameter("@ParamFlag", paramFlag);

            this.Parameters.addParameter("@UpdateUserID", SystemUsers.UserID.ToString());
            this.Parameters.addParameter("@UpdateTime", DateTime.Now.ToString());
            this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
            int ret = this.submit(OperatorType.Update, LoggerType.Business);
            InitCache();
            return ret;
        }

        /// <summary>
        /// 修改，经纠纷
        /// </summary>
        /// <returns></returns>
        public int update4(string paramFlagName, string paramValueName, string paramValue, string orderId, string precinctID, long id, string paramTypeID, string fatherParamTypeID, long status)
        {
            // Runs the same guard as update1 before writing; the update writes the optional fields
            // plus status, ParamFlagName and fatherParamTypeID, and the cache is rebuilt only when
            // the update actually ran.
            int num = 100;
            string sql = "";
            if (paramValue == "1")
            {
                sql = "if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ID =" + id + " and ParamTypeID = '30350017' and ParamValueID = 1) \n" +
                    "begin \n" +
                    "	if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ParamTypeID = '10000000' and ParamValueID = 76 and ParamValue = 0) \n" +
                    "	begin \n" +
                    "		select -1 \n" +
                    "	end \n" +
                    "end  ";
            }
            else if (paramValue == "0")
            {
                sql = "if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ID =" + id + " and ParamTypeID = '10000000' and ParamValueID = 76) \n" +
                    "begin \n" +
                    "	if exists (select 1 from System_ParamValue  WITH(NOLOCK)  where ParamTypeID = '30350017' and ParamValueID = 1 and ParamValue = 1) \n" +
                    "	begin \n" +
                    "		select -2 \n" +
                    "	end  \n" +
                    "end ";
            }
            if (sql.Length > 0)
            {
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    num = int.Parse(dt.Rows[0][0].ToString());
                }
            }
            if (num > 0)
            {
                if (paramValueName != null)
                    this.Parameters.addParameter("@paramValueName", paramValueName);
                if (paramValue != null)
                    this.Parameters.addParameter("@paramValue", paramValue);
                if (orderId != null)
                    this.Parameters.addParameter("@orderId", orderId);
                if (precinctID != null)
                    this.Parameters.addParameter("@precinctID", precinctID);
                this.Parameters.addParameter("@status", status.ToString());
                this.Parameters.addParameter("@ParamFlagName", paramFlagName);
                this.Parameters.addParameter("@fatherParamTypeID", fatherParamTypeID);
                this.Parameters.addParameter("@UpdateUserID", SystemUsers.UserID.ToString());
                this.Parameters.addParameter("@UpdateTime", DateTime.Now.ToString());
                this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
                num = this.submit(OperatorType.Update, LoggerType.Business);
                InitCache();
            }
            return num;
        }

        /// <summary>
        /// 查找
        /// </summary>
        /// <returns></returns>
        public int find(string paramTypeID)
        {
            // Lists all rows of the type with the type's name and ModifyFlag, the precinct name
            // and the parent name from type 10405010; sorted by the parent's OrderID, where rows
            // without a parent have NULL and sort first in SQL Server, then by the row's OrderId.
            string sql = @"SELECT A.* ,B.ParamTypeName , B.ModifyFlag,case when A.PrecinctID =0 then '所有项目' else C.HouseName end PrecinctName,d.ParamValueName fatherParamTypeIDName 
 FROM System_ParamValue A WITH(NOLOCK) 
 LEFT JOIN System_ParamType B  WITH(NOLOCK) ON A.ParamTypeID = B.ParamTypeID
 LEFT JOIN CRM_HouseInfo C  WITH(NOLOCK) ON C.ParentID=0 and C.ResKind='1' and C.ID=A.PrecinctID  left join System_ParamValue d  WITH(NOLOCK) on d.ParamValue=a.fatherParamTypeID and d.ParamTypeID='10405010'
 WHERE A.ParamTypeID = '" + PublicFuction.CStrToSqlStr(paramTypeID) + @"'
 ORDER BY D.OrderID,A.OrderId";

            // Returns submit's code rather than the rows; the result is read afterwards through
            // inherited members.
            return this.submit(sql, OperatorType.Query);
        }

        public DataTable findByType(string paramTypeID)
        {
            // All rows of the type, any status, ordered by OrderID only.
            string sql = @" SELECT * FROM System_ParamValue WITH(NOLOCK)  WHERE paramTypeID='" + PublicFuction.CStrToSqlStr(paramTypeID) + "' Order By OrderID\n";
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 查找状态为启用的字典数据
        /// </summary>
        /// <returns></returns>
        public DataTable findByTypeStatus(string paramTypeID)
        {
            // Same as findByType restricted to enabled rows.
            string sql = " SELECT * FROM System_ParamValue WITH(NOLOCK)  WHERE Status=1 AND paramTypeID='" + PublicFuction.CStrToSqlStr(paramTypeID) + "' Order By OrderID\n";
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }
        /// <summary>
        /// 校验是否已存在
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public DataTable findIsAdd(string paramTypeID, string paramValue, string precinctID, string ID)
        {
            // Duplicate check on ParamValue within the type; the type's Flag comes along from
            // System_ParamType.
            string sql = @" SELECT A.*,B.Flag FROM System_ParamValue A  WITH(NOLOCK) 
 Left join System_ParamType B  WITH(NOLOCK) On A.ParamTypeID=B.ParamTypeID 
 WHERE A.paramTypeID ='" + PublicFuction.CStrToSqlStr(paramTypeID) + @"'
 and A.paramValue = '" + PublicFuction.CStrToSqlStr(paramValue) + @"'
";
            if (ID != null && !(ID).Equals(""))
            {
                // ID is a comma list of row IDs pasted into NOT IN; e.g. "15" excludes row 15 so
                // an edit does not clash with itself.
                sql += " And A.ID Not IN(" + ID + ") \n";
            }
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 校验是否已存在
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public DataTable findIsAdd(string paramTypeID, string paramValue, string precinctID, string ID, string fatherParamTypeID)
        {

            string sql = @" SELECT A.*,B.Flag FROM System_ParamValue A  WITH(NOLOCK) 
 Left join System_ParamType B  WITH(NOLOCK) On A.ParamTypeID=B.ParamTypeID 
 WHERE A.paramTypeID ='" + PublicFuction.CStrToSqlStr(paramTypeID) + @"'
 and A.paramValue = '" + PublicFuction.CStrToSqlStr(paramValue) + @"'
";
            // A non-empty fatherParamTypeID narrows the check to rows under the same parent.
            if (fatherParamTypeID != null && !(fatherParamTypeID).Equals(""))
                sql += " and a.fatherParamTypeID ='" + PublicFuction.CStrToSqlStr(fatherParamTypeID) + "' \n";
            if (ID != null && !(ID).Equals(""))
            {
                sql += " And A.ID Not IN(" + ID + ") \n";
            }
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 校验是否已存在
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="ParamValueName"></param>
        /// <returns></returns>
        public DataTable findNameIsAdd(string paramTypeID, string ParamValueName, string precinctID, string ID, string fatherParamTypeID)
        {

            // Duplicate check on ParamValueName instead of ParamValue, without the
            // System_ParamType join.
            string sql = @" SELECT * FROM System_ParamValue WITH(NOLOCK) 
 WHERE paramTypeID ='" + PublicFuction.CStrToSqlStr(paramTypeID) + @"'
 and ParamValueName = '" + PublicFuction.CStrToSqlStr(ParamValueName) + @"'
";
            if (fatherParamTypeID != null && !(fatherParamTypeID).Equals(""))
                sql += " and fatherParamTypeID ='" + PublicFuction.CStrToSqlStr(fatherParamTypeID) + "' \n";
            if (ID != null && !(ID).Equals(""))
            {
                sql += " And ID Not IN(" + ID + ") \n";
            }
            if (!string.IsNullOrEmpty(precinctID))
            {
                // ISNULL makes a NULL PrecinctID count as 0, so passing "0" also matches rows with
                // no precinct.
                sql += " AND ISNULL(PrecinctID,0) = '" + PublicFuction.CStrToSqlStr(precinctID) + "' \n";
            }
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 校验是否已存在
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public DataTable findIsAdd(string paramTypeID, string paramValue)
        {
            // Value duplicate check across the whole type, with no row exclusion.
            string sql = " SELECT A.*,B.Flag FROM System_ParamValue A  WITH(NOLOCK) \n Left join System_ParamType B  WITH(NOLOCK) On A.ParamTypeID=B.ParamTypeID \n WHERE A.paramTypeID ='" + PublicFuction.CStrToSqlStr(paramTypeID) + "'\n and A.paramValue = '" + PublicFuction.CStrToSqlStr(paramValue) + "'\n";
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 校验是否已存在
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="paramValueName"></param>
        /// <returns></returns>
        public DataTable findIsAddByName(string paramTypeID, string paramValueName, string precinctID, string oldName)
        {
            string sql = " SELECT A.*,B.Flag FROM System_ParamValue A  WITH(NOLOCK) \n Left join System_ParamType B  WITH(NOLOCK) On A.ParamTypeID=B.ParamTypeID \n WHERE A.ParamValueName ='" + PublicFuction.CStrToSqlStr(paramValueName) + "'\n and A.paramTypeID = '" + PublicFuction.CStrToSqlStr(paramTypeID) + "'\n";

            if (oldName != null && !(oldName).Equals(""))
            {
                // Excluding rows named oldName only matters when it equals the new name: renaming
                // "A" to "B" still finds existing "B" rows, while saving "A" unchanged finds
                // nothing.
                sql += " And A.ParamValueName Not IN('" + PublicFuction.CStrToSqlStr(oldName) + "') \n";
            }

            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 校验是否已存在
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="paramValueName"></param>
        /// <returns></returns>
        public DataTable findIsAdd2(string paramTypeID, string paramValueName)
        {
            // Name check across the type without the System_ParamType join.
            string sql = " SELECT * FROM System_ParamValue WHERE paramTypeID ='" + PublicFuction.CStrToSqlStr(paramTypeID) + "'\n and paramValueName = '" + PublicFuction.CStrToSqlStr(paramValueName) + "'\n";

            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 编辑paramValueName
        /// </summary>
        /// <param name="paramTypeID">分类编号</param>
        /// <param name="paramValueID">分类项目编号</param>
        /// <param name="paramValueName">分类项目名称</param>
        /// <returns></returns>
        public int updateParamValueName(string paramTypeID, string paramValueID, string paramValueName)
        {
            // Renames every row with this type and value id, whatever its group, company or
            // precinct; the cache is rebuilt afterwards.
            string sql = " update System_ParamValue WITH(ROWLOCK) set paramValueName= '" + PublicFuction.CStrToSqlStr(paramValueName) + "' WHERE paramTypeID ='" + PublicFuction.CStrToSqlStr(paramTypeID) + "'\n and paramValueID ='" + PublicFuction.CStrToSqlStr(paramValueID) + "'\n";
            int ret = DataSource.Execute(sql, null).Code;
            InitCache();
            return ret;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="paramTypeID">分类编号</param>
        /// <param name="paramValueID">分类项目编号</param>
        /// <returns></returns>
        public int delParamByTypeAndparamValueID(string paramTypeID, string paramValueID)
        {
            // Deletes every row with this type and value id across all scopes, then rebuilds the
            // cache.
            string sql = "delete from System_ParamValue   WHERE paramTypeID ='" + PublicFuction.CStrToSqlStr(paramTypeID) + "'\n and paramValueID ='" + PublicFuction.CStrToSqlStr(paramValueID) + "'\n";

            int ret = DataSource.Execute(sql, null).Code;
            InitCache();
            return ret;
        }
        /// <summary>
        /// 根据paramTypeID显示参数表ParamValue和相应的对应关系数据
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public int find(string paramTypeID, out DataTable dt)
        {
            string sql = @"SELECT A.* ,B.ParamTypeName , B.ModifyFlag FROM System_ParamValue A WITH(NOLOCK) 
 LEFT JOIN System_ParamType B  WITH(NOLOCK) ON A.ParamTypeID = B.ParamTypeID
 WHERE A.ParamTypeID = '" + PublicFuction.CStrToSqlStr(paramTypeID) + @"'
 ORDER BY A.OrderId";
            DataTable dtTemp = new DataTable();
            // The rows go to the out table and only the query's code is returned.
            ReturnCode ret = DataSource.Query(sql, null, dtTemp);
            dt = dtTemp;
            return ret.Code;
        }
        public int findinUse(string paramTypeID, out DataTable dt)
        {
            string sql = @"SELECT A.* ,B.ParamTypeName , B.ModifyFlag FROM System_ParamValue A WITH(NOLOCK) 
 LEFT JOIN System_ParamType B  WITH(NOLOCK) ON A.ParamTypeID = B.ParamTypeID
 WHERE A.Status=1 and A.ParamTypeID = '" + PublicFuction.CStrToSqlStr(paramTypeID) + @"'
 ORDER BY A.OrderId";
            DataTable dtTemp = new DataTable();
            ReturnCode ret = DataSource.Query(sql, null, dtTemp);
            dt = dtTemp;
            return ret.Code;
        }

        private long find(string paramTypeID, string paramValueName)
        {
            string sql = @"SELECT A.* ,B.ParamTypeName , B.ModifyFlag FROM System_ParamValue A  WITH(NOLOCK) 
 LEFT JOIN System_ParamType B WITH(NOLOCK)  ON A.ParamTypeID = B.ParamTypeID
 WHERE A.ParamTypeID = '" + PublicFuction.CStrToSqlStr(paramTypeID) + @"'
 AND A.ParamValueName='" + PublicFuction.CStrToSqlStr(paramValueName) + "'";

            // Runs through submit so the rows are read from the inherited Datatable; the first
            // row's id is returned, or -1 if none. Callers remove that table afterwards.
            this.submit(sql, OperatorType.Query);
            if (Datatable != null && Datatable.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(this.fieldByName("id"));
            }
            else
                return -1;

        }

        /// <summary>
        /// 根据参数名称获取参数值
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="paramValueName"></param>
        /// <returns></returns>
        public int GetParamValueByName(long paramTypeID, string paramValueName)
        {
            string sql = @"SELECT ParamValue FROM System_ParamValue  WITH(NOLOCK) WHERE ParamTypeID = " + paramTypeID + " AND ParamValueName='" + PublicFuction.CStrToSqlStr(paramValueName) + "'";

            this.submit(sql, OperatorType.Query);
            if (Datatable != null && Datatable.Rows.Count > 0)
            {
                // ParamValue is converted with CNullToInt and 0 is returned when no row exists, so
                // a stored 0 and a missing row look the same.
                return PublicFuction.CNullToInt(this.fieldByName("ParamValue"));
            }
            else
                return 0;

        }

        public int setSafety(string passwdStatus, string picPass, string fromIP, string endIP)
        {
            long id = 0;
            // The next ParamValueID for type 13 is computed once and used for any setting inserted
            // below.
            long max = getMaxBusinessId("13") + 1;
            if (passwdStatus != null)
            {
                // Each non-null setting is stored under type 13 with its own fixed ParamValueName:
                // an existing row found by that name is updated by ID, otherwise a new row is
                // inserted.
                id = find("13", "passwdStatus");
                if (id > 0)
                {
                    this.Parameters.addParameter("@paramValue", passwdStatus);
                    this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
                    this.submit(OperatorType.Update, LoggerType.Business);
                }
                else
                {
                    this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
                    this.Parameters.addParameter("@paramTypeID", "13");
                    this.Parameters.addParameter("@paramValueName", "passwdStatus");
                    this.Parameters.addParameter("@paramValue", passwdStatus);
                    this.submit(OperatorType.Insert, LoggerType.Business);
                }
                // Removes the first table of the inherited dataSet, filled by find's query, before
                // the next setting is looked up.
                this.dataSet.Tables.RemoveAt(0);
            }

            if (picPass != null)
            {
                id = find("13", "picPass");
                if (id > 0)
                {
                    this.Parameters.addParameter("@paramValue", picPass);
                    this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
                    this.submit(OperatorType.Update, LoggerType.Business);
                }
                else
                {
                    this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
                    this.Parameters.addParameter("@paramTypeID", "13");
                    this.Parameters.addParameter("@paramValueName", "picPass");
                    this.Parameters.addParameter("@paramValue", picPass);
                    this.submit(OperatorType.Insert, LoggerType.Business);
                }
                this.dataSet.Tables.RemoveAt(0);
            }

            if (fromIP != null)
            {
                id = find("13", "fromIP");
                if (id > 0)
                {
                    this.Parameters.addParameter("@paramValue", fromIP);
                    this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
                    this.submit(OperatorType.Update, LoggerType.Business);
                }
                else
                {
                    this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
                    this.Parameters.addParameter("@paramTypeID", "13");
                    this.Parameters.addParameter("@paramValueName", "fromIP");
                    this.Parameters.addParameter("@paramValue", fromIP);
                    this.submit(OperatorType.Insert, LoggerType.Business);
                }
                this.dataSet.Tables.RemoveAt(0);
            }

            if (endIP != null)
            {
                id = find("13", "endIP");
                if (id > 0)
                {
                    this.Parameters.addParameter("@paramValue", endIP);
                    this.Parameters.addConditions("AND", "ID=" + Convert.ToString(id));
                    this.submit(OperatorType.Update, LoggerType.Business);
                }
                else
                {
                    this.Parameters.addParameter("@paramValueID", Convert.ToString(max));
                    this.Parameters.addParameter("@paramTypeID", "13");
                    this.Parameters.addParameter("@paramValueName", "endIP");
                    this.Parameters.addParameter("@paramValue", endIP);
                    this.submit(OperatorType.Insert, LoggerType.Business);
                }
                this.dataSet.Tables.RemoveAt(0);
            }
            // After all settings the cache is rebuilt, a success message is popped and 100 is
            // returned, whatever the individual submits returned.
            InitCache();
            PublicFuction.PopMsg("处理成功!");
            return 100;
        }

        public string getSafety(string paramValueName)
        {
            long id = 0;
            string retVal = null;
            // Returns the stored text for the name under type 13, or null when absent; the table
            // filled by find is removed and the cache is rebuilt.
            id = find("13", paramValueName);
            if (id > 0)
                retVal = fieldByName("ParamValue").ToString();
            this.dataSet.Tables.RemoveAt(0);
            InitCache();
            return retVal;
        }
        /// <summary>
        ///  根据ParamTypeID和ParamValueID返回其对应的ParamValue 1201
        ///  [1201 呈现述职会议通知、上报管理通知 子账户显示设置]
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string getParamValue(SqlConnection conn, string ParamTypeID, string ParamValueID)
        {
            string strParamValue = string.Empty;
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("SELECT a.ParamValue FROM dbo.system_paramValue a WITH(NOLOCK) ");
            sql.AppendLine("WHERE a.ParamTypeID=@ParamTypeID AND a.ParamValueID=@ParamValueID");
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@ParamTypeID", SqlDbType.VarChar, 200, ParamTypeID);
            paramList.addParameter("@ParamValueID", SqlDbType.VarChar, 200, ParamValueID);
            DataTable dt = new DataTable();
            // Runs on the caller's connection with bound parameters; no cache or group logic
            // applies, and an empty string comes back when no row exists.
            DataSource.Query(conn, sql.ToString(), paramList, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    strParamValue = PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
                }
            }
            return strParamValue;

        }

        /// <summary>
        /// 根据ParamTypeID和ParamValueID返回其对应的ParamValue
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string getParamValue(string ParamTypeID, string ParamValueID, int ManageLevel)
        {
            string strParamValue = string.Empty;
            StringBuilder sql = new StringBuilder();
            // The batch sets @GroupID to the user's OwnerGroupID only for ManageLevel 1; for any
            // other level it stays NULL and is turned into '' below.
            sql.AppendLine("DECLARE @GroupID VARCHAR(100)");
            if (ManageLevel == 1)
            {
                sql.AppendLine("SELECT @GroupID=a.OwnerGroupID FROM dbo.System_Users a WITH(NOLOCK) ");
                sql.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK)  ON a.DepartmentID=b.DepartmentID");
                sql.AppendLine("WHERE a.UserID=@UserID");
            }
            sql.AppendLine("SELECT @GroupID=ISNULL(@GroupID,'')");
            sql.AppendLine("SELECT a.* FROM dbo.system_paramValue a WITH(NOLOCK) ");
            sql.AppendLine("INNER JOIN System_ParamType b  WITH(NOLOCK) ON a.ParamTypeID=b.ParamTypeID");
            sql.AppendLine("WHERE a.ParamTypeID=@ParamTypeID AND a.ParamValueID=@ParamValueID");
            // Rows count only if their type has ParamKind 1, and the group must match exactly
            // after NULL becomes ''.
            sql.AppendLine("AND ISNULL(b.ParamKind,0)=1 ");
            sql.AppendLine("AND ISNULL(a.GroupID,'')=@GroupID");
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@ParamTypeID", SqlDbType.VarChar, 200, ParamTypeID);
            paramList.addParameter("@ParamValueID", SqlDbType.VarChar, 200, ParamValueID);
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), paramList, dt);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    strParamValue = PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]);
                }
            }
            // At level 1 an empty result is retried once with level 0, which matches the ungrouped
            // row. Example: user in G1 with no G1 row for type 90 value 3, so the row whose
            // GroupID is empty or NULL answers. Other levels get no retry.
            if (string.IsNullOrEmpty(strParamValue) && ManageLevel == 1)
            {
                strParamValue = getParamValue(ParamTypeID, ParamValueID, 0);
            }
            return strParamValue;

        }

        /// <summary>
        /// 获取银行信息列表
        /// </summary>
        /// <param name="ParamText"></param>
        /// <param name="ParamValue"></param>
        /// <returns></returns>
        public DataTable findBankInfo(string ParamText, string ParamValue)
        {
            // Rows of type 25051530 are grouped by name, value, ParamText and parent;
            // CONVERT(VARCHAR, ParamText) without a length keeps only the first 30 characters.
            // Each STUFF(... FOR XML PATH('')) subquery joins the group's precinct names, row IDs
            // or precinct IDs with commas and STUFF drops the leading comma, e.g. two rows in
            // precincts 3 and 5 give PrecinctID "3,5".
            string sql = @"  SELECT a.ParamValueName,a.ParamValue,CONVERT(VARCHAR,a.ParamText) AS ParamText,t2.ParamValueName fatherParamTypeName,
   PrecinctName = stuff   ((SELECT   ',' + b.HouseName  FROM   System_ParamValue c    with (nolock)
  LEFT join dbo.CRM_HouseInfo b   WITH (nolock) on c.PrecinctID=b.ID
    where c.ParamTypeID='25051530' AND
       c.ParamValueName=a.ParamValueName
 AND ISNULL(c.ParamValue,'')=ISNULL(a.ParamValue,'')
 AND   CONVERT(VARCHAR,c.ParamText)=CONVERT(VARCHAR,a.ParamText)
  
   AND    ISNULL(c.fatherParamTypeID,'')=ISNULL(a.fatherParamTypeID,'')
    FOR xml path('')), 1, 1, ''),
     ID= stuff   ((SELECT   ',' + cast(c.ID as varchar(500))  FROM   System_ParamValue c  
    with (nolock)  LEFT join dbo.CRM_HouseInfo b with (nolock) on c.PrecinctID=b.ID
  where c.ParamTypeID='25051530' AND 
   c.ParamValueName=a.ParamValueName
 AND ISNULL(c.ParamValue,'')=ISNULL(a.ParamValue,'')
   AND    ISNULL(c.fatherParamTypeID,'')=ISNULL(a.fatherParamTypeID,'')
  AND CONVERT(VARCHAR,c.ParamText)=CONVERT(VARCHAR,a.ParamText)
    FOR xml path('')), 1, 1, ''),
  PrecinctID= stuff  ((SELECT   ',' + cast(c.PrecinctID as varchar(500))  
  FROM   System_ParamValue c   WITH (nolock) left join dbo.CRM_HouseInfo b with (nolock) on c.PrecinctID=b.ID 
  WHERE c.ParamTypeID='25051530' AND 
  c.ParamValueName=a.ParamValueName
   AND   ISNULL(c.fatherParamTypeID,'')=ISNULL(a.fatherParamTypeID,'')
AND      ISNULL(c.ParamValue,'')=ISNULL(a.ParamValue,'')
  AND CONVERT(VARCHAR,c.ParamText)=CONVERT(VARCHAR,a.ParamText)   FOR xml path('')), 1, 1, '')   FROM  System_ParamValue a
  left join    System_ParamValue as t2 on a.fatherParamTypeID=t2.ParamValue and   t2.ParamTypeID = '30350002'  and     t2.ParamValue not in ('0')
    WHERE a.ParamTypeID='25051530' 
";
            // Optional filters match the trimmed, escaped text with LIKE and % on both sides
            // against ParamText and ParamValue; blank or null arguments add nothing.
            if (PublicFuction.CNullToStr(ParamText).Trim() != "")
            {
                sql += " and a.ParamText like '%" + PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(ParamText).Trim()) + "%' ";
            }

            if (PublicFuction.CNullToStr(ParamValue).Trim() != "")
            {
                sql += " and a.ParamValue like '%" + PublicFuction.CStrToSqlStr(PublicFuction.CNullToStr(ParamValue).Trim()) + "%' ";
            }
            // The GROUP BY lists the same expressions as the select list and the parent join, so
            // it must change together with them.
            sql += "GROUP BY a.ParamValueName,a.ParamValue,CONVERT(VARCHAR,a.ParamText),t2.ParamValueName,a.fatherParamTypeID ";
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 获取银行信息列表
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable findBankInfo(string ID)
        {
            // Same aggregation as the two-argument version, returning fatherParamTypeID instead of
            // the parent's name; the subqueries here do not compare fatherParamTypeID.
            string sql = @"     SELECT a.ParamValueName,a.ParamValue,CONVERT(VARCHAR,a.ParamText) AS ParamText,a.fatherParamTypeID,
   PrecinctName = stuff   ((SELECT   ',' + b.HouseName  FROM   System_ParamValue c    with (nolock)
    left join dbo.CRM_HouseInfo b with (nolock) on c.PrecinctID=b.ID
    where c.ParamTypeID='25051530' AND 
   c.ParamValueName=a.ParamValueName
 AND ISNULL(c.ParamValue,'')=ISNULL(a.ParamValue,'')
  AND CONVERT(VARCHAR,c.ParamText)=CONVERT(VARCHAR,a.ParamText)
   FOR xml path('')), 1, 1, ''),ID= stuff   ((SELECT   ',' + cast(c.ID as varchar(500))  FROM   System_ParamValue c  
    with (nolock)   left join dbo.CRM_HouseInfo b with (nolock) on c.PrecinctID=b.ID
  where c.ParamTypeID='25051530' AND 
   c.ParamValueName=a.ParamValueName
 AND ISNULL(c.ParamValue,'')=ISNULL(a.ParamValue,'')
  AND CONVERT(VARCHAR,c.ParamText)=CONVERT(VARCHAR,a.ParamText)
   FOR xml path('')), 1, 1, ''),PrecinctID= stuff  ((SELECT   ',' + cast(c.PrecinctID as varchar(500))
   FROM   System_ParamValue c   with (nolock)  left join dbo.CRM_HouseInfo b with (nolock) on c.PrecinctID=b.ID 
     where c.ParamTypeID='25051530' AND 
  c.ParamValueName=a.ParamValueName
 AND ISNULL(c.ParamValue,'')=ISNULL(a.ParamValue,'')
  AND CONVERT(VARCHAR,c.ParamText)=CONVERT(VARCHAR,a.ParamText)
FOR xml path('')), 1, 1, '')   FROM  System_ParamValue a
  WHERE a.ParamTypeID='25051530' ";
            if (PublicFuction.CNullToStr(ID).Trim() != "")
            {
                // ID is a comma list of row IDs pasted into IN (...).
                sql += " and a.ID in (" + PublicFuction.CNullToStr(ID).Trim() + ") ";
            }
            sql += " GROUP BY a.ParamValueName,a.ParamValue,CONVERT(VARCHAR,a.ParamText),a.fatherParamTypeID ";
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            return dtTemp;
        }
        /// <summary>
        /// 校验是否已存在，存在返回1，否则返回0
        /// </summary>
        /// <param name="paramTypeID"></param>
        /// <param name="paramValueName"></param>
        /// <param name="paramValue"></param>
        /// <param name="paramText"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="fatherParamTypeID"></param>
        /// <returns></returns>
        public long findB(string paramTypeID, string paramValueName, string paramValue, string paramText, string PrecinctID, string fatherParamTypeID)
        {
            // Returns 1 when a row matches all six fields exactly, else 0; every field, PrecinctID
            // included, is compared as quoted escaped text, so NULL columns never match.
            string sql = @"SELECT 1 FROM System_ParamValue   WITH(NOLOCK) 
  WHERE ParamTypeID = '" + PublicFuction.CStrToSqlStr(paramTypeID) +
              "'  AND ParamValue='" + PublicFuction.CStrToSqlStr(paramValue) + "'" +
             "  AND ParamText='" + PublicFuction.CStrToSqlStr(paramText) + "'" +
              "  AND PrecinctID='" + PublicFuction.CStrToSqlStr(PrecinctID) + "'" +
              " AND ParamValueName='" + PublicFuction.CStrToSqlStr(paramValueName) + "'" +
              " AND fatherParamTypeID='" + PublicFuction.CStrToSqlStr(fatherParamTypeID) + "'";

            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, null, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 根据EHRID获取职级编码
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="paramValueName"></param>
        /// <param name="EHRID"></param>
        /// <returns></returns>
        public DataTable QueryByEHRID(string ParamTypeID, string paramValueName, string EHRID)
        {
            string sql = @"SELECT * FROM dbo.System_Paramvalue with(nolock) 
 WHERE STATUS=1 AND ParamTypeID=@ParamTypeID and EHRID=@EHRID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParamTypeID", SqlDbType.VarChar, 50, ParamTypeID);
            paramList.addParameter("@EHRID", SqlDbType.VarChar, 50, EHRID);
            // ParamValueName is added as a filter only when it is not the empty string; all values
            // are sent as bound parameters, and only enabled rows are returned.
            if (paramValueName != "")
            {
                sql += " and ParamValueName=@ParamValueName";
                paramList.addParameter("@ParamValueName", SqlDbType.VarChar, 0, paramValueName);
            }
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, paramList, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 提供Flex的数据接口,实现一次获取SIP部分数据
        /// </summary>
        public DataSet FindParameter()
        {
             
            DataSet ds = new DataSet();
            // The stored procedure Sr_FindParameter fills the data set; its first four tables are
            // renamed in order, and with fewer than four tables none is renamed. The ReturnCode is
            // not passed back.
            ReturnCode rc = DataSource.RunProc("Sr_FindParameter", null, ds);
            if (ds != null && ds.Tables.Count >= 4)
            {
                ds.Tables[0].TableName = "CallInType";
                ds.Tables[1].TableName = "CallOutType";
                ds.Tables[2].TableName = "DefaultSetJson";
                ds.Tables[3].TableName = "ServerLevelJson";
            }
            return ds;
        }

        /// <summary>
        /// 获取配置休系统登录账号配置值
        /// </summary>
        /// <returns></returns>
        public DataTable GetParamValueConfig()
        {
            // Returns the ParamValueIDs of type 90100585 other than 1, under the column name
            // SubDBconfingID.
            string sql = string.Format("select ParamValueID as SubDBconfingID from System_ParamValue where ParamTypeID = 90100585 and ParamValueID<>1");
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        #region 全局性参数
        /// <summary>
        /// Empty means not yet read; IsRunCache fills it from the database.
        /// </summary>
        private static string _IsRunCache = string.Empty;//是否进行缓存
        /// <summary>
        /// -1 marks not yet read; IsRunHashtableCache stores the converted value, or 0 when the row
        /// is missing.
        /// </summary>
        private static int _IsRunHashtableCache = -1;//是否进行哈希表缓存
        /// <summary>
        /// Guards the Clear in InitCache and the Adds in the GetParamValue overloads.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// Shared by all instances; holds "type_value" and "type_precinct_name" keys and is emptied
        /// by every InitCache.
        /// </summary>
        private static Hashtable htValue = new Hashtable();//参数哈希表
        /// <summary>
        /// Shared by all instances and never cleared here, so ManageLevel values stay for the
        /// process lifetime.
        /// </summary>
        private static Hashtable htParamTypeLevel = new Hashtable();//参数类型维护层级哈希表
        #endregion
        #endregion
    }
}
