/*
 * Drives a strategy category shown as a data grid, with an optional bottom region holding extra
 * tabs for the selected instance. A selection change moves the TabChangedEvent subscription to the
 * new instance and reapplies a shared tab index. That index maps 0, 1 and 2 to the FS, Stat and
 * OrderList tab names in both directions. Showing the bottom region restores its last height, and
 * hiding it collapses the row to zero. Status and message-level checkboxes build filter lists that
 * InstanceFilter combines with an account-validity check. Each checkbox change, or a pause after
 * editing FilterString, refreshes InstanceView under its SyncObject.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using System.Collections.Generic;

using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Common.Converter;
using WCATSWPF.ViewModel.Strategy.Algo;
using System.Threading.Tasks;

namespace WCATSWPF.ViewModel.Strategy
{
    public class DataGridStrategyCategoryViewModel : StrategyCategoryViewModel
    {
        // Layout properties

        /// <summary>
        /// Whether the category's instances may be subscribed as a batch, and the reason shown when
        /// not; a category that supports it overrides both.
        /// </summary>
        public virtual bool IsSupportBathInstanceSubscribe { get { return false; } }

        public virtual string UnSupportTradeReason { get { return string.Empty; } }

        #region CurrentSelectedInstance

        private StrategyInstanceViewModel _CurrentSelectedInstance;

        /// <summary>
        /// 在DataGrid里最近被选择的策略实例，首先，它是SelectedItem，其次，它是ItemSource里的成员，因此可
        /// 以上DataGrid里取得这个成员的索引，进而可以根据“策略种类/当前选择或激活产、品实例”的二级策略实例选择索引对象
        /// 来设定二级渲染区的显示属性。
        /// </summary>
        public StrategyInstanceViewModel CurrentSelectedInstance
        {
            get => _CurrentSelectedInstance;
            // The previous instance is unhooked before the new value is stored, so tab clicks in
            // an instance that is no longer selected cannot move the shared index. The new
            // instance is hooked only while the bottom region is showing, and the current index is
            // then applied to it.
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    // 假如策略有附加页，那么当切换选择时需要回收绑定到上一策略的Tab事件（同样上一策略的附加页回收也放到那DataGrid中做）
                    if (_CurrentSelectedInstance is IStrategyInstanceWithExtra prevInst)
                    {
                        if (prevInst.InstanceExtraViewModel != null)
                        {
                            prevInst.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged(nameof(CurrentSelectedInstance));

                    // 如果当前显示下部分，那么还需要执行以下，就不需要等待Visible绑定的时候执行了
                    // 如果当前不显示下部分，那么只执行上部分，在下部客户端的View里面没有转到可见时设置lastIndex，等下面绑定的时候转到可见后读取这个值
                    if (value != null && IsShowingInstanceExtraView && value is IStrategyInstanceWithExtra inst)
                    {
                        // IsShowingStat is set before InstanceExtraViewModel is read, so whatever
                        // that setter does is in place before the handler is attached.
                        inst.IsShowingStat = true;

                        // 假如是切换Instance选择状态，那么就需要进行Event绑定
                        if (inst.InstanceExtraViewModel != null)
                        {
                            inst.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }

                    }

                    // 这个语句并不需要在Layout显示的时候执行，在Layout显示的时候会去读LastIndex，那样更快响应
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        #endregion

        #region Layout logic

        private bool _IsShowingInstanceExtraView;

        /// <summary>
        /// 渲染时需要作为条件的辅助属性，当这个属性为True的时候需要渲染并且做对应的内存分配
        /// </summary>
        public bool IsShowingInstanceExtraView
        {
            get => _IsShowingInstanceExtraView;
            // Turning on marks the current instance as showing stats. It attaches the tab handler
            // only when the extra view model was null before that and exists after it, applies the
            // tab index and shows the bottom row. Turning off only hides the row, leaving
            // IsShowingStat and any attached handler as they are.
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged(nameof(IsShowingInstanceExtraView));

                    // 实现Layout可见时的逻辑
                    if (_IsShowingInstanceExtraView)
                    {
                        if (CurrentSelectedInstance != null)
                        {
                            if (CurrentSelectedInstance is IStrategyInstanceWithExtra inst)
                            {
                                bool firstTime = inst.InstanceExtraViewModel == null;
                                inst.IsShowingStat = true;

                                // 如果这个策略第一次显示附加页签
                                if (firstTime)
                                {
                                    if (inst.InstanceExtraViewModel != null)
                                    {
                                        inst.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                                    }
                                }
                            }
                        }
                        // Runs before the row is shown, so the tab is already selected when the
                        // height is restored.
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
        /// 当附加窗口被END用户主动触发了Tab切换的话，需要在这个事件里向外反射Tab切换请求
        /// 就是需要把滑出滑入等动画给执行掉
        /// </summary>
        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            // Turns a user tab change back into InstanceExtraViewTabIndex: FS gives 0, Stat 1 and
            // OrderList 2. Any other tab name or sender type leaves the index unchanged. The index
            // setter then writes the same name back, so clicking Stat sets the index to 1 and
            // reselects Stat. When the index already matches, the setter does nothing.
            AlgoInstanceExtraViewModel instv = sender as AlgoInstanceExtraViewModel;
            if (instv != null)
            {
                if (instv.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = 0;
                }
                else if (instv.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = 1;
                }
                else if (instv.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = 2;
                }
            }
            return;
        }
        public override int LayoutRegionCount { get { return 2; } }

        /// <summary>
        /// 要改动Index的时候就Call这个方法
        /// 
        /// 这个方法会检查是否策略具备指定的附加页签，具备的话就显示该页签
        /// 如果不具备的话，就展示列表里为0序号的那个页签
        /// 如果连0位置都没有东西，那么策略附加的页签列表应该为空，界面甚至都不应该显示
        /// </summary>
        private void SetInstanceExtraViewTabIndex()
        {
            // Applies only when the bottom region is showing and the selected instance has extra
            // tabs with IsShowingStat set. An index other than 0, 1 or 2 leaves t empty, so unless
            // TabNameList holds an empty name the first tab is chosen. The fallback never changes
            // _InstanceExtraViewTabIndex. If index 2 is requested and the instance has no
            // OrderList tab, it shows its first tab, but a later instance that has one still opens
            // on OrderList.
            if (IsShowingInstanceExtraView == true)
            {
                if (CurrentSelectedInstance is IStrategyInstanceWithExtra inst)
                {
                    if (inst.IsShowingStat == true)
                    {
                        if (inst.InstanceExtraViewModel != null)
                        {
                            // 把预期下标的名字取出来（这样的设计能兼容附加页签列表顺序改变的情况，不会存在选择错位的问题）
                            string t = string.Empty;
                            if (_InstanceExtraViewTabIndex == 0)
                            {
                                t = AlgoInstanceExtraViewModel._TabName_FS;
                            }
                            else if (_InstanceExtraViewTabIndex == 1)
                            {
                                t = AlgoInstanceExtraViewModel._TabName_Stat;
                            }
                            else if (_InstanceExtraViewTabIndex == 2)
                            {
                                t = AlgoInstanceExtraViewModel._TabName_OrderList;
                            }

                            if (inst.InstanceExtraViewModel.TabNameList.Contains(t))
                            {
                                inst.InstanceExtraViewModel.SelectedTabName = t;
                            }
                            else
                            {
                                if (inst.InstanceExtraViewModel.TabNameList.Length != 0)
                                {
                                    inst.InstanceExtraViewModel.SelectedTabName = inst.InstanceExtraViewModel.TabNameList[0];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared across instances, so the tab chosen last carries over to the next selected
        /// instance.
        /// </summary>
        private int _InstanceExtraViewTabIndex;

        /// <summary>
        /// 限制有多少个Tab可以选择的0-n的下标
        /// </summary>
        public int InstanceExtraViewTabIndex
        {
            get => _InstanceExtraViewTabIndex;
            set
            {
                // Only a changed value reapplies the tab. Reapplying the same index to a newly
                // selected instance is left to the CurrentSelectedInstance setter.
                if (_InstanceExtraViewTabIndex != value)
                {
                    _InstanceExtraViewTabIndex = value;
                    OnPropertyChanged(nameof(InstanceExtraViewTabIndex));

                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        private ICommand _ShowInstanceExtraViewCommand;
        /// <summary>
        /// 按下附加页按钮，显示附加页后的实现
        /// </summary>
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    _ShowInstanceExtraViewCommand = new RelayCommand(param =>
                                                         {
                                                             // Showing comes first and the index is set second.
                                                             // If the index was 1, the region first selects Stat
                                                             // and then switches to FS when the index becomes 0.
                                                             // If it was already 0, the second line does nothing
                                                             // because the first already selected FS.
                                                             IsShowingInstanceExtraView = true;
                                                             InstanceExtraViewTabIndex = 0;
                                                         });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        private ICommand _CloseInstanceExtraViewCommand;
        /// <summary>
        /// 按下附加页用来关闭的图标按钮后的实现
        /// </summary>
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        // Only hides the region; the tab index, IsShowingStat and the handler
                        // subscriptions stay unchanged.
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
                    _LeftDoubleClickCommand = new RelayCommand(param =>
                                                              {
                                                                  // A double-click opens the region on index 1, which
                                                                  // is the Stat tab, or the instance's first tab when
                                                                  // it has no Stat tab.
                                                                  IsShowingInstanceExtraView = true;
                                                                  InstanceExtraViewTabIndex = 1;
                                                              });
                }
                return _LeftDoubleClickCommand;
            }
        }

        #endregion

        #region Layout bottom region

        /// <summary>
        /// Height restored when the bottom region is shown. It starts at 490 pixels and is updated
        /// by the height setter while the region is visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490);
        private bool _Layout_IsBottomSideVisible;
        public bool Layout_IsBottomSideVisible
        {
            get => _Layout_IsBottomSideVisible;
            set
            {
                // The flag is stored before the height changes. When hiding, the zero height is
                // therefore written while the region already counts as hidden, and it does not
                // overwrite the saved height.
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged(nameof(Layout_IsBottomSideVisible));
                    if (value)
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }

        private GridLength _Layout_BottomRowHeight = new GridLength(0);
        public GridLength Layout_BottomRowHeight
        {
            get => _Layout_BottomRowHeight;
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged(nameof(Layout_BottomRowHeight));
                    // While visible, every new height is kept for the next showing. Dragging the
                    // row to 300 saves 300, hiding sets 0 without saving, and showing again
                    // restores 300.
                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsAuto && value.Value != 1)
                        {
                            // 调整之后可能出现Auto为true且值不为1的grid长度，这种情况下按像素值保存
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            // Non-Auto lengths, and Auto with value 1, are saved unchanged, so
                            // star and pixel sizes keep their unit.
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        #endregion

        #region 过滤

        #region 来自主监控界面输入的过滤

        #region 监控项目状态

        /// <summary>
        /// Resource keys that label the status checkboxes. They are matched against FilterProperty
        /// to map each checked item to a StrategyStatus.
        /// </summary>
        private static string _WrapStatusReadyText => "Res_BeReady";
        private static string _WrapStatusExecutingText => "Res_InOperation";
        private static string _WrapStatusStoppedText => "Res_Stopped";
        /// <summary>
        /// Created on first read with all three items unchecked, so no status filtering applies
        /// until one is checked.
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _WrapStatusReadyText),
                        new AlgoFilterItem(false, _WrapStatusExecutingText),
                        new AlgoFilterItem(false, _WrapStatusStoppedText)
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        private bool _HasSetWrapStatusFilter;
        public bool HasSetWrapStatusFilter
        {
            get => _HasSetWrapStatusFilter;
            set
            {
                if (_HasSetWrapStatusFilter != value)
                {
                    _HasSetWrapStatusFilter = value;
                    OnPropertyChanged(nameof(HasSetWrapStatusFilter));
                }
            }
        }
        /// <summary>
        /// Null means no status filter; the update command never stores an empty list.
        /// </summary>
        protected List<StrategyStatus> WrapStatusFilter { get; set; }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Rebuilds the status list from the checked items. With Ready and Stopped
                    // checked, the list is Ready and Stopped, and executing instances are hidden.
                    // With nothing checked the list becomes null, so all statuses pass. The
                    // refresh is queued on the UI dispatcher after a 50 ms delay instead of
                    // running inside the command.
                    _WrapStatusFilterSourceUpdatedCommand
                        = new RelayCommand(o =>
                        {
                            // On FilterStatusItems 'IsChecked' changed, need update view sorce
                            List<StrategyStatus> newFilter = new List<StrategyStatus>();
                            foreach (var item in WrapStatusFilterItems)
                            {
                                if ((string)item.FilterProperty == _WrapStatusReadyText)
                                {
                                    if (item.IsChecked) newFilter.Add(StrategyStatus.Ready);
                                }
                                else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                                {
                                    if (item.IsChecked) newFilter.Add(StrategyStatus.Executing);
                                }
                                else if ((string)item.FilterProperty == _WrapStatusStoppedText)
                                {
                                    if (item.IsChecked) newFilter.Add(StrategyStatus.Stopped);
                                }
                            }
                            if (newFilter.Count == 0) WrapStatusFilter = null; else WrapStatusFilter = newFilter;
                            HasSetWrapStatusFilter = WrapStatusFilter != null;

                            Task.Delay(50).ContinueWith(x =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateFilter();
                                }));
                            });
                        });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }
        #endregion

        /// <summary>
        /// Resource keys for the message-level checkboxes, matched against FilterProperty the same
        /// way as the status keys.
        /// </summary>
        private static string _MessageNormalText => "Res_GeneralNews";
        private static string _MessageWarnText => "Res_WarningMessage";
        private IList<AlgoFilterItem> _MessageFilterItems;
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _MessageNormalText),
                        new AlgoFilterItem(false, _MessageWarnText)
                    };
                }
                return _MessageFilterItems;
            }
        }

        private bool _HasSetMessageFilter;
        public bool HasSetMessageFilter
        {
            get => _HasSetMessageFilter;
            set
            {
                if (_HasSetMessageFilter != value)
                {
                    _HasSetMessageFilter = value;
                    OnPropertyChanged(nameof(HasSetMessageFilter));
                }
            }
        }
        /// <summary>
        /// Null means no message-level filter; as with status, an empty selection is stored as
        /// null.
        /// </summary>
        protected List<MessageLevel> MessageLevelFilter { get; set; }

        private ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Same flow as the status command: checked items map to Normal or Warn, none
                    // checked clears the filter, and the refresh runs on the dispatcher after 50
                    // ms.
                    _MessageLevelFilterSourceUpdatedCommand
                        = new RelayCommand(o =>
                        {
                            // On FilterStatusItems 'IsChecked' changed, need update view sorce
                            List<MessageLevel> newFilter = new List<MessageLevel>();
                            foreach (var item in MessageFilterItems)
                            {
                                if ((string)item.FilterProperty == _MessageNormalText)
                                {
                                    if (item.IsChecked) newFilter.Add(MessageLevel.Normal);
                                }
                                else if ((string)item.FilterProperty == _MessageWarnText)
                                {
                                    if (item.IsChecked) newFilter.Add(MessageLevel.Warn);
                                }
                            }
                            if (newFilter.Count == 0) MessageLevelFilter = null; else MessageLevelFilter = newFilter;
                            HasSetMessageFilter = MessageLevelFilter != null;

                            Task.Delay(50).ContinueWith(x =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateFilter();
                                }));
                            });
                        });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Re-runs InstanceFilter for every item by refreshing the view while holding the
        /// SyncObject that SelectionManager also receives. Does nothing before InstanceView exists.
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

        // 股票代码过滤和Timer处理
        private DateTime _LatestSymbolFilterTime = DateTime.MinValue;
        private object _TimerLock = new object();
        /// <summary>
        /// Single debounce timer, created on the first FilterString edit and afterwards only
        /// enabled or disabled, never recreated.
        /// </summary>
        private DispatcherTimer _SymbolFilterTimer;

        /// <summary>
        /// 股票代码 之 过滤字符
        /// </summary>
        public string FilterString
        {
            get => _FilterString;
            set
            {
                if (_FilterString != value)
                {
                    // Each edit stamps the time and enables the timer, so further typing pushes
                    // the refresh later. SearchStringFilter returns true in this class, so the
                    // string narrows the view only where a subclass uses it.
                    _FilterString = value;
                    OnPropertyChanged(nameof(FilterString));
                    _LatestSymbolFilterTime = DateTime.Now;
                    OperateFilterTimer(true);
                }
            }
        }

        /// <summary>
        /// 操作时间处理定时器的状态
        /// </summary>
        /// <param name="bEnable"></param>
        private void OperateFilterTimer(bool bEnable)
        {
            // A false request with no timer yet does nothing. The lock keeps two callers from each
            // creating a timer.
            lock (_TimerLock)
            {
                if (_SymbolFilterTimer == null)
                {
                    if (bEnable)
                    {
                        // 设置定时器
                        _SymbolFilterTimer = new DispatcherTimer();
                        _SymbolFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _SymbolFilterTimer.Tick += (sender, arg) =>
                        {
                            // Each 20 ms tick reads the Milliseconds part of the time since the
                            // last edit. Once that is 300 or more, a refresh is queued on the
                            // dispatcher and the timer is disabled until the next edit.
                            if ((DateTime.Now - _LatestSymbolFilterTime).Milliseconds >= 300)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        UpdateFilter();
                                    }));
                                OperateFilterTimer(false);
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
        /// An instance passes when its status is in WrapStatusFilter and its message level is in
        /// MessageLevelFilter; each check is skipped while its list is null. The level is what
        /// _MsgConv returns for the chosen message. With only Warn checked, an instance whose
        /// message converts to Normal is hidden.
        /// </summary>
        protected virtual bool UIInstanceFilter(StrategyInstanceViewModel instance)
        {
            // 等级或者关键词过滤
            if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status)) return false;
            if (MessageLevelFilter != null)
            {
                // 这个判断是很有必要的，有可能监控项目存在子策略，而且该子策略不是Parent的"Compare策略"的当前Child策略，
                // 也就是是为了显示"Current CompareInfo"才挂着的子策略，做遍历操作的时候应当以监控项目的当前Child为准
                if (!MessageLevelFilter.Contains((Const.MessageLevel)_MsgConv.Convert(
                    instance.RunningChildInstance != null ? instance.RunningChildInstance.Message : instance.Message, null, null, null)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断策略是否需要显示
        /// </summary>
        /// <returns></returns>
        protected virtual bool SearchStringFilter(StrategyInstanceViewModel instance)
        {
            // Lets every instance through by default; a subclass can override it to apply
            // FilterString or other search text.
            return true;
        }

        #endregion

        #endregion

        #region ICommand

        private ICommand _ImportCSVCommand;

        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    // Passes the command parameter straight to DoImportCSVFile, which does nothing
                    // unless overridden.
                    _ImportCSVCommand = new RelayCommand((o) =>
                                        {
                                            DoImportCSVFile(o);
                                        });
                }
                return _ImportCSVCommand;
            }
        }


        private ICommand _ExportStaticDatasCommand;
        public ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    _ExportStaticDatasCommand = new RelayCommand(param =>
                    {
                        // Runs ExportStaticDatasToCSV, which is empty in this class.
                        ExportStaticDatasToCSV();
                    });
                }
                return _ExportStaticDatasCommand;
            }
        }
        #endregion

        #region Selection Manager

        /// <summary>
        /// Gets the <see cref="StrategyInstanceSelectionManager"/> object which manages the selection model.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        #endregion

        #region ctor

        /// <summary>
        /// One converter instance is reused for every filter call instead of one per instance.
        /// </summary>
        private WCATSWPF.Common.Converter.StrategyMessageToIndicatorConverter _MsgConv = new WCATSWPF.Common.Converter.StrategyMessageToIndicatorConverter();
        /// <summary>
        /// InstanceView must already be set by the base constructor, since it is dereferenced here
        /// without a check.
        /// </summary>
        public DataGridStrategyCategoryViewModel(StrategyType type) : base(type)
        {
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
        }
        protected override void ConfigInstanceView()
        {
            // Live filtering makes the view re-run the filter for an item whose Status or Message
            // changes, without a full Refresh. Checkbox changes still need UpdateFilter, because
            // they change the filter rather than the items.
            InstanceView.IsLiveFiltering = true;
            InstanceView.LiveFilteringProperties.Add("Status");
            InstanceView.LiveFilteringProperties.Add("Message");
            base.ConfigInstanceView();
        }
        #endregion

        /// <summary>
        /// The conditions short-circuit in order. An instance whose account is not valid is hidden
        /// whatever the checkboxes say, and SearchStringFilter runs only after both other checks
        /// pass.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance) 
            => CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType)
            && UIInstanceFilter(instance) 
            && SearchStringFilter(instance);

        /// <summary>
        /// No grouping is applied at this level.
        /// </summary>
        protected override void DoGroup()
        {

        }

        /// <summary>
        /// Import and export hooks with empty bodies, for derived categories to override.
        /// </summary>
        protected virtual void DoImportCSVFile(object param)
        {

        }

        protected virtual void ExportStaticDatasToCSV()
        {

        }
    }
}
