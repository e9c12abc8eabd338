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
using System;
using System.Configuration;

namespace SqlServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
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

        static int ParseInt(string s, int dflt)
        {
            int v;
            return int.TryParse(s, out v) ? v : dflt;
        }
    }
}
