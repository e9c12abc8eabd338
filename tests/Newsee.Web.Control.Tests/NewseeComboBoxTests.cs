using System.Data;
using Newsee.Web.Control;
using Xunit;

namespace Newsee.Web.Control.Tests
{
    public class NewseeComboBoxTests
    {
        // The publish page binds the precincts with "-1" (nothing preselected), marks the saved
        // ones and stores SelectedValuesToString() as the comma list it splits again on load.
        [Fact]
        public void BoundItemsKeepTheirValuesAndTheSelectionComesBackAsCommaList()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("ResName");
            dt.Rows.Add("11", "一区");
            dt.Rows.Add("12", "二区");
            dt.Rows.Add("13", "三区");

            NewseeComboBox box = new NewseeComboBox();
            box.BindDataToControl(dt, "ID", "ResName", "-1");
            Assert.Equal(3, box.Items.Count);
            Assert.Equal("二区", box.Items.FindByValue("12").Text);
            Assert.Equal("", box.SelectedValuesToString());

            box.Items.FindByValue("11").Selected = true;
            box.Items.FindByValue("13").Selected = true;
            Assert.Equal("11,13", box.SelectedValuesToString());

            box.BindDataToControl(dt, "ID", "ResName", "12,13");
            Assert.Equal(3, box.Items.Count);
            Assert.Equal("12,13", box.SelectedValuesToString());
        }
    }
}
