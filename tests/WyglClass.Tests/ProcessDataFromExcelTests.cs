using System.Data;
using Xunit;

namespace WyglClass.Tests
{
    public class ProcessDataFromExcelTests
    {
        [Fact]
        public void DistinctDropsRepeatedRowsAndKeepsOrder()
        {
            DataTable source = new DataTable();
            source.Columns.Add("Code", typeof(int));
            source.Columns.Add("Name", typeof(string));
            source.Rows.Add(1, "a");
            source.Rows.Add(2, "b");
            source.Rows.Add(1, "a");

            DataTable result = ProcessDataFromExcel.Distinct(source);

            Assert.Equal(2, result.Rows.Count);
            Assert.Equal("a", result.Rows[0]["Name"]);
            Assert.Equal("b", result.Rows[1]["Name"]);
        }
    }
}
