/*
 * Collects helpers for a web application: null- and DBNull-tolerant conversions between strings,
 * database values, numbers and dates, SQL and LIKE escaping, comma-list building, alert scripts
 * written to the current HTTP response, string scrambling with DES/AES wrappers, Chinese numeral
 * and upper-case money text, and business-code generation. DateTime.MaxValue and MinValue act as
 * shared "no date" markers across the date helpers. Money and numeral text flows from ToMoneyCN to
 * ConvertToBig, which runs CheckDigit, ExtractSign and ConvertNumber; ConvertNumber calls
 * ConvertIntegral and ConvertFractional over the read-only digit arrays. The GetRoleCode family
 * reads System_CodeRole rows, fills date tokens into prefix and postfix, and pads a sequence
 * number.
 */
using System;
using System.Collections.Generic;

namespace BelleRia.Base
{
    /// <summary>
    /// 公共函数定义
    /// </summary>
    public partial class PublicFuction
    {
        /// <summary>
        /// Encrypt and Decrypt use the ASCII bytes of KEY_64 as the DES key and the ASCII bytes of
        /// IV_64 as the IV. DES requires each of them to be exactly 8 bytes.
        /// </summary>
        private const string KEY_64 = "ChangeMe";
        private const string IV_64 = "ChangeMe";
        /// <summary>
        /// Key handed to AES.Encrypt in GetUserEncryptID and to AES.Decrypt in GetUserDecryptID.
        /// Both directions must use the same value, so changing it affects every encrypted ID
        /// already handed out.
        /// </summary>
        private const string UserIDSecretKey = "CHANGE_ME_USERID_SECRET_KEY_0032";

        /// <summary>
        /// Indexed by digit value (character minus '0') in general mode by ConvertIntegral and
        /// ConvertFractional, so index 0 is 零 and index 9 is 九.
        /// </summary>
        private readonly char[] chnGenText = new char[] { '零', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
        /// <summary>
        /// Indexes 0 to 2 (十, 百, 千) are chosen by position mod 4 minus 1. Index 3 (万) is used at
        /// positions 4 and 12, and index 4 (亿) at position 8.
        /// </summary>
        private readonly char[] chnGenDigit = new char[] { '十', '百', '千', '万', '亿' };
        /// <summary>
        /// Money-mode counterpart of chnGenText, indexed the same way by digit value.
        /// </summary>
        private readonly char[] chnRMBText = new char[] { '零', '壹', '贰', '叁', '肆', '伍', '陆', '柒', '捌', '玖' };
        /// <summary>
        /// Money-mode counterpart of chnGenDigit with the same index layout, so ConvertIntegral can
        /// switch tables without changing its arithmetic.
        /// </summary>
        private readonly char[] chnRMBDigit = new char[] { '拾', '佰', '仟', '万', '亿' };
        /// <summary>
        /// Index 0 (角) labels the first fraction digit and index 1 (分) the second.
        /// </summary>
        private readonly char[] chnRMBUnit = new char[] { '角', '分' };

        /// <summary>
        /// 从字符串数组里面删除某个数值
        /// </summary>
        /// <param name="arr">数组，可以为空</param>
        /// <param name="key">要删除的字符串</param>
        /// <returns></returns>
        public static string DeleteString(string[] arr, string key)
        {
            // Builds the kept items in a new list and leaves the input array unchanged. The !=
            // comparison is ordinal and case-sensitive, and every equal entry is dropped, not only
            // the first. Example: {"1","2","1"} with key "1" keeps {"2"}.
            List<string> list = new List<string>();
            foreach (string var in arr)
            {
                if (var != key)
                {
                    list.Add(var);
                }
            }
            // When every entry matched key, or arr was empty, the result is the empty string
            // rather than a lone separator.
            if (list.Count == 0)
            {
                return "";
            }
            // Each kept item is written with a trailing comma, and the last comma is cut below, so
            // {"a","b"} becomes "a,b".
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                sb.Append(list[i] + ",");
            }
            string value = sb.ToString();
            // Because list is non-empty at this point, the joined text always ends in a comma, so
            // this check always holds and exactly one character is removed.
            if (value.Substring(value.Length - 1, 1).Equals(","))
            {
                value = value.Remove(value.Length - 1, 1);
            }
            return value;

        }

        /// <summary>
        /// 向字符串数组里面增加不存在的字符串
        /// </summary>
        /// <param name="arr">数组，可以为空</param>
        /// <param name="key">要增加的字符串</param>
        /// <returns>逗号分隔的字符串</returns>
        public static string AddString(string[] arr, string key)
        {
            // Entries equal to "" are skipped, so splitting an empty comma string (which gives
            // {""}) does not produce a leading comma. Example: {"a","","b"} plus "c" gives
            // "a,b,c".
            List<string> list = new List<string>();

			foreach (string var in arr)
			{
				if (!var.Equals("")){
					list.Add(var);
				}
			}

            // key is appended after the surviving entries exactly as given; the empty-entry filter
            // above is not applied to it.
            list.Add(key);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                sb.Append(list[i] + ",");
            }
            string value = sb.ToString();
            // list always holds at least key, so the built text ends in a comma and this step
            // removes it.
            if (value.Substring(value.Length - 1, 1).Equals(","))
            {
                value = value.Remove(value.Length - 1, 1);
            }
            return value;

        }
              
        /// <summary>
        /// 查找字符串数组指定元素的索引(使用二分法，大小写不敏感)
        /// </summary>
        /// <param name="keys">要被查找的数组</param>
        /// <param name="key">要查找的元素</param>
        /// <returns>找到元素返回索引，未找到元素则返回-1</returns>
        public static int fastSearch(string[] keys, string key)
        {
            // Passes up_low = false, which selects the lower-cased comparisons in the overload
            // below.
            return fastSearch(keys, key, false);
        }

        /// <summary>
        /// 查找字符串数组指定元素的索引(使用二分法)
        /// </summary>
        /// <param name="keys">要被查找的数组</param>
        /// <param name="key">要查找的元素</param>
        /// <param name="up_low">是否大小写敏感</param>
        /// <returns>找到元素返回索引，未找到元素则返回-1</returns>
        public static int fastSearch(string[] keys, string key, bool up_low)
        {
            // Binary search over keys[low..high]. keys must already be sorted ascending under the
            // same ordering used below (String.CompareTo, applied to lower-cased text when up_low
            // is false); otherwise a present key can be missed. An empty array gives high = -1, so
            // the loop never runs and -1 is returned.
            int low, high, mid;

            low = 0;
            high = keys.Length - 1;

            mid = (low + high) / 2;

            while (low <= high)
            {
                // && binds tighter than ||, so this reads (exact match && up_low) || (lower-case
                // match && !up_low), and up_low picks which test is active. Example: keys
                // {"a","c","e"} and key "e". mid 1 ("c") sorts before "e", so low becomes 2; mid 2
                // then matches and 2 is returned.
                if (keys[mid].Equals(key) && up_low || keys[mid].ToLower().Equals(key.ToLower()) && !up_low)
                {
                    return mid;
                }
                // A middle element that sorts after key discards the upper half. Otherwise the
                // lower half, including mid, is discarded.
                if (keys[mid].CompareTo(key) > 0 && up_low || keys[mid].ToLower().CompareTo(key.ToLower()) > 0 && !up_low)
                {
                    high = mid - 1;
                }
                else
                {
                    low = mid + 1;
                }
                mid = (low + high) / 2;
            }
            return -1;
        }

        #region 类型转换函数
        /// <summary>
        /// 将字符型转换成Object类型
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static object CStrToObj(string strValue)
        {
            // Whitespace-only text becomes DBNull.Value for database parameters. Other text is
            // returned as the original, untrimmed string. A null argument throws at Trim.
            if (strValue.Trim() == "")
                return DBNull.Value;
            else
                return strValue;
        }
        /// <summary>
        /// 将字符型转换成Byte类型
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static Byte CStrToByte(string strValue)
        {
            // The CStrTo* number parsers share one rule: blank text gives 0, and anything else
            // goes to the type's Parse. Parse throws FormatException or OverflowException on bad
            // or out-of-range text; for Byte that means anything outside 0 to 255.
            if (strValue.Trim() == "")
                return 0;
            else
                return Byte.Parse(strValue);
        }
        public static short CStrToSnt(string strValue)
        {
            if (strValue.Trim() == "")
                return 0;
            else
                return Int16.Parse(strValue);
        }
        /// <summary>
        /// 将字符型转换成Int类型
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static int CStrToInt(string strValue)
        {
            if (strValue.Trim() == "")
                return 0;
            else
                return Int32.Parse(strValue);
        }

        public static Int64 CStrToInt64(string strValue)
        {
            if (strValue.Trim() == "")
                return 0;
            else
                return Int64.Parse(strValue);
        }
        /// <summary>
        /// 将字符型转换成Decimal类型
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static decimal CStrToDec(string strValue)
        {
            if (strValue.Trim() == "")
                return 0;
            else
                return decimal.Parse(strValue);
        }

        /// <summary>
        /// Unlike CStrToDec this returns text. The format "0.##########" keeps at most ten fraction
        /// digits and drops trailing zeros, so "1.500" gives "1.5" and "2.00" gives "2". Blank
        /// input gives "0".
        /// </summary>
        public static string CStrToDecNew(string strValue)
        {
            if (strValue.Trim() == "")
                return "0";
            else
                return decimal.Parse(strValue).ToString("0.##########");
        }


