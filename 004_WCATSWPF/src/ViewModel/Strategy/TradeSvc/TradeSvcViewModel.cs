/*
 * Runs the trade-service algorithm-order screen. An operator login dialog comes first. After it
 * succeeds, picking a fund account from the control list logs that account in, which starts the
 * account, fund and position queries that fill the lower tabs. The order form picks a stock
 * account and market data for each symbol, rechecks validity whenever an input changes, and starts
 * algorithm orders whose parameters are then committed to the counter. Instance lists show only
 * close-account types and can be filtered by status and message level. Each collection behind a
 * table is changed under its own lock object.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;
using WCATSWPF.ViewModel.Trade;
using System.Windows.Controls;
using WCATSWPF.Common.Behaviors;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    /// <summary>
    /// 交易服务算法单ViewModel
    /// </summary>
    public class TradeSvcViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Creates what the screen works on: the fund, position and stock account lists with
        /// their views, the fund accounts of the trade-service control list (choosing one logs it
        /// in), the order form with its order book handler and online order list, and the
        /// securities-finance algorithms with their view. The operator logs in first.
        /// </summary>
        public TradeSvcViewModel()
            : base(StrategyType.Alog)
        {
            // Each collection is paired with a lock object, and the view factories receive that
            // lock along with the collection. Every later Clear or Add on these collections in
            // this class takes the same lock, so a view and the query code never change a list
            // under different locks.
            QueryStockFundSyncObject = new object();
            QueryStockPositionsSyncObject = new object();
            QueryStockAccountSyncObject = new object();
            QueryStockFundResuts = new ObservableCollection<StockFundViewModel>();
            QueryStockPositions = new ObservableCollection<AccountStockPositionViewModel>();
            StockFundQueyView = StockFundView.CreateStockFundView(QueryStockFundResuts, QueryStockFundSyncObject);
            PositionView = AccountStockPositionView.CreatePositionView(QueryStockPositions, QueryStockPositionsSyncObject);
            StockAccountList = new ObservableCollection<StockAccountViewModel>();
            PositionList = new ObservableCollection<PositionViewModel>();

            // ClosePositionAccount holds the account that was actually sent to the login. Only
            // DoFundAccountLogin fills it, so the fund and position queries return early while its
            // Account is still blank.
            ClosePositionAccount = new ModelAccount();
            // The picker view wraps _Accounts with _AccountsSync, the same lock InitTradeSvc holds
            // while it rebuilds the list. Moving the view's current item is what starts a fund
            // account login.
            FundAccountListView = AccountInfoView.CreateAccountInfoView(_Accounts, _AccountsSync);
            FundAccountListView.CurrentChanged += FundAccountListView_CurrentChanged;

            // StockTradeVM must exist before InitTradeSvc runs, because that method clears its
            // order fields. Several setters below also cast its Order to
            // TradeSvcSmartOrderViewModel.
            StockTradeVM = new TradeSvcLimitPriceOrderViewModel();
            // The handler is kept in a field so that RegisterWeakRefreshEvent and
            // UnRegisterWeakRefreshEvent receive the same delegate instance whenever the
            // subscribed symbol changes.
            _BidAskBookUpdateHandler = new EventHandler(BidAskBook_Updated);
            OnlineTradeOrderList = CreateOnlineTradeOrderList();

            // AlgoParam is assigned through its property setter, which hooks PropertyChanged and
            // SelectionChanged. AlgoView must also be set here, because ResetDisplayParam, reached
            // from InitTradeSvc just below, moves its current position.
            AlgoParam = new AlgoParamViewModel(new ClosePositionAlgoTradeHelper(ClosePositionAlgoTradeHelper.BuildAlgoTypes(), ClosePositionAlgoTradeHelper.BuildAlgoInfos()));
            AlgoView = CollectionViewSource.GetDefaultView(AlgoParam.AlgoInfoSource);
            // InstanceView comes from the base class and may still be null at this point, so the
            // selection manager is created only when the view already exists.
            if (InstanceView != null)
            {
                SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            }

            // InitTradeSvc is async void, so the constructor moves on to OperatorLogin as soon as
            // InitTradeSvc reaches its first await. The account picker may therefore still be
            // empty when the login dialog opens.
            InitTradeSvc();
            OperatorLogin();
        }

        /// <summary>
        /// Suffix used in the order correlation id built in SelectedFundAccount, and passed to
        /// CreditAlgoCloseAddViewModel when an algorithm is started.
        /// </summary>
        public const string TradeSvcSuffix = "TradeSvc";

        /// <summary>
        /// Configuration key under which the import window's final file name is written when that
        /// window closes.
        /// </summary>
        private static readonly string _FileFileConfigKey = "_PledgeAlgoCloseCSVFileName_";

        /// <summary>
        /// The integer values are what TabSelectedIndex holds: 0 is the asset tab, 1 position, 2
        /// manual order and 3 sub-order. RefreshCurrentPageCommand and LeftDoubleClickCommand
        /// compare against or assign these values.
        /// </summary>
        private enum Tabindex
        {
            /// <summary>
            /// 资产
            /// </summary>
            Asset = 0,

            /// <summary>
            /// 持仓
            /// </summary>
            Position,

            /// <summary>
            /// 手工下单
            /// </summary>
            ManualOrder,

            /// <summary>
            /// 子单
            /// </summary>
            SubOrder,
        }

        /// <summary>
        /// Backs the enable flag of the fund account picker. It stays false until an operator login
        /// succeeds.
        /// </summary>
        private bool _SelectFundAccountIsEnable = false;

        /// <summary>
        /// _Accounts is rebuilt by InitTradeSvc under _AccountsSync and is the source behind
        /// FundAccountListView.
        /// </summary>
        private object _AccountsSync = new object();
        private ObservableCollection<AccountInfoViewModel> _Accounts = new ObservableCollection<AccountInfoViewModel>();

        /// <summary>
        /// Grid passed to OnLoad. A successful login and the closing of the login dialog both
        /// search it for the element named _fundaccount to give that element focus.
        /// </summary>
        private Grid _root;
        /// <summary>
        /// Clears the order form and the current selections, reloads the control list from the
        /// adapter, then rebuilds _Accounts. It runs from the constructor and again whenever the
        /// control-list window reports a refresh. A null or empty control list leaves the picker
        /// empty.
        /// </summary>
        private async void InitTradeSvc()
        {
            SelectedStockAccount = null;
            StockTradeVM.Order.Account = "";
            StockTradeVM.Order.AcctType = "";
            StockTradeVM.Order.Symbol = "";
            StockTradeVM.Order.PriceValue = double.NaN;
            SelectedFundAccount = null;
            ResetDisplayParam();

            // 刷新一下颗粒度管控策略
            await CATSTradeSvcRccAdapter.GetInstance().ReLoadTradeSvcRccItems();
            // The list is read only after the reload has been awaited. Both the clear and the
            // refill happen under the lock that FundAccountListView was created with.
            lock (_AccountsSync)
            {
                _Accounts.Clear();
                List<OrderTradeSvcControlParamRspItem> list = CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();
                if (list != null && list.Count > 0)
                {
                    foreach (OrderTradeSvcControlParamRspItem item in list)
                    {
                        // Entries are de-duplicated on account type, fund account and account name
                        // together. For example, two control items for the same account that
                        // differ only in symbol or trade side add a single picker entry.
                        AccountInfoViewModel vm = _Accounts.FirstOrDefault(x => x.AccountType == item.accttype
                            && x.FundAccount == item.acct && x.AccountName == item.acctname);
                        if (vm == null)
                        {
                            _Accounts.Add(new AccountInfoViewModel()
                            {
                                FundAccount = item.acct,
                                AccountType = item.accttype,
                                AccountName = item.acctname,
                            });
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Handles a move of the picker's current item; position -1 means nothing is selected and
        /// is ignored. With no account selected yet, the new item becomes the selection and is
        /// logged in. When a different fund account is picked, the old one is marked logged out
        /// before the new one logs in. The comparison uses FundAccount only, so re-picking the same
        /// number skips the login. In every case past the first check, the order form and the
        /// online order list are pointed at the selection.
        /// </summary>
        private void FundAccountListView_CurrentChanged(object sender, EventArgs e)
        {
            // 1.首次加载
            if (FundAccountListView.CurrentPosition == -1)
                return;

            AccountInfoViewModel account_Current = (AccountInfoViewModel)FundAccountListView.CurrentItem;

            // 2 更改帐号
            if (SelectedFundAccount == null)
            {
                SelectedFundAccount = account_Current;
                if (SelectedFundAccount != null)
                    FundAccountLogin();
            }
            else if (account_Current != null && account_Current.FundAccount != SelectedFundAccount.FundAccount)
            {
                // 3.反登录
                FundAccountUnLogin();

                SelectedFundAccount = account_Current;

                // 4.登录
                FundAccountLogin();
            }

            // 5. 更新算法单下单界面的资金账户
            UpdateOrderOnAccountChanged();

            // 6. 更新在线交易订单列表
            UpdateOnlineTradeOrderListOnAccountChanged();
        }


        /// <summary>
        /// Raised only on change. It is set true after operator login, set false and back to true
        /// around the DoFundAccountLogin call, and recomputed from the two querying flags whenever
        /// a fund or position query finishes.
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
        /// The picker may be enabled only when neither the fund query nor the position query is
        /// running. Each query's completion calls this method, so whichever query finishes last
        /// re-enables the picker.
        /// </summary>
        private bool IsFundAccountEnable()
        {
            return (!IsQueryingStockFund && !IsQueryingPosition);
        }

        /// <summary>
        /// Keeps the Grid passed as the load parameter before the base load runs. A parameter that
        /// is not a Grid leaves _root null.
        /// </summary>
        protected override void OnLoad(object param)
        {
            _root = param as Grid;

            base.OnLoad(param);
        }

        /// <summary>
        /// Re-runs InstanceFilter over all instances. The refresh is done under the view's
        /// SyncObject, the same lock used by the other code here that enumerates or regroups the
        /// view.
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

        public override int LayoutRegionCount { get { return 3; } }

        /// <summary>
        /// 实例列表
        /// </summary>
        public ICollectionView AlgoView { get; set; }

        /// <summary>
        /// Created in the constructor only when the base InstanceView already exists, so it can be
        /// null.
        /// </summary>
        public StrategyInstanceSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// On first load, account grouping is turned on unless the stored setting is exactly "0". A
        /// missing setting returns the empty default, which also turns grouping on.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            if (WHelper.GetConfigByKey(SettingConst.GUI_Algo_AccountGroup_Check, "") != "0")
            {
                //账户分类点开就显示
                IsAccountGroup = true;
            }
        }


        private bool _IsAccountGroup = false;
        /// <summary>
        /// 账户分类
        /// 注意不能初始化前赋值（原因：这个赋值的时候，instanceView可能还是NULL）
        /// </summary>
        public bool IsAccountGroup
        {
            get { return _IsAccountGroup; }
            // A change persists "1" or "0" under the key read in OnFirstLoad. It then regroups the
            // instance view 50 ms later on the UI dispatcher, so the regrouping runs after the
            // setter has returned.
            set
            {
                if (_IsAccountGroup != value)
                {
                    _IsAccountGroup = value;
                    OnPropertyChanged("IsAccountGroup");
                    Task.Delay(50).ContinueWith((x) =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    });
                    //账户分组
                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_AccountGroup_Check, _IsAccountGroup ? "1" : "0", "");
                }
            }
        }

        /// <summary>
        /// 刷新分组
        /// </summary>
        private void RefreshGroup()
        {
            // Rebuilds the grouping inside DeferRefresh, so the view refreshes once after all
            // changes. Live grouping stays enabled and both group lists are cleared first.
            // AcctDescEx is added as the live property and the group description only when
            // IsAccountGroup is true, so turning grouping off leaves the view ungrouped.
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
                            InstanceView.LiveGroupingProperties.Add("AcctDescEx");
                            //加入分组条件
                            var group1 = new PropertyGroupDescription("AcctDescEx");
                            InstanceView.GroupDescriptions.Add(group1);
                        }
                    }
                }
            }
        }

        #region 导出全部交易统计数据
        private ICommand _ExportStaticDatasCommand;
        /// <summary>
        /// 导出全部交易统计数据
        /// </summary>
        public ICommand ExportStaticDatasCommand => _ExportStaticDatasCommand ?? (_ExportStaticDatasCommand = new RelayCommand((param) =>
        {
            try
            {
                ExportStaticDatasToCSV();
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExportExecutionStatisticsException", WordsType.Colon, null) + ex.Message, "{0}".ResourceStr("Res_Remind"));
                return;
            }
        }));

        /// <summary>
        /// 导出交易执行统计数据
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            // The default file name joins the resource strings for trade service and execution
            // statistics with today's short date. Slashes in the date become underscores because a
            // slash cannot appear in a Windows file name; a date format without slashes passes
            // through unchanged.
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog
            {
                DefaultExt = "*.csv",
                AddExtension = true,
                Filter = "csv files|*.csv",
                OverwritePrompt = true,
                CheckPathExists = true,
                Title = "{0}".ResourceStr("Res_ExportAllExecutionStatistics"),
                FileName = string.Format("{0}_" + "{0}".ResourceStr("Res_PerformStatistics") + "_{1}", "{0}".ResourceStr("Res_TradeService"), DateTime.Now.Date.ToShortDateString().Replace('/', '_'))
            };
            // Nothing is written unless the user confirms the save dialog.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (dlg.FileName != null)
                {
                    // CSVWriter gets a comma as the separator and a double quote as the quote
                    // character. The using block disposes the writer before the open prompt below,
                    // so the file is complete when it is opened.
                    using (var csvFile = new CSVWriter(dlg.FileName, ',', '\"'))
                    {
                        // The header has twenty columns in the same order as the data rows below.
                        // Every title except the fixed cfw_esop_id comes from a resource key.
                        csvFile.WriteLine(new string[]
                        {
                            string.Format("{0}", "{0}".ResourceStr("Res_Account")), string.Format("{0}", "{0}".ResourceStr("Res_Code")),string.Format("{0}", "{0}".ResourceStr("Res_Name")),string.Format("{0}", "{0}".ResourceStr("Res_Trade")), string.Format("{0}", "{0}".ResourceStr("Res_Algo")),
                            string.Format("{0}", "{0}".ResourceStr("Res_TargetVolumeAmount")),string.Format("{0}", "{0}".ResourceStr("Res_Volume")),
                            string.Format("{0}", "{0}".ResourceStr("Res_CompletionRatio")), string.Format("{0}", "{0}".ResourceStr("Res_ExecutionAmount")), string.Format("{0}", "{0}".ResourceStr("Res_AvgPrice")),
                            string.Format("{0}", "{0}".ResourceStr("Res_CancellationRate")), string.Format("{0}", "{0}".ResourceStr("Res_OrderQuantity_WeiTuoLiang")), string.Format("{0}", "{0}".ResourceStr("Res_NoOfOrderCancellation")), string.Format("{0}", "{0}".ResourceStr("Res_NoOfOrderRejection")),string.Format("{0}", "{0}".ResourceStr("Res_NoOfOrders")),string.Format("{0}", "{0}".ResourceStr("Res_CancellationTimes")), string.Format("{0}", "{0}".ResourceStr("Res_RejectionTimes")),
                            "cfw_esop_id"
                            , string.Format("{0}", "{0}".ResourceStr("Res_RecentNews")), string.Format("{0}", "{0}".ResourceStr("Res_PerformanceInformation")),
                        }, false);

                        // The instances are copied to a list under the view's lock, and the file
                        // is written from that snapshot. Enumerating the view yields only items
                        // that pass its filter, so hidden instances are not exported.
                        List<AlgoInstanceViewModel> instanceList = null;
                        lock (InstanceView.SyncObject)
                        {
                            instanceList = InstanceView.Cast<AlgoInstanceViewModel>().ToList();
                        }

                        var wrapStatusToStringConverter = new StrategyStatusToTextConverter();
                        var symbolConverter = new SymbolFullToSymbolNameConverter();
                        foreach (AlgoInstanceViewModel instance in instanceList)
                        {
                            // Instances without execution statistics are skipped entirely, so the
                            // file can have fewer rows than the view shows.
                            if (instance.ExecStatisData != null)
                            {
                                // The target column shows TargetAmt with two decimals when it is
                                // positive, and TargetQty otherwise. Ratio columns use the p2
                                // percent format, so a completion of 0.5 is written as 50.00%
                                // under an English culture. The last column joins the output
                                // parameters as name:value pairs separated by |, for example
                                // a:1|b:2, and is empty when there are none.
                                csvFile.WriteLine(new string[]
                                {
                                    instance.Account,
                                    instance.SymbolFull,
                                    symbolConverter.Convert(instance.SymbolFull, null, null, null) as string,
                                    "{0}".ResourceStr(WHelper.TradeSideToUIKey(instance.ExecStatisData.Tradeside, instance.AccountType)),
                                    instance.AlgoParam.SelectedAlgoItem.NameEn,
                                    (instance.TargetAmt>0? instance.TargetAmt.ToString("f2"):instance.TargetQty.ToString()),
                                    instance.ExecStatisData.FilledQty.ToString(),
                                    instance.ArcProgressViewModel.Percent.ToString("p2"),
                                    instance.ExecStatisData.FillAmount.ToString("f2"),
                                    instance.ExecStatisData.AvgFilledPrice.ToString(),
                                    instance.ExecStatisData.CancelPercent.ToString("p2"),
                                    instance.ExecStatisData.OrderQty.ToString(),
                                    instance.ExecStatisData.CancelQty.ToString(),
                                    instance.ExecStatisData.RejectQty.ToString(),
                                    instance.ExecStatisData.OrderCount.ToString(),
                                    instance.ExecStatisData.CancelCount.ToString(),
                                    instance.ExecStatisData.RejectCount.ToString(),
                                    instance.CfwEsopId,
                                    wrapStatusToStringConverter.Convert(instance.Status, null, null, null) as string,
                                    instance.AlgoOutputParam == null ? string.Empty :
                                    string.Join("|", instance.AlgoOutputParam.Select(x => x.ParamName + ":" + x.StringValue)),
                                }, false);

                            }
                        }
                    }

                    // After a successful write the user may open the file. It is started through
                    // the shell so the program associated with .csv handles it, and any failure to
                    // start it is swallowed.
                    var msgResult = WPFMessageBox.Show("{0}".ResourceStr("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), "{0}".ResourceStr("Res_Inquiry_XunWen"), MessageBoxButton.YesNo);
                    if (msgResult == MessageBoxResult.Yes)
                    {
                        try
                        {
                            Process process = new Process()
                            {
                                StartInfo = new ProcessStartInfo(dlg.FileName)
                                {
                                    UseShellExecute = true,
                                }
                            };
                            process.Start();
                            return;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
        #endregion 

        /// <summary>
        /// （紧先改颜色）回写订阅，如果需要登录则登录
        /// </summary>
        /// <param name="acctType"></param>
        /// <param name="acct"></param>
        /// <param name="needLogin">是否需要新登录，如果是用户主动点击查看子单需要新登录</param>
        private async void SubOrderUpdate(string acctType, string acct, bool needLogin = false)
        {
            // Subscribes an account to sub-order updates at most once. _SubedTrdAccount records
            // each account-type and account pair already handled, and a repeated call for a
            // recorded pair does nothing. With needLogin the account is logged in first and the
            // update event fires only on a zero return code; without it the event fires at once.
            ModelAccount modelAcct = new ModelAccount
            {
                Account = acct,
                AcctType = acctType
            };

            if (_SubedTrdAccount.Find(x => x.Account == modelAcct.Account && x.AcctType == modelAcct.AcctType) == null)
            {
                string password = "";
                if (needLogin)
                {
                    // The login sends an empty password string. The account is recorded before
                    // the login and dropped on a failed return code, so the next call tries again.
                    _SubedTrdAccount.Add(modelAcct);
                    var ret = await CATSAccountInfoAdapter.TradeAcctLogin(modelAcct.AcctType, modelAcct.Account, password, "");
                    if (ret.nRetCode == 0)
                    {
                        GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
                    }
                    else
                    {
                        _SubedTrdAccount.Remove(modelAcct);
                    }
                }
                else
                {
                    _SubedTrdAccount.Add(modelAcct);
                    GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
                }
            }
        }

        /// <summary>
        /// A double-click on an instance whose account type passes IsHsStockCloseAcct or
        /// IsHsHKCloseAcct requests sub-order updates with a login. This call is not awaited. For
        /// any parameter, the current instance then shows its statistics on the Res_Suborder tab,
        /// and the lower area switches to the sub-order tab.
        /// </summary>
        private ICommand _LeftDoubleClickCommand;
        /// <summary>
        /// 双击左键
        /// </summary>
        public ICommand LeftDoubleClickCommand => _LeftDoubleClickCommand ?? (_LeftDoubleClickCommand = new RelayCommand(async param =>
        {
            AlgoInstanceViewModel instanceVM = param as AlgoInstanceViewModel;

            if (instanceVM != null)
            {
                if (CATSBizManager_CSharp.CATSBizBase.IsHsStockCloseAcct(instanceVM.AccountType) ||
                    CATSBizManager_CSharp.CATSBizBase.IsHsHKCloseAcct(instanceVM.AccountType))
                {
                    //用户双击子单页面，需要登录,用户点击的时候需要新登录
                    SubOrderUpdate(instanceVM.AccountType, instanceVM.Account, true);
                }
            }

            //变成默认显示子单选项卡
            if (CurrentSelectedInstance != null)
            {
                CurrentSelectedInstance.IsShowingStat = true;
                if (CurrentSelectedInstance.InstanceExtraViewModel != null)
                {
                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = "Res_Suborder";
                }
            }
            this.TabSelectedIndex = (int)Tabindex.SubOrder;
        }));

        private AlgoInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// 当前选择的实例
        /// </summary>
        public AlgoInstanceViewModel CurrentSelectedInstance
        {
            get { return _CurrentSelectedInstance; }
            set
            {
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");

                    // A newly selected instance has IsShowingStat turned on, so its statistics
                    // show at once. Clearing the selection leaves the previously selected instance
                    // unchanged.
                    if (_CurrentSelectedInstance != null && !_CurrentSelectedInstance.IsShowingStat)
                    {
                        _CurrentSelectedInstance.IsShowingStat = true;
                    }
                }
            }
        }

        /// <summary>
        /// Null and non-algo instances return without calling the base. An algo instance becomes
        /// the current selection only if the filtered view contains it, but the base switch runs
        /// either way.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
                return;

            AlgoInstanceViewModel instance2 = instance as AlgoInstanceViewModel;
            if (instance2 == null)
                return;

            if (InstanceView.Cast<AlgoInstanceViewModel>().Contains(instance2))
            {
                CurrentSelectedInstance = instance2;
            }

            base.SwitchToInstance(instance);
        }

        /// <summary>
        /// 过滤实例，1）是否显示 2)左下角实例高亮让人看得清楚点
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            // Nothing is shown before operator login, and only close-account types can pass. Each
            // such instance evaluated also requests sub-order updates with a login, which
            // _SubedTrdAccount keeps from repeating for an account already recorded. A null status
            // or message filter means no restriction. Otherwise WrapStatus and MsgLevel must be in
            // the chosen lists; for example, with only Executing checked, a Ready instance is
            // hidden.
            if (!this.OperatorIsLogined) return false;

            if (CATSBizManager_CSharp.CATSBizBase.IsHsStockCloseAcct(instance.AccountType) ||
                CATSBizManager_CSharp.CATSBizBase.IsHsHKCloseAcct(instance.AccountType))
            {
                SubOrderUpdate(instance.AccountType, instance.Account, true);

                if (WrapStatusFilter != null)
                {
                    if (!WrapStatusFilter.Contains(((AlgoInstanceViewModel)instance).WrapStatus))
                    {
                        return false;
                    }
                }
                if (MessageLevelFilter != null)
                {
                    if (!MessageLevelFilter.Contains(((AlgoInstanceViewModel)instance).MsgLevel))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// DoFundAccountLogin resets this to false when a login attempt ends, whether it succeeded
        /// or failed.
        /// </summary>
        private bool _LoginInprogress = false;

        public bool LoginInprogress
        {
            get { return _LoginInprogress; }
            set
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value;
                    OnPropertyChanged("LoginInprogress");
                }
            }
        }

        #region ====== 账户管理 ======

        /// <summary>
        /// Filled by QueryFundAccountInfo from the counter's account query and reset to null by
        /// ResetDisplayParam. It is created on the first successful query and then updated in
        /// place.
        /// </summary>
        private AccountInfoViewModel _AccountInfo = null;
        /// <summary>
        /// 资产账户
        /// </summary>
        public AccountInfoViewModel AccountInfo
        {
            get { return _AccountInfo; }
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
        /// <summary>
        /// 当前选择的资产账户
        /// </summary>
        public AccountInfoViewModel SelectedFundAccount
        {
            get { return _SelectedFundAccount; }
            set
            {
                // The order's correlation id is built as type_account_TradeSvc. For example,
                // account type A and account 123 give A_123_TradeSvc, and a null selection gives
                // __TradeSvc. Order validity is recomputed on every change.
                if (_SelectedFundAccount != value)
                {
                    _SelectedFundAccount = value;
                    OnPropertyChanged("SelectedFundAccount");

                    ((TradeSvcSmartOrderViewModel)StockTradeVM.Order).CorrId = $"{_SelectedFundAccount?.AccountType}_{_SelectedFundAccount?.FundAccount}_{TradeSvcSuffix}";

                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        private SyncNeedListCollecitonView _FundAccountListView = null;
        /// <summary>
        /// 资金账户选择列表
        /// </summary>
        public SyncNeedListCollecitonView FundAccountListView
        {
            get { return _FundAccountListView; }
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
        /// Separate from SelectedFundAccount. This one supplies the order's AccountName and the
        /// SourceID used when starting an algorithm, and CheckOrderParamIsValid requires it to be
        /// non-null.
        /// </summary>
        private AccountInfoViewModel _CurrentSelectedAccount = null;
        /// <summary>
        /// 资金账户选择列表
        /// </summary>
        public AccountInfoViewModel CurrentSelectedAccount
        {
            get { return _CurrentSelectedAccount; }
            set
            {
                if (_CurrentSelectedAccount != value)
                {
                    _CurrentSelectedAccount = value;
                    OnPropertyChanged("CurrentSelectedAccount");

                    ((TradeSvcSmartOrderViewModel)StockTradeVM.Order).AccountName = CurrentSelectedAccount?.AccountName;
                }
            }
        }

        /// <summary>
        /// Gates instance filtering, order validity and most commands. It is set true by a
        /// successful operator login and again by a successful fund account login.
        /// </summary>
        private bool _OperatorIsLogined = false; // 默认是false
        /// <summary>
        /// 柜员账号是否已经登录
        /// </summary>
        public bool OperatorIsLogined
        {
            get { return _OperatorIsLogined; }
            set
            {
                if (_OperatorIsLogined != value)
                {
                    _OperatorIsLogined = value;
                    OnPropertyChanged("OperatorIsLogined");
                    OnPropertyChanged("OperatorIsLogined");
                }
            }
        }

        /// <summary>
        /// 柜员登录处理
        /// </summary>
        private async void OperatorLogin()
        {
            await Task.Delay(1); // 这延时是为了避免有的label没有转换完成
            // Shows the operator login dialog modally. When LoginResultChanged reports result 0,
            // the handler subscribes to counter order updates and records the operator number. It
            // also enables the account picker and configures and refreshes the instance view so
            // the filter now admits instances. Finally it closes the dialog and focuses the fund
            // account field. Any other result leaves the dialog open.
            OperatorLoginViewModelEx vm = new OperatorLoginViewModelEx();
            vm.LoginResultChanged += (o, e) =>
            {
                if (vm.LoginResult == 0) // 登录成功
                {
                    CATSOrderUpdateExAdapter.DoSubOrderUpdate(); // 回写内容在这里处理
                    OperatorNo = vm.OperatorNo;
                    OperatorIsLogined = true;
                    SelectFundAccountIsEnable = true;

                    base.ConfigInstanceView();

                    lock (InstanceView.SyncObject)
                    {
                        InstanceView.Refresh();
                    }

                    vm.CloseCommand.Execute(null);

                    var fundaccountElement = _root.FindElement<FrameworkElement>("_fundaccount");
                    if (fundaccountElement != null)
                    {
                        fundaccountElement.Focus();
                    }


                    // The symbol-change and submit-success handlers are attached only after login.
                    // Before then, a symbol change neither picks a stock account nor subscribes
                    // market data.
                    StockTradeVM.Order.SymbolChanged += Order_SymbolChanged;
                    ((TradeSvcSmartOrderViewModel)StockTradeVM.Order).SubmitSuccessEvent += TradeSvcViewModel_SubmitSuccessEvent;
                }
            };

            var window = new DefaultWindow
            {
                Title = "{0}".ResourceStr("Res_OperatorLogin"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Content = vm,
                Width = 250,
                Height = 258,
            };
            // On load, focus goes to the _branch field when no operator number is prefilled, and
            // to _password otherwise.
            window.Loaded += (sender, arg) =>
            {
                if (string.IsNullOrEmpty(vm.OperatorNo))
                {
                    var branchElement = window.FindElement<FrameworkElement>("_branch");
                    if (branchElement != null)
                    {
                        branchElement.Focus();
                    }
                }
                else
                {
                    var passwordElement = window.FindElement<FrameworkElement>("_password");
                    if (passwordElement != null)
                    {
                        passwordElement.Focus();
                    }
                }
            };

            // When the view model asks to close, the window closes and focus returns to this
            // screen's fund account field.
            vm.RequestClose += (a, b) =>
            {
                window.Close();

                var fundaccountElement = _root.FindElement<FrameworkElement>("_fundaccount");
                if (fundaccountElement != null)
                {
                    fundaccountElement.Focus();
                }
            };
            // ShowDialog blocks until the dialog closes. Because this method is async void, its
            // callers already got control back at the first await, before the dialog appeared.
            window.ShowDialog();
        }

        /// <summary>
        /// After a successful submit this waits two seconds, then refreshes funds and positions.
        /// Each query skips itself if one of its kind is already running.
        /// </summary>
        private async void TradeSvcViewModel_SubmitSuccessEvent(object sender, EventArgs e)
        {
            await Task.Delay(2000);

            //刷新资金和持仓
            QueryStockFund();
            QueryPosition();
        }

        /// <summary>
        /// 要Close的Account，即选择的Account
        /// </summary>
        private ModelAccount ClosePositionAccount { get; set; }

        /// <summary>
        /// True from the start of a login attempt until that attempt fails or a different account
        /// is picked. A successful login leaves it true.
        /// </summary>
        private bool _FundAccountIsLogined = false; // 默认是false
        /// <summary>
        /// 资金账号是否已经登录
        /// </summary>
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

        private string _operatorNo;
        /// <summary>
        /// 操作员
        /// </summary>
        public string OperatorNo
        {
            get { return _operatorNo; }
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
        /// 执行资金账户登录
        /// </summary>
        private async void DoFundAccountLogin()
        {
            // Logs in the selected fund account. The account is first copied into
            // ClosePositionAccount, and the queries below read it from there. On success, account
            // info and funds are queried at once, positions one second later, and sub-order
            // updates are then requested without a new login. On failure both logged-in flags are
            // cleared and the counter's error text is shown on the UI dispatcher.
            if (SelectedFundAccount == null)
            {
                return;
            }
            FundAccountIsLogined = true; // 为了让UI显示刷新，显示“正在登录...”

            ClosePositionAccount.AcctType = SelectedFundAccount.AccountType;
            ClosePositionAccount.Account = SelectedFundAccount.FundAccount;

            string pwd = "";

            var ret = await CATSAccountInfoAdapter.TradeAcctLogin(ClosePositionAccount.AcctType, ClosePositionAccount.Account, pwd, "");
            if (ret.nRetCode == 0) // 登录成功
            {
                ClosePositionAccount.IsLogined = true;

                OperatorIsLogined = true;

                //登录成功则查询资产
                QueryFundAccountInfo();

                //登录成功则查询该资金账户
                QueryStockFund();

                await Task.Delay(1000);

                QueryPosition();

                //回写订阅（里面会自动判断是否已登录）

                SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account, false);
            }
            else
            {
                FundAccountIsLogined = false;// 更新ui显示
                ClosePositionAccount.IsLogined = false;
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WPFMessageBox.Show("{0}".ResourceStr("Res_FundAccountLoginFailed") + "：" + ret.sErrorMsg, "{0}".ResourceStr("Res_Remind"));
                }));
            }
            // 解除资金账户选择框
            LoginInprogress = false;
        }


        /// <summary>
        /// 检测柜员账号是否已经登录，未登录就弹出登录窗口
        /// </summary>
        private void CheckOperatorIsLogined()
        {
            // Warns and reopens the operator login dialog when the operator is not logged in; it
            // does nothing otherwise.
            if (!this.OperatorIsLogined)
            {
                WPFMessageBox.Show("{0}".ResourceStr("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst"), "{0}".ResourceStr("Res_Remind"));
                OperatorLogin();
            }
        }

        /// <summary>
        /// 资金账户登录
        /// </summary>
        private void FundAccountLogin()
        {
            // Without an operator login, no fund login is attempted and the operator is prompted
            // to log in instead.
            if (this.OperatorIsLogined)
            {
                SelectFundAccountIsEnable = false;
                DoFundAccountLogin();
                SelectFundAccountIsEnable = true;
            }
            else
            {
                CheckOperatorIsLogined();
            }
        }

        /// <summary>
        /// 资金账户登出
        /// </summary>
        private void FundAccountUnLogin()
        {
            // Logging out here only clears FundAccountIsLogined in this view model.
            FundAccountIsLogined = false;
        }
        #endregion ====== 账户管理 ======



        #region ====== 资产持仓查询 ======

        /// <summary>
        /// QueryStockFundSyncObject guards the fund rows. QueryStockPositionsSyncObject guards both
        /// PositionList and QueryStockPositions, which are always changed together.
        /// </summary>
        private object QueryStockFundSyncObject { get; set; }
        private object QueryStockPositionsSyncObject { get; set; }
        //柜台的
        private ObservableCollection<StockFundViewModel> QueryStockFundResuts { get; set; }

        //前台持仓页面的	
        private ObservableCollection<AccountStockPositionViewModel> QueryStockPositions { get; set; }


        #region ====== 切换资金账户时候的界面更新 ======

        /// <summary>
        /// Guards StockAccountList, which QueryFundAccountInfo clears and fills and
        /// ResetAssetPosition clears.
        /// </summary>
        private object QueryStockAccountSyncObject { get; set; }

        private SyncNeedListCollecitonView _PositionView = null;
        /// <summary>
        /// 持仓数据集合视图
        /// </summary>
        public SyncNeedListCollecitonView PositionView
        {
            get { return _PositionView; }
            set
            {
                if (_PositionView != value)
                {
                    _PositionView = value;
                    OnPropertyChanged("PositionView");
                }
            }
        }

        private SyncNeedListCollecitonView _StockFundQueyView = null;
        /// <summary>
        /// 查询资产数据集合视图
        /// </summary>
        public SyncNeedListCollecitonView StockFundQueyView
        {
            get { return _StockFundQueyView; }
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
        /// 查询账户资产信息
        /// 该功能由资金账户登录时自动触发
        /// </summary>
        private async void QueryFundAccountInfo()
        {
            // Fetches account details and stock accounts for ClosePositionAccount. The stock
            // account list is cleared before the result is checked, so a failed query leaves it
            // empty and shows the error. On success AccountInfo is filled in place, and one entry
            // is added per returned stock account. SelectedSymbolChanged later picks from this
            // list by exchange and main flag.
            if (StockAccountList == null)
                return;

            var ret = await CATSAwaitAdapter.QueryAccountInfo(ClosePositionAccount.AcctType, ClosePositionAccount.Account);

            // 处理结果
            lock (QueryStockAccountSyncObject)
            {
                StockAccountList.Clear();
            }
            if (ret.nRetCode == 0)
            {
                if (AccountInfo == null)
                    AccountInfo = new AccountInfoViewModel();

                AccountInfo.BranchNo = ret.retVal.branchNo;
                AccountInfo.BranchName = ret.retVal.branchName;
                AccountInfo.ClientName = ret.retVal.clientName;
                AccountInfo.ClientStatus = ret.retVal.clientStatus;
                AccountInfo.FullName = ret.retVal.fullName;
                AccountInfo.FundAccount = ret.retVal.fundAccount;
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
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.Colon, null) + ret.sErrorMsg, "{0}".ResourceStr("Res_Remind"));
                }));
            }
        }

        /// <summary>
        /// 资金账户登录时查询
        /// 持仓数据在界面显示修改后，被UpdateManager.UpdatePositionList()用到
        /// </summary>
        private async void QueryStockFund()
        {
            // 如果没有登录资金账户，直接返回不查询
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
                return;

            // IsQueryingStockFund stops fund queries from overlapping. A refresh or post-submit
            // call that arrives while one is in flight returns at once. The flag is cleared only
            // on the UI dispatcher, after the results have been applied.
            if (IsQueryingStockFund)
                return;
            IsQueryingStockFund = true;

            var listRet = await CATSCreditClosePositionAdapter.StockQueryFund(ClosePositionAccount.AcctType, ClosePositionAccount.Account, ""); // 调用CATS接口
            // Results are applied on the UI dispatcher under the fund lock. The old rows are
            // always cleared first, so a failed or empty query shows an empty table. Each row
            // records ClosePositionAccount.Account as read when the results are applied.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryStockFundSyncObject)
                {
                    QueryStockFundResuts.Clear(); // 先清空上一次的查询结果
                    if (listRet.nRetCode == 0 && listRet.retVal.Count > 0)
                    {
                        foreach (var item in listRet.retVal)
                        {
                            StockFundViewModel vm = new StockFundViewModel();
                            vm.Account = ClosePositionAccount.Account;
                            vm.MoneyType = item.moneyType;
                            vm.CurrentBalance = item.currentBalance;
                            vm.BeginBalance = item.beginBalance;
                            vm.EnableBalance = item.enableBalance;
                            vm.ForegiftBalance = item.foregiftBalance;
                            vm.MortgageBalance = item.mortgageBalance;
                            vm.FrozenBalance = item.frozenBalance;
                            vm.UnforzenBalance = item.unforzenBalance;
                            vm.FetchBalance = item.fetchBalance;
                            vm.FetchCash = item.fetchCash;
                            vm.MarketValue = item.marketValue;
                            vm.AssetBalance = item.assetBalance;
                            vm.FundBalance = item.fundBalance;

                            QueryStockFundResuts.Add(vm);
                        }
                    }
                }

                IsQueryingStockFund = false;
                SelectFundAccountIsEnable = IsFundAccountEnable();        // 解除资金账户选择框
                // Makes WPF re-evaluate CanExecute, so the refresh command, which is disabled
                // while a query runs, becomes available again.
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// 仓位查询回来后
        /// 持仓数据在界面显示修改后，被UpdateManager.UpdatePositionList()用到
        /// </summary>
        private async void QueryPosition()
        {
            // 如果没有登录资金账户，直接返回不查询
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
                return;

            // Uses the same single-flight guard as the fund query, through IsQueryingPosition.
            if (IsQueryingPosition)
                return;
            IsQueryingPosition = true;

            var listRet = await CATSCreditClosePositionAdapter.QueryPosition(ClosePositionAccount.AcctType, ClosePositionAccount.Account, "");

            // Both position lists are cleared under the position lock before the result is
            // checked. Each returned item then adds a PositionViewModel for the order side and an
            // AccountStockPositionViewModel for the position table.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryStockPositionsSyncObject)
                {
                    PositionList.Clear();// 先清空上一次的查询结果

                    QueryStockPositions.Clear();// 先清空上一次的查询结果
                }

                if (listRet.nRetCode == 0 && listRet.retVal.Count > 0)
                {
                    foreach (var item in listRet.retVal)
                    {
                        PositionViewModel vm = new PositionViewModel();
                        AccountStockPositionViewModel PositionVM = new AccountStockPositionViewModel();

                        vm.FullSymbol = item.symbol;
                        vm.EnabledQty = item.enabledQty.ToString();
                        vm.Exchange = item.symbol.GetCommodityExchange();

                        double prevClosePriceDouble = item.symbol.GetPrevClosePrice();

                        PositionVM.SymbolFull = item.symbol;
                        PositionVM.SymbolName = item.symbol.GetCommodityName();
                        PositionVM.BeginQty = item.beginQty;
                        PositionVM.CurrentQty = item.currentQty;
                        PositionVM.EnabledQty = item.enabledQty;
                        PositionVM.FrozenQty = item.frozenQty;
                        PositionVM.RealBuyQty = item.realBuyQty;
                        PositionVM.RealSellQty = item.realSellQty;
                        // The symbol's price precision sets the decimal count. For example,
                        // precision 2 gives format f2 for prices and n2 for market value and Pnl.
                        var precision = item.symbol.GetPricePrecision();
                        var format = "f" + precision.ToString();

                        PositionVM.PrevClosePrice = new UIPrice(prevClosePriceDouble, prevClosePriceDouble, format);
                        // A zero cost price or last price is shown as NaN rather than as 0.
                        PositionVM.CostPrice = item.costPrice == 0 ? new UIPrice(double.NaN) : new UIPrice(item.costPrice, item.costPrice, format);
                        PositionVM.LastPrice = item.lastPrice == 0 ? new UIPrice(double.NaN) : new UIPrice(item.lastPrice, prevClosePriceDouble, format);
                        // ZD holds last price minus previous close, and RnF holds that difference
                        // over the close, rounded to four places. For example, last 10.5 and close
                        // 10 give ZD 0.5 and RnF 0.05, which p2 shows as 5.00%. Either price being
                        // zero makes both NaN, so a zero close is never divided by.
                        PositionVM.ZD = item.lastPrice == 0 || prevClosePriceDouble == 0 ? new UIPrice(double.NaN) : new UIPrice(item.lastPrice - prevClosePriceDouble, 0, format);
                        var RnF = item.lastPrice == 0 || prevClosePriceDouble == 0 ? double.NaN : Math.Round((item.lastPrice - prevClosePriceDouble) / prevClosePriceDouble, 4);
                        PositionVM.RnF = new UIPrice(RnF, 0, "p2");
                        PositionVM.MarketValue = new UIPrice(item.marketValue, item.marketValue, "n" + precision.ToString());
                        PositionVM.Pnl = new UIPrice(item.incomeBalance, 0, "n" + precision.ToString());
                        // The profit rate is (last − cost) / cost, without rounding. For example,
                        // last 11 and cost 10 give 0.1, shown as 10.00%. It is NaN when either
                        // price is zero.
                        var profitRate = item.lastPrice == 0 || item.costPrice == 0 ? double.NaN : (item.lastPrice - item.costPrice) / item.costPrice;
                        PositionVM.ProfitRate = new UIPrice(profitRate, 0, "p2");

                        // Each pair is added under the position lock, so the two lists grow
                        // together and stay the same length.
                        lock (QueryStockPositionsSyncObject)
                        {
                            PositionList.Add(vm);

                            QueryStockPositions.Add(PositionVM);
                        }

                    }
                }
                IsQueryingPosition = false;
                SelectFundAccountIsEnable = IsFundAccountEnable();        // 解除资金账户选择框
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// Each query sets its flag when it starts and clears it on the UI dispatcher when it
        /// finishes. The refresh command and the picker's enable state read these flags.
        /// </summary>
        private bool IsQueryingStockFund { get; set; } = false;
        private bool IsQueryingPosition { get; set; } = false;

        /// <summary>
        /// Last manual refresh time for each tab. DateTime.MinValue means that tab has never been
        /// refreshed.
        /// </summary>
        private DateTime _LatestRefreshAssetTime;
        private DateTime _LatestRefreshPositionTime;

        private ICommand _RefreshCurrentPageCommand;
        /// <summary>
        /// 刷新今日当前页面
        /// </summary>
        public ICommand RefreshCurrentPageCommand => _RefreshCurrentPageCommand ?? (_RefreshCurrentPageCommand = new RelayCommand(param =>
        {
            // Refreshes only the query behind the visible tab, at most once every two seconds per
            // tab. For example, a click 1.5 s after the last asset refresh is ignored, while one
            // at 2.0 s runs. Other tabs do nothing, and the command is disabled while either query
            // is running.
            if (TabSelectedIndex == (int)Tabindex.Asset)
            {
                // 2s 内不能刷新
                if (_LatestRefreshAssetTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshAssetTime).TotalSeconds >= 2)
                {
                    QueryStockFund();
                    _LatestRefreshAssetTime = DateTime.Now;
                }
            }
            else if (TabSelectedIndex == (int)Tabindex.Position)
            {
                // 2s 内不能刷新
                if (_LatestRefreshPositionTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshPositionTime).TotalSeconds >= 2)
                {
                    QueryPosition();
                    _LatestRefreshPositionTime = DateTime.Now;
                }
                // Requeries CanExecute after QueryPosition has set its running flag, so the button
                // greys out while the position query is in flight.
                _PositionView.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));
            }
        }, param =>
        {
            return !IsQueryingStockFund && !IsQueryingPosition;
        }));

        #endregion ====== 切换资金账户时候的界面更新 ======
        #endregion ====== 资产持仓查询 ======

        #region ====== 下部区域，即“资产、持仓、手工下单、子单 四个页面” ======
        /// <summary>
        /// Starts on the asset tab. LeftDoubleClickCommand moves it to the sub-order tab, and
        /// RefreshCurrentPageCommand reads it.
        /// </summary>
        private int _TabSelectedIndex = (int)Tabindex.Asset;
        public int TabSelectedIndex
        {
            get { return _TabSelectedIndex; }
            set { this.UpdateProperty<int>(ref this._TabSelectedIndex, value, "TabSelectedIndex"); }
        }

        private int _TradeTabSelectedIndex = 0;
        public int TradeTabSelectedIndex
        {
            get { return _TradeTabSelectedIndex; }
            set { this.UpdateProperty<int>(ref this._TradeTabSelectedIndex, value, "TradeTabSelectedIndex"); }
        }

        private ICommand _ImportCSVCommand;
        /// <summary>
        /// 导入CSV功能
        /// </summary>
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    // The command parameter is cast straight to TradeSvcImportTargetType, so it
                    // must be that type. Import requires operator login; otherwise the login
                    // prompt appears.
                    _ImportCSVCommand = new RelayCommand(o =>
                    {
                        TradeSvcImportTargetType type = (TradeSvcImportTargetType)o;
                        if (this.OperatorIsLogined)
                        {
                            // 导入数据
                            this.DoImportCSVFile(type);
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
        /// 处理CSV文件的导入
        /// </summary>
        private void DoImportCSVFile(TradeSvcImportTargetType type)
        {
            // fileName starts empty, so the open dialog is shown; cancelling keeps it empty and no
            // import window opens. The chosen file goes to a modal import window that is wider for
            // non-Chinese text. When that window closes, the view model's final FileName is stored
            // under _FileFileConfigKey.
            string fileName = string.Empty;

            if (string.IsNullOrEmpty(fileName))
            {
                System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
                open.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                open.FilterIndex = 1;
                open.Multiselect = false;
                if (System.Windows.Forms.DialogResult.OK == open.ShowDialog())
                {
                    fileName = open.FileName;
                }
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                TradeSvcCSVImportViewModel vm = new TradeSvcCSVImportViewModel(type);
                vm.FileName = fileName;
                var window = new DefaultWindow
                {
                    Title = "批量导入交易服务算法单",
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = System.LocalizationHelper.Singleton.IsZh ? 660 : 780,
                    Height = 600,
                    Content = vm,
                    ResizeMode = ResizeMode.NoResize,
                };
                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.Closed += (o, e) =>
                {
                    WHelper.ModifyConfiguration(_FileFileConfigKey, vm.FileName, "");
                };
                window.ShowDialog();
            }
        }
        #endregion 

        
        #region ====== 过滤条件 ======
        #region 算法单状态

        //用英文，否则在选择之后会无法筛选
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }//已就绪
        /// <summary>
        /// The filter items carry these resource keys as their FilterProperty. The update command
        /// matches on the key rather than on the displayed text and maps each key back to a
        /// WrapedStatus value.
        /// </summary>
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }//执行中
        private static string _WrapStatusStopAndFinishText { get { return "Res_StopTargetVolumeComplete"; } }//已停单 目标数量已完成
        private static string _WrapStatusStopAndRemainText { get { return "Res_StopTargetRemaining"; } }//已停单 目标数量未完成

        /// <summary>
        /// Created lazily with all four status items unchecked, so no status filter applies until
        /// the user checks one.
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems = null;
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

        private bool _HasSetWrapStatusFilter = false;
        /// <summary>
        /// 是否已设置算法单状态过滤
        /// </summary>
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
        /// 算法单状态过滤
        /// </summary>
        List<int> WrapStatusFilter { get; set; }


        private ICommand _WrapStatusFilterSourceUpdatedCommand = null;
        /// <summary>
        /// 算法单状态过滤的checkbox及text改变时
        /// </summary>
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Rebuilds the status filter from the checked items. For example, checking
                    // Ready and Executing yields those two statuses as ints, while checking none
                    // sets the filter to null so every status passes. HasSetWrapStatusFilter
                    // mirrors whether a filter is active, and the view is refreshed 50 ms later on
                    // the UI dispatcher.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        List<int> listTemp = new List<int>();

                        foreach (var v in WrapStatusFilterItems)
                        {
                            if ((string)v.FilterProperty == _WrapStatusReadyText) // 不建议直接用Content判断，因为内容会变化
                            {
                                if (v.IsChecked)
                                    listTemp.Add((int)AlgoInstanceViewModel.WrapedStatus.Ready);
                            }
                            else if ((string)v.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (v.IsChecked)
                                    listTemp.Add((int)AlgoInstanceViewModel.WrapedStatus.Executing);
                            }
                            else if ((string)v.FilterProperty == _WrapStatusStopAndFinishText)
                            {
                                if (v.IsChecked)
                                    listTemp.Add((int)AlgoInstanceViewModel.WrapedStatus.StopAndFinish);
                            }
                            else if ((string)v.FilterProperty == _WrapStatusStopAndRemainText)
                            {
                                if (v.IsChecked)
                                    listTemp.Add((int)AlgoInstanceViewModel.WrapedStatus.StopAndRemain);
                            }
                        }

                        if (listTemp.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = listTemp;
                        }
                        HasSetWrapStatusFilter = WrapStatusFilter == null ? false : true;
                        //自动刷新过滤
                        Task.Delay(50).ContinueWith((x) => {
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

        #endregion 算法单状态过滤

        #region 信息级别
        //用英文，否则在选择之后会无法筛选
        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }//一般消息
        /// <summary>
        /// Two message levels, Normal and Warn, which are matched by resource key in the same way
        /// as the status items.
        /// </summary>
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }//警告消息
        private IList<AlgoFilterItem> _MessageFilterItems = null;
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

        private bool _HasSetMessageFilter = false;
        /// <summary>
        /// 是否已设置信息级别过滤
        /// </summary>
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
        /// 消息级别过滤
        /// </summary>
        List<MessageLevel> MessageLevelFilter { get; set; }


        private ICommand _MessageLevelFilterSourceUpdatedCommand = null;
        /// <summary>
        /// 信息级别过滤的checkbox及text改变时
        /// </summary>
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Uses the same scheme as the status filter. Checked items become a list of
                    // MessageLevel values, none checked means null and no filtering, and the view
                    // refresh is delayed 50 ms onto the dispatcher.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(o =>
                    {
                        List<MessageLevel> listTemp = new List<MessageLevel>();

                        foreach (var v in MessageFilterItems)
                        {
                            if ((string)v.FilterProperty == _MessageNormalText) // 不建议直接用Content判断，因为内容会变化
                            {
                                if (v.IsChecked)
                                    listTemp.Add(MessageLevel.Normal);
                            }
                            else if ((string)v.FilterProperty == _MessageWarnText)
                            {
                                if (v.IsChecked)
                                    listTemp.Add(MessageLevel.Warn);
                            }
                        }

                        if (listTemp.Count == 0)
                        {
                            MessageLevelFilter = null;
                        }
                        else
                        {
                            MessageLevelFilter = listTemp;
                        }

                        HasSetMessageFilter = MessageLevelFilter == null ? false : true;
                        //自动刷新过滤
                        Task.Delay(50).ContinueWith((x) => {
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

        #region ====== 订单内容 ======

        /// <summary>
        /// Filled by QueryPosition under QueryStockPositionsSyncObject, with symbol, exchange and
        /// enabled quantity held as text.
        /// </summary>
        private ObservableCollection<PositionViewModel> _PositionList;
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


        #region ==== 对应证券账户 ====
        /// <summary>
        /// Picks the stock account for the order's symbol: first the account on the symbol's
        /// exchange whose MainFlag is "1", then the first account on that exchange, then none,
        /// which keeps the order invalid. For example, with two accounts on one exchange flagged
        /// "0" and "1", the second is chosen.
        /// </summary>
        private void SelectedSymbolChanged()
        {
            if (StockAccountList == null)
                return;

            SelectedStockAccount = StockAccountList?.Where(x => x.Exchange == StockTradeVM.Order.Symbol.GetCommodityExchange() && x.MainFlag == "1")?.FirstOrDefault();

            if (SelectedStockAccount == null)
            {
                SelectedStockAccount = StockAccountList?.Where(x => x.Exchange == StockTradeVM.Order.Symbol.GetCommodityExchange()).FirstOrDefault();
            }
        }

        private StockAccountViewModel _SelectedStockAccount;
        /// <summary>
        /// 当前选择的股票账户
        /// </summary>
        public StockAccountViewModel SelectedStockAccount
        {
            get { return _SelectedStockAccount; }
            set
            {
                // Copies the stock account number into the order, or null when cleared, and
                // recomputes validity, since a stock account is required to submit.
                if (_SelectedStockAccount != value)
                {
                    _SelectedStockAccount = value;
                    OnPropertyChanged("SelectedStockAccount");

                    ((TradeSvcSmartOrderViewModel)StockTradeVM.Order).StockAcct = _SelectedStockAccount?.StockAccount;
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }


        /// <summary>
        /// Filled by QueryFundAccountInfo and searched by SelectedSymbolChanged whenever the order
        /// symbol changes.
        /// </summary>
        private ObservableCollection<StockAccountViewModel> _StockAccountList;
        /// <summary>
        /// 查询账户资产账户列表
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

        #endregion

        /// <summary>
        /// The setter moves the PropertyChanged and SelectionChanged handlers from the old instance
        /// to the new one. Only the current AlgoParam therefore drives start-time clamping and
        /// validity.
        /// </summary>
        private AlgoParamViewModel _AlgoParam = null;
        public AlgoParamViewModel AlgoParam
        {
            get { return _AlgoParam; }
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
        /// When the input parameters change, any startTime or beginTime value in the past is moved
        /// up to now. Time-typed parameters get DateTime.Now, and integer ones get the current time
        /// as an HHmmss number: at 09:30:15 that is 93015, so a stored 90000 is raised to it.
        /// Conversion errors are logged, not shown. For HK symbols the end time is then reset as
        /// well.
        /// </summary>
        private void _AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InputParam")
            {
                if (e.PropertyName == "InputParam")
                {
                    AlgoParamViewModel pvm = sender as AlgoParamViewModel;
                    if (pvm != null)
                    {
                        if (pvm.InputParam != null)
                        {
                            foreach (var item in pvm.InputParam)
                            {
                                if (item.ParamName == "startTime" || item.ParamName == "beginTime")
                                {
                                    try
                                    {
                                        if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)
                                        {
                                            if ((DateTime)item.Value <= DateTime.Now)
                                            {
                                                item.Value = DateTime.Now;
                                            }
                                        }
                                        else if (item is IntegerAlgoParam)
                                        {
                                            var dayTime = long.Parse(DateTime.Now.ToString("HHmmss"));
                                            if (((long)item.Value) < dayTime)
                                            {
                                                item.Value = dayTime;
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
                }

                if (IsHKSymbol(StockTradeVM.Order.Symbol))
                {
                    InitEndTime();
                }
            }
        }

        /// <summary>
        /// A symbol counts as HK when either WHelper.IsGGSymbol or WHelper.IsGGTSymbol returns
        /// true.
        /// </summary>
        private bool IsHKSymbol(string symbol)
        {
            return WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
        }

        /// <summary>
        /// 每次查询可用算法时停止时间判断是否是港股进行初始化
        /// </summary>
        private void InitEndTime()
        {
            // Sets only the first endTime parameter found, then returns. Time-typed parameters get
            // the time parsed from 160000 (16:00:00) for HK symbols or 145500 (14:55:00)
            // otherwise. Integer parameters get that HHmmss string itself. Since the property
            // handler calls this only for HK symbols, from there it always writes 160000.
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
                                item.Value = WHelper.ToDateTime(IsHKSymbol(StockTradeVM.Order.Symbol) ? "160000" : "145500");
                            }
                            else if (item is IntegerAlgoParam)
                            {
                                item.Value = IsHKSymbol(StockTradeVM.Order.Symbol) ? "160000" : "145500";
                            }
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Choosing another algorithm recomputes order validity, because an empty AlgoId keeps the
        /// order invalid.
        /// </summary>
        private void _AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            OrderParamIsValid = CheckOrderParamIsValid();
        }

        /// <summary>
        /// 清空选择的参数
        /// </summary>
        private void ResetSelectedParam()
        {
            // Runs synchronously on the UI dispatcher, so the bound selections clear together and
            // IsSubmitting re-enables the form. Unlike ResetDisplayParam, it leaves the fund
            // account and the queried data in place.
            Application.Current.Dispatcher.Invoke(() =>
            {
                SelectedStockAccount = null;
                TargetQty = 0;
                AlgoView.MoveCurrentToPosition(-1);
                AlgoParam.SelectedAlgoItem = null;
                IsSubmitting = false;
            });
        }

        /// <summary>
        /// 切换资金账户时重置数据
        /// </summary>
        private void ResetDisplayParam()
        {
            // Reached from InitTradeSvc, and therefore from the constructor, so AlgoView and
            // AlgoParam must already exist when it runs.
            ResetAssetPosition();
            AlgoView.MoveCurrentToPosition(-1);
            AlgoParam.SelectedAlgoItem = null;
            SelectedFundAccount = null;

            AccountInfo = null;
            TargetQty = 0;
        }

        /// <summary>
        /// 重置资产和持仓查询
        /// </summary>
        private void ResetAssetPosition()
        {
            // 以下是资产和持仓查询
            lock (QueryStockFundSyncObject)
            {
                // Each collection is cleared under its own lock, the same lock the query methods
                // use when they refill it.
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

        private ICommand _ResetCommand = null;
        public ICommand ResetCommand => _ResetCommand ?? (_ResetCommand = new RelayCommand((param) =>
        {
            ResetSelectedParam();
        }));

        /// <summary>
        /// Recomputed by the SelectedFundAccount, SelectedStockAccount and TargetQty setters and
        /// whenever the algorithm selection changes.
        /// </summary>
        private bool _OrderParamIsValid = false;
        /// <summary>
        /// 算法单下单信息是否有效
        /// </summary>
        public bool OrderParamIsValid
        {
            get { return _OrderParamIsValid; }
            set
            {
                if (_OrderParamIsValid != value)
                {
                    _OrderParamIsValid = value;
                    OnPropertyChanged("OrderParamIsValid");
                }
            }
        }

        /// <summary>
        /// Set when Execute starts and cleared 1.5 seconds later, or by ResetSelectedParam.
        /// </summary>
        private bool _IsSubmitting = false;
        /// <summary>
        /// 是否正在下单
        /// </summary>
        public bool IsSubmitting
        {
            get { return _IsSubmitting; }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged("IsSubmitting");
                }
            }
        }

        private double _TargetQty = 0;
        /// <summary>
        /// 订单的目标委托数量
        /// </summary>
        public double TargetQty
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
        /// Used instead of TargetQty when IsDisplayOrderQty is false, both in the validity check
        /// and in the request sent to start the algorithm.
        /// </summary>
        private double _TargetAmt = 0;
        /// <summary>
        /// 订单的目标委托金额
        /// </summary>
        public double TargetAmt
        {
            get { return _TargetAmt; }
            set { this.UpdateProperty<double>(ref this._TargetAmt, value, "TargetAmt"); }
        }
        #region ==== 计算委托信息是否有效 ====

        /// <summary>
        /// True only when all of these hold: the operator is logged in, a symbol is set, a stock
        /// account and CurrentSelectedAccount are chosen, the active target is positive, and an
        /// algorithm id is present. The target checked follows IsDisplayOrderQty; for example, in
        /// quantity mode TargetQty 100 passes even if TargetAmt is 0. A null AlgoParam makes it
        /// false.
        /// </summary>
        private bool CheckOrderParamIsValid()
        {
            if (OperatorIsLogined
                && ClosePositionAccount != null
                && !StockTradeVM.Order.Symbol.IsNullOrEmptyOrWhiteSpace()
                && SelectedStockAccount != null
                && CurrentSelectedAccount != null)
            {
                if ((IsDisplayOrderQty ? TargetQty > 0 : TargetAmt > 0))
                {
                    if (AlgoParam != null)
                    {
                        return AlgoParam.AlgoId.Length > 0;
                    }
                }
            }
            return false;
        }

        #endregion

        private ICommand _ExecuteCommand = null;
        /****点击执行按钮****/
        public ICommand ExecuteCommand => _ExecuteCommand ?? (_ExecuteCommand = new RelayCommand(param =>
        {
            // Re-checks validity and asks for confirmation, then builds the request: account,
            // account type, full symbol, targetQty or targetAmt depending on IsDisplayOrderQty,
            // and tradeSide from the command parameter's text. The CanExecute below checks only
            // the active target, so this full check is what blocks incomplete orders.
            if (!CheckOrderParamIsValid())
                return;

            if (WPFMessageBox.Show("{0}".ResourceStr("Res_ConfirmStartAlgorithm"), "{0}".ResourceStr("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            IsSubmitting = true;
            // 组装下单参数
            Dictionary<string, string> d = new Dictionary<string, string>();
            d["account"] = ClosePositionAccount.Account;
            d["accountType"] = ClosePositionAccount.AcctType;
            d["symbolFull"] = StockTradeVM.Order.Symbol;

            if (IsDisplayOrderQty)
            {
                d["targetQty"] = TargetQty.ToString();
            }
            else
            {
                d["targetAmt"] = TargetAmt.ToString();
            }

            d["tradeSide"] = param.ToString();
            // The algorithm is started through CreditAlgoCloseAddViewModel with the TradeSvc
            // suffix, and the selected account name is used as the source id.
            CreditAlgoCloseAddViewModel vm = new CreditAlgoCloseAddViewModel(d, AlgoParam, TradeSvcSuffix);
            vm.SourceID = CurrentSelectedAccount?.AccountName;

            if (vm != null)
            {
                // When the start reports success with an instance id, the instance parameters,
                // including the selected stock account, are committed to the counter. A failed
                // commit shows the counter's message on the dispatcher, and after either commit
                // outcome sub-order updates are requested without login. A failed start shows the
                // returned instanceId text as the error.
                vm.StartAlgo((ret, instanceId) =>
                {
                    if (ret && instanceId.Length > 0)
                    {
                        //下单成功
                        // 提交CommitAlgoInstanceParamReq
                        CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(new CommitAlgoInstanceParamReq()
                        {
                            acct = ClosePositionAccount.Account,
                            acctType = ClosePositionAccount.AcctType,
                            algoId = AlgoParam.AlgoId,
                            algoInstanceId = instanceId,
                            stockAccount = SelectedStockAccount.StockAccount,
                            compactIdStr = "",
                            cashgroupProp = "",//算法为空！
                        }, (retCommit, retmsg) =>
                        {
                            if (!retCommit)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    WPFMessageBox.Show("{0}".ResourceStr("Res_AlgorithmFailedToStart") + "：" + retmsg, "{0}".ResourceStr("Res_Remind"));
                                }));
                            }
                            //柜台反馈下单成功订阅回写
                            SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account, false);
                        });
                    }
                    else// 下单失败
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WPFMessageBox.Show("{0}".ResourceStr("Res_AlgorithmFailedToStart") + "：" + instanceId, "{0}".ResourceStr("Res_Remind"));
                        }));
                    }
                }, true, CurrentSelectedAccount?.AccountName);

                //避免下单过快造成可用资金和持仓不能及时扣除
                // 但造成：按钮还是灰显（用户不知道是要设置必填项还是在下单）
                if (IsSubmitting)
                {
                    // IsSubmitting is cleared 1.5 seconds after the start request is issued,
                    // whenever the start or commit callbacks arrive.
                    Task.Delay(1500).ContinueWith((x) => {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsSubmitting = false;
                        }));
                    });
                }
            }
        }, param =>
        {
            // Enabled whenever the active target is positive. The other requirements are checked
            // only when the command runs.
            return IsDisplayOrderQty ? TargetQty > 0 : TargetAmt > 0;
        }));

        #region ==== 行情 ====
        /// <summary>
        /// MDViewModel and BBViewModel are replaced on each symbol change by
        /// DispatchToCommonMarketDataSymbolChanged.
        /// </summary>
        private CommonMDViewModel _mdViewModel = null;
        public CommonMDViewModel MDViewModel
        {
            get { return _mdViewModel; }
            set
            {
                if (_mdViewModel != value)
                {
                    _mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }
        private BidAskBookViewModel _bbViewModel = null;
        public BidAskBookViewModel BBViewModel
        {
            get { return _bbViewModel; }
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
        /// 设置委托价格
        /// </summary>
        public ICommand SetPriceCommand => _SetPriceCommand ?? (_SetPriceCommand = new RelayCommand(param =>
        {
            // Only a boxed double is applied; anything else, including a boxed int, is ignored.
            if (param is double)
            {
                StockTradeVM.SetPrice((double)param);
            }
        }));

        private ICommand _SetCountCommand;
        /// <summary>
        /// 设置委托数量
        /// </summary>
        public ICommand SetCountCommand => _SetCountCommand ?? (_SetCountCommand = new RelayCommand(param =>
        {
            // Follows the same rule as SetPriceCommand: only a boxed double sets the quantity.
            if (param is double)
            {
                StockTradeVM.SetCjl((double)param);
            }
        }));

        /// <summary>
        /// Raised with this view model as the sender each time the subscribed bid/ask book
        /// refreshes.
        /// </summary>
        public event EventHandler BidAskBookUpdate;

        /// <summary>
        /// Forwards each book refresh, then has the order form recompute its KCB low and high order
        /// prices.
        /// </summary>
        private void BidAskBook_Updated(object sender, EventArgs e)
        {
            BidAskBookUpdate?.Invoke(this, new EventArgs());
            StockTradeVM.UpdateKCBLowHighOrderPrice();
        }

        private EventHandler _BidAskBookUpdateHandler;

        /// <summary>
        /// Moves the market data subscriptions to the new symbol. The old quote and book
        /// subscriptions are released and the refresh handler is detached before the new ones are
        /// taken, so only the current book drives BidAskBook_Updated. A blank symbol leaves the old
        /// subscriptions in place.
        /// </summary>
        private void DispatchToCommonMarketDataSymbolChanged()
        {
            if (StockTradeVM.Order.Symbol.IsNullOrEmptyOrWhiteSpace())
                return;

            // 解除订阅以前的md
            CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);

            if (BBViewModel != null)
            {
                BBViewModel.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
            }

            // 订阅新的标的md
            MDViewModel = CATSCommonMDAdapter.SubCommonMD(StockTradeVM.Order.Symbol);
            BBViewModel = CATSCommonMDAdapter.SubBidAsk(StockTradeVM.Order.Symbol);

            BBViewModel.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
        }
        #endregion ==== 行情 ==== 
        #endregion ====== 订单内容 ======


        #region ==== 委托报价和流量建议 ====

        #region ==== 在线交易订单 ====

        /// <summary>
        /// Admits only orders for which CorrType.IsOnlineOrder returns true.
        /// CreateOnlineTradeOrderList hands this filter to the list it builds.
        /// </summary>
        private bool OnlineOrderFilter(OrderUpdateViewModel order)
        {
            return order.CorrType.IsOnlineOrder(); //委托订单，成交订单
        }

        /// <summary>
        /// 在线交易列表
        /// </summary>
        public OnlineTradeOrderListViewModel OnlineTradeOrderList { get; private set; }

        /// <summary>
        /// 创建OnlineTradeOrderList
        /// </summary>
        /// <returns></returns>
        public OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            // The list is created for one specific account.
            // UpdateOnlineTradeOrderListOnAccountChanged sets that account each time the picker
            // changes.
            return new OnlineSpecificAccountTradeOrderListViewModel(OnlineOrderFilter);
        }

        #endregion

        private TradeSvcLimitPriceOrderViewModel _StockTradeVM;
        /// <summary>
        /// 交易服务算法单的下单方式，界面显示密集委托
        /// </summary>
        public TradeSvcLimitPriceOrderViewModel StockTradeVM
        {
            get
            {
                return _StockTradeVM;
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
        /// Attached after operator login. A symbol change first picks the matching stock account,
        /// then moves the market data subscriptions.
        /// </summary>
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            SelectedSymbolChanged();
            DispatchToCommonMarketDataSymbolChanged();
        }

        #endregion

        #region 下单订单更改资金账户时对应修改
        /// <summary>
        /// 资金账号更改
        /// </summary>
        private void UpdateOrderOnAccountChanged()
        {
            // The order form's account fields are copied only when both the type and the number
            // are non-null; otherwise the previous values stay.
            if (SelectedFundAccount != null)
            {
                if (SelectedFundAccount.AccountType != null
                    && SelectedFundAccount.FundAccount != null)
                {
                    StockTradeVM.Order.AcctType = SelectedFundAccount.AccountType;
                    StockTradeVM.Order.Account = SelectedFundAccount.FundAccount;
                }
            }
        }

        /// <summary>
        /// 更新在线交易订单列表
        /// </summary>
        private void UpdateOnlineTradeOrderListOnAccountChanged()
        {
            // Null account fields are passed on as empty strings, and a list of any other type is
            // left alone.
            if (SelectedFundAccount != null && OnlineTradeOrderList != null && OnlineTradeOrderList is OnlineSpecificAccountTradeOrderListViewModel)
            {
                string fundAccount = (SelectedFundAccount.FundAccount != null) ? SelectedFundAccount.FundAccount : string.Empty;
                string accountType = (SelectedFundAccount.AccountType != null) ? SelectedFundAccount.AccountType : string.Empty;
                (OnlineTradeOrderList as OnlineSpecificAccountTradeOrderListViewModel).SetAccount(fundAccount, accountType);
            }           
        }
        #endregion ==== 流量建议 ====





        private ICommand _ViewTellerOrderRccCommand = null;
        /// <summary>
        /// 查看和修改柜台下单颗粒度管控
        /// </summary>
        public ICommand ViewTellerOrderRccCommand
        {
            get
            {
                if (_ViewTellerOrderRccCommand == null)
                {
                    _ViewTellerOrderRccCommand = new RelayCommand(param =>
                    {
                        // Opens the control-list editor with new objects copied field by field
                        // from the cached items, so edits in the window do not act on the cached
                        // objects. A refresh reported by the window reruns InitTradeSvc, which
                        // clears the selection and rebuilds the account picker. The window is
                        // modeless.
                        if (this.OperatorIsLogined)
                        {
                            TradeSvcRccViewModel vm = new TradeSvcRccViewModel();
                            var list = CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();
                            vm.TradeSvcRccList.AddRange((list != null) ? list.Select(x => new OrderTradeSvcControlParamRspItem()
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
                                totalOrderAmtLimit = x.totalOrderAmtLimit
                            }).ToList() : new List<OrderTradeSvcControlParamRspItem>());
                            vm.TradeSvcRccListRefreshed += (obj, arg) =>
                            {
                                InitTradeSvc();
                            };
                            var window = new DefaultWindow
                            {
                                Title = "{0}".ResourceStr("Res_WhiteList"),
                                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                ShowInTaskbar = true,
                                Owner = Application.Current.MainWindow,
                                Padding = new Thickness(0.0),
                                Width = 1000.0,
                                Height = 620.0,
                                Content = vm
                            };
                            vm.RequestClose += (o, e) =>
                            {
                                window.Close();
                            };
                            window.Show();
                            return;
                        }
                        else
                        {
                            CheckOperatorIsLogined();
                        }
                    });
                }
                return _ViewTellerOrderRccCommand;
            }
        }

        /// <summary>
        /// Reopens the login dialog on demand, for example after the first one was closed without
        /// logging in.
        /// </summary>
        private ICommand _OperatorLoginCommand = null;
        /// <summary>
        /// 柜员登录
        /// </summary>
        public ICommand OperatorLoginCommand
        {
            get
            {
                return _OperatorLoginCommand ?? (_OperatorLoginCommand = new RelayCommand(param =>
                {
                    OperatorLogin();
                }));
            }
        }

        /// <summary>
        /// Account-type and account pairs that SubOrderUpdate has already handled. An entry is
        /// removed only when its login attempt fails.
        /// </summary>
        private List<ModelAccount> _SubedTrdAccount = new List<ModelAccount>();

        private ICommand _StatisticsDailyCommand = null;
        /// <summary>
        /// 成交情况统计
        /// </summary>
        public ICommand StatisticsDailyCommand
        {
            get
            {
                if (_StatisticsDailyCommand == null)
                {
                    // Requires operator login; otherwise the user is warned and the login dialog
                    // opens. The daily statistics window is modeless and a new one is created on
                    // each run, so several can be open at once.
                    _StatisticsDailyCommand = new RelayCommand(param =>
                    {
                        if (!this.OperatorIsLogined)
                        {
                            WPFMessageBox.Show("{0}".ResourceStr("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst"), "{0}".ResourceStr("Res_Remind"));
                            OperatorLogin();
                            return;
                        }
                        TradeSvcStatisticsDailyViewModel vm = new TradeSvcStatisticsDailyViewModel(null, null, null, null);
                        var window = new DefaultWindow
                        {
                            Title = "{0}".ResourceStr("Res_TradeSummary"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = vm,
                            Width = 1100,
                            Height = 600,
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

        private ICommand _ShowOrderSummaryCommand = null;
        /// <summary>
        /// 成交情况统计
        /// </summary>
        public ICommand ShowOrderSummaryCommand
        {
            get
            {
                if (_ShowOrderSummaryCommand == null)
                {
                    // Follows the same pattern as the daily statistics command, using the order
                    // summary view model in its own modeless window.
                    _ShowOrderSummaryCommand = new RelayCommand(param =>
                    {
                        if (!this.OperatorIsLogined)
                        {
                            WPFMessageBox.Show("{0}".ResourceStr("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst"), "{0}".ResourceStr("Res_Remind"));
                            OperatorLogin();
                            return;
                        }
                        TradeSvcOrderSummaryViewModel vm = new TradeSvcOrderSummaryViewModel(null, null, null, null);
                        var window = new DefaultWindow
                        {
                            Title = "{0}".ResourceStr("Res_OrderSummary"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = vm,
                            Width = 1100,
                            Height = 600,
                        };

                        vm.RequestClose += (a, b) =>
                        {
                            window.Close();
                        };
                        window.Show();
                    });
                }
                return _ShowOrderSummaryCommand;
            }
        }

        /// <summary>
        /// True means the order is sized by TargetQty, false by TargetAmt. The flag decides which
        /// key goes into the request and which target the validity checks read.
        /// </summary>
        private bool _IsDisplayOrderQty = true;
        /// <summary>
        /// 是否显示委托数量
        /// </summary>
        public bool IsDisplayOrderQty
        {
            get { return _IsDisplayOrderQty; }
            set { this.UpdateProperty<bool>(ref this._IsDisplayOrderQty, value, "IsDisplayOrderQty"); }
        }

        private ICommand _SwitchTextCommand = null;
        /// <summary>
        /// 切换委托数量/委托金额
        /// </summary>
        public ICommand SwitchTextCommand
        {
            get
            {
                if (_SwitchTextCommand == null)
                {
                    // Toggles between quantity and amount mode. The value not in use keeps its
                    // last input and becomes active again when toggled back.
                    _SwitchTextCommand = new RelayCommand(param =>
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
    }
}
