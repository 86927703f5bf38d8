/*
 * Links the comprehensive strategy view model to the list view model of online trade orders, which
 * is created at construction and receives this instance.
 */
using System;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.EntrustNS;

using WCATSWPF.Const;
using System.Collections.Concurrent;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class Entrust : ViewModelBase
    {
        private ComprehensiveStrategyViewModel comprehensiveStrategyViewModel;
        public ComprehensiveStrategyViewModel ComprehensiveStrategyViewModel { get => comprehensiveStrategyViewModel; }
        public EntrustNS.TradeOrderListViewModel OnlineTradeOrderList { get; private set; }

        public Entrust(ComprehensiveStrategyViewModel comprehensiveStrategyViewModel)
        {
            this.comprehensiveStrategyViewModel = comprehensiveStrategyViewModel;
            // The list gets this Entrust, so it can reach the parent
            // ComprehensiveStrategyViewModel.
            OnlineTradeOrderList = new EntrustNS.TradeOrderListViewModel(this);
        }

        private EventHandler _OrderUpdateEventHandler;
    }
}
