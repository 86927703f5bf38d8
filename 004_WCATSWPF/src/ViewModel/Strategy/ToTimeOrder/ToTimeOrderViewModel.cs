/*
 * Drives the list of time-order strategy instances and the detail panel beneath it. The inherited
 * instance collection view uses live sorting and filtering. It is filtered by account validity and
 * by an optional set of statuses built from three checkboxes. It can also be grouped by account,
 * with that choice saved to configuration. Filter and grouping changes are applied 50 ms later on
 * the UI dispatcher. Selecting an instance, showing the panel and choosing a tab all meet in
 * SetInstanceExtraViewTabIndex, while the extra view's tab-changed event carries choices made
 * there back into the index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.ToTimeOrder
{
    public class ToTimeOrderViewModel : StrategyCategoryViewModel
    {
        private ToTimeOrderInstanceViewModel _CurrentSelectedInstance;
        public ToTimeOrderInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    // The tab-changed handler moves from the old selection to the new one, so only
                    // the selected instance's extra view updates InstanceExtraViewTabIndex. The
                    // new one is hooked only while the detail panel is showing.
                    ToTimeOrderInstanceViewModel oldV = this._CurrentSelectedInstance;
                    if (oldV != null)
                    {
                        if (oldV.InstanceExtraViewModel != null)
                        {
                            oldV.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                        }
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");

                    if (value != null)
                    {
                        if (IsShowingInstanceExtraView)
                        {
                            // As in IsShowingInstanceExtraView, InstanceExtraViewModel is tested
                            // only after IsShowingStat has been set.
                            value.IsShowingStat = true;

                            if (value.InstanceExtraViewModel != null)
                            {
                                value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }
                    }

                    // Applies the stored tab index to the new selection, so switching rows keeps
                    // the same tab open. It does nothing while the panel is hidden.
                    SetInstanceExtraViewTabIndex();

                }
            }
        }


        /// <summary>
        /// 筛选时间单状态
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        /// <summary>
        /// These keys both label the filter items and are matched in
        /// WrapStatusFilterSourceUpdatedCommand, so the two stay in agreement.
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
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                // Built once on first read with all three items unchecked, so no status filter
                // applies at start.
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>();
                    _WrapStatusFilterItems.Add(new AlgoFilterItem(false, _WrapStatusReadyText));
                    _WrapStatusFilterItems.Add(new AlgoFilterItem(false, _WrapStatusExecutingText));
                    _WrapStatusFilterItems.Add(new AlgoFilterItem(false, _WrapStatusStopText));
                }

                return _WrapStatusFilterItems;
            }
        }
        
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

        /// <summary>
        /// Height restored when the bottom row is shown, starting at 490 pixels; the row itself
        /// starts at 0, hidden.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);
        private GridLength _Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
        public ToTimeOrderViewModel()
            : base(StrategyType.ToTimeOrder)
        {
            // The selection manager shares the view's SyncObject, the same lock taken here and in
            // RefreshGroup and UpdateFilter.
            SelectionManager = new StrategyInstanceSelectionManager(this.InstanceView, this.InstanceView.SyncObject);
            lock (InstanceView.SyncObject)
            {
                // DeferRefresh batches these setting changes into one refresh at the end of the
                // block. Live filtering on Status and MsgLevel re-evaluates an instance when
                // either property changes, so the status filter follows instances as they start
                // and stop.
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;

                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }

        }

        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // An instance whose account fails validation is hidden first, whatever the status
            // filter. A null WrapStatusFilter lets every status through; otherwise the status must
            // be in the list before the base filter decides.
            if (!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                return false;
            }
            if (this.WrapStatusFilter != null)
            {
                if (!this.WrapStatusFilter.Contains(instance.Status))
                {
                    return false;
                }
            }
            return base.InstanceFilter(instance);
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            // Only the first item is examined, because the loop breaks on its first pass either
            // way. The backing field is written directly, so no notification is raised, no tab
            // handler is attached and an existing selection is kept.
            foreach (ToTimeOrderInstanceViewModel item in InstanceView)
            {
                if (_CurrentSelectedInstance == null)
                {
                    _CurrentSelectedInstance = item;
                    break;
                }
                break;
            }

            //策略分账户编组
            if (WCATSWPF.Helper.WHelper.GetConfigByKey(WCATSWPF.Const.SettingConst.GUI_ToTimeOrder_DSWTCheck, "") == "1")
            {
                // Going through the property also schedules the regrouping and writes the same "1"
                // back to configuration.
                IsAccountGroup = true;
            }
        }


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
                    // The continuation is not bound to the UI thread, so RefreshGroup is posted to
                    // the application dispatcher after a 50 ms delay.
                    System.Threading.Tasks.Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            RefreshGroup();
                        });
                    });

                    // Saved under the same key OnFirstLoad reads, as "1" for on and "0" for off.
                    WCATSWPF.Helper.WHelper.ModifyConfiguration(WCATSWPF.Const.SettingConst.GUI_ToTimeOrder_DSWTCheck, (_IsAccountGroup ? "1" : "0"));
                }
            }
        }
        /// <summary>
        /// Empty override: grouping for this view comes only from RefreshGroup, driven by
        /// IsAccountGroup.
        /// </summary>
        protected override void DoGroup()
        {
          
        }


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
                    // Clearing first means switching off leaves a flat list, and switching on
                    // never stacks a second Account grouping. With live grouping on Account, an
                    // instance moves to its new group when its Account changes.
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
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }

            // Null instances and other instance types return early without calling the base
            // method.
            ToTimeOrderInstanceViewModel toinstance = instance as ToTimeOrderInstanceViewModel;
            if (toinstance == null)
            {
                return;
            }

            // Only an instance found when enumerating InstanceView becomes the selection, but the
            // base method is called either way.
            if (InstanceView.Cast<ToTimeOrderInstanceViewModel>().Contains(toinstance))
            {
                CurrentSelectedInstance = toinstance;
            }

            base.SwitchToInstance(instance);
        }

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
        private List<StrategyStatus> WrapStatusFilter { get; set; }
        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        // Collects the checked statuses; for example, Ready and Stopped checked
                        // gives [Ready, Stopped], hiding executing instances. With nothing checked
                        // the filter becomes null rather than an empty list, so every status shows
                        // instead of none, and HasSetWrapStatusFilter turns false.
                        var status = new List<StrategyStatus>();
                        foreach (var item in this.WrapStatusFilterItems)
                        {
                            if ((string)item.FilterProperty == _WrapStatusReadyText)
                            {
                                if (item.IsChecked) status.Add(StrategyStatus.Ready);
                            }
                            else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked) status.Add(StrategyStatus.Executing);
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopText)
                            {
                                if (item.IsChecked) status.Add(StrategyStatus.Stopped);
                            }
                        }
                        if (status.Count == 0)
                        {
                            this.WrapStatusFilter = null;
                        }
                        else
                        {
                            this.WrapStatusFilter = status;
                        }
                        this.HasSetWrapStatusFilter = this.WrapStatusFilter != null;
                        // The refresh is delayed 50 ms and posted to the UI dispatcher, as with
                        // account grouping.
                        System.Threading.Tasks.Task.Delay(50).ContinueWith(x =>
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
        private void UpdateFilter()
        {
            if (this.InstanceView != null)
            {
                // Refresh re-applies the filter to every instance. It is taken under SyncObject so
                // it cannot overlap other changes made under that lock.
                lock (this.InstanceView.SyncObject)
                {
                    this.InstanceView.Refresh();
                }
            }
        }
        #region 显示/隐藏下方
        private bool _Layout_IsBottomSideVisible;
        /// <summary>
        /// 显示/隐藏下方
        /// </summary>
        public bool Layout_IsBottomSideVisible
        {
            get { return _Layout_IsBottomSideVisible; }
            set
            {
                if (_Layout_IsBottomSideVisible != value)
                {
                    _Layout_IsBottomSideVisible = value;
                    OnPropertyChanged("Layout_IsBottomSideVisible");
                    // Showing restores the remembered height and hiding sets 0. The visibility
                    // field changes before the height, so the 0 written on hide is not remembered.
                    if (value)
                    {
                        this.Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        this.Layout_BottomRowHeight = new GridLength(0, GridUnitType.Pixel);
                    }
                }
            }
        }

        /// <summary>
        /// 下方行高
        /// </summary>
        public GridLength Layout_BottomRowHeight
        {
            get { return _Layout_BottomRowHeight; }
            set
            {
                if (_Layout_BottomRowHeight != value)
                {
                    _Layout_BottomRowHeight = value;
                    OnPropertyChanged("Layout_BottomRowHeight");
                    if (this.Layout_IsBottomSideVisible)
                    {
                        // The height is remembered only while the row is visible. An Auto length
                        // whose Value is not 1 is stored as a pixel length of that Value. Other
                        // lengths, including the standard Auto with Value 1, are stored unchanged;
                        // for example, 300 pixels set while visible is restored on the next show.
                        if (value.IsAuto == true && value.Value != 1)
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
        #region 下方详细信息
        private bool _IsShowingInstanceExtraView;
        public bool IsShowingInstanceExtraView
        {
            get { return _IsShowingInstanceExtraView; }
            set
            {
                if (_IsShowingInstanceExtraView != value)
                {
                    this._IsShowingInstanceExtraView = value;
                    OnPropertyChanged("IsShowingInstanceExtraView");
                    if (_IsShowingInstanceExtraView)
                    {
                        if (this.CurrentSelectedInstance != null)
                        {
                            // The handler is attached only when InstanceExtraViewModel was null
                            // before IsShowingStat was set and is non-null after it.
                            bool isFirstExtraView = (CurrentSelectedInstance.InstanceExtraViewModel == null);
                            CurrentSelectedInstance.IsShowingStat = true;
                            if (isFirstExtraView && CurrentSelectedInstance.InstanceExtraViewModel != null)
                            {
                                CurrentSelectedInstance.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }

                        // The stored tab index is applied before the bottom row is made visible.
                        SetInstanceExtraViewTabIndex();
                        this.Layout_IsBottomSideVisible = true;
                    }
                    else
                    {
                        this.Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }

        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            // Maps the extra view's selected tab to the index: FS to 0, Stat to 1, OrderList to 2.
            // Any other tab name leaves the index unchanged. A changed index is pushed back as the
            // same tab name.
            AlgoInstanceExtraViewModel instanceExtraViewModel = sender as AlgoInstanceExtraViewModel;
            if (instanceExtraViewModel != null)
            {
                if (instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = 0;
                }
                else if (instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = 1;
                }
                else if(instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = 2;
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
                        // Showing the panel first applies the current index; the assignment below
                        // then switches to tab 0 if it differs.
                        this.IsShowingInstanceExtraView = true;

                        this.InstanceExtraViewTabIndex = 0;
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
                        // Only hides the panel and bottom row; the selected instance's
                        // IsShowingStat is left as it is.
                        this.IsShowingInstanceExtraView = false;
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
                    _LeftDoubleClickCommand = new RelayCommand((param) =>
                    {
                        this.IsShowingInstanceExtraView = true;

                        // A double click opens the panel on tab 2, the order list.
                        this.InstanceExtraViewTabIndex = 2;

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
                // Writing an unchanged index does nothing, so the tab is pushed to the extra view
                // only on a change.
                if (_InstanceExtraViewTabIndex != value)
                {
                    this._InstanceExtraViewTabIndex = value;
                    OnPropertyChanged("InstanceExtraViewTabIndex");

                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        private void SetInstanceExtraViewTabIndex()
        {
            // When any of these four checks fails, the index stays stored and is applied later by
            // the selection or panel setter. Index values other than 0, 1 and 2 leave the current
            // tab unchanged.
            if (this.IsShowingInstanceExtraView &&
                this.CurrentSelectedInstance != null &&
                this.CurrentSelectedInstance.IsShowingStat &&
                this.CurrentSelectedInstance.InstanceExtraViewModel != null)
            {
                if (_InstanceExtraViewTabIndex == 0)
                {
                    this.CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_FS;
                }
                else if (_InstanceExtraViewTabIndex == 1)
                {
                    this.CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_Stat;
                }
                else if (_InstanceExtraViewTabIndex == 2)
                {
                    this.CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = AlgoInstanceExtraViewModel._TabName_OrderList;
                }
            }
        }
        #endregion
    }
}
