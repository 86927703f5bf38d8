/*
 * Presents the strategy instances of subtype DLXD for the amount-order parent in a shared
 * collection view. It offers status and message-level filters, optional grouping by account and a
 * tracked current selection. The filter commands turn checked filter items into lists that
 * InstanceFilter reads, then refresh the view on the UI dispatcher after a 50 ms delay. Grouping
 * follows the same delayed path and saves its on/off state in configuration. Changes to the view's
 * shape are made under InstanceView.SyncObject, the same object handed to the selection manager.
 * Selecting an instance moves the TabChangedEvent subscription from the old instance to the new
 * one.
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
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class EstimatedTotalAmountExceededViewModel : ToPriceOrderStrategyCategoryBase<ToAmountOrderViewModel>
    {
        /// <summary>
        /// OnFirstLoad writes this field directly, which skips the setter's change event and event
        /// subscription.
        /// </summary>
        private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;
        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            // The old instance is detached before the swap, so its tab changes stop reaching this
            // view model.
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    var originalInstance = _CurrentSelectedInstance;
                    if (originalInstance != null && originalInstance.InstanceExtraViewModel != null)
                    {
                        originalInstance.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    // The new instance is flagged to show statistics and attached only while the
                    // extra view is shown. A selection made with the extra view hidden gets no
                    // TabChangedEvent handler.
                    if (value != null && this.IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }
                    // Runs on every real change of selection, including a change to null.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        public EstimatedTotalAmountExceededViewModel(ToAmountOrderViewModel parent)
            : base(DJXDStrategeSubType.DLXD, parent)
        {
            // The selection manager receives the view's SyncObject, so its locking and the locked
            // blocks in this class use the same monitor.
            this.SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            lock (this.InstanceView.SyncObject)
            {
                // DeferRefresh batches the live-shaping settings, so the view refreshes once, when
                // the using block disposes it.
                using (var deferRefresh = this.InstanceView.DeferRefresh())
                {
                    this.InstanceView.IsLiveSorting = true;
                    this.InstanceView.IsLiveFiltering = true;
                    // With live filtering on, a change to Status or MsgLevel on an item re-applies
                    // the filter to that item without a full Refresh.
                    this.InstanceView.LiveFilteringProperties.Add("Status");
                    this.InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order: account validity, then the status filter, then the
        /// message-level filter, then the subtype. A null filter list means no restriction. For
        /// example, a WrapStatusFilter holding only Ready rejects an Executing instance before its
        /// subtype is looked at. Only instances that are not ToPriceOrderInstanceViewModel reach
        /// the base filter.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!CATSAdapter.CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                return false;
            }
            if (this.WrapStatusFilter != null && !this.WrapStatusFilter.Contains(instance.Status))
            {
                return false;
            }
            // This cast is unconditional, so while a message filter is set, every instance
            // reaching this line must be a ToPriceOrderInstanceViewModel.
            if (this.MessageLevelFilter != null && !this.MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel))
            {
                return false;
            }
            if (instance is ToPriceOrderInstanceViewModel)
            {
                return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.DLXD;
            }

            return base.InstanceFilter(instance);
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            // Takes only the first item in the view's current filtered and sorted order, because
            // the loop breaks after one pass whether or not a selection already existed. With an
            // empty view the selection stays null.
            foreach (ToPriceOrderInstanceViewModel instanceViewModel in this.InstanceView)
            {
                if (this._CurrentSelectedInstance == null)
                {
                    this._CurrentSelectedInstance = instanceViewModel;
                }
                break;
            }
            // Only the exact stored value "1" restores grouping. Going through the IsAccountGroup
            // setter schedules RefreshGroup and writes "1" back to configuration. Any other value
            // leaves grouping off and does not touch the view.
            bool result = WHelper.GetConfigByKey(SettingConst.GUI_ToAmountOrder_EstimatedTotalAmountExceededCheck) == "1";
            if (result)
            {
                this.IsAccountGroup = true;
            }
        }

        private bool _IsAccountGroup;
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
                    // The continuation runs at least 50 ms later, off the UI thread, so
                    // BeginInvoke moves RefreshGroup onto the application dispatcher.
                    // Configuration is written on the line below straight away, before the view is
                    // regrouped.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            RefreshGroup();//会刷新界面
                        });
                    });
                    WHelper.ModifyConfiguration(SettingConst.GUI_ToAmountOrder_EstimatedTotalAmountExceededCheck, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        protected override void DoGroup()
        {
        }

        /// <summary>
        /// Rebuilds grouping from scratch under the view's lock. Group descriptions and live
        /// grouping properties are cleared, then Account is added back only when IsAccountGroup is
        /// true, so switching it off leaves a flat list. Live grouping on Account moves an item to
        /// its new group if its Account changes later.
        /// </summary>
        private void RefreshGroup()
        {
            if (InstanceView == null)
            {
                return;
            }
            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveGrouping = true;
                    InstanceView.GroupDescriptions.Clear();
                    InstanceView.LiveGroupingProperties.Clear();
                    if (IsAccountGroup)
                    {
                        InstanceView.LiveGroupingProperties.Add("Account");
                        PropertyGroupDescription pdesc = new PropertyGroupDescription("Account");
                        InstanceView.GroupDescriptions.Add(pdesc);
                    }
                }
            }
        }

        /// <summary>
        /// Null instances and instances that are not ToPriceOrderInstanceViewModel are ignored
        /// outright.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }
            ToPriceOrderInstanceViewModel vm = instance as ToPriceOrderInstanceViewModel;
            if (vm == null)
            {
                return;
            }
            // A linear scan of the filtered view: the selection moves only if the instance is
            // currently visible. The base switch below still runs for a hidden instance.
            if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(vm))
            {
                CurrentSelectedInstance = vm;
            }
            base.SwitchToInstance(instance);
        }




        /// <summary>
        /// Null means no status filtering. Only WrapStatusFilterSourceUpdatedCommand assigns it.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter { get; set; }

        private bool _HasSetWrapStatusFilter;
        public bool HasSetWrapStatusFilter
        {
            get
            {
                return this._HasSetWrapStatusFilter;
            }
            set
            {
                if (this._HasSetWrapStatusFilter != value)
                {
                    this._HasSetWrapStatusFilter = value;
                    OnPropertyChanged("HasSetWrapStatusFilter");
                }
            }
        }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Each item is matched by its FilterProperty string against the three resource
                    // keys below, so these comparisons and the keys used to build
                    // WrapStatusFilterItems must stay the same. With no box checked, the filter
                    // becomes null and every status passes, rather than every instance being
                    // hidden. HasSetWrapStatusFilter then mirrors whether a filter is in force.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        List<StrategyStatus> statuses = new List<StrategyStatus>();
                        foreach (AlgoFilterItem item in WrapStatusFilterItems)
                        {
                            if ((string)item.FilterProperty == _WrapStatusReadyText)
                            {
                                if (item.IsChecked)
                                {
                                    statuses.Add(StrategyStatus.Ready);
                                }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked)
                                {
                                    statuses.Add(StrategyStatus.Executing);
                                }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopText)
                            {
                                if (item.IsChecked)
                                {
                                    statuses.Add(StrategyStatus.Stopped);
                                }
                            }
                        }
                        if (statuses.Count == 0)
                        {
                            this.WrapStatusFilter = null;
                        }
                        else
                        {
                            this.WrapStatusFilter = statuses;
                        }
                        this.HasSetWrapStatusFilter = (this.WrapStatusFilter != null);
                        // The refresh runs at least 50 ms later on the UI dispatcher, where
                        // UpdateFilter re-evaluates InstanceFilter for every item.
                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                UpdateFilter();
                            });
                        });
                    });
                }
                return this._WrapStatusFilterSourceUpdatedCommand;
            }
        }
        private IList<AlgoFilterItem> _WrapStatusFilterItems;

        private static string _WrapStatusReadyText
        {
            get
            {
                return "Res_BeReady";
            }
        }
        private static string _WrapStatusExecutingText
        {
            get
            {
                return "Res_InOperation";
            }
        }
        private static string _WrapStatusStopText
        {
            get
            {
                return "Res_Stopped";
            }
        }
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                // Created on first read and then reused, so the checked state held in the items
                // survives later reads. All items start unchecked, which matches the null filter.
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem> 
                    { 
                        new AlgoFilterItem(false,_WrapStatusReadyText),
                        new AlgoFilterItem(false, _WrapStatusExecutingText), 
                        new AlgoFilterItem(false, _WrapStatusStopText),
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        private List<string> SymbolFilter { get; set; }
        private bool _HasSetFutureSymbolFilter;
        public bool HasSetFutureSymbolFilter
        {
            get
            {
                return this._HasSetFutureSymbolFilter;
            }
            set
            {
                if (this._HasSetFutureSymbolFilter != value)
                {
                    this._HasSetFutureSymbolFilter = value;
                    OnPropertyChanged("HasSetFutureSymbolFilter");
                }
            }
        }

        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        private static string _MessageNormalText
        {
            get
            {
                return "Res_GeneralNews";
            }
        }
        private static string _MessageWarnText
        {
            get
            {
                return "Res_WarningMessage";
            }
        }

        private bool _HasSetMessageFilter;
        public bool HasSetMessageFilter
        {
            get
            {
                return this._HasSetMessageFilter;
            }
            set
            {
                if (this._HasSetMessageFilter != value)
                {
                    this._HasSetMessageFilter = value;
                    OnPropertyChanged("HasSetMessageFilter");
                }
            }
        }

        /// <summary>
        /// Null means every message level passes. The command below can only put Normal and Warn
        /// into it.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }

        private ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Follows the same pattern as the status filter. Checked items become levels,
                    // none checked clears the filter to null, and the view refreshes through the
                    // same delayed dispatch.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        List<MessageLevel> levels = new List<MessageLevel>();
                        foreach (AlgoFilterItem item in MessageFilterItems)
                        {
                            if ((string)item.FilterProperty == _MessageNormalText)
                            {
                                if (item.IsChecked)
                                {
                                    levels.Add(MessageLevel.Normal);
                                }
                            }
                            else if ((string)item.FilterProperty == _MessageWarnText)
                            {
                                if (item.IsChecked)
                                {
                                    levels.Add(MessageLevel.Warn);
                                }
                            }
                        }
                        if (levels.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = levels;
                        }
                        HasSetMessageFilter = (MessageLevelFilter != null);
                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                UpdateFilter();
                            });
                        });
                    });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        private IList<AlgoFilterItem> _MessageFilterItems;
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem> 
                    {   new AlgoFilterItem(false,_MessageNormalText),
                        new AlgoFilterItem(false, _MessageWarnText),
                    };
                }
                return _MessageFilterItems;
            }
        }

        /// <summary>
        /// Refresh re-runs InstanceFilter over every item and rebuilds the view. Holding SyncObject
        /// keeps the refresh from overlapping other work done under that lock. The method returns
        /// quietly if the view does not exist.
        /// </summary>
        private void UpdateFilter()
        {
            if (this.InstanceView == null)
            {
                return;
            }
            lock (this.InstanceView.SyncObject)
            {
                this.InstanceView.Refresh();
            }
        }
    }
}
