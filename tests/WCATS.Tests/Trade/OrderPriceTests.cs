using WCATSWPF.Helper;

namespace WCATS.Tests.Trade
{
    /// <summary>
    /// The price an order widget sends with an order (GetOrderPrice, as the smart order adapter
    /// calls it): limit-price types carry the entered price, market types send 0.
    /// </summary>
    public class OrderPriceTests
    {
        [Fact]
        public void LimitPriceTypesSendTheEnteredPrice()
        {
            // Option board: "0" limit and "OPA" limit FOK carry the price, "OPB" market IOC does not.
            Assert.Equal(0.2315, "10006789.SH".GetOrderPrice("0", 0.23154, 0.0001));
            Assert.Equal(0.2315, "10006789.SH".GetOrderPrice("OPA", 0.23154, 0.0001));
            Assert.Equal(0, "10006789.SH".GetOrderPrice("OPB", 0.2315, 0.0001));
            // Gold exchange limit FOK/FAK.
            Assert.Equal(450.5, "AUTD.SGE".GetOrderPrice("LIMITFOK", 450.5, 0.01));
            Assert.Equal(450.5, "AUTD.SGE".GetOrderPrice("LIMITFAK", 450.5, 0.01));
            Assert.Equal(0, "AUTD.SGE".GetOrderPrice("U", 450.5, 0.01));
        }
    }
}
