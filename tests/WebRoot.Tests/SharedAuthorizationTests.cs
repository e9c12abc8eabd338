using System.Data;
using BelleRia.Base;
using Xunit;

namespace WebRoot.Tests
{
    /// <summary>BelleRia.Base.Authorization: the menu rights of a user's roles are joined flag by flag (read, add, modify, delete, print).</summary>
    public class SharedAuthorizationTests
    {
        [Fact]
        public void RightsOfAllRolesAreJoined()
        {
            DataTable rights = new DataTable();
            rights.Columns.Add("MenuRight", typeof(string));
            rights.Rows.Add("10100");
            rights.Rows.Add("0100");
            rights.Rows.Add(System.DBNull.Value);

            Assert.Equal("11100", Authorization.MergeRights(rights));
            Assert.Equal(string.Empty, Authorization.MergeRights(new DataTable { Columns = { { "MenuRight", typeof(string) } } }));
        }
    }
}
