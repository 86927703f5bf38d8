/*
 * Bindable holder for the tuning parameters of a basket derivative strategy. It covers the trigger
 * basis, order count and limits, timing intervals, two breakout direction flags and the
 * market-data time-difference check. Each setter raises PropertyChanged only on a real change.
 * CopyTo pushes every value into another instance, which the instance view model uses to seed its
 * update window before comparing fields.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    public class BDSOtherParam : BindableBase
    {
        /// <summary>
        /// Defaults to 0.0, and DoUpdateInstance sends it as the trigger price difference.
        /// </summary>
        private double _TriggerBasis = 0.0;
        /// <summary>
        /// 触发基差,用户在UI界面输入
        /// </summary>
        public double TriggerBasis
        {
            get
            {
                return _TriggerBasis;
            }
            set
            {
                if (_TriggerBasis != value)
                {
                    _TriggerBasis = value;
                    OnPropertyChanged("TriggerBasis");
                }
            }
        }

        /// <summary>
        /// Defaults to 1, and DoUpdateInstance sends it as the trigger single quantity.
        /// </summary>
        private int _SingleOrderCount = 1;
        /// <summary>
        /// 委托笔数,用户在UI界面输入
        /// </summary>
        public int SingleOrderCount
        {
            get
            {
                return _SingleOrderCount;
            }
            set
            {
                if (_SingleOrderCount != value)
                {
                    _SingleOrderCount = value;
                    OnPropertyChanged("SingleOrderCount");
                }
            }
        }

        /// <summary>
        /// Defaults to 5. It is not among the fields DoUpdateInstance compares, so changing only
        /// this value while paused sends no update.
        /// </summary>
        private int _OrderInterval = 5;
        public int OrderInterval
        {
            get
            {
                return _OrderInterval;
            }
            set
            {
                if (_OrderInterval != value)
                {
                    _OrderInterval = value;
                    OnPropertyChanged("OrderInterval");
                }
            }
        }

        /// <summary>
        /// Defaults to 0 and is included in the live update config.
        /// </summary>
        private int _MaxPlacingQty;
        /// <summary>
        /// 最大在途数量,用户在UI界面输入
        /// </summary>
        public int MaxPlacingQty
        {
            get
            {
                return _MaxPlacingQty;
            }
            set
            {
                if (_MaxPlacingQty != value)
                {
                    _MaxPlacingQty = value;
                    OnPropertyChanged("MaxPlacingQty");
                }
            }
        }

        /// <summary>
        /// Defaults to 0 and is sent as the maximum unbalance amount in a live update.
        /// </summary>
        private double _MaxUnBlanceAmt;
        /// <summary>
        /// 最大失衡金额,用户在UI界面输入
        /// </summary>
        public double MaxUnBlanceAmt
        {
            get
            {
                return _MaxUnBlanceAmt;
            }
            set
            {
                if (_MaxUnBlanceAmt != value)
                {
                    _MaxUnBlanceAmt = value;
                    OnPropertyChanged("MaxUnBlanceAmt");
                }
            }
        }

        /// <summary>
        /// Defaults to 600 and is included in the live update config.
        /// </summary>
        private int _MaxRejectCount = 600;
        /// <summary>
        /// 最大废单数量,用户在UI界面输入
        /// </summary>
        public int MaxRejectCount
        {
            get
            {
                return _MaxRejectCount;
            }
            set
            {
                if (_MaxRejectCount != value)
                {
                    _MaxRejectCount = value;
                    OnPropertyChanged("MaxRejectCount");
                }
            }
        }

        /// <summary>
        /// Defaults to 0. Like OrderInterval, it is left out of live updates.
        /// </summary>
        private int _OrderFullFilledIntervalTime;
        /// <summary>
        /// 委托完全成交后间隔时间
        /// </summary>
        public int OrderFullFilledIntervalTime
        {
            get
            {
                return _OrderFullFilledIntervalTime;
            }
            set
            {
                if (_OrderFullFilledIntervalTime != value)
                {
                    _OrderFullFilledIntervalTime = value;
                    OnPropertyChanged("OrderFullFilledIntervalTime");
                }
            }
        }

        /// <summary>
        /// Nothing here keeps this flag and IsUpNotBuyDownNotSell from both being true.
        /// </summary>
        private bool _IsUpNotSellDownNotBuy;
        /// <summary>
        /// 上破不买下破不卖
        /// </summary>
        public bool IsUpNotSellDownNotBuy
        {
            get
            {
                return _IsUpNotSellDownNotBuy;
            }
            set
            {
                this.UpdateProperty(ref _IsUpNotSellDownNotBuy, value);
            }
        }

        private bool _IsUpNotBuyDownNotSell;
        /// <summary>
        /// 上破不卖下破不买
        /// </summary>
        public bool IsUpNotBuyDownNotSell
        {
            get
            {
                return _IsUpNotBuyDownNotSell;
            }
            set
            {
                this.UpdateProperty(ref _IsUpNotBuyDownNotSell, value);
            }
        }

        /// <summary>
        /// Off by default. When it is on, DoUpdateInstance rejects a MaxMarketDataTimeDiffSec of
        /// zero.
        /// </summary>
        private bool _IsMarketDataTimeDiffCheck;
        /// <summary>
        /// 行情推送时间差校验
        /// </summary>
        public bool IsMarketDataTimeDiffCheck
        {
            get
            {
                return _IsMarketDataTimeDiffCheck;
            }
            set
            {
                this.UpdateProperty(ref _IsMarketDataTimeDiffCheck, value);
            }
        }

        /// <summary>
        /// Defaults to 2 and holds fractional values. A live update sends it only while the check
        /// is on, and sends "0" otherwise.
        /// </summary>
        private double _MaxMarketDataTimeDiffSec = 2;
        /// <summary>
        /// 最大行情推送时间差
        /// </summary>
        public double MaxMarketDataTimeDiffSec
        {
            get
            {
                return _MaxMarketDataTimeDiffSec;
            }
            set
            {
                this.UpdateProperty(ref _MaxMarketDataTimeDiffSec, value);
            }
        }

        /// <summary>
        /// Copies all eleven properties through their setters, so the target raises notifications
        /// only for values that differ. A null target is ignored.
        /// </summary>
        public void CopyTo(BDSOtherParam param)
        {
            if (param == null) return;

            param.TriggerBasis = this.TriggerBasis;
            param.SingleOrderCount = this.SingleOrderCount;
            param.OrderInterval = this.OrderInterval;
            param.MaxPlacingQty = this.MaxPlacingQty;
            param.MaxUnBlanceAmt = this.MaxUnBlanceAmt;
            param.MaxRejectCount = this.MaxRejectCount;
            param.OrderFullFilledIntervalTime = this.OrderFullFilledIntervalTime;
            param.IsUpNotBuyDownNotSell = this.IsUpNotBuyDownNotSell;
            param.IsUpNotSellDownNotBuy = this.IsUpNotSellDownNotBuy;
            param.IsMarketDataTimeDiffCheck = this.IsMarketDataTimeDiffCheck;
            param.MaxMarketDataTimeDiffSec = this.MaxMarketDataTimeDiffSec;
        }
    }
}
