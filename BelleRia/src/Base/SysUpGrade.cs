/*
 * Decides whether a system-upgrade notice should be shown now, sharing the answer across requests
 * through static fields and the ASP.NET cache. UsingUpdateNotice reads an on/off system parameter
 * and keeps it. UpdateState then either reuses a cached state, or queries the newest upgrade log
 * row, comparing its start and end times with the database clock and caching the outcome for 300
 * seconds. UpdateMsg holds the reminder text from the last query.
 */
using System;
using System.Linq;
using BelleRia.Ado;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Configuration;

namespace BelleRia.Base
{
    public class SysUpGrade
    {
        private static string _UsingUpdateNotice = string.Empty;
        /// <summary>
        /// 是否使用系统更新公告功能
        /// </summary>
        public static bool UsingUpdateNotice
        {
            get
            {
                // The parameter is read again on each get while it comes back empty and is kept
                // once it is non-empty. Only the exact text "1" turns the notice on.
                if (string.IsNullOrEmpty(_UsingUpdateNotice))
                {
                    _UsingUpdateNotice = new SystemParamValue().getParamValue("901031", "1");
                }
                return _UsingUpdateNotice.Equals("1");
            }
        }

        private static int _UpdateState = -1;
        public static string UpdateMsg = string.Empty;
        public static bool UpdateState
        {
            get
            {
                if (!UsingUpdateNotice)
                    return false;
                else if (HttpContext.Current.Cache.Get("UpdateState") != null && !string.IsNullOrEmpty(HttpContext.Current.Cache.Get("UpdateState").ToString()))
                {
                    // Requires HttpContext.Current, so this works only within a web request. A
                    // cached 1 gives true; a cached 0 or -1 gives false until the cache entry
                    // expires.
                    _UpdateState = PublicFuction.CNullToInt(HttpContext.Current.Cache.Get("UpdateState").ToString());
                    return _UpdateState > 0;
                }
                else
                {
                    try
                    {
                        ParameterList _ParameterList = new ParameterList();
                        using (DataTable dt = new DataTable())
                        {
                            // Example: with estimateUPDate 10:00, estimateEndUPDate 12:00 and a
                            // server time of 11:00, the row yields UpdateState 1, and at 12:30 it
                            // yields 0. Rows with a null start time are not considered.
                            string strSql = "select top 1 case when estimateUPDate<GETDATE() and estimateEndUPDate>GETDATE() then 1 else 0 end as UpdateState,RemindMessage from System_UpgradeLog with(nolock) where estimateUPDate is not null order by ID desc";
                            // With UsingDBAccess set to "1", the query goes to the main server
                            // connection supplied by DBAccessPageUrl, and that connection is
                            // disposed afterwards.
                            if (ConfigurationManager.AppSettings["UsingDBAccess"] == "1")
                            {
                                string strMainDBServer = new DBAccessPageUrl().GetMainServer();
                                SqlConnection conn = new SqlConnection(strMainDBServer);
                                using (conn)
                                {
                                    DataSource.Query(conn, strSql, _ParameterList, dt);
                                }
                            }
                            else
                            {
                                DataSource.Query(strSql, _ParameterList, dt);
                            }

                            if (dt.Rows.Count > 0 & dt.Columns.Count > 0)
                            {
                                _UpdateState = PublicFuction.CNullToInt(dt.Rows[0]["UpdateState"]);
                                // UpdateMsg changes only here, so later calls answered from the
                                // cache keep the message read by the last query.
                                UpdateMsg = PublicFuction.CNullToStr(dt.Rows[0]["RemindMessage"]);
                            }
                            else
                                _UpdateState = -1;
                        }
                    }
                    catch
                    {
                        // Any failure, such as a connection error, counts as no update and is
                        // cached like a real result, so the query runs again only after the cache
                        // entry expires.
                        _UpdateState = -1;
                    }
                    HttpContext.Current.Cache.Insert("UpdateState", _UpdateState, null, DateTime.UtcNow.AddSeconds(300), System.Web.Caching.Cache.NoSlidingExpiration);
                    return _UpdateState > 0;
                }
            }
        }
    }
}
