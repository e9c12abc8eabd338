using System;
using System.Data;
using WyglClass.Charge;
using Xunit;

namespace WyglClass.Tests
{
    // The bank-water list of ChargeBankWaterBill2 (ChargeNcBankWaterBill.BindDataNewGB) shows a claimed line's claim batch
    // (ClaimGuid, which the claim writes) as its Guid.
    public class ChargeBankWaterClaimListTests
    {
        [Fact]
        public void ClaimedLineShowsItsClaimBatch()
        {
            string connectionString = ParkingCloudTrustPayTests.StartDatabase();
            string tag = Guid.NewGuid().ToString("N").Substring(0, 16);
            ParkingCloudTrustPayTests.Execute(connectionString, "INSERT INTO Wygl_Charge_BankWaterBill (AccountNo, PartyName, TradeDate, DfAmount, Purpose, IsClaim, ClaimGuid) VALUES ('1', N'客户', '2026-12-01', 250, '"
                + tag + "', 1, '" + tag + "')");
            int total;
            DataTable dt = new ChargeNcBankWaterBill().BindDataNewGB("Remark￡" + tag, 20, 0, out total);
            Assert.Equal(1, total);
            Assert.Equal(tag, dt.Rows[0]["Guid"].ToString());
        }
    }
}
