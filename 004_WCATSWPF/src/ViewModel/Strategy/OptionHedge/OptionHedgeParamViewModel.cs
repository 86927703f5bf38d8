/*
 * Holds the full parameter set of an option hedge strategy as text for binding. This includes
 * accounts, pause flag, underlying, hedge mode and target, a futures account for hedging,
 * volatility, cash delta and interval, buy and sell order settings, and start time. Every setter
 * compares by value and raises PropertyChanged with its own name only on a real change.
 * HedgeTypeDesc turns the hedge-type code into display text. CopyTo overwrites this instance from
 * another one through the setters, so only the properties that differ raise notifications.
 */
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeParamViewModel: BaseViewModel
    {

        /// <summary>
        /// Unlike the futures fields below, these and most other backing strings start as null.
        /// </summary>
        private string _AcctType;
        private string _Acct;

        /// <summary>
        /// A new instance starts with IsPause true.
        /// </summary>
        private bool _IsPause = true;
        private string _Underlying;

        private string _HedgeType;
        private string _HedgeOptionSpecified;

        private string _OptionUsedToHedge;

        /// <summary>
        /// The four futures fields start as an empty string instead of null. Assigning "" to them
        /// on a fresh instance raises nothing, while assigning "" to a null-initialized property
        /// such as Volatility does raise a change.
        /// </summary>
        private string _FutureAcctUsedToHedge = "";

        private string _FutureAcctType = "";

        private string _FutureAcct = "";

        private string _FutureHedgeFlag = "";

        private string _Volatility;


        private string _HedgeCashDelta;

        private string _HedgeIntervalTime;

        /// <summary>
        /// The buy and sell groups mirror each other field for field, and CopyTo copies both groups
        /// the same way.
        /// </summary>
        private string _BuyPriceType;
        private string _BuyTicks;
        private string _BuyAutoCancelTime;
        private string _BuyReplacePriceType;
        private string _BuyReplaceTicks;
        private string _BuyMaxReplaceCount;

        private string _SellPriceType;
        private string _SellTicks;
        private string _SellAutoCancelTime;
        private string _SellReplacePriceType;
        private string _SellReplaceTicks;
        private string _SellMaxReplaceCount;

        private string _StartTime;

        /// <summary>
        /// String properties here are stored exactly as given: nothing is trimmed, parsed or
        /// range-checked in this class.
        /// </summary>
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


        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        /// <summary>
        /// Bool counterpart of the string pattern; only a flip of the value raises IsPause.
        /// </summary>
        public bool IsPause
        {
            get { return _IsPause; }
            set
            {
                if (_IsPause != value)
                {
                    _IsPause = value;
                    OnPropertyChanged("IsPause");
                }
            }
        }
        public string Underlying
        {
            get { return _Underlying; }
            set
            {
                if (_Underlying != value)
                {
                    _Underlying = value;
                    OnPropertyChanged("Underlying");
                }
            }
        }

        /// <summary>
        /// Only "0" and "1" get a description in HedgeTypeDesc. Setting this raises a change for
        /// HedgeType alone, not for HedgeTypeDesc.
        /// </summary>
        public string HedgeType
        {
            get { return _HedgeType; }
            set
            {
                if (_HedgeType != value)
                {
                    _HedgeType = value;
                    OnPropertyChanged("HedgeType");
                }
            }
        }

        public string HedgeOptionSpecified
        {
            get { return _HedgeOptionSpecified; }
            set
            {
                if (_HedgeOptionSpecified != value)
                {
                    _HedgeOptionSpecified = value;
                    OnPropertyChanged("HedgeOptionSpecified");
                }
            }
        }

        /// <summary>
        /// Kept apart from HedgeOptionSpecified; CopyTo carries both.
        /// </summary>
        public string OptionUsedToHedge
        {
            get { return _OptionUsedToHedge; }
            set
            {
                if (_OptionUsedToHedge != value)
                {
                    _OptionUsedToHedge = value;
                    OnPropertyChanged("OptionUsedToHedge");
                }
            }
        }

        /// <summary>
        /// Starts as an empty string, together with FutureAcctType, FutureAcct and FutureHedgeFlag.
        /// </summary>
        public string FutureAcctUsedToHedge
        {
            get { return _FutureAcctUsedToHedge; }
            set
            {
                if (_FutureAcctUsedToHedge != value)
                {
                    _FutureAcctUsedToHedge = value;
                    OnPropertyChanged("FutureAcctUsedToHedge");
                }
            }
        }

        public string FutureAcctType
        {
            get { return _FutureAcctType; }
            set
            {
                if (_FutureAcctType != value)
                {
                    _FutureAcctType = value;
                    OnPropertyChanged("FutureAcctType");
                }
            }
        }

        public string FutureAcct
        {
            get { return _FutureAcct; }
            set
            {
                if (_FutureAcct != value)
                {
                    _FutureAcct = value;
                    OnPropertyChanged("FutureAcct");
                }
            }
        }

        public string FutureHedgeFlag
        {
            get { return _FutureHedgeFlag; }
            set
            {
                if (_FutureHedgeFlag != value)
                {
                    _FutureHedgeFlag = value;
                    OnPropertyChanged("FutureHedgeFlag");
                }
            }
        }

        /// <summary>
        /// Held as text like the other numeric-looking values, so any conversion happens wherever
        /// it is read.
        /// </summary>
        public string Volatility
        {
            get { return _Volatility; }
            set
            {
                if (_Volatility != value)
                {
                    _Volatility = value;
                    OnPropertyChanged("Volatility");
                }
            }
        }
 
        /// <summary>
        /// Like HedgeIntervalTime below, this is plain text with no unit or format enforced here.
        /// </summary>
        public string HedgeCashDelta
        {
            get { return _HedgeCashDelta; }
            set
            {
                if (_HedgeCashDelta != value)
                {
                    _HedgeCashDelta = value;
                    OnPropertyChanged("HedgeCashDelta");
                }
            }
        }
        public string HedgeIntervalTime
        {
            get { return _HedgeIntervalTime; }
            set
            {
                if (_HedgeIntervalTime != value)
                {
                    _HedgeIntervalTime = value;
                    OnPropertyChanged("HedgeIntervalTime");
                }
            }
        }

        /// <summary>
        /// Buy order settings: price type, ticks, auto-cancel time, replace price type, replace
        /// ticks and maximum replace count, each raising its own change.
        /// </summary>
        public string BuyPriceType
        {
            get { return _BuyPriceType; }
            set
            {
                if (_BuyPriceType != value)
                {
                    _BuyPriceType = value;
                    OnPropertyChanged("BuyPriceType");
                }
            }
        }
        public string BuyTicks
        {
            get { return _BuyTicks; }
            set
            {
                if (_BuyTicks != value)
                {
                    _BuyTicks = value;
                    OnPropertyChanged("BuyTicks");
                }
            }
        }
        public string BuyAutoCancelTime
        {
            get { return _BuyAutoCancelTime; }
            set
            {
                if (_BuyAutoCancelTime != value)
                {
                    _BuyAutoCancelTime = value;
                    OnPropertyChanged("BuyAutoCancelTime");
                }
            }
        }
        public string BuyReplacePriceType
        {
            get { return _BuyReplacePriceType;  }
            set
            {
                if (_BuyReplacePriceType != value)
                {
                    _BuyReplacePriceType = value;
                    OnPropertyChanged("BuyReplacePriceType");
                }
            }
        }
        public string BuyReplaceTicks
        {
            get { return _BuyReplaceTicks;  }
            set
            {
                if (_BuyReplaceTicks != value)
                {
                    _BuyReplaceTicks = value;
                    OnPropertyChanged("BuyReplaceTicks");
                }
            }
        }
        public string BuyMaxReplaceCount
        {
            get { return _BuyMaxReplaceCount; }
            set
            {
                if (_BuyMaxReplaceCount != value)
                {
                    _BuyMaxReplaceCount = value;
                    OnPropertyChanged("BuyMaxReplaceCount");
                }
            }
        }

        /// <summary>
        /// Sell order settings, the same six as the buy side.
        /// </summary>
        public string SellPriceType
        {
            get { return _SellPriceType; }
            set
            {
                if (_SellPriceType != value)
                {
                    _SellPriceType = value;
                    OnPropertyChanged("SellPriceType");
                }
            }
        }
        public string SellTicks
        {
            get { return _SellTicks; }
            set
            {
                if (_SellTicks != value)
                {
                    _SellTicks = value;
                    OnPropertyChanged("SellTicks");
                }
            }
        }
        public string SellAutoCancelTime
        {
            get { return _SellAutoCancelTime; }
            set
            {
                if (_SellAutoCancelTime != value)
                {
                    _SellAutoCancelTime = value;
                    OnPropertyChanged("SellAutoCancelTime");
                }
            }
        }
        public string SellReplacePriceType
        {
            get { return _SellReplacePriceType; }
            set
            {
                if (_SellReplacePriceType != value)
                {
                    _SellReplacePriceType = value;
                    OnPropertyChanged("SellReplacePriceType");
                }
            }
        }
        public string SellReplaceTicks
        {
            get { return _SellReplaceTicks; }
            set
            {
                if (_SellReplaceTicks != value)
                {
                    _SellReplaceTicks = value;
                    OnPropertyChanged("SellReplaceTicks");
                }
            }
        }
        public string SellMaxReplaceCount
        {
            get { return _SellMaxReplaceCount; }
            set
            {
                if (_SellMaxReplaceCount != value)
                {
                    _SellMaxReplaceCount = value;
                    OnPropertyChanged("SellMaxReplaceCount");
                }
            }
        }

        /// <summary>
        /// Stored unparsed; a malformed time is not rejected here.
        /// </summary>
        public string StartTime
        {
            get { return _StartTime; }
            set
            {
                if (_StartTime != value)
                {
                    _StartTime = value;
                    OnPropertyChanged("StartTime");
                }
            }
        }


        /// <summary>
        /// "0" gives the whole-account text, "1" gives the group text, and null or any other code
        /// gives an empty string. It has no setter and no backing field, so bindings re-read it
        /// only when told to.
        /// </summary>
        public string HedgeTypeDesc
        {
            get
            {
                if (this.HedgeType == "0")
                {
                    return "整个账户对冲";
                }
                else if (this.HedgeType == "1")
                {
                    return "分组对冲";
                }
                return "";
            }
           
        }



        /// <summary>
        /// No setup: every field keeps its initializer, so IsPause is true, the futures fields are
        /// "", and the rest are null.
        /// </summary>
        public OptionHedgeParamViewModel()
        {
           
        }



        /// <summary>
        /// Copies every value from vm into this instance, not the other way round; a null vm throws
        /// on the first read. For example, if both hold Acct "A1" but vm holds IsPause false, only
        /// IsPause changes and raises a notification.
        /// </summary>
        public void CopyTo(OptionHedgeParamViewModel vm)
        {
            this.AcctType = vm.AcctType;
            this.Acct = vm.Acct;
            this.IsPause = vm.IsPause;
            this.Underlying = vm.Underlying;
            this.HedgeType = vm.HedgeType;
            this.HedgeOptionSpecified = vm.HedgeOptionSpecified;
            this.OptionUsedToHedge = vm.OptionUsedToHedge;

            this.FutureAcctType = vm.FutureAcctType;
            this.FutureAcct = vm.FutureAcct;
            this.FutureAcctUsedToHedge = vm.FutureAcctUsedToHedge;
            this.FutureHedgeFlag = vm.FutureHedgeFlag;

            this.Volatility = vm.Volatility;
            
            this.HedgeCashDelta = vm.HedgeCashDelta;
            this.HedgeIntervalTime = vm.HedgeIntervalTime;

            this.BuyPriceType = vm.BuyPriceType;
            this.BuyTicks = vm.BuyTicks;
            this.BuyAutoCancelTime = vm.BuyAutoCancelTime;
            this.BuyReplacePriceType = vm.BuyReplacePriceType;
            this.BuyReplaceTicks = vm.BuyReplaceTicks;
            this.BuyMaxReplaceCount = vm.BuyMaxReplaceCount;

            this.SellPriceType = vm.SellPriceType;
            this.SellTicks = vm.SellTicks;
            this.SellAutoCancelTime = vm.SellAutoCancelTime;
            this.SellReplacePriceType = vm.SellReplacePriceType;
            // Reads vm's backing field rather than its property; the getter returns that same
            // field, so the value copied is identical.
            this.SellReplaceTicks = vm._SellReplaceTicks;
            this.SellMaxReplaceCount = vm.SellMaxReplaceCount;

            this.StartTime = vm.StartTime;
        }
    }
}
