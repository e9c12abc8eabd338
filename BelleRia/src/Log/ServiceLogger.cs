/*
 * Logs service messages through the log4net logger named ServiceLogger. It uses the inherited
 * getUser prefix and wraps the text in [Message=...] with newlines flattened; unlike the base
 * class it adds no URL.
 */
using System;
using log4net;

namespace BelleRia.Log
{
    public class ServiceLogger:Logger
    {
        private static ILog log = log4net.LogManager.Exists("ServiceLogger");
        public ServiceLogger()
        { }

        public override void LogMessage(string msg)
        {
            // A null msg throws from Replace before the try block is reached.
            msg = getUser() + "[Message=" + (msg.Replace("\n", " ")) + "]";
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

            msg = getUser() + "[Message=" + (msg.Replace("\n", " ")) + "]";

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
            msg = getUser() + "[Message=" + (msg.Replace("\n", " ")) + "]";

            try
            {
                log.Debug(msg);
            }
            catch
            {
            }
        }
    }
}
