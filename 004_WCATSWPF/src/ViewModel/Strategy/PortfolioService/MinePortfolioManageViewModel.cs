/*
 * Hosts the management tabs for one client holding: custom weight add/reduce, stock reduction,
 * leverage adjustment, funds management and rebalancing. Funds management has its own inner tabs
 * for cash transfer and cash repayment. Each tab's child view model is created the first time its
 * tab is selected, and its completion event is forwarded to ExecetePlanSucceed, so a listener on
 * this object hears of any finished plan. Outer tab switches are deferred about 100 ms onto the UI
 * dispatcher, while inner funds-tab switches run synchronously in their setter.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class MinePortfolioManageViewModel : CloseableViewModel
    {
        public EventHandler ExecetePlanSucceed;
        private PortfolioCashRepayViewModel _CashRepayVm;
        public PortfolioCashRepayViewModel CashRepayVm
        {
            get => _CashRepayVm;
            set => UpdateProperty(ref _CashRepayVm, value);
        }

        private PortfolioCashTransferViewModel _CashTransferVm;
        public PortfolioCashTransferViewModel CashTransferVm
        {
            get => _CashTransferVm;
            set => UpdateProperty(ref _CashTransferVm, value);
        }

        private PortfolioAdjustLever _AjustLeverVm;
        public PortfolioAdjustLever AjustLeverVm
        {
            get => _AjustLeverVm;
            set => UpdateProperty(ref _AjustLeverVm, value);
        }

        private RebalanceViewModel _BalanceVm;
        public RebalanceViewModel BalanceVm
        {
            get => _BalanceVm;
            set => UpdateProperty(ref _BalanceVm, value);
        }

        private PortfolioReduceStockViewModel _StockReduceVm;
        public PortfolioReduceStockViewModel StockReduceVm
        {
            get => _StockReduceVm;
            set => UpdateProperty(ref _StockReduceVm, value);
        }

        private CustomizeWeightPositionIncreViewModel _CustomizeWeightIncrVm;
        public CustomizeWeightPositionIncreViewModel CustomizeWeightIncrVm
        {
            get => _CustomizeWeightIncrVm;
            set => UpdateProperty(ref _CustomizeWeightIncrVm, value);
        }

        /// <summary>
        /// Outer tab order; CustomizeWeightIndex, value 0, is the first tab.
        /// </summary>
        public const int ReduceStockIndex = 1;
        public const int AjustLeverIndex  = 2;
        public const int FundsManageIndex = 3;
        public const int BalanceIndex = 4;
        // 自定义加减仓
        public const int CustomizeWeightIndex = 0;

        /// <summary>
        /// Inner funds-management tab order, used only by SwitchFundsManageTabChanged. The values
        /// overlap the outer constants but are a separate numbering, and CollateralBuyIndex here
        /// selects the cash repayment page.
        /// </summary>
        public const int CashTransferIndex = 0;
        public const int CollateralBuyIndex = 1;

        private ClientHoldingViewModel HoldingItem { get; set; }
        /// <summary>
        /// Starts at 0, matching CustomizeWeightIndex, so the setter never fires for the first tab
        /// and the constructor builds that view model instead.
        /// </summary>
        int _TabSelectedIndex = 0;
        public int TabSelectedIndex
        {
            get => _TabSelectedIndex;
            set
            {
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex =value;
                    // Example: selecting tab 2 stores 2 and raises the change at once, and about
                    // 100 ms later SwitchTabChanged(2) builds PortfolioAdjustLever. Selecting 2
                    // again does nothing because the value is unchanged.
                    var currentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

                    // 延时100毫秒，不然UI界面，会出现卡死的情况，切换到融劵买入界面出现卡死
                    Task.Delay(100).ContinueWith(
                        x => currentDispatcher.Invoke(() =>
                        {
                            this.SwitchTabChanged(value);
                        }));
                    OnPropertyChanged("TabSelectedIndex");
                }
            }
        }

        public MinePortfolioManageViewModel(ClientHoldingViewModel holdItem)
        {
            HoldingItem = holdItem;

            // Null at this point because no initializer sets it; tab 0 is selected from the start
            // and the tab setter will not run for it.
            if (CustomizeWeightIncrVm == null)
            {
                CustomizeWeightIncrVm =new CustomizeWeightPositionIncreViewModel(HoldingItem);
                CustomizeWeightIncrVm.ExcuteCompleted += ExecetePlanSuccee;
            }
        }

        /// <summary>
        /// Shared handler for every child view model; it drops the child's sender and args and
        /// raises with nulls.
        /// </summary>
        private void ExecetePlanSuccee(object sender, EventArgs e)
        {
            ExecetePlanSucceed?.Invoke(null, null);
        }

        /// <summary>
        /// Starts at 0 (CashTransferIndex), so the setter does not fire for the default inner tab;
        /// SwitchTabChanged creates CashTransferVm for it when FundsManageIndex is selected.
        /// </summary>
        private int _TabFundsManageSelectedIndex = 0;
        public int TabFundsManageSelectedIndex
        {
            get => _TabFundsManageSelectedIndex;
            set
            {
                if (_TabFundsManageSelectedIndex != value)
                {
                    _TabFundsManageSelectedIndex = value;
                    // Runs before the change notification and without the delay used by the outer
                    // tabs.
                    SwitchFundsManageTabChanged(value);
                    OnPropertyChanged("TabFundsManageSelectedIndex");
                }
            }
        }
        private void SwitchFundsManageTabChanged(int index)
        {
            switch (index)
            {
                case CashTransferIndex:
                    {
                        if(CashTransferVm == null)
                        {
                            CashTransferVm = new PortfolioCashTransferViewModel(HoldingItem);
                            CashTransferVm.ExecetePlanSucceed += ExecetePlanSuccee;
                        }
                    }
                    break;
                case CollateralBuyIndex:
                    {
                        if(CashRepayVm ==null)
                        {
                            CashRepayVm = new PortfolioCashRepayViewModel(HoldingItem);
                            CashRepayVm.ExecetePlanSucceed += ExecetePlanSuccee;
                        }
                    }
                    break;
            }
        }
        private void SwitchTabChanged(int index)
        {
            switch (index)
            {
                case FundsManageIndex:
                    {
                        // Only the cash transfer page is prepared here because it is the inner tab
                        // shown first; the repayment page waits for an inner tab switch.
                        if (CashTransferVm == null)
                        {
                            CashTransferVm = new PortfolioCashTransferViewModel(HoldingItem);
                            CashTransferVm.ExecetePlanSucceed += ExecetePlanSuccee;
                        }
                    }
                    break;
                case AjustLeverIndex:
                    {
                        if (AjustLeverVm == null)
                        {
                            AjustLeverVm = new PortfolioAdjustLever(HoldingItem);
                            AjustLeverVm.ExecetePlanSucceed += ExecetePlanSuccee;
                        }
                    }
                    break;
                case BalanceIndex:
                    {
                        if (BalanceVm == null)
                        {
                            BalanceVm = new RebalanceViewModel(HoldingItem);
                            BalanceVm.ExecetePlanSucceed += ExecetePlanSuccee;
                        }
                    }
                    break;
                case ReduceStockIndex:
                    {
                        if(StockReduceVm ==null)
                        {
                            StockReduceVm = new PortfolioReduceStockViewModel(HoldingItem);
                            // This child and the customize-weight child expose ExcuteCompleted
                            // rather than ExecetePlanSucceed; both are routed to the same
                            // forwarder.
                            StockReduceVm.ExcuteCompleted += ExecetePlanSuccee;
                        }
                    }
                    break;
                // 自定义加减仓
                case CustomizeWeightIndex:
                    {
                        // Usually already set by the constructor, so returning to the first tab
                        // creates nothing.
                        if (CustomizeWeightIncrVm == null)
                        {
                            CustomizeWeightIncrVm  = new CustomizeWeightPositionIncreViewModel(HoldingItem);
                            CustomizeWeightIncrVm.ExcuteCompleted += ExecetePlanSuccee;
                        }
                    }
                    break;
            }
        }
    }
}
