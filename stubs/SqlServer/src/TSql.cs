// Stand-in for SQL Server (not the real product), handing statements on to PostgreSQL: T-SQL
// tokens and the rewriting of the T-SQL forms into PostgreSQL ones. The rewriting is lexical and
// general (no case for one query); functions of the T-SQL names (GETDATE, DATEADD, DATEDIFF, LEN,
// CHARINDEX, ...) and the + operator between strings live in sql/tsql-helpers.sql.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServer
{
    public enum TK { Word, Str, Num, Var, SysVar, Sym }

    public class Tok
    {
        public TK Kind;
        public string Text;
        public bool Space;
        public bool IsType;    // part of a type name already mapped (not a function call)
        public string Raw;     // a [bracketed] or "quoted" name as written

        public Tok(TK kind, string text, bool space) { Kind = kind; Text = text; Space = space; }
        public bool Is(string word) { return Kind == TK.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        public bool IsSym(string s) { return Kind == TK.Sym && Text == s; }
        public override string ToString() { return Text; }
    }

    public static class TSql
    {
        static readonly HashSet<string> PgReserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "all","analyse","analyze","and","any","array","as","asc","asymmetric","both","case","cast","check","collate","column",
            "constraint","create","current_catalog","current_date","current_role","current_time","current_timestamp","current_user",
            "default","deferrable","desc","distinct","do","else","end","except","false","fetch","for","foreign","from","grant","group",
            "having","in","initially","intersect","into","lateral","leading","limit","localtime","localtimestamp","not","null","offset",
            "on","only","or","order","placing","primary","references","returning","select","session_user","some","symmetric","table",
            "then","to","trailing","true","union","unique","user","using","variadic","when","where","window","with",
            "authorization","binary","collation","concurrently","cross","current_schema","freeze","full","ilike","inner","is","isnull",
            "join","left","like","natural","notnull","outer","overlaps","right","similar","tablesample","verbose" };

        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "NOLOCK","READUNCOMMITTED","UPDLOCK","ROWLOCK","HOLDLOCK","READPAST","TABLOCK","TABLOCKX","PAGLOCK","XLOCK","NOWAIT",
            "FORCESEEK","FORCESCAN","SERIALIZABLE","REPEATABLEREAD","READCOMMITTED","READCOMMITTEDLOCK","NOEXPAND","SNAPSHOT","INDEX" };

        static readonly HashSet<string> DateFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "DATEADD","DATEDIFF","DATEPART" };

        // ---------------- tokens ----------------

        public static List<Tok> Tokenize(string sql)
        {
            var list = new List<Tok>();
            int i = 0, n = sql.Length;
            bool space = false;
            while (i < n)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c)) { space = true; i++; continue; }
                if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n') i++;
                    space = true; continue;
                }
                if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int depth = 0;
                    while (i < n)
                    {
                        if (i + 1 < n && sql[i] == '/' && sql[i + 1] == '*') { depth++; i += 2; }
                        else if (i + 1 < n && sql[i] == '*' && sql[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                        else i++;
                    }
                    space = true; continue;
                }
                int start = i;
                // The N prefix is dropped and the literal becomes an ordinary string, whereas SQL
                // Server types N'...' as nvarchar.
                if ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'') { i++; c = '\''; start = i; }
                if (c == '\'')
                {
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == '\'') { if (i + 1 < n && sql[i + 1] == '\'') i += 2; else { i++; break; } }
                        else i++;
                    }
                    list.Add(new Tok(TK.Str, sql.Substring(start, i - start), space));
                }
                else if (c == '$' && DollarTag(sql, i) != null)
                {
                    // PostgreSQL dollar-quoted body (CREATE FUNCTION ... AS $$ ... $$): passed on as it is
                    string tag = DollarTag(sql, i);
                    int close = sql.IndexOf(tag, i + tag.Length, StringComparison.Ordinal);
                    i = close < 0 ? n : close + tag.Length;
                    list.Add(new Tok(TK.Str, sql.Substring(start, i - start), space));
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (sql[i] == close) { if (i + 1 < n && sql[i + 1] == close) { sb.Append(close); i += 2; } else { i++; break; } }
                        else sb.Append(sql[i++]);
                    }
                    list.Add(new Tok(TK.Word, Ident(sb.ToString()), space) { Raw = sb.ToString() });
                }
                else if (c == '@')
                {
                    bool sys = i + 1 < n && sql[i + 1] == '@';
                    i += sys ? 2 : 1;
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$' || sql[i] == '@')) i++;
                    list.Add(new Tok(sys ? TK.SysVar : TK.Var, sql.Substring(start, i - start), space));
                }
                else if (c == '#' || char.IsLetter(c) || c == '_')
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                    string w = sql.Substring(start, i - start);
                    list.Add(new Tok(TK.Word, c == '#' ? "\"" + w.ToLowerInvariant() + "\"" : w, space));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    if (c == '0' && i + 1 < n && (sql[i + 1] == 'x' || sql[i + 1] == 'X'))
                    {
                        i += 2;
                        while (i < n && Uri.IsHexDigit(sql[i])) i++;
                        list.Add(new Tok(TK.Str, "'\\x" + sql.Substring(start + 2, i - start - 2) + "'::bytea", space));
                    }
                    else
                    {
                        while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                        if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
                        {
                            i += 2;
                            while (i < n && char.IsDigit(sql[i])) i++;
                        }
                        list.Add(new Tok(TK.Num, sql.Substring(start, i - start), space));
                    }
                }
                else
                {
                    string two = i + 1 < n ? sql.Substring(i, 2) : "";
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>" || two == "+=" || two == "-="
                        || two == "*=" || two == "/=" || two == "::" || two == "||")
                    { list.Add(new Tok(TK.Sym, two, space)); i += 2; }
                    else { list.Add(new Tok(TK.Sym, c.ToString(), space)); i++; }
                }
                space = false;
            }
            return list;
        }

        static string DollarTag(string sql, int i)
        {
            int j = i + 1;
            while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_')) j++;
            if (j < sql.Length && sql[j] == '$' && (j == i + 1 || !char.IsDigit(sql[i + 1]))) return sql.Substring(i, j - i + 1);
            return null;
        }

        /// <summary>A bracketed or quoted T-SQL name as PostgreSQL sees it: bare where it can be, else quoted in lower case.</summary>
        public static string Ident(string name)
        {
            bool simple = name.Length > 0 && (char.IsLetter(name[0]) || name[0] == '_') && name.All(ch => char.IsLetterOrDigit(ch) || ch == '_');
            if (simple && !PgReserved.Contains(name)) return name;
            if (name.StartsWith("#")) return "\"" + name.ToLowerInvariant() + "\"";
            return "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
        }

        public static string Join(IList<Tok> toks)
        {
            var sb = new StringBuilder();
            Tok prev = null;
            foreach (var t in toks)
            {
                if (prev != null && (t.Space || (Wordy(prev) && Wordy(t)))) sb.Append(' ');
                sb.Append(t.Text);
                prev = t;
            }
            return sb.ToString();
        }

        static bool Wordy(Tok t) { return t.Kind != TK.Sym; }

        static Tok W(string text) { return new Tok(TK.Word, text, true); }
        static Tok S(string text) { return new Tok(TK.Sym, text, false); }

        public static int Close(IList<Tok> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")")) { depth--; if (depth == 0) return i; }
            }
            return t.Count - 1;
        }

        static bool Next(IList<Tok> t, int i, string sym) { return i + 1 < t.Count && t[i + 1].IsSym(sym); }

        // ---------------- lexical rewriting of a whole batch ----------------

        public static void Rewrite(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                // table hints: WITH (NOLOCK, ...) and the old form (NOLOCK) after a table name
                if ((k.Is("WITH") && Next(t, i, "(")) || (k.IsSym("(") && i > 0 && t[i - 1].Kind == TK.Word && i + 1 < t.Count && Hints.Contains(t[i + 1].Text)))
                {
                    int open = k.IsSym("(") ? i : i + 1, close = Close(t, open);
                    bool allHints = close > open + 1;
                    for (int j = open + 1; j < close && allHints; j++)
                    {
                        if (t[j].IsSym(",")) continue;
                        if (t[j].Kind == TK.Word && Hints.Contains(t[j].Text))
                        {
                            if (t[j].Is("INDEX") && Next(t, j, "(")) j = Close(t, j + 1);
                            else if (t[j].Is("INDEX") && Next(t, j, "=")) j += 2;
                            continue;
                        }
                        allHints = false;
                    }
                    // When every item in the parentheses is a known hint, they are removed with
                    // nothing in their place. NOLOCK, UPDLOCK, HOLDLOCK, INDEX(...) and the like
                    // therefore change no locking or plan choice here, though SQL Server honours
                    // them.
                    if (allHints) { t.RemoveRange(i, close - i + 1); i--; continue; }
                }
                // The dbo schema prefix is removed, so the name resolves by PostgreSQL's search
                // path rather than through SQL Server's dbo schema.
                if (k.Kind == TK.Word && k.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && Next(t, i, "."))
                { t.RemoveRange(i, 2); i--; continue; }
                // The database part of db..table is dropped. The table is then looked up in the
                // connected database, whereas SQL Server reads it from the named database.
                if (k.Kind == TK.Word && Next(t, i, ".") && i + 2 < t.Count && t[i + 2].IsSym("."))
                { t.RemoveRange(i, 3); i--; continue; }      // database..table
            }
            for (int i = 0; i < t.Count; i++)
            {
                Tok k = t[i];
                if (k.Kind == TK.SysVar) continue;
                if (k.Kind == TK.Str && k.Text == "''" && i > 0 && (t[i - 1].IsSym("=") || t[i - 1].IsSym("<>") || t[i - 1].IsSym("!=")) && !(i > 1 && t[i - 2].Kind == TK.Var))
                {
                    k.Text = "''::text";   // col = '': a number column compares with 0, as T-SQL converts '' (see tsql_num)
                    continue;
                }
                if (k.Kind == TK.Str && k.Text == "''" && InValues(t, i))
                {
                    k.Text = "''::text";   // VALUES (''): an integer column takes 0, as T-SQL converts '' (the text casts of tsql-helpers.sql)
                    continue;
                }
                if (k.Kind != TK.Word || k.IsType) continue;
                if (k.Is("FOR") && i + 5 < t.Count && t[i + 1].Is("XML") && t[i + 2].Is("PATH") && t[i + 3].IsSym("(") && t[i + 4].Kind == TK.Str && t[i + 5].IsSym(")"))
                { i = RewriteForXmlPath(t, i); continue; }
                if (k.Is("APPLY") && i > 0 && (t[i - 1].Is("CROSS") || t[i - 1].Is("OUTER")))
                {
                    bool outer = t[i - 1].Is("OUTER");
                    t[i - 1].Text = outer ? "LEFT" : "CROSS";
                    t[i] = W("JOIN"); t.Insert(i + 1, W("LATERAL"));
                    if (outer)
                    {
                        int e = i + 2;
                        while (e < t.Count && t[e].Kind == TK.Word && Next(t, e, ".")) e += 2;
                        if (e < t.Count && t[e].Kind == TK.Word && Next(t, e, "(")) e++;
                        if (e < t.Count && t[e].IsSym("(")) e = Close(t, e) + 1;
                        if (e < t.Count && t[e].Is("AS")) e++;
                        if (e < t.Count && t[e].Kind == TK.Word && !NotAlias.Contains(t[e].Text)) e++;
                        t.InsertRange(e, new[] { W("ON"), W("true") });
                    }
                    continue;
                }
                if (k.Is("AS") && i + 1 < t.Count && t[i + 1].Raw != null && t[i + 1].Text.StartsWith("\""))
                    t[i + 1].Text = "\"" + t[i + 1].Raw.Replace("\"", "\"\"") + "\"";   // AS [Total Amount]: an alias keeps its spelling
                if (k.Is("AS") && i + 1 < t.Count && t[i + 1].Kind == TK.Str && !t[i + 1].Text.StartsWith("$") && !InCreate(t, i))
                    t[i + 1] = new Tok(TK.Word, "\"" + StringValue(t[i + 1]).Replace("\"", "\"\"") + "\"", t[i + 1].Space);   // AS 'alias'
                if (k.Is("WITH") && i + 2 < t.Count && t[i + 1].Kind == TK.Word && !t[i + 1].Is("RECURSIVE") && (t[i + 2].Is("AS") || t[i + 2].IsSym("(")) && SelfReferencing(t, i))
                    t.Insert(i + 1, W("RECURSIVE"));   // a common table expression that reads itself
                if (k.Is("ALTER") && i + 3 < t.Count && t[i + 1].Is("TABLE")) RewriteAlterTable(t, i);
                // Further down this chain, every LIKE becomes ILIKE. Matching is then
                // case-insensitive whatever the column's collation, while SQL Server follows the
                // collation and is case-sensitive under a case-sensitive one.
                if (k.Is("DECLARE")) MapDeclareTypes(t, i);
                else if (k.Is("ISNULL") && Next(t, i, "(")) k.Text = "tsql_isnull";
                else if (k.Is("ORDER") && i + 1 < t.Count && t[i + 1].Is("BY")) NullsOrder(t, i + 2);
                else if (k.Is("LIKE")) k.Text = "ILIKE";
                else if ((k.Is("CHAR") || k.Is("NCHAR")) && Next(t, i, "(") && !(i > 0 && (t[i - 1].Is("AS") || t[i - 1].Kind == TK.Var))) k.Text = "chr";
                else if (DateFunctions.Contains(k.Text) && Next(t, i, "(") && i + 2 < t.Count && t[i + 2].Kind == TK.Word && Next(t, i + 2, ","))
                {
                    t[i + 2] = new Tok(TK.Str, "'" + t[i + 2].Text.ToLowerInvariant() + "'", t[i + 2].Space);
                    // an integer where T-SQL expects a datetime counts days from 1900-01-01
                    var args = SplitCommas(t, i + 2, Close(t, i + 1));
                    int pos = i + 2;
                    for (int a = 0; a < args.Count; a++)
                    {
                        bool dateArg = k.Is("DATEADD") ? a == 2 : a >= 1;
                        if (dateArg && args[a].Count == 1 && args[a][0].Kind == TK.Num)
                            t[pos] = new Tok(TK.Word, "tsql_datetime(" + args[a][0].Text + ")", args[a][0].Space);
                        pos += args[a].Count + 1;
                    }
                }
                else if (k.Is("CONVERT") && Next(t, i, "(")) RewriteConvert(t, i);
                else if (k.Is("CAST") && Next(t, i, "("))
                {
                    int close = Close(t, i + 1), depth = 0;
                    for (int j = i + 1; j < close; j++)
                    {
                        if (t[j].IsSym("(")) depth++;
                        else if (t[j].IsSym(")")) depth--;
                        else if (depth == 1 && t[j].Is("AS")) { MapType(t, j + 1); break; }
                    }
                }
                else if (k.Is("COUNT") && Next(t, i, "("))
                {
                    int close = Close(t, i + 1);
                    if (!(close + 1 < t.Count && t[close + 1].Is("OVER")))
                    {
                        t.Insert(close + 1, W("AS")); t.Insert(close + 2, W("integer")); t.Insert(close + 3, S(")"));
                        t.Insert(i, new Tok(TK.Word, "CAST", k.Space)); t.Insert(i + 1, S("("));
                        k.Space = false;
                        i += 2;
                    }
                }
                else if (k.Is("IDENTITY") && i > 0 && t[i - 1].Kind == TK.Word)
                {
                    // The seed and increment of IDENTITY(seed, increment) are removed, so the
                    // column counts from PostgreSQL's defaults whatever SQL Server values were
                    // written.
                    int end = Next(t, i, "(") ? Close(t, i + 1) : i;
                    t.RemoveRange(i, end - i + 1);
                    // BY DEFAULT accepts explicit values in the identity column. SQL Server
                    // rejects them unless IDENTITY_INSERT is ON.
                    t.InsertRange(i, new[] { W("GENERATED"), W("BY"), W("DEFAULT"), W("AS"), W("IDENTITY") });
                    i += 4;
                }
                else if (k.Is("TABLE") && i > 0 && t[i - 1].Is("CREATE") && i + 1 < t.Count && t[i + 1].Text.StartsWith("\"#"))
                {
                    // A name starting with ## gets TEMP as well, which makes the table private to
                    // the session. SQL Server makes ## tables visible to every session.
                    t.Insert(i, W("TEMP")); i++;
                    if (Next(t, i + 1, "(")) MapColumnTypes(t, i + 3);
                }
                else if (k.Is("TABLE") && i > 0 && t[i - 1].Is("CREATE") && Next(t, i + 1, "("))
                    MapColumnTypes(t, i + 3);
                else if (k.Is("INTO") && i + 1 < t.Count && t[i + 1].Text.StartsWith("\"#") && !(i > 0 && t[i - 1].Is("INSERT")))
                { t.Insert(i + 1, W("TEMP")); i++; }
                else if (k.Is("DELETE") && i + 1 < t.Count && !t[i + 1].Is("FROM") && t[i + 1].Kind == TK.Word && !t[i + 1].Is("TOP")
                    && !(i + 2 < t.Count && t[i + 2].Is("FROM")))
                { t.Insert(i + 1, W("FROM")); i++; }
                else if (k.Is("INSERT") && i + 1 < t.Count && !t[i + 1].Is("INTO") && t[i + 1].Kind == TK.Word)
                { t.Insert(i + 1, W("INTO")); i++; }
            }
        }

        /// <summary>
        /// ALTER TABLE t ADD a type [, b type ...] maps the types and gives each column its ADD (PostgreSQL's form);
        /// ALTER TABLE t ALTER COLUMN a type becomes ALTER COLUMN a TYPE type.
        /// </summary>
        static void RewriteAlterTable(List<Tok> t, int i)
        {
            int end = StatementEnd(t, i);
            int at = i + 3;
            while (at < end && (t[at].IsSym(".") || (t[at - 1].IsSym(".") && t[at].Kind == TK.Word))) at++;
            if (at >= end) return;
            if (t[at].Is("ADD") && at + 2 < end && !t[at + 1].Is("CONSTRAINT") && !t[at + 1].Is("PRIMARY") && !t[at + 1].Is("UNIQUE") && !t[at + 1].Is("FOREIGN") && !t[at + 1].Is("CHECK"))
            {
                int j = at + 1, depth = 0;
                MapType(t, j + 1, true);
                for (j = at + 1; j < StatementEnd(t, i); j++)
                {
                    if (t[j].IsSym("(")) depth++;
                    else if (t[j].IsSym(")")) depth--;
                    else if (depth == 0 && t[j].IsSym(",") && j + 2 < t.Count)
                    {
                        t.Insert(j + 1, W("ADD"));
                        MapType(t, j + 3, true);
                        j++;
                    }
                }
            }
            else if (t[at].Is("ALTER") && at + 3 < end && t[at + 1].Is("COLUMN"))
            {
                t.Insert(at + 3, W("TYPE"));
                MapType(t, at + 4, true);
            }
        }

        /// <summary>Whether one of the common table expressions of WITH at t[i] names itself in its own query.</summary>
        static bool SelfReferencing(List<Tok> t, int i)
        {
            int j = i + 1;
            while (j + 1 < t.Count && t[j].Kind == TK.Word)
            {
                string name = t[j].Text;
                int k = j + 1;
                if (t[k].IsSym("(")) k = Close(t, k) + 1;      // column list
                if (k >= t.Count || !t[k].Is("AS") || k + 1 >= t.Count || !t[k + 1].IsSym("(")) return false;
                int close = Close(t, k + 1);
                for (int m = k + 2; m < close; m++) if (t[m].Kind == TK.Word && t[m].Text.Equals(name, StringComparison.OrdinalIgnoreCase)) return true;
                if (close + 1 >= t.Count || !t[close + 1].IsSym(",")) return false;
                j = close + 2;
            }
            return false;
        }

        static readonly HashSet<string> OrderByEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "ROWS","RANGE","GROUPS","OFFSET","FETCH","LIMIT","FOR","OPTION","UNION","EXCEPT","INTERSECT" };

        /// <summary>
        /// The ORDER BY list starting at t[i] (of a query or of OVER): SQL Server sorts NULL as the lowest value,
        /// PostgreSQL as the highest, so an item without its own NULLS FIRST / LAST gets NULLS LAST after DESC, else
        /// NULLS FIRST. The list ends at its closing parenthesis, a window frame, OFFSET, FOR, a set operator or the next statement.
        /// </summary>
        static void NullsOrder(List<Tok> t, int i)
        {
            int depth = 0, caseDepth = 0, item = i;
            for (int j = i; ; j++)
            {
                bool end = j >= t.Count;
                if (!end)
                {
                    Tok k = t[j];
                    if (k.IsSym("(")) { depth++; continue; }
                    if (k.IsSym(")") && depth > 0) { depth--; continue; }
                    if (depth > 0) continue;
                    if (k.Is("CASE")) { caseDepth++; continue; }
                    if (k.Is("END") && caseDepth > 0) { caseDepth--; continue; }
                    if (caseDepth > 0) continue;
                    end = k.IsSym(")") || k.IsSym(";") || (k.Kind == TK.Word && OrderByEnd.Contains(k.Text)) || IsStarter(t, j);
                    if (!end && !k.IsSym(",")) continue;
                }
                if (j > item && !t.Skip(item).Take(j - item).Any(x => x.Is("NULLS")))
                {
                    t.InsertRange(j, new[] { W("NULLS"), W(t[j - 1].Is("DESC") ? "LAST" : "FIRST") });
                    j += 2;
                }
                if (end) return;
                item = j + 1;
            }
        }

        /// <summary>Whether t[i] is a whole value of a VALUES list: VALUES (a, t[i]), (...).</summary>
        static bool InValues(List<Tok> t, int i)
        {
            if (i == 0 || i + 1 >= t.Count || !(t[i - 1].IsSym("(") || t[i - 1].IsSym(",")) || !(t[i + 1].IsSym(",") || t[i + 1].IsSym(")"))) return false;
            int depth = 1;
            for (int j = i - 1; j > 0; j--)
            {
                if (t[j].IsSym(")")) depth++;
                else if (t[j].IsSym("(") && --depth == 0)
                {
                    if (t[j - 1].Is("VALUES")) return true;
                    if (j < 2 || !t[j - 1].IsSym(",") || !t[j - 2].IsSym(")")) return false;
                    j--;        // the row before it
                }
            }
            return false;
        }

        /// <summary>Whether t[i] belongs to a CREATE statement (AS 'body' of a function is no alias).</summary>
        static bool InCreate(List<Tok> t, int i)
        {
            for (int j = i - 1; j >= 0; j--)
                if (IsStarter(t, j) && !t[j].Is("SELECT")) return t[j].Is("CREATE");
            return false;
        }

        /// <summary>
        /// (SELECT expr FROM ... [ORDER BY o] FOR XML PATH('')) - the T-SQL string aggregation - becomes
        /// (SELECT string_agg((expr)::text, '' [ORDER BY o]) FROM ...). Returns the index to go on from.
        /// </summary>
        static int RewriteForXmlPath(List<Tok> t, int i)
        {
            int depth = 0, open = -1;
            for (int j = i - 1; j >= 0; j--)
            {
                if (t[j].IsSym(")")) depth++;
                else if (t[j].IsSym("(")) { if (depth == 0) { open = j; break; } depth--; }
            }
            if (open < 0 || !t[open + 1].Is("SELECT")) return i;
            int listStart = open + 2, listEnd = SelectListEnd(t, listStart);
            var items = SplitCommas(t, listStart, listEnd);
            if (items.Count != 1 || items[0].Count == 0) return i;
            var expr = items[0];
            if (expr.Count > 2 && expr[expr.Count - 2].Is("AS")) expr = expr.GetRange(0, expr.Count - 2);
            int order = i;
            depth = 0;
            for (int j = listEnd; j < i; j++)
            {
                if (t[j].IsSym("(")) depth++;
                else if (t[j].IsSym(")")) depth--;
                else if (depth == 0 && t[j].Is("ORDER")) { order = j; break; }
            }
            var agg = new List<Tok> { W("string_agg"), S("("), S("(") };
            agg.AddRange(expr);
            agg.Add(S(")")); agg.Add(S("::")); agg.Add(new Tok(TK.Word, "text", false)); agg.Add(S(",")); agg.Add(new Tok(TK.Str, "''", true));
            agg.AddRange(t.GetRange(order, i - order));
            agg.Add(S(")"));
            var from = t.GetRange(listEnd, order - listEnd);
            t.RemoveRange(listStart, i + 6 - listStart);
            agg.AddRange(from);
            t.InsertRange(listStart, agg);
            return listStart + agg.Count - 1;
        }

        /// <summary>Maps the types of DECLARE @a type [= v], @t TABLE (...) starting at t[i] (DECLARE).</summary>
        static void MapDeclareTypes(List<Tok> t, int i)
        {
            int end = StatementEnd(t, i), depth = 0;
            for (int j = i + 1; j < end && j < t.Count; j++)
            {
                if (t[j].IsSym("(")) depth++;
                else if (t[j].IsSym(")")) depth--;
                else if (depth == 0 && t[j].Kind == TK.Var && (j == i + 1 || t[j - 1].IsSym(",")))
                {
                    int k = j + 1;
                    if (k < end && t[k].Is("AS")) k++;
                    if (k < end && t[k].Is("TABLE")) { if (Next(t, k, "(")) MapColumnTypes(t, k + 2); }
                    else MapType(t, k);
                    end = StatementEnd(t, i);
                }
            }
        }

        /// <summary>CONVERT(type, expr [, style]) becomes CAST(expr AS type) or CAST(tsql_convert(expr, style) AS type).</summary>
        static void RewriteConvert(List<Tok> t, int i)
        {
            int open = i + 1, close = Close(t, open), depth = 0;
            var commas = new List<int>();
            for (int j = open; j < close; j++)
            {
                if (t[j].IsSym("(")) depth++;
                else if (t[j].IsSym(")")) depth--;
                else if (depth == 1 && t[j].IsSym(",")) commas.Add(j);
            }
            if (commas.Count == 0) return;
            var type = t.GetRange(open + 1, commas[0] - open - 1);
            MapType(type, 0);
            int exprEnd = commas.Count > 1 ? commas[1] : close;
            var expr = t.GetRange(commas[0] + 1, exprEnd - commas[0] - 1);
            var style = commas.Count > 1 ? t.GetRange(commas[1] + 1, close - commas[1] - 1) : null;
            var outp = new List<Tok> { S("(") };
            if (style != null)
            {
                outp.Add(W("tsql_convert")); outp.Add(S("(")); outp.AddRange(expr); outp.Add(S(",")); outp.AddRange(style); outp.Add(S(")"));
            }
            else outp.AddRange(expr);
            outp.Add(W("AS"));
            outp.AddRange(type);
            outp.Add(S(")"));
            t[i].Text = "CAST";
            t.RemoveRange(open, close - open + 1);
            t.InsertRange(open, outp);
        }

        /// <summary>
        /// Maps the T-SQL type starting at t[i] to its PostgreSQL name, in place; returns the index after it. A column's
        /// tinyint is the domain tinyint (sql/tsql-helpers.sql), which Session gives back as tinyint.
        /// </summary>
        public static int MapType(List<Tok> t, int i, bool column = false)
        {
            if (i >= t.Count || t[i].Kind != TK.Word) return i;
            string name = t[i].Text.ToLowerInvariant();
            int argEnd = Next(t, i, "(") ? Close(t, i + 1) : i;
            bool isMax = argEnd > i && t[i + 2].Is("MAX");
            string mapped = null;
            bool keepArgs = false;
            switch (name)
            {
                case "nvarchar": case "varchar": case "sysname": mapped = isMax ? "text" : "varchar"; keepArgs = !isMax; if (name == "sysname") mapped = "varchar(128)"; break;
                case "nchar": case "char": mapped = "char"; keepArgs = true; break;
                case "ntext": case "text": case "sql_variant": mapped = "text"; break;
                // datetimeoffset keeps its offset in SQL Server, but as timestamp the offset is
                // lost; smalldatetime's rounding to the minute is lost too.
                case "datetime": case "smalldatetime": case "datetime2": case "datetimeoffset": mapped = "timestamp"; break;
                case "date": mapped = "date"; break;
                case "time": mapped = "time"; break;
                case "tinyint": mapped = column ? "tinyint" : "smallint"; break;
                case "int": case "integer": mapped = "integer"; break;
                case "bigint": mapped = "bigint"; break;
                case "smallint": mapped = "smallint"; break;
                // bit becomes boolean, so expressions that treat it as the number 0 or 1, as SQL
                // Server allows, may not hold here.
                case "bit": mapped = "boolean"; break;
                case "money": mapped = "numeric(19,4)"; break;
                case "smallmoney": mapped = "numeric(10,4)"; break;
                case "decimal": case "numeric": mapped = "numeric"; keepArgs = true; break;
                // Any argument of float(n) is dropped, so float(24), which SQL Server stores as
                // real, becomes double precision here.
                case "float": mapped = "double precision"; break;
                case "real": mapped = "real"; break;
                case "uniqueidentifier": mapped = "uuid"; break;
                // timestamp and rowversion become plain bytea. SQL Server fills such a column
                // itself on every insert and update; nothing here does.
                case "varbinary": case "binary": case "image": case "timestamp": case "rowversion": mapped = "bytea"; break;
                case "xml": mapped = "xml"; break;
            }
            if (mapped == null) return i + 1;
            if (!keepArgs && argEnd > i) t.RemoveRange(i + 1, argEnd - i);
            t[i].Text = mapped;
            t[i].IsType = true;
            int end = keepArgs ? argEnd : i;
            for (int j = i; j <= end && j < t.Count; j++) t[j].IsType = true;
            return end + 1;
        }

        /// <summary>Maps the column types of a column list "(name type ..., ...)" whose first token is at i.</summary>
        public static void MapColumnTypes(List<Tok> t, int i)
        {
            int close = Close(t, i - 1), depth = 1;
            bool atColumnStart = true;
            for (int j = i; j < close; j++)
            {
                if (t[j].IsSym("(")) { depth++; continue; }
                if (t[j].IsSym(")")) { depth--; continue; }
                if (depth == 1 && t[j].IsSym(",")) { atColumnStart = true; continue; }
                if (depth == 1 && atColumnStart)
                {
                    atColumnStart = false;
                    if (t[j].Is("PRIMARY") || t[j].Is("CONSTRAINT") || t[j].Is("UNIQUE") || t[j].Is("INDEX") || t[j].Is("CHECK") || t[j].Is("FOREIGN")) continue;
                    MapType(t, j + 1, true);
                    close = Close(t, i - 1);
                }
            }
        }

        // ---------------- per statement ----------------

        static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","INSERT","UPDATE","DELETE","DECLARE","SET","IF","ELSE","WHILE","BEGIN","END","RETURN","EXEC","EXECUTE","PRINT",
            "CREATE","DROP","TRUNCATE","ALTER","MERGE","BREAK","CONTINUE","COMMIT","ROLLBACK","RAISERROR","WITH","USE","GOTO" };

        public static bool IsStarter(IList<Tok> t, int i)
        {
            if (t[i].Kind != TK.Word || !Starters.Contains(t[i].Text)) return false;
            if (t[i].Is("WITH")) return i + 2 < t.Count && t[i + 1].Kind == TK.Word && (t[i + 2].Is("AS") || t[i + 2].IsSym("("));
            return true;
        }

        static readonly HashSet<string> IfExistsAfter = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "TABLE","VIEW","INDEX","PROC","PROCEDURE","FUNCTION","SCHEMA","SEQUENCE","TRIGGER","TYPE","DATABASE","ROLE" };

        /// <summary>End (exclusive) of the simple statement starting at i: the next statement's first token.</summary>
        public static int StatementEnd(IList<Tok> t, int i)
        {
            Tok first = t[i];
            int depth = 0, caseDepth = 0;
            bool seenMain = false, seenSet = false, insertAfterWith = false;
            int j = i + 1;
            for (; j < t.Count; j++)
            {
                Tok k = t[j];
                if (k.IsSym("(")) { depth++; continue; }
                if (k.IsSym(")")) { depth--; continue; }
                if (depth > 0) continue;
                if (k.IsSym(";")) break;
                if (k.Kind == TK.Word && j + 1 < t.Count && t[j + 1].IsSym(":") && !t[j - 1].IsSym(":")) break;   // a label
                if (k.Is("CASE")) { caseDepth++; continue; }
                if (k.Is("END")) { if (caseDepth > 0) { caseDepth--; continue; } break; }
                if (k.Is("VALUES") && first.Is("INSERT")) { seenMain = true; continue; }
                if (caseDepth > 0 || !IsStarter(t, j)) continue;
                Tok prev = t[j - 1];
                if (k.Is("SELECT"))
                {
                    if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")) continue;
                    if ((first.Is("INSERT") || first.Is("WITH") || first.Is("CREATE") || first.Is("ALTER")) && !seenMain) { seenMain = true; continue; }   // CREATE VIEW v AS SELECT
                    if (insertAfterWith) { insertAfterWith = false; continue; }   // WITH ... INSERT INTO t SELECT
                }
                else if ((k.Is("EXEC") || k.Is("EXECUTE")) && first.Is("INSERT") && !seenMain) { seenMain = true; continue; }
                else if (k.Is("SET") && (first.Is("UPDATE") || (first.Is("WITH") && prev.Kind == TK.Word && t.Take(j).Any(x => x.Is("UPDATE")))) && !seenSet) { seenSet = true; continue; }   // [WITH ...] UPDATE t SET
                else if ((k.Is("INSERT") || k.Is("UPDATE") || k.Is("DELETE")) && (first.Is("MERGE") || (first.Is("WITH") && !seenMain))) { seenMain = true; insertAfterWith = k.Is("INSERT") && first.Is("WITH"); continue; }
                else if (k.Is("DELETE") && prev.Is("ON") && (first.Is("CREATE") || first.Is("ALTER"))) continue;   // ON DELETE of a foreign key
                else if (k.Is("ALTER") && first.Is("ALTER") && j + 1 < t.Count && t[j + 1].Is("COLUMN")) continue;   // ALTER TABLE t ALTER COLUMN
                else if (k.Is("IF") && IfExistsAfter.Contains(prev.Text) && prev.Kind == TK.Word) continue;   // CREATE TABLE IF NOT EXISTS, DROP ... IF EXISTS
                break;
            }
            return j;
        }

        /// <summary>SELECT [DISTINCT] TOP n ... becomes SELECT [DISTINCT] ... LIMIT n (at the end of that SELECT).</summary>
        public static void RewriteTop(List<Tok> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("SELECT")) continue;
                int p = i + 1;
                if (p < t.Count && (t[p].Is("DISTINCT") || t[p].Is("ALL"))) p++;
                if (p >= t.Count || !t[p].Is("TOP")) continue;
                int e = p + 1;
                if (e >= t.Count) break;
                List<Tok> limit;
                if (e < t.Count && t[e].IsSym("(")) { int c = Close(t, e); limit = t.GetRange(e, c - e + 1); e = c + 1; }
                else { limit = t.GetRange(e, 1); e++; }
                bool percent = e < t.Count && t[e].Is("PERCENT");
                if (percent) e++;
                // WITH TIES is removed, so only n rows come back, whereas SQL Server also returns
                // the rows tied with the last one.
                if (e + 1 < t.Count && t[e].Is("WITH") && t[e + 1].Is("TIES")) e += 2;
                t.RemoveRange(p, e - p);
                // For TOP n PERCENT the TOP clause is removed and no LIMIT is added, so every row
                // is returned, not the given share of them.
                if (percent) continue;
                int depth = 0, end = t.Count;
                for (int j = i + 1; j < t.Count; j++)
                {
                    if (t[j].IsSym("(")) depth++;
                    else if (t[j].IsSym(")")) { if (depth == 0) { end = j; break; } depth--; }
                    else if (depth == 0 && (t[j].Is("UNION") || t[j].Is("EXCEPT") || t[j].Is("INTERSECT") || t[j].IsSym(";"))) { end = j; break; }
                }
                var ins = new List<Tok> { W("LIMIT") };
                foreach (var l in limit) ins.Add(new Tok(l.Kind, l.Text, l.Space));
                ins[1].Space = true;
                t.InsertRange(end, ins);
            }
        }

        static readonly HashSet<string> NotAlias = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "WHERE","INNER","LEFT","RIGHT","FULL","CROSS","JOIN","ON","OUTER","GROUP","ORDER","OPTION","UNION" };

        /// <summary>
        /// UPDATE a SET ... FROM t a JOIN ... / DELETE a FROM t a JOIN ...: the target table is the
        /// first one of the FROM clause (T-SQL). PostgreSQL would join it a second time, so it becomes
        /// UPDATE t AS a SET ... FROM t AS a__ JOIN ... WHERE a.ctid = a__.ctid AND (...), likewise
        /// DELETE FROM t AS a USING t AS a__ ..., with the join conditions pointed at a__.
        /// </summary>
        public static void RewriteUpdateFrom(List<Tok> t)
        {
            if (t.Count < 4 || !(t[0].Is("UPDATE") || t[0].Is("DELETE"))) return;
            bool update = t[0].Is("UPDATE");
            int targetAt = 1;
            if (!update && t[1].Is("FROM")) return;             // DELETE FROM t ... is already PostgreSQL's form
            if (t[targetAt].Kind != TK.Word) return;
            string target = t[targetAt].Text;
            int from = -1, depth = 0, set = update ? -1 : 1;
            for (int i = 2; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")")) depth--;
                else if (depth == 0 && update && set < 0 && t[i].Is("SET")) set = i;
                else if (depth == 0 && set >= 0 && t[i].Is("FROM")) { from = i; break; }
            }
            if (from < 0 || from + 1 >= t.Count || t[from + 1].Kind != TK.Word) return;
            string table = t[from + 1].Text;
            int next = from + 2;
            if (next < t.Count && t[next].Is("AS")) next++;
            string alias = next < t.Count && t[next].Kind == TK.Word && !NotAlias.Contains(t[next].Text) ? t[next].Text : null;
            if (!target.Equals(alias ?? table, StringComparison.OrdinalIgnoreCase) && !target.Equals(table, StringComparison.OrdinalIgnoreCase)) return;
            string name = alias ?? table;
            string twin = name.EndsWith("\"") ? name.Substring(0, name.Length - 1) + "__\"" : name + "__";
            int afterTable = alias != null ? next + 1 : from + 2;
            int where = t.Count;
            depth = 0;
            for (int i = afterTable; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")")) depth--;
                else if (depth == 0 && t[i].Is("WHERE")) { where = i; break; }
            }
            var joins = t.GetRange(afterTable, where - afterTable);
            for (int i = 0; i + 1 < joins.Count; i++)
                if (joins[i].Kind == TK.Word && joins[i].Text.Equals(name, StringComparison.OrdinalIgnoreCase) && joins[i + 1].IsSym("."))
                    joins[i] = new Tok(TK.Word, twin, joins[i].Space);
            var outp = new List<Tok>();
            if (update)
            {
                outp.AddRange(new[] { W("UPDATE"), W(table), W("AS"), W(name), W("SET") });
                foreach (var item in SplitCommas(t, set + 1, from))
                {
                    if (outp.Count > 5) outp.Add(S(","));
                    int skip = item.Count > 3 && item[1].IsSym(".") && item[3].IsSym("=") ? 2 : 0;   // SET a.Col = ...
                    outp.AddRange(item.Skip(skip));
                }
                outp.Add(W("FROM"));
            }
            else outp.AddRange(new[] { W("DELETE"), W("FROM"), W(table), W("AS"), W(name), W("USING") });
            outp.AddRange(new[] { W(table), W("AS"), W(twin) });
            outp.AddRange(joins);
            outp.AddRange(new[] { W("WHERE"), W(name + ".ctid"), S("="), W(twin + ".ctid") });
            if (where < t.Count)
            {
                outp.AddRange(new[] { W("AND"), S("(") });
                outp.AddRange(t.Skip(where + 1));
                outp.Add(S(")"));
            }
            outp[outp.Count - 1].Space = false;
            t.Clear();
            t.AddRange(outp);
        }

        /// <summary>Splits t[from..to) at depth-0 commas.</summary>
        public static List<List<Tok>> SplitCommas(IList<Tok> t, int from, int to)
        {
            var parts = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")")) depth--;
                if (depth == 0 && t[i].IsSym(",")) { parts.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(t[i]);
            }
            if (cur.Count > 0 || parts.Count > 0) parts.Add(cur);
            return parts;
        }

        /// <summary>End (exclusive) of the select list that starts at from: the first depth-0 FROM/WHERE/... or the end.</summary>
        public static int SelectListEnd(IList<Tok> t, int from)
        {
            int depth = 0;
            for (int i = from; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")")) depth--;
                else if (depth == 0 && (t[i].Is("FROM") || t[i].Is("WHERE") || t[i].Is("GROUP") || t[i].Is("ORDER") || t[i].Is("HAVING")
                    || t[i].Is("UNION") || t[i].Is("INTO") || t[i].Is("LIMIT") || t[i].Is("EXCEPT") || t[i].Is("INTERSECT") || t[i].Is("OPTION") || t[i].Is("FOR")))
                    return i;
            }
            return t.Count;
        }

        /// <summary>SELECT name = expr (T-SQL alias form) becomes SELECT expr AS name, in the statement's own select list.</summary>
        public static void RewriteAliasAssignments(List<Tok> t)
        {
            int sel = 0;
            if (t.Count > 0 && t[0].Is("WITH"))   // WITH cte AS (...) SELECT name = expr ...: the main SELECT's list
            {
                int depth = 0;
                for (sel = 1; sel < t.Count; sel++)
                {
                    if (t[sel].IsSym("(")) depth++;
                    else if (t[sel].IsSym(")")) depth--;
                    else if (depth == 0 && t[sel].Is("SELECT")) break;
                }
            }
            if (sel >= t.Count || !t[sel].Is("SELECT")) return;
            int start = sel + 1;
            if (start < t.Count && (t[start].Is("DISTINCT") || t[start].Is("ALL"))) start++;
            int end = SelectListEnd(t, start);
            var items = SplitCommas(t, start, end);
            bool changed = false;
            var outp = new List<Tok>();
            foreach (var item in items)
            {
                if (outp.Count > 0) outp.Add(S(","));
                if (item.Count > 2 && (item[0].Kind == TK.Word || item[0].Kind == TK.Str) && item[1].IsSym("="))
                {
                    outp.AddRange(item.Skip(2));
                    outp.Add(W("AS"));
                    string alias = item[0].Kind == TK.Str ? Ident(item[0].Text.Trim('\'')) : item[0].Text;
                    outp.Add(W(alias));
                    changed = true;
                }
                else if (item.Count > 1 && item[item.Count - 1].Kind == TK.Str && StringAliasAfter(item[item.Count - 2]))
                {
                    // expr 'alias' (a string as the column's name)
                    outp.AddRange(item.Take(item.Count - 1));
                    outp.Add(W("AS"));
                    outp.Add(W("\"" + StringValue(item[item.Count - 1]).Replace("\"", "\"\"") + "\""));
                    changed = true;
                }
                else outp.AddRange(item);
            }
            if (!changed) return;
            if (outp.Count > 0) outp[0].Space = true;
            t.RemoveRange(start, end - start);
            t.InsertRange(start, outp);
        }

        static readonly HashSet<string> BeforeStringValue = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "THEN","ELSE","WHEN","AND","OR","NOT","IN","LIKE","ILIKE","IS","AS","ESCAPE","SELECT","DISTINCT","ALL","TOP","RETURN","COLLATE" };

        /// <summary>Whether a string after t ends a select-list item as its alias: after ), a number, a name or END.</summary>
        static bool StringAliasAfter(Tok t)
        {
            return t.IsSym(")") || t.Kind == TK.Num || (t.Kind == TK.Word && !t.IsType && !BeforeStringValue.Contains(t.Text));
        }

        public static string StringValue(Tok k)
        {
            string s = k.Text;
            if (s.StartsWith("'") && s.EndsWith("'") && s.Length >= 2) return s.Substring(1, s.Length - 2).Replace("''", "'");
            return s;
        }
    }
}
