// Stub of AjaxPro.2 (not served): Utility.RegisterTypeForAjax writes the script tags of the client core and of a type's method proxies into the page.
using System;
using System.Web;
using System.Web.UI;

namespace AjaxPro
{
    public static class Utility
    {
        /// <summary>Folder (under the application) that the handler answers for.</summary>
        public const string HandlerFolder = "ajaxpro";

        /// <summary>
        /// Adds to the page being handled the script tags of ajaxpro/core.ashx and of the proxies of type's [AjaxMethod] methods.
        /// </summary>
        public static void RegisterTypeForAjax(Type type)
        {
            Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;
            RegisterTypeForAjax(type, page);
        }

        /// <summary>
        /// Adds to page the script tags of ajaxpro/core.ashx and of the proxies of type's [AjaxMethod] methods.
        /// </summary>
        private static void RegisterTypeForAjax(Type type, Page page)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (page == null) return;
            string root = HandlerRoot(page.Request.ApplicationPath);
            page.ClientScript.RegisterClientScriptInclude(typeof(Utility), "ajaxpro.core", root + "core.ashx");
            page.ClientScript.RegisterClientScriptInclude(typeof(Utility), "ajaxpro." + type.AssemblyQualifiedName,
                root + HttpUtility.UrlPathEncode(GetTypeUrlName(type)) + ".ashx");
        }

        /// <summary>
        /// The name a type carries in its handler URL: "Namespace.Class,Assembly".
        /// </summary>
        public static string GetTypeUrlName(Type type)
        {
            return type.FullName + "," + type.Assembly.GetName().Name;
        }

        internal static string HandlerRoot(string applicationPath)
        {
            string app = string.IsNullOrEmpty(applicationPath) ? "/" : applicationPath;
            if (!app.EndsWith("/")) app += "/";
            return app + HandlerFolder + "/";
        }
    }
}
