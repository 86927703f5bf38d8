/*
 * Backs a grid of strategy instances of one tracking-limit kind, plus the bindable order
 * parameters that such an instance carries. The list view model filters its shared InstanceView by
 * account validity, checked status and message-level boxes, and instance type. It can group the
 * view by account and opens a bottom panel with extra details for the selected instance. Filter
 * commands build the filter lists, then schedule a full refresh on the UI dispatcher, and
 * InstanceFilter reads those lists. A remembered tab index is kept in sync both ways with the
 * selected instance's extra view model. The parameter class exposes change-notifying fields with
 * display texts, a copy routine and a list of frequently used quantities whose last entry opens a
 * settings dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Strategy.Algo;



namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    /// <summary>
    /// Shows only TrackingLimitInstanceViewModel items whose InstanceType is ZMLMR, groups them by
    /// account by default, and keeps one tab index that applies to whichever instance is selected.
    /// </summary>
    public class TrackingLimitZMLMRViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// The setter moves the TabChangedEvent subscription from the previous instance to the new
        /// one. Tab changes made inside the panel of the selected instance then update
        /// InstanceExtraViewTabIndex.
        /// </summary>
        TrackingLimitInstanceViewModel _CurrentSelectedInstance;
        public TrackingLimitInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                // Assigning the same instance again does nothing, which keeps the handler from
                // being attached twice to one instance.
                if (_CurrentSelectedInstance != value)
                {
                    var oldInstance = _CurrentSelectedInstance;
                    // Detaches first; otherwise tab changes on an instance that is no longer
                    // selected would still overwrite the shared tab index.
                    if (oldInstance != null && oldInstance.InstanceExtraViewModel != null)
                    {
                        oldInstance.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    // Stats and the subscription are set up here only while the panel is open. The
                    // null check on InstanceExtraViewModel comes after IsShowingStat is set,
                    // matching the setter below, which treats a model that appears only after that
                    // assignment as a first load.
                    if (value != null && IsShowingInstanceExtraView)
                    {
                        value.IsShowingStat = true;

                        if (value.InstanceExtraViewModel != null)
                        {
                            value.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                        }
                    }
                    // Applies the remembered tab to the newly selected instance so the panel stays
                    // on the same tab across selections; it does nothing while the panel is
                    // closed.
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// These localized labels are both the checkbox texts and the keys the status filter
        /// command compares against, so the items and the comparisons must use the same resource
        /// properties.
        /// </summary>
        private static string _WrapStatusReadyText
        {
            get
            {
                return WCATSWPF.Properties.Resources.Res_BeReady;
            }
        }

        private static string _WrapStatusExecutingText
        {
            get
            {
                return WCATSWPF.Properties.Resources.Res_InOperation;
            }
        }
        private static string _WrapStatusStopText
        {
            get
            {
                return WCATSWPF.Properties.Resources.Res_Stopped;
            }
        }

        IList<AlgoFilterItem> _WrapStatusFilterItems;
        /// <summary>
        /// Built lazily with three unchecked items in the order ready, executing, stopped. With
        /// nothing checked, no status filter applies.
        /// </summary>
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem> { new AlgoFilterItem(false, _WrapStatusReadyText),
                            new AlgoFilterItem(false, _WrapStatusExecutingText),
                            new AlgoFilterItem(false, _WrapStatusStopText) };
                }

                return _WrapStatusFilterItems;
            }
        }

        private List<string> SymbolFilter
        {
            get;
            set;
        }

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
        /// Created in the constructor over InstanceView and the same SyncObject that guards every
        /// change to the view in this class.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager
        {
            get;
            set;
        }
        /// <summary>
        /// Runs the view setup under the view's lock. DeferRefresh batches the live sorting and
        /// filtering switches into a single refresh when the using block ends.
        /// </summary>
        public TrackingLimitZMLMRViewModel() : base(StrategyType.Track_Limit)
        {
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);

            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveSorting = true;
                    InstanceView.IsLiveFiltering = true;
                    // Status and MsgLevel are the two instance properties that InstanceFilter
                    // tests. Listing them lets the view re-filter an item when one of them
                    // changes, without a full Refresh.
                    InstanceView.LiveFilteringProperties.Add("Status");
                    InstanceView.LiveFilteringProperties.Add("MsgLevel");
                }
            }
            // The backing field starts false, so this assignment always runs the setter. That
            // schedules grouping by Account and writes "1" to the account-group setting.
            IsAccountGroup = true;
        }

        /// <summary>
        /// Checks run in this order: account validity, status list, message-level list, then
        /// instance type; the first failure hides the item. A null filter list lets that criterion
        /// pass. Example: if WrapStatusFilter is [Ready] and an instance is Executing, the method
        /// returns false before the type check. Items that are not TrackingLimitInstanceViewModel
        /// fall through to the base filter.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if(!CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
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

            if(MessageLevelFilter != null)
            {
                if(!MessageLevelFilter.Contains((instance as TrackingLimitInstanceViewModel).MsgLevel))
                {
                    return false;
                }
            }

            if (instance is TrackingLimitInstanceViewModel)
            {
                TrackingLimitInstanceViewModel inst = instance as TrackingLimitInstanceViewModel;
                return inst.InstanceType == TrackingLimitInstanceType.ZMLMR;
            }

            return base.InstanceFilter(instance);
        }
        private bool _IsAccountGroup;
        /// <summary>
        /// Toggles grouping of the instance view by account and saves the choice in configuration
        /// on every change.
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
                    // The regrouping runs at least 50 ms later, marshalled onto the UI dispatcher
                    // by BeginInvoke, because the continuation of Task.Delay does not run on the
                    // UI thread.
                    Task.Delay(50).ContinueWith((x) =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });
                    // Saved as "1" or "0". The constructor's initial assignment also writes this
                    // value.
                    WCATSWPF.Helper.WHelper.ModifyConfiguration(WCATSWPF.Const.SettingConst.GUI_GridTrade_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Rebuilds grouping from nothing on each call by clearing both the group descriptions and
        /// the live grouping properties. Account is then added to both only when IsAccountGroup is
        /// true, so turning the option off leaves the view ungrouped.
        /// </summary>
        void RefreshGroup()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        //被设置IsLiveGrouping=true之后必须在GroupDescription前添加
                        InstanceView.LiveGroupingProperties.Clear(); 

                        if (IsAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("Account");
                            PropertyGroupDescription pg = new PropertyGroupDescription("Account");
                            InstanceView.GroupDescriptions.Add(pg);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null instance, or one of another type, returns without reaching the base method.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return;

            var algoInstance = instance as TrackingLimitInstanceViewModel;
            if(algoInstance == null)
            {
                return;
            }

            // Only an instance currently present in the filtered view becomes
            // CurrentSelectedInstance. A filtered-out instance leaves the selection unchanged, but
            // base.SwitchToInstance is still called.
            if (InstanceView.Cast<TrackingLimitInstanceViewModel>().Contains(algoInstance))
            {
                CurrentSelectedInstance = algoInstance;
            }

            base.SwitchToInstance(instance);
        }


        bool _HasSetWrapStatusFilter;
        /// <summary>
        /// True while a status filter list is active, so the view can mark the status filter as
        /// set.
        /// </summary>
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
        /// A null value means status is not filtered; only the status filter command assigns it.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter
        {
            get;
            set;
        }
        ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Turns the checked boxes back into statuses by matching each item's label
                    // text. Example: with ready and stopped checked, the list becomes [Ready,
                    // Stopped]; with nothing checked, it becomes null.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {

                        List<StrategyStatus> selectedItem = new List<StrategyStatus>();

                        foreach (AlgoFilterItem wrapper in this.WrapStatusFilterItems)
                        {
                            // An item whose FilterProperty is not a string, or matches none of the
                            // three labels, is skipped.
                            if (wrapper.FilterProperty as string == _WrapStatusReadyText)
                            {
                                if (wrapper.IsChecked == true)
                                {
                                    selectedItem.Add(StrategyStatus.Ready);
                                }

                            }
                            else if (wrapper.FilterProperty as string == _WrapStatusExecutingText)
                            {
                                if (wrapper.IsChecked == true)
                                {
                                    selectedItem.Add(StrategyStatus.Executing);
                                }
                            }
                            else if (wrapper.FilterProperty as string == _WrapStatusStopText)
                            {
                                if (wrapper.IsChecked == true)
                                {
                                    selectedItem.Add(StrategyStatus.Stopped);
                                }
                            }
                        }

                        // An empty selection is stored as null so InstanceFilter skips the check
                        // instead of hiding every instance.
                        if (selectedItem.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = selectedItem;
                        }
                        HasSetWrapStatusFilter = (WrapStatusFilter != null) ? true : false;

                        #region delay to improve performance
                        // Each run of the command schedules its own refresh 50 ms later on the
                        // dispatcher, so the filter lists are already updated when InstanceFilter
                        // runs.
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateFilter();
                            }));
                        });

                        #endregion
                    });
                }

                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Re-evaluates InstanceFilter for every item under the view's lock. Live filtering only
        /// reacts to Status and MsgLevel changes on items, not to changes in the filter lists, so
        /// this full refresh is needed after a filter edit.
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

        #region MessageLevelFilter
        /// <summary>
        /// Labels for the message-level boxes; the message filter command compares against these
        /// same properties.
        /// </summary>
        private static string _MessageNormalText
        {
            get
            {
                return WCATSWPF.Properties.Resources.Res_GeneralNews;
            }
        }

        private static string _MessageWarnText
        {
            get
            {
                return WCATSWPF.Properties.Resources.Res_WarningMessage;
            }
        }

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

        IList<AlgoFilterItem> _MessageFilterItems;
        /// <summary>
        /// Built lazily with two unchecked items, normal first and warning second.
        /// </summary>
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem> { new AlgoFilterItem(false, _MessageNormalText),
                            new AlgoFilterItem(false, _MessageWarnText)};
                }

                return _MessageFilterItems;
            }
        }

        /// <summary>
        /// A null value means message level is not filtered; an empty selection is stored as null.
        /// </summary>
        List<MessageLevel> MessageLevelFilter{ get; set;}
        ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Same pattern as the status command: checked labels map to
                    // MessageLevel.Normal or Warn, HasSetMessageFilter follows whether a list
                    // exists, and a refresh is scheduled 50 ms later.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {

                        List<MessageLevel> selectedItem = new List<MessageLevel>();

                        foreach (AlgoFilterItem wrapper in this.MessageFilterItems)
                        {
                            if (wrapper.FilterProperty as string == _MessageNormalText)
                            {
                                if (wrapper.IsChecked == true)
                                {
                                    selectedItem.Add(MessageLevel.Normal);
                                }

                            }
                            else if (wrapper.FilterProperty as string == _MessageWarnText)
                            {
                                if (wrapper.IsChecked == true)
                                {
                                    selectedItem.Add(MessageLevel.Warn);
                                }
                            }
                        }

                        if (selectedItem.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = selectedItem;
                        }
                        HasSetMessageFilter = (MessageLevelFilter != null) ? true : false;

                        #region delay to improve performance
                        Task.Delay(50).ContinueWith((x) =>
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateFilter();
                            }));
                        });

                        #endregion
                    });
                }

                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        #endregion

        #region 底部扩展视图
        /// <summary>
        /// The height to restore when the bottom panel is shown again; it starts at 490 pixels.
        /// </summary>
        System.Windows.GridLength _Layout_LastBottomRowHeight = new GridLength(490);


        bool _Layout_IsBottomSideVisible = false;
        /// <summary>
        /// Showing the panel restores the last remembered height and hiding it collapses the row to
        /// 0. The flag is set before the height, so the zero height is never remembered.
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
                        Layout_BottomRowHeight = _Layout_LastBottomRowHeight;
                    }
                    else
                    {
                        Layout_BottomRowHeight = new GridLength(0);
                    }
                }
            }
        }

        /// <summary>
        /// The row height the view binds; it is 0 while the panel is hidden.
        /// </summary>
        System.Windows.GridLength _Layout_BottomRowHeight = new GridLength(0);
        /// <summary>
        /// 底部行高度
        /// </summary>
        public System.Windows.GridLength Layout_BottomRowHeight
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

                    // A height is remembered only while the panel is visible. A user resize is
                    // kept for the next show, but the 0 written on hide is not.
                    if (Layout_IsBottomSideVisible)
                    {
                        // An Auto length whose Value is not 1 is stored as a pixel length of that
                        // value. Any other length is stored as is, for example GridLength(320), or
                        // the standard Auto, whose Value is 1.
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

        #region InstanceExtraView
        private bool _IsShowingInstanceExtraView;
        /// <summary>
        /// Opening turns on stats for the selected instance, attaches the tab handler on first
        /// load, reapplies the remembered tab and shows the bottom row. Closing only collapses the
        /// row and leaves IsShowingStat and subscriptions as they are.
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
                            // The model is checked before and after IsShowingStat is set. The
                            // handler is attached here only when the model was missing before,
                            // which is the first-load case.
                            bool isFirstTime = CurrentSelectedInstance.InstanceExtraViewModel == null;
                            CurrentSelectedInstance.IsShowingStat = true;
                            if (isFirstTime && CurrentSelectedInstance.InstanceExtraViewModel != null)
                            {
                                CurrentSelectedInstance.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }
                        //首次加载 InstanceExtraViewModel 的时候不会对 SelectedTabName 进行设置，此时调用下面方法确保能显示上一次的选中状态
                        SetInstanceExtraViewTabIndex();

                        // Set last so the row appears after the tab has been chosen.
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
        /// Maps the tab name selected in the panel to the shared index. A name other than the three
        /// known ones leaves the index unchanged. When the index changes,
        /// SetInstanceExtraViewTabIndex writes back the same name that was just selected.
        /// </summary>
        void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            var instanceExtraViewModel = sender as AlgoInstanceExtraViewModel;
            if (instanceExtraViewModel != null)
            {
                if (instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_FS)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                }
                else if (instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.状态;
                }
                else if (instanceExtraViewModel.SelectedTabName == AlgoInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                }
            }
        }

        private ICommand _ShowInstanceExtraViewCommand;
        /// <summary>
        /// Opens the panel on the 综合 tab. The panel first reapplies the old index, then this
        /// assignment switches tabs if the index differs.
        /// </summary>
        public ICommand ShowInstanceExtraViewCommand
        {
            get
            {
                if (_ShowInstanceExtraViewCommand == null)
                {
                    _ShowInstanceExtraViewCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.综合;
                    });
                }
                return _ShowInstanceExtraViewCommand;
            }
        }

        private ICommand _CloseInstanceExtraViewCommand;
        /// <summary>
        /// Hides the panel; the remembered tab index is kept for the next opening.
        /// </summary>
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
        /// <summary>
        /// Double-clicking a row opens the panel on the 成交 tab, which maps to the order list tab
        /// name.
        /// </summary>
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = (int)InstanceExtraViewTabEnum.成交;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }

        /// <summary>
        /// One index shared by all instances, so it survives selection changes and panel close and
        /// reopen.
        /// </summary>
        private int _InstanceExtraViewTabIndex;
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
                    OnPropertyChanged(nameof(InstanceExtraViewTabIndex));
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// Pushes the index to the selected instance only when the panel is open, an instance is
        /// selected, its stats are on and its extra view model exists. An index matching none of
        /// the three enum values changes nothing.
        /// </summary>
        private void SetInstanceExtraViewTabIndex()
        {
            if (IsShowingInstanceExtraView && CurrentSelectedInstance != null && CurrentSelectedInstance.IsShowingStat)
            {
                if (CurrentSelectedInstance.InstanceExtraViewModel != null)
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
        }
        #endregion
    }

    #region 公用部分
    //追涨杀跌策略参数基本类型
    public class TrackingLimitZSSLBasicViewModel : BaseViewModel
    {
        string symbol;                      //合约代码（证券代码）
        string acctType;                    //交易账号类型
        string account;                     //交易账号
        string strategyType;                //策略类型
        double markVol;                     //标记量
        AlertOrOrderFlag alertOrOrderFlag;  //提示还是下单标志
        TradePriceType tradePriceType;      //价格类型
        double tradePrice;                  //价格
        string tradePriceTypeText;          //价格类型文本
        TradePriceDiffTypeEnum tradePriceDiffType;      //偏差类型
        double tradePriceDiffValue;         //偏差值
        double targetVol;                   //目标委托量
        string orderFlag;                   //当日是否委托标志
        string alertFlag;                   //当日是否已经提示过Alert标志
        string bid1PriceString;             //卖一价（来行情数据）
        int bid1Vol;                        //卖一价对应量（来自行情数据）

        /// <summary>
        /// Starts at 0.01 and decides how many decimals TradePriceText shows.
        /// </summary>
        double _CurrentSymbolTickSize = 0.01;
        public double CurrentSymbolTickSize
        {
            get
            {
                return _CurrentSymbolTickSize;
            }
            set
            {
                if (_CurrentSymbolTickSize != value)
                {
                    _CurrentSymbolTickSize = value;
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }

        double _CurrentreduceRate = 1;
        public double CurrentreduceRate
        {
            get
            {
                return _CurrentreduceRate;
            }
            set
            {
                if (_CurrentreduceRate != value)
                {
                    _CurrentreduceRate = value;
                    OnPropertyChanged("CurrentreduceRate");
                }
            }
        }

        double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get
            {
                return _CurrentSymbolLotSize;
            }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        public FocusManagerLogicBox FocusLogicBox { get; set; }

        public string Symbol
        {
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
            get
            {
                return symbol;
            }
        }

        public string AcctType
        {
            set
            {
                if (acctType != value)
                {
                    acctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
            get
            {
                return acctType;
            }
        }

        public string Account
        {
            set
            {
                if (account != value)
                {
                    account = value;
                    OnPropertyChanged("Account");
                }
            }
            get
            {
                return account;
            }
        }

        public string StrategyType
        {
            set
            {
                if (strategyType != value)
                {
                    strategyType = value;
                    OnPropertyChanged("StrategyType");
                }
            }
            get
            {
                return strategyType;
            }
        }

        public double MarkVol
        {
            set
            {
                if (markVol != value)
                {
                    markVol = value;
                    OnPropertyChanged("MarkVol");
                }
            }
            get
            {
                return markVol;
            }
        }

        /// <summary>
        /// Unsigned, so it cannot go below zero; it starts at 1 and is copied by CopyTo.
        /// </summary>
        uint ztVolMin = 1;
        public uint ZtVolMin
        {
            get { return ztVolMin; }

            set
            {
                if (ztVolMin != value)
                {
                    ztVolMin = value;
                    OnPropertyChanged("ZtVolMin");
                }
            }
        }

        public AlertOrOrderFlag AlertOrOrderFlag
        {
            set
            {
                if (alertOrOrderFlag != value)
                {
                    alertOrOrderFlag = value;
                    OnPropertyChanged("AlertOrOrderFlag");
                }
            }
            get
            {
                return alertOrOrderFlag;
            }
        }

        public TradePriceType TradePriceType
        {
            set
            {
                if (tradePriceType != value)
                {
                    tradePriceType = value;
                    OnPropertyChanged("TradePriceType");
                }
            }
            get
            {
                return tradePriceType;
            }
        }

        public double TradePrice
        {
            set
            {
                if (tradePrice != value)
                {
                    tradePrice = value;
                    OnPropertyChanged("TradePrice");
                }
            }
            get
            {
                return tradePrice;
            }
        }

        /// <summary>
        /// Returns "--" for NaN or zero, which includes the 0 written when the mode switches to
        /// alert. Otherwise it formats the price with a format string that the converter derives
        /// from CurrentSymbolTickSize.
        /// </summary>
        public string TradePriceText
        {
            get
            {
                if(Double.IsNaN(tradePrice) || tradePrice == 0)
                {
                    return "--";
                }
                else
                {
                    var converter = new WCATSWPF.Common.Converter.DoublePrecisionToStringFormatConverter();
                    return tradePrice.ToString((converter.Convert(CurrentSymbolTickSize, null, null, null)) as string);
                }
            }
        }

        /// <summary>
        /// Maps the four named price types to localized labels and stores the result in
        /// tradePriceTypeText before returning it.
        /// </summary>
        public string TradePriceTypeText
        {
            get
            {
                switch (this.TradePriceType)
                {
                    case TradePriceType.SpecicalPrice:
                        tradePriceTypeText = WCATSWPF.Properties.Resources.Res_SpecifiedPrice;
                        break;
                    case TradePriceType.TopPrice:
                        tradePriceTypeText = WCATSWPF.Properties.Resources.Res_UpLimitPrice;

                        break;
                    case TradePriceType.MarketPrice:
                        tradePriceTypeText = WCATSWPF.Properties.Resources.Res_MarketPrice;
                        break;
                    case TradePriceType.LastClosedPrice:
                        tradePriceTypeText = WCATSWPF.Properties.Resources.Res_PreviousClosingPrice;
                        break;
                    default:
                        break;
                }
                return tradePriceTypeText;
            }
        }


        public TradePriceDiffTypeEnum TradePriceDiffType
        {
            set
            {
                if (tradePriceDiffType != value)
                {
                    tradePriceDiffType = value;
                    OnPropertyChanged("TradePriceDiffType");
                }
            }
            get
            {
                return tradePriceDiffType;
            }
        }

        /// <summary>
        /// Returns an empty string for any diff type other than absolute or ratio.
        /// </summary>
        public string TradePriceDiffTypeText
        {
            get
            {
                switch (tradePriceDiffType)
                {
                    case TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS:
                        return WCATSWPF.Properties.Resources.Res_AbsoluteValue;
                    case TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO:
                        return WCATSWPF.Properties.Resources.Res_Proportion;
                    default:
                        return "";
                }
            }
        }


        public double TradePriceDiffValue
        {
            set
            {
                if (tradePriceDiffValue != value)
                {
                    tradePriceDiffValue = value;
                    OnPropertyChanged("TradePriceDiffValue");
                }
            }
            get
            {
                return tradePriceDiffValue;
            }
        }

        public double TargetVol
        {
            set
            {
                if (targetVol != value)
                {
                    targetVol = value;
                    OnPropertyChanged("TargetVol");
                }
            }
            get
            {
                return targetVol;
            }
        }

        /// <summary>
        /// Also raises OrderFlagText, since that text is derived from this flag.
        /// </summary>
        public string OrderFlag
        {
            set
            {
                if (orderFlag != value)
                {
                    orderFlag = value;
                    OnPropertyChanged("OrderFlag");
                    OnPropertyChanged("OrderFlagText");
                }
            }
            get
            {
                return orderFlag;
            }
        }

        public string AlertFlag
        {
            set
            {
                if (alertFlag != value)
                {
                    alertFlag = value;
                    OnPropertyChanged("AlertFlag");
                }
            }
            get
            {
                return alertFlag;
            }
        }

        /// <summary>
        /// Null, empty or whitespace shows "--", "0" shows no order, and any other value, such as
        /// "1", shows order placed.
        /// </summary>
        public string OrderFlagText
        {
            get
            {
                if (orderFlag.IsNullOrEmptyOrWhiteSpace())
                {
                    return "--";
                }

                if (orderFlag == "0")
                {
                    return WCATSWPF.Properties.Resources.Res_NoOrder;
                }
                else
                {
                    return WCATSWPF.Properties.Resources.Res_OrderPlaced;
                }
            }
        }
        public string Bid1PriceString
        {
            set
            {
                if (bid1PriceString != value)
                {
                    bid1PriceString = value;
                    OnPropertyChanged("Bid1PriceString");
                }
            }
            get
            {
                return bid1PriceString;
            }
        }

        public int Bid1Vol
        {
            set
            {
                if (bid1Vol != value)
                {
                    bid1Vol = value;
                    OnPropertyChanged("Bid1Vol");
                }
            }
            get
            {
                return bid1Vol;
            }
        }
        bool _IsValid;
        public bool IsValid
        {
            set
            {
                if (_IsValid != value)
                {
                    _IsValid = value;
                    OnPropertyChanged("IsValid");
                }
            }
            get
            {
                return _IsValid;
            }
        }

        bool _IsNeedToShow = true;
        public bool IsNeedToShow
        {
            set
            {
                if (_IsNeedToShow != value)
                {
                    _IsNeedToShow = value;
                    OnPropertyChanged("IsNeedToShow");
                }
            }
            get
            {
                return _IsNeedToShow;
            }
        }


        string alertOrOrderFlagText;
        /// <summary>
        /// Any value other than Alert, including unset, shows the place-order label.
        /// </summary>
        public string AlertOrOrderFlagText
        {
            get
            {
                alertOrOrderFlagText = this.AlertOrOrderFlag == AlertOrOrderFlag.Alert ? WCATSWPF.Properties.Resources.Res_Alert : WCATSWPF.Properties.Resources.Res_PlaceOrder;
                return alertOrOrderFlagText;
            }
        }

        /// <summary>
        /// Copies from source to target without touching this instance. Account, AcctType and
        /// StrategyType keep the target's value when the source's is null, while Symbol is copied
        /// even when null. AlertOrOrderFlag is copied before the price fields, because switching
        /// the target to Alert zeroes its price and price type in its own handler. The
        /// TradePriceType and TradePrice lines then overwrite those with the source's values. Order
        /// flags, bid data, tick size and lot size are not copied.
        /// </summary>
        public void CopyTo(TrackingLimitZSSLBasicViewModel source, TrackingLimitZSSLBasicViewModel target)
        {
            if (target != null && source != null)
            {
                target.Account = source.Account == null ? target.Account : source.Account;
                target.AcctType = source.AcctType == null ? target.AcctType : source.AcctType;
                target.AlertOrOrderFlag = source.AlertOrOrderFlag;
                target.IsNeedToShow = source.IsNeedToShow;
                target.IsValid = source.IsValid;
                target.MarkVol = source.MarkVol;
                target.StrategyType = source.StrategyType == null ? target.strategyType : source.strategyType;
                target.TradePriceDiffType = source.TradePriceDiffType;
                target.TradePriceDiffValue = source.TradePriceDiffValue;
                target.TradePriceType = source.TradePriceType;
                target.TradePrice = source.TradePrice;
                target.ZtVolMin = source.ZtVolMin;
                target.Symbol = source.Symbol;
                target.TargetVol = source.TargetVol;
            }
        }

        /// <summary>
        /// The handler on its own PropertyChanged keeps the price fields consistent with the alert
        /// or order mode. The quantity list is filled before its default view is reset to no
        /// current item.
        /// </summary>
        public TrackingLimitZSSLBasicViewModel():base()
        {
            this.PropertyChanged += TrackingLimitZSSLBasicViewModel_PropertyChanged;

            UpdateFrequentlyUsedCountList();
            //默认不高亮
            System.Windows.Data.CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).MoveCurrentToPosition(-1);

            // Reacts to the current item of the collection's default view. Picking the last entry
            // opens a modal dialog to edit the quantities, and the list is reloaded only if the
            // dialog reports a save.
            System.Windows.Data.CollectionViewSource.GetDefaultView(FrequentlyUsedCountList).CurrentChanged += (o, e) =>
            {
                var item = (o as System.ComponentModel.ICollectionView).CurrentItem as WCATSWPF.ViewModel.Trade.FrequentlyUsedCountItem;
                if (item != null)
                {
                    // The dialog entry is recognised by its Item1 label, the same resource string
                    // that UpdateFrequentlyUsedCountList appends.
                    if (item.Item1 == WCATSWPF.Properties.Resources.Res_SetCommonMinimumQuantity)
                    {
                        // Each opening gets a new settings view model from the overridable
                        // factory, the same one used to fill the list.
                        var vm = CreateFrequentCountVM();

                        var window = new WCATSWPF.DefaultWindow()
                        {
                            Title = WCATSWPF.Properties.Resources.Res_SetCommonMinimumQuantity,
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Content = vm,
                            Width = 300,
                            Height = 300,
                        };
                        // The dialog closes itself when its view model requests it. HasSaved
                        // decides whether the list is rebuilt.
                        vm.RequestClose += (a, b) =>
                        {
                            window.Close();
                            if (vm.HasSaved)
                            {
                                UpdateFrequentlyUsedCountList();
                            }
                        };

                        // ShowDialog blocks until the window is closed, keeping the user in the
                        // dialog while the list may change.
                        window.ShowDialog();
                    }
                }
            };
        }

        /// <summary>
        /// Switching to Alert sets TradePrice to 0, which raises a notification. It writes NNULL
        /// straight into the price type field, so no TradePriceType notification is raised.
        /// Switching back to ordering restores neither value.
        /// </summary>
        void TrackingLimitZSSLBasicViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("AlertOrOrderFlag"))
            {
                if (this.AlertOrOrderFlag == AlertOrOrderFlag.Alert)
                {
                    TradePrice = 0;
                    tradePriceType = TradePriceType.NNULL;
                }
            }  
        } 

        System.Collections.ObjectModel.ObservableCollection<WCATSWPF.ViewModel.Trade.FrequentlyUsedCountItem> _FrequentlyUsedCountList = new System.Collections.ObjectModel.ObservableCollection<WCATSWPF.ViewModel.Trade.FrequentlyUsedCountItem>();
        public System.Collections.ObjectModel.ObservableCollection<WCATSWPF.ViewModel.Trade.FrequentlyUsedCountItem> FrequentlyUsedCountList
        {
            get
            {
                return _FrequentlyUsedCountList;
            }
        }
        /// <summary>
        /// Clears and refills from a fresh settings view model's Items, then appends the entry that
        /// opens the settings dialog, so that entry is always last.
        /// </summary>
        void UpdateFrequentlyUsedCountList()
        {
            _FrequentlyUsedCountList.Clear();
            var vm = CreateFrequentCountVM();
            foreach (var i in vm.Items)
            {
                _FrequentlyUsedCountList.Add(i);
            }

            _FrequentlyUsedCountList.Add(new WCATSWPF.ViewModel.Trade.FrequentlyUsedCountItem(WCATSWPF.Properties.Resources.Res_SetCommonMinimumQuantity, ""));
        }

        /// <summary>
        /// Virtual so a derived class can supply a different settings view model. It is used both
        /// to fill the list and as the dialog content.
        /// </summary>
        virtual protected LimitAmtSettingViewModel CreateFrequentCountVM()
        {
            return new LimitAmtSettingViewModel();
        }
    }

    #endregion
}
