/*
 * Manages the list of XDTP price-order instances. The base category class supplies InstanceView.
 * This class narrows it with user-chosen status and message-level filters, adds optional grouping
 * by account, and tracks the selected instance. Each filter command turns its check-box list into
 * a list of allowed values, null when nothing is checked, then schedules UpdateFilter on the UI
 * dispatcher so InstanceFilter is re-applied. The account-grouping choice is written to
 * configuration under its own key and restored in OnFirstLoad. Every change to InstanceView here
 * is made while holding InstanceView.SyncObject, which SelectionManager also receives.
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
    public class DownOverViewModel : ToPriceOrderStrategyCategoryBase<ToPriceOrderViewModel>
    {
        /// <summary>
        /// Backing field for the selection. OnFirstLoad fills it directly, without the notification
        /// or TabChangedEvent subscription the setter would add.
        /// </summary>
        private ToPriceOrderInstanceViewModel _CurrentSelectedInstance;
        public override ToPriceOrderInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                // Re-assigning the current instance is a no-op, with no PropertyChanged and no
                // tab-index update.
                if (_CurrentSelectedInstance != value)
                {
                    ToPriceOrderInstanceViewModel oldValue = _CurrentSelectedInstance;
                    // The old instance's TabChangedEvent is detached before the switch, so a
                    // deselected instance no longer drives this view model.
                    if (oldValue != null && oldValue.InstanceExtraViewModel != null)
                    {
                        oldValue.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");

                    // The new instance is marked IsShowingStat and subscribed only while the extra
                    // view is open. Otherwise it is just stored.
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    // Called after any real change, also when the new value is null.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        #region Wrap Status Filter

        /// <summary>
        /// Created on first read of WrapStatusFilterItems. The status command reads its IsChecked
        /// values from this same list.
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems;

        #region Property String

        /// <summary>
        /// Each key is both a status box label and the string the status command matches to choose
        /// Ready, Executing or Stopped.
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
                // First read builds three unchecked boxes. Since none is checked, no status filter
                // applies until the command runs with a box checked.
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
        /// Keys for the Normal and Warn message boxes, matched by string equality in the message
        /// command.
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
        /// Null means every MsgLevel passes. A non-null list keeps only instances whose MsgLevel it
        /// contains.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }

        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                // Both message boxes start unchecked, so no message filtering happens at first.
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
                    // The filter is rebuilt from scratch on each run. Example: only the normal box
                    // checked gives [Normal]; both checked gives [Normal, Warn].
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        List<MessageLevel> tempMessageLevelFilter = new List<MessageLevel>();

                        foreach (AlgoFilterItem item in MessageFilterItems)
                        {
                            // FilterProperty is cast to string. An item whose key matches neither
                            // constant is ignored.
                            if ((string)item.FilterProperty == _MessageNormalText)
                            {
                                if (item.IsChecked) tempMessageLevelFilter.Add(MessageLevel.Normal);
                            }
                            else if ((string)item.FilterProperty == _MessageWarnText)
                            {
                                if (item.IsChecked) tempMessageLevelFilter.Add(MessageLevel.Warn);
                            }
                        }

                        // With zero boxes checked the filter becomes null. An empty list would
                        // hide every instance instead of none.
                        if (tempMessageLevelFilter.Count == 0) MessageLevelFilter = null;
                        else MessageLevelFilter = tempMessageLevelFilter;

                        // Set true exactly when at least one message box is checked.
                        HasSetMessageFilter = MessageLevelFilter != null;

                        // Changing a filter list is not a property change on any item, so the view
                        // must be refreshed. The refresh is queued to the dispatcher, so it runs
                        // on the UI thread at least 50 ms later.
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

        public DownOverViewModel(ToPriceOrderViewModel parent) : base(DJXDStrategeSubType.XDTP, parent)
        {
            // The view's SyncObject is shared with SelectionManager, so both serialize their view
            // access on one lock.
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);

            lock (InstanceView.SyncObject)
            {
                // The settings below are applied inside one deferred refresh.
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    // With live filtering on Status and MsgLevel, an instance is re-filtered on
                    // its own when either value changes, without calling Refresh.
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
        }

        /// <summary>
        /// Order: account validity first, then the status list, then the message-level list, then
        /// the XDTP subtype check. Each step can reject the instance.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                // Example: with WrapStatusFilter [Executing], a Stopped instance is hidden. A null
                // filter skips this step.
                if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status)) return false;

                if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((ToPriceOrderInstanceViewModel)instance).MsgLevel))
                    return false;

                // A ToPriceOrderInstanceViewModel that passes the filters is kept only when its
                // subtype is XDTP.
                if (instance is ToPriceOrderInstanceViewModel) return (instance as ToPriceOrderInstanceViewModel).InstanceType == DJXDStrategeSubType.XDTP;

                // Only non-ToPriceOrder instances reach the base filter.
                return base.InstanceFilter(instance);
            }
            return false;
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);


            // When nothing is selected, the first item of the view is taken as the selection. The
            // field is written directly, so no event is hooked.
            foreach (ToPriceOrderInstanceViewModel item in InstanceView)
            {
                if (_CurrentSelectedInstance == null)
                {
                    _CurrentSelectedInstance = item;
                    break;
                }
            }


            // Only a stored "1" switches account grouping on. Setting the property here also
            // schedules RefreshGroup and saves "1" again.
            string config = WHelper.GetConfigByKey(SettingConst.GUI_ToPriceOrder_DownOverCheck);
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

                    // RefreshGroup is queued to the UI dispatcher at least 50 ms after the change.
                    // The task is kept in a local and never awaited.
                    var task = Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });

                    // Saved under the same key OnFirstLoad reads: "1" for on, "0" for off.
                    WHelper.ModifyConfiguration(SettingConst.GUI_ToPriceOrder_DownOverCheck, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Empty override. Grouping for this view is built by RefreshGroup when IsAccountGroup
        /// changes.
        /// </summary>
        protected override void DoGroup()
        {
        }

        /// <summary>
        /// Replaces the view's grouping in one deferred refresh, holding the view lock.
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
                        // Both the group descriptions and the live-grouping properties are
                        // cleared, so turning the flag off removes grouping entirely.
                        InstanceView.GroupDescriptions.Clear();

                        InstanceView.LiveGroupingProperties.Clear();
                        // When on, groups are keyed by Account and kept live, so an instance whose
                        // Account changes is regrouped automatically.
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
			// Returns without calling the base method for null or for instances of another type.
			if (instance == null) return;

			ToPriceOrderInstanceViewModel newInstance = instance as ToPriceOrderInstanceViewModel;
			if (newInstance == null) return;

			// The instance becomes selected only if the view currently yields it, that is, if it
			// passes InstanceFilter. A filtered-out instance is still passed to the base method.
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
        /// Null means no status restriction.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter { get; set; }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // The status filter is rebuilt from the checked boxes. Example: Ready alone
                    // gives [Ready]; none checked gives null. The same deferred UpdateFilter then
                    // follows.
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
        /// Re-evaluates every item against InstanceFilter under the view lock. It does nothing if
        /// InstanceView is null.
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
