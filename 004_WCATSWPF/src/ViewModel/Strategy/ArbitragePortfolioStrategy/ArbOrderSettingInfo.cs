/*
 * Holds the editable order settings of an arbitrage strategy as bindable properties, each raising
 * PropertyChanged under its own name only when the assigned value differs from the stored one. Two
 * settings are kept mutually exclusive: turning NeedSplitOrder on clears IgnoreCheckDepthVolume,
 * and turning IgnoreCheckDepthVolume on clears NeedSplitOrder and resets SingleOrderMaxUnit to 1.
 * CopyTo pushes every property into another instance through its setters, so the target fires its
 * own change events and applies the same rule. CheckValide reports the first invalid setting as a
 * numeric code.
 */
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    /// <summary>
    /// ArbOrderSettingInfoViewModel switches on the property-name strings raised here, so renaming
    /// a property means changing its string in both places.
    /// </summary>
    public class ArbOrderSettingInfo : BindableBase
    {
        private ArbOperationType _OperationType;
        public ArbOperationType OperationType
        {
            get { return _OperationType; }
            set
            {
                if (_OperationType != value)
                {
                    _OperationType = value;
                    OnPropertyChanged("OperationType");
                }
            }
        }

        /// <summary>
        /// Off by default, and unlike IgnoreCheckDepthVolume, switching it off changes nothing
        /// else.
        /// </summary>
        private bool _NeedSplitOrder = false;
        public bool NeedSplitOrder
        {
            get { return _NeedSplitOrder; }
            set
            {
                if (_NeedSplitOrder != value)
                {
                    _NeedSplitOrder = value;
                    // Only the switch to true clears IgnoreCheckDepthVolume. That setter acts only
                    // on true, so clearing it here does not call back into this setter. The
                    // dependent notification fires before NeedSplitOrder's own.
                    if (_NeedSplitOrder)
                    {
                        IgnoreCheckDepthVolume = false;
                    }
                    OnPropertyChanged("NeedSplitOrder");
                }
            }
        }
        private ArbOrderProtectType _ProtectType;
        public ArbOrderProtectType ProtectType
        {
            get { return _ProtectType; }
            set
            {
                if (_ProtectType != value)
                {
                    _ProtectType = value;
                    OnPropertyChanged("ProtectType");
                }
            }
        }

        private double _OSProtectSec;
        public double OSProtectSec
        {
            get { return _OSProtectSec; }
            set
            {
                if (_OSProtectSec != value)
                {
                    _OSProtectSec = value;
                    OnPropertyChanged("OSProtectSec");
                }
            }
        }

        private double _MSProtectSec;
        public double MSProtectSec
        {
            get { return _MSProtectSec; }
            set
            {
                if (_MSProtectSec != value)
                {
                    _MSProtectSec = value;
                    OnPropertyChanged("MSProtectSec");
                }
            }
        }

        private bool _UseDirectPriceEnable;
        public bool UseDirectPriceEnable
        {
            get { return _UseDirectPriceEnable; }
            set
            {
                if (_UseDirectPriceEnable != value)
                {
                    _UseDirectPriceEnable = value;
                    OnPropertyChanged("UseDirectPriceEnable");
                }
            }
        }

        /// <summary>
        /// Defaults to 1 and is not range-checked here or in CheckValide.
        /// </summary>
        private int _Price1PlusTicksCount = 1;
        public int Price1PlusTicksCount
        {
            get { return _Price1PlusTicksCount; }
            set
            {
                if (_Price1PlusTicksCount != value)
                {
                    _Price1PlusTicksCount = value;
                    OnPropertyChanged("Price1PlusTicksCount");
                }
            }
        }

        /// <summary>
        /// Must be non-empty for CheckValide to pass (code 1); null also fails there because of
        /// string.IsNullOrEmpty.
        /// </summary>
        private string _Expression = string.Empty;
        public string Expression
        {
            get { return _Expression; }
            set
            {
                if (_Expression != value)
                {
                    _Expression = value;
                    OnPropertyChanged("Expression");
                }
            }
        }

        private int _Precision = 4;
        public int Precision
        {
            get { return _Precision; }
            set
            {
                if (_Precision != value)
                {
                    _Precision = value;
                    OnPropertyChanged("Precision");
                }
            }
        }

        private ExpressionCompareType _CompareType;
        public ExpressionCompareType CompareType
        {
            get { return _CompareType; }
            set
            {
                if (_CompareType != value)
                {
                    _CompareType = value;
                    OnPropertyChanged("CompareType");
                }
            }
        }

        /// <summary>
        /// Compared with != on double, so assigning NaN raises a change every time, because NaN
        /// never equals itself; the same holds for the other double settings.
        /// </summary>
        private double _CompareValue;
        public double CompareValue
        {
            get { return _CompareValue; }
            set
            {
                if(_CompareValue != value)
                {
                    _CompareValue = value;
                    OnPropertyChanged("CompareValue");
                }
            }
        }

        private bool _OppositeExpressionEnable = false;
        public bool OppositeExpressionEnable
        {
            get { return _OppositeExpressionEnable; }
            set
            {
                if (_OppositeExpressionEnable != value)
                {
                    _OppositeExpressionEnable = value;
                    OnPropertyChanged("OppositeExpressionEnable");
                }
            }
        }

        /// <summary>
        /// Defaults to false. When true, CheckValide skips the SingleOrderMaxUnit check (code 3).
        /// </summary>
        private bool _IgnoreCheckDepthVolume;
        public bool IgnoreCheckDepthVolume
        {
            get { return _IgnoreCheckDepthVolume; }
            set
            {
                if (_IgnoreCheckDepthVolume != value)
                {
                    _IgnoreCheckDepthVolume = value;
                    // Only switching on has side effects: NeedSplitOrder is forced off and
                    // SingleOrderMaxUnit is forced to 1. Example: with NeedSplitOrder true and
                    // SingleOrderMaxUnit 5, setting this true leaves NeedSplitOrder false and
                    // SingleOrderMaxUnit 1, and raises NeedSplitOrder, then SingleOrderMaxUnit,
                    // then IgnoreCheckDepthVolume.
                    if (_IgnoreCheckDepthVolume)
                    {
                        NeedSplitOrder = false;
                        SingleOrderMaxUnit = 1;
                    }
                    OnPropertyChanged("IgnoreCheckDepthVolume");
                }
            }
        }

        private int _TotalCycleCount = 1;
        public int TotalCycleCount
        {
            get { return _TotalCycleCount; }
            set
            {
                if (_TotalCycleCount != value)
                {
                    _TotalCycleCount = value;
                    OnPropertyChanged("TotalCycleCount");
                }
            }
        }

        private ExpressionCompareType _OppositeCompareType;
        public ExpressionCompareType OppositeCompareType
        {
            get => _OppositeCompareType;
            set
            {
                if (_OppositeCompareType != value)
                {
                    _OppositeCompareType = value;
                    OnPropertyChanged("OppositeCompareType");
                }
            }
        }

        private double _OppositeCompareValue;
        public double OppositeCompareValue
        {
            get => _OppositeCompareValue;
            set
            {
                if (_OppositeCompareValue != value)
                {
                    _OppositeCompareValue = value;
                    OnPropertyChanged("OppositeCompareValue");
                }
            }
        }

        /// <summary>
        /// Defaults to 1, as do TotalCycleCount and SingleOrderMaxUnit, so a new instance passes
        /// the count checks of CheckValide and fails only on the empty Expression, returning 1.
        /// </summary>
        private int _TotalTargetUnitCnt = 1;
        public int TotalTargetUnitCnt
        {
            get => _TotalTargetUnitCnt;
            set
            {
                if (_TotalTargetUnitCnt != value)
                {
                    _TotalTargetUnitCnt = value;
                    OnPropertyChanged("TotalTargetUnitCnt");
                }
            }
        }

        /// <summary>
        /// Must be positive unless IgnoreCheckDepthVolume is true (CheckValide code 3); switching
        /// IgnoreCheckDepthVolume on overwrites it with 1.
        /// </summary>
        private int _SingleOrderMaxUnit = 1;
        public int SingleOrderMaxUnit
        {
            get => _SingleOrderMaxUnit;
            set
            {
                if (_SingleOrderMaxUnit != value)
                {
                    _SingleOrderMaxUnit = value;
                    OnPropertyChanged("SingleOrderMaxUnit");
                }
            }
        }

        /// <summary>
        /// Zero is accepted; only negative values fail CheckValide (code 4).
        /// </summary>
        private int _FirstOrderCancelSec;
        public int FirstOrderCancelSec
        {
            get { return _FirstOrderCancelSec; }
            set
            {
                if (_FirstOrderCancelSec != value)
                {
                    _FirstOrderCancelSec = value;
                    OnPropertyChanged("FirstOrderCancelSec");
                }
            }
        }

        private ArbBeforeHandOrderPriceLevel _BeforeHandOrderPriceLevel;
        public ArbBeforeHandOrderPriceLevel BeforeHandOrderPriceLevel
        {
            get { return _BeforeHandOrderPriceLevel; }
            set
            {
                if (_BeforeHandOrderPriceLevel != value)
                {
                    _BeforeHandOrderPriceLevel = value;
                    OnPropertyChanged("BeforeHandOrderPriceLevel");
                }
            }
        }

        private int _MaxCancelQty;
        public int MaxCancelQty
        {
            get { return _MaxCancelQty; }
            set
            {
                if (_MaxCancelQty != value)
                {
                    _MaxCancelQty = value;
                    OnPropertyChanged("MaxCancelQty");
                }
            }
        }

        private double _TrigerIntervalTime;
        public double TrigerIntervalTime
        {
            get { return _TrigerIntervalTime; }
            set
            {
                if (_TrigerIntervalTime != value)
                {
                    _TrigerIntervalTime = value;
                    OnPropertyChanged("TrigerIntervalTime");
                }
            }
        }

        /// <summary>
        /// Copies values one by one through the target's setters, so the target raises
        /// PropertyChanged only for properties whose values differ. A null target is ignored
        /// without error.
        /// </summary>
        public void CopyTo(ArbOrderSettingInfo info)
        {
            if (info == null)
            {
                return;
            }
            info.OperationType = OperationType;
            // A true value here also clears the target's IgnoreCheckDepthVolume, which is then set
            // again from the source near the end.
            info.NeedSplitOrder = NeedSplitOrder;
            info.ProtectType = ProtectType;
            info.OSProtectSec = OSProtectSec;
            info.MSProtectSec = MSProtectSec;
            info.UseDirectPriceEnable = UseDirectPriceEnable;
            info.Price1PlusTicksCount = Price1PlusTicksCount;
            info.Expression = Expression;
            info.CompareType = CompareType;
            info.CompareValue = CompareValue;
            info.OppositeCompareType = OppositeCompareType;
            info.OppositeCompareValue = OppositeCompareValue;
            info.OppositeExpressionEnable = OppositeExpressionEnable;
            info.TotalCycleCount = TotalCycleCount;
            info.Precision = Precision;
            info.TotalTargetUnitCnt = TotalTargetUnitCnt;
            info.SingleOrderMaxUnit = SingleOrderMaxUnit;
            info.FirstOrderCancelSec = FirstOrderCancelSec;
            info.BeforeHandOrderPriceLevel = BeforeHandOrderPriceLevel;
            info.MaxCancelQty = MaxCancelQty;
            // Copied after NeedSplitOrder and SingleOrderMaxUnit. When this assignment switches
            // the target to true, it overrides those two just-copied values: NeedSplitOrder ends
            // false and SingleOrderMaxUnit ends 1, even if the source holds, say, 3. Otherwise the
            // copied values stay.
            info.IgnoreCheckDepthVolume = IgnoreCheckDepthVolume;
            info.TrigerIntervalTime = TrigerIntervalTime;
        }

        /// <summary>
        /// 检查数据是否有效
        /// </summary>
        /// <returns></returns>
        public int CheckValide()
        {
            // Checks run in order and return the first failing code: 1 for an empty Expression, 2
            // for TotalTargetUnitCnt not positive, 3 for SingleOrderMaxUnit not positive while
            // depth checking is on, 4 for a negative FirstOrderCancelSec, and 0 when all pass.
            // Example: an empty Expression with TotalTargetUnitCnt 0 returns 1, not 2.
            if (string.IsNullOrEmpty(Expression))
            {
                return 1;
            }
            if(TotalTargetUnitCnt<=0)
            {
                return 2;
            }

            // With IgnoreCheckDepthVolume true this check is skipped, so a SingleOrderMaxUnit of 0
            // still passes.
            if (!IgnoreCheckDepthVolume && SingleOrderMaxUnit <= 0)
            {
                return 3;
            }

            if (FirstOrderCancelSec < 0)
            {
                return 4;
            }
            return 0;
        }
    }
}
