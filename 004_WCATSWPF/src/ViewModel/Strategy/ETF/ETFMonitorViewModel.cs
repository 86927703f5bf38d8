/*
 * Drives an ETF monitor grid: it queries the ETF list, waits until the trading day's start time
 * has passed, then fills ExpectEarnings with expected-earnings rows on the UI thread. Two views
 * wrap that one collection. FilterView lists every row for the show/hide picker, and ShowingView
 * live-filters on IsNeedToShow. The set of shown symbols and the marked symbols are kept in
 * configuration as comma-joined strings, and marked rows are moved to the top of the collection.
 * Commands open settings and fee dialogs, start arbitrage instances through the parent
 * ETFViewModel, and open ETF self-trade tabs. The constructor loads settings, filter codes and
 * marks before it builds the views and starts loading the list, so rows arriving later find the
 * saved state already in place.
 */
using MessageBoxUtils;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using WCATSWPF;
    using WCATSWPF.CATSAdapter;
    using WCATSWPF.Common;
    using WCATSWPF.Helper;
    using WCATSWPF.Utils;
    using WCATSWPF.ViewModel.Trade;

    using CATSBizManager_CSharp;

    using Microsoft.Win32;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Speech.Synthesis;
    using System.Windows.Threading;

    public class ETFMonitorViewModel : CloseableViewModel
    {
        /// <summary>
        /// Backing flag, refreshed from ETFUIShowSettings.GetAddDynamicCashDiffToPNL in the
        /// constructor and again after the settings dialog is confirmed.
        /// </summary>
        bool _IsAddDynamicCashDiffToPNL;
        public bool IsAddDynamicCashDiffToPNL
        {
            get => _IsAddDynamicCashDiffToPNL;
            set
            {
                UpdateProperty(ref _IsAddDynamicCashDiffToPNL, value);
            }
        } // End Property _IsAddDynamicCashDiffToPNL.

        #region Fields
        #region AccountComprehensiveInfo.IReadyEtfPubDetail or IReadyETFPubSubShareRatio
        /// <summary>
        /// Header checkbox state with three values: true when every row is shown, false when none
        /// is, null when the rows are mixed. It starts as true.
        /// </summary>
        private bool? _IsAllSelected = true;

        private ObservableCollection<ETFExpectEarningItemViewModel> expectEarnings = new ObservableCollection<ETFExpectEarningItemViewModel>();

        /// <summary>
        /// Stays null unless LoadCustomTabs finds a non-blank ETFCustomList configuration value.
        /// </summary>
        IEnumerable<object> _CustomTabs = null;
        /// <summary>
        /// SymbolFull codes of the rows to show. Filled by LoadFilter, replaced by FilterClosed,
        /// appended to by InputSymbol. With an empty list, InitNeedToShow and the CollectionChanged
        /// handler hide every row.
        /// </summary>
        IList<string> _FilterCodes = new List<string>();
        #endregion AccountComprehensiveInfo.IReadyEtfPubDetail or IReadyETFPubSubShareRatio

        ETFExpectEarningItemViewModel selectedModel;
        #endregion Fields

        #region Properties
        #region AccountComprehensiveInfo.IReadyEtfPubDetail or IReadyETFPubSubShareRatio
        public ETFExpectEarningItemViewModel SelectedModel
        {
            get => selectedModel;
            set
            {
                if (selectedModel != value)
                {
                    selectedModel = value;
                    OnPropertyChanged("SelectedModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets custom tab.
        /// </summary>
        public IEnumerable<object> CustomTabs
        {
            get => _CustomTabs;
            private set
            {
                if (_CustomTabs != value)
                {
                    _CustomTabs = value;
                    OnPropertyChanged("CustomTabs");
                }
            }
        }
        /// <summary>
        /// Set by OnLoad only when a DataGrid named "_monitor" is found under the Grid passed in;
        /// otherwise it stays null.
        /// </summary>
        public DataGrid monitorDataGrid;
        protected override void OnLoad(object param)
        {
            if (param is Grid)
            {
                var eleTemp = WPFHelper.FindElement<FrameworkElement>(param as Grid, "_monitor");
                if (eleTemp is DataGrid)
                {
                    monitorDataGrid = eleTemp as DataGrid;
                }
            }
            base.OnLoad(param);
        }
        /// <summary>
        /// Set true only while UpdateIsAllSelected runs, so the IsAllSelected setter does not push
        /// a recomputed state back onto every row.
        /// </summary>
        bool _FromSourceUpdated = false;
        ICommand _SourceUpdatedCommand;
        /// <summary>
        /// Re-derives the header checkbox from the current rows after a bound source changes, and
        /// does not change any row.
        /// </summary>
        public ICommand SourceUpdatedCommand
        {
            get
            {
                if (_SourceUpdatedCommand == null)
                {
                    _SourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        UpdateIsAllSelected();
                    });
                }
                return _SourceUpdatedCommand;
            }
        }

        ICommand _FilterClosed;
        /// <summary>
        /// Runs when the filter picker closes. It collects SymbolFull of the rows ShowingView
        /// currently passes and saves them only when they differ from _FilterCodes. An empty result
        /// returns early, so hiding every row is never persisted. Example: codes [A,B] with shown
        /// [B,A] has the same count and every member contained, so nothing is saved; shown [A,C]
        /// finds C missing, so [A,C] is stored.
        /// </summary>
        public ICommand FilterClosed
        {
            get
            {
                if (_FilterClosed == null)
                {
                    _FilterClosed = new RelayCommand((o) =>
                    {
                        bool IsUpdateSetting = false;
                        List<string> list = ShowingView.Cast<ETFExpectEarningItemViewModel>().Select(item =>
                        {
                            return item.SymbolFull;
                        }).ToList();
                        if (list.Count == 0)
                        {
                            return;
                        }
                        if (list.Count() == _FilterCodes.Count)
                        {
                            foreach (var li in list)
                            {
                                if (!_FilterCodes.Contains(li))
                                {
                                    IsUpdateSetting = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            IsUpdateSetting = true;
                        }

                        if (IsUpdateSetting)
                        {
                            _FilterCodes = list;
                            SaveFilter();
                        }
                    });
                }
                return _FilterClosed;
            }
        }
        ICollectionView filterView;
        /// <summary>
        /// Setting true or false from the UI copies that value to every row's IsNeedToShow, and
        /// ShowingView's live filter then re-evaluates the rows. Null, or a set done during
        /// UpdateIsAllSelected, only updates the checkbox.
        /// </summary>
        public bool? IsAllSelected
        {
            get => _IsAllSelected;
            set
            {
                if (_IsAllSelected != value)
                {
                    _IsAllSelected = value;
                    OnPropertyChanged("IsAllSelected");

                    if (!_FromSourceUpdated && _IsAllSelected.HasValue)
                    {
                        if (_IsAllSelected.Value)
                        {
                            foreach (var etf in ExpectEarnings)
                            {
                                etf.IsNeedToShow = true;
                            }
                        }
                        else if (!_IsAllSelected.Value)
                        {
                            foreach (var etf in ExpectEarnings)
                            {
                                etf.IsNeedToShow = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// FilterView and ShowingView are built in the constructor over the instance held then, so
        /// assigning a new collection here does not rewrap them.
        /// </summary>
        public ObservableCollection<ETFExpectEarningItemViewModel> ExpectEarnings
        {
            get => expectEarnings;
            set
            {
                if (expectEarnings != value)
                {
                    expectEarnings = value;
                    OnPropertyChanged("ExpectEarnings");
                }
            }
        }
        /// <summary>
        /// ETF选择列表用于选择是否显示的List
        /// </summary>
        public ICollectionView FilterView
        {
            get => filterView;
            private set
            {
                if (filterView != value)
                {
                    filterView = value;
                    OnPropertyChanged("FilterView");
                }
            }
        }
        /// <summary>
        /// Second view over the same ExpectEarnings, filtered by IsNeedToShow with live filtering,
        /// so toggling that flag on a row adds it to or drops it from the view without a Refresh.
        /// </summary>
        public ListCollectionView ShowingView
        {
            get;
            private set;
        }

        ICommand _OverArbCommand;
        /// <summary>
        /// Starts an arbitrage instance with isOverOrDiscount true for the row passed as parameter.
        /// A missing sell-side dynamic IOPV alone does not stop it. The user is asked to confirm
        /// only when both sell and buy dynamic IOPV are NaN or zero, and answering No cancels.
        /// </summary>
        public ICommand OverArbCommand
        {
            get
            {
                if (_OverArbCommand == null)
                {
                    _OverArbCommand = new RelayCommand((o) =>
                    {
                        var etf = o as ETFExpectEarningItemViewModel;
                        if (EtfVM == null || etf == null) return;
                        // The nested checks mean a usable BuyDIOPV alone is enough to skip the
                        // prompt.
                        if (Double.IsNaN(etf.SellDIOPV) || etf.SellDIOPV == 0)//网络动态IOPV取不到
                        {
                            if (double.IsNaN(etf.BuyDIOPV) || etf.BuyDIOPV == 0)
                                if (WPFMessageBox.Show("Res_ThereIsNoDynamicIopvInformationDoYouWantToContinueArbitrage".GetResource()
                                  , "Res_Remind".GetResource(), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.No)
                                    return;
                        }
                        EtfVM.CreateArbInstance(etf, isOverOrDiscount: true);
                    });
                }
                return _OverArbCommand;
            }
        }

        ICommand belowArbCommand;
        /// <summary>
        /// Same checks and confirmation as OverArbCommand, but creates the instance with
        /// isOverOrDiscount false.
        /// </summary>
        public ICommand BelowArbCommand
        {
            get
            {
                if (belowArbCommand == null)
                {
                    belowArbCommand = new RelayCommand((o) =>
                    {
                        var etf = o as ETFExpectEarningItemViewModel;
                        if (EtfVM == null || etf == null) return;
                        if (Double.IsNaN(etf.SellDIOPV) || etf.SellDIOPV == 0)//网络动态IOPV取不到
                        {
                            if (double.IsNaN(etf.BuyDIOPV) || etf.BuyDIOPV == 0)
                                if (WPFMessageBox.Show("Res_ThereIsNoDynamicIopvInformationDoYouWantToContinueArbitrage".GetResource()
                                  , "Res_Remind".GetResource(), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.No)
                                    return;
                        }
                        EtfVM.CreateArbInstance(etf, isOverOrDiscount: false);
                    });
                }
                return belowArbCommand;
            }
        }

        public ETFUIShowSettings ColumnsHideSetting
        {
            get => _ColumnsHideSetting;
            set
            {
                if (_ColumnsHideSetting != value)
                {
                    _ColumnsHideSetting = value;
                    OnPropertyChanged("ColumnsHideSetting");
                }
            }
        }

        /// <summary>
        /// Static, so subscribers hear the change from any monitor instance; this instance is
        /// passed as the sender.
        /// </summary>
        public static event EventHandler UISettingChanged;
        #region Commands
        ETFUIShowSettings _ColumnsHideSetting;
        ICommand _UIShowSettingCommand;
        /// <summary>
        /// Opens a modal settings window, 880 wide in Chinese and 1400 otherwise. Confirming
        /// reloads ETFUIShowSettings, recomputes the dock side, re-applies per-instance display and
        /// order settings, then raises UISettingChanged and rereads the PNL flag.
        /// </summary>
        public ICommand UIShowSettingCommand
        {
            get
            {
                if (_UIShowSettingCommand == null)
                {
                    _UIShowSettingCommand = new RelayCommand((param) =>
                    {
                        var vm = new ETFUIShowSetViewModel();
                        var window = new DefaultWindowEx()
                        {
                            Title = "Res_Setting".GetResource(),
                            ShowInTaskbar = true,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            Width = LocalizationHelper.Singleton.IsZh ? 880 : 1400,
                            Height = 710,
                            Content = vm,
                            Topmost = true,
                            Owner = null,
                        };
                        vm.ConfirmEvent += (o, e) =>
                        {
                            ColumnsHideSetting.Load();
                            IsMonitorDockRight = ColumnsHideSetting.SelectedDockSide == ETFUIShowSettings._DockRight;
                            // Despite its name, this list holds the IDs of items whose NeedToShow
                            // is true; those instances get IsForceToShow true and all others
                            // false.
                            var unshowedIDs = (from x in vm.Items where x.NeedToShow select x.InstanceID).ToList();
                            // Holding the view's SyncObject keeps the source collection from
                            // changing while every instance receives the same order settings
                            // (single-order volume cap, part-fill resend, price limit, buy
                            // evaluate rate, split count).
                            lock (EtfVM.InstanceView.SyncObject)
                            {
                                foreach (ETFInstanceViewModel item in EtfVM.InstanceView.SourceCollection)
                                {
                                    if (unshowedIDs.Contains(item.InstanceID))
                                    {
                                        item.IsForceToShow = true;
                                    }
                                    else
                                    {
                                        item.IsForceToShow = false;
                                    }
                                    item.IsSetMaxSingleVolForOrderETF = vm.Settings.IsSetMaxSingleVolForOrderETF;
                                    item.MaxSingleVolForOrderETF = vm.Settings.MaxSingleVolForOrderETF;
                                    item.IsSendContinueIfPartFilled = vm.Settings.IsSendContinueIfPartFilled;
                                    item.IsPriceLimitPercent = vm.Settings.IsPriceLimitPercent;
                                    item.PriceLimitPercent = vm.Settings.PriceLimitPercent;
                                    item.PriceLimitTickSize = vm.Settings.PriceLimitTickSize;
                                    item.IsSetBuyEvaluateRate = vm.Settings.IsSetBuyEvaluateRate;
                                    item.BuyEvaluateRate = vm.Settings.BuyEvaluateRate;
                                    item.MaxSplitOrderCnt = vm.Settings.MaxSplitOrderCnt;
                                }
                            }

                            UISettingChanged?.Invoke(this, new System.EventArgs());
                            IsAddDynamicCashDiffToPNL = ETFUIShowSettings.GetAddDynamicCashDiffToPNL();
                        };
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();
                    });
                }
                return _UIShowSettingCommand;
            }
        }

        /// <summary>
        /// Built once on the first ETFCheckCommand call with that call's view model as content. Its
        /// Closing handler hides it and cancels the close, so later calls show the same window
        /// again.
        /// </summary>
        Window window;
        ICommand _ETFCheckCommand;
        public ICommand ETFCheckCommand
        {
            get
            {
                if (_ETFCheckCommand == null)
                {
                    _ETFCheckCommand = new RelayCommand((param) =>
                    {
                        var vm = new ETFUIShowCheckViewModel();
                        if (window == null)
                        {
                            window = new DefaultWindow()
                            {
                                Title = "Res_ViewETF".GetResource(),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.CanResizeWithGrip,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 680,
                                Height = 600,
                                Content = vm,
                            };
                            // Cancelling the close keeps the window object alive for reuse;
                            // without this, a later Show on the closed window would throw.
                            window.Closing += (o, e) =>
                            {
                                window.Hide();
                                e.Cancel = true;
                            };
                        }
                        window.KeyDown += (o, e) =>
                        {
                            vm.SetFocus();
                        };
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        window.Show();
                    });
                }
                return _ETFCheckCommand;
            }
        }
        bool _IsMonitorDockRight;

        /// <summary>
        /// True when the saved SelectedDockSide equals ETFUIShowSettings._DockRight; recomputed in
        /// the constructor and after settings are confirmed.
        /// </summary>
        public bool IsMonitorDockRight
        {
            get { return _IsMonitorDockRight; }
            set
            {
                if (_IsMonitorDockRight != value)
                {
                    _IsMonitorDockRight = value;
                    OnPropertyChanged("IsMonitorDockRight");
                }
            }
        }


        string _InputSymbol;
        bool _UseInputSymbol;
        /// <summary>
        /// 标的
        /// </summary>
        public string InputSymbol
        {
            get
            {
                return _InputSymbol;
            }
            set
            {
                if (_InputSymbol != value)
                {
                    _InputSymbol = value;
                    if (!string.IsNullOrEmpty(_InputSymbol))
                    {
                        var item = ExpectEarnings.FirstOrDefault(x => x.SymbolFull == value);
                        if (item == null)
                        {
                            WPFMessageBox.Show("标的不在ETF列表中", "Res_Remind".GetResource(), true);
                        }
                        else
                        {
                            if (!item.IsNeedToShow)
                            {
                                item.IsNeedToShow = true;

                                if (!_FilterCodes.Contains(value))
                                {
                                    _FilterCodes.Add(value);
                                    SaveFilter();
                                }
                            }
                        }
                    }
                    OnPropertyChanged("InputSymbol");
                }
            }
        }

        /// <summary>
        /// ETF套利页面选择标的组合框是否使用
        /// </summary>
        public bool UseInputSymbol
        {
            get
            {
                return _UseInputSymbol;
            }
            set
            {
                if (_UseInputSymbol != value)
                {
                    _UseInputSymbol = value;
                    OnPropertyChanged("UseInputSymbol");
                }
            }
        }

        /// <summary>
        /// Each Delay method disposes the previous scheduler before creating a new one, so at most
        /// one pending schedule of each kind exists.
        /// </summary>
        TaskSchedulerEx _TaskScInitExpectEarings;
        TaskSchedulerEx _TaskScInitETFList;
        /// <summary>
        /// Hour and minute of the start time used both for StartTime and for the per-trading-day
        /// comparison in InitETFList.
        /// </summary>
        const int _InitHour = 9;
        const int _InitMinute = 5;
        #endregion Commands

        #endregion AccountComprehensiveInfo.IReadyEtfPubDetail or IReadyETFPubSubShareRatio

        /// <summary>
        /// Null until a query succeeds with a current trading day; InitExpectEarnings returns early
        /// while it is null or empty.
        /// </summary>
        List<ETFInfo> ETFList
        {
            get;
            set;
        }

        /// <summary>
        /// Parent view model given to the constructor; the arbitrage commands return early if it is
        /// null.
        /// </summary>
        private ETFViewModel EtfVM
        {
            get;
            set;
        }

        /// <summary>
        /// Marked symbols with the most recently marked first, because AddMarkSymbol inserts at
        /// index 0.
        /// </summary>
        IList<string> MarkCodes
        {
            get;
            set;
        } = new List<string>();
        #endregion Properties
        /// <summary>
        /// Passed to both TaskSchedulerEx instances as their start time.
        /// </summary>
        readonly TimeSpan StartTime = new TimeSpan(_InitHour, _InitMinute, 0);

        ICommand _SwitchMarkCommand;
        /// <summary>
        /// Toggles a mark on the row passed in: a positive MarkWeight means the row is already
        /// marked, so it is removed; otherwise it is moved to the front. Then rows are reordered
        /// and the marks saved.
        /// </summary>
        public ICommand SwitchMarkCommand
        {
            get
            {
                if (null == _SwitchMarkCommand)
                {
                    _SwitchMarkCommand = new RelayCommand(
                        (param) =>
                        {
                            var eV = param as ETFExpectEarningItemViewModel;
                            if (null == eV)
                            {
                                return;
                            }
                            if (eV.MarkWeight > 0)
                            {
                                RemoveMarkSymbol(eV.SymbolFull);
                            }
                            else
                            {
                                AddMarkSymbol(eV.SymbolFull);
                            }
                            //更新
                            RefreshMark(ExpectEarnings, MarkCodes);
                            SaveMark();
                        }
                        );
                }
                return _SwitchMarkCommand;
            }
        }

        ICommand _FilterItemCommand;
        /// <summary>
        /// Hides one row; the live filter on ShowingView drops it at once. SaveFilter then writes
        /// _FilterCodes as it stands.
        /// </summary>
        public ICommand FilterItemCommand
        {
            get
            {
                if (null == _FilterItemCommand)
                {
                    _FilterItemCommand = new RelayCommand(
                        (param) =>
                        {
                            var eV = param as ETFExpectEarningItemViewModel;
                            if (null == eV)
                            {
                                return;
                            }
                            eV.IsNeedToShow = false;
                            SaveFilter();
                        }
                        );
                }
                return _FilterItemCommand;
            }
        }

        ICommand tradeSettingCommand;
        /// <summary>
        /// Opens the fee settings dialog modally; its view model closes the window through
        /// RequestClose.
        /// </summary>
        public ICommand TradeSettingCommand
        {
            get
            {
                if (null == tradeSettingCommand)
                {
                    tradeSettingCommand = new RelayCommand(
                        (o) =>
                        {
                            #region 手续费设置
                            var etfTradeSettingVm = new EtfTradeSettingViewModel();
                            var wind = new DefaultWindow()
                            {
                                Title = "Res_ETFArbitrageTransactionFeeSetting".GetResource(),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 700,
                                Height = 400,
                                Content = etfTradeSettingVm,
                            };
                            etfTradeSettingVm.RequestClose += (sender, e) =>
                            {
                                wind.Close();
                            };
                            wind.ShowDialog();
                            #endregion
                        }
                        );
                }
                return tradeSettingCommand;
            }
        }
        /// <summary>
        /// A resource key used directly as the tab Header; it is not resolved here.
        /// </summary>
        string _ETFSelfTradeTitle
        {
            get
            {
                return "Res_SelfServiceCommissionOfETF";
            }
        }

        ICommand selfEntrustCommand;
        /// <summary>
        /// On the first call only, it gathers self-trade instance IDs from online order updates
        /// whose CorrType is CLIENT_ETFSELF_ORDER and from serialized self-trade states. It opens
        /// one tab per distinct ID and returns. Later calls, or a first call that finds no IDs,
        /// open a single fresh tab bound to the current account.
        /// </summary>
        public ICommand SelfEntrustCommand
        {
            get
            {
                if (null == selfEntrustCommand)
                {
                    selfEntrustCommand = new RelayCommand(
                        (o) =>
                        {
                            if (IsFirstTimeEntrustCommand)
                            {
                                IsFirstTimeEntrustCommand = false;
                                var tempOrderUpdates = CATSOrderUpdateExAdapter.Singleton.SubOrders(OrderFilter).Where(x => x.CorrType == "CLIENT_ETFSELF_ORDER").ToList();
                                // The HashSet merges IDs found both in orders and in serialized
                                // states, so each instance gets one tab; empty CorrIds are
                                // skipped.
                                var instanceIDs = new HashSet<string>();
                                tempOrderUpdates.ToList().ForEach(x =>
                                {
                                    if (!string.IsNullOrEmpty(x.CorrId) && !instanceIDs.Contains(x.CorrId))
                                    {
                                        instanceIDs.Add(x.CorrId);
                                    }
                                });
                                ETFSelfTradeViewModel.GetAllSerializes().ForEach(x =>
                                {
                                    if (!instanceIDs.Contains(x.InstanceID))
                                    {
                                        instanceIDs.Add(x.InstanceID);
                                    }
                                });

                                if (instanceIDs.Count > 0)
                                {
                                    var headerContents = new List<StrategyTabHeaderedContentViewModel>();

                                    instanceIDs.ToList().ForEach(x =>
                                    {
                                        StrategyTabHeaderedContentViewModel tabHeaderContentVMSerialze = new StrategyTabHeaderedContentViewModel()
                                        {
                                            Header = _ETFSelfTradeTitle,
                                            IconSource = "/WCATSWPF;component/Image/etfself.png",
                                            AccentIconSource = "/WCATSWPF;component/Image/etfaccent.png",
                                            ThumbnailSource = "/WCATSWPF;component/Image/ETFSelfEntrust.png",
                                        };
                                        // The content is built lazily. Without a serialized state,
                                        // the view model gets an empty ETF symbol and no account.
                                        tabHeaderContentVMSerialze.Generator = () =>
                                        {
                                            var serialize = ETFSelfTradeViewModel.GetSerialize(x);
                                            ETFSelfTradeViewModel containedViewModel = new ETFSelfTradeViewModel(x, serialize != null ? serialize.ETFSymbol : string.Empty, tabHeaderContentVMSerialze);
                                            if (serialize != null)
                                            {
                                                containedViewModel.SetAccount(serialize.Acct, serialize.AcctType);
                                            }
                                            return containedViewModel;
                                        };
                                        headerContents.Add(tabHeaderContentVMSerialze);
                                    });

                                    headerContents.ForEach(x =>
                                    {
                                        GlobalTabReference.StrategyPage.SelectStrategyTab(x);
                                    });
                                    return;
                                }
                            }

                            StrategyTabHeaderedContentViewModel tabHeaderContentVM = new StrategyTabHeaderedContentViewModel()
                            {
                                Header = _ETFSelfTradeTitle,
                                IconSource = "/WCATSWPF;component/Image/etf.png",
                                AccentIconSource = "/WCATSWPF;component/Image/etfaccent.png",
                                ThumbnailSource = "/WCATSWPF;component/Image/ETFSelfEntrust.png",
                            };
                            tabHeaderContentVM.Generator = () =>
                            {
                                ETFSelfTradeViewModel containedViewModel = new ETFSelfTradeViewModel(string.Empty, string.Empty, tabHeaderContentVM);
                                return containedViewModel;
                            };
                            // Content is generated before the tab is selected so that the account
                            // check below finds an ETFSelfTradeViewModel.
                            tabHeaderContentVM.DoGenerate();
                            GlobalTabReference.StrategyPage.SelectStrategyTab(tabHeaderContentVM);
                            // The account is only set when the parent has a current account;
                            // otherwise the new tab starts without one.
                            if (EtfVM.AccountComprehensiveInfo.CurrentAccount != null && tabHeaderContentVM.Content is ETFSelfTradeViewModel)
                            {
                                (tabHeaderContentVM.Content as ETFSelfTradeViewModel).SetAccount(EtfVM.AccountComprehensiveInfo.CurrentAccount.Account, EtfVM.AccountComprehensiveInfo.CurrentAccount.AcctType);
                            }
                        }
                        );
                }
                return selfEntrustCommand;
            }
        }

        /// <summary>
        /// Settings, filter codes and marks are loaded before the views exist and before any rows
        /// arrive. InitETFList is async void, so the constructor continues at its first await, and
        /// rows appear later on the dispatcher.
        /// </summary>
        public ETFMonitorViewModel(ETFViewModel etfVM)
        {
            this.EtfVM = etfVM;
            this.ColumnsHideSetting = new ETFUIShowSettings();
            this.ColumnsHideSetting.Load();
            this.IsMonitorDockRight = this.ColumnsHideSetting.SelectedDockSide == ETFUIShowSettings._DockRight;

            LoadFilter();
            LoadMark();
            FilterView = new ListCollectionViewEx(this.ExpectEarnings);
            FilterView.MoveCurrentToPosition(0);
            ShowingView = new ListCollectionViewEx(this.ExpectEarnings);
            ShowingView.IsLiveFiltering = true;
            ShowingView.LiveFilteringProperties.Add("IsNeedToShow");
            // Objects that are not expected-earnings rows are always excluded.
            ShowingView.Filter = (item) =>
            {
                var eV = item as ETFExpectEarningItemViewModel;
                if (null != eV)
                {
                    return eV.IsNeedToShow;
                }
                return false;
            };

            InitETFList();
            CATSOrderUpdateExAdapter.DoSubOrderUpdate();
            LoadCustomTabs();
            IsAddDynamicCashDiffToPNL = ETFUIShowSettings.GetAddDynamicCashDiffToPNL();
        }

        /// <summary>
        /// async void: the method is fire-and-forget, and exceptions from the query are not
        /// observed by callers. Expected earnings are loaded immediately only if a trading day on
        /// or after today exists and the service start time (09:05 on that day) has passed;
        /// before it, they are loaded at 09:05.
        /// </summary>
        public async void InitETFList(bool isDelayInitETFList = false)
        {
            // Today as a yyyyMMdd integer, with -1 as the fallback argument, so it compares
            // numerically with trading-day strings.
            var curDate = System.DateTime.Now.ToString("yyyyMMdd").ToInt(-1);
            var curTradeDate = string.Empty;
            var query = await CATSAwaitAdapter.QueryETFList();
            if (0 == query.nRetCode)
            {
                // Takes the first trading day, in query order, whose numeric value is today or
                // later; if none qualifies, curTradeDate is empty or null.
                curTradeDate = query.retVal.Select(x => x.m_sTradingDay).FirstOrDefault(y => y.ToInt(-1) >= curDate);

                // Keeps only entries with m_nPublish equal to 1 and m_nCreationRedemption below 4,
                // ordered by m_sFundId_jy.
                if (!curTradeDate.IsNullOrEmptyOrWhiteSpace())
                    this.ETFList = query.retVal.Where(x => x.m_nPublish == 1 && x.m_nCreationRedemption < 4).OrderBy(x => x.m_sFundId_jy).ToList();
            }

            // A non-empty curTradeDate can only come from a successful query, which also assigned
            // ETFList, so the Count access is reached only once ETFList exists.
            if (!curTradeDate.IsNullOrEmptyOrWhiteSpace() && ETFList.Count > 0)
            {
                // Example: trading day X gives a service start of 09:05 on X; running at 09:30
                // that day loads at once, and at 08:00 it schedules the load.
                var dt = DateTime.ParseExact(curTradeDate, "yyyyMMdd", null);
                var serviceStart = new DateTime(dt.Year, dt.Month, dt.Day, _InitHour, _InitMinute, 0);
                if (DateTime.Now > serviceStart)
                {
                    InitExpectEarnings();
                }
                else
                {
                    DelayInitExpectEarings();
                }
            }
            else  // 当前交易日为0
            {
                // DelayInitETFList passes true, so a retry that still finds no trading day does
                // not schedule another retry.
                if (!isDelayInitETFList)
                {
                    DelayInitETFList();
                }
            }

        }

        /// <summary>
        /// 获取预期净值
        /// </summary>
        private void InitExpectEarnings()
        {
            if (ETFList == null || ETFList.Count() == 0)
            {
                return;
            }
            CATSETFExpectEarningAdapter.Init(this.ETFList);
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                ExpectEarnings.AddRange(CATSETFExpectEarningAdapter.GetETFExpectEarnings());
                InitNeedToShow();
                UpdateShowingViewPosition();
                this.ExpectEarnings.CollectionChanged += ExpectEarnings_CollectionChanged;
            }
           );
        }

        /// <summary>
        /// 延迟加载获取预期净值
        /// </summary>
        private void DelayInitExpectEarings()
        {
            _TaskScInitExpectEarings?.Dispose();
            _TaskScInitExpectEarings = new TaskSchedulerEx(
                 (obj) =>
                 {
                      InitExpectEarnings();
                      /*
                      * 延迟获取昨日涨跌停价格数据，以免导致风控推送阻塞主线程
                      */
                      Task.Factory.StartNew(() => { ExteneralDataHelper.GetETFUpperLimitData(); });
                 }
                 , TimeSpan.FromSeconds(1)//1秒执行一次
                 , this.StartTime,
                 false
                 );
        }

        /// <summary>
        /// Retries InitETFList at StartTime after a random wait. Next(0, 30) yields 0 to 29, so the
        /// wait is 10 to 39 seconds; for example, 7 gives (7 + 10) * 1000 = 17000 ms.
        /// </summary>
        private void DelayInitETFList()
        {
            _TaskScInitETFList?.Dispose();
            _TaskScInitETFList = new TaskSchedulerEx(
                async (obj) =>
                {
                    var rndNumber = (new Random().Next(0, 30) + 10) * 1000;
                    WHelper.AppendEventLog(LogLevel.Info, $"random delay {rndNumber} millisec to delayInitETFList");
                    await Task.Delay(rndNumber);

                    InitETFList(true);
                }
                 , TimeSpan.FromSeconds(1)//1秒执行一次
                 , this.StartTime,
                 false
                 );
        }
        /// <summary>
        /// 将关注置顶
        /// </summary>
        private void UpdateShowingViewPosition()
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                RefreshMark(this.ExpectEarnings, this.MarkCodes);
            });
        }


        /// <summary>
        /// Shows exactly the rows whose SymbolFull is in _FilterCodes and hides the rest.
        /// </summary>
        private void InitNeedToShow()
        {
            foreach (var item in this.ExpectEarnings)
            {
                if (_FilterCodes.Contains(item.SymbolFull))
                {
                    item.IsNeedToShow = true;
                }
                else
                {
                    item.IsNeedToShow = false;
                }
            }
        }
        /// <summary>
        /// New rows, including marked rows re-inserted by RefreshMark, take their visibility from
        /// _FilterCodes. Their combined state is then merged into the header checkbox.
        /// </summary>
        private void ExpectEarnings_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                foreach (ETFExpectEarningItemViewModel item in e.NewItems)
                {
                    if (_FilterCodes.Contains(item.SymbolFull))
                    {
                        item.IsNeedToShow = true;
                    }
                    else
                    {
                        item.IsNeedToShow = false;
                    }
                }
                IsAllSelected = CombineCheckState(IsAllSelected, CheckState(e.NewItems));
            }
        }
        /// <summary>
        /// Counts shown rows. None gives false (also for an empty list), all gives true, and some
        /// gives null. Example: 3 rows with 1 shown returns null.
        /// </summary>
        private bool? CheckState(IList items)
        {
            int cnt = 0;
            foreach (var item in items)
            {
                if (((ETFExpectEarningItemViewModel)item).IsNeedToShow)
                {
                    cnt++;
                }
            }
            if (cnt == 0)
            {
                return false;
            }
            else if (cnt == items.Count)
            {
                return true;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Both true gives true, both false gives false, and any null or mixed pair gives null.
        /// Example: the header is true and the new rows are all hidden, so the result is null.
        /// </summary>
        private bool? CombineCheckState(bool? state1, bool? state2)
        {
            if (state1 != null && state2 != null)
            {
                if (state1 == true && state2 == true)
                {
                    return true;
                }
                else if (state1 == false && state2 == false)
                {
                    return false;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// The flag stops the IsAllSelected setter from copying the recomputed value back onto the
        /// rows.
        /// </summary>
        private void UpdateIsAllSelected()
        {
            _FromSourceUpdated = true;
            IsAllSelected = CheckState(ExpectEarnings);
            _FromSourceUpdated = false;
        }


        /// <summary>
        /// Configuration keys holding the shown-symbol list and the marked-symbol list, each as
        /// comma-joined SymbolFull values.
        /// </summary>
        private static readonly string SavedSymbolFilterKey = "WCATSCS.GUI.Strategy.Strategy.ETFArbitrage.ETFArbitragedDashboard.SavedToFilterETFSymbols";
        private static readonly string MarkedSymbolKey = "WCATSCS.GUI.Strategy.Strategy.ETFArbitrage.ETFArbitragedDashboard.MarkedETFSymbols";
        /// <summary>
        /// A blank or missing value leaves _FilterCodes unchanged. Entries are split on commas
        /// without trimming.
        /// </summary>
        private void LoadFilter()
        {
            string strMark = WHelper.GetConfigByKey(SavedSymbolFilterKey, "");
            if (!strMark.IsNullOrEmptyOrWhiteSpace())
            {
                string[] sArray2 = strMark.Split(',');
                _FilterCodes = sArray2.ToList();
            }
        }

        /// <summary>
        /// An empty list is stored as an empty string, which LoadFilter treats as no saved filter.
        /// </summary>
        private void SaveFilter()
        {
            var s = "";
            if (_FilterCodes.Count > 0)
            {
                s = string.Join(",", _FilterCodes.ToArray());
            }
            WHelper.ModifyConfiguration(SavedSymbolFilterKey, s);
        }
        /// <summary>
        /// Same format and rules as LoadFilter, applied to MarkCodes.
        /// </summary>
        private void LoadMark()
        {
            string strMark = WHelper.GetConfigByKey(MarkedSymbolKey, "");
            if (!strMark.IsNullOrEmptyOrWhiteSpace())
            {
                string[] sArray2 = strMark.Split(',');
                MarkCodes = sArray2.ToList();
            }
        }
        private void SaveMark()
        {
            var s = "";
            if (MarkCodes.Count > 0)
            {
                s = string.Join(",", MarkCodes.ToArray());
            }
            WHelper.ModifyConfiguration(MarkedSymbolKey, s);
        }

        /// <summary>
        /// Moves or adds the symbol to the front, so the newest mark ranks first. Example: [B,C]
        /// plus C becomes [C,B]; empty symbols are ignored.
        /// </summary>
        private void AddMarkSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol)) return;
            if (MarkCodes.Contains(symbol)) MarkCodes.Remove(symbol);
            MarkCodes.Insert(0, symbol);
        }
        private void RemoveMarkSymbol(string symbol)
        {
            if (string.IsNullOrEmpty(symbol)) return;
            if (MarkCodes.Contains(symbol)) MarkCodes.Remove(symbol);
        }

        /// <summary>
        /// Gives each marked row a weight and moves marked rows to the top. Example: MarkCodes
        /// [A,B,C] reverses to [C,B,A], which gives C=1, B=2, A=3, and unmarked rows get 0. The
        /// marked rows are removed and then inserted at index 0 in the order C, B, A, leaving A, B,
        /// C first.
        /// </summary>
        private void RefreshMark(IList<ETFExpectEarningItemViewModel> items, IList<string> markCodes)
        {
            if (items == null || items.Count() == 0) return;

            ///反转一下标记的列表，返回反转后的结果，反转前的列表将保持不变
            List<string> reverseMarks = markCodes == null ? new List<string>() : markCodes.Reverse().ToList();
            var dic = new Dictionary<string, int>();
            reverseMarks.ForEach(x =>
            {
                //权重值，权重值越大表示关注度越高
                //原先[ABA], 计算权重后 [{A,3},{B,2}]
                //key是symbolfull,value是权重
                dic[x] = reverseMarks.IndexOf(x) + 1;
            });

            //将关注信息写到items里面用于界面绑定
            foreach (var etf in items)
            {
                // Unmarked rows are reset to 0, which SwitchMarkCommand reads as not marked.
                if (dic.ContainsKey(etf.SymbolFull))
                {
                    etf.MarkWeight = dic[etf.SymbolFull];
                }
                else
                {
                    etf.MarkWeight = 0;
                }
            }

            //先删除关注的标的，然后重新插入获得权重拍在最前面，
            var removedMarks = items.RemoveAll(x => reverseMarks.Contains(x.SymbolFull));
            //为什么按权重倒序插入而不是正序插入呢?目的是为了，每关注列表插入到显示列表的最前面
            foreach (var symbol in reverseMarks)
            {
                // Marked symbols with no matching row are skipped.
                var item = removedMarks.FirstOrDefault(x => x.SymbolFull == symbol);
                if (item != null)
                {
                    items.Insert(0, item);
                }
            }
        }

        /// <summary>
        /// Keeps order updates whose CorrType WHelper.IsOnlineOrder accepts; used when
        /// SelfEntrustCommand first gathers self-trade instances.
        /// </summary>
        private Func<OrderUpdateViewModel, bool> OrderFilter = (OrderUpdateViewModel order)
           => { return WHelper.IsOnlineOrder(order.CorrType); };

        /// <summary>
        /// Cleared on the first SelfEntrustCommand call, so the restore-from-orders path runs once
        /// per monitor.
        /// </summary>
        private bool IsFirstTimeEntrustCommand { get; set; } = true;

        /// <summary>
        /// Splits the ETFCustomList configuration value on commas into CustomTabs; a blank or
        /// missing value leaves CustomTabs null.
        /// </summary>
        protected void LoadCustomTabs()
        {
            if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey("ETFCustomList", "")))
            {
                var strCodes = WHelper.GetConfigByKey("ETFCustomList", "").Split(',');
                List<string> codes = new List<string>();
                for (int i = 0; i < strCodes.Length; i++)
                {
                    codes.Add(strCodes[i]);
                }

                this.CustomTabs = codes;
            }
        }
    }
}
