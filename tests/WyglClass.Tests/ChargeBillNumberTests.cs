using WyglClass.Charge;
using Xunit;

namespace WyglClass.Tests
{
    // 结算系统单据编号：类型 + 补足15位的收款单号
    public class ChargeBillNumberTests
    {
        [Fact]
        public void PaymentIdIsPaddedToFifteenDigitsAfterType()
        {
            Assert.Equal("5000000000000123", new PushBillELROTIX().ExpandStr("123", "5"));
        }

        [Fact]
        public void LongPaymentIdIsNeitherPaddedNorCut()
        {
            Assert.Equal("11234567890123456", new PushBillELROTIX().ExpandStr("1234567890123456", "1"));
        }

        [Fact]
        public void SourceNumberTakesPosIdWhenPresentElseTheExtraPayment()
        {
            PushBillELROTIX push = new PushBillELROTIX();

            Assert.Equal("POS-9", push.GetSourceNum("POS-9", "12", "0", "2"));
            Assert.EndsWith("2000000000000077_0", push.GetSourceNum("", "12", "77", "2"));
            Assert.EndsWith("2000000000000012_0", push.GetSourceNum("", "12", "0", "2"));
        }
    }
}
