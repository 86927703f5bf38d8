/*
 * Drives the strategy grid for tracking-limit instances of the ZTMR kind and the detail panel
 * beneath it. Rows in the shared InstanceView are filtered by account validity, checked run
 * statuses and checked message levels, and can be grouped by account. Filter checkboxes feed
 * RelayCommands that rebuild a status or level list. After a 50 ms delay, the view is refreshed on
 * the UI dispatcher, which re-runs InstanceFilter for every row. The selected instance, the
 * panel's visibility and InstanceExtraViewTabIndex are kept in step: their setters call
 * SetInstanceExtraViewTabIndex, and the selected instance's TabChangedEvent writes tab changes
 * back into the index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using System.Windows;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    public class TrackingLimitZTMRViewModel : StrategyCategoryViewModel
    {
        private TrackingLimitInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// The setter moves the TabChangedEvent handler from the old instance to the new one, so
        /// only the selected instance's tab changes reach InstanceExtraViewTabIndex. Without the
        /// unsubscribe, a row that is no longer selected could still move the index.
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
                    TrackingLimitInstanceViewModel oldInstance = _CurrentSelectedInstance;
                    if (oldInstance != null && oldInstance.InstanceExtraViewModel != null)
                    {
                        oldInstance.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    // The InstanceExtraViewModel null check comes after IsShowingStat is set, so a
                    // view model that exists once the flag is set still receives the handler. When
                    // the panel is hidden, no handler is attached here.
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;
                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }
                    // Applies the current tab index to the newly selected row's extra view, so
                    // switching rows keeps the same tab open.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        #region Filter




        #region WrapStatus
        /// <summary>
        /// These resource keys serve as the filter items' FilterProperty and are compared again in
        /// WrapStatusFilterSourceUpdatedCommand to map a checkbox back to a StrategyStatus. Both
        /// sides read these properties, so a key only changes here.
        /// </summary>
        private static string _WrapStatusReadyText => "Res_BeReady";
        private static string _WrapStatusExecutingText => "Res_InOperation";
        private static string _WrapStatusStopText => "Res_Stopped";

        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        /// <summary>
        /// Built lazily with every item unchecked. All unchecked makes WrapStatusFilter null, which
        /// means no status filtering.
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
                        new AlgoFilterItem(false, _WrapStatusStopText),
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        private List<string> SymbolFilter { get; set; }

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
                    OnPropertyChanged("HasSetFutureSymbolFilter");
                }
            }
        }

        public StrategyInstanceSelectionManager SelectionManager { get; set; }


        private bool _IsAccountGroup;
        /// <summary>
        /// Live sorting and filtering are enabled with Status and MsgLevel as live properties, so a
        /// row is re-filtered when either value changes without a full Refresh. DeferRefresh
        /// batches these settings into one refresh when it is disposed.
        /// </summary>
        public TrackingLimitZTMRViewModel() : base(StrategyType.Track_Limit)
        {
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            lock (this.InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }

            // _IsAccountGroup starts false, so this assignment runs the setter. It schedules
            // RefreshGroup and writes "1" to the account-group setting.
            IsAccountGroup = true;
        }

        /// <summary>
        /// Checks run in a fixed order: account validity, then the status list, then the
        /// message-level list, then the instance kind. A null list skips its check. For example,
        /// with only Ready checked, WrapStatusFilter is [Ready], and an Executing row returns false
        /// here.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {

            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                if (WrapStatusFilter != null && !WrapStatusFilter.Contains(instance.Status))
                {
                    return false;
                }
                if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((TrackingLimitInstanceViewModel)instance).MsgLevel))
                {
                    return false;
                }
                // TrackingLimit rows pass only when their InstanceType is ZTMR.
                // base.InstanceFilter is reached only for rows of another view-model type.
                if (instance is TrackingLimitInstanceViewModel)
                {
                    return (instance as TrackingLimitInstanceViewModel).InstanceType == TrackingLimitInstanceType.ZTMR;
                }
                return base.InstanceFilter(instance);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 是否账户分组显示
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

                    // The continuation runs on a thread-pool thread, so BeginInvoke hands
                    // RefreshGroup to the UI dispatcher, where the view's grouping is changed.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });

                    // Runs immediately on the setter's thread, before the delayed regroup, storing
                    // "1" when grouping is on and "0" when off.
                    WHelper.ModifyConfiguration(Const.SettingConst.GUI_GridTrade_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Clears all grouping first, then re-adds Account as both a live-grouping property and a
        /// group description when IsAccountGroup is true. When IsAccountGroup is false, the view is
        /// left ungrouped. Live grouping moves a row to another group when its Account changes.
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
                            InstanceView.LiveGroupingProperties.Add(nameof(StrategyInstanceViewModel.Account));
                            var g1 = new System.Windows.Data.PropertyGroupDescription(nameof(StrategyInstanceViewModel.Account));
                            InstanceView.GroupDescriptions.Add(g1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null input and instances that are not TrackingLimitInstanceViewModel are ignored
        /// entirely. Enumerating InstanceView yields only rows that pass the current filter, so a
        /// hidden row is not selected here. base.SwitchToInstance is still called for it.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }
            var _inst = instance as TrackingLimitInstanceViewModel;
            if (_inst == null)
            {
                return;
            }
            if (InstanceView.Cast<TrackingLimitInstanceViewModel>().Contains(_inst))
            {
                this.CurrentSelectedInstance = _inst;
            }
            base.SwitchToInstance(instance);
        }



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
                    OnPropertyChanged("HasSetWrapStatusFilter");
                }
            }
        }

        /// <summary>
        /// A null value means no status filter. Otherwise only rows whose Status is in the list
        /// pass InstanceFilter.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter { get; set; }

        private System.Windows.Input.ICommand _WrapStatusFilterSourceUpdatedCommand;
        public System.Windows.Input.ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Each checked item is mapped to its status by comparing FilterProperty with
                    // the resource keys. For example, with Ready and Stopped checked, the list is
                    // [Ready, Stopped] and HasSetWrapStatusFilter becomes true. With nothing
                    // checked, the filter is null and the flag false. The view is then refreshed
                    // after the same 50 ms dispatcher hop used for grouping.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        var sf = new List<StrategyStatus>();
                        foreach (AlgoFilterItem item in WrapStatusFilterItems)
                        {
                            if ((string)item.FilterProperty == _WrapStatusReadyText)
                            {
                                if (item.IsChecked)
                                {
                                    sf.Add(StrategyStatus.Ready);
                                }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked)
                                {
                                    sf.Add(StrategyStatus.Executing);

                                }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopText)
                            {
                                if (item.IsChecked)
                                {
                                    sf.Add(StrategyStatus.Stopped);
                                }
                            }
                        }
                        if (sf.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = sf;
                        }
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
        /// Refresh re-runs InstanceFilter over every row. It is done under SyncObject, the same
        /// lock the constructor and RefreshGroup hold while changing the view.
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



        #endregion

        #region MessageLevel
        /// <summary>
        /// Resource keys used as FilterProperty values and matched again in
        /// MessageLevelFilterSourceUpdatedCommand to map a checkbox back to a MessageLevel.
        /// </summary>
        private static string _MessageNormalText => "Res_GeneralNews";
        private static string _MessageWarnText => "Res_WarningMessage";

        private IList<AlgoFilterItem> _MessageFilterItems;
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



        private bool _HasSetMessageFilter;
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
        /// A null value means no message-level filter. InstanceFilter otherwise requires the row's
        /// MsgLevel to be in this list.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }

        private System.Windows.Input.ICommand _MessageLevelFilterSourceUpdatedCommand;
        public System.Windows.Input.ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Mirrors the status command. For example, only the warning item checked gives
                    // [Warn], so rows at Normal are filtered out. Nothing checked gives null and
                    // clears HasSetMessageFilter.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        var sf = new List<MessageLevel>();
                        foreach (AlgoFilterItem item in MessageFilterItems)
                        {
                            if ((string)item.FilterProperty == _MessageNormalText)
                            {
                                if (item.IsChecked)
                                {
                                    sf.Add(MessageLevel.Normal);
                                }
                            }
                            else if ((string)item.FilterProperty == _MessageWarnText)
                            {
                                if (item.IsChecked)
                                {
                                    sf.Add(MessageLevel.Warn);
                                }
                            }
                        }
                        if (sf.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = sf;
                        }
                        HasSetMessageFilter = MessageLevelFilter != null;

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


        #endregion


        #endregion

        #region Layout
        /// <summary>
        /// Height restored when the bottom panel reopens. It starts at 490 pixels and is updated by
        /// Layout_BottomRowHeight while the panel is visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);

        private bool _Layout_IsBottomSideVisible;
        /// <summary>
        /// The flag is stored before the height changes. When hiding, the visibility check in
        /// Layout_BottomRowHeight is already false, so the 0 height is not saved over the last open
        /// height.
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get
            {
                return _Layout_IsBottomSideVisible;
            }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");

                    if (value)
                    {
                        // The flag is already true here, so the height setter also writes the
                        // restored value back into _Layout_LastBottomRowHeight.
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }

        private GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
        public GridLength Layout_BottomRowHeight
        {
            get
            {

                return _Layout_BottomRowHeight;
            }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");

                    // Heights are remembered only while the panel is visible, so a splitter drag
                    // is kept and the collapsed 0 is not.
                    if (Layout_IsBottomSideVisible)
                    {
                        // An Auto height whose Value is not 1 is stored as a pixel height of that
                        // Value. Every other height is stored unchanged.
                        if (value.IsAuto && value.Value != 1)
                        {
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        }
                        else
                        {
                            _Layout_LastBottomRowHeight = value;
                        }
                    }
                }
            }
        }

        #endregion

        #region Instance Extra View
        private bool _IsShowingInstanceExtraView;
        /// <summary>
        /// On show, setting IsShowingStat may leave a new InstanceExtraViewModel on the selected
        /// row. The handler is attached only when that view model was null before, so one already
        /// subscribed in CurrentSelectedInstance is not subscribed twice. Hiding only collapses the
        /// layout; the row keeps its handler and IsShowingStat.
        /// </summary>
        public bool IsShowingInstanceExtraView
        {
            get
            {
                return _IsShowingInstanceExtraView;
            }
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    _IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");

                    if (_IsShowingInstanceExtraView)
                    {
                        if (CurrentSelectedInstance != null)
                        {

                            var isnew = CurrentSelectedInstance.InstanceExtraViewModel == null;
                            CurrentSelectedInstance.IsShowingStat = true;
                            if (isnew && CurrentSelectedInstance.InstanceExtraViewModel != null)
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
        /// Maps the extra view's selected tab name to its InstanceExtraViewTabEnum value. A tab
        /// name outside these three leaves the index unchanged.
        /// </summary>
        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            var ee = sender as AlgoInstanceExtraViewModel;
            if (ee != null)
            {
                if (ee.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                }
                else if (ee.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.状态;
                }
                else if (ee.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                }
            }
        }

        private System.Windows.Input.ICommand _ShowInstanceExtraViewCommand;
        public System.Windows.Input.ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    // When the panel was hidden, setting IsShowingInstanceExtraView applies the
                    // old index first, and then the index setter applies 综合. If the index was
                    // already 综合, that setter does nothing, but the show step has already applied
                    // it.
                    _ShowInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        private System.Windows.Input.ICommand _CloseInstanceExtraViewCommand;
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

        private System.Windows.Input.ICommand _LeftDoubleClickCommand;
        public System.Windows.Input.ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // Same sequence as ShowInstanceExtraViewCommand, but it opens the panel on the
                    // 成交 tab.
                    _LeftDoubleClickCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }

        private int _InstanceExtraViewTabIndex;
        /// <summary>
        /// Holds an InstanceExtraViewTabEnum value as an int. It is kept while the panel is hidden
        /// and across selection changes, and it is reapplied whenever either changes.
        /// </summary>
        public int InstanceExtraViewTabIndex
        {
            get
            {
                return _InstanceExtraViewTabIndex;
            }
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
        /// Does nothing unless the panel is shown and the selected row has IsShowingStat set and an
        /// InstanceExtraViewModel. An index outside the three enum values selects no tab.
        /// </summary>
        private void SetInstanceExtraViewTabIndex()
        {
            if (IsShowingInstanceExtraView && CurrentSelectedInstance != null
                && CurrentSelectedInstance.IsShowingStat && CurrentSelectedInstance.InstanceExtraViewModel != null)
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

        #endregion
    }
}
