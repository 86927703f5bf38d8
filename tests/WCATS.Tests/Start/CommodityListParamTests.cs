using System.Collections.Generic;
using System.Reflection;
using WCATSWPF.ViewModel;

namespace WCATS.Tests.Start
{
    // At login CATSLoginAdapter asks CommodityUpdateMng.GetCommodityListParam which commodities to
    // load ("types;subtype;exchanges;flag"): the default params, then the customer's params less
    // the exchanges the defaults already load.
    public class CommodityListParamTests
    {
        private static List<string> Dedup(List<string> defaults, List<string> customer)
        {
            var method = typeof(CommodityUpdateMng).GetMethod("DeduplicateCustomerParams", BindingFlags.NonPublic | BindingFlags.Static);
            return (List<string>)method.Invoke(null, new object[] { defaults, customer });
        }

        [Fact]
        public void ACustomerExchangeIsLeftOutOnlyWhenTheDefaultsLoadItForEveryType()
        {
            var defaults = new List<string> { "01;;SH,SZ;1" };

            Assert.Equal(new[] { "01;;HK;1" }, Dedup(defaults, new List<string> { "01;;SZ,HK;1" }));
            Assert.Empty(Dedup(defaults, new List<string> { "01;;SH;1" }));
            // type 05 on SZ is not loaded by the defaults, so SZ stays
            Assert.Equal(new[] { "01,05;;SZ,HK;1" }, Dedup(defaults, new List<string> { "01,05;;SZ,HK;1" }));
        }
    }
}
