/*
 * Reads and maintains the System_Department hierarchy by building T-SQL text and running it
 * through DataSource and the BusinessBase helpers. Most reads are scoped to the current user in
 * one of two ways: through session values such as ManageDepartmentsID, or through the
 * System_UserDepartmentRight rows for SystemUsers.UserID. Tree data follows one path: GetAllDep
 * picks a recursive CTE that climbs from the permitted departments to their ancestors, QuerySmart
 * runs it, and FmortJson nests the rows into object-literal text. GetJson and SetJson keep that
 * text in the static htDep table, keyed "D_{Action}_{UserID}", and Del, Save and
 * QualityForeignDepartmentSave rebuild it after writing. Many methods read
 * HttpContext.Current.Session, so they only work inside a web request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BelleRia.Base;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing.Imaging;
using BelleRia;
using System.Text;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace BelleRia.Ado
{
    /// <summary>
    /// 部门Ado
    /// </summary>
    public class SystemDepartment : BusinessBase
    {
        public SystemDepartment()
            : base("System_Department")
        {

        }

        /// <summary>
        /// Holds the moment the cached create time was last refreshed. It starts at type
        /// initialisation while _LastCreateTime starts at DateTime.MinValue, so LastCreateTime
        /// returns MinValue during the first hour.
        /// </summary>
        private static DateTime GetCreateTimeTime = DateTime.Now;
        /// <summary>
        /// Holds the cached result of GetCreateTime. It is shared by every request because it is
        /// static.
        /// </summary>
        private static DateTime _LastCreateTime = DateTime.MinValue;

        /// <summary>
        /// Returns the leading unit segment of an ancestor path. Null or empty input gives "". A
        /// path with no "&gt;" or "--" is returned whole.
        /// </summary>
        public static string GetUnitNameFromAncestorName(string AncestorName)

        {

            string sUnit = "";

            if (!string.IsNullOrEmpty(AncestorName))

            {

                string strTag = "";

                // ">" is tested before "--", so "A--B>C" yields "A--B" and not "A".
                if (AncestorName.IndexOf(">") > -1)

                {

                    strTag = ">";

                }

                else if (AncestorName.IndexOf("--") > -1)

                {

                    strTag = "--";

                }

                if (!string.IsNullOrEmpty(strTag))

                {

                    // Cuts at the first occurrence of the chosen separator, so only the top
                    // segment is kept.
                    sUnit = AncestorName.Substring(0, AncestorName.IndexOf(strTag));

                    // Handles an arrow-style "->" separator. For "Group->Dept", the cut at ">"
                    // gives "Group-", and this step strips the dash to leave "Group".
                    if (sUnit.EndsWith("-"))

                    {

                        sUnit = sUnit.Remove(sUnit.Length - 1);

                    }

                }

                else

                {

                    sUnit = AncestorName;

                }

            }

            return sUnit;
        }



        /// <summary>
        /// Loads every department row through the base submit, ordered by OrderStr, and returns
        /// submit's integer result.
        /// </summary>
        public override int findAll()
        {
            string strSql = " SELECT * FROM " + TableName + " ORDER BY OrderStr";
            return submit(strSql);
        }

        /// <summary>
        /// 最后更新时间（方便联动更新部门缓存）
        /// </summary>
        public static DateTime LastCreateTime
        {
            get
            {
                // Runs the database query at most once an hour. Between refreshes every caller
                // gets the cached value.
                if (GetCreateTimeTime < DateTime.Now.AddHours(-1))
                {
                    _LastCreateTime = GetCreateTime;
                    GetCreateTimeTime = DateTime.Now;
                }
                return _LastCreateTime;
            }
        }

        private static DateTime GetCreateTime
        {
            get
            {
                // Takes the CreateTime of the row with the highest ID, which is the most recently
                // inserted department.
                string strSql = "Select top 1 CreateTime From System_Department WITH(NOLOCK) Order By ID Desc ";
                DataTable dbSource = new DataTable();
                DataSource.Query(strSql, null, dbSource);
                if (dbSource.Rows.Count > 0)
                {
                    return PublicFuction.CNullToDate(dbSource.Rows[0][0]);
                }
                // An empty table yields DateTime.MaxValue rather than MinValue.
                return DateTime.MaxValue;
            }
        }


        /// <summary>
        /// 查询权限部门
        /// </summary>
        /// <returns></returns>
        public DataTable findAllPower()
        {
            // ManageDepartmentsID is a comma-separated list kept in session. When it is empty, no
            // filter is added and every active department seeds the result.
            string ManageDepartmentsID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                strWhere = "And DepartmentID IN(SELECT F1 FROM dbo.f_splitstr('"+ ManageDepartmentsID + "',',')) \n";
            }
            // Seeds a temp table with active departments, then walks layers from the deepest down
            // to 1, inserting each row's parent on every pass. As a result, the ancestors of the
            // permitted departments appear in the output even when they are not permitted
            // themselves. Example: a permitted department on layer 3 adds its layer-2 parent on
            // pass 3, and that parent adds the layer-1 root on pass 2. Group By then removes the
            // repeated IDs the passes create.
            string strSql = "Create Table #PowerDepartmentTemp( \n" +
                            " DepartmentID varchar(100) \n" +
                            " ) \n" +
                            " Insert into #PowerDepartmentTemp select DepartmentID from System_Department WITH(NOLOCK) Where 1=1 and Status = 1 \n" + strWhere + " \n" +
                            " Declare @MaxLayer int \n" +
                            " Select @MaxLayer=Max(Layer) From #PowerDepartmentTemp A Left Join System_Department B  WITH(NOLOCK)  On A.DepartmentID=B.DepartmentID \n" +
                            " While (@MaxLayer>0) \n" +
                            "	Begin \n" +
                            "	Insert Into #PowerDepartmentTemp Select FatherDepartmentID From #PowerDepartmentTemp A  \n" +
                            "		Left Join System_Department B  WITH(NOLOCK) On A.DepartmentID=B.DepartmentID \n" +
                            "		Where Layer=@MaxLayer And FatherDepartmentID is Not Null And LTRIM(FatherDepartmentID)<>'' \n" +
                            "	set @MaxLayer=@MaxLayer-1 \n" +
                            " End \n" +
                            " create table #PowerDepartment( \n" +
                            " DepartmentID varchar(100) \n" +
                            " ) \n" +
                            " Insert Into #PowerDepartment Select DepartmentID from #PowerDepartmentTemp Group By DepartmentID \n" +
                            " Select B.* from #PowerDepartment A Left Join  System_Department B WITH(NOLOCK) On A.DepartmentID=B.DepartmentID Where 1=1  Order By B.OrderStr \n" +
                            " Drop Table #PowerDepartmentTemp \n" +
                            " Drop Table #PowerDepartment \n";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, null, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Only departments the current user holds a System_UserDepartmentRight row for are
        /// returned, because of the inner join.
        /// </summary>
        public DataTable queryDepartmentLike(string Value)
        {
            string strSql =
                @"Select A.* from System_Department A WITH(NOLOCK) 
            Inner Join System_UserDepartmentRight DR  WITH(NOLOCK) ON DR.UserID=@UserID And DR.DepartmentID=A.DepartmentID 
            Where 1=1 ";
            // A non-empty Value matches an ID prefix or any part of the name. An empty or null
            // Value returns all of the user's right departments. @Value is bound in both cases.
            if (Value != null && Value != "")
            {
                strSql = strSql +
                    "\n And (A.DepartmentID Like @Value+'%' OR A.DepartmentName Like '%'+@Value+'%') \n";
            }
            strSql = strSql + " Order By A.OrderStr ";
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Value", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Value));
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Matches more widely than the one-argument overload: it also searches AncestorName
        /// anywhere and DeptAbbreviation as a prefix.
        /// </summary>
        public DataTable queryDepartmentLike(string Value, string Condition)
        {
            string strSql =
                @"select * from System_Department A WITH(NOLOCK) 
                 Inner Join System_UserDepartmentRight DR WITH(NOLOCK)  ON DR.UserID=@UserID And DR.DepartmentID=A.DepartmentID 
    Where 1=1 ";
            if (Value != null && Value != "")
            {
                strSql = strSql +
                         "\n And (A.DepartmentID Like @Value+'%' Or A.DepartmentName Like '%'+@Value+'%' Or A.AncestorName Like '%'+" +
                         "@Value+'%' OR DeptAbbreviation Like @Value+'%' ) \n";
            }
            // Condition is raw SQL appended after "Where 1=1 ...", so it must begin with "And".
            // Null skips it.
            if (Condition != null)
            {
                strSql += Condition;
            }
            strSql += " Order By A.OrderStr ";
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Value", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Value));
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Returns at most 20 active departments. Power selects the scope, and Power must not be
        /// null because it is lower-cased further down.
        /// </summary>
        public DataTable queryDepartmentLike(string Value, string Condition, string Power)
        {
            string strSql =
                @"select top 20 * from System_Department A  WITH(NOLOCK) 
 where  1=1 And A.Status=1 
";
            // The rights filter applies only when Power is not "Alls" and the session has a
            // non-empty ManageDepartmentsID. Otherwise any active department can match.
            if (Power != "Alls")
            {
                strSql += System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null && !System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString().Equals(string.Empty) ? @" And Exists(Select 1 From System_UserDepartmentRight DR  WITH(NOLOCK) Where DR.UserID=" + SystemUsers.UserID + " And DR.DepartmentID=A.DepartmentID ) " : string.Empty;
            }
            if (Value != null && Value != "")
            {
                strSql = strSql +
                         "\n And (A.DepartmentID Like @Value+'%' Or A.DepartmentName Like '%'+@Value+'%' Or A.AncestorName Like '%'+" +
                         "@Value+'%' OR DeptAbbreviation Like @Value+'%' ) \n";
            }
            if (Condition != null)
            {
                strSql += Condition;
            }
            strSql += " Order By A.OrderStr ";
            // "manage" (compared case-insensitively) discards the query built above. It returns
            // every department with TypeID 2 or 3 instead, with no status filter, no top-20 limit,
            // no rights check and no Condition.
            if (Power.ToLower().Equals("manage"))
            {
                strSql = @" select * from System_Department  WITH(NOLOCK) 
";
                strSql += " where TypeID in(2,3) \n";
                if (Value != null && Value != "")
                {
                    strSql = strSql +
                             " And (DepartmentID Like @Value+'%' Or DepartmentName Like '%'+@Value+'%' Or AncestorName Like '%'+" +
                             "@Value+'%' OR DeptAbbreviation Like @Value+'%' ) \n";
                }
                strSql += " Order By OrderStr ";
            }
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Value", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(Value));
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }
        /// <summary>
        /// Same as Query(Condition, WITH) with nothing placed before the SELECT.
        /// </summary>
        public DataTable Query(string Condition)
        {
            return Query(Condition, string.Empty);
        }

        public DataTable Query(string Condition, string WITH)
        {
            string strSql =
                string.Format(
                    @"{0}
                    Select A.*,B.AreaName,D.DepartmentName as BelongToDepName,D2.DepartmentName as CompanyName
                    From System_Department A WITH(NOLOCK) 
                    LEFT JOIN dbo.System_Area B  WITH(NOLOCK) ON A.BelongsCityID = B.AreaCode
                    LEFT JOIN dbo.System_Department D WITH(NOLOCK) ON A.BelongToDepId = D.DepartmentID
                    LEFT JOIN dbo.System_Department D2 WITH(NOLOCK) ON A.CompanyID = D2.DepartmentID
                    Where 1=1 {1} 
                    Order By A.OrderStr ", WITH, Condition);
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Returns active departments the current user holds a right row for. Condition is appended
        /// raw and must start with "And".
        /// </summary>
        public DataTable QueryManage(string Condition)
        {
            string strSql = @"select A.* from System_Department A  WITH(NOLOCK) 
 Where A.Status=1 And Exists(Select 1 From System_UserDepartmentRight DR  WITH(NOLOCK) Where DR.UserID=" + SystemUsers.UserID + " And DR.DepartmentID=A.DepartmentID ) ";
            if (Condition != null)
            {
                strSql += Condition;
            }
            strSql += " Order By A.OrderStr ";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, null, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Lists users who hold a right on the given department, each with their own home
        /// department. PowerAll is 1 when the user's ManageDepartmentsID is empty or NULL, because
        /// Len of NULL fails the "&gt; 0" test. Users without a System_UserPermission row are
        /// excluded by the inner join.
        /// </summary>
        public DataTable QueryUserPower(Int64 DepartmentID)
        {
            string strSql =
                @"Select 
A.UserID,
A.UserName,
D.AncestorName,
D.DepartmentID, 
 Case When Len(P.ManageDepartmentsID)>0 Then 0 Else 1 End As PowerAll From System_Users U  WITH(NOLOCK) 
Inner Join System_Department D WITH(NOLOCK)  ON U.DepartmentID=D.DepartmentID 
Inner Join System_UserDepartmentRight DR WITH(NOLOCK)  On U.UserID=DR.UserID
Inner Join System_UserPermission P WITH(NOLOCK)  On U.UserID=P.UserID  
Where DR.DepartmentID=@DepartmentID 
Order By D.OrderStr,U.OrderID
";

            DataTable dbSource = new DataTable();
            // A zero or negative ID returns the empty table without querying.
            if (DepartmentID <= 0) return dbSource;
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 0, DepartmentID);
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Returns the department row of the user with this account, or an empty table when no
        /// account matches.
        /// </summary>
        public DataTable QueryByUserAccount(string account)
        {
            string strSql = @"Select A.* from System_Users U WITH(NOLOCK) 
            Inner Join System_Department A  WITH(NOLOCK) On U.DepartmentID=A.DepartmentID
            where Account=@Account";
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 100, account);
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Tree query with no CTE, so every non-deleted department matching Condition is returned.
        /// </summary>
        public DataTable TeeeQuery(string Condition)
        {
            return TeeeQuery(Condition, string.Empty, "");
        }

        /// <summary>
        /// Returns one tree level with a HasChild flag. JoinRight is inserted after the child join
        /// for extra joins, and WITH must not be null because its Length is read.
        /// </summary>
        public DataTable TeeeQuery(string Condition, string WITH, string JoinRight = "")
        {
            // Uses the CTE as the row source only when WITH is longer than 10 characters and its
            // upper-cased text has " DEP " or "WITH DEP" after position 0. The CTEs in this class
            // start ";With Dep As", which upper-cases to ";WITH DEP AS" and matches at index 1.
            string strJoin = WITH.Length > 10 && (WITH.ToUpper().IndexOf(" DEP ") > 0 || WITH.ToUpper().IndexOf("WITH DEP") > 0) ? "From Dep T Left Join System_Department A WITH(NOLOCK) On T.DepartmentID=A.DepartmentID " : "From System_Department  A WITH(NOLOCK) ";
            // Distinct is needed because the left join to child rows B repeats a parent once per
            // child, and the CTE can list a shared ancestor more than once. @SearchUserID is
            // formatted in from SystemUsers.UserID, while @UserID is bound separately for CTEs
            // that use it.
            string strSql =
                string.Format(
                    @"Declare @SearchUserID bigint;
Set @SearchUserID={2};
{0}
Select Distinct
A.DepartmentID,A.DepartmentName,A.Layer,A.FatherDepartmentID,A.AncestorName,A.AncestorID,A.Status,A.OrderStr,
Case When B.DepartmentID is not null Then 1 Else 0 End As HasChild 
{3} 
left join System_Department B WITH(NOLOCK) on B.FatherDepartmentID=A.DepartmentID 
{4} 
Where IsNull(A.IsDelete,0)=0 
{1}
Order By A.OrderStr,A.DepartmentID
", WITH, Condition, SystemUsers.UserID, strJoin, JoinRight);
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Same as QuerySmart(WITH, Condition) without a Condition.
        /// </summary>
        private DataTable QuerySmart(string WITH)
        {
            return QuerySmart(WITH, string.Empty);
        }
        /// <summary>
        /// Returns a flat list of non-deleted departments with the columns FmortJson reads. When
        /// WITH is non-empty, it must define a CTE named DEP, and the FROM clause becomes "DEP T
        /// Left Join System_Department A", which limits the rows to the CTE. Distinct collapses
        /// ancestors reached from several seeds.
        /// </summary>
        private DataTable QuerySmart(string WITH, string Condition)
        {
            string strSql =
                string.Format(
                    @"{0}
Select Distinct
A.DepartmentID,A.DepartmentName,A.Layer,A.FatherDepartmentID,A.Status
From {1} System_Department A WITH(NOLOCK) {2}
Where IsNull(A.IsDelete,0)=0 {3} ", WITH, !string.IsNullOrEmpty(WITH) ? " DEP T Left Join " : string.Empty, !string.IsNullOrEmpty(WITH) ? " ON T.DepartmentID=A.DepartmentID " : string.Empty, !string.IsNullOrEmpty(Condition) ? Condition : string.Empty);
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Builds the CTE and filter for one tree scope and runs them through QuerySmart. Every CTE
        /// here anchors on a set of departments and recursively adds each row's father until no
        /// father row is found.
        /// </summary>
        private DataTable GetAllDep(string Action)
        {
            string WITH = string.Empty;
            string Condition = string.Empty;
            DataTable dbSource = new DataTable();
            switch (Action)
            {
                case "Doc":
                    // Document rights come as an ID list. Quotes are removed and runs of commas
                    // are collapsed, so "12,,15" becomes "12,15". A list that is only "," is
                    // treated as empty.
                    string strLimits = new SystemUserPermission().getDocDepartmentsID(SystemUsers.UserID.ToString()).Trim().Replace("'", "");
                    Regex reg = new Regex(@",+");
                    strLimits = reg.Replace(strLimits, ",");
                    if (strLimits == ",")
                    {
                        strLimits = "";
                    }
                    // With no document rights, WITH stays empty and the tree shows every
                    // non-deleted department.
                    if (strLimits.Trim().Length > 0)
                    {
                        WITH = string.Format(@";With DEP As (
                                Select T.DepartmentID,T.FatherDepartmentID
                                From System_Department T WITH(NOLOCK)                               
                                where IsNull(T.IsDelete,0)=0 And T.DepartmentID IN({0})
                                Union All
                                Select T.DepartmentID,T.FatherDepartmentID From Dep A 
                                inner Join System_Department T WITH(NOLOCK) On A.FatherDepartmentID=T.DepartmentID
                            )", strLimits);
                    }
                    break;
                case "IsUnit":
                    // UserUnitIds is read as an ID list. When it is empty or NULL, the anchor is
                    // every department with ID > 0, so a CTE is always built for "IsUnit".
                    string cSql = "SELECT CASE WHEN UserUnitIds IS NULL  THEN '' ELSE UserUnitIds end UserUnitIds FROM System_UserPermission WHERE UserID=" +
                                  SystemUsers.UserID.ToString();
                    DataTable cData = new DataTable();
                    DataSource.Query(cSql, null, cData);
                    string ssp = "";
                    if (cData.Rows.Count > 0)
                    {
                        ssp = cData.Rows[0].ItemArray[0].ToString();
                        if (ssp != "")
                        {
                            ssp = " AND T.DepartmentID in (" + ssp + ")";
                        }
                    }
                    WITH = @";With Dep As (
                         Select T.DepartmentID,T.FatherDepartmentID
                         From  System_Department T WITH(NOLOCK)  Where  T.ID>0 " + ssp + @"
                         Union All
                         Select T.DepartmentID,T.FatherDepartmentID From Dep A 
                          inner Join System_Department T WITH(NOLOCK) On A.FatherDepartmentID=T.DepartmentID
                        )";
                    break;

                case "QualityForeignDepartment":
                    // Only active departments flagged IsQualityForeignDepartment are returned. The
                    // rights CTE is added only when the user has ManageDepartmentsID.
                    Condition += " And A.Status =1 And A.IsQualityForeignDepartment=1\n";
                    if (!string.IsNullOrEmpty(SystemUsers.ManageDepartmentsID))
                        WITH = string.Format(@";With DEP As (
                                Select T.DepartmentID,T.FatherDepartmentID
                                From System_UserDepartmentRight TT WITH(NOLOCK) 
                                Left Join System_Department T WITH(NOLOCK) ON TT.DepartmentID=T.DepartmentID                          
                                where TT.UserID=@UserID And IsNull(T.IsDelete,0)=0
                                Union All
                                Select T.DepartmentID,T.FatherDepartmentID From Dep A 
                                inner Join System_Department T WITH(NOLOCK) On A.FatherDepartmentID=T.DepartmentID
                            )");
                    break;

                case "QualityForeignDepartmentAll":
                    // Same flag as above but without status or rights limits.
                    Condition += " And A.IsQualityForeignDepartment=1\n";
                    break;

                case "Company":
                    // Always rights-based: the user's right departments with OrganizationKind 1 or
                    // 2 seed the CTE, and their ancestors are added.
                    WITH = string.Format(@";With DEP As (
                                Select T.DepartmentID,T.FatherDepartmentID
                                From System_UserDepartmentRight TT WITH(NOLOCK) 
                                Left Join System_Department T WITH(NOLOCK) ON TT.DepartmentID=T.DepartmentID                          
                                where TT.UserID=@UserID  And IsNull(T.IsDelete,0)=0 And T.OrganizationKind IN(1,2)
                                Union All
                                Select T.DepartmentID,T.FatherDepartmentID From Dep A 
                                inner Join System_Department T WITH(NOLOCK) On A.FatherDepartmentID=T.DepartmentID
                            )");
                    break;
                // Both names mean no CTE and no Condition, so every non-deleted department is
                // returned.
                case "Alls":
                case "All":
                    break;
                // FmtAction maps every unknown Action to "", which lands here. The user's right
                // departments plus their ancestors are used when ManageDepartmentsID is set.
                // Otherwise every department is returned.
                default:
                    if (!string.IsNullOrEmpty(SystemUsers.ManageDepartmentsID))
                        WITH = string.Format(@";With DEP As (
                                Select T.DepartmentID,T.FatherDepartmentID
                                From System_UserDepartmentRight TT WITH(NOLOCK) 
                                Left Join System_Department T WITH(NOLOCK) ON TT.DepartmentID=T.DepartmentID                          
                                where TT.UserID=@UserID And IsNull(T.IsDelete,0)=0
                                Union All
                                Select T.DepartmentID,T.FatherDepartmentID From Dep A 
                                inner Join System_Department T WITH(NOLOCK) On A.FatherDepartmentID=T.DepartmentID
                            )");

                    break;

            }
            return QuerySmart(WITH, Condition);
        }

        /// <summary>
        /// Removes this user's cached tree for every Action FmtAction accepts, plus the "" key used
        /// by the default scope. Keys must be built exactly as in GetJson and SetJson.
        /// </summary>
        public void ClearCache(long UserID)
        {
            string[] dataList = new string[] { "Doc", "Alls", "All", "IsUnit", "Company", "QualityForeignDepartmentAll", "QualityForeignDepartment", string.Empty };
            for (int i = 0, len = dataList.Length; i < len; i++)
            {
                string Key = string.Format("D_{0}_{1}", dataList[i], UserID);
                lock (htDep.SyncRoot)
                {
                    if (htDep.ContainsKey(Key))
                    {
                        htDep.Remove(Key);
                    }
                }
            }
        }

        /// <summary>
        ///  更新指定用户的部门缓存
        /// </summary>
        /// <param name="Action"></param>
        public void SetJson(string Action)
        {
            Action = FmtAction(Action);
            // Example: Action "Doc" for user 42 gives the key "D_Doc_42".
            string Key = string.Format("D_{0}_{1}", Action, SystemUsers.UserID);
            string M = FmortJson(GetAllDep(Action), string.Empty);
            // Keys are collected first and removed afterwards, because a Hashtable cannot be
            // changed while its Keys are enumerated.
            List<string> htRemove = new List<string>();
            lock (htDep.SyncRoot)
            {
                foreach (object Res in htDep.Keys)
                {
                    string keys = (string)Res;
                    // Matches every scope of this user, so refreshing one Action also drops the
                    // user's other cached Actions. The "_" before the ID keeps user 1 from
                    // matching keys of user 21.
                    if (keys.StartsWith("D_") && keys.EndsWith("_" + SystemUsers.UserID))
                    {
                        htRemove.Add(keys);
                    }
                }
                foreach (string htRes in htRemove)
                {
                    string keys = htRes;
                    try { htDep.Remove(keys); } catch { }
                }
                if (htDep.ContainsKey(Key))
                {
                    htDep[Key] = M;
                }
                else
                {
                    htDep.Add(Key, M);
                }
            }
        }

        /// <summary>
        /// Whitelists the Actions GetAllDep knows. Anything else, null included, becomes "", which
        /// selects GetAllDep's default case and the "D__{UserID}" key.
        /// </summary>
        private string FmtAction(string Action)
        {
            switch (Action)
            {
                case "Doc":
                case "Alls":
                case "All":
                case "IsUnit":
                case "Company":
                case "QualityForeignDepartmentAll":
                case "QualityForeignDepartment":
                    break;
                default:
                    Action = string.Empty;
                    break;
            }
            return Action;
        }
        /// <summary>
        /// Process-wide cache of tree text keyed "D_{Action}_{UserID}". It is shared by all users
        /// and requests, and writers lock SyncRoot.
        /// </summary>
        public static Hashtable htDep = new Hashtable();
        public static Hashtable htDepTime = new Hashtable();
        /// <summary>
        /// Returns the cached tree for this user and Action, or builds and stores it. "IsUnit" is
        /// always rebuilt and never stored.
        /// </summary>
        public string GetJson(string Action)
        {
            Action = FmtAction(Action);
            string Key = string.Format("D_{0}_{1}", Action, SystemUsers.UserID);
            if (htDep.ContainsKey(Key) && Action != "IsUnit")
            {
                return htDep[Key].ToString();

            }
            // Built outside the lock. Two requests may both build the tree, and the indexer write
            // lets the later one win.
            string msg = FmortJson(GetAllDep(Action), string.Empty);
            if (Action != "IsUnit")
            {
                lock (htDep.SyncRoot)
                {
                    htDep[Key] = msg;
                }
            }
            return msg;
        }
        /// <summary>
        /// Recursively turns a flat department table into nested array text, starting with "" for
        /// the top level. Keys are unquoted, so the output is JavaScript object-literal syntax
        /// rather than strict JSON.
        /// </summary>
        public string FmortJson(DataTable dt, string FatherDepartmentID)
        {
            // Only rows whose FatherDepartmentID equals the given ID exactly are children. At the
            // top level, this means rows whose father is the empty string.
            DataRow[] drArray = dt.Select("FatherDepartmentID='" + FatherDepartmentID + "'");
            StringBuilder sbJson = new StringBuilder();
            sbJson.Append("[");
            int nl = drArray.Length;
            for (int i = 0; i < nl; i++)
            {
                sbJson.Append("{");
                sbJson.Append("ID:\"" + drArray[i]["DepartmentID"].ToString() + "\",");
                sbJson.Append("Name:\"" + drArray[i]["DepartmentName"].ToString() + "\",");
                sbJson.Append("FatherID:\"" + FatherDepartmentID + "\",");
                sbJson.Append("Layer:\"" + drArray[i]["Layer"].ToString() + "\",");
                sbJson.Append("Checked:0,");
                sbJson.Append("Status:" + drArray[i]["Status"].ToString() + ",");
                // Recursion gives each node its own Child array. Example: rows A (father "") and B
                // (father A) produce [{ID:"A",...,Child:[{ID:"B",FatherID:"A",...,Child:[]}]}],
                // and a leaf ends with Child:[].
                sbJson.Append("Child:" + FmortJson(dt, drArray[i]["DepartmentID"].ToString()));
                sbJson.Append("}");
                // A comma is added between siblings but not after the last one.
                if (i < nl - 1)
                {
                    sbJson.Append(",");
                }
            }
            sbJson.Append("]");
            return sbJson.ToString();
        }

        /// <summary>
        /// 维护系统权限设置
        /// </summary>
        /// <param name="ParentID"></param>
        /// <returns></returns>
        public DataTable TeeeQueryManage(string ParentID)
        {
            // ParentID is converted with CNullToInt64 before being passed to the
            // System_ManageDepartment_Get procedure. The returned ReturnCode is not inspected.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@ParentID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ParentID));

            DataTable dbSource = new DataTable();
            ReturnCode rc = DataSource.RunProc("System_ManageDepartment_Get", pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// 单位维护页面子单位查询，支持单位检索
        /// </summary>
        /// <param name="parentId">父部门ID</param>
        /// <param name="action">检索方式</param>
        /// <param name="NCCode">列表模式，默认是true，关联路桃则不限制NC</param>
        /// <returns></returns>
        public DataTable QueryByParentId(string parentId, string action, string NCCode)
        {
            // Builds the filter for one level of the tree. An empty parentId selects roots,
            // meaning rows whose father is NULL, '' or '0'. Otherwise it selects the direct
            // children of parentId, with quotes doubled in the literal.
            string cnd = "";
            string with = string.Empty;
            if (string.IsNullOrEmpty(parentId))
            {
                cnd += " And IsNull(A.FatherDepartmentID,'') in ('','0') ";
            }
            else
            {
                cnd = cnd + " And A.FatherDepartmentID='" + parentId.Replace("'", "''") + "'";
            }
            string strInitUnitSearchPower = "";
            action = action == null ? "" : action;
            // "Con" resolves the real scope from system parameter 10109015 (default "1"): "1"
            // means document rights, "2" means the user-rights scope, and any other value means no
            // limit.
            if (action.Equals("Con"))
            {
                strInitUnitSearchPower = new SystemParamValue().getParamValue("10109015", "1");
                switch (strInitUnitSearchPower)
                {
                    case "1":
                        action = "Doc";
                        break;
                    case "2":
                        action = "";
                        break;
                    default:
                        action = "All";
                        break;

                }
            }
            DataTable dbSource = new DataTable();
            switch (action)
            {
                // Only active departments are returned. With document-right IDs, the CTE keeps
                // those departments and their ancestors; with none, every active child is shown.
                case "Doc":
                    cnd += " And A.Status =1\n";
                    string strIDs = new SystemUserPermission().getDocDepartmentsID(SystemUsers.UserID.ToString()).Trim().Replace("'", "");
                    if (!string.IsNullOrEmpty(strIDs))
                    {
                        with = string.Format(@";With Dep As (
Select T.DepartmentID,T.FatherDepartmentID From System_Department T  WITH(NOLOCK) 
Where Exists(Select 1 From dbo.f_splitstr('{0}',',') TT Where TT.F1=T.DepartmentID )
 Union All
 Select T.DepartmentID,T.FatherDepartmentID From Dep A 
  inner Join System_Department T  WITH(NOLOCK)  On A.FatherDepartmentID=T.DepartmentID
)
", strIDs);
                    }
                    dbSource = new SystemDepartment().TeeeQuery(cnd, with);
                    break;
                // No status filter and no CTE.
                case "All":
                    dbSource = new SystemDepartment().TeeeQuery(cnd);
                    break;
                default:

                    cnd += " And A.Status =1\n";
                    // NCCode must not be null. "0" limits the tree to the user's right departments
                    // and their ancestors. Any other value drops the rights limit and requires a
                    // non-empty NCCode column instead.
                    if (NCCode.Equals("0"))
                    {
                        with = @";With Dep As (
 Select T.DepartmentID,T.FatherDepartmentID
 From System_UserDepartmentRight TT WITH(NOLOCK)
 Left Join  System_Department T WITH(NOLOCK) On  TT.DepartmentID=T.DepartmentID
 Where TT.UserID=@UserID And T.ID>0
 Union All
 Select T.DepartmentID,T.FatherDepartmentID From Dep A 
  inner Join System_Department T WITH(NOLOCK) On A.FatherDepartmentID=T.DepartmentID
)
";
                    }
                    else
                    {
                        cnd += " And A.NCCode is not null and A.NCCode != '' ";

                    }
                    dbSource = new SystemDepartment().TeeeQuery(cnd, with);
                    break;
            }
            return dbSource;
        }

        public DataTable QueryAllChildDepartmentByParentID(string parentID)
        {
            // Returns only direct children of parentID (one level). KindName is looked up by
            // ParamValueID and LevelName by ParamValue under their parameter types.
            string strSql =
            @"select d.ID,d.DepartmentID,d.FatherDepartmentID,d.DepartmentName,d.UserID,d.Layer,d.FixedPersons,d.TypeID,d.AncestorID,d.AncestorName,d.Status,d.KindID,d.LevelID,
                 d.IsManage, pvKindID.ParamValueName as KindName,pvLevelID.ParamValueName as LevelName 
                 from System_Department d  WITH(NOLOCK) 
                 left join System_ParamValue pvKindID  WITH(NOLOCK) on d.KindID = pvKindID.ParamValueID and pvKindID.ParamTypeID='90104001'
                 left join System_ParamValue pvLevelID  WITH(NOLOCK) on d.LevelID = pvLevelID.ParamValue and pvLevelID.ParamTypeID='90104002'
                 where FatherDepartmentID=@ParentID";
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(parentID));
            DataSource.Query(strSql, pl, dbSource);
            // TypeName is filled locally after the query. Rows with NULL TypeID keep a NULL
            // TypeName, and unmapped types get "".
            dbSource.Columns.Add(new DataColumn("TypeName", typeof(string)));
            for (int row = 0; row < dbSource.Rows.Count; row++)
            {
                if (dbSource.Rows[row]["TypeID"] != DBNull.Value)
                {
                    dbSource.Rows[row]["TypeName"] = GetTypeName(PublicFuction.CNullToInt(dbSource.Rows[row]["TypeID"]));
                }
            }
            return dbSource;
        }

        /// <summary>
        /// 将DataTable中的DepartmentName以“，”拼接起来
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetDepartmentName(DataTable dt)
        {
            // Example: names "Sales" and "Finance" give "Sales,Finance". An empty table gives "",
            // and the table must have a DepartmentName column.
            StringBuilder sbBuilder = new StringBuilder();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sbBuilder.Append((i == 0 ? string.Empty : ",") + dt.Rows[i]["DepartmentName"].ToString());
            }
            return sbBuilder.ToString();
        }

        /// <summary>
        /// 部门类型
        /// </summary>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static string GetTypeName(int typeID)
        {
            string typeName = "";
            // Any TypeID not listed here returns "".
            switch (typeID)
            {
                case (int)EDepartmentType.Normal:
                    typeName = "正常部门";
                    break;
                case (int)EDepartmentType.Branch:
                    typeName = "分公司";
                    break;
                case (int)EDepartmentType.Management:
                    typeName = "管理处";
                    break;
                case (int)EDepartmentType.Service:
                    typeName = "客户服务中心";
                    break;
                case (int)EDepartmentType.Project:
                    typeName = "项目公司";
                    break;
                case (int)EDepartmentType.ThirdParty:
                    typeName = "外包单位";
                    break;
                case (int)EDepartmentType.Subsidiary:
                    typeName = "子公司";
                    break;

            }
            return typeName;
        }

        public DataTable findDocPower()
        {
            // Uses the session user, or "0" when there is none, to look up document rights.
            string UserID = System.Web.HttpContext.Current.Session["UserID"] != null ? System.Web.HttpContext.Current.Session["UserID"].ToString() : "0";

            string curDepartmentIDs = new SystemUserPermission().getDocDepartmentsID(UserID).Trim();
            // Builds the same ancestor closure as findAllPower, but seeds it from document-right
            // IDs. When the list is empty, every active department seeds it.
            string strSql = "Create Table #PowerDepartmentTemp( \n" +
                            " DepartmentID varchar(100) \n" +
                            " ) \n" +
                            " Insert into #PowerDepartmentTemp select DepartmentID from System_Department WITH(NOLOCK)  Where 1=1 and Status = 1  \n" +
                            (curDepartmentIDs.Equals(string.Empty) ? string.Empty : " And  DepartmentID IN(" + PublicFuction.FormatIN(curDepartmentIDs) + ")") + " \n" +
                            " Declare @MaxLayer int \n" +
                            " Select @MaxLayer=Max(Layer) From #PowerDepartmentTemp A Left Join System_Department B  WITH(NOLOCK) On A.DepartmentID=B.DepartmentID \n" +
                            " While (@MaxLayer>0) \n" +
                            "	Begin \n" +
                            "	Insert Into #PowerDepartmentTemp Select FatherDepartmentID From #PowerDepartmentTemp A  \n" +
                            "		Left Join System_Department B  WITH(NOLOCK) On A.DepartmentID=B.DepartmentID \n" +
                            "		Where Layer=@MaxLayer And FatherDepartmentID is Not Null And LTRIM(FatherDepartmentID)<>'' \n" +
                            "	set @MaxLayer=@MaxLayer-1 \n" +
                            " End \n" +
                            " create table #PowerDepartment( \n" +
                            " DepartmentID varchar(100) \n" +
                            " ) \n" +
                            " Insert Into #PowerDepartment Select DepartmentID from #PowerDepartmentTemp Group By DepartmentID \n" +
                            " Select B.* from #PowerDepartment A Left Join  System_Department B  WITH(NOLOCK) On A.DepartmentID=B.DepartmentID Where 1=1 Order By B.OrderStr \n" +
                            " Drop Table #PowerDepartmentTemp \n" +
                            " Drop Table #PowerDepartment \n";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, null, dbSource);
            return dbSource;
        }


        /// <summary>
        /// 查询所有的单位
        /// </summary>
        /// <returns></returns>
        public DataTable queryOrganization()
        {
            // Returns ID rather than DepartmentID, limited to TypeID 2 or 3.
            string strSql = "select ID,DepartmentName from System_Department  WITH(NOLOCK) where TypeID IN(2,3) ";
            // Session user "1" and requests without a session user are not filtered. Other users
            // are limited to their ManageDepartmentsID when it is non-empty.
            if (System.Web.HttpContext.Current.Session["UserID"] != null && (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1")))
            {
                if (System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null && System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString().Trim().Length > 0)
                {
                    strSql = strSql + " And DepartmentID in (" + System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString() + ")";
                }
            }
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, null, dbSource);

            return dbSource;
        }

        public DataTable findAllNoPower()
        {
            // Includes inactive departments.
            string strSql = " Select * from System_Department  WITH(NOLOCK)  ORDER BY OrderStr ";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, null, dbSource);
            return dbSource;
        }
        /// <summary>
        /// 查询无状态
        /// </summary>
        /// <returns></returns>
        public DataTable findAllNoPowerNoStatus()
        {
            // Keeps rows with Status 1, and NULL Status counts as 1, so inactive rows are dropped
            // despite the method name.
            string strSql = " Select * from System_Department  WITH(NOLOCK) Where IsNull(Status,1) IN(1) Order By OrderStr ";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, null, dbSource);
            return dbSource;
        }

        public DataTable findDepName(string DepartmentId)
        {
            string strUserID = "0";
            if (System.Web.HttpContext.Current.Session["UserID"] != null)
            {
                strUserID = System.Web.HttpContext.Current.Session["UserID"].ToString();
            }
            // DepartmentId "0" is replaced in SQL by the session user's own department, and null
            // becomes an empty ID that matches nothing.
            string strSql = " Declare @DepartmentID varchar(50),@UserID varchar(50) \n" +
                             "Set @DepartmentID='" + (DepartmentId ?? "").Replace("'", "''") + "' \n" +
                             "Set @UserID='" + strUserID + "' \n" +
                             "IF(@DepartmentID='0') \n" +
                             " Begin \n" +
                             " Select @DepartmentID=DepartmentID from System_Users  WITH(NOLOCK) Where UserID=@UserID \n" +
                             " End   \n" +
                             "SELECT * From System_Department  WITH(NOLOCK) Where DepartmentId = @DepartmentID";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, null, dbSource);
            return dbSource;
        }

        public string GetDepName(long departmentId)
        {
            // Passing 0 therefore returns the current user's department name. "" is returned when
            // nothing matches.
            DataTable dbSource = findDepName(departmentId.ToString());
            string depName = "";
            if (dbSource.Rows.Count > 0)
            {
                depName = dbSource.Rows[0]["DepartmentName"].ToString();
            }
            return depName;
        }

        public DataTable findAll(string UserID)
        {
            // Ancestor closure seeded from every department, active or not, or only from the
            // session's ManageDepartmentsID when set.
            string strSql = "Create Table #PowerDepartmentTemp( \n" +
                            " DepartmentID varchar(100) \n" +
                            " ) \n" +
                            " Insert into #PowerDepartmentTemp select DepartmentID from System_Department  WITH(NOLOCK) Where 1=1  \n" +
                            (System.Web.HttpContext.Current.Session["ManageDepartmentsID"] != null && System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString().Trim().Length > 0 ? " And  DepartmentID IN(" + System.Web.HttpContext.Current.Session["ManageDepartmentsID"].ToString().Trim() + ")" : string.Empty) + " \n" +
                            " Declare @MaxLayer int \n" +
                            " Select @MaxLayer=Max(Layer) From #PowerDepartmentTemp A Left Join System_Department B On A.DepartmentID=B.DepartmentID \n" +
                            " While (@MaxLayer>0) \n" +
                            "	Begin \n" +
                            "	Insert Into #PowerDepartmentTemp Select FatherDepartmentID From #PowerDepartmentTemp A  \n" +
                            "		Left Join System_Department B  WITH(NOLOCK) On A.DepartmentID=B.DepartmentID \n" +
                            "		Where Layer=@MaxLayer And FatherDepartmentID is Not Null And LTRIM(FatherDepartmentID)<>'' \n" +
                            "	set @MaxLayer=@MaxLayer-1 \n" +
                            " End \n" +
                            " create table #PowerDepartment( \n" +
                            " DepartmentID varchar(100) \n" +
                            " ) \n" +
                            " Insert Into #PowerDepartment Select DepartmentID from #PowerDepartmentTemp Group By DepartmentID \n" +
                            " Select B.* from #PowerDepartment A Left Join  System_Department B  WITH(NOLOCK) On A.DepartmentID=B.DepartmentID Where 1=1  Order By B.OrderStr \n" +
                            " Drop Table #PowerDepartmentTemp \n" +
                            " Drop Table #PowerDepartment \n";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, null, dbSource);
            return dbSource;
        }

        /// <summary>
        /// Hashtable keys become procedure parameters. The procedure's result table is turned into
        /// the ReturnCode, and any exception becomes Code -100 with the message in Summary.
        /// </summary>
        public ReturnCode SetStatus(Hashtable ht)
        {
            ReturnCode RC = new ReturnCode();
            try
            {
                ParameterList pl = PublicFunction.Hashtable2Pl(ht);
                DataTable dtb = new DataTable();
                RC = DataSource.RunProc("System_Department_StatusSet", pl, dtb);
                RC = PublicFunction.Data2Code(dtb, ref RC);
                pl.clareParameters();
            }
            catch (Exception e)
            {
                RC.Code = -100;
                RC.Summary = e.Message;
            }
            return RC;
        }

        /// <summary>
        /// Returns true when any user belongs to the department or one of its descendants, and also
        /// when no row comes back.
        /// </summary>
        public bool CheckDel(long ID)
        {
            // AncestorID is a "|"-separated path. Appending the department's own ID and "|" lets
            // one LIKE match both the department and its descendants. Example: department 9 with
            // AncestorID "|1|5|" gives "|1|5|9|", which matches "%|5|%" when department 5 is
            // checked.
            string strSQL =
                "Declare @DepartmentID varchar(20) \n" +
                "Select @DepartmentID=Convert(varchar(20),DepartmentID) From System_Department  WITH(NOLOCK) Where ID=" + ID + " \n" +
                " Select Count(*) As UserCount From System_Users A  WITH(NOLOCK) Where A.DepartmentID IN( \n" +
                "  Select DepartmentID From System_Department  WITH(NOLOCK) Where AncestorID+Convert(varchar(20),DepartmentID)+'|' Like '%|'+@DepartmentID+'|%' \n" +
                "  ) ";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSQL, null, dbSource);
            if (dbSource != null && dbSource.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dbSource.Rows[0]["UserCount"]) > 0 ? true : false;
            }
            return true;
        }

        public bool CheckDelHouse(long ID)
        {
            // Same check against Crm_HouseInfo, except that the house DepartmentID is compared
            // with System_Department.ID, not with DepartmentID.
            string strSQL =
                "Declare @DepartmentID varchar(20) \n" +
                "Select @DepartmentID=Convert(varchar(20),DepartmentID) From System_Department  WITH(NOLOCK) Where ID=" + ID + " \n" +
                " Select Count(*) As UserCount From Crm_HouseInfo A  WITH(NOLOCK) Where A.DepartmentID IN( \n" +
                "  Select ID From System_Department  WITH(NOLOCK) Where AncestorID+Convert(varchar(20),DepartmentID)+'|' Like '%|'+@DepartmentID+'|%' \n" +
                "  ) ";
            DataTable dbSource = new DataTable();
            DataSource.Query(strSQL, null, dbSource);
            if (dbSource != null && dbSource.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dbSource.Rows[0]["UserCount"]) > 0 ? true : false;
            }
            return true;
        }

        /// <summary>
        /// Returns the department's Layer. NULL Layer or a missing row gives 0, so add places a
        /// child of an unknown or empty father on layer 1.
        /// </summary>
        public int getLayer(string departmentId)
        {
            string strSql = " SELECT ISNULL(layer,0) AS Layer FROM " + TableName + " WHERE departmentId = @DepartmentID";
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(departmentId));
            DataSource.Query(strSql, pl, dbSource);
            if (dbSource != null && dbSource.Rows.Count > 0)
                return PublicFuction.CNullToInt(dbSource.Rows[0].ItemArray[0]);
            return 0;
        }

        /// <summary>
        /// Runs the lookup through the base submit and returns its integer result.
        /// </summary>
        public int findDep(string DepartmentId)
        {
            string strSql = " SELECT * From System_Department  WITH(NOLOCK) Where DepartmentId = '" + (DepartmentId ?? "").Replace("'", "''") + "'";
            return submit(strSql);
        }

        /// <summary>
        /// Starts at the user's own department and climbs fathers until TypeID equals the requested
        /// type. It returns that department, or an empty result when the root is reached without a
        /// match. Example: a user in a type-1 team under a type-2 branch, searching for "2", gets
        /// the branch after one step. If the user is not found, both variables stay NULL, the loop
        /// is skipped and the final select matches nothing.
        /// </summary>
        public DataTable findDeptByType(string UserID, string TypeID)
        {
            string strSql =
                @"DECLARE @DeptID VARCHAR(50) 
 DECLARE @TypeID VARCHAR(5) 
 DECLARE @FatherDeptID VARCHAR(50) 
 DECLARE @TempFatherDeptID VARCHAR(50) 
 SELECT @DeptID=A.DepartmentID,@TypeID=A.TypeID,@FatherDeptID=A.FatherDepartmentID 
 FROM System_Department A  WITH(NOLOCK) inner join System_Users B  WITH(NOLOCK) ON A.DepartmentID = B.DepartmentID  
 AND B.UserID=@SearchUserID 
 while(@TypeID<>@SearchTypeID)  
 BEGIN 
     SELECT @DeptID=A.DepartmentID,@TypeID=A.TypeID,@TempFatherDeptID=A.FatherDepartmentID 
     FROM System_Department A  WITH(NOLOCK)   
     WHERE A.DepartmentID=@FatherDeptID 
     SET @FatherDeptID=@TempFatherDeptID 
     IF (ISNULL(@FatherDeptID,'')='' OR ISNULL(@FatherDeptID,'')='0') 
         BREAK 
 End 
 IF(@TypeID<>@SearchTypeID) 
 BEGIN 
     SELECT * FROM System_Department  WITH(NOLOCK) WHERE 1<>1 
 END 
 ELSE 
 BEGIN 
     SELECT * FROM System_Department  WITH(NOLOCK) WHERE DepartmentID = @DeptID 
 END";
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@SearchUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            pl.addParameter("@SearchTypeID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(TypeID));
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// True when the user holds a right row for the department.
        /// </summary>
        public bool IsManageDepartment(long userID, string departmentID)
        {
            string strSql = "select 1 from System_UserDepartmentRight WITH(NOLOCK)  where UserID=" + userID + " and DepartmentID=@DepartmentID";
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(departmentID));
            DataSource.Query(strSql, pl, dbSource);
            return dbSource != null && dbSource.Rows.Count > 0;
        }

        /// <summary>
        /// 合作终止部门调用
        /// </summary>
        /// <param name="depeartmentId">部门ID</param>
        /// <param name="WorkEndDate">合作终止时间</param>
        /// <returns></returns>
        public ReturnCode Remove(string depeartmentId, string WorkEndDate)
        {
            ReturnCode RC = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 20, depeartmentId);
                pl.addParameter("@WorkEndDate", SqlDbType.VarChar, 20, WorkEndDate);
                pl.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
                pl.addParameter("@IP", SqlDbType.VarChar, 15, SystemUsers.UserHostAddress);
                DataTable dtb = new DataTable();
                RC = DataSource.RunProc("System_Department_Remove", pl, dtb);
                RC = PublicFunction.Data2Code(dtb, ref RC);
                pl.clareParameters();
            }
            catch (Exception e)
            {
                RC.Code = -100;
                RC.Summary = e.Message;
            }
            return RC;
        }
        /// <summary>
        /// 根据部门ID  查询NC单位
        /// </summary>
        /// <param name="AllDeparmentID"></param>
        /// <returns></returns>
        public DataTable GetAllDepName(string AllDeparmentID)
        {
            // AllDeparmentID is a comma-separated ID list split by f_splitstr. Each row also
            // carries the name of the department's owning user.
            string strSql = @"SELECT A.*,B.UserName FROM dbo.System_Department A WITH(NOLOCK) 
            LEFT JOIN dbo.System_Users B WITH(NOLOCK)  ON A.UserID = B.UserID
            WHERE A.DepartmentID IN (SELECT F1 FROM dbo.f_splitstr(@AllDeparmentID,',')) Order By A.DepartmentID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AllDeparmentID", SqlDbType.VarChar, 2000, AllDeparmentID);
            DataTable dbSource = new DataTable();
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        /// <summary>
        ///  新增部门
        /// </summary>
        /// <param name="departmentID">部门ID</param>
        /// <param name="departmentName">部门名称</param>
        /// <param name="fatherDepartmentID">父部门ID</param>
        /// <param name="userId">部门负责人ID</param>
        /// <param name="remark">描述</param>
        /// <returns></returns>
        public int add(string departmentID, string departmentName, string fatherDepartmentID, string userId, string remark, string fixedPersons, string TypeID, string OrderID, string NCCode, string deptAbbreviation)
        {
            // The new department sits one layer below its father. Example: a father on layer 2
            // gives layer 3.
            int DepartmentLayer = 0;
            DepartmentLayer += getLayer(fatherDepartmentID) + 1;
            Parameters.addParameter("@departmentID", departmentID);
            Parameters.addParameter("@departmentName", departmentName);
            Parameters.addParameter("@deptAbbreviation", deptAbbreviation);
            Parameters.addParameter("@fatherDepartmentID", fatherDepartmentID);
            // Optional values are added only when non-null. OrderID and NCCode are skipped when
            // empty too, and an empty fixedPersons is stored as "0".
            if (userId != null)
                Parameters.addParameter("@userId", userId);
            Parameters.addParameter("@layer", PublicFuction.CNullToStr(DepartmentLayer));
            if (remark != null)
                Parameters.addParameter("@remark", remark);
            if (fixedPersons != null)
            {
                fixedPersons = fixedPersons.Equals("") ? "0" : fixedPersons;
                Parameters.addParameter("@fixedPersons", fixedPersons);
            }
            if (TypeID != null)
            {
                Parameters.addParameter("@TypeID", TypeID);
            }
            if (OrderID != null && OrderID != "")
            {
                Parameters.addParameter("@OrderID", OrderID);
            }
            if (!string.IsNullOrEmpty(NCCode))
            {
                Parameters.addParameter("@NCCode", NCCode);
            }

            return submit(BusinessBase.OperatorType.Add);
        }

        /// <summary>
        ///  删除部门
        /// </summary>
        /// <param name="Id">部门编号</param>
        /// <returns></returns>
        public int delete(long Id)
        {
            // Collects the department and all its descendants. Each pass inserts the children of
            // every ID collected so far, so IDs repeat and DISTINCT is needed at the delete. The
            // number of passes, max layer minus own layer plus one, is enough to reach the deepest
            // level. Manage links in both directions are removed before the department rows.
            string strSql =
                " declare @curlayer int \n" +
                " declare @maxlayer int \n" +
                " select @curlayer=ISNULL(layer,0) from system_department where  id=" + System.Convert.ToString(Id) + "\n" +
                " select @maxlayer=ISNULL(max(layer),0) from system_department \n" +
                " select departmentID into #temp1   from system_department where  id=" + System.Convert.ToString(Id) + "\n" +
                " while @curlayer<=@maxlayer \n" +
                " begin \n" +
                " insert into #temp1 (departmentID) (select departmentID from system_department where fatherdepartmentID in(select departmentID from #temp1)) \n" +
                " select @curlayer=@curlayer+1 \n" +
                " end \n" +
                " Delete System_Department_Manage Where DepartmentID IN(select departmentID from #temp1)\n" +
                " Delete System_Department_Manage Where ChildDepartmentID IN(select departmentID from #temp1)\n" +
                " delete system_department where departmentID in (select DISTINCT  departmentID from #temp1)\n" +
                " DROP Table #temp1 ";
            ReturnCode RC = DataSource.Execute(strSql);
            // Shows a success or failure popup and returns the code. This method does not refresh
            // the tree cache.
            if (RC.Code > 0) //删除成功
                PublicFuction.PopMsg("处理成功!");
            else
                PublicFuction.PopMsg("处理失败!" + RC.Message);
            return RC.Code;
        }
        public ReturnCode Del(long Id)
        {
            // Collects descendants the same way as delete. It also removes
            // System_UserDepartmentRight rows and writes a history record with ChangeType '2' for
            // each distinct deleted ID, by iterating the numbered @tb table.
            string strSql =
                " declare @curlayer int \n" +
                " declare @maxlayer int \n" +
                " select @curlayer=ISNULL(layer,0) from system_department where  id=" + System.Convert.ToString(Id) + "\n" +
                " select @maxlayer=ISNULL(max(layer),0) from system_department \n" +
                " select departmentID into #temp1   from system_department where  id=" + System.Convert.ToString(Id) + "\n" +
                " while @curlayer<=@maxlayer \n" +
                " begin \n" +
                " insert into #temp1 (departmentID) (select departmentID from system_department where fatherdepartmentID in(select departmentID from #temp1)) \n" +
                " select @curlayer=@curlayer+1 \n" +
                " end \n"+
                @"    declare @tb table(
		ID int identity,
		DepartmentID varchar(16)
	)
	declare @RowCount int,
	@Index	int=1,
	@CurrDepartmentID	varchar(16)=''
	insert into @tb
	select DISTINCT DepartmentID from #temp1
	 Delete System_UserDepartmentRight Where DepartmentID IN(select departmentID from @tb)
 Delete System_Department_Manage Where DepartmentID IN(select departmentID from @tb)
 Delete System_Department_Manage Where ChildDepartmentID IN(select departmentID from @tb)
 delete system_department where departmentID in (select  departmentID from @tb)
 
    select @RowCount = COUNT(*) from @tb
	while @Index<=@RowCount
	begin
		select @CurrDepartmentID=DepartmentID from @tb where ID=@Index
		exec System_Department_HistoryInsert
			@DepartmentID = @CurrDepartmentID,
			@FieldName='',
			@FieldValue='',
			@ChangeType='2',
			@OpUserID = @UserID
		select @Index = @Index+1
	end
 DROP Table #temp1 ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode ret = DataSource.Execute(strSql, pl);
            // SetJson clears all of the current user's cached trees each time, so after both calls
            // only the "" scope is cached. The "Doc" tree is rebuilt on the next GetJson, and
            // other users' caches are untouched.
            SetJson("Doc");
            SetJson("");
            return ret;
        }

        /// <summary>
        /// 修改部门信息 
        /// </summary>
        /// <param name="departmentName">部门名称</param>
        /// <param name="userId">部门负责人ID</param>
        /// <param name="remark">描述</param>
        /// <param name="id">部门系统编号</param>
        /// <param name="FatherDepartmentID">父部门ID</param>
        /// <param name="DepartmentID">部门ID</param>
        /// <param name="TypeID">部门类型</param>
        /// <returns></returns>
        public int update(string departmentName, string userId, string remark, string fixedPersons, string FatherDepartmentID, string DepartmentID, string TypeID, string NCCode, long id, string deptAbbreviation)
        {
            // Optional fields are set only when non-null. deptAbbreviation and departmentName are
            // always set. Layer is not recalculated here; UpdateLayer does that.
            Parameters.addParameter("@departmentName", departmentName);
            if (userId != null)
                Parameters.addParameter("@userId", userId);
            if (remark != null)
                Parameters.addParameter("@remark", remark);
            Parameters.addParameter("@deptAbbreviation", deptAbbreviation);
            if (FatherDepartmentID != null)
            {
                // Father "0" is stored as "", which makes the department a root.
                if (FatherDepartmentID.Equals("0"))
                {
                    FatherDepartmentID = "";
                }
                Parameters.addParameter("@FatherDepartmentID", FatherDepartmentID);
            }
            if (fixedPersons != null)
            {
                fixedPersons = fixedPersons.Equals("") ? "0" : fixedPersons;
                Parameters.addParameter("@fixedPersons", fixedPersons);
            }
            if (TypeID != null)
            {
                Parameters.addParameter("@TypeID", TypeID);
            }
            if (NCCode != null)
            {
                Parameters.addParameter("@NCCode", NCCode);
            }
            Parameters.addConditions("AND", "ID=" + System.Convert.ToString(id));
            return submit(BusinessBase.OperatorType.Update);
        }

        public DataTable FindChildDep(string DepartmentID)
        {
            // Returns direct children only.
            string strSql = "Select * from System_Department Where FatherDepartmentID=@DepartmentID";
            DataTable dbSource = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(DepartmentID));
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        public void UpdateLayer(long id, string FatherDepartmentID, int layer)
        {
            // Shifts the department and every descendant by the layer difference. Example: moving
            // from layer 3 to 2 gives a delta of -1, so a child on layer 4 becomes 3. Descendants
            // are matched by AncestorID starting with the department's own path plus its ID and
            // "|".
            string strSql =
                "Declare @layer int ,@FatherDepartmentID varchar(20),@id bigint,@OldLayer int,@AncestorID varchar(300) \n" +
                " Select @layer=" + layer + ",@id=" + id + ",@FatherDepartmentID='" + (FatherDepartmentID ?? "").Replace("'", "''") + "',@OldLayer=Layer,@AncestorID=AncestorID+Convert(varchar(20),DepartmentID)+'|' From System_Department Where ID=" + id + " \n" +
                " Update System_Department Set Layer=Layer+(@Layer-@OldLayer) Where ID=@id Or AncestorID like  @AncestorID+'%' \n" +
                " \n " +
                "";
            DataSource.Execute(strSql);
        }

        /// <summary>
        /// 获取树状列表
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable GetTree(System.Collections.Hashtable ht)
        {
            // Adds to the caller's hashtable, and Hashtable.Add throws if "@UserID" is already
            // present.
            ht.Add("@UserID", SystemUsers.UserID);

            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            DataTable dtb = new DataTable();

            DataSource.RunProc("System_Department_GetTree", pl, dtb);

            return dtb;
        }

        public int Update(System.Collections.Hashtable ht, string ID)
        {
            StringBuilder sbSql = new StringBuilder();
            string strSql = "Update System_Department Set ";

            // Each key becomes a bracketed column and each value a quoted literal with quotes
            // doubled. Blank or whitespace-only values become NULL, and values must not be null.
            // Example: Status "1" and Remark " " give "[Status]='1', [Remark]=Null".
            IDictionaryEnumerator ienumerator = ht.GetEnumerator();
            while (ienumerator.MoveNext())
            {
                sbSql.Append("\n " + QuoteColumnName(ienumerator.Key.ToString()) + "=");
                if (!ienumerator.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + ienumerator.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sbSql.Append("Null,");
                }
            }
            if (!sbSql.ToString().Equals(""))
            {
                // Drops the trailing comma. An empty hashtable returns -100 without touching the
                // database.
                strSql = strSql + sbSql.ToString().Substring(0, sbSql.ToString().Length - 1) + " \n Where ID=@ID";
            }
            else
            {
                return -100;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
            return DataSource.Execute(strSql, pl).Code;
        }

        private static string QuoteColumnName(string name)
        {
            // Doubles "]" so a name cannot close the bracket early. Example: "a]b" becomes
            // "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        public ReturnCode Save(System.Collections.Hashtable ht)
        {
            // Mutates the caller's hashtable the same way GetTree does.
            ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            ReturnCode RC = new ReturnCode();
            DataTable dtb = new DataTable();
            RC = DataSource.RunProc("System_Department_Save", pl, dtb);
            PublicFunction.Data2Code(dtb, ref RC);
            // Refreshes the current user's trees. Because SetJson clears all of the user's keys
            // each time, only the "" scope stays cached.
            SetJson("Doc");
            SetJson("");
            return RC;
        }

        public ReturnCode QualityForeignDepartmentSave(System.Collections.Hashtable ht)
        {
            ht.Add("@UserID", SystemUsers.UserID);
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            ReturnCode RC = new ReturnCode();
            DataTable dtb = new DataTable();
            RC = DataSource.RunProc("Quality_ForeignDepartment_Save", pl, dtb);
            PublicFunction.Data2Code(dtb, ref RC);
            // Rebuilds only the "Doc" tree, which also discards the user's other cached scopes.
            SetJson("Doc");
            return RC;
        }

        public int UpdateDID(System.Collections.Hashtable ht, string DepartmentID)
        {
            // Same SET building as Update, but the target row is chosen by DepartmentID instead of
            // ID.
            StringBuilder sbSql = new StringBuilder();
            string strSql = "Update System_Department Set ";

            IDictionaryEnumerator ienumerator = ht.GetEnumerator();
            while (ienumerator.MoveNext())
            {
                sbSql.Append("\n " + QuoteColumnName(ienumerator.Key.ToString()) + "=");
                if (!ienumerator.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + ienumerator.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sbSql.Append("Null,");
                }
            }
            if (!sbSql.ToString().Equals(""))
            {
                strSql = strSql + sbSql.ToString().Substring(0, sbSql.ToString().Length - 1) + " \n Where DepartmentID=@DepartmentID";
            }
            else
            {
                return -100;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(DepartmentID));
            return DataSource.Execute(strSql, pl).Code;
        }

        /// <summary>
        /// 根据部门ID查询发票信息
        /// </summary>
        /// <param name="departmentID"></param>
        /// <returns></returns>
        public DataTable GetDepartmentTaxInfo(string departmentID)
        {
            StringBuilder sbSql = new StringBuilder();
            // The left join returns the department row even when it has no tax setting, with the
            // tax columns NULL.
            sbSql.AppendLine(@"SELECT a.DepartmentID,a.AncestorName,b.ID,b.CompanyName,b.TaxNo,b.Address,b.LinkPhone,b.BankName,b.BankNo,b.AppIPAddress,b.AppID,b.AppKey,b.AppDepartment");
            sbSql.AppendLine(@",b.UserName,b.Password,b.UserSalt,b.InvoiceTerminalCode,b.LegalID,b.Quota,b.nsrType,b.dzfpType,b.dzfpURL,b.KprUserName1,b.KprUserName2,b.KprAccount1,b.KprAccount2,b.bdcdz,b.bdcxxdz FROM System_Department a WITH(NOLOCK) ");
            sbSql.AppendLine(@"LEFT JOIN Wygl_System_TaxSetting b ON a.DepartmentID=b.DepartmentID");
            sbSql.AppendLine("WHERE a.DepartmentID=@DepartmentID");
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 2000, departmentID);
            DataTable dbSource = new DataTable();
            DataSource.Query(sbSql.ToString(), pl, dbSource);
            return dbSource;
        }
        /// <summary>
        /// 按UserID查询发票信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetDepartmentTaxInfoByUserID()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(@"SELECT a.AncestorName ,b.CompanyName ,b.TaxNo ,b.Address ,b.LinkPhone ,b.BankName ,b.BankNo ,b.AppID  ,b.AppKey ,b.AppDepartment ");
            sbSql.AppendLine(@",b.UserName ,b.Password ,b.UserSalt ,b.InvoiceTerminalCode ,b.Quota  FROM System_Department a WITH(NOLOCK) ");
            sbSql.AppendLine(@"LEFT JOIN Wygl_System_TaxSetting b ON a.DepartmentID=b.DepartmentID");
            // The inner join on the tax table's DepartmentID drops departments that have no tax
            // setting.
            sbSql.AppendLine(@"Inner Join System_UserDepartmentRight DR  WITH(NOLOCK) ON DR.UserID=@UserID And DR.DepartmentID=b.DepartmentID");
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dbSource = new DataTable();
            DataSource.Query(sbSql.ToString(), pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// 新增部门发票信息
        /// </summary>
        /// <param name="taxID"></param>
        /// <param name="departmentID"></param>
        /// <param name="companyName"></param>
        /// <param name="LegalID"></param>
        /// <param name="taxNo"></param>
        /// <param name="address"></param>
        /// <param name="linkPhone"></param>
        /// <param name="bankName"></param>
        /// <param name="bankNo"></param>
        /// <param name="appIPAddress"></param>
        /// <param name="appID"></param>
        /// <param name="appKey"></param>
        /// <param name="appDepartment"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="userSalt"></param>
        /// <param name="invoiceTerminalCode"></param>
        /// <param name="quota"></param>
        /// <param name="nsrType"></param>
        /// <param name="dzfpType"></param>
        /// <param name="dzfpURL"></param>
        /// <returns></returns>
        public ReturnCode SaveDepartmentTaxInfo(string taxID, string departmentID, string companyName, string LegalID, string taxNo, string address, string linkPhone, string bankName, string bankNo, string appIPAddress, string appID, string appKey, string appDepartment, string userName,
            string password, string userSalt, string invoiceTerminalCode, decimal quota, int nsrType, string dzfpType, string dzfpURL, string KprUserName1, string KprUserName2, string KprAccount1, string KprAccount2, string bdcdz, string bdcxxdz)
        {
            // All values go to System_TaxSetting_Save. The ID fields are converted with
            // CNullToInt64, and the last two strings with CNullToStr.
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaxID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(taxID));
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 0, departmentID);
            pl.addParameter("@CompanyName", SqlDbType.VarChar, 0, companyName);
            pl.addParameter("@LegalID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(LegalID));
            pl.addParameter("@TaxNo", SqlDbType.VarChar, 0, taxNo);
            pl.addParameter("@Address", SqlDbType.VarChar, 0, address);
            pl.addParameter("@LinkPhone", SqlDbType.VarChar, 0, linkPhone);
            pl.addParameter("@BankName", SqlDbType.VarChar, 0, bankName);
            pl.addParameter("@BankNo", SqlDbType.VarChar, 0, bankNo);
            pl.addParameter("@AppIPAddress", SqlDbType.VarChar, 0, appIPAddress);
            pl.addParameter("@AppID", SqlDbType.VarChar, 0, appID);
            pl.addParameter("@AppKey", SqlDbType.VarChar, 0, appKey);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@AppDepartment", SqlDbType.VarChar, 0, appDepartment);
            pl.addParameter("@UserName", SqlDbType.VarChar, 0, userName);
            pl.addParameter("@Password", SqlDbType.VarChar, 0, password);
            pl.addParameter("@UserSalt", SqlDbType.VarChar, 0, userSalt);
            pl.addParameter("@InvoiceTerminalCode", SqlDbType.VarChar, 0, invoiceTerminalCode);
            pl.addParameter("@Quota", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(quota));
            pl.addParameter("@nsrType", SqlDbType.Int, 0, nsrType);
            pl.addParameter("@dzfpType", SqlDbType.VarChar, 0, dzfpType);
            pl.addParameter("@dzfpURL", SqlDbType.VarChar, 0, dzfpURL);
            pl.addParameter("@KprUserName1", SqlDbType.VarChar, 0, KprUserName1);
            pl.addParameter("@KprUserName2", SqlDbType.VarChar, 0, KprUserName2);
            pl.addParameter("@KprAccount1", SqlDbType.VarChar, 0, KprAccount1);
            pl.addParameter("@KprAccount2", SqlDbType.VarChar, 0, KprAccount2);
            pl.addParameter("@bdcdz", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(bdcdz));
            pl.addParameter("@bdcxxdz", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(bdcxxdz));
            ReturnCode RC = DataSource.RunProc("System_TaxSetting_Save", pl);

            return RC;
        }
        /// <summary>
        /// 删除部门发票信息
        /// </summary>
        /// <param name="taxID"></param>
        /// <returns></returns>
        public ReturnCode DeleteDepartmentTaxInfo(string taxID)
        {
            // Deletes a single tax setting row by its ID.
            string sql = "DELETE FROM Wygl_System_TaxSetting WHERE ID=@TaxID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TaxID", SqlDbType.BigInt, 0, taxID);
            ReturnCode RC = DataSource.Execute(sql, pl);

            return RC;
        }
        /// <summary>
        /// 部门变更历史
        /// </summary>
        /// <param name="DepartmentID"></param>
        /// <param name="FieldName"></param>
        /// <param name="FieldValue"></param>
        /// <param name="changeType"></param>
        /// <param name="ChangeTag"></param>
        /// <param name="ChangeRemark"></param>
        /// <returns></returns>
        public ReturnCode HistoryInsert(string DepartmentID, string FieldName, string FieldValue, EDepartmentHistoryChangeType changeType, string ChangeTag, string ChangeRemark)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@FieldName", SqlDbType.VarChar, 100, FieldName);
            pl.addParameter("@FieldValue", SqlDbType.VarChar, 2000, FieldValue);
            pl.addParameter("@ChangeType", SqlDbType.Int, 0, (int)changeType);
            pl.addParameter("@ChangeTag", SqlDbType.VarChar, 100, ChangeTag);
            pl.addParameter("@ChangeRemark", SqlDbType.VarChar, 2000, ChangeRemark);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, DepartmentID);
            ReturnCode RC = DataSource.RunProc("System_Department_HistroyInsert", pl);
            // Codes -1, -2 and -5 get specific texts. Every other code, success included, gets the
            // generic error text, so callers should judge the result by Code rather than Summary.
            switch (RC.Code)
            {
                case -1:
                    RC.Summary = "历史表数据有误";
                    break;
                case -2:
                    RC.Summary = "属性值未更改，无需记录变更历史";
                    break;
                case -5:
                    RC.Summary = "记录变更历史时，数据库出错";
                    break;
                default:
                    RC.Summary = "记录变更历史出错";
                    break;
            }

            return RC;
        }
        /// <summary>
        /// 单位维护权限设置（精简版）
        /// </summary>
        /// <param name="ParentID"></param>
        /// <returns></returns>
        public DataTable TeeeQuerySimple(string ParentID)
        {
            StringBuilder sbSql = new StringBuilder();
            // The CTE seeds departments with ManageStyle '2' and OutSourceStyle '1', then adds
            // their ancestors. Results must also appear in Get_UserDepartmentRightFather for the
            // current user.
            sbSql.AppendLine(";WITH dep AS (");
            sbSql.AppendLine("SELECT a.DepartmentID,a.FatherDepartmentID");
            sbSql.AppendLine("FROM System_Department a WITH(NOLOCK) ");
            sbSql.AppendLine("WHERE a.ManageStyle='2' AND a.OutSourceStyle='1' ");
            sbSql.AppendLine("UNION ALL");
            sbSql.AppendLine("SELECT A.DepartmentID,A.FatherDepartmentID");
            sbSql.AppendLine("FROM System_Department A WITH(NOLOCK)");
            sbSql.AppendLine("INNER JOIN dep B ON A.DepartmentID=B.FatherDepartmentID)");
            sbSql.AppendLine("SELECT DISTINCT  A.ID,A.DepartmentID,A.DepartmentName,A.Layer,A.Status,A.FatherDepartmentID,A.AncestorName,A.TypeID,a.AncestorID,");
            sbSql.AppendLine("case When Exists(select Top 1 1 From System_Department B WITH(NOLOCK) Where B.FatherDepartmentID=A.DepartmentID) Then 1 Else 0 END HasChild");
            sbSql.AppendLine("FROM dbo.System_Department A WITH(NOLOCK)");
            sbSql.AppendLine("INNER JOIN Get_UserDepartmentRightFather(@UserID) B ON A.DepartmentID=B.DepartmentID ");
            sbSql.AppendLine("INNER JOIN dep C ON A.DepartmentID=C.DepartmentID");
            // An empty ParentID selects roots. Otherwise children of ParentID are selected, and a
            // null ParentID binds NULL, which matches no row.
            if (ParentID == "")
            {

                sbSql.AppendLine("WHERE ISNULL(A.FatherDepartmentID,'') IN ('','0')");
            }
            else
            {
                sbSql.AppendLine("WHERE ISNULL(A.FatherDepartmentID,'')=@ParentID");
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentID", SqlDbType.VarChar, 200, ParentID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dbSource = new DataTable();
            DataSource.Query(sbSql.ToString(), pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// 保存固定人数
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode SaveFixedPersons(System.Collections.Hashtable ht)
        {
            // Hashtable keys become procedure parameters, and the operator ID is appended.
            ParameterList pl = PublicFunction.Hashtable2Pl(ht);
            pl.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode RC = new ReturnCode();
            DataTable dtb = new DataTable();
            RC = DataSource.RunProc("System_Department_SaveFixedPersons", pl, dtb);
            PublicFunction.Data2Code(dtb, ref RC);

            return RC;
        }

        public long GetMaxDepartMentID()
        {
            long MaxDepartMentID = 0;
            DataSet ds = new DataSet();
            // Returns the largest DepartmentID read as a number. MAX always returns one row, and a
            // NULL on an empty table is passed to CNullToInt64.
            string strsql = "SELECT MAX(CONVERT(BIGINT ,DepartmentID)) FROM [System_Department]";
            DataSource.Query(strsql, ds);
            if (ds.Tables[0].Rows.Count > 0)
            {
                MaxDepartMentID = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            }
            return MaxDepartMentID;
        }

        public string GetDepartmentIDByName(string departmentName)
        {
            string DepartmentID = string.Empty;
            DataTable Dt = new DataTable();
            // An exact name match. The first returned row wins when names repeat, and "" is
            // returned when none match.
            string sql = "SELECT * FROM dbo.System_Department WITH(NOLOCK) WHERE DepartmentName=@DepartmentName";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(departmentName));
            DataSource.Query(sql, pl, Dt);
            if (Dt.Rows.Count > 0)
            {
                DepartmentID = PublicFuction.CNullToStr(Dt.Rows[0]["DepartmentID"]);
            }
            return DepartmentID;
        }

        public DataTable QueryHitoryLog(string DepartmentID, int CurrentPage, int PageSize, out long Count)
        {
            // CurrentPage is zero-based. Example: page 0 with size 20 gives rows 1 to 20, and page
            // 2 gives rows 41 to 60.
            int firstRow = CurrentPage * PageSize + 1;
            int lastRow = (CurrentPage + 1) * PageSize;
            DataSet sets = new DataSet();
            // Returns two result sets, the total count first and then the page ordered newest
            // first, both limited to rows with RefererField set.
            string sql = string.Format(@"select count(1) FROM System_Department_History A WITH(NOLOCK) where A.departmentid='{2}' and RefererField is not null

select B.*,C.UserName from ( SELECT *,  
   row_number() over(order by A.changedatetime desc) as num  FROM System_Department_History A WITH(NOLOCK) where A.departmentid='{2}' and RefererField is not null  ) B
   left join System_Users C with(nolock) on B.ChangeUserID=C.UserID
  where num between {0} and {1} ", firstRow, lastRow, (DepartmentID ?? "").Replace("'", "''"));

            ReturnCode rc = DataSource.Query(sql, sets);
            Count = PublicFuction.CNullToInt64(sets.Tables[0].Rows[0][0]);
            return sets.Tables[1];
        }

        /// <summary>
        /// 查询公司部门中文名称
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public DataSet HouseForDepartGetList(string parentID)
        {
            // Wraps the CRM_HouseInfo_GetDeptByQuery procedure. The string parentID is passed as
            // the value of a BigInt parameter, and the procedure's ReturnCode is not inspected.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserId", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            DataSet dbSource = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_HouseInfo_GetDeptByQuery", pl, dbSource);
            return dbSource;
        }
        /// <summary>
        /// 获取公司名称
        /// </summary>
        /// <returns></returns>
        public DataTable HouseForParentDepartGetList()
        {
            DataTable dbSource = new DataTable();
            // Wraps the CRM_HouseInfo_GetParentDeptByQuery procedure for the current user and
            // ignores its ReturnCode.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserId", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("CRM_HouseInfo_GetParentDeptByQuery", pl, dbSource);
            return dbSource;
        }

        /// <summary>
        /// 获取部门树中需要临时显示的部门层级集
        /// </summary>
        /// <param name="departmentid">部门ID</param>
        /// <returns></returns>
        public DataTable GetDepartmentShowLayerByID(string departmentid)
        {
            string strSql = string.Empty;
            DataTable dbSource = new DataTable();
            // Returns the System_DepartmentShowLayer rows stored for the department.
            strSql = "SELECT * FROM dbo.System_DepartmentShowLayer WITH(NOLOCK) WHERE departmentid=@DepartmentID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(departmentid));
            DataSource.Query(strSql, pl, dbSource);
            return dbSource;
        }

        public string GetDepartmentIDListWithContractSubjectID(string DepartmentID, string ContractSubjectID, string ContractSubjectName)
        {
            DataTable dbSource = new DataTable();
            // Concatenates the matching IDs. FOR XML PATH builds ",3,7", and STUFF removes the
            // first comma to give "3,7". With all three filters empty, every department is listed.
            string strSql = "SELECT stuff((SELECT ',' + CAST(DepartmentID as varchar) FROM System_Department(nolock) WHERE 1 =1 ";
            if (DepartmentID != "")
            {
                strSql = strSql + " And DepartmentID IN(SELECT F1 FROM dbo.f_splitstr(@DepartmentID, ',')) ";
            }
            if (ContractSubjectID != "")
            {
                strSql = strSql + "And ContractSubjectID IN(SELECT F1 FROM dbo.f_splitstr(@ContractSubjectID, ',')) ";
            }
            // The name search is used only when no subject ID list is given.
            if (ContractSubjectID == "" && ContractSubjectName != "")
            {
                strSql = strSql + "And ContractSubjectID IN(SELECT ParamValue FROM System_ParamValue(nolock) WHERE ParamTypeID = '1040051244' AND ParamValueName LIKE '%'+@ContractSubjectName+'%') ";
            }
            strSql += "FOR XML PATH('')),1,1,'') as DepartmentIDList";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(DepartmentID));
            pl.addParameter("@ContractSubjectID", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(ContractSubjectID));
            pl.addParameter("@ContractSubjectName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ContractSubjectName));
            DataSource.Query(strSql, pl, dbSource);
            // No match makes the aggregate NULL, and ToString on DBNull returns "".
            return (null != dbSource && null != dbSource.Rows && dbSource.Rows.Count > 0) ? dbSource.Rows[0][0].ToString() : "";
        }
    }
}
