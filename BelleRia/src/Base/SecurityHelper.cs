/*
 * Decides whether a request's referring host is acceptable. While the feature flag is on, a
 * referrer on the same host as the request passes. Any other referrer must appear in a whitelist
 * that is read from system parameters once and then kept in static fields for the rest of the
 * process.
 */
using BelleRia.Ado;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace BelleRia.Base
{
    public class SecurityHelper
    {
        /// <summary>
        /// 是否验证来源域名
        /// </summary>
        private static bool isUseWhiteList = new SystemParamValue().getParamValue("901022","1").Equals("1");

        /// <summary>
        /// 是否已加载过域名白名单数据
        /// </summary>
        public static bool isLoadWhiteList = false;

        /// <summary>
        /// 域名白名单
        /// </summary>
        public static List<string> whiteList = new List<string>();
        
        /// <summary>
        /// 验证是否是白名单中来源域名
        /// </summary>
        /// <returns></returns>
        public static bool CheckReferer()
        {
            try
            {
                if (!isUseWhiteList)
                    return true;

                var UrlReferer = HttpContext.Current.Request.Url;
                var Referer = HttpContext.Current.Request.UrlReferrer.Host;
                // Both this comparison and the whitelist lookup below are ordinal, case-sensitive
                // string matches.
                if (Referer.Equals(UrlReferer.Host))
                    return true;

                // The list is filled only once. Parameter rows added later are not seen until
                // these static fields are reset.
                if (!isLoadWhiteList)
                {
                    DataTable PramValue = new SystemParamValue().GetParamValueName("901023");
                    foreach (DataRow dr in PramValue.Rows)
                    {
                        string wList = PublicFuction.CObjToStr(dr["ParamValue"]);
                        whiteList.Add(wList);
                    }
                    isLoadWhiteList = true;
                }

                return whiteList.Contains(Referer);
            }
            catch
            {
                // Any failure rejects the request. This includes a request with no referrer, where
                // UrlReferrer is null.
                return false;
            }
        }
    }
}
