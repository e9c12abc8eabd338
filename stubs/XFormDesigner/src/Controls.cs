// Stand-in for the outside form-designer library XFormDesigner (part of the workflow-engine client, not available): the form controls the project looks for on its pages, as plain ASP.NET controls.
using System.Web.UI.WebControls;

namespace XFormDesigner.Framework.Web.UI
{
    /// <summary>Text box of a designed form.</summary>
    public class XTextBox : TextBox
    {
    }

    /// <summary>Drop-down list of a designed form.</summary>
    public class XDropDownList : DropDownList
    {
    }
}
