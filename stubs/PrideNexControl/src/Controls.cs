// Stand-in for the outside workflow form control library PrideNexControl (part of the workflow-engine client, not available): the form controls the project looks for on its pages, as plain ASP.NET controls with the properties it reads and sets.
using System.Web.UI.WebControls;

namespace PrideNexControl
{
    /// <summary>Text box of a workflow form.</summary>
    public class XObteLixTextBox : TextBox
    {
    }

    /// <summary>Date and time box of a workflow form.</summary>
    public class XObteLixDateTime : TextBox
    {
    }

    /// <summary>User picker of a workflow form.</summary>
    public class XObteLixSelectUser : TextBox
    {
    }

    /// <summary>Department picker of a workflow form.</summary>
    public class XObteLixSelectDepartment : TextBox
    {
    }

    /// <summary>Comment (sign) box of a workflow step.</summary>
    public class XObteLixSign : WebControl
    {
        /// <summary>How the department is shown before a signer's name.</summary>
        public enum FontTypeEnum
        {
            Normal,
            Full,
            Short
        }

        /// <summary>Comma-separated step names at which the box can be signed.</summary>
        public string CanSelectStepNames { get; set; }

        /// <summary>The process step whose comments the box shows.</summary>
        public string ProcessName { get; set; }

        /// <summary>The comments HTML shown in the box.</summary>
        public string ProcessCommentsText { get; set; }

        public FontTypeEnum FontType { get; set; }

        /// <summary>Color of the comment text.</summary>
        public System.Drawing.Color FontColor { get; set; }
    }

    /// <summary>The area of a workflow form that holds the action choices.</summary>
    public class XObteLixWorkSpace : Panel
    {
    }

    /// <summary>The action choice list of a workflow form.</summary>
    public class XProcessRadioList : Panel
    {
    }
}
