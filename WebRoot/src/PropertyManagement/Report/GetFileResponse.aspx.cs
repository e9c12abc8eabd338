/*
 * Sends a file named by the FullName request value as a download. It answers 404 when the file's
 * resolved path lies outside the application's physical root, then writes the name and length
 * headers and the file body.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
namespace WebRoot.PropertyManagement.Report
{
    public class GetFileResponse : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string varFullName = Request["FullName"];
            // FileInfo resolves relative segments, so the prefix check below compares a normalized
            // absolute path. A missing FullName makes this constructor throw.
            FileInfo f = new FileInfo(varFullName);
            // 只发送站点目录下的文件
            if (!f.FullName.StartsWith(Request.PhysicalApplicationPath, StringComparison.OrdinalIgnoreCase))
                throw new HttpException(404, f.Name);
            Response.Clear();
            Response.Charset = "GB2312";
            Response.ContentEncoding = System.Text.Encoding.Default;
            Response.AddHeader("Content-Disposition", "attachment;filename=" + f.Name);
            // 添加头信息，为"文件下载/另存为"对话框指定默认文件名。

            Response.AddHeader("Content-Length", f.Length.ToString());
            // 添加头信息，指定文件大小，让浏览器能够显示下载进度。

            Response.WriteFile(f.FullName);
            // 把文件流发送到客户端。

            Response.End();
            // 停止页面的执行。
        }
    }
}
