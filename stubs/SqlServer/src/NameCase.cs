// Stand-in for SQL Server (not the real product), handing statements on to PostgreSQL: gives result
// column names back their spelling. PostgreSQL folds unquoted names to lower case; SQL Server
// keeps them as written. A lower-case column name is looked up among the identifiers of the
// statement itself, then among those of the schema files (--names DIR).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace SqlServer
{
    public static class NameCase
    {
        static readonly Dictionary<string, string> schemaNames = new Dictionary<string, string>(StringComparer.Ordinal);
        static readonly Regex identifier = new Regex(@"(?<![@#$\w])[A-Za-z_][A-Za-z0-9_]*", RegexOptions.Compiled);

        public static void LoadFolder(string dir)
        {
            if (!Directory.Exists(dir)) return;
            var files = Directory.GetFiles(dir, "*.sql", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);   // in name order, as start-db.sh loads them: the first spelling counts
            foreach (string f in files)
                AddSchemaText(File.ReadAllText(f));
        }

        public static void AddAll(Dictionary<string, string> into, string text)
        {
            foreach (Match m in identifier.Matches(text))
            {
                string key = m.Value.ToLowerInvariant();
                if (key != m.Value && !into.ContainsKey(key)) into[key] = m.Value;
            }
        }

        /// <summary>Names of a CREATE statement run through the stand-in count as schema names.</summary>
        public static void AddSchemaText(string text)
        {
            lock (schemaNames) AddAll(schemaNames, text);
        }

        public static string Spell(string pgName, Dictionary<string, string> statementNames)
        {
            if (pgName == "?column?") return "";
            if (pgName != pgName.ToLowerInvariant()) return pgName;
            string s;
            if (statementNames != null && statementNames.TryGetValue(pgName, out s)) return s;
            lock (schemaNames)
                if (schemaNames.TryGetValue(pgName, out s)) return s;
            return pgName;
        }
    }
}
