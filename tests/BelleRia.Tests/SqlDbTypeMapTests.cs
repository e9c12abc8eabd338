/*
 * Checks that SqlDbTypeMap turns SQL Server type numbers into SqlDbType values, and that its
 * reverse lookup returns the same numbers.
 */
using System.Data;
using BelleRia.Base;
using Xunit;

namespace BelleRia.Tests
{
    public class SqlDbTypeMapTests
    {
        /// <summary>
        /// 127 and 231 are SQL Server's type ids for bigint and nvarchar; the unknown 999 falls
        /// back to Variant.
        /// </summary>
        [Theory]
        [InlineData(127, SqlDbType.BigInt)]
        [InlineData(231, SqlDbType.NVarChar)]
        [InlineData(999, SqlDbType.Variant)]
        public void GetSqlDbType_MapsSysTypeNumbers(int order, SqlDbType type)
        {
            Assert.Equal(type, SqlDbTypeMap.getSqlDbType(order));
        }

        [Fact]
        public void GetSqlDbTypeOrder_IsTheReverseOfTheMap()
        {
            // Each listed type must survive the round trip through its number unchanged.
            foreach (SqlDbType type in new[] { SqlDbType.BigInt, SqlDbType.Bit, SqlDbType.Decimal, SqlDbType.Image, SqlDbType.VarChar, SqlDbType.UniqueIdentifier })
                Assert.Equal(type, SqlDbTypeMap.getSqlDbType(SqlDbTypeMap.getSqlDbTypeOrder(type)));
        }
    }
}
