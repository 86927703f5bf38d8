/*
 * Backs the ZZZY tab of the parent ToTargetProfitViewModel by showing the base class's
 * InstanceView of order-strategy instances, narrowed by InstanceFilter, and tracking which
 * instance is selected. Two sets of checkbox items, for run status and message level, are turned
 * by their commands into lists that InstanceFilter reads; a null list means that criterion is not
 * applied. The filter commands and the account-grouping switch do not touch the view at once: they
 * schedule UpdateFilter or RefreshGroup on the application dispatcher at least 50 ms later. The
 * view's shaping and refresh calls in this class run while holding InstanceView.SyncObject. The
 * account-grouping choice is read from configuration in OnFirstLoad and written back on each
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Data;
using System.Threading.Tasks;
using System.Windows;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class ToTargetProfitRiseViewModel : ToPriceOrderStrategyCategoryBase<ToTargetProfitViewModel>
    {
        /// <summary>
        /// Backing field for the selection. OnFirstLoad assigns it directly, which skips the
        /// notification and event subscription that the setter performs.
        /// </summary>
        private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;

        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                // Only a real change does any work, so assigning the same instance again neither
                // re-subscribes the handler nor notifies.
                if (_CurrentSelectedInstance != value)
                {
                    var old = _CurrentSelectedInstance;
                    // The handler is detached from the previous instance before the field changes,
                    // so a tab change on a deselected instance no longer reaches this view model.
                    if (old != null)
                    {
                        if (old.InstanceExtraViewModel != null)
                            old.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");

                    // The handler is attached only while the extra view is shown. A null selection
                    // just clears the field and notifies.
                    if (value != null && this.IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                    }

                    // Runs after the field and the subscription are updated, on every real change,
                    // including a change to null.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }
        #region 监控状态
        #region 过滤器属性
        /// <summary>
        /// Created lazily on first read with all three items unchecked, so no status filter is
        /// active until the user checks one.
        /// </summary>
        IList<AlgoFilterItem> _WrapStatusFilterItems;

        /// <summary>
        /// These strings are used both as the items' text and as the keys the command compares
        /// FilterProperty against, so each item and its match stay tied to the same getter.
        /// </summary>
        private static string _WrapStatusReadyText
        { get { return "Res_BeReady"; } }
        private static string _WrapStatusExecutingText
        { get { return "Res_InOperation"; } }
        private static string _WrapStatusStopText
        { get { return "Res_Stopped"; } }

        /// <summary>
        /// Null means no status filter. A non-null list holds the statuses that InstanceFilter lets
        /// through.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter { get; set; }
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

        bool _HasSetWrapStatusFilter;
        public bool HasSetWrapStatusFilter
        {
            get { return _HasSetWrapStatusFilter; }
            set { if (_HasSetWrapStatusFilter != value) { _HasSetWrapStatusFilter = value; OnPropertyChanged("HasSetWrapStatusFilter"); } }
        }

        ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        // Collects the statuses of the checked items. Example: with the Ready and
                        // Stopped items checked, the list becomes [Ready, Stopped] and Executing
                        // instances are hidden.
                        var list = new List<StrategyStatus>();
                        foreach (var item in WrapStatusFilterItems)
                        {
                            if (item.FilterProperty as string == _WrapStatusReadyText)
                            {
                                if (item.IsChecked)
                                    list.Add(StrategyStatus.Ready);
                            }
                            else if (item.FilterProperty as string == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked)
                                    list.Add(StrategyStatus.Executing);
                            }
                            else if (item.FilterProperty as string == _WrapStatusStopText)
                            {
                                if (item.IsChecked)
                                    list.Add(StrategyStatus.Stopped);
                            }
                        }

                        // An empty selection becomes null rather than an empty list. Otherwise no
                        // checked items would hide every instance instead of removing the filter.
                        if (list.Count == 0)
                            WrapStatusFilter = null;
                        else
                            WrapStatusFilter = list;

                        // Kept true exactly while a status filter is in force, so bindings can
                        // show that filtering is on.
                        HasSetWrapStatusFilter = WrapStatusFilter != null;
                        // The continuation runs on a thread-pool thread, so the refresh is posted
                        // back to the application dispatcher. The command returns before the view
                        // is refreshed.
                        Task.Delay(50).ContinueWith((x) =>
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

        #region 合约过滤器属性
        // 标的合约筛选

        private List<string> SymbolFilter { get; set; }

        bool _HasSetFutureSymbolFilter;
        public bool HasSetFutureSymbolFilter
        {
            get { return _HasSetFutureSymbolFilter; }
            set { if (_HasSetFutureSymbolFilter != value) { _HasSetFutureSymbolFilter = value; OnPropertyChanged("HasSetFutureSymbolFilter"); } }
        }


        #endregion

        /// <summary>
        /// Built in the constructor over InstanceView and the same SyncObject that guards the view
        /// here.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager
        { get; set; }
        #endregion

        #region 消息概要过滤器的属性
        private static string _MessageNormalText
        { get { return "Res_GeneralNews"; } }
        private static string _MessageWarnText
        { get { return "Res_WarningMessage"; } }

        IList<AlgoFilterItem> _MessageFilterItems;
        bool _HasSetMessageFilter;

        ICommand _MessageLevelFilterSourceUpdatedCommand;

        public bool HasSetMessageFilter
        {
            get { return _HasSetMessageFilter; }
            set { if (_HasSetMessageFilter != value) { _HasSetMessageFilter = value; OnPropertyChanged("HasSetMessageFilter"); } }
        }
        /// <summary>
        /// Null means every message level passes. Otherwise only instances whose MsgLevel is in the
        /// list are shown.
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
                        new AlgoFilterItem(false, _MessageWarnText)
                    };
                }
                return _MessageFilterItems;
            }
        }

        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        // Maps checked items to levels. Example: only the warning item checked
                        // yields [Warn]. Nothing checked leads below to a null filter.
                        var list = new List<Const.MessageLevel>();
                        foreach (var item in MessageFilterItems)
                        {
                            if (item.FilterProperty as string == _MessageNormalText)
                            {
                                if (item.IsChecked)
                                    list.Add(Const.MessageLevel.Normal);
                            }
                            else if (item.FilterProperty as string == _MessageWarnText)
                            {
                                if (item.IsChecked)
                                    list.Add(Const.MessageLevel.Warn);
                            }
                        }

                        if (list.Count == 0)
                            MessageLevelFilter = null;
                        else
                            MessageLevelFilter = list;

                        // Mirrors the status filter: true only while MessageLevelFilter is
                        // non-null.
                        HasSetMessageFilter = MessageLevelFilter != null;
                        Task.Delay(50).ContinueWith((x) =>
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
        #endregion
        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        #region 分组状态属性

        private bool _IsAccountGroup;
        #endregion
        /// <summary>
        /// Passes the ZZZY subtype and the parent tab host to the base class, then sets up the
        /// selection manager and live shaping on the view.
        /// </summary>
        public ToTargetProfitRiseViewModel(ToTargetProfitViewModel parent)
            : base(DJXDStrategeSubType.ZZZY,parent)
        {
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);

            // Locking SyncObject and deferring refresh applies all the shaping settings below in
            // one refresh, with no other holder of the lock touching the view meanwhile.
            lock (this.InstanceView.SyncObject)
            {
                using (this.InstanceView.DeferRefresh())
                {
                    this.InstanceView.IsLiveSorting = true;
                    // With live filtering on Status and MsgLevel, an instance whose status or
                    // message level changes is re-checked against InstanceFilter without an
                    // explicit Refresh.
                    this.InstanceView.IsLiveFiltering = true;
                    this.InstanceView.LiveFilteringProperties.Add("Status");
                    this.InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
        }

        /// <summary>
        /// Checks run in order: account validity, status filter, message-level filter, and then
        /// subtype. Any failing check hides the instance.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // Instances whose account and account type fail CATSAccountInfoAdapter.IsAccountValide
            // are hidden whatever the filters say.
            if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
                return false;
            if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status))
                return false;
            if (MessageLevelFilter != null && !MessageLevelFilter.Contains((instance as ToPriceOrderInstanceViewModel).MsgLevel))
                return false;

            // A ToPriceOrderInstanceViewModel is shown only if its InstanceType is ZZZY. Any other
            // instance type is left to the base filter.
            if (instance is ToPriceOrderInstanceViewModel)
                return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.ZZZY;
            return base.InstanceFilter(instance);
        }

        /// <summary>
        /// After the base load, preselects the first instance in view order and restores the
        /// account-grouping choice.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            // The loop stores the first item and breaks on the second, so at most one item sets
            // the field, and an existing selection is never replaced.
            foreach (ToPriceOrderInstanceViewModel instance in InstanceView)
            {
                if (_CurrentSelectedInstance == null)
                {
                    _CurrentSelectedInstance = instance;
                }
                else
                {
                    break;
                }
            }

            // Only the exact value "1" turns grouping on. Setting the property also schedules
            // RefreshGroup and writes "1" back to the same key.
            if (Helper.WHelper.GetConfigByKey(Const.SettingConst.GUI_ToTargetProfit_RiseCheck, "") == "1")
            {
                IsAccountGroup = true;
            }
        }

        #region 实例分组方法

        /// <summary>
        /// Changing the value notifies bindings, schedules a regroup on the dispatcher after 50 ms
        /// and persists "1" or "0" under GUI_ToTargetProfit_RiseCheck.
        /// </summary>
        public bool IsAccountGroup
        {
            get { return _IsAccountGroup; }
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");

                    Task.Delay(50).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });

                    // The configuration is written right away, before the delayed regroup has run.
                    Helper.WHelper.ModifyConfiguration(Const.SettingConst.GUI_ToTargetProfit_RiseCheck, _IsAccountGroup ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// Does nothing. Grouping in this class is applied by RefreshGroup when IsAccountGroup
        /// changes.
        /// </summary>
        protected override void DoGroup()
        {

        }

        /// <summary>
        /// Rebuilds grouping from scratch under the view lock inside one deferred refresh.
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
                        // Both the group descriptions and the live grouping properties are cleared
                        // on every call, so turning the switch off leaves the view ungrouped while
                        // IsLiveGrouping stays true.
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();

                        // When on, instances are grouped by Account, and live grouping on Account
                        // moves an instance to its new group if its account changes.
                        if (IsAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("Account");

                            var group1 = new PropertyGroupDescription("Account");
                            InstanceView.GroupDescriptions.Add(group1);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Selects the given instance on this tab when possible, then always defers to the base
        /// class for any non-null ToPriceOrderInstanceViewModel.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return;

            var roboVM = (instance as ToPriceOrderInstanceViewModel);
            if (roboVM == null)
                return;

            // The selection is changed only if the instance is among the items InstanceView
            // enumerates; otherwise the current selection is kept.
            if(this.InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(roboVM))
            {
                this.CurrentSelectedInstance = roboVM;
            }

            base.SwitchToInstance(instance);
        }

        /// <summary>
        /// Re-runs InstanceFilter over the view's items, holding SyncObject so the refresh does not
        /// overlap other locked work on the view.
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
    }
}
