// Stand-in for SQL Server (not the real product), handing statements on to PostgreSQL: T-SQL stored
// procedures. CREATE / ALTER / CREATE OR ALTER PROCEDURE (the whole batch, as in SQL Server) keeps
// the procedure's text in the table tsql_module (sql/tsql-helpers.sql), so every session sees it;
// DROP PROCEDURE removes it. A call (RPC or EXEC) runs the body here, statement by statement, as a
// batch whose variables are the parameters: defaults fill those left out, OUTPUT parameters go back
// to the caller, RETURN n is the return status, every SELECT that returns rows is one result set,
// #temp tables and table variables made inside are dropped when it ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServer
{
    public partial class Session
    {
        class ParamDef
        {
            public string Name, PgType;
            public List<Tok> Default;
            public bool IsOutput;
        }

        class Module
        {
            public string Definition;
            public List<ParamDef> Params = new List<ParamDef>();
            public List<Stmt> Body;
        }

        readonly Dictionary<string, Module> modules = new Dictionary<string, Module>(StringComparer.OrdinalIgnoreCase);
        int tryCount, tableVarCount;

        /// <summary>The bare name of a T-SQL object name (dbo.X, [dbo].[X], X).</summary>
        static string BareName(string name)
        {
            string bare = name.Trim();
            int dot = bare.LastIndexOf('.');
            if (dot >= 0) bare = bare.Substring(dot + 1);
            return bare.Trim('[', ']', '"').ToLowerInvariant();
        }

        /// <summary>
        /// A batch that is CREATE [OR ALTER] PROCEDURE / ALTER PROCEDURE: checked and kept in tsql_module.
        /// Returns false for any other batch.
        /// </summary>
        bool CreateModule(string sql, BatchContext ctx, TokenWriter w)
        {
            var t = TSql.Tokenize(sql);
            int i = 0;
            bool alter = false, create = false;
            if (t.Count > 2 && t[0].Is("CREATE") && t[1].Is("OR") && t[2].Is("ALTER")) { create = alter = true; i = 3; }
            else if (t.Count > 1 && t[0].Is("CREATE")) { create = true; i = 1; }
            else if (t.Count > 1 && t[0].Is("ALTER")) { alter = true; i = 1; }
            if (i < t.Count && t[i].Is("FUNCTION")) return CreateFunction(sql, t, i, ctx, w);
            if (i >= t.Count || !(t[i].Is("PROC") || t[i].Is("PROCEDURE"))) return false;
            try
            {
                string name = BareName(NameAt(t, i + 1, out _));
                Parse(sql);
                bool exists;
                using (var cmd = new NpgsqlCommand("SELECT count(*) FROM tsql_module WHERE name = @n", pg))
                {
                    cmd.Parameters.AddWithValue("n", name);
                    exists = Convert.ToInt64(cmd.ExecuteScalar()) > 0;
                }
                if (exists && !alter) throw new TSqlError("There is already an object named '" + name + "' in the database.", 2714);
                if (!exists && !create) throw new TSqlError("Could not find stored procedure '" + name + "'.", 2812);
                using (var cmd = new NpgsqlCommand("INSERT INTO tsql_module (name, kind, definition) VALUES (@n, 'P', @d) ON CONFLICT (name) DO UPDATE SET definition = excluded.definition", pg))
                {
                    cmd.Parameters.AddWithValue("n", name);
                    cmd.Parameters.AddWithValue("d", sql);
                    cmd.ExecuteNonQuery();
                }
                NameCase.AddSchemaText(sql);
            }
            catch (Exception ex)
            {
                WriteError(w, ex);
                Done(w, ctx, TokenWriter.DoneError | TokenWriter.DoneMore, 0, 0);
            }
            return true;
        }

        /// <summary>The object name (with its schema parts) starting at t[i]; end is the index after it.</summary>
        static string NameAt(List<Tok> t, int i, out int end)
        {
            string name = "";
            while (i < t.Count && t[i].Kind == TK.Word)
            {
                name += t[i].Raw ?? t[i].Text;
                i++;
                if (i < t.Count && t[i].IsSym(".")) { name += "."; i++; } else break;
            }
            end = i;
            if (name.Length == 0) throw new TSqlError("Incorrect syntax near 'PROCEDURE'.", 102);
            return name;
        }

        /// <summary>Parses a procedure's text: its parameters and its body, rewritten as a batch is.</summary>
        Module Parse(string sql)
        {
            var t = TSql.Tokenize(NormalizeDateLiterals(sql));
            int i = 0;
            while (i < t.Count && !(t[i].Is("PROC") || t[i].Is("PROCEDURE"))) i++;
            NameAt(t, i + 1, out i);
            if (i + 1 < t.Count && t[i].IsSym(";") && t[i + 1].Kind == TK.Num) i += 2;   // proc;1
            int depth = 0, asAt = -1;
            for (int j = i; j < t.Count && asAt < 0; j++)
            {
                if (t[j].IsSym("(")) depth++;
                else if (t[j].IsSym(")")) depth--;
                else if (depth == 0 && t[j].Is("AS") && !(j > 0 && t[j - 1].Kind == TK.Var)) asAt = j;
            }
            if (asAt < 0) throw new TSqlError("Incorrect syntax: CREATE PROCEDURE without AS.", 102);
            var m = new Module { Definition = sql };
            int headEnd = asAt, headStart = i;
            // WITH RECOMPILE / ENCRYPTION / EXECUTE AS ... before AS
            depth = 0;
            for (int j = i; j < asAt; j++)
            {
                if (t[j].IsSym("(")) depth++;
                else if (t[j].IsSym(")")) depth--;
                else if (depth == 0 && t[j].Is("WITH")) { headEnd = j; break; }
            }
            if (headStart < headEnd && t[headStart].IsSym("(")) { headEnd = TSql.Close(t, headStart); headStart++; }
            foreach (var item in TSql.SplitCommas(t, headStart, headEnd))
            {
                if (item.Count == 0) continue;
                if (item[0].Kind != TK.Var) throw new TSqlError("Incorrect syntax near '" + item[0].Text + "'.", 102);
                var p = new ParamDef { Name = item[0].Text };
                int k = 1;
                if (k < item.Count && item[k].Is("AS")) k++;
                int typeEnd = k;
                while (typeEnd < item.Count && !item[typeEnd].IsSym("=") && !IsParamOption(item[typeEnd])) typeEnd++;
                var type = item.GetRange(k, typeEnd - k).Where(x => !x.Is("VARYING")).ToList();
                TSql.MapType(type, 0);
                p.PgType = TSql.Join(type);
                int e = item.Count;
                while (e > typeEnd && IsParamOption(item[e - 1])) { if (!item[e - 1].Is("READONLY")) p.IsOutput = true; e--; }
                if (typeEnd < e && item[typeEnd].IsSym("="))
                {
                    p.Default = item.GetRange(typeEnd + 1, e - typeEnd - 1);
                    TSql.Rewrite(p.Default);
                }
                m.Params.Add(p);
            }
            var body = t.GetRange(asAt + 1, t.Count - asAt - 1);
            TSql.Rewrite(body);
            int b = 0;
            m.Body = ParseList(body, ref b, false);
            return m;
        }

        static bool IsParamOption(Tok k) { return k.Is("OUT") || k.Is("OUTPUT") || k.Is("READONLY"); }

        /// <summary>Runs the T-SQL procedure name if tsql_module holds one; false when it doesn't.</summary>
        bool RunModule(string name, List<ProcArg> args, BatchContext ctx, TokenWriter w)
        {
            string bare = BareName(name);
            string def;
            using (var cmd = new NpgsqlCommand("SELECT definition FROM tsql_module WHERE name = @n", pg))
            {
                cmd.Parameters.AddWithValue("n", bare);
                def = cmd.ExecuteScalar() as string;
            }
            if (def == null) return false;
            Module m;
            if (!modules.TryGetValue(bare, out m) || m.Definition != def) modules[bare] = m = Parse(def);

            var pctx = new BatchContext { InProc = true };
            var bound = new ParamDef[args.Count];
            int positional = 0;
            for (int j = 0; j < args.Count; j++)
            {
                var a = args[j];
                ParamDef p;
                if (string.IsNullOrEmpty(a.Name))
                {
                    if (positional >= m.Params.Count) throw new TSqlError("Procedure or function " + name + " has too many arguments specified.", 8144);
                    p = m.Params[positional++];
                }
                else
                {
                    p = m.Params.FirstOrDefault(x => string.Equals(x.Name, VarKey(a.Name), StringComparison.OrdinalIgnoreCase));
                    if (p == null) throw new TSqlError(a.Name + " is not a parameter for procedure " + name + ".", 8145);
                }
                bound[j] = p;
                pctx.Vars[p.Name] = new Variable { PgType = p.PgType, Value = Coerce(a.Value is string ? NormalizeDate((string)a.Value) : a.Value, p.PgType) };
            }
            foreach (var p in m.Params)
            {
                if (pctx.Vars.ContainsKey(p.Name)) continue;
                if (p.Default == null)
                    throw new TSqlError("Procedure or function '" + name + "' expects parameter '" + p.Name + "', which was not supplied.", 201);
                object value = p.Default.Count == 1 && p.Default[0].Is("NULL") ? DBNull.Value : Scalar(Select(p.Default), pctx);
                pctx.Vars[p.Name] = new Variable { PgType = p.PgType, Value = Coerce(value, p.PgType) };
            }
            try
            {
                RunList(m.Body, pctx, w);
            }
            finally
            {
                DropScoped(pctx);
            }
            ctx.ReturnStatus = pctx.ReturnStatus;
            ctx.RowCount = pctx.RowCount;
            for (int j = 0; j < args.Count; j++)
                if (args[j].IsOutput && bound[j].IsOutput) args[j].Value = pctx.Vars[bound[j].Name].Value;
            return true;
        }

        /// <summary>DROP PROC[EDURE] [IF EXISTS] name [, name ...]</summary>
        void DropModule(List<Tok> t)
        {
            int i = 2;
            bool ifExists = i + 1 < t.Count && t[i].Is("IF") && t[i + 1].Is("EXISTS");
            if (ifExists) i += 2;
            foreach (var item in TSql.SplitCommas(t, i, t.Count))
            {
                string name = BareName(string.Concat(item.Select(x => x.Raw ?? x.Text)));
                using (var cmd = new NpgsqlCommand("DELETE FROM tsql_module WHERE name = @n", pg))
                {
                    cmd.Parameters.AddWithValue("n", name);
                    if (cmd.ExecuteNonQuery() == 0 && !ifExists)
                        throw new TSqlError("Cannot drop the procedure '" + name + "', because it does not exist or you do not have permission.", 3701);
                }
                modules.Remove(name);
            }
        }

        /// <summary>Drops the table variables of a batch or procedure, and the #temp tables a procedure or dynamic SQL made.</summary>
        void DropScoped(BatchContext ctx)
        {
            var drop = ctx.TableVars.Concat(ctx.Top ? Enumerable.Empty<string>() : ctx.TempTables).Distinct().ToList();
            ctx.TableVars.Clear();
            ctx.TempTables.Clear();
            foreach (string table in drop)
                try { Exec("DROP TABLE IF EXISTS " + table); } catch (Exception) { }   // fails only in an aborted transaction
        }

        /// <summary>
        /// After an error that ends a request: a transaction that a statement began is rolled back
        /// (PostgreSQL can't go on in it); one the client began is left for the client to end.
        /// </summary>
        void EndFailedTransaction()
        {
            if (!inTransaction || tranFromClient) return;
            try { Exec("ROLLBACK"); } catch (Exception) { }
            tranCount = 0;
        }

        // SQL Server reads 'yyyy-MM-dd HH:mm:ss:fff' (milliseconds after a colon); PostgreSQL wants a dot there
        static readonly Regex colonMillis = new Regex(@"(?<=\d{4}-\d{1,2}-\d{1,2}[ T]\d{1,2}:\d{2}:\d{2}):(?=\d{1,3}')", RegexOptions.Compiled);
        static readonly Regex colonMillisValue = new Regex(@"^(\s*\d{4}-\d{1,2}-\d{1,2}[ T]\d{1,2}:\d{2}:\d{2}):(\d{1,3}\s*)$", RegexOptions.Compiled);

        static string NormalizeDateLiterals(string sql) { return sql.IndexOf(':') < 0 ? sql : colonMillis.Replace(sql, "."); }

        static string NormalizeDate(string value) { return value.IndexOf(':') < 0 ? value : colonMillisValue.Replace(value, "$1.$2"); }
    }
}
