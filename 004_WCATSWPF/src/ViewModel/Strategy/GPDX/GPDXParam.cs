/*
 * Holds the editable GPDX strategy parameters and keeps related fields consistent as they change.
 * SpreadThreshold and TrendReverseThreshold each have a Hundred twin that mirrors them at 100
 * times the value, in both directions. Setting MaxPositionUseQtyMaximum starts a chain in the
 * PropertyChanged handler: MaxPositionUseQty is clamped, the quantity choice list is rebuilt from
 * lot-rounded fractions of the maximum, and quantities still at zero take defaults from that list.
 * Changes to MaxPositionUseQty or EnableBalancePosition then cap MaxNetBuyQty. CopyTo moves the
 * user-set values between instances, and GPDXParamEx adds a yes/no switch kept in step with
 * StopClosePnl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXParam : BaseViewModel
    {
        private double _SpreadThreshold = double.NaN; 
        public double SpreadThreshold
        {
            get { return _SpreadThreshold; }
            set
            {
                if (_SpreadThreshold != value)
                {
                    _SpreadThreshold = value;
                    OnPropertyChanged("SpreadThreshold");
                    // Keeps HundredSpreadThreshold at 100 times this value. Example: setting 0.003
                    // sets the twin to 0.3, whose setter writes 0.3 / 100 back here; the equality
                    // check stops the exchange once that matches the stored value. Setting NaN
                    // passes NaN to the twin, whose own test then finds both values NaN and stops.
                    if (!double.IsNaN(HundredSpreadThreshold) || !double.IsNaN(value))
                    {
                        HundredSpreadThreshold = value * 100;
                    }
                    
                }
            }
        }

        private double _HundredSpreadThreshold = double.NaN;
        public double HundredSpreadThreshold
        {
            get { return _HundredSpreadThreshold; }
            set
            {
                if (_HundredSpreadThreshold != value)
                {
                    _HundredSpreadThreshold = value;
                    OnPropertyChanged("HundredSpreadThreshold");                    

                    // This is the reverse side of the mirror. A value entered at the larger scale,
                    // such as 0.15, stores 0.0015 in SpreadThreshold.
                    if (!double.IsNaN(SpreadThreshold) || !double.IsNaN(value))
                    {
                        SpreadThreshold = _HundredSpreadThreshold / 100;
                    }
                }
            }
        }

        private double _TrendReverseThreshold = double.NaN;
        public double TrendReverseThreshold
        {
            get { return _TrendReverseThreshold; }
            set
            {
                if (_TrendReverseThreshold != value)
                {
                    _TrendReverseThreshold = value;
                    OnPropertyChanged("TrendReverseThreshold");
                    // As with SpreadThreshold, the NaN test skips the mirror when both are NaN;
                    // NaN != NaN, so setting NaN would keep the two setters calling each other.
                    if (!double.IsNaN(HundredTrendReverseThreshold) || !double.IsNaN(value))
                    {
                        HundredTrendReverseThreshold = value * 100;
                    }
                }
            }
        }

        private double _HundredTrendReverseThreshold = double.NaN;
        public double HundredTrendReverseThreshold
        {
            get { return _HundredTrendReverseThreshold; }
            set
            {
                if (_HundredTrendReverseThreshold != value)
                {
                    _HundredTrendReverseThreshold = value;
                    OnPropertyChanged("HundredTrendReverseThreshold");
                    // This is the reverse side of the trend mirror. The 0.0002 default from
                    // GPDXParamEx appears here as 0.02.
                    if (!double.IsNaN(TrendReverseThreshold) || !double.IsNaN(value))
                    {
                        TrendReverseThreshold = _HundredTrendReverseThreshold / 100;
                    }
                }
            }
        }

        private int _EachOrderQty;
        public int EachOrderQty
        {
            get { return _EachOrderQty; }
            set
            {
                // Zero counts as unset: PositionUseSelectList fills it from the fourth list entry
                // when the list has at least four.
                if (_EachOrderQty != value)
                {
                    _EachOrderQty = value;
                    OnPropertyChanged("EachOrderQty");
                }
            }
        }

        private int _AutoCancelSec;
        public int AutoCancelSec
        {
            get { return _AutoCancelSec; }
            set
            {
                if (_AutoCancelSec != value)
                {
                    _AutoCancelSec = value;
                    OnPropertyChanged("AutoCancelSec");
                }
            }
        }

        private int _ReplaceMaxCount;
        public int ReplaceMaxCount
        {
            get { return _ReplaceMaxCount; }
            set
            {
                if (_ReplaceMaxCount != value)
                {
                    _ReplaceMaxCount = value;
                    OnPropertyChanged("ReplaceMaxCount");
                }
            }
        }

        private DateTime _BeginTime = DateTime.MinValue;
        public DateTime BeginTime
        {
            get { return _BeginTime; }
            set
            {
                if (_BeginTime != value)
                {
                    _BeginTime = value;
                    OnPropertyChanged("BeginTime");
                }
            }
        }

        private DateTime _EndTime = DateTime.MinValue;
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

        private int _MaxPositionUseQty;

        public int MaxPositionUseQty
        {
            get { return _MaxPositionUseQty; }
            set
            {
                if (_MaxPositionUseQty != value)
                {
                    _MaxPositionUseQty = value;
                    OnPropertyChanged("MaxPositionUseQty");
                }
            }
        }

        private int _MaxPositionUseQtyMaximum = int.MaxValue;
        /// <summary>
        /// Upper bound for MaxPositionUseQty; int.MaxValue imposes no limit. A change clamps
        /// MaxPositionUseQty and rebuilds the quantity choices, through the PropertyChanged
        /// handler.
        /// </summary>
        public int MaxPositionUseQtyMaximum
        {
            get { return _MaxPositionUseQtyMaximum; }
            set
            {
                if (_MaxPositionUseQtyMaximum != value)
                {
                    _MaxPositionUseQtyMaximum = value;
                    OnPropertyChanged("MaxPositionUseQtyMaximum");
                }
            }
        }

        private int _MaxNetBuyQty;

        public int MaxNetBuyQty
        {
            get { return _MaxNetBuyQty; }
            set
            {
                if (_MaxNetBuyQty != value)
                {
                    _MaxNetBuyQty = value;
                    OnPropertyChanged("MaxNetBuyQty");
                }
            }
        }

        private int _MaxNetBuyQtyMaximum = int.MaxValue;
        /// <summary>
        /// Upper bound for MaxNetBuyQty, maintained by AdjustLimitParam. It equals
        /// MaxPositionUseQty while EnableBalancePosition is on and is int.MaxValue otherwise.
        /// Changing it has no handler of its own; AdjustLimitParam clamps MaxNetBuyQty directly.
        /// </summary>
        public int MaxNetBuyQtyMaximum
        {
            get { return _MaxNetBuyQtyMaximum; }
            set
            {
                if (_MaxNetBuyQtyMaximum != value)
                {
                    _MaxNetBuyQtyMaximum = value;
                    OnPropertyChanged("MaxNetBuyQtyMaximum");
                }
            }
        }

        private bool _EnableBalancePosition;
        public bool EnableBalancePosition
        {
            get { return _EnableBalancePosition; }
            set
            {
                if (_EnableBalancePosition != value)
                {
                    _EnableBalancePosition = value;
                    OnPropertyChanged("EnableBalancePosition");
                }
            }
        }

        private double _MinSpreadDiff = double.NaN;
        public double MinSpreadDiff
        {
            get { return _MinSpreadDiff; }
            set
            {
                if (_MinSpreadDiff != value)
                {
                    _MinSpreadDiff = value;
                    OnPropertyChanged("MinSpreadDiff");
                }
            }
        }

        private double _CloseSpreadThreshold = double.NaN;
        public double CloseSpreadThreshold
        {
            get { return _CloseSpreadThreshold; }
            set
            {
                if (_CloseSpreadThreshold != value)
                {
                    _CloseSpreadThreshold = value;
                    OnPropertyChanged("CloseSpreadThreshold");
                }
            }
        }

        private double _StopClosePnl;
        /// <summary>
        /// Zero switches off the instance view model's near-stop alert and, in GPDXParamEx, matches
        /// the "Res_No" switch position.
        /// </summary>
        public double StopClosePnl
        {
            get { return _StopClosePnl; }
            set
            {
                if (_StopClosePnl != value)
                {
                    _StopClosePnl = value;
                    OnPropertyChanged("StopClosePnl");
                }
            }
        }

        private DateTime _StopOpenPosTime = DateTime.MinValue;
        public DateTime StopOpenPosTime
        {
            get { return _StopOpenPosTime; }
            set
            {
                if (_StopOpenPosTime != value)
                {
                    _StopOpenPosTime = value;
                    OnPropertyChanged("StopOpenPosTime");
                }
            }
        }

        private double _BuyCostRate = double.NaN;
        /// <summary>
        /// CalculatePnl treats this as a fraction of the traded amount: 0.001 adds 0.1% to the buy
        /// amount, and SellCostRate likewise removes its fraction from the sell amount.
        /// </summary>
        public double BuyCostRate
        {
            get { return _BuyCostRate; }
            set
            {
                if (_BuyCostRate != value)
                {
                    _BuyCostRate = value;
                    OnPropertyChanged("BuyCostRate");
                }
            }
        }

        private double _SellCostRate = double.NaN;
        public double SellCostRate
        {
            get { return _SellCostRate; }
            set
            {
                if (_SellCostRate != value)
                {
                    _SellCostRate = value;
                    OnPropertyChanged("SellCostRate");
                }
            }
        }

        /// <summary>
        /// Tick size sets the price format that GetPriceFormatString returns; lot size is the
        /// rounding step in BuildPositionUseSelectList. CopyTo does not copy either of them.
        /// </summary>
        private double _CurrentSymbolTickSize = 0.01;
        public double CurrentSymbolTickSize
        {
            get { return _CurrentSymbolTickSize; }
            set
            {
                if (_CurrentSymbolTickSize != value)
                {
                    _CurrentSymbolTickSize = value;
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }

        private double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get { return _CurrentSymbolLotSize; }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; }

        #region 下单数量 
        private IEnumerable<PositionTuple> _PositionUseSelectList;
        public IEnumerable<PositionTuple> PositionUseSelectList
        {
            get { return _PositionUseSelectList; }
            set
            {
                if (_PositionUseSelectList != value)
                {
                    _PositionUseSelectList = value;
                    OnPropertyChanged("PositionUseSelectList");
                    // Each quantity field gets its own ListCollectionViewEx over a separate copy
                    // of the list, so the three views do not share one list object.
                    MaxPositionUseQtyListView = new ListCollectionViewEx(_PositionUseSelectList.ToList());
                    EachOrderQtyListView = new ListCollectionViewEx(_PositionUseSelectList.ToList());
                    MaxNetBuyQtyListView = new ListCollectionViewEx(_PositionUseSelectList.ToList());
                    // Fills only quantities that are still zero, so values already chosen or
                    // copied in survive a rebuild. In the order BuildPositionUseSelectList
                    // produces, index 0 (all) goes to MaxPositionUseQty, index 1 (half) to
                    // MaxNetBuyQty and index 3 (quarter) to EachOrderQty, each only if the list is
                    // long enough. An empty list sets nothing.
                    if (MaxPositionUseQty == 0 && _PositionUseSelectList.Count() > 0)
                    {
                        MaxPositionUseQty = _PositionUseSelectList.ToList()[0].Item1.ToInt();
                    }
                    if (MaxNetBuyQty == 0 && _PositionUseSelectList.Count() > 1)
                    {
                        MaxNetBuyQty = _PositionUseSelectList.ToList()[1].Item1.ToInt();
                    }
                    if (EachOrderQty == 0 && _PositionUseSelectList.Count() > 3)
                    {
                        EachOrderQty = _PositionUseSelectList.ToList()[3].Item1.ToInt();
                    }
                }
            }
        }

        private ICollectionView _MaxPositionUseQtyListView;
        public ICollectionView MaxPositionUseQtyListView
        {
            get { return _MaxPositionUseQtyListView; }
            set
            {
                if (_MaxPositionUseQtyListView != value)
                {
                    _MaxPositionUseQtyListView = value;
                    OnPropertyChanged("MaxPositionUseQtyListView");
                }
            }
        }

        private ICollectionView _EachOrderQtyListView;
        public ICollectionView EachOrderQtyListView
        {
            get { return _EachOrderQtyListView; }
            set
            {
                if (_EachOrderQtyListView != value)
                {
                    _EachOrderQtyListView = value;
                    OnPropertyChanged("EachOrderQtyListView");
                }
            }
        }

        private ICollectionView _MaxNetBuyQtyListView;
        public ICollectionView MaxNetBuyQtyListView
        {
            get { return _MaxNetBuyQtyListView; }
            set
            {
                if (_MaxNetBuyQtyListView != value)
                {
                    _MaxNetBuyQtyListView = value;
                    OnPropertyChanged("MaxNetBuyQtyListView");
                }
            }
        }

        /// <summary>
        /// Builds the choices: the full maximum, then a half, a third and a quarter of it, each
        /// rounded down to whole lots; the full amount itself is not rounded. Example: maxPosition
        /// 1050 with lot size 100 gives 1050, 500 (525 → 5 lots), 300 (350 → 3 lots) and 200 (262.5
        /// → 2 lots). A maximum of zero or less produces an empty list, which still replaces the
        /// old one.
        /// </summary>
        private void BuildPositionUseSelectList(double maxPosition)
        {
            List<PositionTuple> sources = new List<PositionTuple>();            
            if (maxPosition > 0)
            {
                sources.Add(new PositionTuple(maxPosition.ToString(), "Res_AllBottomBins"));

                sources.Add(new PositionTuple(((int)((maxPosition / 2) / CurrentSymbolLotSize) * CurrentSymbolLotSize).ToString(), "Res__12BottomBin"));
                sources.Add(new PositionTuple(((int)((maxPosition / 3) / CurrentSymbolLotSize) * CurrentSymbolLotSize).ToString(), "Res__13BottomBin"));
                sources.Add(new PositionTuple(((int)((maxPosition / 4) / CurrentSymbolLotSize) * CurrentSymbolLotSize).ToString(), "Res__14BottomBin"));
            }
            PositionUseSelectList = sources;
        }
        #endregion         

        public GPDXParam()
        {
            // The instance subscribes to its own notifications, so the cross-field rules run for
            // changes from any source, including CopyTo and data binding.
            PropertyChanged += GPDXParam_PropertyChanged;
        }

        /// <summary>
        /// Example: with balancing on, MaxPositionUseQty 500 and MaxNetBuyQty 800, the maximum
        /// becomes 500 and MaxNetBuyQty drops to 500. Turning balancing off then raises the maximum
        /// to int.MaxValue but leaves MaxNetBuyQty at 500.
        /// </summary>
        private void AdjustLimitParam()
        {
            if (EnableBalancePosition)
            {
                MaxNetBuyQtyMaximum = MaxPositionUseQty;

                if (MaxNetBuyQty > MaxPositionUseQty)
                {
                    MaxNetBuyQty = MaxPositionUseQty;
                }
            }
            else
            {
                MaxNetBuyQtyMaximum = int.MaxValue;
            }
        }

        private void GPDXParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MaxPositionUseQty")
            {
                AdjustLimitParam();
            }
            else if (e.PropertyName == "MaxNetBuyQty")
            {
            }
            else if (e.PropertyName == "EnableBalancePosition")
            {
                AdjustLimitParam();
            }
            else if (e.PropertyName == "MaxPositionUseQtyMaximum")
            {
                // The clamp comes before the rebuild, because the rebuilt list only fills
                // MaxPositionUseQty when it is zero, so an oversized existing value has to be
                // reduced here. The clamp itself raises MaxPositionUseQty's change, which reruns
                // AdjustLimitParam.
                if (MaxPositionUseQty > MaxPositionUseQtyMaximum)
                {
                    MaxPositionUseQty = MaxPositionUseQtyMaximum;
                }
                BuildPositionUseSelectList(MaxPositionUseQtyMaximum);
            }
        }

        /// <summary>
        /// Converts the tick size into the format string that the instance view model passes along
        /// with benchmark prices.
        /// </summary>
        public string GetPriceFormatString()
        {
            WCATSWPF.Common.Converter.DoublePrecisionToStringFormatConverter converter = new WCATSWPF.Common.Converter.DoublePrecisionToStringFormatConverter();
            return converter.Convert(CurrentSymbolTickSize, null, null, null) as string;
        }

        /// <summary>
        /// Copies the sixteen user-set values. The Hundred twins follow through their mirrors,
        /// while the Maximum limits, tick and lot size, choice lists and FocusLogicBox keep the
        /// target's own values. Each write runs the target's change handler, so writing
        /// MaxPositionUseQty recomputes the target's MaxNetBuyQtyMaximum before MaxNetBuyQty and
        /// EnableBalancePosition arrive. In a GPDXParamEx target, copying StopClosePnl does not
        /// update IsStopClosePnl, which is why callers set that switch separately. A null target is
        /// ignored.
        /// </summary>
        public void CopyTo(GPDXParam param)
        {
            if (param == null)
            {
                return;
            }
            param.SpreadThreshold = this.SpreadThreshold;
            param.TrendReverseThreshold = this.TrendReverseThreshold;
            param.AutoCancelSec = this.AutoCancelSec;
            param.EachOrderQty = this.EachOrderQty;
            param.ReplaceMaxCount = this.ReplaceMaxCount;
            param.BeginTime = this.BeginTime;
            param.EndTime = this.EndTime;
            param.MaxPositionUseQty = this.MaxPositionUseQty;
            param.MaxNetBuyQty = this.MaxNetBuyQty;
            param.EnableBalancePosition = this.EnableBalancePosition;            
            param.MinSpreadDiff = this.MinSpreadDiff;
            param.CloseSpreadThreshold = this.CloseSpreadThreshold;
            param.StopClosePnl = this.StopClosePnl;
            param.StopOpenPosTime = this.StopOpenPosTime;
            param.BuyCostRate = this.BuyCostRate;
            param.SellCostRate = this.SellCostRate;
        }
    }

    /// <summary>
    /// Adds the StopClosePnl on/off switch. IsStopClosePnl and CheckedYesNoName set each other, and
    /// the equality checks in both setters end the exchange after one round.
    /// </summary>
    public class GPDXParamEx : GPDXParam
    {
        private string _CheckedYesNoName = string.Empty;
        private bool _IsStopClosePnl;
        public bool IsStopClosePnl
        {
            get { return _IsStopClosePnl; }
            set
            {
                if (_IsStopClosePnl != value)
                {
                    _IsStopClosePnl = value;
                    OnPropertyChanged("IsStopClosePnl");
                    OnIsStopCloseChanged();

                }
            }
        }

        public IEnumerable<string> _YesNoNames;
        public IEnumerable<string> YesNoNames
        {
            get { return _YesNoNames; }
            set
            {
                if (_YesNoNames != value)
                {
                    _YesNoNames = value;
                    OnPropertyChanged("YesNoNames");
                }
            }
        }

        public string CheckedYesNoName
        {
            get { return _CheckedYesNoName; }
            set
            {
                if (_CheckedYesNoName != value)
                {
                    _CheckedYesNoName = value;
                    OnPropertyChanged("CheckedYesNoName");
                    // Only the exact string "Res_Yes" turns the switch on; any other value turns
                    // it off.
                    if (_CheckedYesNoName == "Res_Yes")
                    {
                        IsStopClosePnl = true;
                    }
                    else
                    {
                        IsStopClosePnl = false;
                    }

                }
            }
        }

        public GPDXParamEx()
        {
            // Defaults for new parameters; through the mirror, HundredTrendReverseThreshold
            // becomes 0.02.
            TrendReverseThreshold = 0.0002;
            MinSpreadDiff = 0.003;
            YesNoNames = new string[] { "Res_Yes", "Res_No" };
            // StopClosePnl is still 0 here, so this assigns false, which equals the field's
            // default and does not run the setter. The explicit call below therefore performs the
            // initial sync, selecting "Res_No".
            IsStopClosePnl = StopClosePnl != 0;
            OnIsStopCloseChanged();
        }
        /// <summary>
        /// Turning the switch off zeroes StopClosePnl, so "off" always means no stop amount;
        /// turning it on keeps whatever amount is already set. The default view of YesNoNames is
        /// moved too, so a bound selector shows the same choice. Trace: setting IsStopClosePnl to
        /// false sets StopClosePnl to 0 and CheckedYesNoName to "Res_No"; that setter assigns false
        /// again, which is unchanged, so the chain stops.
        /// </summary>
        private void OnIsStopCloseChanged()
        {
            if (_IsStopClosePnl == false)
            {
                StopClosePnl = 0;                
                CollectionViewSource.GetDefaultView(YesNoNames).MoveCurrentTo("Res_No");
                CheckedYesNoName = "Res_No";
            }
            else
            {
                CollectionViewSource.GetDefaultView(YesNoNames).MoveCurrentTo("Res_Yes");
                CheckedYesNoName = "Res_Yes";
            }
        }
    }
}
