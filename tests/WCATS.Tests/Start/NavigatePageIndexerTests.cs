using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATS.Tests.Start
{
    // The main window's page search: MainWindowViewModel indexes its pages by spelling code and
    // name, and the search box looks them up as the user types.
    public class NavigatePageIndexerTests
    {
        private static NavigatePageInfo Page(string parent, string name, string spell, NavigateParentPageType type)
        {
            return new NavigatePageInfo { ParentPageName = parent, SubPageName = name, SubPageSpell = spell, PageType = type };
        }

        private static readonly NavigatePageInfo TradeOrders = Page("交易", "我的委托", "WDWT", NavigateParentPageType.Trade);
        private static readonly NavigatePageInfo MyAccount = Page("我的", "我的账户", "WDZH", NavigateParentPageType.Personal);
        private static readonly NavigatePageInfo FuturesQuote = Page("行情", "期货行情", "QHHQ", NavigateParentPageType.HQ);

        [Fact]
        public void FindsPagesByShortCodeAndNameRankedByTheirTab()
        {
            var indexer = new NavigatePageIndexer(new List<NavigatePageInfo> { TradeOrders, MyAccount, FuturesQuote });

            // a typed prefix of the code, in any case; the personal tab ranks before trade
            Assert.Equal(new[] { MyAccount, TradeOrders }, indexer.Search("wd").ToArray());
            // the whole code, a part inside it, a part of the name
            Assert.Equal(new[] { FuturesQuote }, indexer.Search("QHHQ").ToArray());
            Assert.Equal(new[] { FuturesQuote }, indexer.Search("HH").ToArray());
            Assert.Equal(new[] { MyAccount }, indexer.Search("账户").ToArray());
            Assert.Equal(new[] { TradeOrders }, indexer.Search("wd", p => p.PageType == NavigateParentPageType.Trade).ToArray());
            Assert.Empty(indexer.Search("XYZ"));
        }

        [Fact]
        public void SkipsPagesWithoutATabAndForgetsOldPagesOnReindex()
        {
            var indexer = new NavigatePageIndexer(new List<NavigatePageInfo> { TradeOrders, Page("", "孤页", "GY", NavigateParentPageType.Trade) });
            Assert.Empty(indexer.Search("GY"));
            Assert.Equal(new[] { TradeOrders }, indexer.Search("WDWT").ToArray());

            indexer.CreateIndex(new List<NavigatePageInfo> { FuturesQuote });
            Assert.Empty(indexer.Search("WDWT"));
            Assert.Equal(new[] { FuturesQuote }, indexer.Search("QH").ToArray());
        }
    }
}
