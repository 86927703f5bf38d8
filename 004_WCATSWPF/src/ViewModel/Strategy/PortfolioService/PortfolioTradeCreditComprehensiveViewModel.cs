using WCATSWPF.ViewModel.Trade;
#if Strategy
using WCATSWPF.Win.Login;
#else
using WCATSWPF.ViewModel.Mine;
#endif

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 高杠杆新版本专用ViewModel
    /// </summary>
    public class PortfolioTradeCreditComprehensiveViewModel : TradeStockLayoutComprehensiveViewModel
    {
        private static AccountComprehensiveInfoViewModel CurrentAccountComprehensiveInfo { get; set; }

        public PortfolioTradeCreditComprehensiveViewModel()
            : base()
        {
            _Layout_IsLeftSideVisible = false;
            this.Layout_LeftColumnWidth = new System.Windows.GridLength(0);
        }
#if Strategy
        private DataModel.ModelAccount _CurrentAccount = null;

        /// <summary>
        /// 当前选择的账户
        /// </summary>
        public DataModel.ModelAccount CurrentAccount
        {
            get
            {
                return _CurrentAccount;
            }
            set
            {
                if (_CurrentAccount != value)
                {
                    _CurrentAccount = value;
                    OnPropertyChanged("CurrentAccount");
                    OnCurrentAccountChanged();
                }
            }
        }

        protected void OnCurrentAccountChanged()
        {
        }
#endif
        public static void SetAccount(AccountComprehensiveInfoViewModel ComprehensiveInfo)
        {
            CurrentAccountComprehensiveInfo = ComprehensiveInfo;
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            if (CurrentAccountComprehensiveInfo != null)
            {
                return CurrentAccountComprehensiveInfo;
            }
            return new CreditAccountComprehensiveInfoViewModel();
        }

        protected override void InitWidgets()
        {
            if (Widgets == null)
            {
                Widgets = new System.Collections.ObjectModel.ObservableCollection<TradeWidgetBaseViewModel>()
                {
                      new StockLimitPriceTradeWidgetViewModel()
                        {
                            IsAllowCodeInput = true
                        },
                      new StockMarketPriceTradeWidgetViewModel()
                        {
                            IsAllowCodeInput = true
                        }
                };
            }
        }
        protected override void OnFiristLoad()
        {
            base.OnFiristLoad();
            if (Widgets != null)
            {
                foreach (var itm in Widgets)
                {
                    if (itm is StockTradeWidgetViewModel)
                    {
                        (itm as StockTradeWidgetViewModel).RZRQTradeButtonShowFilterText = "0";
                        (itm as StockTradeWidgetViewModel).Order.SuccessSubmitOrderEvent += Order_SuccessSubmitOrderEvent;
                    }
                }
            }
            if (MultiAccountWidgets != null)
            {
                foreach (var itm in MultiAccountWidgets)
                {
                    if (itm is StockTradeWidgetViewModel)
                    {
                        (itm as StockTradeWidgetViewModel).RZRQTradeButtonShowFilterText = "0";
                    }
                }
            }
        }

        private void Order_SuccessSubmitOrderEvent(object sender, OrderViewModel.PrevSubmitEventArgs args)
        {
            OrderViewModel order = sender as OrderViewModel;

            if (order != null && order.TradeSide == "B" &&
                AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null
                && AccountComprehensiveInfo.CurrentAccountPositionView != null
                && AccountComprehensiveInfo.CurrentAccountPositionView is Mine.AccountCreditPositionView)
            {
                Mine.AccountCreditPositionView positionView = AccountComprehensiveInfo.CurrentAccountPositionView as Mine.AccountCreditPositionView;
                if (order.OrderParam == Const.WConst.NoneUseSpcachText)
                {
                    positionView.EnsloSecuQtyMng.Refresh(order.Symbol);
                }
                else
                {
                    positionView.EnsloSecuQtyMngSpcash.Refresh(order.Symbol);
                }
            }
        }
    }
}
