/*
 * Lists the to-price-order strategy instances whose InstanceType is SZQS. Users can narrow the
 * list by run status and by message level, and can group it by account. Each filter command turns
 * its checkbox items into a list of enum values, or null when nothing is checked. After a 50 ms
 * delay it re-runs InstanceFilter on the UI thread through UpdateFilter. The account-grouping
 * choice is stored in configuration, restored in OnFirstLoad and applied by RefreshGroup, while
 * DoGroup is left empty. Changes to InstanceView's shaping or refresh are made under its
 * SyncObject lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class RasingTrendViewModel : ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>
    {
        #region ---------------瞬移指数---------------

        /// <summary>
        /// Backing field; OnFirstLoad writes it directly, which skips the change notification and
        /// the TabChangedEvent wiring that the setter performs.
        /// </summary>
        private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;
        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get => _CurrentSelectedInstance;
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    // The old instance's TabChangedEvent is detached first, so a deselected
                    // instance no longer drives this view's tab handling.
                    var oldVal = _CurrentSelectedInstance;
                    if (oldVal != null && oldVal.InstanceExtraViewModel != null)
                    {
                        oldVal.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged(nameof(CurrentSelectedInstance));

                    // The new instance is wired only while the extra view is showing: its
                    // IsShowingStat is forced on and its TabChangedEvent attached; when the view
                    // is hidden the new selection gets neither.
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        //此处自定义 仅显示统计页签
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    // Runs on every real change, including a switch to null, so the extra view's
                    // tab index follows the selection.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        #endregion

        /// <summary>
        /// Passes SZQS to the base as this category's subtype. The selection manager is given the
        /// view's own SyncObject, so selection work and view changes contend for the same lock.
        /// DeferRefresh batches the live-shaping setup into a single refresh when the using block
        /// ends.
        /// </summary>
        public RasingTrendViewModel(ToPriceOrderViewModel parent) : base(DJXDStrategeSubType.SZQS, parent)
        {
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;

                    // Live filtering on Status and MsgLevel makes the view re-run InstanceFilter
                    // for an instance when either property changes. Example: with only Executing
                    // checked, an instance that moves to Stopped leaves the list without a full
                    // Refresh.
                    InstanceView.IsLiveFiltering = true;
                    InstanceView.LiveFilteringProperties.Add(nameof(StrategyInstanceViewModel.Status));
                    InstanceView.LiveFilteringProperties.Add(nameof(ToPriceOrderInstanceViewModel.MsgLevel));
                }
            }
        }


        /// <summary>
        /// Built once on first read with every item unchecked; each item's string is the key that
        /// WrapStatusFilterSourceUpdatedCommand compares to map that item to a StrategyStatus.
        /// </summary>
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
                        new AlgoFilterItem(false, _WrapStatusStopText)
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        private static string _WrapStatusReadyText => "Res_BeReady";

        private static string _WrapStatusExecutingText => "Res_InOperation";

        private static string _WrapStatusStopText => "Res_Stopped";

        private IList<AlgoFilterItem> _WrapStatusFilterItems;

        public override int LayoutRegionCount => 2;


        /// <summary>
        /// An instance passes only if its account is valid, its Status is in WrapStatusFilter and
        /// its MsgLevel is in MessageLevelFilter, then it must have InstanceType SZQS. A null
        /// filter skips its check. Example: with the status filter [Ready, Stopped], an Executing
        /// instance is rejected at the status check before the message level is looked at.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
                return false;

            if (WrapStatusFilter != null)
            {
                if (!WrapStatusFilter.Contains(instance.Status))
                {
                    return false;
                }
            }

            if (MessageLevelFilter != null)
            {
                if (!MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel))
                {
                    return false;
                }
            }
            if (instance as ToPriceOrderInstanceViewModel is not ToPriceOrderInstanceViewModel toPriceOrderInterest)
                return base.InstanceFilter(instance);

            return toPriceOrderInterest.InstanceType == DJXDStrategeSubType.SZQS;
        }

        private List<string> SymbolFilter { get; set; }

        private bool _HasSetFutureSymbolFilter = false;
        public bool HasSetFutureSymbolFilter
        {
            get => _HasSetFutureSymbolFilter;
            set
            {
                if (_HasSetFutureSymbolFilter != value)
                {
                    _HasSetFutureSymbolFilter = value;
                    OnPropertyChanged(nameof(HasSetFutureSymbolFilter));
                }
            }
        }

        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        private IList<AlgoFilterItem> _MessageFilterItems;
        private static string _MessageNormalText => "Res_GeneralNews";

        private static string _MessageWarnText => "Res_WarningMessage";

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
        /// Null means no message-level filtering; it is only ever set to null or to a non-empty
        /// list.
        /// </summary>
        private List<Const.MessageLevel> MessageLevelFilter { get; set; }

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
        private ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Rebuilds the filter from the checked items: the general-news item adds
                    // Normal and the warning item adds Warn. Example: only the warning item
                    // checked gives [Warn], hiding Normal instances; nothing checked gives null
                    // and shows all.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        var filter = new List<Const.MessageLevel>();
                        foreach (var item in MessageFilterItems)
                        {
                            if (item.FilterProperty as string == _MessageNormalText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(Const.MessageLevel.Normal);
                                }
                            }
                            else if (item.FilterProperty as string == _MessageWarnText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(Const.MessageLevel.Warn);
                                }
                            }
                        }
                        if (filter.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = filter;
                        }
                        // Lets bindings know whether a message-level filter is active.
                        HasSetMessageFilter = MessageLevelFilter != null;

                        //需要延迟一定时间,UI才能处理后续逻辑
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            // The continuation runs on a thread-pool thread, so the refresh is
                            // marshalled to the dispatcher, which owns the view.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                UpdateFilter();
                            });
                        });
                    });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }

        private bool _IsAccountGroup = false;
        /// <summary>
        /// Each change regroups the view through RefreshGroup after a 50 ms delay on the
        /// dispatcher. It also persists the choice as "1" or "0" under
        /// GUI_ToPriceOrder_RiseTrendCheck.
        /// </summary>
        public bool IsAccountGroup
        {
            get => _IsAccountGroup;
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged(nameof(IsAccountGroup));
                    Task.Delay(50).ContinueWith((x) =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            RefreshGroup();
                        });
                    });

                    WHelper.ModifyConfiguration(SettingConst.GUI_ToPriceOrder_RiseTrendCheck, _IsAccountGroup ? "1" : "0");
                }
            }
        }


        /// <summary>
        /// When nothing is selected, takes the first instance in the view's current filtered and
        /// sorted order by writing the backing field, so no PropertyChanged is raised and no tab
        /// event is hooked. A stored "1" then turns grouping on through the setter, which schedules
        /// RefreshGroup and writes "1" back. Any other value, including a missing key read as "",
        /// leaves grouping off.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            if (CurrentSelectedInstance == null)
            {
                foreach (ToPriceOrderInstanceViewModel item in InstanceView)
                {
                    _CurrentSelectedInstance = item;
                    break;
                }
            }

            if (WHelper.GetConfigByKey(SettingConst.GUI_ToPriceOrder_RiseTrendCheck, "") == "1")
            {
                IsAccountGroup = true;
            }
        }

        protected override void DoGroup()
        {
            //不做后续处理，否则会与checkbox绑定冲突
        }

        /// <summary>
        /// Clears all group descriptions and live-grouping properties, then groups by Account only
        /// when IsAccountGroup is on, so switching it off leaves the view ungrouped. With live
        /// grouping on Account, an instance changes group when its Account changes.
        /// </summary>
        private void RefreshGroup()
        {
            if (InstanceView == null)
                return;
            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveGrouping = true;
                    InstanceView.GroupDescriptions.Clear();
                    InstanceView.LiveGroupingProperties.Clear();
                    if (IsAccountGroup)
                    {
                        InstanceView.LiveGroupingProperties.Add(nameof(StrategyInstanceViewModel.Account));
                        var descAccount = new System.Windows.Data.PropertyGroupDescription(nameof(StrategyInstanceViewModel.Account));
                        InstanceView.GroupDescriptions.Add(descAccount);
                    }
                }
            }
        }

        /// <summary>
        /// Instances that are not ToPriceOrderInstanceViewModel return before the base call. The
        /// selection changes only if the instance is enumerated by the view, meaning it currently
        /// passes InstanceFilter; the base switch runs either way.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null) { return; }
            if (instance is not ToPriceOrderInstanceViewModel ins) { return; }
            if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(ins))
            {
                CurrentSelectedInstance = ins;
            }

            base.SwitchToInstance(instance);
        }

        private bool _HasSetWrapStatusFilter = false;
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
        private List<StrategyStatus> WrapStatusFilter { get; set; }
        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Same scheme as the message filter: checked items map to Ready, Executing and
                    // Stopped. Nothing checked gives null, which disables the status check in
                    // InstanceFilter.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        var filter = new List<StrategyStatus>();
                        foreach (var item in WrapStatusFilterItems)
                        {
                            if (item.FilterProperty as string == _WrapStatusReadyText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(StrategyStatus.Ready);
                                }
                            }
                            else if (item.FilterProperty as string == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(StrategyStatus.Executing);
                                }
                            }
                            else if (item.FilterProperty as string == _WrapStatusStopText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(StrategyStatus.Stopped);
                                }
                            }
                        }
                        if (filter.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = filter;
                        }
                        HasSetWrapStatusFilter = WrapStatusFilter != null;
                        //需要延迟一定时间,UI才能处理后续逻辑
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                UpdateFilter();
                            });
                        });
                    });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }
        /// <summary>
        /// A full Refresh re-evaluates InstanceFilter for every instance. This is needed when the
        /// filter lists themselves change, because live filtering only reacts to property changes
        /// on instances.
        /// </summary>
        private void UpdateFilter()
        {
            if (InstanceView == null)
                return;
            lock (InstanceView.SyncObject)
            {
                InstanceView.Refresh();
            }
        }

    }
}
