// Stand-in for SQL Server (not the real product): a TDS endpoint on 127.0.0.1 that hands every
// statement on to PostgreSQL. Entry point: reads the settings and starts the listener.
//
// Settings (command line overrides SqlServer.exe.config appSettings of the same name):
//   --port N            TDS port (appSetting Port, default 14330)
//   --pg CONNSTR        Npgsql connection string of the PostgreSQL database statements go to
//                       (appSetting PgConnectionString). The TDS login's User ID / Password are
//                       passed on as the PostgreSQL role and password; Initial Catalog is ignored.
//   --names DIR         folder of *.sql schema files whose identifiers give result column names
//                       their spelling (PostgreSQL folds unquoted names to lower case)
//
// SqlServer.exe load CONNSTR FILE...  loads T-SQL script files through a running endpoint as sqlcmd
// would: each file in turn, split into batches at lines holding only GO, each batch sent as one
// SQL batch with System.Data.SqlClient. The first failing batch is reported with its file and line.
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 1 && args[0] == "load") return Load(args[1], args, 2);
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            int port = ParseInt(ConfigurationManager.AppSettings["Port"], 14330);
            string pg = ConfigurationManager.AppSettings["PgConnectionString"] ?? "Host=127.0.0.1;Port=55432;Database=wygl";
            string names = ConfigurationManager.AppSettings["NamesDir"];
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--pg": pg = args[i + 1]; break;
                    case "--names": names = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            if (!string.IsNullOrEmpty(names)) NameCase.LoadFolder(names);
            var server = new TdsServer(port, pg);
            server.Run();
            return 0;
        }

        static readonly Regex go = new Regex(@"^\s*GO\s*$", RegexOptions.IgnoreCase);

        static int Load(string connectionString, string[] files, int first)
        {
            using (var c = new SqlConnection(connectionString))
            {
                c.Open();
                for (int f = first; f < files.Length; f++)
                {
                    string[] lines = File.ReadAllLines(files[f], Encoding.UTF8);
                    var batch = new StringBuilder();
                    int start = 1;
                    for (int i = 0; i <= lines.Length; i++)
                    {
                        if (i < lines.Length && !go.IsMatch(lines[i])) { batch.AppendLine(lines[i]); continue; }
                        if (batch.ToString().Trim().Length > 0)
                        {
                            try
                            {
                                using (var cmd = new SqlCommand(batch.ToString(), c) { CommandTimeout = 0 }) cmd.ExecuteNonQuery();
                            }
                            catch (SqlException ex)
                            {
                                Console.Error.WriteLine(files[f] + ": the batch at line " + start + " failed: " + ex.Message);
                                return 1;
                            }
                        }
                        batch.Clear();
                        start = i + 2;
                    }
                }
            }
            return 0;
        }

        static int ParseInt(string s, int dflt)
        {
            int v;
            return int.TryParse(s, out v) ? v : dflt;
        }
    }
}
