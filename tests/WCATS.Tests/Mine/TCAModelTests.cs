using WCATSWPF.ViewModel.TCA;

namespace WCATS.Tests.Mine
{
    // The TCA chart lists the orders under the mouse with their times, which come from the server as
    // HHmmss integers.
    public class TCAModelTests
    {
        [Fact]
        public void OrderTimesShowAsHoursMinutesSeconds()
        {
            var order = new TCAOrder { OrderTime = 93005, EndTime = 145959 };

            Assert.Equal("09:30:05", order.OrderTimeStr);
            Assert.Equal("14:59:59", order.EndTimeStr);
        }
    }
}
