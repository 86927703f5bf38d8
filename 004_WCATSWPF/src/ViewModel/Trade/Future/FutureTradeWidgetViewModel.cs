/*
 * Holds the state of a futures and options trading widget. The user picks an open/close mode and a
 * hedge flag, and every change of mode recomputes the buy and sell trade-side codes from a fixed
 * table. The widget also provides a futures order view model, a fixed price-type list and a
 * futures frequent-count view model, and it passes the chosen hedge flag as the order parameter.
 */
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel.Trade.Future
{
    /// <summary>
    /// 期货，期权交易窗口
    /// </summary>
    public class FutureTradeWidgetViewModel: StockTradeWidgetViewModel
    {
        public FutureTradeWidgetViewModel()
        {
            //  限价
            DisplayName = "Res_LimitPrice";
            // The value differs from the initial empty string, so the setter runs and sets the buy
            // side to FO and the sell side to FP.
            CheckedOpenCloseName = _OpenCloseName_Auto;
            OpenCloseNames = new List<string> { _OpenCloseName_Auto, _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday };
            // The three hedge codes are offered in this order, and the first one, "1", is selected
            // by default.
            HedgeFlags = new List<string> { "1", "2", "3" };
            CheckedHedgeFlag = HedgeFlags.ToList()[0];
            CheckedOpenCloseName = _OpenCloseName_Auto;
        }

        /// <summary>
        /// 自动
        /// </summary>
        public static string _OpenCloseName_Auto => "Res_Automate";

        /// <summary>
        /// 开
        /// </summary>
        public static string _OpenCloseName_New => "Res_NewPosition";

        /// <summary>
        /// 平
        /// </summary>
        public static string _OpenCloseName_Close => "Res_ClosePosition";

        /// <summary>
        /// 平今
        /// </summary>
        public static string _OpenCloseName_CloseToday => "Res_Today";

        /// <summary>
        /// Holds the open/close resource keys offered to the user. GetTradeSideWidthOpenClose
        /// compares the selection against the four keys by string value, so a list entry outside
        /// those four yields no trade side.
        /// </summary>
        public IEnumerable<string> _OpenCloseNames;
        /// <summary>
        /// 自动/开仓/平仓
        /// </summary>
        public IEnumerable<string> OpenCloseNames
        {
            get { return _OpenCloseNames; }
            set
            {
                if (_OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged("OpenCloseNames");
                }
            }
        }

        public IEnumerable<string> _HedgeFlags;
        /// <summary>
        /// 投机/套保/套利
        /// </summary>
        public IEnumerable<string> HedgeFlags
        {
            get { return _HedgeFlags; }
            set
            {
                if (_HedgeFlags != value)
                {
                    _HedgeFlags = value;
                    OnPropertyChanged("HedgeFlags");
                }
            }
        }

        private FutureOrderViewModel _Order;
        /// <summary>
        /// Created on first access and exposed as the base OrderViewModel, so every caller of Order
        /// shares this one FutureOrderViewModel.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new FutureOrderViewModel();
                }
                return _Order;
            }
        }

        private string _CheckedOpenCloseName = string.Empty;
        /// <summary>
        /// 当前选中的开平仓项
        /// </summary>
        public string CheckedOpenCloseName
        {
            get { return _CheckedOpenCloseName; }
            set
            {
                // Only a real change recomputes both trade sides, which keeps the two trade-side
                // properties in step with the selection. An unrecognised name sets both of them to
                // an empty string.
                if (_CheckedOpenCloseName != value)
                {
                    _CheckedOpenCloseName = value;
                    OnPropertyChanged("CheckedOpenCloseName");
                    BuyTradeSideWithOpenClose = GetTradeSideWidthOpenClose(true, _CheckedOpenCloseName);
                    SellTradeSideWithOpenClose = GetTradeSideWidthOpenClose(false, _CheckedOpenCloseName);
                }
            }
        }

        /// <summary>
        /// 当前选中的投机套保
        /// </summary>
        private string _CheckedHedgeFlag = string.Empty;
        public string CheckedHedgeFlag
        {
            get { return _CheckedHedgeFlag; }
            set
            {
                if (_CheckedHedgeFlag != value)
                {
                    _CheckedHedgeFlag = value;
                    OnPropertyChanged("CheckedHedgeFlag");
                }
            }
        }

        /// <summary>
        /// The market argument is not used; every market gets the same five price-type codes in
        /// this order.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            return new List<string> { "0", "4",
                "1", "AL",
                "PL" };
        }

        /// <summary>
        /// 当前买入对应的交易方向（根据当前开平仓）
        /// </summary>
        private string _BuyTradeSideWithOpenClose;
        public string BuyTradeSideWithOpenClose
        {
            get { return _BuyTradeSideWithOpenClose; }
            set
            {
                if (_BuyTradeSideWithOpenClose != value)
                {
                    _BuyTradeSideWithOpenClose = value;
                    OnPropertyChanged("BuyTradeSideWithOpenClose");
                }
            }
        }

        /// <summary>
        /// 当前卖出对应的交易方向（根据当前开平仓）
        /// </summary>
        private string _SellTradeSideWithOpenClose;
        public string SellTradeSideWithOpenClose
        {
            get { return _SellTradeSideWithOpenClose; }
            set
            {
                if (_SellTradeSideWithOpenClose != value)
                {
                    _SellTradeSideWithOpenClose = value;
                    OnPropertyChanged("SellTradeSideWithOpenClose");
                }
            }
        }

        /// <summary>
        /// 将开平仓编号 和 买卖标志 转换为tradeside
        /// </summary>
        /// <param name="isBuy"></param>
        /// <param name="openCloseName"></param>
        /// <returns></returns>
        private string GetTradeSideWidthOpenClose(bool isBuy, string openCloseName)
        {
            // Looks the pair up in a fixed table: Auto gives FO/FP, New gives FA/FB, Close gives
            // FC/FD and Close Today gives FG/FH for buy/sell. For example, Close Today with a sell
            // gives FH. Any other name falls through to an empty string, which ClosePosition
            // treats as nothing to submit.
            if (openCloseName == _OpenCloseName_Auto)
            {
                if (isBuy)
                {
                    return "FO";
                }
                else
                {
                    return "FP";
                }
            }
            else if (openCloseName == _OpenCloseName_New)
            {
                if (isBuy)
                {
                    return "FA";
                }
                else
                {
                    return "FB";
                }
            }
            else if (openCloseName == _OpenCloseName_Close)
            {
                if (isBuy)
                {
                    return "FC";
                }
                else
                {
                    return "FD";
                }
            }
            else if (openCloseName == _OpenCloseName_CloseToday)
            {
                if (isBuy)
                {
                    return "FG";
                }
                else
                {
                    return "FH";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Supplies the futures variant of the frequent-count view model to the base widget.
        /// </summary>
        protected override FrequentCountViewModel CreateFrequentCountVM()
        {
            return new FutureFrequentCountViewModel();
        }

        /// <summary>
        /// 投机套保转换
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected override string GetOrderParam(OrderViewModel order)
        {
            // The order argument is not used; the currently selected hedge flag is returned as the
            // order parameter.
            return CheckedHedgeFlag;
        }
    }
}
