using System.Web.UI;

namespace Obtelix.Web.Control
{
    /// <summary>
    /// 多选下拉框：与 Newsee.Web.Control.NewseeComboBox 相同的控件，页面以此名声明
    /// </summary>
    [ToolboxData("<{0}:ObtelixComboBox runat=server></{0}:ObtelixComboBox>")]
    public class ObtelixComboBox : Newsee.Web.Control.NewseeComboBox
    {
    }
}
