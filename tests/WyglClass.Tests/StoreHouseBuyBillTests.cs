using WyglClass.StoreHouse.Model;
using Xunit;

namespace WyglClass.Tests
{
    public class StoreHouseBuyBillTests
    {
        [Fact]
        public void LineTotalIsStoredTotalElsePriceTimesQuantityRounded()
        {
            BuyBillDetailEntity line = new BuyBillDetailEntity();
            line.BuyPrice = 1.111m;
            line.BuyMount = 3m;
            Assert.Equal(3.33m, line.BuyTotalMoney);

            line.TotalBuyMoney = 12.5m;
            Assert.Equal(12.5m, line.BuyTotalMoney);
        }

        [Fact]
        public void DeliveryDateReadsAsDayOnlyAndEmptyWhenUnset()
        {
            BuyBillChangeDetailEntity detail = new BuyBillChangeDetailEntity();
            Assert.Equal("", detail.MaterialDeliveryDate);

            detail.MaterialDeliveryDate = "2024-03-05 14:30:00";
            Assert.Equal("2024-03-05", detail.MaterialDeliveryDate);
        }
    }
}
