// Stand-in for SQL Server (not the real product), handing statements on to PostgreSQL: T-SQL user
// functions. A function is called inside statements that PostgreSQL runs, so CREATE / ALTER FUNCTION
// (the whole batch) is turned into a PL/pgSQL function of the same name and parameters:
//   scalar       RETURNS type AS BEGIN ... RETURN expr END
//   table        RETURNS @t TABLE (cols) AS BEGIN ... INSERT INTO @t ... RETURN END
//                (INSERT INTO @t VALUES (...) gives one row, INSERT INTO @t SELECT ... gives its rows)
// Their bodies may hold DECLARE, SET, SELECT @v = ... [FROM ...] (the first row's values), IF / ELSE,
// WHILE (BREAK, CONTINUE), BEGIN..END and RETURN; expressions are rewritten as in a batch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServer
{
    public partial class Session
    {
        /// <summary>A batch that is CREATE [OR ALTER] / ALTER FUNCTION: made as a PL/pgSQL function. False for any other batch.</summary>
        bool CreateFunction(string sql, List<Tok> raw, int at, BatchContext ctx, TokenWriter w)
        {
            if (at >= raw.Count || !raw[at].Is("FUNCTION")) return false;
            try
            {
                var t = TSql.Tokenize(NormalizeDateLiterals(sql));
                int i = at + 1;
                string name = BareName(NameAt(t, i, out i));
                if (i >= t.Count || !t[i].IsSym("(")) throw new TSqlError("Incorrect syntax near '" + name + "'.", 102);
                int close = TSql.Close(t, i);
                var pars = new List<string>();
                foreach (var item in TSql.SplitCommas(t, i + 1, close))
                {
                    // An item that does not start with an @variable is skipped here, where SQL
                    // Server reports a syntax error.
                    if (item.Count < 2 || item[0].Kind != TK.Var) continue;
                    int k = item[1].Is("AS") ? 2 : 1;
                    // Text after = is cut off and the default is not carried into the PL/pgSQL
                    // function, unlike SQL Server, where DEFAULT in a call takes the declared
                    // default.
                    int e = item.FindIndex(x => x.IsSym("=") || x.Is("READONLY"));
                    var type = item.GetRange(k, (e < 0 ? item.Count : e) - k);
                    TSql.MapType(type, 0);
                    pars.Add(FunctionVar(item[0].Text) + " " + TSql.Join(type));
                }
                i = close + 1;
                if (i >= t.Count || !t[i].Is("RETURNS")) throw new TSqlError("Incorrect syntax: CREATE FUNCTION without RETURNS.", 102);
                i++;
                string returns;
                string table = null;
                if (t[i].Kind == TK.Var && i + 1 < t.Count && t[i + 1].Is("TABLE"))
                {
                    table = t[i].Text;
                    int open = i + 2, end = TSql.Close(t, open);
                    var cols = t.GetRange(open, end - open + 1);
                    TSql.MapColumnTypes(cols, 1);
                    returns = "TABLE " + TSql.Join(cols);
                    i = end + 1;
                }
                else if (t[i].Is("TABLE")) throw new TSqlError("Inline table-valued functions are not supported by the stand-in; write RETURNS @t TABLE (...).");
                else
                {
                    int e = i;
                    while (e < t.Count && !t[e].Is("AS") && !t[e].Is("WITH")) e++;
                    var type = t.GetRange(i, e - i);
                    TSql.MapType(type, 0);
                    returns = TSql.Join(type);
                    i = e;
                }
                while (i < t.Count && !t[i].Is("AS")) i++;   // WITH SCHEMABINDING ...
                var body = t.GetRange(i + 1, t.Count - i - 1);
                TSql.Rewrite(body);
                int b = 0;
                var stmts = ParseList(body, ref b, false);
                var declare = new StringBuilder();
                var code = new StringBuilder();
                foreach (var s in stmts) EmitFunction(s, table, declare, code);
                string def = "CREATE FUNCTION " + name + "(" + string.Join(", ", pars) + ") RETURNS " + returns
                    + " LANGUAGE plpgsql AS $tsqlfn$\n#variable_conflict use_column\nDECLARE\n" + declare + "BEGIN\n" + code
                    + (table != null ? "RETURN;\n" : "") + "END\n$tsqlfn$";
                // ALTER of a function that does not exist simply creates it here, whereas SQL
                // Server raises an error.
                if (raw[0].Is("ALTER") || raw[1].Is("OR")) Exec("DROP FUNCTION IF EXISTS " + name);
                Exec(def);
                NameCase.AddSchemaText(sql);
            }
            catch (Exception ex)
            {
                WriteError(w, ex);
                Done(w, ctx, TokenWriter.DoneError | TokenWriter.DoneMore, 0, 0);
            }
            return true;
        }

        static string FunctionVar(string name) { return "v_" + name.TrimStart('@').ToLowerInvariant(); }

        /// <summary>Expression or statement text with @variables as the function's PL/pgSQL variables.</summary>
        static string FunctionText(IEnumerable<Tok> toks)
        {
            return TSql.Join(toks.Select(k => k.Kind == TK.Var ? new Tok(TK.Word, FunctionVar(k.Text), k.Space) : k).ToList());
        }

        void EmitFunction(Stmt s, string table, StringBuilder declare, StringBuilder code)
        {
            if (s is BlockStmt) { foreach (var x in ((BlockStmt)s).Body) EmitFunction(x, table, declare, code); return; }
            if (s is IfStmt)
            {
                var f = (IfStmt)s;
                code.Append("IF ").Append(FunctionText(f.Cond)).Append(" THEN\n");
                EmitFunction(f.Then, table, declare, code);
                if (f.Else != null) { code.Append("ELSE\n"); EmitFunction(f.Else, table, declare, code); }
                code.Append("END IF;\n");
                return;
            }
            if (s is WhileStmt)
            {
                var wh = (WhileStmt)s;
                code.Append("WHILE ").Append(FunctionText(wh.Cond)).Append(" LOOP\n");
                EmitFunction(wh.Body, table, declare, code);
                code.Append("END LOOP;\n");
                return;
            }
            if (!(s is SimpleStmt)) throw new TSqlError("This statement is not supported in a function by the stand-in.");
            var t = ((SimpleStmt)s).Toks;
            if (t.Count == 0) return;
            Tok k = t[0];
            if (k.Is("DECLARE"))
            {
                foreach (var item in TSql.SplitCommas(t, 1, t.Count))
                {
                    int n = item[1].Is("AS") ? 2 : 1;
                    int eq = item.FindIndex(x => x.IsSym("="));
                    declare.Append(FunctionVar(item[0].Text)).Append(' ').Append(TSql.Join(item.GetRange(n, (eq < 0 ? item.Count : eq) - n))).Append(";\n");
                    if (eq > 0) code.Append(FunctionVar(item[0].Text)).Append(" := (").Append(FunctionText(item.Skip(eq + 1))).Append(");\n");
                }
            }
            else if (k.Is("SET"))
            {
                if (t.Count > 2 && t[1].Kind == TK.Var)
                {
                    string v = FunctionVar(t[1].Text), op = t[2].Text;
                    code.Append(v).Append(" := ").Append(op == "=" ? "" : v + " " + op.Substring(0, 1) + " ")
                        .Append('(').Append(FunctionText(t.Skip(3))).Append(");\n");
                }
            }
            else if (k.Is("SELECT") && t.Count > 2 && t[1].Kind == TK.Var)
            {
                // PL/pgSQL SELECT INTO takes the first row and sets the variables to NULL when
                // there is none, whereas SQL Server assigns from the last row and leaves them
                // unchanged when no row comes back.
                int end = TSql.SelectListEnd(t, 1);
                var items = TSql.SplitCommas(t, 1, end);
                code.Append("SELECT ").Append(string.Join(", ", items.Select(x => FunctionText(x.Skip(2)))))
                    .Append(" INTO ").Append(string.Join(", ", items.Select(x => FunctionVar(x[0].Text))))
                    .Append(' ').Append(FunctionText(t.Skip(end))).Append(";\n");
            }
            else if (k.Is("RETURN")) code.Append(table != null || t.Count == 1 ? "RETURN;\n" : "RETURN (" + FunctionText(t.Skip(1)) + ");\n");
            else if (k.Is("BREAK")) code.Append("EXIT;\n");
            else if (k.Is("CONTINUE")) code.Append("CONTINUE;\n");
            else if (k.Is("WITH") && table != null && t.Any(x => x.Is("INSERT")))
            {
                // WITH cte AS (...) INSERT INTO @t (cols) SELECT ...: the rows of the SELECT, under the same WITH
                int insert = t.FindIndex(x => x.Is("INSERT"));
                int select = t.FindIndex(insert, x => x.Is("SELECT"));
                code.Append("RETURN QUERY ").Append(FunctionText(t.Take(insert))).Append(' ').Append(FunctionText(t.Skip(select))).Append(";\n");
            }
            else if (k.Is("INSERT") && table != null)
            {
                int target = t.FindIndex(x => x.Kind == TK.Var);
                int values = t.FindIndex(x => x.Is("VALUES"));
                if (values > 0)
                {
                    // INSERT INTO @t [(cols)] VALUES (...): the row's columns are the function's output variables
                    List<string> cols = target + 1 < values && t[target + 1].IsSym("(")
                        ? TSql.SplitCommas(t, target + 2, TSql.Close(t, target + 1)).Select(x => TSql.Join(x)).ToList() : null;
                    // Only the first parenthesized row is read, so a multi-row VALUES gives one
                    // row, unlike SQL Server. Columns left out keep the previous row's values
                    // rather than NULL.
                    var vals = TSql.SplitCommas(t, values + 2, TSql.Close(t, values + 1));
                    if (cols == null) throw new TSqlError("INSERT INTO " + table + " VALUES in a function needs its column list in the stand-in.");
                    for (int c = 0; c < vals.Count; c++) code.Append(cols[c]).Append(" := (").Append(FunctionText(vals[c])).Append(");\n");
                    code.Append("RETURN NEXT;\n");
                }
                else
                {
                    // The column list after @t is ignored, so the SELECT's columns fill the table
                    // in their own order, not by name as in SQL Server.
                    int select = t.FindIndex(x => x.Is("SELECT") || x.Is("WITH"));
                    code.Append("RETURN QUERY ").Append(FunctionText(t.Skip(select))).Append(";\n");
                }
            }
            else if (k.Is("SET") || k.Is("PRINT")) { }
            else throw new TSqlError("The statement '" + k.Text + " ...' is not supported in a function by the stand-in.");
        }
    }
}
