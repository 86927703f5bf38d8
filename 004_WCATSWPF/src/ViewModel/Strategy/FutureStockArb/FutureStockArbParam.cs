/*
 * Holds one set of order settings as bindable properties, so a WPF view can bind to them and be
 * told of each change. Every setter stores the value and raises OnPropertyChanged only when it
 * differs from the current one, so assigning the same value raises nothing. Symbol and account
 * changes also raise their own events, SymbolChanged and AccountChanged, so other code can react
 * beyond a binding refresh.
 */
using System;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbParam : BindableBase
    {
        private int _UseforType;
        public int UseforType
        {
            get { return _UseforType; }
            set
            {
                // The int comparison here and the string comparisons below compare by value, so
                // re-entering the same number or the same text does not notify bindings again.
                if (_UseforType != value)
                {
                    _UseforType = value;
                    OnPropertyChanged("UseforType");
                }
            }
        }


        private string _Account;
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        private string _AcctType;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        public event EventHandler SymbolChanged;
        private string _Symbol;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                    // Raised after PropertyChanged, so bindings already show the new symbol when
                    // handlers run. It fires only on a real change. Setting the same symbol again
                    // does not re-trigger listeners.
                    if (SymbolChanged != null)
                        SymbolChanged(this, new EventArgs());
                }
            }
        }

        private string _TradeSide;
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        private string _PriceType;
        public string PriceType
        {
            get { return _PriceType; }
            set
            {
                if (_PriceType != value)
                {
                    _PriceType = value;
                    OnPropertyChanged("PriceType");
                }
            }
        }

        private string _PriceTypeBD;
        public string PriceTypeBD
        {
            get { return _PriceTypeBD; }
            set
            {
                if (_PriceTypeBD != value)
                {
                    _PriceTypeBD = value;
                    OnPropertyChanged("PriceTypeBD");
                }
            }
        }

        private int _PriceOffsetTicks;
        public int PriceOffsetTicks
        {
            get { return _PriceOffsetTicks; }
            set
            {
                if (_PriceOffsetTicks != value)
                {
                    _PriceOffsetTicks = value;
                    OnPropertyChanged("PriceOffsetTicks");
                }
            }
        }

        private int _ReplacePriceOffsetTicks;
        public int ReplacePriceOffsetTicks
        {
            get { return _ReplacePriceOffsetTicks; }
            set
            {
                if (_ReplacePriceOffsetTicks != value)
                {
                    _ReplacePriceOffsetTicks = value;
                    OnPropertyChanged("ReplacePriceOffsetTicks");
                }
            }
        }

        /// <summary>
        /// Starts at 5 rather than zero. The setter accepts any int without a range check.
        /// </summary>
        private int _AutoCancelSec = 5;
        public int AutoCancelSec
        {
            get { return _AutoCancelSec; }
            set
            {
                if (_AutoCancelSec != value)
                {
                    _AutoCancelSec = value;
                    OnPropertyChanged("AutoCancelSec");
                }
            }
        }


        /// <summary>
        /// Starts at 3. The setter does not clamp it to MaxReplaceNum, so values above 5 or below
        /// zero are stored as given.
        /// </summary>
        private int _NumReplace = 3;
        public int NumReplace
        {
            get { return _NumReplace; }
            set
            {
                if (_NumReplace != value)
                {
                    _NumReplace = value;
                    OnPropertyChanged("NumReplace");
                }
            }
        }

        /// <summary>
        /// A compile-time constant exposed through a read-only property, so it never changes and
        /// never raises PropertyChanged.
        /// </summary>
        private const int _MaxReplaceNum = 5;
        public int MaxReplaceNum { get { return _MaxReplaceNum; } }

        public event EventHandler AccountChanged;
        /// <summary>
        /// Sets both values together and raises AccountChanged once, only if either differs. For
        /// example, a new account with the same type raises PropertyChanged for Account only, then
        /// AccountChanged once. Assigning Account or AcctType directly never raises AccountChanged,
        /// so callers that need listeners notified must go through this method.
        /// </summary>
        public void SetAccount(string account, string acctType)
        {
            if (Account != account || AcctType != acctType)
            {
                Account = account;
                AcctType = acctType;
                if (AccountChanged != null)
                    AccountChanged(this, new EventArgs());
            }
        }
    }
}
