using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using WCATSCS.Utils.CSVFile;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.Resource;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    /// <summary>
    /// Inherits InstanceView, ConfigInstanceView and the OnLoad, OnFirstLoad, SwitchToInstance and
    /// InstanceFilter members from StrategyCategoryViewModel. On top of these it adds the
    /// trade-service account login, the asset and position tabs, and order entry.
    /// </summary>
    public class A5TradeSvcViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Creates what the screen works on: the fund, position and stock account lists with
        /// their views, the fund accounts of the trade-service control list (choosing one logs it
        /// in with the operator's number and password), the order form with its order book handler
        /// and online order list, and the securities-finance algorithms with their view.
        /// </summary>
        public A5TradeSvcViewModel()
            : base(StrategyType.Alog)
        {
            // Each list bound to the UI gets its own lock object. The same object is passed to the
            // view factory and is the one locked in this class around every Clear and Add of that
            // list, so the two must stay paired.
            QueryStockFundSyncObject = new object();
            QueryStockPositionsSyncObject = new object();
            QueryStockAccountSyncObject = new object();
            QueryStockFundResuts = new ObservableCollection<StockFundViewModel>();
            QueryStockPositions = new ObservableCollection<AccountStockPositionViewModel>();
            // Both views wrap the collections created just above, so those collections and their
            // lock objects have to exist before these factory calls run.
            StockFundQueyView = StockFundView.CreateStockFundView(QueryStockFundResuts, QueryStockFundSyncObject);
            PositionView = AccountStockPositionView.CreatePositionView(QueryStockPositions, QueryStockPositionsSyncObject);
            StockAccountList = new ObservableCollection<StockAccountViewModel>();
            PositionList = new ObservableCollection<PositionViewModel>();

            // The two lists record which account type and number pairs are already subscribed, so
            // that repeat calls to SubOrderUpdate and SubFundUpdate return early. Only the
            // order-update list has a lock, because SubOrderUpdate changes it both before and
            // after an await.
            _SubedTrdAccountLock = new object();
            _SubedTrdAccount = new List<ModelAccount>();
            _SubedFundUpateAccount = new List<ModelAccount>();
            // ClosePositionAccount starts as an empty ModelAccount rather than null. The queries
            // check its Account and do nothing until a fund account has been copied into it.
            ClosePositionAccount = new ModelAccount();
            _AccountsSync = new object();
            _Accounts = new ObservableCollection<AccountInfoViewModel>();
            FundAccountListView = AccountInfoView.CreateAccountInfoView(_Accounts, _AccountsSync);
            // This subscription is what turns choosing a row in the fund account list into a
            // login; see FundAccountListView_CurrentChanged.
            FundAccountListView.CurrentChanged += FundAccountListView_CurrentChanged;

            // StockTradeVM must exist before InitTradeSvc runs. InitTradeSvc clears fields of its
            // Order, and the SelectedFundAccount setter casts that Order to
            // TradeSvcSmartOrderViewModel.
            StockTradeVM = new TradeSvcLimitPriceOrderViewModel();
            // The delegate is kept in a field so that the same instance can be registered on each
            // new bid-ask book and unregistered from the old one in
            // DispatchToCommonMarketDataSymbolChanged.
            _BidAskBookUpdateHandler = new EventHandler(BidAskBook_Updated);
            OnlineTradeOrderList = CreateOnlineTradeOrderList();

            // Assigning through the property rather than the field also attaches
            // _AlgoParam_PropertyChanged and _AlgoParam_SelectionChanged to the new parameters
            // object.
            AlgoParam = new AlgoParamViewModel(new ClosePositionAlgoTradeHelper(ClosePositionAlgoTradeHelper.BuildAlgoTypes(), ClosePositionAlgoTradeHelper.BuildAlgoInfos()));
            AlgoView = CollectionViewSource.GetDefaultView(AlgoParam.AlgoInfoSource);
            // InstanceView comes from the base class. The selection manager is created only when
            // that view already exists at construction time.
            if (InstanceView != null)
            {
                SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            }

            // Runs last because its reset touches AlgoView, AlgoParam, the order and the lists
            // created above. InitTradeSvc is async void, so the constructor does not wait for the
            // control list to load, and _Accounts may still be empty when construction returns.
            InitTradeSvc();
        }

        /// <summary>
        /// Appended to the order's CorrId in the SelectedFundAccount setter. For example, type "X"
        /// and account "123" give "X_123_TradeSvc".
        /// </summary>
        public const string TradeSvcSuffix = "TradeSvc";

        private object _AccountsSync;
        /// <summary>
        /// Configuration key under which DoImportCSVFile stores the import file name when the
        /// import window closes.
        /// </summary>
        private static readonly string _FileFileConfigKey = "_A5PledgeAlgoCloseCSVFileName_";

        /// <summary>
        /// Fund accounts from the control list, with duplicate account-and-name pairs removed.
        /// FundAccountListView reads this list, and it is changed only while _AccountsSync is held.
        /// </summary>
        private ObservableCollection<WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.AccountInfoViewModel> _Accounts;
        /// <summary>
        /// The Grid received in OnLoad. The login handlers search it for the "_fundaccount" element
        /// to move focus back to the screen after a dialog closes.
        /// </summary>
        private Grid _root;

        /// <summary>
        /// ExecuteCommand stamps this value on each algorithm it submits, and InstanceFilter
        /// compares against it, so only instances created through this channel are listed.
        /// </summary>
        public const string SourceChannel = "tradeSvc";

        /// <summary>
        /// Clears the selection and the order fields, reloads the control list, then rebuilds
        /// _Accounts from the reloaded items. It runs from the constructor and again each time the
        /// control-list window reports a refresh, which also drops the current fund account and its
        /// data.
        /// </summary>
        private async void InitTradeSvc()
        {
            SelectedStockAccount = null;
            StockTradeVM.Order.Account = "";
            StockTradeVM.Order.AcctType = "";
            StockTradeVM.Order.Symbol = "";
            StockTradeVM.Order.PriceValue = double.NaN;

            // SelectedFundAccount is cleared here and again inside ResetDisplayParam. That method
            // also clears AccountInfo and the fund, stock-account and position lists, and resets
            // the algorithm choice and TargetQty.
            SelectedFundAccount = null;
            ResetDisplayParam();
            await WCATSWPF.CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().ReLoadTradeSvcRccItems();
            lock (_AccountsSync)
            {
                _Accounts.Clear();
                var result = WCATSWPF.CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();
                // A null or empty result leaves _Accounts empty, so the fund account list offers
                // nothing to log into.
                if (result != null && result.Count > 0)
                {
                    foreach (var a in result)
                    {
                        // The duplicate test compares both acct and acctname but not accttype. Two
                        // items with the same number and different names each get a row. Two items
                        // that differ only in type keep a single row, carrying the first item's
                        // type.
                        if (_Accounts.FirstOrDefault(x => x.FundAccount == a.acct && x.AccountName == a.acctname) == null)
                        {
                            _Accounts.Add(new WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.AccountInfoViewModel()
                            {
                                FundAccount = a.acct,
                                AccountType = a.accttype,
                                AccountName = a.acctname
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When no fund account is selected yet, it takes the new row and logs it in. When a
        /// different account number is chosen, it marks the old one as not logged in and logs in
        /// the new one. Choosing a row with the same account number skips the login, but it still
        /// refreshes the order account and the online order list.
        /// </summary>
        private void FundAccountListView_CurrentChanged(object sender, EventArgs e)
        {
            // Position -1 means nothing is current, for example after AddFundAccountCommand moves
            // the view to -1. That case returns without touching the selection.
            if (FundAccountListView.CurrentPosition == -1)
                return;
            var current = (WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.AccountInfoViewModel)FundAccountListView.CurrentItem;
            if (SelectedFundAccount == null)
            {
                SelectedFundAccount = current;
                if (SelectedFundAccount != null)
                {
                    FundAccountLogin();
                }
            }
            else if (current != null && current.FundAccount != SelectedFundAccount.FundAccount)
            {
                FundAccountUnLogin();
                SelectedFundAccount = current;
                FundAccountLogin();
            }
            // These run right after the login has been queued on the dispatcher, so they read the
            // newly chosen SelectedFundAccount even though the login itself finishes later.
            UpdateOrderOnAccountChanged();
            UpdateOnlineTradeOrderListOnAccountChanged();
        }

        private bool _SelectFundAccountIsEnable;
        /// <summary>
        /// Bound enable flag for choosing a fund account. FundAccountLogin turns it off around
        /// DoFundAccountLogin, a failed login turns it back on, and each query sets it from
        /// IsFundAccountEnable when it ends.
        /// </summary>
        public bool SelectFundAccountIsEnable
        {
            get
            {
                return _SelectFundAccountIsEnable;
            }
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
        /// True only while neither a fund query nor a position query is running.
        /// </summary>
        private bool IsFundAccountEnable()
        {
            return !IsQueryingStockFund && !IsQueryingPosition;
        }

        /// <summary>
        /// Keeps the loaded Grid as _root before the base load runs. When param is not a Grid, the
        /// "as" cast leaves _root null.
        /// </summary>
        protected override void OnLoad(object param)
        {
            _root = param as Grid;
            base.OnLoad(param);
        }

        /// <summary>
        /// Refreshes the instance view while holding its SyncObject. The two filter commands call
        /// this through the dispatcher after they replace WrapStatusFilter or MessageLevelFilter.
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

        public override int LayoutRegionCount
        {
            get
            {
                return 3;
            }
        }

        public ICollectionView AlgoView { get; set; }
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// At first load, grouping by account is turned on for any stored setting other than "0",
        /// including the empty string passed as the fallback.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            if (WHelper.GetConfigByKey(SettingConst.GUI_Algo_AccountGroup_Check, "") != "0")
            {
                IsAccountGroup = true;
            }
        }

        private bool _IsAccountGroup;
        public bool IsAccountGroup
        {
            get
            {
                return this._IsAccountGroup;
            }
            // Saves the choice as "1" or "0" and posts RefreshGroup to the UI dispatcher 50 ms
            // later instead of regrouping inside the setter. Assigning the current value again
            // does nothing.
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });
                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_AccountGroup_Check, _IsAccountGroup ? "1" : "0", "");
                }
            }
        }

        /// <summary>
        /// Rebuilds grouping inside DeferRefresh, so the view refreshes once when the using block
        /// ends. Live grouping is switched on, old group descriptions and live properties are
        /// removed, and when IsAccountGroup is true one group by AcctDescEx is added both ways, so
        /// rows move between groups when that property changes.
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
                        if (IsAccountGroup)
                        {
                            this.InstanceView.LiveGroupingProperties.Add("AcctDescEx");
                            var pgd1 = new PropertyGroupDescription("AcctDescEx");
                            this.InstanceView.GroupDescriptions.Add(pgd1);
                        }
                    }
                }
            }
        }

        private ICommand _ExportStaticDatasCommand;
        /// <summary>
        /// Created on first access and then reused. Any exception thrown during the export,
        /// including errors writing the file, is caught and shown with the exception message
        /// appended to the resource text.
        /// </summary>
        public ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    _ExportStaticDatasCommand = new RelayCommand(
                        param =>
                        {
                            try
                            {
                                this.ExportStaticDatasToCSV();
                            }
                            catch (Exception e)
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_ExportExecutionStatisticsException) + e.Message,
                                                   ResourcesHelper.GetResource(ResConsts.Res_Remind));
                            }
                        });
                }
                return _ExportStaticDatasCommand;
            }
        }

        /// <summary>
        /// Asks for a target file, writes one header row, then writes one row per instance in the
        /// instance view that has execution statistics, and offers to open the result. The
        /// suggested name joins three resource strings with today's short date, whose '/'
        /// separators become '_' so the name has no path separators.
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            var sf = new System.Windows.Forms.SaveFileDialog();
            sf.DefaultExt = '*' + ".csv";
            sf.AddExtension = true;
            sf.Filter = "csv files|*.csv";
            sf.OverwritePrompt = true;
            sf.CheckPathExists = true;
            sf.Title = ResourcesHelper.GetResource(ResConsts.Res_ExportAllExecutionStatistics);
            sf.FileName = String.Format("{0}_" + ResourcesHelper.GetResource(ResConsts.Res_PerformStatistics) + "_{1}", ResourcesHelper.GetResource(ResConsts.Res_TradeService), DateTime.Now.Date.ToShortDateString().Replace('/', '_'));
            // Nothing is written unless the dialog returns OK, so cancelling leaves no file
            // behind.
            if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK
                && sf.FileName != null)
            {
                // The writer uses ',' as separator and '"' as quote character. The using block
                // disposes it before the prompt below, so the file is closed before the user can
                // choose to open it.
                using (CSVWriter writer = new CSVWriter(sf.FileName, ',', '"'))
                {
                    //写表头
                    writer.WriteLine(new string[]
                            {
                                ResourcesHelper.GetResource(ResConsts.Res_Account),
                                ResourcesHelper.GetResource(ResConsts.Res_Code),
                                ResourcesHelper.GetResource(ResConsts.Res_Name),
                                ResourcesHelper.GetResource(ResConsts.Res_Trade),
                                ResourcesHelper.GetResource(ResConsts.Res_Algo),
                                ResourcesHelper.GetResource(ResConsts.Res_TargetVolumeAmount),
                                ResourcesHelper.GetResource(ResConsts.Res_Volume),
                                ResourcesHelper.GetResource(ResConsts.Res_CompletionRatio),
                                ResourcesHelper.GetResource(ResConsts.Res_ExecutionAmount),
                                ResourcesHelper.GetResource(ResConsts.Res_AvgPrice),
                                ResourcesHelper.GetResource(ResConsts.Res_CancellationRate),
                                ResourcesHelper.GetResource(ResConsts.Res_OrderQuantity_WeiTuoLiang),
                                ResourcesHelper.GetResource(ResConsts.Res_NoOfOrderCancellation),
                                ResourcesHelper.GetResource(ResConsts.Res_NoOfOrderRejection),
                                ResourcesHelper.GetResource(ResConsts.Res_NoOfOrders),
                                ResourcesHelper.GetResource(ResConsts.Res_CancellationTimes),
                                ResourcesHelper.GetResource(ResConsts.Res_RejectionTimes),
                                "cfw_esop_id",
                                ResourcesHelper.GetResource(ResConsts.Res_RecentNews),
                                ResourcesHelper.GetResource(ResConsts.Res_PerformanceInformation),
                            }, false);

                    // Enumerating the view yields only the items its filter currently passes, so
                    // hidden instances are not exported. The list is copied under the view's lock,
                    // and the file is written after the lock is released.
                    List<AlgoInstanceViewModel> itemsource = null;
                    lock (this.InstanceView.SyncObject)
                    {
                        itemsource = this.InstanceView.Cast<AlgoInstanceViewModel>().ToList();
                    }

                    // Both converters are created once and reused for every row, and each is
                    // called with null target type, parameter and culture.
                    SymbolFullToSymbolNameConverter symbolToNameConverter = new SymbolFullToSymbolNameConverter();
                    StrategyStatusToTextConverter strategyToTextConverter = new StrategyStatusToTextConverter();
                    // In each row, the target column shows TargetAmt with two decimals when it is
                    // above zero and TargetQty otherwise, so TargetAmt 0 with TargetQty 500 writes
                    // "500". Ratios use "p2", so 0.1234 appears as 12.34 percent. The last column
                    // joins the output parameters as name:value pairs separated by '|', such as
                    // "a:1|b:2", or stays empty when AlgoOutputParam is null.
                    foreach (var item in itemsource)
                    {
                        // Instances without execution statistics are skipped entirely, because
                        // most columns read ExecStatisData.
                        if (item.ExecStatisData == null)
                            continue;

                        //写正文
                        writer.WriteLine(new string[]
                                {
                                    item.Account,
                                    item.SymbolFull,
                                    symbolToNameConverter.Convert(item.SymbolFull, null, null, null) as string,
                                    ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(item.ExecStatisData.Tradeside, item.AccountType)),
                                    item.AlgoParam.SelectedAlgoItem.NameEn,
                                    item.TargetAmt > 0?item.TargetAmt.ToString("f2") : item.TargetQty.ToString(),
                                    item.ExecStatisData.FilledQty.ToString(),
                                    item.ArcProgressViewModel.Percent.ToString("p2"),
                                    item.ExecStatisData.FillAmount.ToString("f2"),
                                    item.ExecStatisData.AvgFilledPrice.ToString(),
                                    item.ExecStatisData.CancelPercent.ToString("p2"),
                                    item.ExecStatisData.OrderQty.ToString(),
                                    item.ExecStatisData.CancelQty.ToString(),
                                    item.ExecStatisData.RejectQty.ToString(),
                                    item.ExecStatisData.OrderCount.ToString(),
                                    item.ExecStatisData.CancelCount.ToString(),
                                    item.ExecStatisData.RejectCount.ToString(),
                                    item.CfwEsopId,
                                    strategyToTextConverter.Convert(item.Status, null, null, null) as string,
                                    item.AlgoOutputParam != null? string.Join("|", item.AlgoOutputParam.Select(x => x.ParamName + ":" + x.StringValue)) : string.Empty,
                                }
                            , false);
                    }
                }

                if (WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_FileExportedSuccessfullyDoYouWantToOpenIt), ResourcesHelper.GetResource(ResConsts.Res_Inquiry_XunWen), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Starts a Process whose FileName is the exported file itself. Any exception
                    // from starting it is caught and ignored, so a failure to open the file shows
                    // no message.
                    try
                    {
                        //用process启动
                        Process process = new Process();
                        process.StartInfo.FileName = sf.FileName;
                        process.Start();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes order updates once for an account type and number pair. The pair is claimed
        /// in _SubedTrdAccount under the lock before any await, so a second call for the same pair
        /// returns early, even while the first is still logging in. With needLogin, the account is
        /// first logged in with the operator credentials, and a failed login releases the claim so
        /// that a later call can retry. Without needLogin, the subscription happens at once.
        /// </summary>
        private async void SubOrderUpdate(string acctType, string acct, bool needLogin = false)
        {
            ModelAccount modelAcct = new ModelAccount()
            {
                Account = acct,
                AcctType = acctType
            };
            ModelAccount subedAcct;
            lock (this._SubedTrdAccountLock)
            {
                // Matching is by value on Account and AcctType, because modelAcct is a new object
                // on every call.
                subedAcct = this._SubedTrdAccount.FirstOrDefault(x => x.Account == modelAcct.Account 
                    && x.AcctType == modelAcct.AcctType);
                if (subedAcct == null)
                {
                    this._SubedTrdAccount.Add(modelAcct);
                }
            }

            if (subedAcct != null)
                return;

            //订阅成功，请求下账户
            if (needLogin)
            {
                // Extra login fields are '|'-separated key=value pairs: the operator number as
                // UserID plus UserForceLogin=1. For example, operator 8001 gives
                // "UserID=8001|UserForceLogin=1".
                string extraStr = "UserID=" + OperatorNo + "|UserForceLogin=1";
                var retLogin = await CATSAccountInfoAdapter.TradeAcctLoginEx(modelAcct.AcctType, modelAcct.Account, OperatorPasswd, extraStr);
                // Only nRetCode 0 counts as a successful login; any other code takes the release
                // branch.
                if (retLogin.nRetCode == 0)
                {
                    GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
                }
                else
                {
                    lock (this._SubedTrdAccountLock)
                    {
                        // Removing modelAcct, the instance added above, frees the pair so that a
                        // later SubOrderUpdate call can try the login again.
                        this._SubedTrdAccount.Remove(modelAcct);
                    }
                }
            }
            else
            {
                GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
            }
        }

        /// <summary>
        /// Subscribes fund updates once per account type and number pair. Unlike SubOrderUpdate it
        /// takes no lock and removes no entries, so a pair subscribed here is never subscribed
        /// again for the life of this view model.
        /// </summary>
        private void SubFundUpdate(string acctType, string acct)
        {
            ModelAccount modelAcct = new ModelAccount()
            {
                Account = acct,
                AcctType = acctType
            };
            if (this._SubedFundUpateAccount.FirstOrDefault(x => x.Account == modelAcct.Account
                    && x.AcctType == modelAcct.AcctType) == null)
            {
                this._SubedFundUpateAccount.Add(modelAcct);
                GlobalHelper.GetInstance().PledgeCloseAccountSubFundEvent(modelAcct);
            }
        }

        private ICommand _LeftDoubleClickCommand;
        /// <summary>
        /// Handles a double-click on an instance row. The tab switch to SubOrder happens even when
        /// the parameter is not an AlgoInstanceViewModel. The statistics and the "Res_Suborder" tab
        /// are turned on for CurrentSelectedInstance, which is the current selection and not
        /// necessarily the clicked row.
        /// </summary>
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand(
                        param =>
                        {
                            var inst = param as AlgoInstanceViewModel;
                            if (inst != null)
                            {
                                // The instance's own account is registered; ClosePositionAccount
                                // stays the selected fund account.
                                if (CATSBizBase.IsA5StockCloseAcct(inst.AccountType))
                                {
                                    //OPER的质押股票账户
                                    CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(
                                        new CATSBizTradeAcctInfo()
                                        {
                                            m_strAcctType = inst.AccountType,
                                            m_strAcct = inst.Account
                                        });
                                    CATSAccountInfoAdapter.Refresh();
                                    // needLogin is true, so unless the pair is already subscribed,
                                    // SubOrderUpdate logs this account in with the operator
                                    // credentials before subscribing.
                                    this.SubOrderUpdate(inst.AccountType, inst.Account, true);

                                }
                            }

                            if (this.CurrentSelectedInstance != null)
                            {
                                this.CurrentSelectedInstance.IsShowingStat = true;
                                if (this.CurrentSelectedInstance.InstanceExtraViewModel != null)
                                {
                                    this.CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = "Res_Suborder";
                                }
                            }
                            // Tabindex.SubOrder is 3, the fourth tab.
                            TabSelectedIndex = (int)Tabindex.SubOrder;
                        });
                }
                return _LeftDoubleClickCommand;
            }
        }

        private AlgoInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// Choosing a non-null instance also turns on its statistics display. Clearing the
        /// selection leaves the flag of the previously chosen instance unchanged.
        /// </summary>
        public AlgoInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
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
        /// Selects the instance here only when the instance view currently yields it, that is, when
        /// it passes the filter. The base switch still runs for any AlgoInstanceViewModel. A null
        /// or non-algo instance returns before the base call.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return;

            var instancevm = instance as AlgoInstanceViewModel;
            if (instancevm == null)
                return;

            if (this.InstanceView.Cast<AlgoInstanceViewModel>().Contains(instancevm))
            {
                //选中该算法单
                this.CurrentSelectedInstance = instancevm;
            }
            base.SwitchToInstance(instance);
        }

        /// <summary>
        /// Decides which instances are listed. Nothing is shown before the operator logs in, and
        /// only close-account types from this screen's SourceChannel can pass. Each such
        /// candidate's account is registered, refreshed and passed to SubOrderUpdate with login
        /// before the status filters are checked, so a candidate hidden by those filters is still
        /// subscribed. Repeat calls for the same pair return early inside SubOrderUpdate.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!this.OperatorIsLogined)
                return false;

            if (CATSBizBase.IsA5StockCloseAcct(instance.AccountType)
                && instance.SourceChannel == SourceChannel)
            {
                //订阅账户信息和下单、成交信息
                CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(
                    new CATSBizTradeAcctInfo()
                    {
                        m_strAcctType = instance.AccountType,
                        m_strAcct = instance.Account
                    });
                CATSAccountInfoAdapter.Refresh();
                this.SubOrderUpdate(instance.AccountType, instance.Account, true);

                // Instances reaching this point are cast to AlgoInstanceViewModel. A null filter
                // list means no restriction, and a non-null one must contain the instance's
                // WrapStatus code (0 to 3, as built by WrapStatusFilterSourceUpdatedCommand) or
                // its MsgLevel.
                if (this.WrapStatusFilter != null && !this.WrapStatusFilter.Contains(((WCATSWPF.ViewModel.Strategy.Algo.AlgoInstanceViewModel)instance).WrapStatus))
                {
                    return false;
                }
                if (this.MessageLevelFilter != null && !this.MessageLevelFilter.Contains(((WCATSWPF.ViewModel.Strategy.Algo.AlgoInstanceViewModel)instance).MsgLevel))
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        private bool _LoginInprogress;
        public bool LoginInprogress
        {
            get
            {
                return this._LoginInprogress;
            }
            set
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value;
                    OnPropertyChanged("LoginInprogress");
                }
            }
        }

        private AccountInfoViewModel _AccountInfo;
        /// <summary>
        /// QueryFundAccountInfo fills this from the account info query, and ResetDisplayParam sets
        /// it to null.
        /// </summary>
        public AccountInfoViewModel AccountInfo
        {
            get
            {
                return this._AccountInfo;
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

        private AccountInfoViewModel _SelectedFundAccount;
        public AccountInfoViewModel SelectedFundAccount
        {
            get
            {
                return this._SelectedFundAccount;
            }
            // Each change rewrites the order's CorrId as type_account_TradeSvc, with empty parts
            // when the value is null (giving "__TradeSvc"), and rechecks OrderParamIsValid. The
            // cast requires StockTradeVM.Order to be a TradeSvcSmartOrderViewModel.
            set
            {
                if (_SelectedFundAccount != value)
                {
                    _SelectedFundAccount = value;
                    OnPropertyChanged("SelectedFundAccount");
                    var order = (this.StockTradeVM.Order as TradeSvcSmartOrderViewModel);
                    order.CorrId = $"{_SelectedFundAccount?.AccountType}_{_SelectedFundAccount?.FundAccount}_{TradeSvcSuffix}";
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        private SyncNeedListCollecitonView _FundAccountListView;
        public SyncNeedListCollecitonView FundAccountListView
        {
            get
            {
                return this._FundAccountListView;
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

        private AccountInfoViewModel _CurrentSelectedAccount;
        public AccountInfoViewModel CurrentSelectedAccount
        {
            get
            {
                return this._CurrentSelectedAccount;
            }
            // Copies the chosen account name onto the order. The same name becomes SourceID and a
            // StartAlgo argument in ExecuteCommand and is passed to the online order list. It must
            // be non-null for CheckOrderParamIsValid to pass, but this setter does not recompute
            // OrderParamIsValid itself.
            set
            {
                if (_CurrentSelectedAccount != value)
                {
                    _CurrentSelectedAccount = value;
                    OnPropertyChanged("CurrentSelectedAccount");
                    (this.StockTradeVM.Order as TradeSvcSmartOrderViewModel).AccountName = CurrentSelectedAccount?.AccountName;
                }
            }
        }

        private bool _OperatorIsLogined;
        public bool OperatorIsLogined
        {
            get
            {
                return _OperatorIsLogined;
            }
            // Only a change from false to true runs OnOperatorLogin, and every assignment in this
            // class sets it to true.
            set
            {
                if (_OperatorIsLogined != value)
                {
                    _OperatorIsLogined = value;
                    OnPropertyChanged("OperatorIsLogined");
                    if (_OperatorIsLogined)
                    {
                        OnOperatorLogin();
                    }
                }
            }
        }

        /// <summary>
        /// Attached in OnOperatorLogin to the order's SubmitSuccessEvent. After a manual order is
        /// submitted, it waits 2 s and then reloads funds, with no further delay, and positions.
        /// </summary>
        private async void TradeSvcViewModel_SubmitSuccessEvent(object sender, EventArgs e)
        {
            await Task.Delay(2000);
            this.QueryStockFund(false);
            this.QueryPosition();
        }

        /// <summary>
        /// The account that the fund, position and account-info queries and the algorithm
        /// submission read. The login paths change its fields in place rather than replacing the
        /// object.
        /// </summary>
        private ModelAccount ClosePositionAccount
        {
            get;
            set;
        }

        private bool _FundAccountIsLogined;
        /// <summary>
        /// DoFundAccountLogin sets this true while its login call is pending and false once the
        /// call returns, whether it succeeded or failed. FundAccountUnLogin also sets it false.
        /// </summary>
        public bool FundAccountIsLogined
        {
            get
            {
                return _FundAccountIsLogined;
            }
            set
            {
                if (_FundAccountIsLogined != value)
                {
                    _FundAccountIsLogined = value;
                    OnPropertyChanged("FundAccountIsLogined");
                }
            }
        }

        private string _operatorNo;
        /// <summary>
        /// Filled from a successful login dialog and reused as UserID for later logins, as a
        /// constructor argument of the login dialogs, and by the CSV import window.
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

        private string _operatorPasswd;
        /// <summary>
        /// Passed as the password to TradeAcctLoginEx in DoFundAccountLogin and SubOrderUpdate, and
        /// handed to the login and import view models.
        /// </summary>
        public string OperatorPasswd
        {
            get
            {
                return _operatorPasswd;
            }
            set
            {
                if (_operatorPasswd != value)
                {
                    _operatorPasswd = value;
                    OnPropertyChanged("OperatorPasswd");
                }
            }
        }

        private bool _InitOperatorLogin;
        /// <summary>
        /// One-time setup after the operator logs in. It configures and refreshes the instance
        /// view, so InstanceFilter, which rejects everything before login, is applied again, and it
        /// attaches the order's SymbolChanged and SubmitSuccessEvent. _InitOperatorLogin keeps a
        /// second call from attaching these handlers twice.
        /// </summary>
        private void OnOperatorLogin()
        {
            //初始化行情、交易逻辑
            if (!this._InitOperatorLogin)
            {
                this.ConfigInstanceView();
                lock (this.InstanceView.SyncObject)
                {
                    this.InstanceView.Refresh();
                }
                this.StockTradeVM.Order.SymbolChanged += this.Order_SymbolChanged;

                var order = (this.StockTradeVM.Order as TradeSvcSmartOrderViewModel);
                order.SubmitSuccessEvent += this.TradeSvcViewModel_SubmitSuccessEvent;

                this._InitOperatorLogin = true;
            }
        }

        private ICommand _AddFundAccountCommand;
        /// <summary>
        /// Opens the fund-account login dialog with an empty fund account and the stored operator
        /// credentials. On a successful result it keeps the credentials the dialog used, closes the
        /// dialog, and registers the account with the stock accounts the dialog returns. It then
        /// marks the operator logged in and moves the list's current position to -1, which the
        /// CurrentChanged handler ignores, so the selection and ClosePositionAccount are left as
        /// they were.
        /// </summary>
        public ICommand AddFundAccountCommand
        {
            get
            {
                if (_AddFundAccountCommand == null)
                {
                    _AddFundAccountCommand = new RelayCommand(
                        param =>
                        {
                            AddTradeSvcFundAccountViewModel vm = new AddTradeSvcFundAccountViewModel(string.Empty, this.OperatorNo, this.OperatorPasswd);
                            vm.TradeSvcFundAccountLoginResultChanged += (o, e) =>
                            {
                                // LoginResult 0 means success. Any other value does nothing here,
                                // and the dialog stays open.
                                if (vm.LoginResult == 0)
                                {
                                    this.OperatorNo = vm.OpAccount;
                                    this.OperatorPasswd = vm.OpPassword;
                                    vm.CloseCommand.Execute(null);
                                    CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(
                                        new CATSBizTradeAcctInfo()
                                        {
                                            m_strAcctType = vm.SelectedTradeSvcAcctType,
                                            m_strAcct = vm.FundAccount,
                                            m_listStockAcct = vm.GetStockaccts()
                                        });
                                    CATSAccountInfoAdapter.Refresh();
                                    OperatorIsLogined = true;

                                    lock (_AccountsSync)
                                    {
                                        // Done under _AccountsSync, the same lock InitTradeSvc
                                        // holds while it rebuilds _Accounts.
                                        FundAccountListView?.MoveCurrentToPosition(-1);
                                    }

                                    var ctrl_fundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                    ctrl_fundaccount?.Focus();
                                }
                            };
                            // Width is 354 for English and 320 otherwise; the height is fixed at
                            // 340.
                            Window window = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource(ResConsts.Res_FundAccountLogin),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = vm,
                                Width = LocalizationHelper.Singleton.IsEn ? 354 : 320,
                                Height = 340,
                            };
                            // When the dialog opens with no fund account filled in, focus goes to
                            // its "_fundaccount" field.
                            window.Loaded += (sender, arg) =>
                            {
                                if (string.IsNullOrEmpty(vm.FundAccount))
                                {
                                    var ctrl_fundaccount = WPFHelper.FindElement<FrameworkElement>(window, "_fundaccount");
                                    ctrl_fundaccount?.Focus();
                                }
                            };
                            // Closing from the view model closes the window and returns focus to
                            // the "_fundaccount" element under _root.
                            vm.RequestClose += (a, b) =>
                            {
                                window.Close();
                                var ctrl_fundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                ctrl_fundaccount?.Focus();
                            };
                            // ShowDialog blocks this command until the dialog closes.
                            window.ShowDialog();
                        });
                }
                return _AddFundAccountCommand;
            }
        }

        /// <summary>
        /// Copies the selected account's type and number into ClosePositionAccount and logs it in
        /// with the operator number and password. On nRetCode 0 it registers the account with the
        /// stock accounts returned by the login. It then subscribes fund and order updates without
        /// a second login, loads account info and positions, and starts the fund query with its 2 s
        /// wait. On failure it turns selection back on, clears SelectedFundAccount and shows the
        /// error text through the dispatcher.
        /// </summary>
        private async void DoFundAccountLogin()
        {
            // Returns when the selection was cleared before this queued call ran.
            if (SelectedFundAccount == null)
                return;

            FundAccountIsLogined = true;

            ClosePositionAccount.AcctType = SelectedFundAccount.AccountType;
            ClosePositionAccount.Account = SelectedFundAccount.FundAccount;
            string extraStr = "UserID=" + OperatorNo + "|UserForceLogin=1";
            var ret = await CATSAccountInfoAdapter.TradeAcctLoginEx(ClosePositionAccount.AcctType, ClosePositionAccount.Account, OperatorPasswd, extraStr);
            if (ret.nRetCode == 0)
            {
                FundAccountIsLogined = false;
                ClosePositionAccount.IsLogined = true;
                OperatorIsLogined = true;

                CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(
                    new CATSBizTradeAcctInfo()
                    {
                        m_strAcctType = ClosePositionAccount.AcctType,
                        m_strAcct = ClosePositionAccount.Account,
                        m_listStockAcct = ret.retVal
                    });
                CATSAccountInfoAdapter.Refresh();
                SubFundUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
                SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account, false);

                QueryFundAccountInfo();
                QueryPosition();

                // QueryStockFund is async void, so the task started here finishes as soon as
                // QueryStockFund reaches its 2 s wait. Awaiting it covers only the start of the
                // query, not its result.
                await Task.Factory.StartNew(() =>
                {
                    QueryStockFund(true);
                });
            }
            else
            {
                SelectFundAccountIsEnable = true;

                FundAccountIsLogined = false;
                ClosePositionAccount.IsLogined = false;

                // Clearing the selection resets the order's CorrId to "__TradeSvc", so the next
                // row click takes the no-selection path in FundAccountListView_CurrentChanged.
                SelectedFundAccount = null;

                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_FundAccountLoginFailed) + "：" + ret.sErrorMsg, ResourcesHelper.GetResource(ResConsts.Res_Remind));
                }));
            }
        }

        /// <summary>
        /// Runs on the dispatcher. If the operator is logged in, the selected account is logged in
        /// directly. Otherwise the login dialog opens, filled in with the selected account and the
        /// stored credentials. SelectFundAccountIsEnable is set back to true as soon as
        /// DoFundAccountLogin reaches its first await, so the false value lasts only for the
        /// synchronous start of the login.
        /// </summary>
        private async void FundAccountLogin()
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (OperatorIsLogined)
                {
                    SelectFundAccountIsEnable = false;
                    DoFundAccountLogin();
                    SelectFundAccountIsEnable = true;
                }
                else
                {
                    // ClosePositionAccount is set before the dialog opens, so the success handler
                    // subscribes and queries this account. Registration in that handler uses the
                    // dialog's own type and number, which differ from these if the user edits
                    // them.
                    ClosePositionAccount.AcctType = SelectedFundAccount.AccountType;
                    ClosePositionAccount.Account = SelectedFundAccount.FundAccount;
                    AddTradeSvcFundAccountViewModel vm = new AddTradeSvcFundAccountViewModel(SelectedFundAccount?.FundAccount, this.OperatorNo, this.OperatorPasswd);
                    vm.FundAccount = ClosePositionAccount.Account;
                    // The success path follows DoFundAccountLogin's, except that the stock-account
                    // list comes from the dialog and FundAccountIsLogined is left alone. Any
                    // non-zero result clears SelectedFundAccount.
                    vm.TradeSvcFundAccountLoginResultChanged += (o, e) =>
                    {
                        if (vm.LoginResult == 0)
                        {
                            this.OperatorNo = vm.OpAccount;
                            this.OperatorPasswd = vm.OpPassword;
                            OperatorIsLogined = true;
                            CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(
                                new CATSBizTradeAcctInfo()
                                {
                                    m_strAcctType = vm.SelectedTradeSvcAcctType,
                                    m_strAcct = vm.FundAccount,
                                    m_listStockAcct = vm.GetStockaccts()
                                });
                            CATSAccountInfoAdapter.Refresh();
                            SubFundUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
                            SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account, false);
                            QueryFundAccountInfo();
                            QueryPosition();

                            // Not awaited. QueryStockFund(true) does its own 2 s wait inside the
                            // task.
                            Task.Factory.StartNew(() =>
                            {
                                QueryStockFund(true);
                            });
                            vm.CloseCommand.Execute(null);
                            var ctrl_fundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                            ctrl_fundaccount?.Focus();
                        }
                        else
                        {
                            SelectedFundAccount = null;
                        }
                    };
                    Window window = new DefaultWindow()
                    {
                        Title = ResourcesHelper.GetResource(ResConsts.Res_FundAccountLogin),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = vm,
                        Width = LocalizationHelper.Singleton.IsEn ? 354 : 320,
                        Height = 340,
                    };
                    // Focus goes to the first empty field in this order: fund account, operator
                    // account, password. When all three are filled, no field is focused here.
                    window.Loaded += (sender, arg) =>
                    {
                        if (vm.FundAccount.IsNullOrEmptyOrWhiteSpace())
                        {
                            var ctrl_fundaccount = WPFHelper.FindElement<FrameworkElement>(window, "_fundaccount");
                            ctrl_fundaccount?.Focus();
                        }
                        else if (vm.OpAccount.IsNullOrEmptyOrWhiteSpace())
                        {
                            var ctrl_opaccount = WPFHelper.FindElement<FrameworkElement>(window, "_opaccount");
                            ctrl_opaccount?.Focus();
                        }
                        else if (vm.OpPassword.IsNullOrEmptyOrWhiteSpace())
                        {
                            var ctrl_password = WPFHelper.FindElement<FrameworkElement>(window, "_password");
                            ctrl_password?.Focus();
                        }
                    };
                    // Clearing the selection in both RequestClose and Closed covers closing
                    // through the view model as well as closing the window directly. When both
                    // run, the second assignment has no effect, because the setter ignores an
                    // unchanged value.
                    vm.RequestClose += (a, b) =>
                    {
                        window.Close();
                        var ctrl_fundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                        ctrl_fundaccount?.Focus();
                        if (vm.LoginResult != 0)
                        {
                            SelectedFundAccount = null;
                        }
                    };
                    window.Closed += (o, e) =>
                    {
                        if (vm.LoginResult != 0)
                        {
                            SelectedFundAccount = null;
                        }
                    };
                    window.ShowDialog();
                }
            }));
        }

        /// <summary>
        /// Only clears FundAccountIsLogined. It sends no logout request and leaves the subscribed
        /// pairs in their lists.
        /// </summary>
        private void FundAccountUnLogin()
        {
            FundAccountIsLogined = false;
        }

        /// <summary>
        /// Lock objects and backing collections for the fund and position views. Each collection is
        /// cleared and filled only while its own lock is held.
        /// </summary>
        private object QueryStockFundSyncObject { get; set; }
        private object QueryStockPositionsSyncObject { get; set; }
        private ObservableCollection<StockFundViewModel> QueryStockFundResuts { get; set; }
        private ObservableCollection<AccountStockPositionViewModel> QueryStockPositions { get; set; }
        private object QueryStockAccountSyncObject { get; set; }

        private SyncNeedListCollecitonView _PositionView;
        public SyncNeedListCollecitonView PositionView
        {
            get
            {
                return this._PositionView;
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

        private SyncNeedListCollecitonView _StockFundQueyView;
        public SyncNeedListCollecitonView StockFundQueyView
        {
            get
            {
                return this._StockFundQueyView;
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
        /// Rebuilds StockAccountList from the stock accounts WHelper returns for
        /// ClosePositionAccount. It then queries account info and copies the branch, client and
        /// name fields into AccountInfo, creating AccountInfo when it is null. A non-zero nRetCode
        /// shows the login-error message instead and leaves AccountInfo as it was.
        /// </summary>
        private async void QueryFundAccountInfo()
        {
            if (StockAccountList == null)
            {
                return;
            }

            lock (this.QueryStockAccountSyncObject)
            {
                this.StockAccountList.Clear();
            }

            List<ModelStockAccount> modelAccts = null;
            modelAccts = WHelper.GetStockAccts(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
            // A null or empty result leaves StockAccountList empty. SelectedSymbolChanged then
            // finds no stock account, and CheckOrderParamIsValid fails.
            if (modelAccts != null && modelAccts.Count() > 0)
            {
                lock (QueryStockAccountSyncObject)
                {
                    modelAccts.ForEach(x =>
                    {
                        StockAccountList.Add(new StockAccountViewModel()
                        {
                            StockAccount = x.StockAcct,
                            Exchange = x.Exchange,
                            MainFlag = x.MainFlag
                        });
                    });
                }
            }

            CRetVal<AccountInfoRsp> ret = await CATSAwaitAdapter.QueryAccountInfo(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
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
                // The fund account number comes from ClosePositionAccount, not from the response.
                AccountInfo.FundAccount = ClosePositionAccount.Account;
            }
            else
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_LoginError) + ret.sErrorMsg, ResourcesHelper.GetResource(ResConsts.Res_Remind));
                }));
            }
        }

        /// <summary>
        /// Refreshes the fund list for ClosePositionAccount, optionally after a 2 s wait. It
        /// returns early when no account is set or a fund query is already running. On the
        /// dispatcher it reads CATSAssetAdapter's fund list filtered to Currency "0" and copies
        /// only the items that are AccountStockFundViewModel into new rows.
        /// </summary>
        private async void QueryStockFund(bool delay = false)
        {
            if (delay)
            {
                await Task.Delay(2000);
            }
            // Returns when no account number has been copied into ClosePositionAccount yet.
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            // A second call while a fund query is running returns at once instead of queuing
            // behind it.
            if (IsQueryingStockFund)
            {
                return;
            }

            IsQueryingStockFund = true;
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var results = CATSAssetAdapter.Singleton.GetFundList(ClosePositionAccount.Account, ClosePositionAccount.AcctType).Where(x => x.Currency == "0");
                // Old rows are cleared only when at least one currency "0" fund is returned. An
                // empty result keeps the previous rows on screen.
                if (results != null && results.Count() > 0)
                {
                    lock (this.QueryStockFundSyncObject)
                    {
                        this.QueryStockFundResuts.Clear();
                    }
                    foreach (var fund in results)
                    {
                        var stockfund = fund as AccountStockFundViewModel;
                        if (stockfund != null)
                        {
                            StockFundViewModel model = new StockFundViewModel();
                            model.Account = ClosePositionAccount.Account;
                            model.MoneyType = "0";
                            model.CurrentBalance = stockfund.CurrentBalance;
                            model.EnableBalance = stockfund.EnabledBalance;
                            model.FrozenBalance = stockfund.FrozenBalance;
                            model.FetchBalance = stockfund.FetchBalance;
                            // FetchCash is filled from FetchBalance as well, so the two columns
                            // always show the same figure.
                            model.FetchCash = stockfund.FetchBalance;
                            model.MarketValue = stockfund.MarketValue;
                            model.AssetBalance = stockfund.AccountAsset;

                            lock (this.QueryStockFundSyncObject)
                            {
                                this.QueryStockFundResuts.Add(model);
                            }
                        }

                    }
                }
                CommandManager.InvalidateRequerySuggested();
            }));
            // Cleared after the dispatcher work has finished. The account selector is then enabled
            // only if no position query is still running.
            IsQueryingStockFund = false;
            SelectFundAccountIsEnable = IsFundAccountEnable();
        }

        /// <summary>
        /// Queries positions for ClosePositionAccount, then on the dispatcher replaces both
        /// PositionList (symbol, enabled quantity and exchange) and QueryStockPositions, the full
        /// rows behind PositionView. Both lists are cleared before the result is checked, so a
        /// failed or empty query leaves the position tab empty. IsQueryingPosition is cleared
        /// inside the dispatcher action.
        /// </summary>
        private async void QueryPosition()
        {
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            if (IsQueryingPosition)
            {
                return;
            }

            IsQueryingPosition = true;
            CRetVal < List<PositionQueryRspItem> > posRet = await CATSCreditClosePositionAdapter.QueryPosition(ClosePositionAccount.AcctType, ClosePositionAccount.Account, "");
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryStockPositionsSyncObject)
                {
                    PositionList.Clear();
                    QueryStockPositions.Clear();
                }
                // Rows are added only for nRetCode 0 with at least one item. In every other case
                // the lists stay as they were just cleared.
                if (posRet.nRetCode == 0 && posRet.retVal.Count > 0)
                {
                    foreach (PositionQueryRspItem item in posRet.retVal)
                    {
                        PositionViewModel itemPosition = new PositionViewModel();
                        AccountStockPositionViewModel itemStockPosition = new AccountStockPositionViewModel();

                        itemPosition.FullSymbol = item.symbol;
                        itemPosition.EnabledQty = item.enabledQty.ToString();
                        itemPosition.Exchange = WHelper.GetCommodityExchange(item.symbol);
                        var prevClosePrice = WHelper.GetPrevClosePrice(item.symbol);

                        itemStockPosition.SymbolFull = item.symbol;
                        itemStockPosition.SymbolName = WHelper.GetCommodityName(item.symbol);
                        itemStockPosition.BeginQty = item.beginQty;
                        itemStockPosition.CurrentQty = item.currentQty;
                        itemStockPosition.EnabledQty = item.enabledQty;
                        itemStockPosition.FrozenQty = item.frozenQty;
                        itemStockPosition.RealBuyQty = item.realBuyQty;
                        itemStockPosition.RealSellQty = item.realSellQty;
                        // Prices use "f" plus the symbol's precision, so precision 3 gives "f3".
                        // Market value and P&L use "n3", the number format with group separators.
                        int pricePrecision = WHelper.GetPricePrecision(item.symbol);
                        string pricePrecisionFormat = "f" + pricePrecision.ToString();
                        itemStockPosition.PrevClosePrice = new UIPrice(prevClosePrice, prevClosePrice, pricePrecisionFormat);
                        // A zero cost or last price is shown as NaN rather than 0, and the change
                        // and ratio figures that depend on it also become NaN.
                        itemStockPosition.CostPrice = item.costPrice == 0 ? new UIPrice(double.NaN) : new UIPrice(item.costPrice, item.costPrice, pricePrecisionFormat);
                        itemStockPosition.LastPrice = item.lastPrice == 0
                                                                                ? new UIPrice(double.NaN)
                                                                                : new UIPrice(item.lastPrice, prevClosePrice, pricePrecisionFormat);
                        // ZD is the last price minus the previous close. zdf is that change
                        // divided by the previous close, rounded to four decimals and shown
                        // through RnF with "p2". For example, last 10.50 and previous close 10.00
                        // give ZD 0.50 and zdf 0.05, displayed as 5.00 percent.
                        itemStockPosition.ZD = item.lastPrice != 0 && prevClosePrice != 0
                                                                                ? new UIPrice(item.lastPrice - prevClosePrice, 0, pricePrecisionFormat)
                                                                                : new UIPrice(double.NaN);
                        double zdf = item.lastPrice != 0 && prevClosePrice != 0
                                                                                ? Math.Round((item.lastPrice - prevClosePrice) / prevClosePrice, 4)
                                                                                : double.NaN;
                        itemStockPosition.RnF = new UIPrice(zdf, 0, "p2");

                        itemStockPosition.MarketValue = new UIPrice(item.marketValue, item.marketValue, "n" + pricePrecision.ToString());
                        itemStockPosition.Pnl = new UIPrice(item.incomeBalance, 0, "n" + pricePrecision.ToString());

                        // The profit rate is (last − cost) / cost without rounding. Last 11 and
                        // cost 10 give 0.1, shown with "p2" as 10.00 percent. A zero last or cost
                        // price gives NaN.
                        double profitrate = item.lastPrice != 0 && item.costPrice != 0
                                                                                ? (item.lastPrice - item.costPrice) / item.costPrice
                                                                                : double.NaN;
                        itemStockPosition.ProfitRate = new UIPrice(profitrate, 0, "p2");

                        lock (QueryStockPositionsSyncObject)
                        {
                            PositionList.Add(itemPosition);
                            QueryStockPositions.Add(itemStockPosition);
                        }


                    }
                }
                // The flag and the selector state are restored only after both lists have been
                // rebuilt on the dispatcher.
                IsQueryingPosition = false;
                SelectFundAccountIsEnable = IsFundAccountEnable();
                CommandManager.InvalidateRequerySuggested();

            }));

        }

        /// <summary>
        /// While set, these two flags make a new call of the same query return early, and they
        /// disable RefreshCurrentPageCommand.
        /// </summary>
        private bool IsQueryingStockFund
        {
            get;
            set;
        }

        private bool IsQueryingPosition
        {
            get;
            set;
        }


        private ICommand _RefreshCurrentPageCommand;
        /// <summary>
        /// Refreshes only the active tab: Asset reloads funds, Position reloads positions, and
        /// other tabs do nothing. Each kind is limited to once per 2 s by its last-refresh time,
        /// where DateTime.MinValue means it has never been refreshed; for example, a click 1.5 s
        /// after the last asset refresh is ignored. The command is disabled while either query
        /// runs.
        /// </summary>
        public ICommand RefreshCurrentPageCommand
        {
            get
            {
                if (_RefreshCurrentPageCommand == null)
                {
                    _RefreshCurrentPageCommand = new RelayCommand(
                        param =>
                        {
                            if (this.TabSelectedIndex == (int)Tabindex.Asset)
                            {
                                if (this._LatestRefreshAssetTime == DateTime.MinValue
                                    || (DateTime.Now - this._LatestRefreshAssetTime).TotalSeconds >= 2.0)
                                {
                                    // Called without delay, so the fund query starts at once.
                                    this.QueryStockFund();
                                    this._LatestRefreshAssetTime = DateTime.Now;
                                }
                            }
                            else if (this.TabSelectedIndex == (int)Tabindex.Position)
                            {
                                if (this._LatestRefreshPositionTime == DateTime.MinValue
                                    || (DateTime.Now - this._LatestRefreshPositionTime).TotalSeconds >= 2.0)
                                {
                                    this.QueryPosition();
                                    this._LatestRefreshPositionTime = DateTime.Now;
                                }

                                // Posts a CanExecute re-query through the position view's
                                // dispatcher after this click has been handled.
                                this.PositionView.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CommandManager.InvalidateRequerySuggested();
                                }));
                            }

                        }
                        ,
                        (param) =>
                        {
                            return !this.IsQueryingStockFund && !this.IsQueryingPosition;
                        });
                }
                return _RefreshCurrentPageCommand;
            }
        }

        /// <summary>
        /// Compared with TabSelectedIndex, so the values must follow the tab order: 0 Asset, 1
        /// Position, 2 ManualOrder, 3 SubOrder.
        /// </summary>
        private enum Tabindex
        {
            Asset = 0,
            Position,
            ManualOrder,
            SubOrder
        }

        private int _TabSelectedIndex;
        public int TabSelectedIndex
        {
            get { return _TabSelectedIndex; }
            set { this.UpdateProperty(ref _TabSelectedIndex, value); }
        }

        private int _TradeTabSelectedIndex;
        public int TradeTabSelectedIndex
        {
            get { return _TradeTabSelectedIndex; }
            set { this.UpdateProperty(ref _TradeTabSelectedIndex, value); }
        }

        private ICommand _ImportCSVCommand;
        /// <summary>
        /// Requires the operator to be logged in before any file dialog opens.
        /// </summary>
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand(
                        o =>
                        {
                            if (!OperatorIsLogined)
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst), ResourcesHelper.GetResource(ResConsts.Res_Remind));
                                return;
                            }
                            // The command parameter is cast directly, so it must be a
                            // TradeSvcImportTargetType; a null or any other type throws.
                            var type = (TradeSvcImportTargetType)o;
                            DoImportCSVFile(type);
                        });
                }
                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// importFile starts empty, so the open-file dialog is always shown, and cancelling it
        /// leaves nothing to import. A chosen file opens TradeSvcCSVImportViewModel modally with
        /// the operator credentials, and the window's file name is saved under _FileFileConfigKey
        /// when it closes.
        /// </summary>
        private void DoImportCSVFile(TradeSvcImportTargetType type)
        {
            string importFile = string.Empty;
            //导入csv文件
            if (string.IsNullOrEmpty(importFile))
            {
                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                dialog.FilterIndex = 1;
                dialog.Multiselect = false;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    importFile = dialog.FileName;
                }
            }
            //弹出确认面板
            if (!string.IsNullOrEmpty(importFile))
            {
                var model = new TradeSvcCSVImportViewModel(type);
                model.OperatorNo = OperatorNo;
                model.OperatorPasswd = OperatorPasswd;
                model.FileName = importFile;
                // Width is 660 for Chinese and 780 otherwise; the height is fixed at 600.
                var window = new DefaultWindow
                {
                    Title = $"批量导入交易服务算法单",
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 660 : 780,
                    Height = 600,
                    Content = model,
                    ResizeMode = ResizeMode.NoResize,
                };
                model.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.Closed += (o, e) =>
                {
                    // Stores model.FileName as it stands when the window closes.
                    WHelper.ModifyConfiguration(_FileFileConfigKey, model.FileName, "");
                };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// These return resource keys from ResConsts rather than resolved text. The same keys label
        /// the filter items and are matched back in WrapStatusFilterSourceUpdatedCommand, which
        /// keeps each label paired with its status code.
        /// </summary>
        private static string _WrapStatusReadyText => ResConsts.Res_BeReady;
        private static string _WrapStatusExecutingText => ResConsts.Res_InOperation;
        private static string _WrapStatusStopAndFinishText => ResConsts.Res_StopTargetVolumeComplete;
        private static string _WrapStatusStopAndRemainText => ResConsts.Res_StopTargetRemaining;

        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        /// <summary>
        /// Created once, with all four items unchecked, in the order of the four _WrapStatus keys,
        /// which map to codes 0, 1, 2 and 3.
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
                        new AlgoFilterItem(false, _WrapStatusStopAndFinishText),
                        new AlgoFilterItem(false, _WrapStatusStopAndRemainText),
                    };
                }
                return _WrapStatusFilterItems;
            }
        }

        private bool _HasSetWrapStatusFilter;
        public bool HasSetWrapStatusFilter
        {
            get
            {
                return this._HasSetWrapStatusFilter;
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
        /// Null means no status filter. Otherwise it holds the WrapStatus codes an instance must
        /// have in order to be listed.
        /// </summary>
        private List<int> WrapStatusFilter
        {
            get;
            set;
        }

        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Rebuilds WrapStatusFilter from the checked items. For example, checking only
                    // the second and fourth items gives [1, 3]. Checking none gives null, which
                    // lists every status rather than none. The view refresh is posted to the
                    // dispatcher 50 ms later.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(
                        o =>
                        {
                            var filters = new List<int>();
                            foreach (var item in this.WrapStatusFilterItems)
                            {
                                if ((string)item.FilterProperty == _WrapStatusReadyText)
                                {
                                    if (item.IsChecked) filters.Add(0);
                                }
                                else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                                {
                                    if (item.IsChecked) filters.Add(1);
                                }
                                else if ((string)item.FilterProperty == _WrapStatusStopAndFinishText)
                                {
                                    if (item.IsChecked) filters.Add(2);
                                }
                                else if ((string)item.FilterProperty == _WrapStatusStopAndRemainText)
                                {
                                    if (item.IsChecked) filters.Add(3);
                                }
                            }
                            if (filters.Count == 0)
                            {
                                this.WrapStatusFilter = null;
                            }
                            else
                            {
                                this.WrapStatusFilter = filters;
                            }
                            // Tells the view whether a status filter is active.
                            HasSetWrapStatusFilter = this.WrapStatusFilter != null;

                            Task.Delay(50).ContinueWith(x =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    UpdateFilter();
                                }));
                            });
                        }
                        );
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Two message filters: the normal key maps to MessageLevel.Normal and the warning key to
        /// MessageLevel.Warn.
        /// </summary>
        private static string _MessageNormalText => ResConsts.Res_GeneralNews;
        private static string _MessageWarnText => ResConsts.Res_WarningMessage;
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
                return this._HasSetMessageFilter;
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

        private List<MessageLevel> MessageLevelFilter
        {
            get;
            set;
        }

        private ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Follows the status filter's pattern: checked items become a list of
                    // MessageLevel values, no checked item gives null and removes the filter, and
                    // the view refresh follows 50 ms later on the dispatcher.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(
                        o =>
                        {
                            var filters = new List<MessageLevel>();
                            foreach (var item in this.MessageFilterItems)
                            {
                                if ((string)item.FilterProperty == _MessageNormalText)
                                {
                                    if (item.IsChecked) filters.Add(MessageLevel.Normal);
                                }
                                else if ((string)item.FilterProperty == _MessageWarnText)
                                {
                                    if (item.IsChecked) filters.Add(MessageLevel.Warn);
                                }
                            }
                            if (filters.Count == 0)
                            {
                                this.MessageLevelFilter = null;
                            }
                            else
                            {
                                this.MessageLevelFilter = filters;
                            }
                            HasSetMessageFilter = this.MessageLevelFilter != null;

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

        private ObservableCollection<PositionViewModel> _PositionList;
        /// <summary>
        /// Short form of each position (symbol, enabled quantity as text, exchange). It is rebuilt
        /// together with QueryStockPositions under QueryStockPositionsSyncObject.
        /// </summary>
        public ObservableCollection<PositionViewModel> PositionList
        {
            get
            {
                return this._PositionList;
            }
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
        /// Picks the stock account for the order's symbol: the first account on the symbol's
        /// exchange with MainFlag "1", otherwise the first account on that exchange, otherwise
        /// null. For example, with two accounts on that exchange where only the second has MainFlag
        /// "1", the second is picked. The setter then copies the choice onto the order.
        /// </summary>
        private void SelectedSymbolChanged()
        {
            if (StockAccountList == null)
            {
                return;
            }

            SelectedStockAccount = StockAccountList.Where(x => x.Exchange == WHelper.GetCommodityExchange(this.StockTradeVM.Order.Symbol) && x.MainFlag == "1").FirstOrDefault();
            if (SelectedStockAccount == null)
            {
                SelectedStockAccount = StockAccountList.Where(x => x.Exchange == WHelper.GetCommodityExchange(this.StockTradeVM.Order.Symbol)).FirstOrDefault();
            }
        }

        private StockAccountViewModel _SelectedStockAccount;
        public StockAccountViewModel SelectedStockAccount
        {
            get
            {
                return this._SelectedStockAccount;
            }
            // Copies the stock account number onto the order, or null when the selection is
            // cleared, and rechecks OrderParamIsValid.
            set
            {
                if (_SelectedStockAccount != value)
                {
                    _SelectedStockAccount = value;
                    OnPropertyChanged("SelectedStockAccount");
                    (this.StockTradeVM.Order as TradeSvcSmartOrderViewModel).StockAcct = _SelectedStockAccount?.StockAccount;
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        private ObservableCollection<StockAccountViewModel> _StockAccountList;
        public ObservableCollection<StockAccountViewModel> StockAccountList
        {
            get
            {
                return this._StockAccountList;
            }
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
                return this._AlgoParam;
            }
            // Moves both handlers from the old parameters object to the new one, so only the
            // current AlgoParam drives the start-time adjustment and the validity check.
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
        /// When the InputParam set changes, any startTime or beginTime that is already in the past
        /// is moved to now: DateTime parameters get DateTime.Now, and integer parameters get the
        /// current HHmmss number. For example, at 10:15:30 an integer start of 93000 becomes
        /// 101530. For symbols accepted by IsHKSymbol, endTime is then reset through InitEndTime.
        /// An error in one parameter is logged, and the loop moves on to the next.
        /// </summary>
        private void _AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AlgoParamViewModel.InputParam))
            {
                if (e.PropertyName == nameof(AlgoParamViewModel.InputParam))
                {
                    //调整startTime早于当前时间造成的问题（修改时间默认值是国内日期，HK账户提交时候会导致无法成功）
                    var vm = sender as AlgoParamViewModel;
                    if (vm != null && vm.InputParam != null)
                    {
                        foreach (var item in vm.InputParam)
                        {
                            if (item.ParamName == "startTime"
                                || item.ParamName == "beginTime")
                            {
                                try
                                {
                                    if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)
                                    {
                                        // The cast requires Value to hold a DateTime. Any other
                                        // value throws and is logged by the catch below.
                                        var itemValue = (DateTime)item.Value;
                                        if (itemValue <= DateTime.Now)
                                        {
                                            item.Value = DateTime.Now;
                                        }
                                    }
                                    else if (item is IntegerAlgoParam)
                                    {
                                        // The current time as an HHmmss number. At 09:05:07 the
                                        // text "090507" parses to 90507, because the leading zero
                                        // is dropped.
                                        var now = long.Parse(DateTime.Now.ToString("HHmmss"));
                                        if ((long)item.Value < now)
                                        {
                                            item.Value = now;
                                        }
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

                //特定标的重新初始化endTime
                if (this.IsHKSymbol(this.StockTradeVM.Order.Symbol))
                {
                    InitEndTime();
                }
            }
        }

        /// <summary>
        /// True when either WHelper.IsGGSymbol or WHelper.IsGGTSymbol accepts the symbol.
        /// </summary>
        private bool IsHKSymbol(string symbol)
        {
            return WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
        }

        /// <summary>
        /// Sets the first endTime parameter to 16:00:00 for symbols accepted by IsHKSymbol and to
        /// 14:55:00 otherwise. DateTime parameters get a DateTime, and integer parameters get the
        /// HHmmss string. It stops after the first endTime whether or not the assignment succeeded.
        /// </summary>
        private void InitEndTime()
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
                                item.Value = this.IsHKSymbol(this.StockTradeVM.Order.Symbol) ? WHelper.ToDateTime("160000") : WHelper.ToDateTime("145500");
                            }
                            else if (item is IntegerAlgoParam)
                            {
                                item.Value = this.IsHKSymbol(this.StockTradeVM.Order.Symbol) ? "160000" : "145500";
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
        /// Every change of the selected algorithm re-evaluates OrderParamIsValid.
        /// </summary>
        private void _AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            OrderParamIsValid = CheckOrderParamIsValid();
        }

        /// <summary>
        /// Runs synchronously on the dispatcher and clears the stock account, quantity, algorithm
        /// choice and submitting flag. The fund account and the symbol are left as they are.
        /// </summary>
        private void ResetSelectedParam()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {

                SelectedStockAccount = null;
                TargetQty = 0;
                AlgoView.MoveCurrentToPosition(-1);
                this.AlgoParam.SelectedAlgoItem = null;
                IsSubmitting = false;
            }));
        }

        /// <summary>
        /// The fuller reset used by InitTradeSvc. It empties the fund, stock-account and position
        /// lists, drops the algorithm choice, the fund account and AccountInfo, and zeroes
        /// TargetQty. TargetAmt is left unchanged.
        /// </summary>
        private void ResetDisplayParam()
        {
            ResetAssetPosition();

            AlgoView.MoveCurrentToPosition(-1);
            this.AlgoParam.SelectedAlgoItem = null;

            SelectedFundAccount = null;
            AccountInfo = null;

            TargetQty = 0;
        }

        private void ResetAssetPosition()
        {
            lock (this.QueryStockFundSyncObject)
            {
                this.QueryStockFundResuts.Clear();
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

        private ICommand _ResetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    _ResetCommand = new RelayCommand(
                        param =>
                        {
                            this.ResetSelectedParam();
                        });
                }
                return _ResetCommand;
            }
        }

        private bool _OrderParamIsValid;
        /// <summary>
        /// Stored result of CheckOrderParamIsValid. It is recomputed by the setters of
        /// SelectedFundAccount, SelectedStockAccount and TargetQty and on AlgoParam selection
        /// changes.
        /// </summary>
        public bool OrderParamIsValid
        {
            get
            {
                return this._OrderParamIsValid;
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

        private bool _IsSubmitting;
        /// <summary>
        /// Set when ExecuteCommand starts a submission. It is cleared 1.5 s later through the
        /// dispatcher, or earlier by ResetSelectedParam.
        /// </summary>
        public bool IsSubmitting
        {
            get
            {
                return this._IsSubmitting;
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

        private double _TargetQty;
        /// <summary>
        /// Used as the target when IsDisplayOrderQty is true; otherwise TargetAmt is used.
        /// </summary>
        public double TargetQty
        {
            get
            {
                return this._TargetQty;
            }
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

        private double _TargetAmt;
        /// <summary>
        /// Target amount for amount mode. Unlike TargetQty, its setter does not recompute
        /// OrderParamIsValid.
        /// </summary>
        public double TargetAmt
        {
            get
            {
                return this._TargetAmt;
            }

            set { this.UpdateProperty(ref _TargetAmt, value); }
        }

        /// <summary>
        /// All of these must hold: the operator is logged in, ClosePositionAccount is set, the
        /// symbol is not blank, a stock account and a current account are chosen, the target for
        /// the active mode is positive, and AlgoId is not empty. For example, amount mode with
        /// TargetAmt 0 fails even when TargetQty is 1000.
        /// </summary>
        private bool CheckOrderParamIsValid()
        {
            return this.OperatorIsLogined
                && ClosePositionAccount != null && !StockTradeVM.Order.Symbol.IsNullOrEmptyOrWhiteSpace()
                && SelectedStockAccount != null && this.CurrentSelectedAccount != null
                && (IsDisplayOrderQty ? this.TargetQty > 0 : this.TargetAmt > 0)
                && AlgoParam != null && AlgoParam.AlgoId.Length > 0;
        }

        private ICommand _ExecuteCommand;
        /// <summary>
        /// After a confirmation, starts an algorithm for the order's symbol on
        /// ClosePositionAccount, with the command parameter's text as the trade side. On success,
        /// when IsAEVersion() is true, the account is subscribed straight away. Otherwise the
        /// algorithm parameters are first committed with the stock account, and the account is
        /// subscribed afterwards whether or not the commit succeeded. IsSubmitting is cleared 1.5 s
        /// after StartAlgo is called.
        /// </summary>
        public ICommand ExecuteCommand
        {
            get
            {
                if (_ExecuteCommand == null)
                {
                    _ExecuteCommand = new RelayCommand(
                        param =>
                        {
                            // The full check runs again at click time, because CanExecute below
                            // looks only at the target value.
                            if (CheckOrderParamIsValid())
                            {
                                if (WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_ConfirmStartAlgorithm), ResourcesHelper.GetResource(ResConsts.Res_Remind), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                    return;

                                IsSubmitting = true;

                                // Only one of targetQty and targetAmt is set. For example,
                                // quantity mode with 1000 gives targetQty "1000" and no targetAmt
                                // key.
                                var paramDic = new Dictionary<string, string>();
                                paramDic["account"] = ClosePositionAccount.Account;
                                paramDic["accountType"] = ClosePositionAccount.AcctType;

                                paramDic["symbolFull"] = StockTradeVM.Order.Symbol;
                                if (this.IsDisplayOrderQty)
                                {
                                    paramDic["targetQty"] = TargetQty.ToString();
                                }
                                else
                                {
                                    paramDic["targetAmt"] = TargetAmt.ToString();
                                }
                                paramDic["tradeSide"] = param.ToString();

                                CreditAlgoCloseAddViewModel cacavm = new CreditAlgoCloseAddViewModel(paramDic, AlgoParam, null);
                                cacavm.SourceID = CurrentSelectedAccount?.AccountName;
                                cacavm.SourceChannel = SourceChannel;
                                if (cacavm != null)
                                {
                                    // Read once before StartAlgo, so the callback follows the same
                                    // version decision. In that version the stock account is also
                                    // passed to StartAlgo; otherwise an empty string is passed.
                                    var isAEVersion = CATSAccountInfoAdapter.GetCATSAccountInfo().IsAEVersion();
                                    cacavm.StartAlgo((ret, instanceId) =>
                                    {
                                        // Success needs both a true flag and a non-empty instance
                                        // id. On failure, the second argument is shown as the
                                        // error text.
                                        if (ret && instanceId.Length > 0)
                                        {
                                            Action afterCommitParam = new Action(() =>
                                            {
                                                //订阅账户信息和下单、成交信息
                                                CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(
                                                    new CATSBizTradeAcctInfo()
                                                    {
                                                        m_strAcctType = ClosePositionAccount.AcctType,
                                                        m_strAcct = ClosePositionAccount.Account
                                                    });
                                                CATSAccountInfoAdapter.Refresh();
                                                this.SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account, false);
                                            });

                                            if (isAEVersion)
                                            {
                                                afterCommitParam();
                                            }
                                            else
                                            {
                                                //提交AlgoParam
                                                CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(new CommitAlgoInstanceParamReq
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
                                                    // afterCommitParam runs after the commit callback in
                                                    // either case, so order updates are subscribed even
                                                    // when the commit fails.
                                                    if (!retCommit)
                                                    {
                                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_AlgorithmFailedToStart) + "：" + retmsg, ResourcesHelper.GetResource(ResConsts.Res_Remind));
                                                        }));
                                                    }
                                                    afterCommitParam();
                                                });
                                            }
                                        }
                                        else
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_AlgorithmFailedToStart) + "：" + instanceId, ResourcesHelper.GetResource(ResConsts.Res_Remind));
                                            }));
                                        }
                                    }, true, CurrentSelectedAccount?.AccountName, isAEVersion ? this.SelectedStockAccount?.StockAccount : string.Empty);
                                    // StartAlgo reports through its callback, while the flag is
                                    // cleared after a fixed 1.5 s regardless of when the callback
                                    // runs.
                                    if (IsSubmitting)
                                    {
                                        Task.Delay(1500).ContinueWith(x =>
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                IsSubmitting = false;
                                            }));
                                        });
                                    }
                                }
                            }
                        },
                        (param) =>
                        {
                            // CanExecute checks only that the target for the active mode is
                            // positive.
                            return this.IsDisplayOrderQty ? TargetQty > 0 : TargetAmt > 0;
                        });
                }
                return _ExecuteCommand;
            }
        }

        private CommonMDViewModel _mdViewModel;
        /// <summary>
        /// Market-data subscription for the current order symbol.
        /// DispatchToCommonMarketDataSymbolChanged replaces it together with the bid-ask book.
        /// </summary>
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return this._mdViewModel;
            }
            set
            {
                if (_mdViewModel != value)
                {
                    _mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        private BidAskBookViewModel _bbViewModel;
        public BidAskBookViewModel BBViewModel
        {
            get
            {
                return this._bbViewModel;
            }
            set
            {
                if (_bbViewModel != value)
                {
                    _bbViewModel = value;
                    OnPropertyChanged("BBViewModel");
                }
            }
        }

        private ICommand _SetPriceCommand;
        /// <summary>
        /// Ignores any parameter that is not a boxed double, such as an int or a string.
        /// </summary>
        public ICommand SetPriceCommand
        {
            get
            {
                if (_SetPriceCommand == null)
                {
                    _SetPriceCommand = new RelayCommand(
                        param =>
                        {
                            if (param is double)
                            {
                                this.StockTradeVM.SetPrice((double)param);
                            }
                        });
                }
                return _SetPriceCommand;
            }
        }

        private ICommand _SetCountCommand;
        /// <summary>
        /// Uses the same double-only rule and forwards the value to StockTradeVM.SetCjl.
        /// </summary>
        public ICommand SetCountCommand
        {
            get
            {
                if (_SetCountCommand == null)
                {
                    _SetCountCommand = new RelayCommand(
                        param =>
                        {
                            if (param is double)
                            {
                                this.StockTradeVM.SetCjl((double)param);
                            }
                        });
                }
                return _SetCountCommand;
            }
        }

        public event EventHandler BidAskBookUpdate;
        /// <summary>
        /// Relays each refresh of the bid-ask book to listeners of BidAskBookUpdate, then calls
        /// StockTradeVM.UpdateKCBLowHighOrderPrice.
        /// </summary>
        private void BidAskBook_Updated(object sender, EventArgs e)
        {
            this.BidAskBookUpdate?.Invoke(this, new EventArgs());
            this.StockTradeVM.UpdateKCBLowHighOrderPrice();
        }

        private EventHandler _BidAskBookUpdateHandler;

        /// <summary>
        /// On a symbol change, unsubscribes the old market data and bid-ask book, unhooks the
        /// refresh handler from the old book, subscribes both for the new symbol and hooks the same
        /// handler on the new book. A blank symbol returns before unsubscribing, so the previous
        /// symbol's feeds stay active. On the first change, the unsubscribe calls receive null.
        /// </summary>
        private void DispatchToCommonMarketDataSymbolChanged()
        {
            if (StockTradeVM.Order.Symbol.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            CATSCommonMDAdapter.UnSubCommonMD(this.MDViewModel);
            CATSCommonMDAdapter.UnSubBidAsk(this.BBViewModel);

            if (BBViewModel != null)
            {
                this.BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
            }

            this.MDViewModel = CATSCommonMDAdapter.SubCommonMD(StockTradeVM.Order.Symbol);
            this.BBViewModel = CATSCommonMDAdapter.SubBidAsk(StockTradeVM.Order.Symbol);

            this.BBViewModel.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
        }

        /// <summary>
        /// Lets the online order list keep only the orders whose CorrType WHelper.IsOnlineOrder
        /// accepts.
        /// </summary>
        public bool OnlineSymbolFilter(OrderUpdateViewModel order)
        {
            return WHelper.IsOnlineOrder(order.CorrType);
        }

        public OnlineTradeOrderListViewModel OnlineTradeOrderList
        {
            get; private set;
        }

        /// <summary>
        /// Builds the trade-service order list with OnlineSymbolFilter as its filter; the
        /// constructor calls it once.
        /// </summary>
        public OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new TradeSvcAccountTradeOrderListViewModel(OnlineSymbolFilter);
        }

        private  TradeSvcLimitPriceOrderViewModel _StockTradeVM;
        public TradeSvcLimitPriceOrderViewModel StockTradeVM
        {
            get
            {
                return this._StockTradeVM;
            }
            set
            {
                if (_StockTradeVM != value)
                {
                    _StockTradeVM = value;
                    OnPropertyChanged("StockTradeVM");
                }
            }
        }

        /// <summary>
        /// Attached in OnOperatorLogin, so symbol changes made before the operator logs in update
        /// neither the stock account nor the market data.
        /// </summary>
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            //标的变化，根据主次账户变化重置主次账户
            this.SelectedSymbolChanged();
            this.DispatchToCommonMarketDataSymbolChanged();
        }

        /// <summary>
        /// Points the manual order at the selected fund account only when both type and number are
        /// set. Otherwise the order keeps its previous account.
        /// </summary>
        private void UpdateOrderOnAccountChanged()
        {
            if (SelectedFundAccount != null && SelectedFundAccount.AccountType != null && SelectedFundAccount.FundAccount != null)
            {
                StockTradeVM.Order.AcctType = SelectedFundAccount.AccountType;
                StockTradeVM.Order.Account = SelectedFundAccount.FundAccount;
            }
        }

        /// <summary>
        /// Points the online order list at the selected fund account, using empty strings for a
        /// null number or type and passing the current account name.
        /// </summary>
        private void UpdateOnlineTradeOrderListOnAccountChanged()
        {
            if (SelectedFundAccount != null && OnlineTradeOrderList != null && OnlineTradeOrderList is TradeSvcAccountTradeOrderListViewModel)
            {
                string fundAcct = (SelectedFundAccount.FundAccount != null) ? SelectedFundAccount.FundAccount : string.Empty;
                string acctType = (SelectedFundAccount.AccountType != null) ? SelectedFundAccount.AccountType : string.Empty;
                (OnlineTradeOrderList as TradeSvcAccountTradeOrderListViewModel).SetAccount(fundAcct, acctType, CurrentSelectedAccount?.AccountName);
            }
        }

        private ICommand _ViewTellerOrderRccCommand;
        /// <summary>
        /// Opens a non-modal control-list window filled from the cached items, or an empty list
        /// when there are none. When that window reports a refresh, InitTradeSvc reloads the list
        /// and clears the current fund account and its data.
        /// </summary>
        public ICommand ViewTellerOrderRccCommand
        {
            get
            {
                if (_ViewTellerOrderRccCommand == null)
                {
                    _ViewTellerOrderRccCommand = new RelayCommand(
                        param =>
                        {
                            var model = new TradeSvcRccViewModel();
                            var list = WCATSWPF.CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();
                            // Each cached item is copied field by field into a new
                            // OrderTradeSvcControlParamRspItem before being added to the window's
                            // list.
                            model.TradeSvcRccList.AddRange(list != null ? list.Select(x => new OrderTradeSvcControlParamRspItem()
                            {
                                catsacct = x.catsacct,
                                accttype = x.accttype,
                                acct = x.acct,
                                acctname = x.acctname,
                                symbol = x.symbol,
                                tradeside = x.tradeside,
                                beginday = x.beginday,
                                endday = x.endday,
                                begintime = x.begintime,
                                endtime = x.endtime,
                                buylimitprice = x.buylimitprice,
                                selllimitprice = x.selllimitprice,
                                isdownorupstopstocknottrade = x.isdownorupstopstocknottrade,
                                isdownstopnotsellorupstopnotbuy = x.isdownstopnotsellorupstopnotbuy,
                                orderQtyLimit = x.orderQtyLimit,
                                totalOrderQtyLimit = x.totalOrderQtyLimit,
                                reserved = x.reserved,
                                totalOrderAmtLimit = x.totalOrderAmtLimit,
                            }).ToList() : new List<OrderTradeSvcControlParamRspItem>());
                            // InitTradeSvc is async void, so this handler returns before the
                            // reload finishes.
                            model.TradeSvcRccListRefreshed += (obj, arg) =>{
                                InitTradeSvc();
                            };
                            var window = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource(ResConsts.Res_WhiteList),
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                ShowInTaskbar = true,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0, 0, 0, 0),
                                Width = 1000,
                                Height = 620,
                                Content = model
                            };
                            model.RequestClose += (o, e) =>
                            {
                                window.Close();
                            };
                            window.Show();
                        });
                }
                return _ViewTellerOrderRccCommand;
            }
        }

        private ICommand _StatisticsDailyCommand;
        /// <summary>
        /// Requires the operator to be logged in, then opens a non-modal, resizable 1100 by 600
        /// daily statistics window whose view model is built with four null arguments.
        /// </summary>
        public ICommand StatisticsDailyCommand
        {
            get
            {
                if (_StatisticsDailyCommand == null)
                {
                    _StatisticsDailyCommand = new RelayCommand(
                        param =>
                        {
                            if (!OperatorIsLogined)
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst), ResourcesHelper.GetResource(ResConsts.Res_Remind));
                                return;
                            }
                            var model = new TradeSvcStatisticsDailyViewModel(null, null, null, null);
                            var window = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource(ResConsts.Res_TradeSummary),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.CanResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = model,
                                Width = 1100,
                                Height = 600,
                            };
                            model.RequestClose += (a, b) =>
                            {
                                window.Close();
                            };
                            window.Show();
                        });
                }
                return _StatisticsDailyCommand;
            }
        }

        private ICommand _ShowOrderSummaryCommand;
        /// <summary>
        /// Works like StatisticsDailyCommand but opens the order summary view model.
        /// </summary>
        public ICommand ShowOrderSummaryCommand
        {
            get
            {
                if (_ShowOrderSummaryCommand == null)
                {
                    _ShowOrderSummaryCommand = new RelayCommand(
                        param =>
                        {
                            if (!OperatorIsLogined)
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource(ResConsts.Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst), ResourcesHelper.GetResource(ResConsts.Res_Remind));
                                return;
                            }
                            var model = new TradeSvcOrderSummaryViewModel(null, null, null, null);
                            var window = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource(ResConsts.Res_OrderSummary),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.CanResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = model,
                                Width = 1100,
                                Height = 600,
                            };
                            model.RequestClose += (a, b) =>
                            {
                                window.Close();
                            };
                            window.Show();
                        });
                }
                return _ShowOrderSummaryCommand;
            }
        }

        private bool _IsDisplayOrderQty;
        /// <summary>
        /// Chooses quantity (true) or amount (false) as the target in CheckOrderParamIsValid,
        /// ExecuteCommand and its CanExecute. It starts false, so amount is the default mode.
        /// </summary>
        public bool IsDisplayOrderQty
        {
            get 
            {
                return _IsDisplayOrderQty; 
            }
            set 
            { 
                this.UpdateProperty(ref _IsDisplayOrderQty, value); 
            }
        }

        private ICommand _SwitchTextCommand;
        /// <summary>
        /// Flips IsDisplayOrderQty. Neither target is cleared, so switching back finds the earlier
        /// value still set.
        /// </summary>
        public ICommand SwitchTextCommand
        {
            get
            {
                if (_SwitchTextCommand == null)
                {
                    _SwitchTextCommand = new RelayCommand(
                        param =>
                        {
                            if (IsDisplayOrderQty)
                            {
                                IsDisplayOrderQty = false;
                            }
                            else
                            {
                                IsDisplayOrderQty = true;
                            }
                        });
                }
                return _SwitchTextCommand;
            }
        }

        /// <summary>
        /// _SubedTrdAccountLock is held whenever _SubedTrdAccount is read or changed, because
        /// SubOrderUpdate changes the list both before and after its login await.
        /// </summary>
        private object _SubedTrdAccountLock;
        private List<ModelAccount> _SubedTrdAccount;

        private List<ModelAccount> _SubedFundUpateAccount;

        /// <summary>
        /// Last refresh times for the 2 s limit in RefreshCurrentPageCommand. Each stays at
        /// DateTime.MinValue until its first refresh.
        /// </summary>
        private DateTime _LatestRefreshAssetTime;
        private DateTime _LatestRefreshPositionTime;
        private DateTime _LatestRefreshCompactTime;
    }
}
