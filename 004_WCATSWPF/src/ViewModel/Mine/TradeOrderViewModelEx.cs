/*
 * Backs the "my orders" page. It keeps the user's filter choices: account group, status, order
 * source, algorithm correlation id, and symbol, fund account and operator id text. These are
 * combined in FilterEx, which the OrderUpdateCollectionViewModelEx receives at construction and
 * applies whenever RefreshView is called. Most selection changes queue RefreshView on the WPF
 * dispatcher, while the three text filters are debounced with DispatcherTimers so typing does not
 * refresh on every keystroke. The same view model also switches DBF export of order, trade and
 * cancel-reject updates on and off. Export builds a ClientOrderUpdateProcess and only then
 * subscribes its queue methods to CATSAsyncCallbackHandler events, and stopping unsubscribes
 * before the process is discarded. Commands open the export settings dialog and the cancel-order
 * windows, either directly or from an imported CSV file.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.ClientTrade;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// Exposes the page's icon paths through IIconViewModel and all filter state as bindable
    /// properties that raise change notifications only when a value actually changes.
    /// </summary>
    public class TradeOrderViewModelEx :BaseViewModel, IIconViewModel
    {
        #region property
        /// <summary>
        /// Created once in the constructor with FilterEx as its predicate; several setters write
        /// into it directly, so they rely on construction having finished.
        /// </summary>
        private OrderUpdateCollectionViewModelEx _OrderCollection;
        /// <summary>
        /// Holds the non-blank algorithm correlation ids when the Algo source is selected, and an
        /// empty list for every other source.
        /// </summary>
        private List<CorrIdViewModel> _CorrIdView = null;
        private CorrIdViewModel _SelectedCorrIdVM = null;
        private ObservableCollection<String> _GroupNameList;
        private string _SelectedGroupName;
        /// <summary>
        /// Each LastSelected* field keeps the most recent non-null selection so OnLoad can put it
        /// back if the bound selection returns as null.
        /// </summary>
        private string _LastSelectedGroupName;
        private String[] _StatusList;
        private String _SelectedStatus;
        private String _LastSelectedStatus;
        private String[] _SourceList;
        private String _SelectedSource;
        private String _LastSelectedSource;
        private string _SymbolFilter;
        private string _FundAccountFilter;
        private string _OptIdFilter;
        private bool _IsDisplayAcctDetails;
        private bool _IsShowOptIdFilter;
        /// <summary>
        /// Keeps the delegate instance that the constructor registers with
        /// GlobalEventCenter.RegisterSettingEvent.
        /// </summary>
        private EventHandler _SettingChangedHandler;

        /// <summary>
        /// WPF pack URIs that point to images in this assembly.
        /// </summary>
        public string IconSource => "/WCATSWPF;component/Image/ordericon.png";
        public string AccentIconSource => "/WCATSWPF;component/Image/ordericonaccent.png";

        public OrderUpdateCollectionViewModelEx OrderCollection
        {
            get => _OrderCollection;
            private set
            {
                if (_OrderCollection != value)
                {
                    _OrderCollection = value;
                    OnPropertyChanged(nameof(OrderCollection));
                }
            }
        }

        public List<CorrIdViewModel> CorrIdView
        {
            get => _CorrIdView;
            set => UpdateProperty(ref _CorrIdView, value);
        }

        /// <summary>
        /// The selected entry of CorrIdView; its CorrId becomes the active algorithm correlation id
        /// filter.
        /// </summary>
        public CorrIdViewModel SelectedCorrIdVM
        {
            get => _SelectedCorrIdVM;
            set
            {
                if (_SelectedCorrIdVM != value)
                {
                    _SelectedCorrIdVM = value;
                    OnPropertyChanged(nameof(SelectedCorrIdVM));
                    // Clearing the selection yields a null id, and AlgoCorrIdFilter treats a null
                    // id as "no correlation filter".
                    SelectedAlgoCorrId = _SelectedCorrIdVM?.CorrId;
                    // Writes the id into the collection immediately, so the refresh queued below
                    // already sees it; the SelectedAlgoCorrId setter also queues the same value.
                    OrderCollection.SelectedAlgoCorrId = SelectedAlgoCorrId;

                    // Queued with BeginInvoke so the refresh runs after the current binding update
                    // has completed, not inside the setter.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        RefreshView();
                    });
                }
            }
        }

        /// <summary>
        /// Group keys compared by AccountTypeFilter; the first four always appear in GroupNameList,
        /// while EQD and YLGESS are added only when a matching account exists.
        /// </summary>
        private static readonly String _GroupName_Stock = "Res_Stocks";
        private static readonly String _GroupName_Credit = "Res_Credit";
        private static readonly String _GroupName_Future = "Res_Futures";
        private static readonly String _GroupName_Option = "Res_Options";
        private static readonly String _GroupName_EQD = "EQD";
        private static readonly String _GroupName_YLGESS = "YLGESS";

        public ObservableCollection<String> GroupNameList
        {
            get => _GroupNameList;
            private set
            {
                if (_GroupNameList != value)
                {
                    _GroupNameList = value;
                    OnPropertyChanged(nameof(GroupNameList));
                }
            }
        }

        /// <summary>
        /// A null value, which a list control can push while it rebinds, updates the field but
        /// neither refreshes nor overwrites LastSelectedGroupName, so OnLoad can restore the
        /// previous choice.
        /// </summary>
        public String SelectedGroupName
        {
            get => _SelectedGroupName;
            set
            {
                if (_SelectedGroupName != value)
                {
                    _SelectedGroupName = value;
                    OnPropertyChanged(nameof(SelectedGroupName));
                    if (value != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            RefreshView();
                        });

                        LastSelectedGroupName = value;
                    }
                }
            }
        }

        public String LastSelectedGroupName
        {
            get => _LastSelectedGroupName;
            set
            {
                if (_LastSelectedGroupName != value)
                {
                    _LastSelectedGroupName = value;
                    OnPropertyChanged(nameof(LastSelectedGroupName));
                }
            }
        }

        /// <summary>
        /// Sentinel that disables status filtering; the other StatusList entries are the numeric
        /// status codes "0" to "5" as strings.
        /// </summary>
        private static readonly String _Status_All = "Res_AllStatus";
        public String[] StatusList
        {
            get => _StatusList;
            private set
            {
                if (_StatusList != value)
                {
                    _StatusList = value;
                    OnPropertyChanged(nameof(StatusList));
                }
            }
        }
        /// <summary>
        /// Same null handling as SelectedGroupName: only non-null values refresh the view and are
        /// remembered.
        /// </summary>
        public String SelectedStatus
        {
            get => _SelectedStatus;
            set
            {
                if (_SelectedStatus != value)
                {
                    _SelectedStatus = value;
                    OnPropertyChanged(nameof(SelectedStatus));
                    if (value != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            RefreshView();
                        });

                        LastSelectedStatus = value;
                    }
                }
            }
        }
        public String LastSelectedStatus
        {
            get => _LastSelectedStatus;
            set
            {
                if (_LastSelectedStatus != value)
                {
                    _LastSelectedStatus = value;
                    OnPropertyChanged(nameof(LastSelectedStatus));
                }
            }
        }

        /// <summary>
        /// Order-source keys, static so OrderTypeFilter and GetSourceList can be used without an
        /// instance; _Source_DTrade is handled by OrderTypeFilter but is not part of GetSourceList.
        /// </summary>
        public static String _Source_All => "Res_AllOrdersType";
        public static String _Source_Algo => "Res_AlgoOrder";
        public static String _Source_Normal => "Res_NormalOrder";
        public static String _Source_ClientStrategy => "Res_StrategyList";
        public static String _Source_DTrade => "Res_IntradayAlgo";
        public string[] SourceList
        {
            get => _SourceList;
            private set
            {
                if (_SourceList != value)
                {
                    _SourceList = value;
                    OnPropertyChanged(nameof(SourceList));
                }
            }
        }
        /// <summary>
        /// On a non-null change, remembers the value, rebuilds CorrIdView, sets HasGroup, chooses
        /// the active correlation id and queues a refresh, in that order. Example: with Algo
        /// selected and ids ["A1","B2"], HasGroup is true and SelectedAlgoCorrId is "A1". With
        /// Normal selected, the list is empty, HasGroup is false and SelectedAlgoCorrId becomes "",
        /// which turns the correlation filter off.
        /// </summary>
        public String SelectedSource
        {
            get => _SelectedSource;
            set
            {
                if (_SelectedSource != value)
                {
                    _SelectedSource = value;
                    OnPropertyChanged(nameof(SelectedSource));
                    if (value != null)
                    {
                        LastSelectedSource = value;
                        if (LastSelectedSource == _Source_Algo) // Algo分组
                        {
                            // Blank and whitespace-only ids are dropped before each one is wrapped
                            // in a CorrIdViewModel.
                            CorrIdView = CATSOrderUpdateExAdapter.Singleton.GetAlgoCorrIds().Where(x => !x.IsNullOrEmptyOrWhiteSpace()).Select(item => new CorrIdViewModel { CorrId = item }).ToList();
                        }
                        else
                        {
                            CorrIdView = new List<CorrIdViewModel>();
                        }
                        // CorrIdView is never null here; it is empty for every source except Algo,
                        // so HasGroup can only be true for Algo with at least one id.
                        HasGroup = SelectedSource != _Source_All && CorrIdView != null && CorrIdView.Count > 0;
                        if (HasGroup)
                        {
                            SelectedAlgoCorrId = CorrIdView?.FirstOrDefault()?.CorrId;
                        }
                        else
                        {
                            SelectedAlgoCorrId = "";
                        }
                        // Queued after SelectedAlgoCorrId has queued its push into
                        // OrderCollection, so the refresh runs with the new id already applied.
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            RefreshView();
                        });

                    }
                }
            }
        }
        public String LastSelectedSource
        {
            get => _LastSelectedSource;
            set
            {
                if (_LastSelectedSource != value)
                {
                    _LastSelectedSource = value;
                    OnPropertyChanged(nameof(LastSelectedSource));
                }
            }
        }
        /// <summary>
        /// Instead of refreshing, records when the text last changed and starts or re-enables the
        /// debounce timer.
        /// </summary>
        public string SymbolFilter
        {
            get => _SymbolFilter;
            set
            {
                if (_SymbolFilter != value)
                {
                    _SymbolFilter = value;
                    OnPropertyChanged(nameof(SymbolFilter));
                    _LatestSymbolFilterTime = DateTime.Now;
                    OperateSymbolFilterTimer(true);
                }
            }
        }

        /// <summary>
        /// Debounced like SymbolFilter, using its own timestamp, timer and lock.
        /// </summary>
        public string FundAccountFilter
        {
            get => _FundAccountFilter;
            set
            {
                if (_FundAccountFilter != value)
                {
                    _FundAccountFilter = value;
                    OnPropertyChanged(nameof(FundAccountFilter));
                    _LatestFundAccountFilterTime = DateTime.Now;
                    OperateFundAccountFilterTimer(true);
                }
            }
        }

        /// <summary>
        /// Debounced like SymbolFilter; the text only affects results while IsShowOptIdFilter is
        /// true.
        /// </summary>
        public string OptIdFilter
        {
            get => _OptIdFilter;
            set
            {
                if (_OptIdFilter != value)
                {
                    _OptIdFilter = value;
                    OnPropertyChanged(nameof(OptIdFilter));
                    _LatestOptIdFilterTime = DateTime.Now;
                    OperateOptIdFilterTimer(true);
                }
            }
        }

        public bool IsDisplayAcctDetails
        {
            get => _IsDisplayAcctDetails;
            set => UpdateProperty(ref _IsDisplayAcctDetails, value);
        }

        public bool IsShowOptIdFilter
        {
            get => _IsShowOptIdFilter;
            set => UpdateProperty(ref _IsShowOptIdFilter, value);
        }

        /// <summary>
        /// Debounce state for the symbol filter: a lazily created timer and the time of the latest
        /// edit.
        /// </summary>
        DispatcherTimer _SymbolFilterTimer = null;
        DateTime _LatestSymbolFilterTime = DateTime.MinValue;
        object _TimerLock = new object();
        /// <summary>
        /// The first enable creates the timer and attaches its Tick handler once; later calls only
        /// toggle IsEnabled. A disable call made before the timer exists does nothing.
        /// </summary>
        void OperateSymbolFilterTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (null == _SymbolFilterTimer)
                {
                    if (bEnable)
                    {
                        _SymbolFilterTimer = new DispatcherTimer();
                        _SymbolFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _SymbolFilterTimer.Tick += (object sender, EventArgs arg) =>
                        {
                            // Each 20 ms tick compares the Milliseconds component of the time
                            // since the last edit with 300. When the condition holds, the tick
                            // queues one refresh.
                            if ((DateTime.Now - _LatestSymbolFilterTime).Milliseconds >= 300 || string.IsNullOrEmpty(SymbolFilter) && SymbolFilter.Length == 6)
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    RefreshView();
                                });

                                // The timer disables itself after queuing a refresh, so a burst of
                                // edits produces one refresh; the next edit re-enables the same
                                // timer.
                                OperateSymbolFilterTimer(false);
                            }
                        };
                        _SymbolFilterTimer.Start();
                    }
                }
                else
                {
                    _SymbolFilterTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Debounce state for the fund account filter, with the same create-once, then toggle
        /// pattern as the symbol timer.
        /// </summary>
        DispatcherTimer _FundAccountFilterTime = null;
        DateTime _LatestFundAccountFilterTime = DateTime.MinValue;
        object _FundAccountTimerLock = new object();
        void OperateFundAccountFilterTimer(bool bEnable)
        {
            lock (_FundAccountTimerLock)
            {
                if (null == _FundAccountFilterTime)
                {
                    if (bEnable)
                    {
                        _FundAccountFilterTime = new DispatcherTimer();
                        _FundAccountFilterTime.Interval = TimeSpan.FromMilliseconds(20);
                        _FundAccountFilterTime.Tick += (object sender, EventArgs arg) =>
                        {
                            // An emptied filter passes on the very next tick, so clearing the box
                            // refreshes within about one 20 ms interval instead of waiting out the
                            // delay.
                            if ((DateTime.Now - _LatestFundAccountFilterTime).Milliseconds >= 300 || string.IsNullOrEmpty(FundAccountFilter))
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    RefreshView();
                                });

                                OperateFundAccountFilterTimer(false);
                            }
                        };
                        _FundAccountFilterTime.Start();
                    }
                }
                else
                {
                    _FundAccountFilterTime.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Debounce state for the operator id filter, following the same pattern.
        /// </summary>
        DispatcherTimer _OptIdFilterTimer = null;
        DateTime _LatestOptIdFilterTime = DateTime.MinValue;
        object _OptIdTimerLock = new object();
        void OperateOptIdFilterTimer(bool bEnable)
        {
            lock (_OptIdTimerLock)
            {
                if (null == _OptIdFilterTimer)
                {
                    if (bEnable)
                    {
                        _OptIdFilterTimer = new DispatcherTimer();
                        _OptIdFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _OptIdFilterTimer.Tick += (object sender, EventArgs arg) =>
                        {
                            // As with the fund account filter, an empty value refreshes on the
                            // next tick.
                            if ((DateTime.Now - _LatestOptIdFilterTime).Milliseconds >= 300 || string.IsNullOrEmpty(OptIdFilter))
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    RefreshView();
                                });

                                OperateOptIdFilterTimer(false);
                            }
                        };
                        _OptIdFilterTimer.Start();
                    }
                }
                else
                {
                    _OptIdFilterTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// An empty filter accepts every order; otherwise the match is a case-sensitive substring
        /// test, so "600" matches "600519".
        /// </summary>
        protected bool SymbolSearchFilter(String symbol)
        {
            return (string.IsNullOrEmpty(SymbolFilter)) || symbol.Contains(SymbolFilter);
        }

        /// <summary>
        /// Uses the same substring rule on the fund account.
        /// </summary>
        protected bool FundAccountSearchFilter(String acct)
        {
            return (string.IsNullOrEmpty(FundAccountFilter)) || acct.Contains(FundAccountFilter);
        }

        /// <summary>
        /// Requires an exact match and is skipped entirely while the operator id filter is hidden.
        /// Example: with OptIdFilter "8001" and IsShowOptIdFilter false, every order passes.
        /// </summary>
        protected bool OptIdFilterEx(String operatorId)
        {
            return (string.IsNullOrEmpty(OptIdFilter) || !IsShowOptIdFilter) || operatorId == OptIdFilter;
        }

        /// <summary>
        /// Compares the status code as text; status 2 becomes "2" and matches the StatusList entry
        /// "2".
        /// </summary>
        protected bool OrderStatusFilter(int status)
        {
            return (SelectedStatus == _Status_All) ? true : (status.ToString() == SelectedStatus);
        }

        /// <summary>
        /// Maps a source key to a test on the order's correlation type. _Source_All and any
        /// unrecognised key accept everything, the Normal source also accepts the literal type
        /// "UNKNOWN", and DTrade accepts only the listed adapter algorithm ids.
        /// </summary>
        public static bool OrderTypeFilter(String selectedSource, String corrType)
        {
            if (selectedSource == _Source_Algo)
            {
                return WHelper.IsAlgoOrder(corrType);
            }

            if (selectedSource == _Source_Normal)
            {
                return WHelper.IsOnlineOrder(corrType) || corrType == "UNKNOWN";
            }

            if (selectedSource == _Source_ClientStrategy)
            {
                return WHelper.IsClientStrategyOrder(corrType);
            }

            if (selectedSource == _Source_DTrade)
            {
                return corrType == CATSGYT0Adapter.GYT0_AlgoID ||
                    corrType == CATSTTradeAdapter.TTrade_AlgoID ||
                    corrType == CATSGYT0Adapter.GYT0Plus_AlgoID ||
                    corrType == CATSGYT0Adapter.LLT0Plus_AlgoID ||
                    corrType == CATSGYT0Adapter.LHHJT0_AlgoID ||
                    corrType == CATSGYT0Adapter.TLT0_AlgoID ||
                    corrType == CATSGYT0Adapter.TLT0_ZY_AlgoID ||
                    corrType == CATSGYT0Adapter.HXT0_AlgoID ||
                    corrType == CATSGYT0Adapter.YLT0_AlgoID;
            }

            return true;
        }

        /// <summary>
        /// Orders with a blank correlation id always pass, even while an id is selected. Example:
        /// with "A1" selected, ids "A1" and "" pass and "B2" fails.
        /// </summary>
        public Boolean AlgoCorrIdFilter(string corrid)
        {
            if (corrid.IsNullOrEmptyOrWhiteSpace() || SelectedAlgoCorrId.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }

            return SelectedAlgoCorrId == corrid;
        }

        /// <summary>
        /// The selected group picks the account-type test: Stock also admits CSICR accounts and EQD
        /// also admits SWAP accounts. A null or unlisted group rejects every order unless it is
        /// YLGESS with a matching account.
        /// </summary>
        protected bool AccountTypeFilter(string acctType)
        {
            if (SelectedGroupName == _GroupName_Stock)
            {
                return CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCSICRAcct(acctType);
            }
            else if (SelectedGroupName == _GroupName_Credit)
            {
                return CATSBizBase.IsCreditAcct(acctType);
            }
            else if (SelectedGroupName == _GroupName_Future)
            {
                return CATSBizBase.IsFutureAcct(acctType);
            }
            else if (SelectedGroupName == _GroupName_Option)
            {
                return CATSBizBase.IsOptionAcct(acctType);
            }
            else if (SelectedGroupName == _GroupName_EQD)
            {
                return CATSBizBase.IsEQDAcct(acctType) || CATSBizBase.IsSWAPAcct(acctType);
            }
            return SelectedGroupName == _GroupName_YLGESS && CATSBizBase.IsYLGESSAcct(acctType);
        }

        /// <summary>
        /// For the Algo source, groups rows by SourceID and then CorrId, adding the descriptions
        /// only when none exist so repeated calls do not stack them; for any other source, it
        /// removes all grouping.
        /// </summary>
        private void SetGroupDescription(ListCollectionView view)
        {
            if (view != null)
            {
                if (SelectedSource == _Source_Algo)
                {
                    if (view.GroupDescriptions.Count == 0)
                    {
                        view.GroupDescriptions.Add(new PropertyGroupDescription("SourceID"));
                        view.GroupDescriptions.Add(new PropertyGroupDescription("CorrId"));
                    }
                }
                else
                {
                    if (view.GroupDescriptions.Count > 0)
                    {
                        view.GroupDescriptions.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Set by SelectedSource and GroupItemSelectedCommand; it is true only when CorrIdView
        /// holds at least one id.
        /// </summary>
        public bool HasGroup
        {
            get => _HasGroup;
            set
            {
                if (_HasGroup != value)
                {
                    _HasGroup = value;
                    OnPropertyChanged("HasGroup");
                }
            }
        }

        private bool _HasGroup;
        private ICommand _GroupItemSelectedCommand;
        /// <summary>
        /// Accepts a correlation id string and ignores non-string or empty parameters. It forces
        /// the source to Algo and the group to Stock by writing the backing fields, which bypasses
        /// the setters so CorrIdView is not rebuilt and the chosen id is not replaced by the first
        /// one. needRefresh is computed before those writes, so a synchronous refresh happens only
        /// if something actually changed.
        /// </summary>
        public ICommand GroupItemSelectedCommand
        {
            get
            {
                if (_GroupItemSelectedCommand == null)
                {
                    _GroupItemSelectedCommand = new RelayCommand((param) =>
                    {
                        string corrid = param as string;
                        if (string.IsNullOrEmpty(corrid))
                        {
                            return;
                        }
                        SelectedAlgoCorrId = corrid;

                        bool needRefresh = SelectedSource != _Source_Algo || SelectedGroupName != _GroupName_Stock;
                        if (SelectedSource != _Source_Algo)
                        {
                            _SelectedSource = _Source_Algo;
                            OnPropertyChanged(nameof(SelectedSource));
                        }
                        if (SelectedGroupName != _GroupName_Stock)
                        {
                            _SelectedGroupName = _GroupName_Stock;
                            OnPropertyChanged(nameof(SelectedGroupName));
                        }
                        if (needRefresh)
                        {
                            RefreshView();
                        }

                        if (SelectedSource == _Source_Algo)
                        {
                            if (CorrIdView == null || CorrIdView.Count == 0) // 被清除了（交易算法分析进入）
                            {
                                CorrIdView = CATSOrderUpdateExAdapter.Singleton.GetAlgoCorrIds().Where(x => !x.IsNullOrEmptyOrWhiteSpace()).Select(item => new CorrIdViewModel { CorrId = item }).ToList();
                            }
                            HasGroup = CorrIdView?.Count > 0;
                            // Selects the view model whose CorrId equals the chosen id. If none
                            // matches, the selection becomes null, and when it was previously
                            // non-null, that setter sets SelectedAlgoCorrId to null.
                            SelectedCorrIdVM = (CorrIdView?.Count > 0) ? CorrIdView?.Where(p => p.CorrId == SelectedAlgoCorrId)?.FirstOrDefault() : null;
                        }
                    }
                    );
                }
                return _GroupItemSelectedCommand;
            }
        }

        /** AlgoCorrId */
        private String _SelectedAlgoCorrId = null;

        /// <summary>
        /// The id that AlgoCorrIdFilter compares against. The setter captures value rather than
        /// reading the field, so queued pushes reach OrderCollection in assignment order; it does
        /// not refresh by itself, so callers queue RefreshView afterwards.
        /// </summary>
        public String SelectedAlgoCorrId
        {
            get => _SelectedAlgoCorrId;
            set
            {
                if (_SelectedAlgoCorrId != value)
                {
                    _SelectedAlgoCorrId = value;
                    OnPropertyChanged(nameof(SelectedAlgoCorrId));

                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        OrderCollection.SelectedAlgoCorrId = value;
                    });
                }
            }
        }

        /// <summary>
        /// Non-null only while export is running; the event handlers and Enqueue* helpers
        /// dereference it without checking.
        /// </summary>
        private ClientOrderUpdateProcess UpdateProcess
        {
            get;
            set;
        }

        private bool _IsOrderExporting = false;

        /// <summary>
        /// Becomes true only after the whole export start sequence succeeds, and false after the
        /// stop sequence.
        /// </summary>
        public bool IsOrderExporting
        {
            get => _IsOrderExporting;
            set
            {
                if (_IsOrderExporting != value)
                {
                    _IsOrderExporting = value;
                    OnPropertyChanged("IsOrderExporting");
                }
            }
        }

        private ICommand _SwitchExportOrderUpdateCommand;
        /// <summary>
        /// With no running process, the command first opens the export settings dialog after a 50
        /// ms delay on the dispatcher, and export starts only when the dialog raises ConfirmEvent.
        /// With a running process, it calls the switch directly, which stops the export. CanExecute
        /// is always true.
        /// </summary>
        public ICommand SwitchExportOrderUpdateCommand
        {
            get
            {
                if (_SwitchExportOrderUpdateCommand == null)
                    _SwitchExportOrderUpdateCommand = new RelayCommand((param) =>
                    {
                        if (UpdateProcess == null)
                        {
                            Task.Delay(50).ContinueWith(action =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    var viewModel = new OrderExportParamSettingViewModel();
                                    var window = new DefaultWindow
                                    {
                                        Title = ResourcesHelper.GetResource("Res_OrderExport"),
                                        ShowInTaskbar = false,
                                        ResizeMode = ResizeMode.NoResize,
                                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                        Owner = Application.Current.MainWindow,
                                        Width = 800,
                                        Height = 450,
                                        Content = viewModel
                                    };

                                    viewModel.RequestClose += (a, b) => { window.Close(); };
                                    viewModel.ConfirmEvent += (a, b) =>
                                    {
                                        WHelper.AppendEventLog(LogLevel.Debug, "start export orderupdate to dbf file");
                                        SwitchExportOrderUpdate();
                                    };

                                    window.ShowDialog();
                                });
                            });

                            return;
                        }

                        SwitchExportOrderUpdate();
                    }, (param) =>
                    {
                        return true;
                    });
                return _SwitchExportOrderUpdateCommand;
            }
        }

        /// <summary>
        /// Reloads the saved export parameters and compares file extensions case-insensitively with
        /// ".dbf", so "out.DBF" passes and "out.csv" shows a reminder and returns false. The order
        /// file is checked first, then the two OutputFiles configurations, then the trade file.
        /// </summary>
        private bool CheckDBFFileExtension()
        {
            var param = new OrderExportParam();
            param.LoadParam();
            string strExtension = ".dbf";
            if (string.Compare(System.IO.Path.GetExtension(param.OrderOutputFile), strExtension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OrderWorkflowFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            OutputFiles.Singleton.OrderUpdatesExtInfoConfiguration.CheckExtension();

            OutputFiles.Singleton.CancelRejectInfoConfiguration.CheckExtension();

            if (string.Compare(System.IO.Path.GetExtension(param.TradeOutputFile), strExtension, true) != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SingleOrderExecutionFileMustBeDBFFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates output files from empty templates only when they are missing, so existing files
        /// are kept. The order template is the new format if that option is enabled, otherwise the
        /// long-account or default layout. Any exception is shown to the user and returns false,
        /// which stops the export from starting.
        /// </summary>
        private bool PrepareFiles()
        {
            try
            {
                var param = new OrderExportParam();
                param.LoadParam();

                // Prepare OrderUpdate file
                if (!System.IO.File.Exists(param.OrderOutputFile))
                {
                    WHelper.EnsureDirectory(param.OrderOutputFile);
                    if (ClientInstructionUtils.IsUseNewOrderUpdateFileEx())
                    {
                        // Template paths are relative, so they resolve against the process's
                        // current working directory.
                        System.IO.File.Copy(@"scan_order\empty_files\order_updates_New.dbf", param.OrderOutputFile, overwrite: true);
                    }
                    else
                    {
                        System.IO.File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionEx() ? @"scan_order\empty_files\order_updates_LongAcct.dbf" : @"scan_order\empty_files\order_updates.dbf", param.OrderOutputFile, overwrite: true);
                    }
                }

                OutputFiles.Singleton.OrderUpdatesExtInfoConfiguration.PrepareFiles();

                OutputFiles.Singleton.CancelRejectInfoConfiguration.PrepareFiles();

                // Prepare Trade file.
                if (IsTradeUpdateEnable && !System.IO.File.Exists(param.TradeOutputFile))
                {
                    WHelper.EnsureDirectory(param.TradeOutputFile);
                    System.IO.File.Copy(ClientInstructionUtils.IsUseLongAcctInstructionEx() ? @"scan_order\empty_files\trade_LongAcct.dbf" : @"scan_order\empty_files\trade.dbf", param.TradeOutputFile, overwrite: true);
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_DataFileInitializationFailed") + "{0}", ex.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        /// True when either of the two trade-output privileges is enabled.
        /// </summary>
        public bool IsTradeUpdateEnable
        {
            get
            {
                return FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT) || FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT);
            }
        }

        /// <summary>
        /// Toggles export. The start path validates and prepares files, picks the order writer that
        /// matches the file format, builds the process, subscribes the callbacks, optionally queues
        /// existing orders and trades, and sets IsOrderExporting last. The stop path unsubscribes
        /// first, then stops and drops the process.
        /// </summary>
        private void SwitchExportOrderUpdate()
        {
            if (!IsOrderExporting)
            {
                try
                {
                    if (!CheckDBFFileExtension())
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxUtils.WPFMessageBox.ShowError(ex);
                    return;
                }

                if (!PrepareFiles())
                {
                    return;
                }

                var param = new OrderExportParam();
                param.LoadParam();

                // Both directory paths are passed to ClientOrderUpdateProcess as empty strings.
                string strWatchDirectoryPath = string.Empty;
                string strRetainDirectoryPath = string.Empty;
                IClientOrderUpdateWriter orderWriter;
                if (!ClientInstructionUtils.IsUseNewOrderUpdateFileEx())
                {
                    var dbfWriter = new ClientOrderUpdateDBFWriter(param.OrderOutputFile);
                    orderWriter = dbfWriter;
                }
                else
                {
                    var dbfWriter = new ClientOrderUpdateDBFNewWriter(param.OrderOutputFile);
                    orderWriter = dbfWriter;
                }

                // The trade writer is null when trade output is not permitted, matching the file
                // PrepareFiles skipped.
                UpdateProcess = new ClientOrderUpdateProcess(strWatchDirectoryPath,
                    strRetainDirectoryPath,
                    orderWriter,
                    new ClientOrderUpdateExtInfoDBFWriter(OutputFiles.Singleton.OrderUpdatesExtInfoConfiguration.FileName),
                    new ClientCancelRejectDBFWriter(OutputFiles.Singleton.CancelRejectInfoConfiguration.FileName),
                    IsTradeUpdateEnable ? new TradeUpdateDBFWriter(param.TradeOutputFile) : null);

                UpdateProcess.AppendParseCorrId("DBF");
                UpdateProcess.AppendParseCorrId("CSV");

                // When the process stops, it closes the writers of the process that raised the
                // event.
                UpdateProcess.StopedEvent += (sender, arg) =>
                {
                    ClientOrderUpdateProcess process = sender as ClientOrderUpdateProcess;
                    process.CloseWriter();
                };

                // Subscribed only after UpdateProcess is assigned, because the handlers call into
                // it.
                CATSAsyncCallbackHandler.Singleton.OrderUpdated += ScanOrderMain_OrderUpdated;

                CATSAsyncCallbackHandler.Singleton.TradeUpdated += DBFAutoScanViewModel_TradeUpdated;

                CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += AutoOutput_OrderUpdateCancelRejected;

                /* 首次取得交易账户订单 */
                if (param.OutputExistOrders)
                {
                    // For each sub-account that passes IsAccountValide, its existing orders are
                    // queued; this happens after the live subscription above.
                    CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach(EnqueueSubAcctOrderUpdates);
                }

                /* 首次取得交易账户成交回报 */
                if (param.OutputExistTrades)
                {
                    CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList().Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList().ForEach(EnqueueSubAcctTradeUpdates);
                }

                CATSTradeUpdateAdapter.DoSubTradeUpdate();

                IsOrderExporting = true;
            }
            else
            {
                // Unsubscribing before UpdateProcess is cleared keeps later callbacks from
                // reaching a null process.
                CATSAsyncCallbackHandler.Singleton.OrderUpdated -= ScanOrderMain_OrderUpdated;
                CATSAsyncCallbackHandler.Singleton.TradeUpdated -= DBFAutoScanViewModel_TradeUpdated;
                CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected -= AutoOutput_OrderUpdateCancelRejected;

                if (UpdateProcess != null)
                {
                    UpdateProcess.StopProcess();
                    UpdateProcess = null;
                }

                IsOrderExporting = false;
            }
        }

        /// <summary>
        /// Forwards the pushed cancel-reject batch to the running process's queue.
        /// </summary>
        private void AutoOutput_OrderUpdateCancelRejected(List<CATSBizOrderUpdate> updates)
        {
            UpdateProcess.EnqueueCancelRejectOrder(updates);
        }

        /// <summary>
        /// 接收到报单回报推送
        /// </summary>
        /// <param name="updates"></param>
        private void ScanOrderMain_OrderUpdated(IList<CATSBizOrderUpdate> updates)
        {
            UpdateProcess.EnqueueBizOrderUpdate(updates);
        }

        /// <summary>
        /// 接收到成交回报推送
        /// </summary>
        /// <param name="tradeList"></param>
        private void DBFAutoScanViewModel_TradeUpdated(List<TradeUpdate> tradeList)
        {
            UpdateProcess.EnqueueTradeUpdate(tradeList);
        }
        #endregion

        #region Command
        private ICommand _CancelableOrderCommand;
        /// <summary>
        /// Opens the cancel-order window non-modally after a 50 ms delay, dispatched to the UI
        /// thread, so the main window stays usable.
        /// </summary>
        public ICommand CancelableOrderCommand
        {
            get
            {
                if (_CancelableOrderCommand == null)
                    _CancelableOrderCommand = new RelayCommand((param) =>
                    {
                        Task.Delay(50).ContinueWith(action =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                var viewModel = new CancelableOrderViewModel();
                                var window = new DefaultWindow
                                {
                                    Title = ResourcesHelper.GetResource("Res_CancelOrder"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.CanResizeWithGrip,
                                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                    Owner = Application.Current.MainWindow,
                                    Width = 850,
                                    Height = 600,
                                    Content = viewModel
                                };
                                window.Closed += (a, b) => { };

                                window.Show();
                            });
                        });
                    });
                return _CancelableOrderCommand;
            }
        }

        private ICommand _ImportCsvCancelCommand;
        /// <summary>
        /// Lets the user pick a CSV file with a WinForms dialog. A null result from the reader is
        /// reported as a bad format; otherwise a non-modal cancel window opens for the parsed
        /// instructions. Any exception is shown as a reminder message.
        /// </summary>
        public ICommand ImportCsvCancelCommand
        {
            get
            {
                if (_ImportCsvCancelCommand == null)
                    _ImportCsvCancelCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            var dlg = new System.Windows.Forms.OpenFileDialog()
                            {
                                DefaultExt = "*.csv",
                                AddExtension = true,
                                Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*",
                                CheckPathExists = true,
                                Title = ResourcesHelper.GetResource("Res_Import")
                            }; 
                            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (dlg.FileName == null) return;

                                var csvCancelOrderList = CSVCancelOrderInstructionReader.ReadCSVFile(dlg.FileName);
                                if (csvCancelOrderList == null)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show("导入格式不正确", ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                var viewModel = new ImportCancelableOrderViewModel(csvCancelOrderList);
                                var window = new DefaultWindow
                                {
                                    Title = ResourcesHelper.GetResource("Res_CancelOrder"),
                                    ShowInTaskbar = false,
                                    ResizeMode = ResizeMode.CanResizeWithGrip,
                                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                    Owner = Application.Current.MainWindow,
                                    Width = 850,
                                    Height = 600,
                                    Content = viewModel
                                };
                                window.Closed += (a, b) => { };

                                window.Show();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                return _ImportCsvCancelCommand;
            }
        }
        #endregion
        public override int LayoutRegionCount => 1;

        /// <summary>
        /// Builds the group, source and status lists, then sets the default selections through the
        /// backing fields so no setter queues a refresh or rebuilds CorrIdView during construction.
        /// OrderCollection is created only after those defaults exist, because FilterEx reads them.
        /// </summary>
        public TradeOrderViewModelEx()
        {
            DisplayName = "Res_MyOrder";

            GroupNameList = new ObservableCollection<String>() { _GroupName_Stock, _GroupName_Credit, _GroupName_Future, _GroupName_Option };
            // EQD and YLGESS groups are offered only when the current account list contains at
            // least one account of that type.
            if (WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => CATSBizBase.IsEQDAcct(x.AcctType)) != null)
            {
                GroupNameList.Add(_GroupName_EQD);
            }
            if (WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => CATSBizBase.IsYLGESSAcct(x.AcctType)) != null)
            {
                GroupNameList.Add(_GroupName_YLGESS);
            }
            SourceList = GetSourceList();
            StatusList = new String[]
                {
                    _Status_All,
                    0.ToString(),
                    1.ToString(),
                    2.ToString(),
                    3.ToString(),
                    4.ToString(),
                    5.ToString()
                };
            // The LastSelected* fields stay null until the user makes a choice, so OnLoad has
            // nothing to restore before then.
            _SelectedGroupName = _GroupName_Stock;
            _SelectedStatus = _Status_All;
            _SelectedSource = _Source_All;

            OrderCollection = new OrderUpdateCollectionViewModelEx(FilterEx);
            LayoutInvisible();

            // 检查是否显示账号详情
            ConcurrentDictionary<string, string> dic = GlobalHelper.GetInstance().GlobalSystemParam;
            // Only the stored value "1" enables account details; a missing key or any other value
            // disables them.
            IsDisplayAcctDetails = dic.ContainsKey(SettingConst.Display_Acct_Details) ? ((dic[SettingConst.Display_Acct_Details] == "1") ? true : false) : false;

            IsShowOptIdFilter = BasicSettingViewModel.GetShowOptIdFilter();
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        /// <summary>
        /// 参数设置发生变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void SettingChangedHandler(object sender, EventArgs args)
        {
            // 检查是否显示账号详情
            ConcurrentDictionary<string, string> dic = GlobalHelper.GetInstance().GlobalSystemParam;
            IsDisplayAcctDetails = dic.ContainsKey(SettingConst.Display_Acct_Details) ? ((dic[SettingConst.Display_Acct_Details] == "1") ? true : false) : false;

            IsShowOptIdFilter = BasicSettingViewModel.GetShowOptIdFilter();

            if (!string.IsNullOrWhiteSpace(OptIdFilter))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    RefreshView();
                });
            }
        }

        /// <summary>
        /// Returns a new array on each call, containing four keys in display order.
        /// </summary>
        public static string[] GetSourceList()
        {
            return new String[]
                {
                    _Source_All,
                    _Source_Algo,
                    _Source_Normal,
                    _Source_ClientStrategy
                };
        }

        /// <summary>
        /// Starts a one-shot 10 ms timer that stops itself on its first tick and then subscribes
        /// order updates, so the subscription runs after this load has finished on the dispatcher.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            DispatcherTimer _FirstLoadTimer = new DispatcherTimer();
            _FirstLoadTimer.Interval = TimeSpan.FromMilliseconds(10);
            _FirstLoadTimer.Tick += (object o, EventArgs e) =>
            {
                _FirstLoadTimer.Stop();
                CATSOrderUpdateExAdapter.DoSubOrderUpdate();
            };

            _FirstLoadTimer.Start();

            base.OnFirstLoad(param);
        }

        /// <summary>
        /// Restores any selection that came back null from its LastSelected* value, writing the
        /// backing fields to avoid the setters' side effects. Restoring the source also empties
        /// SelectedAlgoCorrId so no earlier correlation id keeps filtering. Everything restored is
        /// followed by one synchronous refresh.
        /// </summary>
        protected override void OnLoad(object param)
        {
            bool needRefresh = false;
            if (SelectedGroupName == null && LastSelectedGroupName != null)
            {
                needRefresh = true;
                _SelectedGroupName = LastSelectedGroupName;
                OnPropertyChanged(nameof(SelectedGroupName));
            }
            if (SelectedStatus == null && LastSelectedStatus != null)
            {
                needRefresh = true;
                _SelectedStatus = LastSelectedStatus;
                OnPropertyChanged(nameof(SelectedStatus));
            }
            if (SelectedSource == null && LastSelectedSource != null)
            {
                needRefresh = true;
                _SelectedSource = LastSelectedSource;
                OnPropertyChanged(nameof(SelectedSource));
                _SelectedAlgoCorrId = string.Empty;
                OnPropertyChanged(nameof(SelectedAlgoCorrId));
            }
            if (needRefresh)
            {
                RefreshView();
            }
            base.OnLoad(param);
        }

        /// <summary>
        /// Re-applies FilterEx to the collection, then sets IsShowingFutureOrders to whether the
        /// Futures group is selected.
        /// </summary>
        private void RefreshView()
        {
            OrderCollection.RefreshView();

            // 当选择期货组时，输出期货订单
            if (SelectedGroupName == _GroupName_Future)
            {
                OrderCollection.IsShowingFutureOrders = true;
            }
            else
            {
                OrderCollection.IsShowingFutureOrders = false;
            }
        }

        /// <summary>
        /// An order is shown only when every filter accepts it; &amp;&amp; stops at the first
        /// rejection, starting with the account type.
        /// </summary>
        private bool FilterEx(OrderUpdateViewModel order)
        {
            return AccountTypeFilter(order.AcctType) &&
                OrderTypeFilter(SelectedSource, order.CorrType) &&
                SymbolSearchFilter(order.Symbol) &&
                FundAccountSearchFilter(order.Acct) &&
                OrderStatusFilter(order.Status) &&
                AlgoCorrIdFilter(order.CorrId) &&
                OptIdFilterEx(order.OperatorId);
        }

        /// <summary>
        /// Queues a sub-account's existing orders only when the account manager reports success.
        /// </summary>
        void EnqueueSubAcctOrderUpdates(CATSSubAcct acct)
        {
            List<CATSBizOrderUpdate> updateList = null;
            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctOrderUpdate(acct.acctType, acct.acct, out updateList))
            {
                UpdateProcess.EnqueueBizOrderUpdate(updateList);
            }
        }

        /// <summary>
        /// Queues a sub-account's existing trades only when the account manager reports success.
        /// </summary>
        void EnqueueSubAcctTradeUpdates(CATSSubAcct acct)
        {
            List<TradeUpdate> tradeUpdates = null;
            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetTradeAcctTradeUpdate(acct.acctType, acct.acct, ref tradeUpdates))
            {
                UpdateProcess.EnqueueTradeUpdate(tradeUpdates);
            }
        }
    }
}
