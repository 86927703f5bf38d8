/*
 * Ordinary trade widget for YLGESS gold ETFs. It creates its order and YLGESS account view models
 * lazily. MarketText shows the exchange of the order's symbol and is updated each time the order
 * raises SymbolChanged. The same fixed set of price types is offered for every market.
 */
using System.Collections.Generic;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.YLGESS;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public class YLGESSTradeWidgetViewModel : GoldETFTradeBaseWidgets
    {
        private YLGESSGoldETFOrderViewModel _Order;
        private YLGESSAccountComprehensiveInfoViewModel _CurrentAccount;
        public string MarketText 
        {
            get { return _MarketText; }
            set
            {
                UpdateProperty(ref _MarketText, value);
            }
        }
        /// <summary>
        /// Shown until a symbol resolves to a known commodity.
        /// </summary>
        private string _MarketText = "SGE00";
        public YLGESSTradeWidgetViewModel(string instanceId) : base(instanceId)
        {
            InstanceId = instanceId;
            DisplayName = "Res_Trade";
            // Subscribing here creates the order, so InstanceId must already hold this widget's
            // id.
            Order.SymbolChanged += Order_SymbolChanged;
        }

        public override YLGESSGoldETFOrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new YLGESSGoldETFOrderViewModel(InstanceId);
                }
                return _Order;
            }
        }

        private void UpdateMarketText(string symbol)
        {
            CATSBizManager_CSharp.Commodity aCommodity = !string.IsNullOrEmpty(symbol) ? CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) : null;
            // An empty or unknown symbol leaves MarketText at its previous value rather than
            // clearing it.
            if (aCommodity != null)
            {
                MarketText = aCommodity.m_strExchange;
            }
        }

        private void Order_SymbolChanged(object sender, System.EventArgs e)
        {
            UpdateMarketText(Order.Symbol);
        }

        /// <summary>
        /// The market argument is ignored, so every market gets the same six entries.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            return new[]
            {
                     "0",
                    "LIMITFOK",
                    "LIMITFAK",
                    "R",
                    "V",
                    "U",
        };
        }

        public override YLGESSAccountComprehensiveInfoViewModel CurrentAccount
        {
            get
            {
                if (_CurrentAccount == null)
                {
                    _CurrentAccount = new YLGESSAccountComprehensiveInfoViewModel();
                }
                return _CurrentAccount;
            }
        }
    }
}
