/*
 * Presents the tracking-limit strategy instances of the BL kind in a shared collection view, and
 * drives the bottom detail area for the selected instance. Checked items in the status and message
 * filter lists are turned into filter lists, and the view is then refreshed about 50 ms later on
 * the UI dispatcher. InstanceFilter applies those lists together with account validity and
 * instance type. The view's sorting, filtering and grouping are changed only while holding
 * InstanceView.SyncObject, which is also handed to the selection manager. The tab index and each
 * instance's extra view model keep each other in step: TabChangedEvent updates the index, and the
 * index setter pushes a tab name back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.Algo;
using System.Windows.Threading;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;


namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    /// <summary>
    /// The overrides of InstanceFilter, OnFirstLoad and SwitchToInstance plug this BL-specific
    /// behaviour into the StrategyCategoryViewModel base, which owns InstanceView.
    /// </summary>
    public class TrackingLimitBLViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// 记录上次拖动调整底部状态区的高度单元格的高度。该值在底部表格没有全部折叠时保存，主要用于确保底部状态区折叠后再展开后，其高度与折叠之前一致。
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);

        /// <summary>
        /// Zero height keeps the bottom area collapsed until IsShowingInstanceExtraView turns it
        /// on.
        /// </summary>
        private GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);



        /// <summary>
        /// Passes Track_Limit to the base. Setting IsAccountGroup to true here is a real change
        /// from the field's default of false, so it schedules RefreshGroup and writes "1" to the
        /// configuration on every construction.
        /// </summary>
        public TrackingLimitBLViewModel() : base(StrategyType.Track_Limit)
        {
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);

            lock (InstanceView.SyncObject)
            {
                // DeferRefresh batches the live settings so the view refreshes once when the block
                // is disposed, instead of once per change.
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    //注意，当Status改变时，需要刷新过滤
                    InstanceView.LiveFilteringProperties.Add("Status");
                    //注意，当MsgLevel改变时，需要刷新过滤
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }

            //默认多账号分组
            IsAccountGroup = true;
        }


        private TrackingLimitInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// The setter moves the TabChangedEvent subscription from the old instance's extra view
        /// model to the new one, so a deselected instance can no longer change the tab index. The
        /// new one is subscribed only while the extra view is shown. If its extra view model is
        /// still null at that point, the subscription is added later by IsShowingInstanceExtraView.
        /// </summary>
        public TrackingLimitInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }

            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    var before = _CurrentSelectedInstance;
                    if (before != null)
                    {
                        var tempInsExVM = before.InstanceExtraViewModel;
                        if (tempInsExVM != null)
                        {
                            tempInsExVM.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                        }
                    }


                    _CurrentSelectedInstance = value;
                    OnPropertyChanged(nameof(CurrentSelectedInstance));

                    if (value != null && this.IsShowingInstanceExtraView)
                    {
                        // IsShowingStat is set before InstanceExtraViewModel is read. The
                        // IsShowingInstanceExtraView setter follows the same order and expects the
                        // extra view model can appear once IsShowingStat is true.
                        value.IsShowingStat = true;

                        var insEx = value.InstanceExtraViewModel;
                        if (insEx != null)
                        {
                            insEx.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    // Runs even when the new value is null. The method itself does nothing unless
                    // an instance with an extra view model is shown.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }



        /// <summary>
        /// These three keys label the filter items and are also compared in
        /// WrapStatusFilterSourceUpdatedCommand to map items back to statuses. Each must therefore
        /// stay distinct from the others.
        /// </summary>
        private static string _WrapStatusReadyText => "Res_BeReady";
        private static string _WrapStatusExecutingText => "Res_InOperation";
        private static string _WrapStatusStopText => "Res_Stopped";

        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                // Built once on first read with every item unchecked, so no status filter applies
                // until the user checks one.
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _WrapStatusReadyText),
                        new AlgoFilterItem(false, _WrapStatusExecutingText),
                        new AlgoFilterItem(false, _WrapStatusStopText)
                    };
                }
                return _WrapStatusFilterItems;
            }
        }


        private List<string> SymbolFilter
        {
            get; set;
        } // 合约过滤

        private bool _HasSetFutureSymbolFilter;
        public bool HasSetFutureSymbolFilter
        {
            get
            {
                return _HasSetFutureSymbolFilter;
            }
            set
            {
                if (_HasSetFutureSymbolFilter != value)
                {
                    _HasSetFutureSymbolFilter = value;
                    OnPropertyChanged(nameof(HasSetFutureSymbolFilter));
                }
            }
        }

        /// <summary>
        /// Assigned in the constructor with the view's own SyncObject, so selection work and view
        /// refreshes share one lock.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager
        {
            get;
            set;
        }


        private static string _MessageNormalText => "Res_GeneralNews";
        private static string _MessageWarnText => "Res_WarningMessage";

        private bool _HasSetMessageFilter;
        /// <summary>
        /// Set only by MessageLevelFilterSourceUpdatedCommand; it is true exactly when at least one
        /// message level is checked.
        /// </summary>
        public bool HasSetMessageFilter
        {
            get
            {
                return _HasSetMessageFilter;
            }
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
        /// Null means no message filter. The command never stores an empty list, because it maps an
        /// empty list to null.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter
        {
            get; set;
        } // 消息级别过滤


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


        private ICommand _MessageLevelFilterSourceUpdatedCommand;
        /// <summary>
        /// Reads all items, not the command parameter, which is ignored. For example, only the
        /// warning item checked gives [Warn], so instances with MsgLevel Normal are hidden. Nothing
        /// checked gives null, which shows every level. Task.Delay's continuation runs off the UI
        /// thread, so BeginInvoke marshals UpdateFilter back to the dispatcher.
        /// </summary>
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (this._MessageLevelFilterSourceUpdatedCommand == null)
                {
                    this._MessageLevelFilterSourceUpdatedCommand = new RelayCommand(
                        new Action<object>(o =>
                        {
                            List<MessageLevel> msgLevels = new List<MessageLevel>();
                            foreach (AlgoFilterItem item in this.MessageFilterItems)
                            {
                                if ((string)item.FilterProperty == _MessageNormalText)
                                {
                                    if (item.IsChecked)
                                    {
                                        msgLevels.Add(MessageLevel.Normal);
                                    }
                                }
                                else if ((string)item.FilterProperty == _MessageWarnText)
                                {
                                    if (item.IsChecked)
                                    {
                                        msgLevels.Add(MessageLevel.Warn);
                                    }
                                }
                            }

                            // An empty list would make Contains fail for every instance and hide
                            // them all; null makes InstanceFilter skip the check instead.
                            if (msgLevels.Count == 0)
                            {
                                this.MessageLevelFilter = null;
                            }
                            else
                            {
                                this.MessageLevelFilter = msgLevels;
                            }

                            this.HasSetMessageFilter = this.MessageLevelFilter != null;

                            //使用延时刷新，避免处理刷新时iscurrency还是之前的值
                            Task.Delay(50).ContinueWith(x =>
                            {
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.UpdateFilter();
                                }));
                            });
                        }));
                }
                return this._MessageLevelFilterSourceUpdatedCommand;
            }
        }


        /// <summary>
        /// Backing field for IsAccountGroup; its default of false is what lets the constructor's
        /// assignment count as a change.
        /// </summary>
        private bool _IsAccountGroup;

        private bool _HasSetWrapStatusFilter;
        public bool HasSetWrapStatusFilter
        {
            get
            {
                return _HasSetWrapStatusFilter;
            }
            set
            {
                if (_HasSetWrapStatusFilter != value)
                {
                    _HasSetWrapStatusFilter = value;
                    OnPropertyChanged(nameof(HasSetWrapStatusFilter));
                }
            }
        }


        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        /// <summary>
        /// Same pattern as the message command, over three statuses. For example, checking the
        /// ready and stopped items gives [Ready, Stopped], so Executing instances are filtered out.
        /// Unchecking all three gives null and shows every status.
        /// </summary>
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (this._WrapStatusFilterSourceUpdatedCommand == null)
                {
                    this._WrapStatusFilterSourceUpdatedCommand = new RelayCommand(
                        new Action<object>(o =>
                        {
                            List<StrategyStatus> wrapStatus = new List<StrategyStatus>();
                            foreach (AlgoFilterItem item in this.WrapStatusFilterItems)
                            {
                                if ((string)item.FilterProperty == _WrapStatusReadyText)
                                {
                                    if (item.IsChecked)
                                    {
                                        wrapStatus.Add(StrategyStatus.Ready);
                                    }
                                }
                                else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                                {
                                    if (item.IsChecked)
                                    {
                                        wrapStatus.Add(StrategyStatus.Executing);
                                    }
                                }
                                else if ((string)item.FilterProperty == _WrapStatusStopText)
                                {
                                    if (item.IsChecked)
                                    {
                                        wrapStatus.Add(StrategyStatus.Stopped);
                                    }
                                }
                            }

                            if (wrapStatus.Count == 0)
                            {
                                this.WrapStatusFilter = null;
                            }
                            else
                            {
                                this.WrapStatusFilter = wrapStatus;
                            }

                            this.HasSetWrapStatusFilter = this.WrapStatusFilter != null;

                            //使用延时刷新，避免处理刷新时iscurrency还是之前的值
                            Task.Delay(50).ContinueWith(x =>
                            {
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.UpdateFilter();
                                }));
                            });
                        }));
                }
                return this._WrapStatusFilterSourceUpdatedCommand;
            }
        }


        /// <summary>
        /// Null means no status filter; it is never left as an empty list.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter
        {
            get;
            set;
        }

        /// <summary>
        /// The checks run in a fixed order: account validity, then status, then message level, then
        /// instance type. Any failure hides the instance, and an invalid account hides it whatever
        /// the filters say. For example, a valid account with status Executing under filter [Ready]
        /// returns false before MsgLevel is looked at.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                if (this.WrapStatusFilter != null)
                {
                    if (!this.WrapStatusFilter.Contains(instance.Status))
                    {
                        return false;
                    }
                }


                //新增消息过滤
                if (this.MessageLevelFilter != null)
                {
                    // MsgLevel exists only on the derived type, hence the cast.
                    TrackingLimitInstanceViewModel insVm = (TrackingLimitInstanceViewModel)instance;
                    if (!this.MessageLevelFilter.Contains(insVm.MsgLevel))
                    {
                        return false;
                    }
                }

                //根据包装策略类型增加过滤
                if (instance is TrackingLimitInstanceViewModel myins)
                {
                    // For tracking-limit instances, the result is decided here alone, so
                    // base.InstanceFilter is never consulted for them. Any instance type other
                    // than BL is hidden.
                    return myins.InstanceType == TrackingLimitInstanceType.BL;
                }


                // Reached only for instances that are not TrackingLimitInstanceViewModel.
                return base.InstanceFilter(instance);
            }

            return false;
        }


        /// <summary>
        /// Picks the first item in view order, after sorting and filtering, only if nothing is
        /// selected yet. Both paths break, so at most one item is examined, and an empty view
        /// leaves the selection null. The backing field is written directly, bypassing the setter:
        /// no change notification is raised, no TabChangedEvent subscription is made, and no tab is
        /// pushed.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            //默认选择第一个实例
            foreach (var item in this.InstanceView)
            {
                if (this._CurrentSelectedInstance != null)
                {
                    break;
                }
                this._CurrentSelectedInstance = (TrackingLimitInstanceViewModel)item;
                break;
            }
        }

        /// <summary>
        /// Acts only on a real change. The regroup is delayed 50 ms and run on the dispatcher, and
        /// the choice is saved as "1" or "0" under SettingConst.GUI_GridTrade_AccountGroup_Check,
        /// so the saved value follows every change.
        /// </summary>
        public bool IsAccountGroup
        {
            get
            {
                return this._IsAccountGroup;
            }
            set
            {
                if (this._IsAccountGroup != value)
                {
                    this._IsAccountGroup = value;
                    this.OnPropertyChanged(nameof(IsAccountGroup));

                    System.Threading.Tasks.Task.Delay(50).ContinueWith(x =>
                    {
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.RefreshGroup();
                        }));
                    });

                    //保存到配置文件中
                    WHelper.ModifyConfiguration(SettingConst.GUI_GridTrade_AccountGroup_Check, this._IsAccountGroup ? "1" : "0", "");
                }
            }
        }

        /// <summary>
        /// Clears all grouping first, then adds Account grouping only when IsAccountGroup is true,
        /// so turning it off leaves a flat list. Live grouping on Account moves an instance to its
        /// new group when its Account value changes.
        /// </summary>
        private void RefreshGroup()
        {
            if (this.InstanceView != null)
            {
                lock (this.InstanceView.SyncObject)
                {
                    using (this.InstanceView.DeferRefresh())
                    {
                        this.InstanceView.IsLiveGrouping = true;
                        this.InstanceView.GroupDescriptions.Clear();
                        this.InstanceView.LiveGroupingProperties.Clear();
                        if (this.IsAccountGroup)
                        {
                            this.InstanceView.LiveGroupingProperties.Add("Account");

                            PropertyGroupDescription pgd = new PropertyGroupDescription("Account");
                            this.InstanceView.GroupDescriptions.Add(pgd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null or non-tracking-limit instances return before the base is called. The instance is
        /// selected only if it currently passes the filter and appears in the view, but the base
        /// call still happens when it does not.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }
            if (!(instance is TrackingLimitInstanceViewModel tlInstance))
            {
                return;
            }

            if (this.InstanceView.Cast<TrackingLimitInstanceViewModel>().Contains(tlInstance))
            {
                this.CurrentSelectedInstance = tlInstance;
            }
            base.SwitchToInstance(instance);
        }
        
        /// <summary>
        /// Refresh re-runs InstanceFilter over the source items and reapplies sorting and grouping.
        /// It holds the same SyncObject lock as the view setup and RefreshGroup.
        /// </summary>
        private void UpdateFilter()
        {
            if (this.InstanceView != null)
            {
                lock (this.InstanceView.SyncObject)
                {
                    this.InstanceView.Refresh();
                }
            }
        }


        private bool _Layout_IsBottomSideVisible;
        /// <summary>
        /// The flag is stored before the height changes. Hiding therefore sets the height to 0
        /// while the flag is already false, so 0 is not saved as the last height. For example,
        /// hiding after a 300-pixel drag keeps 300, and showing again restores 300.
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get
            {
                return this._Layout_IsBottomSideVisible;
            }
            set
            {
                if (this._Layout_IsBottomSideVisible != value)
                {
                    this._Layout_IsBottomSideVisible = value;
                    this.OnPropertyChanged(nameof(Layout_IsBottomSideVisible));

                    if (value)
                    {
                        this.Layout_BottomRowHeight = this._Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        this.Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// While the bottom area is visible, every new height is remembered as the last height. An
        /// Auto length whose Value is not 1 is saved as a pixel length of the same Value; all other
        /// lengths are saved unchanged.
        /// </summary>
        public GridLength Layout_BottomRowHeight
        {
            get
            {
                return this._Layout_BottomRowHeight;
            }
            set
            {
                if (this._Layout_BottomRowHeight != value)
                {
                    this._Layout_BottomRowHeight = value;
                    this.OnPropertyChanged(nameof(Layout_BottomRowHeight));

                    if (this.Layout_IsBottomSideVisible)
                    {
                        if (value.IsAuto && value.Value != 1)
                        {
                            this._Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            this._Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }


        private bool _IsShowingInstanceExtraView = false;
        /// <summary>
        /// Showing forces statistics on for the selection, pushes the current tab index and expands
        /// the bottom area. Hiding only collapses the area: the subscription, IsShowingStat and the
        /// tab index stay as they are for the next show.
        /// </summary>
        public bool IsShowingInstanceExtraView
        {
            get
            {
                return this._IsShowingInstanceExtraView;
            }
            set
            {
                if (this._IsShowingInstanceExtraView != value)
                {
                    this._IsShowingInstanceExtraView = value;
                    this.OnPropertyChanged(nameof(IsShowingInstanceExtraView));

                    if (this._IsShowingInstanceExtraView)
                    {
                        if (this.CurrentSelectedInstance != null)
                        {
                            // Captured before IsShowingStat is set, so the handler is attached
                            // only when the extra view model was null before and exists after. An
                            // already existing extra view model is not attached again here, which
                            // avoids a second subscription after a hide and show.
                            bool neverShow = (this.CurrentSelectedInstance.InstanceExtraViewModel == null);

                            // 新增需求，默认显示统计信息
                            this.CurrentSelectedInstance.IsShowingStat = true;

                            //第一次展开统计信息，绑定事件
                            if (neverShow && this.CurrentSelectedInstance.InstanceExtraViewModel != null)
                            {
                                this.CurrentSelectedInstance.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }

                        // Runs after IsShowingStat is set, since SetInstanceExtraViewTabIndex
                        // requires it to be true.
                        this.SetInstanceExtraViewTabIndex();

                        this.Layout_IsBottomSideVisible = true;
                    }
                    else
                    {
                        this.Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the tab the user picked in the extra view to the matching index; unknown tab names
        /// leave the index unchanged. The index setter then writes the same tab name back. If that
        /// write raised the event again, the index would already match, and the setter's equality
        /// check would end the cycle.
        /// </summary>
        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            AlgoInstanceExtraViewModel insEx = sender as AlgoInstanceExtraViewModel;
            if (insEx != null)
            {
                if (insEx.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    this.InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                }
                else if (insEx.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    this.InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.状态;
                }
                else if (insEx.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    this.InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                }
            }
        }

        private ICommand _ShowInstanceExtraViewCommand;
        /// <summary>
        /// The view is shown before the index is set, so the index setter sees the shown state. If
        /// the index was already 综合, the setter does nothing, but the show step has already pushed
        /// that index.
        /// </summary>
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (this._ShowInstanceExtraViewCommand == null)
                {
                    this._ShowInstanceExtraViewCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            this.IsShowingInstanceExtraView = true;

                            this.InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                        }));
                }
                return this._ShowInstanceExtraViewCommand;
            }
        }

        private ICommand _CloseInstanceExtraViewCommand;
        /// <summary>
        /// Only hides; the tab index survives, so the next show pushes the same tab.
        /// </summary>
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (this._CloseInstanceExtraViewCommand == null)
                {
                    this._CloseInstanceExtraViewCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            this.IsShowingInstanceExtraView = false;
                        }));
                }
                return this._CloseInstanceExtraViewCommand;
            }
        }

        private ICommand _LeftDoubleClickCommand;
        /// <summary>
        /// Same as the show command, but opens on the 成交 tab instead of 综合.
        /// </summary>
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (this._LeftDoubleClickCommand == null)
                {
                    this._LeftDoubleClickCommand = new RelayCommand(
                        new Action<object>(param =>
                        {
                            this.IsShowingInstanceExtraView = true;

                            this.InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;

                        }));
                }
                return this._LeftDoubleClickCommand;
            }
        }


        private int _InstanceExtraViewTabIndex;
        /// <summary>
        /// Holds a value of InstanceExtraViewTabEnum as an int. Every real change is pushed to the
        /// selected instance's extra view model.
        /// </summary>
        public int InstanceExtraViewTabIndex
        {
            get
            {
                return this._InstanceExtraViewTabIndex;
            }
            set
            {
                if (this._InstanceExtraViewTabIndex != value)
                {
                    this._InstanceExtraViewTabIndex = value;
                    this.OnPropertyChanged(nameof(InstanceExtraViewTabIndex));

                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// Does nothing unless the view is shown, an instance is selected, its statistics are on
        /// and its extra view model exists. An index matching none of the three enum values leaves
        /// the tab unchanged. It reads the backing field, so it works from both the property setter
        /// and other callers.
        /// </summary>
        private void SetInstanceExtraViewTabIndex()
        {
            if (this.IsShowingInstanceExtraView
                && this.CurrentSelectedInstance != null
                && this.CurrentSelectedInstance.IsShowingStat
                && this.CurrentSelectedInstance.InstanceExtraViewModel != null)
            {
                if (this._InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.综合)
                {
                    this.CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_FS;
                }
                else if (this._InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.状态)
                {
                    this.CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_Stat;
                }
                else if (this._InstanceExtraViewTabIndex == (int)InstanceExtraViewTabEnum.成交)
                {
                    this.CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_OrderList;
                }
            }
        }
    }
}
