/*
 * Defines the price and replace (chase) parameters of a single-order strategy: order price, price
 * type, offsets in units, percent or ticks, auto-cancel time and replace count. Every setter
 * raises PropertyChanged only when the value changes. CopyTo writes every settable parameter from
 * both parts of this partial class onto another instance. The amend dialog uses it to push edited
 * values into the live instance's parameters.
 */
namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// 单笔挂单的策略参数
    /// </summary>
    public partial class SingleOrderStrategyParamViewModel : Common.BindableBase
    {
        #region 价格
        /// <summary>
        /// 委托价格，市价时为NaN
        /// </summary>
        private double _OrderPrice = double.NaN;
        /// <summary>
        /// NaN never equals itself, so assigning NaN while the value is already NaN still passes
        /// the check and raises a notification.
        /// </summary>
        public double OrderPrice
        {
            get { return _OrderPrice; }
            set
            {
                if (_OrderPrice != value)
                {
                    _OrderPrice = value;
                    OnPropertyChanged("OrderPrice");
                }
            }
        }
        /// <summary>
        /// 下单价格类型
        /// </summary>
        private string _PriceType = string.Empty;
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
        /// <summary>
        /// 价格偏离，1表示1个小数点的位数
        /// </summary>
        private int _PriceOffset;
        /// <summary>
        /// Used when neither the percent nor the tick mode applies, as chosen by IsPercentOffset
        /// and IsTicks.
        /// </summary>
        public int PriceOffset
        {
            get { return _PriceOffset; }
            set
            {
                if (_PriceOffset != value)
                {
                    _PriceOffset = value;
                    OnPropertyChanged("PriceOffset");
                }
            }
        }
        /// <summary>
        /// 改单后下单价格类型
        /// </summary>
        private string _ReplacePriceType = string.Empty;
        /// <summary>
        /// Changing this, like PriceType, makes the constructor's handler recompute IsNeedSPPK.
        /// </summary>
        public string ReplacePriceType
        {
            get { return _ReplacePriceType; }
            set
            {
                if (_ReplacePriceType != value)
                {
                    _ReplacePriceType = value;
                    OnPropertyChanged("ReplacePriceType");
                }
            }
        }
        /// <summary>
        /// 追单价格偏离，1表示1个小数点的位数
        /// </summary>
        private int _ReplacePriceOffset;
        public int ReplacePriceOffset
        {
            get { return _ReplacePriceOffset; }
            set
            {
                if (_ReplacePriceOffset != value)
                {
                    _ReplacePriceOffset = value;
                    OnPropertyChanged("ReplacePriceOffset");
                }
            }
        }
        /// <summary>
        /// 超时未成交自动撤单时间，0或负数表示不处理
        /// </summary>
        private int _AutoCancelSel;
        /// <summary>
        /// Backed by _AutoCancelSel; the property name AutoCancelSec is what bindings and CopyTo
        /// use.
        /// </summary>
        public int AutoCancelSec
        {
            get { return _AutoCancelSel; }
            set
            {
                if (_AutoCancelSel != value)
                {
                    _AutoCancelSel = value;
                    OnPropertyChanged("AutoCancelSec");
                }
            }
        }
        #endregion
        #region 杂项/改单次数
        /// <summary>
        /// 最大改单次数/追单次数
        /// </summary>
        private const int _MaxReplaceNum = 5;
        /// <summary>
        /// A fixed read-only value of 5 that CopyTo does not copy; the NumReplace setter does not
        /// clamp against it.
        /// </summary>
        public int MaxReplaceNum
        {
            get { return _MaxReplaceNum; }
        }
        /// <summary>
        /// 改单次数/追单次数，0表示不改单
        /// </summary>
        private int _NumReplace;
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
        /// 允许挂单收盘
        /// </summary>
        private bool _AllowPendingLastOrder;
        public bool AllowPendingLastOrder
        {
            get { return _AllowPendingLastOrder; }
            set
            {
                if (_AllowPendingLastOrder != value)
                {
                    _AllowPendingLastOrder = value;
                    OnPropertyChanged("AllowPendingLastOrder");
                }
            }
        }
        #endregion
        #region 价格偏离
        private double _PriceOffsetPercent;
        /// <summary>
        /// 价格偏离百分比数值
        /// </summary>
        public double PriceOffsetPercent
        {
            get => _PriceOffsetPercent;
            set
            {
                if (_PriceOffsetPercent != value)
                {
                    _PriceOffsetPercent = value;
                    OnPropertyChanged("PriceOffsetPercent");
                }
            }
        }
        private double _ReplacePriceOffsetPercent;
        /// <summary>
        /// 改单价格偏离百分比数值
        /// </summary>
        public double ReplacePriceOffsetPercent
        {
            get => _ReplacePriceOffsetPercent;
            set
            {
                if (_ReplacePriceOffsetPercent != value)
                {
                    _ReplacePriceOffsetPercent = value;
                    OnPropertyChanged("ReplacePriceOffsetPercent");
                }
            }
        }
        /// <summary>
        /// 是否百分比偏离价格
        /// </summary>
        private bool _IsPercentOffset = true;
        /// <summary>
        /// Both IsPercentOffset and IsReplacePercentOffset default to true, so a fresh parameter
        /// set uses percent offsets.
        /// </summary>
        public bool IsPercentOffset
        {
            get => _IsPercentOffset;
            set
            {
                if (_IsPercentOffset != value)
                {
                    _IsPercentOffset = value;
                    OnPropertyChanged("IsPercentOffset");
                }
            }
        }
        /// <summary>
        /// 是否追单价格百分比偏离价格
        /// </summary>
        private bool _IsReplacePercentOffset = true;
        public bool IsReplacePercentOffset
        {
            get => _IsReplacePercentOffset;
            set
            {
                if (_IsReplacePercentOffset != value)
                {
                    _IsReplacePercentOffset = value;
                    OnPropertyChanged("IsReplacePercentOffset");
                }
            }
        }
        #endregion
        #region 参数拷贝
        /// <summary>
        /// 将本参数拷贝到目标参数
        /// </summary>
        public void CopyTo(SingleOrderStrategyParamViewModel param)
        {
            // A null target is ignored rather than throwing.
            if (param == null)
                return;
            // Each assignment goes through the target's setter, so it notifies only for values
            // that actually differ.
            param.OrderPrice = OrderPrice;
            // Setting PriceType and ReplacePriceType on the target fires its handler and
            // recomputes IsNeedSPPK there. The later IsNeedSPPK line then overwrites that result
            // with this object's value.
            param.PriceType = PriceType;
            param.PriceOffset = PriceOffset;
            param.ReplacePriceType = ReplacePriceType;
            param.ReplacePriceOffset = ReplacePriceOffset;
            param.AutoCancelSec = AutoCancelSec;
            param.NumReplace = NumReplace;
            param.AllowPendingLastOrder = AllowPendingLastOrder;
            param.PriceOffsetPercent = PriceOffsetPercent;
            param.ReplacePriceOffsetPercent = ReplacePriceOffsetPercent;
            param.IsPercentOffset = IsPercentOffset;
            param.IsReplacePercentOffset = IsReplacePercentOffset;
            param.DegreeOfConfidence = DegreeOfConfidence;
            param.SPPK = SPPK;
            param.IsNeedSPPK = IsNeedSPPK;
            param.CallAuctionLimitRatio = CallAuctionLimitRatio;
            param.ContinuousAuctionLimitRatio = ContinuousAuctionLimitRatio;
            param.NotUseCallAuctionLimitRatio = NotUseCallAuctionLimitRatio;
            param.NotUseContinuousAuctionLimitRatio = NotUseContinuousAuctionLimitRatio;
            param.PriceTicks = PriceTicks;
            param.ReplacePriceTicks = ReplacePriceTicks;
            param.IsTicks = IsTicks;
            param.IsReplaceTicks = IsReplaceTicks;
            // The index fields are copied last along with the tick settings; MaxReplaceNum is a
            // constant and is not copied.
            param.PriceParamIndex = PriceParamIndex;
            param.ReplacePriceParamIndex = ReplacePriceParamIndex;
        }
        #endregion
    }
}
