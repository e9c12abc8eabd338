using System;
using System.Web;
using BelleRia.Base;

namespace WebRoot
{
    /// <summary>
    /// 站点应用程序：启动时读取 Web.Config 的 SysConfiguration 配置节
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            SysConfig.OnApplicationStart(HttpRuntime.AppDomainAppPath);
        }
    }
}
