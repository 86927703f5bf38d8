/*
 * Configures the overseas-futures trade widget with fixed hedge flags and price types. Its order
 * view model is created lazily as FutureOverseaOrderViewModel, whose Submit enforces the exchange
 * check. Order parameters are built from the chosen hedge flag, plus a suffix when the T+0 test
 * option is on.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;


namespace WCATSWPF.ViewModel.Trade.Future
{
    public class FutureOverseaTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        public IEnumerable<string> _HedgeFlags;
        public IEnumerable<string> HedgeFlags
        {
            get { return _HedgeFlags; }
            set
            {
                if (this._HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged("HedgeFlags");
                }
            }
        }

        /// <summary>
        /// Ignores market: every market gets the same five price type codes, in this order.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            var priceTypes = new List<string>() { "0", "LP", "1", "AL", "PL" };

            return priceTypes;
        }

        private FutureOverseaOrderViewModel _Order;
        public override OrderViewModel Order
        {
            get
            {
                // Created on the first get, so Order always returns the same
                // FutureOverseaOrderViewModel.
                if (this._Order == null)
                {
                    this._Order = new FutureOverseaOrderViewModel(); ;
                }
                return this._Order;
            }
        }

        private string _CheckedHedgeFlag = string.Empty;
        public string CheckedHedgeFlag
        {
            get
            {
                return this._CheckedHedgeFlag;
            }
            set
            {
                if (this._CheckedHedgeFlag != value)
                {
                    this._CheckedHedgeFlag = value;
                    base.OnPropertyChanged("CheckedHedgeFlag");
                }
            }
        }

        /// <summary>
        /// 测试平台T+0选择
        /// </summary>
        private bool _TDayTradeIsValid;

        /// <summary>
        /// Read only by GetOrderParam, which decides from it whether the order parameter carries
        /// the addOneIsValid suffix.
        /// </summary>
        public bool TDayTradeIsValid
        {
            get
            {
                return this._TDayTradeIsValid;
            }
            set
            {
                if (this._TDayTradeIsValid != value)
                {
                    this._TDayTradeIsValid = value;
                    base.OnPropertyChanged("TDayTradeIsValid");
                }
            }
        }

        /// <summary>
        /// Fixed codes that do not depend on any open/close setting.
        /// </summary>
        public string BuyTradeSideWithOpenClose
        {
            get { return "1"; }
        }
        public string SellTradeSideWithOpenClose
        {
            get { return "2"; }
        }

        public FutureOverseaTradeWidgetViewModel()
        {
            DisplayName = "Res_LimitPrice";
            // Only "1" and "3" are offered; the constructor checks the first, so CheckedHedgeFlag
            // starts as "1".
            HedgeFlags = new List<string>() { "1", "3" };
            this.CheckedHedgeFlag = HedgeFlags.ToList()[0];
        }

        protected override FrequentCountViewModel CreateFrequentCountVM()
        {
            return new FutureFrequentCountViewModel();
        }

        /// <summary>
        /// The parameter is the hedge flag itself, with a suffix when TDayTradeIsValid is set: flag
        /// "1" gives "1;addOneIsValid=N", and otherwise just "1".
        /// </summary>
        protected override string GetOrderParam(OrderViewModel order)
        {
            if (TDayTradeIsValid)
            {
                return this.CheckedHedgeFlag + ";addOneIsValid=N";
            }
            else
            {
                return this.CheckedHedgeFlag;
            }
        }
    }
}
