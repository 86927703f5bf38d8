/*
 * Order list view model that adds nothing to its base; the dispatcher and optional filter pass
 * straight through.
 */
using System;
using System.Windows.Threading;
using WCATSWPF.Common;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSTradeOrderListViewModel : OrderUpdateCollectionForWindowViewModel
    {
        public T0TSTradeOrderListViewModel(Dispatcher dispatcher, Func<OrderUpdateViewModel, bool> filter = null) : base(dispatcher, filter)
        {

        }
    }
}
