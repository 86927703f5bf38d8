/*
 * Holds the settings of the ETF-and-futures hedge strategy as bindable values. These are three
 * account-type, account and symbol triples (ETF leg, index-futures leg, exchange-rate-futures
 * leg), a buy block and a sell block of order settings, a cross-period value and a pause flag.
 * Each setter stores the value and raises PropertyChanged through BaseViewModel only when the new
 * value differs from the stored one. CopyTo pulls every value from another instance into this one
 * through those setters, so a whole parameter set can be loaded in one call.
 */
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// Plain container with no constructor, so every string starts as null and IsPause as false
    /// until set directly or copied in with CopyTo.
    /// </summary>
    public class ETFAndFuturesHedgeParamViewModel : BaseViewModel
    {

        /// <summary>
        /// Account, symbol and order settings are all kept as raw strings. Nothing in this class
        /// parses or checks them, so fields that read like numbers (ticks, counts, cancel times)
        /// may hold any text, empty or null.
        /// </summary>
        private string etfAcctType;             // Etf账户类型SH/SZ
        private string etfAcct;
        private string etfSymbol;

        /// <summary>
        /// Same account-type, account and symbol triple as the ETF leg above, held separately for
        /// the index-futures leg.
        /// </summary>
        private string idxFTAcctType;           // 沪深300指数期货账户类型
        private string idxFTAcct;
        private string idxFTSymbol;

        private string excgRateFTAcctType;      // 汇率期货账户类型
        private string excgRateFTAcct;
        private string excgRateFTSymbol;

        /// <summary>
        /// The buy block and the sell block mirror each other field for field, and CopyTo copies
        /// both. A new setting therefore needs a field, a property and a CopyTo line on each side.
        /// </summary>
        private string buyTradeSide;               // 买方向
        private string buyHedgeFlag;               // 买组合套保标志
        private string buyPriceType;               // 期货买入委托类型
        private string buyTicks;                   // 期货买入委托偏移的tick数量
        private string buyAutoCancelTime;          // 期货买入委托的自动撤单时间
        
        private string buyReplacePriceType;        // 买回滚委托类型
        private string buyReplaceTicks;            // 买回滚委托偏离的tick数
        private string buyMaxReplaceCount;         // 买最大回滚次数

        private string sellTradeSide;              // 卖方向
        private string sellHedgeFlag;              // 卖组合套保标志
        private string sellPriceType;              // 期货卖出委托类型
        private string sellTicks;                  // 期货卖出委托偏移的tick数
        private string sellAutoCancelTime;         // 期货卖出委托的自动撤单时间
        private string sellReplacePriceType;       // 卖回滚委托类型
        private string sellReplaceTicks;           // 卖回滚委托偏离的tick数
        private string sellMaxReplaceCount;        // 卖最大回滚次数
        /// <summary>
        /// isAcrossDay is a string, not a bool, so whatever text a binding supplies is stored as
        /// is; isPause is the only bool field.
        /// </summary>
        private string isAcrossDay;                // 是否跨期
        private bool isPause;
        /// <summary>
        /// Every property here follows one pattern. The != test on strings compares contents, so
        /// assigning an equal string, or null over null, raises no PropertyChanged; only a real
        /// change notifies listeners.
        /// </summary>
        public string EtfAcctType
        {
            get { return etfAcctType; }
            set
            {
                if (etfAcctType != value)
                {
                    etfAcctType = value;
                    // nameof keeps the raised property name in step with the property if it is
                    // ever renamed.
                    OnPropertyChanged(nameof(EtfAcctType));
                }
            }
        }

        public string EtfAcct
        {
            get { return etfAcct; }
            set
            {
                if (etfAcct != value)
                {
                    etfAcct = value;
                    OnPropertyChanged(nameof(EtfAcct));
                }
            }
        }

        public string EtfSymbol
        {
            get { return etfSymbol; }
            set
            {
                if (etfSymbol != value)
                {
                    etfSymbol = value;
                    OnPropertyChanged(nameof(EtfSymbol));
                }
            }
        }
        /// <summary>
        /// Setters for the index-futures and exchange-rate triples behave exactly like the ETF
        /// ones, with no check that an account matches its account type.
        /// </summary>
        public string IdxFTAcctType
        {
            get { return idxFTAcctType; }
            set
            {
                if (idxFTAcctType != value)
                {
                    idxFTAcctType = value;
                    OnPropertyChanged(nameof(IdxFTAcctType));
                }
            }
        }

        public string IdxFTAcct
        {
            get { return idxFTAcct; }
            set
            {
                if (idxFTAcct != value)
                {
                    idxFTAcct = value;
                    OnPropertyChanged(nameof(IdxFTAcct));
                }
            }
        }
        public string IdxFTSymbol
        {
            get { return idxFTSymbol; }
            set
            {
                if (idxFTSymbol != value)
                {
                    idxFTSymbol = value;
                    OnPropertyChanged(nameof(IdxFTSymbol));
                }
            }
        }

        public string ExcgRateFTAcctType
        {
            get { return excgRateFTAcctType; }
            set
            {
                if (excgRateFTAcctType != value)
                {
                    excgRateFTAcctType = value;
                    OnPropertyChanged(nameof(ExcgRateFTAcctType));
                }
            }
        }

        public string ExcgRateFTAcct
        {
            get { return excgRateFTAcct; }
            set
            {
                if (excgRateFTAcct != value)
                {
                    excgRateFTAcct = value;
                    OnPropertyChanged(nameof(ExcgRateFTAcct));
                }
            }
        }
        public string ExcgRateFTSymbol
        {
            get { return excgRateFTSymbol; }
            set
            {
                if (excgRateFTSymbol != value)
                {
                    excgRateFTSymbol = value;
                    OnPropertyChanged(nameof(ExcgRateFTSymbol));
                }
            }
        }

        /// <summary>
        /// Stored as given; nothing here checks it against SellTradeSide or against any list of
        /// allowed sides.
        /// </summary>
        public string BuyTradeSide
        {
            get { return buyTradeSide; }
            set
            {
                if (buyTradeSide != value)
                {
                    buyTradeSide = value;
                    OnPropertyChanged(nameof(BuyTradeSide));
                }
            }
        }

        public string BuyHedgeFlag
        {
            get { return buyHedgeFlag; }
            set
            {
                if (buyHedgeFlag != value)
                {
                    buyHedgeFlag = value;
                    OnPropertyChanged(nameof(BuyHedgeFlag));
                }
            }
        }

        public string BuyPriceType
        {
            get { return buyPriceType; }
            set
            {
                if (buyPriceType != value)
                {
                    buyPriceType = value;
                    OnPropertyChanged(nameof(BuyPriceType));
                }
            }
        }

        /// <summary>
        /// The tick offset is held as text and this class never converts it to a number, so "",
        /// "abc" or null are all stored.
        /// </summary>
        public string BuyTicks
        {
            get { return buyTicks; }
            set
            {
                if (buyTicks != value)
                {
                    buyTicks = value;
                    OnPropertyChanged(nameof(BuyTicks));
                }
            }
        }
        /// <summary>
        /// Held as text with no format enforced; an empty or null value is stored like any other.
        /// </summary>
        public string BuyAutoCancelTime
        {
            get { return buyAutoCancelTime; }
            set
            {
                if (buyAutoCancelTime != value)
                {
                    buyAutoCancelTime = value;
                    OnPropertyChanged(nameof(BuyAutoCancelTime));
                }
            }
        }
        public string BuyReplacePriceType
        {
            get { return buyReplacePriceType; }
            set
            {
                if (buyReplacePriceType != value)
                {
                    buyReplacePriceType = value;
                    OnPropertyChanged(nameof(BuyReplacePriceType));
                }
            }
        }

        public string BuyReplaceTicks
        {
            get { return buyReplaceTicks; }
            set
            {
                if (buyReplaceTicks != value)
                {
                    buyReplaceTicks = value;
                    OnPropertyChanged(nameof(BuyReplaceTicks));
                }
            }
        }

        /// <summary>
        /// Held as text; no minimum, maximum or numeric check is applied here.
        /// </summary>
        public string BuyMaxReplaceCount
        {
            get { return buyMaxReplaceCount; }
            set
            {
                if (buyMaxReplaceCount != value)
                {
                    buyMaxReplaceCount = value;
                    OnPropertyChanged(nameof(BuyMaxReplaceCount));
                }
            }
        }

        public string SellTradeSide
        {
            get { return sellTradeSide; }
            set
            {
                if (sellTradeSide != value)
                {
                    sellTradeSide = value;
                    OnPropertyChanged(nameof(SellTradeSide));
                }
            }
        }

        public string SellHedgeFlag
        {
            get { return sellHedgeFlag; }
            set
            {
                if (sellHedgeFlag != value)
                {
                    sellHedgeFlag = value;
                    OnPropertyChanged(nameof(SellHedgeFlag));
                }
            }
        }

        public string SellPriceType
        {
            get { return sellPriceType; }
            set
            {
                if (sellPriceType != value)
                {
                    sellPriceType = value;
                    OnPropertyChanged(nameof(SellPriceType));
                }
            }
        }

        public string SellTicks
        {
            get { return sellTicks; }
            set
            {
                if (sellTicks != value)
                {
                    sellTicks = value;
                    OnPropertyChanged(nameof(SellTicks));
                }
            }
        }
        public string SellAutoCancelTime
        {
            get { return sellAutoCancelTime; }
            set
            {
                if (sellAutoCancelTime != value)
                {
                    sellAutoCancelTime = value;
                    OnPropertyChanged(nameof(SellAutoCancelTime));
                }
            }
        }
        public string SellReplacePriceType
        {
            get { return sellReplacePriceType; }
            set
            {
                if (sellReplacePriceType != value)
                {
                    sellReplacePriceType = value;
                    OnPropertyChanged(nameof(SellReplacePriceType));
                }
            }
        }

        public string SellReplaceTicks
        {
            get { return sellReplaceTicks; }
            set
            {
                if (sellReplaceTicks != value)
                {
                    sellReplaceTicks = value;
                    OnPropertyChanged(nameof(SellReplaceTicks));
                }
            }
        }

        public string SellMaxReplaceCount
        {
            get { return sellMaxReplaceCount; }
            set
            {
                if (sellMaxReplaceCount != value)
                {
                    sellMaxReplaceCount = value;
                    OnPropertyChanged(nameof(SellMaxReplaceCount));
                }
            }
        }
        /// <summary>
        /// Compared and stored as a string even though it reads as a yes/no value, so "0", "false"
        /// and "" are all distinct values.
        /// </summary>
        public string IsAcrossDay
        {
            get { return isAcrossDay; }
            set
            {
                if (isAcrossDay != value)
                {
                    isAcrossDay = value;
                    OnPropertyChanged(nameof(IsAcrossDay));
                }
            }
        }
        /// <summary>
        /// Plain bool comparison, so setting false over false raises nothing.
        /// </summary>
        public bool IsPause
        {
            get { return isPause; }
            set
            {
                if (isPause != value)
                {
                    isPause = value;
                    OnPropertyChanged(nameof(IsPause));
                }
            }
        }

        /// <summary>
        /// Copies from the argument into this instance: each value is read from vm and written
        /// through this object's setters, so PropertyChanged fires here only for values that
        /// differ. All 27 backing values are covered. Strings are immutable, so sharing their
        /// references needs no cloning. A null vm throws NullReferenceException on the first read,
        /// before anything here has changed.
        /// </summary>
        public void CopyTo(ETFAndFuturesHedgeParamViewModel vm)
        {               
            // Listeners are notified after each assignment, so one that watches several properties
            // can see a mix of old and new values until the last line has run.
            EtfAcct                         = vm.EtfAcct;
            EtfAcctType                     = vm.EtfAcctType; 
            EtfSymbol                       = vm.EtfSymbol;
            ExcgRateFTAcct                  = vm.ExcgRateFTAcct;
            // Reads vm's backing field directly, which is allowed inside the same class and yields
            // the same value the ExcgRateFTAcctType getter returns.
            ExcgRateFTAcctType              = vm.excgRateFTAcctType;
            ExcgRateFTSymbol                = vm.ExcgRateFTSymbol;
            // The order of these lines only decides the order of PropertyChanged notifications; no
            // value depends on another being copied first.
            BuyAutoCancelTime               = vm.BuyAutoCancelTime;
            BuyHedgeFlag                    = vm.BuyHedgeFlag;
            BuyMaxReplaceCount              = vm.BuyMaxReplaceCount;
            BuyPriceType                    = vm.BuyPriceType;
            BuyReplacePriceType             = vm.BuyReplacePriceType;
            BuyReplaceTicks                 = vm.BuyReplaceTicks;
            BuyTicks                        = vm.BuyTicks;
            BuyTradeSide                    = vm.BuyTradeSide;
            IdxFTAcct                       = vm.IdxFTAcct;
            IdxFTAcctType                   = vm.IdxFTAcctType;
            IdxFTSymbol                     = vm.IdxFTSymbol;
            IsAcrossDay                     = vm.IsAcrossDay;
            IsPause                         = vm.IsPause;
            SellAutoCancelTime              = vm.SellAutoCancelTime;
            SellHedgeFlag                   = vm.SellHedgeFlag;
            SellMaxReplaceCount             = vm.SellMaxReplaceCount;
            SellPriceType                   = vm.SellPriceType;
            SellReplacePriceType            = vm.SellReplacePriceType;
            SellReplaceTicks                = vm.SellReplaceTicks;
            SellTicks                       = vm.SellTicks;
            SellTradeSide                   = vm.SellTradeSide;
    }
}
}
