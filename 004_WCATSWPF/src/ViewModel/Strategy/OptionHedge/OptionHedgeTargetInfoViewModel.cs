/*
 * Backs a dialog for entering an option-hedge strategy. The constructor builds one option-info
 * entry per underlying from TDisplayUtils, separate buy and sell order-parameter objects and a
 * folded account panel, then leaves the list's default view with no current item. Choosing an
 * option info raises SelectOptionInfoChanged. Only when the underlying actually differs does it
 * rebuild VolatilityList from the expiry dates cached by OptionHedgeUtils. AddCommand runs
 * ValidateInput and then AddStrategy, both virtual and returning true here, and closes the dialog
 * only when both succeed. VolatilityItem pairs one expiry date with a volatility value.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Option;
using WCATSWPF.ViewModel.Trade.Option.TDisplay;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeTargetInfoViewModel : CloseableViewModel
    {
        public OptionHedgeTargetInfoViewModel()
        {
            HedgeFlags = new List<string>() { "1", "2", "3" };
            // The constructor flag is the only difference between the two objects: true for the
            // one exposed as BuyParam, false for SellParam.
            BuyParam = new OptionHedgeOrderParamViewModel(true);
            SellParam = new OptionHedgeOrderParamViewModel(false);
            OptionInfoList = new List<OptionInfoViewModel>();
            // A null result leaves OptionInfoList empty rather than null, so bindings and
            // MoveToCurrentOption still have a list to work on.
            List<string> alUnderlying = TDisplayUtils.GetUnderlyings();
            if (alUnderlying != null)
            {
                foreach (string underlying in alUnderlying)
                {
                    // Items go into a plain List only here; List<T> raises no collection-change
                    // notification, so entries added after binding would not appear.
                    OptionInfoList.Add(new OptionInfoViewModel(underlying));
                }
            }
            // The declared property type is the base AccountComprehensiveInfoViewModel, while the
            // option-specific subclass is what gets stored; it starts folded.
            OptionAccountComprehensiveInfo = new OptionAccountComprehensiveInfoViewModel()
            {
                IsAccountFold = true,
            };
            // Position -1 puts the shared default view before its first item, so any control that
            // follows the current item starts with no underlying chosen.
            CollectionViewSource.GetDefaultView(OptionInfoList).MoveCurrentTo(-1);
        }

        #region 自有属性

        private bool _IsJustViewing;
        public bool IsJustViewing
        {
            get
            {
                return this._IsJustViewing;
            }
            set
            {
                if (this._IsJustViewing != value)
                {
                    this._IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        private bool _IsForChangeParam;
        public bool IsForChangeParam
        {
            get
            {
                return this._IsForChangeParam;
            }
            set
            {
                if (this._IsForChangeParam != value)
                {
                    this._IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }
        private bool _IsForUpdateParam;
        public bool IsForUpdateParam
        {
            get
            {
                return this._IsForUpdateParam;
            }
            set
            {
                if (this._IsForUpdateParam != value)
                {
                    this._IsForUpdateParam = value;
                    OnPropertyChanged("IsForUpdateParam");
                }
            }
        }

        /// <summary>
        /// Raised on every change of SelectedOptionInfo, including a switch between two entries
        /// that share an underlying.
        /// </summary>
        public event EventHandler SelectOptionInfoChanged;

        private List<OptionInfoViewModel> _OptionInfoList;
        public List<OptionInfoViewModel> OptionInfoList
        {
            get
            {
                return this._OptionInfoList;
            }
            private set
            {
                if (this._OptionInfoList != value)
                {
                    this._OptionInfoList = value;
                    OnPropertyChanged("OptionInfoList");
                }
            }
        }

        private OptionInfoViewModel _SelectedOptionInfo;
        public OptionInfoViewModel SelectedOptionInfo
        {
            get
            {
                return this._SelectedOptionInfo;
            }
            set
            {
                if (this._SelectedOptionInfo != value)
                {
                    // The old underlying must be read before the field is overwritten. The
                    // null-conditional covers the first selection. For example, null to "A" gives
                    // null != "A" and a reload, while "A" to another "A" entry skips the reload.
                    string oldUnderlying = this._SelectedOptionInfo?.Underlying;
                    this._SelectedOptionInfo = value;
                    OnPropertyChanged("SelectedOptionInfo");

                    // Handlers run after the property notification but before the volatility
                    // rebuild, so they see the new selection with the previous VolatilityList.
                    SelectOptionInfoChanged?.Invoke(this, new EventArgs());

                    if (oldUnderlying != value?.Underlying)
                    {
                        OnSelectUnderlyingChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Setting the selection to null still calls this method, but nothing happens, so
        /// VolatilityList keeps the previous underlying's dates.
        /// </summary>
        private void OnSelectUnderlyingChanged()
        {
            if (this.SelectedOptionInfo != null)
            {
                // VolatilityList can only be null if a caller assigned null through its setter;
                // this restores an empty list.
                if (VolatilityList == null)
                {
                    VolatilityList = new List<VolatilityItem>();
                }
                // Dates come from the per-underlying cache and arrive distinct and sorted, so rows
                // appear in that order.
                List<string> lstDates = OptionHedgeUtils.GetOptionDates(this.SelectedOptionInfo.Underlying);
                if (lstDates != null)
                {
                    List<VolatilityItem> lstItem = new List<VolatilityItem>();
                    foreach (string me in lstDates)
                    {
                        lstItem.Add(new VolatilityItem(me));
                    }
                    // An underlying with no dates leaves VolatilityList unchanged. Otherwise a
                    // fresh list replaces it, and volatilities typed for the earlier underlying
                    // are discarded.
                    if (lstItem != null && lstItem.Count > 0)
                    {
                        VolatilityList = lstItem;
                    }
                }
            }
        }

        public void MoveToCurrentOption()
        {
            if (this.SelectedOptionInfo != null
                && this.OptionInfoList != null)
            {
                // Matching is done by Underlying rather than by reference, so this works even when
                // SelectedOptionInfo is a different instance carrying the same underlying.
                OptionInfoViewModel ovm = this.OptionInfoList.FirstOrDefault(x => x.Underlying == this.SelectedOptionInfo.Underlying);
                if (ovm != null)
                {
                    CollectionViewSource.GetDefaultView(this.OptionInfoList).MoveCurrentTo(ovm);
                }
            }
        }

        public AccountComprehensiveInfoViewModel OptionAccountComprehensiveInfo { get; set; }

        /// <summary>
        /// The backing field is public; writing it directly skips the HedgeFlags change
        /// notification.
        /// </summary>
        public IEnumerable<string> _HedgeFlags;
        public IEnumerable<string> HedgeFlags
        {
            get
            {
                return this._HedgeFlags;
            }
            set
            {
                if (this._HedgeFlags != value)
                {
                    this._HedgeFlags = value;
                    OnPropertyChanged("HedgeFlags");
                }
            }
        }

        private OptionHedgeOrderParamViewModel _SellParam;
        public OptionHedgeOrderParamViewModel SellParam
        {
            get
            {
                return this._SellParam;
            }
            set
            {
                if (this._SellParam != value)
                {
                    this._SellParam = value;
                    OnPropertyChanged("SellParam");
                }
            }
        }

        private OptionHedgeOrderParamViewModel _BuyParam;
        public OptionHedgeOrderParamViewModel BuyParam
        {
            get
            {
                return this._BuyParam;
            }
            set
            {
                if (this._BuyParam != value)
                {
                    this._BuyParam = value;
                    OnPropertyChanged("BuyParam");
                }
            }
        }

        /// <summary>
        /// Initialised non-null, so the view has an empty list before any underlying is chosen.
        /// </summary>
        private List<VolatilityItem> _VolatilityList = new List<VolatilityItem>();
        public List<VolatilityItem> VolatilityList
        {
            get
            {
                return this._VolatilityList;
            }
            set
            {
                if (this._VolatilityList != value)
                {
                    this._VolatilityList = value;
                    OnPropertyChanged("VolatilityList");
                }
            }
        }

        /// <summary>
        /// Nothing in this class relates the Min and Max values of the threshold or target pairs to
        /// each other.
        /// </summary>
        private double _CashDeltaThresholdMax;
        public double CashDeltaThresholdMax
        {
            get
            {
                return this._CashDeltaThresholdMax;
            }
            set
            {
                if (this._CashDeltaThresholdMax != value)
                {
                    this._CashDeltaThresholdMax = value;
                    OnPropertyChanged("CashDeltaThresholdMax");
                }
            }
        }

        private double _CashDeltaThresholdMin;
        public double CashDeltaThresholdMin
        {
            get
            {
                return this._CashDeltaThresholdMin;
            }
            set
            {
                if (this._CashDeltaThresholdMin != value)
                {
                    this._CashDeltaThresholdMin = value;
                    OnPropertyChanged("CashDeltaThresholdMin");
                }
            }
        }

        private double _CashDeltaTargetValueMax;
        public double CashDeltaTargetValueMax
        {
            get
            {
                return this._CashDeltaTargetValueMax;
            }
            set
            {
                if (this._CashDeltaTargetValueMax != value)
                {
                    this._CashDeltaTargetValueMax = value;
                    OnPropertyChanged("CashDeltaTargetValueMax");
                }
            }
        }

        private double _CashDeltaTargetValueMin;
        public double CashDeltaTargetValueMin
        {
            get
            {
                return this._CashDeltaTargetValueMin;
            }
            set
            {
                if (this._CashDeltaTargetValueMin != value)
                {
                    this._CashDeltaTargetValueMin = value;
                    OnPropertyChanged("CashDeltaTargetValueMin");
                }
            }
        }

        /// <summary>
        /// Default of 60, which the doc comment gives as seconds.
        /// </summary>
        private int _HedgeIntervalTime = 60;
        /// <summary>
        /// 刷新时间（秒为单位）
        /// </summary>
        public int HedgeIntervalTime
        {
            get
            {
                return this._HedgeIntervalTime;
            }
            set
            {
                if (this._HedgeIntervalTime != value)
                {
                    this._HedgeIntervalTime = value;
                    OnPropertyChanged("HedgeIntervalTime");
                }
            }
        }
        #endregion

        #region 自有实现


        /// <summary>
        /// Receives true only when AddCommand's parameter is exactly the string "true".
        /// </summary>
        public virtual bool AddStrategy(bool start)
        {
            return true;
        }

        public virtual bool ValidateInput()
        {
            return true;
        }

        private ICommand _AddCommand;
        public ICommand AddCommand
        {
            get
            {
                if (_AddCommand == null)
                {
                    _AddCommand = new RelayCommand(o =>
                    {
                        // The parameter is cast to string, so a non-string parameter throws
                        // InvalidCastException, and null or "True" gives false. Short-circuiting
                        // skips AddStrategy when validation fails, and the dialog stays open if
                        // either call returns false.
                        if (ValidateInput() && AddStrategy((string)o == "true"))
                        {
                            // Closing goes through CloseableViewModel's own command with an
                            // empty-string parameter.
                            base.CloseCommand.Execute(string.Empty);
                        }
                    });
                }
                return _AddCommand;
            }
        }

        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand(p =>
                    {
                        // Cancel closes without validating or adding anything.
                        base.CloseCommand.Execute(string.Empty);
                    });
                }
                return _CancelCommand;
            }
        }
        #endregion

        #region 套利组合下拉选择时加载
        public event EventHandler OptionInfoGotFocusd;
        private ICommand _OptionInfoGotFocusCommand;
        public ICommand OptionInfoGotFocusDropCommand
        {
            get
            {
                if (_OptionInfoGotFocusCommand == null)
                {
                    // The command is created lazily once and ignores its parameter. It only
                    // forwards to OptionInfoGotFocusd, so with no subscriber it does nothing.
                    _OptionInfoGotFocusCommand = new RelayCommand(p =>
                    {
                        OptionInfoGotFocusd?.Invoke(this, new EventArgs());
                    });
                }
                return _OptionInfoGotFocusCommand;
            }
        }
        #endregion
    }

    /// <summary>
    /// One editable row: an expiry date wrapped in DateWrapper plus a volatility that starts at 0
    /// until the user sets it.
    /// </summary>
    public class VolatilityItem : BindableBase
    {
        private DateWrapper _EndDate;
        public DateWrapper EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        private double _Volatility;
        public double Volatility
        {
            get
            {
                return _Volatility;
            }
            set
            {
                if (_Volatility != value)
                {
                    _Volatility = value;
                    OnPropertyChanged("Volatility");
                }
            }
        }

        public VolatilityItem(string endDate)
        {
            this.EndDate = new DateWrapper(endDate);
        }
    }
}
