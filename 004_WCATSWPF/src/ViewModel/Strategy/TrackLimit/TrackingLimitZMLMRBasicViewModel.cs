/*
 * Bindable input state for one strategy instance, where each property setter raises
 * PropertyChanged only when the value actually changes. The target is held either as an amount or
 * as a volume. SwitchTargetTypeCommand flips between the two, and CopyTo transfers only the active
 * one. The constructor fills two ObservableCollections of preset values from settings view models,
 * each ending in a sentinel item. Selecting the sentinel in the first list opens a modal settings
 * dialog and reloads that list if the dialog saved. The two Create methods are virtual, so a
 * subclass can supply different settings view models.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using System.Collections.Concurrent;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    public class TrackingLimitZMLMRBasicViewModel : BaseViewModel
    {
        /// <summary>
        /// These defaults, 0.01 and 100, stay in effect until a caller sets them; nothing in this
        /// class reads them.
        /// </summary>
        private double _CurrentSymbolTickSize = 0.01;
        private double _CurrentSymbolLotSize = 100d;
        /// <summary>
        /// 当前的标的物的最小变动价位
        /// </summary>
        public double CurrentSymbolTickSize
        {
            get
            {
                return _CurrentSymbolTickSize;
            }

            set
            {
                if (_CurrentSymbolTickSize != value)
                {
                    _CurrentSymbolTickSize = value;
                    // The property name is passed as a literal here, so it must be kept in step by
                    // hand if the property is renamed.
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }
        /// <summary>
        /// 当前的标的物的最小变动单位
        /// </summary>
        public double CurrentSymbolLotSize
        {
            get
            {
                return _CurrentSymbolLotSize;
            }

            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }
        /// <summary>
        /// 目标金额还是量的状态
        /// </summary>
        private bool _IsCurrentTargetAmt = true;
        public FocusManagerLogicBox FocusLogicBox { get; set; }

        string symbol;
        public string Symbol
        {
            get { return symbol; }
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }

        string acctType;
        public string AcctType
        {
            get { return acctType; }
            set
            {
                if (acctType != value)
                {
                    acctType = value;
                    OnPropertyChanged(nameof(AcctType));
                }
            }
        }

        string account;
        public string Account
        {
            get { return account; }
            set
            {
                if (account != value)
                {
                    account = value;
                    OnPropertyChanged(nameof(Account));
                }
            }
        }

        string strategyType;
        public string StrategyType
        {
            get { return strategyType; }
            set
            {
                if (strategyType != value)
                {
                    strategyType = value;
                    OnPropertyChanged(nameof(StrategyType));
                }
            }
        }

        double markVol;
        public double MarkVol
        {
            get { return markVol; }
            set
            {
                if (markVol != value)
                {
                    markVol = value;
                    OnPropertyChanged(nameof(MarkVol));
                }
            }
        }

        double targetAmt;
        public double TargetAmt
        {
            get { return targetAmt; }
            set
            {
                if (targetAmt != value)
                {
                    targetAmt = value;
                    OnPropertyChanged(nameof(TargetAmt));
                }
            }
        }

        double targetVol;
        public double TargetVol
        {
            get { return targetVol; }
            set
            {
                if (targetVol != value)
                {
                    targetVol = value;
                    OnPropertyChanged(nameof(TargetVol));
                }
            }
        }

        /// <summary>
        /// The backing field starts as true, so a new instance is in amount mode. Both TargetAmt
        /// and TargetVol keep their values across switches; this flag only decides which one CopyTo
        /// transfers.
        /// </summary>
        public bool IsCurrentTargetAmt
        {
            get
            {
                return _IsCurrentTargetAmt;
            }
            set
            {
                if (_IsCurrentTargetAmt != value)
                {
                    _IsCurrentTargetAmt = value;
                    OnPropertyChanged(nameof(IsCurrentTargetAmt));
                }
            }
        }

        private ICommand _SwitchTargetTypeCommand;
        public ICommand SwitchTargetTypeCommand
        {
            get
            {
                if (_SwitchTargetTypeCommand == null)
                {
                    // The CanExecute lambda always returns true. Toggling does not clear or
                    // convert the value of the mode being left.
                    _SwitchTargetTypeCommand = new RelayCommand(param =>
                    {
                        IsCurrentTargetAmt = !IsCurrentTargetAmt;
                    }, param => { return true; });
                }
                return _SwitchTargetTypeCommand;
            }
        }

        AlertOrOrderFlag alertOrOrderFlag;
        public AlertOrOrderFlag AlertOrOrderFlag
        {
            get { return alertOrOrderFlag; }
            set
            {
                if (alertOrOrderFlag != value)
                {
                    alertOrOrderFlag = value;
                    OnPropertyChanged(nameof(AlertOrOrderFlag));
                }
            }
        }
        string alertOrOrderFlagText;
        public string AlertOrOrderFlagText
        {
            get
            {
                // Recomputed on every read: Alert maps to "Res_Alert" and any other enum value to
                // "Res_PlaceOrder". The AlertOrOrderFlag setter does not raise a change for this
                // property.
                alertOrOrderFlagText = AlertOrOrderFlag == AlertOrOrderFlag.Alert ? "Res_Alert" : "Res_PlaceOrder";
                return alertOrOrderFlagText;
            }
        }
        int ztSaleMinVol;
        public int ZtSaleMinVol
        {
            get { return ztSaleMinVol; }
            set
            {
                if (ztSaleMinVol != value)
                {
                    ztSaleMinVol = value;
                    OnPropertyChanged(nameof(ZtSaleMinVol));
                }
            }
        }

        ulong currentSaleVol;
        public ulong CurrentSaleVol
        {
            get { return currentSaleVol; }
            set
            {
                if (currentSaleVol != value)
                {
                    currentSaleVol = value;
                    OnPropertyChanged(nameof(CurrentSaleVol));
                }
            }
        }

        private BidAskBookViewModel _BidAsk;
        public BidAskBookViewModel BidAsk
        {
            get
            {
                return _BidAsk;
            }
            set
            {
                if (_BidAsk != value)
                {
                    _BidAsk = value;
                    OnPropertyChanged(nameof(BidAsk));
                }
            }
        }

        string orderFlag;
        public string OrderFlag
        {
            get { return orderFlag; }
            set
            {
                if (orderFlag != value)
                {
                    orderFlag = value;
                    OnPropertyChanged(nameof(OrderFlag));
                    // OrderFlagText is derived from OrderFlag, so the setter raises both names to
                    // refresh bindings on the text.
                    OnPropertyChanged(nameof(OrderFlagText));
                }
            }
        }

        string alertFlag;
        public string AlertFlag
        {
            get { return alertFlag; }
            set
            {
                if (alertFlag != value)
                {
                    alertFlag = value;
                    OnPropertyChanged(nameof(AlertFlag));
                }
            }
        }

        public string OrderFlagText
        {
            get
            {
                // Same mapping as the parameter row: "0" is no order, any other non-blank code is
                // placed, and blank gives "--".
                if (!OrderFlag.IsNullOrEmptyOrWhiteSpace())
                {
                    if (OrderFlag == "0")
                    {
                        return "Res_NoOrder";
                    }
                    return "Res_OrderPlaced";
                }
                return "--";
            }
        }

        string bid1PriceString;
        public string Bid1PriceString
        {
            get { return bid1PriceString; }
            set
            {
                if (bid1PriceString != value)
                {
                    bid1PriceString = value;
                    OnPropertyChanged(nameof(Bid1PriceString));
                }
            }
        }

        int bid1Vol;
        public int Bid1Vol
        {
            get { return bid1Vol; }
            set
            {
                if (bid1Vol != value)
                {
                    bid1Vol = value;
                    OnPropertyChanged(nameof(Bid1Vol));
                }
            }
        }

        bool _IsValid;
        public bool IsValid
        {
            get
            {
                return _IsValid;
            }
            set
            {
                if (_IsValid != value)
                {
                    _IsValid = value;
                    OnPropertyChanged(nameof(IsValid));
                }
            }
        }
        private bool _IsNeedToShow = true;
        /// <summary>
        /// 是否要进行启动
        /// </summary>
        public bool IsNeedToShow
        {
            get
            {
                return _IsNeedToShow;
            }
            set
            {
                if (_IsNeedToShow != value)
                {
                    _IsNeedToShow = value;
                    OnPropertyChanged(nameof(IsNeedToShow));
                }
            }
        }

        private ObservableCollection<FrequentlyUsedCountItem> _FrequentlyUsedCountList = new ObservableCollection<FrequentlyUsedCountItem>();
        public ObservableCollection<FrequentlyUsedCountItem> FrequentlyUsedCountList => _FrequentlyUsedCountList;
        private ObservableCollection<FrequentlyUsedCountItem> _TargetAmtCountList = new ObservableCollection<FrequentlyUsedCountItem>();
        public ObservableCollection<FrequentlyUsedCountItem> TargetAmtCountList => _TargetAmtCountList;
        public TrackingLimitZMLMRBasicViewModel()
        {
            // Both lists are filled before the default view is fetched, so the view sees the
            // preset items plus the trailing sentinel.
            UpdateFrequentlyUsedCountList();
            UpdateTargetAmtCountList();
            // Position -1 leaves no current item, so nothing starts preselected and the handler
            // below runs only when the user picks an entry.
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).MoveCurrentToPosition(-1);
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).CurrentChanged += (o, e) =>
            {
                FrequentlyUsedCountItem item = (o as ICollectionView).CurrentItem as FrequentlyUsedCountItem;
                if(item!=null)
                {
                    // The sentinel is recognised only by its Item1 key, so any preset item
                    // carrying that same key would also open the dialog.
                    if(item.Item1== "Res_SetCommonTotalSalesThreshold")
                    {
                        // A fresh settings view model is created through the virtual factory for
                        // each dialog, separate from the one used to fill the list.
                        TotalSaleSettingViewModel model = CreateFrequentCountVM();
                        Window win = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_SetCommonTotalSalesThreshold"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = model,
                            Width = 300,
                            Height = 300
                        };
                        // The window is closed first. The list is rebuilt only when the settings
                        // model reports HasSaved, so a cancelled dialog leaves the list as it was.
                        model.RequestClose += (a, b) =>
                        {
                            win.Close();
                            if(model.HasSaved)
                            {
                                UpdateFrequentlyUsedCountList();
                            }
                        };
                        win.ShowDialog();
                    }
                }
             };
        }
        private void UpdateFrequentlyUsedCountList()
        {
            // Clearing and re-adding keeps the sentinel as the final entry. For example, three
            // saved thresholds give four items, with "Res_SetCommonTotalSalesThreshold" last and
            // an empty second value.
            _FrequentlyUsedCountList.Clear();
            foreach (var item in CreateFrequentCountVM().Items)
            {
                _FrequentlyUsedCountList.Add(item);
            }
            _FrequentlyUsedCountList.Add(new FrequentlyUsedCountItem("Res_SetCommonTotalSalesThreshold", ""));
        }
        /// <summary>
        /// Built the same way with its own sentinel, but this class attaches no CurrentChanged
        /// handler to this list, so picking that sentinel opens nothing here.
        /// </summary>
        private void UpdateTargetAmtCountList()
        {
            _TargetAmtCountList.Clear();
            foreach (var item in CreateTargetAmtCountVM().Items)
            {
                _TargetAmtCountList.Add(item);
            }
            _TargetAmtCountList.Add(new FrequentlyUsedCountItem("Res_SetCommonTargetAmount", ""));
        }
        /// <summary>
        /// 创建
        /// </summary>
        /// <returns></returns>
        protected virtual TotalSaleSettingViewModel CreateFrequentCountVM()
        {
            // Called from the base constructor through UpdateFrequentlyUsedCountList. An override
            // therefore runs before a derived class's constructor body and cannot rely on state
            // that body sets.
            return new TotalSaleSettingViewModel();
        }
        /// <summary>
        /// 创建
        /// </summary>
        /// <returns></returns>
        protected virtual TargetAmtSettingViewModel CreateTargetAmtCountVM()
        {
            return new TargetAmtSettingViewModel();
        }

        /// <summary>
        /// Works only on the two arguments and never on this instance; if either is null, nothing
        /// happens. A null Account, AcctType or StrategyType in the source keeps the target's
        /// value, while Symbol is copied even when null. BidAsk, the flag strings, Bid1 values,
        /// tick and lot sizes and the lists are not copied. Example: a source in amount mode with
        /// TargetAmt 50000 leaves the target in amount mode with TargetAmt 50000, and the target's
        /// TargetVol unchanged.
        /// </summary>
        public void CopyTo(TrackingLimitZMLMRBasicViewModel source, TrackingLimitZMLMRBasicViewModel target)
        {
            if (target != null && source != null)
            {
                target.Account = source.Account == null ? target.Account : source.Account;
                target.AcctType = source.AcctType == null ? target.AcctType : source.AcctType;
                target.AlertOrOrderFlag = source.AlertOrOrderFlag;
                target.IsNeedToShow = source.IsNeedToShow;
                target.IsValid = source.IsValid;
                target.MarkVol = source.MarkVol;
                target.StrategyType = source.StrategyType == null ? target.strategyType : source.strategyType;
                target.Symbol = source.Symbol;
                target.CurrentSaleVol = source.CurrentSaleVol;
                target.ZtSaleMinVol = source.ZtSaleMinVol;
                // IsCurrentTargetAmt is copied. The target takes the source's mode while
                // receiving only the source's active value.
                target.IsCurrentTargetAmt = source.IsCurrentTargetAmt;
                if (source.IsCurrentTargetAmt)
                {
                    target.TargetAmt = source.TargetAmt;
                }
                else
                {
                    target.TargetVol = source.TargetVol;
                }
            }
        }
    }
}
