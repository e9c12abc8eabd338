/*
 * Base class for web pages. Before the page initialises, it sends any request without a logged-in
 * user to the login page, unless the URL is on the no-login list. It also offers static site
 * paths, the company ID and the RegType setting, along with helpers for session access. Subclasses
 * override the empty getData/setData/clearData/saveStatus/editStatus hooks and use pageData to
 * pass form values between collecting, checking and saving.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using BelleRia.Ado;

namespace BelleRia.Base
{
    /// <summary>
    /// 页面基类：未登录的请求转到登录页，并提供页面共用的路径、公司、会话与表单数据
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        /// <summary>
        /// 登录页（站点根目录下）
        /// </summary>
        public const string LoginPage = "Login.aspx";

        /// <summary>
        /// 页面表单数据：保存前先收集，校验与保存时读取
        /// </summary>
        protected PageData pageData = new PageData();

        /// <summary>
        /// 站点虚拟路径（不带末尾的/），如 IPATH + "/images/..."
        /// </summary>
        public static string IPATH
        {
            get
            {
                // Example: an application at the site root has the path "/", which trims to "", so
                // IPATH + "/images" gives "/images". "/app/" gives "/app".
                string path = HttpRuntime.AppDomainAppVirtualPath;
                // Falls back to the current request only when the runtime has no virtual path and
                // a request exists. Otherwise the result is "".
                if (string.IsNullOrEmpty(path) && HttpContext.Current != null) path = HttpContext.Current.Request.ApplicationPath;
                return string.IsNullOrEmpty(path) ? string.Empty : path.TrimEnd('/');
            }
        }

        /// <summary>
        /// 站点物理路径（带末尾的分隔符），如报表文件 AdminPath + "OfficeManagement/..."
        /// </summary>
        public static string AdminPath
        {
            get
            {
                string path = HttpRuntime.AppDomainAppPath;
                if (string.IsNullOrEmpty(path)) path = AppDomain.CurrentDomain.BaseDirectory;
                // A trailing separator is always ensured so callers can append a relative file
                // path directly.
                if (!path.EndsWith("/") && !path.EndsWith("\\")) path += "/";
                return path;
            }
        }

        /// <summary>
        /// 当前客户的公司编号
        /// </summary>
        public static int CompanyID
        {
            get { return PublicFuction.CNullToInt(SystemCompany.Company.CompanyID); }
        }

        /// <summary>
        /// 会员注册类型（Web.Config appSettings 的 RegType，未设置为 0）
        /// </summary>
        public static int RegType
        {
            get { return PublicFuction.CNullToInt(ConfigurationManager.AppSettings["RegType"]); }
        }

        /// <summary>
        /// 取会话变量（名称不区分大小写），没有时为空字符串
        /// </summary>
        public object getSession(string name)
        {
            // With no request, no session or a missing key, the result is "" rather than null, so
            // callers should test for an empty string.
            object value = HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session[name];
            return value ?? string.Empty;
        }

        /// <summary>
        /// 设置默认数据库连接（DBAccessID = 1，为空时的默认库）
        /// </summary>
        public void SetDefaultDBId()
        {
            // Without a session there is nowhere to store the choice, so the call does nothing.
            if (HttpContext.Current == null || HttpContext.Current.Session == null) return;
            DBAccessPageUrl.SessionDBAccessID = 1;
        }

        /// <summary>
        /// 收集表单到 pageData（页面重写）
        /// </summary>
        protected virtual void getData()
        {
        }

        /// <summary>
        /// 把数据填入表单（页面重写）
        /// </summary>
        protected virtual void setData()
        {
        }

        /// <summary>
        /// 清空表单（页面重写）
        /// </summary>
        protected virtual void clearData()
        {
        }

        /// <summary>
        /// 新增状态下的按钮（页面重写）
        /// </summary>
        protected virtual void saveStatus()
        {
        }

        /// <summary>
        /// 编辑状态下的按钮（页面重写）
        /// </summary>
        protected virtual void editStatus()
        {
        }

        /// <summary>
        /// 未登录（会话中没有 UserID）且不是免登录地址时，转到登录页，登录后回到本页
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            // Runs in OnPreInit so the redirect happens before any page or control code. The
            // ReturnUrl is URL-encoded so the raw URL's own query string survives as one
            // parameter.
            if (SystemUsers.UserID <= 0 && !SystemOnline.IsNoLoginURL(Request.RawUrl))
            {
                Response.Redirect(IPATH + "/" + LoginPage + "?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl), true);
            }
            base.OnPreInit(e);
        }

        /// <summary>
        /// 页面表单数据（名称不区分大小写，没有的值为空字符串）
        /// </summary>
        public class PageData
        {
            /// <summary>
            /// Lookups ignore case, so "Name" and "name" address the same entry.
            /// </summary>
            private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public void add(string name, string value)
            {
                // Adding an existing name overwrites it: the last value wins.
                values[name] = value;
            }

            public string getValue(string name)
            {
                string value;
                // Both a missing name and a stored null read back as "".
                return values.TryGetValue(name, out value) && value != null ? value : string.Empty;
            }
        }
    }
}
