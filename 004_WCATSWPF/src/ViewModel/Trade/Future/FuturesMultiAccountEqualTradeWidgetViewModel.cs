/*
 * Futures variant of the multi-account equal trade widget. It exposes hedge flag codes and
 * resource-keyed open/close choices, and it keeps a buy and a sell trade side code that are
 * recomputed from the selected open/close key each time it changes. IncludeExchanges yields an
 * empty string when any account in the account list copy has an overseas futures type, and a fixed
 * exchange list otherwise. Price types and the frequency counter are futures-specific.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Future
{
    public class FuturesMultiAccountEqualTradeWidgetViewModel : MultiAccountEqualTradeWidgetViewModel
    {
        public IEnumerable<string> _HedgeFlags;
        /// <summary>
        /// Receives three hedge flag codes in the constructor; the first is checked by default.
        /// </summary>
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
        /// 自动开平
        /// </summary>
        public static string _OpenCloseName_Auto
        {
            // The open/close names are resource keys, and GetTradeSideWidthOpenClose compares the
            // selected value with these exact strings.
            get { return "Res_Automate"; }
        }
        /// <summary>
        /// 开
        /// </summary>
        public static string _OpenCloseName_New
        {
            get { return "Res_NewPosition"; }
        }
        /// <summary>
        /// 平仓
        /// </summary>
        public static string _OpenCloseName_Close
        {
            get { return    "Res_ClosePosition"; }
        }
        /// <summary>
        /// 平今
        /// </summary>
        public static string _OpenCloseName_CloseToday
        {
            get { return "Res_Today"; }
        }

        public IEnumerable<string> _OpenCloseNames;
        public IEnumerable<string> OpenCloseNames
        {
            get { return _OpenCloseNames; }
            set
            {
                if (this._OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged("OpenCloseNames");
                }
            }
        }

        private string _CheckedOpenCloseName = string.Empty;
        /// <summary>
        /// 选中的开平标识
        /// </summary>
        public string CheckedOpenCloseName
        {
            get
            {
                return this._CheckedOpenCloseName;
            }
            set
            {
                if (this._CheckedOpenCloseName != value)
                {
                    this._CheckedOpenCloseName = value;
                    this.OnPropertyChanged("CheckedOpenCloseName");
                    // Recomputing both codes on every change keeps them in step with the
                    // selection; for example, the today key sets "FG" for buy and "FH" for sell.
                    this.BuyTradeSideWithOpenClose = GetTradeSideWidthOpenClose(true, this._CheckedOpenCloseName);
                    this.SellTradeSideWithOpenClose = GetTradeSideWidthOpenClose(false, this._CheckedOpenCloseName);
                }
            }
        }

        private string _CheckedHedgeFlag = string.Empty;
        /// <summary>
        /// 选中的投保标识
        /// </summary>
        public string CheckedHedgeFlag
        {
            get { return this._CheckedHedgeFlag; }
            set
            {
                if (this._CheckedHedgeFlag != value)
                {
                    this._CheckedHedgeFlag = value;
                    this.OnPropertyChanged("CheckedHedgeFlag");
                }
            }
        }

        private string _BuyTradeSideWithOpenClose;
        /// <summary>
        /// Tracks CheckedOpenCloseName and is empty for an open/close choice the mapping does not
        /// recognise.
        /// </summary>
        public string BuyTradeSideWithOpenClose
        {
            get { return _BuyTradeSideWithOpenClose; }
            set
            {
                if (this._BuyTradeSideWithOpenClose != value)
                {
                    this._BuyTradeSideWithOpenClose = value;
                    this.OnPropertyChanged("BuyTradeSideWithOpenClose");
                }
            }
        }

        private string _SellTradeSideWithOpenClose ;
        public string SellTradeSideWithOpenClose
        {
            get { return _SellTradeSideWithOpenClose; }
            set
            {
                if (this._SellTradeSideWithOpenClose != value)
                {
                    this._SellTradeSideWithOpenClose = value;
                    this.OnPropertyChanged("SellTradeSideWithOpenClose");
                }
            }
        }

        public string IncludeExchanges
        {
            get
            {
                // The account list copy is searched on each read, so the result reflects the
                // accounts at that moment.
                ModelAccount account = CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => WHelper.IsOverseaFutureAcct(x.AcctType)); ;
                if (account != null)
                {
                    // Any overseas futures account present makes the result an empty string;
                    // otherwise the fixed comma-separated exchange list is returned.
                    return string.Empty;
                }
                return "CFFEX,DCE,SHFE,CZCE,INE,GFEX";
            }
        }

        public FuturesMultiAccountEqualTradeWidgetViewModel()
        {
            // The field starts empty, so this assignment triggers the setter and sets the side
            // codes to "FO" and "FP".
            this.CheckedOpenCloseName = _OpenCloseName_Auto;
            this.OpenCloseNames = new List<string>() { _OpenCloseName_Auto, _OpenCloseName_New, _OpenCloseName_Close, _OpenCloseName_CloseToday };

            HedgeFlags = new List<string>()
            {
                 "1",
                 "2",
                 "3",
            };
            // Selects "1", the first of the three codes.
            this.CheckedHedgeFlag = HedgeFlags.ToList()[0];
            // The auto key is already the current value here, so this assignment has no effect.
            this.CheckedOpenCloseName = _OpenCloseName_Auto;
        }

        /// <summary>
        /// Returns a code for an open/close key and a side, buy first: auto gives FO/FP, new gives
        /// FA/FB, close gives FC/FD and today gives FG/FH. Any other value, including null or
        /// empty, returns an empty string.
        /// </summary>
        private string GetTradeSideWidthOpenClose(bool isBuy, string openCloseName)
        {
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

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            // Market is ignored, and every market gets these five codes in this order.
            var priceTypes = new List<string>() { "0", "PL", "AL", "LP", "SP" };

            return priceTypes;
        }

        protected override FrequentCountViewModel CreateFrequentCountVM()
        {
            // Supplies the futures-specific frequency counter instead of the base one.
            return new FutureFrequentCountViewModel();
        }
    }
}
