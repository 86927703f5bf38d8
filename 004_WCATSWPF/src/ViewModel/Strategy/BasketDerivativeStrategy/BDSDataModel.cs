/*
 * Holds the editable parameter set of the BDS strategy as one bindable object: a futures target,
 * two basket descriptions, separate buy and sell order settings, strategy-level extra settings and
 * an immediate-start flag. Each property raises a change notification through the BindableBase
 * helper so bound views refresh. The constructor creates the target, the A basket, both order
 * settings and the extra settings. BDSUtils serializes an instance of this class through
 * CATSBDSAdapter.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    /// <summary>
    /// BDS 策略参数，聚合目标、筐、下单与策略层级附加参数。
    /// </summary>
    public class BDSParam : BindableBase
    {
        /// <summary>
        /// Backing fields; inside this class each one is read and written only through its property
        /// below, so change notifications are never skipped.
        /// </summary>
        private DerivativeTargetInfo _DTargetInfo;
        private BDSBasketInfo _ABasketInfo;
        private BDSBasketInfo _BBasketInfo;
        private StrategyOrderParam _BuyOrderParam;
        private StrategyOrderParam _SellOrderParam;
        private BDSOtherParam _OtherParam;
        private bool _IsBeginAtOnce;

        /// <summary>
        /// 期货衍生品目标。
        /// </summary>
        public DerivativeTargetInfo DTargetInfo
        {
            get
            {
                return _DTargetInfo;
            }
            set
            {
                // The != check means assigning the value already held raises no notification,
                // which avoids redundant view updates and notification loops.
                if (_DTargetInfo != value)
                {
                    _DTargetInfo = value;
                    OnPropertyChanged(nameof(DTargetInfo));
                }
            }
        }

        /// <summary>
        /// A 筐信息。
        /// </summary>
        public BDSBasketInfo ABasketInfo
        {
            get
            {
                return _ABasketInfo;
            }
            set
            {
                if (_ABasketInfo != value)
                {
                    _ABasketInfo = value;
                    OnPropertyChanged(nameof(ABasketInfo));
                }
            }
        }

        /// <summary>
        /// B 筐信息。
        /// </summary>
        public BDSBasketInfo BBasketInfo
        {
            get
            {
                return _BBasketInfo;
            }
            set
            {
                if (_BBasketInfo != value)
                {
                    _BBasketInfo = value;
                    OnPropertyChanged(nameof(BBasketInfo));
                }
            }
        }

        /// <summary>
        /// 买入侧下单参数。
        /// </summary>
        public StrategyOrderParam BuyOrderParam
        {
            get
            {
                return _BuyOrderParam;
            }
            set
            {
                if (_BuyOrderParam != value)
                {
                    _BuyOrderParam = value;
                    OnPropertyChanged(nameof(BuyOrderParam));
                }
            }
        }

        /// <summary>
        /// 卖出侧下单参数。
        /// </summary>
        public StrategyOrderParam SellOrderParam
        {
            get
            {
                return _SellOrderParam;
            }
            set
            {
                if (_SellOrderParam != value)
                {
                    _SellOrderParam = value;
                    OnPropertyChanged(nameof(SellOrderParam));
                }
            }
        }

        /// <summary>
        /// 附加参数。
        /// </summary>
        public BDSOtherParam OtherParam
        {
            get
            {
                return _OtherParam;
            }
            set
            {
                if (_OtherParam != value)
                {
                    _OtherParam = value;
                    OnPropertyChanged(nameof(OtherParam));
                }
            }
        }

        /// <summary>
        /// 是否立即启动。
        /// </summary>
        public bool IsBeginAtOnce
        {
            get
            {
                return _IsBeginAtOnce;
            }
            set
            {
                // Defaults to false, so a new parameter set does not start at once unless a caller
                // sets it.
                if (_IsBeginAtOnce != value)
                {
                    _IsBeginAtOnce = value;
                    OnPropertyChanged(nameof(IsBeginAtOnce));
                }
            }
        }

        public BDSParam()
        {
            // Assigning through the properties rather than the fields also raises PropertyChanged
            // for each one.
            DTargetInfo = new DerivativeTargetInfo();
            ABasketInfo = new BDSBasketInfo();
            // Buy and sell sides get separate StrategyOrderParam instances, so editing one side
            // never changes the other.
            BuyOrderParam = new StrategyOrderParam();
            SellOrderParam = new StrategyOrderParam();
            OtherParam = new BDSOtherParam();
        }
    }
}
