/*
 * Holds the state behind the track-limit strategy screen. It lists only MR-type instances in a
 * shared collection view that sorts, filters and groups live, with optional grouping by account.
 * Checkbox filter items feed commands that rebuild the status and message-level lists. A delayed
 * UI-dispatcher refresh then re-runs InstanceFilter over every instance. The selected instance,
 * the bottom detail panel and a single tab index shared by all instances are kept in step.
 * CurrentSelectedInstance, IsShowingInstanceExtraView and InstanceExtraViewTabIndex all funnel
 * into SetInstanceExtraViewTabIndex, while TabChangedEvent carries tab changes the other way.
 */
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.Algo;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    /// <summary>
    /// 追单下多账户的ViewModel，也保证可以处理有一个账户的情况
    /// </summary>
    public class TrackingLimitMRViewModel : StrategyCategoryViewModel
    {
        public TrackingLimitMRViewModel()
            : base(WCATSWPF.ViewModel.StrategyType.Track_Limit)
        {
            // The selection manager gets the view's own SyncObject, so it and the code below lock
            // the same object when touching the view.
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);

            lock (InstanceView.SyncObject)
            {
                // DeferRefresh batches the setting changes below into one refresh when the block
                // is disposed, instead of one refresh per change.
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
#pragma warning disable CTS1201
                    // With live filtering, a change to Status or MsgLevel on an item re-runs
                    // InstanceFilter for that item without a manual Refresh. The strings must
                    // match the instance property names exactly.
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
#pragma warning restore CTS1201
                }
            }

            // _IsAccountGroup starts false, so this assignment runs the setter. That schedules
            // RefreshGroup, which turns on the account grouping, and writes "1" to the
            // configuration on every construction.
            IsAccountGroup = true;
        }

        TrackingLimitInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// The detail panel follows the selected instance. The old instance's TabChangedEvent is
        /// dropped so a deselected instance can no longer move the shared tab index. The new one is
        /// hooked only while the panel is showing.
        /// </summary>
        public TrackingLimitInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    var oldValue = _CurrentSelectedInstance;
                    if (oldValue != null && oldValue.InstanceExtraViewModel != null)
                    {
                        oldValue.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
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

                    // Pushes the shared tab index into the newly selected instance, so the panel
                    // stays on the same tab when the selection moves.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        #region Filter

        /// <summary>
        /// These resource keys serve both as item text and as the identity the filter command
        /// matches on, so a key must be changed in both places together.
        /// </summary>
        static string _WrapStatusReadyText { get { return "Res_BeReady"; } }
        static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }
        static string _WrapStatusStopText { get { return "Res_Stopped"; } }
        IList<AlgoFilterItem> _WrapStatusFilterItems = null;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    // All items start unchecked, which the filter command treats as no status
                    // filtering.
                    _WrapStatusFilterItems = new List<AlgoFilterItem>() { new AlgoFilterItem(false, _WrapStatusReadyText),
                                                                         new AlgoFilterItem(false, _WrapStatusExecutingText),
                                                                         new AlgoFilterItem(false, _WrapStatusStopText)};
                }
                return _WrapStatusFilterItems;
            }
        }
        /// <summary>
        /// A null list means every status passes. A non-null list lets only the listed statuses
        /// through.
        /// </summary>
        List<StrategyStatus> WrapStatusFilter { get; set; }
        List<string> SymbolFilter { get; set; }//过滤当前交易产品的时候用

        bool _HasSetFutureSymbolFilter = false;
        public bool HasSetFutureSymbolFilter
        {
            get { return _HasSetFutureSymbolFilter; }
            set
            {
                if (_HasSetFutureSymbolFilter != value)
                {
                    _HasSetFutureSymbolFilter = value;
                    OnPropertyChanged("HasSetFutureSymbolFilter");
                }
            }
        }

        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        bool _IsAccountGroup = false;
        /// <summary>
        /// Setting this persists the choice as "1" or "0" and regroups the view, but only when the
        /// value actually changes.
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

                    // The regroup runs after a 50 ms delay through the UI dispatcher. The
                    // continuation may run on a pool thread, while the collection view must be
                    // changed on the UI thread.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });

                    //保存
                    Helper.WHelper.ModifyConfiguration(Const.SettingConst.GUI_GridTrade_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        //分组根据配置选择
        void RefreshGroup()
        {
            // Clearing both collections first means repeated calls replace the grouping instead of
            // stacking a second Account group. When unchecked, the view is left ungrouped.
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        InstanceView.IsLiveGrouping = true;

                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();

                        if (!IsAccountGroup)
                        {
                            //不勾选情况
                        }
                        else
                        {
#pragma warning disable CTS1201
                            // Live grouping on Account moves an instance to another group when its
                            // Account changes, without a refresh.
                            InstanceView.LiveGroupingProperties.Add("Account");
#pragma warning restore CTS1201
                            var groupBy = new System.Windows.Data.PropertyGroupDescription("Account");
                            InstanceView.GroupDescriptions.Add(groupBy);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nulls and instances of other types are ignored. Enumerating the view yields only items
        /// that pass the filter, so a filtered-out instance does not become the current selection,
        /// although the base method is still called with it.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return;

            TrackingLimitInstanceViewModel realInstance = instance as TrackingLimitInstanceViewModel;
            if (realInstance == null)
                return;

            if (InstanceView.Cast<TrackingLimitInstanceViewModel>().Contains(realInstance))
                CurrentSelectedInstance = realInstance;
            base.SwitchToInstance(realInstance);
        }

        /// <summary>
        /// Checks run in order, and the first failing check rejects the instance. For example, with
        /// only Ready checked in the status filter, an Executing instance returns false at the
        /// status check before its message level is looked at.
        /// </summary>
        override protected bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                return false;
            }

            if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status))
                return false;

            if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((TrackingLimitInstanceViewModel)instance).MsgLevel))
                return false;

            // For a TrackingLimitInstanceViewModel the result is decided only by InstanceType
            // being MR, so the base filter is reached only for other instance types.
            if (instance is TrackingLimitInstanceViewModel)
                return (instance as TrackingLimitInstanceViewModel).InstanceType == TrackingLimitInstanceType.MR;
            return base.InstanceFilter(instance);
        }

        bool _HasSetWrapStatusFilter = false;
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

        System.Windows.Input.ICommand _WrapStatusFilterSourceUpdatedCommand;
        public System.Windows.Input.ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // The status list is rebuilt from the checked items each time. With Ready and
                    // Stopped checked the list is [Ready, Stopped], and Executing instances are
                    // hidden. With nothing checked it becomes null, which shows all statuses
                    // rather than none.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand((o) =>
                        {
                            List<WCATSWPF.ViewModel.StrategyStatus> all = new List<WCATSWPF.ViewModel.StrategyStatus>();
                            foreach (AlgoFilterItem item in WrapStatusFilterItems)
                            {
                                if ((string)item.FilterProperty == _WrapStatusReadyText)
                                {
                                    if (item.IsChecked)
                                        all.Add(WCATSWPF.ViewModel.StrategyStatus.Ready);
                                }
                                else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                                {
                                    if (item.IsChecked)
                                        all.Add(WCATSWPF.ViewModel.StrategyStatus.Executing);
                                }
                                else if ((string)item.FilterProperty == _WrapStatusStopText)
                                {
                                    if (item.IsChecked)
                                        all.Add(WCATSWPF.ViewModel.StrategyStatus.Stopped);
                                }
                            }
                            if (all.Count == 0)
                                WrapStatusFilter = null;
                            else
                                WrapStatusFilter = all;
                            // The flag is true exactly when a status filter is active, that is,
                            // when at least one box is checked.
                            HasSetWrapStatusFilter = WrapStatusFilter != null;

                            // The refresh is delayed 50 ms and marshalled to the UI dispatcher, as
                            // in IsAccountGroup.
                            Task.Delay(50).ContinueWith(x =>
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateFilter();
                                }));
                            });
                        });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Refresh re-runs InstanceFilter over every item under the shared lock. Live filtering
        /// only reacts to item property changes, so a change to the filter lists themselves needs
        /// this explicit call.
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

        static string _MessageNormalText { get { return "Res_GeneralNews"; } }
        static string _MessageWarnText { get { return "Res_WarningMessage"; } }
        IList<AlgoFilterItem> _MessageFilterItems = null;
        bool _HasSetMessageFilter = false;
        /// <summary>
        /// Null means every message level passes. This mirrors WrapStatusFilter.
        /// </summary>
        List<Const.MessageLevel> MessageLevelFilter { get; set; }

        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>() {  new AlgoFilterItem(false, _MessageNormalText),
                                                                        new AlgoFilterItem(false, _MessageWarnText)};
                }
                return _MessageFilterItems;
            }
        }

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

        System.Windows.Input.ICommand _MessageLevelFilterSourceUpdatedCommand;
        public System.Windows.Input.ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Works like the status command. Checked Normal and Warn items become
                    // MessageLevel values, and no checked item gives a null filter that shows
                    // everything.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand((o) =>
                        {
                            List<Const.MessageLevel> all = new List<Const.MessageLevel>();
                            foreach (AlgoFilterItem item in MessageFilterItems)
                            {
                                if ((string)item.FilterProperty == _MessageNormalText)
                                {
                                    if (item.IsChecked)
                                        all.Add(Const.MessageLevel.Normal);
                                }
                                else if ((string)item.FilterProperty == _MessageWarnText)
                                {
                                    if (item.IsChecked)
                                        all.Add(Const.MessageLevel.Warn);
                                }
                            }
                            if (all.Count == 0)
                                MessageLevelFilter = null;
                            else
                                MessageLevelFilter = all;
                            HasSetMessageFilter = MessageLevelFilter != null;

                            Task.Delay(50).ContinueWith(x =>
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateFilter();
                                }));
                            });
                        });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }

        #endregion Filter

        bool _Layout_IsBottomSideVisible = false;
        /// <summary>
        /// This is the height restored when the bottom panel reopens. It starts at 490 pixels and
        /// is updated whenever the row is resized while visible.
        /// </summary>
        System.Windows.GridLength _Layout_LastBottomRowHeight = new System.Windows.GridLength(490, System.Windows.GridUnitType.Pixel);

        /// <summary>
        /// Hiding the panel collapses the row to zero height, and showing it restores the
        /// remembered height. The flag is stored before the height is set, so on hide the zero is
        /// written while the flag is already false and does not overwrite the remembered height.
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
                    {
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new System.Windows.GridLength(0);
                    }
                }
            }
        }

        System.Windows.GridLength _Layout_BottomRowHeight = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
        /// <summary>
        /// The height is recorded only while the panel is visible. For example, with the row at 300
        /// the panel is hidden, so the row becomes 0 but 300 stays remembered and returns on the
        /// next show.
        /// </summary>
        public System.Windows.GridLength Layout_BottomRowHeight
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
                        // An Auto length that reports a Value other than 1 is remembered as a
                        // pixel length of that value. Any other length is remembered unchanged.
                        if (value.IsAuto && value.Value != 1)//这时候在修改会出现问题
                        {
                            _Layout_LastBottomRowHeight = new System.Windows.GridLength(value.Value);
                        }
                        else
                        {
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        bool _IsShowingInstanceExtraView = false;
        /// <summary>
        /// On show, the selected instance is told to show its stats, the shared tab is applied and
        /// the bottom row opens. On hide, only the row collapses, and the TabChangedEvent
        /// subscription is left in place.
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

                    if (_IsShowingInstanceExtraView == true)
                    {
                        if (CurrentSelectedInstance != null)
                        {
                            // Whether the extra view model existed is read before IsShowingStat is
                            // set. The handler is then attached only if the extra view model
                            // appeared during this call, so an existing one is not subscribed a
                            // second time by this path.
                            var isFirstInit = CurrentSelectedInstance.InstanceExtraViewModel == null;
                            CurrentSelectedInstance.IsShowingStat = true;

                            if (isFirstInit && CurrentSelectedInstance.InstanceExtraViewModel != null)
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
        /// Maps the tab selected inside an instance's extra view back to the shared index. Setting
        /// the index calls SetInstanceExtraViewTabIndex, which writes the same tab name back. When
        /// the index is unchanged, the setter's equality guard stops it there.
        /// </summary>
        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            AlgoInstanceExtraViewModel instanceExtraViewModel = sender as AlgoInstanceExtraViewModel;
            if (instanceExtraViewModel != null)
            {
                if (instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                }
                else if (instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.状态;
                }
                else if (instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                }
            }
        }

        System.Windows.Input.ICommand _ShowInstanceExtraViewCommand;
        public System.Windows.Input.ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    // The panel is shown first, which applies the previous tab index. Then the
                    // index is set to InstanceExtraViewTabEnum.综合, and the index setter pushes
                    // that tab into the selected instance.
                    _ShowInstanceExtraViewCommand = new RelayCommand((param) =>
                        {
                            IsShowingInstanceExtraView = true;
                            InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                        });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        System.Windows.Input.ICommand _CloseInstanceExtraViewCommand;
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

        System.Windows.Input.ICommand _LeftDoubleClickCommand;
        public System.Windows.Input.ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand((param) =>
                        {
                            // A double click opens the panel and switches to
                            // InstanceExtraViewTabEnum.成交, in the same order as the show command.
                            IsShowingInstanceExtraView = true;
                            InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                        });
                }
                return _LeftDoubleClickCommand;
            }
        }

        /// <summary>
        /// One index is shared across all instances. It is stored as an int and compared against
        /// InstanceExtraViewTabEnum values.
        /// </summary>
        int _InstanceExtraViewTabIndex = 0;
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

        /// <summary>
        /// Does nothing unless the panel is showing and a selected instance has IsShowingStat set
        /// and an extra view model. An index that matches none of the three enum values leaves the
        /// instance's tab unchanged.
        /// </summary>
        void SetInstanceExtraViewTabIndex()
        {
            if (IsShowingInstanceExtraView && CurrentSelectedInstance != null && CurrentSelectedInstance.IsShowingStat && CurrentSelectedInstance.InstanceExtraViewModel != null)
            {
                if (_InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.综合)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_FS;
                }
                else if (_InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.状态)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_Stat;
                }
                else if (_InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.成交)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_OrderList;
                }
            }
        }
    }
}
