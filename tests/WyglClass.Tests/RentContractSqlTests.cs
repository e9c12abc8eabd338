using WyglClass.Rent;
using Xunit;

namespace WyglClass.Tests
{
    // Rent contract detail rows arrive as "field∝value§field∝value" records joined by '№';
    // RentContract turns them into the SQL it runs.
    public class RentContractSqlTests
    {
        [Fact]
        public void RecordWithIdBecomesUpdateAndOtherRecordBecomesInsert()
        {
            string sql = new RentContract().ConvertToAllInsertUpdateSql("id∝5§Name∝a'b№Name∝x", "T", "Flag∝1");

            Assert.Equal(
                " Update T set [Name] = 'a''b',[Flag] = '1' where  id= 5" +
                "insert into T ([Name],[Flag]) values('x','1')  \n", sql);
        }

        [Fact]
        public void InsertOnlySkipsRecordsWithIdAndAppendsTheTail()
        {
            string sql = new RentContract().ConvertToAllInsertSql("id∝1§Name∝a№Name∝b", "T", "Flag∝1", ";");

            Assert.Equal("insert into T ([Name],[Flag]) values('b','1')  \n;", sql);
        }
    }
}
