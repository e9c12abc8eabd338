/*
 * Builds SQL condition fragments from underscore- and §-delimited filter text, plus helpers for
 * session lookups, admin-name checks, month-day strings for the current day, week or month, and
 * HTML select markup. ParamToSql and FormatCondition both parse delimited text, skip any part
 * whose alias, column or operator fails IsSqlName or IsSqlCondition, and append at most one " and
 * ..." fragment per remaining part. String values are quoted through CStrToSqlStr and numbers go
 * through CStrToInt64 or long parsing. The session-based methods share the HttpSessionState passed
 * to the second constructor, and GetParaValueByName and GetConditionValueByName read single values
 * back out of the same two text formats.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
namespace BelleRia
{
    /// <summary>  ///Operate  ///</summary>
    public class PublicFrame
    {

        #region Var,Construction Methods and Properties
        /// <summary>
        /// Set only by the session constructor. With the parameterless constructor it stays null,
        /// and IsSuperOperator(), GetSessionString and GetSessionDataTable then throw
        /// NullReferenceException when they index it.
        /// </summary>
        private System.Web.SessionState.HttpSessionState Session;
        /// <summary>
        /// Leaves Session null, which is enough for methods that never touch the session, such as
        /// ParamToSql, GetDateByFlag or GetParaValueByName.
        /// </summary>
        public PublicFrame()
        {
        }
        /// <summary>
        /// Keeps a reference to the caller's session object, so later reads see values the rest of
        /// the request writes to that session.
        /// </summary>
        public PublicFrame(System.Web.SessionState.HttpSessionState Session)
        {
            this.Session = Session;
        }
        #endregion


        #region Page Permission Control

        /// <summary>  /// Get System Admin Account By Context  /// </summary> 
        public bool IsSuperOperator()
        {
            bool isadmin = false;
            // Reads the "userName" entry through CNullToStr and compares its lowercase form with
            // "admin", so "Admin" and "ADMIN" also count as the admin account.
            string username = BelleRia.Base.PublicFuction.CNullToStr(Session["userName"]);
            if (username.ToLower().Equals("admin"))
            {
                isadmin = true;
            }
            return isadmin;
        }

        /// <summary>  /// Get System Admin Account By Param  /// </summary> 
        public bool IsSuperOperator(string UserName)
        {
            bool isadmin = false;
            // Same lowercase comparison as the session overload, but on the argument; a null
            // UserName throws on ToLower.
            if (UserName.ToLower().Equals("admin"))
            {
                isadmin = true;
            }
            return isadmin;
        }

        #endregion


        /// <summary>  /// Parse The Session Key From The RequestPath  ///</summary> 
        public string GetSessionKey(string RequestPath)
        {
            // LastIndexOf returns -1 when there is no slash, so Substring then starts at 0 and
            // returns the whole path. "/app/list/Orders.aspx" gives "Orders.aspx", and a path
            // ending in "/" gives an empty string.
            int iPathPos = RequestPath.LastIndexOf("/");
            return RequestPath.Substring(iPathPos + 1, RequestPath.Length - iPathPos - 1);
        }

        /// <summary>  /// Get The Session String By Key  ///</summary> 
        public string GetSessionString(string Key)
        {
            // A missing key yields the literal text "NULL", not null or an empty string, so
            // callers compare against that word.
            string strReturn = "NULL";
            object objValue = Session[Key];
            if (objValue != null)
            {
                strReturn = objValue.ToString();
            }
            return strReturn;
        }

        /// <summary>  /// Get The Session DataTable By Key  ///</summary> 
        public DataTable GetSessionDataTable(string Key)
        {
            // A missing key yields a new empty table. An entry that is present but not a DataTable
            // yields null from the as cast, so callers can receive either.
            DataTable dtReturn = new DataTable();
            object objValue = Session[Key];
            if (objValue != null)
            {
                dtReturn = objValue as DataTable;
            }
            return dtReturn;
        }

        /// <summary>  /// Get Day Or Month Or Week Flag  /// </summary>  
        public string GetDateByFlag(string Flag)
        {
            // Every branch returns month and day only ("MM-dd"), taken from character 5 onward of
            // the yyyy-MM-dd text. An unknown flag returns an empty string, and flags are compared
            // case-sensitively.
            string strDate = string.Empty;
            if (Flag.Equals("day"))
            {
                DateTime dDate = DateTime.Today;
                strDate = dDate.ToString("yyyy-MM-dd").Substring(5, 5);
            }
            else if (Flag.Equals("monthBegin"))
            {

                DateTime dDate = DateTime.Today;
                // Keeps the two month digits and appends "-01".
                strDate = dDate.ToString("yyyy-MM-dd").Substring(5, 2) + "-01";
            }
            else if (Flag.Equals("monthEnd"))
            {
                DateTime dDate = DateTime.Today;
                // The same month digits followed by a fixed "-31".
                strDate = dDate.ToString("yyyy-MM-dd").Substring(5, 2) + "-31";
            }
            else if (Flag.Equals("weekBegin"))
            {
                DateTime dDate = DateTime.Today;
                // GetDayOfWeek counts Sunday as 0, so subtracting it lands on the Sunday of the
                // current week. On a Wednesday (3) this goes back three days.
                dDate = dDate.AddDays(-1 * this.GetDayOfWeek());
                strDate = dDate.ToString("yyyy-MM-dd").Substring(5, 5);
            }
            else if (Flag.Equals("weekEnd"))
            {
                DateTime dDate = DateTime.Today;
                // Adding 6 minus the day number reaches the Saturday of the same Sunday-based
                // week. On a Wednesday (3) this goes forward three days; on a Saturday it adds 0.
                dDate = dDate.AddDays(6 - this.GetDayOfWeek());
                strDate = dDate.ToString("yyyy-MM-dd").Substring(5, 5);
            }
            return strDate;
        }

        public int GetDayOfWeek()
        {
            // The DayOfWeek enum runs from Sunday = 0 to Saturday = 6. The "D" format writes that
            // underlying number as text, and int.Parse turns it back into the integer.
            return int.Parse(DateTime.Today.DayOfWeek.ToString("D"));
        }

        public string GetReplacedMessage(string message)
        {
            // Removes "\r\n" only as a pair, so a lone "\r" or "\n" survives. Commas, double
            // quotes, single quotes and backslashes are deleted rather than escaped.
            return message.Replace("\r\n", "").Replace(",", "").Replace("\"", "").Replace("'", "").Replace(@"\", "");
        }

        /// <summary>
        /// Parses "key=value" pairs separated by '§' into a Hashtable and turns each key of the
        /// form alias_Xcolumn_type into an " and alias.column ..." clause. X is a one-letter kind
        /// marker (s, m or i), and type picks the comparison. An empty param returns an empty
        /// string; a null param throws.
        /// </summary>
        public string ParamToSql(string param)
        {
            StringBuilder sb = new StringBuilder();
            // Repeated keys overwrite each other, so the last value wins. Hashtable enumeration
            // order is not defined, so clauses may come out in a different order than in param.
            Hashtable h = new Hashtable();
            if (param.Length > 0)
            {
                if (param.IndexOf("§") != -1)
                {
                    foreach (string s in param.Split('§'))
                    {
                        // Splitting on '=' keeps only the text between the first and second '='. A
                        // pair with no '=' has one part and is dropped.
                        string[] kv = s.Split('=');
                        if (kv.Length > 1)
                            h[kv[0]] = kv[1];
                    }
                }
                else
                {
                    string[] kv = param.Split('=');
                    if (kv.Length > 1)
                        h[kv[0]] = kv[1];
                }
            }
            foreach (DictionaryEntry d in h)
            {
                string field = d.Key.ToString();
                string val = d.Value.ToString();
                string[] n = field.Split('_');
                // Requiring exactly three parts means a column name containing '_' cannot be
                // written here. IsSqlName checks the alias and the marked column, not the type
                // part.
                if (n.Length == 3 && IsSqlName(n[0]) && IsSqlName(n[1]))
                {
                    string pre = n[0];
                    // Drops the kind letter, so "sName" becomes "Name". The letter itself is still
                    // read from n[1] below.
                    string t = n[1].Substring(1);
                    string tp = n[2];
                    if (tp.Equals("l"))
                    {
                        // Key "A_sName_l" with value "abc" gives " and A.Name  like '%abc%'", with
                        // the value passed through CStrToSqlStr first. The l type ignores the kind
                        // letter.
                        sb.Append(String.Format(" and {0}.{1}  like '%{2}%'", pre, t, BelleRia.Base.PublicFuction.CStrToSqlStr(val)));
                    }
                    else if (tp.Equals("i"))
                    {
                        // Key "A_iState_i" with value "1,2,x" gives " and A.State  IN(1,2,'x') "
                        // through ToSqlInList.
                        sb.Append(String.Format(" and {0}.{1}  IN({2}) ", pre, t, ToSqlInList(val)));
                    }
                    else if (tp.Equals("more"))
                    {
                        // For more, less and e, the kind letter decides quoting. s quotes the
                        // text, m quotes a date with a time of day added, and i writes a number
                        // from CStrToInt64; any other letter writes nothing for that key.
                        if (n[1].StartsWith("s"))
                        {
                            sb.Append(String.Format(" and {0}.{1} >='{2}' ", pre, t, BelleRia.Base.PublicFuction.CStrToSqlStr(val)));
                        }
                        else if (n[1].StartsWith("m"))
                        {
                            // Appending 00:00:00 here and 23:59:59 in the less branch makes a pair
                            // of date bounds cover both end days whole. For example, key
                            // "A_mCreated_more" writes ">='value 00:00:00'".
                            sb.Append(String.Format(" and {0}.{1} >='{2} 00:00:00' ", pre, t, BelleRia.Base.PublicFuction.CStrToSqlStr(val)));
                        }
                        else if (n[1].StartsWith("i"))
                        {
                            sb.Append(String.Format(" and {0}.{1} >={2} ", pre, t, BelleRia.Base.PublicFuction.CStrToInt64(val)));


                        }
                    }
                    else if (tp.Equals("less"))
                    {
                        if (n[1].StartsWith("s"))
                        {
                            sb.Append(String.Format(" and {0}.{1} <='{2}' ", pre, t, BelleRia.Base.PublicFuction.CStrToSqlStr(val)));
                        }
                        else if (n[1].StartsWith("m"))
                        {
                            sb.Append(String.Format(" and {0}.{1} <='{2} 23:59:59' ", pre, t, BelleRia.Base.PublicFuction.CStrToSqlStr(val)));
                        }
                        else if (n[1].StartsWith("i"))
                        {
                            sb.Append(String.Format(" and {0}.{1} <={2} ", pre, t, BelleRia.Base.PublicFuction.CStrToInt64(val)));
                        }
                    }
                    else if (tp.Equals("e"))
                    {
                        // The e type handles only the s and i letters, so an m key with type e
                        // adds nothing.
                        if (n[1].StartsWith("s"))
                        {
                            sb.Append(String.Format(" and {0}.{1} ='{2}' ", pre, t, BelleRia.Base.PublicFuction.CStrToSqlStr(val)));
                        }
                        else if (n[1].StartsWith("i"))
                        {
                            sb.Append(String.Format(" and {0}.{1} ={2} ", pre, t, BelleRia.Base.PublicFuction.CStrToInt64(val)));
                        }
                    }
                    else if (tp.Equals("d"))
                    {
                        // The d type ignores the kind letter and writes, quoted as an equality,
                        // whatever CNullToDate returns for the value and the "yyyy-MM-dd" format.
                        sb.Append(String.Format(" and {0}.{1} ='{2}' ", pre, t,BelleRia.Base.PublicFuction.CNullToDate(val,"yyyy-MM-dd")));

                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Accepts non-empty text made only of char.IsLetterOrDigit characters and '_'. That test
        /// admits any Unicode letter or digit, not only ASCII. Null and empty return false.
        /// </summary>
        private static bool IsSqlName(string name)
        {
            if (String.IsNullOrEmpty(name))
                return false;
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Operator tokens that IsSqlCondition accepts as the fourth part of a condition. The check
        /// upper-cases the token first, so "like" and "in" pass too.
        /// </summary>
        private static readonly string[] ConditionOperators = { "=", "<>", "!=", "<", ">", "<=", ">=", "LIKE", "IN", "NOT IN", "EQUEL", "YES", "NO" };

        /// <summary>
        /// 条件中写入SQL的别名、列名、表名只含字母数字下划线（LIKE 的列名以^相隔，外查以-代_），运算符为 FormatCondition 所处理的；不然此条件不写入SQL
        /// </summary>
        private static bool IsSqlCondition(string[] c)
        {
            // The caller has already checked that c has more than two parts, so c[2] is safe to
            // read here.
            string type = c[2].ToUpper();
            // The + layout puts names at 0, 1, 3 and 4, the operator at 6 and the value at 7, so
            // more than seven parts are needed. The operator is not checked against
            // ConditionOperators because FormatCondition acts only on LIKE for this type.
            if (type == "+")
                return c.Length > 7 && IsSqlName(c[0]) && IsSqlName(c[1]) && IsSqlName(c[3]) && IsSqlName(c[4]);
            // M passes without checks; FormatCondition writes a fixed alias and column for it and
            // reads only part 4, as a quoted value.
            if (type == "M")
                return true;
            // For an S LIKE condition, the column part may hold several names joined by '^'.
            // Removing '^' before the name check lets "Name^Code" pass while other symbols are
            // still rejected.
            if (c.Length < 4 || !IsSqlName(c[0]) || !IsSqlName(type == "S" && c[3].ToUpper() == "LIKE" ? c[1].Replace("^", "") : c[1])
                || Array.IndexOf(ConditionOperators, c[3].ToUpper()) < 0)
                return false;
            // OUT conditions of 8, 10 or 12 parts carry a subquery. Parts 5, 6 and 7 are the
            // selected column, table and filter column, and parts 8 and 10 are extra column names,
            // each written with '-' for '_'. Odd parts from 9 on are values and are not
            // name-checked; with 10 parts, k runs 5, 6, 7, 8 and skips 9.
            if (type == "OUT" && (c.Length == 8 || c.Length == 10 || c.Length == 12))
            {
                for (int k = 5; k < c.Length; k++)
                {
                    if ((k < 8 || k % 2 == 0) && !IsSqlName(c[k].Replace("-", "_")))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Splits on commas and trims each item. Items that parse as long are rewritten in
        /// canonical form (" 007 " becomes "7"); others lose surrounding single quotes, go through
        /// CStrToSqlStr and are re-quoted. So "1, 'ab',x" becomes "1,'ab','x'" when CStrToSqlStr
        /// leaves those letters unchanged.
        /// </summary>
        private static string ToSqlInList(string val)
        {
            string[] items = val.Split(',');
            for (int j = 0; j < items.Length; j++)
            {
                string item = items[j].Trim();
                long num;
                if (long.TryParse(item, out num))
                    items[j] = num.ToString();
                else
                    items[j] = "'" + BelleRia.Base.PublicFuction.CStrToSqlStr(item.Trim('\'')) + "'";
            }
            return String.Join(",", items);
        }

        #region 执行查询过滤方法

        /// <summary>
        /// 数据条件字符串组合
        /// </summary>
        /// <param name="AndString">查询条件的值</param>
        public static string FormatCondition(string[] AndString)
        {
            // Each element is one condition "alias_column_TYPE_OPERATOR_value[_...]". Empty
            // elements, elements of three parts or fewer, and elements rejected by IsSqlCondition
            // are dropped without notice, and an unknown TYPE writes nothing. Every fragment
            // begins with " And", so the result can only follow an existing condition.
            StringBuilder strCondition = new StringBuilder();
            for (int i = 0; i < AndString.Length; i++)
            {
                if (!String.IsNullOrEmpty(AndString[i]))
                {
                    // Splitting on '_' also splits values that contain '_'. The S branches rejoin
                    // parts from 4 on, while other types read only part 4.
                    string[] Condition = AndString[i].Split('_');
                    if (Condition.Length > 2 && IsSqlCondition(Condition))
                    {
                        switch (Condition[2].ToUpper())
                        {
                            // MI matches a column holding either a single id or a comma-wrapped
                            // list of ids. "A_Tags_MI_IN_3,5" gives " And (A.Tags=3 or A.Tags like
                            // '%,3,%' or A.Tags=5 or A.Tags like '%,5,%' )"; any MI operator other
                            // than IN writes nothing.
                            case "MI":
                                switch (Condition[3].ToUpper())
                                {
                                    case "IN":
                                        String strTable = Condition[0] + "." + Condition[1];
                                        strCondition.Append(" And (");
                                        string[] strIn = Condition[4].Split(',');
                                        for (int j = 0; j < strIn.Length; j++)
                                        {
                                            Int64 strMulid = BelleRia.Base.PublicFuction.CStrToInt64(strIn[j]);
                                            if (j < strIn.Length - 1)
                                                strCondition.Append(String.Format("{0}={1} or {0} like '%,{1},%' or ", strTable, strMulid));
                                            else
                                                strCondition.Append(String.Format("{0}={1} or {0} like '%,{1},%'", strTable, strMulid));
                                        }
                                        strCondition.Append(" )");
                                        break;
                                }
                                break;

                            #region Int查询 I-
                            case "I":

                                switch (Condition[3].ToUpper())
                                {
                                    case "IN":
                                        // If the value text contains "NULL" anywhere, in any case,
                                        // the column is wrapped as IsNull(column,0) and each NULL
                                        // item is written as 0, so rows with a null column match.
                                        // "A_State_I_IN_1,null" gives " And IsNull(A.State,0) IN(
                                        // 1,0) ".
                                        if (!(Condition[4].ToUpper().IndexOf("NULL".ToUpper()) < 0))
                                        {
                                            strCondition.Append(String.Format(" And IsNull({0}.{1},0) {2}( ", Condition[0], Condition[1], Condition[3]));
                                        }
                                        else
                                        {
                                            strCondition.Append(String.Format(" And {0}.{1} {2}( ", Condition[0], Condition[1], Condition[3]));
                                        }

                                        string[] IntInStr = Condition[4].Split(',');
                                        for (int j = 0; j < IntInStr.Length; j++)
                                        {
                                            if (IntInStr[j].ToUpper() == "NULL".ToUpper())
                                            {
                                                strCondition.Append(j < IntInStr.Length - 1 ? "0," : "0");
                                            }
                                            else if (j < IntInStr.Length - 1)
                                            {
                                                // Non-null items go through CStrToInt64, so only
                                                // numbers reach the list.
                                                strCondition.Append(String.Format("{0},", BelleRia.Base.PublicFuction.CStrToInt64(IntInStr[j])));
                                            }
                                            else
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(IntInStr[j]));
                                            }
                                        }
                                        strCondition.Append(") ");
                                        break;
                                    case "NOT IN":
                                        // Same NULL handling as IN, so with a null item, rows
                                        // whose column is null or 0 are both excluded.
                                        if (!(Condition[4].ToUpper().IndexOf("NULL".ToUpper()) < 0))
                                        {
                                            strCondition.Append(String.Format(" And IsNull({0}.{1},0) {2}( ", Condition[0], Condition[1], Condition[3]));
                                        }
                                        else
                                        {
                                            strCondition.Append(String.Format(" And {0}.{1} {2}( ", Condition[0], Condition[1], Condition[3]));
                                        }

                                        string[] IntNotNotStr = Condition[4].Split(',');
                                        for (int j = 0; j < IntNotNotStr.Length; j++)
                                        {
                                            if (IntNotNotStr[j].ToUpper() == "NULL".ToUpper())
                                            {
                                                strCondition.Append(j < IntNotNotStr.Length - 1 ? "0," : "0");
                                            }
                                            else if (j < IntNotNotStr.Length - 1)
                                            {
                                                strCondition.Append(String.Format("{0},", BelleRia.Base.PublicFuction.CStrToInt64(IntNotNotStr[j])));
                                            }
                                            else
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(IntNotNotStr[j]));
                                            }
                                        }
                                        strCondition.Append(") ");
                                        break;
                                    default:
                                        // Any other accepted operator, such as "=", ">=" or "<>",
                                        // is written as given and followed by the value from
                                        // CStrToInt64; "A_Age_I_>=_18" gives " And A.Age >= 18".
                                        strCondition.Append(String.Format(" And {0}.{1} {2} ", Condition[0], Condition[1], Condition[3]));
                                        strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(Condition[4]));
                                        break;
                                }
                                break;
                            #endregion

                            #region Null
                            case "NULL":
                                // YES writes IS NOT NULL and NO writes IS NULL. Other operators
                                // write nothing for this condition.
                                if (Condition[3].ToUpper().Equals("YES"))
                                {
                                    strCondition.Append(String.Format(" And {0}.{1} IS NOT NULL ", Condition[0], Condition[1]));
                                }
                                else if (Condition[3].ToUpper().Equals("NO"))
                                {
                                    strCondition.Append(String.Format(" And {0}.{1} IS NULL ", Condition[0], Condition[1]));
                                }
                                break;
                            #endregion

                            #region 查询
                            case "S":
                                // Holds the value text. The LIKE branch clears it for every field
                                // and the default branch rebuilds it, because the same decoded
                                // value is written once per use.
                                StringBuilder sbKeyValue = new StringBuilder();
                                switch (Condition[3].ToUpper())
                                {
                                    case "LIKE":
                                        // Several columns joined by '^' become one OR group over
                                        // the same pattern. Empty names left by a doubled or
                                        // trailing '^' are skipped.
                                        string[] sFieldNames = Condition[1].Split('^');
                                        strCondition.Append(" And (");
                                        for (int j = 0; j < sFieldNames.Length; j++)
                                        {
                                            if (String.IsNullOrEmpty(sFieldNames[j]))
                                                continue;
                                            if (j > 0)
                                                strCondition.Append(" OR ");
                                            strCondition.Append(String.Format(" {0}.{1} {2} ", Condition[0], sFieldNames[j], Condition[3]));
                                            bool ExistSef = false;
                                            sbKeyValue.Clear();
                                            // More than five parts means the value itself
                                            // contained underscores. They are rejoined as "/_" and
                                            // the pattern gets escape '/', so '_' matches a
                                            // literal underscore instead of any one character.
                                            // "A_Code_S_LIKE_ab_c" gives " And ( A.Code LIKE
                                            // '%ab/_c%' escape '/'  )".
                                            if (Condition.Length > 5)
                                            {
                                                for (int k = 4; k < Condition.Length; k++)
                                                {
                                                    if (k > 4)
                                                    {
                                                        sbKeyValue.Append("/_");
                                                        ExistSef = true;
                                                    }
                                                    // Each part is HTML-decoded before CStrToSqlStr, so
                                                    // entity-encoded text from the page is compared as
                                                    // its plain characters.
                                                    sbKeyValue.Append(BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(Condition[k])));
                                                }
                                            }
                                            else
                                            {
                                                sbKeyValue.Append(BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(Condition[4])));
                                            }

                                            if (ExistSef)
                                                strCondition.Append(String.Format("'%{0}%' escape '/' ", sbKeyValue));
                                            else
                                                strCondition.Append(String.Format("'%{0}%'", sbKeyValue));

                                        }
                                        strCondition.Append(" )");
                                        break;
                                    case "IN":
                                        // Items split on ',' are each decoded, passed through
                                        // CStrToSqlStr and quoted. A value containing '_' was
                                        // already split into several parts, and only part 4 is
                                        // listed.
                                        strCondition.Append(String.Format(" And {0}.{1} {2} ( ", Condition[0], Condition[1], Condition[3]));
                                        string[] sInStr = Condition[4].Split(',');
                                        for (int j = 0; j < sInStr.Length; j++)
                                        {
                                            if (j < sInStr.Length - 1)
                                            {
                                                strCondition.Append(String.Format("'{0}',", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(sInStr[j]))));
                                            }
                                            else
                                            {
                                                strCondition.Append(String.Format("'{0}'", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(sInStr[j]))));
                                            }
                                        }
                                        strCondition.Append(" )");
                                        break;
                                    case "NOT IN":
                                        strCondition.Append(String.Format(" And {0}.{1} {2} ( ", Condition[0], Condition[1], Condition[3]));
                                        string[] sInNotStr = Condition[4].Split(',');
                                        for (int j = 0; j < sInNotStr.Length; j++)
                                        {
                                            if (j < sInNotStr.Length - 1)
                                            {
                                                strCondition.Append(String.Format("'{0}',", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(sInNotStr[j]))));
                                            }
                                            else
                                            {
                                                strCondition.Append(String.Format("'{0}'", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(sInNotStr[j]))));
                                            }
                                        }
                                        strCondition.Append(" )");
                                        break;
                                    case "EQUEL":
                                        // EQUEL always writes IN, with items quoted the same way
                                        // as in the IN case.
                                        strCondition.Append(String.Format(" And {0}.{1}  IN ( ", Condition[0], Condition[1], Condition[3]));
                                        string[] sInEQl = Condition[4].Split(',');
                                        for (int j = 0; j < sInEQl.Length; j++)
                                        {
                                            if (j < sInEQl.Length - 1)
                                            {
                                                strCondition.Append(String.Format("'{0}',", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(sInEQl[j]))));
                                            }
                                            else
                                            {
                                                strCondition.Append(String.Format("'{0}'", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(sInEQl[j]))));
                                            }
                                        }
                                        strCondition.Append(" )");
                                        break;
                                    default:
                                        // Any other operator, such as "=" or "<>", compares
                                        // against one quoted value. Parts after 4 are rejoined
                                        // with a plain "_", so "A_Code_S_=_ab_c" gives " And
                                        // A.Code = 'ab_c'".
                                        strCondition.Append(String.Format(" And {0}.{1} {2} ", Condition[0], Condition[1], Condition[3]));

                                        if (Condition.Length > 5)
                                        {
                                            sbKeyValue = sbKeyValue.Clear();
                                            for (int j = 4; j < Condition.Length; j++)
                                            {
                                                if (j > 4)
                                                    sbKeyValue.Append("_");
                                                sbKeyValue.Append(BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(Condition[j])));
                                            }
                                        }
                                        else
                                        {
                                            sbKeyValue.Append(BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(Condition[4])));
                                        }
                                        strCondition.Append(String.Format("'{0}'", sbKeyValue));
                                        break;
                                }
                                break;
                            #endregion

                            #region 多态列表选择
                            case "M":
                                // M ignores the alias and column parts and always tests
                                // A.BelongSystem as a comma-separated list. The four alternatives
                                // match the value as the last item, the first item, a middle item
                                // or the whole text; for value 2 they are '%,2', '2,%', '%,2,%'
                                // and ='2'.
                                string sBelong = BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[4]);
                                strCondition.Append(" And (A.BelongSystem like '%," + sBelong + "' or "
                                + " A.BelongSystem like '" + sBelong + ",%' or "
                                + "A.BelongSystem like '%," + sBelong + ",%' or "
                                + "A.BelongSystem ='" + sBelong + "')");
                                break;
                            #endregion

                            #region 关联查询
                            case "A":
                                // The tested expression is the AncestorID column, then the row's
                                // own id converted to varchar, then '|'. With LIKE the value is
                                // wrapped as '%|value|%', matching any row whose combined text
                                // contains that id between bars, including the row with that id
                                // itself; other operators compare against the quoted value.
                                strCondition.Append(String.Format(" And {0}.AncestorID+Convert(varchar(20),{0}.{1})+'|' {2} ", Condition[0], Condition[1], Condition[3]));
                                if (Condition[3].ToUpper().Equals("LIKE"))
                                {
                                    strCondition.Append(String.Format("'%|{0}|%'", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(Condition[4]))));
                                }
                                else
                                {
                                    strCondition.Append(String.Format("'{0}'", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(Condition[4]))));
                                }
                                break;
                            #endregion

                            #region 日期比较
                            case "D":
                                strCondition.Append(String.Format(" And {0}.{1} ", Condition[0], Condition[1]));
                                // A ten-character value, such as yyyy-MM-dd, is treated as a whole
                                // day, and "<=" on it becomes "<" the next day so that times
                                // during that day are included. Values with a time, and other
                                // operators, are written as given after CStrToSqlStr.
                                if (Condition[4].Length == 10 && Condition[3].IndexOf("<=") >= 0)
                                    strCondition.Append(String.Format("<'{0}'", BelleRia.Base.PublicFuction.CNullToDate(Condition[4]).AddDays(1).ToString("yyyy-MM-dd")));
                                else
                                    strCondition.Append(String.Format("{0} '{1}'", Condition[3], BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[4])));

                                break;
                            case "D1":
                                strCondition.Append(String.Format(" And {0}.{1} ", Condition[0], Condition[1]));
                                // D1 applies the next-day rewrite only when the operator is
                                // exactly "<", whatever the value length, so "<" here includes the
                                // given day. "<=" and other operators are written unchanged.
                                if (Condition[3] == "<")
                                    strCondition.Append(String.Format("<'{0}'", BelleRia.Base.PublicFuction.CNullToDate(Condition[4]).AddDays(1).ToString("yyyy-MM-dd")));
                                else
                                    strCondition.Append(String.Format("{0} '{1}'", Condition[3], BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[4])));
                                break;
                            #endregion

                            #region 组合关系查询
                            case "+":
                                // Only LIKE is handled. It concatenates the two columns, with
                                // IsNull turning nulls into empty text, and searches for the value
                                // anywhere in the result; "A_First_+_B_Last_x_LIKE_jo" gives " And
                                // (IsNull(A.First,'')+IsNull(B.Last,'')) LIKE '%jo%'".
                                switch (Condition[6].ToUpper())
                                {
                                    case "LIKE":
                                        strCondition.Append(string.Format(" And (IsNull({0}.{1},'')+IsNull({2}.{3},'')) LIKE ",
                                            Condition[0], Condition[1], Condition[3], Condition[4]));

                                        strCondition.Append(String.Format("'%{0}%'", BelleRia.Base.PublicFuction.CStrToSqlStr(System.Web.HttpUtility.HtmlDecode(Condition[7]))));
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            #endregion

                            #region 外查查询

                            // Because '_' separates parts, subquery table and column names are
                            // written with '-' and turned back into '_' here.
                            // "A_ID_OUT_IN_1,2_UserID_User-Role_RoleID" gives " And A.ID IN(Select
                            // UserID From User_Role Where RoleID IN (1,2)) ".
                            case "OUT":
                                switch (Condition[3].ToUpper())
                                {
                                    #region 外查-IN
                                    case "IN":
                                        strCondition.Append(String.Format(" And {0}.{1} {2}(", Condition[0], Condition[1], Condition[3]));

                                        if (Condition.Length == 8)
                                        {
                                            // Ids go through CStrToInt64 before being joined with
                                            // commas.
                                            strCondition.Append(String.Format("Select {0} From {1} Where {2} {3} (", Condition[5].Replace("-", "_"), Condition[6].Replace("-", "_"), Condition[7].Replace("-", "_"), Condition[3]));
                                            string[] OutIn = Condition[4].Split(',');
                                            for (int j = 0; j < OutIn.Length; j++)
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(OutIn[j]).ToString());
                                                if (j < OutIn.Length - 1)
                                                {
                                                    strCondition.Append(",");
                                                }
                                            }
                                            strCondition.Append(")");
                                        }
                                        else if (Condition.Length == 10)
                                        {
                                            strCondition.Append(String.Format("Select {0} From {1} Where {2} {3} (", Condition[5].Replace("-", "_"), Condition[6].Replace("-", "_"), Condition[7].Replace("-", "_"), Condition[3]));
                                            string[] OutIn = Condition[4].Split(',');
                                            for (int j = 0; j < OutIn.Length; j++)
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(OutIn[j]).ToString());
                                                if (j < OutIn.Length - 1)
                                                {
                                                    strCondition.Append(",");
                                                }
                                            }
                                            strCondition.Append(")");
                                            // Ten parts add one equality on the subquery: column
                                            // part 8 against quoted part 9. A '-' in that value
                                            // also becomes '_'.
                                            strCondition.Append(String.Format(" And {0}='{1}' ", Condition[8].Replace("-", "_"), BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[9].Replace("-", "_"))));
                                        }
                                        else if (Condition.Length == 12)
                                        {
                                            strCondition.Append(String.Format("Select {0} From {1} Where {2} {3} ( ", Condition[5].Replace("-", "_"), Condition[6].Replace("-", "_"), Condition[7].Replace("-", "_"), Condition[3].Replace("-", "_")));
                                            string[] OutIn = Condition[4].Split(',');
                                            for (int j = 0; j < OutIn.Length; j++)
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(OutIn[j]).ToString());
                                                if (j < OutIn.Length - 1)
                                                {
                                                    strCondition.Append(",");
                                                }
                                            }
                                            strCondition.Append(")");
                                            // Twelve parts add two such equalities, from parts 8
                                            // and 9 and from parts 10 and 11.
                                            strCondition.Append(String.Format(" And {0}='{1}' ", Condition[8].Replace("-", "_"), BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[9].Replace("-", "_"))));
                                            strCondition.Append(String.Format(" And {0}='{1}' ", Condition[10].Replace("-", "_"), BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[11].Replace("-", "_"))));
                                        }
                                        else
                                        {
                                            // Any other part count writes the ids straight into
                                            // the outer IN list with no subquery, and parts after
                                            // 4 are not read.
                                            string[] OutIn = Condition[4].Split(',');
                                            for (int j = 0; j < OutIn.Length; j++)
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(OutIn[j]));
                                                if (j < OutIn.Length - 1)
                                                {
                                                    strCondition.Append(",");
                                                }
                                            }
                                        }
                                        strCondition.Append(") ");
                                        break;
                                    #endregion

                                    #region 外查-NOT IN
                                    case "NOT IN":
                                        // Mirrors the IN case with NOT IN, using the same part
                                        // counts and subquery layout.
                                        strCondition.Append(String.Format(" And {0}.{1} {2}(", Condition[0], Condition[1], Condition[3]));

                                        if (Condition.Length == 8)
                                        {
                                            strCondition.Append(String.Format("Select {0} From {1} Where {2} {3} (", Condition[5].Replace("-", "_"), Condition[6].Replace("-", "_"), Condition[7].Replace("-", "_"), Condition[3]));
                                            string[] OutIn = Condition[4].Split(',');
                                            for (int j = 0; j < OutIn.Length; j++)
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(OutIn[j]));
                                                if (j < OutIn.Length - 1)
                                                {
                                                    strCondition.Append(",");
                                                }
                                            }
                                            strCondition.Append(")");
                                        }
                                        else if (Condition.Length == 10)
                                        {

                                            strCondition.Append(String.Format("Select {0} From {1} Where {2} {3} (", Condition[5].Replace("-", "_"), Condition[6].Replace("-", "_"), Condition[7].Replace("-", "_"), Condition[3]));
                                            string[] OutIn = Condition[4].Split(',');
                                            for (int j = 0; j < OutIn.Length; j++)
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(OutIn[j]));
                                                if (j < OutIn.Length - 1)
                                                {
                                                    strCondition.Append(",");
                                                }
                                            }
                                            strCondition.Append(")");
                                            strCondition.Append(String.Format(" And {0}='{1}' ", Condition[8].Replace("-", "_"), BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[9].Replace("-", "_"))));
                                        }
                                        else if (Condition.Length == 12)
                                        {
                                            strCondition.Append(String.Format("Select {0} From {1} Where {2} {3} (", Condition[5].Replace("-", "_"), Condition[6].Replace("-", "_"), Condition[7].Replace("-", "_"), Condition[3]));
                                            string[] OutIn = Condition[4].Split(',');
                                            for (int j = 0; j < OutIn.Length; j++)
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(OutIn[j]));
                                                if (j < OutIn.Length - 1)
                                                {
                                                    strCondition.Append(",");
                                                }
                                            }
                                            strCondition.Append(")");
                                            strCondition.Append(String.Format(" And {0}='{1}' ", Condition[8].Replace("-", "_"), BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[9].Replace("-", "_"))));
                                            strCondition.Append(String.Format(" And {0}='{1}' ", Condition[10].Replace("-", "_"), BelleRia.Base.PublicFuction.CStrToSqlStr(Condition[11].Replace("-", "_"))));
                                        }
                                        else
                                        {
                                            string[] OutIn = Condition[4].Split(',');
                                            for (int j = 0; j < OutIn.Length; j++)
                                            {
                                                strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(OutIn[j]));
                                                if (j < OutIn.Length - 1)
                                                {
                                                    strCondition.Append(",");
                                                }
                                            }
                                        }
                                        strCondition.Append(") ");
                                        break;
                                    #endregion

                                    #region 外查-默认
                                    default:
                                        strCondition.Append(String.Format(" And {0}.{1} {2} ", Condition[0], Condition[1], Condition[3]));
                                        strCondition.Append(BelleRia.Base.PublicFuction.CStrToInt64(Condition[4]));
                                        break;
                                        #endregion
                                }
                                break;
                            #endregion
                        }

                    }
                }
            }
            return strCondition.ToString();
        }

        /// <summary>
        /// 数据条件字符串组合
        /// </summary>
        /// <param name="Condition">查询条件的值</param>
        public static string FormatCondition(string Condition)
        {
            // A null or empty string returns an empty string without parsing.
            if (Condition == null || Condition.Equals(""))
            {
                return "";
            }
            else
            {
                // Drops the last character unconditionally, so the input is expected to end with a
                // '§'; "A_ID_I_=_5§" becomes "A_ID_I_=_5". Input without that trailing separator
                // loses its final real character.
                Condition = Condition.Substring(0, Condition.Length - 1);
                string[] AndString = Condition.Split('§');
                return FormatCondition(AndString);
            }
        }
        #endregion

        #region 参数处理

        /// <summary>
        /// 根据字符串，从键值对中取出想要的参数
        /// </summary>
        public string GetParaValueByName(string param, string Name)
        {
            // Parses "key=value" pairs joined by '§' the same way as ParamToSql and returns the
            // value whose key equals Name, compared case-sensitively. A missing key returns an
            // empty string, a repeated key gives its last value, and a null param throws.
            string v = "";
            Hashtable h = new Hashtable();
            if (param.Length > 0)
            {
                if (param.IndexOf("§") != -1)
                {
                    foreach (string s in param.Split('§'))
                    {
                        string[] kv = s.Split('=');
                        if (kv.Length > 1)
                        {
                            h[kv[0]] = kv[1];
                        }
                    }
                }
                else
                {
                    string[] kv = param.Split('=');
                    if (kv.Length > 1)
                    {
                        h[kv[0]] = kv[1];
                    }
                }
            }
            foreach (DictionaryEntry d in h)
            {
                string key = d.Key.ToString();

                if (key == Name)
                {
                    v = d.Value.ToString();
                    break;
                }
            }
            return v;
        }
        /// <summary>
        /// 从过滤条件里拿到原始值     
        /// </summary>
        public static string GetConditionValueByName(string param, string Name)
        {
            // Reads the filter text that FormatCondition takes. For each condition with more than
            // four '_' parts, the key is everything before the last '_' and the value is part 4;
            // "A_Name_S_=_Bob" stores key "A_Name_S_=" with value "Bob", so Name must include the
            // type and operator parts. No trailing character is removed, and a trailing empty part
            // is ignored.
            string v = "";
            Hashtable h = new Hashtable();
            if (param.Length > 0)
            {
                if (param.IndexOf("§") != -1)
                {
                    string[] s1 = param.Split('§');
                    for (int j = 0; j < s1.Length; j++)
                    {
                        string[] kv = s1[j].Split('_');
                        if (kv.Length > 4)
                        {
                            h[s1[j].Substring(0, s1[j].LastIndexOf("_"))] = kv[4];
                        }
                    }
                }
                else
                {
                    string[] kv = param.Split('_');
                    if (kv.Length > 4)
                    {
                        h[param.Substring(0, param.LastIndexOf("_"))] = kv[4];
                    }
                }
            }
            foreach (DictionaryEntry d in h)
            {
                string key = d.Key.ToString();

                if (key == Name)
                {
                    v = d.Value.ToString();
                    break;
                }
            }
            return v;
        }
        #endregion

        /// <summary>
        /// 生成选择框的html， valNames 为子目录选项值1:子目录名称1,值2:子目录名称2  SelectValue为当前选中的值 
        /// </summary>
        /// <param name="ValNames">子目录选项值1:子目录名称1,值2:子目录名称2</param>
        /// <param name="SelectValue">当前选中项值</param>
        public static string GetSelectHtml(string FieldName, string ValNames, string SelectValue)
        {
            // Produces the same markup with no onchange attribute.
            return GetSelectHtml(FieldName, ValNames, SelectValue, "");
        }

        /// <summary>
        /// 生成选择框的html， valNames 为子目录选项值1:子目录名称1,值2:子目录名称2  SelectValue为当前选中的值 
        /// </summary>
        public static string GetSelectHtml(string FieldName, string ValNames, string SelectValue, string OnChange)
        {
            // Builds a select element whose id is "slt" plus FieldName and whose name is FieldName
            // up to its first '_'. ValNames holds "value:text" items joined by ',', and each item
            // must contain ':' or reading index 1 goes out of range. FieldName "State_1", ValNames
            // "1:Yes,0:No" and SelectValue "0" give name 'State' with the No option selected.
            StringBuilder sb = new StringBuilder();
            string conattr = OnChange == "" ? "" : " onchange='" + OnChange + "' ";

            sb.Append(String.Format("<select id='slt{0}' style=\"margin-bottom:3px;\"  name='{1}' {2} >", FieldName, FieldName.Split('_')[0], conattr));
            string[] arrs = ValNames.Split(',');
            foreach (string arr in arrs)
            {
                // The match is an exact, case-sensitive comparison of the item's value with
                // SelectValue. With no match, no option carries selected, so the browser shows the
                // first one.
                string selstr = arr.Split(':')[0] == SelectValue ? " selected='selected' " : "";
                sb.Append(String.Format("   <option value='{0}' {1}>{2}</option>", arr.Split(':')[0], selstr, arr.Split(':')[1]));
            }
            sb.Append(@"</select>");
            return sb.ToString();
        }
    }
}
