/*
 * Manages the list of strategy instances of sub-type DZZS under a ToTargetLossViewModel parent,
 * and tracks which instance is selected. The constructor sets up the shared InstanceView for live
 * sorting and live filtering, and InstanceFilter decides which instances stay visible. Two
 * checkbox lists, one for execution status and one for message level, are turned by their commands
 * into filter lists that InstanceFilter reads; when nothing is checked the list becomes null,
 * which means no restriction. Each filter or grouping change is applied 50 ms later on the UI
 * dispatcher while holding InstanceView.SyncObject. The account-grouping choice is saved to
 * configuration and restored in OnFirstLoad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class ToTargetLossDropViewModel : ToPriceOrderStrategyCategoryBase<ToTargetLossViewModel>
    {
        /// <summary>
        /// Backing field for the selection. The setter also moves the TabChangedEvent subscription
        /// from the old instance's extra view model to the new one.
        /// </summary>
        private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;
        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get => _CurrentSelectedInstance;
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    // Unsubscribes the previous instance first, so its extra view no longer calls
                    // InstanceExtraViewModel_TabChangedEvent after it is deselected.
                    var temp = _CurrentSelectedInstance;
                    if (temp != null)
                    {
                        if (temp.InstanceExtraViewModel != null)
                        {
                            temp.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged(nameof(CurrentSelectedInstance));
                    // The new instance is marked IsShowingStat and subscribed only while the extra
                    // view is showing; otherwise it is selected without a subscription.
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    // Runs on every real change, including when the selection is set to null.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }
        /// <summary>
        /// These resource keys also serve as the identities of the filter items.
        /// WrapStatusFilterSourceUpdatedCommand compares FilterProperty against these same strings,
        /// so renaming one here changes which status it maps to.
        /// </summary>
        private static string _WrapStatusReadyText => "Res_BeReady";
        private static string _WrapStatusExecutingText => "Res_InOperation";
        private static string _WrapStatusStopText => "Res_Stopped";

        public override int LayoutRegionCount => 2;

        /// <summary>
        /// Built lazily with all three items unchecked, so at first no status filter is applied.
        /// </summary>
        private List<AlgoFilterItem> _WrapStatusFilterItems;

        /// <summary>
        /// 执行状态筛选配置项列表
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

        private List<string> SymbolFilter { get; set; }

        private bool _HasSetFutureSymbolFilter;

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

        /// <summary>
        /// Created in the constructor over InstanceView and its SyncObject, so selection work
        /// shares the view's lock.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        #region 按消息等级过滤

        private static string _MessageNormalText => "Res_GeneralNews";
        private static string _MessageWarnText => "Res_WarningMessage";

        private List<AlgoFilterItem> _MessageFilterItems;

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
        /// A null value means messages of any level pass InstanceFilter.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }

        /// <summary>
        /// 状态筛选配置项列表
        /// </summary>
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>()
                    {
                        new AlgoFilterItem(false, _MessageNormalText ),
                        new AlgoFilterItem(false, _MessageWarnText )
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
                    _MessageLevelFilterSourceUpdatedCommand =
                        new RelayCommand((o) =>
                        {
                            // Maps the checked items to levels. For example, with only the warning
                            // item checked this gives [Warn]; with both checked it gives [Normal,
                            // Warn]; with neither checked it gives an empty list, which becomes
                            // null below.
                            List<MessageLevel> filter = new List<MessageLevel>();
                            foreach (var filterItem in MessageFilterItems)
                            {
                                if ((string)filterItem.FilterProperty == _MessageNormalText)
                                {
                                    if (filterItem.IsChecked)
                                    {
                                        filter.Add(MessageLevel.Normal);
                                    }
                                }
                                else if ((string)filterItem.FilterProperty == _MessageWarnText)
                                {
                                    if (filterItem.IsChecked)
                                    {
                                        filter.Add(MessageLevel.Warn);
                                    }
                                }
                            }

                            if (filter.Count == 0)
                            {
                                this.MessageLevelFilter = null;
                            }
                            else
                            {
                                this.MessageLevelFilter = filter;
                            }

                            // Exposes to the UI whether a message filter is active.
                            HasSetMessageFilter = this.MessageLevelFilter != null;

                            // Waits 50 ms, then posts the refresh to the UI dispatcher. The
                            // continuation runs off the UI thread, so BeginInvoke is needed before
                            // the view is touched.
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
        public ToTargetLossDropViewModel(ToTargetLossViewModel parent) : base(DJXDStrategeSubType.DZZS, parent)
        {
            // The selection manager must exist before the view is configured, and it uses the same
            // SyncObject as the lock below.
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);

            // Locks the shared view while changing its settings. DeferRefresh batches these
            // changes into a single refresh when it is disposed.
            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    // With live filtering, InstanceFilter is re-run when Status or MsgLevel
                    // changes, so instances move in or out of the list without a manual Refresh.
                    InstanceView.LiveFilteringProperties.Add(nameof(StrategyInstanceViewModel.Status));
                    InstanceView.LiveFilteringProperties.Add(nameof(ToPriceOrderInstanceViewModel.MsgLevel));
                }
            }
        }

        /// <summary>
        /// The checks run in this order: account validity, status list, message list, then instance
        /// type. For example, with WrapStatusFilter = [Ready], an instance that is Executing
        /// returns false before its type is checked.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account,
                instance.AccountType))
            {
                return false;
            }

            if (WrapStatusFilter != null)
            {
                if (!WrapStatusFilter.Contains(instance.Status))
                {
                    return false;
                }
            }

            if (MessageLevelFilter != null)
            {
                if (this.MessageLevelFilter.IndexOf(((ToPriceOrderInstanceViewModel)instance).MsgLevel) == -1)
                {
                    return false;
                }
            }
            // A ToPriceOrder instance is kept only if it is of sub-type DZZS; any other kind of
            // instance falls through to the base filter.
            if (instance is ToPriceOrderInstanceViewModel)
            {
                var toStrategy = instance as ToPriceOrderInstanceViewModel;
                return toStrategy.InstanceType == DJXDStrategeSubType.DZZS;
            }
            return base.InstanceFilter(instance);
        }
        /// <summary>
        /// Selects the first instance in the filtered view when nothing is selected yet. The
        /// backing field is assigned directly, so no change notification is raised and no
        /// TabChangedEvent subscription is made. The loop always ends after at most one item.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            foreach (ToPriceOrderInstanceViewModel instanceViewModel in this.InstanceView)
            {
                if (_CurrentSelectedInstance != null)
                {
                    break;
                }

                _CurrentSelectedInstance = instanceViewModel;
                break;
            }

            // The value "1" is written by the IsAccountGroup setter. Setting the property here
            // schedules RefreshGroup and writes the same value back to the configuration.
            if (WHelper.GetConfigByKey(SettingConst.GUI_ToTargetLoss_DropCheck, "") == "1")
            {
                this.IsAccountGroup = true;
            }
        }

        private bool _IsAccountGroup = false;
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
                    OnPropertyChanged(nameof(IsAccountGroup));
                    // Grouping is rebuilt 50 ms later on the dispatcher, while the configuration
                    // is written at once as "1" or "0".
                    Task.Delay(50).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });
                    WHelper.ModifyConfiguration(SettingConst.GUI_ToTargetLoss_DropCheck, value == true ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// Does nothing here; grouping for this view comes only from RefreshGroup.
        /// </summary>
        protected override void DoGroup()
        {
        }
        /// <summary>
        /// Clears all existing group descriptions and live grouping properties, then adds Account
        /// grouping only if IsAccountGroup is true. Turning the option off therefore leaves the
        /// list ungrouped.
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

                        if (IsAccountGroup)
                        {
                            // Live grouping on Account moves an instance to a different group when
                            // its Account changes.
                            InstanceView.LiveGroupingProperties.Add("Account");
                            var groupby = new PropertyGroupDescription("Account");

                            InstanceView.GroupDescriptions.Add(groupby);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Ignores null and non-ToPriceOrder instances. An instance is selected only if the
        /// filtered view contains it, but the base call still runs for any ToPriceOrder instance.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;

            }
            ToPriceOrderInstanceViewModel newInstance = instance as ToPriceOrderInstanceViewModel;

            if (newInstance == null)
            {
                return;
            }

            if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains<ToPriceOrderInstanceViewModel>(newInstance))
            {
                this.CurrentSelectedInstance = newInstance;
            }

            base.SwitchToInstance(instance);
        }
        #region 按执行状态过滤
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
        /// A null value means instances of any status pass InstanceFilter.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter { get; set; }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;

        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    _WrapStatusFilterSourceUpdatedCommand =
                        new RelayCommand((o) =>
                        {
                            // Maps the checked items to statuses. For example, with Ready and
                            // Stopped checked this gives [Ready, Stopped], which hides Executing
                            // instances.
                            List<StrategyStatus> filter = new List<StrategyStatus>();
                            foreach (var filterItem in WrapStatusFilterItems)
                            {
                                if ((string)filterItem.FilterProperty == _WrapStatusReadyText)
                                {
                                    if (filterItem.IsChecked)
                                    {
                                        filter.Add(StrategyStatus.Ready);
                                    }
                                }
                                else if ((string)filterItem.FilterProperty == _WrapStatusExecutingText)
                                {
                                    if (filterItem.IsChecked)
                                    {
                                        filter.Add(StrategyStatus.Executing);
                                    }
                                }
                                else if ((string)filterItem.FilterProperty == _WrapStatusStopText)
                                {
                                    if (filterItem.IsChecked)
                                    {
                                        filter.Add(StrategyStatus.Stopped);
                                    }
                                }
                            }

                            if (filter.Count == 0)
                            {
                                this.WrapStatusFilter = null;
                            }
                            else
                            {
                                this.WrapStatusFilter = filter;
                            }

                            HasSetWrapStatusFilter = this.WrapStatusFilter != null;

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
        /// <summary>
        /// Refresh re-runs InstanceFilter over every item. It is done under SyncObject so it does
        /// not overlap with other code that locks the view.
        /// </summary>
        private void UpdateFilter()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    this.InstanceView.Refresh();
                }
            }
        }
        #endregion
    }
}
