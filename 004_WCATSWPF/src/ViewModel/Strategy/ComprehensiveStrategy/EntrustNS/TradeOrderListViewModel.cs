/*
 * Order list that shows only orders with CorrType "ComprehensiveStrategy" placed on either the
 * strategy's stock account or its parent's future account.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.EntrustNS
{
    public class TradeOrderListViewModel : EnhanceOrderUpdateCollectionViewModel
    {
        private readonly Entrust entrust;
        /// <summary>
        /// Captured once in the constructor. The future account, in contrast, is read on every
        /// filter call.
        /// </summary>
        private ModelAccount acct;

        public TradeOrderListViewModel(Entrust entrust, Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
            this.entrust = entrust;
            acct = this.entrust.ComprehensiveStrategyViewModel.AccountSymbol.Account;
            // The view is refreshed after the fields are set, because the filter reads both
            // entrust and acct.
            RefreshView();
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // entrust is still null while the base constructor runs, so any filtering at that
            // point rejects every order until the RefreshView call above.
            if (entrust != null)
            {
                if (Helpers.EqualsAcct(acct, order)
                    || Helpers.EqualsAcct(entrust.ComprehensiveStrategyViewModel.Parent.Future.AccountFuture, order))
                {
                    return "ComprehensiveStrategy" == order.CorrType;
                }
            }
            return false;
        }
    }
}
