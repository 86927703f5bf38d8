/*
 * Extends the multi-account equal-trade widget for options. An open/close selection becomes a
 * trade-side code for buy and one for sell. Selecting price type "OPA" turns auto-cancel off after
 * saving the order's auto-cancel flag and seconds, and choosing another price type puts them back.
 * The order's pre-submit hook keeps auto-cancel off while it is disabled, and the quick quantities
 * are the option ones from OptionFrequentCountViewModel.
 */
using System;
using System.Collections.Generic;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionMultiAccountEqualTradeWidgetViewModel : MultiAccountEqualTradeWidgetViewModel
    {
        /// <summary>
        /// Evaluated on each access from the resources, so name matching uses whatever text the
        /// resources return at that moment.
        /// </summary>
        public static string _OpenCloseName_New => Res.Res_OpenPosition;
        public static string _OpenCloseName_Close => Res.Res_ClosePosition;

        /// <summary>
        /// Public field behind OpenCloseNames; setting it directly bypasses the change
        /// notification.
        /// </summary>
        public IEnumerable<string> _OpenCloseNames;

        public IEnumerable<string> OpenCloseNames { get => _OpenCloseNames; 
            set {
                if (_OpenCloseNames != value)
                {
                    _OpenCloseNames = value;
                    OnPropertyChanged(nameof(OpenCloseNames));
                }
            }
        }

        private string _CheckedOpenCloseName = string.Empty;
        private string _BuyTradeSideWithOpenClose;
        private string _SellTradeSideWithOpenClose;
        /// <summary>
        /// Initially true, so no backup or restore happens until "OPA" has been selected at least
        /// once.
        /// </summary>
        private bool _CanAutoCancel = true;
        private bool _BackupIsAutoCancel;
        /// <summary>
        /// Starts at 3 seconds and is replaced by the order's value on each switch to "OPA".
        /// </summary>
        private double _BackupAutoCancelSec = 3;

        public string BuyTradeSideWithOpenClose { get => _BuyTradeSideWithOpenClose; 
            set
            {
                if (_BuyTradeSideWithOpenClose!=value)
                {
                    _BuyTradeSideWithOpenClose = value;
                    OnPropertyChanged(nameof(BuyTradeSideWithOpenClose));
                }
            }
        }
        
        public string SellTradeSideWithOpenClose { get => _SellTradeSideWithOpenClose;
            set
            {
                if (_SellTradeSideWithOpenClose != value)
                {
                    _SellTradeSideWithOpenClose = value;
                    OnPropertyChanged(nameof(SellTradeSideWithOpenClose));
                }
            }
        }

        public string CheckedOpenCloseName
        {
            get => _CheckedOpenCloseName; set
            {
                if (_CheckedOpenCloseName != value)
                {
                    _CheckedOpenCloseName = value;
                    OnPropertyChanged(nameof(CheckedOpenCloseName));

                    // Changing the checked name always rewrites both side codes. A name matching
                    // neither option leaves both empty.
                    BuyTradeSideWithOpenClose = GetTradeSideWidthOpenClose(true, _CheckedOpenCloseName);
                    SellTradeSideWithOpenClose = GetTradeSideWidthOpenClose(false, _CheckedOpenCloseName);
                }
            }
        }

        public bool CanAutoCancel
        {
            get => _CanAutoCancel; set
            {
                if (_CanAutoCancel != value)
                {
                    _CanAutoCancel = value;
                    OnPropertyChanged(nameof(CanAutoCancel));
                }
            }
        }

        public bool BackupIsAutoCancel
        {
            get => _BackupIsAutoCancel;
            set
            {
                if (_BackupIsAutoCancel != value)
                {
                    _BackupIsAutoCancel = value;
                    OnPropertyChanged(nameof(BackupIsAutoCancel));
                }
            }
        }
        public double BackupAutoCancelSec
        {
            get => _BackupAutoCancelSec;
            set
            {
                if (_BackupAutoCancelSec != value)
                {
                    _BackupAutoCancelSec = value;
                    OnPropertyChanged(nameof(BackupAutoCancelSec));
                }
            }
        }
        /// <summary>
        /// Fills the open/close names and subscribes to this object's PropertyChanged and the
        /// order's pre-submit event.
        /// </summary>
        public OptionMultiAccountEqualTradeWidgetViewModel()
        {
            OpenCloseNames = new List<string> { _OpenCloseName_New, _OpenCloseName_Close };
            PropertyChanged += OptionTradeMultiAccountWidgetViewModel_PropertyChanged;
            Order.PrevSubmitOrderEvent += Order_PrevSubmitOrderEvent;
        }

        /// <summary>
        /// Ensures an order submitted while auto-cancel is disabled goes out with IsAutoCancel
        /// false.
        /// </summary>
        private void Order_PrevSubmitOrderEvent(object sender, EventArgs e)
        {
            if (!CanAutoCancel)
            {
                Order.IsAutoCancel = false;
            }
        }

        /// <summary>
        /// Only a change of SelectedPriceType is handled.
        /// </summary>
        private void OptionTradeMultiAccountWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedPriceType))
            {
                // Price types that take no price value get PriceValue set to NaN.
                if (!BaseOrderViewModel.IsNeedPriceValue(SelectedPriceType))
                {
                    Order.PriceValue = double.NaN;
                }
                // On "OPA", auto-cancel is disabled and the order's settings are saved. The
                // restore branch needs CanAutoCancel false, which only this branch sets, so it
                // always restores the latest saved pair.
                if (SelectedPriceType == "OPA")
                {
                    CanAutoCancel = false;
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
        /// "FA" is open-buy, "FB" open-sell, "FC" close-buy and "FD" close-sell. Unmatched names
        /// give an empty string.
        /// </summary>
        private string GetTradeSideWidthOpenClose(bool isBuy, string openCloseName)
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
            if (openCloseName == _OpenCloseName_Close)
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

            return string.Empty;
        }
        /// <summary>
        /// The base widget gets option quick quantities through this factory.
        /// </summary>
        protected override FrequentCountViewModel CreateFrequentCountVM()
        {
            return new OptionFrequentCountViewModel();
        }
    }
}
