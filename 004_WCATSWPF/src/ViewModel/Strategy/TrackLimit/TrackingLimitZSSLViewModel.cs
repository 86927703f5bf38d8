/*
 * Lists the ZSSL-type Track_Limit strategy instances and drives a bottom detail panel for the
 * selected one. The shared InstanceView is filtered by account validity, run status and message
 * level, and it can be grouped by account. Each filter or grouping change rebuilds its settings,
 * waits 50 ms, then refreshes the view through the dispatcher while holding
 * InstanceView.SyncObject. Selection, panel visibility and InstanceExtraViewTabIndex are linked.
 * The selected instance's tab-changed event writes the index back, and
 * SetInstanceExtraViewTabIndex pushes the index out to the instance, so the panel keeps the same
 * tab when the selection changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
 

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    public class TrackingLimitZSSLViewModel : StrategyCategoryViewModel
    {
        private TrackingLimitInstanceViewModel _CurrentSelectedInstance;
        public TrackingLimitInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                // Runs only on a real change, so picking the same row again does not subscribe the
                // handler a second time.
                if (_CurrentSelectedInstance != value)
                {
                    // The old value is kept so its handler can be removed after the field is
                    // overwritten. Otherwise the tab events of a row no longer on show would still
                    // move this panel's tab.
                    var oldValue = _CurrentSelectedInstance;

                    // 当切换instance时，旧instance将会失去正在显示stat，所以需要注销订阅
                    if (oldValue != null && oldValue.InstanceExtraViewModel != null)
                    { 
                        oldValue.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");

                    // Stats are turned on and the handler attached only while the panel is open.
                    // If the panel is closed, the IsShowingInstanceExtraView setter does this when
                    // it next opens.
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;

                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    // Applies the current tab index to the new instance's extra view, so the panel
                    // stays on the same tab across selection changes.
                    SetInstanceExtraViewTabIndex(); 
                }
            }
        }
 

        /// <summary>
        /// The same property supplies the text stored in the filter item and the text the filter
        /// command compares against. That is how a checked item is mapped back to
        /// StrategyStatus.Ready.
        /// </summary>
        static private string _WrapStatusReadyText
        {
            get { return "Res_BeReady"; }
        }
        static private string _WrapStatusExecutingText
        {
            get { return "Res_InOperation"; }
        }
        static private string _WrapStatusStopText
        {
            get { return "Res_Stopped"; }
        }

        /// <summary>
        /// Built on first read, with all three items unchecked, which means no status filter is
        /// active.
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem> {
                        new AlgoFilterItem (false, _WrapStatusReadyText),  
                        new AlgoFilterItem (false, _WrapStatusExecutingText),
                        new AlgoFilterItem (false, _WrapStatusStopText)
                    };
                }
                return _WrapStatusFilterItems;
            }
        }
        List<string> SymbolFilter { get; set; }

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

        /// <summary>
        /// Uses the view's own SyncObject, so selection work and this class's refresh and grouping
        /// code share one lock.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }



        public TrackingLimitZSSLViewModel()
      : base(StrategyType.Track_Limit)
        {
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);

            #region  group            
            // The lock and DeferRefresh together make all these view settings take effect in a
            // single refresh.
            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;

                    // With live filtering on these two properties, an instance whose Status or
                    // MsgLevel changes is re-filtered without a full Refresh.
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }

            // The field starts false, so this always runs the setter. That schedules RefreshGroup
            // and writes "1" to the account-group setting.
            IsAccountGroup = true;
            #endregion
        }

        /// <summary>
        /// Returns false for an invalid account. A null filter list means no restriction, and a
        /// non-null list must contain the value. For example, with WrapStatusFilter = [Ready], an
        /// Executing instance is hidden. A TrackingLimitInstanceViewModel that passes must also be
        /// of type ZSSL.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                if (WrapStatusFilter != null)
                {
                    if (!WrapStatusFilter.Contains(instance.Status)) return false;
                }

                #region message level 
                if (MessageLevelFilter != null)
                {
                    if (!MessageLevelFilter.Contains(((TrackingLimitInstanceViewModel)instance).MsgLevel)) return false;
                }
                #endregion


                if ((instance is TrackingLimitInstanceViewModel))
                    return (instance as TrackingLimitInstanceViewModel).InstanceType == TrackingLimitInstanceType.ZSSL;
                else
                    return base.InstanceFilter(instance);
            }
            else
                return false;
        }

        /// <summary>
        /// Rebuilds grouping from scratch on each call. Any existing grouping is cleared, and
        /// Account grouping is added again only while IsAccountGroup is true, so false leaves the
        /// list flat.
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
                            var groupDescription = new PropertyGroupDescription("Account");
                            InstanceView.GroupDescriptions.Add(groupDescription);
                        }
                    }
                }

            }

        }


        #region Account分组
        private bool _IsAccountGroup;
        public bool IsAccountGroup
        {
            get { return _IsAccountGroup; }
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");
                    // The regrouping runs later, 50 ms after this setter returns and on the UI
                    // dispatcher, so the view is not regrouped within the setter itself.
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() => RefreshGroup());
                    });

                    // Saves the choice as "1" or "0" under the account-group setting key.
                    WHelper.ModifyConfiguration(SettingConst.GUI_GridTrade_AccountGroup_Check, IsAccountGroup ? "1" : "0");
                }

            }
        }
        #endregion

        /// <summary>
        /// Returns early for null or for any other instance type, and base is then not called
        /// either.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return;

            var newInstance = instance as TrackingLimitInstanceViewModel;
            if (newInstance == null)
                return;

            // InstanceView enumerates only instances that pass the filter, so a filtered-out
            // instance is not selected. It is still passed on to base.
            if (InstanceView.Cast<TrackingLimitInstanceViewModel>().Contains(newInstance))
            {
                CurrentSelectedInstance = newInstance;
            }
            base.SwitchToInstance(instance);
        }


        #region Wrap Filters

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
        /// Null means every status passes. It is never left as an empty list.
        /// </summary>
        List<StrategyStatus> WrapStatusFilter { get; set; }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        var lst = new List<StrategyStatus>();
                        foreach (var item in WrapStatusFilterItems)
                        {
                            if ((string)item.FilterProperty == _WrapStatusReadyText)
                            {
                                if (item.IsChecked) lst.Add(StrategyStatus.Ready);
                            }
                            else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked) lst.Add(StrategyStatus.Executing);
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopText)
                            {
                                if (item.IsChecked) lst.Add(StrategyStatus.Stopped);
                            }
                        }
                        // When nothing is checked the filter becomes null, which shows all
                        // statuses instead of none. For example, checking Ready and Stopped gives
                        // [Ready, Stopped].
                        if (lst.Count == 0)
                            WrapStatusFilter = null;
                        else
                            WrapStatusFilter = lst;

                        HasSetWrapStatusFilter = WrapStatusFilter != null;

                        // The delay lets the command return first. The refresh then runs later on
                        // the UI thread.
                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(() => UpdateFilter());
                        });
                    });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Refresh re-runs InstanceFilter for every instance. It is done under the view's lock, as
        /// the constructor's view changes are.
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



        /// <summary>
        /// Like the status texts, these serve both as item text and as the key matched back to a
        /// MessageLevel.
        /// </summary>
        static private string _MessageNormalText
        {
            get { return "Res_GeneralNews"; }
        }
        static private string _MessageWarnText
        {
            get { return "Res_WarningMessage"; }
        }

        private IList<AlgoFilterItem> _MessageFilterItems;
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem> {                                             
                        new AlgoFilterItem (false, _MessageNormalText), 
                        new AlgoFilterItem (false, _MessageWarnText)
                    };
                }
                return _MessageFilterItems;
            }
        }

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
        /// Null means every message level passes.
        /// </summary>
        List<MessageLevel> MessageLevelFilter { get; set; }

        ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        var lst = new List<MessageLevel>();
                        foreach (var item in MessageFilterItems)
                        {
                            if ((string)item.FilterProperty == _MessageNormalText)
                            {
                                if (item.IsChecked) lst.Add(MessageLevel.Normal);
                            }
                            else if ((string)item.FilterProperty == _MessageWarnText)
                            {
                                if (item.IsChecked) lst.Add(MessageLevel.Warn);
                            }
                        }

                        // Same rule as the status filter: an empty selection becomes null, so
                        // nothing is hidden by message level.
                        if (lst.Count == 0)
                            MessageLevelFilter = null;
                        else
                            MessageLevelFilter = lst;

                        HasSetMessageFilter = MessageLevelFilter != null;

                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(() => UpdateFilter());
                        });
                    });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        #endregion
 
 

        #region AvalonDock progress control
        private bool _Layout_IsBottomSideVisible;
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");

                    // Showing the panel restores the last height it had while visible. Hiding it
                    // sets the height to zero.
                    if (value)
                    { 
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;                        
                    }
                    else
                    { 
                        // Visibility is already false at this point, so the Layout_BottomRowHeight
                        // setter does not overwrite the saved height with zero.
                        Layout_BottomRowHeight = new GridLength(0); 
                    }
                }
            }
        }

        /// <summary>
        /// The panel opens at 490 on its first show and starts out hidden, with a height of zero.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490);
        private GridLength _Layout_BottomRowHeight = new GridLength(0);
        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    // The height is recorded only while the panel is visible, so collapsing it to
                    // zero keeps the height it is restored to later.
                    if (Layout_IsBottomSideVisible)
                    {                         
                        // An Auto length whose value is not 1 is saved as a pixel length of that
                        // value. Every other length is saved unchanged.
                        if (value.IsAuto && value.Value != 1)
                            _Layout_LastBottomRowHeight = new GridLength(value.Value);
                        else
                            _Layout_LastBottomRowHeight = value;
                    }
                }
            }
        }

        private bool _IsShowingInstanceExtraView;
        public bool IsShowingInstanceExtraView
        {
            get { return _IsShowingInstanceExtraView; }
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
                            // Checks whether the extra view model exists before IsShowingStat is
                            // set. The handler is attached here only when the model was null
                            // before and is present after.
                            var IsPreviousExtraViewModelNull =CurrentSelectedInstance.InstanceExtraViewModel==null;
                            CurrentSelectedInstance.IsShowingStat = true; 
                            if (IsPreviousExtraViewModelNull&& CurrentSelectedInstance.InstanceExtraViewModel != null)
                            {
                                CurrentSelectedInstance.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }

                        // Once stats are on, this applies the current tab index to the selected
                        // instance's extra view.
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
        /// Maps the instance's selected tab name back to a panel index. An unrecognised name leaves
        /// the index unchanged. Setting the index calls SetInstanceExtraViewTabIndex, which writes
        /// the matching name back to the instance.
        /// </summary>
        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            if ((sender as AlgoInstanceExtraViewModel) is AlgoInstanceExtraViewModel vm)
            {
                if (vm.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                }
                else if (vm.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.状态;
                }
                else if (vm.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                }
            }

        }

        private ICommand _ShowInstanceExtraViewCommand;
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    _ShowInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        // The panel is opened first, so the tab change below finds it showing and
                        // is passed to the instance.
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        private ICommand _CloseInstanceExtraViewCommand;
        public ICommand CloseInstanceExtraViewCommand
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

        private ICommand _LeftDoubleClickCommand;
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // A double-click opens the panel on the 成交 tab instead of 综合.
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
        public int InstanceExtraViewTabIndex
        {
            get { return _InstanceExtraViewTabIndex; }
            set
            {
                if (_InstanceExtraViewTabIndex != value)
                {
                    _InstanceExtraViewTabIndex = value;
                    OnPropertyChanged("InstanceExtraViewTabIndex");
                    // Every real change is pushed to the selected instance's extra view.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        private void SetInstanceExtraViewTabIndex()
        {
            // Does nothing unless the panel is open and the selected instance exists, shows stats
            // and has an extra view model. An index outside the three known values also changes
            // nothing.
            if (IsShowingInstanceExtraView == true && CurrentSelectedInstance is not null && CurrentSelectedInstance.IsShowingStat == true
                && CurrentSelectedInstance.InstanceExtraViewModel is not null)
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
