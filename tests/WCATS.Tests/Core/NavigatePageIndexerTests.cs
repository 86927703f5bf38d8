/*
 * Checks that NavigatePageIndexer finds pages by their spelling letters in any case or by Chinese
 * text in their names. It also checks that hits are ordered by page type, that an optional filter
 * applies, and that CreateIndex drops the previous index.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATS.Tests.Core
{
    public class NavigatePageIndexerTests
    {
        private static readonly NavigatePageInfo Manual = new NavigatePageInfo { ParentPageName = "交易", SubPageName = "普通交易", SubPageSpell = "PTJY", PageType = NavigateParentPageType.Trade };
        private static readonly NavigatePageInfo Algo = new NavigatePageInfo { ParentPageName = "策略", SubPageName = "算法交易", SubPageSpell = "SFJY", PageType = NavigateParentPageType.Strategy };
        private static readonly NavigatePageInfo NoParent = new NavigatePageInfo { ParentPageName = "", SubPageName = "无父页", SubPageSpell = "WFY" };

        [Fact]
        public void KeywordsFindPagesBySpellingAndNameRankedByPageType()
        {
            var indexer = new NavigatePageIndexer(new List<NavigatePageInfo> { Manual, Algo, NoParent });

            // "jy" ends both spellings, so a match need not be a prefix. Here the Strategy page
            // comes before the Trade page.
            Assert.Equal(new[] { Algo, Manual }, indexer.Search("jy").ToArray());
            Assert.Equal(new[] { Manual }, indexer.Search("pt").ToArray());
            Assert.Equal(new[] { Algo, Manual }, indexer.Search("交易").ToArray());
            Assert.Equal(new[] { Algo }, indexer.Search("算法").ToArray());
            // The filter applies after matching: Algo matches "sfjy" but is not a Trade page, so
            // nothing is returned.
            Assert.Empty(indexer.Search("sfjy", p => p.PageType == NavigateParentPageType.Trade));
            // A page with an empty parent name is left out, even when searched by its own
            // spelling.
            Assert.Empty(indexer.Search("wfy"));
            Assert.Empty(indexer.Search("zz"));
        }

        [Fact]
        public void ANewIndexReplacesTheOldOne()
        {
            var indexer = new NavigatePageIndexer(new List<NavigatePageInfo> { Manual });
            indexer.CreateIndex(new List<NavigatePageInfo> { Algo });
            Assert.Empty(indexer.Search("pt"));
            Assert.Equal(new[] { Algo }, indexer.Search("sf").ToArray());
        }
    }
}
