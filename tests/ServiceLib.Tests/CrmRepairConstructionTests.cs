using System.Data;
using ServiceLib.RepairManagement;
using Xunit;

namespace ServiceLib.Tests
{
    /// <summary>
    /// Deleting construction units (RepairConstructionList): the first-level names found among the
    /// chosen IDs are joined into the one list that the usage check and the delete-by-name both take.
    /// </summary>
    public class CrmRepairConstructionTests
    {
        [Fact]
        public void ConstructionName_JoinsFirstLevelNamesInRowOrder()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(long));
            dt.Columns.Add("ConstructionName", typeof(string));
            dt.Rows.Add(3L, "甲公司");
            dt.Rows.Add(1L, "乙公司");

            RepairConstruction bll = new RepairConstruction();
            Assert.Equal("甲公司,乙公司", bll.GetConstructionName(dt));
            Assert.Equal("", bll.GetConstructionName(dt.Clone()));
        }
    }
}
