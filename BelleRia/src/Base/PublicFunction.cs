/*
 * Static helpers for an ASP.NET Web Forms application. They escape or strip text for HTML,
 * JavaScript and SQL. They turn DataTables, DataRows, Hashtables and entity objects into
 * hand-built JSON-like strings, build INSERT and UPDATE statements from Hashtables, format dates
 * and durations, and wrap encryption, MD5 hashing and outgoing HTTP requests. Most JSON writers
 * pass each cell through DR2String for date formatting, then Str2Html to turn line breaks into
 * <br>, then Str2JS to escape backslashes and double quotes, so a change to any of those three
 * changes every JSON output built on them. Key/value data usually travels as a Hashtable:
 * Str2HashTable parses the ∝/§ format that HashTable2Str writes, and such tables feed the SQL
 * builders, the ParameterList converters and the XSS helpers. The only shared state is the public
 * static ars separator, and the methods that touch HttpContext.Current work only while a request
 * is being served.
 */
namespace BelleRia.Base
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Drawing.Imaging;
    using System.Text.RegularExpressions;
    using System.Collections;
    using System.Text;
    using System.Net;
    using System.IO;
    using System.Security.Cryptography;
    using System.Web.SessionState;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Reflection;
    using Newtonsoft.Json;

    public class PublicFunction
    {
        /// <summary>
        /// Separator character read by HashTable2UpdateSql. A value containing "Exp" followed by
        /// this character is written as raw SQL taken from the text after it. The field is public
        /// and not readonly, so reassigning it changes how every later call splits values.
        /// </summary>
        public static char ars = 'ζ';

        //2018年6月12日
        /// <summary>
        /// 不可信的输入进行替换，取代原先的PublicFunction.Str2Html(string Str)
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UntrustedInput2Str(string str)
        {
            // Null and empty input both return an empty string, so callers never get null back.
            if (string.IsNullOrEmpty(str))
                return "";

            // The ampersand is replaced first because doing it later would re-encode the & inside
            // the &lt;, &gt;, &quot; and &#39; just produced. Example: "a<b" becomes "a&lt;b", and
            // an input that already reads "&lt;" becomes "&amp;lt;", so it displays as typed.
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            str = str.Replace("'", "&#39;");
            return str;
        }

        /// <summary>
        /// 上述方法逆过程
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Str2UntrustedInput(string str)
        {
            // Null and empty input give an empty string, as in the encoding direction.
            if (string.IsNullOrEmpty(str))
                return "";

            // &amp; is decoded before the other entities, so a second-level sequence collapses
            // twice. Example: "&amp;lt;" first becomes "&lt;" and then "<" in the next step.
            str = str.Replace("&amp;", "&");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&#39;", "'");
            return str;
        }

        /// <summary>
        /// 2015年4月22日 废弃
        /// </summary>
        /// <param name="Str"></param>
        /// <returns></returns>
        public static string ToHtml(string Str)
        {
            // Null or empty input gives an empty string.
            if (string.IsNullOrEmpty(Str))
                return "";

            // Line breaks become <br> only after < and > are escaped, so the inserted tags stay
            // literal. The backslash doubling runs after "//" has become "\/\/", so those added
            // backslashes are doubled too. Example: "a//b" first becomes "a\/\/b" and then
            // "a\\/\\/b".
            Str = Str.Replace("&", "&amp;");
            Str = Str.Replace("<", "&lt;");
            Str = Str.Replace(">", "&gt;");
            Str = Str.Replace("\r\n", "<br>");
            Str = Str.Replace("\n", "<br>");
            Str = Str.Replace("\"", "&quot;");
            Str = Str.Replace("//", "\\/\\/");
            Str = Str.Replace("\\", "\\\\");
            return Str;
        }

        /// <summary>
        /// 2015年4月22日 废弃
        /// </summary>
        /// <param name="Str"></param>
        /// <returns></returns>
        public static string DeHtml(string Str)
        {
            // Null or empty input gives an empty string.
            if (string.IsNullOrEmpty(Str))
                return "";

            // Three spellings of the break tag (<br/>, <br> and <br\>) all become CRLF. After that
            // only &amp;, &lt;, &gt; and &nbsp; are decoded; &quot; and the escaped slashes that
            // ToHtml writes are left as they are.
            Str = Str.Replace("<br/>", "\r\n");
            Str = Str.Replace("<br>", "\r\n");
            Str = Str.Replace("<br\\>", "\r\n");
            Str = Str.Replace("&amp;", "&");
            Str = Str.Replace("&lt;", "<");
            Str = Str.Replace("&gt;", ">");
            Str = Str.Replace("&nbsp;", " ");
            return Str;
        }
        /// <summary>
        /// 2018年10月11日 增加一个替换单引号和分号
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string NoSQl(string input)
        {
            // Only the exact empty string returns early. A null input passes this check, and the
            // Replace call below then throws NullReferenceException.
            if (input == string.Empty)
                return string.Empty;
            // Quotes and semicolons are removed, not escaped. Example: "O'Neil;" becomes "ONeil".
            input = input.Replace("'", "");
            input = input.Replace(";", "");
            return input;
        }
        /// <summary>
        /// 替换sql注入
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReplaceSQLChar(string str)
        {
            // Same early return as NoSQl: only string.Empty is handled, and null throws on the
            // first Replace.
            if (str == string.Empty) return string.Empty;

            // Single punctuation characters are deleted first. The keyword patterns below then run
            // on that already stripped text, each pass seeing the output of the one before.
            str = str.Replace("'", "");
            str = str.Replace(";", "");
            str = str.Replace("?", "");
            str = str.Replace("<", "");
            str = str.Replace(">", "");
            str = str.Replace("(", "");
            str = str.Replace(")", "");
            str = str.Replace("@", "");
            str = str.Replace("=", "");
            str = str.Replace("+", "");
            str = str.Replace("*", "");
            str = str.Replace("&", "");
            str = str.Replace("#", "");
            str = str.Replace("%", "");
            str = str.Replace("$", "");
            // Each keyword is wrapped in \b word boundaries and matched case-insensitively, so
            // only whole words are removed. Example: "Select name" loses "Select", but "selected"
            // is kept because the boundary after "select" fails.
            str = Regex.Replace(str, @"\bselect\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\binsert\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bdelete from\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bcount\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bdrop table\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\btruncate\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\basc\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bmid\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bchar\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bxp_cmdshell\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bexec master\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bnet localgroup administrators\b", "", RegexOptions.IgnoreCase);
            // "and" and "or" are deleted as whole words, leaving their surrounding spaces.
            // Example: "this and that" becomes "this  that" with two spaces.
            str = Regex.Replace(str, @"\band\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bnet user\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bor\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bnet\b", "", RegexOptions.IgnoreCase);
            // The hyphen pattern has no word boundaries, so every hyphen is removed, not only the
            // "--" comment marker. Example: "12-34" becomes "1234".
            str = Regex.Replace(str, @"-", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bdelete\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bdrop\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bscript\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bupdate\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\band\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bchr\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bmaster\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\btruncate\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bdeclare\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bmid\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bwaitfor\b", "", RegexOptions.IgnoreCase);
            str = Regex.Replace(str, @"\bdelay\b", "", RegexOptions.IgnoreCase);
            return str;
        }
        /// <summary>
        /// 将内容存储到数据库的替换
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Str2Alt(string str)
        {
            // Only <, > and the double quote are encoded. The ampersand and the single quote pass
            // through unchanged, and a null str throws on the first Replace.
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            str = str.Replace("\"", "&quot;");
            return str;
        }
        /// <summary>
        /// 取得不带过滤的超文本的超文本格式
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public static string GetNoDelHtml(object objValue)
        {
            // Null and DBNull.Value both yield an empty string, so a raw DataRow cell can be
            // passed straight in.
            if (objValue == null || Convert.IsDBNull(objValue))
                return "";
            string str = Convert.ToString(objValue);
            // Exact inline-style fragments are removed, and the now possibly empty style=""
            // attribute goes after them. The fragments must match character for character, so
            // "text-align: center;" with a space survives.
            str = str.Replace("margin-left:30px;", "");
            str = str.Replace("text-align:center;", "");

            str = str.Replace("text-align:left;", "");

            str = str.Replace("text-align:right;", "");

            str = str.Replace("text-decoration:underline;", "");

            str = str.Replace(" style=\"\"", "");

            // Encoded tags for these elements are removed as whole units before the generic &lt;
            // and &gt; removal further down. Without this step, that removal would leave bare tag
            // names such as "p" or "strong" in the text.
            str = str.Replace("&lt;p&gt;", "");
            str = str.Replace("&lt;/p&gt;", "");
            str = str.Replace("&lt;span&gt;", "");
            str = str.Replace("&lt;/span&gt;", "");
            str = str.Replace("&lt;strong&gt;", "");
            str = str.Replace("&lt;/strong&gt;", "");
            str = str.Replace("&lt;em&gt;", "");
            str = str.Replace("&lt;/em&gt;", "");
            str = str.Replace("&lt;ul&gt;", "");
            str = str.Replace("&lt;/ul&gt;", "");
            str = str.Replace("&lt;li&gt;", "");
            str = str.Replace("&lt;/li&gt;", "");
            str = str.Replace("&lt;ol&gt;", "");
            str = str.Replace("&lt;/ol&gt;", "");
            str = str.Replace("&lt;del&gt;", "");
            str = str.Replace("&lt;/del&gt;", "");


            // Real break tags are deleted outright, with no newline put in their place, so text on
            // either side joins directly.
            str = str.Replace("<br/>", "");
            str = str.Replace("<br>", "");
            str = str.Replace("<br\\>", "");
            str = str.Replace("&lt;", "");
            str = str.Replace("&gt;", "");
            // "&amp;nbsp;" must become a space before "&amp;" is deleted on a later step. In the
            // reverse order, "&amp;nbsp;" would end up as the stray text "nbsp;".
            str = str.Replace("&amp;nbsp;", " ");

            str = str.Replace("&amp;", "");
            str = str.Replace("&nbsp;", " ");
            return str;
        }

        /// <summary>
        /// 去除HTML标记
        /// </summary>
        /// <param name="htmlString"></param>
        /// <returns></returns>
        public static string ClearHtml(string htmlString)
        {
            ///*段标记*/
            string Sb286 = @"##em286.replace453##";
            ///*删除脚本*/
            htmlString = Regex.Replace(htmlString, @"<script[^>]*?>.*?</script>", "", RegexOptions.IgnoreCase);
            // Any tag carrying an inline text-indent in em units is replaced by the Sb286 marker,
            // so paragraph starts survive the tag stripping that follows. This first form also
            // consumes whitespace and the newline after the tag; the next line handles such tags
            // with no newline after them. A null htmlString makes Regex.Replace throw
            // ArgumentNullException.
            htmlString = Regex.Replace(htmlString, @"<.*(text-indent:\d*em;).*(""|')>\s*\n", Sb286, RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"<.*(text-indent:\d*em;).*(""|')>", Sb286, RegexOptions.IgnoreCase);
            ///*删除HTML*/
            htmlString = Regex.Replace(htmlString, @"<(.[^>]*)>", "", RegexOptions.IgnoreCase);
            // A line break and all whitespace after it are removed together, so indented source
            // lines are joined without any space between them.
            htmlString = Regex.Replace(htmlString, @"([\r\n])[\s]+", "", RegexOptions.IgnoreCase);
            // Comment openers and closers are removed separately. "<!--" swallows the rest of its
            // line because "." does not match a newline.
            htmlString = Regex.Replace(htmlString, @"-->", "", RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"<!--.*", "", RegexOptions.IgnoreCase);

            ///*大写的HTML*/
            htmlString = Regex.Replace(htmlString, @"&(quot|#34);", "/", RegexOptions.IgnoreCase);
            // Named and numeric forms of the same entity are both decoded, case-insensitively.
            htmlString = Regex.Replace(htmlString, @"&(amp|#38);", "&", RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"&(lt|#60);", "<", RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"&(gt|#62);", ">", RegexOptions.IgnoreCase);
            // &nbsp; at the end of a line becomes four spaces. This runs before the general rule
            // on the next line, which turns any remaining &nbsp; or &#160; into three spaces.
            htmlString = Regex.Replace(htmlString, @"&nbsp;\s*\n", "    ", RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"&(nbsp|#160);", "   ", RegexOptions.IgnoreCase);
            // These entities become the literal four-character texts shown, not the characters
            // themselves.
            htmlString = Regex.Replace(htmlString, @"&(iexcl|#161);", "/xa1", RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"&(cent|#162);", "/xa2", RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"&(pound|#163);", "/xa3", RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"&(copy|#169);", "/xa9", RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"&#(/d+);", "", RegexOptions.IgnoreCase);
            // Every < or > still present is deleted, including those just decoded from &lt; and
            // &gt;, so the result never contains angle brackets.
            htmlString = htmlString.Replace("<", "");
            htmlString = htmlString.Replace(">", "");
            // Whitespace after each paragraph marker is trimmed. The step after that removes every
            // CR, LF and tab, leaving the marker as the only paragraph separator in the output.
            htmlString = Regex.Replace(htmlString, Sb286 + @"\s*", Sb286, RegexOptions.IgnoreCase);
            htmlString = Regex.Replace(htmlString, @"\n|\r|\t", "", RegexOptions.IgnoreCase);
            return htmlString;
        }


        /// <summary>
        /// 输出JavaScript脚本
        /// </summary>
        /// <param name="Str"></param>
        public static void StrToScript(string Str)
        {
            // Writes straight into the current response, so it needs a live request; outside one
            // HttpContext.Current is null and this throws. Single quotes, line breaks and
            // backslashes are deleted from the script body before it is wrapped. Example:
            // alert('hi') is emitted as alert(hi).
            HttpContext context1 = HttpContext.Current;
            context1.Response.Write("<script>" + Str.Replace("'", "").Replace(Environment.NewLine, "").Replace("\r", "").Replace("\n", "").Replace(@"\", "") + "</script>");
        }

        /// <summary>
        /// 打开指定页面
        /// </summary>
        /// <param name="Url"></param>
        public static void UrlGoTo(string Url)
        {
            HttpContext context1 = HttpContext.Current;
            // Url is inserted unchanged between double quotes, so it must not contain a double
            // quote or a line break. Navigation happens only when the page's load event fires.
            // Assigning window.onload replaces any handler that was set earlier the same way.
            context1.Response.Write("<script>window.onload=function(e){window.location=\"" + Url + "\";};</script>");
        }

        /// <summary>
        /// 将字符串解码为HashTable
        /// </summary>
        /// <param name="Str"></param>
        public static Hashtable Str2HashTable(string Str)
        {
            // A new empty Hashtable, never null, is returned for null or empty input.
            Hashtable ht = new Hashtable();
            if (string.IsNullOrEmpty(Str))
                return ht;

            // Pairs are separated by § and key and value by ∝, the format HashTable2Str writes.
            // Example: "a∝1§b∝2§" gives {a:1, b:2}. The empty piece after the trailing § and any
            // piece with no ∝ or more than one ∝ are skipped.
            string[] pairs = Str.Split('§');
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] pair = pairs[i].Split('∝');
                if ((pair.Length == 2) && (pair[0] != ""))
                {
                    // This key is dropped whatever its value.
                    if (pair[0] == "@IsHistoryArchive")
                        continue;

                    // All spaces inside a key are removed, so " a b" and "ab" are the same key. A
                    // later pair with the same key overwrites the earlier value instead of
                    // throwing, as Add would.
                    if (ht[pair[0].Replace(" ", "")] != null)
                        ht[pair[0].Replace(" ", "")] = pair[1];
                    else
                        ht.Add(pair[0].Replace(" ", ""), pair[1]);
                }
            }
            return ht;
        }

        /// <summary>
        /// 将字符串解码为HashTable
        /// </summary>
        /// <param name="Str"></param>
        public static Hashtable Str3HashTable(string Str)
        {
            Hashtable ht = new Hashtable();
            if (string.IsNullOrEmpty(Str))
                return ht;

            // Same rules as Str2HashTable but with query-string separators & and =, and with no
            // reserved key. Values are not URL-decoded. A piece holding two '=' splits into three
            // parts and is dropped. Example: "a=1&b=x=y" gives only {a:1}.
            string[] pairs = Str.Split('&');
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] pair = pairs[i].Split('=');
                if ((pair.Length == 2) && (pair[0] != ""))
                {
                    if (ht[pair[0].Replace(" ", "")] != null)
                        ht[pair[0].Replace(" ", "")] = pair[1];
                    else
                        ht.Add(pair[0].Replace(" ", ""), pair[1]);
                }
            }
            return ht;
        }

        /// <summary>
        /// 将HashTable转换为唯一字符串
        /// </summary>
        public static string HashTable2Str(Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            // Each entry is written as key∝value§, including a trailing §, which Str2HashTable
            // skips when parsing. Order follows Hashtable enumeration, which need not match
            // insertion order. A null value throws on ToString. A key or value containing ∝ or §
            // will not parse back into the same pair.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            while (myEnumerator.MoveNext())
            {
                sb.Append(myEnumerator.Key.ToString() + "∝" + myEnumerator.Value.ToString() + "§");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 字符串转网页显示格式
        /// </summary>
        /// <param name="Str"></param>
        /// <returns></returns>
        public static string Str2Html(string Str)
        {
            // Null or empty input gives string.Empty.
            if (string.IsNullOrEmpty(Str))
                return string.Empty;

            // "\n\r" is replaced before "\r\n" and before the single characters, so each of the
            // four break forms becomes exactly one <br>. If single "\n" went first, "\r\n" would
            // turn into "\r<br>" and then "<br><br>".
            Str = Str.Replace("\n\r", "<br>");
            Str = Str.Replace("\r\n", "<br>");
            Str = Str.Replace("\n", "<br>");
            Str = Str.Replace("\r", "<br>");
            return Str;
        }

        /// <summary>
        /// 字符串转JS格式
        /// </summary>
        /// <param name="Str"></param>
        /// <returns></returns>
        public static string Str2JS(string Str)
        {
            // Null or empty input gives string.Empty.
            if (string.IsNullOrEmpty(Str))
                return string.Empty;

            // The first step targets the two-character text backslash followed by r, not a
            // carriage return.
            Str = Str.Replace("\\r", "<br>");
            Str = Str.Replace("\r\n", "<br>");
            Str = Str.Replace("\n", "<br>");
            Str = Str.Replace("\r", "<br>");
            // Backslashes are doubled before double quotes are escaped, so the backslash added for
            // a quote is not doubled again. Example: say "hi" becomes say \"hi\". Single quotes
            // are left as they are, so the result fits a double-quoted JavaScript or JSON string.
            Str = Str.Replace("\\", "\\\\");
            Str = Str.Replace("\"", "\\\"");
            return Str;
        }

        /// <summary>
        /// 日期格式化
        /// </summary>
        /// <param name="Str"></param>
        /// <returns></returns>
        public static string Str2Date(string Str)
        {
            // When the value's time reads 00:00:00 under the "HH:mm:ss" pattern, only the
            // yyyy-MM-dd form is returned. Otherwise the original string comes back unformatted,
            // so a non-midnight time keeps whatever format it arrived in.
            if (PublicFuction.CNullToDate(Str, "HH:mm:ss").Equals("00:00:00"))
                return PublicFuction.CNullToDate(Str, "yyyy-MM-dd");
            else
                return Str;
        }

        /// <summary>
        /// 返回能够无错误显示的换行 tab等XML串
        /// </summary>
        /// <param name="message">需要转换的字符串</param>
        /// <returns></returns>
        public static string GetReplacedMessage(string message)
        {
            // CRLF becomes the character reference &#13;, but a lone \n or \r is left. Commas and
            // backslashes are deleted, the double quote becomes &quot; and the single quote
            // becomes &lsquo;. A null message throws NullReferenceException.
            return message.Replace("\r\n", "&#13;").Replace(",", "").Replace("\"", "&quot;").Replace("'", "&lsquo;").Replace(@"\", "");
        }

        /// <summary>
        /// 接受数据
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string QueryString(string Key)
        {
            try
            {
                // Request[Key] searches the query string, form, cookies and server variables. A
                // missing key gives null, whose ToString throws; that exception, like a missing
                // HttpContext, is caught and turned into string.Empty.
                return HttpContext.Current.Request[Key].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// 将DataRow转成Json数据格式 
        /// </summary>
        /// <param name="dtRow"></param>
        /// <returns></returns>
        public static String Data2Json(DataRow dr)
        {
            StringBuilder sb = new StringBuilder();
            // The object is wrapped in parentheses, so the result is a JavaScript expression
            // rather than strict JSON.
            sb.Append("({");
            for (int j = 0; j < dr.Table.Columns.Count; j++)
            {
                sb.Append(j == 0 ? "" : ",");
                // Cells use their raw ToString rather than DR2String, so DateTime columns keep the
                // culture's default format. Column names go in unescaped, while values get <br>
                // conversion and then Str2JS escaping.
                sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2JS(Str2Html(dr[j].ToString())) + "\"");
            }
            sb.Append("})");

            return sb.ToString();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DR2Report(DataRow dr, string str)
        {
            // Every {ColumnName} placeholder is replaced with that column's cell text. Matching is
            // case-sensitive, and placeholders with no matching column stay in str. Example: "Qty:
            // {Qty}" with Qty=5 gives "Qty: 5".
            for (int j = 0, count = dr.Table.Columns.Count; j < count; j++)
            {
                string cname = dr.Table.Columns[j].ColumnName;

                str = str.Replace("{" + cname + "}", dr[j].ToString());
            }
            return str;
        }

        /// <summary>
        /// 重置DataRows的结构，在运用Table.Select后有效
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static DataTable DR2DataTable(DataRow[] drs)
        {
            // Returns null rather than an empty table for null or empty input, so callers must
            // check before use.
            if (drs == null || drs.Length == 0)
            {
                return null;
            }
            // Clone copies the column schema without rows. New rows are then built from each
            // source row's ItemArray, so the source rows stay in their own table. Every row is
            // assumed to match drs[0]'s columns.
            DataTable dt = drs[0].Table.Clone(); //复制DataRow的表结构
            for (int i = 0, b = drs.Length; i < b; i++)
            {
                dt.Rows.Add(drs[i].ItemArray); //将DataRow添加到DataTable中
            }
            return dt;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dtRow"></param>
        /// <returns></returns>
        public static String DR2Json(DataRow dr)
        {
            StringBuilder sb = new StringBuilder();
            // Unlike Data2Json(DataRow), there are no surrounding parentheses, and cells are
            // formatted through DR2String, so date columns follow its rules.
            sb.Append("{");
            for (int j = 0, count = dr.Table.Columns.Count; j < count; j++)
            {
                sb.Append(j == 0 ? "" : ",");
                sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2JS(Str2Html(DR2String(dr, j))) + "\"");
            }
            sb.Append("}");

            return sb.ToString();
        }

        public static String DR2String(DataRow dr, int i)
        {
            // Only columns whose type name is DateTime are formatted. The date-only form is chosen
            // when the time reads midnight or the date form comes back empty, and the seconds are
            // dropped when they are zero. Example: a value at 08:30:00 is written as yyyy-MM-dd
            // HH:mm, one at 08:30:15 as yyyy-MM-dd HH:mm:ss, and one at 00:00:00 as yyyy-MM-dd.
            // Any other type uses the cell's ToString.
            if (dr.Table.Columns[i].DataType.Name.Equals("DateTime"))
            {
                if (PublicFuction.CNullToDate(dr[i], "HH:mm:ss").Equals("00:00:00") || PublicFuction.CNullToDate(dr[i], "yyyy-MM-dd").Equals(string.Empty))
                    return PublicFuction.CNullToDate(dr[i], "yyyy-MM-dd");
                else
                    if (PublicFuction.CNullToDate(dr[i], "ss").Equals("00"))
                        return PublicFuction.CNullToDate(dr[i], "yyyy-MM-dd HH:mm");
                    else
                        return PublicFuction.CNullToDate(dr[i], "yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                return dr[i].ToString();
            }
        }

        public static String DR2String(DataRow dr, string ColumnName)
        {
            // Same formatting as the index overload. An unknown column name skips the type test
            // and falls to dr[ColumnName], which throws ArgumentException for a column the table
            // does not have.
            if (dr.Table.Columns.Contains(ColumnName) && dr.Table.Columns[ColumnName].DataType.Name.Equals("DateTime"))
            {
                if (PublicFuction.CNullToDate(dr[ColumnName], "HH:mm:ss").Equals("00:00:00") || PublicFuction.CNullToDate(dr[ColumnName], "yyyy-MM-dd").Equals(string.Empty))
                    return PublicFuction.CNullToDate(dr[ColumnName], "yyyy-MM-dd");
                else
                    if (PublicFuction.CNullToDate(dr[ColumnName], "ss").Equals("00"))
                        return PublicFuction.CNullToDate(dr[ColumnName], "yyyy-MM-dd HH:mm");
                    else
                        return PublicFuction.CNullToDate(dr[ColumnName], "yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                return dr[ColumnName].ToString();
            }
        }

        /// <summary>
        /// 将dataTable转换为Json,取消Json返回的HTML编码，作为替代方案进行试用 2015年6月11日12:52:53
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data2JsonOld(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0, count = dt.Rows.Count; i < count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Rows are joined by a comma and newline.
                sb.Append(i == 0 ? string.Empty : ",\n");
                sb.Append("{");
                // Each object starts with an ObteLix_Json_Index member holding the row position,
                // and no key is quoted, so the output is a JavaScript literal rather than strict
                // JSON.
                sb.Append("ObteLix_Json_Index:" + i);
                for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                {
                    sb.Append(",");
                    // Values only get their double quotes escaped. Backslashes pass through raw,
                    // and line breaks are already <br> from Str2Html.
                    sb.Append(dr.Table.Columns[j].ColumnName + ":" + "\"" + Str2Html(DR2String(dr, j)).Replace("\"", "\\\"") + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }


        public static string FormatFilePath(string path)
        {
            // Backslashes become forward slashes first, which is why the following steps only test
            // for '/'. The leading-slash removal runs twice, so up to two leading slashes are
            // dropped, and one trailing slash is added if missing. Example: "\dir\sub" becomes
            // "/dir/sub", then "dir/sub", then "dir/sub/". Strings of length 0 or 1 are returned
            // after slash conversion alone, so "/" stays "/".
            path = FormatFileURL(path);

            //首部去'/'
            path = path.Length > 1 && path.Substring(0, 1).Equals("/") ? path.Substring(1, path.Length - 1) : path;

            //首部去'\'
            path = path.Length > 1 && path.Substring(0, 1).Equals("/") ? path.Substring(1, path.Length - 1) : path;

            //追加尾部'/'
            path = path.Length > 1 && !path.Substring(path.Length - 1, 1).Equals("/") ? string.Format("{0}{1}", path, "/") : path;

            //追加尾部'\'
            path = path.Length > 1 && !path.Substring(path.Length - 1, 1).Equals("/") ? string.Format("{0}{1}", path, "/") : path;

            return path;
        }

        public static string FormatFileURL(string url)
        {
            // A null url throws NullReferenceException.
            return url.Replace("\\", "/");
        }

        /// <summary>
        /// 将dataTable转换为Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data2Json(DataTable dt)
        {
            // Same layout as Data2JsonOld, but all keys, including ObteLix_Json_Index, are quoted
            // and values go through Str2JS. A cell containing a backslash or double quote
            // therefore stays a valid JSON string. Example: row 0 with Name = a"b gives
            // {"ObteLix_Json_Index":0,"Name":"a\"b"}. Column names themselves are not escaped.
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                sb.Append(i == 0 ? string.Empty : ",\n");
                sb.Append("{");
                sb.Append("\"ObteLix_Json_Index\":" + i);
                for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                {
                    sb.Append(",");
                    sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2JS(Str2Html(DR2String(dr, j))) + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 取消Json返回的HTML编码，作为替代方案进行试用 2015年6月11日12:52:53
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data2JsonNew(DataTable dt)
        {
            // The row number is written under the unquoted key Index, column keys are unquoted as
            // well, and rows are joined by a plain comma with no newline.
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0, count = dt.Rows.Count; i < count; i++)
            {
                DataRow dr = dt.Rows[i];
                sb.Append(i == 0 ? string.Empty : ",");
                sb.Append("{");
                sb.Append("Index:" + i);
                for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                {
                    sb.Append(",");
                    sb.Append(dr.Table.Columns[j].ColumnName + ":" + "\"" + Str2Html(DR2String(dr, j)).Replace("\"", "\\\"") + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }
        /// <summary>
        /// 取消Json返回的HTML编码，作为替代方案进行试用 带错误返回 2018年8月22日14:35:12 
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data2JsonNewWithError(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();
            // Any exception raised while building, for example a null dt failing on dt.Rows, is
            // caught and its message returned in place of the array. A caller can only tell JSON
            // from error text by inspecting the string.
            try
            {
                sb.Append("[");
                for (int i = 0, count = dt.Rows.Count; i < count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    sb.Append(i == 0 ? string.Empty : ",");
                    sb.Append("{");
                    sb.Append("Index:" + i);
                    for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                    {
                        sb.Append(",");
                        sb.Append(dr.Table.Columns[j].ColumnName + ":" + "\"" + Str2Html(DR2String(dr, j)).Replace("\"", "\\\"") + "\"");
                    }
                    sb.Append("}");
                }
                sb.Append("]");
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return sb.ToString();
        }

        /// <summary>
        /// 将DataRows[]转换为Json
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        public static string Data2JsonNew(DataRow[] drs)
        {
            // Mixes the two styles: an unquoted Index key, but quoted column keys and
            // Str2JS-escaped values. A null array throws, and an empty one gives "[]".
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < drs.Length; i++)
            {
                DataRow dr = drs[i];
                sb.Append(i == 0 ? string.Empty : ",");
                sb.Append("{");
                sb.Append("Index:" + i);
                for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                {
                    sb.Append(",");
                    sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2JS(Str2Html(DR2String(dr, j))) + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 将DataRow转成Json数据格式 
        /// </summary>
        /// <param name="dtRow"></param>
        /// <returns></returns>
        public static String Data3Json(DataRow dr)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("({");
            for (int j = 0; j < dr.Table.Columns.Count; j++)
            {
                sb.Append(j == 0 ? "" : ",");
                // Str2Date runs last, on text that has already had its breaks converted and quotes
                // escaped. A value whose time reads midnight is shortened to yyyy-MM-dd; every
                // other value is kept as escaped.
                sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2Date(Str2JS(Str2Html(dr[j].ToString()))) + "\"");
            }
            sb.Append("})");

            return sb.ToString();
        }

        /// <summary>
        /// 将DataRow转成Json数据格式 
        /// </summary>
        /// <param name="dtRow"></param>
        /// <returns></returns>
        public static String Data3JsonEs(DataRow dr)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("({");
            for (int j = 0; j < dr.Table.Columns.Count; j++)
            {
                sb.Append(j == 0 ? "" : ",");
                // Values go through Str2Date and then JScript escape, which percent-encodes
                // everything but letters, digits and a few symbols. Double quotes and line breaks
                // therefore become %22, %0A and so on, and cannot break the surrounding string.
                // Non-ASCII characters come out in the %uXXXX form.
                sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + escape(Str2Date(dr[j].ToString())) + "\"");
            }
            sb.Append("})");

            return sb.ToString();
        }

        /// <summary>
        /// 将dataTable转换为Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data3Json(DataTable dt)
        {
            // Output matches Data2Json(DataTable) except that rows are joined by a plain comma
            // with no newline.
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                sb.Append(i == 0 ? string.Empty : ",");
                sb.Append("{");
                sb.Append("\"ObteLix_Json_Index\":" + i);
                for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                {
                    sb.Append(",");
                    sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2JS(Str2Html(DR2String(dr, j))) + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 将table的部分数据转换为Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data3Json(DataTable dt, string[] Columns)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0, count = dt.Rows.Count; i < count; i++)
            {
                DataRow dr = dt.Rows[i];
                sb.Append(i == 0 ? string.Empty : ",");
                sb.Append("{");
                sb.Append("ObteLix_Json_Index:" + i);
                for (int j = 0, count1 = Columns.Length; j < count1; j++)
                {
                    sb.Append(",");
                    // Only the listed columns are written, in the given order, using raw ToString
                    // with no date formatting. A name not present in the table makes the row
                    // indexer throw, and the index key is written unquoted.
                    sb.Append("\"" + Columns[j] + "\"" + ":" + "\"" + Str2JS(Str2Html(dr[Columns[j]].ToString())) + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 去除HTML标签
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ParseHTMLTags(string HTMLStr)
        {
            // Deletes everything from each < to the next >. A lone < with no later > is kept, and
            // entities are not decoded. Example: "<b>x</b> < y" gives "x < y".
            return System.Text.RegularExpressions.Regex.Replace(HTMLStr, "<[^>]*>", "");
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string DataTable2Json(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            // Produces {"cols":[...],"rows":[...]}, where rows come from Data2Json(DataTable), so
            // each row object also carries ObteLix_Json_Index. Column names are written in quotes
            // without escaping.
            sb.Append("{");
            sb.Append("\"cols\":[");
            for (int i = 0, count = dt.Columns.Count; i < count; i++)
            {

                if (i > 0)
                    sb.Append(",");

                sb.Append(string.Format("\"{0}\"", dt.Columns[i].ColumnName));
            }
            sb.Append("],");
            sb.Append(string.Format("\"rows\":{0}", Data2Json(dt)));
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// dt1中的以ColumnName为关键字去search matchDT,生成的 Json置于ItemName中,查询语句SelectStr
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data2Json(DataTable dt, DataTable Item, string ItemName, string SelectStr, string ColumnName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0, count = dt.Rows.Count; i < count; i++)
            {
                DataRow dr = dt.Rows[i];
                sb.Append(i == 0 ? string.Empty : ",\n");
                sb.Append("{");
                sb.Append("ObteLix_Json_Index:" + i);
                for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                {
                    sb.Append(",");
                    sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2JS(Str2Html(DR2String(dr, j))) + "\"");
                }

                // SelectStr is a format string whose {0} receives this row's ColumnName value.
                // Example: "ParentID={0}" with value 7 selects the Item rows where ParentID=7. The
                // value is inserted without quoting, so text keys need their quotes written into
                // SelectStr itself.
                DataRow[] ItemDR = Item.Select(string.Format(SelectStr, dr[ColumnName].ToString()));
                sb.Append(",");
                // The matched child rows are nested through Data2Json(DataRow[]) under the
                // unquoted key ItemName. No match gives "[]" because Select returns an empty
                // array.
                sb.Append(ItemName + ":" + Data2Json(ItemDR));

                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 将dataTable某部分转换为Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data2Json(DataTable dt, int Begin, int End)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            // Writes rows Begin through End-1, clipped to the table's row count, so Begin at or
            // past End or past the last row gives "[]". A negative Begin makes dt.Rows throw. The
            // first written row gets no leading comma because of the i == Begin test, and
            // ObteLix_Json_Index keeps the absolute row number. Example: Begin=10 and End=20 on a
            // 15-row table write rows 10–14 with indexes 10–14.
            for (int i = Begin, count = dt.Rows.Count; i < End && i < count; i++)
            {
                DataRow dr = dt.Rows[i];
                sb.Append(i == 0 || i == Begin ? string.Empty : ",\n");
                sb.Append("{");
                sb.Append("\"ObteLix_Json_Index\":" + i);
                for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                {
                    sb.Append(",");
                    sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2JS(Str2Html(DR2String(dr, j))) + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 将DataTable部分列转换为Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data2Json(DataTable dt, string[] Columns)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0, count = dt.Rows.Count; i < count; i++)
            {
                DataRow dr = dt.Rows[i];
                sb.Append(i == 0 ? string.Empty : ",\n");
                sb.Append("{");
                sb.Append("ObteLix_Json_Index:" + i);
                // Only the listed columns are written, with raw ToString and no date formatting. A
                // name missing from the table throws, and rows are joined by a comma and newline.
                for (int j = 0, count1 = Columns.Length; j < count1; j++)
                {
                    sb.Append(",");
                    sb.Append("\"" + Columns[j] + "\"" + ":" + "\"" + Str2JS(Str2Html(dr[Columns[j]].ToString())) + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 将DataRows[]转换为Json
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        public static string Data2Json(DataRow[] drs)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");

            // Column names come from each row's own table, so rows from different tables each
            // write their own columns. A null array throws.
            for (int i = 0; i < drs.Length; i++)
            {
                DataRow dr = drs[i];
                sb.Append(i == 0 ? string.Empty : ",\n");
                sb.Append("{");
                sb.Append("ObteLix_Json_Index:" + i);
                for (int j = 0, c = dr.Table.Columns.Count; j < c; j++)
                {
                    sb.Append(",");
                    sb.Append("\"" + dr.Table.Columns[j].ColumnName + "\"" + ":" + "\"" + Str2JS(Str2Html(DR2String(dr, j))) + "\"");
                }
                sb.Append("}");
            }
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 将Hashtable转换为Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string Data2Json(Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("({");
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                // Every entry ends with a comma, so the final _Count member closes the list
                // without a dangling comma. Example: {a:"1"} gives ({"a":"1",_Count:1}). A null
                // value throws on ToString.
                sb.Append("\"" + myEnumerator.Key.ToString() + "\"" + ":" + "\"" + Str2JS(Str2Html(myEnumerator.Value.ToString())) + "\",");
            }
            sb.Append("_Count:" + ht.Count);

            sb.Append("})");

            return sb.ToString();
        }



        public static string Object2Json(object obj)
        {
            // Newtonsoft's default settings apply: null members are included and there is no
            // indentation.
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 将返回状态码转换为Json
        /// </summary>
        /// <returns></returns>
        public static string Code2Json(ReturnCode code)
        {
            // Code is written as a bare number. Message and Summary get <br> conversion and Str2JS
            // escaping, while Type gets only Str2Html. Every key is unquoted, and the object is
            // wrapped in parentheses.
            StringBuilder sb = new StringBuilder();
            sb.Append("({");
            sb.Append("Code:" + code.Code + ",");
            sb.Append("Message:" + "\"" + Str2JS(Str2Html(code.Message)) + "\",");
            sb.Append("Summary:" + "\"" + Str2JS(Str2Html(code.Summary)) + "\",");
            sb.Append("Type:" + "\"" + Str2Html(code.Type) + "\"");
            sb.Append("})");

            return sb.ToString();
        }

        #region 实体
        /// <summary>
        /// 实体列表转换Json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string List2Json<T>(List<T> list, bool encodeHTML)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");

            // A null or empty list gives "[]". The property list comes from the runtime type of
            // the first element and is reused for every element, so later elements must be of that
            // type; a null first element throws.
            if (list != null && list.Count > 0)
            {
                Type t = list[0].GetType();

                for (int i = 0; i < list.Count; i++)
                {
                    T entity = list[i];
                    sb.Append(i == 0 ? string.Empty : ",\n");
                    sb.Append("{");
                    sb.Append("ObteLix_Json_Index:" + i);
                    // GetEntityPropertyJson returns text that starts with a comma, which is what
                    // separates it from the index member written just before.
                    sb.Append(GetEntityPropertyJson(entity, t, encodeHTML));
                    sb.Append("}");
                }
            }

            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// 实体列表转换Json，默认进行HTML编码
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string List2Json<T>(List<T> list)
        {
            // Defaults encodeHTML to true.
            return List2Json<T>(list, true);
        }

        /// <summary>
        /// 实体转Json，默认进行HTML编码
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static string Entity2Json<T>(T entity)
        {
            // Defaults encodeHTML to true.
            return Entity2Json<T>(entity, true);
        }

        /// <summary>
        /// 实体转Json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <param name="encodeHTML">是否进行HTML编码</param>
        /// <returns></returns>
        public static string Entity2Json<T>(T entity, bool encodeHTML)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("({");

            // A null entity throws NullReferenceException here.
            Type entityType = entity.GetType();

            // The index is always 0, and the object is wrapped in parentheses like the other
            // single-object writers.
            sb.Append("ObteLix_Json_Index:" + 0);
            sb.Append(GetEntityPropertyJson(entity, entityType, encodeHTML));
            sb.Append("})");

            return sb.ToString();
        }

        /// <summary>
        /// 获取实体属性Json
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="encodeHTML"></param>
        /// <returns></returns>
        private static StringBuilder GetEntityPropertyJson(object entity, Type t, bool encodeHTML)
        {
            StringBuilder sb = new StringBuilder();
            // Public properties are read through reflection, in the order GetProperties returns
            // them, which the runtime does not promise to be declaration order.
            PropertyInfo[] pInfo = t.GetProperties();

            foreach (PropertyInfo prop in pInfo)
            {
                // GetValue is called with no index arguments, so an indexer property on the type
                // makes it throw.
                object oValue = prop.GetValue(entity, null);
                string pKey = prop.Name;

                // Each property is prefixed with a comma rather than suffixed, which relies on the
                // caller having already written a member before this text.
                sb.Append(",");

                if (oValue != null)
                {
                    // With encodeHTML the value goes through Str2Html and Str2JS before double
                    // quotes are escaped here. Without it only double quotes are escaped, and
                    // backslashes and line breaks pass through raw. Keys are unquoted property
                    // names.
                    sb.Append(pKey + ":" + "\"" + (encodeHTML ? Str2JS(Str2Html(oValue.ToString())) : oValue.ToString()).Replace("\"", "\\\"") + "\"");
                }
                else
                {
                    // A null property value is written as an empty string, so null and "" cannot
                    // be told apart in the output.
                    sb.Append(pKey + ":" + "\"\"");
                }
            }
            return sb;
        }
        #endregion

        /// <summary>
        /// 和ParameterList一样的方式，取得替代SQL
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public static string GetInsertSql(Hashtable ht, string TableName)
        {
            StringBuilder sqlnew = new StringBuilder();
            StringBuilder sqlkey = new StringBuilder();
            StringBuilder sqlvalue = new StringBuilder();

            // The script opens by declaring @ID, @RID_C and @RID_M and ends by assigning
            // SCOPE_IDENTITY() to @ID. Statements appended after it in the same batch can
            // therefore read the new row's identity from @ID.
            sqlnew.Append("Declare @ID bigint,@RID_C bigint ,@RID_M bigint \n");
            sqlnew.Append("Insert Into " + TableName + "\n(");
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                // Each key is bracketed and each value single-quoted after
                // PublicFuction.CStrToSqlStr, and an empty value becomes NULL. Column and value
                // order stay aligned because both lists are filled from the same enumeration.
                sqlkey.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()) + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sqlvalue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sqlvalue.Append("NULL,");
                }
            }
            if (!sqlkey.ToString().Equals(""))
            {
                // The trailing comma of each list is cut with Substring(Length - 1). With an empty
                // Hashtable, no column list or values are appended.
                sqlnew.Append(sqlkey.ToString().Substring(0, sqlkey.ToString().Length - 1) + "\n)Values(\n" + sqlvalue.ToString().Substring(0, sqlvalue.ToString().Length - 1) + ")\n");
            }
            sqlnew.Append("Select @ID=SCOPE_IDENTITY()\n");
            return sqlnew.ToString();
        }

        /// <summary>
        /// 和ParameterList一样的方式，取得替代SQL
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public static string GetInsertSql1(Hashtable ht, string TableName)
        {
            StringBuilder sqlnew = new StringBuilder();
            StringBuilder sqlkey = new StringBuilder();
            StringBuilder sqlvalue = new StringBuilder();

            sqlnew.Append("Insert Into " + TableName + "\n(");
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                sqlkey.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()) + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    // A value equal to getdate() in any case becomes the SQL call GetDate(). A
                    // value starting with @ is emitted unquoted, as a variable or parameter name,
                    // and all others are quoted. Example: {Created:"GETDATE()", Owner:"@UserID",
                    // Name:"x"} gives values GetDate(), @UserID and 'x' in enumeration order.
                    // There is no identity capture here, unlike GetInsertSql.
                    switch (myEnumerator.Value.ToString().ToLower())
                    {
                        case "getdate()":
                            sqlvalue.Append("GetDate(),");
                            break;
                        default:
                            if (myEnumerator.Value.ToString().Substring(0, 1).Equals("@"))
                                sqlvalue.Append(PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + ",");
                            else
                                sqlvalue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                            break;
                    }
                }
                else
                {
                    sqlvalue.Append("NULL,");
                }
            }
            if (!sqlkey.ToString().Equals(""))
            {
                sqlnew.Append(sqlkey.ToString().Substring(0, sqlkey.ToString().Length - 1) + "\n)Values(\n" + sqlvalue.ToString().Substring(0, sqlvalue.ToString().Length - 1) + ")\n");
            }
            return sqlnew.ToString();
        }

        /// <summary>
        /// 取得更新语句
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="TableName"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static string GetUpdateSql(Hashtable ht, string TableName, Int64 ID)
        {
            StringBuilder sqlnew = new StringBuilder();
            StringBuilder sqlvalue = new StringBuilder();
            sqlnew.Append("Update " + TableName + " Set ");
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                // Keys are bracketed but, unlike in the insert builders, not passed through
                // PublicFuction.CStrToSqlStr.
                sqlvalue.Append("\n [" + myEnumerator.Key.ToString() + "]=");

                // Whitespace-only values count as empty and are written as Null.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    switch (myEnumerator.Value.ToString().ToLower())
                    {
                        case "getdate()":
                            sqlvalue.Append("GetDate(),");
                            break;
                        default:

                            // A value that is exactly "@" is quoted as text instead of being
                            // treated as a variable name.
                            if (myEnumerator.Value.ToString().Substring(0, 1).Equals("@") && !myEnumerator.Value.ToString().Trim().Equals("@"))
                                sqlvalue.Append(PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + ",");
                            else
                                sqlvalue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                            break;
                    }
                }
                else
                {
                    sqlvalue.Append("Null,");
                }
            }
            if (!sqlvalue.ToString().Equals(""))
            {
                // Example result: Update T Set [A]='x', [B]=Null Where ID=5, with one assignment
                // per line. An empty Hashtable leaves just "Update T Set " with no WHERE clause.
                sqlnew.Append(sqlvalue.ToString().Substring(0, sqlvalue.ToString().Length - 1) + " \n Where ID=" + ID + " \n");
            }
            return sqlnew.ToString();
        }

        /// <summary>
        /// HashTable转Sql Update语句 2016年01月19日
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public static string HashTable2UpdateSql(Hashtable ht)
        {
            StringBuilder sqlnew = new StringBuilder();
            StringBuilder sqlvalue = new StringBuilder();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                // Only the SET list is produced, one [key]=value per line, with no Update keyword
                // or Where clause, for the caller to embed. Single quotes are doubled here instead
                // of calling PublicFuction.CStrToSqlStr.
                sqlvalue.Append("\n");
                sqlvalue.Append("[" + myEnumerator.Key.ToString() + "]=");
                string Value1 = myEnumerator.Value.ToString();

                if (!Value1.Trim().Equals(string.Empty))
                {
                    // Example with ars = 'ζ': the value "Expζ[Hits]+1" contains "Expζ", so it
                    // splits into "Exp" and "[Hits]+1" and [Key]=[Hits]+1 is written unquoted.
                    // Only the piece after the first separator is used, so any text after a second
                    // ζ is dropped.
                    if (Value1.IndexOf("Exp" + ars.ToString()) > -1)
                        sqlvalue.Append(Value1.Split(ars)[1] + ",");
                    else
                        sqlvalue.Append("'" + Value1.Replace("'", "''") + "',");
                }
                else
                {
                    sqlvalue.Append("Null,");
                }
            }
            if (!sqlvalue.ToString().Equals(""))
            {
                sqlnew.Append(sqlvalue.ToString().Substring(0, sqlvalue.ToString().Length - 1) + " \n");
            }
            return sqlnew.ToString();
        }

        /// <summary>
        /// 取得更新语句2
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="TableName"></param>
        /// <param name="Condition">Update修改记录的条件，SQLServer语法，支持子查询</param>
        /// <returns></returns>
        public static string GetUpdateSql(Hashtable ht, string TableName, string Condition)
        {
            StringBuilder sqlnew = new StringBuilder();
            StringBuilder sqlvalue = new StringBuilder();
            sqlnew.Append("Update " + TableName + " Set ");
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                sqlvalue.Append("\n [" + myEnumerator.Key.ToString() + "]=");
                // getdate() is checked before the emptiness test and uses continue to skip the
                // rest of the loop body. There is no @ variable handling here, so "@x" is written
                // as the quoted string '@x'.
                switch (myEnumerator.Value.ToString().ToLower())
                {
                    case "getdate()":
                        sqlvalue.Append("GetDate(),");
                        continue;
                    default:
                        break;
                }

                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sqlvalue.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sqlvalue.Append("Null,");
                }
            }
            if (!sqlvalue.ToString().Equals(""))
            {
                // Condition is appended after "Where 1=1 ", so it must begin with a connector such
                // as "And ID=5". An empty Condition produces an update of every row.
                sqlnew.Append(sqlvalue.ToString().Substring(0, sqlvalue.ToString().Length - 1) + " \n Where 1=1 " + Condition + " \n");
            }
            return sqlnew.ToString();
        }

        /// <summary>
        /// DataTable排序
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="dataRowObject"></param>
        public static DataTable TableSort(DataTable dt, string columnName, string sort)
        {
            // In-place selection sort. For each position i it finds the smallest (ASC) or largest
            // (DESC) remaining value of columnName, compared as the values
            // PublicFuction.CNullToDec returns, and swaps that row's cells with row i column by
            // column. Any other sort text, checked case-insensitively, leaves selectIndex at i, so
            // nothing moves. Comparisons grow as n², and the passed table itself is changed and
            // returned.
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                int selectIndex = i;

                for (int j = i + 1; j < dt.Rows.Count; ++j)
                {
                    if (sort.ToUpper() == "ASC")
                    {
                        if (PublicFuction.CNullToDec(dt.Rows[selectIndex][columnName]) > PublicFuction.CNullToDec(dt.Rows[j][columnName]))
                        {
                            selectIndex = j;
                        }
                    }
                    else if (sort.ToUpper() == "DESC")
                    {
                        if (PublicFuction.CNullToDec(dt.Rows[selectIndex][columnName]) < PublicFuction.CNullToDec(dt.Rows[j][columnName]))
                        {
                            selectIndex = j;
                        }
                    }
                }
                for (int k = 0; k < dt.Columns.Count; ++k)
                {
                    // The cell from row i is held as its ToString text during the swap and written
                    // back through the column's type conversion. A DBNull cell is therefore
                    // carried as an empty string.
                    string temp = null;
                    temp = dt.Rows[i][k].ToString();
                    dt.Rows[i][k] = dt.Rows[selectIndex][k];
                    dt.Rows[selectIndex][k] = temp;
                }
            }
            return dt;
        }

        /// <summary>
        /// 字符按字节长度截取
        /// </summary>
        /// <param name="StringToSplit"></param>
        /// <param name="Length"></param>
        /// <returns></returns>
        public static string SplitStringByLength(string StringToSplit, int Length)
        {
            // Lengths below 2 return the input unsplit. This also stops the recursion below from
            // looping forever when a single two-unit character could never fit.
            if (Length < 2)
                return StringToSplit;
            // Characters from 一 through 龥, the common CJK ideograph block, count as two units;
            // everything else counts as one.
            Regex r = new Regex(@"[一-龥]+", RegexOptions.Compiled);
            char[] chars = StringToSplit.ToCharArray();
            StringBuilder sb = new StringBuilder();
            int num = 0;
            string erstr = "";
            for (int i = 0; i < chars.Length; i++)
            {
                if (r.IsMatch(chars[i].ToString()))
                    num = num + 2;
                else
                    num = num + 1;
                if (num <= Length)
                {
                    sb.Append(chars[i]);
                }
                else
                {
                    break;
                }
            }
            erstr = sb.ToString();
            // Any text left over is split recursively, and the pieces are joined with §. Example
            // with Length 4: "ab中文" takes "ab中" (1+1+2 = 4); "文" would make 6, so it starts the
            // next piece, giving "ab中§文". A null StringToSplit throws on ToCharArray.
            if (StringToSplit != sb.ToString())
            {
                erstr = SplitStringByLength(StringToSplit.Substring(erstr.Length), Length);
                return sb.Append("§" + erstr).ToString();
            }
            else
            {
                return sb.ToString();
            }
        }

        /// <summary>
        /// 2014上半年绩效自定义添加结束时间  2014年8月20日13:54:30 当日下一周 -7 当月月末 -30 6月20日
        /// </summary>
        /// <param name="EndDateType"></param>
        /// <returns></returns>
        public static string SetEndDate(string EndDateType)
        {
            string Result = "";
            if (EndDateType.Equals("-7"))//当日下一周 -7
            {
                // DayOfWeek numbers Sunday as 0, so 7 - week is the number of days to the next
                // Sunday. On a Wednesday (3) it adds 4; on a Sunday it adds 7, a full week ahead.
                DayOfWeek d = System.DateTime.Now.DayOfWeek;

                int week = Convert.ToInt32(d);

                int day = 7 - week;

                Result = System.DateTime.Now.AddDays(day).Date.ToString("yyyy-MM-dd");

            }
            else if (EndDateType.Equals("-30"))//当月月末 -30
            {
                // The first of the current month plus one month minus one day gives the last day
                // of this month.
                Result = System.DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM") + "-01").AddMonths(1).AddDays(-1).ToString("yyy-MM-dd");
            }
            else
            {
                // Any other text must parse as an integer or int.Parse throws. A value of 0 or
                // more gives today plus that many days; a negative value leaves Result empty.
                if (int.Parse(EndDateType) >= 0)//6月20日
                {
                    Result = System.DateTime.Now.AddDays(Double.Parse(EndDateType)).ToString("yyyy-MM-dd");
                }
            }
            return Result;
        }

        #region 数组操作

        /// <summary>
        /// 返回字段值以逗号分隔形成的字符串
        /// </summary>
        /// <param name="dt">datatable</param>
        /// <param name="Colnum">字段名</param>
        public static string Table2Str(DataTable dt, string Colnum)
        {
            StringBuilder sqlnew = new StringBuilder();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Values are joined with commas and no quoting, so a value that contains a comma
                // cannot be told apart from two values afterward. An unknown column name throws.
                sqlnew.Append((i == 0 ? string.Empty : ",") + dt.Rows[i][Colnum].ToString());
            }
            return sqlnew.ToString();
        }

        /// <summary>
        /// 返回字段值以逗号分隔形成的字符串
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <param name="Colnum">字段名</param>
        public static string DataRow2Str(DataRow[] dr, string Colnum)
        {
            StringBuilder sqlnew = new StringBuilder();
            for (int i = 0; i < dr.Length; i++)
            {
                // Same joining as Table2Str, over an array of rows such as the result of
                // DataTable.Select. A null array throws.
                sqlnew.Append((i == 0 ? string.Empty : ",") + dr[i][Colnum].ToString());
            }
            return sqlnew.ToString();
        }

        /// <summary>
        /// 返回字段值以逗号分隔形成的字符串
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="Colnum"></param>
        /// <param name="Begin"></param>
        /// <param name="End"></param>
        /// <returns></returns>
        public static string Table2Str(DataTable dt, string Colnum, int Begin, int End)
        {
            StringBuilder sqlnew = new StringBuilder();
            // Rows Begin through End-1 are taken, clipped to the table size, with no leading comma
            // on the first written row, as in Data2Json(dt, Begin, End).
            for (int i = Begin; i < End && i < dt.Rows.Count; i++)
            {
                sqlnew.Append((i == 0 || i == Begin ? string.Empty : ",") + dt.Rows[i][Colnum].ToString());
            }
            return sqlnew.ToString();
        }

        #endregion

        /// <summary>
        /// 将秒数转换成分秒
        /// </summary>
        /// <param name="obj">秒数</param>
        /// <returns>XX分XX秒</returns>
        public static string SecondToMinuteAndSecond(Object obj)
        {
            // Delegates entirely to Second2Time, so the text also includes days and hours when the
            // count reaches them.
            return Second2Time(obj);
        }

        /// <summary>
        /// 将时间转成长度
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string Second2Time(Object obj)
        {
            // Splits a count of seconds into days, hours, minutes and seconds, and skips any unit
            // that is zero. Example: 90061 gives 1天 (86400), leaving 3661; then 1小时, leaving 61;
            // then 1分钟 and 1秒. Exactly 3600 gives "1小时", and zero or a negative count gives an
            // empty string.
            Int64 second = PublicFuction.CNullToInt64(obj);
            string Time = string.Empty;
            if (second >= 86400)
            {
                Time = Time + PublicFuction.CNullToInt64(((second - (second % 86400)) / 86400)).ToString() + "天";
                second = second % 86400;
            }
            if (second >= 3600)
            {
                Time = Time + PublicFuction.CNullToInt64(((second - (second % 3600)) / 3600)).ToString() + "小时";
                second = second % 3600;
            }
            if (second >= 60)
            {
                Time = Time + PublicFuction.CNullToInt64(((second - (second % 60)) / 60)) + "分钟";
                second = second % 60;
            }
            Time = Time + (second % 60 > 0 ? (second % 60) + "秒" : string.Empty);
            return Time;
        }

        #region 日期操作

        /// <summary>
        /// 日期转中文读法
        /// </summary>
        /// <param name="Date"></param>
        /// <returns>早上、中午、下午、晚上</returns>
        public static string Date2CH(DateTime obj)
        {
            // The time is read as the number HHmm. Example: 13:45 gives 1345, which is not below
            // 1100 but is below 1400, so 中午 is returned. The bounds are 11:00, 14:00 and 18:00,
            // each exclusive.
            Int64 timepoint = PublicFuction.CNullToInt64(obj.ToString("HHmm"));
            if (timepoint < 1100)
            {
                return "早上";
            }
            else if (timepoint < 1400)
            {
                return "中午";
            }
            else if (timepoint < 1800)
            {
                return "下午";
            }
            else
            {
                return "晚上";
            }
        }

        /// <summary>
        /// 根据日期返回周几
        /// </summary>
        /// <param name="Date"></param>
        /// <returns></returns>
        public static string Date2Week(DateTime Date)
        {
            // The array is Monday-first, so the switch maps Monday to 1 through Sunday to 7, and
            // week[t - 1] picks the name. The default branch runs only for a DayOfWeek value
            // outside the seven named ones and gives Monday.
            string timeRange = "星期一,星期二,星期三,星期四,星期五,星期六,星期日";
            string[] week = timeRange.Split(',');
            int t = 1;
            switch (Date.DayOfWeek)
            {
                case DayOfWeek.Friday://返回根据公历确定的日期是星期五
                    t = 5;
                    break;
                case DayOfWeek.Monday://返回根据公历确定的当日是星期一
                    t = 1;
                    break;
                case DayOfWeek.Saturday://返回根据公历确定的当日是星期六
                    t = 6;
                    break;
                case DayOfWeek.Sunday://返回根据公历确定的当日是星期日
                    t = 7;
                    break;
                case DayOfWeek.Thursday://返回根据公历确定的当日是星期四
                    t = 4;
                    break;
                case DayOfWeek.Tuesday://返回根据公历确定的当日是星期二
                    t = 2;
                    break;
                case DayOfWeek.Wednesday://返回根据公历确定的当日是星期三
                    t = 3;
                    break;
                default:
                    t = 1;
                    break;
            }
            return week[t - 1];
        }
        #endregion

        #region SQL On NULL
        /// <summary>
        /// 判断字符串是否为空，为空则返回Null，否则参数加单引号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string IsNull(string str)
        {
            // Whitespace-only text gives the SQL keyword Null. Otherwise the original, untrimmed
            // text is wrapped in single quotes, with any quote inside left as it is. A null str
            // throws.
            return (str.Trim().Equals(string.Empty) ? "Null" : "'" + str + "'");
        }
        #endregion

        #region 字符批量转换函数
        /// <summary>
        /// 返回指定字符的ASCII码
        /// </summary>
        /// <param name="character">将返回ASCII码的字符</param>
        /// <returns>指定字符的ASCII码值</returns>
        public static int Str2Asc(string character)
        {
            // Only single-character strings are converted; any other length gives 0. ASCIIEncoding
            // encodes a character above 127 as '?', so such characters return 63.
            if (character.Length == 1)
            {
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                int intAsciiCode = (int)asciiEncoding.GetBytes(character)[0];
                return (intAsciiCode);
            }
            else
            {
                return (0);
            }
        }
        #endregion

        public static bool IsImg(string url)
        {
            // The text after the last dot, lower-cased, is compared with the list. Example:
            // "a/Photo.PNG" gives "png" and returns true, while a name with no dot returns false.
            // A query string after the extension makes the comparison fail.
            string[] arrary = url.Split('.');
            if (arrary.Length < 2)
                return false;

            string types = "jpg,gif,jpeg,bmp,png";
            string[] arr = types.Split(',');
            int Len = arr.Length;
            for (int i = 0; i < Len; i++)
            {
                if (arr[i].Equals(arrary[arrary.Length - 1].ToLower()))
                    return true;
            }
            return false;
        }

        #region ASCII码转字符
        /// <summary>
        /// 将指定的ASCII码变换为字符
        /// </summary>
        /// <param name="asciiCode">待变换的ASCII码</param>
        /// <returns></returns>
        public static string Asc2Chr(int asciiCode)
        {
            // Codes 0–255 are accepted, but ASCIIEncoding decodes bytes above 127 as '?', so only
            // 0–127 map to their own characters. Codes outside 0–255 give an empty string.
            if (asciiCode >= 0 && asciiCode <= 255)
            {
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                byte[] byteArray = new byte[] { (byte)asciiCode };
                string strCharacter = asciiEncoding.GetString(byteArray);
                return (strCharacter);
            }
            else
            {
                return (string.Empty);
            }
        }
        #endregion

        public static string unescape(string str)
        {
            // Null and empty pass through unchanged. Anything else goes to JScript's global
            // unescape, which decodes %XX and %uXXXX sequences.
            if (!string.IsNullOrEmpty(str))
            {
                return Microsoft.JScript.GlobalObject.unescape(str);
            }
            return str;
        }

        public static string escape(string str)
        {
            // Null and empty pass through unchanged. Anything else goes to JScript's global
            // escape, which percent-encodes everything but letters, digits and the symbols
            // @*_+-./.
            if (!string.IsNullOrEmpty(str))
            {
                return Microsoft.JScript.GlobalObject.escape(str);
            }
            return str;
        }

        /// <summary>
        /// Hash转标准ParameterList
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public static ParameterList Hashtable2Pl(Hashtable ht)
        {
            ParameterList pl1 = new ParameterList();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                // Each entry becomes a VarChar parameter named by its key, with size 0 and the
                // value first passed through PublicFuction.CStrToSqlStr. The parameters are added
                // in Hashtable enumeration order.
                pl1.addParameter(myEnumerator.Key.ToString(), SqlDbType.VarChar, 0, PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()));
            }
            return pl1;
        }

        /// <summary>
        /// Hash转标准ParameterList（无SQL过滤）
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public static ParameterList Hashtable2PlNoTrans(Hashtable ht)
        {
            ParameterList pl1 = new ParameterList();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            while (myEnumerator.MoveNext())
            {
                // Same as Hashtable2Pl, but the value is passed as it is and the size is 360000.
                pl1.addParameter(myEnumerator.Key.ToString(), SqlDbType.VarChar, 360000, myEnumerator.Value.ToString());
            }
            return pl1;
        }

        /// <summary>
        /// 从数据集中统一取出返回码和返回简述
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static ReturnCode Data2Code(DataTable dt, ref ReturnCode code)
        {
            // Runs only when the table has a column named NS_Code and at least one row. It then
            // reads positions 0 and 1 of the first row rather than NS_Code by name, so the code
            // must be the first column and the summary the second. The same object is updated
            // through ref and also returned; otherwise it is returned unchanged.
            if (dt != null && dt.Columns.Contains("NS_Code") && dt.Rows.Count > 0)
            {
                code.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                code.Summary = dt.Rows[0][1].ToString();
            }
            return code;
        }

        #region  Excel处理

        /// <summary>
        /// 读取Excel
        /// </summary>
        /// <param name="FileName">绝对路径</param>

        public static DataTable Excel2Data(string FileName)
        {
            try
            {

                // Loading is handed to Tools.Excel.Load with an empty second argument. Any failure
                // is rethrown as a plain Exception whose message carries only the original message
                // text.
                Tools.Excel ex = new Tools.Excel();
                DataTable dt = ex.Load(FileName, string.Empty);

                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception("读取Excel文件失败！\n1.请确认工作区命名建议使用“Sheet1”；\n2." + ex.Message);
            }
        }

        /// <summary>
        /// 读取Excel
        /// </summary>
        /// <param name="FileName">绝对路径</param>
        public static DataTable Excel2DataS(string FileName)
        {
            try
            {
                Tools.Excel ex = new Tools.Excel();
                // Uses the single-argument Load overload; failures are rewrapped the same way but
                // without the sheet-name hint.
                DataTable dt = ex.Load(FileName);
                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception("读取Excel文件失败！" + ex.Message);

            }
        }

        #endregion

        /// <summary>
        /// 根据实际时间进行格式化
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FormatDate(object str)
        {
            // Same rules as DR2String's date branch. Midnight or an empty date form gives
            // yyyy-MM-dd, zero seconds give yyyy-MM-dd HH:mm, and anything else gives yyyy-MM-dd
            // HH:mm:ss.
            if (PublicFuction.CNullToDate(str, "HH:mm:ss").Equals("00:00:00") || PublicFuction.CNullToDate(str, "yyyy-MM-dd").Equals(string.Empty))
                return PublicFuction.CNullToDate(str, "yyyy-MM-dd");
            else
                if (PublicFuction.CNullToDate(str, "ss").Equals("00"))
                    return PublicFuction.CNullToDate(str, "yyyy-MM-dd HH:mm");
                else
                    return PublicFuction.CNullToDate(str, "yyyy-MM-dd HH:mm:ss");
        }

        #region  文件加密函数
        //生成MD5摘要
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                // The whole file is hashed. The 16-byte digest is written as 32 lowercase hex
                // characters, two per byte from the "x2" format.
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file, is rethrown with this prefix plus the
                // original message.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
        //生成MD5摘要
        public static string GetMD5HashFromFile(FileStream file)
        {
            try
            {
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                // Hashes from the stream's current position to its end and then closes the
                // caller's stream, so the stream cannot be reused afterward.
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 截取字符串，超出部分加...
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="length">截取长度</param>
        /// <returns></returns>
        public static string CutStrLen(string str, int length)
        {
            // Characters above 127 count as two units and others as one. When the count passes
            // length, the text is cut two characters before the offending one and "..." is
            // appended. If it never passes, the trimmed string is returned. Example: "abcdef" with
            // length 4 reaches 5 at "e" (pos 4), giving "ab...". The cut is taken from the
            // untrimmed str.
            string result = str.Trim();
            int byteLen = 0;
            int pos = 0;
            foreach (char c in str)
            {
                if (c > 127)
                {
                    byteLen += 2;
                }
                else
                {
                    byteLen++;
                }

                if (byteLen > length)
                {
                    result = str.Substring(0, Math.Max(pos - 2, 0)) + "...";
                    break;
                }
                pos++;
            }
            return result;
        }

        public static string ToHexString(string s)
        {
            // Characters that NeedToEncode flags are replaced by their UTF-8 bytes in percent
            // form; letters, digits and the listed punctuation stay as they are. Example: "a b"
            // gives "a%20b".
            char[] charArray = s.ToCharArray();
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < charArray.Length; i++)
            {
                bool indoEncode = NeedToEncode(charArray[i]);
                if (indoEncode)
                {
                    string sH = ToHexString(charArray[i]);
                    sb.Append(sH);
                }
                else
                {
                    sb.Append(charArray[i]);
                }
            }
            return sb.ToString();
        }

        public static string Replace(string str, DataRow dr)
        {
            // Each (ColumnName) is replaced with that column's cell text. Parentheses are the
            // markers here, where DR2Report uses braces. Example: "(Qty) pcs" with Qty = 5 gives
            // "5 pcs".
            for (int i = 0, count = dr.Table.Columns.Count; i < count; i++)
            {
                str = str.Replace("(" + dr.Table.Columns[i].ColumnName + ")", dr[dr.Table.Columns[i].ColumnName].ToString());
            }
            return str;
        }

        /// <summary>
        /// 根据ColumnNames将DataRow替换到str中
        /// </summary>
        /// <param name="str"></param>
        /// <param name="dr"></param>
        /// <param name="ColumnNames"></param>
        /// <returns></returns>
        public static string Replace(string str, DataRow dr, string[] ColumnNames)
        {
            for (int i = 0, count = ColumnNames.Length; i < count; i++)
            {
                // Only the listed columns are replaced; a listed name not in the table makes the
                // row indexer throw.
                str = str.Replace("(" + ColumnNames[i] + ")", dr[ColumnNames[i]].ToString());
            }
            return str;
        }

        /// <summary>
        /// 自定义特殊值替换，参数start，end为DataRow中特殊标识字符串在str中的起始位置与截止位置
        /// </summary>
        /// <param name="str"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static string Replace(string str, DataRow dr, string start, string end)
        {
            for (int i = 0, count = dr.Table.Columns.Count; i < count; i++)
            {
                // start and end are the marker texts placed around a column name. Example: start
                // "[#" and end "#]" replace "[#Qty#]" with the Qty cell.
                str = str.Replace(start + dr.Table.Columns[i].ColumnName + end, dr[dr.Table.Columns[i].ColumnName].ToString());
            }
            return str;
        }

        private static bool NeedToEncode(char chr)
        {
            // Any character above 127 is always encoded, even a letter, because that test runs
            // before IsLetterOrDigit. Remaining ASCII letters and digits are kept, and other ASCII
            // is kept only when it appears in this set.
            string sRetPlanetPC = "$-_.+!*'(),@=&";
            if (chr > 127)
                return true;
            if (char.IsLetterOrDigit(chr))
                return false;
            if (sRetPlanetPC.IndexOf(chr) >= 0)
                return false;
            else
                return true;
        }
        private static string ToHexString(char chr)
        {
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] encodedBytes = utf8.GetBytes(chr.ToString());
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                // Each UTF-8 byte is written as % followed by Convert.ToString(b, 16), which gives
                // lowercase hex digits.
                sb.AppendFormat("%{0}", Convert.ToString(encodedBytes[i], 16));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取客户端真实IP地址
        /// </summary>
        /// <returns></returns>
        public static string GetHostAddress()
        {
            // The connection's address is taken from the request, with the REMOTE_ADDR server
            // variable as a fallback. Proxy headers are not read.
            string _ip = HttpContext.Current.Request.UserHostAddress;
            if (string.IsNullOrEmpty(_ip))
            {
                _ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            // Only a dotted IPv4 string that passes IsIP is returned. Anything else, including an
            // IPv6 value, falls back to the loopback literal.
            if (!string.IsNullOrEmpty(_ip) && IsIP(_ip))
            {
                return _ip;
            }
            return "127.0.0.1";
        }

        /// <summary>
        /// 判断字符串是否为合法IP地址
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsIP(string ip)
        {
            return Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }

        /// <summary>
        /// 2015年6月24日 获取看板页面数据，忽略Null值
        /// </summary>
        /// <returns></returns>
        public static string GetDashboardToJson(object chart)
        {
            // Null-valued members are left out of the output rather than written as null, which is
            // the difference from Object2Json.
            string json = JsonConvert.SerializeObject(chart, Newtonsoft.Json.Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

            return json;
        }

        /// <summary>
        /// 将XML转换为json格式
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string XML2JSON(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities.
            // Malformed XML makes LoadXml throw XmlException.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // Newtonsoft maps the root element to a top-level property, attributes to @-prefixed
            // names, and repeated sibling elements to arrays.
            string strJson = JsonConvert.SerializeXmlNode(doc).ToString();
            return strJson;
        }

        /// <summary>
        /// Encrypted data with encryption password
        /// </summary>
        /// <param name="toEncrypt"></param>
        /// <returns></returns>
        public static string AppEncrypt(string toEncrypt, string key)
        {
            //Get Key and Input Byte Array
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            // The key is the raw UTF-8 bytes of the key string with no hashing, so it must come to
            // 16, 24 or 32 bytes, or setting Key throws.
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

            //RijnadalManaged Encrypt
            RijndaelManaged rManaged = new RijndaelManaged();
            rManaged.Key = keyBytes;
            // ECB uses no IV, so AppDecrypt needs only the same key to reverse it. PKCS7 padding
            // rounds the output up to a multiple of 16 bytes, adding a whole block when the input
            // is already aligned.
            rManaged.Mode = CipherMode.ECB;
            rManaged.Padding = PaddingMode.PKCS7;
            ICryptoTransform transType = rManaged.CreateEncryptor();
            byte[] outPutBytes = transType.TransformFinalBlock(inputBytes, 0, inputBytes.Length);

            //return Base64 affer convert
            return Convert.ToBase64String(outPutBytes, 0, outPutBytes.Length);
        }

        /// <summary>
        /// Decryption data with encryption password
        /// </summary>
        /// <param name="toDecrypt"></param>
        /// <returns></returns>
        public static string AppDecrypt(string toDecrypt, string key)
        {
            //Get Key and Input Convert From Base64 Byte Array
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            // Input must be the Base64 produced by AppEncrypt with the same key. Invalid Base64
            // throws FormatException, and a wrong key usually fails at padding removal with
            // CryptographicException.
            byte[] inputBytes = Convert.FromBase64String(toDecrypt);

            //RijnadalManaged Decrypt
            RijndaelManaged rManaged = new RijndaelManaged();
            rManaged.Key = keyBytes;
            rManaged.Mode = CipherMode.ECB;
            rManaged.Padding = PaddingMode.PKCS7;
            ICryptoTransform transType = rManaged.CreateDecryptor();
            byte[] outPutBytes = transType.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
            return System.Text.Encoding.UTF8.GetString(outPutBytes);
        }
        /// <summary>
        /// 默认key（web.config 的 AppEncryptKey）进行加密
        /// </summary>
        /// <param name="toEncrypt"></param>
        /// <returns></returns>
        public static string AppEncrypt(string toEncrypt)
        {
            // The key comes from appSettings["AppEncryptKey"]. If the setting is missing, key is
            // null, and GetBytes in the two-argument overload throws ArgumentNullException.
            string key = System.Configuration.ConfigurationManager.AppSettings["AppEncryptKey"];

            return AppEncrypt(toEncrypt, key);
        }
        /// <summary>
        /// 默认key（web.config 的 AppEncryptKey）进行解密
        /// </summary>
        /// <param name="toDecrypt"></param>
        /// <returns></returns>
        public static string AppDecrypt(string toDecrypt)
        {
            // Reads the same setting as AppEncrypt(string), so both sides stay paired as long as
            // the configuration does not change.
            string key = System.Configuration.ConfigurationManager.AppSettings["AppEncryptKey"];

            return AppDecrypt(toDecrypt, key);
        }
        /// <summary>
        /// 根据AES算法对数据进行解密处理（java scricpt）
        /// </summary>
        /// <param name="toDecrypt"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static string DecryptByAES(string toDecrypt, string key, string iv)
        {
            // The ciphertext arrives as hex, not Base64. Only the first 32 characters of key are
            // used, so key must be at least that long or Substring throws, and they must encode to
            // 32 bytes for AES-256. iv must encode to 16 bytes. AesCryptoServiceProvider's
            // defaults of CBC mode and PKCS7 padding apply, and StreamReader decodes the plaintext
            // as UTF-8 by default.
            var encryptedBytes = HexStringToByteArray(toDecrypt);
            var AESKey = System.Text.Encoding.UTF8.GetBytes(key.Substring(0, 32));
            using (var aes = new AesCryptoServiceProvider())
            {
                aes.Key = AESKey;
                aes.IV = System.Text.Encoding.UTF8.GetBytes(iv);
                var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                using (var ms = new MemoryStream(encryptedBytes))
                {
                    using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        using (var sr = new System.IO.StreamReader(cs))
                        {
                            return sr.ReadToEnd();
                        }
                    }
                }
            }
        }

        public static string Encrypt(string str, string key, string Iv)
        {
            //Get Key and Input Byte Array
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(str);

            //RijnadalManaged Encrypt
            RijndaelManaged rManaged = new RijndaelManaged();
            rManaged.Key = keyBytes;
            // CBC with zero padding pads the input with zero bytes up to a 16-byte multiple, and
            // an input that is already aligned is not padded. Any decryptor must strip trailing
            // zeros itself. The key follows the same length rule as AppEncrypt, the IV must encode
            // to 16 bytes, and the output is Base64, whereas DecryptByAES reads hex.
            rManaged.Mode = CipherMode.CBC;
            rManaged.Padding = PaddingMode.Zeros;
            rManaged.IV = System.Text.Encoding.UTF8.GetBytes(Iv);
            ICryptoTransform transType = rManaged.CreateEncryptor();
            byte[] outPutBytes = transType.TransformFinalBlock(inputBytes, 0, inputBytes.Length);

            //return Base64 after convert
            return Convert.ToBase64String(outPutBytes, 0, outPutBytes.Length);
        }

        public static byte[] HexStringToByteArray(string s)
        {
            // Spaces are removed first, so "0a 1b" gives the bytes 0x0A and 0x1B. An odd number of
            // digits makes the last Substring(i, 2) throw ArgumentOutOfRangeException, and non-hex
            // text throws FormatException.
            s = s.Replace(" ", "");
            byte[] buffer = new byte[s.Length / 2];
            for (int i = 0; i < s.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            return buffer;
        }

        /// <summary>
        /// 根据AES CBC方式解密字符串
        /// </summary>
        /// <param name="toDecrypt"></param>
        /// <returns></returns>
        public static string AESDecryptWithCBC(string toDecrypt)
        {

            string key = "12345678900000001234567890000000";
            string iv = "1234567890000000";

            // Passes the fixed key and IV strings held in this method, 32 and 16 characters long,
            // which match the lengths DecryptByAES requires.
            return DecryptByAES(toDecrypt, key, iv);
        }
        /// <summary>
        /// 取得WS的方法
        /// </summary>
        /// <param name="url"></param>
        /// <param name="datastr"></param>
        /// <returns></returns>
        public static string GetWebRequestForSOAP(String url, String datastr)
        {
            Uri uri = new Uri(url);
            // Posts datastr as UTF-8 with a text/xml content type and returns the response body
            // decoded as UTF-8. An HTTP error status makes GetResponse throw WebException, which
            // is not caught here.
            WebRequest wr = WebRequest.Create(uri);
            wr.ContentType = "text/xml; charset=utf-8";
            wr.Method = "POST";
            using (Stream stream = wr.GetRequestStream())
            {
                byte[] data = Encoding.UTF8.GetBytes(datastr.ToString());
                stream.Write(data, 0, data.Length);
            }
            WebResponse response = wr.GetResponse();
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        /// <summary>
        /// post请求
        /// </summary>
        /// <param name="postUrl"></param>
        /// <param name="paramData"></param>
        /// <param name="dataEncode"></param>
        /// <returns></returns>
        public static string PostWebRequest(string postUrl, string paramData, Encoding dataEncode)
        {
            string ret = string.Empty;
            try
            {
                // A null encoding falls back to UTF-8 for the request body; the response is always
                // decoded as UTF-8 regardless.
                if (dataEncode == null) dataEncode = Encoding.UTF8;
                byte[] byteArray = dataEncode.GetBytes(paramData); //转化
                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
                webReq.Method = "POST";
                webReq.ContentType = "application/x-www-form-urlencoded";

                // ContentLength must equal the number of bytes written, so it is taken from the
                // encoded array rather than the string length.
                webReq.ContentLength = byteArray.Length;
                Stream newStream = webReq.GetRequestStream();
                newStream.Write(byteArray, 0, byteArray.Length); //写入参数
                newStream.Close();
                try
                {
                    HttpWebResponse response = (HttpWebResponse)webReq.GetResponse();
                    Stream stream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                    // Reads the body in 256-character chunks while Peek reports another character.
                    // Peek returns -1 at the end of the stream, which ends the loop.
                    while (sr.Peek() > 0)
                    {
                        Char[] Buf = new Char[256];
                        Int32 count = sr.Read(Buf, 0, Buf.Length);
                        String Result = new string(Buf, 0, count);
                        ret += Result;
                    }
                    sr.Close();
                    response.Close();
                    newStream.Close();
                }
                catch (WebException e)
                {
                    // For an HTTP error status, the error response's body is returned as though it
                    // were a normal result, so callers see the server's error text instead of an
                    // exception. A WebException with no response attached leaves e.Response null,
                    // and reading its stream then throws NullReferenceException.
                    HttpWebResponse response = (HttpWebResponse)e.Response;
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    ret = sr.ReadToEnd();
                }
            }
            catch (Exception)
            {
                // Rethrows the same exception with its stack trace intact.
                throw;
            }
            return ret;
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="headers"></param>
        /// <param name="Method"></param>
        /// <returns></returns>
        public static string GetWebRequest(string url, Dictionary<string, string> headers = null, string Method = "GET")
        {
            HttpWebRequest webReq = (HttpWebRequest)HttpWebRequest.Create(url);
            // The JSON content type is set even for GET, and no request body is ever written, so
            // methods that expect a body send none. Timeout is 20000 ms, and an error status makes
            // GetResponse throw WebException.
            webReq.ContentType = "application/json";
            webReq.Method = Method;
            webReq.Timeout = 20000;
            if (headers != null)
            {
                foreach (string key in headers.Keys)
                {
                    // Headers that WebHeaderCollection reserves for properties, such as
                    // Content-Type or User-Agent, make Headers.Add throw ArgumentException.
                    webReq.Headers.Add(key, headers[key]);
                }
            }
            HttpWebResponse webResponse = (HttpWebResponse)webReq.GetResponse();
            StreamReader sr = new StreamReader(webResponse.GetResponseStream());
            string jsonBody = sr.ReadToEnd();
            webResponse.Close();
            sr.Close();
            return jsonBody;
        }

        #region XSS跨站漏洞
        /// <summary>
        /// 校验开包
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public static bool VerifyXSS(Hashtable ht)
        {
            bool verify = false;
            string replaceResult = string.Empty;

            // Returns true at the first value that, after PublicFuction.CStrToSqlStr and
            // lower-casing, contains any of these words anywhere, even inside a longer word.
            // Example: "description" contains "script" and matches. Keys are not checked, and an
            // empty table returns false.
            Regex regObj = new Regex("script|style|expression|eval|onerror|javascript");

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                replaceResult = PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()).ToLower();
                verify = regObj.IsMatch(replaceResult);

                if (verify)
                    return verify;
            }

            return verify;
        }

        /// <summary>
        /// Hash转DataRow
        /// </summary>
        /// <param name="ht">hashtable</param>
        /// <returns>DataRow</returns>
        public static DataRow Hash2DataRow(Hashtable ht)
        {
            DataTable dt = new DataTable();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            string tempValue, tempKey;

            while (myEnumerator.MoveNext())
            {
                tempValue = myEnumerator.Value.ToString();
                tempKey = myEnumerator.Key.ToString();

                // One string-typed column is added per key, in enumeration order. A key is not
                // repeated within a Hashtable, so Add never meets a duplicate name.
                dt.Columns.Add(new DataColumn(tempKey, Type.GetType("System.String")));

            }

            DataRow dr = dt.NewRow();   //一行数据
            // Reset rewinds the same enumerator so the second pass can fill in the values. The row
            // is created but never added to dt.Rows, so it stays detached.
            myEnumerator.Reset();
            while (myEnumerator.MoveNext())
            {
                dr[myEnumerator.Key.ToString()] = myEnumerator.Value.ToString();
            }

            return dr;
        }

        /// <summary>
        /// Hash转DataTable
        /// </summary>
        /// <param name="ht">hashtable</param>
        /// <returns>DataRow</returns>
        public static DataTable Hash2DataTable(Hashtable ht)
        {
            DataTable dt = new DataTable();

            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            string tempValue, tempKey;

            while (myEnumerator.MoveNext())
            {
                tempValue = myEnumerator.Value.ToString();
                tempKey = myEnumerator.Key.ToString();

                dt.Columns.Add(new DataColumn(tempKey, Type.GetType("System.String")));
            }

            // Reset rewinds the enumerator so the second pass can fill the single row's values.
            myEnumerator.Reset();

            DataRow dr = dt.NewRow();   //一行数据
            while (myEnumerator.MoveNext())
            {
                dr[myEnumerator.Key.ToString()] = myEnumerator.Value.ToString();
            }
            // Unlike Hash2DataRow, the row is added, giving a one-row table.
            dt.Rows.Add(dr);

            return dt;

        }

        /// <summary>
        /// Hashtable转换xss s符过滤（罪行）
        /// HttpUtility.HtmlEncode不推荐使用 2018年9月13日09:52:06
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="excludeStr">不需要过滤的参数名称</param>
        /// <returns></returns>
        public static Hashtable XssHashTable(Hashtable ht, string excludeStr)
        {
            Hashtable newHt = new Hashtable();
            foreach (string key in ht.Keys)
            {
                // excludeStr is a comma-separated list of keys that are copied untouched. Names
                // must match exactly, with no trimming, so "a, b" excludes "a" and " b". The list
                // is rebuilt for each key.
                if (new List<string>(excludeStr.Split(',')).Contains(key))
                {
                    newHt.Add(key, ht[key]);
                }
                else
                {
                    // Only string values are encoded, and other types are copied as they are. A
                    // null value throws on GetType, and a non-string key throws
                    // InvalidCastException in the foreach.
                    Type type = ht[key].GetType();
                    if (type.Equals(typeof(string)))
                    {
                        var newValue = PublicFunction.XssEncode(ht[key].ToString());
                        newHt.Add(key, newValue);
                    }
                    else
                    {
                        newHt.Add(key, ht[key]);
                    }
                }
            }
            return newHt;
        }

        /// <summary>
        /// 安全防护Xss转义（2014年10月16日）
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string XssEncode(string s)
        {
            // Null and empty input come back unchanged.
            if (s == null || string.IsNullOrEmpty(s))
            {
                return s;
            }

            // Each listed ASCII character is replaced by a full-width or typographic look-alike
            // rather than an HTML entity. The output displays without decoding, but HtmlDecode
            // cannot bring back the original characters. Example: <b> becomes ＜b＞.
            StringBuilder sb = new StringBuilder(s.Length + 16);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                switch (c)
                {
                    case '>':
                        sb.Append('＞');//改写code
                        break;
                    case '<':
                        sb.Append('＜');//改写code
                        break;
                    case '\'':
                        sb.Append('‘');
                        break;
                    case '\"':
                        sb.Append('“');
                        break;
                    case '&':
                        sb.Append('＆');
                        break;
                    case '\\':
                        sb.Append('＼');
                        break;
                    case '#':
                        sb.Append('＃');
                        break;
                    case '%':
                        // The % is handed to processUrlEncoder along with the whole string and its
                        // position, and that method decides what single character to write for it.
                        processUrlEncoder(sb, s, i);
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 过滤Url
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="s"></param>
        /// <param name="index"></param>
        private static void processUrlEncoder(StringBuilder sb, string s, int index)
        {
            // At least two characters must follow the %, otherwise the % is written unchanged.
            // Each call appends exactly one character, either a full-width bracket or the %
            // itself.
            if (s.Length > index + 2)
            {
                //%3c %3C -> '<'
                if ('3' == s[index + 1] && ('c' == s[index + 2] || 'C' == s[index + 2]))
                {
                    sb.Append('＜');//改写code
                    return;
                }
                //%60 -> '<'
                else if ('6' == s[index + 1] && '0' == s[index + 2])
                {
                    sb.Append('＜');//改写code
                    return;
                }
                //%3e %3E -> '>'
                else if ('3' == s[index + 1] && ('e' == s[index + 2] || 'E' == s[index + 2]))
                {
                    sb.Append('＞');//改写code
                    return;
                }
                //%62 -> '>'
                else if ('6' == s[index + 1] && '2' == s[index + 2])
                {
                    sb.Append('＞');//改写code
                    return;
                }
            }
            sb.Append(s[index]);
        }
        #endregion

        /// <summary>
        /// Html文本中搜索所有文字、符号、数字、特殊字体
        /// </summary>
        /// <param name="inputStr"></param>
        /// <returns></returns>
        public static string FormatNormalCharacters(string inputStr)
        {
            if (!string.IsNullOrEmpty(inputStr))
            {
                // Keeps only runs of CJK ideographs, digits, ASCII letters, whitespace, Unicode
                // punctuation and the listed ASCII symbols, and joins all matches. Anything else,
                // such as emoji or other scripts, is dropped. Example: "a😀b" gives "ab". If
                // nothing matches at all, Aggregate on the empty sequence throws
                // InvalidOperationException.
                string strRegex = @"[\u4e00-\u9fa5\dA-Za-z\s\r\n\p{P} !#$%&()*+,-./:;<=>?@[\]^_`{|}~]+";
                return Regex.Matches(inputStr, strRegex).Cast<Match>().Select(m => m.Value).Aggregate((current, next) => current + next);
            }

            else
                return inputStr;
        }
    }
}
