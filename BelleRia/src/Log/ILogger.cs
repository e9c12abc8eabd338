/*
 * Logging contract covering plain messages, exceptions with context, debug timing, and SQL timing
 * with the connection, start and end times, and the result as a table or dataset.
 */
using System;
using System.Data;

namespace BelleRia.Log
{
    /// <summary>
    ///  类名：ILogger.cs
    ///  功能：日志接口（Logger、DBLogger、ServiceLogger 实现）
    /// </summary>
    public interface ILogger
    {
        void LogMessage(string msg);
        void LogException(string msg, Exception exp);
        void LogDebugTime(string msg);
        void LogSQLTime(string SQL, string conn, DateTime BeginTime, DateTime EndTime, DataTable dt);
        void LogSQLTime(string SQL, string conn, DateTime BeginTime, DateTime EndTime, DataSet ds);
    }
}
