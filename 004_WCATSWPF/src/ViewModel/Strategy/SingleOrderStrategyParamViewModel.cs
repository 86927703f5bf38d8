/*
 * Holds the look-through (看穿) parameters, the SPPK participant data, the price-limit protection
 * ratios and the tick/index settings of the single-order strategy parameters. The constructor
 * subscribes the object to its own PropertyChanged. Whenever PriceType or ReplacePriceType
 * changes, IsNeedSPPK is then recomputed from both, so it is true if either one needs participant
 * data.
 */
namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// 单笔挂单的策略参数
    /// </summary>
    public partial class SingleOrderStrategyParamViewModel : Common.BindableBase
    {
        #region 看穿数据
        /// <summary>
        /// 看穿置信度
        /// </summary>
        private double _DegreeOfConfidence = 0.5;
        /// <summary>
        /// Defaults to 0.5 until set from the dialog or by CopyTo.
        /// </summary>
        public double DegreeOfConfidence
        {
            get { return _DegreeOfConfidence; }
            set
            {
                if (_DegreeOfConfidence != value)
                {
                    _DegreeOfConfidence = value;
                    OnPropertyChanged("DegreeOfConfidence");
                }
            }
        }
        private string _SPPK = string.Empty;
        /// <summary>
        /// 市场参与者(soldier|police|king|citizen) 
        /// </summary>
        public string SPPK
        {
            get { return _SPPK; }
            set
            {
                if (_SPPK != value)
                {
                    _SPPK = value;
                    OnPropertyChanged("SPPK");
                }
            }
        }
        #endregion
        #region 滚动看穿
        /// <summary>
        /// 是否需要SPPK(参与者数据)
        /// </summary>
        private bool _IsNeedSPPK = false;
        /// <summary>
        /// Normally derived from the price types, but the setter is public, so CopyTo or a direct
        /// set can change it until the next price-type change recomputes it.
        /// </summary>
        public bool IsNeedSPPK
        {
            get { return _IsNeedSPPK; }
            set
            {
                if (_IsNeedSPPK != value)
                {
                    _IsNeedSPPK = value;
                    OnPropertyChanged("IsNeedSPPK");
                }
            }
        }

        /// <summary>
        /// Hooking its own event means the derivation runs for every change, including those made
        /// by CopyTo and bindings.
        /// </summary>
        public SingleOrderStrategyParamViewModel()
        {
            PropertyChanged += SingleOrderStrategyParamViewModel_PropertyChanged;
        }

        private void SingleOrderStrategyParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // 价格类型变化时，重新判断是否需要参与者数据
            if (e.PropertyName == "PriceType" || e.PropertyName == "ReplacePriceType")
            {
                // Example: PriceType stays ordinary while ReplacePriceType becomes the SPPK type,
                // so IsNeedSPPK becomes true; changing ReplacePriceType back makes it false.
                IsNeedSPPK = IsPriceTypeNeedSPPK(PriceType) || IsPriceTypeNeedSPPK(ReplacePriceType);
            }
        }

        /// <summary>
        /// 该价格类型是否需要SPPK(参与者数据)
        /// </summary>
        public static bool IsPriceTypeNeedSPPK(string priceType)
        {
            // An exact string comparison; null, empty or any other code returns false.
            return priceType == "22";
        }
        #endregion
        #region 涨跌停限制参数
        // 竞价涨跌停限制比例默认0.03
        private double _CallAuctionLimitRatio = 0.03;
        // 连续涨跌停限制比例默认0.03
        private double _ContinuousAuctionLimitRatio = 0.03;
        // 限制竞价不使用比例保护
        private bool _NotUseCallAuctionLimitRatio = false;
        // 限制连续不使用比例保护
        private bool _NotUseContinuousAuctionLimitRatio = false;

        /// <summary>
        /// Both ratios default to 0.03, and the NotUse flags default to false, so protection is on
        /// for a new parameter set.
        /// </summary>
        public double CallAuctionLimitRatio
        {
            get { return _CallAuctionLimitRatio; }
            set
            {
                if (_CallAuctionLimitRatio != value)
                {
                    _CallAuctionLimitRatio = value;
                    OnPropertyChanged("CallAuctionLimitRatio");
                }
            }
        }
        public double ContinuousAuctionLimitRatio
        {
            get { return _ContinuousAuctionLimitRatio; }
            set
            {
                if (_ContinuousAuctionLimitRatio != value)
                {
                    _ContinuousAuctionLimitRatio = value;
                    OnPropertyChanged("ContinuousAuctionLimitRatio");
                }
            }
        }
        /// <summary>
        /// These flags are stored apart from the ratios, so turning protection off keeps the ratio
        /// value for when it is turned back on.
        /// </summary>
        public bool NotUseCallAuctionLimitRatio
        {
            get { return _NotUseCallAuctionLimitRatio; }
            set
            {
                if( _NotUseCallAuctionLimitRatio != value)
                {
                    _NotUseCallAuctionLimitRatio = value;
                    OnPropertyChanged("NotUseCallAuctionLimitRatio");
                }
            }
        }
        public bool NotUseContinuousAuctionLimitRatio
        {
            get { return _NotUseContinuousAuctionLimitRatio; }
            set
            {
                if (_NotUseContinuousAuctionLimitRatio != value)
                {
                    _NotUseContinuousAuctionLimitRatio = value;
                    OnPropertyChanged("NotUseContinuousAuctionLimitRatio");
                }
            }
        }
        #endregion
        #region 价格类型相关参数
        /// <summary>
        /// PriceTicks and ReplacePriceTicks default to 0 and are copied by CopyTo together with
        /// IsTicks and IsReplaceTicks.
        /// </summary>
        private int _PriceTicks;
        public int PriceTicks
        {
            get { return _PriceTicks; }
            set
            {
                if (_PriceTicks != value)
                {
                    _PriceTicks = value;
                    OnPropertyChanged("PriceTicks");
                }
            }
        }
        private int _ReplacePriceTicks;
        public int ReplacePriceTicks
        {
            get { return _ReplacePriceTicks; }
            set
            {
                if (_ReplacePriceTicks != value)
                {
                    _ReplacePriceTicks = value;
                    OnPropertyChanged("ReplacePriceTicks");
                }
            }
        }
        private bool _IsTicks;
        public bool IsTicks
        {
            get { return _IsTicks; }
            set
            {
                if (_IsTicks != value)
                {
                    _IsTicks = value;
                    OnPropertyChanged("IsTicks");
                }
            }
        }
        private bool _IsReplaceTicks;
        public bool IsReplaceTicks
        {
            get { return _IsReplaceTicks; }
            set
            {
                if (_IsReplaceTicks != value)
                {
                    _IsReplaceTicks = value;
                    OnPropertyChanged("IsReplaceTicks");
                }
            }
        }
        /// <summary>
        /// The two index fields default to 0 and are plain stored values with change notification;
        /// no logic in this class reads them.
        /// </summary>
        private int _PriceParamIndex;
        public int PriceParamIndex
        {
            get { return _PriceParamIndex; }
            set
            {
                if (_PriceParamIndex != value)
                {
                    _PriceParamIndex = value;
                    OnPropertyChanged("PriceParamIndex");
                }
            }
        }
        private int _ReplacePriceParamIndex;
        public int ReplacePriceParamIndex
        {
            get { return _ReplacePriceParamIndex; }
            set
            {
                if (_ReplacePriceParamIndex != value)
                {
                    _ReplacePriceParamIndex = value;
                    OnPropertyChanged("ReplacePriceParamIndex");
                }
            }
        }
        #endregion
    }
}
