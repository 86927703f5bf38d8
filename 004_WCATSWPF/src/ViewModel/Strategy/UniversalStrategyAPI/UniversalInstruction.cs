/*
 * Holds one universal-strategy instruction as a bindable object, usually parsed from a CSV row by
 * UniversalInstructionReader. Every field, quantity and amount included, is kept as a string, and
 * the setters raise PropertyChanged so bound views refresh. Clone and CopyTo copy every property
 * to another instance, and ToString renders the instruction as a comma-separated line.
 */
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// 標準策略指令
    /// </summary>
    public class UniversalInstruction : BindableBase
    {
        /// <summary>
        /// AcctType and most of the properties below follow the same pattern: they store the value
        /// and raise PropertyChanged only when the value actually differs.
        /// </summary>
        string _AcctType = string.Empty;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    this.OnPropertyChanged("AcctType");
                }
            }
        }

        string _Account = string.Empty;
        public string Account
        {
            get { return _Account; }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    this.OnPropertyChanged("Account");
                }
            }
        }

        string _StockAcct = string.Empty;
        public string StockAcct
        {
            get { return _StockAcct; }
            set
            {
                // Goes through the base class's UpdateProperty helper and not through the explicit
                // compare-and-raise code used by its neighbours.
                this.UpdateProperty(ref _StockAcct, value, "StockAcct");
            }
        }

        string mSymbolFull = string.Empty;
        public string SymbolFull
        {
            get
            {
                return mSymbolFull; 
            }
            set 
            { 
                // Unlike most setters here, SymbolFull and TradeSide raise PropertyChanged even
                // when the value is unchanged.
                mSymbolFull = value;
                this.OnPropertyChanged("SymbolFull");
            }
        }

        string mTradeSide = string.Empty;
        public string TradeSide
        {
            get 
            {
                return mTradeSide;
            }
            set 
            {
                mTradeSide = value;
                this.OnPropertyChanged("TradeSide");
            }
        }

        /// <summary>
        /// Kept as raw text. UniversalInvalidInstructionWriter logging and other callers convert it
        /// to a number themselves, for example TargetQty.ToLong(-1).
        /// </summary>
        string _TargetAmt = string.Empty;
        public string TargetAmt
        {
            get { return _TargetAmt; }
            set
            {
                if (_TargetAmt != value)
                {
                    _TargetAmt = value;
                    this.OnPropertyChanged("TargetAmt");
                }
            }
        }

        string _TargetQty = string.Empty;
        public string TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    this.OnPropertyChanged("TargetQty");
                }
            }
        }

        string _StrategyType = string.Empty;
        public string StrategyType
        {
            get { return _StrategyType; }
            set
            {
                if (_StrategyType != value)
                {
                    _StrategyType = value;
                    this.OnPropertyChanged("StrategyType");
                }
            }
        }

        string _Param = string.Empty;
        public string Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    this.OnPropertyChanged("Param");
                }
            }
        }

        /// <summary>
        /// The reader sets this to the source file's name without its extension; the text reader
        /// leaves it empty.
        /// </summary>
        string _SourceGroup = string.Empty;
        public string SourceGroup
        {
            get { return _SourceGroup; }
            set
            {
                if (_SourceGroup != value)
                {
                    _SourceGroup = value;
                    this.OnPropertyChanged("SourceGroup");
                }
            }
        }
        /// <summary>
        /// Filled only from the leading column of an eight-column row.
        /// </summary>
        string _SourceID = string.Empty;
        public string SourceID
        {
            get { return _SourceID; }
            set
            {
                if (_SourceID != value)
                {
                    _SourceID = value;
                    this.OnPropertyChanged("SourceID");
                }
            }
        }

        string _SourceChannel = string.Empty;
        public string SourceChannel
        {
            get { return _SourceChannel; }
            set
            {
                if (_SourceChannel != value)
                {
                    _SourceChannel = value;
                    this.OnPropertyChanged("SourceChannel");
                }
            }
        }

        string _ParentInstanceID = string.Empty;
        public string ParentInstanceID
        {
            get { return _ParentInstanceID; }
            set
            {
                if (_ParentInstanceID != value)
                {
                    _ParentInstanceID = value;
                    this.OnPropertyChanged("ParentInstanceID");
                }
            }
        }

        public UniversalInstruction Clone()
        {
            // The clone is a fresh instance filled through CopyTo, so the two share no state
            // beyond the immutable strings.
            UniversalInstruction inst = new UniversalInstruction();
            CopyTo(inst);
            return inst;
        }

        /// <summary>
        /// 类型克隆
        /// </summary>
        public void CopyTo(UniversalInstruction inst)
        {
            // A null target is ignored silently.
            if (inst == null)
                return;
            // All thirteen properties are assigned through their setters, so the target raises
            // change notifications for any field that differs.
            inst.SourceChannel = this.SourceChannel;
            inst.SourceGroup = this.SourceGroup;
            inst.SourceID = this.SourceID;
            inst.ParentInstanceID = this.ParentInstanceID;
            inst.AcctType = this.AcctType;
            inst.Account = this.Account;
            inst.StockAcct = this.StockAcct;
            inst.SymbolFull = this.SymbolFull;
            inst.TradeSide = this.TradeSide;
            inst.TargetQty = this.TargetQty;
            inst.TargetAmt = this.TargetAmt;
            inst.StrategyType = this.StrategyType;
            inst.Param = this.Param;
        }

        public override string ToString()
        {
            // StockAcct and ParentInstanceID are left out. The single quantity column shows
            // TargetAmt when it is non-empty and TargetQty otherwise, so an amount of "50000"
            // hides a quantity of "1000".
            return $"{this.SourceChannel},{this.SourceGroup},{this.SourceID},{this.AcctType},{this.Account},{this.SymbolFull},{this.TradeSide},{(!string.IsNullOrEmpty(this.TargetAmt) ? this.TargetAmt : this.TargetQty)},{this.StrategyType},{this.Param}";
        }
    }
}
