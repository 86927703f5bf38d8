/*
 * Credit-mode version of the stock layout view model. It builds its own fixed set of eleven
 * single-account trade widgets, supplies credit account info view models, and hides the left side
 * from the start. A layout-level securities-lending prompt flag is copied onto the order of every
 * stock trade widget whenever it changes. On first load each stock widget gets a button filter
 * text, has its order's prompt flag reset to false and is subscribed to successful submits. A
 * successful buy then refreshes one of two quantity managers on the current credit position view.
 */
using System.Collections.ObjectModel;
using System.Windows;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Trade
{
    public class TradeCreditLayoutComprehensiveViewModel : TradeStockLayoutComprehensiveViewModel
    {
        #region 信用模式

        /// <summary>
        /// 融券提醒开关
        /// </summary>
        public override bool Layout_IsSecuritiesLendingPromptChecked
        {
            get
            {
                return _Layout_IsSecuritiesLendingPromptChecked;
            }
            set
            {
                if (_Layout_IsSecuritiesLendingPromptChecked != value)
                {
                    _Layout_IsSecuritiesLendingPromptChecked = value;
                    base.OnPropertyChanged("Layout_IsSecuritiesLendingPromptChecked");
                    this.OnSecuritiesLendingPromptChecked();
                }
            }
        }

        /// <summary>
        /// 融券提醒变更时,需更新所有小窗口
        /// </summary>
        public void OnSecuritiesLendingPromptChecked()
        {
            if (this.Widgets != null)
            {
                foreach (TradeWidgetBaseViewModel item in Widgets)
                {
                    if (item is StockTradeWidgetViewModel)
                    {
                        (item as StockTradeWidgetViewModel).Order.IsSecuritiesLendingPromptChecked = Layout_IsSecuritiesLendingPromptChecked;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 默认设置
        /// </summary>
        public TradeCreditLayoutComprehensiveViewModel()
        {
            Layout_IsSecuritiesLendingPromptVisible = true;

            // The left side starts hidden. The flag is written through its field, so its property
            // setter does not run here, and the column is collapsed to zero width to match.
            this._Layout_IsLeftSideVisible = false;
            this.Layout_LeftColumnWidth = new GridLength(0.0);
        }

        /// <summary>
        /// Factory overrides: single-account and multi-select modes get the credit variants of the
        /// account info view models.
        /// </summary>
        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new CreditAccountComprehensiveInfoViewModel();
        }

        public override MultiSelectAccountComprehensiveInfoViewModel CreateAccountComprehensiveInfoForMultiSelect()
        {
            return new MultiSelectCreditAccountComprehensiveInfoViewModel();
        }

        #region widgets

        protected override void InitWidgets()
        {
            // Built only once; a later call keeps the existing list. No privilege check is made
            // here. Both ZJ algorithm widgets are always added, told apart only by the string
            // passed to their constructor.
            if (this.Widgets == null)
            {
                var widgets = new ObservableCollection<TradeWidgetBaseViewModel>();

                widgets.Add(new StockLimitPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockMarketPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockFollowPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockCLTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockCJTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockGradientCJTradeWidgetViewModel() { IsAllowCodeInput = true });//跟踪成交界面
                widgets.Add(new StockMoneyBuyTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockZjAlgoTradeWidgetViewModel("ZJTWAP6") { IsAllowCodeInput = true });
                widgets.Add(new StockZjAlgoTradeWidgetViewModel("ZJVOL6") { IsAllowCodeInput = true });
                widgets.Add(new StockBackHandTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockPHPTradeWidgetViewModel() { IsAllowCodeInput = true });
                // Assigned once filled: the setter wires up only the widgets it finds.
                this.Widgets = widgets;
            }
        }

        #endregion

        protected override void OnFiristLoad()
        {
            // The base first-load steps run before the widgets are adjusted.
            base.OnFiristLoad();
            if (this.Widgets != null)
            {
                foreach (TradeWidgetBaseViewModel item in Widgets)
                {
                    if (item is StockTradeWidgetViewModel)
                    {
                        (item as StockTradeWidgetViewModel).RZRQTradeButtonShowFilterText = item.DisplayName == "Res_Amount" ? "3" : "0";
                        (item as StockTradeWidgetViewModel).Order.SuccessSubmitOrderEvent += Order_SuccessSubmitOrderEvent;
                        (item as StockTradeWidgetViewModel).Order.IsSecuritiesLendingPromptChecked = false;
                    }
                }
            }
            // Multi-account stock widgets always get "0" and are not subscribed to submit events.
            if (this.MultiAccountWidgets != null)
            {
                foreach (TradeWidgetBaseViewModel item in MultiAccountWidgets)
                {
                    if (item is StockTradeWidgetViewModel)
                    {
                        (item as StockTradeWidgetViewModel).RZRQTradeButtonShowFilterText = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a stock widget's order reports a successful submit. Only a buy (TradeSide "B")
        /// goes further, and only when there is a current account whose position view is an
        /// AccountCreditPositionView. Anything else returns without a refresh.
        /// </summary>
        private void Order_SuccessSubmitOrderEvent(object sender, OrderViewModel.PrevSubmitEventArgs args)
        {
            OrderViewModel order = sender as OrderViewModel;
            //卖出时不需要刷新融券
            if (order != null && order.TradeSide == "B"
                && AccountComprehensiveInfo != null && AccountComprehensiveInfo.CurrentAccount != null
                    && AccountComprehensiveInfo.CurrentAccountPositionView != null
                        && AccountComprehensiveInfo.CurrentAccountPositionView is Mine.AccountCreditPositionView)
            {
                Mine.AccountCreditPositionView _AccountPositionView = (AccountComprehensiveInfo.CurrentAccountPositionView as Mine.AccountCreditPositionView);
                // Both branches refresh only the order's own symbol. Only an OrderParam exactly
                // equal to WConst.NoneUseSpcachText selects EnsloSecuQtyMng; any other value
                // selects EnsloSecuQtyMngSpcash.
                if (order.OrderParam == WConst.NoneUseSpcachText)//划款买入
                {
                    _AccountPositionView.EnsloSecuQtyMng.Refresh(order.Symbol);
                }
                else//划款转让购
                {
                    _AccountPositionView.EnsloSecuQtyMngSpcash.Refresh(order.Symbol);//刷新划款转让购的数据
                }
            }
        }
    }
}
