/*
 * Drives the option-hedge strategy screen: it filters and groups the shared instance view, tracks
 * the selected instance and its extra detail panel, sizes the bottom layout row, and opens the
 * dialogs that add new hedge instances. Two filter commands turn the checked filter items into a
 * status list and a message-level list, then queue a refresh; the InstanceFilter override reads
 * those lists. Selecting an instance, opening the extra view and switching tabs all go through
 * SetInstanceExtraViewTabIndex, so the chosen tab carries over from one instance to the next. The
 * extra view and the cash-delta view both open and close the bottom row through
 * Layout_IsBottomSideVisible, which keeps the last height for reopening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    /// <summary>
    /// Category view model for StrategyType.OptionHedge; InstanceView, its SyncObject and
    /// OnFirstLoad come from the base class, and InstanceFilter overrides its per-instance filter
    /// hook.
    /// </summary>
    public class OptionHedgeViewModel : StrategyCategoryViewModel
    {
        #region 当前选中实例和实例额外View


        /// <summary>
        /// Only the selected instance's extra view model is subscribed to TabChangedEvent; the
        /// setter moves that subscription when the selection changes.
        /// </summary>
        private OptionHedgeInstanceViewModel _CurrentSelectedInstance = null;
        public OptionHedgeInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    // Unsubscribe before switching, so a previously selected instance no longer
                    // writes the shared tab index when its tabs change.
                    OptionHedgeInstanceViewModel oldVM = _CurrentSelectedInstance;
                    if (oldVM != null && oldVM.InstanceExtraViewModel != null)
                    {
                        oldVM.InstanceExtraViewModel.TabChangedEvent -= InstanceExtraViewModel_TabChangedEvent;
                    }

                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    OptionHedgeInstanceViewModel newVM = value;
                    if (newVM != null)
                    {
                        // The new instance is switched to its statistics panel and subscribed only
                        // while the extra view is open; otherwise that happens later in the
                        // IsShowingInstanceExtraView setter.
                        if (IsShowingInstanceExtraView)
                        {
                            newVM.IsShowingStat = true;
                            if (newVM.InstanceExtraViewModel != null)
                            {
                                newVM.InstanceExtraViewModel.TabChangedEvent += InstanceExtraViewModel_TabChangedEvent;
                            }
                        }
                    }
                    // 尝试设置 
                    SetInstanceExtraViewTabIndex();
                }
            }
        }

        /// <summary>
        /// Maps the tab picked in the selected instance's extra view back to the shared index: the
        /// statistics tab gives 0, the order-list tab gives 1, and any other name leaves the index
        /// unchanged. Setting the index calls SetInstanceExtraViewTabIndex, which writes the same
        /// tab name back; if that raises TabChangedEvent again, the index is already equal and the
        /// setter's guard stops the loop.
        /// </summary>
        private void InstanceExtraViewModel_TabChangedEvent(object sender, EventArgs e)
        {
            OptionHedgeInstanceExtraViewModel evm = sender as OptionHedgeInstanceExtraViewModel;
            if (evm != null)
            {
                if (evm.SelectedTabName == OptionHedgeInstanceExtraViewModel._TabName_Stat)
                {
                    InstanceExtraViewTabIndex = 0;
                }
                else if(evm.SelectedTabName == OptionHedgeInstanceExtraViewModel._TabName_OrderList)
                {
                    InstanceExtraViewTabIndex = 1;
                }
            }
        }

        /// <summary>
        /// Pushes the shared index onto the selected instance's extra view as a tab name: 0 selects
        /// statistics and 1 selects the order list. It does nothing while the extra view is closed,
        /// with no selection, when the instance is not showing statistics, or for any other index.
        /// </summary>
        private void SetInstanceExtraViewTabIndex()
        {
            if (IsShowingInstanceExtraView)
            {
                if (CurrentSelectedInstance != null 
                    && CurrentSelectedInstance.IsShowingStat
                    && CurrentSelectedInstance.InstanceExtraViewModel != null)
                {
                    if (_InstanceExtraViewTabIndex == 0)
                    {
                        CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = OptionHedgeInstanceExtraViewModel._TabName_Stat;
                    }
                    else if (_InstanceExtraViewTabIndex == 1)
                    {
                        CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = OptionHedgeInstanceExtraViewModel._TabName_OrderList;
                    }
                }
            }
        }

        /// <summary>
        /// Shared across instances, so a newly selected instance opens on the same tab as the
        /// previous one.
        /// </summary>
        private int _InstanceExtraViewTabIndex = 0;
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


        #endregion


        #region Filter
        #region 组件对冲状态Filter
        /// <summary>
        /// These are resource keys rather than display text; the filter command matches checked
        /// items by comparing FilterProperty with these same keys, so both sides must change
        /// together.
        /// </summary>
        private static string _WrapStatusReadyText => "Res_BeReady";// "待命";
        private static string _WrapStatusExecutingText => "Res_InOperation";// "运行中";
        private static string _WrapStatusStoppedText => "Res_Stopped";// "已停止";

        /// <summary>
        /// Built once on first read with every item unchecked, so the view binds to the same list
        /// instance for the view model's lifetime.
        /// </summary>
        private IList<Algo.AlgoFilterItem> _WrapStatusFilterItems = null;
        public IList<Algo.AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<Algo.AlgoFilterItem>() 
                    { 
                        new Algo.AlgoFilterItem(false, _WrapStatusReadyText), 
                        new Algo.AlgoFilterItem(false, _WrapStatusExecutingText), 
                        new Algo.AlgoFilterItem(false, _WrapStatusStoppedText) 
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        /// <summary>
        /// True whenever a status filter is in effect, which means at least one status item is
        /// checked.
        /// </summary>
        private bool _HasSetWrapStatusFilter = false;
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
        /// Null means no status filtering; a non-null list is never empty, because the command
        /// stores null instead of an empty list.
        /// </summary>
        private List<StrategyStatus> WrapStatusFilter
        {
            get;
            set;
        } = null;


        private ICommand _WrapStatusFilterSourceUpdatedCommand = null;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Collects the checked statuses. For example, checking Ready and Stopped gives
                    // [Ready, Stopped], so Executing instances are then hidden; with nothing
                    // checked the filter becomes null and every status passes.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        List<StrategyStatus> items = new List<StrategyStatus>();
                        foreach (var algoFilterItem in WrapStatusFilterItems)
                        {
                            if ((string)algoFilterItem.FilterProperty == _WrapStatusReadyText)
                            {
                                if (algoFilterItem.IsChecked)
                                {
                                    items.Add(StrategyStatus.Ready);
                                }
                            }
                            else if ((string)algoFilterItem.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (algoFilterItem.IsChecked)
                                {
                                    items.Add(StrategyStatus.Executing);
                                }
                            }
                            else if ((string)algoFilterItem.FilterProperty == _WrapStatusStoppedText)
                            {
                                if (algoFilterItem.IsChecked)
                                {
                                    items.Add(StrategyStatus.Stopped);
                                }
                            }
                        }

                        if (items.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = items;
                        }

                        HasSetWrapStatusFilter = (WrapStatusFilter != null);

                        // The refresh is posted to the UI dispatcher from a continuation that runs
                        // 50 ms later, rather than running inline, so UpdateFilter runs on the UI
                        // thread.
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
        #endregion

        #region 消息级别Filter

        /// <summary>
        /// Resource keys, matched against FilterProperty by the message-level command in the same
        /// way as the status keys.
        /// </summary>
        private static string _MessageNormalText => "Res_GeneralNews";// "一般消息";
        private static string _MessageWarnText => "Res_WarningMessage";// "警告消息";

        private IList<Algo.AlgoFilterItem> _MessageFilterItems = null;
        public IList<Algo.AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<Algo.AlgoFilterItem>() 
                    { 
                        new Algo.AlgoFilterItem(false, _MessageNormalText), 
                        new Algo.AlgoFilterItem(false, _MessageWarnText), 
                    };
                }
                return _MessageFilterItems;
            }
        }

        private bool _HasSetMessageFilter = false;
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
        /// Null means no message-level filtering; otherwise it holds the checked levels and is
        /// never empty.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter
        {
            get;
            set;
        } = null;


        private ICommand _MessageLevelFilterSourceUpdatedCommand = null;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Same pattern as the status command: checking only the warning item keeps
                    // instances whose message converts to Warn, and checking neither item clears
                    // the filter.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        List<MessageLevel> items = new List<MessageLevel>();
                        foreach (var algoFilterItem in MessageFilterItems)
                        {
                            if ((string)algoFilterItem.FilterProperty == _MessageNormalText)
                            {
                                if (algoFilterItem.IsChecked)
                                {
                                    items.Add(MessageLevel.Normal);
                                }
                            }
                            else if ((string)algoFilterItem.FilterProperty == _MessageWarnText)
                            {
                                if (algoFilterItem.IsChecked)
                                {
                                    items.Add(MessageLevel.Warn);
                                }
                            }
                        }

                        if (items.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = items;
                        }

                        HasSetMessageFilter = (MessageLevelFilter != null);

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

        /// <summary>
        /// Converts an instance's message into a MessageLevel for InstanceFilter; this one
        /// converter is reused for every filter call.
        /// </summary>
        private StrategyMessageToIndicatorConverter _MsgConv = new StrategyMessageToIndicatorConverter();


        /// <summary>
        /// Re-runs filtering over InstanceView while holding its SyncObject, the same lock that the
        /// selection manager is given; does nothing while InstanceView is null.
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
        #region 分组布局

        public override int LayoutRegionCount => 2;


        /// <summary>
        /// Height restored when the bottom row is shown again; it starts at 490 pixels and is
        /// updated only while the row is visible.
        /// </summary>
        private GridLength _Layout_LastBottomRowHeight = new GridLength(490, GridUnitType.Pixel);
        /// <summary>
        /// Visibility and height are linked: showing restores the remembered height, and hiding
        /// sets the height to 0. The flag changes before the height, so hiding does not overwrite
        /// the remembered height with 0.
        /// </summary>
        private bool _Layout_IsBottomSideVisible = false;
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
                    OnPropertyChanged(nameof(Layout_IsBottomSideVisible));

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
        /// Starts at 0 because the bottom row starts hidden.
        /// </summary>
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
                    OnPropertyChanged(nameof(Layout_BottomRowHeight));

                    // Heights are remembered only while the row is visible. An Auto length whose
                    // value is not 1 is stored as a pixel length of the same value; for example,
                    // Auto with value 300 is remembered as 300 pixels. Any other length is stored
                    // as it is.
                    if (Layout_IsBottomSideVisible)
                    {
                        if (value.IsAuto && value.Value != 1.0)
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

        /// <summary>
        /// Built over the same view and lock that UpdateFilter and RefreshGroup use.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }
        /// <summary>
        /// The base constructor runs first and must already have created InstanceView, since
        /// SyncObject is read from it here.
        /// </summary>
        public OptionHedgeViewModel() : base(StrategyType.OptionHedge)
        {
            SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
        }

        private OptionHedgeInstanceCashDeltaViewModel _CashDeltaVM = null;
        public OptionHedgeInstanceCashDeltaViewModel CashDeltaVM
        {
            get
            {
                return _CashDeltaVM;
            }
            set
            {
                if (_CashDeltaVM != value)
                {
                    _CashDeltaVM = value;
                    OnPropertyChanged(nameof(CashDeltaVM));
                }
            }
        }

        #region 显示实例现金Delta视图

        /// <summary>
        /// Shares the bottom row with the extra view: setting either flag to false hides the row
        /// even if the other flag is still true.
        /// </summary>
        private bool _IsShowingInstanceCashDeltaView = false;
        public bool IsShowingInstanceCashDeltaView
        {
            get
            {
                return _IsShowingInstanceCashDeltaView;
            }
            set
            {
                if (_IsShowingInstanceCashDeltaView != value)
                {
                    _IsShowingInstanceCashDeltaView = value;
                    OnPropertyChanged("IsShowingInstanceCashDeltaView");

                    if (_IsShowingInstanceCashDeltaView)
                    {
                        Layout_IsBottomSideVisible = true;
                    }
                    else
                    {
                        Layout_IsBottomSideVisible = false;
                    }
                }
            }
        }

        #endregion


        #region 显示实例额外View
        /// <summary>
        /// Opening selects the current instance's statistics panel, subscribes to its tab changes,
        /// reapplies the shared tab index and shows the bottom row. Closing only hides the row and
        /// leaves any subscription in place until the selection changes.
        /// </summary>
        private bool _IsShowingInstanceExtraView = false;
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
                            // 默认显示统计
                            bool needSubscibe = (CurrentSelectedInstance.InstanceExtraViewModel == null);
                            // needSubscibe is true only when the extra view model was missing
                            // before IsShowingStat was set, so a handler is added here just when
                            // one has appeared since.
                            CurrentSelectedInstance.IsShowingStat = true;
                            if (needSubscibe && CurrentSelectedInstance.InstanceExtraViewModel != null)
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
        /// A double-click opens the extra view and forces the statistics tab (index 0).
        /// </summary>
        private ICommand _LeftDoubleClickCommand = null;
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand((param) =>
                    {
                        IsShowingInstanceExtraView = true;
                        InstanceExtraViewTabIndex = 0;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }

        private ICommand _CloseInstanceExtraViewCommand = null;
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
        #endregion

        private ICommand addInstanceCommand;
        public ICommand AddInstanceCommand
        {
            get
            {
                if (addInstanceCommand == null)
                {
                    addInstanceCommand = new RelayCommand(o => {
                        DoAddInstance(o);
                    });
                }

                return addInstanceCommand;
            }
        }

        /// <summary>
        /// Any parameter that is not an OptionHedgeType is ignored. AllAccountHedge and GroupHedge
        /// each open their own modal add dialog, and any other value does nothing.
        /// </summary>
        private void DoAddInstance(object paramer)
        {
            if (paramer == null || !(paramer is OptionHedgeType))
            {
                return;
            }

            OptionHedgeType type = (OptionHedgeType)paramer;

            if (type == OptionHedgeType.AllAccountHedge)
            {
                OptionHedgeByAllAccountAddViewModel vm = new OptionHedgeByAllAccountAddViewModel();
                // Fixed-size modal dialog centred on the main window; it is 850 wide in Chinese
                // and 940 otherwise.
                Window w = new DefaultWindow
                {
                    Title = "整个账户对冲",
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = App.Current.MainWindow,
                    Width = System.LocalizationHelper.Singleton.IsZh ? 850 : 940,
                    Height = 850,
                    Content = vm
                };
                // When the chosen option product changes, the excluded-contract and
                // used-for-contract sub view models follow its underlying, and the excluded
                // contracts picked earlier are replaced by an empty list.
                vm.SelectOptionInfoChanged += (o, e) =>
                {
                    //不参与对冲合约时，需要将已选取过的合约情况进行清除
                    vm.NotParticiateHedgeContractVm.Underlying = vm.SelectedOptionInfo.Underlying;
                    vm.NotParticiateHedgeContractVm.SelectedContractList = new ObservableCollection<OptionBaseInfo>();
                    vm.UsedForContractVM.Underlying = vm.SelectedOptionInfo.Underlying;

                };
                // The view model asks to close, and the window hosting it is closed here.
                vm.RequestClose += (o, e) =>
                {
                    w.Close();
                };

                // Blocks until the dialog closes.
                w.ShowDialog();
            }
            else if (type == OptionHedgeType.GroupHedge)
            {
                OptionHedgeByGroupAddViewModel vm = new OptionHedgeByGroupAddViewModel();
                Window w = new DefaultWindow
                {
                    Title = "分组对冲",
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = App.Current.MainWindow,
                    Width = System.LocalizationHelper.Singleton.IsZh ? 850 : 940,
                    Height = 750,
                    Content = vm
                };

                // Whenever the account changes to a non-null one, its type and number are copied
                // into the group list; a null account leaves the previous values.
                vm.OptionAccountComprehensiveInfo.AccountChanged += (o, e) =>
                {
                    if (vm.OptionAccountComprehensiveInfo.CurrentAccount != null)
                    {
                        vm.GroupCollectionVM.OptionAcctType = vm.OptionAccountComprehensiveInfo.CurrentAccount.AcctType;
                        vm.GroupCollectionVM.OptionAccount = vm.OptionAccountComprehensiveInfo.CurrentAccount.Account;

                    }
                };

                // Changing the option product removes all existing groups, if there are any.
                vm.SelectOptionInfoChanged += (o, e) =>
                {
                  
                    if (!vm.GroupCollectionVM.IsGroupListEmpty)
                    {
                        //不参与对冲合约时，需要将已选取过的合约情况进行清除
                        vm.GroupCollectionVM.RemoveAllGroup();
                    }

                };

                vm.RequestClose += (o, e) =>
                {
                    w.Close();
                };

                w.ShowDialog();
            }
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            // 设置GroupDescription，需要在界面加载以后再搞，不然会出问题
            Task.Delay(50).ContinueWith(x =>
            {
                // Posted to the UI dispatcher from the delayed continuation, so the grouping
                // change runs on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshGroup();
                }));
            });
        }

        /// <summary>
        /// Groups instances by AcctDesc with live grouping, so an instance moves to its new group
        /// when AcctDesc changes without a manual refresh. Both collections are cleared first, so
        /// repeated calls do not stack duplicate groupings, and DeferRefresh makes the view regroup
        /// once, when the using block ends inside the lock.
        /// </summary>
        private void RefreshGroup()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject)
                {
                    using (InstanceView.DeferRefresh())
                    {
                        // 开启实时分组
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();

                        InstanceView.LiveGroupingProperties.Add("AcctDesc");
                        PropertyGroupDescription p = new PropertyGroupDescription("AcctDesc");
                        InstanceView.GroupDescriptions.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// An instance is shown only if its account is valid and it passes every active filter;
        /// null filters are skipped. For example, with the status filter [Executing] and the
        /// message filter [Warn], an executing instance whose message converts to Normal is hidden.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType))
            {
                if (WrapStatusFilter != null)
                {
                    if (!WrapStatusFilter.Contains(instance.Status))
                    {
                        return false;
                    }
                }

                if (MessageLevelFilter != null)
                {
                    // When there is a running child instance, its message is used instead of the
                    // instance's own; the converter's result is cast to MessageLevel.
                    MessageLevel v = (MessageLevel)_MsgConv.Convert(instance.RunningChildInstance != null ? instance.RunningChildInstance.Message : instance.Message, null, null, null);
                    if (!MessageLevelFilter.Contains(v))
                    {
                        return false;
                    }
                }


                return true;
            }
            return false;
        }

    }
}
