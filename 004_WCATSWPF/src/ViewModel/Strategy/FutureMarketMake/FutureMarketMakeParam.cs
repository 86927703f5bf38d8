/*
 * Holds the market-making strategy's input values as bindable properties, each raising a change
 * notice only when its value changes. CopyTo writes all eight values into another instance and
 * ignores a null target. Because FutureMarketMakeParamViewModel derives from this class, the same
 * method moves values between the dialog and a strategy instance in either direction.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureMarketMake
{
    public class FutureMarketMakeParam : BindableBase
    {
        #region 基本参数
        //策略交易时段：日盘9:00 -- 15:00；夜盘21:00 -- 23:30
        private DateTime _StartTime;
        public DateTime StartTime
        {
            get { return _StartTime; }
            set
            {
                if (_StartTime != value)
                {
                    _StartTime = value;
                    OnPropertyChanged("StartTime");
                }
            }
        }

        private DateTime _EndTime;
        public DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                if (_EndTime != value)
                {
                    _EndTime = value;
                    OnPropertyChanged("EndTime");
                }
            }
        }

        /// <summary>
        /// Filled from the commodity's tick size when a symbol is chosen; FormatStr is derived from
        /// its decimal scale.
        /// </summary>
        private decimal _TickSize;
        public decimal TickSize
        {
            get { return _TickSize; }
            set
            {
                if (_TickSize != value)
                {
                    _TickSize = value;
                    OnPropertyChanged("TickSize");
                }
            }
        }

        /// <summary>
        /// Defaults to 0, which CheckValide rejects, so the user must enter a value from 1 to 1000.
        /// </summary>
        private int _MaxSingleLegVolume;
        public int MaxSingleLegVolume
        {
            get { return _MaxSingleLegVolume; }
            set
            {
                if (_MaxSingleLegVolume != value)
                {
                    _MaxSingleLegVolume = value;
                    OnPropertyChanged("MaxSingleLegVolume");
                }
            }
        }
        private int _OrderVolume;
        public int OrderVolume
        {
            get { return _OrderVolume; }
            set
            {
                if (_OrderVolume != value)
                {
                    _OrderVolume = value;
                    OnPropertyChanged("OrderVolume");
                }
            }
        }

        /// <summary>
        /// Starts at 2, inside the range greater than 0 and at most 1000 that CheckValide accepts.
        /// </summary>
        private double _CancelTimeOut = 2;
        public double CancelTimeOut
        {
            get { return _CancelTimeOut; }
            set
            {
                if (_CancelTimeOut != value)
                {
                    _CancelTimeOut = value;
                    OnPropertyChanged("CancelTimeOut");
                }
            }
        }

        /// <summary>
        /// Set from the start flag passed to AddStrategy, not from the dialog's inputs.
        /// </summary>
        private bool _IsBeginAtOnce;
        public bool IsBeginAtOnce
        {
            get { return _IsBeginAtOnce; }
            set
            {
                if (_IsBeginAtOnce != value)
                {
                    _IsBeginAtOnce = value;
                    OnPropertyChanged("IsBeginAtOnce");
                }
            }
        }


        /// <summary>
        /// A standard numeric format string: "F2" shows two decimals. It is replaced by "F" plus
        /// the tick size's scale when a known symbol is chosen.
        /// </summary>
        private string _FormatStr= "F2";
        public string FormatStr
        {
            get { return _FormatStr; }
            set
            {
                if (_FormatStr != value)
                {
                    _FormatStr = value;
                    OnPropertyChanged("FormatStr");
                }
            }
        }
        #endregion

        /// <summary>
        /// Copies every property this class declares; properties added by derived classes, such as
        /// CurrentSymbolLotSize, are not copied.
        /// </summary>
        public void CopyTo(FutureMarketMakeParam param)
        {
            if (param == null)
            {
                return;
            }
            param.StartTime = this.StartTime;
            param.EndTime = this.EndTime;
            param.TickSize = this.TickSize;
            param.MaxSingleLegVolume = this.MaxSingleLegVolume;
            param.OrderVolume = this.OrderVolume;
            param.IsBeginAtOnce = this.IsBeginAtOnce;
            param.CancelTimeOut = this.CancelTimeOut;
            param.FormatStr = this.FormatStr;
        }
    }
}
