/*
 * Logs SQL through the log4net logger named DatabaseLogger and records slow or large queries.
 * LogSQLTime is the core: it drops queries under both thresholds and skips its own insert
 * statements. Depending on the system parameters read by IsLogOpen and IsLogToDB, it then queues
 * an insert into System_SqlLog through DataSource.ExecuteAsync or writes one warning line. The
 * connection string, the two switches and the server address are cached in static fields on their
 * first non-empty read and shared by all instances. The request context is captured per instance
 * when the instance is created.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using log4net;
using BelleRia.Ado;
using BelleRia.Base;

namespace BelleRia.Log
{
    /// <summary>
    /// 数据库调试
    /// </summary>
    public class DBLogger:Logger
    {
        /// <summary>
        /// LogManager.Exists returns null when no logger of this name is configured. Each log call
        /// below sits in a try with an empty catch, so that case does not reach the caller.
        /// </summary>
        private static ILog log = log4net.LogManager.Exists("DatabaseLogger");
        /// <summary>
        /// 保存大于此值的数据
        /// </summary>
        private int SAVE_COUNT = 10000;
        /// <summary>
        /// 大于多常的记录保存
        /// </summary>
        private int RUN_SECONDS = 5000;  //毫秒


        /// <summary>
        /// 影响速度很小，Connstr的访问
        /// </summary>
        private static string _Connstr = string.Empty;

        /// <summary>
        ///  0:log4Net   1:DB
        /// </summary>
        public static  string _LogToDB = string.Empty;
        /// <summary>
        /// 0:关闭记录  1:开启记录
        /// </summary>
        public static string _LogOpen = string.Empty;

        /// <summary>
        ///  运行的服务器
        /// </summary>
        private static string _RunServer = string.Empty;
        /// <summary>
        /// Captured when the instance is created, so a logger built during one request keeps that
        /// request's context.
        /// </summary>
        HttpContext cuur = HttpContext.Current;

        public DBLogger()
        { 
        }

        private string URL
        {
            get
            {
                try
                {
                    if (cuur != null)
                    {
                        return cuur.Request.Path +
                                (cuur.Request.QueryString.Count > 0 ? "?" + cuur.Request.QueryString.ToString() :
                                    string.Empty);
                    }
                    // With no request context the URL is replaced by placeholder text, and a
                    // failure while reading the request gives a different placeholder, so callers
                    // always get a string.
                    return "没有URL";
                }
                catch { return "URL异常"; }
            }
        }

        public override void LogMessage(string msg)
        {
            msg = this.getUser() + "[SqlText=" + msg.Replace("\n", " ") + "]";
            try
            {
                log.Info(msg);
            }
            catch
            {
            }

        }

        public override void LogException(string msg, Exception exp)
        {

            msg = this.getUser() + "[SqlText=" + (msg.Replace("\n", " ")) + "]";

            try
            {
                // HttpContext.Current is null outside a request, which throws here; the catch
                // leaves the message without a URL.
                if (HttpContext.Current.Request != null && HttpContext.Current.Request.Path != null)
                    msg = msg + "\nURL=" + URL + " \n";

            }
            catch
            {
            }
            try
            {
                log.Warn(msg, exp);
            }
            catch
            {
            }
        }
        public override void LogDebugTime(string msg)
        {
            msg = this.getUser() + "[SqlText=" + (msg.Replace("\n", " ")) + "]";

            try
            {
                if (HttpContext.Current.Request != null && HttpContext.Current.Request.Path != null)
                    msg = msg + "\nURL=" + URL + " \n";

            }
            catch
            {
            }
            try
            {
                log.Debug(msg);
            }
            catch
            {
            }
        }
        public static string Connstr
        {
            get
            {
                if(!string.IsNullOrEmpty(_Connstr))
                    return _Connstr;

                _Connstr = BelleRia.Base.SysConfig.ConnectionString;
                // The parameter value is decrypted before use. If that yields nothing, the
                // SysConfig connection string is used instead; an empty result is not cached, so
                // the lookup runs again on the next call.
                _Connstr = new BelleRia.Ado.SystemParamValue().getParamValue("900109", "1");
                _Connstr = PublicFuction.Decrypt(_Connstr);
                if (!string.IsNullOrEmpty(_Connstr))
                    return _Connstr;

                // 仍然无效则用默认的
                _Connstr = BelleRia.Base.SysConfig.ConnectionString;

                return _Connstr;
            }
        }
        /// <summary>
        /// 是否记录到数据库
        /// </summary>
        public static Boolean IsLogToDB
        {
            get
            {
                if (string.IsNullOrEmpty(_LogToDB))
                {
                    _LogToDB = new SystemParamValue().getParamValue("900109", "4");
                }
                // Only the exact text "1" turns database logging on; any other value, including an
                // empty read, sends records to the log4net warning line instead.
                if (_LogToDB == "1")
                    return true;
                return false;
            }
        }
        public static Boolean IsLogOpen
        {
            get
            {
                if (string.IsNullOrEmpty(_LogOpen))
                {
                    _LogOpen = new SystemParamValue().getParamValue("900109", "5");
                }
                if (_LogOpen == "1")
                    return true;
                return false;
            }
        }

        public static int GetdtCount(DataSet ds)
        {
            int dtCount = 0;
            if (ds == null) return dtCount;
            // Sums rows over every non-null table: a set with tables of 3 and 5 rows counts 8, and
            // a null set counts 0.
            for (int i = 0, j = ds.Tables.Count; i < j; i++)
            {
                if (ds.Tables[i] != null)
                    dtCount += ds.Tables[i].Rows.Count;
            }
            return dtCount;
        }
        public static int GetdtCount(DataTable dt)
        {
            int dtCount = 0;
            if (dt == null) return dtCount;

            if (dt.Rows != null) dtCount = dt.Rows.Count;
            return dtCount;
        }


        /// <summary>
        /// 运行服务器信息
        /// </summary>
        public static string RunServer
        {
            get
            {
                if (!string.IsNullOrEmpty(_RunServer))
                    return _RunServer;
                try
                {
                    // Read once from the Local_Addr server variable; on failure the field stays
                    // empty and the next call tries again.
                    _RunServer = HttpContext.Current.Request.ServerVariables.Get("Local_Addr").ToString();
                }
                catch { }

                return _RunServer;
            }
        }

        public void LogSQLTime(string SQL, string connstr, DateTime BeginTime, DateTime EndTime, int dtCount)
        {
            try
            {
                Boolean run = false;
                // A query qualifies when it returns more than SAVE_COUNT rows or, failing that,
                // runs longer than RUN_SECONDS milliseconds. 200 rows in 6200 ms and 12000 rows in
                // 10 ms are both recorded, while 10000 rows in 5000 ms is not.
                run = dtCount > SAVE_COUNT;
                double machineSeconds = 0;
                if (!run)
                {
                    machineSeconds = (EndTime - BeginTime).TotalMilliseconds;
                    run = machineSeconds > RUN_SECONDS;
                }
                if (!run)
                    return;
                SqlConnection conn = new SqlConnection(Connstr);

                string ins = "insert into System_SqlLog";
                string sql = ins + "(UserID,URL,CONN,[SQL],BeginTime,EndTime,RunTime,dtCount,RunServer)"
                    + "values(@UserID,@URL,@CONN,@SQL,@Begin,@End,@RunTime,@Count,@RunServer)";

                // Statements that start with the log insert itself are skipped, so writing a log
                // row is not logged again; the prefix check is case-sensitive.
                if (GetSubString(SQL, ins.Length) != ins)
                {
                    if (IsLogOpen)
                    {

                        if (IsLogToDB)
                        {
                            ParameterList param = new ParameterList();
                            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                            param.addParameter("@CONN", SqlDbType.NVarChar, 0, MaskConnstr(connstr));
                            param.addParameter("@URL", SqlDbType.NVarChar, 0, URL);
                            param.addParameter("@SQL", SqlDbType.NVarChar, 0, SQL);
                            param.addParameter("@Begin", SqlDbType.DateTime, 0, BeginTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                            param.addParameter("@End", SqlDbType.DateTime, 0, EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                            param.addParameter("@RunTime", SqlDbType.Float, 0, (EndTime - BeginTime).TotalMilliseconds);
                            param.addParameter("@Count", SqlDbType.Int, 0, dtCount);
                            param.addParameter("@RunServer", SqlDbType.NVarChar, 0, RunServer);

                            // The parameters carry the masked connection string rather than the
                            // raw one. The insert runs through DataSource.ExecuteAsync on a
                            // connection built from the cached Connstr.
                            DataSource.ExecuteAsync(conn, sql, param);
                        }
                        else
                        {
                            string szFormat = "SqlDBLog->[userid:{0}][conn:{1}][url:{2}][sqltext:{3}][begin:{4}][end:{5}][runtime:{6}][count:{7}][runserver:{8}]";
                            szFormat = string.Format(szFormat, SystemUsers.UserID, MaskConnstr(connstr), URL, SQL, BeginTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff"), (EndTime - BeginTime).TotalMilliseconds, dtCount, RunServer);
                            log.Warn(szFormat);
                        }

                    }
                }
            }
            catch (Exception ee)
            {
                // Any failure while deciding or writing the record is logged as a warning rather
                // than thrown to the query code.
                if (log != null) log.Warn(ee.Message, ee);
            }

        }

        public override void LogSQLTime(string SQL, string conn, DateTime BeginTime, DateTime EndTime, DataTable dt)
        {
            LogSQLTime(SQL, conn, BeginTime, EndTime, GetdtCount(dt));
        }
        public override void LogSQLTime(string SQL, string conn, DateTime BeginTime, DateTime EndTime, DataSet ds)
        {
            LogSQLTime(SQL, conn, BeginTime, EndTime, GetdtCount(ds));
        }


        private string GetSubString(string str, int len)
        {
            string strA = string.Empty;
            // Returns the whole string when it is shorter than len, so short SQL text is compared
            // unchanged.
            if (!(str.Length < len))
            {
                strA = str.Substring(0, len);
            }
            else
            {
                strA = str;
            }
            return strA;
        }

        /// <summary>
        /// 隐藏连接字符串中的密码
        /// </summary>
        private static string MaskConnstr(string connstr)
        {
            if (string.IsNullOrEmpty(connstr))
                return connstr;
            try
            {
                // A password, when present, is replaced with asterisks before the string is stored
                // or logged. Text that cannot be parsed as a connection string becomes empty, and
                // null or empty input is returned as it is.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connstr);
                if (!string.IsNullOrEmpty(builder.Password))
                    builder.Password = "******";
                return builder.ConnectionString;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
