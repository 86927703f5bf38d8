/*
 * Combined trading view bound to one instance ID. It builds limit, market and ETF purchase/redeem
 * widgets whose orders all carry CorrType "CLIENT_ETFSELF_ORDER" and the instance ID as CorrId.
 * Its online order list is created with the same ID and with WHelper.IsOnlineOrder as its filter.
 * It also holds a five- or ten-level bid/ask display switch that is saved to configuration.
 */
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using static WCATSWPF.ViewModel.MarketData.MarketDataConst;
using static WCATSWPF.Const.SettingConst;
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFSelfTradeComprehensiveViewModel : TradeComprehensiveViewModel
    {
        bool _IsShowFiveBidAskItems = true;

       
        private List<ETFInfoViewModel> _ETFList;
        public List<ETFInfoViewModel> ETFList
        {
            get { return _ETFList; }
            private set
            {
                if (_ETFList != value)
                {
                    _ETFList = value;
                    OnPropertyChanged(nameof(ETFList));
                }
            }
        }

        public bool IsShowFiveBidAskItems
        {
            get
            {
                return this._IsShowFiveBidAskItems;
            }
            set
            {
                if (this._IsShowFiveBidAskItems != value)
                {
                    this._IsShowFiveBidAskItems = value;
                    this.OnPropertyChanged("IsShowFiveBidAskItems");
                    // Every change is saved at once as "5" or "10", so the choice survives
                    // restarts.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Stock_BidAskShowItemCount, this._IsShowFiveBidAskItems ? "5" : "10");
                }
            }
        }

        public string InstanceID { get; set; }

        public ETFSelfTradeComprehensiveViewModel(string instanceID)
        {
            // A null ID becomes empty. The normalized ID is then passed to the online order list
            // through SetInstanceID. That cast relies on CreateOnlineTradeOrderList producing an
            // ETFSelfTradeOrderListViewModel.
            InstanceID = instanceID ?? string.Empty;

            var bidAskShowItemCountValue = WHelper.GetConfigByKey(SettingConst.GUI_Stock_BidAskShowItemCount);
            // Any stored value other than "10", including none at all, means five levels.
            IsShowFiveBidAskItems =
                bidAskShowItemCountValue != "10";

            ((ETFSelfTradeOrderListViewModel)this.OnlineTradeOrderList).SetInstanceID(InstanceID);
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new StockAccountContainQFEQDWithoutHKComprehensiveInfoViewModel();
        }

        protected override void InitWidgets()
        {
            //股票下单界面
            if (this.Widgets == null)
            {
                // Widgets are built only while Widgets is null, so repeated calls keep the first
                // set.
                ObservableCollection<TradeWidgetBaseViewModel> widgets = new ObservableCollection<TradeWidgetBaseViewModel>();
                // All three widgets get the same CorrType and CorrId, which ties the orders sent
                // from this view to the instance.
                StockLimitPriceTradeWidgetViewModel stockWiget = new StockLimitPriceTradeWidgetViewModel() { IsAllowCodeInput = true };
                ((SmartOrderViewModel)stockWiget.Order).CorrType = "CLIENT_ETFSELF_ORDER";
                ((SmartOrderViewModel)stockWiget.Order).CorrId = InstanceID;

                StockMarketPriceTradeWidgetViewModel stockMarketWiget = new StockMarketPriceTradeWidgetViewModel() { IsAllowCodeInput = true };
                ((SmartOrderViewModel)stockMarketWiget.Order).CorrType = "CLIENT_ETFSELF_ORDER";
                ((SmartOrderViewModel)stockMarketWiget.Order).CorrId = InstanceID;

                ETFPurchaseRedeemTradeWidgetViewModel etfPurchaseRedeemWidget = new ETFPurchaseRedeemTradeWidgetViewModel() { IsAllowCodeInput = true };
                ((ETFPurchaseRedeemOrderViewModel)etfPurchaseRedeemWidget.Order).CorrType = "CLIENT_ETFSELF_ORDER";
                ((ETFPurchaseRedeemOrderViewModel)etfPurchaseRedeemWidget.Order).CorrId = InstanceID;

                // The order of Add calls is the order of the widgets in the collection.
                widgets.Add(stockWiget);
                widgets.Add(stockMarketWiget);
                widgets.Add(etfPurchaseRedeemWidget);

                this.Widgets = widgets;
            }

        }

        public static bool OnlineSymbolFilter(OrderUpdateViewModel order)
        {
            // Static, so it can be passed as a plain delegate to the order list created below.
            return WHelper.IsOnlineOrder(order.CorrType);
        }

        public override OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new ETFSelfTradeOrderListViewModel(InstanceID, OnlineSymbolFilter);
        }
    }
}
