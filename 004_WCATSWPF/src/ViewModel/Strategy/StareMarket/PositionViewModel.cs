/*
 * Subscribes to order-update refresh events and runs the handler once at construction. The handler
 * walks the buy view model's level-0 instances, their children and each child's database children
 * while holding the shared view lock. FilterEx accepts only stock-account orders tagged with the
 * StareMarket strategy.
 */
using CATSBizManager_CSharp;
using System;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class PositionViewModel : BindableBase
    {
        public EventHandler Handle;
        BuyViewModel buyViewModel;
        public OrderUpdateCollectionViewModelEx OrderCollection { get; private set; }
        public PositionViewModel(BuyViewModel buyViewModel)
        {
            this.buyViewModel = buyViewModel;
            // The field keeps the delegate reachable for as long as this object lives. This
            // matters if the adapter holds the subscription only weakly.
            this.Handle = new EventHandler(PositionViewModel_Handle);
            CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(this.Handle);
            // Runs the handler once with null arguments, so the current items are walked without
            // waiting for the first refresh.
            PositionViewModel_Handle(null, null);
        }
        void PositionViewModel_Handle(object sender, EventArgs e)
        {
            // Taking buyViewModel's ViewLock serializes this walk with any other code that locks
            // it around Items.
            lock (this.buyViewModel.ViewLock)
            {
                foreach (var i in this.buyViewModel.Items.Where(p => p.Type == InstanceLevel.Level0))
                {
                    var parent = i.DbEntry as StareMarketInstanceDbParentEntry;
                    foreach (var child in i.Children)
                    {
                        foreach (var j in child.DbEntry.Children)
                        {
                        }
                    }
                }
            }
        }
        bool FilterEx(OrderUpdateViewModel order)
        {
            // CorrType must equal the enum name exactly; the string comparison is case-sensitive.
            if (CATSBizBase.IsStockAcct(order.AcctType) && order.CorrType == StrategyType.StareMarket.ToString())
                return true;
            return false;
        }
    }
}
