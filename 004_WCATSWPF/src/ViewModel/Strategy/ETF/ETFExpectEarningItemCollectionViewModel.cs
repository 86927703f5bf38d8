/*
 * Wraps a sequence of expected-earning rows for a closeable view; ToList enumerates the input once
 * into a list, and null input leaves Items null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// 预期收益计算基本成份
    /// </summary>
    public class ETFExpectEarningItemCollectionViewModel : CloseableViewModel
    {
        public IEnumerable<ETFExpectEarningItemViewModel> Items
        {
            get;private set;
        }

        public ETFExpectEarningItemCollectionViewModel(IEnumerable<ETFExpectEarningItemViewModel> items)
        {
            if (items != null)
            {
                Items = items.ToList();
            }
        }
    }
}
