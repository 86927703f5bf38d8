/*
 * Configures a credit trading layout whose left panel is hidden and whose widgets are the three
 * RqSaleBalanceBuy order widgets (limit price, market price and money buy). The overrides supply
 * credit-specific account info objects and fill Widgets once in InitWidgets. In OnFiristLoad,
 * after the base load, every widget that is a StockTradeWidgetViewModel gets its RZRQ button
 * filter text set, and each of the three buy widgets builds its target view model.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using WCATSWPF.DataModel;
using System.Windows.Threading;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    class CreditRqSaleBalanceBuyLayoutComprehensiveViewModel : TradeStockLayoutComprehensiveViewModel
    {
        private CreditRqSaleBalanceBuyTargetViewModel BuyTargetViewModel;
        public CreditRqSaleBalanceBuyLayoutComprehensiveViewModel() : base()
        {
            // Writes the backing field rather than the property and zeroes the left column width,
            // so the layout starts with its left side hidden.
            _Layout_IsLeftSideVisible = false;
            this.Layout_LeftColumnWidth = new GridLength(0);
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new CreditAccountComprehensiveInfoViewModel();
        }

        public override MultiSelectAccountComprehensiveInfoViewModel CreateAccountComprehensiveInfoForMultiSelect()
        {
            return new MultiSelectCreditAccountComprehensiveInfoViewModel();
        }
        protected override void InitWidgets()
        {
            // Widgets are built only when none exist, so a collection already set keeps its
            // contents and repeated calls do not add duplicates.
            if (Widgets == null)
            {
                ObservableCollection<TradeWidgetBaseViewModel> newWidgets = new ObservableCollection<TradeWidgetBaseViewModel>();
                newWidgets.Add(new RqSaleBalanceBuyStockLimitPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                newWidgets.Add(new RqSaleBalanceBuyStockMarketPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                newWidgets.Add(new RqSaleBalanceBuyStockMoneyBuyTradeWidgetViewModel() { IsAllowCodeInput = true });
                Widgets = newWidgets;
            }
        }

        protected override void OnFiristLoad()
        {
            base.OnFiristLoad();
            if (Widgets != null)
            {
                foreach (var widget in Widgets)
                {
                    if (widget is StockTradeWidgetViewModel)
                    {
                        ((StockTradeWidgetViewModel)widget).RZRQTradeButtonShowFilterText = "0";
                        // The checks compare exact runtime types, so a subclass of one of these
                        // widgets gets the filter text but no target view model.
                        if (widget.GetType() == typeof(RqSaleBalanceBuyStockLimitPriceTradeWidgetViewModel))
                        {
                            (widget as RqSaleBalanceBuyStockLimitPriceTradeWidgetViewModel).initRqSaleBalanceBuyTargetViewModel();
                        }
                        else if (widget.GetType() == typeof(RqSaleBalanceBuyStockMarketPriceTradeWidgetViewModel))
                        {
                            (widget as RqSaleBalanceBuyStockMarketPriceTradeWidgetViewModel).initRqSaleBalanceBuyTargetViewModel();
                        }
                        else if (widget.GetType() == typeof(RqSaleBalanceBuyStockMoneyBuyTradeWidgetViewModel))
                        {
                            (widget as RqSaleBalanceBuyStockMoneyBuyTradeWidgetViewModel).initRqSaleBalanceBuyTargetViewModel();
                        }
                    }
                }
            }
            // Multi-account widgets only get the filter text; no target view model is set up for
            // them.
            if (MultiAccountWidgets != null)
            {
                foreach (var widget in MultiAccountWidgets)
                {
                    if (widget is StockTradeWidgetViewModel)
                    {
                        ((StockTradeWidgetViewModel)widget).RZRQTradeButtonShowFilterText = "0";
                    }
                }
            }
        }
    }
}
