/*
 * The option order-entry widget, which turns an open/close choice and the selected price type into
 * order fields. When the order's AcctType or Symbol changes, the widget rebuilds its open/close
 * choices and, while it keeps the "Res_OptionsTrading" display name, re-picks the checked choice.
 * Setting CheckedOpenCloseName then derives the buy-side and sell-side trade side codes. Selecting
 * the price type "OPA" backs up the order's auto-cancel settings and disables auto-cancel; leaving
 * it restores them. While auto-cancel is disabled, the handler for the order's
 * PrevSubmitOrderEvent clears IsAutoCancel again. The price types offered depend on the market
 * string.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        public OptionTradeWidgetViewModel()
        {
            // Resource key. Order_PropertyChanged compares against this exact value to decide
            // whether to re-pick the checked choice.
            DisplayName = "Res_OptionsTrading";
            // Starting choices before any account or symbol is known; CheckedOpenCloseName stays
            // empty until an AcctType or Symbol change picks one.
            OpenCloseNames = new List<string>()
            {
                _OpenCloseName_New,
                _OpenCloseName_Close
            };

            // Reading Order here creates the OptionOrderViewModel, so both order handlers attach
            // to the same instance the getter returns later.
            PropertyChanged += OptionTradeWidgetViewModel_PropertyChanged;
            Order.PropertyChanged += Order_PropertyChanged;
            Order.PrevSubmitOrderEvent += Order_PrevSubmitOrderEvent;
        }

        public IEnumerable<string> _OpenCloseNames;

        /// <summary>
        /// Open/close choices are identified by these resource keys, which also serve as the values
        /// compared in GetTradeSideWidthOpenClose.
        /// </summary>
        public static string _OpenCloseName_New
        {
            get
            {
                return "Res_OpenPosition";
            }
        }
        public static string _OpenCloseName_Close
        {
            get
            {
                return "Res_ClosePosition";
            }
        }
        public static string _OpenCloseName_CoveredNew
        {
            get
            {
                return "Res_SellCoverCallToOpenPosition";
            }
        }
        public static string _OpenCloseName_CoveredClose
        {
            get
            {
                return "Res_BuyCoverCallToClosePosition";
            }
        }
        public static string _OpenCloseName_Auto
        {
            get
            {
                return "Res_Automate";
            }
        }
        public static string _OpenCloseName_CloseToday
        {
            get
            {
                return "Res_Today";
            }
        }
        public IEnumerable<string> OpenCloseNames
        {
            get
            {
                return _OpenCloseNames;
            }
            set
            {
                if (_OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged("OpenCloseNames");
                }
            }
        }

        public string CheckedOpenCloseName
        {
            get
            {
                return _CheckedOpenCloseName;
            }
            set
            {
                if (this._CheckedOpenCloseName != value)
                {
                    this._CheckedOpenCloseName = value;
                    OnPropertyChanged("CheckedOpenCloseName");

                    // Both sides are recomputed on every change. For example, choosing
                    // _OpenCloseName_Close gives buy "FC" and sell "FD", and a name outside the
                    // mapping gives empty strings on both sides.
                    BuyTradeSideWithOpenClose = GetTradeSideWidthOpenClose(true, _CheckedOpenCloseName);
                    SellTradeSideWithOpenClose = GetTradeSideWidthOpenClose(false, this._CheckedOpenCloseName);
                }
            }
        }
        string _CheckedOpenCloseName = string.Empty;

        string _BuyTradeSideWithOpenClose;
        public string BuyTradeSideWithOpenClose
        {
            get
            {
                return _BuyTradeSideWithOpenClose;
            }
            set
            {
                if (_BuyTradeSideWithOpenClose != value)
                {
                    _BuyTradeSideWithOpenClose = value;
                    OnPropertyChanged("BuyTradeSideWithOpenClose");
                }
            }
        }

        string _SellTradeSideWithOpenClose;
        public string SellTradeSideWithOpenClose
        {
            get
            {
                return _SellTradeSideWithOpenClose;
            }
            set
            {
                if (_SellTradeSideWithOpenClose != value)
                {
                    _SellTradeSideWithOpenClose = value;
                    OnPropertyChanged("SellTradeSideWithOpenClose");
                }
            }
        }

        OptionOrderViewModel _Order;

        /// <summary>
        /// Creates the option order on first read and returns that instance afterwards, typed as
        /// the base OrderViewModel.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                if (_Order == null)
                {
                    _Order = new OptionOrderViewModel();
                }

                return _Order;
            }
        }

        private void Order_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AcctType" || e.PropertyName == "Symbol")
            {
                if (this.Order != null)
                {
                    // The current choice is captured before OpenCloseNames is replaced, so it can
                    // be kept if the new list still contains it.
                    var check = this.CheckedOpenCloseName;
                    List<string> list = new List<string>();
                    // Accounts accepted by either futures check get a list that starts with
                    // _OpenCloseName_Auto; all other accounts get only open and close. The
                    // commodity-type check runs only for a non-blank symbol, so a blank symbol
                    // gets the four-entry list.
                    if (WHelper.IsGWFutureAcct(Order.AcctType) || WHelper.IsZYA8FutureAcct(Order.AcctType))
                    {
                        // 根据品种屏蔽掉平今
                        if (!Order.Symbol.IsNullOrEmptyOrWhiteSpace() 
                            && WHelper.GetCommodityType(Order.Symbol) == "08")
                        {
                            list = new List<string>() {
                                        _OpenCloseName_Auto,
                                        _OpenCloseName_New,
                                        _OpenCloseName_Close,
                                    };
                        }
                        else
                        {
                            list = new List<string>() {
                                        _OpenCloseName_Auto,
                                        _OpenCloseName_New,
                                        _OpenCloseName_Close,
                                        _OpenCloseName_CloseToday
                                    };
                        }
                    }
                    else
                    {
                        list = new List<string>() {
                                        _OpenCloseName_New,
                                        _OpenCloseName_Close
                                    };
                    }
                    this.OpenCloseNames = list;
                    // Only a widget whose DisplayName is still "Res_OptionsTrading" re-picks its
                    // choice. Any other display name gets the new list but keeps
                    // CheckedOpenCloseName as it was. Example: with "Res_Today" checked on a
                    // futures account, switching to a non-futures account yields open and close
                    // only, so the choice falls back to "Res_OpenPosition".
                    if (DisplayName == "Res_OptionsTrading")
                    {
                        // 动态设置
                        if (!string.IsNullOrEmpty(check)
                            && list.Contains(check))
                        {
                            CheckedOpenCloseName = check;
                        }
                        else if (list.Count > 0)
                        {
                            CheckedOpenCloseName = list[0];
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Maps a choice and a side to a trade side code. The two covered choices each have a code
        /// for one side only and return an empty string for the other. Unknown or empty names also
        /// return an empty string.
        /// </summary>
        string GetTradeSideWidthOpenClose(bool isBuy, string openCloseName)
        {
            if (openCloseName == _OpenCloseName_New)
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
            else if (openCloseName == _OpenCloseName_CoveredNew)
            {
                if (isBuy)
                {
                    return string.Empty;
                }
                else
                {
                    return "OA";
                }
            }
            else if (openCloseName == _OpenCloseName_CoveredClose)
            {
                if (isBuy)
                {
                    return "OB";
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (openCloseName == _OpenCloseName_Auto)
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
        bool _CanAutoCancel = true;
        public bool CanAutoCancel
        {
            get
            {
                return _CanAutoCancel;
            }
            set
            {
                if(_CanAutoCancel != value)
                {
                    _CanAutoCancel = value;
                    OnPropertyChanged(nameof(CanAutoCancel));
                }
            }
        }

        void OptionTradeWidgetViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedPriceType")
            {
                // Price types that take no price value reset PriceValue to NaN.
                if (!BaseOrderViewModel.IsNeedPriceValue(SelectedPriceType))
                {
                    Order.PriceValue = double.NaN;
                }

                // While "OPA" is selected, CanAutoCancel stays false, which also makes
                // Order_PrevSubmitOrderEvent force IsAutoCancel off.
                if(SelectedPriceType == "OPA")
                {
                    CanAutoCancel = false;

                    // The backup is taken on every switch to OPA. It is restored only when
                    // leaving OPA for another price type.
                    BackupIsAutoCancel = Order.IsAutoCancel;
                    BackupAutoCancelSec = Order.AutoCancelSec;
                }
                else if (!CanAutoCancel)
                {
                    CanAutoCancel = true;

                    Order.IsAutoCancel = BackupIsAutoCancel;
                    Order.AutoCancelSec = BackupAutoCancelSec;
                }
            }
        }

        /// <summary>
        /// Price type codes offered per market string: "SZ" gives seven, "SH" gives five, and each
        /// futures exchange listed gives only "0". Any other market, including null, gives an empty
        /// list.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            if (market == "SZ")
            {
                return new List<string>()
                {
                    "0",
                    "OPA",
                    "Q",
                    "S",
                    "T",
                    "U",
                    "V"
                };
            }
            else if (market == "SH")
            {
                return new List<string>()
                {
                    "0",
                    "OPA",
                    "OPB",
                    "OPC",
                    "OPD",
                };
            }
            else if (market == "CFFEX")
            {
                return new List<string>()
                {
                    "0",
                };
            }
            else if (market == "DCE")
            {
                return new List<string>()
                {
                    "0",
                };
            }
            else if (market == "SHFE")
            {
                return new List<string>()
                {
                    "0",
                };
            }
            else if (market == "CZCE")
            {
                return new List<string>()
                {
                    "0",
                };
            }
            else if (market == "INE")
            {
                return new List<string>()
                {
                    "0",
                };
            }
            else if (market == "GFEX")
            {
                return new List<string>()
                {
                     "0",
                };
            }

            return new List<string>();
        }

        /// <summary>
        /// Supplies the option-specific frequent count view model to the base widget.
        /// </summary>
        protected override FrequentCountViewModel CreateFrequentCountVM()
        {
            return new OptionFrequentCountViewModel();
        }

        /// <summary>
        /// Values the backups hold until the first switch to "OPA" overwrites them.
        /// </summary>
        double _BackupAutoCancelSec = 3;
        public double BackupAutoCancelSec
        {
            get
            {
                return _BackupAutoCancelSec;
            }
            set
            {
                if (_BackupAutoCancelSec != value)
                {
                    _BackupAutoCancelSec = value;

                    OnPropertyChanged(nameof(BackupAutoCancelSec));
                }
            }
        }

        bool _BackupIsAutoCancel = false;
        public bool BackupIsAutoCancel
        {
            get
            {
                return _BackupIsAutoCancel;
            }
            set
            {
                if (_BackupIsAutoCancel != value)
                {
                    _BackupIsAutoCancel = value;

                    OnPropertyChanged(nameof(BackupIsAutoCancel));
                }
            }
        }

        private void Order_PrevSubmitOrderEvent(object sender, EventArgs e)
        {
            // Handles the order's PrevSubmitOrderEvent. While auto-cancel is disabled, it
            // overrides any IsAutoCancel value set since the switch to "OPA".
            if(CanAutoCancel == false)
            {
                Order.IsAutoCancel = false;
            }
        }
    }
}
