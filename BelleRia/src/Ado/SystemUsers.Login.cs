/*
 * Provides the login-related members of SystemUsers: profile update, account lookup at login,
 * login-error counters, password-rule checks, password reset by phone check code or email link,
 * duplicate-number checks, and an external sync upsert. At login, Login first looks at the
 * online-session table. It then falls back to LoginGet, matching by account and then by mobile
 * phone. A phone reset runs in two calls. SendResetPassWord(Phone) goes through GetUser and
 * SendPhone, and UserForget stores a four-digit code with its time. SendResetPassWord(Phone, Code,
 * Pass) later checks that code within one hour, applies CheckPass and updates the password. upInfo
 * and update gather parameters and conditions on the inherited Parameters object before calling
 * submit. LoginErrorMax and IsLimitLoginPhone cache system parameters in static fields.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Web.Security;
using BelleRia.Base;
using BelleRia.Tools;
using BelleRia.Tools.NSCache;
using BelleRia.Tools.NSCache.CacheKey;
using System.Collections;


namespace BelleRia.Ado
{
    public partial class SystemUsers : BusinessBase
    {
        /// <summary>
        /// Builds an update of one user row from the arguments and returns submit's result. A null
        /// argument adds no parameter, so that column is left out of the update. An empty string is
        /// usually sent as is, but some fields below give it a default or skip it. Before
        /// submitting, it reads the stored row to get the user's current department. It then
        /// deletes the DepartmentUser cache entries for both the old and the new department.
        /// </summary>
        public int upInfo(
            string height,
            string weight,
            string mobilePhone,
            string homePhone,
            string email,
            string homeAddress,
            string strongSuit,
            string remark,
            string userName
            , string sex,
            string married,
            string birthday,
            string homePlace,
            string polity,
            string blood,
            string health,
            string eduLevel,
            string isDifficulty,
            string beginWorkDate,
            string workDate,
            string departmentID,
            string post
            , string postTitle
            , string teachDutyClass,
            string certificateName,
            string certificateNum,
            string salaryLevel,
            string bankType,
            string workType,
            string bankCode,
            string veteran
            , string fixedPers,
            string business,
            string fixSalaryDate,
            string assuranceInfo,
            string urgencyContractPer,
            string urgencyContractPhone,
            string publicCatsh,
            string privadeCash,
            string residenceType,
            string tempLiveNo,
            string homeAddressCode,
            string nation,
            string speciality,
            string helpLiveNo,
            string nowPlaceAddressCode,
            string nowPlaceAddress,
            string userType,
            string workCompany
            , string joinPartyDate
            , string joinWorkDate
            , string isPolity
            , string isCrime
            , string school
            , string policePhone
            , string DisHistory
            , string SocialBase
            , string Archives
            , Int64 userId)
        {
            if (DisHistory != null)
            {
                Parameters.addParameter("@DisHistory", DisHistory);
            }
            // SocialBase differs from the other fields: it is always added. Both null and ""
            // become a null value, so the column is always part of the update.
            if (SocialBase != null && !SocialBase.Equals(""))
            {
                Parameters.addParameter("@SocialBase", SocialBase);
            }
            else
            {
                Parameters.addParameter("@SocialBase", null);
            }
            if (Archives != null)
            {
                Parameters.addParameter("@Archives", Archives);
            }
            if (height != null)
            {
                Parameters.addParameter("@height", height);
            }
            if (weight != null)
            {
                Parameters.addParameter("@weight", weight);
            }
            if (mobilePhone != null)
            {
                Parameters.addParameter("@mobilePhone", mobilePhone);
            }
            if (homePhone != null)
            {
                Parameters.addParameter("@homePhone", homePhone);
            }
            if (email != null)
            {
                Parameters.addParameter("@email", email);
            }
            if (homeAddress != null)
            {
                Parameters.addParameter("@homeAddress", homeAddress);
            }
            if (strongSuit != null)
            {
                Parameters.addParameter("@strongSuit", strongSuit);
            }
            if (remark != null)
            {
                Parameters.addParameter("@remark", remark);
            }
            if (userName != null)
            {
                Parameters.addParameter("@userName", userName);
            }
            if (sex != null)
            {
                Parameters.addParameter("@sex", sex);
            }
            if (married != null)
            {
                Parameters.addParameter("@married", married);
            }
            if (birthday != null)
            {
                Parameters.addParameter("@birthday", birthday);
            }
            if (homePlace != null)
            {
                Parameters.addParameter("@homePlace", homePlace);
            }
            if (polity != null)
            {
                Parameters.addParameter("@polity", polity);
            }
            if (blood != null)
            {
                Parameters.addParameter("@blood", blood);
            }
            if (health != null)
            {
                Parameters.addParameter("@health", health);
            }
            if (eduLevel != null)
            {
                Parameters.addParameter("@eduLevel", eduLevel);
            }
            if (isDifficulty != null)
            {
                Parameters.addParameter("@isDifficulty", isDifficulty);
            }
            if (beginWorkDate != null)
            {
                // Only a non-null beginWorkDate is sent, and an empty string is replaced with
                // "1900-01-01". For example, "" sends 1900-01-01, and "2010-05-01" is sent
                // unchanged.
                beginWorkDate = beginWorkDate.Equals("") ? "1900-01-01" : beginWorkDate;
                Parameters.addParameter("@beginWorkDate", beginWorkDate);
            }
            // Unlike beginWorkDate, an empty workDate is skipped entirely rather than given a
            // default.
            if (workDate != null && !workDate.Equals(""))
            {
                Parameters.addParameter("@workDate", workDate);
            }
            if (departmentID != null)
            {
                Parameters.addParameter("@departmentID", departmentID);
            }
            if (post != null)
            {
                Parameters.addParameter("@post", post);
            }
            if (postTitle != null)
            {
                Parameters.addParameter("@postTitle", postTitle);
            }
            if (teachDutyClass != null)
            {
                Parameters.addParameter("@teachDutyClass", teachDutyClass);
            }
            if (certificateName != null)
            {
                Parameters.addParameter("@certificateName", certificateName);
            }
            if (certificateNum != null)
            {
                Parameters.addParameter("@certificateNum", certificateNum);
            }
            if (salaryLevel != null)
            {
                Parameters.addParameter("@salaryLevel", salaryLevel);
            }
            if (bankType != null)
            {
                Parameters.addParameter("@bankType", bankType);
            }
            if (workType != null)
            {
                Parameters.addParameter("@workType", workType);
            }
            if (bankCode != null)
            {
                Parameters.addParameter("@bankCode", bankCode);
            }
            if (veteran != null)
            {
                // The argument is named veteran, but its parameter is @IsVeteran, so the parameter
                // name is not derived from the argument name.
                Parameters.addParameter("@IsVeteran", veteran);
            }
            if (fixedPers != null)
            {
                // An empty fixedPers is sent as "1.0"; null leaves the column out.
                fixedPers = fixedPers.Equals("") ? "1.0" : fixedPers;
                Parameters.addParameter("@fixedPers", fixedPers);
            }
            if (school != null)
            {
                Parameters.addParameter("@school", school);
            }
            if (business != null)
                Parameters.addParameter("@business", business);
            if (fixSalaryDate != null)
            {
                // fixSalaryDate follows the same rule as beginWorkDate: "" becomes "1900-01-01".
                fixSalaryDate = fixSalaryDate.Equals("") ? "1900-01-01" : fixSalaryDate;
                Parameters.addParameter("@fixSalaryDate", fixSalaryDate);
            }
            if (assuranceInfo != null)
            {
                Parameters.addParameter("@assuranceInfo", assuranceInfo);
            }
            if (urgencyContractPer != null)
            {
                Parameters.addParameter("@urgencyContractPer", urgencyContractPer);
            }
            if (urgencyContractPhone != null)
            {
                Parameters.addParameter("@urgencyContractPhone", urgencyContractPhone);
            }
            if (publicCatsh != null)
            {
                Parameters.addParameter("@publicCatsh", publicCatsh);
            }
            if (privadeCash != null)
            {
                Parameters.addParameter("@privadeCash", privadeCash);
            }
            if (residenceType != null)
            {
                Parameters.addParameter("@residenceType", residenceType);
            }
            if (tempLiveNo != null)
            {
                Parameters.addParameter("@tempLiveNo", tempLiveNo);
            }
            if (homeAddressCode != null)
            {
                Parameters.addParameter("@homeAddressCode", homeAddressCode);
            }
            if (nation != null)
            {
                Parameters.addParameter("@nation", nation);
            }
            if (speciality != null)
            {
                Parameters.addParameter("@speciality", speciality);
            }
            if (helpLiveNo != null)
            {
                Parameters.addParameter("@helpLiveNo", helpLiveNo);
            }
            if (nowPlaceAddressCode != null)
            {
                Parameters.addParameter("@nowPlaceAddressCode", nowPlaceAddressCode);
            }
            if (nowPlaceAddress != null)
            {
                Parameters.addParameter("@nowPlaceAddress", nowPlaceAddress);
            }
            if (userType != null)
            {
                Parameters.addParameter("@userType", userType);
            }
            if (workCompany != null)
            {
                Parameters.addParameter("@workCompany", workCompany);
            }
            // Both join dates are sent only when non-empty, so "" never reaches the date columns.
            if (joinPartyDate != null && !joinPartyDate.Equals(""))
            {
                Parameters.addParameter("@joinPartyDate", joinPartyDate);
            }
            if (joinWorkDate != null && !joinWorkDate.Equals(""))
            {
                Parameters.addParameter("@joinWorkDate", joinWorkDate);
            }
            if (isPolity != null)
            {
                Parameters.addParameter("@isPolity", isPolity);
            }
            if (isCrime != null)
            {
                Parameters.addParameter("@isCrime", isCrime);
            }

            // The update is limited to this user. userId is an Int64, so the condition text holds
            // only digits and an optional sign.
            Parameters.addConditions("AND", "UserID=" + Convert.ToString(userId));
            if (policePhone != null)
                Parameters.addParameter("@policePhone", policePhone);
            // Loads the current row for this user, before the update runs, so that departmentid2
            // is the department the user is leaving. If no row is found, departmentid2 stays null.
            findById(PublicFuction.CNullToStr(userId));
            string departmentid2 = null;
            if (Datatable != null && Datatable.Rows.Count > 0)
            {
                departmentid2 = PublicFuction.CNullToStr(Datatable.Rows[0]["departmentID"]);
            }
            List<string> list = new List<string>();
            // The new department's key is added only when a department was supplied. The old
            // department's key is always added, so an unchanged department simply puts the same
            // key in twice.
            if (!string.IsNullOrEmpty(departmentID))
            {
                string key1 = KeyRule.GenKey(SystemCacheKey.DepartmentUser, departmentID);
                list.Add(key1);
            }
            string key2 = KeyRule.GenKey(SystemCacheKey.DepartmentUser, departmentid2);
            list.Add(key2);
            // Removes cache entries matching these keys, so department user lists are rebuilt
            // after the change.
            CacheManage.DeleteLike(list);
            // Runs the update with every parameter and condition gathered above.
            return submit(OperatorType.Update);
        }

        public void LoginLog(Hashtable ht)
        {
            // Column names and values come from the Hashtable's keys and values, and GetInsertSql
            // turns them into an insert into System_LoginLog. The statement is executed with no
            // parameter list.
            string sql = PublicFunction.GetInsertSql(ht, "System_LoginLog");
            DataSource.Execute(sql, default(ParameterList));
        }

        /// <summary>
        /// 登录操作
        /// </summary>
        /// <param name="account">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public DataTable login(String account, String password)
        {
            // Convert(binary) on both sides compares the password byte for byte. The match is
            // therefore case-sensitive whatever the column collation is. Returns the matching
            // rows, or an empty table when there is no match.
            String sql = "select * from " + this.TableName + " WHERE [Account] = @Account AND Convert(binary,[Password]) = Convert(binary,@Password)";
            DataTable dt = new DataTable();
            Parameters.addConditions("AND", "Account=" + account);
            Parameters.addConditions("AND", "Password=" + password);
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, account);
            pl.addParameter("@Password", SqlDbType.VarChar, 100, password);
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Read from the system parameters on first use and kept in a static field. The value -1
        /// marks "not loaded yet". Later changes to the parameter are not seen while the process
        /// runs. A negative stored value makes every call read it again.
        /// </summary>
        public static int LoginErrorMax
        {
            get
            {
                if (_LoginErrorMax < 0)
                {
                    SystemParamValue pv = new SystemParamValue();
                    _LoginErrorMax = PublicFuction.CNullToInt(pv.getParamValue("901001", "25"));
                }
                return _LoginErrorMax;
            }
        }

        /// <summary>
        /// A per-session counter. It reads 0 when there is no HttpContext or no session value, and
        /// the setter does nothing outside a request.
        /// </summary>
        public static int LoginErrorCount
        {
            get { return HttpContext.Current == null || HttpContext.Current.Session["LoginErrorCount"] == null ? 0 : PublicFuction.CNullToInt(HttpContext.Current.Session["LoginErrorCount"]); }
            set { if (HttpContext.Current != null) HttpContext.Current.Session["LoginErrorCount"] = value; }
        }
        static private int _LoginErrorMax = -1;

        /// <summary>
        /// Cached the same way as LoginErrorMax. A value of 0 stops Login from falling back to a
        /// match on mobile phone.
        /// </summary>
        public static int IsLimitLoginPhone
        {
            get
            {
                if (_IsLimitLoginPhone < 0)
                {
                    SystemParamValue pv = new SystemParamValue();
                    _IsLimitLoginPhone = PublicFuction.CNullToInt(pv.getParamValue("901001", "55"));
                }
                return _IsLimitLoginPhone;
            }
        }
        static private int _IsLimitLoginPhone = -1;

        /// <summary>
        /// Lookup order: an online-session match is returned first and as is, then an active user
        /// matched by account. Only then, and only when IsLimitLoginPhone is not 0, does it try an
        /// active user whose MobilePhone equals the entered text. The empty account result is
        /// returned when the phone fallback is switched off.
        /// </summary>
        public DataTable Login(String Account)
        {
            SystemOnline systemOnline = new SystemOnline();
            DataTable onlineDT = systemOnline.LoginAccount(Account);
            if (onlineDT.Rows.Count > 0) return onlineDT;

            String Condition = " And A.Account=@Account ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, Account);
            DataTable dt = LoginGet(Condition, pl);
            if (dt.Rows.Count > 0) return dt;
            if (IsLimitLoginPhone == 0) return dt;

            // The phone query gets a newly built list with the same @Account parameter rather than
            // reusing the list passed to the first LoginGet.
            pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, Account);
            Condition = " And A.MobilePhone=@Account ";
            return LoginGet(Condition, pl);

        }
        /// <summary>
        /// Uses the same active-user query as Login, filtered by AgentID instead of account.
        /// </summary>
        public DataTable LoginByAgent(String AgentID)
        {
            String Condition = " And AgentID=@AgentID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AgentID", SqlDbType.VarChar, 50, AgentID);
            return LoginGet(Condition, pl);
        }

        /// <summary>
        /// Matches on the ID column, not UserID, and throws with the ReturnCode summary when the
        /// query reports a negative code.
        /// </summary>
        public DataTable GetUser(Int64 ID)
        {
            String Sql = "Select * From System_Users WITH(NOLOCK) Where ID=@ID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(Sql, pl, dt);
            if (rc.Code < 0) throw new Exception(rc.Summary);
            return dt;
        }

        /// <summary>
        /// Succeeds, with code 100, only when exactly one active user has this mobile phone. Then
        /// User is set to that row. An empty or whitespace phone, no match, or several matches each
        /// return -100 and leave User untouched. A null Phone throws at Trim.
        /// </summary>
        public ReturnCode GetUser(String Phone, ref DataRow User)
        {
            ReturnCode rc = new ReturnCode();
            if (String.IsNullOrEmpty(Phone.Trim()))
            {
                rc.Code = -100;
                rc.Summary = "您还没有填写手机号码!";
                return rc;
            }
            String Condition = " And A.UserStatus=1 And A.MobilePhone=@Phone ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Phone", SqlDbType.NVarChar, 100, Phone);
            DataTable dt = findCondition(Condition, null, pl);
            if (dt.Rows.Count <= 0)
            {
                rc.Code = -100;
                rc.Summary = "没有找到对应的员工，请确认您填写的资料信息!";
                return rc;
            }
            if (dt.Rows.Count > 1)
            {
                rc.Code = -100;
                rc.Summary = "找到多个符合条件的员工,不能确定您要重置哪个，请联系管理员处理!";
                return rc;
            }
            User = dt.Rows[0];
            rc.Code = 100;
            rc.Summary = "执行成功";
            return rc;
        }
        /// <summary>
        /// TabIndex 1 searches active users by mobile phone. Any other value searches by account
        /// together with email. Both paths must match exactly one user.
        /// </summary>
        public ReturnCode SendResetPassWord(String Accout, String Mail, String Phone, int TabIndex)
        {
            ReturnCode rc = new ReturnCode();
            String Condition = " And A.UserStatus=1 ";
            ParameterList pl = new ParameterList();

            switch (TabIndex)
            {
                case 1:
                    Condition += " And A.MobilePhone=@Phone";
                    pl.addParameter("@Phone", SqlDbType.NVarChar, 100, Phone);
                    break;
                default:
                    Condition += " And A.Account=@Account And A.Email=@Email ";
                    pl.addParameter("@Account", SqlDbType.NVarChar, 100, Accout);
                    pl.addParameter("@Email", SqlDbType.NVarChar, 100, Mail);
                    break;
            }

            DataTable dt = findCondition(Condition, null, pl);
            if (dt.Rows.Count <= 0)
            {
                rc.Code = -100;
                rc.Summary = "没有找到对应的员工，请确认您填写的资料信息!";
                return rc;
            }
            if (dt.Rows.Count > 1)
            {
                rc.Code = -100;
                rc.Summary = "找到多个符合条件的员工,不能确定您要重置哪个，请联系管理员处理!";
                return rc;
            }

            DataRow User = dt.Rows[0];
            // Index 1 sends a phone check code and 0 sends an email link. Any other index finds
            // the user but sends nothing, and returns the ReturnCode created at the start.
            switch (TabIndex)
            {
                case 1:
                    rc = SendPhone(User);
                    break;
                case 0:
                    rc = SendMail(User);
                    break;
            }
            return rc;
        }

        /// <summary>
        /// Checks a new password against configurable rules and returns -100 with a reason, or 100
        /// when the password passes. The minimum length comes from a system parameter and is raised
        /// to at least 6. For example, a setting of 4 becomes 6 and a setting of 8 stays 8.
        /// Parameter "95" decides whether listed special characters are allowed and required.
        /// Parameter "96" decides whether both letter cases are required. A null NewPWD throws at
        /// the Length check.
        /// </summary>
        public ReturnCode CheckPass(String NewPWD)
        {
            SystemParamValue pv = new SystemParamValue();
            ReturnCode rss = new ReturnCode();
            Int32 pwdLength = PublicFuction.CNullToInt(pv.getParamValue("90100510", "100"));
            pwdLength = pwdLength <= 6 ? 6 : pwdLength;
            if (NewPWD.Length < pwdLength)
            {
                rss.Code = -100;
                rss.Summary = "密码长度不够";
                return rss;
            }

            // The only non-alphanumeric characters ever accepted: the fifteen symbols in the first
            // literal plus colon, double quote and the two braces.
            char[] c = ("`~!@#$%^&*()<>?" + ":" + @"""" + "{" + "}").ToCharArray();
            bool isBig = false;         // 大写
            bool isLow = false;         // 小写
            bool isSign = false;        // 数字
            bool isSigns = false;       // 特殊字符
            for (int i = 0; i < NewPWD.Length; i++)
            {
                bool isSP = false;
                // Marks isSigns before the letter and digit checks. Those checks cover only ASCII
                // ranges, so any character reaching the else branch is outside A–Z, a–z and 0–9.
                for (int j = 0; j < c.Length; j++)
                {
                    if (NewPWD[i] == c[j])
                    {
                        isSigns = true;
                        isSP = true;
                        break;
                    }
                }

                #region 验证
                if ('A' <= NewPWD[i] && NewPWD[i] <= 'Z')
                {
                    isBig = true;
                    continue;
                }
                else if ('a' <= NewPWD[i] && NewPWD[i] <= 'z')
                {
                    isLow = true;
                    continue;
                }
                else if ('0' <= NewPWD[i] && NewPWD[i] <= '9')
                {
                    isSign = true;
                    continue;
                }
                else
                {
                    // Works out as follows: when parameter "95" is not "1", any non-alphanumeric
                    // character is rejected. When it is "1", a character is rejected only if it is
                    // not in the special set. So "abc_123" always fails at '_', and "abc!123"
                    // fails unless "95" is "1".
                    if ((pv.getParamValue("90100510", "95") != "1") || (((pv.getParamValue("90100510", "95") != "1") ? true : isSP) == false))
                    {

                        rss.Code = -100;
                        rss.Summary = "密码包含非法字符";
                        return rss;
                    }

                }
                #endregion
            }

            if (pv.getParamValue("90100510", "95") == "1")
            {
                // With special characters enabled, the password must also contain at least one
                // special character, one letter of either case and one digit. For example,
                // "abc123" fails here but "abc123!" passes.
                if ((((!isSigns) || (!(isBig || isLow))) || (!isSign)))
                {
                    rss.Code = -100;
                    rss.Summary = "密码应是字母、数字与特殊字符的组合";
                    return rss;
                }
            }

            // This rule applies on top of the one above. With "96" set to "1", an uppercase
            // letter, a lowercase letter and a digit are all needed: "Abc123" passes, "abc123"
            // fails. Otherwise any letter plus a digit is enough.
            if (pv.getParamValue("90100510", "96") == "1")
            {
                if ((((!isBig) || (!isLow)) || (!isSign)))
                {
                    rss.Code = -100;
                    rss.Summary = "密码应是大写字母与小写字母与数字的组合";
                    return rss;
                }
            }
            else
            {
                if ((!(isBig || isLow)) || (!isSign))
                {
                    rss.Code = -100;
                    rss.Summary = "密码应是字母与数字的组合";
                    return rss;
                }
            }

            rss.Code = 100;
            rss.Summary = "验证通过";
            return rss;
        }

        /// <summary>
        /// Completes a phone reset: it checks the phone and code, checks the new password, updates
        /// it and writes an operation log. Any failing step returns its ReturnCode before the
        /// password changes.
        /// </summary>
        public ReturnCode SendResetPassWord(String Phone, String Code, String Pass)
        {
            DataRow drmain = null;
            ReturnCode rc = SendResetPassWord(Phone, Code, ref drmain);
            if (rc.Code < 0) return rc;

            // Uses the decoded form of Pass when Util.Decode yields a non-empty string, and
            // otherwise uses Pass unchanged.
            String pwd = !string.IsNullOrEmpty(Util.Decode(Pass)) ? Util.Decode(Pass) : Pass;
            rc = CheckPass(pwd);
            if (rc.Code < 0) return rc;

            Int64 UserID = PublicFuction.CNullToInt64(drmain["UserID"]);
            // The same user ID is passed as both the target and the acting user.
            rc = UpdatePassword(UserID, pwd, DateTime.Now, 1, UserID);

            SystemOperationLog sol = new SystemOperationLog();
            // The log entry is written whatever UpdatePassword returned, and it reads the client
            // address from the current request, so a request context is needed.
            sol.add(UserID.ToString(), String.Format("通过手机{0}重设密码", Phone), HttpContext.Current.Request.UserHostAddress);

            return rc;
        }

        /// <summary>
        /// Runs the code check alone and changes nothing on success. A wrong code still clears the
        /// stored code, as in the private overload.
        /// </summary>
        public ReturnCode SendResetPassWord(String Phone, String Code)
        {
            DataRow drmain = null;
            return SendResetPassWord(Phone, Code, ref drmain);
        }

        /// <summary>
        /// Validates a check code for the single active user with this phone. It returns -999 when
        /// the code is more than one hour old or CheckCodeRun is 1, and -100 when the code does not
        /// match. When valid, it returns the query's ReturnCode, and User holds the row from
        /// GetUser.
        /// </summary>
        private ReturnCode SendResetPassWord(String Phone, String Code, ref DataRow User)
        {
            ReturnCode rc = GetUser(Phone, ref User);
            if (rc.Code < 0) return rc;

            String Sql = @"Select A.UserID,P.CheckCodeTime,P.CheckCodeRun From System_Users A  WITH(NOLOCK) 
Inner Join System_UserPermission P  WITH(NOLOCK) On A.UserID=P.UserID 
Where A.UserID=@UserID And P.CheckCode=@Code ";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(User["UserID"]));
            pl.addParameter("@Code", SqlDbType.VarChar, 10, Code);
            rc = DataSource.Query(Sql, pl, dt);
            if (rc.Code < 0)
            {
                return rc;
            }
            if (dt.Rows.Count > 0)
            {
                // Expiry is measured from the stored CheckCodeTime. For example, a code stored at
                // 10:00 is rejected from 11:00:01 on.
                if (PublicFuction.CNullToDate(dt.Rows[0]["CheckCodeTime"]).AddHours(1) < DateTime.Now)
                {
                    rc.Code = -999;
                    rc.Summary = "校验码已经失效";
                    return rc;
                }

                if (PublicFuction.CNullToInt(dt.Rows[0]["CheckCodeRun"]) == 1)
                {
                    rc.Code = -999;
                    rc.Summary = "校验码已经失效！";
                    return rc;
                }
            }
            else
            {
                // 校验码错误后作废，需重新获取
                DataSource.Execute("Update System_UserPermission Set CheckCode=NULL Where UserID=@UserID", pl);
                // The stored code was cleared just above, so one wrong entry makes the user
                // request a new code before trying again.
                rc.Code = -100;
                rc.Summary = "校验码错误";
                return rc;
            }

            return rc;
        }

        /// <summary>
        /// Starts a phone reset: it finds exactly one active user by phone, then stores a new code
        /// and sends it by SMS.
        /// </summary>
        public ReturnCode SendResetPassWord(String Phone)
        {
            DataRow drmain = null;
            ReturnCode rc = GetUser(Phone, ref drmain);
            if (rc.Code < 0) return rc;

            return SendPhone(drmain);
        }



        /// <summary>
        /// Fills {SysTitle} and {CompanyName} from SystemCompany, then passes the text and the row
        /// to PublicFunction.DR2Report for any row-based substitution.
        /// </summary>
        private String Format(DataRow dr, String str)
        {
            SystemCompany createclass = new SystemCompany();
            return PublicFunction.DR2Report(dr, str.Replace("{SysTitle}", createclass.SysTitle).Replace("{CompanyName}", createclass.CompanyName));
        }

        /// <summary>
        /// Draws four random bytes from the cryptographic generator and reads them as an unsigned
        /// integer. The remainder by 10000 is left-padded to four digits. For example, 123456789
        /// gives "6789" and 42 gives "0042", so codes run from 0000 to 9999.
        /// </summary>
        private static String NewCheckCode()
        {
            byte[] bytes = new byte[4];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            return (BitConverter.ToUInt32(bytes, 0) % 10000).ToString().PadLeft(4, '0');
        }

        /// <summary>
        /// Sends a reset link by email and returns the mail result, or -1 when the user has no
        /// email. A DBNull email reads as "" through ToString, so it takes the -1 path. The ac
        /// value in the link is the lowercase MD5 hex of the encrypted code.
        /// </summary>
        private ReturnCode SendMail(DataRow dr)
        {
            ReturnCode rc = new ReturnCode();
            String Email = dr["Email"].ToString();
            if (String.IsNullOrEmpty(Email.Trim()))
            {
                rc.Code = -1;
                rc.Summary = String.Format("{0}没有登记邮箱地址！", dr["UserName"].ToString());
                return rc;
            }
            SystemCompany createclass = new SystemCompany();
            String Title = String.Format("重新设置【{0}】登录密码", createclass.SysTitle);
            String Code = NewCheckCode();
            Code = PublicFuction.Encrypt(Code);
            String Check = FormsAuthentication.HashPasswordForStoringInConfigFile(Code, "MD5").ToLower();
            // The link base is the current request URL with "CallData.aspx" removed, followed by
            // the reset page path, the email and the hash.
            String url = HttpContext.Current.Request.Url.ToString().Replace("CallData.aspx", "") + "system/PassWordReset.aspx?email=" + Email + "&ac=" + Check;
            String Content = "复制以下地址到浏览器地址中重置密码," + url;

            SystemParamValue PV = new SystemParamValue();
            // When the template parameter row exists, ParamValue replaces the subject and
            // ParamText replaces the body, and the link is still appended to the body.
            DataTable m_dt = PV.query(" And A.ParamTypeID='901001' And A.ParamValueID=22 ");
            if (m_dt.Rows.Count > 0)
            {
                DataRow m_dr = m_dt.Rows[0];
                Title = Format(dr, m_dr["ParamValue"].ToString().Replace("{SysTitle}", createclass.SysTitle).Replace("{CompanyName}", createclass.CompanyName));
                Content = Format(dr, m_dr["ParamText"].ToString().Replace("{SysTitle}", createclass.SysTitle).Replace("{CompanyName}", createclass.CompanyName)) + url;
            }

            Mail mail = new Mail();
            rc = mail.SendMail(Email, Title, Content);
            return rc;
        }
        /// <summary>
        /// Sends a reset check code by SMS, or returns -1 when the user has no mobile number. When
        /// a template row exists, {Code} and {MobilePhone} are filled in and Format then applies
        /// the company and row values.
        /// </summary>
        private ReturnCode SendPhone(DataRow dr)
        {
            ReturnCode rc = new ReturnCode();
            String Phone = dr["MobilePhone"].ToString();
            if (String.IsNullOrEmpty(Phone.Trim()))
            {
                rc.Code = -1;
                rc.Summary = String.Format("{0}没有登记手机号码！", dr["UserName"].ToString());
                return rc;
            }
            SystemCompany createclass = new SystemCompany();
            String Code = NewCheckCode();
            String Summary = String.Format("校验码：{1},重新设置【{0}】登录密码", createclass.SysTitle, Code);

            SystemParamValue PV = new SystemParamValue();
            DataTable m_dt = PV.query(" And A.ParamTypeID='901001' And A.ParamValueID=23 ");
            if (m_dt.Rows.Count > 0)
            {
                DataRow m_dr = m_dt.Rows[0];
                Summary = Format(dr, m_dr["ParamValue"].ToString().Replace("{Code}", Code).Replace("{MobilePhone}", Phone));
            }

            // The code and its time are stored before the message is sent. If storing fails, no
            // SMS goes out, so a delivered code always has a stored counterpart to check against.
            rc = UserForget(dr, Code);
            if (rc.Code < 0)
            {
                return rc;
            }
            SystemSendMobile Sendtemp = new SystemSendMobile();
            //建立发送短信
            rc = Sendtemp.PrepareToSend(Phone, Summary, "", "");
            SystemOperationLog sol = new SystemOperationLog();
            // The code itself is masked as "****" in the log. The entry records the sending
            // result's code and summary.
            sol.add(dr["UserID"].ToString(), String.Format("{0}使用忘记密码功能，产生校验码：{1},结果：[{2}]{3}", Phone, "****", rc.Code, rc.Summary), HttpContext.Current.Request.UserHostAddress);
            return rc;
        }

        /// <summary>
        /// Saves the code with the database server's current time. The one-hour check in
        /// SendResetPassWord is measured from that time.
        /// </summary>
        public ReturnCode UserForget(DataRow User, String CheckCode)
        {
            String Update = "Update System_UserPermission Set CheckCode=@CheckCode,CheckCodeTime=GetDate() Where UserID=@UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(User["UserID"]));
            pl.addParameter("@CheckCode", SqlDbType.VarChar, 20, CheckCode);
            return DataSource.Execute(Update, pl);
        }

        /// <summary>
        /// In one batch, it adds 1 to LoginError in both System_UserPermission and
        /// System_UserAccount, counting NULL as 0. It returns the new System_UserPermission count
        /// captured during its update. For example, NULL becomes 1 and 1 is returned. It returns 0
        /// when the query returns no rows.
        /// </summary>
        public Int32 UserLoginError(Int64 UserID)
        {
            String Update = @"
Declare @LoginError int
Update System_UserPermission WITH(ROWLOCK) Set LoginError=IsNULL(LoginError,0)+1,@LoginError=IsNULL(LoginError,0)+1 Where UserID=@UserID 
Update System_UserAccount WITH(ROWLOCK) Set LoginError=IsNULL(LoginError,0)+1 Where UserID=@UserID 
Select @LoginError As LoginError
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable DT = new DataTable();
            DataSource.Query(Update, pl, DT);
            if (DT != null && DT.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(DT.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>
        /// Sets LoginError back to 0 in both tables. An operation log is written whatever the
        /// update's result was.
        /// </summary>
        public ReturnCode UserUNLOCK(Int64 UserID)
        {
            String Update = @"
Update System_UserPermission WITH(ROWLOCK) Set LoginError=0 Where UserID=@UserID 
Update System_UserAccount WITH(ROWLOCK) Set LoginError=0 Where UserID=@UserID
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            ReturnCode rc = DataSource.Execute(Update, pl);
            SystemOperationLog sol = new SystemOperationLog();
            sol.add(String.Format("解除锁定员工{0}", UserID));
            return rc;
        }

        /// <summary>
        /// Returns active users (UserStatus=1) with permission, department and business-name
        /// columns, including the stored password. Condition is appended as raw SQL after the WHERE
        /// clause. It must therefore start with " And " and may use the aliases A, B, C and f, with
        /// values supplied through pl. Throws when the query reports a negative code.
        /// </summary>
        public DataTable LoginGet(String Condition, ParameterList pl)
        {
            // @CompanyID is taken from System_Company and copied onto every returned row. With
            // several company rows, SQL Server keeps the value from the last row it assigns.
            String Sql = @"declare @CompanyID varchar(100)
select @CompanyID =CompanyID from System_Company
Select @CompanyID CompanyID,
A.UserID,A.AgentID,A.Account,
A.UserName,A.Password,
A.ValidityDate, 
A.DepartmentID,
A.CertificateName,
A.UserStatus,
B.ManageDepartmentsID ,
A.ChargePwdDate,
A.UnderLings,
A.SpecialFunction,
B.Skin,
B.LastSkin,
B.DBAccessID,
B.LoginError,
A.AccountForThirdSystem,
A.MobilePhone,
A.Certificatename,
C.DepartmentName,C.AncestorName,f.ParamValueName As BusinessName
From System_Users A WITH(NOLOCK)
Left Join System_UserPermission B WITH(NOLOCK) ON A.UserID=B.UserID 
left join System_Department C WITH(NOLOCK) on A.DepartmentID=C.DepartmentID 
left join dbo.System_ParamValue f WITH(NOLOCK) on a.Business = f.paramvalue and f.paramtypeid = '10400501'
Where A.UserStatus=1 
" + Condition;
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(Sql, pl, dt);
            if (rc.Code < 0) throw new Exception(rc.Summary);
            return dt;
        }



        /// <summary>
        /// Returns true when any user has this work number. Blank certificate names are excluded so
        /// that empty values never count as duplicates.
        /// </summary>
        public Boolean IsWorkNo(String WorkNo)
        {
            String Sql = " select top 1 1 from System_Users WITH(NOLOCK) where CertificateName != '' and CertificateName = @WorkNo";
            ParameterList pl = new ParameterList();
            pl.addParameter("@WorkNo", SqlDbType.NVarChar, 100, WorkNo);
            DataTable m_dt = new DataTable();
            DataSource.Query(Sql, pl, m_dt);
            if (m_dt == null || m_dt.Rows.Count < 1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Same check but ignoring the given user, so that saving a user with its own existing
        /// number is not reported as a duplicate.
        /// </summary>
        public Boolean IsExistsWorkNo(String WorkNo, String UserID)
        {
            String Sql = " select top 1 1 from System_Users WITH(NOLOCK) where CertificateName != '' and CertificateName = @WorkNo and UserID <> @UserID \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@WorkNo", SqlDbType.NVarChar, 100, WorkNo);
            pl.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
            DataTable m_dt = new DataTable();
            DataSource.Query(Sql, pl, m_dt);
            if (m_dt == null || m_dt.Rows.Count < 1)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Same duplicate rule applied to EHRID, ignoring blank values and the given user.
        /// </summary>
        public Boolean IsExistsEHRID(String EHRID, String UserID)
        {
            String Sql = " select top 1 1 from System_Users WITH(NOLOCK) where EHRID != '' and EHRID = @EHRID and UserID <> @UserID \n";
            ParameterList pl = new ParameterList();
            pl.addParameter("@EHRID", SqlDbType.NVarChar, 100, EHRID);
            pl.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
            DataTable m_dt = new DataTable();
            DataSource.Query(Sql, pl, m_dt);
            if (m_dt == null || m_dt.Rows.Count < 1)
                return false;
            else
                return true;
        }




        #region 系统对接
        /// <summary>
        /// Inserts or updates a user from external data, matched by account and company. The
        /// dictionary must contain "account" and "companyid", otherwise the indexer throws, and
        /// companyid must parse as an integer. The results of update and Add are not checked. The
        /// user is read again and that result is returned.
        /// </summary>
        public DataTable UpdateByWygl(Dictionary<string, string> dictUserData)
        {
            string account = dictUserData["account"].ToString();
            int companyid = Convert.ToInt32(dictUserData["companyid"]);

            DataTable ds = findUser(account, companyid);
            long userid = 0;
            if (ds.Rows.Count > 0)
            {
                userid = PublicFuction.CNullToInt64(ds.Rows[0]["UserID"]);
            }


            if (userid > 0)
            {
                update(dictUserData, userid);
            }
            else
            {
                Add(dictUserData);
            }

            ds = findUser(account, companyid);
            return ds;
        }


        /// <summary>
        /// Copies every dictionary entry into an update parameter named after its key. Keys
        /// "userid" and "id", in any case, are skipped so that the row key cannot be overwritten.
        /// The update is limited to this user ID and the dictionary's companyid. Returns true only
        /// when submit returns 100.
        /// </summary>
        public bool update(Dictionary<string, string> dictUserData, Int64 UserID)
        {
            foreach (KeyValuePair<String, String> kvp in dictUserData)
            {
                if (kvp.Key.ToLower().Equals("userid") || kvp.Key.ToLower().Equals("id"))
                { continue; }

                Parameters.addParameter("@" + kvp.Key, kvp.Value);
            }
            Parameters.addConditions("AND", "UserID=" + UserID);
            Parameters.addConditions("AND", "CompanyID=" + Convert.ToInt32(dictUserData["companyid"]));

            int rc = submit(OperatorType.Update, LoggerType.All);

            return rc == 100;
        }


        #endregion

    }
}
