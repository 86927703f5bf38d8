/*
 * Yields the split OrderViewModel items that make up a batch order.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade
{
    public interface IBatchOrderViewModel
    {
        IEnumerable<OrderViewModel> GetSplitOrder();
    }
}
