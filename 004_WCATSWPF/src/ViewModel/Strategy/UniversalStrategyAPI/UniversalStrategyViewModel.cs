/*
 * Drives a strategy-instance monitoring panel: it filters, groups, counts and totals instances
 * from a shared collection view, and starts manual-instruction or CSV imports and a daily CSV
 * export. The constructor builds InstanceView from the factory and plugs InstanceFilter in as its
 * filter; the filter commands, the symbol text box, account events and collection-change bursts
 * all end in InstanceView.Refresh() on the dispatcher, under the view's SyncObject. OnLoad finds
 * the list or grid control named "_items" so that selection totals, select-all and the selection
 * mode can reach it. Display choices are written back through WHelper.ModifyConfiguration and read
 * again in OnFirstLoad; system-wide settings come through GetParam.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using CATSUpdateDll;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// Takes part in a frame through IFrameViewModelObserver: RemovedFromeFrame stops a running
    /// auto scan, and PrevRemoveConfirm never blocks removal.
    /// </summary>
    public class UniversalStrategyViewModel : CloseFloatableViewModel, IFrameViewModelObserver
    {
        #region Extra 商密统计信息

        private StrategyInstanceViewModel _CurrentSelectedInstance;
        public StrategyInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            // Moves the TabChangedEvent subscription from the old selection to the new one, so
            // only the shown instance's extra view can change InstanceExtraViewTabIndex. The new
            // instance is hooked only while the extra panel is open; IsShowingInstanceExtraView
            // hooks it later when the panel opens.
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    // Instances that do not implement IStrategyInstanceWithExtra have no extra
                    // view, so both the unhook and the hook below are skipped for them.
                    IStrategyInstanceWithExtra swe = _CurrentSelectedInstance as IStrategyInstanceWithExtra;
                    if (swe != null && swe.InstanceExtraViewModel != null)
                    {
                        swe.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");

                    if (value != null && IsShowingInstanceExtraView)
                    {
                        IStrategyInstanceWithExtra swe2 = value as IStrategyInstanceWithExtra;
                        if (swe2 != null)
                        {
                            // IsShowingStat is set before InstanceExtraViewModel is read, because
                            // the subscription below checks it for null right after that
                            // assignment.
                            swe2.IsShowingStat = true;
                            if (swe2.InstanceExtraViewModel != null)
                            {
                                swe2.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }
                    }

                    // Runs even when the new value is null or has no extra view.
                    // SetInstanceExtraViewTabIndex then does nothing, so clearing the selection
                    // leaves the stored tab index unchanged.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        private bool _IsShowingInstanceExtraView;
        /// <summary>
        /// 选中实例的商密统计是否可见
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
                        if (_CurrentSelectedInstance != null)
                        {
                            IStrategyInstanceWithExtra swe = _CurrentSelectedInstance as IStrategyInstanceWithExtra;
                            if (swe != null)
                            {
                                // Records whether the extra view model was missing before
                                // IsShowingStat was switched on. The handler is attached only when
                                // that switch produced a new model; a model that already existed
                                // is left as it is.
                                bool bNewCreate = swe.InstanceExtraViewModel == null;
                                swe.IsShowingStat = true;

                                if (bNewCreate && swe.InstanceExtraViewModel != null)
                                {
                                    swe.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                                }
                            }
                        }

                        //  切换显示状态 默认Tab页
                        SetInstanceExtraViewTabIndex();

                        // 打开底下的面板，只是要分开做，不然会闪屏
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
        /// Maps the tab name chosen inside the extra view back to the index this class stores: FS
        /// is 0, Stat is 1 and OrderList is 2. Names outside these three leave the index unchanged.
        /// The index setter pushes the name straight back, but its equality guard ends the loop
        /// after one round.
        /// </summary>
        void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            AlgoInstanceExtraViewModel extra = sender as AlgoInstanceExtraViewModel;
            if (extra != null)
            {
                if (extra.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = 0;
                }
                else if (extra.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = 1;
                }
                else if (extra.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = 2;
                }
            }
        }

        /// <summary>
        /// Pushes the stored tab index into the selected instance's extra view as a tab name. It
        /// acts only when the panel is open, the instance reports IsShowingStat and its extra model
        /// exists; otherwise it returns without change.
        /// </summary>
        private void SetInstanceExtraViewTabIndex()
        {
            IStrategyInstanceWithExtra swe = _CurrentSelectedInstance as IStrategyInstanceWithExtra;
            if (IsShowingInstanceExtraView && swe != null && swe.IsShowingStat && swe.InstanceExtraViewModel != null)
            {
                if (_InstanceExtraViewTabIndex == 0)
                {
                    swe.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_FS;
                }
                else if (_InstanceExtraViewTabIndex == 1)
                {
                    swe.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_Stat;
                }
                else if (_InstanceExtraViewTabIndex == 2)
                {
                    swe.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_OrderList;
                }
                // If the chosen tab is not offered by this instance's TabNameList, the first
                // offered tab is selected instead. For example, index 2 on an instance whose list
                // has only FS and Stat ends on FS. An empty list leaves the name as set above.
                if (!swe.InstanceExtraViewModel.TabNameList.Contains(swe.InstanceExtraViewModel.SelectedTabName)
                    && swe.InstanceExtraViewModel.TabNameList.Length > 0)
                {
                    swe.InstanceExtraViewModel.SelectedTabName = swe.InstanceExtraViewModel.TabNameList[0];
                }
            }
        }

        /// <summary>
        /// Shared across selections: switching instances keeps the same tab, because the selection
        /// setter re-applies this index to the newly selected extra view.
        /// </summary>
        private int _InstanceExtraViewTabIndex = 0;
        /// <summary>
        /// 选中实例的商密统计当前Tab页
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

                    //  切换显示状态
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        private System.Windows.Input.ICommand _ShowInstanceExtraViewCommand;
        public System.Windows.Input.ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    // Opens the panel before setting the index. Opening already applies the old
                    // index, and then assigning 0 changes it only if it differed; if the index was
                    // already 0 the setter's guard skips and the open step's apply stands.
                    _ShowInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = 0;
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        private System.Windows.Input.ICommand _CloseInstanceExtraViewCommand;
        public System.Windows.Input.ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = false;
                    });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }

        private System.Windows.Input.ICommand _LeftDoubleClickCommand;
        public System.Windows.Input.ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // Opens the extra panel straight on the order-list tab (index 2), in the same
                    // order as the show command.
                    _LeftDoubleClickCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = 2;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }

        #endregion

        #region Layout 面板布局
        /// <summary>
        /// Remembered height of the bottom panel, restored each time it is shown again. It starts
        /// at 490 pixels and tracks the user's resizing while the panel is visible.
        /// </summary>
        GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);
        GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);

        private bool _Layout_IsBottomSideVisible;
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");

                    // Showing restores the remembered height; hiding collapses the row to zero.
                    // The flag changes before the height, so the 0 written on hide arrives while
                    // the panel already counts as hidden and does not overwrite the remembered
                    // height.
                    if (value)
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
                    }
                }
            }
        }

        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");

                    // Only heights set while the panel is visible are remembered. An Auto length
                    // whose value is not 1 is stored as a pixel length of that value; every other
                    // length is stored as given.
                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsAuto && value.Value != 1)
                        {
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        #endregion

        #region WrapStatus Filter
        /// <summary>
        /// Each status text doubles as the identity of its filter item. The update command below
        /// compares FilterProperty against these same strings to choose a numeric status code.
        /// </summary>
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }  //  执行中
        private static string _WrapStatusStopAndFinishText { get { return "Res_StopTargetVolumeComplete"; } } // 停止-完成
        private static string _WrapStatusStopAndRemainText { get { return "Res_StopTargetRemaining"; } }  //  停止-剩余
        private static string _WrapStatusFailedText { get { return "Res_FailedToStart"; } }          //  启动失败

        /// <summary>
        /// Built lazily with every box unchecked, which means no status filter is active at first.
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>()
                    {
                        new AlgoFilterItem(false, _WrapStatusReadyText),
                        new AlgoFilterItem(false, _WrapStatusExecutingText),
                        new AlgoFilterItem(false, _WrapStatusStopAndFinishText),
                        new AlgoFilterItem(false, _WrapStatusStopAndRemainText),
                        new AlgoFilterItem(false, _WrapStatusFailedText),
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        /// <summary>
        /// Bound to the UI as an indicator; the command sets it true exactly when WrapStatusFilter
        /// is non-null.
        /// </summary>
        private bool _HasSetWrapStatusFilter = false;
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
        /// Holds the numeric codes compared with IUniversalInstance.MergeWrapStatus in
        /// InstanceFilter. Null means "show every status".
        /// </summary>
        private List<int> WrapStatusFilter { get; set; }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Turns the checked status items into codes: ready 0, executing 1,
                    // stop-finished 2, stop-remaining 3, failed 4. For example, checking
                    // "executing" and "failed" gives [1, 4], so only instances with
                    // MergeWrapStatus 1 or 4 pass.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(
                        (o) =>
                        {
                            List<int> filterList = new List<int>();
                            foreach (var filter in WrapStatusFilterItems)
                            {
                                if ((string)filter.FilterProperty == _WrapStatusReadyText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(0);
                                    }
                                }
                                else if ((string)filter.FilterProperty == _WrapStatusExecutingText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(1);
                                    }
                                }
                                else if ((string)filter.FilterProperty == _WrapStatusStopAndFinishText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(2);
                                    }
                                }
                                else if ((string)filter.FilterProperty == _WrapStatusStopAndRemainText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(3);
                                    }
                                }
                                else if ((string)filter.FilterProperty == _WrapStatusFailedText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(4);
                                    }
                                }
                            }

                            // Unchecking every box clears the filter (null) rather than leaving an
                            // empty list, which would hide every instance.
                            if (filterList.Count == 0)
                            {
                                WrapStatusFilter = null;
                            }
                            else
                            {
                                WrapStatusFilter = filterList;
                            }

                            HasSetWrapStatusFilter = WrapStatusFilter != null;

                            // The refresh is delayed by 50 ms on a thread-pool continuation and
                            // then marshalled back to the dispatcher, because InstanceView.Refresh
                            // has to run on the UI thread.
                            Task.Delay(50).ContinueWith((x) =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateFilter();
                                }));
                            });
                        }
                        );
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }
        #endregion

        #region Message Level Filter

        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }

        private IList<AlgoFilterItem> _MessageFilterItems;
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>()
                    {
                        new AlgoFilterItem(false, _MessageNormalText),
                        new AlgoFilterItem(false, _MessageWarnText),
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

        private List<MessageLevel> MessageLevelFilter { get; set; }

        private ICommand _MessageLevelFilterSourceUpdatedCommand;

        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(
                        (o) =>
                        {
                            // Same pattern as the status filter: checked items become MessageLevel
                            // values that InstanceFilter compares with each instance's message
                            // indicator level.
                            List<MessageLevel> filterList = new List<MessageLevel>();
                            foreach (var filter in MessageFilterItems)
                            {
                                if ((string)filter.FilterProperty == _MessageNormalText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(MessageLevel.Normal);
                                    }
                                }
                                else if ((string)filter.FilterProperty == _MessageWarnText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(MessageLevel.Warn);
                                    }
                                }
                            }

                            // No checked level means no message filtering at all, not "hide all".
                            if (filterList.Count == 0)
                            {
                                MessageLevelFilter = null;
                            }
                            else
                            {
                                MessageLevelFilter = filterList;
                            }

                            HasSetMessageFilter = MessageLevelFilter != null;

                            Task.Delay(50).ContinueWith((x) =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(
                                    new Action(() =>
                                    {
                                        UpdateFilter();
                                    })
                                );
                            });
                        });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        #endregion

        #region Algo TradeSide Filter

        private static string _BuyTradeSideText { get { return "Res_Buy"; } }
        private static string _SellTradeSideText { get { return "Res_Sell"; } }

        private IList<AlgoFilterItem> _TradeSideFilterItems;
        public IList<AlgoFilterItem> TradeSideFilterItems
        {
            get
            {
                if (_TradeSideFilterItems == null)
                {
                    _TradeSideFilterItems = new List<AlgoFilterItem>()
                    {
                        new AlgoFilterItem(false, _BuyTradeSideText),
                        new AlgoFilterItem(false, _SellTradeSideText),
                    };
                }
                return _TradeSideFilterItems;
            }
        }

        private bool _HasSetTradeSideFilter = false;
        public bool HasSetTradeSideFilter
        {
            get { return _HasSetTradeSideFilter; }
            set
            {
                if (_HasSetTradeSideFilter != value)
                {
                    _HasSetTradeSideFilter = value;
                    OnPropertyChanged("HasSetTradeSideFilter");
                }
            }
        }

        private List<string> TradeSideFilter { get; set; }

        private ICommand _TradeSideFilterSourceUpdatedCommand;

        public ICommand TradeSideFilterSourceUpdatedCommand
        {
            get
            {
                if (_TradeSideFilterSourceUpdatedCommand == null)
                {
                    _TradeSideFilterSourceUpdatedCommand = new RelayCommand(
                        (o) =>
                        {
                            // Here the list stores the buy/sell text itself, and InstanceFilter
                            // turns each instance's trade side into the same text before checking
                            // it.
                            List<string> filterList = new List<string>();
                            foreach (var filter in TradeSideFilterItems)
                            {
                                if ((string)filter.FilterProperty == _BuyTradeSideText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(_BuyTradeSideText);
                                    }
                                }
                                else if ((string)filter.FilterProperty == _SellTradeSideText)
                                {
                                    if (filter.IsChecked)
                                    {
                                        filterList.Add(_SellTradeSideText);
                                    }
                                }
                            }

                            // Checking neither side and checking both sides show the same rows,
                            // but only the both-sides case sets HasSetTradeSideFilter.
                            if (filterList.Count == 0)
                            {
                                TradeSideFilter = null;
                            }
                            else
                            {
                                TradeSideFilter = filterList;
                            }

                            HasSetTradeSideFilter = TradeSideFilter != null;

                            Task.Delay(50).ContinueWith((x) =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(
                                    new Action(() =>
                                    {
                                        UpdateFilter();
                                    })
                                );
                            });
                        });
                }
                return _TradeSideFilterSourceUpdatedCommand;
            }
        }
        #endregion

        #region InstanceView Filter
        /// <summary>
        /// Re-runs InstanceFilter over the view under its SyncObject, the same lock the statistics
        /// and export code take before enumerating it. Does nothing before the view exists.
        /// </summary>
        private void UpdateFilter()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    InstanceView.Refresh();
                }
            }
        }

        private string _FilterString = string.Empty;
        /// <summary>
        /// Symbol筛选条件
        /// </summary>
        public string FilterString
        {
            get { return _FilterString; }
            set
            {
                // Editing the symbol text does not refresh at once. It stamps the edit time and
                // arms a debounce timer, so a burst of keystrokes leads to a single refresh.
                if (_FilterString != value)
                {
                    _FilterString = value;
                    OnPropertyChanged("FilterString");

                    _LatestSymbolFilterTime = DateTime.Now;

                    OperateSymbolFilterTimer(true);
                }
            }
        }

        /// <summary>
        /// Time of the last symbol-filter edit, read by the debounce timer tick to decide when
        /// typing has paused.
        /// </summary>
        private DateTime _LatestSymbolFilterTime = DateTime.MinValue;
        private object _TimerLock = new object();
        private DispatcherTimer _SymbolFilterTimer;

        /// <summary>
        /// Creates the debounce timer lazily, on the first enable only; later calls only switch
        /// IsEnabled. A disable call made before the timer exists does nothing. _TimerLock
        /// serialises creation and toggling.
        /// </summary>
        private void OperateSymbolFilterTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_SymbolFilterTimer == null)
                {
                    if (bEnable)
                    {
                        _SymbolFilterTimer = new DispatcherTimer();
                        _SymbolFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        // Fires every 20 ms while enabled. When the tick's check of the time since
                        // the last edit against 300 passes, it queues one refresh and switches
                        // itself off until the next edit re-enables it.
                        _SymbolFilterTimer.Tick += (sender, arg) =>
                        {
                            if ((DateTime.Now - _LatestSymbolFilterTime).Milliseconds >= 300)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateFilter();
                                }));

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
        #endregion

        #region Help
        /// <summary>
        /// True when the saved help-prompt setting was "1" at construction. It makes the first help
        /// close show a one-time reminder.
        /// </summary>
        private bool _IsNeedPromptUserAbountHelpInfo;

        private bool _IsShowHelpInfo = true;
        public bool IsShowHelpInfo
        {
            get { return _IsShowHelpInfo; }
            set
            {
                if (_IsShowHelpInfo != value)
                {
                    _IsShowHelpInfo = value;
                    OnPropertyChanged("IsShowHelpInfo");
                }
            }
        }

        private ICommand _CloseHelpCommand;
        public ICommand CloseHelpCommand
        {
            get
            {
                if (_CloseHelpCommand == null)
                {
                    _CloseHelpCommand = new RelayCommand((param) =>
                    {
                        // The reminder shows at most once for each instance of this view model.
                        // The saved setting below keeps it from returning in later sessions, since
                        // the constructor reads "0" from then on.
                        if (_IsNeedPromptUserAbountHelpInfo)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClickTheQuestionMarkIconAtTheTopRightToViewTheHelpInformation"), ResourcesHelper.GetResource("Res_Remind"));
                            _IsNeedPromptUserAbountHelpInfo = false;
                        }
                        IsShowHelpInfo = false;
                        // Writes "0" under HelpPromptKey, so the next construction starts with
                        // help hidden and without the reminder.
                        SaveHelpPrompt();
                    });
                }
                return _CloseHelpCommand;
            }
        }
        #endregion

        #region Filter
        private static string _ShowAccountText { get { return "Res_ShowAccountNo"; } }
        private static string _ShowGroupText { get { return "Res_ShowBasket"; } }
        private static string _ShowClientIDText { get { return "Res_DisplayCustomerNumber"; } }
        private static string _HideStopAndNoneFilledText { get { return "Res_HideStoppedInstancesWithZeroTransactionQuantity"; } }
        private static string _FoldingBasket { get { return "Res_FoldingBasket"; } }

        /// <summary>
        /// Display options that map onto the IsAccountGroup, IsPortfolioGroup, IsShowSourceID,
        /// IsHideStopAndNoneFill and IsFoldingBasket properties. Their checked state is reset from
        /// those properties by InitShowFilterItems.
        /// </summary>
        private IList<AlgoFilterItem> _ShowFilterItems;
        public IList<AlgoFilterItem> ShowFilterItems
        {
            get
            {
                if (_ShowFilterItems == null)
                {
                    _ShowFilterItems = new List<AlgoFilterItem>()
                    {
                        new AlgoFilterItem(false, _ShowAccountText),
                        new AlgoFilterItem(false, _ShowGroupText),
                        new AlgoFilterItem(false, _ShowClientIDText),
                        new AlgoFilterItem(false, _HideStopAndNoneFilledText),
                        new AlgoFilterItem(false, _FoldingBasket),
                    };
                }
                return _ShowFilterItems;
            }
        }

        private bool _FilterExpander = true;
        public bool FilterExpander
        {
            get { return _FilterExpander; }
            set
            {
                this.UpdateProperty(ref _FilterExpander, value, "FilterExpander");
            }
        }

        private ICommand _ShowFilterSourceUpdatedCommand;
        public ICommand ShowFilterSourceUpdatedCommand
        {
            get
            {
                if (_ShowFilterSourceUpdatedCommand == null)
                {
                    _ShowFilterSourceUpdatedCommand = new RelayCommand(
                        (o) =>
                        {
                            // Applies only the first item whose checkbox disagrees with its
                            // property, then stops. One checkbox click changes one item, so one
                            // mismatch is expected.
                            foreach (var filter in ShowFilterItems)
                            {
                                if ((string)filter.FilterProperty == _ShowAccountText)
                                {
                                    if (IsAccountGroup != filter.IsChecked)
                                    {
                                        IsAccountGroup = filter.IsChecked;
                                        break;
                                    }
                                }
                                else if ((string)filter.FilterProperty == _ShowGroupText)
                                {
                                    if (IsPortfolioGroup != filter.IsChecked)
                                    {
                                        IsPortfolioGroup = filter.IsChecked;
                                        break;
                                    }
                                }
                                else if ((string)filter.FilterProperty == _ShowClientIDText)
                                {
                                    if (IsShowSourceID != filter.IsChecked)
                                    {
                                        IsShowSourceID = filter.IsChecked;
                                        break;
                                    }
                                }
                                else if ((string)filter.FilterProperty == _HideStopAndNoneFilledText)
                                {
                                    if (IsHideStopAndNoneFill != filter.IsChecked)
                                    {
                                        IsHideStopAndNoneFill = filter.IsChecked;
                                        break;
                                    }
                                }
                                else if ((string)filter.FilterProperty == _FoldingBasket)
                                {
                                    if (IsFoldingBasket != filter.IsChecked)
                                    {
                                        IsFoldingBasket = filter.IsChecked;
                                        break;
                                    }
                                }
                            }

                            // Re-syncs every checkbox from the properties after the change. This
                            // is needed because setting one grouping clears the other (account and
                            // basket grouping exclude each other), and that cleared box must be
                            // unchecked on screen.
                            InitShowFilterItems();
                        });
                }
                return _ShowFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Copies the current property values into the checkboxes. It is called after the settings
        /// load in OnFirstLoad and after every show-filter change.
        /// </summary>
        private void InitShowFilterItems()
        {
            foreach (var filter in ShowFilterItems)
            {
                if ((string)filter.FilterProperty == _ShowAccountText)
                {
                    filter.IsChecked = IsAccountGroup;
                }
                else if ((string)filter.FilterProperty == _ShowGroupText)
                {
                    filter.IsChecked = IsPortfolioGroup;
                }
                else if ((string)filter.FilterProperty == _ShowClientIDText)
                {
                    filter.IsChecked = IsShowSourceID;
                }
                else if ((string)filter.FilterProperty == _HideStopAndNoneFilledText)
                {
                    filter.IsChecked = IsHideStopAndNoneFill;
                }
                else if ((string)filter.FilterProperty == _FoldingBasket)
                {
                    filter.IsChecked = IsFoldingBasket;
                }
            }
        }
        #endregion

        #region Auto-Refresh
        private int _refreshCountDown;
        public int RefreshCountDown
        {
            get { return _refreshCountDown; }
            set
            {
                if (_refreshCountDown != value)
                {
                    _refreshCountDown = value;
                    OnPropertyChanged("RefreshCountDown");
                }
            }
        }

        private DispatcherTimer _RefreshCountDownTimer;
        /// <summary>
        /// Length of the cooldown after a manual refresh, counted down once per second, during
        /// which RefreshCommand cannot run.
        /// </summary>
        private const int REFRESH_CD_SECONDS = 30;

        private DateTime _LastFullInstanceChangedTime;
        private DispatcherTimer _FullInstanceRefreshTimer;
        /// <summary>
        /// Quiet period used to throttle refreshes caused by changes to the factory's full instance
        /// collection.
        /// </summary>
        private const int FULL_INSTANCE_REFRESH_INTERVAL_SECONDS = 10;

        private RelayCommand _RefreshCommand;

        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Refreshes the filtered view at once and then starts a 30-second countdown.
                    // The command's CanExecute stays false until RefreshCountDown reaches 0, so
                    // repeated clicks are rate-limited.
                    _RefreshCommand = new RelayCommand((param) =>
                    {
                        //刷新
                        if (InstanceView != null)
                        {
                            lock (InstanceView.SyncObject)
                            {
                                InstanceView.Refresh();
                            }
                        }

                        RefreshCountDown = REFRESH_CD_SECONDS;
                        // The 1-second timer is created on first use and reused afterwards.
                        // Stopping and starting it again restarts the tick phase, so the first
                        // decrement comes a full second after the click.
                        if (_RefreshCountDownTimer == null)
                        {
                            _RefreshCountDownTimer = new DispatcherTimer();
                            _RefreshCountDownTimer.Interval = TimeSpan.FromSeconds(1d);

                            _RefreshCountDownTimer.Tick += (sender, arg) =>
                            {
                                if (RefreshCountDown > 0)
                                {
                                    RefreshCountDown--;
                                }
                                else
                                {
                                    _RefreshCountDownTimer.Stop();
                                }
                            };
                        }
                        else
                        {
                            _RefreshCountDownTimer.Stop();
                        }

                        _RefreshCountDownTimer.Start();

                    }, (param) =>
                    {
                        // CanExecute is re-queried by the command infrastructure; it becomes true
                        // again once the countdown tick has driven RefreshCountDown to 0.
                        return RefreshCountDown <= 0;
                    });
                }
                return _RefreshCommand;
            }
        }
        #endregion

        #region UI部分
        /// <summary>
        /// Stored in a field so that the delegate registered with GlobalHelper's account events
        /// stays referenced for as long as this view model lives.
        /// </summary>
        private EventHandler _AccountChangeHandler;
        private ListBox _StrategyInstanceListControl;
        private DataGrid _StrategyInstanceDataGrid;

        /// <summary>
        /// 范围为 IsRunning &= (DataContext是WCATS中StrategyInstanceViewModel)
        /// </summary>
        public SyncNeedListCollecitonView InstanceView
        {
            get;
            set;
        }

        /// <summary>
        /// Built in the constructor over InstanceView and its lock. Its IsEditingIteration changes
        /// switch the grid selection mode through OnExtended.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Runs on each load. It first detaches SelectionChanged from any control found on an
        /// earlier load, so repeated loads do not stack handlers, and then attaches to whichever of
        /// ListBox or DataGrid the "_items" element turns out to be.
        /// </summary>
        protected override void OnLoad(object param)
        {
            FrameworkElement rootSelf = param as FrameworkElement;
            try
            {
                if (_StrategyInstanceListControl != null)
                {
                    _StrategyInstanceListControl.SelectionChanged -= StrategyInstanceControl_SelectionChanged;
                    _StrategyInstanceListControl = null;
                }

                if (_StrategyInstanceDataGrid != null)
                {
                    _StrategyInstanceDataGrid.SelectionChanged -= StrategyInstanceControl_SelectionChanged;
                    _StrategyInstanceDataGrid = null;
                }

                // Only one of the two control fields is set after a load. The statistics and
                // select-all helpers check the DataGrid first and fall back to the ListBox.
                FrameworkElement thisGUI = rootSelf.FindElement<FrameworkElement>("_items");
                if (thisGUI is ListBox)
                {
                    _StrategyInstanceListControl = thisGUI as ListBox;
                    _StrategyInstanceListControl.SelectionChanged += new SelectionChangedEventHandler(StrategyInstanceControl_SelectionChanged);
                }
                else if (thisGUI is DataGrid)
                {
                    _StrategyInstanceDataGrid = thisGUI as DataGrid;
                    _StrategyInstanceDataGrid.SelectionChanged += new SelectionChangedEventHandler(StrategyInstanceControl_SelectionChanged);
                }
            }
            catch (Exception)
            {

            }

            // Any exception while wiring the control is swallowed, so the base load still runs. In
            // that case the statistics fall back to the whole filtered view because no selection
            // can be read.
            base.OnLoad(param);
        }

        protected bool _IsInstructionNeedConfirm = true;

        /// <summary>
        /// Restores the display options saved by earlier property changes. Account grouping wins
        /// when both groupings were saved as "1", because the two exclude each other.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            var configByKey = WHelper.GetConfigByKey(SettingConst.GUI_Universal_AccountGroup_Check);
            var value = WHelper.GetConfigByKey(SettingConst.GUI_Universal_SourceGroupGroup_Check);
            var clientCheck = WHelper.GetConfigByKey(SettingConst.GUI_Universal_SourceID_Check);
            var noneCheck = WHelper.GetConfigByKey(SettingConst.GUI_Universal_HideNoneFill_Check);
            var folding = WHelper.GetConfigByKey(SettingConst.GUI_Universal_FoldingBasket_Check);

            if (configByKey == "1")
            {
                IsAccountGroup = true;
            }
            else if (value == "1")
            {
                IsPortfolioGroup = true;
            }

            if (clientCheck == "1")
            {
                IsShowSourceID = true;
            }

            if (folding == "1")
            {
                IsFoldingBasket = true;
            }

            if (noneCheck == "1")
            {
                IsHideStopAndNoneFill = true;
            }

            if (FuncPrivilegeConst.IsVisible("func_Universal_Instructions"))
            {
                var showCheck = WHelper.GetConfigByKey(SettingConst.GUI_Universal_ShowInstructionInputBox);
                var noMsg = WHelper.GetConfigByKey(SettingConst.GUI_Universal_InstructionNeedConfirm);
                var targetType = WHelper.GetConfigByKey(SettingConst.GUI_Universal_InstructionTargetType);

                // Instruction options are read only when the instruction function is visible to
                // the user. A saved confirm value of anything but "0", including a missing one,
                // keeps confirmation on.
                IsShowInstructions = showCheck == "1";
                IsInstructionNeedConfirm = noMsg != "0";

                // A saved target type is applied only if it matches one of InstructionTargetTypes;
                // anything else keeps the default "by target volume".
                if (InstructionTargetTypes.Contains(targetType))
                {
                    SelectedInstructionTargetType = targetType;
                }
            }

            InitShowFilterItems();
        }

        /// <summary>
        /// NaN shows that no totals have been computed; CalculateSelectedStatisData also writes NaN
        /// back when it is given no instances.
        /// </summary>
        private double _TotalSelectedBuyAmount = double.NaN;//应为int转换double导致取整，用double做不同方向计算
        private double _TotalSelectedSellAmount = double.NaN;

        private double _TotalCompletePercent = double.NaN;//同上，为了不出现失去精度
        /// <summary>
        /// 被选中的实例的总完成比例
        /// </summary>
        public double TotalCompletePercent
        {
            get { return _TotalCompletePercent; }
            set
            {
                if (_TotalCompletePercent != value)
                {
                    _TotalCompletePercent = value;
                    OnPropertyChanged("TotalCompletePercent");
                }
            }
        }

        /// <summary>
        /// 是否选中“统计”Check
        /// </summary>
        private bool _IsDoStatis = false;

        public double TotalSelectedBuyAmount
        {
            get { return _TotalSelectedBuyAmount; }
            set
            {
                if (_TotalSelectedBuyAmount != value)
                {
                    _TotalSelectedBuyAmount = value;
                    OnPropertyChanged("TotalSelectedBuyAmount");
                }
            }
        }

        public double TotalSelectedSellAmount
        {
            get { return _TotalSelectedSellAmount; }
            set
            {
                if (_TotalSelectedSellAmount != value)
                {
                    _TotalSelectedSellAmount = value;
                    OnPropertyChanged("TotalSelectedSellAmount");
                }
            }
        }

        public bool IsDoStatis
        {
            get
            {
                return _IsDoStatis;
            }
            set
            {
                if (_IsDoStatis != value)
                {
                    _IsDoStatis = value;
                    OnPropertyChanged("IsDoStatis");

                    // Turning statistics on computes the totals at once and then keeps them
                    // current with a 1-second timer. Turning them off only pauses the timer, and
                    // the last totals stay visible.
                    if (_IsDoStatis)
                    {
                        UpdateStatis();
                        StartStatisTimer();

                        // POP信息框  “按住CTRL 或 SHIFT 键，单击可选定多行。”  一次性
                        if (NeedPromptMulitSelectOperation)
                        {
                            // The multi-select hint is shown once in total: the "1" flag is saved
                            // before the message appears, and the constructor reads it to keep the
                            // hint from showing again in later sessions.
                            WHelper.ModifyConfiguration(SettingConst.GUI_Universal_MultiSelect_Prompted, "1");
                            NeedPromptMulitSelectOperation = false;

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PressAndHoldCtrlOrShiftAndClickToSelectMultipleLines"), ResourcesHelper.GetResource("Res_Remind"));
                            }));
                        }
                    }
                    else
                    {
                        StopStatisTimer();
                    }

                    // Called whenever statistics are switched, so the grid allows multi-row
                    // selection while totals are being taken.
                    OnExtended();
                }
            }
        }

        /// <summary>
        /// The DataGrid allows extended selection when statistics are on or the selection manager
        /// is editing an iteration, and single selection otherwise. A ListBox host is left
        /// unchanged.
        /// </summary>
        void OnExtended()
        {
            if (_StrategyInstanceDataGrid != null)
            {
                _StrategyInstanceDataGrid.SelectionMode =
                    (IsDoStatis || SelectionManager.IsEditingIteration)
                    ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
            }
        }

        private bool _IsShowSourceID = false;
        /// <summary>
        /// Client Order ID
        /// </summary>
        public bool IsShowSourceID
        {
            get
            {
                return _IsShowSourceID;
            }
            set
            {
                if (_IsShowSourceID != value)
                {
                    _IsShowSourceID = value;
                    OnPropertyChanged("IsShowSourceID");

                    WHelper.ModifyConfiguration(SettingConst.GUI_Universal_SourceID_Check, _IsShowSourceID ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// 需要提示一次关于编辑策略组成时，用的是什么鼠标操作方式
        /// </summary>
        private bool _NeedPromptMulitSelectOperation = false;
        public bool NeedPromptMulitSelectOperation
        {
            get { return _NeedPromptMulitSelectOperation; }
            set
            {
                if (_NeedPromptMulitSelectOperation != value)
                {
                    _NeedPromptMulitSelectOperation = value;
                    OnPropertyChanged("NeedPromptMulitSelectOperation");
                }
            }
        }

        #region Statis Timer
        DispatcherTimer _StatisRefreshTimer = null;

        /// <summary>
        /// Creates the statistics timer once and afterwards only re-enables it. Each tick
        /// recomputes the totals while IsDoStatis is true.
        /// </summary>
        private void StartStatisTimer()
        {
            if (_StatisRefreshTimer == null)
            {
                _StatisRefreshTimer = new DispatcherTimer();
                _StatisRefreshTimer.Tick += this._Timer_Tick;

                _StatisRefreshTimer.Interval = TimeSpan.FromSeconds(1);
                _StatisRefreshTimer.IsEnabled = true;
                _StatisRefreshTimer.Start();
            }
            else
            {
                _StatisRefreshTimer.IsEnabled = true;
            }
        }

        private void StopStatisTimer()
        {
            if (_StatisRefreshTimer != null)
            {
                _StatisRefreshTimer.IsEnabled = false;
            }
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            if (IsDoStatis)
            {
                // 防止计算策略量时，毫秒的偏差不大，这时进行计算的计算比较而出错。经测试，1s是较为合理的值。
                UpdateStatis();
            }
        }
        #endregion Statis Timer
        /// <summary>
        /// Reads the selection from the DataGrid if one was found, otherwise from the ListBox. It
        /// returns null when neither control was found on load.
        /// </summary>
        private List<StrategyInstanceViewModel> GetUISelectedItems()
        {
            if (_StrategyInstanceDataGrid != null)
            {
                if (_StrategyInstanceDataGrid.SelectedItems != null)
                {
                    return _StrategyInstanceDataGrid.SelectedItems.Cast<StrategyInstanceViewModel>().ToList();
                }
                return null;
            }
            else if (_StrategyInstanceListControl != null)
            {
                if (_StrategyInstanceListControl.SelectedItems != null)
                {
                    return _StrategyInstanceListControl.SelectedItems.Cast<StrategyInstanceViewModel>().ToList();
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// With two or more selected rows, the totals cover only those rows. With zero or one
        /// selected row they cover every instance that passes the current filter, so selecting a
        /// single row still shows the totals for the whole view.
        /// </summary>
        private void UpdateStatis()
        {
            var selectList = GetUISelectedItems();
            if (selectList != null && selectList.Count > 1)
            {
                CalculateSelectedStatisData(selectList);
                return;
            }

            // The filtered view is copied into a list under its SyncObject so that a concurrent
            // refresh cannot change it during enumeration.
            lock (InstanceView.SyncObject)
            {
                var filterList = InstanceView.Cast<StrategyInstanceViewModel>().ToList();
                CalculateSelectedStatisData(filterList);
            }
        }

        /// <summary>
        /// Selects every row in whichever control was found on load; with neither control it does
        /// nothing.
        /// </summary>
        private void SelectUIAll()
        {
            if (_StrategyInstanceDataGrid != null)
            {
                _StrategyInstanceDataGrid.SelectAll();
            }
            else if (_StrategyInstanceListControl != null)
            {
                _StrategyInstanceListControl.SelectAll();
            }
        }

        /// <summary>
        /// Selection changes recompute the totals only while statistics are enabled.
        /// </summary>
        private void StrategyInstanceControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsDoStatis)
            {
                UpdateStatis();
            }
        }

        /// <summary>
        /// Adds up filled amounts by side and a total target amount, then sets the completion
        /// ratio. Null or empty input sets all three outputs to NaN.
        /// </summary>
        private void CalculateSelectedStatisData(IList<StrategyInstanceViewModel> instances)
        {
            if (instances == null || instances.Count == 0)
            {
                TotalSelectedBuyAmount = double.NaN;
                TotalSelectedSellAmount = double.NaN;
                TotalCompletePercent = double.NaN;
            }
            else
            {
                double buyAmt = 0;
                double sellAmt = 0;
                double totalTargetAmt = 0;

                foreach (var instance in instances)
                {
                    // The merged statistics are preferred when present; instances that have
                    // neither set add nothing to any total.
                    var stat = (instance.MergeExecStatisData != null) ? instance.MergeExecStatisData : instance.ExecStatisData;
                    if (stat != null)
                    {
                        // Any side not recognised as buy is counted as sell.
                        if (WHelper.IsBuyTradeSide(stat.Tradeside))
                        {
                            buyAmt += stat.FillAmount;
                        }
                        else
                        {
                            sellAmt += stat.FillAmount;
                        }

                        var extInstance = instance as IUniversalInstanceEx;
                        // An instance that reports a positive target amount of its own adds it
                        // directly and skips the price-times-quantity estimate below.
                        if (extInstance != null && (extInstance.TargetAmt) > 0)
                        {
                            totalTargetAmt += extInstance.TargetAmt;
                            continue;
                        }
                        // The target amount uses the average filled price, or the previous close
                        // when nothing has filled yet (NaN average). For example, price 10.5 ×
                        // quantity 1000 × multiplier 1 adds 10 500.
                        double price = double.IsNaN(stat.AvgFilledPrice.Value) ? WHelper.GetPrevClosePrice(instance.SymbolFull) : stat.AvgFilledPrice.Value;
                        long targetQty = 0;
                        // The target quantity comes from IUniversalInstance when the instance
                        // implements it, and from the statistics record otherwise.
                        if (instance is IUniversalInstance)
                        {
                            targetQty = ((IUniversalInstance)instance).TargetQty;
                        }
                        else
                        {
                            targetQty = stat.TargetQty;
                        }
                        Commodity c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(instance.SymbolFull);
                        // Bond commodities of the subtype COM_SUBTYPE_GZNHG ignore price and
                        // multiplier and add quantity × 100; a target of 1000 adds 100 000.
                        if (c != null && c.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && c.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)//对于国内选择权，价格按照成交价格
                        {
                            totalTargetAmt += (targetQty * 100);
                        }
                        else
                        {
                            totalTargetAmt += (price * targetQty * CATSBizBase.GetCommodityMultiplier(c, instance.AccountType));
                        }
                    }
                }
                TotalSelectedBuyAmount = buyAmt;
                TotalSelectedSellAmount = sellAmt;
                // The ratio counts both sides together against the combined target. For example,
                // buy 30 000 plus sell 20 000 against a target of 100 000 gives 0.5. A zero target
                // gives 0 instead of dividing by zero.
                TotalCompletePercent = totalTargetAmt != 0 ? (buyAmt + sellAmt) / totalTargetAmt : 0;
            }
        }
        #endregion

        #region 编辑策略
        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if(_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand(
                        (o) =>
                        {
                            // The command parameter chooses between quantity and amount targets;
                            // any other parameter, including null, means quantity.
                            DoImportCSVFile(o is AlgoCSVImportTargetType ? (AlgoCSVImportTargetType)o : AlgoCSVImportTargetType.Qty);
                        });
                }
                return _ImportCSVCommand;
            }
        }
        #endregion

        BusyViewModel _BusyViewModel = new BusyViewModel();
        public BusyViewModel BusyViewModel
        {
            get { return _BusyViewModel; }
            set { this.UpdateProperty(ref _BusyViewModel, value, "BusyViewModel"); }
        }

        /// <summary>
        /// Asks for a CSV file through a single-file WinForms dialog. If the dialog is cancelled,
        /// nothing else happens.
        /// </summary>
        private async void DoImportCSVFile(AlgoCSVImportTargetType targetType)
        {
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(fileName))
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                openFileDialog.FilterIndex = 1;
                openFileDialog.Multiselect = false;

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = openFileDialog.FileName;
                }
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                BusyViewModel.Reset();
                await Task.Run(() =>
                {
                    // The import dialog is queued back onto the UI dispatcher, because windows
                    // have to be created on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            ShowDialog(targetType, fileName, new UniversalInstructionReader(), false);
                        })
                    );
                });
                BusyViewModel.Close();
            }
        }

        /// <summary>
        /// Shared by file import and manual instructions: text is either a file name or instruction
        /// text, as fed to the given reader. With addNow the instructions are checked and added at
        /// once, without a window; otherwise a modal 660×600 import window is shown.
        /// </summary>
        private bool ShowDialog(AlgoCSVImportTargetType targetType, string text, IUniversalInstructionReader reader, bool addNow = false)
        {
            UniversalCSVImportViewModel vm = new UniversalCSVImportViewModel(SourceChannel, reader, targetType);
            vm.FileName = text;

            WHelper.Log(LogLevel.Info, "execute manual instructions:\r\n" + text);

            if (addNow)
            {
                vm.Check();
                vm.AddStrategy(true);
            }
            else
            {
                WCATSWPF.DefaultWindow window = new WCATSWPF.DefaultWindow();
                window.Title = ResourcesHelper.GetResource("Res_ImportFile");
                window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                window.ShowInTaskbar = false;
                window.Owner = Application.Current.MainWindow;
                window.Width = 660;
                window.Height = 600;
                window.Content = vm;
                window.ResizeMode = ResizeMode.NoResize;
                // The import view model closes its own window by raising RequestClose.
                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };

                window.ShowDialog();
            }
            // Tells the caller whether any strategy was actually added; the instruction command
            // clears its text box only when this is true.
            return vm.HasAddStrategy;
        }

        private ICommand _addinstancecommand;
        public ICommand AddInstanceCommand
        {
            get
            {
                if (_addinstancecommand == null)
                {
                    // Permission is checked when the command runs rather than in CanExecute, which
                    // always returns true. A strategy type that is not enabled gets an explanatory
                    // message instead of a new instance.
                    _addinstancecommand = new RelayCommand((o) =>
                    {
                        if (o is StrategyType)
                        {
                            StrategyPrivileges vm = new StrategyPrivileges((StrategyType)o);
                            if (vm.IsEnable)
                            {
                                StrategyCategoryViewModel.DoAddInstance((StrategyType)o, SourceChannel);
                            }
                            else
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyName((StrategyType)o))
                                                    + ResourcesHelper.GetResource("Res_NotAuthorizedPleaseContactTheStaffForAuthorization"), ResourcesHelper.GetResource("Res_Remind"));
                            }
                        }
                    },
                    (o) =>
                    {
                        return true;        //  避免出现UI无权限执行，但指令有应执行的，屏蔽所有权限
                    });
                }
                return _addinstancecommand;
            }
        }

        #region Hide Strategy
        private ICommand _HideNotAuthorizeStrategyCommand;

        public ICommand HideNotAuthorizeStrategyCommand
        {
            get
            {
                if (_HideNotAuthorizeStrategyCommand == null)
                {
                    _HideNotAuthorizeStrategyCommand = new RelayCommand(
                        (o) =>
                        {
                            if (o is StrategyType)
                            {
                                var vm = new StrategyPrivileges((StrategyType)o);
                                if (!vm.IsVisible)
                                {
                                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToNoLongerDisplayUnauthorizedPolicies"), ResourcesHelper.GetResource("Res_Remind"),
                                        MessageBoxButton.OKCancel, true, false) == MessageBoxResult.OK)
                                    {
                                        // After confirmation, every non-visible strategy type is
                                        // removed from the shown list, not only the one clicked,
                                        // and the choice is saved. The constructor then leaves
                                        // such types out on later starts.
                                        ShowingStrategyTypeList.RemoveAll((x) => { return !(new StrategyPrivileges(x).IsVisible); });
                                        SaveHideStrategyType();
                                    }
                                }
                            }
                        },
                        (o) =>
                        {
                            // The hide command is offered only for strategy types the user cannot
                            // see.
                            if(o is StrategyType)
                            {
                                var vm = new StrategyPrivileges((StrategyType)o);
                                return !vm.IsVisible;
                            }
                            return false;
                        });
                }
                return _HideNotAuthorizeStrategyCommand;
            }
        }
        #endregion

        #region PositionAdjust
        private ICommand _PositionAdjustCommand;
        public ICommand PositionAdjustCommand
        {
            get
            {
                if (_PositionAdjustCommand == null)
                {
                    _PositionAdjustCommand = new RelayCommand(
                        (param) =>
                        {
                            if (param is AlgoAccountPositionAdjustType)
                            {
                                // The adjustment kind comes in as the command parameter; any other
                                // parameter type is ignored.
                                AlgoAccountPositionAdjustUtils.DoPositionAdjust((AlgoAccountPositionAdjustType)param, SourceChannel);
                            }
                        });
                }
                return _PositionAdjustCommand;
            }
        }
        #endregion

        #region 自动输出统计csv
        /// <summary>
        /// Defaults used when the auto-export settings have never been saved: 16:30:00 in HHmmss
        /// form, and a directory relative to the working directory.
        /// </summary>
        private static readonly string _DefaultAutoExportCSVTime = "163000";
        private static readonly string _DefaultAutoExportCSVDir = @".\UniversalCSVExport";

        private ICommand _AutoExportCSVSettingCommand;
        public ICommand AutoExportCSVSettingCommand
        {
            get
            {
                if (_AutoExportCSVSettingCommand == null)
                {
                    _AutoExportCSVSettingCommand = new RelayCommand(
                        (param) =>
                        {
                            UniversalResultCSVAutoExportSettingViewModel vm = new UniversalResultCSVAutoExportSettingViewModel();
                            // Loads the current auto-export settings into the dialog model, with
                            // the parsed default time passed as the fallback for the stored time
                            // string.
                            var autoEnable = GetParam(SettingConst.GUI_Universal_AutoCSVExportEnable, "");
                            var time = GetParam(SettingConst.GUI_Universal_AutoCSVExportTime, "");
                            vm.IsAutoEnable = autoEnable == "1";
                            vm.Time = time.ToDateTime("HHmmss", DateTime.ParseExact(_DefaultAutoExportCSVTime, "HHmmss", System.Globalization.CultureInfo.InvariantCulture));
                            vm.OutputDir = GetParam(SettingConst.GUI_Universal_AutoCSVExportDir, _DefaultAutoExportCSVDir);

                            // The enable state at opening, compared on close to decide whether to
                            // announce that the timed output was turned on or off.
                            bool oldAutoEnable = vm.IsAutoEnable;

                            // 打开窗口
                            WCATSWPF.DefaultWindow window = new WCATSWPF.DefaultWindow();
                            window.Title = ResourcesHelper.GetResource("Res_SetAutoOutputTime");
                            window.ShowInTaskbar = false;
                            window.ResizeMode = System.Windows.ResizeMode.NoResize;
                            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            window.Owner = System.Windows.Application.Current.MainWindow;
                            window.Width = 460;
                            window.Height = 240;
                            window.Content = vm;

                            // Saving writes all three settings in one batch and re-arms the export
                            // timer with the new enable flag and time.
                            vm.SettingEvent += (a, b) =>
                            {
                                List<CATSBizManager_CSharp.SystemParamValueField> fields = new List<CATSBizManager_CSharp.SystemParamValueField>();
                                WHelper.AddToSaveSystemParamValueField(fields, SettingConst.GUI_Universal_AutoCSVExportEnable, vm.IsAutoEnable ? "1" : "0");
                                WHelper.AddToSaveSystemParamValueField(fields, SettingConst.GUI_Universal_AutoCSVExportTime, vm.Time.ToString("HHmmss"));
                                WHelper.AddToSaveSystemParamValueField(fields, SettingConst.GUI_Universal_AutoCSVExportDir, vm.OutputDir);
                                WHelper.SaveSystemParamValueField(fields);

                                EnableAutoExportCSV(vm.IsAutoEnable, vm.Time);
                            };

                            vm.RequestClose += (a, b) =>
                            {
                                window.Close();

                                if (vm.IsAutoEnable != oldAutoEnable)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(vm.IsAutoEnable ? ResourcesHelper.GetResource("Res_TimingOutputOn") : ResourcesHelper.GetResource("Res_TimingOutputOff"), ResourcesHelper.GetResource("Res_Remind"));
                                }
                            };

                            window.ShowDialog();
                        });
                }
                return _AutoExportCSVSettingCommand;
            }
        }

        /// <summary>
        /// Writes execution statistics for every instance of an accepted strategy type on a valid
        /// account, independent of the on-screen filters, and then writes the performance file. A
        /// failure in either step is logged and raised as a local alert in place of the completion
        /// message.
        /// </summary>
        private void ExportCSV()
        {
            try
            {
                IEnumerable<StrategyInstanceViewModel> allInstanceList = null;
                SyncNeedListCollecitonView allSubInstanceView = StrategyViewModelFactory.GetInstance().CreateFullInstancesView();
                // A separate view with only the type and account checks, so the status, message,
                // side, symbol and channel filters on InstanceView do not trim the export.
                allSubInstanceView.Filter = item =>
                {
                    StrategyInstanceViewModel ins = item as StrategyInstanceViewModel;
                    return ins != null
                        && StrategyTypeAcceptList.Contains(ins.StrategyType)
                        && CATSAccountInfoAdapter.IsAccountValide(ins.Account, ins.AccountType);
                };

                lock (allSubInstanceView.SyncObject)
                {
                    allInstanceList = allSubInstanceView.Cast<StrategyInstanceViewModel>().ToList();
                }

                // Each file name carries a second-resolution timestamp, so repeated exports do not
                // overwrite each other; the directory is created first if needed.
                string fileName = Path.Combine(GetParam(SettingConst.GUI_Universal_AutoCSVExportDir, _DefaultAutoExportCSVDir),
                    ResourcesHelper.GetResource("Res_PolicyExecutionStatistics") + "_" + DateTime.Now.ToString("yyyy-MM-dd HHmmss") + ".csv");
                WHelper.EnsureDirectory(fileName);

                using (StreamWriter sw = new StreamWriter(fileName, false, System.Text.Encoding.UTF8))
                {
                    var datas = ExportData.GetUniversalStrategyStatisCSVData(allInstanceList);

                    foreach (var data in datas)
                    {
                        sw.Write(data);
                    }

                    sw.WriteLine();
                }

                //执行业绩统计导出
                ExportAchievementsCSV();

                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_GeneralPolicyAutoExportExecutionStatisticsCompleteFilePath", WordsType.Sentence) + fileName);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "auto export universal csv statisdata exception: " + ex.Message);
                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_AutomaticExportOfGeneralStatistics", WordsType.Sentence) + ex.Message);
            }
        }

        /// <summary>
        /// 自动导出业绩统计的CSV。如果父单在显示的策略实例列表里，里面剩余下属的启动实例也导出
        /// </summary>
        private void ExportAchievementsCSV()
        {
            // Unlike the statistics export, this uses the on-screen filtered view. It takes each
            // AlgoInstanceViewModel row and then that row's copy children that are also algo
            // instances, and writes a file only when the view has rows.
            List<StrategyInstanceViewModel> performanceInstanceList = new List<StrategyInstanceViewModel>();
            var instances = InstanceView.Cast<StrategyInstanceViewModel>().ToList();

            if (instances != null && instances.Count > 0)
            {
                foreach (var instance in instances)
                {
                    if (instance is AlgoInstanceViewModel)
                    {
                        performanceInstanceList.Add(instance);
                        //遍历父单的下属实例
                        IList<StrategyInstanceViewModel> copyChildInstanceList = CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(instance.InstanceID);
                        if (copyChildInstanceList != null && copyChildInstanceList.Count > 0)
                        {
                            foreach (var childInstance in copyChildInstanceList)
                            {
                                if (childInstance is AlgoInstanceViewModel)
                                {
                                    performanceInstanceList.Add(childInstance);
                                }
                            }
                        }
                    }
                }

                string fileName = Path.Combine(GetParam(SettingConst.GUI_Universal_AutoCSVExportDir, _DefaultAutoExportCSVDir),
                  ResourcesHelper.GetResource("Res_Performance") + "_" + DateTime.Now.ToString("yyyy-MM-dd HHmmss") + ".csv");
                WHelper.EnsureDirectory(fileName);

                using (StreamWriter sw = new StreamWriter(fileName, false, System.Text.Encoding.UTF8))
                {
                    var datas = ExportData.GetUniversalStrategyPerformanceCSVData(performanceInstanceList);

                    foreach (var data in datas)
                    {
                        sw.Write(data);
                    }

                    sw.WriteLine();
                }
            }
        }

        private DispatcherTimer _AutoExportCSVTimer;
        /// <summary>
        /// Arms a single-shot timer for the next occurrence of the given time of day. For example,
        /// with the time 16:30 and the clock at 17:00 the difference is −30 minutes, so one day is
        /// added and the timer waits 23.5 hours.
        /// </summary>
        private void EnableAutoExportCSV(bool bEnable, DateTime time)
        {
            var datetimeNow = DateTime.Now;
            double milliseconds = (time - datetimeNow).TotalMilliseconds;
            if (milliseconds < 0)
            {
                milliseconds = (time.AddDays(1) - datetimeNow).TotalMilliseconds;
            }

            // An exact zero delay also counts as disabled, just like an explicit false.
            bEnable = bEnable && milliseconds > 0;

            if (_AutoExportCSVTimer == null)
            {
                if (bEnable)
                {
                    _AutoExportCSVTimer = new DispatcherTimer();
                    _AutoExportCSVTimer.Interval = TimeSpan.FromMilliseconds(milliseconds);

                    // Each tick exports once and then disables the timer; a new export only
                    // happens after this method is called again.
                    _AutoExportCSVTimer.Tick += (sender, arg) =>
                    {
                        ExportCSV();
                        _AutoExportCSVTimer.IsEnabled = false;
                    };

                    _AutoExportCSVTimer.Start();
                }
            }
            else
            {
                // An existing timer gets the new delay only when enabling; disabling just stops it
                // and keeps the old interval.
                if (bEnable)
                {
                    _AutoExportCSVTimer.Interval = TimeSpan.FromMilliseconds(milliseconds);
                }
                _AutoExportCSVTimer.IsEnabled = bEnable;
            }
        }
        #endregion


        /// <summary>
        /// Tells the base floatable layout that this view has two layout regions.
        /// </summary>
        public override int LayoutRegionCount { get { return 2; } }
        #region 以下为属性

        /// <summary>
        /// The candidate strategy types. The constructor sorts each one into the accepted list and
        /// the shown list by its privileges.
        /// </summary>
        List<StrategyType> AllTypeList { get; set; } = new List<StrategyType> {
            StrategyType.Alog,
            StrategyType.SingleOrder,
            StrategyType.Buy_ScanOrder,
             StrategyType.Sell_ScanOrder
        };

        /// <summary>
        /// Types that are both visible and enabled for the user. InstanceFilter and the CSV export
        /// drop instances of any other type.
        /// </summary>
        public List<StrategyType> StrategyTypeAcceptList { get; private set; } = new List<StrategyType>();

        /// <summary>
        /// Types offered in the UI. It holds every candidate unless the hide-unauthorised setting
        /// was saved, in which case only visible types are added.
        /// </summary>
        public ObservableCollection<StrategyType> ShowingStrategyTypeList { get; private set; } = new ObservableCollection<StrategyType>();

        public UniversalInstructionScanViewModel ScanViewModel { get; set; }

        private bool NeedScan { get; set; } = true;

        /// <summary>
        /// T0策略类型
        /// </summary>
        List<StrategyType> T0List { get; set; } = new List<StrategyType> {

            StrategyType.HXT0,
            StrategyType.KFT0,
            StrategyType.QNDT0,
            StrategyType.HXSTableT0,
            StrategyType.KFPlusT0,
            StrategyType.XHT0,
            StrategyType.JGT0,
            StrategyType.KFGYT0,
             StrategyType.KFGYPlusT0,
              StrategyType.SYWT0,

        };

        WCATSWPF.Common.Converter.StrategyMessageToIndicatorConverter _MsgConv = new WCATSWPF.Common.Converter.StrategyMessageToIndicatorConverter();

        /// <summary>
        /// Channels whose instances are shown: this view's own channel, plus the auto-scan channel
        /// when scanning is on.
        /// </summary>
        private ISet<string> SourceChannelSet { get; set; }

        public string SourceChannel { get; private set; }

        /// <summary>
        /// Holds instances that are Ready and have a message; its count feeds FailedInstanceCount.
        /// </summary>
        private ListCollectionViewEx FailedInstanceView { get; set; }

        private int _FailedInstanceCount = 0;
        public int FailedInstanceCount
        {
            get
            {
                return _FailedInstanceCount;
            }
            set
            {
                this.UpdateProperty(ref _FailedInstanceCount, value, "FailedInstanceCount");
            }
        }
        #endregion
        #region グループ 显示列的选择

        private bool _IsAccountGroup = false;
        public bool IsAccountGroup
        {
            get
            {
                return _IsAccountGroup;
            }
            set
            {
                // Account grouping and basket (SourceGroup) grouping exclude each other. Turning
                // one on clears the other's field directly, saves it, and raises its change
                // notification, without running the other setter.
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");

                    if (_IsAccountGroup)
                    {
                        _IsPortfolioGroup = false;
                        WHelper.ModifyConfiguration(SettingConst.GUI_Universal_SourceGroupGroup_Check, _IsPortfolioGroup ? "1" : "0");
                        OnPropertyChanged("IsPortfolioGroup");
                    }

                    // Grouping is rebuilt 50 ms later on the dispatcher; the setting is saved
                    // right away.
                    Task.Delay(50).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });

                    WHelper.ModifyConfiguration(SettingConst.GUI_Universal_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        private bool _IsPortfolioGroup = false;
        public bool IsPortfolioGroup
        {
            get
            {
                return _IsPortfolioGroup;
            }
            set
            {
                if (_IsPortfolioGroup != value)
                {
                    _IsPortfolioGroup = value;
                    OnPropertyChanged("IsPortfolioGroup");

                    if (_IsPortfolioGroup)
                    {
                        _IsAccountGroup = false;
                        WHelper.ModifyConfiguration(SettingConst.GUI_Universal_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                        OnPropertyChanged("IsAccountGroup");
                    }

                    Task.Delay(50).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });

                    WHelper.ModifyConfiguration(SettingConst.GUI_Universal_SourceGroupGroup_Check, _IsPortfolioGroup ? "1" : "0");
                }
            }
        }

        private bool _IsFoldingBasket = false;
        public bool IsFoldingBasket
        {
            get { return _IsFoldingBasket; }
            set
            {
                if (_IsFoldingBasket != value)
                {
                    _IsFoldingBasket = value;
                    OnPropertyChanged("IsFoldingBasket");

                    // Folding baskets collapses the expanders; unfolding expands them again.
                    FilterExpander = !IsFoldingBasket;

                    WHelper.ModifyConfiguration(SettingConst.GUI_Universal_FoldingBasket_Check, _IsFoldingBasket ? "1" : "0");

                    // Unlike the other options, this one rebuilds the grouping synchronously, on
                    // the calling thread.
                    RefreshGroup();
                }
            }
        }

        private bool _IsHideStopAndNoneFill = false;
        public bool IsHideStopAndNoneFill
        {
            get { return _IsHideStopAndNoneFill; }
            set
            {
                if (_IsHideStopAndNoneFill != value)
                {
                    _IsHideStopAndNoneFill = value;
                    OnPropertyChanged("IsHideStopAndNoneFill");

                    // The 50 ms delay is followed by RefreshInstanceView, which queues the refresh
                    // on the dispatcher itself.
                    Task.Delay(50).ContinueWith((x) =>
                    {
                        RefreshInstanceView();
                    });

                    WHelper.ModifyConfiguration(SettingConst.GUI_Universal_HideNoneFill_Check, _IsHideStopAndNoneFill ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Replaces the view's grouping with a single property grouping, or removes grouping when
        /// the name is empty. The work happens under the view's lock and inside DeferRefresh, so
        /// the view regroups once when the block ends.
        /// </summary>
        protected void SetGroupDescrition(string propertyName, IValueConverter converter = null)
        {
            if (InstanceView == null)
            {
                return;
            }
            lock (InstanceView.SyncObject)
            {
                var dc = InstanceView;
                using (dc.DeferRefresh())
                {
                    // 修正 因绑定的协议类，其LiveShaping会被反射为 true，而导致出现第一次设置分组 GroupDescriptions 会恒等于0的BUG
                    // 可以打印 InstanceView.LiveGroupingProperties 进行查看值
                    InstanceView.IsLiveGrouping = true;
                    dc.GroupDescriptions.Clear();
                    // The live grouping properties are reset along with the group descriptions, so
                    // that live regrouping follows only the property now in use.
                    InstanceView.LiveGroupingProperties.Clear();

                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        InstanceView.LiveGroupingProperties.Add(propertyName);

                        PropertyGroupDescription pg;
                        if (converter != null)
                        {
                            pg = new PropertyGroupDescription(propertyName, converter);
                        }
                        else
                        {
                            pg = new PropertyGroupDescription(propertyName);
                        }

                        dc.GroupDescriptions.Add(pg);
                    }

                }
            }
        }

        /// <summary>
        /// Account grouping groups by "Account", basket grouping by "SourceGroup", and neither
        /// clears the grouping. Subclasses can override this.
        /// </summary>
        protected virtual void RefreshGroup()
        {
            if (IsAccountGroup)
            {
                SetGroupDescrition("Account");
            }
            else if (IsPortfolioGroup)
            {
                SetGroupDescrition("SourceGroup");
            }
            else
            {
                SetGroupDescrition(string.Empty);
            }
        }
        #endregion
        /// <summary>
        /// Setting keys that subclasses can override, so that different panels keep separate
        /// help-prompt and hide-type flags.
        /// </summary>
        protected virtual string HelpPromptKey
        {
            get
            {
                return SettingConst.Strategy_HelpPrompt;
            }
        }

        protected virtual string HideStrategyTypeKey
        {
            get
            {
                return SettingConst.GUI_Universal_HideStrategyType_Check;
            }
        }

        private void SaveHelpPrompt()
        {
            List<CATSBizManager_CSharp.SystemParamValueField> fields = new List<CATSBizManager_CSharp.SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(fields, HelpPromptKey, "0");
            WHelper.SaveSystemParamValueField(fields);
        }

        private void SaveHideStrategyType()
        {
            List<CATSBizManager_CSharp.SystemParamValueField> fields = new List<CATSBizManager_CSharp.SystemParamValueField>();
            WHelper.AddToSaveSystemParamValueField(fields, HideStrategyTypeKey, "1");
            WHelper.SaveSystemParamValueField(fields);
        }

        /// <summary>
        /// Reads a system-wide parameter from GlobalHelper and returns the default when the key is
        /// absent.
        /// </summary>
        private static string GetParam(string key, string defaultValue = "")
        {
            var globalParam = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!globalParam.ContainsKey(key))
                return defaultValue;

            return globalParam[key];
        }

        /// <summary>
        /// The predicate behind InstanceView. An instance must be of an accepted type and on a
        /// valid account, and must then pass each active filter in turn: status, message level,
        /// side, symbol text, and the hide-stopped-unfilled option.
        /// </summary>
        protected virtual bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!StrategyTypeAcceptList.Contains(instance.StrategyType))
                return false;

            //Actived用于隐藏 IP址被拒或User/Pass被拒以及其他情况
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                if (WrapStatusFilter != null)
                {
                    // The status, message and hide checks cast to IUniversalInstance, so accepted
                    // instances have to implement it whenever those filters are active.
                    if (!WrapStatusFilter.Contains(((IUniversalInstance)instance).MergeWrapStatus))
                    {
                        return false;
                    }
                }

                if (MessageLevelFilter != null)
                {
                    // The message is turned into a MessageLevel by the same converter the
                    // indicator uses, so filtering matches what the row shows.
                    if (!MessageLevelFilter.Contains((MessageLevel)(_MsgConv.Convert(((IUniversalInstance)instance).MergeMessage, null, null, null))))
                    {
                        return false;
                    }
                }

                if (TradeSideFilter != null)
                {
                    if (!TradeSideFilter.Contains(WHelper.IsBuyTradeSide(instance.TradeSide) ? _BuyTradeSideText : _SellTradeSideText))
                    {
                        return false;
                    }
                }

                if (!string.IsNullOrWhiteSpace(FilterString))
                {
                    // Symbol matching is a case-insensitive substring test: "60" matches any full
                    // symbol that contains "60".
                    if (!(instance.SymbolFull.ToLower().Contains(FilterString.ToLower())))
                    {
                        return false;
                    }
                }

                if (IsHideStopAndNoneFill)
                {
                    // Status code 3 is the stop-remaining code from the status filter. Such
                    // instances are hidden only when nothing has filled.
                    if (((IUniversalInstance)instance).MergeWrapStatus == 3 && ((IUniversalInstance)instance).MergeFilledQty == 0)
                    {
                        return false;
                    }
                }

                // The instance must come from one of this view's channels. Child instances (those
                // with a parent ID) are shown only while they are Ready and carry a message, the
                // same test FailedInstanceView uses.
                return (SourceChannelSet == null || SourceChannelSet.Contains(instance.SourceChannel))
                    && (string.IsNullOrEmpty(instance.ParentInstanceID) || (instance.Status == StrategyStatus.Ready && !string.IsNullOrEmpty(instance.Message)));
            }

            return false;
        }
        #region UI导致的刷新
        /// <summary>
        /// Any account change can change IsAccountValide for existing rows, so the whole view is
        /// filtered again.
        /// </summary>
        private void AccountChangeHandler(object sender, EventArgs e)
        {
            RefreshInstanceView();
        }

        /// <summary>
        /// Can be called from any thread: the refresh is always queued onto the UI dispatcher and
        /// taken under the view's lock.
        /// </summary>
        public void RefreshInstanceView()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (InstanceView != null)
                {
                    lock (InstanceView.SyncObject)
                    {
                        InstanceView.Refresh();
                    }
                }
            }));
        }

        /// <summary>
        /// Throttles refreshes after changes to the full collection. Each change stamps the time,
        /// and a 10-second timer is started only if it is not already running; the tick refreshes
        /// once 10 seconds have passed with no change. For example, changes at 0 s and 4 s give a
        /// tick at 10 s (only 6 s quiet, so it keeps running) and a refresh at 20 s.
        /// </summary>
        private void OnFullInstanceCollectionChanged()
        {
            _LastFullInstanceChangedTime = DateTime.Now;

            if (!_FullInstanceRefreshTimer.IsEnabled)
            {
                _FullInstanceRefreshTimer.Interval = TimeSpan.FromSeconds(FULL_INSTANCE_REFRESH_INTERVAL_SECONDS);
                _FullInstanceRefreshTimer.Start();
            }
        }

        #endregion

        /// <summary>
        /// Sets up state in a fixed order: saved flags and type lists first, then the filtered and
        /// failed views, the account handlers, the selection manager, the instance subscriptions,
        /// the auto-export timer and the throttle timer.
        /// </summary>
        public UniversalStrategyViewModel(string sourceChannel, bool isScanVisible = true, bool isScanEnable = true)
        {
            this.SourceChannel = sourceChannel;
            this.NeedScan = isScanVisible;

            // A missing help setting counts as "1", so help is shown, with the reminder, until it
            // is closed once.
            _IsNeedPromptUserAbountHelpInfo = GetParam(HelpPromptKey, "1") == "1" ? true : false;
            IsShowHelpInfo = _IsNeedPromptUserAbountHelpInfo;

            bool hide = GetParam(HideStrategyTypeKey, "0") == "1" ? true : false;

            // A type can be shown without being accepted (visible but not enabled); instances of
            // such types are still left out by InstanceFilter.
            foreach (var item in AllTypeList)
            {
                var privileges = new StrategyPrivileges(item);
                if (privileges.IsVisible && privileges.IsEnable)
                {
                    StrategyTypeAcceptList.Add(item);
                }

                if (!hide || privileges.IsVisible)
                {
                    ShowingStrategyTypeList.Add(item);
                }
            }

            SourceChannelSet = new HashSet<string>();
            SourceChannelSet.Add(this.SourceChannel);

            if (NeedScan)
            {
                ScanViewModel = new UniversalInstructionScanViewModel(isScanEnable);
                SourceChannelSet.Add(UniversalUtils._AutoScanSourceChannel);
            }

            InstanceView = StrategyViewModelFactory.GetInstance().CreateFullInstancesView();

            if (InstanceView != null)
            {
                // Live filtering re-evaluates rows when their merged status or message changes.
                // Changes to other properties need an explicit Refresh.
                InstanceView.IsLiveFiltering = true;
                InstanceView.LiveFilteringProperties.Add("MergeWrapStatus");
                InstanceView.LiveFilteringProperties.Add("MergeMessage");

                InstanceView.Filter = item =>
                {
                    StrategyInstanceViewModel ins = item as StrategyInstanceViewModel;
                    return ins != null && InstanceFilter(ins);
                };
            }

            FailedInstanceView = StrategyViewModelFactory.GetInstance().CreateFullInstancesView();
            if (FailedInstanceView != null)
            {
                FailedInstanceView.IsLiveFiltering = true;
                FailedInstanceView.LiveFilteringProperties.Add("Status");
                FailedInstanceView.LiveFilteringProperties.Add("Message");
                FailedInstanceView.Filter = item =>
                {
                    StrategyInstanceViewModel ins = item as StrategyInstanceViewModel;
                    return ins != null && (ins.Status == StrategyStatus.Ready && !string.IsNullOrEmpty(ins.Message));
                };

                ((System.Collections.Specialized.INotifyCollectionChanged)FailedInstanceView).CollectionChanged += (sender, arg) =>
                {
                    // Recounts on every collection change of the failed view, so the count follows
                    // its live Status and Message filtering.
                    FailedInstanceCount = FailedInstanceView.Cast<StrategyInstanceViewModel>().Count();
                };
            }

            _AccountChangeHandler = new EventHandler(AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountVerified.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountAdded.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountRemoved.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountAuthorized.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountUnAuthorized.RegisterHandler(_AccountChangeHandler);
            GlobalHelper.GetInstance().WeakAccountUnlogined.RegisterHandler(_AccountChangeHandler);

            // The selection manager locks on the same SyncObject as every other enumeration of
            // InstanceView.
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            SelectionManager.PropertyChanged += (sender, e) =>
            {
                if (!(sender is StrategyInstanceSelectionManager))
                {
                    return;
                }

                try
                {
                    if (e.PropertyName == "IsEditingIteration")
                    {
                        OnExtended();
                    }
                }
                catch (Exception)
                {

                }
            };

            // Subscribes to instance data for the accepted types and for every T0 type. T0
            // instances are not in the accepted list, so InstanceFilter keeps them out of this
            // view.
            StrategyTypeAcceptList.ForEach(x =>
            {
                StrategyViewModelFactory.GetInstance().SubInstance(x);
            });

            T0List.ForEach(x =>
            {
                StrategyViewModelFactory.GetInstance().SubInstance(x);
            });

            // The one-time multi-select hint is pending unless its flag was saved as "1".
            if (WHelper.GetConfigByKey(SettingConst.GUI_Universal_MultiSelect_Prompted) == "1")
            {
                NeedPromptMulitSelectOperation = false;
            }
            else
            {
                NeedPromptMulitSelectOperation = true;
            }

            // Arms the daily auto-export from the saved settings; it is disabled unless the saved
            // flag is exactly "1".
            var autoEnable = GetParam(SettingConst.GUI_Universal_AutoCSVExportEnable, "");
            var time = GetParam(SettingConst.GUI_Universal_AutoCSVExportTime, "");
            EnableAutoExportCSV(autoEnable == "1", time.ToDateTime("HHmmss", DateTime.ParseExact(_DefaultAutoExportCSVTime, "HHmmss", System.Globalization.CultureInfo.InvariantCulture)));

            StrategyViewModelFactory fact = StrategyViewModelFactory.GetInstance();
            // Collection changes lead to refreshes through OnFullInstanceCollectionChanged and the
            // timer below, which is created here with its interval set only when it is started.
            fact.FullCollectionChangedAction += this.OnFullInstanceCollectionChanged;
            _FullInstanceRefreshTimer = new DispatcherTimer();
            _FullInstanceRefreshTimer.Tick += (sender, args) =>
            {
                if ((DateTime.Now - _LastFullInstanceChangedTime).TotalSeconds >= FULL_INSTANCE_REFRESH_INTERVAL_SECONDS)
                {
                    _FullInstanceRefreshTimer.Stop();
                    RefreshInstanceView();
                }
            };
        }

        public virtual void AddedToFrame()
        {
        }

        /// <summary>
        /// On removal from a frame the scan parameters are saved, and a scan that is still running
        /// is stopped through its own command, with a notice to the user.
        /// </summary>
        public virtual void RemovedFromeFrame()
        {
            if (ScanViewModel != null)
            {
                ScanViewModel.Param.SaveUIParam(true);

                if (ScanViewModel.IsRunning)
                {
                    ScanViewModel.StartStopCommand.Execute(null);
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AutoScanStopped"), ResourcesHelper.GetResource("Res_Remind"));
                }
            }

        }

        /// <summary>
        /// Removal is never vetoed by this view model.
        /// </summary>
        public bool PrevRemoveConfirm()
        {
            return true;
        }

        #region 下單要輸入的參數

        /// <summary>
        /// Shows the manual instruction input box; each change is saved.
        /// </summary>
        protected bool _IsShowInstructions = false;
        public bool IsShowInstructions
        {
            get
            {
                return _IsShowInstructions;
            }
            set
            {
                if (_IsShowInstructions != value)
                {
                    _IsShowInstructions = value;
                    OnPropertyChanged("IsShowInstructions");

                    WHelper.ModifyConfiguration(SettingConst.GUI_Universal_ShowInstructionInputBox, _IsShowInstructions ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// When false, LoadInstructionsCommand adds the strategies at once through ShowDialog's
        /// addNow path instead of opening the import window.
        /// </summary>
        public bool IsInstructionNeedConfirm
        {
            get
            {
                return _IsInstructionNeedConfirm;
            }
            set
            {
                if (_IsInstructionNeedConfirm != value)
                {
                    _IsInstructionNeedConfirm = value;
                    OnPropertyChanged("IsInstructionNeedConfirm");

                    WHelper.ModifyConfiguration(SettingConst.GUI_Universal_InstructionNeedConfirm, _IsInstructionNeedConfirm ? "1" : "0");
                }
            }
        }

        private bool _IsAutoExecuteInstructions = false;
        public bool IsAutoExecuteInstructions
        {
            get
            {
                return _IsAutoExecuteInstructions;
            }
            set
            {
                if (_IsAutoExecuteInstructions != value)
                {
                    _IsAutoExecuteInstructions = value;
                    OnPropertyChanged("IsAutoExecuteInstructions");
                }
            }
        }
        
        protected string _Instructions;
        public string Instructions
        {
            get { return _Instructions; }
            set
            {
                if (_Instructions != value)
                {
                    _Instructions = value;
                    OnPropertyChanged("Instructions");
                }
            }
        }

        /// <summary>
        /// Resource keys shown as target-type choices. LoadInstructionsCommand maps the amount key
        /// to AlgoCSVImportTargetType.Amt and anything else to Qty.
        /// </summary>
        public List<string> InstructionTargetTypes { get; private set; } = new List<string>() {
                "Res_AccordingToTargetVolume" , "Res_AccordingToTargetAmount"
        };

        private string _SelectedInstructionTargetType = "Res_AccordingToTargetVolume";
        public string SelectedInstructionTargetType
        {
            get { return _SelectedInstructionTargetType; }
            set
            {
                if (_SelectedInstructionTargetType != value)
                {
                    _SelectedInstructionTargetType = value;
                    OnPropertyChanged("SelectedInstructionTargetType");

                    WHelper.ModifyConfiguration(SettingConst.GUI_Universal_InstructionTargetType, _SelectedInstructionTargetType);
                }
            }
        }

        private ICommand _LoadInstructionsCommand;
        public ICommand LoadInstructionsCommand
        {
            get
            {
                if (_LoadInstructionsCommand == null)
                {
                    // Checks the instruction privilege and that the text is not empty, both by
                    // throwing, so each failure reaches the same error message box. A successful
                    // add clears the text box.
                    _LoadInstructionsCommand = new RelayCommand(
                        (param) =>
                        {
                            try
                            {
                                if (!FuncPrivilegeConst.IsEnabled("func_Universal_Instructions"))
                                {
                                    throw new Exception("没有执行手工指令的权限！");
                                }

                                if (string.IsNullOrEmpty(_Instructions))
                                    throw new Exception("指令为空！");

                                if (ShowDialog(SelectedInstructionTargetType == "Res_AccordingToTargetAmount" ? AlgoCSVImportTargetType.Amt : AlgoCSVImportTargetType.Qty, 
                                    _Instructions, new UniversalInstructionTextReader(), !IsInstructionNeedConfirm))
                                {
                                    Instructions = string.Empty;
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.ShowError(ex);
                            }
                        },
                        (param) =>
                        {
                            return true;
                        });
                }
                return _LoadInstructionsCommand;
            }
        }

        private ICommand _SampleCommand;
        public ICommand SampleCommand
        {
            get
            {
                if (_SampleCommand == null)
                {
                    _SampleCommand = new RelayCommand(
                        (param) =>
                        {
                            try
                            {
                                // Replaces the current instruction text with the bundled example
                                // file; a read error is shown as an error message box, and the
                                // text is then left unchanged.
                                string text = WCATSWPF.Common.Helpers.ReadTextEx(StrategyDescDocHelper.ExampleOfPolicyGeneralInstructionFileName);
                                this.Instructions = text;
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.ShowError(ex);
                            }
                        },
                        (param) =>
                        {
                            return true;
                        });
                }
                return _SampleCommand;
            }
        }
        #endregion
    }
}
