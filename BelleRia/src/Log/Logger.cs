/*
 * Base logger writing through the log4net logger named BaseLogger; DBLogger and ServiceLogger
 * derive from it and reuse getUser. Each message is prefixed with the user, taken from the session
 * captured at construction, plus the client address. The request URL is appended when a request is
 * present. SQL timing calls are handed to a new DBLogger each time, which applies its own
 * thresholds.
 */
using System;
using log4net;
using System.Web.SessionState;
using System.Web;
using System.Data;

namespace BelleRia.Log
{
    public class Logger:ILogger
    {
        private static ILog log = log4net.LogManager.Exists("BaseLogger");
        private HttpSessionState session = null; 
        /// <summary>
        /// get user host address
        /// </summary>
        public static string UserHostAddress
        {
            get
            {
                try
                {
                    // if exist proxy server，first get real user ip
                    string xForward = HttpContext.Current.Request.Headers.Get("X-Forwarded-For");
                    // A non-empty X-Forwarded-For header is returned as it stands, even when it
                    // lists several addresses. Otherwise the request's own address is used, and
                    // any exception, such as having no current request, gives an empty string.
                    if (!string.IsNullOrEmpty(xForward))
                        return xForward;

                    return HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.UserHostAddress != null ? HttpContext.Current.Request.UserHostAddress : string.Empty;

                }
                catch
                {
                    // return get ip failure
                    return string.Empty;
                } 
            }
        }
        protected string getUser()
        {
            string psstr = string.Empty;
            // The user tag falls back in order: Global with no session, then the session's
            // UserName, then WebUserID, then GlobalNU. The address follows with no separator, so a
            // sessionless call outside a request gives [Global].
            if (session == null)
            {
                psstr = "Global";
            }
            else
            {
                if (session["UserName"] != null && !session["UserName"].ToString().Equals(""))
                {
                    psstr = session["UserName"].ToString();
                }
                else if (session["WebUserID"] != null && !session["WebUserID"].ToString().Equals(""))
                {
                    psstr = string.Format("WebUserID:{0}", session["WebUserID"]);
                }
                else
                {
                    psstr = "GlobalNU";
                }
            }
            psstr = string.Format("[{0}{1}]", psstr, UserHostAddress);
            return psstr;
        }
        /// <summary>
        /// 相应用户请求URL
        /// </summary>
        private string URL
        {
            get
            {
                // Has no guard of its own; callers wrap it in try blocks because cuur or its
                // request may be missing.
                return cuur.Request.Path +
                        (cuur.Request.QueryString.Count > 0 ? "?" + cuur.Request.QueryString.ToString() :
                            string.Empty);
            }
        }
        HttpContext cuur = HttpContext.Current;
        public Logger()
        {
            try
            {
                // Outside a request this throws and is swallowed, leaving session null so getUser
                // reports Global.
                session = HttpContext.Current.Session;

            }
            catch { }
        }

        /// <summary>
        /// 记录普通的日志
        /// </summary>
        /// <param name="msg">记录报警信息</param>
        public virtual void LogMessage(string msg)
        {
            msg = this.getUser() + msg;

            try
            {
                if (cuur != null && cuur.Request != null && cuur.Request.Path != null)
                    msg = string.Format("{0}\nURL={1}\n", msg,URL);

            }
            catch
            {

            }
            try
            {
                log.Info(msg);
            }
            catch { }
        }
        /// <summary>
        /// 记录异常处理日志
        /// </summary>
        /// <param name="msg">记录警告信息</param>
        /// <param name="exp">异常信息</param>
        public virtual void LogException(string msg, Exception exp)
        {
            //必须记录，需外部传
            msg = string.Format("{0}[SQLTXT={1}]", this.getUser(),
                        (!string.IsNullOrEmpty(msg) ? msg.Replace("\n", " ") : string.Empty));


            // A null or empty msg is logged as empty SQL text, and newlines are flattened to
            // spaces before the URL is added on its own line.
            try
            {
                if (cuur != null && cuur.Request != null && cuur.Request.Path != null)
                   msg = string.Format("{0},\nURL={1} \n", msg, URL);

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
        /// <summary>
        /// 记录普通的日志
        /// </summary>
        /// <param name="msg">记录报警信息</param>
        public virtual void LogDebugTime(string msg)
        {
            // Unlike the other methods, the debug message carries no user or URL prefix.
            try
            {
                log.Debug(msg);
            }
            catch { }
        }

        /// <summary>
        /// Each call builds a new DBLogger, so the session and request context it reports are the
        /// ones current at this call.
        /// </summary>
        public virtual void LogSQLTime(string SQL, string conn, DateTime BeginTime, DateTime EndTime, DataTable dt)
        {
            // 记录到数据库日志
            new DBLogger().LogSQLTime(SQL, conn, BeginTime, EndTime, DBLogger.GetdtCount(dt));
        }
        public virtual void LogSQLTime(string SQL, string conn, DateTime BeginTime, DateTime EndTime, DataSet ds)
        {
            new DBLogger().LogSQLTime(SQL, conn, BeginTime, EndTime, DBLogger.GetdtCount(ds));
        }
    }
}
