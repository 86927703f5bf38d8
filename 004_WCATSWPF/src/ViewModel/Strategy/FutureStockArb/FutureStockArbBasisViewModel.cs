/*
 * Holds one basis row for the monitor: a future and its tracked instrument with their prices,
 * basis, annual yield, spot rate, due date, remaining days and flags. Every setter raises
 * PropertyChanged only when the new value differs. The monitor's live grouping, its IsNeedToShow
 * filter and its bindings all react to these notifications.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbBasisViewModel : BaseViewModel
    {
        #region 私有变量
        /// <summary>
        /// Starts true, so a new row passes the monitor's view filter until UpdateFilter rewrites
        /// the flag.
        /// </summary>
        private bool _IsNeedToShow = true;
        /// <summary>
        /// The monitor reads the first two characters as the prefix used for grouping and
        /// filtering, so the value needs at least two characters by then.
        /// </summary>
        private string _FutureSymbolFull;
        private UIPrice _FuturePrice;
        /// <summary>
        /// Combined with the future prefix to key the tracked-symbol filter items, and handed to
        /// the open dialog to preselect the tracked instrument.
        /// </summary>
        private string _TrackSymbolFull;
        private UIPrice _TrackPrice;
        private UIPrice _Basis;
        private UIPrice _AnnualYield;
        private UIPrice _SpotRate;
        /// <summary>
        /// Stored as given; nothing in this class derives RemainingDays from it.
        /// </summary>
        private DateTime _DueDate;
        private int _RemainingDays;
        /// <summary>
        /// Passed to FutureStockArbOpenViewModel when a position is opened from this row.
        /// </summary>
        private bool _IndexOrETF;
        private bool _IsValid;
        #endregion

        #region 属性

        public string FutureSymbolFull
        {
            get { return _FutureSymbolFull; }
            set
            {
                if (_FutureSymbolFull != value)
                {
                    _FutureSymbolFull = value;
                    OnPropertyChanged(nameof(FutureSymbolFull));
                }
            }
        }

        public UIPrice FuturePrice
        {
            get { return _FuturePrice; }
            set
            {
                if (_FuturePrice != value)
                {
                    _FuturePrice = value;
                    OnPropertyChanged(nameof(FuturePrice));
                }
            }
        }

        public string TrackSymbolFull
        {
            get { return _TrackSymbolFull; }
            set
            {
                if (_TrackSymbolFull != value)
                {
                    _TrackSymbolFull = value;
                    OnPropertyChanged(nameof(TrackSymbolFull));
                }
            }
        }

        public UIPrice TrackPrice
        {
            get { return _TrackPrice; }
            set
            {
                if (_TrackPrice != value)
                {
                    _TrackPrice = value;
                    OnPropertyChanged(nameof(TrackPrice));
                }
            }
        }

        public UIPrice Basis
        {
            get { return _Basis; }
            set
            {
                if (_Basis != value)
                {
                    _Basis = value;
                    OnPropertyChanged(nameof(Basis));
                }
            }
        }

        public UIPrice AnnualYield
        {
            get { return _AnnualYield; }
            set
            {
                if (_AnnualYield != value)
                {
                    _AnnualYield = value;
                    OnPropertyChanged(nameof(AnnualYield));
                }
            }
        }

        public UIPrice SpotRate
        {
            get { return _SpotRate; }
            set
            {
                if (_SpotRate != value)
                {
                    _SpotRate = value;
                    OnPropertyChanged(nameof(SpotRate));
                }
            }
        }

        public DateTime DueDate
        {
            get { return _DueDate; }
            set
            {
                if (_DueDate != value)
                {
                    _DueDate = value;
                    OnPropertyChanged(nameof(DueDate));
                }
            }
        }

        public int RemainingDays
        {
            get { return _RemainingDays; }
            set
            {
                if (_RemainingDays != value)
                {
                    _RemainingDays = value;
                    OnPropertyChanged(nameof(RemainingDays));
                }
            }
        }

        public bool IndexOrETF
        {
            get { return _IndexOrETF; }
            set
            {
                if (_IndexOrETF != value)
                {
                    _IndexOrETF = value;
                    OnPropertyChanged(nameof(IndexOrETF));
                }
            }
        }

        public bool IsValid
        {
            get { return _IsValid; }
            set
            {
                if (_IsValid != value)
                {
                    _IsValid = value;
                    OnPropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// The monitor's UpdateFilter writes this flag. Because the view lists it as a live
        /// filtering property, the notification raised here is what hides or shows the row.
        /// </summary>
        public bool IsNeedToShow
        {
            get { return _IsNeedToShow; }
            set
            {
                if (_IsNeedToShow != value)
                {
                    _IsNeedToShow = value;
                    OnPropertyChanged(nameof(IsNeedToShow));
                }
            }
        }

        #endregion
    }
}
