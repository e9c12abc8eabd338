/*
 * Tracks who is logged in and checks login sessions for a web app, backed by the System_Online
 * table and stored procedures. Login settings are read once from SystemParamValue and kept in
 * static fields, such as the session timeout, exit time, single-login flag, URLs and the no-login
 * URL list. GetUserToken encrypts "account|time|browser|companyID" with KEY_64; CheckUserToken and
 * getSessionAccount decrypt it and reject it when the company differs or it is older than
 * SessionTimeout minutes. UserLogin runs System_UserLogin and stores the returned LogID in the
 * session; Online and Userline later send that LogID to System_Online_Time. The lower-case
 * add/update/delete/find methods build statements through the BusinessBase Parameters and submit
 * pipeline.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Text.RegularExpressions;
using BelleRia.Base;

namespace BelleRia.Ado
{
    public class SystemOnline : BusinessBase
    {
        /// <summary>
        /// Binds the base class to the System_Online table, which the Parameters/submit methods and
        /// findAll's TableName work on.
        /// </summary>
        public SystemOnline()
            : base("System_Online")
        {
        }
        /// <summary>
        /// Holds the raw parameter text; an empty string means it has not been read yet.
        /// </summary>
        private static string _IsUserOneOnline = string.Empty;

        /// <summary>
        /// Evaluated once when the type initializes, so a later parameter change needs an
        /// application restart to take effect.
        /// </summary>
        public static bool IsNoUserOnlineCache = BelleRia.Base.PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(901024L, 3)) == 1;

        /// <summary>
        /// 同一时间同一账号只能登录一次
        /// </summary>
        public static bool IsUserOneOnline
        {
            get
            {
                // A parameter that comes back empty keeps this branch live, so the lookup repeats
                // on every read until a value is stored.
                if (_IsUserOneOnline.Equals(string.Empty))
                {

                    _IsUserOneOnline =new SystemParamValue().getParamValue("666","1");
                }
                if (_IsUserOneOnline.Equals("1")) return true;
                else return false;
            }
        }
        /// <summary>
        /// Returns the newest System_Online row for the user, or an empty table when there is none;
        /// the ID is a long, so only digits reach the SQL text.
        /// </summary>
        public System.Data.DataTable IsUserOnline(long UserID)
        {
            string Sql = "Select top 1 * From System_Online  WITH(NOLOCK) Where UserID='" + UserID.ToString() + "'  Order By ID Desc \n";
            System.Data.DataTable dataTable = new System.Data.DataTable();
            DataSource.Query(Sql, null, dataTable);
            return dataTable;
        }

        /// <summary>
        /// Matches online rows through System_Users by account, so true means at least one online
        /// row exists for a user with that account.
        /// </summary>
        public bool IsUserOnline(string Account)
        {
            string Sql = "Select top 1 * From System_Online A  WITH(NOLOCK) Where Exists(Select 1 From System_Users U  WITH(NOLOCK) Where U.Account=@Account And A.UserID=U.UserID ) Order By ID Desc \n";
            System.Data.DataTable dataTable = new System.Data.DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 100, Account);
            DataSource.Query(Sql, pl, dataTable);
            if (dataTable.Rows.Count > 0) return true;
            else return false;
        }

        private static int _IsLoginUserAccount = -1;

        /// <summary>
        /// 是否验证用户在线时间
        /// </summary>
        public static bool IsLoginUserAccount
        {
            get
            {
                // Caches any value of zero or more, so a stored 0 is cached and makes the property
                // false; only positive values give true.
                if (_IsLoginUserAccount < 0)
                {
                    //1不验证;2验证
                    _IsLoginUserAccount = BelleRia.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("901001", "80"));//IsLoginUserAccount 时间同一帐号限时登录

                }
                return _IsLoginUserAccount > 0;
            }
        }


        private static int _IsADlogin = -1;

        /// <summary>
        /// 是否验证域账号登录
        /// </summary>
        public static int IsADlogin
        {
            get
            {
                // Returns the raw integer, not a bool; a negative parameter value is never cached
                // and is re-read on each access.
                if (_IsADlogin < 0)
                {
                    //0 否1是
                    _IsADlogin = BelleRia.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("90100105", "3"));

                }
                return _IsADlogin;
            }
        }

        private static long _SessionTimeout = -1;

        private static string _JavaApiURL = string.Empty;

        /// <summary>
        /// 取得后台服务地址
        /// </summary>
        public static string JavaApiURL
        {

            get
            {
                // Cached only once non-empty; an empty parameter is fetched again on every read.
                // UserToken.javaApiUrl reads through this property.
                if (!string.IsNullOrEmpty(_JavaApiURL)) return _JavaApiURL;
                {
                    _JavaApiURL = new SystemParamValue().getParamValue("9010050005", "1");//新增java后台API接口地址

                    return _JavaApiURL;
                }
            }
        }

        private static string _ywxxURL = string.Empty;

        /// <summary>
        /// 取得业务信息地址
        /// </summary>
        public static string ywxxURL
        {

            get
            {
                // Same caching as JavaApiURL, with a different entry of the same parameter group.
                if (!string.IsNullOrEmpty(_ywxxURL)) return _ywxxURL;
                {
                    _ywxxURL = new SystemParamValue().getParamValue("9010050005", "32");

                    return _ywxxURL;
                }
            }
        }
        private static string _ywfkURL = string.Empty;

        /// <summary>
        /// 取得业务信息地址
        /// </summary>
        public static string ywfkURL
        {

            get
            {
                // Same non-empty caching, reading the next entry of that parameter group.
                if (!string.IsNullOrEmpty(_ywfkURL)) return _ywfkURL;
                {
                    _ywfkURL = new SystemParamValue().getParamValue("9010050005", "33");

                    return _ywfkURL;
                }
            }
        }

        private static string _ywkfURL = string.Empty;

        /// <summary>
        /// 取得业务信息地址
        /// </summary>
        public static string ywkfURL
        {

            get
            {
                // Same non-empty caching, reading the next entry of that parameter group.
                if (!string.IsNullOrEmpty(_ywkfURL)) return _ywkfURL;
                {
                    _ywkfURL = new SystemParamValue().getParamValue("9010050005", "34");

                    return _ywkfURL;
                }
            }
        }

        /// <summary>
        /// SessionID失效时间
        /// </summary>
        public static long SessionTimeout
        {
            get
            {
                // Values under 10 are not treated as cached. A stored 5 is kept but read again on
                // every access, while 0 or a negative value becomes 10 and then stays cached.
                if (_SessionTimeout < 10)
                {
                    _SessionTimeout = BelleRia.Base.PublicFuction.CNullToInt64(new SystemParamValue().getParamValue("90100580", "10"));
                    if (!(_SessionTimeout > 0)) _SessionTimeout = 10;
                }
                return _SessionTimeout;
            }
        }
        /// <summary>
        /// Read once at type initialization; when true, getSessionAccount validates the token first
        /// and returns early outside the no-login URLs.
        /// </summary>
        public static bool IsSessionTime = BelleRia.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("90100580", "11")) > 0;

        /// <summary>
        /// Checks the current request's raw URL against the no-login list; any exception, such as
        /// no current HttpContext, counts as false.
        /// </summary>
        private static bool _IsNoLoginURL
        {
            get
            {
                try
                {
                    return IsNoLoginURL(HttpContext.Current.Request.RawUrl);
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Guards the one-time load of NoLoginURL inside IsNoLoginURL.
        /// </summary>
        private static bool IsNoLoginURLLoad = false;
        /// <summary>
        /// 取得当前登录的用户编号
        /// </summary>
        public static string getSessionAccount(string encSession)
        {
            //返回当前登录Token种的用户，无登录则为空

             string RgtString = string.Empty;
            // With session-time checking on, CheckUserToken runs first and throws on a bad,
            // foreign or expired token. Its account is returned at once unless the page is a
            // no-login URL.
            if (IsSessionTime)
            {
                RgtString = CheckUserToken(encSession).Account;
                if (!_IsNoLoginURL)
                    return RgtString;
            }
            // Older session strings decrypt with the default key into "UserID|time"; if that
            // fails, the value is read as a KEY_64 token instead.
            try
            {
                //解密session
                RgtString = new OADes().DecryStrHex(encSession);
            }
            catch
            {
                RgtString = CheckUserToken(encSession).Account;
            }
            //没有找到登录记录，兼容新token登录
            if (RgtString.IndexOf("|") <= 0)
            {
                string Account = CheckUserToken(encSession).Account;
                if (!string.IsNullOrEmpty(Account))
                    RgtString = Account;
            }
            //检查当前session是否还有效
            if (RgtString.IndexOf("|") > 0)
            {
                try
                {
                    string[] arr = RgtString.Split('|');
                    string UserID = arr[0];
                    string SetupTime = arr[1];//登录时间
                    TimeSpan t1 = new TimeSpan(Convert.ToDateTime(SetupTime).Ticks);   //前面时间
                    TimeSpan t2 = new TimeSpan(DateTime.Now.Ticks);

                    TimeSpan t = t1.Subtract(t2).Duration();                //当前时间

                    //求两个时间的差（分钟）   
                    double minutes = (t2.Subtract(t1).Ticks) / 600000000;

                    if (minutes <= SessionTimeout)
                    {
                        //在登录有效范围取得登录帐号
                        return UserID;
                    }
                    // An expired old-style session yields an empty account rather than an
                    // exception.
                    return string.Empty;
                }
                catch
                {
                    // A time that will not parse falls back to the token check, which can itself
                    // throw.
                    string Account = CheckUserToken(encSession).Account;
                    return Account;
                }
            }
            return RgtString;
        }

        /// <summary>
        /// 检查URL是否需要存取权限
        /// </summary>
        public static bool IsNoLoginURL(string URL)
        {
            // The list loads once per application from the ParamValue column of parameter
            // 90100513, lower-cased and split on commas; entries are not trimmed.
            if (!IsNoLoginURLLoad)
            {
                NoLoginURL = BelleRia.Base.PublicFunction.Table2Str(new SystemParamValue().GetParamValueName("90100513"), "ParamValue").ToLower().Split(new char[] { ',' });
                IsNoLoginURLLoad = true;
            }
            for (int i = 0, l = NoLoginURL.Length; i < l; i++)
            {
                // Requires a match past index 0, so an entry at the very start of the URL, or an
                // empty entry (IndexOf gives 0), never matches. For "/app/login.aspx" with entry
                // "login", IndexOf is 5, so the result is true.
                if (URL.ToLower().IndexOf(NoLoginURL[i]) > 0) return true;
            }
            return false;
        }
        private static string[] NoLoginURL;
        /// <summary>
        /// Logs in the current SystemUsers.UserID with no client mode.
        /// </summary>
        public ReturnCode UserLogin()
        {
            return UserLogin(SystemUsers.UserID);
        }
        public ReturnCode UserLogin(long userID)
        {
            return UserLogin(userID, string.Empty);
        }

        /// <summary>
        /// The key includes the company ID, so a token built for one company does not decrypt under
        /// another. It is built at type initialization, so SystemCompany.Company must be available
        /// then.
        /// </summary>
        private static string KEY_64 = string.Format("XXXXXXXX{0}", SystemCompany.Company.CompanyID);

        /// <summary>
        /// Fallback used when System_Department has no rows: one day before this object was built.
        /// </summary>
        private System.DateTime _LastAddDepartmentTime = System.DateTime.Now.AddDays(-1);

        /// <summary>
        /// Returns the newest department CreateTime, or the fallback field on an empty table.
        /// </summary>
        public System.DateTime GetLastAddDepartmentTime()
        {
            string Sql = "Select top 1 CreateTime From System_Department WITH(NOLOCK) order by CreateTime desc \n";
            System.Data.DataTable dataTable = new System.Data.DataTable();
            DataSource.Query(Sql, null, dataTable);
            if (dataTable.Rows.Count > 0)
            {
                return BelleRia.Base.PublicFuction.CNullToDate(dataTable.Rows[0][0]);
            }
            else return _LastAddDepartmentTime;
        }

        System.DateTime _GetLastAddDepartmentTime = System.DateTime.Now.AddDays(-1);

        /// <summary>
        /// 取得最后中部门登录后更新时间
        /// </summary>
        public System.DateTime LastAddDepartmentTime
        {
            get
            {
                // _GetLastAddDepartmentTime keeps its constructed value of one day earlier, so
                // this condition holds and each read queries System_Department again.
                if (System.DateTime.Now.AddMinutes(-5) > _GetLastAddDepartmentTime)
                {
                    _LastAddDepartmentTime = GetLastAddDepartmentTime();
                }
                return _LastAddDepartmentTime;
            }
        }

        /// <summary>
        /// Adds an AgentID filter to LoginGet; the condition text starts with " And" because
        /// LoginGet appends it after its own WHERE clause.
        /// </summary>
        public System.Data.DataTable LoginByAgent(string AgentID)
        {
            string Condition = " And AgentID=@AgentID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AgentID", SqlDbType.VarChar, 50, AgentID);

            return LoginGet(Condition, pl);
        }

        /// <summary>
        /// 取得登录帐号
        /// </summary>
        /// <param name="Account"></param>
        /// <returns></returns>
        public System.Data.DataTable LoginAccount(string Account)
        {
            

            // Reads only active users (UserStatus=1) from System_UserAccount; BusinessName is
            // returned as an empty column so callers find a fixed column set.
            string Sql = @"
Select
A.UserID,
A.AgentID,
A.Account,
A.AccountForThirdSystem,
A.UserName,
A.Password,
A.ValidityDate, 
A.DepartmentID,
A.CertificateName,
A.UserStatus,
A.ManageDepartmentType ,
A.ChargePwdDate,
A.UnderLings,
A.SpecialFunction,
A.DBAccessID,
A.LoginError,
A.MobilePhone,
A.Certificatename,
A.DepartmentName,
A.AncestorName,
'' BusinessName
From System_UserAccount A WITH(NOLOCK)
Where A.UserStatus=1 And A.Account=@Account";
            System.Data.DataTable dataTable = new System.Data.DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 100, Account);
            ReturnCode rc = DataSource.Query(Sql, pl, dataTable);
            // Turns a negative query code into an exception carrying the summary, so callers never
            // get a half-filled table silently.
            if (rc.Code < 0) throw new Exception(rc.Summary);
            return dataTable;
        }

        /// <summary>
        /// Condition is raw SQL appended after "Where A.UserStatus=1", so it must start with
        /// And/Or, and every parameter it names must be in pl.
        /// </summary>
        public System.Data.DataTable LoginGet(string Condition, ParameterList pl)
        {
            // The CompanyID comes from System_Company through a variable and is repeated on every
            // user row.
            string Sql = @"declare @CompanyID varchar(100)
select @CompanyID =CompanyID from System_Company
Select @CompanyID CompanyID,
A.UserID,A.AgentID,A.Account,
A.UserName,A.Password,
A.ValidityDate, 
A.DepartmentID,
A.CertificateName,
A.UserStatus,B.ManageDepartmentsID ,A.ChargePwdDate,A.UnderLings,A.SpecialFunction,
B.Skin,B.LastSkin,B.DBAccessID,
B.LoginError,
A.AccountForThirdSystem,A.MobilePhone,A.Certificatename,
C.DepartmentName,C.AncestorName
From System_Users A WITH(NOLOCK)
Left Join System_UserPermission B WITH(NOLOCK) ON A.UserID=B.UserID 
left join System_Department C WITH(NOLOCK) on A.DepartmentID=C.DepartmentID 
Where A.UserStatus=1 
" + Condition;
            System.Data.DataTable dataTable = new System.Data.DataTable();
            ReturnCode rc = DataSource.Query(Sql, pl, dataTable);
            if (rc.Code < 0) throw new Exception(rc.Summary);
            return dataTable;
        }

        public static string BROWSER
        {
            get
            {
                try
                {
                    // Any failure, such as no current request, yields an empty browser version.
                    return System.Web.HttpContext.Current.Request.Browser.Version;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public static UserToken GetUserToken()
        {
            // The field order must match CheckUserToken, which reads Account, CreateTime, Browser
            // and CompanyID from parts 0 to 3. The time uses a fixed "yyyy-MM-dd HH:mm:ss" format
            // so Convert.ToDateTime can parse it back.
            return new UserToken()
            {
                Token = new OADes().EncryStrHex(string.Format("{0}|{1}|{2}|{3}", SystemUsers.Account, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), BROWSER, SystemCompany.Company.CompanyID), KEY_64),
                v8UserID = SystemUsers.UserID
            };

        }

        /// <summary>
        /// 获取当前登录的用户Token
        /// </summary>
        /// <returns></returns>
        public static Token CheckUserToken(string Token)
        {
            Token token = new Token();
            string DesToken = string.Empty;
            try
            {
                // Decryption errors are rethrown with a user-facing message, keeping the original
                // as the inner exception.
                DesToken = new OADes().DecryStrHex(Token, KEY_64);
            }
            catch (Exception ex)
            {
                throw new Exception("session信息异常,请从正常途径进入系统!", ex);
            }
            if (string.IsNullOrEmpty(DesToken))
            {
                throw new Exception("校验信息异常!");
            }
            string[] Info = DesToken.Split('|');
            // Fewer than four parts returns a Token with every field null, with no company or age
            // check; callers such as getSessionAccount then see a null Account.
            if (Info.Length >= 4)
            {
                token.Account = Info[0];
                token.CreateTime = Info[1];
                token.Browser = Info[2];
                token.CompanyID = Info[3];
            }
            else
            {
                return token;
            }
            Info = null;
            // An empty CompanyID skips the company check; a differing one throws.
            if (!string.IsNullOrEmpty(token.CompanyID) && !SystemCompany.Company.CompanyID.ToString().Equals(token.CompanyID)) throw new Exception("校验码中客户信息和当前系统客户信息不一致!");
            TimeSpan t1 = new TimeSpan(System.Convert.ToDateTime(token.CreateTime).Ticks);   //前面时间
            TimeSpan t2 = new TimeSpan(DateTime.Now.Ticks);

            TimeSpan t = t1.Subtract(t2).Duration();                //当前时间

            //求两个时间的差（分钟）   
            double minutes = (t2.Subtract(t1).Ticks) / 600000000;

            if (minutes > SessionTimeout)
            {
                throw new Exception("校验信息已经超时失效!");
            }

            return token;
        }


        /// <summary>
        /// 用户登录
        /// </summary>
        //ClientMode是手机登录时，下游用户编号，方便业务员查找下游信息
        public ReturnCode UserLogin(long userID, string ClientMode)
        {
            // ClientMode is the downstream user number on mobile login; when it is non-empty the
            // user agent is sent as empty.
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@UserID", SqlDbType.VarChar, 20, userID);
            Parameters.addParameter("@ClientMode", SqlDbType.VarChar, 20, ClientMode);
            Parameters.addParameter("@UserUA", SqlDbType.VarChar, 200, ClientMode.Length > 0 ? "" : GetUserUA());
            Parameters.addParameter("@IP", SqlDbType.VarChar, 20, HttpContext.Current.Request.UserHostAddress != null ? HttpContext.Current.Request.UserHostAddress.ToString() : "");

            // Sends the department freshness time as formatted text, so the procedure gets a
            // string rather than a date value.
            Parameters.addParameter("@LastAddDepartmentTime", SqlDbType.VarChar, 50, this.LastAddDepartmentTime.ToString("yyyy-MM-dd HH:mm:ss"));

            System.Data.DataTable BDT = new System.Data.DataTable();
            ReturnCode rc = DataSource.RunProc("System_UserLogin", Parameters, BDT);
            if ((BDT.Rows.Count > 0))
            {
                // Row 0, column 0 of the procedure result is kept as the session LogID; Online
                // reads it back from the session for its heartbeats.
                HttpContext.Current.Session["LogID"] = BDT.Rows[0][0].ToString();
                if (BDT.Columns.Count >= 2)
                {
                    // Columns 1 and 2 are read as the power update time and the last power
                    // execution time, then handed to UserPower.
                    DateTime UpdatePowerTime = BelleRia.Base.PublicFuction.CNullToDate(BDT.Rows[0][1]);
                    DateTime ExecPowerTime = BelleRia.Base.PublicFuction.CNullToDate(BDT.Rows[0][2]);
                    UserPower(UpdatePowerTime, ExecPowerTime, userID);
                }
            }
            return rc;
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        public void UserPower(DateTime UpdatePowerTime, DateTime ExecPowerTime, long UserID)
        {
            // Work is done only when the last power execution is older than the newest department;
            // DateTime.MaxValue skips it.
            if (ExecPowerTime < SystemDepartment.LastCreateTime && ExecPowerTime != System.DateTime.MaxValue)
            {

                // Both fBeginTime and fEndTime app settings must be present and non-empty;
                // DateTime.Parse throws on text it cannot read.
                if (System.Web.Configuration.WebConfigurationManager.AppSettings["fBeginTime"] != null &&
                    System.Web.Configuration.WebConfigurationManager.AppSettings["fEndTime"] != null &&
                    System.Web.Configuration.WebConfigurationManager.AppSettings["fBeginTime"] != ""
                    && System.Web.Configuration.WebConfigurationManager.AppSettings["fEndTime"] != "")
                {
                    System.DateTime CheckTime = System.DateTime.Now;
                    System.DateTime BeginTime = System.DateTime.Parse(System.Web.Configuration.WebConfigurationManager.AppSettings["fBeginTime"].ToString());
                    System.DateTime EndTime = System.DateTime.Parse(System.Web.Configuration.WebConfigurationManager.AppSettings["fEndTime"].ToString());

                    // Runs only strictly inside the window. The non-short-circuit '&' evaluates
                    // both comparisons, with the same result as '&&' here.
                    if (System.DateTime.Compare(CheckTime, BeginTime) > 0 & System.DateTime.Compare(CheckTime, EndTime) < 0)
                    {
                        ParameterList Parameters = new ParameterList();
                        Parameters.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                        Parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 0, UserID);
                        Parameters.addParameter("@CheckMode", SqlDbType.BigInt, 0, 1);
                        // Queued asynchronously, so login does not wait for the rights
                        // recalculation.
                        DataSource.RunProcAsync("System_Department_UserRight", Parameters);
                    }
                }
            }
        }

        /// <summary>
        /// 客户端在线心跳
        /// </summary>
        public ReturnCode Online()
        {
            ReturnCode rc = new ReturnCode();
            // Without a request or client address an empty ReturnCode is returned and no heartbeat
            // is written.
            if (HttpContext.Current == null || HttpContext.Current.Request.UserHostAddress == null) return rc;
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            Parameters.addParameter("@IP", SqlDbType.VarChar, 20, HttpContext.Current.Request.UserHostAddress != null ? HttpContext.Current.Request.UserHostAddress.ToString() : "");
            // A session with no LogID sends "0".
            Parameters.addParameter("@LogID", System.Data.SqlDbType.VarChar, 0, HttpContext.Current.Session["LogID"] != null ? HttpContext.Current.Session["LogID"].ToString() : "0");
            Parameters.addParameter("@URL", System.Data.SqlDbType.VarChar, 9999, HttpContext.Current.Request.Url);
            rc = DataSource.RunProcAsync("System_Online_Time", Parameters);
            return rc;

        }

        /// <summary>
        /// 不需要记录在线日志URL
        /// </summary>
        public bool CheckURL(string URL)
        {
            for (int i = 0, l = NoLog.Length; i < l; i++)
            {
                if (URL.ToLower().IndexOf(NoLog[i].ToLower()) > 0) return true;
            }
            return false;
        }
        /// <summary>
        /// 不需要记录在线日志URL
        /// </summary>
        public static string[] NoLog = "SystemManagement,MainUI,Message,Image,Main,HomePage,desk,UserOnline".Split(',');
        /// <summary>
        /// Starts negative so the first read loads the parameter.
        /// </summary>
        private static int _ExitTime = -5;

        public static int ExitTime
        {
            get
            {
                if (_ExitTime > 0)
                {
                    return _ExitTime;
                }
                else
                {
                    //用户系统参数中退出时间	参数名称 系统运行参数	参数类型 账户管理	参数说明 系统中用户考虑退出系统时间(分钟)	必填 是	修改 是
                    _ExitTime = BelleRia.Base.PublicFuction.CNullToInt(new SystemParamValue().getParamValue("901002", "2"));
                    // Floored at 5 minutes; because the stored value is then at least 5, every
                    // later read returns it from the cache.
                    if (_ExitTime < 5) _ExitTime = 5;
                    return _ExitTime;
                }
            }
        }


        /// <summary>
        /// 用户离线
        /// </summary>
        public ReturnCode Userline()
        {
            ReturnCode rc = new ReturnCode();
            if (HttpContext.Current == null || HttpContext.Current.Request.UserHostAddress == null) return rc;
            string URL = HttpContext.Current.Request.Url.ToString();
            // URLs in NoLog are not recorded.
            if (CheckURL(URL)) return rc;
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@LogID", System.Data.SqlDbType.VarChar, 0, SystemUsers.LogID);
            Parameters.addParameter("@URL", System.Data.SqlDbType.VarChar, 9999, URL);
            // Unlike Online, this call is synchronous and sends only LogID and URL, with
            // SystemUsers.LogID as the LogID source.
            rc = DataSource.RunProc("System_Online_Time", Parameters);
            return rc;
        }

        /// <summary>
        /// 取得在线用户在线时间
        /// </summary>
        public DataTable OnlineTime()
        {
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            try
            {
                Parameters.addParameter("@IP", SqlDbType.VarChar, 20, HttpContext.Current.Request.UserHostAddress != null ? HttpContext.Current.Request.UserHostAddress.ToString() : "0.0.0.0");
            }
            catch
            {
                Parameters.addParameter("@IP", SqlDbType.VarChar, 20, "0.0.0.0");
            }
            // Passes the floored ExitTime (at least 5) to the procedure.
            Parameters.addParameter("@ExitTime", SqlDbType.Int, 0, ExitTime);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("System_OnlineTime", Parameters, dataTable);
            return dataTable;
        }

        /// <summary>
        /// 取得待办企信的条数
        /// </summary>
        public DataTable UserMessageList(int Flag)
        {
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            // Flag is passed to System_UserMessage unchanged.
            Parameters.addParameter("@Flag", SqlDbType.Int, 0, Flag);
            DataTable dataTable = new DataTable();
            DataSource.RunProc("System_UserMessage", Parameters, dataTable);
            return dataTable;
        }

        //是否保存登录信息
        public int add(String userId, String ip, String status)
        {
            //登录时候先删掉原来已经登录用户
            string deleteSql = " delete System_Online where userId =@userId";
            // Deleting the user's old rows before the insert leaves one System_Online row per
            // user; reversing the order would remove the new row.
            ParameterList pl = new ParameterList();
            pl.addParameter("@userId", SqlDbType.VarChar, 20, userId);
            DataSource.Execute(deleteSql, pl);

            Parameters.addParameter("@userId", userId);
            Parameters.addParameter("@ip", ip);
            Parameters.addParameter("@status", status);
            // The login date is stored as text in the server's current culture format.
            Parameters.addParameter("@loginDate", System.DateTime.Now.ToString());
            return submit(OperatorType.Insert,LoggerType.System);
        }

        public int delete(long Id)
        {

            // Id is a long, so only a number reaches the condition.
            Parameters.addConditions("AND", "ID=" + Convert.ToString(Id));
            return submit(OperatorType.Delete, LoggerType.System);
        }

        public int update(String loginDate,String userid)
        {
            Parameters.addParameter("@loginDate", loginDate);
            // The user id goes through CNullToInt64 first, so only a number is concatenated into
            // the condition.
            Parameters.addConditions("AND", "userID=" + BelleRia.Base.PublicFuction.CNullToInt64(userid));
            return submit(OperatorType.Update, LoggerType.System);
        }
        public int updateStatus(String status, String userid)
        {
            Parameters.addParameter("@status", status);
            // Same numeric conversion of the user id as in update.
            Parameters.addConditions("AND", "userID=" + BelleRia.Base.PublicFuction.CNullToInt64(userid));
            return submit(OperatorType.Update, LoggerType.System);
        }
        //间隔多少秒
        public int update2(String count)
        {
            // Marks rows whose login is more than count seconds old with status 9; findAll leaves
            // these out.
            Parameters.addParameter("@status", "9");
            Parameters.addConditions("AND", "datediff(ss,logindate,getdate())>" + BelleRia.Base.PublicFuction.CNullToInt64(count));
            return submit(OperatorType.Update, LoggerType.System);
        }
        //间隔多少秒
        public int update3(String count)
        {
            // Sets status 1 on rows whose login is less than count seconds old, the reverse of
            // update2.
            Parameters.addParameter("@status", "1");
            Parameters.addConditions("AND", "datediff(ss,logindate,getdate())<" + BelleRia.Base.PublicFuction.CNullToInt64(count));
            return submit(OperatorType.Update, LoggerType.System);
        }
        public long findByUser(String userId)
        {
            String sql = " SELECT [id],[userid],[logindate],[ip],[status] FROM [System_Online]  WHERE UserId=" + BelleRia.Base.PublicFuction.CNullToInt64(userId);
            long rc = submit(sql, OperatorType.Select);
            // A submit result of 100 with at least one row is read as found; the default table is
            // then removed from dataSet so it does not linger for later queries. Any other outcome
            // returns -1005.
            if (rc == 100 && Datatable != null && Datatable.Rows.Count > 0)
            {
                rc = BelleRia.Base.PublicFuction.CNullToInt64(Datatable.Rows[0]["id"]);
                dataSet.Tables.Remove(BelleRia.Base.SystemConst.DefaultTableName);
            }
            else
            {
                rc = -1005;
            }
            return rc;
        }

        public System.Data.DataTable findUser(String userId)
        {
            // Returns the user's rows whose login age in seconds is below ParamValue+1 for
            // ParamTypeID 24; with ParamValue 300, a login 300 seconds old still matches.
            String sql = " SELECT A.* FROM [System_Online] A LEFT JOIN System_ParamValue D on D.ParamTypeID=24\n WHERE UserId=@UserId AND datediff(ss,A.logindate,getdate())< D.ParamValue+1";
            System.Data.DataTable dataTable = new System.Data.DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserId", SqlDbType.VarChar, 20, userId);
            DataSource.Query(sql, pl, dataTable);
            return dataTable;
        }

        public override int findAll()
        {
            // Adds account, user name and a status name taken from ParamTypeID 18, and leaves out
            // rows in status 9.
            String strTemp = "SELECT A.*,B.account,B.userName,C.ParamValueName AS statusName FROM " + TableName + " A \n"
                    + " LEFT JOIN System_Users B ON A.userId = B.userId \n LEFT JOIN System_ParamValue D on D.ParamTypeID=24\n LEFT JOIN System_ParamValue C ON A.status = C.ParamValue AND C.ParamTypeID=18 where A.Status<>9 \n";

            return submit(strTemp, OperatorType.Select);
        }
        /// <summary>
        /// 获取user Agent信息
        /// </summary>
        /// <returns></returns>
        public static string GetUserUA()
        {
            string userUA = "";
            try
            {
                HttpRequest request = HttpContext.Current.Request;
                // A missing agent becomes "无", so GetOSNameByUserAgent never receives null from
                // here.
                string agent = request.UserAgent == null ? "无" : request.UserAgent;
                string browser = request.Browser.Browser + request.Browser.Version;
                // For an agent containing "rv:11.0" the match gives "IE11.0", which replaces the
                // default browser name and version.
                Regex r = new Regex(@"rv:\d*.\d");
                Match m = r.Match(agent);
                if (m.Success)
                {
                    browser = m.Value.Replace("rv:", "IE");
                }

                userUA = "操作系统：" + GetOSNameByUserAgent(agent) + " 浏览器：" +
                browser;
            }
            catch (Exception)
            {
            }

            return userUA;

        }
        /// <summary>
        /// 通过user agent获取操作系统名称
        /// </summary>
        /// <param name="userAgent"></param>
        /// <returns></returns>
        public static string GetOSNameByUserAgent(string userAgent)
        {
            // Checks run in order and the first match wins; "Windows NT 10.0" fails every earlier
            // test and gives "Windows 10". With no match the result stays "未知".
            string osName = "未知";
            if (userAgent.Contains("NT 6.0"))
            {
                osName = "Windows Vista/Server 2008";
            }
            else if (userAgent.Contains("NT 5.2"))
            {
                osName = "Windows Server 2003";
            }
            else if (userAgent.Contains("NT 5.1"))
            {
                osName = "Windows XP";
            }
            else if (userAgent.Contains("NT 5"))
            {
                osName = "Windows 2000";
            }
            else if (userAgent.Contains("NT 6.1"))
            {
                osName = "Windows 7";
            }
            else if (userAgent.Contains("NT 8.1"))
            {
                osName = "Windows 8";
            }
            else if (userAgent.Contains("NT 10.0"))
            {
                osName = "Windows 10";
            }
            else if (userAgent.Contains("NT 4"))
            {
                osName = "Windows NT4";
            }
            else if (userAgent.Contains("Me"))
            {
                osName = "Windows Me";
            }
            else if (userAgent.Contains("98"))
            {
                osName = "Windows 98";
            }
            else if (userAgent.Contains("95"))
            {
                osName = "Windows 95";
            }
            else if (userAgent.Contains("Mac"))
            {
                osName = "Mac";
            }
            else if (userAgent.Contains("Unix"))
            {
                osName = "UNIX";
            }
            else if (userAgent.Contains("Linux"))
            {
                osName = "Linux";
            }
            else if (userAgent.Contains("SunOS"))
            {
                osName = "SunOS";
            }

            return osName;
        }
    }

    /// <summary>
    /// 用户登录校验信息
    /// </summary>
    public class Token
    {
        public string Account;
        public string UserID;
        public string Browser;
        public string CreateTime;
        public string CompanyID;
    }

    /// <summary>
    /// 校验Token
    /// </summary>
    public class UserToken
    {
        string cu;

        public string Token
        {
            get { return cu; }
            set { cu = value; }
        }
        long cv;

        public long v8UserID
        {
            get { return cv; }
            set { cv = value; }
        }

        /// <summary>
        /// Read live from SystemOnline.JavaApiURL, so it follows that property's non-empty caching.
        /// </summary>
        public string javaApiUrl
        {
            get
            {
                return BelleRia.Ado.SystemOnline.JavaApiURL;
            }
        }
    }


}
