/*
 * Drives a list of grid-trade strategy instances. It filters, groups and live-sorts a shared
 * collection view, always under that view's SyncObject lock, and it tracks the selected instance
 * and which tab of that instance's extra detail panel is showing in a bottom row whose height is
 * remembered between shows. A thread-pool timer copies account positions into a cached snapshot of
 * the instances roughly every half second, and the snapshot is rebuilt whenever the view's
 * collection changes. Commands import a grid-trade CSV, export execution statistics to a
 * user-chosen file, and configure a scheduled automatic CSV export whose enable flag, directory
 * and time are saved as system parameters; each change reschedules the export through DoCsv.
 * Checked filter items become status and message-level lists that InstanceFilter reads, and each
 * change refreshes the view on the dispatcher after a short delay.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
    public class GridTradeStrategyCategoryViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Config key holding the last import file path; when it holds a path, DoImportCSVFile
        /// skips the open-file dialog and goes straight to the import window.
        /// </summary>
        private static readonly string _FileFileConfigKey = "_GridTradeCSVFileName_";

        /// <summary>
        /// Height restored each time the bottom panel is shown; Layout_BottomRowHeight overwrites
        /// it while the panel is visible, so reopening gives back the last size the user dragged
        /// to, starting at 490 pixels.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);

        private ICommand _ImportCSVCommand = null;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                    _ImportCSVCommand = new RelayCommand(o => { DoImportCSVFile(o as string); });
                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// Uses the saved path when present, otherwise asks the user; cancelling the dialog leaves
        /// the path empty and no import window opens. The import window is modal and owned by the
        /// main window.
        /// </summary>
        private void DoImportCSVFile(string upDownSpreadMode = "")
        {
            string filePath = WHelper.GetConfigByKey(_FileFileConfigKey, "");
            if (string.IsNullOrEmpty(filePath))
            {
                var openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                openFileDialog.FilterIndex = 1;
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    filePath = openFileDialog.FileName;
            }
            if (!string.IsNullOrEmpty(filePath))
            {
                GridTradeCSVImportViewModel vm = new GridTradeCSVImportViewModel(upDownSpreadMode);
                vm.FileName = filePath;
                DefaultWindow importCSVWindow = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_ImportGridTransactionFile"),
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Owner = System.Windows.Application.Current.MainWindow,
                    Width = 660,
                    Height = 600,
                    Content = vm,
                    ResizeMode = ResizeMode.NoResize,
                };
                vm.RequestClose += (o, e) => importCSVWindow.Close();
                // Saves vm.FileName rather than filePath, so a file changed inside the import
                // window is the one remembered as the default for the next import.
                importCSVWindow.Closed += (o, e) => WHelper.ModifyConfiguration(_FileFileConfigKey, vm.FileName, "");
                importCSVWindow.ShowDialog();
            }
        }


        private ICommand _ExportStaticDatasCommand = null;
        public ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                    _ExportStaticDatasCommand = new RelayCommand(param => { ExportStaticDatasToCSV(); });
                return _ExportStaticDatasCommand;
            }
        }

        /// <summary>
        /// Writes one header row, then one row per execution statistic of every instance in the
        /// view, and then offers to open the written file.
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                DefaultExt = "*.csv",
                AddExtension = true,
                Filter = "csv files|*.csv",
                OverwritePrompt = true,
                CheckPathExists = true,
                Title = ResourcesHelper.GetResource("Res_ExportAllExecutionStatistics"),
                FileName = string.Format("{0}_" + ResourcesHelper.GetResource("Res_PerformStatistics") + "_{1}", ResourcesHelper.GetResource("Res_InternetTrade"),
                    DateTime.Now.Date.ToShortDateString().Replace('/', '_'))
            };
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != null)
            {
                using (CSVWriter writer = new CSVWriter(saveFileDialog.FileName, ',', '"'))
                {
                    writer.WriteLine(new string[] { ResourcesHelper.GetResource("Res_Account"), ResourcesHelper.GetResource("Res_Code"),
                    ResourcesHelper.GetResource("Res_Name"), ResourcesHelper.GetResource("Res_Trade"), ResourcesHelper.GetResource("Res_Volume"), ResourcesHelper.GetResource("Res_ExecutionAmount"), ResourcesHelper.GetResource("Res_AvgPrice"),
                    ResourcesHelper.GetResource("Res_CancellationRate"), ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang"),ResourcesHelper.GetResource("Res_NoOfOrderCancellation"),ResourcesHelper.GetResource("Res_NoOfOrderRejection"),
                    ResourcesHelper.GetResource("Res_NoOfOrders"), ResourcesHelper.GetResource("Res_CancellationTimes"), ResourcesHelper.GetResource("Res_RejectionTimes"), ResourcesHelper.GetResource("Res_RecentNews")}, false);

                    // The view's SyncObject is held for the whole enumeration so the instance
                    // collection cannot change mid-export; each instance's statistics view is then
                    // locked in turn, so the lock order is always the outer view first, then the
                    // inner view.
                    lock (InstanceView.SyncObject)
                    {
                        var symbolConverter = new SymbolFullToSymbolNameConverter();
                        var statusConverter = new StrategyStatusToTextConverter();
                        foreach (var instance in InstanceView.Cast<GridTradeInstanceViewModel>())
                        {
                            if (instance.ExecStatisDataView != null)
                            {
                                lock (instance.ExecStatisDataView.SyncObject)
                                {
                                    foreach (var stat in instance.ExecStatisDataView.Cast<StrategyExecStatisDataViewModel>())
                                    {
                                        // Columns must stay in the same order as the header row.
                                        // The fill amount uses two decimals and the cancel percent
                                        // uses "p2", so 0.125 prints as 12.50 % in the current
                                        // culture. The last column is the instance status,
                                        // repeated on every row of that instance.
                                        writer.WriteLine(new string[]{stat.Acct, stat.SymbolFull, symbolConverter.Convert(stat.SymbolFull, null, null, null) as string,
                                            ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(stat.Tradeside, stat.AcctType)), stat.FilledQty.ToString(), stat.FillAmount.ToString("f2"), stat.AvgFilledPrice.ToString(), stat.CancelPercent.ToString("p2"),
                                            stat.OrderQty.ToString(), stat.CancelQty.ToString(), stat.RejectQty.ToString(),stat.OrderCount.ToString(), stat.CancelCount.ToString(),stat.RejectCount.ToString(),statusConverter.Convert(instance.Status, null, null, null) as string}, false);
                                    }
                                }
                            }
                        }
                    }
                }
                if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"),
                     ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                {
                    // With UseShellExecute the file opens in whatever program the shell associates
                    // with .csv; any failure to launch is ignored, and the export itself is
                    // already complete.
                    try
                    {
                        Process process = new Process();
                        process.StartInfo.FileName = saveFileDialog.FileName;
                        process.StartInfo.UseShellExecute = true;
                        process.Start();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private GridTradeInstanceViewModel _CurrentSelectedInstance = null;
        /// <summary>
        /// Moves the TabChangedEvent subscription from the previous instance to the new one, so
        /// only the selected instance's tab clicks update InstanceExtraViewTabIndex. The new
        /// instance is subscribed only while the panel is showing, and its extra view model is
        /// checked after IsShowingStat is set, so a model that appears through that assignment is
        /// also subscribed.
        /// </summary>
        public GridTradeInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    var last = _CurrentSelectedInstance;
                    if (last != null && last.InstanceExtraViewModel != null)
                    {
                        // Detaching here stops a deselected instance from changing the category's
                        // tab index.
                        last.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }
                    // Applies the stored tab index to the newly selected instance, so the panel
                    // stays on the same tab as the user moves between instances.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// Maps the selected tab name back to an index: FS is 0, Stat is 1 and OrderList is 2.
        /// SetInstanceExtraViewTabIndex does the reverse, and because the index setter returns
        /// early when the value is unchanged, the round trip stops after one pass. An unknown name
        /// leaves the index as it is.
        /// </summary>
        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            var model = sender as AlgoInstanceExtraViewModel;
            if (model != null)
            {
                if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = 0;
                }
                else if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = 1;
                }
                else if (model.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = 2; ;
                }
            }
        }

        private bool _IsShowingInstanceExtraView = false;

        /// <summary>
        /// Opening the panel makes the selected instance show its statistics, applies the stored
        /// tab and shows the bottom row; closing only hides the row, and the selection and its
        /// subscriptions stay as they are.
        /// </summary>
        public bool IsShowingInstanceExtraView
        {
            get { return _IsShowingInstanceExtraView; }
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");
                    if (_IsShowingInstanceExtraView)
                    {
                        if (CurrentSelectedInstance != null)
                        {
                            // Captured before IsShowingStat is set: a model that was null before
                            // and exists afterwards was created by that assignment, so only such a
                            // model is subscribed here.
                            var isFirstLoad = CurrentSelectedInstance.InstanceExtraViewModel == null;
                            CurrentSelectedInstance.IsShowingStat = true;
                            if (isFirstLoad && CurrentSelectedInstance.InstanceExtraViewModel != null)
                            {
                                CurrentSelectedInstance.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }
                        SetInstanceExtraViewTabIndex();
                        Layout_IsBottomSideVisible = true;
                    }
                    else
                    {
                        Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Showing restores the remembered height and hiding collapses the row to 0 pixels. The
        /// flag is stored before the height changes, so during hiding the height setter sees the
        /// panel as invisible and does not overwrite the remembered height with 0.
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    if (value)
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    else
                        Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
                }
            }
        }
        private bool _Layout_IsBottomSideVisible = false;

        /// <summary>
        /// Bound to the bottom row's height; while the panel is visible, each new height the user
        /// sets becomes the one restored on the next show.
        /// </summary>
        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    if (Layout_IsBottomSideVisible)
                    {
                        // An Auto length whose Value is not 1 is stored as a pixel length of that
                        // Value; every other length, including a plain Auto, is stored unchanged.
                        if (value.IsAuto && value.Value != 1d)
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        else
                            _Layout_LastBottomRowHeight = value;
                    }
                }
            }
        }
        private GridLength _Layout_BottomRowHeight = new GridLength(0d, GridUnitType.Pixel);

        /// <summary>
        /// Does nothing unless the panel is showing and a selected instance is showing statistics
        /// with an existing extra view model. Indices outside 0 to 2 leave the tab as it is.
        /// </summary>
        void SetInstanceExtraViewTabIndex()
        {
            if (IsShowingInstanceExtraView && CurrentSelectedInstance != null && CurrentSelectedInstance.IsShowingStat && CurrentSelectedInstance.InstanceExtraViewModel != null)
            {
                if (_InstanceExtraViewTabIndex == 0)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_FS;
                }
                else if (_InstanceExtraViewTabIndex == 1)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_Stat;
                }
                else if (_InstanceExtraViewTabIndex == 2)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_OrderList;
                }
            }
        }

        /// <summary>
        /// Starts at 0, which selects the FS tab.
        /// </summary>
        private int _InstanceExtraViewTabIndex;

        /// <summary>
        /// On a change, pushes the new index to the selected instance's extra view; setting the
        /// same value again does nothing.
        /// </summary>
        public int InstanceExtraViewTabIndex
        {
            get { return _InstanceExtraViewTabIndex; }
            set
            {
                if (_InstanceExtraViewTabIndex != value)
                {
                    _InstanceExtraViewTabIndex = value;
                    OnPropertyChanged("InstanceExtraViewTabIndex");
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        #region Commands

        private ICommand _ShowInstanceExtraViewCommand;

        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    // Opens the panel first so that the index setter's call to
                    // SetInstanceExtraViewTabIndex passes its visibility check. If the index is
                    // already 0 the setter returns early, but opening the panel has already
                    // applied tab 0.
                    _ShowInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = 0;
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        private ICommand _CloseInstanceExtraViewCommand;

        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        IsShowingInstanceExtraView = false;
                    });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }

        private ICommand _LeftDoubleClickCommand;

        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // A double-click opens the panel on index 2, the order list tab.
                    _LeftDoubleClickCommand = new RelayCommand(param =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = 2;
                    });
                }

                return _LeftDoubleClickCommand;
            }
        }

        #endregion

        #region FilterbyProperties

        #region WrapStatus

        /// <summary>
        /// These resource keys serve both as the filter item labels and as the values the update
        /// command compares against to tell which item was checked.
        /// </summary>
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }

        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }

        private static string _WrapStatusStopText { get { return "Res_Stopped"; } }

        /// <summary>
        /// Built on first access with all three items unchecked, which means no status filtering.
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems;

        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>{
                        new AlgoFilterItem(false,_WrapStatusReadyText),
                        new AlgoFilterItem(false,_WrapStatusExecutingText),
                        new AlgoFilterItem(false,_WrapStatusStopText)
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        private bool _HasSetWrapStatusFilter = false;

        /// <summary>
        /// True when at least one status is checked; it mirrors whether WrapStatusFilter is
        /// non-null.
        /// </summary>
        public bool HasSetWrapStatusFilter
        {
            get { return _HasSetWrapStatusFilter; }
            set
            {
                if (_HasSetWrapStatusFilter != value)
                {
                    _HasSetWrapStatusFilter = value;
                    OnPropertyChanged("HasSetWrapStatusFilter");
                }
            }
        }

        /// <summary>
        /// Null means no status filtering; InstanceFilter checks the status only when this list is
        /// set.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter { get; set; }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Collects the checked statuses. When none are checked the filter becomes
                    // null, so every status passes instead of none. For example, with Ready and
                    // Stopped checked the list is [Ready, Stopped], and executing instances are
                    // hidden.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        var result = new List<StrategyStatus>();
                        foreach (AlgoFilterItem item in WrapStatusFilterItems)
                        {
                            if (item.FilterProperty as string == _WrapStatusReadyText)
                            {
                                if (item.IsChecked)
                                    result.Add(StrategyStatus.Ready);
                            }
                            else if (item.FilterProperty as string == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked)
                                    result.Add(StrategyStatus.Executing);
                            }
                            else if (item.FilterProperty as string == _WrapStatusStopText)
                            {
                                if (item.IsChecked)
                                    result.Add(StrategyStatus.Stopped);
                            }
                        }
                        if (result.Count == 0)
                            this.WrapStatusFilter = null;
                        else
                            this.WrapStatusFilter = result;

                        HasSetWrapStatusFilter = this.WrapStatusFilter != null;
                        // UpdateFilter runs 50 ms later through Dispatcher.BeginInvoke, because
                        // the delayed continuation may run on a thread-pool thread while the view
                        // must be refreshed on the UI thread.
                        Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            UpdateFilter();
                        }));
                    });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        #endregion

        #region Severity

        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }

        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }

        /// <summary>
        /// Built on first access with both items unchecked, which means no message-level filtering.
        /// </summary>
        private IList<AlgoFilterItem> _MessageFilterItems;

        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false,_MessageNormalText),
                        new AlgoFilterItem(false,_MessageWarnText)
                    };
                }
                return _MessageFilterItems;
            }
        }

        private bool _HasSetMessageFilter = false;

        public bool HasSetMessageFilter
        {
            get { return _HasSetMessageFilter; }
            set
            {
                if (_HasSetMessageFilter != value)
                {
                    _HasSetMessageFilter = value;
                    OnPropertyChanged("HasSetMessageFilter");
                }
            }
        }

        /// <summary>
        /// Null means no message-level filtering; InstanceFilter checks MsgLevel only when this
        /// list is set.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }

        private ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Same pattern as the status filter: checked items map to Normal and Warn,
                    // none checked gives null so all levels pass, and the view refreshes 50 ms
                    // later on the dispatcher.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        var result = new List<MessageLevel>();
                        foreach (AlgoFilterItem item in MessageFilterItems)
                        {
                            if (item.FilterProperty as string == _MessageNormalText)
                            {
                                if (item.IsChecked)
                                    result.Add(MessageLevel.Normal);
                            }
                            else if (item.FilterProperty as string == _MessageWarnText)
                            {
                                if (item.IsChecked)
                                    result.Add(MessageLevel.Warn);
                            }
                        }
                        if (result.Count == 0)
                            this.MessageLevelFilter = null;
                        else
                            this.MessageLevelFilter = result;

                        HasSetMessageFilter = this.MessageLevelFilter != null;
                        Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            UpdateFilter();
                        }));

                    });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Created in the constructor over the same view and lock object that this class uses.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Refresh re-runs InstanceFilter for every item; holding SyncObject keeps other threads
        /// from changing the collection during the pass.
        /// </summary>
        void UpdateFilter()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    InstanceView.Refresh();
                }
            }
        }

        /// <summary>
        /// Created once by EnableScan; its callbacks call RefreshInstancePosition on thread-pool
        /// threads.
        /// </summary>
        Timer _BgPositionRefreshTimer;
        readonly object _cachedInstancesLock = new object();
        /// <summary>
        /// Replaced wholesale and never modified in place, so the timer can take the reference
        /// under _cachedInstancesLock and iterate the list after releasing the lock.
        /// </summary>
        private List<GridTradeInstanceViewModel> _cachedInstances = new List<GridTradeInstanceViewModel>();

        /// <summary>
        /// Only the first call with true has any effect: it takes the first snapshot, subscribes to
        /// collection changes and starts the timer. Passing false, or calling again once the timer
        /// exists, does nothing.
        /// </summary>
        private void EnableScan(bool bEnable)
        {
            if (_BgPositionRefreshTimer == null)
            {
                if (bEnable)
                {
                    RefreshCachedInstances();

                    ((INotifyCollectionChanged)InstanceView).CollectionChanged += OnInstanceCollectionChanged;

                    // First run after 500 ms, then every 499 ms.
                    _BgPositionRefreshTimer = new Timer(_ => RefreshInstancePosition(),
                       null, TimeSpan.FromMilliseconds(500), TimeSpan.FromMilliseconds(499));
                }
            }
        }

        private void OnInstanceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshCachedInstances();
        }
        /// <summary>
        /// The snapshot is taken under the view's lock and swapped in under the cache lock. Keeping
        /// the two locks separate means the timer never waits on the view lock. Items that are not
        /// GridTradeInstanceViewModel become null through the as cast and are dropped.
        /// </summary>
        private void RefreshCachedInstances()
        {
            if (InstanceView == null)
                return;

            List<GridTradeInstanceViewModel> newList;
            lock (InstanceView.SyncObject)
            {
                newList = InstanceView.Cast<StrategyInstanceViewModel>()
                    .Select(x => x as GridTradeInstanceViewModel)
                    .Where(x => x != null).ToList();
            }

            lock (_cachedInstancesLock)
            {
                _cachedInstances = newList;
            }
        }

        /// <summary>
        /// Looks up every cached instance's position by account type, account and full symbol. If a
        /// lookup fails, the instance gets 0 for both quantities; for example, an account with no
        /// position record shows EnabledQty 0 and CurrentQty 0.
        /// </summary>
        private void RefreshInstancePosition()
        {
            List<GridTradeInstanceViewModel> instances;

            lock (_cachedInstancesLock)
            {
                instances = _cachedInstances;
            }

            if (instances == null || instances.Count == 0)
                return;

            // Each tuple holds the instance, its enabled quantity and its current quantity. All
            // lookups finish first, and the results are written to the instances in a second pass.
            List<Tuple<GridTradeInstanceViewModel, long, long>> positionResult =
                new List<Tuple<GridTradeInstanceViewModel, long, long>>(instances.Count);

            foreach (var instance in instances)
            {
                CATSBizTradeAcctPosition acctPosition;
                if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(
                   instance.AccountType, instance.Account, instance.SymbolFull,
                    out acctPosition, "", "", "", ""))
                {
                    positionResult.Add(Tuple.Create(instance, acctPosition.m_nEnabledQty, acctPosition.m_nCurrentQty));
                }
                else
                {
                    positionResult.Add(Tuple.Create(instance, 0L, 0L));
                }
            }
            if (positionResult.Count > 0)
            {
                foreach (var result in positionResult)
                {
                    result.Item1.EnabledQty = result.Item2;
                    result.Item1.CurrentQty = result.Item3;
                }
            }
        }
        /// <summary>
        /// This category's layout has two regions.
        /// </summary>
        public override int LayoutRegionCount
        {
            get { return 2; }
        }
        /// <summary>
        /// Wires the selection manager to the shared view, turns on live sorting and filtering,
        /// starts the position scan, loads the auto-export time and schedules the export if it is
        /// enabled, without an immediate run.
        /// </summary>
        public GridTradeStrategyCategoryViewModel()
            : base(StrategyType.GridTrade)
        {
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            lock (InstanceView.SyncObject)
            {
                // DeferRefresh batches these setting changes into a single refresh when it is
                // disposed.
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    // Live filtering on Status and MsgLevel makes an instance re-filter when one
                    // of these properties changes, without a full Refresh.
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
            EnableScan(true);

            // GetParam defaults to StartTime.ToString(), which is "15:02:00". Saved text that
            // cannot be parsed as a TimeSpan also falls back to StartTime.
            if (!TimeSpan.TryParse(StrategyCategoryViewModel.GetParam(SettingConst.GUI_GridTrade_AutoExportTime, StartTime.ToString()), out var exportTime))
            {
                ExportTime = StartTime;
            }
            else
            {
                ExportTime = exportTime;
            }

            try
            {
                // doRunFirst is false at startup; any exception from scheduling is ignored so that
                // construction completes.
                DoCsv(IsAutoExport, false);
            }
            catch (Exception ele)
            {
            }
        }

        /// <summary>
        /// A null instance or one that is not a grid-trade instance returns before the base call.
        /// The instance is selected here only if it is in the view, but the base call runs for any
        /// grid-trade instance.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return;
            GridTradeInstanceViewModel gridRadeInstance = instance as GridTradeInstanceViewModel;
            if (gridRadeInstance == null)
                return;
            if (InstanceView.Cast<GridTradeInstanceViewModel>().Contains(gridRadeInstance))
            {
                CurrentSelectedInstance = gridRadeInstance;
            }
            base.SwitchToInstance(instance);
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            // Only the stored value "1" turns grouping on; setting the property also regroups the
            // view and writes the value back to the config.
            if (WHelper.GetConfigByKey(SettingConst.GUI_GridTrade_AccountGroup_Check, "") == "1")
            {
                IsAccountGroup = true;
            }
        }

        /// <summary>
        /// Grouping for this category is driven by IsAccountGroup through RefreshGroup rather than
        /// by this override.
        /// </summary>
        protected override void DoGroup()
        {
        }

        private bool _IsAccountGroup = false;
        /// <summary>
        /// On a change, regroups the view 50 ms later on the dispatcher and saves "1" or "0" under
        /// the account-group config key.
        /// </summary>
        public bool IsAccountGroup
        {
            get
            {
                return _IsAccountGroup;
            }
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");
                    Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        RefreshGroup();
                    }));
                    WHelper.ModifyConfiguration(SettingConst.GUI_GridTrade_AccountGroup_Check, _IsAccountGroup ? "1" : "0", "");
                }
            }
        }

        /// <summary>
        /// Clears all group descriptions and live grouping properties, then adds AcctDesc when
        /// grouping is on. With live grouping, an instance moves to another group as soon as its
        /// AcctDesc changes.
        /// </summary>
        private void RefreshGroup()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();
                        if (IsAccountGroup == true)
                        {
                            InstanceView.LiveGroupingProperties.Add("AcctDesc");
                            PropertyGroupDescription description = new PropertyGroupDescription("AcctDesc");
                            InstanceView.GroupDescriptions.Add(description);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An instance whose account is not valid is always hidden. Otherwise it must pass each
        /// filter that is set. For example, an Executing instance is hidden when the status filter
        /// is [Ready]. The message-level check casts to GridTradeInstanceViewModel to read
        /// MsgLevel.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (CATSAdapter.CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status))
                {
                    return false;
                }
                if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((GridTradeInstanceViewModel)instance).MsgLevel))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// AddParam clears this while a parameter save is pending and sets it again when the save
        /// completes.
        /// </summary>
        protected bool _IsAutoExportEnabled = true;

        public bool IsAutoExportEnabled
        {
            get { return _IsAutoExportEnabled; }
            set
            {
                if (_IsAutoExportEnabled != value)
                {
                    _IsAutoExportEnabled = value;
                    OnPropertyChanged("IsAutoExportEnabled");
                }
            }
        }

        private void RaiseIsAutoExportChanged()
        {
            OnPropertyChanged(nameof(IsAutoExport));
        }

        /// <summary>
        /// Read from the system parameters on every get; only "1" counts as enabled. The setter
        /// never stores the value itself: true opens the settings dialog, and false saves "0" and
        /// reschedules if the stored flag changed. The finally block raises the change notification
        /// so bindings re-read the stored value, which leaves the checkbox off if the dialog was
        /// closed without saving.
        /// </summary>
        public bool IsAutoExport
        {
            get
            {
                return StrategyCategoryViewModel.GetParam(SettingConst.GUI_GridTrade_AutoExportGridTradePnlCsvEnable, "") == "1";
            }
            set
            {
                try
                {
                    if (value)
                    {
                        ShowDlg();
                    }
                    else
                    {
                        AddParam(list =>
                        {
                            WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GridTrade_AutoExportGridTradePnlCsvEnable, "0", "", "WCATS");
                        }, (isChanged) =>
                        {
                            if (isChanged)
                            {
                                try
                                {
                                    // IsAutoExport is now false, so DoCsv only disposes the
                                    // current scheduler and creates no new one.
                                    DoCsv(IsAutoExport, false);
                                }
                                catch (Exception ele)
                                {

                                }
                            }
                        });
                    }
                }
                catch (Exception ele)
                {
                }
                finally
                {
                    RaiseIsAutoExportChanged();
                }
            }
        }

        /// <summary>
        /// Held by each export run, so two runs never write files at the same time.
        /// </summary>
        private readonly object WriteLock = new object();

        /// <summary>
        /// Prefills the dialog with the saved directory and time. When the user confirms, the flag,
        /// directory and time are saved together, ExportTime is updated, and the export is
        /// rescheduled with an immediate first run if the enable flag changed.
        /// </summary>
        private void ShowDlg()
        {
            GridTradeAutoExportPnlCsvViewModel vm = new GridTradeAutoExportPnlCsvViewModel();
            vm.OutputDir = StrategyCategoryViewModel.GetParam(SettingConst.GUI_GridTrade_AutoExportGridTradePnlCsvDir, _DefaultAutoExportCSVDir);

            // The parse result is ignored; on failure _exportTime keeps its default zero TimeSpan,
            // which becomes midnight in the step below.
            TimeSpan.TryParse(StrategyCategoryViewModel.GetParam(SettingConst.GUI_GridTrade_AutoExportTime, StartTime.ToString()), out var _exportTime);
            string _dateFormat = "HH:mm:ss";
            DateTime _exportTimestamp;
            // A TimeSpan under one day formats as "hh:mm:ss", for example "15:02:00", which parses
            // as that time today. A span of a day or more formats with a day part and fails, and
            // then vm.ExportTime is left unset.
            if (DateTime.TryParseExact(_exportTime.ToString(), _dateFormat,
                null, System.Globalization.DateTimeStyles.None, out _exportTimestamp))
            {
                vm.ExportTime = _exportTimestamp;
            }
            DefaultWindow window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_SettingTheDirectory"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 500,
                Height = 240,
                Content = vm
            };
            vm.SettingEvent += delegate
            {
                AddParam(list =>
                {
                    WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GridTrade_AutoExportGridTradePnlCsvEnable, "1", "", "WCATS");
                    WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GridTrade_AutoExportGridTradePnlCsvDir, vm.OutputDir, "", "WCATS");
                    WHelper.AddToSaveSystemParamValueField(list, SettingConst.GUI_GridTrade_AutoExportTime, vm.ExportTime.ToString("HH:mm:ss"), "", "WCATS");

                    // The dialog time round-trips through "HH:mm:ss"; for example "09:30:00"
                    // becomes a 9:30 TimeSpan. ExportTime is static, so every instance of this
                    // class sees the change.
                    if (!TimeSpan.TryParse(vm.ExportTime.ToString("HH:mm:ss"), out var exportTime))
                    {
                        ExportTime = StartTime;
                    }
                    else
                    {
                        ExportTime = exportTime;
                    }
                }, (isChanged) =>
                {
                    if (isChanged)
                    {
                        try
                        {
                            // After the user confirms, the new schedule runs once right away.
                            DoCsv(IsAutoExport, true);
                        }
                        catch (Exception ele)
                        {

                        }
                    }
                });

            };
            vm.RequestClose += (o, e) => { window.Close(); };
            window.ShowDialog();
        }

        /// <summary>
        /// The action runs synchronously to fill the field list before the save starts. The
        /// callback receives whether IsAutoExport read after the save differs from before. For
        /// example, a stored "0" saved as "1" gives true, while re-saving only the directory or
        /// time with the flag already "1" gives false, and then no reschedule follows.
        /// </summary>
        public void AddParam(Action<List<SystemParamValueField>> action, Action<bool> callback)
        {
            List<SystemParamValueField> systemParamValueFieldList = new List<SystemParamValueField>();
            action.Invoke(systemParamValueFieldList);
            IsAutoExportEnabled = false;
            var old = IsAutoExport;
            WHelper.SaveSystemParamValueField(systemParamValueFieldList, false, false, 5000, true, () =>
            {
                IsAutoExportEnabled = true;
                RaiseIsAutoExportChanged();
                callback?.Invoke(old != IsAutoExport);
            });
        }

        /// <summary>
        /// Default export time of 15:02:00, used when no saved time exists or the saved one cannot
        /// be parsed.
        /// </summary>
        private static readonly TimeSpan StartTime = new TimeSpan(15, 2, 0);

        /// <summary>
        /// Static and therefore shared across instances of this class; DoCsv reads it each time it
        /// builds a scheduler.
        /// </summary>
        private static TimeSpan ExportTime = StartTime;

        /// <summary>
        /// A relative path, so it resolves against the process's current directory.
        /// </summary>
        private static readonly string _DefaultAutoExportCSVDir = ".\\GridTradeCsvExport";

        /// <summary>
        /// Always disposes any existing scheduler first, so there is at most one scheduled export
        /// per view model. When value is true, a new one is created with the export action, a
        /// one-second span, ExportTime and the run-first flag.
        /// </summary>
        private void DoCsv(bool value, bool doRunFirst)
        {
            _TaskSchedulerEx?.Dispose();
            if (value)
            {
                _TaskSchedulerEx = new TaskSchedulerEx((obj) =>
                  {
                      lock (WriteLock)
                      {
                          // The write runs on the UI thread through Dispatcher.Invoke and under
                          // the view's SyncObject, so the instance list cannot change while it is
                          // being exported; WriteLock stays held on the calling thread until the
                          // invoke returns.
                          Application.Current.Dispatcher.Invoke(new Action(() =>
                          {
                              try
                              {
                                  lock (InstanceView.SyncObject)
                                  {
                                      var day = DateTime.Today;
                                      var directory = StrategyCategoryViewModel.GetParam(SettingConst.GUI_GridTrade_AutoExportGridTradePnlCsvDir, _DefaultAutoExportCSVDir);
                                      if (!Directory.Exists(directory))
                                      {
                                          Directory.CreateDirectory(directory);
                                      }

                                      //根据产品设计，这里需要判断文件是否存在，如果存在，需要在文件名后增加一个计数器，以确保文件名的唯一性
                                      string resultFileName;
                                      // The counter starts at 1 and increases until a free name is
                                      // found; if GridTrade_<day>_1.csv and _2.csv already exist,
                                      // this run writes _3.csv.
                                      int count = 1;
                                      while (true)
                                      {
                                          resultFileName = Path.Combine(directory, $"GridTrade_{day:yyyy-MM-dd}_{count}.csv");
                                          if (!File.Exists(resultFileName))
                                              break;
                                          count++;
                                      }

                                      using (StreamWriter sw = new StreamWriter(resultFileName, false, Encoding.UTF8))
                                      {
                                          // ExportData supplies the text chunks, which are written
                                          // unchanged in order; the false argument creates a new
                                          // file instead of appending.
                                          foreach (var data in ExportData.GetGridTradeCSVData(InstanceView.Cast<GridTradeInstanceViewModel>().ToArray()))
                                          {
                                              sw.Write(data);
                                          }
                                      }
                                      // Success and failure are both reported as local client
                                      // alerts, and an exception's message goes to the alert
                                      // instead of propagating out of the scheduled action.
                                      ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_GridTradeAutomaticExecuteExportInformationCompletedFile", WordsType._ClientAlert) + resultFileName, "");
                                  }
                              }
                              catch (Exception ele)
                              {
                                  ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_TheInformationOfGridTradeAutomaticExportExecutionError", WordsType._ClientAlert) + ele.Message, "");
                              }
                          }));
                      }
                  }, TimeSpan.FromSeconds(1), ExportTime, doRunFirst);
            }
        }

        private ICommand _AutoExportGridTradePnlCsvCommand = null;
        public ICommand AutoExportGridTradePnlCsvCommand
        {
            get
            {
                if (_AutoExportGridTradePnlCsvCommand == null)
                    _AutoExportGridTradePnlCsvCommand = new RelayCommand(param => { },
                       param => { return true; });
                return _AutoExportGridTradePnlCsvCommand;
            }
        }


        /// <summary>
        /// The current export scheduler; DoCsv disposes and replaces it on every call.
        /// </summary>
        protected TaskSchedulerEx _TaskSchedulerEx;
    }
}
