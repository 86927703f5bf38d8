using System;
using Google.FlatBuffers;
using WCATSWPF.ViewModel.Strategy.PortfolioService;

namespace WCATS.Tests.Strategy
{
    // Portfolio service: the FlatBuffers replies of the service parsed into its item classes, and
    // the requests logged without their password, through PortfolioServiceUtils as the adapters
    // (CATSDLIAwaitAdapter) call it.
    public class PortfolioServiceReplyTests
    {
        private static Offset<zentevia.Row> Row(FlatBufferBuilder b, params (string name, string value)[] cols)
        {
            var offs = Array.ConvertAll(cols, c => zentevia.ColVal.CreateColVal(b, b.CreateString(c.name), b.CreateString(c.value)));
            return zentevia.Row.CreateRow(b, 0, zentevia.Row.CreateAstColValVector(b, offs));
        }

        // Each output row becomes one item; a column is set on the property of its name, and a
        // column the item has no property for is skipped.
        [Fact]
        public void TradePlanReplyRowsBecomeItemsByColumnName()
        {
            var b = new FlatBufferBuilder(256);
            var rows = new[] { Row(b, ("planId", "P1"), ("planType", "2"), ("noSuchColumn", "x")), Row(b, ("vacId", "V7"), ("prodCode", "C9")) };
            b.Finish(zentevia.Response.CreateResponse(b, b.CreateString("svc"), 0, default, zentevia.Response.CreateAstOutputVector(b, rows)).Value);
            var reply = zentevia.Response.GetRootAsResponse(b.DataBuffer);

            var items = PortfolioServiceUtils.ParseTradePlanResponse(reply);

            Assert.Equal(2, items.Count);
            Assert.Equal(("P1", "2", ""), (items[0].planId, items[0].planType, items[0].vacId));
            Assert.Equal(("", "V7", "C9"), (items[1].planId, items[1].vacId, items[1].prodCode));
        }

        // A request is logged as name=value pairs joined by commas, its password column (any case)
        // left out.
        [Fact]
        public void RequestIsLoggedWithoutItsPassword()
        {
            var b = new FlatBufferBuilder(256);
            var input = Row(b, ("acct", "1001"), ("Password", "secret"), ("acctType", "S"));
            var req = zentevia.Request.CreateRequest(b, b.CreateString("svc"), default, input);
            b.Finish(zentevia.RootData.CreateRootData(b, zentevia.TransData.Request, req.Value).Value);

            var text = PortfolioServiceUtils.DecodeFlatbufferRequest(Convert.ToBase64String(b.SizedByteArray()));

            Assert.Equal("acct=1001,acctType=S", text);
        }
    }
}
