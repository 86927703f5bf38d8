/*
 * Sets up a trade layout for convertible bond orders with trade side "BC". The left panel is
 * hidden, the trade-side tab flag is pinned to false, and the order list is filtered to "BC"
 * orders by FilterEx. Its single widget wraps a SmartOrderViewModelEx, which reports that no price
 * value is needed and sets PriceValue to NaN just before each submit. The widget offers price
 * types per market: SZ and BJ share one list, SH picks one of two lists by symbol, and any other
 * market gets null.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.Collections.ObjectModel;
using WCATSWPF.CATSAdapter;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade;

namespace WCATSWPF.ViewModel.Trade.Bond
{
    /// <summary>
    /// 委托可转债
    /// </summary>
    public class BondConvertLayoutViewModel : TradeStockLayoutComprehensiveViewModel
    {
        public BondConvertLayoutViewModel()
        {
            _Layout_IsLeftSideVisible = false;
            // Zero width collapses the left column together with the hidden left side.
            Layout_LeftColumnWidth = new GridLength(0);

            IsTradePanelTabTradeSide = false;
            // The handler sets the flag back to false after each change event, so it does not stay
            // true.
            IsTradePanelTabTradeSideChangedEvent += BondConvertLayoutViewModel_IsTradePanelTabTradeSideChangedEvent;
        }
        private void BondConvertLayoutViewModel_IsTradePanelTabTradeSideChangedEvent(object sender, EventArgs e)
        {
            IsTradePanelTabTradeSide = false;
        }
        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new BondConvertAccountComprehensiveInfoViewModel();
        }

        protected override void InitWidgets()
        {
            if (Widgets == null)
            {
                var list = new ObservableCollection<TradeWidgetBaseViewModel>();
                // The same "BC" string names the widget and is the trade side that FilterEx keeps
                // in the order list.
                BondConverTradeWidgetViewModel bondConvertWidget = new BondConverTradeWidgetViewModel("BC")
                {
                    IsAllowCodeInput = true
                };
                // Order here resolves to the SmartOrderViewModelEx instance below, and this
                // attaches a resource text to it as its description.
                if (bondConvertWidget.Order != null)
                {
                    bondConvertWidget.Order.Description = ResourcesHelper.GetResource("Res_CurrentlyOnlySupportsSELREVEXAccounts");
                }
                list.Add(bondConvertWidget);
                
                Widgets = list;
            }
        }

        protected override void OnFiristLoad()
        {
            base.OnFiristLoad();
        }

        private bool FilterEx(OrderUpdateViewModel order)
        {
            return (order.TradeSide == "BC");
        }
        public override OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new OnlineSpecificAccountTradeOrderListViewModel(FilterEx);
        }
    }

    public class BondConverTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        public override OrderViewModel Order { get => _orderEx; }
        private SmartOrderViewModelEx _orderEx = new SmartOrderViewModelEx();
        public BondConverTradeWidgetViewModel(string tradeSide)
        {
            DisplayName = tradeSide.TradesideToUIKey();
        }

        class SmartOrderViewModelEx : SmartOrderViewModel
        {
            public SmartOrderViewModelEx()
            {
                PrevSubmitOrderEvent += SmartOrderViewModelEx_PrevSubmitOrderEvent;
            }

            private void SmartOrderViewModelEx_PrevSubmitOrderEvent(object sender, PrevSubmitEventArgs args)
            {
                // Runs on PrevSubmitOrderEvent, in line with IsNeedPriceValue returning false, so
                // any price left in the field is overwritten with NaN before submit.
                PriceValue = Double.NaN;
            }

            public override bool IsNeedPriceValue()
            {
                return false;
            }
        }

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> types = null;
            // The choice reads the Market property, not the market argument. Example: Market "SH"
            // with a symbol that fails IsSHFullMarketPriceTypeSymbol yields the three codes "0",
            // "U", "R".
            if (Market == "SZ" || Market == "BJ") {
                // 市价 限价 最优五档剩余转限 本方最优 对手方最优  
                types = new List<string> { "0", "Q", "S", "T", "U", "V" };
            } else if (Market == "SH") {
                if (Order.Symbol.IsSHFullMarketPriceTypeSymbol()) {
                    //市价 最优五档剩余转限 全额即成剩余撤销 五档即成剩余撤销 五档即成剩余转限
                    types = new List<string> { "0", "U", "R", "Q", "S" };
                } else {
                    //市价 限价 最优五档剩余转限
                    types = new List<string> { "0", "U", "R" };
                }
            } else {
                types = null;
            }

            return types;
        }
    }
}
