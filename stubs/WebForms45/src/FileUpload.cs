// Stand-in: Mono's System.Web (the host's) has FileUpload without the ASP.NET 4.5 members PostedFiles and
// AllowMultiple, which the upload pages call. This control is System.Web's FileUpload with those two members:
// the files the request carries under the control's name, and the input's multiple attribute.
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace WebForms45
{
    public class FileUpload : System.Web.UI.WebControls.FileUpload
    {
        public new bool AllowMultiple { get; set; }

        public new IList<HttpPostedFile> PostedFiles
        {
            get
            {
                List<HttpPostedFile> files = new List<HttpPostedFile>();
                HttpFileCollection posted = Page.Request.Files;
                for (int i = 0; i < posted.Count; i++)
                {
                    if (posted.GetKey(i) == UniqueID && posted[i].ContentLength > 0) files.Add(posted[i]);
                }
                return files;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (AllowMultiple) writer.AddAttribute("multiple", "multiple");
        }
    }
}