        /// <summary>
        /// 将字符型转换成DateTime类型
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static DateTime CStrToDate(string strValue)
        {
            // Blank text maps to DateTime.MaxValue, the "no date" marker that CDateToObj turns
            // back into DBNull and CCToEmpty shows as an empty string.
            if (strValue.Trim() == "")
                return DateTime.MaxValue;
            else
                return DateTime.Parse(strValue);
        }
        /// <summary>
        /// 将Object类型转换成字符型
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CNullToStr(object objValue)
        {
            // null and DBNull both yield "". Any other value goes through Convert.ToString under
            // the current culture.
            if (objValue != null && !Convert.IsDBNull(objValue))
                return Convert.ToString(objValue);
            else
                return "";
        }

        /// <summary>
        /// 将Object类型转换成字符型
        /// </summary>
        /// <param name="objValue"></param>
        /// <param name="defaultValue">默认字符串</param>
        /// <returns></returns>
        public static string CNullToStr(object objValue, string defaultValue)
        {
            // Uses the same null/DBNull test as the one-argument overload, but the caller chooses
            // the fallback text.
            if (objValue != null && !Convert.IsDBNull(objValue))
            {
                return Convert.ToString(objValue);
            }
            else
                return defaultValue;
        }

        /// <summary>
        /// 将Object类型转换成Int类型
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static int CNullToInt(object objValue)
        {
            // Conversion failures (non-numeric text, overflow, unsupported types) are swallowed
            // and give 0, the same as null or DBNull. Convert.ToInt32 rounds fractional numbers to
            // the nearest even integer, so 2.5 gives 2 and 3.5 gives 4. The string "2.5", however,
            // fails to parse and gives 0.
            try
            {
                if (objValue != null && !Convert.IsDBNull(objValue))
                    return Convert.ToInt32(objValue);
            }
            catch
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Int64 counterpart of CNullToInt with the same 0 fallback. FormatIN relies on it to turn
        /// each list item into a number.
        /// </summary>
        public static Int64 CNullToInt64(object objValue)
        {
            try
            {
                if (objValue != null && !Convert.IsDBNull(objValue))
                    return Convert.ToInt64(objValue);
            }
            catch
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// 将Object类型转换成Int类型
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static short CNullToSnt(object objValue)
        {
            // Unlike CNullToInt there is no try/catch here, so unparsable or out-of-range values
            // throw instead of returning 0.
            if (objValue != null && !Convert.IsDBNull(objValue))
                return Convert.ToInt16(objValue);
            else
                return 0;
        }

        /// <summary>
        /// 将Object类型转换成Byte类型
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static byte CNullToByte(object objValue)
        {
            // Failures are swallowed, so a value such as 300, which is outside the byte range,
            // gives 0 rather than an exception.
            try
            {
                if (objValue != null && !Convert.IsDBNull(objValue))
                    return Convert.ToByte(objValue);
            }
            catch { }
            return 0;

        }
        /// <summary>
        /// 将Object类型转换成Decimal类型
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static decimal CNullToDec(object objValue)
        {
            // Any conversion failure falls through to the final return, so bad text gives 0, the
            // same as null or DBNull.
            try
            {
                if (objValue != null && !Convert.IsDBNull(objValue))
                    return Convert.ToDecimal(objValue);

            }
            catch { }
            return 0;
        }

        /// <summary>
        /// 将Object类型转换成"月-日 时:分"格式的字符串，无效日期返回空
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string CDateToEmpty(object obj)
        {
            // obj must not be null, because ToString is called on it first. The result is empty
            // both when CNullToDate reports a missing value (MaxValue) and when parsing failed
            // (MinValue).
            if (obj.ToString().Length == 0)
                return "";
            else
            {
                DateTime date = CNullToDate(obj);
                if (date == DateTime.MaxValue || date == DateTime.MinValue)
                {
                    return "";
                }
                else
                {
                    // Year and seconds are dropped; only month, day, hour and minute are shown.
                    return date.ToString("MM-dd HH:mm");
                }
            }
        }


        /// <summary>
        /// 将Object类型转换成Date类型
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static DateTime CNullToDate(object objValue)
        {
            // Two markers tell the outcomes apart: null or DBNull yields DateTime.MaxValue, while
            // text that will not convert yields DateTime.MinValue.
            try
            {
                // 年 and 月 become dashes and 日 is removed, so a date written as Y年M月D日 reaches
                // Convert.ToDateTime as Y-M-D.
                if (objValue != null && !Convert.IsDBNull(objValue))
                    return Convert.ToDateTime(objValue.ToString().Replace("年", "-").Replace("月", "-").Replace("日", ""));
            }
            catch
            {
                return System.DateTime.MinValue;
            }
            return DateTime.MaxValue;
        }
        /// <summary>
        /// 将Object类型转换成Date类型字符串
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CNullToDateString(object objValue)
        {
            // There is no catch here, so a non-null value that Convert.ToDateTime cannot handle
            // throws. Only the two marker dates are turned into "".
            if (objValue != null && !Convert.IsDBNull(objValue))
            {
                if (Convert.ToDateTime(objValue) == DateTime.MaxValue || Convert.ToDateTime(objValue) == DateTime.MinValue)
                    return "";
                else
                    return Convert.ToDateTime(objValue).ToString("yyyy-MM-dd");
            }
            else
                return "";
        }

        /// <summary>
        /// 将字符串中空转换成空格
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CCToEmpty(string objValue)
        {
            // Undoes two HTML renderings: each "&nbsp;" becomes a space and each lowercase "<br>"
            // becomes a newline. null gives "".
            if (objValue == null)
                return "";
            else
                return objValue.Replace("&nbsp;", " ").Replace("<br>", "\n");
        }
        /// <summary>
        /// 将数字中0转换成空
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CCToEmpty(int objValue)
        {
            // Zero is shown as an empty cell; any other int uses its default ToString.
            if (objValue == 0)
                return "";
            else
                return objValue.ToString();
        }
        /// <summary>
        /// 将数字中0转换成空
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CCToEmpty(byte objValue)
        {
            if (objValue == 0)
                return "";
            else
                return objValue.ToString();
        }

        /// <summary>
        /// 将数字中0转换成空
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CCToEmpty(decimal objValue)
        {
            // The comparison is by value, so 0.00m also counts as zero and gives "".
            if (objValue == 0)
                return "";
            else
                return objValue.ToString();
        }

        /// <summary>
        /// 将Date类型转换成空
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CCToEmpty(DateTime objValue)
        {
            // Both marker dates give "". Other dates use ToShortDateString, whose pattern follows
            // the current culture.
            if (objValue == DateTime.MaxValue || objValue == DateTime.MinValue)
                return "";
            else
                return objValue.ToShortDateString();
        }

        /// <summary>
        /// 将Date类型转换成DBNULL
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static object CDateToObj(DateTime objValue)
        {
            // Only MaxValue, the blank-text marker from CStrToDate, becomes DBNull. MinValue is
            // passed through as a real date.
            if (objValue == DateTime.MaxValue)
                return DBNull.Value;
            else
                return objValue;
        }

        /// <summary>
        /// 将字符串转换成日期
        /// </summary>
        /// <param name="strD"></param>
        /// <param name="strH"></param>
        /// <param name="strM"></param>
        /// <returns></returns>
        public static DateTime CFormatStrToDate(string strD, string strH, string strM)
        {
            try
            {
                // An empty date part yields MaxValue without parsing. A missing hour defaults to
                // "0" and a missing minute to "00", so strH "9" with strM "" parses strD + "
                // 9:00". A parse failure, or any null argument, is caught and gives MinValue.
                return strD.Equals("") ? DateTime.MaxValue : DateTime.Parse(strD + " " + (strH.Equals("") ? "0" : strH) + ":" + (strM.Equals("") ? "00" : strM));
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// 将Date类型转换成String
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CDateToStr(Object objValue)
        {
            try
            {
                // Returns "" for null, DBNull, values that fail conversion, the two marker dates,
                // and any date in year 9999, 1 or 1900. The year checks also cover dates in those
                // years that are not exactly the marker values.
                if (objValue!=null && !Convert.IsDBNull(objValue))
                {
                    DateTime obj = Convert.ToDateTime(objValue);
                    if (obj == System.DateTime.MaxValue || obj == System.DateTime.MinValue) return "";
                    if (obj.Year == 9999) return "";
                    if (obj.Year == 1) return "";
                    if (obj.Year == 1900) return "";
                    // Only the date part is kept, in yyyy-MM-dd form.
                    return obj.ToString("yyyy-MM-dd");
                }
            }
            catch { }
			return "";
        }

        /// <summary>
        /// 获得过滤非法字符后的字符串
        /// </summary>
        /// <param name="message">要过滤的字符串</param>
        /// <returns></returns>
        public static string GetReplacedMessage(string message)
        {
            // Only the two-character \r\n pair is removed as a unit; a lone \r or \n stays.
            // Commas, double quotes, single quotes and backslashes are removed wherever they
            // occur.
            return message.Replace("\r\n", "").Replace(",", "").Replace("\"", "").Replace("'", "").Replace("\\", "");
        }

        /// <summary>
        /// 去掉XML特殊字符
        /// </summary>
        /// <param name="str">要过滤的字符串</param>
        /// <returns></returns>
        public static string ReplaceXmlSpecialChar(string str)
        {
			// Only the vertical tab is changed, into a space; that control character is not
			// allowed in XML 1.0 text.
			return str.Replace("\v", " ");
        }

        /// <summary>
        /// Returns a string, although it shares its name with the DateTime-returning CNullToDate.
        /// It applies the same empty-date filtering as CDateToStr but uses a caller-supplied
        /// format.
        /// </summary>
        public static string CNullToDate(object objValue, string Format)
        {
            try
            {
                if (objValue != null && !Convert.IsDBNull(objValue))
                {
                    DateTime obj = Convert.ToDateTime(objValue);
                    if (obj == System.DateTime.MaxValue || obj == System.DateTime.MinValue) return "";
                    if (obj.Year == 9999) return "";
                    if (obj.Year == 1) return "";
                    if (obj.Year == 1900) return "";
                    return obj.ToString(Format);
                }
            }
            catch { }
            return "";
        }
        #endregion

        #region 日期转换
        /// <summary>
        /// 过滤日期,防止数据库报错
        /// </summary>
        /// <param name="datatime"></param>
        /// <returns></returns>
        public static object FilterDateTime(string datatime)
        {
            try
            {
                // Only years strictly between 1900 and 9999 pass as a DateTime; dates in the edge
                // years or beyond them become DBNull. A null string converts to DateTime.MinValue
                // (year 1), so it also gives DBNull.
                if (Convert.ToDateTime(datatime).Year > 1900 && Convert.ToDateTime(datatime).Year < 9999)
                {
					return Convert.ToDateTime(datatime);
                }
                return System.DBNull.Value;
            }
            catch
            {
                // Text that is not a date gives "" rather than DBNull, so callers can receive a
                // DateTime, DBNull or an empty string.
                return "";
            }   

        }
        /// <summary>
        /// 字符串转可空日期类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static DateTime? CStrToNullableDate(string str)
        {
            // Only null or "" gives null. Other text goes through CNullToDate, so unparsable text
            // comes back as DateTime.MinValue rather than null.
            if (String.IsNullOrEmpty(str))
            {
                return null;
            }
            else
                return CNullToDate(str);
        }
        #endregion

        #region Int转换
        /// <summary>
        /// 字符串转可空整数类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int? CStrToNullableInt(string str)
        {
            // null or "" gives null. Any other text goes through CNullToInt, so non-numeric text
            // becomes 0, not null.
            if (String.IsNullOrEmpty(str))
            {
                return null;
            }
            else
                return CNullToInt(str);
        }
       #endregion

        #region Decimal转换
        /// <summary>
        /// 字符串转可空Decimal类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static decimal? CStrToNullableDec(string str)
        {
            // Same pattern as CStrToNullableInt: non-numeric text becomes 0 through CNullToDec.
            if (String.IsNullOrEmpty(str))
            {
                return null;
            }
            else
                return CNullToDec(str);
        }
        #endregion

        /// <summary>
        /// 将object类型转换成String
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string CObjToStr(object objValue)
        {
			// DBNull.Value is a singleton, so the reference comparison is enough to detect it.
			if (objValue != null && objValue != DBNull.Value)
				return Convert.ToString(objValue);
            else
                return string.Empty;
        }

        public static bool CheckString(string strValue)
        {
            if (strValue.IndexOf("%") > 0 || strValue.IndexOf("'") > 0 || strValue.IndexOf("?") > 0)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// 检查某一个Session是否过期
        /// </summary>
        /// <param name="objSession"></param>
        public static bool CheckSession(Object objSession)
        {
            // Needs a live request, because HttpContext.Current is null outside one. A null value,
            // or one whose ToString is empty, counts as expired, and the browser is sent to
            // timeout.htm under the application path. Response.Redirect(url) also ends the
            // response, so code after a false return may not run.
            System.Web.HttpContext self = System.Web.HttpContext.Current;
            if (objSession == null || objSession.ToString() == "")
            {
                self.Response.Redirect(self.Request.ApplicationPath + "/timeout.htm");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 弹出Alert消息(在打开页面中)
        /// </summary>
        /// <param name="str"></param>
          public static void PopMsg(string str)
          {
              // The message is placed inside a double-quoted JavaScript string. Backslashes are
              // doubled first, so the backslashes added for quotes are not doubled again. Quotes
              // are then escaped, and line breaks are dropped because a string literal cannot span
              // lines. Example: He said "hi" becomes alert("He said \"hi\"").
              System.Web.HttpContext.Current.Response.Write(@"<script type=""text/javascript"" >alert(""" + str.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "").Replace("\r", "").Replace("\n", "") + @""");</script>");
          }

        /// <summary>
        /// 弹出Alert消息(在打开页面中)
        /// </summary>
        /// <param name="code"></param>
          public static void PopMsg(ReturnCode code)
          {
              // Shows code.ToString() through the string overload, so the same escaping applies.
              PopMsg(code.ToString());
          }

        /// <summary>
        ///  弹出Alert消息（在打开页面中, 弹出后跳转页面）
        /// </summary>
        /// <param name="str"></param>
        /// <param name="redirectUrl"></param>
        public static void PopMsg(string str, string redirectUrl)
        {
            // Uses the same escaping as the one-argument overload. After the alert is dismissed,
            // the script sets window.location.href to redirectUrl, which is inserted as given.
            System.Web.HttpContext.Current.Response.Write(@"<script type=""text/javascript"" >alert(""" + str.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r\n", "").Replace("\r", "").Replace("\n", "") + @""");window.location.href=""" + redirectUrl + @"""</script>");
        }
        #region 将数字转换成中文
        /// <summary>
        /// 将数字直接转换成大写
        /// </summary>
        /// <param name="decNum"></param>
        /// <returns></returns>
        public string ToMoneyCNOld(decimal decNum)
        {
            // Zero short-circuits to 零元整 before any rounding.
            if (decNum == 0)
                return "零元整";
            // Rounds to two places (Math.Round on a decimal rounds half to even) so that at most
            // two fraction digits reach the 角/分 units. The split on '.' then separates the integer
            // text from the fraction text.
            decNum = System.Math.Round(decNum, 2);
            string[] numastrArr = decNum.ToString().Split('.');
            string integerNumStr = string.Empty;
            string decimalNumStr = string.Empty;
            if (numastrArr.Length > 1)
            {
                decimalNumStr = numastrArr[1];
            }
            integerNumStr = numastrArr[0];
            string sResult = string.Empty;
            sResult = ConvertToBigYuan(integerNumStr, 0);				//处理整数部分
            // With no fraction part, 整 is appended. With one, its digits are converted with the
            // 角/分 units and no 整 is added.
            if (decimalNumStr != string.Empty)
                sResult += ConvertToBigYuan(decimalNumStr, 1);			//处理小数部分
            else
                sResult += "整";
            return sResult;
        }

        /// <summary>
        /// 将数字字符串逐位转换成大写并加上单位
        /// </summary>
        /// <param name="String3">数字字符串</param>
        /// <param name="type">0:整数部分(元拾佰仟万)，其它:小数部分(分角)</param>
        /// <returns></returns>
        public string ConvertToBigYuan(string String3, int type)
        {
            string numText = "零壹贰叁肆伍陆柒捌玖";
            string integerUnits = "元拾佰仟万";
            string decimalUnits = "分角";
            int length = String3.Length;
            string units = string.Empty;
            if (type == 0)
                units = integerUnits;
            else
                units = decimalUnits;
            string result = string.Empty;
            // Walks the digits from right to left, choosing each unit by the digit's distance from
            // the right end, so the last digit gets 元 (or 分 for fractions). Example "105" with
            // type 0 builds 伍元, then 零拾, then 壹佰, giving 壹佰零拾伍元; zeros are not collapsed. Example
            // "05" with type 1 gives 零角伍分.
            for (int i = length - 1; i >= 0; i--)
            {
                string digit = String3.Substring(i, 1);
                // units holds five integer units and two fraction units, so integer strings may
                // have at most five digits and fraction strings at most two. Longer input makes
                // Substring throw ArgumentOutOfRangeException.
                string unit = units.Substring(length - i - 1, 1);
                string text = numText.Substring(int.Parse(digit), 1);
                result = text + unit + result;
            }
            return result;
        }

        /// <summary>
        /// 获取Session中保存的用户ID
        /// </summary>
        /// <param name="SessionStr">Session键名</param>
        /// <returns></returns>
        public static string GetSessionUserID(string SessionStr)
        {
            // Reads the session value under the given key, and a missing entry gives string.Empty.
            // This requires a request with session state enabled.
            System.Web.HttpContext self = System.Web.HttpContext.Current;
            if (self.Session[SessionStr] != null)
            {
                return self.Session[SessionStr].ToString();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 字符串异或加密
        /// </summary>
        /// <param name="PlainStr">明文</param>
        /// <param name="KeyStr">密钥</param>
        /// <returns></returns>
        internal string EncryptStr(string PlainStr, string KeyStr)
        {
            // Works in two steps. First, each character is XORed with the key character at the
            // same position, cycling through the key. Then, for even lengths only, each half is
            // reversed in place: XOR output x0 x1 x2 x3 becomes x1 x0 x3 x2. Odd lengths keep the
            // XOR order. KeyStr must be non-empty, because keyChars[0] is read.
            char[] plainChars = PlainStr.ToCharArray();
            int length = plainChars.Length;
            char[] keyChars = KeyStr.ToCharArray();
            char[] xorChars = new char[length];
            char[] result = new char[length];
            int keyIndex = 0;
            for (int i = 0; i < length; i++)
            {
                // The XOR of two UTF-16 code units stays within 0 to 65535, so Convert.ToChar
                // never overflows here.
                xorChars[i] = Convert.ToChar(plainChars[i] ^ keyChars[keyIndex]);
                keyIndex++;
                if (keyIndex == keyChars.Length)
                    keyIndex = 0;
            }
            if (length % 2 == 0)
            {
                int half = length / 2;
                for (int i = 0; i < half; i++)
                {
                    result[i] = xorChars[half - i - 1];
                    result[half + i] = xorChars[half + half - i - 1];
                }
            }
            else
            {
                // For odd lengths, result simply takes over the xorChars array.
                result = xorChars;
            }
            return new string(result);
        }

        /// <summary>
        /// 字符串异或解密
        /// </summary>
        /// <param name="PlainStr">密文</param>
        /// <param name="KeyStr">密钥</param>
        /// <returns></returns>
        internal string DecryptStr(string PlainStr, string KeyStr)
        {
            // Undoes EncryptStr by applying its steps in reverse order. The half-reversal is its
            // own inverse, so applying it again restores the XOR order. XOR with the same cycling
            // key then restores the plain text, so the same KeyStr must be used.
            char[] cipherChars = PlainStr.ToCharArray();
            int length = cipherChars.Length;
            char[] keyChars = KeyStr.ToCharArray();
            char[] orderedChars = new char[length];
            char[] result = new char[length];
            int keyIndex = 0;
            if (length % 2 == 0)
            {
                int half = length / 2;
                for (int i = 0; i < half; i++)
                {
                    orderedChars[i] = cipherChars[half - i - 1];
                    orderedChars[half + i] = cipherChars[half + half - i - 1];
                }
            }
            else
            {
                orderedChars = cipherChars;
            }
            // The key position starts at 0 on every call, as in EncryptStr, so the two methods
            // line up character by character.
            for (int i = 0; i < length; i++)
            {
                result[i] = Convert.ToChar(orderedChars[i] ^ keyChars[keyIndex]);
                keyIndex++;
                if (keyIndex == keyChars.Length)
                    keyIndex = 0;
            }
            return new string(result);
        }

        /// <summary>
        /// 加密用户ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public static string GetUserEncryptID(object UserID)
        {
            // null, or an object equal to "", gives "" without calling AES. Any other object is
            // encrypted as its ToString text.
            if (UserID == null || UserID.Equals(""))
                return "";
            return AES.Encrypt(UserID.ToString(), UserIDSecretKey);
        }

        /// <summary>
        /// 解密用户ID
        /// </summary>
        /// <param name="SecretID"></param>
        /// <returns></returns>
        public static string GetUserDecryptID(object SecretID)
        {
            if (SecretID == null || SecretID.Equals(""))
            {
                return "";
            }
            string userID = string.Empty;
            // Any exception from AES.Decrypt is swallowed and reported as "", the same result as
            // empty input, so callers cannot tell a bad token from a missing one.
            try
            {
                userID = AES.Decrypt(SecretID.ToString(), UserIDSecretKey);
            }
            catch
            {
                userID = "";
            }
            return userID;
        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static string Encrypt(string Data)
        {
            try
            {
                // DES needs an 8-byte key and an 8-byte IV; both come from the ASCII bytes of the
                // class constants.
                byte[] byKey = System.Text.Encoding.ASCII.GetBytes(KEY_64);
                byte[] byIV = System.Text.Encoding.ASCII.GetBytes(IV_64);
                System.Security.Cryptography.DESCryptoServiceProvider cryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream cst = new System.Security.Cryptography.CryptoStream(ms, cryptoProvider.CreateEncryptor(byKey, byIV), System.Security.Cryptography.CryptoStreamMode.Write);
                // StreamWriter encodes Data as UTF-8, its default, before the text reaches the
                // encryptor.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(cst);
                sw.Write(Data);
                sw.Flush();
                // The writer is flushed first so that all text reaches the CryptoStream;
                // FlushFinalBlock then writes the padded last block. Without it the output would
                // be short and could not be decrypted.
                cst.FlushFinalBlock();
                sw.Flush();
                // GetBuffer returns the whole internal buffer, which can be larger than the data,
                // so only ms.Length bytes are Base64-encoded.
                return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                // Crypto or access failures are shown as a browser alert through PopMsg and null
                // is returned, so even the error path needs an HttpContext.
                PopMsg(ex.Message);
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                PopMsg(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// DES解密，解密失败时返回原字符串
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Decrypt(string data)
        {
            // null and "" are returned unchanged.
            if (string.IsNullOrEmpty(data))
            {
                return data;
            }
            byte[] byKey = System.Text.Encoding.ASCII.GetBytes(KEY_64);
            byte[] byIV = System.Text.Encoding.ASCII.GetBytes(IV_64);
            try
            {
                byte[] byEnc = Convert.FromBase64String(data);
                System.Security.Cryptography.DESCryptoServiceProvider cryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
                System.IO.MemoryStream ms = new System.IO.MemoryStream(byEnc);
                System.Security.Cryptography.CryptoStream cst = new System.Security.Cryptography.CryptoStream(ms, cryptoProvider.CreateDecryptor(byKey, byIV), System.Security.Cryptography.CryptoStreamMode.Read);
                System.IO.StreamReader sr = new System.IO.StreamReader(cst);
                return sr.ReadToEnd();
            }
            catch
            {
                // Any failure, including text that is not Base64, returns the input. Plain text
                // passed in therefore comes out unchanged, and callers cannot tell it from a
                // failed decryption.
                return data;
            }
        }

        /// <summary>
        /// 将单引号转义成SQL字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string CStrToSqlStr(object str)
        {
            // null and DBNull give "". Otherwise every single quote is doubled for use inside a
            // quoted SQL literal, so O'Neil becomes O''Neil.
            string value = "";
            if (str == null || Convert.IsDBNull(str))
                return value;
            try
            {
                value = str.ToString().Replace("'", "''");
                return value;
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// 将单引号转义成SQL字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string CStrToSqlStr(string str)
        {
            // A null str makes Replace throw, and the catch then returns str, which is null.
            try
            {
                string value = str;
                value = value.Replace("'", "''");
                return value;
            }
            catch
            {
                return str;
            }
        }

        public string ToMoneyCN(decimal decNum)
        {
            // Passes the decimal's ToString text with bToRMB = true, so the result uses 壹贰叁, the
            // 拾佰仟万亿 units and 圆/角/分.
            return this.ConvertToBig(decNum.ToString() ,true);
        }

        #region 转换函数

        /// <summary>
        /// 转换函数
        /// </summary>
        /// <param name="strDigit">数字字符串</param>
        /// <param name="bToRMB">是否进行人民币币制单位换算</param>
        /// <returns>对应的大写</returns>
        protected string ConvertToBig(string strDigit, bool bToRMB)
        {
            //检查输入数字是否合理
            CheckDigit(ref strDigit, bToRMB);

            //保存中文大写字符串的StringBuilder
            System.Text.StringBuilder strResult = new System.Text.StringBuilder();

            //提取符号
            ExtractSign(ref strResult, ref strDigit, bToRMB);

            //转换数字
            ConvertNumber(ref strResult, ref strDigit, bToRMB);

            // The steps run in this order for a reason. CheckDigit validates and range-checks the
            // raw text, including a leading or trailing sign, before ExtractSign strips that sign.
            // ConvertNumber then sees only digits and at most one point, which its
            // character-minus-'0' indexing requires.
            return strResult.ToString();
        }

        /// <summary>
        /// 转换数字
        /// </summary>
        /// <param name="strResult">保存中文大写字符串的StringBuilder</param>
        /// <param name="strDigit">数字字符串</param>
        /// <param name="bToRMB">是否进行人民币币制单位换算</param>
        protected void ConvertNumber(ref System.Text.StringBuilder strResult, ref string strDigit, bool bToRMB)
        {
            // intPointPos is assigned inside the test below; -1 means there is no point, so only
            // the integer part is converted, plus 圆整 in money mode.
            int intPointPos = 0;

            //找出小数点的位置
            if (-1 == (intPointPos = strDigit.IndexOf('.')))
            {
                //没有小数点
                strResult.Append(ConvertIntegral(strDigit, bToRMB));
                if (bToRMB)
                {
                    strResult.Append("圆整");
                }
            }
            else
            {
                //有小数点

                if (0 == intPointPos)
                {
                    // A leading point, as in ".5", has no integer digits. General mode writes 零 so
                    // the result reads 零点五; money mode writes nothing.
                    if (!bToRMB)
                    {
                        strResult.Append('零');
                    }
                }
                else
                {
                    strResult.Append(ConvertIntegral(strDigit.Substring(0, intPointPos), bToRMB));
                }

                // A trailing point, as in "12.", has no fraction digits, so the value is treated
                // as an integer.
                if (strDigit.Length - 1 == intPointPos)
                {
                    if (bToRMB)
                    {
                        strResult.Append("圆整");
                    }
                }
                else
                {
                    if (bToRMB)
                    {
                        if (0 != intPointPos)
                        {
                            // An integer part of 0 converts to the single character 零. In money
                            // mode it is dropped, so 0.5 reads 伍角 instead of 零圆伍角.
                            if ((1 == strResult.Length) && ("零" == strResult.ToString()))
                            {
                                strResult.Remove(0, 1);
                            }
                            else
                            {
                                //是人民币值
                                strResult.Append('圆');
                            }
                        }
                    }
                    else
                    {
                        strResult.Append('点');
                    }

                    string strTemp = ConvertFractional(strDigit.Substring(intPointPos + 1), bToRMB);
                    if (0 != strTemp.Length)
                    {
                        // When the integer part was dropped and the fraction starts with 零 (no 角),
                        // that 零 is cut as well, so 0.05 gives 伍分.
                        if (bToRMB && (0 == strResult.Length) && ("零" == strTemp.Substring(0, 1)))
                        {
                            strResult.Append(strTemp.Substring(1));
                        }
                        else
                        {
                            strResult.Append(strTemp);
                        }
                    }

                    // Fixes up the money endings: an empty result (e.g. 0.00) becomes 零圆整, and a
                    // result ending in 圆 (e.g. 12.00 → 壹拾贰圆) gets 整. For 12.05 the parts are 壹拾贰 +
                    // 圆 + 零伍分 = 壹拾贰圆零伍分; it ends in 分, so no 整 is added.
                    if (bToRMB)
                    {
                        if (0 == strResult.Length)
                        {
                            strResult.Append("零圆整");
                        }
                        else if ("圆" == strResult.ToString().Substring(strResult.Length - 1, 1))
                        {
                            strResult.Append('整');
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查输入是否合理
        /// </summary>
        /// <param name="strDigit">数字字符串</param>
        private void CheckDigit(ref string strDigit, bool bToRMB)
        {
            decimal decDigit;

            try
            {
                // decimal.Parse with its default number style accepts a leading or trailing sign,
                // thousands separators and a decimal point. FormatException is replaced by the
                // message below.
                decDigit = decimal.Parse(strDigit);
            }
            catch (System.FormatException)
            {
                throw new System.Exception("输入数字的格式不正确。");
            }
            catch (System.Exception e)
            {
                throw e;
            }

            if (bToRMB)
            {
                // Money mode checks only the upper bound; a negative amount passes here, and
                // ExtractSign later drops its sign without adding 负. The 10^16 limit keeps the
                // integer part to at most 16 digits, the positions ConvertIntegral has units for.
                if (decDigit >= 10000000000000000m)
                {
                    throw new System.Exception("输入数字太大，超出范围。");
                }
            }
            else
            {
                // General mode bounds both sides at ±10^16.
                if ((decDigit <= -10000000000000000m) || (decDigit >= 10000000000000000m))
                {
                    throw new System.Exception("输入数字太大或太小，超出范围。");
                }
            }
        }

        /// <summary>
        /// 提取符号
        /// </summary>
        /// <param name="strResult">保存中文大写字符串的StringBuilder</param>
        /// <param name="strDigit">数字字符串</param>
        protected void ExtractSign(ref System.Text.StringBuilder strResult, ref string strDigit, bool bToRMB)
        {
            // A sign is accepted at either the front or the end and removed from strDigit, and
            // only one sign is stripped. 负 is written only in general mode, so in money mode -5
            // and 5 give the same text.
            if ("+" == strDigit.Substring(0, 1))
            {
                //正号在数值前
                strDigit = strDigit.Substring(1);
            }
            else if ("-" == strDigit.Substring(0, 1))
            {
                //负号在数值前
                if (!bToRMB)
                {
                    strResult.Append('负');
                }
                strDigit = strDigit.Substring(1);
            }
            else if ("+" == strDigit.Substring(strDigit.Length - 1, 1))
            {
                //正号在数值后
                strDigit = strDigit.Substring(0, strDigit.Length - 1);
            }
            else if ("-" == strDigit.Substring(strDigit.Length - 1, 1))
            {
                //负号在数值后
                if (!bToRMB)
                {
                    strResult.Append('负');
                }
                strDigit = strDigit.Substring(0, strDigit.Length - 1);
            }
        }

        /// <summary>
        /// 转换整数部分
        /// </summary>
        /// <param name="strIntegral">要转换的数字字符串的整数部分</param>
        /// <param name="bToRMB">是否进行人民币币制单位换算</param>
        /// <returns>对应的大写</returns>
        protected string ConvertIntegral(string strIntegral, bool bToRMB)
        {
            // Parsing as long and printing again removes leading zeros, so "007" is handled as
            // "7".
            char[] chIntegral = (long.Parse(strIntegral).ToString()).ToCharArray();	//判断字符串的合法性
            System.Text.StringBuilder strResult = new System.Text.StringBuilder();						//存放返回值
            // intLength is the current digit's position counted from the right, starting at 0 for
            // the units digit.
            int intLength = chIntegral.Length - 1;
            char[] chnText = bToRMB ? chnRMBText : chnGenText;							//设置数字字符数组
            char[] chnDigit = bToRMB ? chnRMBDigit : chnGenDigit;						//设置小节单位字符数组
            int i = 0;

            // Every digit except the last is written with its unit, zeros included; "10500"
            // becomes 一万零千五百零十, and the pass below removes the zeros. Positions 4 and 12 get 万,
            // position 8 gets 亿, and other positions get 十/百/千 by position mod 4.
            for (; i < (chIntegral.Length - 1); i++)
            {
                strResult.Append(chnText[chIntegral[i] - '0']);
                if (0 == intLength % 4)
                {
                    if ((4 == intLength) || (12 == intLength))
                    {
                        strResult.Append(chnDigit[3]);
                    }
                    else if (8 == intLength)
                    {
                        strResult.Append(chnDigit[4]);
                    }
                }
                else
                {
                    strResult.Append(chnDigit[intLength % 4 - 1]);
                }

                intLength -= 1;
            }

            // The units digit is written only if it is non-zero or is the whole number, so 10
            // gives 一十 and 0 gives 零.
            if (('0' != chIntegral[chIntegral.Length - 1]) || (1 == chIntegral.Length))
            {
                strResult.Append(chnText[chIntegral[i] - '0']);
            }

            // Zero-collapsing pass over digit-plus-unit pairs, two characters at a time. A run of
            // 零X pairs is removed and replaced by a single 零 when more text follows. When the run
            // reaches a 万 or 亿 unit, only the 零 before that unit is removed and the unit stays.
            // Example: in 一万零千五百零十, 零千 becomes 零 (giving 一万零五百零十), and the trailing 零十 is removed
            // with nothing added, leaving 一万零五百.
            for (i = 0; i < strResult.Length; )
            {
                int p = i;
                bool isHaveYi = false;
                while (p < strResult.Length - 1 && strResult.ToString().Substring(p, 1) == "零")
                {
                    var isYi = strResult.ToString().Substring(p + 1, 1);
                    if (chnDigit[3].ToString() == isYi || chnDigit[4].ToString() == isYi)
                    {
                        isHaveYi = true;
                        break;
                    }

                    p += 2;
                }

                if (p != i)
                {
                    strResult = strResult.Remove(i, p - i);

                    if (i <= strResult.Length - 1 && !isHaveYi)
                    {
                        strResult = strResult.Insert(i, '零');
                        i += 1;
                    }
                }

                // For 100000, 一十零万零千零百零十 loses the 零 before 万 here; the trailing 零千零百零十 run is
                // then removed, leaving 一十万.
                if (isHaveYi)
                {
                    strResult = strResult.Remove(i, 1);
                    i += 1;
                }
                else
                    i += 2;
            }

            // When a whole 万 group is zero, the pass leaves 亿万. The first such occurrence is
            // shortened to 亿, and 零 is inserted after it when a non-zero digit follows, so the gap
            // is still read.
            string finalStr = chnDigit[4].ToString() + chnDigit[3].ToString();
            int index;
            if (-1 != (index = strResult.ToString().IndexOf(finalStr)))
            {
                if (strResult.Length - 2 != index && index + 2 < strResult.Length && "零" != strResult.ToString().Substring(index + 2, 1))
                {
                    strResult = strResult.Replace(finalStr, chnDigit[4].ToString(), index, 2);
                    strResult = strResult.Insert(index + 1, "零");
                }
                else
                {
                    strResult = strResult.Replace(finalStr, chnDigit[4].ToString(), index, 2);
                }
            }

            //小于1个单位，前面的数为一时把一省略。
            if (!bToRMB)
            {
                // General mode drops a leading 一 before 十, so 10 to 19 read 十… and 100000 reads
                // 十万; money mode keeps 壹拾.
                if (strResult.Length > 1 && "一十" == strResult.ToString().Substring(0, 2))
                {
                    strResult = strResult.Remove(0, 1);
                }
            }

            return strResult.ToString();
        }

        /// <summary>
        /// 转换小数部分
        /// </summary>
        /// <param name="strFractional">要转换的数字字符串的小数部分</param>
        /// <param name="bToRMB">是否进行人民币币制单位换算</param>
        /// <returns>对应的大写</returns>
        protected string ConvertFractional(string strFractional, bool bToRMB)
        {
            char[] chFractional = strFractional.ToCharArray();						//把字符串保存到字符数组
            System.Text.StringBuilder strResult = new System.Text.StringBuilder();					//用来保存返回值


            if (bToRMB)
            {
                //如果是人民币小数部分就需要转换成‘分’，‘角’
                int i;
                // Money mode keeps at most two fraction digits, 角 then 分; further digits are cut
                // off, not rounded.
                for (i = 0; i < Math.Min(2, chFractional.Length); i++)
                {
                    strResult.Append(chnRMBText[chFractional[i] - '0']);
                    strResult.Append(chnRMBUnit[i]);
                }

                // A trailing 零分 is dropped. A leading 零角 is removed entirely when it is all that
                // is left, or reduced to 零 when a 分 follows. Examples: 50 → 伍角, 05 → 零伍分, 00 →
                // empty.
                if ("零分" == strResult.ToString().Substring(strResult.Length - 2, 2))
                {
                    strResult.Remove(strResult.Length - 2, 2);
                }
                if ("零角" == strResult.ToString().Substring(0, 2))
                {
                    if (2 == strResult.Length)
                    {
                        strResult.Remove(0, 2);
                    }
                    else
                    {
                        strResult.Remove(1, 1);
                    }
                }
            }
            else
            {
                //一般数字上的小数点，直接写出每位字符。
                int i;
                // General mode reads every fraction digit one by one, so 14 becomes 一四.
                for (i = 0; i < chFractional.Length; i++)
                {
                    strResult.Append(chnGenText[chFractional[i] - '0']);
                }
            }

            return strResult.ToString();
        }
        #endregion
        #endregion

        #region 去除小数点后多余的0
        /// <summary>
        /// 从右删除小数点后多余的0
        /// </summary>
        /// <param name="iStr"></param>
        /// <returns></returns>
        public static string CStrDelDot0(object iStr)
        {
            // null and DBNull both come back as Convert.ToString's empty text.
            if (iStr == null || Convert.IsDBNull(iStr))
                return Convert.ToString(iStr);
            else
            {
                string s = Convert.ToString(iStr);
                // Only text with a '.' after its first character is trimmed. Fraction digits are
                // scanned from the right until a non-zero one is found: 12.3400 becomes 12.34, and
                // 5.000, which has no non-zero fraction digit, becomes 5.
                if (s.IndexOf(".") > 0)
                {
                    string[] arr = s.Split('.');
                    bool yc = false;
                    for (int i = 0; i < arr[1].Length; i++)
                    {
                        if (!arr[1].Substring(arr[1].Length - i - 1, 1).Equals("0"))
                        {
                            s = arr[0] + "." + arr[1].Substring(0, arr[1].Length - i);
                            yc = true;
                            break;
                        }
                    }
                    if (!yc) //小数点后全是0
                    {
                        s = arr[0];
                    }
                }
                return s;
            }
        }
        #endregion

        #region 业务编码规则
        /// <summary>
        /// 根据表名、数字的列名，前缀,后缀,返回数字加一的结果
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="NumColumnsName"></param>
        /// <param name="PreColumnsName"></param>
        /// <param name="PostColumnsName"></param>
        /// <param name="paramValue"></param>
        /// <param name="strContdition">查询条件,为空的话不用查询(例如:nodeid=369369 and type=1)</param>
        /// <param name="CodeTypeID">业务类型代码</param>
        /// <returns>字符串中返回编码格式{前缀}&{数字}&{后缀}</returns>
        public static string GetRoleCode(string TableName, string PreColumnsName, string NumColumnsName, string PostColumnsName, string strContdition, string CodeTypeID, string paramValue)
        {
            // Reads the System_CodeRole row for CodeTypeID to get the prefix and postfix
            // templates, the number length and CodeRole. It fills in parameters and date tokens,
            // asks the target table for its current maximum number, and returns that maximum plus
            // 1, padded.
            string CodeText = string.Empty;
            string sql = "select * from System_CodeRole where CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataTable pageData = new System.Data.DataTable();
            try
            {

                DataSource.Query(sql, null, dt);
                // A missing rule, like every other failure, ends in the catch below, which
                // replaces it with one generic exception.
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("业务编码规则不存在！");
                }
                // Only the first matching rule row is used.
                string Prefix = dt.Rows[0]["Prefix"].ToString();
                string Length = dt.Rows[0]["Length"].ToString();
                string Postfix = dt.Rows[0]["Postfix"].ToString();
                string BeginNo = dt.Rows[0]["BeginNo"].ToString();
                string CodeRole = dt.Rows[0]["CodeRole"].ToString();
                string pageMaxID = "0";
                if (paramValue.Length > 0)
                {
                    // paramValue holds pairs separated by '&', each written as token,value;
                    // "{A},X&{B},Y" replaces {A} with X and {B} with Y in both prefix and postfix.
                    // Each pair needs a comma, or values[1] throws.
                    string[] paramValues = paramValue.Split('&');
                    if (paramValues.Length > 0)
                    {
                        for (int i = 0; i < paramValues.Length; i++)
                        {
                            string[] values = paramValues[i].Split(',');
                            Prefix = Prefix.Replace(values[0], values[1]);
                            Postfix = Postfix.Replace(values[0], values[1]);
                        }
                    }

                }

                // Date tokens take the current local date. {YYYY} is the four-digit year and {YY}
                // the year without its first two digits. {MM} and {DD} are zero-padded to two
                // digits by prefixing "0" and skipping one character when the number already has
                // two digits (month 3 → "03", month 12 → "012" → "12"). {M} and {D} are unpadded.
                Prefix = Prefix.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                Prefix = Prefix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                Prefix = Prefix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                Prefix = Prefix.Replace("{M}", System.DateTime.Now.Month.ToString());
                Prefix = Prefix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                Prefix = Prefix.Replace("{D}", System.DateTime.Now.Day.ToString());

                Postfix = Postfix.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                Postfix = Postfix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                Postfix = Postfix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                Postfix = Postfix.Replace("{M}", System.DateTime.Now.Month.ToString());
                Postfix = Postfix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                Postfix = Postfix.Replace("{D}", System.DateTime.Now.Day.ToString());
                string sqlPage = string.Empty;

                
                //收费表统一生成流水号。因为作为一个表查询，所以会有一些关联的地方时要注意此问题。
               if (TableName == "Wygl_Charge_ChargeDepositDetail"|| TableName== "Wygl_Charge_PrePaymentDetail" || TableName == "Wygl_Charge_ChargePayment")
                {
                    // These three tables share one number sequence. The table name is swapped for
                    // a union of their Prefix, Number and Postfix columns, aliased a, so the
                    // maximum is taken across all three; the column-name arguments must then match
                    // those column names.
                    TableName = "(select Prefix,Number,Postfix from Wygl_Charge_ChargePayment \n union \n select Prefix,Number,Postfix from Wygl_Charge_PrePaymentDetail \n union \n select Prefix,Number,Postfix from Wygl_Charge_ChargeDepositDetail ) a";
                }

                // isnull(...,0) makes an empty table start from 0, so its first code number is 1.
                sqlPage = "select isnull(max(" + NumColumnsName + "),0) maxid from " + TableName + " where 1=1";
                // CodeRole 2 restricts the maximum to rows with the same prefix, 3 to rows with
                // the same postfix, and 4 to both. Other values count the whole table.
                if ((CodeRole == "2" || CodeRole == "4") && PreColumnsName != null && !PreColumnsName.Equals(string.Empty))//指定前缀
                {
                    sqlPage += " and " + PreColumnsName + "='" + CStrToSqlStr(Prefix) + "'";

                }
                if ((CodeRole == "3" || CodeRole == "4") && PostColumnsName != null && !PostColumnsName.Equals(string.Empty))//指定后缀
                {
                    sqlPage += " and " + PostColumnsName + "='" + CStrToSqlStr(Postfix) + "'";
                }

                // strContdition is appended as raw SQL after "and"; an empty string adds nothing.
                if (strContdition != "")//指定数据
                {
                    sqlPage += " and " + strContdition;
                }

                DataSource.Query(sqlPage, null, pageData);

                if (pageData.Rows.Count > 0)
                {
                    pageMaxID = pageData.Rows[0]["maxid"].ToString();
                }
                // The rule's Length sets the zero padding: a maximum of 41 with Length 4 gives
                // "0042".
                pageMaxID = GetCodeFormat(CStrToInt64(pageMaxID)+1, CStrToInt(Length));
                // Parts are joined with '&' so the caller can split prefix, number and postfix
                // apart again.
                CodeText = Prefix + "&" + pageMaxID + "&" + Postfix;
                return CodeText;
            }
            catch
            {
                throw new Exception("自动生成业务编码失败！");
            }
        }

        /// <summary>
        /// 格式化业务编码
        /// </summary>
        /// <param name="Number"></param>
        /// <param name="Length"></param>
        /// <returns></returns>
        public static string GetCodeFormat(Int64 Number, int Length)
        {
            // A number already as long as Length is returned unpadded. Otherwise twenty zeros are
            // prepended and the rightmost Length characters kept, so 7 with Length 4 gives "0007".
            if (Number.ToString().Length >= Length)
                return Number.ToString();
            else
            {
                string NoStr = "00000000000000000000" + Number.ToString();
                string Str = NoStr.Substring(NoStr.Length - Length);
                return Str;
            }
        }



        /// <summary>
        /// 获取业务编码句柄
        /// </summary>
        /// <param name="CodeTypeID">业务类型</param>
        /// <returns>字符串中返回编码格式{前缀}&{数字}&{后缀}</returns>
        public static string GetRoleCode(string CodeTypeID)
        {
            string CodeText = string.Empty;
            // The batch first resets BeginNo to 1 when the rule was never used, or when its
            // templates contain year, {MM} and {DD} tokens and the last use was not today; it then
            // selects the row. BeginNo is not incremented, so repeated calls return the same
            // number until ConfirmRoleCode advances it.
            string sql = @"UPDATE [System_CodeRole] SET BeginNo=1 WHERE (LastGetCodeDate IS NULL OR  (  (Prefix+Postfix like '%{YY}%' or Prefix+Postfix like '%{YYYY}%') and   Prefix+Postfix like '%{MM}%' and  Prefix+Postfix like '%{DD}%' and   CONVERT(VARCHAR(10),LastGetCodeDate,120) <>CONVERT(VARCHAR(10),GETDATE(),120)))  AND CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            sql += "select * from System_CodeRole where CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {

                DataSource.Query(sql, null, dt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("业务编码规则不存在！");
                }

                string Prefix = dt.Rows[0]["Prefix"].ToString();
                string Length = dt.Rows[0]["Length"].ToString();
                string Postfix = dt.Rows[0]["Postfix"].ToString();
                string BeginNo = dt.Rows[0]["BeginNo"].ToString();
                string CodeRole = dt.Rows[0]["CodeRole"].ToString();
                string pageMaxID = "0";

                Prefix = Prefix.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                Prefix = Prefix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                Prefix = Prefix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                Prefix = Prefix.Replace("{M}", System.DateTime.Now.Month.ToString());
                Prefix = Prefix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                Prefix = Prefix.Replace("{D}", System.DateTime.Now.Day.ToString());

                Postfix = Postfix.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                Postfix = Postfix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                Postfix = Postfix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                Postfix = Postfix.Replace("{M}", System.DateTime.Now.Month.ToString());
                Postfix = Postfix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                Postfix = Postfix.Replace("{D}", System.DateTime.Now.Day.ToString());

                // BeginNo is the number itself. Eleven zeros are prepended and the rightmost
                // Length characters kept, so BeginNo 42 with Length 5 gives "00042".
                pageMaxID = BeginNo;
                pageMaxID = "00000000000" + pageMaxID;
                pageMaxID = pageMaxID.Substring(pageMaxID.Length - CStrToInt(Length));

                CodeText = Prefix + "&" + pageMaxID + "&" + Postfix;
                return CodeText;
            }
            catch
            {
                throw new Exception("自动生成业务编码失败！");
            }
        }

        /// <summary>
        /// 确认业务编码句柄
        /// </summary>
        /// <param name="CodeTypeID">业务类型</param>
        /// <returns>字符串中返回编码格式{前缀}{数字}{后缀}</returns>
        public static string ConfirmRoleCode(string CodeTypeID, string Prefix, string Num, string Postfix)
        {
            string CodeText = string.Empty;

            // The select runs before the update in the same batch, so the row read holds BeginNo
            // before the increment, which is the number being confirmed. The stored value then
            // moves up by one and LastGetCodeDate is stamped.
            string sql = @"select * from System_CodeRole where CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            sql += @" UPDATE System_CodeRole SET BeginNo=BeginNo+1,LastGetCodeDate=GETDATE() WHERE CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {

                DataSource.Query(sql, null, dt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("业务编码规则不存在！");
                }

                string BeginNo = dt.Rows[0]["BeginNo"].ToString();
                string Length = dt.Rows[0]["Length"].ToString();
                string Prefix1 = dt.Rows[0]["Prefix"].ToString();
                string Postfix1 = dt.Rows[0]["Postfix"].ToString();

                string pageMaxID = "0";
                // A caller-supplied prefix or postfix is kept as is; only an empty one is rebuilt
                // from the rule's template with today's date tokens.
                if (Prefix == "")
                {
                    Prefix = Prefix1.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                    Prefix = Prefix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                    Prefix = Prefix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                    Prefix = Prefix.Replace("{M}", System.DateTime.Now.Month.ToString());
                    Prefix = Prefix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                    Prefix = Prefix.Replace("{D}", System.DateTime.Now.Day.ToString());
                }

                if (Postfix == "")
                {
                    Postfix = Postfix1.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                    Postfix = Postfix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                    Postfix = Postfix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                    Postfix = Postfix.Replace("{M}", System.DateTime.Now.Month.ToString());
                    Postfix = Postfix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                    Postfix = Postfix.Replace("{D}", System.DateTime.Now.Day.ToString());
                }

                pageMaxID = BeginNo;
                pageMaxID = "00000000000" + pageMaxID;
                pageMaxID = pageMaxID.Substring(pageMaxID.Length - CStrToInt(Length));

                // Unlike the GetRoleCode overloads, this joins the parts without '&'.
                CodeText = Prefix + pageMaxID + Postfix;
                return CodeText;
            }
            catch
            {
                throw new Exception("自动生成业务编码失败！");
            }
        }

        /// <summary>
        /// 获取业务编码句柄
        /// </summary>
        /// <param name="args">哈稀 hashtable需要替换的参数</param>
        /// <param name="CodeTypeID">业务类型</param>
        /// <returns>字符串中返回编码格式{前缀}&{数字}&{后缀}</returns>
        public static string GetRoleCode(System.Collections.Hashtable args, string CodeTypeID)
        {
            string CodeText = string.Empty;
            // The reset follows the finest date token in the templates. Year tokens without month
            // tokens restart numbering when the year changes; month tokens without day tokens
            // restart it when the month changes; day tokens restart it when the day changes. A
            // never-used rule also restarts. SQL AND binds tighter than OR, so each of these
            // groups forms one condition.
            string sql = @"UPDATE [System_CodeRole] SET BeginNo=1 WHERE (LastGetCodeDate IS NULL OR  (CHARINDEX('{YY}',Prefix+Postfix)>0 or CHARINDEX('{YYYY}',Prefix+Postfix)>0) and DateDiff(YEAR,LastGetCodeDate,GetDate())<>0 and CHARINDEX('{MM}',Prefix+Postfix)<=0 and CHARINDEX('{M}',Prefix+Postfix)<=0  OR  (CHARINDEX('{M}',Prefix+Postfix)>0 or CHARINDEX('{MM}',Prefix+Postfix)>0) and DateDiff(MONTH,LastGetCodeDate,GetDate())<>0 and CHARINDEX('{DD}',Prefix+Postfix)<=0 and CHARINDEX('{D}',Prefix+Postfix)<=0  OR  (CHARINDEX('{D}',Prefix+Postfix)>0 or CHARINDEX('{DD}',Prefix+Postfix)>0) and DateDiff(DAY,LastGetCodeDate,GetDate())<>0  )  AND CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            // After the possible reset, the row is selected and BeginNo is then incremented and
            // the date stamped, so a single call both returns and reserves the pre-increment
            // number.
            sql += @"select * from System_CodeRole where CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "' \n UPDATE System_CodeRole SET BeginNo=BeginNo+1,LastGetCodeDate=GETDATE() WHERE CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {

                DataSource.Query(sql, null, dt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("业务编码规则不存在！");
                }

                string Prefix = dt.Rows[0]["Prefix"].ToString();
                string Length = dt.Rows[0]["Length"].ToString();
                string Postfix = dt.Rows[0]["Postfix"].ToString();
                string BeginNo = dt.Rows[0]["BeginNo"].ToString();
                string CodeRole = dt.Rows[0]["CodeRole"].ToString();
                string pageMaxID = "0";

                if (args != null && args.Count > 0)
                {
                    // Keys are cast to string as they are enumerated. Each value's ToString
                    // replaces the key text in prefix and postfix before the date tokens are
                    // filled; a null value throws and is reported as the generic failure.
                    foreach (string key in args.Keys)
                    {
                        string value = args[key].ToString();
                        Prefix = Prefix.Replace(key, value);
                        Postfix = Postfix.Replace(key, value);
                    }
                }

                Prefix = Prefix.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                Prefix = Prefix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                Prefix = Prefix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                Prefix = Prefix.Replace("{M}", System.DateTime.Now.Month.ToString());
                Prefix = Prefix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                Prefix = Prefix.Replace("{D}", System.DateTime.Now.Day.ToString());

                Postfix = Postfix.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                Postfix = Postfix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                Postfix = Postfix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                Postfix = Postfix.Replace("{M}", System.DateTime.Now.Month.ToString());
                Postfix = Postfix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                Postfix = Postfix.Replace("{D}", System.DateTime.Now.Day.ToString());

                pageMaxID = BeginNo;
                pageMaxID = "00000000000" + pageMaxID;
                pageMaxID = pageMaxID.Substring(pageMaxID.Length - CStrToInt(Length));

                CodeText = Prefix + "&" + pageMaxID + "&" + Postfix;
                return CodeText;
            }
            catch
            {
                throw new Exception("自动生成业务编码失败！");
            }
        }


        /// <summary>
        /// 根据单位，生成前缀下缀，获取业务编码句柄
        /// </summary>
        /// <param name="CodeTypeID">业务类型</param>
        /// <returns>字符串中返回编码格式{前缀}{数字}{后缀}</returns>
        public static string GetRoleCode(string CodeTypeID, string DepartmentID, string ExtraPrefix, string ExtraPostfix)
        {
            string CodeText = string.Empty;
            // Uses the same reset, select and increment batch as the Hashtable overload, so the
            // returned number is reserved by this call.
            string sql = @"UPDATE [System_CodeRole] SET BeginNo=1 WHERE (LastGetCodeDate IS NULL OR  (CHARINDEX('{YY}',Prefix+Postfix)>0 or CHARINDEX('{YYYY}',Prefix+Postfix)>0) and DateDiff(YEAR,LastGetCodeDate,GetDate())<>0 and CHARINDEX('{MM}',Prefix+Postfix)<=0 and CHARINDEX('{M}',Prefix+Postfix)<=0  OR  (CHARINDEX('{M}',Prefix+Postfix)>0 or CHARINDEX('{MM}',Prefix+Postfix)>0) and DateDiff(MONTH,LastGetCodeDate,GetDate())<>0 and CHARINDEX('{DD}',Prefix+Postfix)<=0 and CHARINDEX('{D}',Prefix+Postfix)<=0  OR  (CHARINDEX('{D}',Prefix+Postfix)>0 or CHARINDEX('{DD}',Prefix+Postfix)>0) and DateDiff(DAY,LastGetCodeDate,GetDate())<>0  )  AND CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            sql += @"select * from System_CodeRole where CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "' \n UPDATE System_CodeRole SET BeginNo=BeginNo+1,LastGetCodeDate=GETDATE() WHERE CodeTypeID='" + CStrToSqlStr(CodeTypeID) + "'";
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                DataSource.Query(sql, null, dt);
                if (dt == null || dt.Rows.Count == 0)
                {
                    throw new Exception("业务编码规则不存在！");
                }

                string BeginNo = dt.Rows[0]["BeginNo"].ToString();
                string Length = dt.Rows[0]["Length"].ToString();
                string Prefix = dt.Rows[0]["Prefix"].ToString();
                string Postfix = dt.Rows[0]["Postfix"].ToString();

                string pageMaxID = "0";
                Prefix = Prefix.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                Prefix = Prefix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                Prefix = Prefix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                Prefix = Prefix.Replace("{M}", System.DateTime.Now.Month.ToString());
                Prefix = Prefix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                Prefix = Prefix.Replace("{D}", System.DateTime.Now.Day.ToString());

                Postfix = Postfix.Replace("{YYYY}", System.DateTime.Now.Year.ToString());
                Postfix = Postfix.Replace("{YY}", System.DateTime.Now.Year.ToString().Substring(2));
                Postfix = Postfix.Replace("{MM}", ("0" + System.DateTime.Now.Month.ToString()).Substring(System.DateTime.Now.Month.ToString().Length - 1));
                Postfix = Postfix.Replace("{M}", System.DateTime.Now.Month.ToString());
                Postfix = Postfix.Replace("{DD}", ("0" + System.DateTime.Now.Day.ToString()).Substring(System.DateTime.Now.Day.ToString().Length - 1));
                Postfix = Postfix.Replace("{D}", System.DateTime.Now.Day.ToString());


                //替换部门缩写,ExtraPrefix/ExtraPostfix为额外的前缀后缀，特殊业务用
                if (!string.IsNullOrEmpty(DepartmentID))
                {
                    var dep = new BelleRia.Ado.SystemDepartment();
                    dep.findDep(DepartmentID);
                    Prefix = Prefix.Replace("{deptAbb}", dep.fieldByName("deptAbbreviation").ToString() + ExtraPrefix);
                    Postfix = Postfix.Replace("{deptAbb}", dep.fieldByName("deptAbbreviation").ToString() + ExtraPostfix);
                }

                pageMaxID = BeginNo;
                pageMaxID = "00000000000" + pageMaxID;
                pageMaxID = pageMaxID.Substring(pageMaxID.Length - CStrToInt(Length));

                // Returned without '&' separators, ready to use as the full code.
                CodeText = Prefix + pageMaxID + Postfix;
                return CodeText;
            }
            catch
            {
                throw new Exception("自动生成业务编码失败！");
            }
        }
        #endregion

        #region 封装方法
        public static string GetRoleCodeForHBS(string Flag, string DepartmentID)
        {
            // Both codes are generated on every call, and each GetRoleCode call runs its own
            // increment, before Flag picks the result. "1" returns the code for 101000; anything
            // else returns the code for 101009, with 物函 after the department abbreviation in the
            // prefix.
            var StockCode = PublicFuction.GetRoleCode("101000", DepartmentID, "", "");
            var PurchaseCode = PublicFuction.GetRoleCode("101009", DepartmentID, "物函", "");
            return Flag == "1" ? StockCode : PurchaseCode;
        }

        /// <summary>
        /// 根据开始、结束日期生成标题
        /// </summary>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public static string Date2ToTitle(string BeginDate, string EndDate)
        {
            string Title = string.Empty;
            // Builds "B至E". A missing end gives "B至现在", a missing begin leaves only the end part,
            // and both missing give "现在".
            if (BeginDate != null && !BeginDate.Equals(""))
            {
                Title += BeginDate + "至";
            }
            if (EndDate != null && !EndDate.Equals(""))
            {
                Title += EndDate;
            }
            else
                Title += "现在";

            return Title;
        }

        /// <summary>
        /// 为IN字段参数过滤所有非法字符
        /// </summary>
        /// <param name="str">以逗号分隔的字符串</param>
        /// <returns></returns>
        public static string FormatIN(string str)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Quotes are stripped, the text is split on commas, and each non-empty item is
            // converted with CNullToInt64, so non-numeric items become 0: "1,'2',x" gives "1,2,0".
            // The result is a comma list of integers for an IN (...) clause.
            string[] arr = str.Replace("'", "").Replace("\"", "").Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] != "")
                {
                    sb.Append(CNullToInt64(arr[i]) + ",");
                }
            }
            // The trailing comma is removed; when there are no items the result is string.Empty.
            return sb.Length > 0 ? sb.Remove(sb.Length - 1, 1).ToString() : string.Empty;
        }

        /// <summary>
        /// 为字符串字段过滤所有非法字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FormatStrIN(string str)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Single quotes are removed, each item is trimmed, empty items are skipped, and the
            // rest are wrapped in single quotes: "a, b,,c" gives "'a','b','c'".
            string[] arr = str.Replace("'", "").Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                if (!arr[i].Trim().Equals(string.Empty))
                {
                    sb.Append("'" + arr[i].Trim() + "',");
                }
            }
            return sb.Length > 0 ? sb.Remove(sb.Length - 1, 1).ToString() : string.Empty;
        }
        #endregion

        #region 获取小数点后某位值
        public static string GetNumberValue(object str, int n)
        {
            // A positive n counts integer digits from the right, with 1 being the units digit;
            // zero or negative n indexes the fraction digits from 0. Example "123.456": n = 2
            // gives "2", n = 0 gives "4", n = -1 gives "5". An integer part shorter than n, or a
            // missing fraction, gives "0".
            string[] arrayStr = str.ToString().Split('.');
            if (n > 0)
            {
                return (arrayStr[0].Length >= n ? arrayStr[0].Substring(arrayStr[0].Length - n, 1) : "0");
            }
            else
            {
                if (arrayStr.Length < 2)
                    return "0";
                return (arrayStr[1].Length - n >= 0 ? arrayStr[1].Substring(- n, 1) : "0");
            }
        }
        #endregion

        #region 组合时间字符串
        /// <summary>
        /// 组合时间字符串
        /// </summary>
        /// <param name="BeginTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="And"></param>
        /// <returns></returns>
        public static string Date2String(DateTime BeginTime, DateTime EndTime,string And)
        {
            // The start is described relative to now: 今天 or 昨天 with the time, month-day and time
            // within the current month, otherwise the full date and time.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            DateTime dt = DateTime.Now;
            if (BeginTime.ToString("yyyy-MM-dd").Equals(dt.ToString("yyyy-MM-dd")))
            {
                sb.Append("今天 " + BeginTime.ToString("HH:mm"));
            }
            else if (BeginTime.ToString("yyyy-MM-dd").Equals(dt.AddDays(-1).ToString("yyyy-MM-dd")))
            {
                sb.Append("昨天 " + BeginTime.ToString("HH:mm"));
            }
            else if (BeginTime.ToString("yyyy-MM").Equals(dt.ToString("yyyy-MM")))
            {
                sb.Append(BeginTime.ToString("MM-dd HH:mm"));
            }
            else
            {
                sb.Append(BeginTime.ToString("yyyy-MM-dd HH:mm"));
            }

            // And is written between the two ends as given, so the caller supplies the joining
            // word.
            sb.Append(And); //多语言处理
            // The end is described relative to the start: time only on the same day, month-day and
            // time in the same month, otherwise the full date and time.
            if (BeginTime.ToString("yyyy-MM-dd").Equals(EndTime.ToString("yyyy-MM-dd")))
            {
                sb.Append(EndTime.ToString("HH:mm"));
            }
            else if (BeginTime.ToString("yyyy-MM").Equals(EndTime.ToString("yyyy-MM")))
            {
                sb.Append(EndTime.ToString("MM-dd HH:mm"));
            }
            else
            {
                sb.Append(EndTime.ToString("yyyy-MM-dd HH:mm"));
            }

            return sb.ToString();
        }
        #endregion
        #region 转义LIKE %_[
        public static string EscapeLikeStr(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Wraps each %, _ and [ in square brackets, the SQL Server LIKE syntax for
                // matching them literally: "50%_a" becomes "50[%][_]a". null and "" are returned
                // unchanged.
                str = System.Text.RegularExpressions.Regex.Replace(str, "([%_\\[])", "[$1]");
            }

            return str;
        }
        #endregion
        #region 生成Guid以及16进制长度Guid
        static public string GuidTo16String()
        {
            // Multiplies (byte + 1) over the 16 GUID bytes in a long, which wraps on overflow in
            // the default unchecked context. It then subtracts the current tick count and prints
            // the result in hexadecimal, at most 16 digits.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= b + 1;
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        public static string GuidTo32String()
        {
            // The "N" format gives 32 hexadecimal digits with no hyphens or braces.
            return Guid.NewGuid().ToString("N");
        }
        #endregion
    }
}
