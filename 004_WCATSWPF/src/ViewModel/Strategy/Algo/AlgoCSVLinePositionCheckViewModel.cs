/*
 * Holds one row of the position confirmation dialog: the account, the symbol, the desired holding,
 * the current holding, and the side and absolute trade quantity derived from them. LoadFile fills
 * every property once when it builds the dialog. SymbolFull and TradeSide raise change
 * notification on every assignment, while the other setters notify only when the value actually
 * changes.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    /// <summary>
    /// 持仓确认
    /// </summary>
    public class AlgoCSVLinePositionCheckViewModel : BindableBase
    {
        private string _AcctType;
        private string _Account;
        private string mSymbolFull = string.Empty;
        /// <summary>
        /// The side is "1" when the desired holding is at or above the current one and "2" when it
        /// is below, as LoadFile assigns it.
        /// </summary>
        private string mTradeSide;
        /// <summary>
        /// Always the absolute difference between TargetPositionQty and CurrentQty. For example, a
        /// desired 1000 against a current 400 gives 600 with side "1".
        /// </summary>
        private long _TargetQty;
        /// <summary>
        /// The holding read from the account's position copy, or 0 when no position is found.
        /// </summary>
        private long _CurrentQty;
        /// <summary>
        /// The desired holding taken from the CSV quantity column. TargetQty and TradeSide are
        /// derived from this value, not typed in directly.
        /// </summary>
        private long _TargetPositionQty;


        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType
        {
            get
            {
                return _AcctType;
            }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        /// <summary>
        /// 资金账户
        /// </summary>
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged("Account");
                }
            }
        }

        /// <summary>
        /// 证券
        /// </summary>
        public string SymbolFull
        {
            get
            {
                return mSymbolFull;
            }
            set
            {
                mSymbolFull = value;
                OnPropertyChanged("SymbolFull");
            }
        }

        /// <summary>
        /// 交易方向
        /// </summary>
        public string TradeSide
        {
            get
            {
                return mTradeSide;
            }
            set
            {
                mTradeSide = value;
                OnPropertyChanged("TradeSide");
            }
        }

        /// <summary>
        /// 目标交易量
        /// </summary>
        public long TargetQty
        {
            get
            {
                return _TargetQty;
            }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged("TargetQty");
                }
            }
        }

        /// <summary>
        /// 自已当前持仓
        /// </summary>
        public long CurrentQty
        {
            get
            {
                return _CurrentQty;
            }
            set
            {
                if (_CurrentQty != value)
                {
                    _CurrentQty = value;
                    OnPropertyChanged("CurrentQty");
                }
            }
        }

        /// <summary>
        /// 用户目标持仓
        /// </summary>
        public long TargetPositionQty
        {
            get { return _TargetPositionQty; }
            set
            {
                if (_TargetPositionQty != value)
                {
                    _TargetPositionQty = value;
                    OnPropertyChanged("TargetPositionQty");
                }
            }
        }
    }
}
