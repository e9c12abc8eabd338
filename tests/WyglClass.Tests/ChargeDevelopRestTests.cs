using System;
using System.Data;
using System.Linq;
using WyglClass.Charge;
using Xunit;

namespace WyglClass.Tests
{
    // The developer's gift (procedure Charge_DevelopWeChat: gift minus paid, per house and charge items) is taken off
    // the charge rows from the first on; a row it reaches loses its late fee.
    public class ChargeDevelopRestTests
    {
        [Fact]
        public void GiftClearsRowsInOrderAndFilterKeepsOnlyWhatIsStillOwed()
        {
            string connectionString = ParkingCloudTrustPayTests.StartDatabase();
            ParkingCloudTrustPayTests.Execute(connectionString, @"CREATE OR REPLACE FUNCTION Charge_DevelopWeChat(HouseID varchar, CustomerID varchar, OUT Gifts refcursor) AS $$
BEGIN
  OPEN Gifts FOR SELECT 100.0 AS ShouldCharge, 30.0 AS PreChargePaid, 11 AS HouseID, 0 AS CustomerID, '7' AS ChargeItemID;
END $$ LANGUAGE plpgsql");

            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(long));
            dt.Columns.Add("HouseID", typeof(long));
            dt.Columns.Add("ChargeItemID", typeof(long));
            dt.Columns.Add("ShouldPay", typeof(decimal));
            dt.Columns.Add("DelayShouldPay", typeof(decimal));
            dt.Rows.Add(1L, 11L, 7L, 50m, 5m);
            dt.Rows.Add(2L, 11L, 7L, 50m, 5m);
            dt.Rows.Add(3L, 11L, 7L, 50m, 5m);
            dt.Rows.Add(4L, 11L, 9L, 50m, 5m);

            DataTable all = new ChargeDevelop().AddRestDevelop_Report(dt.Copy(), "1", "", 0, "");
            Assert.Equal(new decimal[] { 0m, 30m, 50m, 50m }, new[] { all.Rows[0], all.Rows[1], all.Rows[2], all.Rows[3] }.Select(r => (decimal)r["ShouldPay"]));
            Assert.Equal(new decimal[] { 0m, 0m, 5m, 5m }, new[] { all.Rows[0], all.Rows[1], all.Rows[2], all.Rows[3] }.Select(r => (decimal)r["DelayShouldPay"]));
            Assert.Equal("50", Convert.ToString(all.Rows[0]["oShouldPay2"]));

            DataTable owed = new ChargeDevelop().AddRestDevelop_Report(dt.Copy(), "1", "", 1, "");
            Assert.Equal(new long[] { 2, 3, 4 }, owed.Select().Select(r => (long)r["ID"]));
        }
    }
}
