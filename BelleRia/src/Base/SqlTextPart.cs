/*
 * Splits a query into its column list, FROM body, WHERE body and ORDER BY body by finding the
 * top-level keywords in order, each search starting where the previous clause was found. Find
 * scans the whole string from its start so the quote, bracket and parenthesis state is always
 * known, and reports only matches at or after the requested position. Missing clauses come back as
 * empty strings.
 */
using System;
using System.Text.RegularExpressions;

namespace BelleRia.Base
{
    /// <summary>
    ///  类名：SqlTextPart.cs
    ///  功能：把一条查询语句拆成选择列、表及连接、条件、排序四部分（不含关键字 SELECT/FROM/WHERE/ORDER BY），
    ///        只认最外层的关键字，括号和字符串里的不算；供分页存储过程使用
    /// </summary>
    public class SqlTextPart
    {
        public SqlTextPart(string commandText)
        {
            string sql = (commandText ?? string.Empty).Trim();
            int selectLength, fromLength, whereLength = 0, orderLength;
            int select = Find(sql, "SELECT", 0, out selectLength);
            int from = Find(sql, "FROM", select < 0 ? 0 : select + selectLength, out fromLength);
            // WHERE is looked for only once a FROM is found; without FROM, the text after SELECT
            // up to ORDER BY is all treated as columns.
            int where = from < 0 ? -1 : Find(sql, "WHERE", from + fromLength, out whereLength);
            int order = Find(sql, "ORDER\\s+BY", where >= 0 ? where : (from >= 0 ? from : 0), out orderLength);

            // Example: "SELECT a,(SELECT b FROM t) FROM t1 WHERE c='x FROM' ORDER BY a" gives
            // columns "a,(SELECT b FROM t)", table "t1", condition "c='x FROM'" and order "a".
            int end = order >= 0 ? order : sql.Length;
            SelecColumn = Part(sql, select < 0 ? 0 : select + selectLength, from >= 0 ? from : end);
            MainTableJoin = from >= 0 ? Part(sql, from + fromLength, where >= 0 ? where : end) : string.Empty;
            WhereCondition = where >= 0 ? Part(sql, where + whereLength, end) : string.Empty;
            OrderBy = order >= 0 ? Part(sql, order + orderLength, sql.Length) : string.Empty;
        }

        /// <summary>选择列（含 DISTINCT、TOP 等修饰）</summary>
        public string SelecColumn { get; private set; }

        /// <summary>主表及连接</summary>
        public string MainTableJoin { get; private set; }

        /// <summary>条件</summary>
        public string WhereCondition { get; private set; }

        /// <summary>排序</summary>
        public string OrderBy { get; private set; }

        private static string Part(string sql, int start, int end)
        {
            return end > start ? sql.Substring(start, end - start).Trim() : string.Empty;
        }

        /// <summary>
        /// 最外层（不在括号、字符串、方括号中）的关键字位置，前后须为空白或边界；length 为匹配长度
        /// </summary>
        private static int Find(string sql, string keyword, int start, out int length)
        {
            // \G pins the match to the index passed to Match, and the ORDER\s+BY pattern lets
            // length cover any run of whitespace between the two words.
            Regex pattern = new Regex("\\G" + keyword, RegexOptions.IgnoreCase);
            int depth = 0;
            bool quote = false, bracket = false;
            length = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                // A doubled quote inside a string closes and at once reopens the string, so
                // 'it''s' stays one literal.
                if (quote) { if (c == '\'') quote = false; continue; }
                if (bracket) { if (c == ']') bracket = false; continue; }
                if (c == '\'') { quote = true; continue; }
                if (c == '[') { bracket = true; continue; }
                if (c == '(') { depth++; continue; }
                if (c == ')') { depth--; continue; }
                // The character before must be a boundary, so "xFROM" or "t.FROM" is not taken as
                // the keyword.
                if (depth != 0 || i < start || !Boundary(sql, i - 1)) continue;
                Match m = pattern.Match(sql, i);
                // The character after must also be a boundary: "FROMx" is rejected, "FROM(" is
                // accepted.
                if (m.Success && Boundary(sql, i + m.Length))
                {
                    length = m.Length;
                    return i;
                }
            }
            return -1;
        }

        private static bool Boundary(string sql, int i)
        {
            return i < 0 || i >= sql.Length || char.IsWhiteSpace(sql[i]) || sql[i] == '(' || sql[i] == ')';
        }
    }
}
