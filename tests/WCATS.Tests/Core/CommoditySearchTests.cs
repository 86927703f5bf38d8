using System.Collections.Generic;
using System.Reflection;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATS.Tests.Core
{
    // The search box lists the indexed commodities whose type is among its accepted types; no
    // accepted types means no restriction, as in the search controls.
    public class CommoditySearchTests
    {
        [Fact]
        public void EmptyAcceptedTypesRestrictNothing()
        {
            var stock = new Commodity { m_strCommodityCode = "600000.SH", m_strCommoditySpell = "PFYH", m_strCommodityType = "01", m_strExchange = "SH" };
            var indexer = CommodityIndexer.GetInstance();
            // The index is built as the indexer's own consumer task does it (that task's loop
            // also holds the WPF error box, which is not loaded here).
            typeof(CommodityIndexer).GetMethod("DoCreateIndex", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(indexer, new object[] { new List<Commodity> { stock } });

            var vm = new CommoditySearchViewModel { AcceptTypes = "" };
            Assert.Contains(stock, vm.SearchTopCommodities("600000", 15));
        }
    }
}
