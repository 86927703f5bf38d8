/*
 * Amount-based buy widget. The constructor marks its order as a money amount, the widget offers a
 * single price-type code in the SZ, SH and HKZ markets, and it holds a credit target view model
 * fetched from CreditRqSaleBalanceBuyTargetViewModel.getInstance.
 */
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 基于金额的交易组件
    /// </summary>
    class RqSaleBalanceBuyStockMoneyBuyTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        // 可融买标的或可买金额
        private CreditRqSaleBalanceBuyTargetViewModel _RqSaleBalanceBuyTargetViewModel;
        public CreditRqSaleBalanceBuyTargetViewModel RqSaleBalanceBuyTargetViewModel
        {
            get
            {
                return _RqSaleBalanceBuyTargetViewModel;
            }
            set
            {
                if (_RqSaleBalanceBuyTargetViewModel != value)
                {
                    _RqSaleBalanceBuyTargetViewModel = value;
                    OnPropertyChanged("RqSaleBalanceBuyTargetViewModel");
                }
            }
        }

        public RqSaleBalanceBuyStockMoneyBuyTradeWidgetViewModel()
        {
            DisplayName = "Res_Amount";
            Order.IsMoneyAmount = true;
        }

        /// <summary>
        /// Picks by the widget's Market property. Every listed market gets the same single code
        /// "0", and any other market gets null.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> _Items;
            if (Market == "SZ")
            {
                _Items = new List<string>() { "0" };

            }
            else if (Market == "SH")
            {
                _Items = new List<string>() { "0" };
            }
            else if (Market == "HKZ")
            {
                _Items = new List<string>() { "0" };
            }
            else
            {
                _Items = null;
            }


            return _Items;
        }

        public void initRqSaleBalanceBuyTargetViewModel()
        {
            // Assigns the backing field directly, so no change notification is raised for
            // RqSaleBalanceBuyTargetViewModel.
            _RqSaleBalanceBuyTargetViewModel = CreditRqSaleBalanceBuyTargetViewModel.getInstance(AccountComprehensiveInfo, Order);
        }
    }
}
