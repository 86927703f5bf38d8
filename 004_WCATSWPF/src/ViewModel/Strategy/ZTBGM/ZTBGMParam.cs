/*
 * ZTBGMParam holds one strategy instance's settings as bindable properties. ParamFlag ("A", "B" or
 * "C") chooses which buy condition ZTBGMUtils.ParamToDic sends: filled volume, bid-one volume or
 * minimum single match volume. Ratios are kept as fractions (0.80 for 80%) and time in minutes,
 * and the conversion to percent and seconds happens in ZTBGMUtils. ZTBGMParamEx adds
 * percent-scaled mirrors of NotifyRatio and CancelRatio for the settings window. It keeps each
 * pair in step through its own setters and a PropertyChanged handler that it subscribes to in its
 * constructor.
 */
using System;
using System.ComponentModel;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ZTBGM
{
    /// <summary>
    /// 一打停策略参数
    /// </summary>
    public class ZTBGMParam : BindableBase
    {
        /// <summary>
        /// 参数类型：成交类型
        /// </summary>
        public static readonly string _FillFlag = "A";
        /// <summary>
        /// 参数类型：买一量类型
        /// </summary>
        public static readonly string _Bid1VolumeFlag = "B";
        /// <summary>
        /// 参数类型：最小单笔成交量类型
        /// </summary>
        public static readonly string _MinSingleMatchVolumeFlag = "C";

        /// <summary>
        /// Kept in plain currency units; the settings window stores its default divided by 10000.
        /// </summary>
        private double _TargetAmount;
        /// <summary>
        /// 目标金额
        /// </summary>
        public double TargetAmount
        {
            get { return _TargetAmount; }
            set
            {
                if (_TargetAmount != value)
                {
                    _TargetAmount = value;
                    OnPropertyChanged("TargetAmount");
                }
            }
        }

        /// <summary>
        /// The bid-one volume threshold; ParamToDic sends it as minBuy1VolToBuy only when ParamFlag
        /// is neither "A" nor "C".
        /// </summary>
        private long _OrderAccQty;
        /// <summary>
        /// 买一最低挂量
        /// </summary>
        public long OrderAccQty
        {
            get { return _OrderAccQty; }
            set
            {
                if (_OrderAccQty != value)
                {
                    _OrderAccQty = value;
                    OnPropertyChanged("OrderAccQty");
                }
            }
        }

        /// <summary>
        /// Kept in minutes; ParamToDic sends it as seconds, so 3 becomes "180".
        /// </summary>
        private double _ValidMinutes;
        /// <summary>
        /// 有效时间 (分钟)
        /// </summary>
        public double ValidMinutes
        {
            get { return _ValidMinutes; }
            set
            {
                if (_ValidMinutes != value)
                {
                    _ValidMinutes = value;
                    OnPropertyChanged("ValidMinutes");
                }
            }
        }

        /// <summary>
        /// Kept as a fraction; ParamToDic multiplies by 100, so 0.80 is sent as "80".
        /// </summary>
        private double _NotifyRatio;
        /// <summary>
        /// 达到 xx%（如80）通知
        /// </summary>
        public double NotifyRatio
        {
            get { return _NotifyRatio; }
            set
            {
                if (_NotifyRatio != value)
                {
                    _NotifyRatio = value;
                    OnPropertyChanged("NotifyRatio");
                }
            }
        }

        /// <summary>
        /// Same fraction scale as NotifyRatio; 0.60 is sent as "60".
        /// </summary>
        private double _CancelRatio;
        /// <summary>
        /// 达到 xx%（如80）取消
        /// </summary>
        public double CancelRatio
        {
            get { return _CancelRatio; }
            set
            {
                if (_CancelRatio != value)
                {
                    _CancelRatio = value;
                    OnPropertyChanged("CancelRatio");
                }
            }
        }

        /// <summary>
        /// Sent under the markVol key whatever ParamFlag is.
        /// </summary>
        private int _AddFeatureNumber;
        /// <summary>
        /// 终止增加特征码 N 次
        /// </summary>
        public int AddFeatureNumber
        {
            get { return _AddFeatureNumber; }
            set
            {
                if (_AddFeatureNumber != value)
                {
                    _AddFeatureNumber = value;
                    OnPropertyChanged("AddFeatureNumber");
                }
            }
        }

        /// <summary>
        /// Defaults to true; in the bid-one branch of ParamToDic, false drops the time and both
        /// ratios from the output.
        /// </summary>
        private bool _IsAlterAndCancel = true;
        /// <summary>
        /// 是否在一打停条件失败时，启动提醒和撤销
        /// </summary>
        public bool IsAlterAndCancel
        {
            get { return _IsAlterAndCancel; }
            set
            {
                if (_IsAlterAndCancel != value)
                {
                    _IsAlterAndCancel = value;
                    OnPropertyChanged("IsAlterAndCancel");
                }
            }
        }

        /// <summary>
        /// Used only when ParamFlag is "A"; a positive value read back by FillInstanceFromDic also
        /// sets ParamFlag to "A".
        /// </summary>
        private long _MatchFillVolume;
        /// <summary>
        /// 成交量
        /// </summary>
        public long MatchFillVolume
        {
            get { return _MatchFillVolume; }
            set
            {
                if (_MatchFillVolume != value)
                {
                    _MatchFillVolume = value;
                    OnPropertyChanged("MatchFillVolume");
                }
            }
        }

        /// <summary>
        /// Used only when ParamFlag is "C"; FillInstanceFromDic picks "C" when this is positive and
        /// MatchFillVolume is not.
        /// </summary>
        private long _MinSingleMatchVolume;
        /// <summary>
        /// 最小单笔成交量
        /// </summary>
        public long MinSingleMatchVolume
        {
            get { return _MinSingleMatchVolume; }
            set
            {
                if (_MinSingleMatchVolume != value)
                {
                    _MinSingleMatchVolume = value;
                    OnPropertyChanged("MinSingleMatchVolume");
                }
            }
        }

        /// <summary>
        /// Starts at the bid-one flag "B", which ParamToDic also uses for any value that is neither
        /// "A" nor "C".
        /// </summary>
        private string _ParamFlag = _Bid1VolumeFlag;
        /// <summary>
        /// 用于区分用户该用哪种参数，参考取值 ZTBGMParam._FillFlag  ZTBGMParam._Bid1VolumeFlag
        /// </summary>
        public string ParamFlag
        {
            get { return _ParamFlag; }
            set
            {
                if (_ParamFlag != value)
                {
                    _ParamFlag = value;
                    OnPropertyChanged("ParamFlag");
                }
            }
        }


        /// <summary>
        /// Copies every setting into another instance through its setters, so the target raises
        /// PropertyChanged for each changed value. A ZTBGMParamEx target also updates its percent
        /// mirrors.
        /// </summary>
        public void CopyTo(ZTBGMParam param)
        {
            // A null target is ignored, and nothing is copied.
            if (param == null)
            {
                return;
            }

            param.TargetAmount = this.TargetAmount;
            param.OrderAccQty = this.OrderAccQty;
            param.ValidMinutes = this.ValidMinutes;
            param.NotifyRatio = this.NotifyRatio;
            param.CancelRatio = this.CancelRatio;
            param.AddFeatureNumber = this.AddFeatureNumber;
            param.IsAlterAndCancel = this.IsAlterAndCancel;
            param.MatchFillVolume = this.MatchFillVolume;
            param.MinSingleMatchVolume = this.MinSingleMatchVolume;
            param.ParamFlag = this.ParamFlag;
        }
    }

    /// <summary>
    /// 是公共参数设置窗口的辅助类，不是真正的参数类！
    /// 
    /// [NotifyPropertyChanged的作用：上下文绑定属性
    /// NotifyRatio ,HundredNotifyRatio 这两个属性是同一个参数的两种表示，当其中一个修改时，另一个也要跟着修改，以触发界面更新
    /// CancelRatio ,HundredCancelRatio - 同上
    /// ]
    /// </summary>
    public class ZTBGMParamEx : ZTBGMParam
    {
        /// <summary>
        /// Percent form of NotifyRatio, so 80 here pairs with 0.80 there.
        /// </summary>
        private double _HundredNotifyRatio;
        /// <summary>
        /// 达到 zz%（如80）通知
        /// </summary>
        public double HundredNotifyRatio 
        {
            get { return _HundredNotifyRatio; }
            set
            {
                if (_HundredNotifyRatio != value)
                {
                    _HundredNotifyRatio = value;
                    OnPropertyChanged("HundredNotifyRatio");

                    // NaN != NaN, so the change checks never stop a NaN assignment. This guard
                    // skips the update when both sides are NaN, which keeps the two setters from
                    // calling each other endlessly.
                    if (!Double.IsNaN(NotifyRatio) || !Double.IsNaN(value))
                    {
                        // Setting NotifyRatio fires the handler below, which writes NotifyRatio *
                        // 100 back here. The cycle ends once the recomputed value equals the
                        // stored one and the != check fails.
                        NotifyRatio = value / 100.0;
                    }
                }
            }
        }

        private double _HundredCancelRatio;
        /// <summary>
        /// 达到 zz%（如80）取消
        /// </summary>
        public double HundredCancelRatio
        {
            get { return _HundredCancelRatio; }
            set
            {
                if (_HundredCancelRatio != value)
                {
                    _HundredCancelRatio = value;
                    OnPropertyChanged("HundredCancelRatio");

                    if (!Double.IsNaN(CancelRatio) || !Double.IsNaN(value))
                    {
                        // Same round trip as HundredNotifyRatio, for the cancel pair.
                        CancelRatio = value / 100.0;
                    }
                }
            }
        }



        public ZTBGMParamEx()
        {
            // The class listens to its own PropertyChanged, so any code that sets the base ratios,
            // CopyTo included, also updates the mirrors.
            PropertyChanged += ZTBGMParamEx_PropertyChanged;
        }

        /// <summary>
        /// Handles the fraction-to-percent direction, the reverse of the Hundred setters; other
        /// property names are ignored.
        /// </summary>
        private void ZTBGMParamEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NotifyRatio")
            {
                if (!Double.IsNaN(NotifyRatio) || !Double.IsNaN(HundredNotifyRatio))
                {
                    // Example: NotifyRatio set to 0.6 gives HundredNotifyRatio 60, whose setter
                    // then writes 0.6 back and stops at the unchanged-value check.
                    HundredNotifyRatio = NotifyRatio * 100.0;
                }
            }
            else if (e.PropertyName == "CancelRatio")
            {
                if (!Double.IsNaN(CancelRatio) || !Double.IsNaN(HundredCancelRatio))
                {
                    HundredCancelRatio = CancelRatio * 100.0;
                }
            }
        }
    }
}
