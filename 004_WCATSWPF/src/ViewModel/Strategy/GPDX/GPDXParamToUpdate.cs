/*
 * Holds the editable parameters of a GPDX strategy for a binding UI. NaN and DateTime.MinValue
 * mark values not yet entered. CopyFromParam fills the editor from a GPDXParam, CopyToParam writes
 * it back, and CopyTo copies it into another editor; every assignment goes through the setters, so
 * each change raises its notification. SpreadThreshold and HundredSpreadThreshold mirror each
 * other, the second always being the first times 100. The Ex subclass ties a yes/no choice to
 * StopClosePnl and sets StopClosePnl to 0 when "no" is chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXParamToUpdate : BindableBase
    {
        #region members
        int _EachOrderQty;
        /// <summary>
        /// NaN means no threshold has been entered; GPDXParamUpdateViewModel refuses to save while
        /// this stays NaN.
        /// </summary>
        double _SpreadThreshold = Double.NaN;
        double _HundredSpreadThreshold = Double.NaN;
        double _MinSpreadDiff = Double.NaN;
        double _CloseSpreadThreshold = Double.NaN;
        double _StopClosePnl = Double.NaN;
        DateTime _EndTime = DateTime.MinValue;
        DateTime _StopOpenPosTime = DateTime.MinValue;
        #endregion

        #region properties
        public int EachOrderQty
        {
            set
            {
                if (_EachOrderQty != value)
                {
                    _EachOrderQty = value;
                    OnPropertyChanged("EachOrderQty");
                }
            }
            get
            {
                return _EachOrderQty;
            }
        }
        public double SpreadThreshold
        {
            set
            {
                // Because NaN never equals itself, assigning NaN always passes this guard, even
                // when the field is already NaN.
                if (_SpreadThreshold != value)
                {
                    _SpreadThreshold = value;
                    
                    OnPropertyChanged("SpreadThreshold");
                    // Mirrors the value into HundredSpreadThreshold, whose setter sets this
                    // property again. The loop stops at the equality guard, or here when both
                    // sides are NaN. Trace: setting 0.5 stores 0.5 and sets the hundred value to
                    // 50, which sets this back to 50 / 100.0 = 0.5, and the guard ends it.
                    if (!Double.IsNaN(HundredSpreadThreshold) || !Double.IsNaN(value))
                    {
                        HundredSpreadThreshold = value * 100;
                    }
                }
            }
            get
            {
                return this._SpreadThreshold;
            }
        }
        public double HundredSpreadThreshold
        {
            set
            {
                if (_HundredSpreadThreshold != value)
                {
                    _HundredSpreadThreshold = value;
                    
                    OnPropertyChanged("HundredSpreadThreshold");
                    // 同步设置SpreadThreshold
                    if (!Double.IsNaN(SpreadThreshold) || !Double.IsNaN(value))
                    {
                        // The inverse of the mirror in SpreadThreshold. Setting 250 here gives 2.5
                        // there, whose own setter computes 250 again and stops at this property's
                        // guard.
                        SpreadThreshold = _HundredSpreadThreshold / 100.0;
                    }
                }
            }
            get
            {
                return _HundredSpreadThreshold;
            }
        }
        public double MinSpreadDiff
        {
            set
            {
                if (_MinSpreadDiff != value)
                {
                    _MinSpreadDiff = value;
                    OnPropertyChanged("MinSpreadDiff");
                }
            }
            get
            {
                return _MinSpreadDiff;
            }
        }
        public double CloseSpreadThreshold
        {
            set
            {
                if (_CloseSpreadThreshold != value)
                {
                    _CloseSpreadThreshold = value;
                    OnPropertyChanged("CloseSpreadThreshold");
                }
            }
            get
            {
                return _CloseSpreadThreshold;
            }
        }
        public double StopClosePnl
        {
            set
            {
                if (_StopClosePnl != value)
                {
                    _StopClosePnl = value;
                    OnPropertyChanged("StopClosePnl");
                }
            }
            get
            {
                return _StopClosePnl;
            }
        }
        public DateTime EndTime
        {
            set
            {
                if (_EndTime != value)
                {
                    _EndTime = value;
                    OnPropertyChanged("EndTime");
                }
            }
            get
            {
                return _EndTime;
            }
        }
        public DateTime StopOpenPosTime
        {
            set
            {
                if (_StopOpenPosTime != value)
                {
                    _StopOpenPosTime = value;
                    OnPropertyChanged("StopOpenPosTime");
                }
            }
            get
            {
                return _StopOpenPosTime;
            }
        }
        #endregion

        #region constructor
        public GPDXParamToUpdate()
            : base()
        {

        }
        #endregion

        #region methods
        /// <summary>
        /// A null source is ignored. HundredSpreadThreshold is not copied directly; it follows from
        /// the SpreadThreshold setter.
        /// </summary>
        public void CopyFromParam(GPDXParam param)
        {
            if (param == null)
            {
                return;
            }
            this.EachOrderQty = param.EachOrderQty;
            this.SpreadThreshold = param.SpreadThreshold;
            this.MinSpreadDiff = param.MinSpreadDiff;
            this.CloseSpreadThreshold = param.CloseSpreadThreshold;
            this.StopClosePnl = param.StopClosePnl;
            this.EndTime = param.EndTime;
            this.StopOpenPosTime = param.StopOpenPosTime;
        }

        /// <summary>
        /// A null target does nothing. Only the seven stored values are written, because the
        /// hundredfold value is derived from SpreadThreshold.
        /// </summary>
        public void CopyToParam(GPDXParam param)
        {
            if (param == null)
            {
                return;
            }
            param.EachOrderQty = this.EachOrderQty;
            param.SpreadThreshold = this.SpreadThreshold;
            param.MinSpreadDiff = this.MinSpreadDiff;
            param.CloseSpreadThreshold = this.CloseSpreadThreshold;
            param.StopClosePnl = this.StopClosePnl;
            param.EndTime = this.EndTime;
            param.StopOpenPosTime = this.StopOpenPosTime;
        }

        /// <summary>
        /// Copies the same seven values into another editor. The target's own setters rebuild its
        /// HundredSpreadThreshold and raise its notifications.
        /// </summary>
        public void CopyTo(GPDXParamToUpdate param)
        {
            if (param == null)
            {
                return;
            }
            param.EachOrderQty = this.EachOrderQty;
            param.SpreadThreshold = this.SpreadThreshold;
            param.MinSpreadDiff = this.MinSpreadDiff;
            param.CloseSpreadThreshold = this.CloseSpreadThreshold;
            param.StopClosePnl = this.StopClosePnl;
            param.EndTime = this.EndTime;
            param.StopOpenPosTime = this.StopOpenPosTime;
        }
        #endregion
    }
    /// <summary>
    /// for GPDX
    /// </summary>
    public class GPDXParamToUpdateEx : GPDXParamToUpdate
    {
        #region members
        /// <summary>
        /// Backs IsStopClosePnl and is kept in step with CheckedYesNoName in both directions.
        /// </summary>
        bool _IsStopClosePnl;
        public IEnumerable<string> _YesNoNames;
        /// <summary>
        /// Holds one of the YesNoNames entries, and only "Res_Yes" counts as yes.
        /// </summary>
        string _CheckedYesNoName = string.Empty;
        #endregion

        #region properties
        public bool IsStopClosePnl
        {
            set
            {
                if (_IsStopClosePnl != value)
                {
                    _IsStopClosePnl = value;
                    OnPropertyChanged("IsStopClosePnl");
                    // OnIsStopCloseChanged sets CheckedYesNoName, whose setter assigns this
                    // property again with the same value, so the round trip ends at the guard.
                    OnIsStopCloseChanged();
                }
            }
            get
            {
                return _IsStopClosePnl;
            }
        }
        public IEnumerable<string> YesNoNames
        {
            set
            {
                if (_YesNoNames != value)
                {
                    _YesNoNames = value;
                    OnPropertyChanged("YesNoNames");
                }
            }
            get
            {
                return _YesNoNames;
            }
        }
        public string CheckedYesNoName
        {
            set
            {
                if (_CheckedYesNoName != value)
                {
                    _CheckedYesNoName = value;
                    OnPropertyChanged("CheckedYesNoName");

                    // Any value other than "Res_Yes", including empty or null, switches the flag
                    // off, and that also resets StopClosePnl to 0.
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
            get
            {
                return _CheckedYesNoName;
            }
        }
        #endregion

        #region constructor
        public GPDXParamToUpdateEx()
            : base()
        {
            // The names must be set before the flag, because OnIsStopCloseChanged moves the
            // current item of this collection's default view.
            this.YesNoNames = new string[] { "Res_Yes", "Res_No" };
            // StopClosePnl is still NaN here, and NaN != 0 is true. A new instance therefore
            // starts with the flag on and "Res_Yes" chosen. The setter has already run
            // OnIsStopCloseChanged, so the next call gives the same result.
            IsStopClosePnl = StopClosePnl != 0;
            OnIsStopCloseChanged();
        }
        #endregion
        #region methods
        /// <summary>
        /// Pushes the flag out to the yes/no selection, meaning the current item of the default
        /// collection view and CheckedYesNoName. When the flag is off, StopClosePnl becomes 0, so 0
        /// is the value saved for "no".
        /// </summary>
        void OnIsStopCloseChanged()
        {
            if (_IsStopClosePnl)
            {
                CollectionViewSource.GetDefaultView(YesNoNames).MoveCurrentTo("Res_Yes");
                CheckedYesNoName = "Res_Yes";
            }
            else
            {
                StopClosePnl = 0;
                CollectionViewSource.GetDefaultView(YesNoNames).MoveCurrentTo("Res_No");
                CheckedYesNoName = "Res_No";
            }
        }
        #endregion
    }
}
