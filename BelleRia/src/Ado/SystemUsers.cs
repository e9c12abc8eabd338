/*
 * Exposes the signed-in user's profile values (ID, name, phone, department, grade, account and
 * more) as static properties that read the ASP.NET session and, for most of them, query
 * System_Users on a miss and store the result back in the session. Every such lookup is keyed on
 * UserID, which comes only from Session["UserID"], so login must have stored it; without it UserID
 * is 0 and the queries look for user 0. The instance methods build SQL for user lists, recent
 * "choice history" picks, mobile numbers and counts, and run them through DataSource.Query into a
 * fresh DataTable. Lists scoped to the current user inner-join System_UserDepartmentRight on that
 * user's ID, and caller-supplied condition strings are appended to the query text as they are.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;

using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using BelleRia.Base;

namespace BelleRia.Ado
{
    public partial class SystemUsers : BusinessBase
    {
        /// <summary>
        /// 用户修改事件
        /// </summary>
        public event EventHandler<UserChangeEventArgs> UserChangeEvent;

        public SystemUsers()
            : base("System_Users")
        {
            
        }

        #region 函数

        /// <summary>
        /// 获取用户唯一标识
        /// </summary>
        public static long UserID
        {
            get
            {
                // Each missing link yields 0: no HttpContext outside a request, session state not
                // available for this handler, or no login yet. Dependent properties then put 0
                // into their WHERE UserID= clauses.
                if (HttpContext.Current == null || HttpContext.Current.Session == null || HttpContext.Current.Session["UserID"] == null)
                {
                    return 0;
                }
                return PublicFuction.CNullToInt64((HttpContext.Current.Session["UserID"]));
            }
        }


        /// <summary>
        /// 获取客户端的IP地址
        /// </summary>
        public static string UserHostAddress
        {
            get
            {
                try
                {
                    //指用户请求的原始 IP 地址，或用户请求通过代理服务器时，标识发出请求的客户端计算机的 Internet 协议 (IP) 地址。
                    string XForwardedFor = HttpContext.Current.Request.Headers.Get("X-Forwarded-For");
                    return (!string.IsNullOrEmpty(XForwardedFor)) ? XForwardedFor : (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.UserHostAddress != null) ? PublicFuction.CNullToStr(HttpContext.Current.Request.UserHostAddress) : "0.0.0.0";
                }
                catch
                {
                    //最好确定在任何情况下，都必须使用try/catch，来防止因为突发错误而造成的网站短暂时间的翻修。
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// 获取或设置DepartmentID
        /// </summary>
        public static string SessionDepartmentID
        {
            get
            {
                // A missing key gives "" rather than null, so DepartmentID can parse it and treat
                // anything not above zero as "not loaded".
                return (HttpContext.Current.Session["DepartmentID"] != null) ? PublicFuction.CNullToStr(HttpContext.Current.Session["DepartmentID"]) : "";
            }
            set
            {
                // DepartmentID stores its database result here as a string, including "0" when the
                // user has no department row.
                HttpContext.Current.Session["DepartmentID"] = value;
            }
        }
        /// <summary>
        /// 返回用户可以管理的部门（包括他的子部门）
        /// </summary>
        public static string ManageDepartmentsID
        {
            get
            {
                // The value is computed once per session by
                // SystemUserPermission.getUserDepartmentsID and then served from the session.
                // Rights changed afterwards are not seen until this session key is cleared.
                if (HttpContext.Current.Session["ManageDepartmentsID"] != null) { return PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]); }
                HttpContext.Current.Session["ManageDepartmentsID"] = (new SystemUserPermission()).getUserDepartmentsID("ManageDepartmentsID", UserID.ToString());
                return PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            }
        }
        /// <summary>
        /// 获取当前用户的用户名称
        /// </summary>
        public static string UserName
        {
            get
            {
                if (HttpContext.Current == null)
                {
                    return string.Empty;
                }
                // The query runs only when nothing is cached and someone is logged in. When the
                // user row is missing, an empty string is cached, so the query is not repeated;
                // for UserID 0, nothing is cached and "" is returned.
                if (HttpContext.Current.Session["UserName"] == null && UserID > 0 )
                {
                    string iSQL = "Select UserName From System_Users WITH(NOLOCK) Where UserID=" + UserID;
                    DataTable iDT = new DataTable();
                    DataSource.Query(iSQL, null, iDT);
                    // Caching string.Empty on a miss is what stops later calls from querying
                    // again, because the check above tests for null only.
                    HttpContext.Current.Session["UserName"] = (iDT.Rows.Count > 0) ? iDT.Rows[0][0].ToString() : string.Empty;
                }
                return (HttpContext.Current.Session["UserName"] != null) ? HttpContext.Current.Session["UserName"].ToString() : string.Empty ;
            }
        }

        /// <summary>
        /// 获取当前用户的手机号码
        /// </summary>
        public static string Phone
        {
            get
            {
                if (HttpContext.Current == null)
                {
                    return string.Empty;
                }
                // Same cache-then-query pattern as UserName, reading the MobilePhone column into
                // Session["Phone"].
                if (HttpContext.Current.Session["Phone"] == null && UserID > 0)
                {
                    string iSQL = "Select MobilePhone From System_Users WITH(NOLOCK) Where UserID=" + UserID;
                    DataTable iDT = new DataTable();
                    DataSource.Query(iSQL, null, iDT);
                    HttpContext.Current.Session["Phone"] = (iDT != null && iDT.Rows.Count > 0) ? iDT.Rows[0][0].ToString() : string.Empty;
                }
                return (HttpContext.Current.Session["Phone"] != null) ? HttpContext.Current.Session["Phone"].ToString() : string.Empty;
            }
        }
        /// <summary>
        /// 获取当前用户的姓名核查名称
        /// </summary>
        public static string CertificateName
        {
            get
            {
                if (HttpContext.Current == null || HttpContext.Current.Session == null)
                {
                    return string.Empty;
                }
                // Unlike its neighbours, this property re-queries whenever the cached value is
                // null or empty and does not test UserID > 0. A user whose CertificateName is
                // blank is therefore looked up on every access.
                if (string.IsNullOrEmpty(HttpContext.Current.Session["CertificateName"] as string))
                {
                    string iSQL = "Select CertificateName From System_Users WITH(NOLOCK) Where UserID=" + UserID;
                    DataTable iDT = new DataTable();
                    DataSource.Query(iSQL, null, iDT);
                    // Nothing is stored when no row comes back, so the session key stays unset.
                    if (iDT.Rows.Count > 0)
                    {
                        HttpContext.Current.Session["CertificateName"] = iDT.Rows[0][0].ToString();
                    }
                }
                // The "as string" cast returns null when the key was never set. Callers can get
                // null here, whereas the other string properties return "".
                return HttpContext.Current.Session["CertificateName"] as string;
            }
        }

        /// <summary>
        /// 获取当前用户的性别
        /// </summary>
        public static int Gender
        {
            get
            {
                if (HttpContext.Current == null)
                {
                    return 0;
                }
                // Gender is cached as an int. A missing row and a stored Sex of 0 both end up as
                // 0.
                if (HttpContext.Current.Session["Gender"] == null && UserID > 0)
                {
                    string iSQL = "Select Sex From System_Users WITH(NOLOCK) Where UserID=" + UserID;
                    DataTable iDT = new DataTable();
                    DataSource.Query(iSQL, null, iDT);
                    HttpContext.Current.Session["Gender"] = (iDT != null && iDT.Rows.Count > 0) ? PublicFuction.CNullToInt(iDT.Rows[0][0]) : 0;
                }
                return (HttpContext.Current.Session["Gender"] != null) ? PublicFuction.CNullToInt(HttpContext.Current.Session["Gender"]) : 0;
            }
        }

        /// <summary>
        /// 获取当前用户的部门名称
        /// </summary>
        public static string DepartmentName
        {
            get
            {
                if (HttpContext.Current == null)
                {
                    return string.Empty;
                }
                if (HttpContext.Current.Session["DepartmentName"] == null && UserID > 0)
                {
                    // The LEFT JOIN keeps the user row even without a matching department.
                    // DepartmentName is then DBNull, whose ToString() is "", and that empty string
                    // is cached.
                    string iSQL = "SELECT D.DepartmentName\r\nFROM System_Users U WITH (NOLOCK) \r\nLEFT JOIN System_Department D WITH (NOLOCK) ON U.DepartmentID=D.DepartmentID\r\nWHERE U.UserID=" + UserID;
                    DataTable iDT = new DataTable();
                    DataSource.Query(iSQL, null, iDT);
                    HttpContext.Current.Session["DepartmentName"] = (iDT != null && iDT.Rows.Count > 0) ? iDT.Rows[0][0].ToString() : string.Empty;
                }
                return (HttpContext.Current.Session["DepartmentName"] != null) ? HttpContext.Current.Session["DepartmentName"].ToString() : string.Empty;
            }
        }


        /// <summary>
        /// 获取当前用户族谱名称
        /// </summary>
        public static string AncestorName
        {
            get
            {
                if (HttpContext.Current == null)
                {
                    return string.Empty;
                }
                if (HttpContext.Current.Session["AncestorName"] == null && UserID > 0)
                {
                    // Same query as DepartmentName but reads the department's AncestorName, with
                    // the same empty-string caching when no department matches.
                    string iSQL = "SELECT D.AncestorName\r\nFROM System_Users U WITH (NOLOCK) \r\nLEFT JOIN System_Department D WITH (NOLOCK) ON U.DepartmentID=D.DepartmentID\r\nWHERE U.UserID=" + UserID;
                    DataTable iDT = new DataTable();
                    DataSource.Query(iSQL, null, iDT);
                    HttpContext.Current.Session["AncestorName"] = (iDT != null && iDT.Rows.Count > 0) ? iDT.Rows[0][0].ToString() : string.Empty;
                }
                return (HttpContext.Current.Session["AncestorName"] != null) ? HttpContext.Current.Session["AncestorName"].ToString() : string.Empty;
            }
        }



        /// <summary>
        /// 获取操作日志大编号
        /// </summary>
        public static long LogID
        {
            get
            {
                // Only reads the session; it needs an active request with session state and
                // returns 0 until something stores LogID.
                return (HttpContext.Current.Session["LogID"] != null) ? PublicFuction.CNullToInt64(HttpContext.Current.Session["LogID"]) : 0;
            }
        }
        /// <summary>  
        /// 获取用户所属部门，先读缓存中的数据，如果缓存中没有，则读数据库中的数据  
        /// </summary> 
        public static long DepartmentID
        {
            get
            {
                // Example: SessionDepartmentID "15" returns 15 without a query. "" or "0" falls
                // through to the database and stores the result as a string. A user with no
                // department therefore stores "0" and is queried again on every access.
                if (PublicFuction.CNullToInt64(SessionDepartmentID) > 0) { return PublicFuction.CNullToInt64(SessionDepartmentID); }
                string iSql = "Select DepartmentID From System_Users WITH(NOLOCK) Where UserID=" + UserID;
                DataTable iDT = new DataTable();
                DataSource.Query(iSql, null, iDT);
                long iNum = iDT.Rows.Count > 0 ? PublicFuction.CNullToInt64(iDT.Rows[0][0]) : 0;
                SessionDepartmentID = iNum.ToString();
                return iNum;
            }
        }

        /// <summary>
        /// -1 marks "not loaded" because 0 is a valid cached level, unlike DepartmentID which
        /// treats 0 as missing.
        /// </summary>
        public static long SessionGradeLevel
        {
            get
            {
                return (HttpContext.Current.Session["GradeLevel"] != null) ? PublicFuction.CNullToInt64(HttpContext.Current.Session["GradeLevel"]) : -1;
            }
            set
            {
                HttpContext.Current.Session["GradeLevel"] = value;
            }
        }

        /// <summary>
        /// 当前用户的级别
        /// </summary>
        public static long GradeLevel
        {
            get
            {
                // The >= 0 test accepts a cached 0. A missing user row caches 0 below, so the
                // query runs at most once per session.
                if (PublicFuction.CNullToInt64(SessionGradeLevel) >= 0) { return SessionGradeLevel; }
                string iSql = string.Format("Select GradeLevel From System_Users WITH(NOLOCK) Where UserID={0}", UserID);
                DataTable iDT = new DataTable();
                DataSource.Query(iSql, null, iDT);
                SessionGradeLevel = iDT.Rows.Count > 0 ? PublicFuction.CNullToInt64(iDT.Rows[0][0]) : 0;
                return SessionGradeLevel;
            }
        }
        /// <summary>  
        /// 获取用户Account，先读缓存中的数据，如果缓存中没有，则读数据库中的数据  
        /// </summary> 
        public static string Account
        {
            get
            {
                // The session key checked is EmailUserID. The database result is not written back,
                // so every access without that key runs a query.
                if (HttpContext.Current.Session["EmailUserID"] != null) { return HttpContext.Current.Session["EmailUserID"].ToString(); }
                string iSql = "Select Account From System_Users WITH(NOLOCK) Where UserID=" + UserID;
                DataTable iDT = new DataTable();
                DataSource.Query(iSql, null, iDT);
                string iResult = iDT.Rows.Count > 0 ? iDT.Rows[0][0].ToString(): string.Empty;
                return iResult;
            }
        }

        /// <summary>  
        /// 获取用户AgentID，先读缓存中的数据，如果缓存中没有，则读数据库中的数据  
        /// </summary> 
        public static string AgentID
        {
            get
            {
                // No write-back to the session follows the query, so each access without
                // Session["AgentID"] hits the database.
                if (HttpContext.Current.Session["AgentID"] != null) { return HttpContext.Current.Session["AgentID"].ToString(); }
                string iSql = "Select AgentID From System_Users WITH(NOLOCK) Where UserID=" + UserID;
                DataTable iDT = new DataTable();
                DataSource.Query(iSql, null, iDT);
                return iDT.Rows.Count > 0 ? iDT.Rows[0][0].ToString() : string.Empty;
            }
        }
        /// <summary>  
        /// 获取用户AccountForThirdSystem，先读缓存中的数据，如果缓存中没有，则读数据库中的数据  
        /// </summary> 
        public static string AccountForThirdSystem
        {
            get
            {
                // Same uncached fallback as AgentID, for the AccountForThirdSystem column.
                if (HttpContext.Current.Session["AccountForThirdSystem"] != null) { return HttpContext.Current.Session["AccountForThirdSystem"].ToString(); }
                string iSql = "Select AccountForThirdSystem From System_Users WITH(NOLOCK) Where UserID=" + UserID;
                DataTable iDT = new DataTable();
                DataSource.Query(iSql, null, iDT);
                return iDT.Rows.Count > 0 ? iDT.Rows[0][0].ToString() : string.Empty;
            }
        }
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public static DataRow GetUserInfo(long UserID)
        {
            // The Birthday column is a 0/1 flag under the original column name. It adds the
            // whole-year difference to the stored birthday and checks whether that lands on today,
            // giving 1 only when month and day match the current date. The LEFT JOIN leaves the
            // skin and navigation columns null when the user has no System_UserPermission row.
            string SQL = @"Select
               Case When DateDiff(Day,DateAdd(Year, DateDiff(Year,Birthday,GetDate()),Birthday),GetDate()) =0 Then 1 Else 0 End As Birthday,
               A.Account,B.LastSkin,B.Skin,B.NavShowType,B.DBAccessID,
               A.UserID,A.UserName,A.Business,A.PhotoID,A.Sex
               From System_Users A WITH(NOLOCK)
               Left Join System_UserPermission B WITH(NOLOCK) ON A.UserID=B.UserID 
               Where A.UserID=@UserID ";
            DataTable DT = new DataTable();
            ParameterList PL = new ParameterList();
            // The method's UserID parameter hides the static UserID property, so this looks up the
            // user passed in, not the session user.
            PL.addParameter("@UserID", SqlDbType.BigInt,0, UserID);
            DataSource.Query(SQL, PL, DT);
            if (DT.Rows.Count > 0)
                return DT.Rows[0];
            else
                return null;
        }

        public static bool UserBirthday
        {
            get
            {
                // Queried on every access with no caching. The month/day comparison uses the
                // application server's clock, and a 29 February birthday matches only in leap
                // years.
                string iSql = string.Format("Select A.Birthday From System_Users A WITH(NOLOCK) Where A.UserID={0} ", UserID);
                DataTable iDT = new DataTable();
                DataSource.Query(iSql, null, iDT);
                if (iDT != null && iDT.Rows.Count > 0)
                {
                    DateTime iBirthdayDate = PublicFuction.CNullToDate(iDT.Rows[0]["Birthday"]);
                    return iBirthdayDate.Month == System.DateTime.Now.Month && iBirthdayDate.Day == System.DateTime.Now.Day;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 排序方式： 0 按OrderID排序、1 部门-》级别-》OderID排序、 2随机顺序排序
        /// </summary>
        public static int OrderByType
        {
            get
            {
                // A negative _OrderByType means "not loaded". The field is static, so the first
                // value read is shared by every user and session in the application domain until
                // it is reset.
                if (_OrderByType >= 0) { return _OrderByType; }
                // Loads the ordering mode from system parameters via getParamValue with these two
                // arguments; see the summary above for what 0, 1 and 2 select.
                _OrderByType = PublicFuction.CNullToInt((new SystemParamValue()).getParamValue("10400520", "1"));
                return _OrderByType;
            }
        }

        #endregion  

        #region "数据操作"
        public override int findAll()
        {
            // Delegates to the base class's submit with a Select operation.
            return submit(OperatorType.Select);
        }

        /// <summary>
        /// 查询曾经选择过的人 （兼职人习人群体）
        /// </summary>
        public DataTable QueryChoiceHistory(string condition)
        {
            // Returns up to 20 of the current user's most recent picks, limited by the inner join
            // to users whose department the current user has a right on. condition is inserted
            // after the CreateUserID filter and before ORDER BY, so it must be a complete SQL
            // fragment starting with And (or empty).
            string iSQL = "Select top 20 \n" +
                "u.Sex, U.UserID,U.Account,U.UserName,u.MobilePhone,u.Business,D.DepartmentID,D.DepartmentName,D.AncestorName \n " +
                ",f.ParamValueName As BusinessName " +
                "From System_UserChoiceHistory A With(NOLOCK) \n " +
                "Inner Join System_Users U  With(NOLOCK) On A.UserID=U.UserID \n " +
                "Inner Join System_UserDepartmentRight DR  With(NOLOCK) ON DR.UserID=@UserID And DR.DepartmentID=U.DepartmentID \n " +
                "Left Join System_Department D With(NOLOCK) On U.DepartmentID=D.DepartmentID \n "+
                "left join system_paramvalue f on u.Business = f.paramvalue and f.paramtypeid = '10400501' " +
                "Where  A.CreateUserID=@UserID \n" +
                 condition +
                " Order By A.CreateDate Desc \n";
            DataTable iDT = new DataTable();
            ParameterList iList = new ParameterList();
            // Here @UserID is the static session user. It binds both the rights join and the
            // CreateUserID filter, so every row is scoped to whoever is logged in.
            iList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataSource.Query(iSQL, iList, iDT);
            return iDT;
        }

        public DataTable QueryChoiceHistory()
        {

            string iSQL = "Select top 20 \n" +
                "u.Sex, U.UserID,U.Account,U.UserName,u.MobilePhone,u.Business,D.DepartmentID,D.DepartmentName,D.AncestorName \n " +
                ",f.ParamValueName As BusinessName " +
                "From System_UserChoiceHistory A With(NOLOCK) \n " +
                "Inner Join System_Users U  With(NOLOCK) On A.UserID=U.UserID \n";
            // The department-rights join is added only when this parameter equals "0". Otherwise
            // the history includes users outside the current user's department rights.
            if (new SystemParamValue().getParamValue("104001","3").Equals("0"))
            {
                iSQL += " Inner Join System_UserDepartmentRight DR With(NOLOCK)  ON DR.UserID=@UserID And DR.DepartmentID=U.DepartmentID \n";
            }

            iSQL +=" Left Join System_Department D With(NOLOCK) On U.DepartmentID=D.DepartmentID \n " +
                   "left join system_paramvalue f on u.Business = f.paramvalue and f.paramtypeid = '10400501' " +
                  "Where  A.CreateUserID=@UserID \n";

            //是否过滤掉监狱内部人员
            if (new SystemParamValue().getParamValue("104001", "2").Equals("0"))
            {
                // Appended after the WHERE line, so it ANDs with the CreateUserID filter. The
                // leading space keeps it apart from the preceding text.
                iSQL += " And U.IsDifficulty<>3 ";
            }

            // ORDER BY must be appended last, after every optional filter, or the filters would
            // land after it and the SQL would not parse.
            iSQL += " Order By A.CreateDate Desc \n";
            DataTable iDT = new DataTable();
            ParameterList iList = new ParameterList();
            iList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);            
            DataSource.Query(iSQL, iList, iDT);
            return iDT;
        }


        /// <summary>
        /// Same query as QueryChoiceHistory(), plus an inner join to HR_WorkCheckUsers. Only
        /// history entries whose user has a row there are returned.
        /// </summary>
        public DataTable QueryChoiceHistoryCheckUser()
        {

            string iSQL = "Select top 20 \n" +
                "u.Sex, U.UserID,U.Account,U.UserName,u.MobilePhone,u.Business,D.DepartmentID,D.DepartmentName,D.AncestorName \n " +
                ",f.ParamValueName As BusinessName " +
                "From System_UserChoiceHistory A With(NOLOCK) \n " +
                "Inner Join System_Users U  With(NOLOCK) On A.UserID=U.UserID \n";
            if (new SystemParamValue().getParamValue("104001", "3").Equals("0"))
            {
                iSQL += " Inner Join System_UserDepartmentRight DR With(NOLOCK)  ON DR.UserID=@UserID And DR.DepartmentID=U.DepartmentID \n";
            }

            iSQL += " Left Join System_Department D With(NOLOCK) On U.DepartmentID=D.DepartmentID \n " +
                   "left join system_paramvalue f  WITH(NOLOCK) on u.Business = f.paramvalue and f.paramtypeid = '10400501' " +
                   " inner join HR_WorkCheckUsers cu WITH(NOLOCK) on U.UserID = cu.UserID " +
                  " Where  A.CreateUserID=@UserID \n";

            //是否过滤掉监狱内部人员
            if (new SystemParamValue().getParamValue("104001", "2").Equals("0"))
            {
                iSQL += " And U.IsDifficulty<>3 ";
            }

            iSQL += " Order By A.CreateDate Desc \n";
            DataTable iDT = new DataTable();
            ParameterList iList = new ParameterList();
            iList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);            
            DataSource.Query(iSQL, iList, iDT);
            return iDT;
        }

        /// <summary>
        /// 保存选择的历史人群
        /// </summary>
        public ReturnCode ChoiceHistory(Hashtable ht)
        {
            // Single quotes are stripped from @Accounts before it reaches the stored procedure,
            // and the value becomes a string even if it was stored as another type. The other keys
            // pass through unchanged.
            if (ht["@Accounts"] != null)
            {
                ht["@Accounts"] = ht["@Accounts"].ToString().Replace("'", "");
            }
            // PublicFunction.Hashtable2Pl turns the remaining keys into parameters. @UserID is
            // then added from the session, so the history is recorded under the logged-in user.
            ParameterList PL = PublicFunction.Hashtable2Pl(ht);
            PL.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            return DataSource.RunProc("System_Users_ChoiceHistory", PL);
        }


        /// <summary>
        /// 账户数量
        /// </summary>
        public static long AccountCount(string UserID)
        {
            // Counts active users (userStatus=1) whose Account is neither null nor empty. The
            // UserID parameter here is a comma list of IDs to exclude, and it hides the static
            // property.
            string mySQL = "Select count(*) As CountNum From System_Users WITH(NOLOCK) Where userStatus=1 And  IsNull(Account,'')<>'' ";
            if (UserID != null && !UserID.Equals(""))
            {
                // Example: " 12, '34', abc" splits to "12", "34" and "abc" after trimming spaces
                // and quotes. TryParse drops "abc", giving "12,34" and the clause "And UserID Not
                // IN(12,34)". If no part parses, iIDs is "" and no exclusion is added.
                string iIDs = string.Join(",", UserID.Split(',').Select(s => s.Trim().Trim('\'')).Where(s => { long n; return long.TryParse(s, out n); }).ToArray());
                if (iIDs != "")
                {
                    mySQL = mySQL + " And UserID Not IN(" + iIDs + ") ";
                }
            }
            DataTable DT = new DataTable();
            DataSource.Query(mySQL, null, DT);
            if (DT.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(DT.Rows[0][0]);
            }
            else
            {
                // -1 is returned only when the query yields no row.
                return -1;
            }
        }










        /// <summary>
        /// 读取用户数据权限所有用户数据
        /// </summary>
        public DataTable findUserPowerAll(string UserID)
        {
            // Lists users in departments the session user has a right on. IsNull(A.UserStatus,1)
            // counts rows with a NULL status as active, so they are included alongside status 1.
            string iSql = string.Format(" Select A.UserID,A.UserName from System_Users A WITH(NOLOCK)\r\n                 Inner Join System_UserDepartmentRight DR ON DR.UserID={0} And DR.DepartmentID=A.DepartmentID\r\n                Where IsNull(A.UserStatus,1) =1 ", SystemUsers.UserID);
            DataTable iDT = new DataTable();
            DataSource.Query(iSql, null, iDT);
            return iDT;
        }

        /// <summary>
        /// 根据权限读取系统中的所有用户
        /// </summary>
        public DataTable findUserAll()
        {
            // Every user with UserStatus '1', with no department-rights restriction.
            string iSql = " SELECT UserID,UserName FROM System_Users WITH(NOLOCK) WHERE UserStatus='1'";
            DataTable iDT = new DataTable();
            DataSource.Query(iSql, null, iDT);
            return iDT;
        }

        public DataTable findLoginUserAll()
        {
            // Account!='' also drops rows whose Account is NULL, because a comparison with NULL is
            // not true.
            string iSql = " SELECT UserID,UserName FROM System_Users WITH(NOLOCK) WHERE UserStatus='1' And Account!='' "; 
            DataTable iDT = new DataTable();
            DataSource.Query(iSql, null, iDT);
            return iDT;
        }

        /// <summary>
        /// 读取要发送信息的用户手机号
        /// </summary>
        public DataTable queryUserMobile(string Condition)
        {
            // Only active users with a non-empty MobilePhone in departments the session user has a
            // right on.
            string iSql = string.Format(@"
Select A.UserID,A.MobilePhone,A.UserName From System_users A  WITH(NOLOCK) 
Inner Join System_UserDepartmentRight DR  WITH(NOLOCK) ON DR.UserID={0} And DR.DepartmentID=A.DepartmentID 
Where A.MobilePhone<>'' And A.UserStatus=1 ", SystemUsers.UserID);
            // A null Condition is skipped. Otherwise it is appended after the WHERE clause, so it
            // must begin with And; an empty string adds only a newline.
            if (Condition != null)
            {
                iSql += Condition + "\n";
            }
            DataTable iDT = new DataTable();
            DataSource.Query(iSql, null, iDT);
            return iDT;
        }

        /// <summary>
        /// 读取要发送信息的用户家属手机号
        /// </summary>
        public DataTable queryFamilyMobile(string Condition)
        {
            // Although System_Users is LEFT JOINed, the following inner join on B.DepartmentID and
            // the B.UserStatus=1 filter drop family rows without a matching active user. The
            // result holds only family members of active users in the session user's permitted
            // departments.
            string iSql = string.Format(@"
                Select A.UserID,A.Mobile,A.MemberName From HR_FamilyInfo A WITH(NOLOCK)  
                LEFT JOIN dbo.System_Users B WITH(NOLOCK)  ON A.UserID = B.UserID
                Inner Join System_UserDepartmentRight DR  WITH(NOLOCK) ON DR.UserID={0} And DR.DepartmentID=B.DepartmentID 
                Where A.Mobile<>'' And B.UserStatus=1 ", SystemUsers.UserID);
            if (Condition != null)
            {
                iSql += Condition + "\n";
            }
            DataTable iDT = new DataTable();
            DataSource.Query(iSql, null, iDT);
            return iDT;
        }
        public int findByDepartment(string departmentId, string condition)
        {
            // StatusName maps statuses 0, 1 and 2 to labels and gives NULL for any other value.
            // "where 1=1" lets every later filter start with And.
            string strSQL = @" SELECT A.*,CASE WHEN UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS 'StatusName' , 
 b.paramvalueName as postname,b.orderId,c.paramvalueName as worktypename,d.paramvalueName as isDifficultyName 
 FROM " + TableName + @"  A   WITH(NOLOCK) 
  left join system_paramvalue b  WITH(NOLOCK) on a.post = b.paramvalue and b.paramtypeid = 30 
 left join system_paramvalue c  WITH(NOLOCK) on a.worktype = c.paramvalue and c.paramtypeid = 28 
 left join system_paramvalue d  WITH(NOLOCK) on a.isDifficulty = d.paramvalue and d.paramtypeid = 31 
 left join system_department e  WITH(NOLOCK) on a.departmentid = e.departmentid 
 where 1=1 
";
            // null, "0" and "-99" all skip the department filter and return users from every
            // department.
            if (departmentId != null && departmentId != "0" && departmentId != "-99")
            {
                // Doubling single quotes keeps the value inside the quoted literal the next two
                // lines build.
                string iDepartmentId = departmentId.Replace("'", "''");
                // Matches the department itself or its direct children only. Deeper descendants
                // are not included, unlike QueryUserList's recursive CTE.
                strSQL = strSQL + " And  (e.departmentId = '" + iDepartmentId + "'";
                strSQL = strSQL + " or e.fatherDepartmentId  = '" + iDepartmentId + "' ) \n";
            }
            if (condition != null)
            {
                strSQL = strSQL + condition + "\n";
            }
            // Rows are ordered by the post's OrderId, then by workDate.
            strSQL += " ORDER BY b.orderId,a.workDate \n";            
            return submit(strSQL, OperatorType.Select);
        }

        public DataTable QueryUserList(int F, long ID, string Condition)
        {
            // Recursive CTE that starts at @ID and repeatedly adds departments whose
            // FatherDepartmentID is already in the set. Example: 10 with child 11 and grandchild
            // 12 yields 10, 11, 12.
            string iSql = @"with depart as( 
    select DepartmentID,FatherDepartmentID
	from System_department d WITH(NOLOCK)
	where d.DepartmentID=@ID
	
	union all
	
	Select 
	d.DepartmentID,d.FatherDepartmentID
	From System_department d WITH(NOLOCK)
	inner join depart d1 on d1.DepartmentID=d.FatherDepartmentID
)";

            // Template where {0} receives the extra joins and WHERE clause for the chosen mode,
            // and {1} receives the caller's Condition. Condition must therefore start with And.
            string iWhere = @"
SELECT 
A.UserID,A.UserName,A.Account,A.DepartmentID,A.Business,D.DepartmentName,D.AncestorName,
P.ParamValueName As PostName,f.ParamValueName As BusinessName,
g.ParamValueName as SalaryLevelName,
CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
D.OrderStr,P.OrderId,f.OrderID,g.OrderID
FROM System_Users A WITH(NOLOCK) 
Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
Left join System_ParamValue P WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
left join system_paramvalue e WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
 {0} {1}
ORDER BY d.OrderStr,P.OrderId,g.OrderID,A.OrderID,A.workDate 
";




            // F chooses the filter: 1 role members, 2 group contacts, 0 the @ID department
            // subtree, 3 the single department @ID, 4 post. Any other F matches no case, and the
            // template is sent with its {0} {1} placeholders unreplaced.
            switch (F)
            {
            case 1: iWhere = string.Format(iWhere,     
                      @" WHERE Exists(
                          Select 1 From System_RoleUser R1  WITH(NOLOCK) Where R1.RoleID =@ID And R1.UserID=A.UserID 
                        ) ", Condition);
                    break;
                case 2: iWhere = string.Format(iWhere,     
                         @" WHERE Exists(
                         Select 1 From System_GroupList R1  WITH(NOLOCK) Where R1.GroupID =@ID And R1.ContactID=A.UserID 
                        ) ", Condition);
                        break;
                // The CTE text must precede the SELECT in the same batch, so iSql is prepended
                // here only. A user is kept when their main department is in the subtree, or when
                // a System_UserDepartment entry of theirs is. The second join produces one row per
                // matching secondary entry.
                case 0: iWhere = iSql + string.Format(iWhere,     
                   @"   left join depart JT On JT.DepartmentID=A.DepartmentID 
left join (select UserID from System_UserDepartment ud with(nolock) inner join depart jt on ud.departmentID = jt.DepartmentID) u
 on a.UserID = u.UserID
                    WHERE ( JT.DepartmentID is not null or u.UserID is not null)  ", Condition);
                        break;
                // Users whose main department is @ID, or who list @ID in System_UserDepartment.
                // Child departments are not included.
                case 3: iWhere = string.Format(iWhere, " WHERE (A.DepartmentID=@ID or A.UserID in (select UserID from System_UserDepartment with(nolock) where DepartmentID =@ID)) ", Condition);
                        break;
                case 4: iWhere = string.Format(iWhere, " WHERE A.Post = @ID ", Condition);
                        break;


            }
            
            DataTable iDT = new DataTable();
            ParameterList iList = new ParameterList();
            // @ID is bound as BigInt in every mode, holding a role, group, department or post ID
            // depending on F.
            iList.addParameter("@ID", SqlDbType.BigInt, 0, ID);            
            DataSource.Query(iWhere, iList, iDT);
            return iDT;
        }

        #endregion







        /// <summary>
        /// Same modes as QueryUserList, plus an inner join on System_UserDepartmentRight for the
        /// session user, so only users in departments that user has a right on are returned. It
        /// also adds mode 8.
        /// </summary>
        public DataTable QueryManageUserList(int F, long ID, string Condition)
        {
            string iSql = @"with depart as( 
	select DepartmentID,FatherDepartmentID
	from System_department d WITH(NOLOCK)
	where d.DepartmentID=@ID
	
	union all
	
	Select 
	d.DepartmentID,d.FatherDepartmentID
	From System_department d WITH(NOLOCK)
	inner join depart d1 on d1.DepartmentID=d.FatherDepartmentID
)";

            // The static UserID is concatenated into the template before string.Format runs. Since
            // it is only digits, it adds no braces that Format would misread.
            string iWhere = @"
SELECT 
A.UserID,A.UserName,A.Account,A.DepartmentID,A.Business,D.DepartmentName,D.AncestorName,
P.ParamValueName As PostName,f.ParamValueName As BusinessName,
g.ParamValueName as SalaryLevelName,
CASE WHEN A.UserStatus='0' THEN '新建' WHEN A.UserStatus='1' THEN '在用' WHEN A.UserStatus='2' THEN '禁用' END AS StatusName,
e.ParamValueName EduLevelName,D.ManageStyle,D.OutSourceStyle,
D.OrderStr,P.OrderId,f.OrderID,g.OrderID
FROM System_Users A WITH(NOLOCK) 
inner join  System_UserDepartmentRight DR with(nolock) ON DR.DepartmentID=A.DepartmentID and DR.UserID='" + UserID + @"'
Left join System_Department D WITH(NOLOCK) ON A.DepartmentID = D.DepartmentID
Left join System_ParamValue P WITH(NOLOCK) on A.Post = P.ParamValue and P.ParamTypeId='30' 
left join system_paramvalue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
left join system_paramvalue g WITH(NOLOCK) on a.SalaryLevel = g.paramvalue and g.paramtypeid = '27' 
left join system_paramvalue e WITH(NOLOCK) on a.EduLevel = e.paramvalue and e.paramtypeid = '5' 
 {0} {1}
ORDER BY d.OrderStr,P.OrderId,g.OrderID,A.OrderID,A.workDate 
";




            switch (F)
            {
                case 1:
                    iWhere = string.Format(iWhere,
                              @" WHERE Exists(
                          Select 1 From System_RoleUser R1  WITH(NOLOCK) Where R1.RoleID =@ID And R1.UserID=A.UserID 
                        ) ", Condition);
                    break;
                case 2:
                    iWhere = string.Format(iWhere,
                             @" WHERE Exists(
                         Select 1 From System_GroupList R1  WITH(NOLOCK) Where R1.GroupID =@ID And R1.ContactID=A.UserID 
                        ) ", Condition);
                    break;
                case 0:
                    // As in QueryUserList, the recursive CTE is prepended only for the subtree
                    // mode, because the WITH clause must start the batch.
                    iWhere = iSql + string.Format(iWhere,
                       @"   left join depart JT On JT.DepartmentID=A.DepartmentID 
left join (select UserID from System_UserDepartment ud WITH(NOLOCK) inner join depart jt on ud.departmentID = jt.DepartmentID) u
 on a.UserID = u.UserID
                    WHERE ( JT.DepartmentID is not null or u.UserID is not null)  ", Condition);
                    break;
                case 3:
                    iWhere = string.Format(iWhere, " WHERE (A.DepartmentID=@ID or A.UserID in (select UserID from System_UserDepartment WITH(NOLOCK) where DepartmentID =@ID)) ", Condition);
                    break;
                case 4: iWhere = string.Format(iWhere, " WHERE A.Post = @ID ", Condition);
                    break;
                // Mode 8 filters on PostType. F values 5 to 7, like other unlisted values, leave
                // the placeholders unformatted.
                case 8: iWhere = string.Format(iWhere, " WHERE A.PostType = @ID ", Condition);
                    break;
            }

            DataTable iDT = new DataTable();
            ParameterList iList = new ParameterList();
            iList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            // The single @ID parameter serves every mode, while the session user ID is already
            // embedded in the text.
            DataSource.Query(iWhere, iList, iDT);
            return iDT;
        }
    }
}
