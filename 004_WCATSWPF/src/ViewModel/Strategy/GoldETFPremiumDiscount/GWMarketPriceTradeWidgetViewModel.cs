/*
 * Backs a gold ETF market-price trade widget. It creates its order and stock-account view models
 * lazily and keeps the offered price types in step with the order's symbol. When Market changes,
 * the exchange is looked up again from the order symbol, the price-type list is rebuilt for SZ, SH
 * or BJ, and the first entry is selected. When the chosen price type needs no limit price, the
 * order price is cleared to NaN.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class GWMarketPriceTradeWidgetViewModel : GoldETFTradeBaseWidgets
    {
        /// <summary>
        /// Built on the first read of Order and reused after that, so every caller works on the
        /// same order instance.
        /// </summary>
        private GWGoldETFMarketOrderViewModel _Order;
        private GWStockAccountComprehensiveInfoViewModel _CurrentAccount;
        public GWMarketPriceTradeWidgetViewModel(string instanceId) : base(instanceId)
        {
            DisplayName = "Res_MarketPrice";
            // The widget listens to its own property changes, which drives the Market and
            // SelectedPriceType handling below.
            PropertyChanged += StockMarketPriceTradeWidgetViewModel_PropertyChanged;
        }

        public override GWGoldETFMarketOrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new GWGoldETFMarketOrderViewModel(InstanceId);
                }
                return _Order;
            }
        }

        public override GWStockAccountComprehensiveInfoViewModel CurrentAccount
        {
            get
            {
                if (_CurrentAccount == null)
                {
                    _CurrentAccount = new GWStockAccountComprehensiveInfoViewModel();
                }
                return _CurrentAccount;
            }
        }

        private void StockMarketPriceTradeWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Market))
            {
                LoadPriceTypeList();
                // For a market other than SZ, SH or BJ GetPriceTypeList returns null, and the
                // selection is left as it is.
                if (PriceTypeList != null && PriceTypeList.Any())
                {
                    SelectedPriceType = PriceTypeList.ToList()[0];
                }
            }
            // NaN marks the price as absent, so picking a price type that WHelper says needs no
            // limit price wipes any price typed earlier.
            if (e.PropertyName == nameof(SelectedPriceType) && WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, SelectedPriceType))
            {
                Order.PriceValue = double.NaN;
            }
        }

        /// <summary>
        /// Reads the Market property rather than the market argument. LoadPriceTypeList sets Market
        /// just before it calls this method, so the two agree on that path.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> list = null;
            if (Market == "SZ")
            {
                list = new List<string>
                {
                       "Q",
                       "S",
                       "T",
                       "U",
                       "V"
                };
            }
            else if (Market == "SH")
            {
                // On SH the four-entry list applies only to symbols that WHelper accepts as full
                // market price type symbols. Other SH symbols get only U and R.
                if (WHelper.IsSHFullMarketPriceTypeSymbol(Order.Symbol))
                {
                    list = new List<string>
                    {
                          "U",
                          "R",
                          "Q",
                          "S",
                    };
                }
                else
                {
                    list = new List<string>
                    {
                          "U",
                          "R",
                    };
                }
            }
            else if (Market == "BJ")
            {
                list = new List<string>
                {
                      "U",
                      "R",
                      "Q",
                      "S",
                };
            }
            else
            {
                list = null;
            }
            return list;
        }

        private void LoadPriceTypeList()
        {
            // With no symbol, or a symbol the market-data manager does not know, Market becomes
            // empty and the price-type list null.
            Commodity aCommodity = !string.IsNullOrEmpty(Order.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol) : null;
            if (aCommodity != null)
            {
                Market = aCommodity.m_strExchange;
            }
            else
            {
                Market = string.Empty;
            }

            var priceTypeList = GetPriceTypeList(Market);
            PriceTypeList = priceTypeList;
        }
    }
}
