/*
 * Holds the price settings of a strategy order: the primary price with its type and tick or
 * percent offset, and the reference price type with offsets for replacement orders. It also holds
 * the auto-cancel seconds and the replacement count, checked against a fixed cap. Each settable
 * property raises PropertyChanged under its own name only when the value changes;
 * StrategyOrderParamViewModel depends on those names. CopyTo copies every settable value, and
 * CheckValide returns the first failing rule as a code.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    public class StrategyOrderParam : BindableBase
    {
        /// <summary>
        /// Starts as NaN. Because NaN never equals itself, assigning NaN again still passes the
        /// inequality check and raises PropertyChanged.
        /// </summary>
        private double _OrderPrice = double.NaN;
        /// <summary>
        /// 首选价格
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


        private string _PriceType = string.Empty;
        /// <summary>
        /// 首选价格类型
        /// </summary>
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
        /// Defaults to 0 ticks, as do the other offsets.
        /// </summary>
        private int _PriceOffsetTicks;
        /// <summary>
        /// 首选价格偏离
        /// </summary>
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


        private string _ReplacePriceType = string.Empty;
        /// <summary>
        /// 追单参考价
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


        private int _ReplacePriceOffsetTicks;
        /// <summary>
        /// 追价价格偏离
        /// </summary>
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
        /// The field name differs from the property. The notification string is the property name,
        /// which is what listeners compare against.
        /// </summary>
        private int _AutoCancelSel;
        /// <summary>
        /// 自动下撤秒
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

        /// <summary>
        /// Defaults to 5 and can be changed only through the constructor taking maxReplaceNum.
        /// </summary>
        private int _MaxReplaceNum = 5;
        /// <summary>
        /// 最大追单次数
        /// </summary>
        public int MaxReplaceNum
        {
            // Read-only, so it never raises PropertyChanged and stays fixed for the instance's
            // lifetime.
            get { return _MaxReplaceNum; }
        }


        private int _NumReplace;
        /// <summary>
        /// 追单次数
        /// </summary>
        public int NumReplace
        {
            get { return _NumReplace; }
            set
            {
                if(_NumReplace != value)
                {
                    _NumReplace = value;
                    OnPropertyChanged("NumReplace");
                }
            }
        }


        /// <summary>
        /// Stored as a fraction. StrategyOrderParamViewModel divides the displayed value by 100
        /// before writing here, so 0.5 on screen is stored as 0.005.
        /// </summary>
        private double _PriceOffsetPercent;
        /// <summary>
        /// 首选价格偏离百分比
        /// </summary>
        public double PriceOffsetPercent
        {
            get { return _PriceOffsetPercent; }
            set
            {
                if(_PriceOffsetPercent != value)
                {
                    _PriceOffsetPercent = value;
                    OnPropertyChanged("PriceOffsetPercent");
                }
            }
        }


        private double _ReplacePriceOffsetPercent;
        /// <summary>
        /// 追价价格偏离百分比
        /// </summary>
        public double ReplacePriceOffsetPercent
        {
            get { return _ReplacePriceOffsetPercent; }
            set
            {
                if(_ReplacePriceOffsetPercent != value)
                {
                    _ReplacePriceOffsetPercent = value;
                    OnPropertyChanged("ReplacePriceOffsetPercent");
                }
            }
        }

        /// <summary>
        /// 是否是百分比偏离
        /// </summary>
        private bool _IsPercentOffset;
        public bool IsPercentOffset
        {
            get { return _IsPercentOffset; }
            set
            {
                if(_IsPercentOffset != value)
                {
                    _IsPercentOffset = value;
                    OnPropertyChanged("IsPercentOffset");
                }
            }
        }

        /// <summary>
        /// 是否是追单百分比偏离
        /// </summary>
        private bool _IsReplacePercentOffset;
        public bool IsReplacePercentOffset
        {
            get { return _IsReplacePercentOffset; }
            set
            {
                if (_IsReplacePercentOffset != value)
                {
                    _IsReplacePercentOffset = value;
                    OnPropertyChanged("IsReplacePercentOffset");
                }
            }
        }

        public StrategyOrderParam() {}

        /// <summary>
        /// The cap is not range-checked. With a cap of 0, any positive NumReplace fails CheckValide
        /// with code 3.
        /// </summary>
        public StrategyOrderParam(int maxReplaceNum)
        {
            _MaxReplaceNum = maxReplaceNum;
        }

        /// <summary>
        /// A null target is ignored. MaxReplaceNum is not copied, so the target validates against
        /// its own cap. For example, NumReplace 8 copied from a cap-10 instance into a default-cap
        /// instance makes the copy return 3.
        /// </summary>
        public virtual void CopyTo(StrategyOrderParam param)
        {
            if (param == null)
            {
                return;
            }
            param.OrderPrice = this.OrderPrice;
            param.PriceType = this.PriceType;
            param.PriceOffsetTicks = this.PriceOffsetTicks;
            param.ReplacePriceType = this.ReplacePriceType;
            param.ReplacePriceOffsetTicks = this.ReplacePriceOffsetTicks;
            param.AutoCancelSec = this.AutoCancelSec;
            param.NumReplace = this.NumReplace;
            param.PriceOffsetPercent = this.PriceOffsetPercent;
            param.ReplacePriceOffsetPercent = this.ReplacePriceOffsetPercent;
            param.IsPercentOffset = this.IsPercentOffset;
            param.IsReplacePercentOffset = this.IsReplacePercentOffset;
        }

        /// <summary>
        /// Returns 1 for an empty price type, 2 for an empty replacement price type, and 3 when
        /// NumReplace exceeds the cap. NumReplace equal to the cap passes, and OrderPrice is not
        /// checked.
        /// </summary>
        public virtual int CheckValide()
        {
            if(string.IsNullOrEmpty(this.PriceType))
            {
                return 1;
            }
            if(string.IsNullOrEmpty(this.ReplacePriceType))
            {
                return 2;
            }
            if(this.NumReplace > this.MaxReplaceNum)
            {
                return 3;
            }
            return 0;
        }
    }
}
