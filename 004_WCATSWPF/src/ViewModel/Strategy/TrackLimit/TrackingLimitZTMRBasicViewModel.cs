/*
 * Holds the entry fields and quote values for one ZTMR tracking-limit order: symbol, account, a
 * target given as either an amount or a volume, and alert, order and validity flags. Each setter
 * raises a change notice only when the value really changes, and OrderFlag also notifies
 * OrderFlagText. CopyTo moves settings from one instance to another. It keeps the target's
 * Account, AcctType and StrategyType where the source has null, and it copies only the active
 * target value. The constructor fills two drop-down lists from settings view models and adds a
 * settings entry at the end of each. Choosing that entry in the frequent-count list opens a modal
 * dialog.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
 

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    public class TrackingLimitZTMRBasicViewModel : BaseViewModel
    {

        private string symbol;
        private string acctType;
        private string account;
        private string strategyType;
        private double markVol;
        private double targetAmt;
        private double targetVol;
        /// <summary>
        /// The target starts in amount mode. SwitchTargetTypeCommand and CopyTo are the shown code
        /// that change it.
        /// </summary>
        private bool _IsCurrentTargetAmt=true;
        private ICommand _SwitchTargetTypeCommand;
        /// <summary>
        /// These defaults of 0.01 and 100 stay in effect until a caller sets the symbol's own tick
        /// and lot sizes.
        /// </summary>
        private double _CurrentSymbolTickSize = 0.01;
        private double _CurrentSymbolLotSize = 100;
        private bool _IsNeedToShow = true;
        private AlertOrOrderFlag alertOrOrderFlag;
        private string alertOrOrderFlagText;

        
        private int ztSaleMinVol;
        public double CurrentSymbolTickSize
        {
            get => _CurrentSymbolTickSize; set
            {
                if (_CurrentSymbolTickSize != value)
                {
                    _CurrentSymbolTickSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolTickSize));
                }
            }
        }
        public double CurrentSymbolLotSize
        {
            get => _CurrentSymbolLotSize; set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged(nameof(CurrentSymbolLotSize));
                }
            }
        }
        public FocusManagerLogicBox FocusLogicBox { get; set; }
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
        public bool IsCurrentTargetAmt
        {
            get { return _IsCurrentTargetAmt; }
            set
            {
                if (_IsCurrentTargetAmt != value)
                {
                    _IsCurrentTargetAmt = value;
                    OnPropertyChanged(nameof(IsCurrentTargetAmt));
                }
            }
        }

        public ICommand SwitchTargetTypeCommand
        {
            get
            {
                if (_SwitchTargetTypeCommand == null)
                {
                    _SwitchTargetTypeCommand = new RelayCommand(
                        (param) =>
                        {
                            // The command toggles between amount and volume mode. Its can-execute
                            // check always returns true.
                            IsCurrentTargetAmt = !IsCurrentTargetAmt;
                        },
                        (param) => {

                            return true;
                        }
                        );
                }
                return _SwitchTargetTypeCommand;
            }
        }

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
        public string AlertOrOrderFlagText
        {
            get
            {
                // Recomputed on every read: Alert gives "Res_Alert" and any other flag gives
                // "Res_PlaceOrder". A binding re-reads it only when a change notice for this name
                // is raised, and the AlertOrOrderFlag setter raises none.
                alertOrOrderFlagText = AlertOrOrderFlag == AlertOrOrderFlag.Alert ? "Res_Alert" : "Res_PlaceOrder";
                return alertOrOrderFlagText;
            }
        }
        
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

        private ulong currentSale1Vol;
        public ulong CurrentSale1Vol
        {
            get { return currentSale1Vol; }
            set
            {
                if (currentSale1Vol != value)
                {
                    currentSale1Vol = value;
                    OnPropertyChanged(nameof(CurrentSale1Vol));
                }
            }
        }

        private BidAskBookViewModel _BidAsk;

        public BidAskBookViewModel BidAsk
        {
            get { return _BidAsk; }
            set
            {
                if (_BidAsk != value)
                {
                    _BidAsk = value;
                    OnPropertyChanged(nameof(BidAsk));
                }
            }
        }


        private string orderFlag;
        public string OrderFlag
        {
            get { return orderFlag; }
            set
            {
                if (orderFlag != value)
                {
                    orderFlag = value;
                    OnPropertyChanged(nameof(OrderFlag));
                    // OrderFlagText is computed from OrderFlag, so it is notified here as well.
                    OnPropertyChanged(nameof(OrderFlagText));
                }
            }
        }


        private string alertFlag;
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
                // Null or blank gives "--"; "0" means no order has been placed, and any other
                // value means an order has been placed. Changing OrderFlag raises a change notice
                // for this property.
                if (!OrderFlag.IsNullOrEmptyOrWhiteSpace())
                {
                    if (OrderFlag == "0")
                    {
                        return "Res_NoOrder";
                    }
                    return "Res_OrderPlaced";
                }
                else
                {
                    return "--";
                }
            }
        }


        private string ask1PriceString;
        public string Ask1PriceString
        {
            get { return ask1PriceString; }
            set
            {
                if (ask1PriceString != value)
                {
                    ask1PriceString = value;
                    OnPropertyChanged("Ask1PriceString");
                }
            }
        }

        private int ask1Vol;
        public int Ask1Vol
        {
            get { return ask1Vol; }
            set
            {
                if (ask1Vol != value)
                {
                    ask1Vol = value;
                    OnPropertyChanged("Ask1Vol");
                }
            }
        }
        private bool _IsValid;
        public bool IsValid { get { return _IsValid; } set { if (_IsValid != value) { _IsValid = value; OnPropertyChanged(nameof(IsValid)); } } }

        public bool IsNeedToShow { get { return _IsNeedToShow; } set { if (_IsNeedToShow != value) { _IsNeedToShow = value; OnPropertyChanged(nameof(IsNeedToShow)); } } }


        /// <summary>
        /// This instance method does not use this. It works only on the two arguments and does
        /// nothing if either one is null.
        /// </summary>
        public void CopyTo(TrackingLimitZTMRBasicViewModel source, TrackingLimitZTMRBasicViewModel target)
        {
            if (target != null && source != null)
            {
                // For Account, AcctType and StrategyType, a null source keeps the target's value.
                // Symbol is copied even when it is null.
                target.Account = source.Account == null ? target.Account : source.Account;
                target.AcctType = source.AcctType == null ? target.AcctType : source.AcctType; 
                target.AlertOrOrderFlag = source.AlertOrOrderFlag;
                target.IsNeedToShow = source.IsNeedToShow;
                target.IsValid = source.IsValid;
                target.MarkVol = source.MarkVol;
                target.StrategyType = source.StrategyType == null ? target.StrategyType : source.StrategyType;                                                  
                target.Symbol = source.Symbol;

                target.CurrentSale1Vol = source.CurrentSale1Vol;
                target.ZtSaleMinVol = source.ZtSaleMinVol;
                target.IsCurrentTargetAmt = source.IsCurrentTargetAmt;
                // Only the active target is copied. For example, if the source is in volume mode
                // with TargetVol 500, the target gets TargetVol 500 and keeps its old TargetAmt.
                // BidAsk, the order and alert flags, ask-1 values, tick and lot sizes and
                // FocusLogicBox are not copied.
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




        private ObservableCollection<FrequentlyUsedCountItem> _FrequentlyUsedCountList = new ObservableCollection<FrequentlyUsedCountItem>();
        public ObservableCollection<FrequentlyUsedCountItem> FrequentlyUsedCountList { get { return _FrequentlyUsedCountList; } }

        private ObservableCollection<FrequentlyUsedCountItem> _TargetAmtCountList = new ObservableCollection<FrequentlyUsedCountItem>();
        public ObservableCollection<FrequentlyUsedCountItem> TargetAmtCountList { get { return _TargetAmtCountList; } }


        public TrackingLimitZTMRBasicViewModel()
        {
            UpdateFrequentlyUsedCountList();
            UpdateTargetAmtCountList();
            // Position -1 leaves no item current at start, so the settings entry is not treated as
            // chosen. Any later pick raises CurrentChanged.
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).MoveCurrentToPosition(-1);
            CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).CurrentChanged += (o, e) =>
            {
                var listView = o as ICollectionView;
                var item = listView.CurrentItem as FrequentlyUsedCountItem;
                if (item != null)
                {
                    // Only the settings entry opens the dialog. Choosing any other item has no
                    // effect in this handler.
                    if (item.Item1 == "Res_SetCommonData")
                    {
                        // A new settings view model becomes the dialog's content, so the dialog
                        // edits stored values, not this list.
                        var vm = CreateFrequentCountVM();                        
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_SetCommonData", null),
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = vm,
                            Width = 300,
                            Height = 300
                        };

                        // Closing through RequestClose shuts the window. The list is reloaded only
                        // if the dialog saved, so a cancelled edit leaves it as it was.
                        vm.RequestClose += (a, b) => {                            
                            window.Close();
                            if (vm.HasSaved)
                            {
                                UpdateFrequentlyUsedCountList();
                            }
                        };
                        // ShowDialog blocks here until the window closes.
                        window.ShowDialog();

                    }                    
                }
            };
        }

        /// <summary>
        /// Rebuilds the list on each call from a new settings view model's items, keeping the
        /// settings entry as the last item.
        /// </summary>
        private void UpdateFrequentlyUsedCountList()
        {             
            _FrequentlyUsedCountList.Clear();
            foreach (var item in CreateFrequentCountVM().Items)
            {
                _FrequentlyUsedCountList.Add(item);
            }
            _FrequentlyUsedCountList.Add(new FrequentlyUsedCountItem("Res_SetCommonData", ""));            
        }

        /// <summary>
        /// Works the same way for target amounts, with its own settings entry at the end. The
        /// constructor calls it.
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
        /// These factories are virtual and are called from this constructor. A subclass override
        /// therefore runs before the subclass's own constructor body.
        /// </summary>
        protected virtual TotalSaleSettingViewModel CreateFrequentCountVM()
        {
            return new TotalSaleSettingViewModel();
        }

        protected virtual TargetAmtSettingViewModel CreateTargetAmtCountVM()
        {
            return new TargetAmtSettingViewModel();
        }


    }


}
