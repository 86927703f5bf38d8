/*
 * Drives a close-out screen for one fund account at a time. A teller logs in first through a modal
 * dialog. The user then picks a saved fund account, which is logged in, and its fund balances,
 * stock accounts and positions are queried into lock-guarded collections behind synchronized
 * views. Choosing a position fills the target quantity and stock account, and the execute command
 * checks white-list sell limits, starts an algorithm and then commits its extra parameters.
 * Algorithm instances are listed only after teller login and only for the close account types.
 * Fund accounts persist in the current user's registry as one delimited string.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    /// <summary>
    /// 质押式回购平仓后台
    /// </summary>
    public class PledgeAlgoClosePositionViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Creates what the screen works on: the fund, position and stock account lists with
        /// their views, the fund accounts and their view (choosing one logs it in), the account the
        /// close-out runs on, the manual order form, and the securities-finance algorithms with
        /// their view. The teller logs in first.
        /// </summary>
        public PledgeAlgoClosePositionViewModel()
            : base(StrategyType.Alog)
        {
            // Each lock object guards the collection of the matching name. The same object is
            // handed to that collection's view, so the view and the code that writes the list
            // synchronize on one lock while async query continuations fill it.
            QueryStockFundSyncObject = new object();
            QueryStockPositionsSyncObject = new object();
            QueryStockAccountSyncObject = new object();
            QueryStockFundResuts = new ObservableCollection<StockFundViewModel>();
            QueryStockPositions = new ObservableCollection<Mine.AccountStockPositionViewModel>();
            // The views wrap the collections created just above, so those must exist first. Later
            // code only clears and refills these same collection instances and never replaces
            // them.
            StockFundQueyView = StockFundView.CreateStockFundView(QueryStockFundResuts, QueryStockFundSyncObject);
            PositionView = Mine.AccountStockPositionView.CreatePositionView(QueryStockPositions, QueryStockPositionsSyncObject);
            StockAccountList = new ObservableCollection<StockAccountViewModel>();
            PositionList = new ObservableCollection<PositionViewModel>();

            // _SubedTrdAccount records which trading accounts already have sub-order pushes
            // subscribed. SubOrderUpdate consults it so that each account type and account pair
            // subscribes once.
            _SubedTrdAccount = new List<ModelAccount>();
            // This is one shared instance for the account the close-out runs on.
            // DoFundAccountLogin overwrites its fields instead of replacing it, and no other line
            // assigns the property.
            ClosePositionAccount = new ModelAccount();
            _AccountsSync = new object();
            _Accounts = new ObservableCollection<AccountInfoViewModel>();
            FundAccountListView = AccountInfoView.CreateAccountInfoView(_Accounts, _AccountsSync);
            // Changing the current item of the fund account list starts the login flow in
            // FundAccountListView_CurrentChanged.
            FundAccountListView.CurrentChanged += FundAccountListView_CurrentChanged;

            ManualStockTradeVM = new PledgeCloseManualStockTradeViewModel();

            // Assigning through the AlgoParam property, not its field, attaches the
            // PropertyChanged and SelectionChanged handlers. These keep start times current and
            // revalidate the order form.
            AlgoParam = new AlgoParamViewModel(new ClosePositionAlgoTradeHelper(ClosePositionAlgoTradeHelper.BuildAlgoTypes(), ClosePositionAlgoTradeHelper.BuildAlgoInfos()));
            // AlgoView is the default view over the algorithm list. The reset methods move its
            // current position to -1 to clear the visible algorithm choice.
            AlgoView = CollectionViewSource.GetDefaultView(AlgoParam.AlgoInfoSource);
            // The selection manager needs the base class's instance view and its lock object, so
            // it is created only when that view already exists.
            if (InstanceView != null)
            {
                SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            }

            // Teller login is async void and yields before opening its dialog, so the modal window
            // appears only after this constructor has returned.
            OperatorLogin();
        }

        /// <summary>
        /// _AccountsSync guards _Accounts, the fund accounts offered for selection. It is also
        /// passed to FundAccountListView, so the view and the add, delete and load code share one
        /// lock.
        /// </summary>
        private object _AccountsSync;
        private ObservableCollection<AccountInfoViewModel> _Accounts;
        /// <summary>
        /// _root is the Grid received in OnLoad. The dialogs use it to send focus back to named
        /// elements after they close.
        /// </summary>
        private Grid _root;
        /// <summary>
        /// The values are cast to int and compared with TabSelectedIndex. Asset is 0 and Position
        /// is 1 in RefreshCurrentPageCommand, and the double-click command selects SubOrder, which
        /// is 3.
        /// </summary>
        public enum TabIndex
        {
            /// <summary>
            /// 资产
            /// </summary>
            Asset,
            /// <summary>
            /// 持仓
            /// </summary>
            Position,
            /// <summary>
            /// 手工单
            /// </summary>
            ManualOrder,
            /// <summary>
            /// 子订单
            /// </summary>
            SubOrder
        }
        /// <summary>
        /// 质押式回购写死一个label
        /// </summary>
        public const string SourceChannel = "pledgeClose";
        /// <summary>
        /// Runs on each change of the fund account list's current item. ResetDisplayParam clears
        /// the screen and also sets SelectedFundAccount to null, so the newly current item becomes
        /// the selected account and FundAccountLogin is called for it.
        /// </summary>
        void FundAccountListView_CurrentChanged(object sender, EventArgs e)
        {
            if (FundAccountListView.CurrentPosition == -1)
            {
                return;//CreditQueryPage页面一次resize触发两次CurrentChanged
            }
            ResetDisplayParam();
            // CurrentItem can be null. SelectedFundAccount then stays null and no login is
            // attempted.
            var viewModel = (AccountInfoViewModel)FundAccountListView.CurrentItem;

            if (SelectedFundAccount == null)
            {
                SelectedFundAccount = viewModel;
                if (SelectedFundAccount != null)
                {
                    FundAccountLogin();

                }
            }
            else
            {

                if (viewModel != null && viewModel.FundAccount != SelectedFundAccount.FundAccount)
                {
                    FundAccountUnLogin();
                    SelectedFundAccount = viewModel;
                    FundAccountLogin();
                }
            }
        }

        private bool _IsAccountGroup;
        private ICommand _SetWhiteListCommand;
        private ICommand _ExportStaticDatasCommand;
        private ICommand _LeftDoubleClickCommand;
        private AlgoInstanceViewModel _CurrentSelectedInstance;
        private AccountInfoViewModel _AccountInfo;
        private AccountInfoViewModel _SelectedFundAccount;
        private ICommand _AddFundAccountCommand;
        private ICommand _DeleteFundAccountCommand;
        private SyncNeedListCollecitonView _FundAccountListView;
        bool _OperatorIsLogined;
        bool _FundAccountIsLogined;
        /// <summary>
        /// DoImportCSVFile stores the last imported file name under this configuration key when the
        /// import window closes.
        /// </summary>
        private static readonly string _FileFileConfigKey = "_PledgeAlgoCloseCSVFileName_";
        private SyncNeedListCollecitonView _PositionView;
        private SyncNeedListCollecitonView _StockFundQueyView;
        private ICommand _RefreshCurrentPageCommand;
        /// <summary>
        /// _LatestRefreshAssetTime and _LatestRefreshPositionTime throttle
        /// RefreshCurrentPageCommand per tab. DateTime.MinValue means that tab has not been
        /// refreshed yet.
        /// </summary>
        private DateTime _LatestRefreshAssetTime;
        private DateTime _LatestRefreshPositionTime;
        private DateTime _LatestRefreshCompactTime;
        private bool _Isfirstload;
        bool _SelectFundAccountIsEnable;
        /// <summary>
        /// 是否允许选择资金账户
        /// </summary>
        public bool SelectFundAccountIsEnable
        {
            get { return _SelectFundAccountIsEnable; }
            set
            {
                if (_SelectFundAccountIsEnable != value)
                {
                    _SelectFundAccountIsEnable = value;
                    OnPropertyChanged("SelectFundAccountIsEnable");
                }
            }
        }
        /// <summary>
        /// Account selection may be enabled only when neither the fund query nor the position query
        /// is running; each query calls this when it ends. Example: if the fund query ends first
        /// while positions still load, this returns false. Only the later end of the position query
        /// returns true.
        /// </summary>
        private bool IsFundAccountEnable()
        {
            return !IsQueryingStockFund && !IsQueryingPosition;
        }
        /// <summary>
        /// Keeps the root Grid for focus handling. A parameter that is not a Grid leaves _root
        /// null.
        /// </summary>
        protected override void OnLoad(object param)
        {
            _root = param as Grid;
            base.OnLoad(param);
        }

        /// <summary>
        /// Focuses the element named _zjzh inside the root grid. Without a root or without that
        /// element, nothing happens.
        /// </summary>
        void FundAccountEditFocus()
        {
            if (_root != null)
            {
                var element = _root.FindElement<FrameworkElement>("_zjzh");
                if (element != null)
                {
                    element.Focus();
                }
            }
        }


        /// <summary>
        /// Re-runs InstanceFilter over all instances. Refresh enumerates the source, so the view's
        /// lock is held to keep writers out meanwhile.
        /// </summary>
        void UpdateFilter()
        {
            if (this.InstanceView != null)
            {
                lock (this.InstanceView.SyncObject)
                {
                    this.InstanceView.Refresh();
                }
            }
        }
        public override int LayoutRegionCount
        {
            get { return 3; }
        }
        public ICollectionView AlgoView { get; set; }
        /// <summary>
        /// The constructor creates SelectionManager only when InstanceView exists, so this can be
        /// null.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }
        /// <summary>
        /// Any stored value other than "0" turns grouping on, including the empty default. Grouping
        /// therefore starts enabled until a user turns it off, and setting the property here writes
        /// "1" back.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            if (WHelper.GetConfigByKey(SettingConst.GUI_Algo_AccountGroup_Check, "") != "0")
            {
                this.IsAccountGroup = true;
            }
        }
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
                    // RefreshGroup runs about 50 ms later on the UI thread, after this setter and
                    // its change notification have returned.
                    Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshGroup();
                    })));
                    // Persists the choice as "1" or "0", the form OnFirstLoad reads back.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_AccountGroup_Check, _IsAccountGroup ? "1" : "0", "");//是否选择分组
                }
            }
        }
        /// <summary>
        /// Rebuilds the grouping of the instance list. DeferRefresh folds the clear-and-add steps
        /// into one refresh when disposed, and the lock keeps writers out while the view changes.
        /// With grouping on, instances are grouped by AcctDesc and regrouped live when that
        /// property changes; with it off, all groups are removed.
        /// </summary>
        private void RefreshGroup()
        {
            if (this.InstanceView != null)
            {
                lock (this.InstanceView.SyncObject)
                {
                    using (this.InstanceView.DeferRefresh())
                    {
                        this.InstanceView.IsLiveGrouping = true;
                        this.InstanceView.GroupDescriptions.Clear();
                        this.InstanceView.LiveGroupingProperties.Clear();
                        if (this.IsAccountGroup)
                        {
                            this.InstanceView.LiveGroupingProperties.Add("AcctDesc");
                            var group = new PropertyGroupDescription("AcctDesc");
                            this.InstanceView.GroupDescriptions.Add(group);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置平仓白名单
        /// </summary>
        public System.Windows.Input.ICommand SetWhiteListCommand
        {
            get
            {
                if (_SetWhiteListCommand == null)
                {
                    // The white-list window needs a teller session. Without one, the command shows
                    // the reminder, reopens teller login and stops.
                    _SetWhiteListCommand = new RelayCommand((param) =>
                    {
                        if (!OperatorIsLogined)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst, Res_Remind, true);
                            OperatorLogin();
                            return;
                        }
                        // The white list is loaded before the window opens. ShowDialog blocks
                        // until the view model raises RequestClose, which closes the window.
                        var vm = new PledgeCloseWhiteListSetViewModel();
                        vm.LoadWhiteList();
                        Window window = new DefaultWindow
                        {
                            Title = "设置最大可卖数量/金额",
                            ShowInTaskbar = false,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 800,
                            Height = 600,
                            Content = vm
                        };
                        window.Loaded += (o, e) =>
                        {
                        };
                        vm.RequestClose += (o, e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();
                    }, (param) =>
                    {
                        return true;
                    });
                }
                return _SetWhiteListCommand;
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        public System.Windows.Input.ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    // Any exception from the save dialog, file writing or converters is shown in a
                    // message box instead of leaving the command.
                    _ExportStaticDatasCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            ExportStaticDatasToCSV();
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(Res_ExportExecutionStatisticsException + ex.Message, Res_Remind, true);
                        }
                    });
                }
                return _ExportStaticDatasCommand;
            }
        }
        /// <summary>
        /// Asks for a target file, writes a header row and one row per listed instance that has
        /// execution statistics, then offers to open the file. The default name joins the localized
        /// labels with today's short date. Any '/' in the date is turned into '_' because '/'
        /// cannot appear in a file name.
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            var dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.DefaultExt = "*.csv";
            dialog.AddExtension = true;
            dialog.Filter = "csv files|*.csv";
            dialog.OverwritePrompt = true;
            dialog.CheckPathExists = true;
            dialog.Title = Res_ExportAllExecutionStatistics;
            dialog.FileName = string.Format("{0}_"+ Res_PerformStatistics+"_{1}", Res_PledgeAlgoClosePosition, DateTime.Now.Date.ToShortDateString().Replace('/', '_'));
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (dialog.FileName != null)
                {
                    using (CSVWriter csvFile = new CSVWriter(dialog.FileName))
                    {
                        // The header's column order must match the order of values in each data
                        // row written below.
                        csvFile.WriteLine(new string[]{
                                Res_Account,//账户
                                Res_Code,//代码
                                Res_Name,//名称
                                Res_Trade,//交易方向
                                Res_Algo,//算法
                                Res_TargetVolumeAmount,//目标量/额
                                Res_Volume,//成交量
                                Res_CompletionRatio,//完成度
                                Res_ExecutionAmount,//成交额
                                Res_AvgPrice,//均价
                                Res_CancellationRate,//撤单率
                                Res_OrderQuantity_WeiTuoLiang,//委托量
                                Res_NoOfOrderCancellation,//撤单数量
                                Res_NoOfOrderRejection,//废单数量
                                Res_NoOfOrders,//委托数
                                Res_CancellationTimes,//撤单次数
                                Res_RejectionTimes,//废单次数
                                Res_RecentNews,//最新消息
                                Res_PerformanceInformation,//执行信息（*）
                            }, false);
                        // The instance list is copied under the view's lock so that writing the
                        // file does not hold the lock. Enumerating the view yields only instances
                        // that pass InstanceFilter, so hidden instances are not exported.
                        List<AlgoInstanceViewModel> all = null;
                        lock (this.InstanceView.SyncObject)
                        {
                            all = this.InstanceView.Cast<AlgoInstanceViewModel>().ToList();
                        }
                        var symbolNameConvert = new SymbolFullToSymbolNameConverter();
                        var statusConvert = new StrategyStatusToTextConverter();
                        foreach (var item in all)
                        {
                            // Instances without execution statistics are left out of the file.
                            if (item.ExecStatisData != null)
                            {
                                // The target column shows the amount with two decimals when
                                // TargetAmt is positive, otherwise the quantity. Percentages use
                                // the p2 format, so a ratio of 0.1234 is written as 12.34% under
                                // the current culture. Output parameters are joined as name:value
                                // pairs separated by '|'.
                                csvFile.WriteLine(new string[]{
                                        item.Account,
                                        item.SymbolFull,
                                        symbolNameConvert.Convert(item.SymbolFull,null,null,null) as string,
                                        ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(item.ExecStatisData.Tradeside, item.AccountType)),//交易方向
                                        item.AlgoParam.SelectedAlgoItem.NameEn,//算法
                                        item.TargetAmt > 0 ? item.TargetAmt.ToString("f2"): item.TargetQty.ToString(),//目标量/额
                                        item.ExecStatisData.FilledQty.ToString(),//成交量
                                        item.ArcProgressViewModel.Percent.ToString("p2"),//完成度
                                        item.ExecStatisData.FillAmount.ToString("f2"),//成交额
                                        item.ExecStatisData.AvgFilledPrice.ToString(),//均价
                                        item.ExecStatisData.CancelPercent.ToString("p2"),//撤单率
                                        item.ExecStatisData.OrderQty.ToString(),//委托量
                                        item.ExecStatisData.CancelQty.ToString(),//撤单数量
                                        item.ExecStatisData.RejectQty.ToString(),//废单数量
                                        item.ExecStatisData.OrderCount.ToString(),//委托数
                                        item.ExecStatisData.CancelCount.ToString(),//撤单次数
                                        item.ExecStatisData.RejectCount.ToString(),//废单次数
                                        statusConvert.Convert(item.Status,null,null,null) as string,//最新消息
                                        item.AlgoOutputParam != null ? string.Join("|",item.AlgoOutputParam.Select(x => x.ParamName + ":" + x.StringValue)) : string.Empty//执行信息（*）
                                        
                                    }, false);
                            }
                        }
                    }
                    // The file is opened through the shell, so the program associated with .csv
                    // shows it. Any exception from starting it is swallowed.
                    if (MessageBoxUtils.WPFMessageBox.Show(Res_FileExportedSuccessfullyDoYouWantToOpenIt, Res_Inquiry_XunWen, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            Process process = new Process();
                            process.StartInfo.FileName = dialog.FileName;
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        List<ModelAccount> _SubedTrdAccount;
        /// <summary>
        /// Subscribes sub-order pushes for one trading account at most once. The pair is added to
        /// _SubedTrdAccount before the login is awaited, so a second call for it during that await
        /// finds the entry and does nothing. With needLogin the account is logged in first with an
        /// empty password. On a non-zero return code the same entry is removed again, so a later
        /// call retries.
        /// </summary>
        async void SubOrderUpdate(string acctType, string acct, bool needLogin = false)
        {
            var temp = new ModelAccount() { Account = acct, AcctType = acctType };
            if (_SubedTrdAccount.Find(x => x.Account == temp.Account && x.AcctType == temp.AcctType) == null)
            {
                string password = "";
                if (needLogin)
                {
                    _SubedTrdAccount.Add(temp);
                    var retLogin = await CATSAccountInfoAdapter.TradeAcctLogin(temp.AcctType, temp.Account, password, "");
                    if (retLogin.nRetCode == 0)
                    {
                        GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(temp);
                    }
                    else
                    {
                        _SubedTrdAccount.Remove(temp);
                    }
                }
                else
                {
                    _SubedTrdAccount.Add(temp);
                    GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(temp);
                }
            }
        }

        public System.Windows.Input.ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // Double-clicking an instance of a close account type ensures its account's
                    // sub-order pushes are subscribed. The command then turns on statistics for
                    // CurrentSelectedInstance, points its extra view at the sub-order tab, and
                    // switches the tab control to SubOrder. SubOrderUpdate is not awaited, so the
                    // tab switch does not wait for the account login.
                    _LeftDoubleClickCommand = new RelayCommand(async (param) =>
                    {
                        var instance = param as AlgoInstanceViewModel;
                        if (instance != null)
                        {
                            if (CATSBizBase.IsHsStockCloseAcct(instance.AccountType) || CATSBizBase.IsHsHKCloseAcct(instance.AccountType))
                            {
                                //上下行算法子订单推送(特定一个账户)
                                SubOrderUpdate(instance.AccountType, instance.Account, true);
                            }
                        }
                        if (this.CurrentSelectedInstance != null)
                        {
                            this.CurrentSelectedInstance.IsShowingStat = true;
                            if (this.CurrentSelectedInstance.InstanceExtraViewModel != null)
                            {
                                // The tab name is set as the resource key of the sub-order tab.
                                this.CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = "Res_Suborder";
                            }
                        }
                        TabSelectedIndex = (int)TabIndex.SubOrder;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }
        public AlgoInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                // A newly selected instance always gets IsShowingStat set to true. Clearing the
                // selection leaves the previous instance unchanged.
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    if (_CurrentSelectedInstance != null)
                    {
                        if (!_CurrentSelectedInstance.IsShowingStat)
                        {
                            _CurrentSelectedInstance.IsShowingStat = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The instance becomes current only if the filtered view contains it. Instances of other
        /// account types, or ones hidden by a filter, are not selected here. The base switch still
        /// runs for every non-null algorithm instance.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }
            var instanceViewModel = instance as AlgoInstanceViewModel;
            if (instanceViewModel == null)
            {
                return;
            }
            if (this.InstanceView.Cast<AlgoInstanceViewModel>().Contains(instanceViewModel))//判断是否存在该条记录
            {
                CurrentSelectedInstance = instanceViewModel;
            }
            base.SwitchToInstance(instance);
        }
        /// <summary>
        /// Decides which instances the view shows: none before teller login, and afterwards only
        /// those whose account type is a stock or HK close account. A null status or message filter
        /// means that dimension is not restricted. Otherwise the instance's WrapStatus, a code from
        /// 0 to 3, and its MsgLevel must appear in the list.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!OperatorIsLogined)
            {
                return false;
            }
            // Subscription happens before the status and message checks. An account is therefore
            // subscribed even when all its instances are filtered out, though only once per
            // account.
            if (CATSBizBase.IsHsStockCloseAcct(instance.AccountType) || CATSBizBase.IsHsHKCloseAcct(instance.AccountType))
            {
                //上下行算法子订单推送(特定一个账户)
                SubOrderUpdate(instance.AccountType, instance.Account, true);
                if (this.WrapStatusFilter != null && !this.WrapStatusFilter.Contains((instance as AlgoInstanceViewModel).WrapStatus))
                {
                    return false;
                }
                if (this.MessageLevelFilter != null && !this.MessageLevelFilter.Contains((instance as AlgoInstanceViewModel).MsgLevel))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// QueryFundAccountInfo fills AccountInfo for the logged-in account and reuses the same
        /// instance across queries. ResetDisplayParam sets it to null when the fund account
        /// changes.
        /// </summary>
        public AccountInfoViewModel AccountInfo
        {
            get
            {
                return _AccountInfo;
            }
            set
            {
                if (_AccountInfo != value)
                {
                    _AccountInfo = value;
                    OnPropertyChanged("AccountInfo");
                }
            }
        }



        /// <summary>
        /// Changing the selected fund account retargets the manual order form: its account type,
        /// account and CorrId follow the new account. CorrId joins type, account and
        /// PledgeCloseSuffix with '_'. Type A and account 100 give A_100_PledgeClose, and a null
        /// selection gives __PledgeClose.
        /// </summary>
        public AccountInfoViewModel SelectedFundAccount
        {
            get { return _SelectedFundAccount; }
            set
            {
                if (_SelectedFundAccount != value)
                {
                    _SelectedFundAccount = value;
                    OnPropertyChanged("SelectedFundAccount");
                    this.ManualStockTradeVM.StockTrade.Order.AcctType = _SelectedFundAccount?.AccountType;
                    this.ManualStockTradeVM.StockTrade.Order.Account = _SelectedFundAccount?.FundAccount;
                    // The manual order must be a PledgeCloseSmartOrderViewModel; any other order
                    // type makes this cast throw InvalidCastException.
                    PledgeCloseSmartOrderViewModel smartOrder = (PledgeCloseSmartOrderViewModel)this.ManualStockTradeVM.StockTrade.Order;
                    smartOrder.CorrId = $"{_SelectedFundAccount?.AccountType}_{_SelectedFundAccount?.FundAccount}_{PledgeCloseSuffix}";
                    // Only a non-null account refreshes the online order list. The validity flag
                    // is recomputed in both cases.
                    if (_SelectedFundAccount != null)
                        this.ManualStockTradeVM.UpdateOnlineTradeOrderList(_SelectedFundAccount.FundAccount);
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        /// <summary>
        /// 资金账户列表
        /// </summary>
        public SyncNeedListCollecitonView FundAccountListView
        {
            get
            {
                return _FundAccountListView;
            }
            set
            {
                if (_FundAccountListView != value)
                {
                    _FundAccountListView = value;
                    OnPropertyChanged("FundAccountListView");
                }
            }
        }

        /// <summary>
        /// OperatorIsLogined gates most commands and InstanceFilter. Teller login sets it, and it
        /// is set again after a successful fund account login.
        /// </summary>
        public bool OperatorIsLogined
        {
            get
            {
                return _OperatorIsLogined;
            }
            set
            {
                if (_OperatorIsLogined != value)
                {
                    _OperatorIsLogined = value;
                    OnPropertyChanged("OperatorIsLogined");
                }
            }
        }
        /// <summary>
        /// 柜员登录
        /// </summary>
        async void OperatorLogin()
        {
            // Yielding makes the rest run after the caller has returned. When called from the
            // constructor, the modal dialog therefore does not open while the view model is still
            // being built.
            await Task.Delay(1);
            var vm = new OperatorLoginViewModel();
            // On result 0, order and white-list pushes are subscribed and the saved fund accounts
            // are loaded from the registry. The instance view is then configured and refreshed, so
            // InstanceFilter, which hides everything before teller login, now admits instances.
            // Finally the dialog closes and focus moves to the fund account box.
            vm.LoginResultChanged += (o, e) =>
            {
                if (vm.LoginResult == 0)
                {
                    CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                    PledgeCloseWhiteListSetViewModel pledgeCloseWhiteListSetViewModel = new PledgeCloseWhiteListSetViewModel();
                    pledgeCloseWhiteListSetViewModel.SubWhiteListOrderUpdate();//白名单推送
                    // OperatorIsLogined must be true before the refresh below, or the filter would
                    // still reject every instance.
                    OperatorNo = vm.OperatorNo;
                    OperatorIsLogined = true;
                    LoadLoginedFundAccount();
                    base.ConfigInstanceView();
                    lock (this.InstanceView.SyncObject)
                    {
                        this.InstanceView.Refresh();
                    }
                    vm.CloseCommand.Execute(null);
                    var element = _root.FindElement<FrameworkElement>("_fundaccount");
                    if (element != null)
                    {
                        element.Focus();
                    }
                }
            };
            DefaultWindow window = new DefaultWindow
            {
                Title = Res_OperatorLogin,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Content = vm,
                Width = 230,
                Height = 218//通过控制window的height，避开setFocus报异常
            };
            // Focus goes to the user box when the dialog has no operator number yet, otherwise to
            // the password box.
            window.Loaded += delegate (object sender, RoutedEventArgs arg)
            {
                if (string.IsNullOrEmpty(vm.OperatorNo))
                {
                    var passwordBox = window.FindElement<FrameworkElement>("_user");
                    if (passwordBox != null)
                    {
                        passwordBox.Focus();
                    }
                }
                else
                {
                    var passwordBox = window.FindElement<FrameworkElement>("_password");
                    if (passwordBox != null)
                    {
                        passwordBox.Focus();
                    }
                }
            };
            // Whenever the login view model asks to close, the window closes and focus returns to
            // the screen's fund account box.
            vm.RequestClose += (a, b) =>
            {
                window.Close();
                var element = _root.FindElement<FrameworkElement>("_fundaccount");
                if (element != null)
                {
                    element.Focus();
                }
            };
            window.ShowDialog();
        }
        /// <summary>
        /// 登录资金账号
        /// </summary>
        private ModelAccount ClosePositionAccount { get; set; }
        public bool FundAccountIsLogined
        {
            get { return _FundAccountIsLogined; }
            set
            {
                if (_FundAccountIsLogined != value)
                {
                    _FundAccountIsLogined = value;
                    OnPropertyChanged("FundAccountIsLogined");
                }
            }
        }
        string _operatorNo;
        /// <summary>
        /// OperatorNo is the operator number copied from the login dialog after a successful teller
        /// login.
        /// </summary>
        public string OperatorNo
        {
            get
            {
                return _operatorNo;
            }
            set
            {
                if (_operatorNo != value)
                {
                    _operatorNo = value;
                    OnPropertyChanged("OperatorNo");
                }
            }
        }
        /// <summary>
        /// Logs in the selected fund account and loads its data. The shared ClosePositionAccount is
        /// filled from the selection and the asset and position lists are cleared first, so old
        /// rows never sit beside the new account. On success the account info, fund and position
        /// queries start without being awaited, and sub-order pushes are subscribed. On failure,
        /// selection is re-enabled here and the error is shown on the UI thread.
        /// </summary>
        async void DoFundAccountLogin()
        {
            if (SelectedFundAccount == null)
                return;

            ResetAssetPosition();

            // FundAccountIsLogined becomes true before the login returns and goes back to false
            // only on failure.
            FundAccountIsLogined = true;
            ClosePositionAccount.AcctType = SelectedFundAccount.AccountType;
            ClosePositionAccount.Account = SelectedFundAccount.FundAccount;
            // The trade account login is sent with an empty password and an empty last argument.
            var ret = await CATSAccountInfoAdapter.TradeAcctLogin(ClosePositionAccount.AcctType, ClosePositionAccount.Account, "", "");
            if (ret.nRetCode == 0)
            {
                ClosePositionAccount.IsLogined = true;
                // Account selection is re-enabled on success only when both queries started below
                // have finished.
                OperatorIsLogined = true;
                QueryFundAccountInfo();
                QueryStockFund();
                QueryPosition();
                //上下行算法子订单推送(特定一个账户)
                SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
            }
            else
            {
                SelectFundAccountIsEnable = true;
                FundAccountIsLogined = false;
                ClosePositionAccount.IsLogined = false;
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(Res_FundAccountLoginFailed + "：" + ret.sErrorMsg, Res_Remind, true);
                }));
            }
        }
        /// <summary>
        /// Shows the not-logged-in reminder and reopens teller login. It does nothing when a teller
        /// is logged in.
        /// </summary>
        private void CheckOperatorIsLogined()
        {
            if (!OperatorIsLogined)
            {
                MessageBoxUtils.WPFMessageBox.Show(Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst, Res_Remind, true);
                OperatorLogin();
            }
        }
        /// <summary>
        /// 新增资金账号
        /// </summary>
        public System.Windows.Input.ICommand AddFundAccountCommand
        {
            get
            {
                if (_AddFundAccountCommand == null)
                {
                    // Adding needs a teller session. The dialog logs in the new account; on result
                    // 0 its info is queried. If no entry has the same FundAccount, the account is
                    // appended to _Accounts, and the whole list is then saved to the registry. The
                    // dialog closes after the query whether it succeeded or not.
                    _AddFundAccountCommand = new RelayCommand((param) =>
                    {
                        if (OperatorIsLogined)
                        {
                            AddPledgeFundAccountViewModel vm = new AddPledgeFundAccountViewModel();
                            vm.PledgeFundAccountLoginResultChanged += async (o, e) =>
                            {
                                if (vm.LoginResult == 0)
                                {
                                    var ret = await CATSAwaitAdapter.QueryAccountInfo(vm.AccountType, vm.FundAccount);
                                    if (ret.nRetCode == 0)
                                    {
                                        AccountInfoViewModel accountInfo = new AccountInfoViewModel();
                                        accountInfo.AccountType = vm.AccountType;
                                        accountInfo.BranchNo = ret.retVal.branchNo;
                                        accountInfo.BranchName = ret.retVal.branchName;
                                        accountInfo.ClientName = ret.retVal.clientName;
                                        accountInfo.ClientStatus = ret.retVal.clientStatus;
                                        accountInfo.FullName = ret.retVal.fullName;
                                        accountInfo.FundAccount = ret.retVal.fundAccount;

                                        // The duplicate check and the save both run under
                                        // _AccountsSync, because ParseLoginedAccountToString
                                        // enumerates _Accounts without taking a lock itself.
                                        lock (this._AccountsSync)
                                        {
                                            if (this._Accounts.FirstOrDefault(x => x.FundAccount == accountInfo.FundAccount) == null)
                                            {
                                                this._Accounts.Add(accountInfo);
                                            }
                                            SaveLoginedFundAccount();
                                        }
                                    }
                                    else
                                    {
                                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(Res_LoginError + ret.sErrorMsg, Res_Remind, true);
                                        }));
                                    }
                                    vm.CloseCommand.Execute(null);
                                    var element = _root.FindElement<FrameworkElement>("_fundaccount");
                                    if (element != null)
                                    {
                                        element.Focus();
                                    }
                                }
                            };
                            Window window = new DefaultWindow
                            {
                                Title = Res_FundAccountLogin,
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = vm,
                                Width = 220,
                                Height = 228
                            };
                            // Focus moves to the account box only when the dialog opens with no
                            // account filled in.
                            window.Loaded += delegate (object sender, RoutedEventArgs arg)
                            {
                                if (string.IsNullOrEmpty(vm.FundAccount))
                                {
                                    var element = window.FindElement<FrameworkElement>("_fundaccount");
                                    if (element != null)
                                    {
                                        element.Focus();
                                    }
                                }
                            };
                            vm.RequestClose += (a, b) =>
                            {
                                window.Close();
                                var element = _root.FindElement<FrameworkElement>("_fundaccount");
                                if (element != null)
                                {
                                    element.Focus();
                                }
                            };
                            window.ShowDialog();
                        }
                        else
                        {
                            CheckOperatorIsLogined();
                        }
                    });
                }
                return _AddFundAccountCommand;
            }
        }
        /// <summary>
        /// 删除资金账号
        /// </summary>
        public System.Windows.Input.ICommand DeleteFundAccountCommand
        {
            get
            {
                if (_DeleteFundAccountCommand == null)
                {
                    // Deletion needs a teller session. The dialog gets the live _Accounts
                    // collection and marks entries with IsDelete; the entries are removed in the
                    // DeleteComplteted handler here.
                    _DeleteFundAccountCommand = new RelayCommand((param) =>
                    {
                        if (OperatorIsLogined)
                        {
                            DeleteFundAccountViewModel vm = new DeleteFundAccountViewModel(this._Accounts);
                            Window window = new DefaultWindow
                            {
                                Title = Res_DeleteFundAccount,
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = vm,
                                Width = 550,
                                Height = 600
                            };
                            vm.DeleteComplteted += (o, e) =>
                            {
                                lock (this._AccountsSync)
                                {
                                    // Moving the current item to -1 first makes
                                    // FundAccountListView_CurrentChanged return early, so no login
                                    // starts while entries disappear. If the logged-in account is
                                    // among the marked ones, it is logged out. The marked entries
                                    // are then removed and the remaining list is saved.
                                    this.FundAccountListView.MoveCurrentToPosition(-1);
                                    if (this.SelectedFundAccount != null && this._Accounts.FirstOrDefault(x => x.FundAccount == this.SelectedFundAccount.FundAccount && x.IsDelete) != null)
                                    {
                                        FundAccountUnLogin();
                                    }
                                    this._Accounts.RemoveAll(x => x.IsDelete);
                                    SaveLoginedFundAccount();
                                }
                            };
                            vm.RequestClose += (a, b) =>
                            {
                                window.Close();
                                var element = _root.FindElement<FrameworkElement>("_fundaccount");
                                if (element != null)
                                {
                                    element.Focus();
                                }
                            };
                            window.ShowDialog();
                        }
                        else
                        {
                            CheckOperatorIsLogined();
                        }
                    });
                }
                return _DeleteFundAccountCommand;
            }
        }
        /// <summary>
        /// 资金账号登录
        /// </summary>
        void FundAccountLogin()
        {
            if (OperatorIsLogined)
            {
                SelectFundAccountIsEnable = false;
                DoFundAccountLogin();
            }
            else
            {
                CheckOperatorIsLogined();
            }
        }
        /// <summary>
        /// 资金账号退出
        /// </summary>
        void FundAccountUnLogin()
        {
            FundAccountIsLogined = false;
            ResetDisplayParam();
        }
        /// <summary>
        /// 资金账号管理-新增资金账号
        /// </summary>
        const string regKey = @"Software\WCATSWPF\PledgeAlgoClosePosition";
        /// <summary>
        /// Names the value under regKey, in the current user hive, that holds all saved fund
        /// accounts as one string.
        /// </summary>
        const string loginedFundAccountKey = "loginedFundAccount";
        /// <summary>
        /// Writes the current fund account list to the registry and creates the key when it does
        /// not exist yet. Callers hold _AccountsSync while this enumerates _Accounts.
        /// </summary>
        void SaveLoginedFundAccount()
        {
            Microsoft.Win32.RegistryKey rkey = null;
            using (rkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey, true))
            {
                if (rkey == null)
                {
                    rkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regKey);
                }
                rkey.SetValue(loginedFundAccountKey, ParseLoginedAccountToString());
            }
        }
        /// <summary>
        /// Runs after teller login and appends the saved accounts to _Accounts. When the key does
        /// not exist, nothing is loaded. Entries are appended as read, without comparing them to
        /// accounts already in the list.
        /// </summary>
        void LoadLoginedFundAccount()
        {
            using (Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey))
            {
                if (rkey != null)
                {
                    ParseLoginedAccountToViewModel(rkey.GetValue(loginedFundAccountKey).ToString());
                }
            }
        }
        /// <summary>
        /// Parses the string written by ParseLoginedAccountToString. Records are split on ';' and
        /// fields on ','. Only records with exactly four fields are used, read as account type,
        /// fund account, full name and branch name. A full name that contains a comma yields five
        /// fields, so that record is skipped.
        /// </summary>
        void ParseLoginedAccountToViewModel(string regValue)
        {
            if (regValue != null && regValue.Length > 0)
            {
                var items = regValue.Split(';');
                if (items.Length > 0)
                {
                    foreach (var item in items)
                    {
                        var itemValues = item.Split(',');
                        if (itemValues.Length == 4)
                        {
                            var vm = new AccountInfoViewModel()
                            {
                                AccountType = itemValues[0],
                                FundAccount = itemValues[1],
                                FullName = itemValues[2],
                                BranchName = itemValues[3]
                            };
                            lock (this._AccountsSync)
                            {
                                this._Accounts.Add(vm);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes one record per account as type,account,fullname,branch followed by ';' and then
        /// drops the final ';'. Two accounts give A,1,N1,B1;A,2,N2,B2, and an empty list gives an
        /// empty string.
        /// </summary>
        string ParseLoginedAccountToString()
        {
            string regValue = string.Empty;
            foreach (var item in this._Accounts)
            {
                regValue += item.AccountType + "," + item.FundAccount + "," + item.FullName + "," + item.BranchName + ";";
            }
            if (regValue.Length > 0)
            {
                regValue = regValue.TrimEnd(';');
            }
            return regValue;
        }
        /// <summary>
        /// 股票资金
        /// </summary>
        object QueryStockFundSyncObject { get; set; }
        object QueryStockPositionsSyncObject { get; set; }
        /// <summary>
        /// QueryStockFundResuts and QueryStockPositions are the backing collections of
        /// StockFundQueyView and PositionView. They are assigned only in the constructor and are
        /// otherwise cleared and refilled.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<StockFundViewModel> QueryStockFundResuts { get; set; }
        System.Collections.ObjectModel.ObservableCollection<Mine.AccountStockPositionViewModel> QueryStockPositions { get; set; }
        object QueryStockAccountSyncObject { get; set; }
        /// <summary>
        /// 持仓
        /// </summary>
        public SyncNeedListCollecitonView PositionView
        {
            get
            {
                return _PositionView;
            }
            set
            {
                if (_PositionView != value)
                {
                    _PositionView = value;
                    OnPropertyChanged("PositionView");
                }
            }
        }

        /// <summary>
        /// 股票资金
        /// </summary>
        public SyncNeedListCollecitonView StockFundQueyView
        {
            get
            {
                return _StockFundQueyView;
            }
            set
            {
                if (_StockFundQueyView != value)
                {
                    _StockFundQueyView = value;
                    OnPropertyChanged("StockFundQueyView");
                }
            }
        }
        /// <summary>
        /// Fills AccountInfo and StockAccountList for ClosePositionAccount. The stock account list
        /// is cleared before the query, so old accounts are not selectable while it runs. Each
        /// stock account keeps its exchange and main flag, which SelectedSymbolChanged uses to
        /// choose the stock account for an order. A non-zero return code shows the error on the UI
        /// thread.
        /// </summary>
        async void QueryFundAccountInfo()
        {
            if (StockAccountList == null)
            {
                return;
            }

            lock (QueryStockAccountSyncObject)
            {
                StockAccountList.Clear();
            }
            var ret = await CATSAwaitAdapter.QueryAccountInfo(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
            if (ret.nRetCode == 0)
            {
                if (AccountInfo == null)
                {
                    AccountInfo = new AccountInfoViewModel();
                }
                AccountInfo.BranchNo = ret.retVal.branchNo;
                AccountInfo.BranchName = ret.retVal.branchName;
                AccountInfo.ClientName = ret.retVal.clientName;
                AccountInfo.ClientStatus = ret.retVal.clientStatus;
                AccountInfo.FullName = ret.retVal.fullName;
                AccountInfo.FundAccount = ret.retVal.fundAccount;
                // A null or empty list of stock accounts leaves StockAccountList empty.
                // SelectedSymbolChanged then finds no stock account and the order form stays
                // invalid.
                if (ret.retVal.stockAccounts != null && ret.retVal.stockAccounts.Count > 0)
                {
                    foreach (var item in ret.retVal.stockAccounts)
                    {
                        StockAccountViewModel vm = new StockAccountViewModel();
                        vm.StockAccount = item.stockAcct;
                        vm.MainFlag = item.mainFlag;
                        vm.Exchange = item.exchange;
                        lock (QueryStockAccountSyncObject)
                        {
                            StockAccountList.Add(vm);
                        }
                    }
                }
            }
            else
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(Res_LoginError + ret.sErrorMsg, Res_Remind, true);
                }));
            }
        }
        /// <summary>
        /// Queries the fund balances of ClosePositionAccount. It returns at once when no account is
        /// set or a fund query is already running. Otherwise the flag blocks refresh and account
        /// selection until the query ends.
        /// </summary>
        async void QueryStockFund()
        {
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            if (IsQueryingStockFund)
                return;
            IsQueryingStockFund = true;
            CRetVal<List<StockFundQueryRsq>> ret = await CATSCreditClosePositionAdapter.StockQueryFund(ClosePositionAccount.AcctType, ClosePositionAccount.Account, "");
            // The collections are bound to the UI, so clearing and filling run on the dispatcher.
            // Awaiting the operation keeps the querying flag set until that work is done.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryStockFundSyncObject)
                {
                    QueryStockFundResuts.Clear();
                }
                // A failed query and an empty result both leave the list empty, because the old
                // rows were cleared first.
                if (ret.nRetCode == 0 && ret.retVal.Count > 0)
                {
                    foreach (var item in ret.retVal)
                    {
                        StockFundViewModel detail = new StockFundViewModel();
                        detail.Account = ClosePositionAccount.Account;
                        detail.MoneyType = item.moneyType;
                        detail.CurrentBalance = item.currentBalance;
                        detail.BeginBalance = item.beginBalance;
                        detail.EnableBalance = item.enableBalance;
                        detail.ForegiftBalance = item.foregiftBalance;
                        detail.MortgageBalance = item.mortgageBalance;
                        detail.FrozenBalance = item.frozenBalance;
                        detail.UnforzenBalance = item.unforzenBalance;
                        detail.FetchBalance = item.fetchBalance;
                        detail.FetchCash = item.fetchCash;
                        detail.MarketValue = item.marketValue;
                        detail.AssetBalance = item.assetBalance;
                        detail.FundBalance = item.fundBalance;
                        lock (QueryStockFundSyncObject)
                        {
                            QueryStockFundResuts.Add(detail);
                        }
                    }
                }

                // Asks WPF to re-evaluate CanExecute for commands, such as
                // RefreshCurrentPageCommand, which depends on the querying flags.
                CommandManager.InvalidateRequerySuggested();
            }));
            IsQueryingStockFund = false;
            SelectFundAccountIsEnable = IsFundAccountEnable();
        }
        /// <summary>
        /// Queries positions for ClosePositionAccount with the same guard and flag pattern as
        /// QueryStockFund. Each row fills two lists: PositionList, the symbols offered to the
        /// close-out form, and QueryStockPositions, the detailed rows of the position tab. Both
        /// lists change together under one lock.
        /// </summary>
        async void QueryPosition()
        {
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
                return;
            if (this.IsQueryingPosition)
                return;
            IsQueryingPosition = true;
            CRetVal<List<PositionQueryRspItem>> ret = await CATSCreditClosePositionAdapter.QueryPosition(ClosePositionAccount.AcctType, ClosePositionAccount.Account, "");
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                //清空持仓信息
                lock (QueryStockPositionsSyncObject)
                {
                    PositionList.Clear();
                    QueryStockPositions.Clear();
                }
                if (ret.nRetCode == 0 && ret.retVal.Count > 0)
                {
                    foreach (var item in ret.retVal)
                    {
                        PositionViewModel vm = new PositionViewModel();
                        Mine.AccountStockPositionViewModel detail = new Mine.AccountStockPositionViewModel();
                        vm.FullSymbol = item.symbol;
                        // EnabledQty is stored as text here; SelectedSymbolChanged converts it
                        // back into the target quantity.
                        vm.EnabledQty = item.enabledQty.ToString();
                        vm.Exchange = item.symbol.GetCommodityExchange();
                        double prevclose = item.symbol.GetPrevClosePrice();
                        detail.SymbolFull = item.symbol;
                        detail.SymbolName = item.symbol.GetCommodityName();
                        detail.BeginQty = item.beginQty;
                        detail.CurrentQty = item.currentQty;
                        detail.EnabledQty = item.enabledQty;
                        detail.FrozenQty = item.frozenQty;
                        detail.RealBuyQty = item.realBuyQty;
                        detail.RealSellQty = item.realSellQty;
                        // The symbol's price precision sets the number formats. Precision 2 gives
                        // f2 for prices and n2 for market value and profit.
                        int precision = item.symbol.GetPricePrecision();
                        string fstr = "f" + precision.ToString();
                        detail.PrevClosePrice = new UIPrice(prevclose, prevclose, fstr);

                        // A zero cost or last price is shown as NaN rather than as a price of
                        // zero.
                        detail.CostPrice = item.costPrice == 0 ? new UIPrice(double.NaN) : new UIPrice(item.costPrice, item.costPrice, fstr);
                        detail.LastPrice = item.lastPrice == 0 ? new UIPrice(double.NaN) : new UIPrice(item.lastPrice, prevclose, fstr);
                        // Change, change ratio and profit ratio are computed only when the prices
                        // they need are non-zero. Example: a last price of 10.5, a previous close
                        // of 10 and a cost of 12 give a change of 0.5. The change ratio is 0.05,
                        // rounded to four places and shown as 5.00%. The profit ratio is (10.5 -
                        // 12) / 12 = -0.125, shown as -12.50%.
                        detail.ZD = item.lastPrice != 0 && prevclose != 0 ? new UIPrice(item.lastPrice - prevclose, 0, fstr) : new UIPrice(double.NaN);
                        double zdf = item.lastPrice != 0 && prevclose != 0 ? Math.Round((item.lastPrice - prevclose) / prevclose, 4) : double.NaN;
                        detail.RnF = new UIPrice(zdf, 0, "p2");
                        detail.MarketValue = new UIPrice(item.marketValue, item.marketValue, "n" + precision.ToString());
                        detail.Pnl = new UIPrice(item.incomeBalance, 0, "n" + precision.ToString());
                        double yingkunlv = item.lastPrice != 0 && item.costPrice != 0 ? (item.lastPrice - item.costPrice) / item.costPrice : double.NaN;
                        detail.ProfitRate = new UIPrice(yingkunlv, 0, "p2");
                        lock (QueryStockPositionsSyncObject)
                        {
                            PositionList.Add(vm);
                            QueryStockPositions.Add(detail);
                        }
                    }
                }
                CommandManager.InvalidateRequerySuggested();
            }));
            IsQueryingPosition = false;
            SelectFundAccountIsEnable = IsFundAccountEnable();
        }
        /// <summary>
        /// These flags stop a second fund or position query while one is running. They also disable
        /// RefreshCurrentPageCommand and fund account selection.
        /// </summary>
        bool IsQueryingStockFund { get; set; }
        bool IsQueryingPosition { get; set; }
        public System.Windows.Input.ICommand RefreshCurrentPageCommand
        {
            get
            {
                if (_RefreshCurrentPageCommand == null)
                {
                    _RefreshCurrentPageCommand = new RelayCommand((param) =>
                    {
                        // Refreshes only the asset tab (0) or the position tab (1), and each at
                        // most once per two seconds. A click 1.5 s after the last asset refresh
                        // does nothing; one 2 s after runs the query. Other tabs ignore the
                        // command.
                        switch (TabSelectedIndex)
                        {
                            case 0:
                                if (_LatestRefreshAssetTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshAssetTime).TotalSeconds >= 2)
                                {
                                    QueryStockFund();
                                    _LatestRefreshAssetTime = DateTime.Now;
                                }
                                break;
                            case 1:
                                {
                                    if (_LatestRefreshPositionTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshPositionTime).TotalSeconds >= 2)
                                    {
                                        QueryPosition();
                                        _LatestRefreshPositionTime = DateTime.Now;
                                    }
                                    // After a position refresh request, CanExecute is re-evaluated
                                    // on the position view's dispatcher.
                                    PositionView.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        CommandManager.InvalidateRequerySuggested();
                                    }));
                                }
                                break;
                        }
                    }, (param) =>
                    {
                        // The command is disabled while either query runs.
                        return !IsQueryingStockFund && !IsQueryingPosition;
                    });
                }
                return _RefreshCurrentPageCommand;
            }
        }

        /// <summary>
        /// _TabSelectedIndex is compared with TabIndex values. _TradeTabSelectedIndex takes the
        /// TradeTabIndex values.
        /// </summary>
        int _TabSelectedIndex;
        int _TradeTabSelectedIndex;
        bool _TradeTabIsEnable;
        public int TabSelectedIndex
        {
            get
            {
                return _TabSelectedIndex;
            }
            set
            {
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex = value;
                    OnPropertyChanged("TabSelectedIndex");
                }
            }
        }


        /// <summary>
        /// Algo is 0 and Trade is 1.
        /// </summary>
        private enum TradeTabIndex
        {
            /// <summary>
            /// 算法交易
            /// </summary>
            Algo,
            /// <summary>
            /// 手工单
            /// </summary>
            Trade
        }

        public int TradeTabSelectedIndex
        {
            get
            {
                return _TradeTabSelectedIndex;
            }
            set
            {
                if (_TradeTabSelectedIndex != value)
                {
                    _TradeTabSelectedIndex = value;
                    OnPropertyChanged("TradeTabSelectedIndex");
                }
            }
        }
        /// <summary>
        /// 新增Tab可用属性,处理IsSelected和tabItem更新冲突问题
        /// </summary>
        public bool TradeTabIsEnable
        {
            get
            {
                return _TradeTabIsEnable;
            }
            set
            {
                if (_TradeTabIsEnable != value)
                {
                    _TradeTabIsEnable = value;
                    OnPropertyChanged("TradeTabIsEnable");
                }
            }
        }
        /// <summary>
        /// 批量导入股票算法CSV文件
        /// </summary>
        ICommand _ImportCSVCommand;
        /// <summary>
        /// Import needs a teller session; otherwise the command prompts for teller login.
        /// </summary>
        public System.Windows.Input.ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand(o =>
                    {
                        if (OperatorIsLogined)
                        {
                            DoImportCSVFile();
                        }
                        else
                        {
                            CheckOperatorIsLogined();
                        }
                    });
                }
                return _ImportCSVCommand;
            }
        }
        /// <summary>
        /// Lets the user pick one CSV file and opens the import window on it; cancelling the file
        /// dialog does nothing. The window is 660 wide for a Chinese interface and 780 otherwise.
        /// When it closes, the file name held by the import model is saved under
        /// _FileFileConfigKey.
        /// </summary>
        void DoImportCSVFile()
        {
            string lastFileName = string.Empty;
            if (string.IsNullOrEmpty(lastFileName))
            {
                var dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                dialog.FilterIndex = 1;
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    lastFileName = dialog.FileName;
                }
            }
            if (!string.IsNullOrEmpty(lastFileName))
            {
                PledgeAlgoCloseCSVImportViewModel model = new PledgeAlgoCloseCSVImportViewModel();
                model.FileName = lastFileName;
                var window = new DefaultWindow
                {
                    Title = Res_BatchImportPledgeAlgorithmToClosePositions,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = System.LocalizationHelper.Singleton.IsZh ? 660 : 780,
                    Height = 600,
                    Content = model,
                    ResizeMode = ResizeMode.NoResize
                };
                model.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.Closed += (o, e) =>
                {
                    WHelper.ModifyConfiguration(_FileFileConfigKey, model.FileName, "");
                };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// These resource keys label the status filter items. WrapStatusFilterSourceUpdatedCommand
        /// maps them, in this order, to the status codes 0 to 3.
        /// </summary>
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }//"准备就绪";
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }//"运行中";
        private static string _WrapStatusStopAndFinishText { get { return "Res_StopTargetVolumeComplete"; } }//"停止:目标量已完成";
        private static string _WrapStatusStopAndRemainText { get { return "Res_StopTargetRemaining"; } }//"停止:目标量未完成";
        IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    // The items are created once, on first access, all unchecked, so no status
                    // filter applies at start.
                    _WrapStatusFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _WrapStatusReadyText),
                        new AlgoFilterItem(false, _WrapStatusExecutingText),
                        new AlgoFilterItem(false, _WrapStatusStopAndFinishText),
                        new AlgoFilterItem(false, _WrapStatusStopAndRemainText)
                    };
                }
                return _WrapStatusFilterItems;
            }
        }
        /// <summary>
        /// HasSetWrapStatusFilter tells the view whether a status filter is active.
        /// </summary>
        bool _HasSetWrapStatusFilter;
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
        /// Null means no status restriction; otherwise the list holds the WrapStatus codes that
        /// InstanceFilter accepts.
        /// </summary>
        List<int> WrapStatusFilter { get; set; }
        ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        // Ready maps to 0, executing to 1, stopped with the target done to 2, and
                        // stopped with the target remaining to 3. Checking Ready and
                        // stopped-with-target-remaining gives [0, 3].
                        List<int> filter = new List<int>();
                        foreach (AlgoFilterItem item in WrapStatusFilterItems)
                        {
                            if ((string)item.FilterProperty == _WrapStatusReadyText)
                            {
                                if (item.IsChecked) { filter.Add(0); }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked) { filter.Add(1); }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopAndFinishText)
                            {
                                if (item.IsChecked) { filter.Add(2); }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopAndRemainText)
                            {
                                if (item.IsChecked) { filter.Add(3); }
                            }
                        }
                        // With nothing checked the filter becomes null, which InstanceFilter
                        // treats as no restriction.
                        if (filter.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = filter;
                        }
                        HasSetWrapStatusFilter = WrapStatusFilter != null;
                        // The view is refiltered about 50 ms later on the UI thread, after the
                        // command has returned.
                        Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateFilter();
                        })));
                    });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// These resource keys label the message-level filter items and map to MessageLevel.Normal
        /// and MessageLevel.Warn.
        /// </summary>
        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }//"普通消息";
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }//"警告消息";
        IList<AlgoFilterItem> _MessageFilterItems;
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _MessageNormalText),
                        new AlgoFilterItem(false, _MessageWarnText)
                    };
                }
                return _MessageFilterItems;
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
        /// <summary>
        /// Null means no message-level restriction.
        /// </summary>
        List<MessageLevel> MessageLevelFilter { get; set; }
        ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Uses the same pattern as the status filter. Checked items become
                    // MessageLevel values; none checked gives null and no restriction, and the
                    // view is refiltered shortly after on the UI thread.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        List<MessageLevel> filter = new List<MessageLevel>();
                        foreach (AlgoFilterItem item in MessageFilterItems)
                        {
                            if ((string)item.FilterProperty == _MessageNormalText)
                            {
                                if (item.IsChecked) { filter.Add(MessageLevel.Normal); }
                            }
                            else if ((string)item.FilterProperty == _MessageWarnText)
                            {
                                if (item.IsChecked) { filter.Add(MessageLevel.Warn); }
                            }
                        }
                        if (filter.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = filter;
                        }
                        HasSetMessageFilter = MessageLevelFilter != null;
                        Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateFilter();
                        })));
                    });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        private PositionViewModel _SelectedSymbol;
        private ObservableCollection<PositionViewModel> _PositionList;
        /// <summary>
        /// A new symbol first recomputes the target quantity and the stock account, then goes into
        /// the manual order, and the form is revalidated. A null symbol clears the order's symbol
        /// but leaves the target and stock account as they were.
        /// </summary>
        public PositionViewModel SelectedSymbol
        {
            get { return _SelectedSymbol; }
            set
            {
                if (_SelectedSymbol != value)
                {
                    _SelectedSymbol = value;
                    OnPropertyChanged("SelectedSymbol");
                    SelectedSymbolChanged();
                    //更新其他属性
                    this.ManualStockTradeVM.StockTrade.Order.Symbol = _SelectedSymbol?.FullSymbol;
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        /// <summary>
        /// PositionList holds the candidates for SelectedSymbol. It changes only together with
        /// QueryStockPositions, under QueryStockPositionsSyncObject.
        /// </summary>
        public ObservableCollection<PositionViewModel> PositionList
        {
            get { return _PositionList; }
            set
            {
                if (_PositionList != value)
                {
                    _PositionList = value;
                    OnPropertyChanged("PositionList");
                }
            }
        }
        /// <summary>
        /// Sets the target quantity to the position's enabled quantity, with -1 as the ToInt
        /// fallback, which CheckOrderParamIsValid rejects because it needs a positive target. The
        /// stock account is the main one (MainFlag "1") on the symbol's exchange, else the first on
        /// that exchange, else null.
        /// </summary>
        private void SelectedSymbolChanged()
        {
            if (SelectedSymbol == null)
            {
                return;
            }
            TargetQty = SelectedSymbol.EnabledQty.ToInt(-1);
            if (StockAccountList == null) { return; }
            SelectedStockAccount = StockAccountList.Where(x => x.Exchange == SelectedSymbol.Exchange && x.MainFlag == "1").FirstOrDefault();
            if (SelectedStockAccount == null)
            {
                SelectedStockAccount = StockAccountList.Where(x => x.Exchange == SelectedSymbol.Exchange).FirstOrDefault();
            }
        }
        private StockAccountViewModel _SelectedStockAccount;

        public StockAccountViewModel SelectedStockAccount
        {
            get { return _SelectedStockAccount; }
            // The order's StockAcct follows the selection and becomes null when the selection is
            // cleared.
            set
            {
                if (_SelectedStockAccount != value)
                {
                    _SelectedStockAccount = value;
                    OnPropertyChanged("SelectedStockAccount");
                    ((PledgeCloseSmartOrderViewModel)this.ManualStockTradeVM.StockTrade.Order).StockAcct = _SelectedStockAccount?.StockAccount;
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }
        private ObservableCollection<StockAccountViewModel> _StockAccountList;

        /// <summary>
        /// Every clear of and add to StockAccountList happens under QueryStockAccountSyncObject.
        /// </summary>
        public ObservableCollection<StockAccountViewModel> StockAccountList
        {
            get { return _StockAccountList; }
            set
            {
                if (_StockAccountList != value)
                {
                    _StockAccountList = value;
                    OnPropertyChanged("StockAccountList");
                }
            }
        }
        private AlgoParamViewModel _AlgoParam;

        public AlgoParamViewModel AlgoParam
        {
            get
            {
                return _AlgoParam;
            }
            // The handlers move from the old instance to the new one, so a replaced AlgoParam no
            // longer affects this view model.
            set
            {
                if (_AlgoParam != value)
                {
                    if (_AlgoParam != null)
                    {
                        _AlgoParam.PropertyChanged -= _AlgoParam_PropertyChanged;
                        _AlgoParam.SelectionChanged -= _AlgoParam_SelectionChanged;
                    }
                    _AlgoParam = value;
                    OnPropertyChanged("AlgoParam");
                    if (_AlgoParam != null)
                    {
                        _AlgoParam.PropertyChanged += _AlgoParam_PropertyChanged;
                        _AlgoParam.SelectionChanged += _AlgoParam_SelectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// When the algorithm's input parameters are replaced, any start or begin time already in
        /// the past is moved to now. Time-of-day parameters compare as DateTime. Integer parameters
        /// use HHmmss, so at 10:05:30 a value of 93000 becomes 100530. Conversion errors are logged
        /// instead of thrown. For HK symbols, InitEndTime then sets the end time.
        /// </summary>
        void _AlgoParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InputParam")
            {
                if (e.PropertyName == "InputParam")
                {
                    var model = sender as AlgoParamViewModel;
                    if (model != null && model.InputParam != null)
                    {
                        foreach (var item in model.InputParam)
                        {
                            if (item.ParamName == "startTime" || item.ParamName == "beginTime")
                            {
                                try
                                {
                                    if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)
                                    {
                                        if ((DateTime)item.Value <= System.DateTime.Now)
                                            item.Value = System.DateTime.Now;
                                    }
                                    else if (item is IntegerAlgoParam)
                                    {
                                        // Formatting as HHmmss turns the current time into an
                                        // integer that orders like the time itself; 13:00:00
                                        // becomes 130000.
                                        var startTime = long.Parse(System.DateTime.Now.ToString("HHmmss"));
                                        if ((long)item.Value < startTime)
                                            item.Value = startTime;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                                }

                            }
                        }
                    }
                }

                if (IsHKSymbol(SelectedSymbol?.FullSymbol))
                    InitEndTime();


            }
        }
        /// <summary>
        /// True when either WHelper.IsGGSymbol or WHelper.IsGGTSymbol accepts the symbol.
        /// </summary>
        bool IsHKSymbol(string symbol)
        {
            return WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
        }
        /// <summary>
        /// Sets only the first endTime parameter: 160000 for HK symbols and 145500 otherwise.
        /// Time-of-day parameters get it as a DateTime and integer parameters get the same text.
        /// The method stops after that parameter, and if the assignment throws it logs the error.
        /// </summary>
        void InitEndTime()
        {
            if (AlgoParam.InputParam != null)
            {
                foreach (var item in AlgoParam.InputParam)
                {
                    if (item.ParamName == "endTime")
                    {
                        try
                        {
                            if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)
                            {
                                item.Value = WHelper.ToDateTime(IsHKSymbol(SelectedSymbol?.FullSymbol) ? "160000" : "145500");
                            }
                            else if (item is IntegerAlgoParam)
                            {
                                item.Value = IsHKSymbol(SelectedSymbol?.FullSymbol) ? "160000" : "145500";
                            }
                            return;
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                            return;
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Changing the algorithm can change the form's validity, since CheckOrderParamIsValid
        /// needs a non-empty AlgoId.
        /// </summary>
        void _AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            OrderParamIsValid = CheckOrderParamIsValid();
        }
        /// <summary>
        /// Clears the close-out form: symbol, stock account, target, algorithm and the submitting
        /// flag. It runs synchronously on the UI thread through Dispatcher.Invoke, so it can be
        /// called from callbacks on other threads.
        /// </summary>
        void ResetSelectedParam()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                SelectedSymbol = null;
                SelectedStockAccount = null;
                TargetQty = 0;
                AlgoView.MoveCurrentToPosition(-1);
                AlgoParam.SelectedAlgoItem = null;
                IsSubmitting = false;
            }));
        }
        /// <summary>
        /// 资金账户变化时清空资产、持仓、算法交易
        /// </summary>
        void ResetDisplayParam()
        {
            ResetAssetPosition();
            AlgoView.MoveCurrentToPosition(-1);
            AlgoParam.SelectedAlgoItem = null;
            SelectedFundAccount = null;
            AccountInfo = null;
            SelectedSymbol = null;
            TargetQty = 0;
        }
        /// <summary>
        /// Empties the fund, stock account and position lists, each under its own lock. It is
        /// called when accounts switch and before a new login.
        /// </summary>
        void ResetAssetPosition()
        {
            lock (QueryStockFundSyncObject)
            {
                QueryStockFundResuts.Clear();
            }
            lock (QueryStockAccountSyncObject)
            {
                StockAccountList.Clear();
            }
            lock (QueryStockPositionsSyncObject)
            {
                PositionList.Clear();
                QueryStockPositions.Clear();
            }
        }
        ICommand _ResetCommand;
        public System.Windows.Input.ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    _ResetCommand = new RelayCommand((param) =>
                    {
                        ResetSelectedParam();
                    });
                }
                return _ResetCommand;
            }
        }
        bool _OrderParamIsValid;
        bool _IsSubmitting;
        public bool OrderParamIsValid
        {
            get
            {
                return _OrderParamIsValid;
            }
            set
            {
                if (_OrderParamIsValid != value)
                {
                    _OrderParamIsValid = value;
                    OnPropertyChanged("OrderParamIsValid");
                }
            }
        }
        public bool IsSubmitting
        {
            get
            {
                return _IsSubmitting;
            }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged("IsSubmitting");
                }
            }
        }
        int _TargetQty;

        /// <summary>
        /// Every change revalidates the form. A target of 0 after a reset, or -1 from an unreadable
        /// enabled quantity, makes the form invalid.
        /// </summary>
        public int TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged("TargetQty");
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }
        /// <summary>
        /// The order form is valid only with a symbol, a stock account, a positive target quantity
        /// and an algorithm with a non-empty id. The setters of these values call this and store
        /// the result in OrderParamIsValid.
        /// </summary>
        bool CheckOrderParamIsValid()
        {
            return ClosePositionAccount != null && SelectedSymbol != null && SelectedStockAccount != null && TargetQty > 0 && AlgoParam != null && AlgoParam.AlgoId.Length > 0;
        }
        ICommand _ExecuteCommand;
        public System.Windows.Input.ICommand ExecuteCommand
        {
            get
            {
                if (_ExecuteCommand == null)
                {
                    _ExecuteCommand = new RelayCommand((param) =>
                    {
                        // An invalid form makes the command return silently.
                        if (!CheckOrderParamIsValid()) { return; }
                        //添加判断是否超过成交量上限
                        var pledgeWhiteItem = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(ClosePositionAccount.AcctType, ClosePositionAccount.Account, SelectedSymbol.FullSymbol);
                        if (pledgeWhiteItem != null)
                        {
                            if (pledgeWhiteItem.ShortLimitQty > 0 && !PledgeCloseUtils.CheckMaxSellCount(ClosePositionAccount.AcctType, ClosePositionAccount.Account, SelectedSymbol.FullSymbol, TargetQty))
                            {
                                MessageBoxUtils.WPFMessageBox.Show("此次委托成交后预计将超出卖出成交数量上限，委托失败", Res_Remind, MessageBoxButton.OK);
                                return;
                            }
                            if (pledgeWhiteItem.LongLimitQty > 0 && !PledgeCloseUtils.CheckMaxSellAmt(ClosePositionAccount.AcctType, ClosePositionAccount.Account, SelectedSymbol.FullSymbol, TargetQty))
                            {
                                MessageBoxUtils.WPFMessageBox.Show("此次委托成交后预计将超出卖出成交金额上限，委托失败", Res_Remind, MessageBoxButton.OK);
                                return;
                            }
                        }
                        if (MessageBoxUtils.WPFMessageBox.Show(Res_ConfirmStartAlgorithm, Res_Remind, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            //询问窗
                            return;
                        }
                        // IsSubmitting stays true until ResetSelectedParam clears it inside the
                        // StartAlgo callback.
                        IsSubmitting = true;

                        // The algorithm is started for the whole target quantity with tradeSide
                        // fixed to "2", and it is tagged with SourceChannel.
                        var order = new CreditAlgoCloseAddViewModel(new Dictionary<string, string>
                        {
                            { "account",ClosePositionAccount.Account },
                            { "accountType",ClosePositionAccount.AcctType },
                            { "symbolFull",SelectedSymbol.FullSymbol },
                            { "targetQty", TargetQty.ToString() },
                            { "tradeSide",  "2" }
                        }, AlgoParam, "PledgeAlgoClose");
                        order.SourceChannel = SourceChannel;
                        // On success with a non-empty instance id, the account, algorithm id,
                        // instance id and stock account are committed for that instance. Sub-order
                        // pushes for the account are subscribed once the commit answers, whether
                        // it succeeded or not. On failure the form is reset, and the text passed
                        // as instanceId is shown as the error.
                        order.StartAlgo((ret, instanceId) =>
                        {
                            if (ret && instanceId.Length > 0)
                            {
                                CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(new CommitAlgoInstanceParamReq()
                                {
                                    acct = ClosePositionAccount.Account,
                                    acctType = ClosePositionAccount.AcctType,
                                    algoId = AlgoParam.AlgoId,
                                    algoInstanceId = instanceId,
                                    stockAccount = SelectedStockAccount.StockAccount,
                                    compactIdStr = "",
                                    cashgroupProp = "",
                                }, (retCommit, retmsg) =>
                                {
                                    // A failed commit is reported on the UI thread, but the
                                    // algorithm instance started above is not stopped here.
                                    if (!retCommit)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(Res_AlgorithmFailedToStart + "：" + retmsg, Res_Remind, true);
                                        }));
                                    }

                                    //上下行算法子订单推送(特定一个账户)
                                    SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
                                });
                                // The commit request was built before this reset, so it still
                                // carries the selected stock account. The form resets without
                                // waiting for the commit's answer.
                                ResetSelectedParam();
                            }
                            else
                            {
                                ResetSelectedParam();
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(Res_AlgorithmFailedToStart + "：" + instanceId, Res_Remind, true);
                                }));
                            }
                        }, false, "");
                    });
                }
                return _ExecuteCommand;
            }
        }

        private PledgeCloseManualStockTradeViewModel _ManualStockTradeVM;
        public PledgeCloseManualStockTradeViewModel ManualStockTradeVM
        {
            get
            {
                return _ManualStockTradeVM;
            }
            set
            {
                if (_ManualStockTradeVM != value)
                {
                    _ManualStockTradeVM = value;
                    OnPropertyChanged("ManualStockTradeVM");
                }
            }
        }

        /// <summary>
        /// This suffix ends the manual order's CorrId, after the account type and account.
        /// </summary>
        public const string PledgeCloseSuffix = "PledgeClose";

        private string _SelectIntervalValue;
        /// <summary>
        /// A value such as 100-500 sets the manual order amount to a random multiple of 100 from
        /// GetRandomNumber(100, 500): 100, 200, 300 or 400. A value without exactly one '-' is
        /// stored but leaves the amount unchanged. A non-numeric side counts as 0, so abc-500 draws
        /// from 0 to 500.
        /// </summary>
        public string SelectIntervalValue
        {
            get { return _SelectIntervalValue; }
            set
            {
                if (_SelectIntervalValue != value)
                {
                    if (_Isfirstload)
                    {
                        _Isfirstload = false;
                        return;
                    }
                    _SelectIntervalValue = value;
                    OnPropertyChanged("SelectIntervalValue");
                    if (ManualStockTradeVM != null && ManualStockTradeVM.StockTrade != null && !string.IsNullOrEmpty(SelectIntervalValue) && SelectIntervalValue.Contains("-") && SelectIntervalValue.Split('-').Length == 2)
                    {
                        int min = 0;
                        int max = 0;
                        if (SelectIntervalValue.Split('-')[0].IsDoubleNotNaN())
                        {
                            // IsDoubleNotNaN accepts decimals such as "100.5"; they are read as
                            // doubles and truncated.
                            min = (int)double.Parse(SelectIntervalValue.Split('-')[0]);
                        }
                        if (SelectIntervalValue.Split('-')[1].IsDoubleNotNaN())
                        {
                            max = (int)double.Parse(SelectIntervalValue.Split('-')[1]);
                        }
                        ManualStockTradeVM.StockTrade.AmountValue = GetRandomNumber(min, max);
                    }
                }
            }
        }
        /// <summary>
        /// Next excludes max, and only multiples of 100 are accepted; when no multiple of 100 lies
        /// in [min, max), min is returned. For example min 0, max 50 gives only 0; min 150,
        /// max 199 gives 150.
        /// </summary>
        private int GetRandomNumber(int min, int max)
        {
            // The guard returns min when the first multiple of 100 at or above min is not below
            // max; min 100 and max 100 return 100. When min is greater than max, the guard does
            // not apply and Random.Next throws ArgumentOutOfRangeException.
            if (min <= max && Math.Ceiling(min / 100.0) * 100 >= max)
            {
                return min;
            }
            Random rd = new Random();
            int num;
            do
            {
                // Draws until a multiple of 100 comes up. Past the guard, at least one such value
                // lies in [min, max), so the loop ends.
                num = rd.Next(min, max);
            } while (num % 100 != 0);
            return num;
        }

        private async void InitManualStockTrade()
        {
            await CATSPledgeCloseWhiteListAdapter.GetInstance().ReLoadPledgeCloseWhiteItems();
        }


        ICommand _StatisticsDailyCommand;
        public System.Windows.Input.ICommand StatisticsDailyCommand
        {
            get
            {
                if (_StatisticsDailyCommand == null)
                {
                    // Needs a teller session. The summary window gets the fund account numbers
                    // copied under _AccountsSync. Unlike the other dialogs here, it opens without
                    // blocking.
                    _StatisticsDailyCommand = new RelayCommand((param) =>
                    {
                        if (!OperatorIsLogined)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst, Res_Remind, true);
                            OperatorLogin();
                            return;
                        }
                        List<string> accts = new List<string>();
                        lock (_AccountsSync)
                        {
                            accts = _Accounts.Select(x => x.FundAccount).ToList();
                        }
                        var vm = new ClosePositionStatisticsDailyViewModle(accts);
                        Window window = new DefaultWindow
                        {
                            Title = Res_TradeSummary,
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = vm,
                            Width = 920,
                            Height = 700
                        };
                        vm.RequestClose += (a, b) =>
                        {
                            window.Close();
                        };
                        window.Show();
                    });
                }
                return _StatisticsDailyCommand;
            }
        }
    }
}
