/*
 * Manages the list of CDFT price-order instances. The base category class supplies InstanceView.
 * This class narrows it with user-chosen status and message-level filters, adds optional grouping
 * by account, and tracks the selected instance. The SourceUpdated commands turn the check-box
 * lists (WrapStatusFilterItems, MessageFilterItems) into filter lists, then schedule UpdateFilter
 * on the UI dispatcher so InstanceFilter is re-run for every item. The account-grouping choice is
 * written to configuration and restored in OnFirstLoad. Every change to InstanceView here is made
 * while holding InstanceView.SyncObject, the same lock handed to SelectionManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class BounceBackViewModel : ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>
    {
        /// <summary>
        /// Backing field for the selection. OnFirstLoad writes it directly, so that first pick
        /// raises no PropertyChanged and hooks no TabChangedEvent.
        /// </summary>
        private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;
        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                // Assigning the instance already selected does nothing: no notification and no
                // tab-index update.
                if (_CurrentSelectedInstance != value)
                {
                    ToPriceOrderInstanceViewModel oldValue = _CurrentSelectedInstance;
                    // The previous instance is unhooked first, so its tab changes stop reaching
                    // this view model once it is no longer selected.
                    if (oldValue != null && oldValue.InstanceExtraViewModel != null)
                    {
                        oldValue.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");

                    // The new instance gets IsShowingStat and a TabChangedEvent subscription only
                    // while the extra view is showing. Otherwise it is stored with no
                    // subscription.
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    // Runs on every real change, including a change to null.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        #region Wrap Status Filter

        /// <summary>
        /// Built lazily by WrapStatusFilterItems. The status command then reads that same list to
        /// see which boxes are checked.
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems;

        #region Property String

        /// <summary>
        /// These resource keys serve two roles: each is the label of a status check box, and the
        /// status command compares FilterProperty against it to choose a StrategyStatus.
        /// </summary>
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

        #endregion

        public override int LayoutRegionCount
        {
            get
            {
                return 2;
            }
        }

        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                // Built on first read with all three boxes unchecked, in the order Ready,
                // Executing, Stopped. With nothing checked, WrapStatusFilter stays null and every
                // status passes.
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>()
                    {
                        new AlgoFilterItem(false, _WrapStatusReadyText),
                        new AlgoFilterItem(false, _WrapStatusExecutingText),
                        new AlgoFilterItem(false, _WrapStatusStopText),
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        #endregion

        private List<string> SymbolFilter { get; set; }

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

        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        private IList<AlgoFilterItem> _MessageFilterItems;

        #region Property String

        /// <summary>
        /// Keys for the two message-level boxes, matched by string value in
        /// MessageLevelFilterSourceUpdatedCommand.
        /// </summary>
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

        #endregion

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

        /// <summary>
        /// Null means no message-level restriction. Otherwise InstanceFilter only lets through
        /// instances whose MsgLevel is in this list.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }

        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                // Both boxes start unchecked, so the message filter starts off.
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
                    // Rebuilds the message filter from scratch each time it runs. For example,
                    // only the warning box checked gives [Warn]; both checked gives [Normal,
                    // Warn].
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        List<MessageLevel> tempMessageLevelFilter = new List<MessageLevel>();

                        foreach (AlgoFilterItem item in MessageFilterItems)
                        {
                            // FilterProperty is cast to string and compared by value against the
                            // resource key. An item matching neither key adds nothing.
                            if ((string)item.FilterProperty == _MessageNormalText)
                            {
                                if (item.IsChecked) tempMessageLevelFilter.Add(MessageLevel.Normal);
                            }
                            else if ((string)item.FilterProperty == _MessageWarnText)
                            {
                                if (item.IsChecked) tempMessageLevelFilter.Add(MessageLevel.Warn);
                            }
                        }

                        // An empty selection is stored as null, not as an empty list. An empty
                        // list would make Contains fail for every instance and hide them all.
                        if (tempMessageLevelFilter.Count == 0) MessageLevelFilter = null;
                        else MessageLevelFilter = tempMessageLevelFilter;

                        // True exactly when at least one message box is checked.
                        HasSetMessageFilter = MessageLevelFilter != null;

                        // Filter lists are not live-shaped properties, so the view has to be
                        // refreshed explicitly. The refresh runs at least 50 ms later and goes
                        // through the application dispatcher, which puts it on the UI thread
                        // wherever the continuation runs.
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

        public BounceBackViewModel(ToPriceOrderViewModel parent) : base(DJXDStrategeSubType.CDFT, parent)
        {
            // SelectionManager is given the view's own SyncObject, so its access to the view and
            // this class's view changes share one lock.
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);

            lock (InstanceView.SyncObject)
            {
                // DeferRefresh collects the settings below into one refresh when the using block
                // ends.
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    // Registering Status and MsgLevel as live-filtering properties re-evaluates an
                    // instance when either of those values changes on it, with no full Refresh.
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
        }

        /// <summary>
        /// Checks run in order: account validity, status filter, message-level filter, then
        /// subtype. An instance with an invalid account is rejected before any filter is looked at.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                // Example: with WrapStatusFilter [Ready, Stopped], an Executing instance is
                // hidden. With the filter null, this check is skipped.
                if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status)) return false;

                if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel))
                    return false;

                // Any ToPriceOrderInstanceViewModel that gets this far is kept only if its subtype
                // is CDFT.
                if (instance is ToPriceOrderInstanceViewModel) return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.CDFT;

                // Only instances of other types fall through to the base filter.
                return base.InstanceFilter(instance);
            }
            return false;
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);


            // If nothing is selected yet, the first item in the view's current order is picked.
            // Assigning the field directly bypasses the setter's event wiring.
            foreach (ToPriceOrderInstanceViewModel item in InstanceView)
            {
                if (_CurrentSelectedInstance == null)
                {
                    _CurrentSelectedInstance = item;
                    break;
                }
            }


            // A stored "1" turns account grouping on. Any other value, or no value, leaves it off.
            // Going through the property setter also schedules RefreshGroup and writes "1" back.
            string config = WHelper.GetConfigByKey(SettingConst.GUI_ToPriceOrder_BounceBackCheck);
            if (config == "1")
            {
                IsAccountGroup = true;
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

                    // The grouping rebuild runs on the UI dispatcher at least 50 ms after the flag
                    // changes. The returned task is not awaited.
                    var task = Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });

                    // The choice is saved under the same key that OnFirstLoad reads: "1" for on,
                    // "0" for off.
                    WHelper.ModifyConfiguration(SettingConst.GUI_ToPriceOrder_BounceBackCheck, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Has no body. Grouping for this view comes from RefreshGroup, driven by IsAccountGroup.
        /// </summary>
        protected override void DoGroup()
        {
        }

        /// <summary>
        /// Rebuilds the view's grouping under the view lock, inside a single deferred refresh.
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
                        // Existing group descriptions and live-grouping properties are cleared
                        // first, so turning the flag off leaves the view ungrouped.
                        InstanceView.GroupDescriptions.Clear();

                        InstanceView.LiveGroupingProperties.Clear();
                        // When on, items are grouped by Account. With live grouping, an instance
                        // whose Account changes moves to its new group without a full refresh.
                        if (IsAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("Account");
                            PropertyGroupDescription group = new PropertyGroupDescription("Account");
                            InstanceView.GroupDescriptions.Add(group);
                        }
                    }
                }
            }
        }

		public override void SwitchToInstance(StrategyInstanceViewModel instance)
		{
			// A null instance, or one that is not a ToPriceOrderInstanceViewModel, returns early
			// without calling the base method.
			if (instance == null) return;

			ToPriceOrderInstanceViewModel newInstance = instance as ToPriceOrderInstanceViewModel;
			if (newInstance == null) return;

			// The selection changes only if the instance is among the items the view currently
			// yields, that is, those passing InstanceFilter. An instance hidden by a filter is
			// still passed to the base method.
			if (InstanceView.Cast<ToPriceOrderInstanceViewModel>().Contains(newInstance))
			{
				CurrentSelectedInstance = newInstance;
			}

			base.SwitchToInstance(instance);
		}

        #region Wrap Status Filter

        private bool _HasSetWrapStatusFilter;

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
        /// Null means no status restriction. This mirrors MessageLevelFilter.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter { get; set; }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Rebuilds the status filter from the check boxes. For example, Ready and
                    // Stopped checked gives [Ready, Stopped]; none checked sets WrapStatusFilter
                    // to null. It then schedules the same deferred UpdateFilter as the message
                    // command.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        List<StrategyStatus> tempWrapStatusFilter = new List<StrategyStatus>();

                        foreach (AlgoFilterItem item in WrapStatusFilterItems)
                        {
                            if ((string)item.FilterProperty == _WrapStatusReadyText)
                            {
                                if (item.IsChecked) tempWrapStatusFilter.Add(StrategyStatus.Ready);
                            }
                            else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked) tempWrapStatusFilter.Add(StrategyStatus.Executing);
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopText)
                            {
                                if (item.IsChecked) tempWrapStatusFilter.Add(StrategyStatus.Stopped);
                            }
                        }

                        if (tempWrapStatusFilter.Count == 0) WrapStatusFilter = null;
                        else WrapStatusFilter = tempWrapStatusFilter;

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

        /// <summary>
        /// Re-runs InstanceFilter over every item while holding the view lock. It does nothing if
        /// InstanceView has not been created.
        /// </summary>
        private void UpdateFilter()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject) InstanceView.Refresh();
            }
        }

        #endregion
    }
}
