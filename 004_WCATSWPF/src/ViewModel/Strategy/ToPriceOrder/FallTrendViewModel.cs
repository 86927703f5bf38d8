/*
 * Lists and manages the falling-trend (XDQS) price-chasing order instances through the base
 * class's InstanceView. The status and message-level filter commands turn the checked filter items
 * into WrapStatusFilter and MessageLevelFilter. InstanceFilter reads these lists whenever the view
 * refreshes, and each refresh is posted to the UI dispatcher after a 50 ms delay. IsAccountGroup
 * switches grouping by account on or off, is saved to configuration, and is restored in
 * OnFirstLoad. Changes to InstanceView's filtering, grouping and refresh are made while holding
 * InstanceView.SyncObject.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.ViewModel.Strategy;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// 追价委托_下跌趋势，继承追价委托_基类
    /// </summary>
    public class FallTrendViewModel : ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>
    {
        /// <summary>
        /// Backing field for the selection; OnFirstLoad writes it directly, so that path raises no
        /// change notification and adds no tab event subscription.
        /// </summary>
        private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;
        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                // The old instance is unsubscribed first, so tab changes on an instance that is no
                // longer selected stop reaching this view model.
                if (_CurrentSelectedInstance != value)
                {
                    var oldValue = _CurrentSelectedInstance;
                    if (oldValue != null && oldValue.InstanceExtraViewModel != null)
                    {
                        oldValue.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    if (value != null)
                    {
                        // The new instance is subscribed to tab changes and its stats are shown
                        // only while the extra view is showing; otherwise it gets neither.
                        if (IsShowingInstanceExtraView)
                        {
                            value.IsShowingStat = true;
                            if (value.InstanceExtraViewModel != null)
                            {
                                value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }
                    }
                    // Runs on every real change, including when the selection becomes null.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        #region 状态文字翻译
        /// <summary>
        /// These resource keys act both as the filter item labels and as the identifiers the filter
        /// commands compare against.
        /// </summary>
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }
        private static string _WrapStatusStopText { get { return "Res_Stopped"; } }

        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }
        #endregion
        /// <summary>
        /// Built lazily, with every item unchecked, so by default no status filter is active.
        /// </summary>
        IList<AlgoFilterItem> _WrapStatusFilterItems;
        /// <summary>
        /// 状态过滤选项
        /// </summary>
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
                        new AlgoFilterItem(false, _WrapStatusStopText)
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        /// <summary>
        /// 期货品种过滤器
        /// </summary>
        private List<string> SymbolFilter { get; set; }

        bool _HasSetFutureSymbolFilter;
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
                    OnPropertyChanged("HasSetFutureSymbolFilter");
                }
            }
        }

        /// <summary>
        /// 列表框选择模式的选择管理器
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }


        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }
        /// <summary>
        /// Set to true by the message-level command whenever at least one level is checked.
        /// </summary>
        bool _HasSetMessageFilter;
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
                    OnPropertyChanged("HasSetMessageFilter");
                }
            }
        }

        /// <summary>
        /// 策略消息等级过滤器
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }

        /// <summary>
        /// Built lazily with both levels unchecked; the command matches items by their label key.
        /// </summary>
        IList<AlgoFilterItem> _MessageFilterItems;
        /// <summary>
        /// 消息等级选项
        /// </summary>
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

        #region 状态和消息等级
        ICommand _MessageLevelFilterSourceUpdatedCommand;
        /// <summary>
        /// 消息等级过滤
        /// </summary>
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                // The command is created once and cached in the field.
                return _MessageLevelFilterSourceUpdatedCommand ?? (_MessageLevelFilterSourceUpdatedCommand = new Common.RelayCommand(o =>
                {
                    List<MessageLevel> levels = new List<MessageLevel>();
                    foreach (var filterItem in MessageFilterItems)
                    {
                        if ((string)filterItem.FilterProperty == _MessageNormalText)
                        {
                            if (filterItem.IsChecked)
                            {
                                levels.Add(MessageLevel.Normal);
                            }
                        }
                        else if ((string)filterItem.FilterProperty == _MessageWarnText)
                        {
                            if (filterItem.IsChecked)
                            {
                                levels.Add(MessageLevel.Warn);
                            }
                        }
                    }
                    // If nothing is checked the filter becomes null, which InstanceFilter treats
                    // as "show every level". It does not mean "show none".
                    if (levels.Count == 0)
                    {
                        MessageLevelFilter = null;
                    }
                    else
                    {
                        MessageLevelFilter = levels;
                    }
                    HasSetMessageFilter = MessageLevelFilter != null;
                    // Filtering is re-run on the UI thread through the dispatcher, at least 50 ms
                    // after the command runs.
                    Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() => UpdateFilter())));
                }));
            }
        }

        /// <summary>
        /// Whether the instance list is grouped by the Account property.
        /// </summary>
        bool _IsAccountGroup;
        /// <summary>
        /// 是否帐户分组(Account)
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
                    // Regrouping is posted to the dispatcher after 50 ms, but the configuration
                    // value ("1" or "0") is written at once. OnFirstLoad reads this value back.
                    Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() => RefreshGroup())));
                    WHelper.ModifyConfiguration(SettingConst.GUI_ToPriceOrder_FallTrendCheck, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// True while a status filter is active; set by the status filter command.
        /// </summary>
        bool _HasSetWrapStatusFilter;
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
                    OnPropertyChanged("HasSetWrapStatusFilter");
                }
            }
        }

        /// <summary>
        /// 策略状态过滤器
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter { get; set; }
        ICommand _WrapStatusFilterSourceUpdatedCommand;
        /// <summary>
        /// 状态过滤
        /// </summary>
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                return _WrapStatusFilterSourceUpdatedCommand ?? (_WrapStatusFilterSourceUpdatedCommand = new Common.RelayCommand(o =>
                {
                    // Example: if Ready and Stopped are checked, the list is [Ready, Stopped], so
                    // Executing instances are hidden once the view refreshes.
                    List<StrategyStatus> statuses = new List<StrategyStatus>();
                    foreach (var filterItem in WrapStatusFilterItems)
                    {
                        if ((string)filterItem.FilterProperty == _WrapStatusReadyText)
                        {
                            if (filterItem.IsChecked)
                            {
                                statuses.Add(StrategyStatus.Ready);
                            }
                        }
                        else if ((string)filterItem.FilterProperty == _WrapStatusExecutingText)
                        {
                            if (filterItem.IsChecked)
                            {
                                statuses.Add(StrategyStatus.Executing);
                            }
                        }
                        else if ((string)filterItem.FilterProperty == _WrapStatusStopText)
                        {
                            if (filterItem.IsChecked)
                            {
                                statuses.Add(StrategyStatus.Stopped);
                            }
                        }

                    }
                    // As with message levels, an empty selection becomes null, so every status
                    // passes.
                    if (statuses.Count == 0)
                    {
                        WrapStatusFilter = null;
                    }
                    else
                    {
                        WrapStatusFilter = statuses;
                    }
                    
                    HasSetWrapStatusFilter = WrapStatusFilter != null;
                    Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() => UpdateFilter())));
                }));
            }
        }

        /// <summary>
        /// Refresh re-applies InstanceFilter to every item. It is done under the same SyncObject
        /// lock that the constructor and RefreshGroup use.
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
        #endregion

        /// <summary>
        /// Passes the XDQS subtype to the base class. The selection manager is given the same view
        /// and lock object that this class uses.
        /// </summary>
        public FallTrendViewModel(ToPriceOrderViewModel parent)
            : base(DJXDStrategeSubType.XDQS, parent)
        {
            this.SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            lock (InstanceView.SyncObject)
            {
                // DeferRefresh gathers the settings below into a single refresh when it is
                // disposed.
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    // With live filtering on Status and MsgLevel, an instance whose status or
                    // message level changes is filtered again without an explicit Refresh call.
                    InstanceView.IsLiveFiltering = true;
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
        }
        /// <summary>
        /// 具体的委托策略种类实例过滤器，实现继承自父类的虚方法。
        /// </summary>
        /// <param name="instance">被过滤的策略实例</param>
        /// <returns></returns>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // Checks run in this order: valid account, then the status filter, then the
            // message-level filter, then the instance type. Example: a Stopped instance with the
            // filter [Ready] is rejected by the second check.
            if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                return false;
            }

            if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status))
            {
                return false;
            }

            if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel))
            {
                return false;
            }

            // A price-chasing instance is shown only if its own subtype is XDQS. Any other kind of
            // instance is left to the base filter.
            if (instance is ToPriceOrderInstanceViewModel)
            {
                return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.XDQS;
            }
            return base.InstanceFilter(instance);
        }
        /// <summary>
        /// The loop looks at only the first item in the view and stops. That item becomes the
        /// selection only if nothing is selected yet.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            //加载完成首个策略实例作为默认显示的参数设置页面
            foreach (ToPriceOrderInstanceViewModel instanceViewModel in this.InstanceView)
            {
                if (this._CurrentSelectedInstance == null)
                {
                    this._CurrentSelectedInstance = instanceViewModel;
                }
                break;
            }
            // Restores account grouping from the saved setting. Going through the property
            // triggers RefreshGroup and writes the setting again.
            if (WHelper.GetConfigByKey(SettingConst.GUI_ToPriceOrder_FallTrendCheck) == "1")
            {
                this.IsAccountGroup = true;
            }
        }

        /// <summary>
        /// 分组方式
        /// </summary>
        protected override void DoGroup()
        {
        }

        /// <summary>
        /// 刷新分组
        /// </summary>
        private void RefreshGroup()
        {
            // Existing group descriptions and live grouping properties are always cleared. Account
            // grouping is added back only when IsAccountGroup is set, so turning it off leaves a
            // flat list.
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        // Live grouping moves an instance to a new group when its Account changes,
                        // without a manual refresh.
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();
                        if (IsAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("Account");
                            PropertyGroupDescription colacct = new PropertyGroupDescription("Account");
                            InstanceView.GroupDescriptions.Add(colacct);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 切换到指定的策略实例
        /// </summary>
        /// <param name="instance"></param>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            // A null instance, or one of another type, returns here without calling the base
            // method.
            if (instance == null)
            {
                return;
            }
            ToPriceOrderInstanceViewModel factionViewModel = instance as ToPriceOrderInstanceViewModel;
            if (factionViewModel == null)
            {
                return;
            }
            // The selection changes only if the instance is already among the items enumerated
            // from InstanceView. The base switch runs either way.
            if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(factionViewModel))
            {
                //遍历了已经加载的实例列表，找到的情况，说明目标实例已经加载，就继续处理
                this.CurrentSelectedInstance = factionViewModel;
            }
            base.SwitchToInstance(instance);
        }
    }
}
