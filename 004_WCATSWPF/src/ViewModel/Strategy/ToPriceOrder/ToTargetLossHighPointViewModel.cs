/*
 * Drives the ZZZS stop-loss tab of its ToTargetLossViewModel parent. It narrows the instance view
 * to ZZZS price-order instances whose account is valid and which pass two optional filters, one on
 * status and one on message level, and it can group rows by account. Each filter command turns
 * checked AlgoFilterItem entries into a StrategyStatus or MessageLevel list. The command then
 * schedules a view refresh on the UI dispatcher, so every row is checked again against
 * InstanceFilter. The account-grouping choice is read from configuration on first load and written
 * back on each change. View changes are made under InstanceView.SyncObject, the same lock handed
 * to the selection manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Mvvm;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class ToTargetLossHighPointViewModel : ToPriceOrderStrategyCategoryBase<ToTargetLossViewModel>
    {
        #region 当前实例
        private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// Moves the TabChangedEvent subscription from the previous instance to the new one, so
        /// only the selected instance's extra view reaches the handler. The new instance is hooked,
        /// and has IsShowingStat set, only while IsShowingInstanceExtraView is true.
        /// SetInstanceExtraViewTabIndex still runs when the new value is null.
        /// </summary>
        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }

            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    // The handler is removed from the old instance before the field is replaced;
                    // otherwise a deselected instance would keep calling into this model.
                    var last = _CurrentSelectedInstance;
                    if (last != null && last.InstanceExtraViewModel != null)
                    {
                        last.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged(nameof(CurrentSelectedInstance));
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    this.SetInstanceExtraViewTabIndex();
                }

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

        /// <summary>
        /// The base receives the ZZZS subtype. The selection manager shares the view's SyncObject,
        /// so its access and the view changes below are serialized. Live filtering on Status and
        /// MsgLevel re-evaluates a row when either of those values changes, and InstanceFilter
        /// reads both of them. DeferRefresh batches these settings into a single refresh when it is
        /// disposed.
        /// </summary>
        public ToTargetLossHighPointViewModel(ToTargetLossViewModel parent)
               : base(DJXDStrategeSubType.ZZZS, parent)
        {
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
        }

        #region 条件筛选
        /// <summary>
        /// These resource keys are both the captions of the status checkboxes and the values that
        /// WrapStatusFilterSourceUpdatedCommand matches to StrategyStatus members. A caption that
        /// does not match in both places can never be selected.
        /// </summary>
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }
        private static string _WrapStatusStopText { get { return "Res_Stopped"; } }
        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    // Built once on first read and then reused, so the checked state of each item
                    // survives between command runs.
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
        private bool _HasSetFutureSymbolFilter;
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
        private List<string> SymbolFilter { get; set; }

        public StrategyInstanceSelectionManager SelectionManager { get; set; }
        #endregion

        #region 消息集合添加条件筛选
        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }
        /// <summary>
        /// True while a message-level filter is in force; only the message filter command sets it.
        /// </summary>
        private bool _HasSetMessageFilter;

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
                    // Collects the checked message levels. If nothing is checked, the filter
                    // becomes null, which means no restriction rather than hiding every row. For
                    // example, if only the normal item is checked the filter is [Normal], and Warn
                    // rows are hidden. The refresh runs at least 50 ms after the command returns,
                    // and it is marshalled to the dispatcher because the ContinueWith continuation
                    // runs on a pool thread.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        var selected = new List<MessageLevel>();
                        foreach (var filterItem in MessageFilterItems)
                        {
                            if (filterItem.FilterProperty == _MessageNormalText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    selected.Add(MessageLevel.Normal);
                                }
                            }
                            else if (filterItem.FilterProperty == _MessageWarnText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    selected.Add(MessageLevel.Warn);
                                }
                            }
                        }
                        if (selected.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = selected;
                        }
                        HasSetMessageFilter = MessageLevelFilter != null;
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.UpdateFilter();
                            }));
                        });
                    });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        #endregion

        private bool _IsAccountGroup;

        /// <summary>
        /// Checks run in this order: account validity, then status filter, then message-level
        /// filter, then subtype. The first failing check rejects the row. For example, with the
        /// status filter [Ready], an Executing instance returns false before its message level is
        /// looked at. A null filter lets every value through.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            var isvalide = CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType);
            if (!isvalide)
                return false;
            if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status))
            {
                return false;
            }

            if (MessageLevelFilter != null && MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel) == false)
            {
                return false;
            }

            // A ToPriceOrderInstanceViewModel that got this far is kept only if its InstanceType
            // is ZZZS, and the base filter is never consulted for it. Other instance types fall
            // through to the base.
            if (instance is ToPriceOrderInstanceViewModel)
            {
                return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.ZZZS;
            }

            return base.InstanceFilter(instance);
        }
        /// <summary>
        /// When nothing is selected yet, the first row of the view becomes the selection. Writing
        /// the backing field directly raises no PropertyChanged and sets up no TabChangedEvent
        /// subscription. Only a stored "1" turns grouping on. A missing key yields "" and leaves
        /// grouping off. Setting IsAccountGroup also writes "1" back and schedules RefreshGroup.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            foreach (var item in InstanceView)
            {
                if (_CurrentSelectedInstance != null)
                    break;
                _CurrentSelectedInstance = item as ToPriceOrderInstanceViewModel;
                break;
            }
            var hasset = WHelper.GetConfigByKey(SettingConst.GUI_ToTargetLoss_HighPointCheck, "");
            if (hasset == "1")
                IsAccountGroup = true;

        }
        /// <summary>
        /// On a change, the config key is written as "1" or "0" at once. The regrouping runs later
        /// on the dispatcher, after a 50 ms delay.
        /// </summary>
        public bool IsAccountGroup
        {
            get { return _IsAccountGroup; }
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged(nameof(IsAccountGroup));

                    Task.Delay(50).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });


                    WHelper.ModifyConfiguration(SettingConst.GUI_ToTargetLoss_HighPointCheck, _IsAccountGroup ? "1" : "0");
                }
            }
        }
        /// <summary>
        /// Overridden with an empty body. Grouping for this tab comes only from RefreshGroup.
        /// </summary>
        protected override void DoGroup()
        {

        }
        /// <summary>
        /// Clears all existing group descriptions and live grouping properties before adding
        /// Account again, so repeated calls never stack groups. Turning grouping off leaves the
        /// view ungrouped. With live grouping on Account, a row moves to a different group when its
        /// Account changes.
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
                            InstanceView.LiveGroupingProperties.Add("Account");

                            PropertyGroupDescription propDesc = new PropertyGroupDescription("Account");

                            InstanceView.GroupDescriptions.Add(propDesc);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns without calling the base when the argument is null or not a
        /// ToPriceOrderInstanceViewModel. The instance becomes the current selection only if it is
        /// among the rows the filtered view currently yields. The base call happens whether or not
        /// that is the case.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }
            var instance1 = instance as ToPriceOrderInstanceViewModel;
            if (instance1 == null)
            {
                return;
            }
            if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(instance1))
            {
                this.CurrentSelectedInstance = instance1;
            }
            base.SwitchToInstance(instance);
        }


        #region 条件筛选
        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        /// <summary>
        /// True while a status filter is in force; only the status filter command sets it.
        /// </summary>
        private bool _HasSetWrapStatusFilter;
        public bool HasSetWrapStatusFilter
        {
            get { return _HasSetWrapStatusFilter; }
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
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Turns checked status items into a StrategyStatus list. For example, Ready
                    // and Stopped checked gives [Ready, Stopped], and Executing rows are hidden.
                    // With nothing checked the filter is null and all statuses are shown. The
                    // refresh is delayed and dispatched in the same way as the message filter
                    // command.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        var selected = new List<StrategyStatus>();
                        foreach (var filterItem in WrapStatusFilterItems)
                        {
                            if (filterItem.FilterProperty == _WrapStatusReadyText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    selected.Add(StrategyStatus.Ready);
                                }
                            }
                            else if (filterItem.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    selected.Add(StrategyStatus.Executing);
                                }
                            }
                            else if (filterItem.FilterProperty == _WrapStatusStopText)
                            {
                                if (filterItem.IsChecked)
                                {
                                    selected.Add(StrategyStatus.Stopped);
                                }
                            }
                        }
                        if (selected.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = selected;
                        }
                        HasSetWrapStatusFilter = WrapStatusFilter != null;
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.UpdateFilter();
                            }));
                        });
                    });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }
        /// <summary>
        /// Refreshes under SyncObject so that re-filtering cannot interleave with other view
        /// changes guarded by the same lock.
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
        #endregion
    }
}
