// Stand-in for SQL Server (not the real product), handing statements on to PostgreSQL: one client
// session. It runs T-SQL batches statement by statement on its own PostgreSQL connection, keeping
// the batch's variables (DECLARE @v, SET @v =, SELECT @v = ...) itself and passing them to
// PostgreSQL as parameters; IF / ELSE / WHILE / BEGIN..END / TRY..CATCH are followed here.
//
// Stored procedures (for the schema writers): the project's procedures are T-SQL, in the schema
// files (WebRoot/src/App_Data/*.sql, batches separated by GO, loaded in name order through this
// endpoint by start-db.sh as sqlcmd would load them into SQL Server).
//   * CREATE PROCEDURE / ALTER PROCEDURE / CREATE OR ALTER PROCEDURE, as the whole batch, keeps the
//     procedure's text (src/Modules.cs); DROP PROCEDURE [IF EXISTS] removes it.
//   * A call (RPC from SqlClient with CommandType.StoredProcedure, or EXEC [@rc =] name args) runs the
//     body here, statement by statement like a batch, with the parameters bound as variables: by name
//     or by place; a parameter left out takes its default (an error 201 without one); a name the
//     procedure doesn't have is error 8145. OUTPUT parameters go back to the caller, RETURN n is the
//     return status (0 without RETURN), every SELECT that returns rows is one result set, in order.
//   * Inside: DECLARE / SET / SELECT @v =, IF / ELSE / WHILE / BEGIN..END / GOTO, TRY..CATCH (with
//     ERROR_MESSAGE() / ERROR_NUMBER(); inside a transaction the TRY block runs under a savepoint),
//     BEGIN TRAN / COMMIT / ROLLBACK (nested, @@TRANCOUNT), RAISERROR, #temp tables and table
//     variables (dropped when the procedure ends), EXEC of other procedures, and EXEC (@sql) /
//     sp_executesql on text built from the parameters (its errors go to the caller's TRY).
//   * INSERT [INTO] t [(cols)] EXEC ... puts the rows of the result sets into t. CREATE VIEW v AS SELECT
//     is handed on. CREATE / ALTER FUNCTION (scalar, or RETURNS @t TABLE (...)) becomes a PL/pgSQL
//     function of the same name, so statements can call it (src/Functions.cs says what its body holds).
//   * An error ends the request; a transaction a statement began is then rolled back. The result sets
//     the request gave before the error are withdrawn, so the error is the first thing the client
//     reads (Mono's SqlClient loses an error that follows a result set a DataAdapter has filled).
//   * Cursors are not supported. A PostgreSQL function of the procedure's name (no T-SQL one) is
//     still called as before: parameters by name without the @, RETURNS TABLE / refcursors as result
//     sets, OUT parameters as output parameters, an integer result or OUT returnvalue as the return
//     status (used by the stand-in's own helpers only).
//   * Types: bit -> boolean (0/1 compare and assign with it, see sql/tsql-helpers.sql), datetime ->
//     timestamp, money -> numeric(19,4), nvarchar -> varchar / text, uniqueidentifier -> uuid, tinyint ->
//     smallint (a column: the domain tinyint, whose values a result gives back as tinyint, a byte).
//     '' (or blanks) is 0 as an integer and 1900-01-01 as a datetime, as SQL Server converts it: a literal
//     '' written by INSERT ... VALUES / UPDATE ... SET, a string parameter or variable (a statement
//     PostgreSQL refuses for its empty value is run again with it as text, which sql/tsql-helpers.sql
//     converts), a value assigned to an integer or datetime variable or procedure parameter.
//     A name that is a PostgreSQL reserved word (User, Order, ...) is kept quoted in lower case.
//   * Datetime strings are read as SQL Server reads them, 'yyyy-MM-dd HH:mm:ss:fff' included.
//   * NULL sorts as the lowest value: each ORDER BY item (of a query or of OVER) gets NULLS FIRST, or
//     NULLS LAST after DESC (src/TSql.cs).
//   * SCOPE_IDENTITY() is the identity the last INSERT of the current scope (the client's batch, a
//     procedure, dynamic SQL) made, NULL when it made none; @@IDENTITY the session's last one.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace SqlServer
{
    /// <summary>An error to report as a SQL Server error (message, number).</summary>
    public class TSqlError : Exception
    {
        public int Number;
        public byte Class = 16;
        public bool Raised;     // RAISERROR of the T-SQL code: the code's own message, not a fault
        public TSqlError(string message, int number = 50000) : base(message) { Number = number; }
    }

    public class Variable
    {
        public string PgType;       // e.g. integer, numeric(18,2), varchar(50); null when unknown
        public object Value = DBNull.Value;
        public string TableName;    // table variable: its temp table
    }

    public class RpcParam
    {
        public string Name;
        public bool IsOutput;
        public TdsType Type;
        public object Value;
    }

    abstract class Stmt { }
    class SimpleStmt : Stmt { public List<Tok> Toks; }
    class BlockStmt : Stmt { public List<Stmt> Body; }
    class TryStmt : Stmt { public List<Stmt> Body, Catch; }
    class IfStmt : Stmt { public List<Tok> Cond; public Stmt Then, Else; }
    class WhileStmt : Stmt { public List<Tok> Cond; public Stmt Body; }
    class LabelStmt : Stmt { public string Name; }

    enum Flow { Normal, Break, Continue, Return, Goto }

    class BatchContext
    {
        public Dictionary<string, Variable> Vars = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        public long RowCount;
        public int ReturnStatus;
        public bool InProc;
        public List<string> TableVars = new List<string>();
        public string GotoLabel;
        public bool Top;                                   // the client's own batch: its temp tables stay for the session
        public List<string> TempTables = new List<string>();
        public Tuple<int, string> Error;                   // the error a CATCH block handles (ERROR_NUMBER(), ERROR_MESSAGE())
        public object Identity;                            // SCOPE_IDENTITY(): the last identity an INSERT of this scope made
    }

    public partial class Session : IDisposable
    {
        readonly NpgsqlConnection pg;
        int tranCount;          // @@TRANCOUNT: nested BEGIN TRAN count; PostgreSQL's transaction is open while > 0
        bool tranFromClient;    // begun by the client (SqlTransaction), not by a statement
        bool inTransaction { get { return tranCount > 0; } }
        string lastStatement;   // the last statement handed on, for the log
        bool noCount;           // SET NOCOUNT ON: no row counts in the DONE tokens
        bool pendingRelease;    // a savepoint set by Open, released once the statement is read
        long transactionId;
        object lastIdentity;    // @@IDENTITY: the last identity an INSERT of the session made, in any scope
        readonly Dictionary<string, ProcInfo> procs = new Dictionary<string, ProcInfo>(StringComparer.OrdinalIgnoreCase);

        public Session(string pgConnectionString, string user, string password)
        {
            var b = new NpgsqlConnectionStringBuilder(pgConnectionString);
            if (!string.IsNullOrEmpty(user)) { b.Username = user; b.Password = password; }
            b.Pooling = false;
            pg = new NpgsqlConnection(b.ConnectionString);
            pg.Open();
        }

        public void Dispose() { pg.Dispose(); }

        /// <summary>sp_reset_connection: a pooled connection is handed to a new user.</summary>
        public void Reset()
        {
            try
            {
                if (inTransaction) Exec("ROLLBACK");
                tranCount = 0;
                noCount = false;
                lastIdentity = null;
                Exec("DISCARD TEMP");
            }
            catch (Exception ex) { Console.Error.WriteLine("reset: " + ex.Message); }
        }

        void Exec(string sql)
        {
            using (var cmd = new NpgsqlCommand(sql, pg)) cmd.ExecuteNonQuery();
        }

        // ---------------- requests ----------------

        public byte[] RunBatch(TdsReader r)
        {
            string sql = r.Rest();
            var w = new TokenWriter();
            var ctx = new BatchContext { Top = true };
            if (!CreateModule(sql, ctx, w)) RunText(sql, ctx, w);
            if (w.Empty) w.Done(TokenWriter.DoneFinal, 0, 0);
            w.ClearLastMore();
            return w.ToArray();
        }

        public byte[] RunTransactionRequest(TdsReader r)
        {
            var w = new TokenWriter();
            ushort type = r.UShort();
            try
            {
                switch (type)
                {
                    case 5:   // TM_BEGIN_XACT
                        if (!inTransaction) { Exec("BEGIN"); tranCount = 1; tranFromClient = true; }
                        w.EnvChangeTransaction(8, ++transactionId);
                        break;
                    case 7:   // TM_COMMIT_XACT
                    case 8:   // TM_ROLLBACK_XACT
                        if (inTransaction) Exec(type == 7 ? "COMMIT" : "ROLLBACK");
                        tranCount = 0;
                        w.EnvChangeTransaction(type == 7 ? (byte)9 : (byte)10, transactionId);
                        r.BVarchar();
                        if (!r.AtEnd && r.Byte() != 0)
                        {
                            Exec("BEGIN"); tranCount = 1; tranFromClient = true;
                            w.EnvChangeTransaction(8, ++transactionId);
                        }
                        break;
                    case 9:   // TM_SAVE_XACT
                        Exec("SAVEPOINT \"" + r.BVarchar().Replace("\"", "") + "\"");
                        break;
                    default:
                        // The distributed-transaction requests SQL Server serves (getting the DTC
                        // address, propagating or promoting a transaction) all end here as error
                        // 50000.
                        throw new TSqlError("Distributed transactions are not supported by the stand-in");
                }
                w.Done(TokenWriter.DoneFinal, 0, 0);
            }
            catch (Exception ex)
            {
                WriteError(w, ex);
                w.Done(TokenWriter.DoneError, 0, 0);
            }
            return w.ToArray();
        }

        public byte[] RunRpc(TdsReader r)
        {
            var w = new TokenWriter();
            while (!r.AtEnd)
            {
                string name = null;
                ushort nameLen = r.UShort();
                if (nameLen == 0xFFFF)
                {
                    ushort id = r.UShort();
                    // Only procedure id 10 is recognised. Any other id, such as sp_prepare or
                    // sp_prepexec, which SQL Server accepts by id, becomes a "#id" name that fails
                    // with error 50000.
                    name = id == 10 ? "sp_executesql" : "#" + id;
                }
                else name = r.Ucs2(nameLen);
                // The option flags (recompile, no metadata, reuse metadata) are read and ignored
                // here, while SQL Server acts on them.
                r.UShort();   // option flags
                var ps = new List<RpcParam>();
                bool ok = true;
                try
                {
                    while (!r.AtEnd && r.PeekByte() != 0xFF && r.PeekByte() != 0x80 && r.PeekByte() != 0xFE)
                    {
                        var p = new RpcParam { Name = r.BVarchar() };
                        // Only the by-reference (output) bit is read. The default-value bit is
                        // ignored and the sent value is used, whereas SQL Server gives such a
                        // parameter its declared default.
                        p.IsOutput = (r.Byte() & 0x01) != 0;
                        p.Type = TdsType.ReadTypeInfo(r);
                        p.Value = p.Type.ReadValue(r);
                        ps.Add(p);
                    }
                }
                catch (Exception ex)
                {
                    WriteError(w, ex);
                    ok = false;
                }
                if (!ok) { w.DoneProc(TokenWriter.DoneError, 0, 0); break; }
                bool more = !r.AtEnd;
                if (more) r.Byte();
                var ctx = new BatchContext { InProc = true };
                bool failed = false;
                long mark = w.Mark;
                try
                {
                    if (name == "sp_executesql") RunExecuteSql(ps, ctx, w);
                    else if (name.StartsWith("#")) throw new TSqlError("RPC procedure id " + name.Substring(1) + " is not supported by the stand-in");
                    else
                    {
                        var args = ps.Select(p => new ProcArg { Name = p.Name, Value = p.Value, IsOutput = p.IsOutput }).ToList();
                        CallProcedure(name, args, ctx, w);
                        for (int i = 0; i < ps.Count; i++) ps[i].Value = args[i].Value;
                    }
                }
                catch (Exception ex)
                {
                    w.Truncate(mark);   // the result sets given before the error are withdrawn: the error comes first
                    WriteError(w, ex);
                    EndFailedTransaction();
                    failed = true;
                }
                w.ReturnStatus(ctx.ReturnStatus);
                if (!failed)
                    for (int i = 0; i < ps.Count; i++)
                        if (ps[i].IsOutput) w.ReturnValue(i, ps[i].Name, ps[i].Type, ps[i].Value);
                w.DoneProc((ushort)((more ? TokenWriter.DoneMore : 0) | (failed ? TokenWriter.DoneError : 0)), 0, 0);
            }
            return w.ToArray();
        }

        void RunExecuteSql(List<RpcParam> ps, BatchContext ctx, TokenWriter w)
        {
            if (ps.Count == 0) return;
            string sql = TdsType.ToText(ps[0].Value);
            int first = ps.Count > 1 && (string.IsNullOrEmpty(ps[1].Name) || ps[1].Name.Equals("@params", StringComparison.OrdinalIgnoreCase)) ? 2 : 1;
            for (int i = first; i < ps.Count; i++)
                ctx.Vars[VarKey(ps[i].Name)] = new Variable { PgType = PgTypeOf(ps[i].Type), Value = ps[i].Value };
            RunText(sql, ctx, w);
            for (int i = first; i < ps.Count; i++)
                if (ps[i].IsOutput) ps[i].Value = ctx.Vars[VarKey(ps[i].Name)].Value;
        }

        static string VarKey(string name) { return name.StartsWith("@") ? name : "@" + name; }

        static string PgTypeOf(TdsType t)
        {
            switch (t.Type)
            {
                case TdsType.INT8: return "bigint";
                case TdsType.INTN: return t.MaxLen == 8 ? "bigint" : "integer";
                case TdsType.INT1: case TdsType.INT2: case TdsType.INT4: return "integer";
                case TdsType.BIT: case TdsType.BITN: return "boolean";
                case TdsType.DECIMALN: case TdsType.NUMERICN: case TdsType.MONEY: case TdsType.MONEY4: case TdsType.MONEYN: return "numeric";
                case TdsType.FLT4: case TdsType.FLT8: case TdsType.FLTN: return "double precision";
                case TdsType.DATETIME: case TdsType.DATETIM4: case TdsType.DATETIMN: case TdsType.DATETIME2N: case TdsType.DATETIMEOFFSETN: return "timestamp";
                case TdsType.DATEN: return "date";
                case TdsType.TIMEN: return "time";
                case TdsType.GUID: return "uuid";
                case TdsType.BIGVARBINARY: case TdsType.BIGBINARY: case TdsType.IMAGE: return "bytea";
                default: return "text";
            }
        }

        void WriteError(TokenWriter w, Exception ex)
        {
            var pe = ex as PostgresException;
            var te = ex as TSqlError;
            int number = te != null ? te.Number : pe != null ? ErrorNumber(pe) : 50000;
            string message = pe != null ? pe.MessageText : ex.Message;
            if (te != null && te.Raised) Console.Error.WriteLine("raiserror (the code's message): " + message);
            else if (pe == null && te == null) Console.Error.WriteLine(ex);
            else if (te == null || !te.Raised) Console.Error.WriteLine("error " + number + ": " + message + (pe != null ? "\n  in: " + lastStatement : ""));
            w.Error(number, message, te != null ? te.Class : (byte)16);
        }

        static int ErrorNumber(PostgresException pe)
        {
            switch (pe.SqlState)
            {
                case "42P01": return 208;
                case "42703": return 207;
                case "23505": return 2627;
                case "23502": return 515;
                case "23503": return 547;
                case "42883": return 2812;
                case "42601": return 102;
                case "22P02": return 245;
                case "22012": return 8134;
                case "40P01": return 1205;
                // A PostgreSQL state with no entry becomes 50000, the number SQL Server gives an
                // ad hoc RAISERROR message, rather than the number SQL Server would give the same
                // failure.
                default: return 50000;
            }
        }

        // ---------------- batches ----------------

        /// <summary>
        /// Runs a batch. The client's own batch (ctx.Top) reports an error and ends there; dynamic SQL
        /// (EXEC (@sql), sp_executesql) hands its error on to the statement that ran it.
        /// </summary>
        void RunText(string sql, BatchContext ctx, TokenWriter w)
        {
            List<Stmt> stmts;
            try
            {
                var toks = TSql.Tokenize(NormalizeDateLiterals(sql));
                TSql.Rewrite(toks);
                int i = 0;
                stmts = ParseList(toks, ref i, false);
            }
            catch (Exception ex)
            {
                if (!ctx.Top) throw;
                WriteError(w, ex);
                Done(w, ctx, TokenWriter.DoneError | TokenWriter.DoneMore, 0, 0);
                return;
            }
            long mark = w.Mark;
            try
            {
                RunList(stmts, ctx, w);
            }
            catch (Exception ex)
            {
                if (!ctx.Top) throw;
                w.Truncate(mark);
                WriteError(w, ex);
                EndFailedTransaction();
                Done(w, ctx, TokenWriter.DoneError | TokenWriter.DoneMore, 0, 0);
            }
            finally
            {
                DropScoped(ctx);
            }
        }

        void Done(TokenWriter w, BatchContext ctx, ushort status, ushort cmd, long rows)
        {
            if (ctx.InProc) w.DoneInProc(status, cmd, rows);
            else w.Done(status, cmd, rows);
        }

        List<Stmt> ParseList(List<Tok> t, ref int i, bool untilEnd)
        {
            var list = new List<Stmt>();
            while (i < t.Count)
            {
                if (t[i].IsSym(";")) { i++; continue; }
                if (untilEnd && t[i].Is("END")) break;
                list.Add(ParseOne(t, ref i));
            }
            return list;
        }

        Stmt ParseOne(List<Tok> t, ref int i)
        {
            while (i < t.Count && t[i].IsSym(";")) i++;
            if (i >= t.Count) return new BlockStmt { Body = new List<Stmt>() };
            Tok k = t[i];
            if (k.Kind == TK.Word && i + 1 < t.Count && t[i + 1].IsSym(":"))
            {
                i += 2;
                return new LabelStmt { Name = k.Text };
            }
            int at = i;
            bool nextIs(string w) { return at + 1 < t.Count && t[at + 1].Is(w); }
            if (k.Is("BEGIN") && !nextIs("TRAN") && !nextIs("TRANSACTION") && !nextIs("DISTRIBUTED"))
            {
                if (nextIs("TRY"))
                {
                    i += 2;
                    var body = ParseList(t, ref i, true);
                    i += 2;   // END TRY
                    List<Stmt> handler = new List<Stmt>();
                    if (i + 1 < t.Count && t[i].Is("BEGIN") && t[i + 1].Is("CATCH"))
                    {
                        i += 2;
                        handler = ParseList(t, ref i, true);
                        i += 2;   // END CATCH
                    }
                    return new TryStmt { Body = body, Catch = handler };
                }
                i++;
                var block = ParseList(t, ref i, true);
                if (i < t.Count) i++;   // END
                return new BlockStmt { Body = block };
            }
            if (k.Is("IF") || k.Is("WHILE"))
            {
                i++;
                int end = CondEnd(t, i);
                var cond = t.GetRange(i, end - i);
                TSql.RewriteTop(cond);
                i = end;
                Stmt body = ParseOne(t, ref i);
                if (k.Is("WHILE")) return new WhileStmt { Cond = cond, Body = body };
                int save = i;
                while (i < t.Count && t[i].IsSym(";")) i++;
                Stmt other = null;
                if (i < t.Count && t[i].Is("ELSE")) { i++; other = ParseOne(t, ref i); }
                else i = save;
                return new IfStmt { Cond = cond, Then = body, Else = other };
            }
            int stop = TSql.StatementEnd(t, i);
            var toks = t.GetRange(i, stop - i);
            i = stop;
            TSql.RewriteTop(toks);
            TSql.RewriteAliasAssignments(toks);
            TSql.RewriteUpdateFrom(toks);
            return new SimpleStmt { Toks = toks };
        }

        static int CondEnd(List<Tok> t, int i)
        {
            int depth = 0, caseDepth = 0;
            for (int j = i; j < t.Count; j++)
            {
                if (t[j].IsSym("(")) depth++;
                else if (t[j].IsSym(")")) depth--;
                else if (depth == 0 && t[j].Is("CASE")) caseDepth++;
                else if (depth == 0 && caseDepth > 0 && t[j].Is("END")) caseDepth--;
                else if (depth == 0 && caseDepth == 0 && j > i && TSql.IsStarter(t, j)) return j;
            }
            return t.Count;
        }

        Flow RunList(List<Stmt> list, BatchContext ctx, TokenWriter w)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Flow f = Run(list[i], ctx, w);
                if (f == Flow.Goto)
                {
                    // GOTO label: go on after the label where this list holds it, else let the outer list look
                    int at = list.FindIndex(x => x is LabelStmt && string.Equals(((LabelStmt)x).Name, ctx.GotoLabel, StringComparison.OrdinalIgnoreCase));
                    if (at < 0) return f;
                    i = at;
                    continue;
                }
                if (f != Flow.Normal) return f;
            }
            return Flow.Normal;
        }

        Flow Run(Stmt s, BatchContext ctx, TokenWriter w)
        {
            if (s is BlockStmt) return RunList(((BlockStmt)s).Body, ctx, w);
            if (s is IfStmt)
            {
                var f = (IfStmt)s;
                if (Condition(f.Cond, ctx)) return Run(f.Then, ctx, w);
                return f.Else != null ? Run(f.Else, ctx, w) : Flow.Normal;
            }
            if (s is WhileStmt)
            {
                var wh = (WhileStmt)s;
                while (Condition(wh.Cond, ctx))
                {
                    Flow f = Run(wh.Body, ctx, w);
                    if (f == Flow.Break) break;
                    if (f == Flow.Return || f == Flow.Goto) return f;
                }
                return Flow.Normal;
            }
            if (s is LabelStmt) return Flow.Normal;
            if (s is TryStmt)
            {
                var ts = (TryStmt)s;
                string savepoint = inTransaction ? "tsql_try_" + (++tryCount) : null;
                if (savepoint != null) Exec("SAVEPOINT " + savepoint);
                try { return RunList(ts.Body, ctx, w); }
                catch (Exception ex) when (ex is PostgresException || ex is TSqlError)
                {
                    Console.Error.WriteLine("caught in TRY: " + ex.Message);
                    pendingRelease = false;
                    if (savepoint != null && inTransaction) Exec("ROLLBACK TO SAVEPOINT " + savepoint);
                    var pe = ex as PostgresException;
                    // ctx.Error stays set after the CATCH block ends, so ERROR_MESSAGE() and
                    // ERROR_NUMBER() still return it later in the batch, where SQL Server gives
                    // NULL outside a CATCH block. A procedure called from the CATCH block gets a
                    // new context with no error, so there these functions give NULL, although SQL
                    // Server returns the handled error there too.
                    ctx.Error = Tuple.Create(pe != null ? ErrorNumber(pe) : ((TSqlError)ex).Number, pe != null ? pe.MessageText : ex.Message);
                    return RunList(ts.Catch, ctx, w);
                }
            }
            return RunSimple(((SimpleStmt)s).Toks, ctx, w);
        }

        bool Condition(List<Tok> cond, BatchContext ctx)
        {
            var q = new List<Tok> { new Tok(TK.Word, "SELECT CASE WHEN", false) };
            q.AddRange(cond);
            q.Add(new Tok(TK.Word, "THEN 1 ELSE 0 END", true));
            object v = Scalar(q, ctx);
            return Convert.ToInt32(v, CultureInfo.InvariantCulture) == 1;
        }

        Flow RunSimple(List<Tok> t, BatchContext ctx, TokenWriter w)
        {
            if (t.Count == 0) return Flow.Normal;
            Tok k = t[0];
            if (k.Is("DECLARE")) { Declare(t, ctx); return Flow.Normal; }
            if (k.Is("SET"))
            {
                // SET NOCOUNT run inside a procedure or dynamic SQL stays in force for the session
                // here, while SQL Server restores the caller's setting when the procedure ends.
                // Other options, such as XACT_ABORT or DATEFORMAT, have no effect here.
                if (t.Count > 2 && t[1].Is("NOCOUNT")) noCount = t[2].Is("ON");
                if (t.Count > 2 && t[1].Kind == TK.Var)
                {
                    var expr = t.GetRange(3, t.Count - 3);
                    Assign(t[1], t[2].Text, expr, ctx);
                }
                return Flow.Normal;   // SET NOCOUNT ON and the other options
            }
            // PRINT sends nothing here, where SQL Server returns its text as an informational
            // message. USE changes no database.
            if (k.Is("PRINT") || k.Is("USE") || k.Is("GO")) return Flow.Normal;
            if (k.Is("DROP") && t.Count > 2 && (t[1].Is("PROCEDURE") || t[1].Is("PROC"))) { DropModule(t); return Flow.Normal; }
            if (k.Is("BREAK")) return Flow.Break;
            if (k.Is("GOTO") && t.Count > 1) { ctx.GotoLabel = t[1].Text; return Flow.Goto; }
            if (k.Is("CONTINUE")) return Flow.Continue;
            if (k.Is("RETURN"))
            {
                if (t.Count > 1) ctx.ReturnStatus = Convert.ToInt32(Scalar(Select(t.GetRange(1, t.Count - 1)), ctx), CultureInfo.InvariantCulture);
                return Flow.Return;
            }
            if (k.Is("BEGIN") || k.Is("COMMIT") || k.Is("ROLLBACK"))
            {
                // ROLLBACK always ends the whole transaction here, ROLLBACK TRAN with a savepoint
                // name included, which in SQL Server goes back only to that savepoint. COMMIT or
                // ROLLBACK with no open transaction is passed over silently, where SQL Server
                // raises error 3902 or 3903.
                if (k.Is("BEGIN")) { if (tranCount++ == 0) { Exec("BEGIN"); tranFromClient = false; } }
                else if (k.Is("COMMIT")) { if (tranCount > 0 && --tranCount == 0) Exec("COMMIT"); }
                else if (inTransaction) { Exec("ROLLBACK"); tranCount = 0; }
                return Flow.Normal;
            }
            if (k.Is("RAISERROR"))
            {
                int close = TSql.Close(t, 1);
                // Only the message and the severity are used. The state and any substitution
                // arguments are ignored, so %s or %d stay in the text as written, where SQL Server
                // fills them in. A numeric message id becomes the message text with number 50000,
                // rather than the sys.messages entry and its number.
                var args = TSql.SplitCommas(t, 2, close);
                string msg = TdsType.ToText(Scalar(Select(args[0]), ctx));
                int severity = args.Count > 1 ? Convert.ToInt32(Scalar(Select(args[1]), ctx), CultureInfo.InvariantCulture) : 16;
                // A severity above 18 is reported as 18 here. SQL Server needs WITH LOG for 19 and
                // above and ends the connection from 20.
                if (severity > 10) throw new TSqlError(msg) { Class = (byte)Math.Min(severity, 18), Raised = true };
                w.Info(msg);
                return Flow.Normal;
            }
            if (k.Is("EXEC") || k.Is("EXECUTE")) { ExecStatement(t, ctx, w); return Flow.Normal; }
            if (k.Is("INSERT"))
            {
                int exec = t.FindIndex(x => x.Is("EXEC") || x.Is("EXECUTE"));
                if (exec > 0 && !t.Take(exec).Any(x => x.Is("SELECT") || x.Is("VALUES"))) { InsertExec(t, exec, ctx, w); return Flow.Normal; }
            }
            if (k.Is("UPDATE") && (t = UpdateAssign(t, ctx)) == null) return Flow.Normal;
            if (k.Is("SELECT"))
            {
                int start = 1;
                if (start < t.Count && (t[start].Is("DISTINCT") || t[start].Is("ALL"))) start++;
                if (start + 1 < t.Count && t[start].Kind == TK.Var && (t[start + 1].IsSym("=") || t[start + 1].Text.EndsWith("=") && t[start + 1].Text.Length == 2 && "+-*/".Contains(t[start + 1].Text[0])))
                {
                    SelectAssign(t, start, ctx);
                    return Flow.Normal;
                }
            }
            if (!ctx.Top)
                for (int j = 0; j + 1 < t.Count; j++)
                    if (t[j].Is("TEMP") && t[j + 1].Text.StartsWith("\"#")) ctx.TempTables.Add(t[j + 1].Text);
            Query(t, ctx, w, true);
            return Flow.Normal;
        }

        List<object[]> capture;

        /// <summary>INSERT [INTO] t [(cols)] EXEC ...: the rows of the result sets the EXEC gives go into t.</summary>
        void InsertExec(List<Tok> t, int exec, BatchContext ctx, TokenWriter w)
        {
            var outer = capture;
            var rows = capture = new List<object[]>();
            try { ExecStatement(t.GetRange(exec, t.Count - exec), ctx, w); }
            finally { capture = outer; }
            var head = t.GetRange(0, exec);
            foreach (var row in rows)
            {
                var q = new List<Tok>(head) { new Tok(TK.Word, "VALUES", true), new Tok(TK.Sym, "(", true) };
                var vars = new BatchContext { InProc = ctx.InProc };
                for (int i = 0; i < row.Length; i++)
                {
                    if (i > 0) q.Add(new Tok(TK.Sym, ",", false));
                    string name = "@__v" + i;
                    vars.Vars[name] = new Variable { Value = row[i], PgType = PgTypeOfValue(row[i]) };
                    q.Add(new Tok(TK.Var, name, false));
                }
                q.Add(new Tok(TK.Sym, ")", false));
                Query(q, vars, w, false);
                ctx.Identity = vars.Identity ?? ctx.Identity;
            }
            ctx.RowCount = rows.Count;
        }

        static string PgTypeOfValue(object v)
        {
            if (v is int || v is short || v is byte) return "integer";
            if (v is long) return "bigint";
            if (v is decimal) return "numeric";
            if (v is double || v is float) return "double precision";
            if (v is bool) return "boolean";
            if (v is DateTime) return "timestamp";
            if (v is Guid) return "uuid";
            if (v is byte[]) return "bytea";
            return null;
        }

        static List<Tok> Select(IEnumerable<Tok> expr)
        {
            var q = new List<Tok> { new Tok(TK.Word, "SELECT", false) };
            q.AddRange(expr);
            return q;
        }

        void Declare(List<Tok> t, BatchContext ctx)
        {
            foreach (var item in TSql.SplitCommas(t, 1, t.Count))
            {
                if (item.Count == 0 || item[0].Kind != TK.Var) throw new TSqlError("Incorrect syntax near 'DECLARE'.", 102);
                int k = 1;
                if (k < item.Count && item[k].Is("AS")) k++;
                if (k < item.Count && item[k].Is("TABLE"))
                {
                    string table = "\"tv_" + item[0].Text.Substring(1).ToLowerInvariant() + "_" + (++tableVarCount) + "\"";
                    Exec("DROP TABLE IF EXISTS " + table);
                    // A table variable is a temporary table here, so its rows follow a ROLLBACK of
                    // the enclosing transaction. In SQL Server, table variable data is not
                    // affected by a rollback.
                    Exec("CREATE TEMP TABLE " + table + " " + TSql.Join(item.GetRange(k + 1, item.Count - k - 1)));
                    ctx.Vars[item[0].Text] = new Variable { TableName = table };
                    ctx.TableVars.Add(table);
                    continue;
                }
                int eq = item.FindIndex(x => x.IsSym("="));
                var typeToks = item.GetRange(k, (eq < 0 ? item.Count : eq) - k);
                var v = new Variable { PgType = TSql.Join(typeToks) };
                ctx.Vars[item[0].Text] = v;
                if (eq >= 0) v.Value = Coerce(Scalar(Select(item.GetRange(eq + 1, item.Count - eq - 1)), ctx), v.PgType);
            }
        }

        void Assign(Tok var, string op, List<Tok> expr, BatchContext ctx)
        {
            Variable v;
            if (!ctx.Vars.TryGetValue(var.Text, out v)) throw new TSqlError("Must declare the scalar variable \"" + var.Text + "\".", 137);
            var e = new List<Tok>();
            if (op != "=")
            {
                e.Add(var); e.Add(new Tok(TK.Sym, op.Substring(0, 1), true)); e.Add(new Tok(TK.Sym, "(", true));
                e.AddRange(expr); e.Add(new Tok(TK.Sym, ")", false));
            }
            else e.AddRange(expr);
            // @@ROWCOUNT keeps its earlier value after SET @v = ..., while SQL Server sets it to 1
            // after a simple assignment.
            v.Value = Coerce(Scalar(Select(e), ctx), v.PgType);
        }

        void SelectAssign(List<Tok> t, int start, BatchContext ctx)
        {
            int end = TSql.SelectListEnd(t, start);
            var items = TSql.SplitCommas(t, start, end);
            var q = t.GetRange(0, start);
            var targets = new List<Tuple<Tok, string>>();
            foreach (var item in items)
            {
                if (item.Count < 3 || item[0].Kind != TK.Var) throw new TSqlError("A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 141);
                if (targets.Count > 0) q.Add(new Tok(TK.Sym, ",", false));
                string op = item[1].Text;
                if (op != "=")
                {
                    q.Add(item[0]); q.Add(new Tok(TK.Sym, op.Substring(0, 1), true)); q.Add(new Tok(TK.Sym, "(", true));
                    q.AddRange(item.Skip(2)); q.Add(new Tok(TK.Sym, ")", false));
                }
                else q.AddRange(item.Skip(2));
                targets.Add(Tuple.Create(item[0], op));
            }
            q.AddRange(t.Skip(end));
            var rows = Rows(q, ctx, out _);
            ctx.RowCount = rows.Count;
            if (rows.Count == 0) return;
            object[] last = rows[rows.Count - 1];
            for (int i = 0; i < targets.Count; i++)
            {
                Variable v;
                if (!ctx.Vars.TryGetValue(targets[i].Item1.Text, out v)) throw new TSqlError("Must declare the scalar variable \"" + targets[i].Item1.Text + "\".", 137);
                v.Value = Coerce(last[i], v.PgType);
            }
        }

        /// <summary>
        /// UPDATE t SET col = x, @v = expr [, @v = col = expr] ...: the variables take their values from
        /// the rows the UPDATE changes (read before it runs); the UPDATE runs without them.
        /// </summary>
        List<Tok> UpdateAssign(List<Tok> t, BatchContext ctx)
        {
            int set = -1, depth = 0;
            for (int i = 1; i < t.Count && set < 0; i++)
            {
                if (t[i].IsSym("(")) depth++;
                else if (t[i].IsSym(")")) depth--;
                else if (depth == 0 && t[i].Is("SET")) set = i;
            }
            if (set < 0) return t;
            int end = TSql.SelectListEnd(t, set + 1);
            var items = TSql.SplitCommas(t, set + 1, end);
            if (!items.Any(x => x.Count > 2 && x[0].Kind == TK.Var && x[1].IsSym("="))) return t;
            var keep = new List<List<Tok>>();
            var select = new List<Tok> { new Tok(TK.Word, "SELECT", false) };
            var targets = new List<Tok>();
            foreach (var item in items)
            {
                if (item.Count > 2 && item[0].Kind == TK.Var && item[1].IsSym("="))
                {
                    int expr = item.Count > 4 && item[2].Kind == TK.Word && item[3].IsSym("=") ? 4 : 2;
                    if (expr == 4) keep.Add(item.Skip(2).ToList());
                    if (targets.Count > 0) select.Add(new Tok(TK.Sym, ",", false));
                    select.AddRange(item.Skip(expr));
                    targets.Add(item[0]);
                }
                else keep.Add(item);
            }
            var rest = t.Skip(end).ToList();
            if (rest.Count == 0 || !rest[0].Is("FROM")) select.Add(new Tok(TK.Word, "FROM", true));
            if (rest.Count == 0 || !rest[0].Is("FROM")) select.AddRange(t.GetRange(1, set - 1));
            select.AddRange(rest);
            var rows = Rows(select, ctx, out _);
            if (rows.Count > 0)
                for (int i = 0; i < targets.Count; i++)
                {
                    Variable v;
                    if (!ctx.Vars.TryGetValue(targets[i].Text, out v)) throw new TSqlError("Must declare the scalar variable \"" + targets[i].Text + "\".", 137);
                    v.Value = Coerce(rows[rows.Count - 1][i], v.PgType);
                }
            var outp = t.GetRange(0, set + 1);
            for (int i = 0; i < keep.Count; i++)
            {
                if (i > 0) outp.Add(new Tok(TK.Sym, ",", false));
                outp.AddRange(keep[i]);
            }
            outp.AddRange(rest);
            return keep.Count > 0 ? outp : null;
        }

        // ---------------- running statements on PostgreSQL ----------------

        NpgsqlCommand Command(List<Tok> t, BatchContext ctx)
        {
            var cmd = new NpgsqlCommand { Connection = pg, CommandTimeout = 0 };
            var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var outp = new List<Tok>();
            for (int ti = 0; ti < t.Count; ti++)
            {
                var k = t[ti];
                if (k.Kind == TK.Word && k.Text.StartsWith("ERROR_", StringComparison.OrdinalIgnoreCase) && ti + 2 < t.Count && t[ti + 1].IsSym("(") && t[ti + 2].IsSym(")"))
                {
                    // ERROR_MESSAGE(), ERROR_NUMBER(), ... in a CATCH block: the error it handles
                    object value = DBNull.Value;
                    if (ctx.Error != null)
                        switch (k.Text.ToUpperInvariant())
                        {
                            case "ERROR_MESSAGE": value = ctx.Error.Item2; break;
                            case "ERROR_NUMBER": value = ctx.Error.Item1; break;
                            // ERROR_SEVERITY() is always 16 and ERROR_STATE() and ERROR_LINE()
                            // always 1 here. SQL Server reports the real severity (for example 11
                            // for a caught RAISERROR of severity 11), state and line.
                            // ERROR_PROCEDURE() falls to NULL here.
                            case "ERROR_SEVERITY": value = 16; break;
                            case "ERROR_STATE": case "ERROR_LINE": value = 1; break;
                        }
                    string ename = "p" + names.Count;
                    names[k.Text + ti] = ename;
                    cmd.Parameters.Add(Parameter(ename, new Variable { PgType = value is int ? "integer" : "text", Value = value }));
                    outp.Add(new Tok(TK.Word, "@" + ename, k.Space));
                    ti += 2;
                    continue;
                }
                if (k.Is("SCOPE_IDENTITY") && ti + 2 < t.Count && t[ti + 1].IsSym("(") && t[ti + 2].IsSym(")"))
                {
                    outp.Add(new Tok(TK.Word, IdentityText(ctx.Identity), k.Space));
                    ti += 2;
                    continue;
                }
                if (k.Kind == TK.Var)
                {
                    Variable v;
                    if (!ctx.Vars.TryGetValue(k.Text, out v)) throw new TSqlError("Must declare the scalar variable \"" + k.Text + "\".", 137);
                    if (v.TableName != null) { outp.Add(new Tok(TK.Word, v.TableName, k.Space)); continue; }
                    string pname;
                    if (!names.TryGetValue(k.Text, out pname))
                    {
                        pname = "p" + names.Count;
                        names[k.Text] = pname;
                        cmd.Parameters.Add(Parameter(pname, v));
                    }
                    outp.Add(new Tok(TK.Word, "@" + pname, k.Space));
                }
                else if (k.Kind == TK.SysVar) outp.Add(new Tok(TK.Word, SystemVariable(k.Text, ctx), k.Space));
                else outp.Add(k);
            }
            cmd.CommandText = TSql.Join(outp);
            lastStatement = cmd.CommandText;
            return cmd;
        }

        string SystemVariable(string name, BatchContext ctx)
        {
            switch (name.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return ctx.RowCount.ToString(CultureInfo.InvariantCulture);
                // an error ends the batch, so a statement that still runs follows one that succeeded
                case "@@ERROR": return "0";
                case "@@TRANCOUNT": return tranCount.ToString(CultureInfo.InvariantCulture);
                case "@@IDENTITY": return IdentityText(lastIdentity);
                // Only @@ROWCOUNT, @@ERROR, @@TRANCOUNT and @@IDENTITY are known. Others that SQL
                // Server supplies, such as @@SPID or @@VERSION, raise error 50000 here.
                default: throw new TSqlError("The system variable " + name + " is not supported by the stand-in.");
            }
        }

        static string IdentityText(object id)
        {
            return "CAST(" + (id == null ? "NULL" : Convert.ToString(id, CultureInfo.InvariantCulture)) + " AS numeric)";
        }

        /// <summary>After an INSERT of rows into table: the identity value it made, for SCOPE_IDENTITY() and @@IDENTITY.</summary>
        void KeepIdentity(string table, BatchContext ctx)
        {
            using (var cmd = new NpgsqlCommand("SELECT tsql_identity(@t)", pg))
            {
                cmd.Parameters.AddWithValue("t", table);
                object id = cmd.ExecuteScalar();
                if (id is DBNull) return;
                ctx.Identity = lastIdentity = id;
            }
        }

        static NpgsqlParameter Parameter(string name, Variable v)
        {
            var p = new NpgsqlParameter { ParameterName = name };
            object value = v.Value ?? DBNull.Value;
            string type = BaseType(v.PgType);
            if (value is string || value is char || (value is DBNull && (type == null || IsTextType(type))))
            {
                // strings go as literals of unknown type, so PostgreSQL converts them where the
                // statement needs another type, as SQL Server converts a string implicitly
                p.NpgsqlDbType = NpgsqlDbType.Unknown;
                p.Value = value is DBNull ? value : (object)NormalizeDate(value.ToString());
                return p;
            }
            p.Value = value;
            switch (type)
            {
                case "integer": case "int": case "smallint": p.NpgsqlDbType = NpgsqlDbType.Integer; if (!(value is DBNull)) p.Value = Convert.ToInt32(value, CultureInfo.InvariantCulture); break;
                case "bigint": p.NpgsqlDbType = NpgsqlDbType.Bigint; if (!(value is DBNull)) p.Value = Convert.ToInt64(value, CultureInfo.InvariantCulture); break;
                case "numeric": p.NpgsqlDbType = NpgsqlDbType.Numeric; if (!(value is DBNull)) p.Value = Convert.ToDecimal(value, CultureInfo.InvariantCulture); break;
                case "double precision": case "real": p.NpgsqlDbType = NpgsqlDbType.Double; if (!(value is DBNull)) p.Value = Convert.ToDouble(value, CultureInfo.InvariantCulture); break;
                case "boolean": p.NpgsqlDbType = NpgsqlDbType.Boolean; if (!(value is DBNull)) p.Value = Coerce(value, "boolean"); break;
                case "timestamp": p.NpgsqlDbType = NpgsqlDbType.Timestamp; break;
                case "date": p.NpgsqlDbType = NpgsqlDbType.Date; break;
                case "uuid": p.NpgsqlDbType = NpgsqlDbType.Uuid; break;
                case "bytea": p.NpgsqlDbType = NpgsqlDbType.Bytea; break;
                default:
                    if (value is DBNull) p.NpgsqlDbType = NpgsqlDbType.Unknown;
                    break;
            }
            return p;
        }

        static string BaseType(string pgType)
        {
            if (string.IsNullOrEmpty(pgType)) return null;
            int paren = pgType.IndexOf('(');
            return (paren >= 0 ? pgType.Substring(0, paren) : pgType).Trim().ToLowerInvariant();
        }

        static bool IsTextType(string t) { return t == "varchar" || t == "char" || t == "text" || t == "xml" || t == "character varying"; }

        /// <summary>A value converted to a variable's declared type, as SQL Server converts on assignment.</summary>
        static object Coerce(object value, string pgType)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            string t = BaseType(pgType);
            if (IsBlank(value) && (t == "integer" || t == "int" || t == "smallint" || t == "bigint" || t == "timestamp" || t == "date"))
                value = t.StartsWith("time") || t == "date" ? (object)new DateTime(1900, 1, 1) : 0;   // as SQL Server converts ''
            // A FormatException becomes error 245 whatever the target type. SQL Server gives 241
            // for a date or time string and 8169 for a uniqueidentifier.
            try
            {
                switch (t)
                {
                    // .NET rounds a fractional number to the nearest integer, ties to even (3.5
                    // gives 4, 2.5 gives 2, 3.7 gives 4). SQL Server truncates on converting to
                    // int, giving 3, 2 and 3.
                    case "integer": case "int": case "smallint": return value is bool ? ((bool)value ? 1 : 0) : Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    case "bigint": return value is bool ? ((bool)value ? 1L : 0L) : Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    case "numeric": return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                    case "double precision": case "real": return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    case "boolean":
                        if (value is bool) return value;
                        // A string is true only when it reads 1, true or t, and any other string
                        // gives false. SQL Server turns any nonzero number string such as '2' into
                        // 1, and rejects text that is neither a number nor TRUE or FALSE.
                        if (value is string) { string s = ((string)value).Trim().ToLowerInvariant(); return s == "1" || s == "true" || s == "t"; }
                        return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
                    case "timestamp": case "date": return value is DateTime ? value : DateTime.Parse(NormalizeDate(TdsType.ToText(value)), CultureInfo.InvariantCulture);
                    case "uuid": return value is Guid ? value : new Guid(TdsType.ToText(value));
                    case "varchar": case "char": case "text":
                        {
                            string s = TdsType.ToText(value);
                            int open = pgType.IndexOf('('), len;
                            // A type with no length in parentheses keeps the whole string here. In
                            // SQL Server, a varchar or char variable declared with no length holds
                            // one character.
                            if (open > 0 && int.TryParse(pgType.Substring(open + 1).TrimEnd(')', ' '), out len) && s.Length > len) s = s.Substring(0, len);
                            return s;
                        }
                }
            }
            catch (FormatException) { throw new TSqlError("Conversion failed when converting the value '" + TdsType.ToText(value) + "' to data type " + pgType + ".", 245); }
            return value;
        }

        object Scalar(List<Tok> q, BatchContext ctx)
        {
            var rows = Rows(q, ctx, out _);
            return rows.Count > 0 && rows[0].Length > 0 ? rows[0][0] : DBNull.Value;
        }

        List<object[]> Rows(List<Tok> q, BatchContext ctx, out List<ResultColumn> cols)
        {
            List<object[]> rows;
            using (var cmd = Command(q, ctx))
            using (var reader = Open(cmd))
                rows = ReadRows(reader, null, out cols);
            Release();
            return rows;
        }

        /// <summary>
        /// Runs cmd. A string parameter goes as a literal of unknown type; where PostgreSQL can't tell
        /// its type from the statement (SELECT @v, @v IS NULL) it is sent again as text.
        /// </summary>
        NpgsqlDataReader Open(NpgsqlCommand cmd)
        {
            var unknown = cmd.Parameters.Cast<NpgsqlParameter>().Where(p => p.NpgsqlDbType == NpgsqlDbType.Unknown).ToList();
            if (unknown.Count == 0) return cmd.ExecuteReader();
            bool savepoint = inTransaction;
            if (savepoint) Exec("SAVEPOINT tsql_unknown");
            pendingRelease = savepoint;
            try
            {
                return cmd.ExecuteReader();
            }
            catch (PostgresException ex) when (ex.SqlState == "42P18" || ex.SqlState == "42P08" || EmptyRefused(ex, unknown))
            {
                // an empty string PostgreSQL refuses as a number or datetime goes as text, which sql/tsql-helpers.sql
                // converts as SQL Server does ('' is 0, 1900-01-01)
                bool empty = EmptyRefused(ex, unknown);
                if (savepoint) Exec("ROLLBACK TO SAVEPOINT tsql_unknown");
                foreach (var p in unknown) if (!empty || IsBlank(p.Value)) p.NpgsqlDbType = NpgsqlDbType.Text;
                try { return cmd.ExecuteReader(); }
                catch (Exception) { pendingRelease = false; throw; }
            }
            catch (Exception) { pendingRelease = false; throw; }
        }

        static bool IsBlank(object value) { return value is string && ((string)value).Trim().Length == 0; }

        static bool EmptyRefused(PostgresException ex, List<NpgsqlParameter> unknown)
        {
            // invalid input syntax for type bigint: "" (a type whose conversion from text takes '', see sql/tsql-helpers.sql)
            return (ex.SqlState == "22P02" || ex.SqlState == "22007") && System.Text.RegularExpressions.Regex.IsMatch(ex.MessageText, @"type (smallint|integer|bigint|timestamp): ""\s*""$")
                && unknown.Any(p => IsBlank(p.Value));
        }

        // spellings of the names the session's statements wrote (a #temp table's columns read back with SELECT *)
        readonly Dictionary<string, string> sessionNames = new Dictionary<string, string>();

        List<object[]> ReadRows(NpgsqlDataReader reader, Dictionary<string, string> names, out List<ResultColumn> cols)
        {
            var rows = new List<object[]>();
            cols = new List<ResultColumn>();
            int n = reader.FieldCount;
            while (reader.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    try { row[i] = reader.GetValue(i); }
                    catch (Exception) { row[i] = reader.IsDBNull(i) ? (object)DBNull.Value : reader.GetFieldValue<string>(i); }
                }
                rows.Add(row);
            }
            System.Collections.ObjectModel.ReadOnlyCollection<Npgsql.Schema.NpgsqlDbColumn> schema = null;
            for (int i = 0; i < n; i++)
            {
                Type type;
                try { type = reader.GetFieldType(i); } catch (Exception) { type = typeof(string); }
                string name = reader.GetName(i);
                string spelled = NameCase.Spell(name, names);
                if (spelled == name && sessionNames.ContainsKey(name)) spelled = sessionNames[name];
                var col = new ResultColumn { Name = spelled, Type = TdsType.ForColumn(type, rows, i, -1) };
                if (type == typeof(short))
                {
                    schema = schema ?? reader.GetColumnSchema();
                    if (schema[i].TableOID != 0) col.Origin = schema[i].TableOID * 65536L + (schema[i].ColumnAttributeNumber ?? 0);
                }
                cols.Add(col);
            }
            return rows;
        }

        /// <summary>
        /// Columns of a table declared tinyint (the domain, which PostgreSQL describes in a result as smallint) go to
        /// the client as tinyint, a byte, as SQL Server gives them. Looked up once the result's reader is closed.
        /// </summary>
        void TinyintColumns(List<ResultColumn> cols)
        {
            var origins = cols.Where(c => c.Origin != 0).Select(c => c.Origin).ToArray();
            if (origins.Length == 0) return;
            var tinyint = new HashSet<long>();
            using (var cmd = new NpgsqlCommand("SELECT attrelid::bigint * 65536 + attnum FROM pg_attribute WHERE atttypid = to_regtype('tinyint') AND attrelid::bigint * 65536 + attnum = ANY(@origins)", pg))
            {
                cmd.Parameters.AddWithValue("origins", origins);
                using (var r = cmd.ExecuteReader()) while (r.Read()) tinyint.Add(r.GetInt64(0));
            }
            foreach (var c in cols) if (tinyint.Contains(c.Origin)) c.Type = TdsType.Int(1);
        }

        void WriteResult(TokenWriter w, BatchContext ctx, List<ResultColumn> cols, List<object[]> rows)
        {
            if (capture != null) { capture.AddRange(rows); return; }   // INSERT ... EXEC takes the rows
            w.ColMetadata(cols);
            foreach (var row in rows) w.Row(cols, row);
            Done(w, ctx, TokenWriter.DoneMore | TokenWriter.DoneCount, TokenWriter.CmdSelect, rows.Count);
        }

        /// <summary>Runs a statement; a result set goes to the client, a row count to @@ROWCOUNT.</summary>
        void Query(List<Tok> t, BatchContext ctx, TokenWriter w, bool emit)
        {
            var names = new Dictionary<string, string>();
            foreach (var k in t) if (k.Kind == TK.Word) { NameCase.AddAll(names, k.Text); NameCase.AddAll(sessionNames, k.Text); }
            if (t[0].Is("CREATE") || t[0].Is("ALTER")) NameCase.AddSchemaText(TSql.Join(t));
            var results = new List<Tuple<List<ResultColumn>, List<object[]>>>();
            string identityOf = null;
            int insert = t[0].Is("WITH") ? t.FindIndex(x => x.Is("INSERT")) : 0;   // WITH cte AS (...) INSERT INTO t ...
            using (var cmd = Command(t, ctx))
            using (var reader = Open(cmd))
            {
                do
                {
                    if (reader.FieldCount > 0)
                    {
                        List<ResultColumn> cols;
                        var rows = ReadRows(reader, names, out cols);
                        ctx.RowCount = rows.Count;
                        if (emit) results.Add(Tuple.Create(cols, rows));
                    }
                    else
                    {
                        int n = reader.RecordsAffected;
                        ctx.RowCount = Math.Max(n, 0);
                        if (n > 0 && insert >= 0 && t[insert].Is("INSERT") && t.Count > insert + 2)
                            identityOf = t[insert + 2].Kind == TK.Var ? ctx.Vars[t[insert + 2].Text].TableName : t[insert + 2].Text;
                        // The row-count DONE token is chosen by the first word only. A WITH ...
                        // INSERT, a MERGE or a SELECT ... INTO therefore sends none here, although
                        // SQL Server reports the rows they affect.
                        ushort cmdType = t[0].Is("INSERT") ? TokenWriter.CmdInsert : t[0].Is("UPDATE") ? TokenWriter.CmdUpdate
                            : t[0].Is("DELETE") ? TokenWriter.CmdDelete : (ushort)0;
                        if (emit && n >= 0 && cmdType != 0) Done(w, ctx, (ushort)(TokenWriter.DoneMore | (noCount ? 0 : TokenWriter.DoneCount)), cmdType, n);
                    }
                } while (reader.NextResult());
            }
            Release();
            if (identityOf != null) KeepIdentity(identityOf, ctx);
            foreach (var result in results)
            {
                TinyintColumns(result.Item1);
                WriteResult(w, ctx, result.Item1, result.Item2);
            }
        }

        void Release()
        {
            if (!pendingRelease) return;
            pendingRelease = false;
            Exec("RELEASE SAVEPOINT tsql_unknown");
        }

        // ---------------- procedures ----------------

        class ProcArg
        {
            public string Name;     // with or without @; empty for a positional argument
            public object Value;
            public bool IsOutput;
        }

        class ProcInfo
        {
            public string Name, Kind, ReturnType;
            public bool ReturnsSet;
            public string[] ArgNames, ArgModes, ArgTypes;
            public Dictionary<string, string> Names = new Dictionary<string, string>();   // spelling of its result columns
        }

        /// <summary>EXEC [@rc =] proc [@p =] value [OUTPUT], ... | EXEC (sql) | EXEC sp_executesql @sql, N'decl', @p = v ...</summary>
        void ExecStatement(List<Tok> t, BatchContext ctx, TokenWriter w)
        {
            int i = 1;
            Tok status = null;
            if (i + 1 < t.Count && t[i].Kind == TK.Var && t[i + 1].IsSym("=")) { status = t[i]; i += 2; }
            if (i < t.Count && t[i].IsSym("("))
            {
                int close = TSql.Close(t, i);
                string sql = TdsType.ToText(Scalar(Select(t.GetRange(i + 1, close - i - 1)), ctx));
                RunText(sql, new BatchContext { InProc = ctx.InProc }, w);
                return;
            }
            var nameToks = new List<Tok>();
            while (i < t.Count && (t[i].Kind == TK.Word || t[i].IsSym(".")) && !(nameToks.Count > 0 && t[i].Kind == TK.Word && !t[i - 1].IsSym(".")))
                nameToks.Add(t[i++]);
            string name = string.Concat(nameToks.Select(x => x.Text));
            var items = TSql.SplitCommas(t, i, t.Count);
            var args = new List<ProcArg>();
            var targets = new List<Tok>();
            var exprs = new List<Tok>();
            foreach (var item in items)
            {
                if (item.Count == 0) continue;
                var a = new ProcArg();
                int s = 0;
                if (item.Count > 2 && item[0].Kind == TK.Var && item[1].IsSym("=")) { a.Name = item[0].Text; s = 2; }
                int e = item.Count;
                if (e - 1 > s && (item[e - 1].Is("OUTPUT") || item[e - 1].Is("OUT"))) { a.IsOutput = true; e--; }
                var expr = item.GetRange(s, e - s);
                targets.Add(a.IsOutput && expr.Count == 1 && expr[0].Kind == TK.Var ? expr[0] : null);
                if (exprs.Count > 0) exprs.Add(new Tok(TK.Sym, ",", false));
                exprs.AddRange(expr);
                args.Add(a);
            }
            if (args.Count > 0)
            {
                // All arguments are evaluated together in one SELECT, so an expression such as 1 +
                // 1 or a function call is taken here. SQL Server accepts only a constant or a
                // variable as an EXEC argument.
                var rows = Rows(Select(exprs), ctx, out _);
                for (int j = 0; j < args.Count; j++) args[j].Value = rows[0][j];
            }
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var inner = new BatchContext { InProc = ctx.InProc };
                var declared = args.Count > 1 ? DeclaredNames(TdsType.ToText(args[1].Value)) : new List<string>();
                for (int j = 2; j < args.Count; j++)
                {
                    // a positional value goes to the parameter declared at its place
                    if (string.IsNullOrEmpty(args[j].Name) && j - 2 < declared.Count) args[j].Name = declared[j - 2];
                    inner.Vars[VarKey(args[j].Name ?? "")] = new Variable { Value = args[j].Value };
                }
                // Only parameters that were passed get a variable, so one declared in the
                // parameter list but not supplied fails with error 137 when the text uses it. SQL
                // Server raises error 8178 for a missing parameter.
                if (args.Count > 1) DeclareTypes(TdsType.ToText(args[1].Value), inner);
                RunText(TdsType.ToText(args[0].Value), inner, w);
                for (int j = 2; j < args.Count; j++)
                    if (targets[j] != null) ctx.Vars[targets[j].Text].Value = Coerce(inner.Vars[VarKey(args[j].Name)].Value, ctx.Vars[targets[j].Text].PgType);
                return;
            }
            var sub = new BatchContext { InProc = true };
            CallProcedure(name, args, sub, w);
            if (status != null) ctx.Vars[status.Text].Value = Coerce(sub.ReturnStatus, ctx.Vars[status.Text].PgType);
            for (int j = 0; j < args.Count; j++)
                if (targets[j] != null) ctx.Vars[targets[j].Text].Value = Coerce(args[j].Value, ctx.Vars[targets[j].Text].PgType);
        }

        static List<string> DeclaredNames(string declaration)
        {
            var toks = TSql.Tokenize("DECLARE " + declaration);
            return TSql.SplitCommas(toks, 1, toks.Count).Where(x => x.Count > 0 && x[0].Kind == TK.Var).Select(x => x[0].Text).ToList();
        }

        static void DeclareTypes(string declaration, BatchContext ctx)
        {
            var toks = TSql.Tokenize("DECLARE " + declaration);
            TSql.Rewrite(toks);
            foreach (var item in TSql.SplitCommas(toks, 1, toks.Count))
            {
                if (item.Count < 2 || item[0].Kind != TK.Var) continue;
                int e = item.Count;
                if (item[e - 1].Is("OUTPUT") || item[e - 1].Is("OUT")) e--;
                Variable v;
                if (ctx.Vars.TryGetValue(item[0].Text, out v)) v.PgType = TSql.Join(item.GetRange(1, e - 1));
            }
        }

        ProcInfo LookUp(string name)
        {
            string bare = name.Trim();
            int dot = bare.LastIndexOf('.');
            // The schema and database parts are dropped and the bare name is looked up in
            // PostgreSQL's search path, so dbo.p and other.p find the same function. SQL Server
            // resolves a qualified name in that schema only.
            if (dot >= 0) bare = bare.Substring(dot + 1);
            bare = bare.Trim('[', ']', '"');
            ProcInfo info;
            if (procs.TryGetValue(bare, out info)) return info;
            const string sql = @"SELECT p.proname, p.prokind::text, p.proretset, format_type(p.prorettype, NULL),
  coalesce(p.proargnames, ARRAY[]::text[]), coalesce(p.proargmodes::text[], ARRAY[]::text[]),
  ARRAY(SELECT format_type(x.t, NULL) FROM unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY x(t, o) ORDER BY x.o),
  pg_get_functiondef(p.oid)
FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
WHERE lower(p.proname) = lower(@name) AND n.nspname = ANY (current_schemas(false))
ORDER BY array_position(current_schemas(false), n.nspname::text), p.oid LIMIT 1";
            using (var cmd = new NpgsqlCommand(sql, pg))
            {
                cmd.Parameters.AddWithValue("name", bare);
                using (var r = cmd.ExecuteReader())
                {
                    if (!r.Read()) throw new TSqlError("Could not find stored procedure '" + name + "'.", 2812);
                    info = new ProcInfo
                    {
                        Name = r.GetString(0), Kind = r.GetString(1), ReturnsSet = r.GetBoolean(2), ReturnType = r.GetString(3),
                        ArgNames = (string[])r.GetValue(4), ArgModes = (string[])r.GetValue(5), ArgTypes = (string[])r.GetValue(6)
                    };
                    NameCase.AddAll(info.Names, r.GetString(7));
                }
            }
            int n = info.ArgTypes.Length;
            if (info.ArgModes.Length == 0) info.ArgModes = Enumerable.Repeat("i", n).ToArray();
            if (info.ArgNames.Length < n) info.ArgNames = info.ArgNames.Concat(Enumerable.Repeat("", n - info.ArgNames.Length)).ToArray();
            procs[bare] = info;
            return info;
        }

        static string Quote(string ident) { return "\"" + ident.Replace("\"", "\"\"") + "\""; }

        /// <summary>Runs procedure name by the convention at the top of this file.</summary>
        void CallProcedure(string name, List<ProcArg> args, BatchContext ctx, TokenWriter w)
        {
            if (RunModule(name, args, ctx, w)) return;
            ProcInfo p = LookUp(name);
            bool isProc = p.Kind == "p";
            var cmd = new NpgsqlCommand { Connection = pg, CommandTimeout = 0 };
            var callArgs = new List<string>();
            var given = new HashSet<int>();
            int positional = 0;
            foreach (var a in args)
            {
                int idx = -1;
                if (string.IsNullOrEmpty(a.Name))
                {
                    // a positional argument goes to the next input parameter
                    for (int j = 0, seen = 0; j < p.ArgNames.Length; j++)
                        if (p.ArgModes[j] != "o" && p.ArgModes[j] != "t" && seen++ == positional) { idx = j; break; }
                    positional++;
                }
                else
                {
                    string bare = a.Name.TrimStart('@');
                    idx = Array.FindIndex(p.ArgNames, x => string.Equals(x, bare, StringComparison.OrdinalIgnoreCase));
                }
                if (idx < 0)
                {
                    if (!string.IsNullOrEmpty(a.Name)) throw new TSqlError(a.Name + " is not a parameter for procedure " + name + ".", 8145);
                    throw new TSqlError("Procedure or function " + name + " has too many arguments specified.", 8144);
                }
                if (p.ArgModes[idx] == "o" && !isProc) continue;
                string pname = "a" + cmd.Parameters.Count;
                cmd.Parameters.Add(Parameter(pname, new Variable { PgType = p.ArgTypes[idx], Value = Coerce(a.Value, p.ArgTypes[idx]) }));
                callArgs.Add(Quote(p.ArgNames[idx]) + " => @" + pname);
                given.Add(idx);
            }
            if (isProc)
                for (int j = 0; j < p.ArgNames.Length; j++)
                    if (p.ArgModes[j] == "o" && !given.Contains(j)) callArgs.Add(Quote(p.ArgNames[j]) + " => NULL");
            bool hasOut = p.ArgModes.Any(m => m == "o" || m == "b" || m == "t");
            bool cursors = p.ReturnType == "refcursor" || p.ArgTypes.Where((t, j) => p.ArgModes[j] != "i" && t == "refcursor").Any();
            string call = Quote(p.Name) + "(" + string.Join(", ", callArgs) + ")";
            if (isProc) cmd.CommandText = "CALL " + call;
            else if (p.ReturnsSet || hasOut) cmd.CommandText = "SELECT * FROM " + call;
            else cmd.CommandText = "SELECT " + call;

            bool ownTransaction = cursors && !inTransaction;
            if (ownTransaction) Exec("BEGIN");
            try
            {
                var fetch = new List<string>();
                using (cmd)
                using (var reader = cmd.ExecuteReader())
                {
                    List<ResultColumn> cols;
                    var rows = ReadRows(reader, p.Names, out cols);
                    if (p.ReturnsSet && p.ReturnType != "refcursor" && !isProc)
                    {
                        WriteResult(w, ctx, cols, rows);
                    }
                    else if (p.ReturnsSet)
                    {
                        foreach (var row in rows) if (!(row[0] is DBNull)) fetch.Add(row[0].ToString());
                    }
                    else if (rows.Count > 0)
                    {
                        object[] row = rows[0];
                        bool scalar = !isProc && !hasOut;
                        for (int c = 0; c < cols.Count; c++)
                        {
                            string col = reader.GetName(c);
                            string type = reader.GetDataTypeName(c);
                            if (type == "refcursor") { if (!(row[c] is DBNull)) fetch.Add(row[c].ToString()); continue; }
                            if (scalar)
                            {
                                if (p.ReturnType == "integer" || p.ReturnType == "smallint" || p.ReturnType == "bigint")
                                    ctx.ReturnStatus = row[c] is DBNull ? 0 : Convert.ToInt32(row[c], CultureInfo.InvariantCulture);
                                else if (p.ReturnType != "void") WriteResult(w, ctx, cols, rows);
                                break;
                            }
                            if (col.Equals("returnvalue", StringComparison.OrdinalIgnoreCase))
                            { ctx.ReturnStatus = row[c] is DBNull ? 0 : Convert.ToInt32(row[c], CultureInfo.InvariantCulture); continue; }
                            foreach (var a in args)
                                if (a.IsOutput && string.Equals((a.Name ?? "").TrimStart('@'), col, StringComparison.OrdinalIgnoreCase)) a.Value = row[c];
                        }
                    }
                }
                foreach (string cursor in fetch)
                {
                    using (var fc = new NpgsqlCommand("FETCH ALL FROM " + Quote(cursor), pg))
                    using (var reader = fc.ExecuteReader())
                    {
                        List<ResultColumn> cols;
                        var rows = ReadRows(reader, p.Names, out cols);
                        WriteResult(w, ctx, cols, rows);
                    }
                    Exec("CLOSE " + Quote(cursor));
                }
                if (ownTransaction) Exec("COMMIT");
            }
            catch (Exception)
            {
                if (ownTransaction) try { Exec("ROLLBACK"); } catch (Exception) { }
                throw;
            }
        }
    }
}
