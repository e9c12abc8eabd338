// Stand-in for the FCKeditor rich-text editor control (FredCK.FCKeditorV2; outside library, not available): a plain text area whose posted text is the control's Value; no editor script is served.
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FredCK.FCKeditorV2
{
    [ValidationProperty("Value")]
    public class FCKeditor : Control, IPostBackDataHandler
    {
        /// <summary>The edited HTML; kept in view state and replaced by the posted text.</summary>
        [DefaultValue("")]
        public string Value
        {
            get { return (string)(ViewState["Value"] ?? string.Empty); }
            set { ViewState["Value"] = value; }
        }

        public Unit Width { get; set; }

        public Unit Height { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (!Width.IsEmpty || !Height.IsEmpty)
                writer.AddAttribute(HtmlTextWriterAttribute.Style,
                    (Width.IsEmpty ? "" : "width:" + Width + ";") + (Height.IsEmpty ? "" : "height:" + Height + ";"));
            writer.RenderBeginTag(HtmlTextWriterTag.Textarea);
            writer.WriteEncodedText(Value);
            writer.RenderEndTag();
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || posted == Value)
                return false;
            Value = posted;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
