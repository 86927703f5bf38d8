/*
 * Runs the securities-finance algorithmic close-out screen: picking and logging in fund accounts
 * (remembered in the current user's registry), querying asset, position and compact data, and
 * starting close-out algorithm instances. A fund account selection runs the login, and a
 * successful login fires the asset, compact and position queries. Each query refills a
 * lock-guarded collection that the bound views read through WPF collection synchronization. Each
 * parameter setter (operate type, compact type, symbol, order type, target quantity, stock
 * account, algorithm) recomputes OrderParamIsValid through CheckOrderParamIsValid. ExecuteCommand
 * then starts one instance, or one per batch of up to 50 selected compacts, tagged with
 * SourceChannel so that InstanceFilter shows it in this screen's instance list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.ViewModel.Mine;
using System.Diagnostics;
using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using WCATSWPF.DataModel;
using System.Resources;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    /// <summary>
    /// 两融交易-算法平仓
    /// </summary>
    public partial class A5CreditAlgoClosePositionCategoryViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Tag given to every instance this screen starts. InstanceFilter shows an instance only
        /// when its SourceChannel equals this value, so instances on the same account type that
        /// were started elsewhere stay hidden.
        /// </summary>
        public const string SourceChannel = "creditClose";

        private Grid _root;
        /// <summary>
        /// Lock for _Accounts. Init creates both and hands the same lock to the fund account view,
        /// so the view and this code agree on which object guards the list.
        /// </summary>
        object _AccountsSync;
        private ObservableCollection<AccountInfoViewModel> _Accounts;
        private bool _IsAccountGroup;

        /// <summary>
        /// Guards _SubedTrdAccount, the accounts SubOrderUpdate has already subscribed or is still
        /// logging in. Checking and adding happen under one lock so that two quick calls cannot
        /// both subscribe.
        /// </summary>
        private object _SubedTrdAccountLock = new object();
        private List<ModelAccount> _SubedTrdAccount = new List<ModelAccount>();
        private List<ModelAccount> _SubedFundUpateAccount = new List<ModelAccount>();
        private List<ModelAccount> _LoginedTrdAccount = new List<ModelAccount>();

        /// <summary>
        /// Each queried collection below is paired with its own lock object. The constructor
        /// registers the pair with BindingOperations, so bound views read under the same lock that
        /// the query and reset code hold while they mutate the collection.
        /// </summary>
        private object QueryStockPositionsSyncObject { get; set; } = new object();
        private ObservableCollection<AccountStockPositionViewModel> QueryStockPositions { get; set; } = new ObservableCollection<AccountStockPositionViewModel>();
        private object QueryCreditAssetCompactsSyncObject { get; set; } = new object();
        private ObservableCollectionPlus<AccountCreditCompactViewModel> QueryCreditAssetCompacts { get; set; } = new ObservableCollectionPlus<AccountCreditCompactViewModel>();
        private object QueryCreditSecuCompactsSyncObject { get; set; } = new object();
        private ObservableCollectionPlus<AccountCreditCompactViewModel> QueryCreditSecuCompacts { get; set; } = new ObservableCollectionPlus<AccountCreditCompactViewModel>();
        private object QueryStockAccountSyncObject { get; set; } = new object();
        private object QueryAssetSyncObject { get; set; } = new object();

        /// <summary>
        /// Largest number of selected compacts that one algorithm instance carries in
        /// StartBatchAlgoClosePosition. For example, 120 selected compacts become instances of 50,
        /// 50 and 20.
        /// </summary>
        private int _maxCptCnt = 50;

        /// <summary>
        /// Builds the three grids' views before Init and the registry load. The filters and
        /// selection handlers wired here read SelectedSymbol and SelectedCompactType, which later
        /// setters change and then refresh the views for.
        /// </summary>
        public A5CreditAlgoClosePositionCategoryViewModel()
            : base(StrategyType.Alog)
        {
            // The view is created first and the collection is then registered for cross-thread
            // synchronization with the same lock, so later Clear/Add calls under that lock can run
            // off the UI thread.
            CreditPositionView = AccountStockPositionView.CreatePositionView(QueryStockPositions, QueryStockPositionsSyncObject);
            BindingOperations.EnableCollectionSynchronization(QueryStockPositions, QueryStockPositionsSyncObject);
            CreditAssetCompactsView = AccountCreditCompactView.CreateCompactView(QueryCreditAssetCompacts, QueryCreditAssetCompactsSyncObject);
            BindingOperations.EnableCollectionSynchronization(QueryCreditAssetCompacts, QueryCreditAssetCompactsSyncObject);
            // The selection manager exists only on AccountCreditCompactView. Its SelectionChanged
            // recomputes TargetQty from the ticked asset compacts, so ticking rows drives the
            // order quantity.
            if (CreditAssetCompactsView is AccountCreditCompactView)
            {
                (CreditAssetCompactsView as AccountCreditCompactView).InitSelectionManager();
                (CreditAssetCompactsView as AccountCreditCompactView).SelectionManager.SelectionChanged += AssetCompactsSelectionManager_SelectionChanged;
            }
            // Rows are grouped by their Expire_Desc value, so compacts sharing it appear under one
            // header.
            CreditAssetCompactsView.GroupDescriptions.Add(new PropertyGroupDescription("Expire_Desc"));
            // Names Compact_Source as a property whose change should re-run the filter below
            // without a manual Refresh.
            CreditAssetCompactsView.LiveFilteringProperties.Add("Compact_Source");
            // Asset compacts are filtered only by compact source. The symbol is not used here
            // because the asset-compact quantity is later derived from the selected symbol's price
            // instead.
            CreditAssetCompactsView.Filter = item =>
            {
                AccountCreditCompactViewModel compact = item as AccountCreditCompactViewModel;
                return CompactSourceFilter(compact.Compact_source);
            };

            CreditSecuCompactsView = AccountCreditCompactView.CreateCompactView(QueryCreditSecuCompacts, QueryCreditSecuCompactsSyncObject);
            BindingOperations.EnableCollectionSynchronization(QueryCreditSecuCompacts, QueryCreditSecuCompactsSyncObject);
            if (CreditSecuCompactsView is AccountCreditCompactView)
            {
                (CreditSecuCompactsView as AccountCreditCompactView).InitSelectionManager();
                (CreditSecuCompactsView as AccountCreditCompactView).SelectionManager.SelectionChanged += SecuCompactsSelectionManager_SelectionChanged;
            }
            CreditSecuCompactsView.GroupDescriptions.Add(new PropertyGroupDescription("Expire_Desc"));
            CreditSecuCompactsView.LiveFilteringProperties.Add("FullSymbol");
            // Securities compacts must match both the selected symbol and the source mapped from
            // the selected compact type. With either selection null, that half of the test passes
            // every row.
            CreditSecuCompactsView.Filter = item =>
            {
                AccountCreditCompactViewModel compact = item as AccountCreditCompactViewModel;
                return CompactSymbolFilter(compact.FullSymbol) && CompactSourceFilter(compact.Compact_source);
            };

            // Init must run first: it creates _Accounts and its lock, which LoadLoginedFundAccount
            // fills from the registry.
            Init();
            LoadLoginedFundAccount();
        }

        /// <summary>
        /// Creates what the screen works on before any account is loaded: the fund accounts and
        /// their view (choosing one logs it in), the account the close-out runs on, the lists the
        /// queries fill, the operate and order types, the securities-finance close-out algorithms
        /// with their view, and the selection of the instance list.
        /// </summary>
        private void Init()
        {
            _AccountsSync = new object();
            _Accounts = new ObservableCollection<AccountInfoViewModel>();
            // The fund account list view shares _AccountsSync. Changing its current item is how
            // the user picks which fund account to log in.
            FundAccountListView = AccountInfoView.CreateAccountInfoView(_Accounts, _AccountsSync);
            FundAccountListView.CurrentChanged += FundAccountListView_CurrentChanged;

            // A single ModelAccount instance is kept and its fields are overwritten on each login,
            // so every query reads whichever account was logged in last.
            ClosePositionAccount = new ModelAccount();
            Fund = new AccountCreditFundViewModel();
            StockAccountList = new ObservableCollection<StockAccountViewModel>();
            PositionList = new ObservableCollection<PositionViewModel>();
            CreditSecuCompactList = new ObservableCollection<PositionViewModel>();
            // One entry per key of the operate-type map and one per key of the order-type map, in
            // the maps' key order. The setters compare these keys with literals such as "MQHQ" and
            // "ZDGH".
            OperateTypeList = new ObservableCollection<OperateTypeViewModel>(WConst.CreditAlgoCloseOperateTypeMap.Keys.Select(x => new OperateTypeViewModel { OperateType = x }));
            OrderTypeList = new ObservableCollection<OrderTypeViewModel>(WConst.CreditAlgoCloseOrderTypeMap.Keys.Select(x => new OrderTypeViewModel { OrderType = x }));

            // Assigning through the AlgoParam setter subscribes this class to the algorithm's
            // property and selection changes, which clamp start times and revalidate the order.
            AlgoParam = new AlgoParamViewModel(new ClosePositionAlgoTradeHelper(ClosePositionAlgoTradeHelper.BuildAlgoTypes(), ClosePositionAlgoTradeHelper.BuildAlgoInfos()));
            // Default view over the algorithm list. The reset methods move it to position -1 to
            // clear the highlighted algorithm.
            AlgoView = CollectionViewSource.GetDefaultView(AlgoParam.AlgoInfoSource);

            // InstanceView may still be null during construction. The instance selection manager
            // is then not created here.
            if (InstanceView != null)
            {
                SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            }
        }

        protected override void OnLoad(object param)
        {
            // The root grid is kept so that the dialogs can return keyboard focus to the element
            // named "_fundaccount" after they close.
            _root = param as Grid;
            base.OnLoad(param);
        }

        /// <summary>
        /// Passes every securities compact while no symbol is chosen. Otherwise only compacts whose
        /// FullSymbol equals the chosen symbol's pass.
        /// </summary>
        protected bool CompactSymbolFilter(string fullSymbol)
        {
            if (SelectedSymbol == null)
            {
                return true;
            }
            return SelectedSymbol.FullSymbol == fullSymbol;
        }

        /// <summary>
        /// A null compact type, or one that is not a key in the type-to-source map, lets every
        /// source through. A mapped type keeps only compacts whose Compact_source equals the mapped
        /// value.
        /// </summary>
        protected bool CompactSourceFilter(string compactSource)
        {
            bool ret = true;
            if (SelectedCompactType == null)
            {
                return ret;
            }
            if (WConst.CreditAlgoCloseCompactType2Soucre.ContainsKey(SelectedCompactType.CompactType))
            {
                ret = (WConst.CreditAlgoCloseCompactType2Soucre[SelectedCompactType.CompactType] == compactSource);
            }
            return ret;
        }

        /// <summary>
        /// Target quantity for securities repayment is the plain sum of the ticked compacts'
        /// Real_compact_amount. For example, ticked amounts of 300 and 200 give 500. With nothing
        /// ticked it stays 0, which makes the order invalid.
        /// </summary>
        private void SecuCompactsSelectionManager_SelectionChanged()
        {
            TargetQty = 0;
            List<AccountCreditCompactViewModel> selected = ((CreditSecuCompactsView as AccountCreditCompactView).SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>()).ToList();
            if (selected != null && selected.Count > 0)
            {
                foreach (var item in selected)
                {
                    // Convert.ToInt32 rounds a fractional amount to the nearest integer, with
                    // halves going to the even neighbour, rather than truncating it.
                    TargetQty += Convert.ToInt32(item.Real_compact_amount);
                }
            }
            OrderParamIsValid = CheckOrderParamIsValid();
        }
        /// <summary>
        /// Asset-compact selection converts the money owed into a share quantity through
        /// ConvertSelectedAssetCompactsQty, then revalidates the order.
        /// </summary>
        private void AssetCompactsSelectionManager_SelectionChanged()
        {
            TargetQty = ConvertSelectedAssetCompactsQty(((CreditAssetCompactsView as AccountCreditCompactView).SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>()).ToList());
            OrderParamIsValid = CheckOrderParamIsValid();
        }
        /// <summary>
        /// Turns money owed on asset compacts into shares to sell. It sums balance, fare and
        /// interest, divides by the chosen symbol's last price, rounds up to the next whole
        /// hundred, and caps the result at the enabled quantity. It gives 0 for an empty selection,
        /// no chosen symbol, no position for that symbol, or a price that is not above zero.
        /// </summary>
        private int ConvertSelectedAssetCompactsQty(List<AccountCreditCompactViewModel> selectedCompactView)
        {
            int availQty = 0;
            double amount = 0.0;
            double price = 0.0;
            int qty = 0;
            if (selectedCompactView != null && selectedCompactView.Count > 0)
            {
                foreach (var item in selectedCompactView)
                {
                    amount += item.Real_compact_balance + item.Real_compact_fare + item.Real_compact_interest;
                }
                // PositionList is rebuilt by QueryCreditPosition under this same lock, so the
                // lookup cannot see a half-cleared list.
                lock (QueryStockPositionsSyncObject)
                {
                    if (PositionList != null && SelectedSymbol != null)
                    {
                        PositionViewModel curSymbol = PositionList.FirstOrDefault(x => x.FullSymbol == SelectedSymbol.FullSymbol);
                        if (curSymbol != null)
                        {
                            availQty = curSymbol.EnabledQty.ToInt();
                            price = curSymbol.lastPrice;
                        }
                    }
                }
                // A NaN or zero price fails this test, so the quantity stays 0 rather than
                // dividing by it.
                if (price > 0)
                {
                    // Example: amount 10,050 at price 10 gives 1,005 shares; 1,005 / 100 = 10,
                    // plus 1, times 100 = 1,100. An exact multiple still gains a lot: 1,000 shares
                    // gives 1,100.
                    qty = ((int)(amount / price) / 100 + 1) * 100;
                    // The rounded quantity is never allowed above what the position can sell. For
                    // example, 1,100 against an enabled quantity of 800 becomes 800.
                    if (qty > availQty)
                    {
                        qty = availQty;
                    }
                }
            }
            return qty;
        }

        /// <summary>
        /// Turns a change of the current fund account in the list into a login. The first selection
        /// logs in directly, a different account logs the old one out first, and re-picking the
        /// same account does nothing.
        /// </summary>
        private void FundAccountListView_CurrentChanged(object sender, EventArgs e)
        {
            // Position -1 means nothing is current. AddFundAccountCommand moves there on purpose
            // after adding an account, so that step must not start a login.
            if (FundAccountListView.CurrentPosition == -1)
            {
                return;
            }
            AccountInfoViewModel current = (AccountInfoViewModel)FundAccountListView.CurrentItem;
            // SelectedFundAccount is null before the first choice and again after a failed login
            // or an un-login, so each of those cases takes this path.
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
                // FundAccountUnLogin clears SelectedFundAccount through ResetDisplayParam, and the
                // new account is assigned only after that, so the reset does not wipe the new
                // choice.
                FundAccountUnLogin();
                SelectedFundAccount = current;
                FundAccountLogin();
            }
        }

        /// <summary>
        /// Enables the fund account picker. FundAccountLogin sets it false, and it is set true
        /// again when all three queries have finished or when the login fails.
        /// </summary>
        private bool _SelectFundAccountIsEnable = true;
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
        /// True only when none of the asset, position and compact queries is still running. Each
        /// query sets SelectFundAccountIsEnable from it as it finishes, so the picker comes back
        /// only after the last one.
        /// </summary>
        private bool IsFundAccountEnable()
        {
            return !IsQueryingAsset && !IsQueryingPosition && !IsQueryingCompact;
        }

        protected override void OnInstanceSelectionChanged()
        {
            if (_StrategyInstanceTabControl != null)
            {
                StrategyInstanceViewModel curItem = _StrategyInstanceTabControl.SelectedItem as StrategyInstanceViewModel;
            }
        }

        /// <summary>
        /// Re-runs InstanceFilter over the instance list. The refresh is done under the view's
        /// SyncObject, the lock the view's collection is guarded by.
        /// </summary>
        private void UpdateFilter()
        {
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject) // in UI thread
                {
                    InstanceView.Refresh();
                }
            }
        }

        /// <summary>
        /// 是否分账户组归集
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
                    // The 50 ms delay and the dispatcher hop move the regrouping onto the UI
                    // thread after the current property change has been handled.
                    Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshGroup();
                    })));

                    // The choice is stored as "1" or "0". OnFirstLoad treats anything but "0",
                    // including a missing key, as on.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_AccountGroup_Check, _IsAccountGroup ? "1" : "0");

                }
            }
        }

        /// <summary>
        /// 刷新当前分组情况
        /// </summary>
        private void RefreshGroup()
        {
            // Rebuilds the instance list grouping: with IsAccountGroup on, live grouping by
            // AcctDesc; with it off, no groups at all.
            if (InstanceView != null)
            {
                lock (InstanceView.SyncObject) // in UI thread
                {
                    // DeferRefresh collects the clear-and-add changes below into one refresh when
                    // the using block ends, instead of one per change.
                    using (InstanceView.DeferRefresh())
                    {
                        InstanceView.IsLiveGrouping = true;
                        InstanceView.GroupDescriptions.Clear();
                        InstanceView.LiveGroupingProperties.Clear();

                        if (IsAccountGroup)
                        {
                            InstanceView.LiveGroupingProperties.Add("AcctDesc");
                            PropertyGroupDescription groupDesciption = new PropertyGroupDescription("AcctDesc");
                            InstanceView.GroupDescriptions.Add(groupDesciption);
                        }
                    }
                }
            }
        }

        #region 导出csv，命令绑定方法

        private ICommand _ExportStaticDatasCommand;

        /// <summary>
        /// 临时导出CSV，绑定命令
        /// </summary>
        public ICommand ExportStaticDatasCommand
        {
            // Lazily creates the export command. Any exception from the export is shown in a
            // message box with the export-failure text instead of propagating.
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    _ExportStaticDatasCommand = new RelayCommand(
                        (param) =>
                        {
                            try
                            {
                                ExportStaticDatasToCSV();
                            }
                            catch (System.Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExportExecutionStatisticsException", WordsType.MessageBoxDlg) + ex.Message, ResourcesHelper.GetResource("Res_Remind"), isShowClose: true);
                            }
                        });
                }
                return _ExportStaticDatasCommand;
            }
        }
        
        /// <summary>
        /// 统计并导出csv文件
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            // The suggested file name is the localized screen name, the statistics label and
            // today's short date with '/' replaced by '_', so the date adds no path separators.
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog
            {
                DefaultExt = "*.csv",
                AddExtension = true,
                Filter = "csv files|*.csv",
                OverwritePrompt = true,
                CheckPathExists = true,
                Title = ResourcesHelper.GetResource("Res_ExportAllExecutionStatistics"),
                FileName = string.Format("{0}_" + ResourcesHelper.GetResource("Res_PerformStatistics") + "_{1}", ResourcesHelper.GetResource("Res_CreditAlgoClosePosition"), DateTime.Now.Date.ToShortDateString().Replace('/', '_'))
            };

            // Nothing is written when the dialog is cancelled.
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK && sfd.FileName != null)
            {
                using (WCATSCS.Utils.CSVFile.CSVWriter writer = new WCATSCS.Utils.CSVFile.CSVWriter(sfd.FileName, ',', '\"'))
                {
                    #region 写表头
                    // Header row. Each data row below writes its values in the same order as these
                    // headers.
                    writer.WriteLine(new[] {  ResourcesHelper.GetResource("Res_Account")
                                            , ResourcesHelper.GetResource("Res_Code")
                                            , ResourcesHelper.GetResource("Res_Name")
                                            , ResourcesHelper.GetResource("Res_Trade")
                                            , ResourcesHelper.GetResource("Res_Algo")
                                            , ResourcesHelper.GetResource("Res_TargetVolumeAmount")
                                            , ResourcesHelper.GetResource("Res_Volume")
                                            , ResourcesHelper.GetResource("Res_CompletionRatio")
                                            , ResourcesHelper.GetResource("Res_ExecutionAmount")
                                            , ResourcesHelper.GetResource("Res_AvgPrice")
                                            , ResourcesHelper.GetResource("Res_CancellationRate")
                                            , ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang")
                                            , ResourcesHelper.GetResource("Res_NoOfOrderCancellation")
                                            , ResourcesHelper.GetResource("Res_NoOfOrderRejection")
                                            , ResourcesHelper.GetResource("Res_NoOfOrders")
                                            , ResourcesHelper.GetResource("Res_CancellationTimes")
                                            , ResourcesHelper.GetResource("Res_RejectionTimes")
                                            , ResourcesHelper.GetResource("Res_RecentNews")
                                                , ResourcesHelper.GetResource("Res_PerformanceInformation")
                                            }, false);

                    #endregion
                    List<AlgoInstanceViewModel> allInstanceList;

                    // The instance list is copied to a list under its lock, so the rows are
                    // written from a stable snapshot while the view may keep changing.
                    lock (InstanceView.SyncObject) // in UI thread
                    {
                        allInstanceList = InstanceView.Cast<AlgoInstanceViewModel>().ToList();
                    }

                    SymbolFullToSymbolNameConverter symbolFull2NameConverter = new SymbolFullToSymbolNameConverter();
                    StrategyStatusToTextConverter WrapStatusConverter = new StrategyStatusToTextConverter();

                    foreach (AlgoInstanceViewModel item in allInstanceList)
                    {
                        // Instances without execution statistics are left out of the file.
                        if (item.ExecStatisData != null)
                        {
                            // The target column shows the amount with two decimals when TargetAmt
                            // is above zero, otherwise the quantity. The last column joins the
                            // output parameters as "name:value" pairs separated by '|', or is
                            // empty when there are none.
                            writer.WriteLine(new[] { item.Account
                                    , item.SymbolFull
                                    ,symbolFull2NameConverter.Convert(item.SymbolFull,null,null,null) as string
                                    ,ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(item.ExecStatisData.Tradeside, item.AccountType))  //交易方向
                                    ,item.AlgoParam.SelectedAlgoItem.NameEn
                                    ,(item.TargetAmt>0?item.TargetAmt.ToString("f2"): item.TargetQty.ToString())//委托金额TargetAmt,委托量TargetQty
                                    ,item.ExecStatisData.FilledQty.ToString()
                                    ,(item.ArcProgressViewModel.Percent.ToString("p2"))//累积进度（成交数量）
                                    ,(item.ExecStatisData.FillAmount.ToString("f2"))
                                    ,item.ExecStatisData.AvgFilledPrice.ToString()
                                    ,(item.ExecStatisData.CancelPercent.ToString("p2"))
                                    ,item.ExecStatisData.OrderQty.ToString()
                                    ,item.ExecStatisData.CancelQty.ToString()
                                    ,item.ExecStatisData.RejectQty.ToString()
                                    ,item.ExecStatisData.OrderCount.ToString()
                                    ,item.ExecStatisData.CancelCount.ToString()
                                    ,item.ExecStatisData.RejectCount.ToString()
                                    ,(WrapStatusConverter.Convert(item.Status,null,null,null) as string)
                                    ,((item.AlgoOutputParam!=null)?string.Join("|",item.AlgoOutputParam.Select(x=>x.ParamName+":"+ x.StringValue).ToArray()):string.Empty)
                                    }, false);
                        }
                    }

                }
                // After the file is written, the user may open it. UseShellExecute hands the path
                // to the shell, which opens it with the program registered for .csv files.
                if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, isShowClose: true) == MessageBoxResult.Yes)
                {
                    try
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.FileName = sfd.FileName;
                        startInfo.UseShellExecute = true;
                        new Process { StartInfo = startInfo }.Start();
                    }
                    catch (System.Exception ex)
                    {
                    }
                }
            }

        }

        #endregion

        /// <summary>
        /// Subscribes order updates for one trading account at most once. With needLogin set, it
        /// first logs the account in with the operator's credentials and forces the login.
        /// </summary>
        private async void SubOrderUpdate(string acctType, string acct, bool needLogin = false)
        {
            ModelAccount modelAcct = new ModelAccount() { Account = acct, AcctType = acctType };
            ModelAccount exitTrdAccout;
            // The entry is reserved under the lock before any await, so a second call made while
            // the login is pending sees it and returns at once.
            lock (_SubedTrdAccountLock)
            {
                exitTrdAccout = _SubedTrdAccount.FirstOrDefault(x => x.Account == modelAcct.Account && x.AcctType == modelAcct.AcctType);
                if (exitTrdAccout == null)
                {
                    _SubedTrdAccount.Add(modelAcct);
                }
            }
            if (exitTrdAccout != null)
            {
                return;
            }
            // On a failed login the reserved entry is removed again, so a later call for the same
            // account can retry.
            if (needLogin)
            {
                // The operator number travels as UserID, and UserForceLogin=1 is sent with it.
                // DoFundAccountLogin builds the same string.
                string paramBook = "UserID=" + OperatorNo + "|UserForceLogin=1";
                var loginRet = await CATSAccountInfoAdapter.TradeAcctLoginEx(modelAcct.AcctType, modelAcct.Account, OperatorPasswd, paramBook);
                if (loginRet.nRetCode == 0)
                {
                    GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
                }
                else
                {
                    lock (_SubedTrdAccountLock)
                    {
                        _SubedTrdAccount.Remove(modelAcct);
                    }
                }
            }
            else
            {
                GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
            }
        }

        private ICommand _LeftDoubleClickCommand;
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand(
                        (param) =>
                        {
                            // For an instance on a close-out account type, a double click makes
                            // its account the working close-out account: it registers the account,
                            // refreshes account info, and subscribes its order updates with a
                            // login.
                            var inst = param as AlgoInstanceViewModel;
                            if(inst!=null && CATSBizManager.IsA5CreditCloseAcct(inst.AccountType))
                            {
                                // The assignments inside the initializer also overwrite
                                // ClosePositionAccount's type and account, so later queries and
                                // starts use the double-clicked instance's account.
                                CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizTradeAcctInfo() { m_strAcctType = ClosePositionAccount.AcctType=inst.AccountType, m_strAcct = ClosePositionAccount.Account = inst.Account });
                                CATSAccountInfoAdapter.Refresh();
                                SubOrderUpdate(inst.AccountType, inst.Account, true);
                            }
                            // It then shows that instance's statistics with the sub-order tab
                            // chosen, and switches the screen's own tab to SubOrder.
                            if (CurrentSelectedInstance != null)
                            {
                                CurrentSelectedInstance.IsShowingStat= true;
                                if (CurrentSelectedInstance.InstanceExtraViewModel != null)
                                {
                                    CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = "Res_Suborder";
                                }
                            }
                            TabSelectedIndex = (int)Tabindex.SubOrder;
                        }
                        );
                }
                return _LeftDoubleClickCommand;
            }
        }

        private AlgoInstanceViewModel _CurrentSelectedInstance;
        /// <summary>
        /// 当前选中的算法实例
        /// </summary>
        public AlgoInstanceViewModel CurrentSelectedInstance
        {
            get
            {
                return _CurrentSelectedInstance;
            }
            set
            {
                // Every newly selected instance gets IsShowingStat turned on. Clearing the
                // selection leaves the previous instance's flag as it was.
                if (_CurrentSelectedInstance != value)
                {
                    _CurrentSelectedInstance = value;
                    OnPropertyChanged("CurrentSelectedInstance");
                    if (_CurrentSelectedInstance != null && !_CurrentSelectedInstance.IsShowingStat)
                    {
                        _CurrentSelectedInstance.IsShowingStat = true;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the instance current only when it is in this screen's filtered list. The base
        /// switch runs in every case where the argument is an AlgoInstanceViewModel.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }
            AlgoInstanceViewModel inst = instance as AlgoInstanceViewModel;
            if (inst == null)
            {
                return;
            }
            if (InstanceView.Cast<AlgoInstanceViewModel>().Contains(inst))
            {
                CurrentSelectedInstance = inst;
            }
            base.SwitchToInstance(instance);
        }
        /// <summary>
        /// Nothing is listed until the operator has logged in. After that, only close-out account
        /// instances from SourceChannel pass, and then only if they also match the status and
        /// message filters when those are set.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!OperatorIsLogined)
            {
                return false;
            }
            if (CATSBizManager.IsA5CreditCloseAcct(instance.AccountType) && instance.SourceChannel == SourceChannel)
            {
                // A null filter list means no filter is active. An empty selection of check boxes
                // is stored as null by the filter commands, so it never hides every instance.
                if (WrapStatusFilter != null && !WrapStatusFilter.Contains(((AlgoInstanceViewModel)instance).WrapStatus))
                {
                    return false;
                }
                if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((AlgoInstanceViewModel)instance).MsgLevel))
                {
                    return false;
                }
                return true;
            }
            return false;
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
        /// Account grouping starts on unless the stored setting is exactly "0". Setting the
        /// property here also saves the setting again and schedules the regrouping.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            if (WHelper.GetConfigByKey(SettingConst.GUI_Algo_AccountGroup_Check, "") != "0")
            {
                IsAccountGroup = true;
            }
        }

        private bool _LoginInprogress;
        public bool LoginInprogress
        {
            get
            {
                return _LoginInprogress;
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


        AccountInfoViewModel _AccountInfo;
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

        AccountInfoViewModel _SelectedFundAccount;
        public AccountInfoViewModel SelectedFundAccount
        {
            get
            {
                return _SelectedFundAccount;
            }
            set
            {
                if (_SelectedFundAccount != value)
                {
                    _SelectedFundAccount = value;
                    OnPropertyChanged("SelectedFundAccount");
                }
            }
        }

        private SyncNeedListCollecitonView _FundAccountListView;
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
        /// Setting this to true runs OnOperatorLogin. Setting it back to false does not undo
        /// anything OnOperatorLogin did.
        /// </summary>
        private bool _OperatorIsLogined;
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
                    if (_OperatorIsLogined)
                    {
                        OnOperatorLogin();
                    }
                }
            }
        }

        /// <summary>
        /// Ensures the order-update subscription and instance view setup happen only on the first
        /// operator login of this view model.
        /// </summary>
        private bool _InitOperatorLogin = false;
        private void OnOperatorLogin()
        {
            if (!_InitOperatorLogin)
            {
                // Subscribes order updates and configures the instance view before the refresh, so
                // the first refresh already applies InstanceFilter with OperatorIsLogined true.
                CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                ConfigInstanceView();
                lock (InstanceView.SyncObject) // in UI thread
                {
                    InstanceView.Refresh();
                }
                _InitOperatorLogin = true;
            }
        }
        /// <summary>
        /// The account that the queries and close-out orders run on. Login, double click and the
        /// login dialog all overwrite its fields.
        /// </summary>
        private ModelAccount ClosePositionAccount { get; set; }

        /// <summary>
        /// DoFundAccountLogin sets this true before its login call and false on both outcomes. It
        /// is therefore true only while that login is outstanding, and FundAccountUnLogin clears it
        /// too.
        /// </summary>
        bool _FundAccountIsLogined;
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

        /// <summary>
        /// Operator number and password are taken from the login dialogs after a successful login.
        /// They are reused for later account logins, the force-login string and the CSV import
        /// window.
        /// </summary>
        string _operatorNo = string.Empty;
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

        string _operatorPasswd = string.Empty;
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

        /// <summary>
        /// Logs the selected fund account in with the operator's stored credentials, after clearing
        /// every list from the previous account. On success it registers the account and fires the
        /// account-info, asset, compact and position queries. On failure it clears the selection
        /// and shows the error.
        /// </summary>
        private async void DoFundAccountLogin()
        {
            if (SelectedFundAccount == null)
            {
                return;
            }
            // The old account's data is cleared before the await, so nothing from the previous
            // account shows while the new login is pending.
            ResetAssetPositionCompact();
            FundAccountIsLogined = true;
            ClosePositionAccount.AcctType = SelectedFundAccount.AccountType;
            ClosePositionAccount.Account = SelectedFundAccount.FundAccount;
            string paramBook = "UserID=" + OperatorNo + "|UserForceLogin=1";
            var ret = await CATSAccountInfoAdapter.TradeAcctLoginEx(ClosePositionAccount.AcctType, ClosePositionAccount.Account, OperatorPasswd, paramBook);
            if (ret.nRetCode == 0)
            {
                FundAccountIsLogined = false;
                ClosePositionAccount.IsLogined = true;
                // Setting OperatorIsLogined here also runs OnOperatorLogin the first time, before
                // the four queries start.
                OperatorIsLogined = true;
                CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizTradeAcctInfo() { m_strAcctType = ClosePositionAccount.AcctType, m_strAcct = ClosePositionAccount.Account, m_listStockAcct = ret.retVal, m_bLoginFlag = true });
                // The four queries are async void, so they run side by side. The picker comes back
                // only when the last one finishes and finds all three busy flags clear.
                FundAccountInfoQuery();

                QueryCreditAsset();
                QueryCreditCompacts();
                QueryCreditPosition();
            }
            else
            {
                // On failure the picker is enabled directly, because no query will run to
                // re-enable it.
                SelectFundAccountIsEnable = true;
                FundAccountIsLogined = false;
                ClosePositionAccount.IsLogined = false;
                // Clearing the selection here makes the next CurrentChanged take the
                // first-selection path again.
                SelectedFundAccount = null;
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FundAccountLoginFailed") + "：" + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), isShowClose: true);
                }));
            }
            // Cleared on both outcomes once the login attempt has ended.
            LoginInprogress = false;
        }

        /// <summary>
        /// Only warns when the operator has not logged in. Callers use it as the else branch of
        /// their own check.
        /// </summary>
        private void CheckOperatorIsLogined()
        {
            if (!OperatorIsLogined)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst"), ResourcesHelper.GetResource("Res_Remind"), isShowClose: true);
            }
        }

        private ICommand _AddFundAccountCommand;
        /// <summary>
        /// Opens the fund account login dialog with the stored operator number and password. On
        /// success it keeps the operator credentials, registers the account, adds it to the
        /// remembered list and marks the operator as logged in, without selecting the new account.
        /// </summary>
        public ICommand AddFundAccountCommand
        {
            get
            {
                if (_AddFundAccountCommand == null)
                {
                    _AddFundAccountCommand = new RelayCommand(
                        (param) =>
                        {
                            AddCreditFundAccountViewModel vm = new AddCreditFundAccountViewModel(string.Empty, OperatorNo, OperatorPasswd);
                            vm.CreditFundAccountLoginResultChanged += (o, e) =>
                            {
                                if (vm.LoginResult == 0)
                                {
                                    OperatorNo = vm.OpAccount;
                                    OperatorPasswd = vm.OpPassword;
                                    vm.CloseCommand.Execute(null);

                                    CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizTradeAcctInfo() { m_strAcctType = vm.SelectedCreditCloseAcctType, m_strAcct = vm.FundAccount, m_listStockAcct = vm.GetStockaccts(), m_bLoginFlag = true });
                                    // SyncAccountInfo adds the account to _Accounts only if it is
                                    // new, then saves the list to the registry.
                                    SyncAccountInfo(vm.FundAccount, vm.SelectedCreditCloseAcctType);
                                    OperatorIsLogined = true;
                                    lock (_AccountsSync)
                                    {
                                        // Moving to -1 leaves no account current.
                                        // FundAccountListView_CurrentChanged ignores -1, so this
                                        // adds the account without logging it in.
                                        FundAccountListView?.MoveCurrentToPosition(-1);
                                    }
                                    FrameworkElement addfundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                    if (addfundaccount != null)
                                    {
                                        addfundaccount.Focus();
                                    }
                                }
                            };
                            // The dialog is wider when the English UI is active.
                            DefaultWindow window = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_FundAccountLogin"),
                                ShowInTaskbar = false,
                                ResizeMode = System.Windows.ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = vm,
                                Width = LocalizationHelper.Singleton.IsEn ? 354 : 320,
                                Height = 340
                            };
                            // Focus goes to the fund account box only when the dialog opens with
                            // an empty fund account.
                            window.Loaded += (sender, arg) =>
                            {
                                if (string.IsNullOrEmpty(vm.FundAccount))
                                {
                                    FrameworkElement addfundaccount = WPFHelper.FindElement<FrameworkElement>(window, "_fundaccount");
                                    if (addfundaccount != null)
                                    {
                                        addfundaccount.Focus();
                                    }
                                }
                            };
                            // Closing the dialog through its view model also returns focus to the
                            // main screen's fund account box.
                            vm.RequestClose += (a, b) =>
                            {
                                window.Close();
                                FrameworkElement addfundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                if (addfundaccount != null)
                                {
                                    addfundaccount.Focus();
                                }
                            };
                            window.ShowDialog();
                        });
                }
                return _AddFundAccountCommand;
            }
        }

        private ICommand _DeleteFundAccountCommand;
        /// <summary>
        /// Lets a logged-in operator remove remembered fund accounts. If the selected account is
        /// among those removed, it is logged out first, and the remaining list is saved to the
        /// registry.
        /// </summary>
        public ICommand DeleteFundAccountCommand
        {
            get
            {
                if (_DeleteFundAccountCommand == null)
                {
                    _DeleteFundAccountCommand = new RelayCommand(
                        (param) =>
                        {
                            if (OperatorIsLogined)
                            {
                                DeleteFundAccountViewModel vm = new DeleteFundAccountViewModel(_Accounts);
                                DefaultWindow window = new DefaultWindow
                                {
                                    Title = ResourcesHelper.GetResource("Res_DeleteFundAccount"),
                                    ShowInTaskbar = false,
                                    ResizeMode = System.Windows.ResizeMode.NoResize,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                    Owner = Application.Current.MainWindow,
                                    Content = vm,
                                    Width = 550,
                                    Height = 600
                                };
                                vm.DeleteComplteted += (o, e) =>
                                {
                                    lock (_AccountsSync)
                                    {
                                        // Deleted rows are only flagged IsDelete by the dialog.
                                        // The check must run before RemoveAll, or the selected
                                        // account could no longer be found.
                                        if (SelectedFundAccount != null && _Accounts.FirstOrDefault(x => x.FundAccount == SelectedFundAccount.FundAccount && x.IsDelete) != null)
                                        {
                                            FundAccountUnLogin();//清空当前选择的资金账户
                                        }
                                        _Accounts.RemoveAll(x => x.IsDelete);
                                        SaveLoginedFundAccount();
                                    }
                                };
                                vm.RequestClose += (a, b) =>
                                {
                                    window.Close();
                                    FrameworkElement adddeletefundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                    if (adddeletefundaccount != null)
                                    {
                                        adddeletefundaccount.Focus();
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
        /// Runs on the UI thread. With the operator already logged in, it logs the selected fund
        /// account in directly. Otherwise it opens the login dialog pre-filled with the fund
        /// account and operator number, and a failed or abandoned dialog clears the selection.
        /// </summary>
        private async void FundAccountLogin()
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (OperatorIsLogined)
                {
                    // The picker is disabled while the login and its follow-up queries run.
                    SelectFundAccountIsEnable = false;
                    DoFundAccountLogin();
                }
                else
                {
                    // The close-out account is set from the selection before the dialog opens, so
                    // the queries after a dialog login run on this account.
                    ClosePositionAccount.AcctType = SelectedFundAccount.AccountType;
                    ClosePositionAccount.Account = SelectedFundAccount.FundAccount;
                    // The password is passed empty, so the operator has to type it again here.
                    AddCreditFundAccountViewModel vm = new AddCreditFundAccountViewModel(SelectedFundAccount?.FundAccount, OperatorNo, "");
                    vm.FundAccount = ClosePositionAccount.Account;
                    // A successful dialog login sets the operator state and starts the same four
                    // queries as DoFundAccountLogin. Any other result clears SelectedFundAccount.
                    vm.CreditFundAccountLoginResultChanged += (o, e) =>
                    {
                        if (vm.LoginResult == 0)
                        {
                            OperatorNo = vm.OpAccount;
                            OperatorPasswd = vm.OpPassword;
                            OperatorIsLogined = true;
                            CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizTradeAcctInfo() { m_strAcctType = vm.SelectedCreditCloseAcctType, m_strAcct = vm.FundAccount, m_listStockAcct = vm.GetStockaccts(), m_bLoginFlag = true });
                            FundAccountInfoQuery();
                            QueryCreditAsset();
                            QueryCreditCompacts();
                            QueryCreditPosition();
                            vm.CloseCommand.Execute(null);
                            FrameworkElement fundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                            if (fundaccount != null)
                            {
                                fundaccount.Focus();
                            }
                        }
                        else
                        {
                            SelectedFundAccount = null;
                        }
                    };
                    DefaultWindow window = new DefaultWindow
                    {
                        Title = ResourcesHelper.GetResource("Res_FundAccountLogin"),
                        ShowInTaskbar = false,
                        ResizeMode = System.Windows.ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = vm,
                        Width = LocalizationHelper.Singleton.IsEn ? 354 : 320,
                        Height = 340
                    };
                    // Focus goes to the first thing the user must still type: the password box
                    // when the fund account is blank, the operator number when that is blank, or
                    // the password when only it is blank.
                    window.Loaded += (sender, arg) =>
                    {
                        if (vm.FundAccount.IsNullOrEmptyOrWhiteSpace())
                        {
                            FrameworkElement oldpasswd = WPFHelper.FindElement<FrameworkElement>(window, "_password");
                            if (oldpasswd != null)
                            {
                                oldpasswd.Focus();
                            }
                        }
                        else if (vm.OpAccount.IsNullOrEmptyOrWhiteSpace())
                        {
                            FrameworkElement opaccount = WPFHelper.FindElement<FrameworkElement>(window, "_opaccount");
                            if (opaccount != null)
                            {
                                opaccount.Focus();
                            }
                        }
                        else if (vm.OpPassword.IsNullOrEmptyOrWhiteSpace())
                        {
                            FrameworkElement oldpasswd = WPFHelper.FindElement<FrameworkElement>(window, "_password");
                            if (oldpasswd != null)
                            {
                                oldpasswd.Focus();
                            }
                        }
                    };
                    // The selection is cleared both on RequestClose and on the window's Closed
                    // event. A window shut through its own close button therefore also drops a
                    // selection that never logged in.
                    vm.RequestClose += (a, b) =>
                    {
                        window.Close();
                        FrameworkElement fundaccount = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                        if (fundaccount != null)
                        {
                            fundaccount.Focus();
                        }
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
        /// Ends the busy login state and resets every displayed field and list. The reset also
        /// clears SelectedFundAccount, so the next pick is treated as a first selection.
        /// </summary>
        private void FundAccountUnLogin()
        {
            FundAccountIsLogined = false;
            ResetDisplayParam();
        }

        /// <summary>
        /// Remembered fund accounts live in one string value under this key in the current user's
        /// registry hive.
        /// </summary>
        private const string regKey = @"Software\WCATSWPF\A5CreditAlgoClosePositionEx";
        private const string loginedFundAccountKey = "loginedFundAccountEx";
        /// <summary>
        /// Opens the key for writing and creates it when it does not exist yet, then writes the
        /// whole list as one string.
        /// </summary>
        private void SaveLoginedFundAccount()
        {
            Microsoft.Win32.RegistryKey rKey = null;
            using (rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey, true))
            {
                if (rKey == null)
                {
                    rKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(regKey);
                }
                rKey.SetValue(loginedFundAccountKey, ParseLoginedAccountToString());
            }
        }

        /// <summary>
        /// A missing key or value leaves the list empty.
        /// </summary>
        private void LoadLoginedFundAccount()
        {
            using (Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKey))
            {
                if (rKey != null)
                {
                    ParseLoginedAccountToViewModel(rKey.GetValue(loginedFundAccountKey)?.ToString());
                }
            }
        }

        /// <summary>
        /// Each record is separated by ';' and has four comma fields: type, account, name and
        /// branch. Records without exactly four fields are skipped. For example,
        /// "T,123,Name,Branch;" splits into a valid record and an empty one, and only the first is
        /// added.
        /// </summary>
        private void ParseLoginedAccountToViewModel(string regValue)
        {
            if (regValue != null && regValue.Length > 0)
            {
                var accounts = regValue.Split(';');
                if (accounts.Length > 0)
                {
                    foreach (var item in accounts)
                    {
                        var account = item.Split(',');
                        if (account.Length == 4)
                        {
                            AccountInfoViewModel vm = new AccountInfoViewModel
                            {
                                AccountType = account[0],
                                FundAccount = account[1],
                                AccountName = account[2],
                                BranchName = account[3],
                            };
                            lock (_AccountsSync)
                            {
                                _Accounts.Add(vm);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the string the parser reads back: each account adds "type,account,name,branch;".
        /// A name or branch that contains a comma or semicolon would not round-trip, because the
        /// parser then finds the wrong number of fields.
        /// </summary>
        private string ParseLoginedAccountToString()
        {
            string regValue = string.Empty;
            foreach (var item in _Accounts)
            {
                regValue += item.AccountType + "," + item.FundAccount + "," + item.AccountName + "," + item.BranchName + ";";
            }
            if (regValue.Length > 0)
            {
                regValue.TrimEnd(';');
            }
            return regValue;
        }

        SyncNeedListCollecitonView _CreditPositionView;
        public SyncNeedListCollecitonView CreditPositionView
        {
            get
            {
                return _CreditPositionView;
            }
            set
            {
                if (_CreditPositionView != value)
                {
                    _CreditPositionView = value;
                    OnPropertyChanged("CreditPositionView");
                }
            }
        }

        SyncNeedListCollecitonView _CreditAssetCompactsView;
        public SyncNeedListCollecitonView CreditAssetCompactsView
        {
            get
            {
                return _CreditAssetCompactsView;
            }
            set
            {
                if (_CreditAssetCompactsView != value)
                {
                    _CreditAssetCompactsView = value;
                    OnPropertyChanged("CreditAssetCompactsView");
                }
            }
        }

        SyncNeedListCollecitonView _CreditSecuCompactsView;
        public SyncNeedListCollecitonView CreditSecuCompactsView
        {
            get
            {
                return _CreditSecuCompactsView;
            }
            set
            {
                if (_CreditSecuCompactsView != value)
                {
                    _CreditSecuCompactsView = value;
                    OnPropertyChanged("CreditSecuCompactsView");
                }
            }
        }

        protected AccountCreditFundViewModel _AccountCreditFund;
        public AccountCreditFundViewModel Fund
        {
            get
            {
                return _AccountCreditFund;
            }
            set
            {
                if (_AccountCreditFund != value)
                {
                    _AccountCreditFund = value;
                    OnPropertyChanged("Fund");
                }
            }
        }

        private ObservableCollection<PositionViewModel> _CreditSecuCompactList;
        public ObservableCollection<PositionViewModel> CreditSecuCompactList
        {
            get
            {
                return _CreditSecuCompactList;
            }
            set
            {
                if (_CreditSecuCompactList != value)
                {
                    _CreditSecuCompactList = value;
                    OnPropertyChanged("CreditSecuCompactList");
                }
            }
        }

        /// <summary>
        /// Refills the stock account list from the locally known stock accounts of the close-out
        /// account, then asks the server for the account details. On success it updates AccountInfo
        /// and adds the account to the remembered list if it is new; otherwise it shows the login
        /// error.
        /// </summary>
        private async void FundAccountInfoQuery()
        {
            if (StockAccountList == null)
            {
                return;
            }
            // The stock account list is cleared under its lock even when no stock accounts follow,
            // so an account without any shows an empty list.
            lock (QueryStockAccountSyncObject)
            {
                StockAccountList.Clear();
            }
            List<WCATSWPF.DataModel.ModelStockAccount> stockAccts = WHelper.GetStockAccts(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
            if (stockAccts != null && stockAccts.Count() > 0)
            {
                lock (QueryStockAccountSyncObject)
                {
                    stockAccts.ForEach(x => StockAccountList.Add(new StockAccountViewModel { StockAccount = x.StockAcct, Exchange = x.Exchange, MainFlag = x.MainFlag }));
                }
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
                AccountInfo.FundAccount = ClosePositionAccount.Account;
                lock (_AccountsSync)
                {
                    // Accounts are matched by fund account number only, so the same number under
                    // another account type is not added twice.
                    if (_Accounts.FirstOrDefault(x => x.FundAccount == ClosePositionAccount.Account) == null)
                    {
                        AccountInfoViewModel accountViewModel = new AccountInfoViewModel
                        {
                            AccountType = ClosePositionAccount.AcctType,
                            FundAccount = ClosePositionAccount.Account,
                            AccountName = AccountInfo?.ClientName,
                            BranchName = AccountInfo?.BranchName
                        };
                        _Accounts.Add(accountViewModel);
                    }
                    // Saving happens after every successful query, even when the account was
                    // already in the list.
                    SaveLoginedFundAccount();
                }
            }
            else
            {
                // The error box is shown through the dispatcher, so it appears on the UI thread.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.MessageBoxDlg) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), isShowClose: true);
                }));
            }
        }

        /// <summary>
        /// Looks up the details of a newly added account and adds it to the remembered list if it
        /// is new. A failed lookup adds nothing and shows no message.
        /// </summary>
        private async void SyncAccountInfo(string acct, string acctType)
        {
            var ret = await CATSAwaitAdapter.QueryAccountInfo(acctType, acct);
            if (ret.nRetCode == 0)
            {
                AccountInfoViewModel currentAccount = new AccountInfoViewModel();
                currentAccount.BranchNo = ret.retVal.branchNo;
                currentAccount.BranchName = ret.retVal.branchName;
                currentAccount.ClientName = ret.retVal.clientName;
                currentAccount.ClientStatus = ret.retVal.clientStatus;
                currentAccount.FullName = ret.retVal.fullName;
                currentAccount.FundAccount = acct;
                lock (_AccountsSync)
                {
                    if (_Accounts.FirstOrDefault(x => x.FundAccount == acct) == null)
                    {
                        AccountInfoViewModel accountViewModel = new AccountInfoViewModel
                        {
                            AccountType = acctType,
                            FundAccount = acct,
                            AccountName = currentAccount.ClientName,
                            BranchName = currentAccount.BranchName
                        };
                        _Accounts.Add(accountViewModel);
                    }
                    SaveLoginedFundAccount();
                }
            }
        }

        //获取持仓
        private async void QueryCreditPosition()
        {
            // Nothing is queried until a close-out account number is set.
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            // Re-entry guard: a second request while a position query is running is dropped, not
            // queued.
            if (IsQueryingPosition)
            {
                return;
            }
            IsQueryingPosition = true;
            var ret = await CATSCreditClosePositionAdapter.QueryPosition(ClosePositionAccount.AcctType, ClosePositionAccount.Account, "");
            // Both position lists are cleared and refilled in one dispatcher action, so a failed
            // or empty result leaves them empty rather than stale.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryStockPositionsSyncObject)
                {
                    PositionList.Clear();
                    QueryStockPositions.Clear();
                }
                if (ret.nRetCode == 0 && ret.retVal.Count > 0)
                {
                    foreach (var item in ret.retVal)
                    {
                        PositionViewModel positionSymbolName = new PositionViewModel();
                        AccountStockPositionViewModel positionItem = new AccountStockPositionViewModel();
                        positionSymbolName.FullSymbol = item.symbol;
                        // PositionList feeds the symbol picker and the asset-compact quantity
                        // calculation. It keeps the enabled quantity as text and the last price,
                        // while QueryStockPositions holds the full grid row.
                        positionSymbolName.EnabledQty = item.enabledQty.ToString();
                        positionSymbolName.Exchange = WHelper.GetCommodityExchange(item.symbol);
                        double prevClosePrice = WHelper.GetPrevClosePrice(item.symbol); //昨收
                        positionItem.SymbolFull = item.symbol;
                        positionItem.SymbolName = item.stockName;
                        positionItem.BeginQty = item.beginQty;
                        positionItem.CurrentQty = item.currentQty;
                        positionItem.EnabledQty = item.enabledQty;
                        positionItem.FrozenQty = item.frozenQty;
                        positionItem.RealBuyQty = item.realBuyQty;
                        positionItem.RealSellQty = item.realSellQty;
                        var pricePrecision = WHelper.GetPricePrecision(item.symbol);
                        var pricePrecisionString = "f" + pricePrecision.ToString();
                        positionItem.PrevClosePrice = new Common.UIPrice(prevClosePrice, prevClosePrice, pricePrecisionString);
                        // A zero cost or last price is shown as NaN instead of a real zero price.
                        positionItem.CostPrice = item.costPrice == 0 ? new Common.UIPrice(double.NaN) : new Common.UIPrice(item.costPrice, item.costPrice, pricePrecisionString);
                        positionItem.LastPrice = item.lastPrice == 0 ? new Common.UIPrice(double.NaN) : new Common.UIPrice(item.lastPrice, prevClosePrice, pricePrecisionString);
                        // Price change is last price minus previous close. For example, last 10.50
                        // and previous close 10.00 give 0.50, shown at the symbol's price
                        // precision.
                        positionItem.ZD = (item.lastPrice == 0 || prevClosePrice == 0) ? new Common.UIPrice(double.NaN) : new Common.UIPrice(item.lastPrice - prevClosePrice, 0, pricePrecisionString);
                        // Change ratio rounded to four decimals and shown with the "p2" format.
                        // For example, (10.50 − 10.00) / 10.00 = 0.05, which shows as 5.00%.
                        double RnFValue = (item.lastPrice == 0 || prevClosePrice == 0) ? double.NaN : Math.Round((item.lastPrice - prevClosePrice) / prevClosePrice, 4);
                        positionItem.RnF = new Common.UIPrice(RnFValue, 0, "p2");
                        positionItem.MarketValue = new Common.UIPrice(item.marketValue, item.marketValue, "n" + pricePrecision.ToString());
                        positionItem.Pnl = new Common.UIPrice(item.incomeBalance, 0, "n" + pricePrecision.ToString());
                        // Profit ratio against cost. For example, last 12 and cost 10 give 0.2,
                        // shown as 20.00%. A zero last price or cost gives NaN.
                        double ProfitRateValue = (item.lastPrice == 0 || item.costPrice == 0) ? double.NaN : ((item.lastPrice - item.costPrice) / item.costPrice);
                        positionItem.ProfitRate = new Common.UIPrice(ProfitRateValue, 0, "p2");
                        // The picker entry takes the last price from the UI price, so
                        // ConvertSelectedAssetCompactsQty divides by the same number the grid
                        // shows.
                        positionSymbolName.lastPrice = positionItem.LastPrice.Value;
                        lock (QueryStockPositionsSyncObject)
                        {
                            PositionList.Add(positionSymbolName);
                            QueryStockPositions.Add(positionItem);
                        }
                    }
                }
                // Makes WPF re-check command CanExecute, so RefreshCurrentPageCommand comes back
                // once the query is done.
                CommandManager.InvalidateRequerySuggested();
            }));
            // The busy flag is cleared after the dispatcher action has run, and the picker is then
            // re-enabled if no other query is still running.
            IsQueryingPosition = false;
            SelectFundAccountIsEnable = IsFundAccountEnable();
        }
        //资产查询
        private async void QueryCreditAsset()
        {
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            if (IsQueryingAsset)
            {
                return;
            }
            IsQueryingAsset = true;
            // Same busy-guard pattern as the position query. The fund view model is reset under
            // its lock and filled only when the query succeeds.
            var ret = await CATSCreditClosePositionAdapter.QueryCreditAsset(ClosePositionAccount.AcctType, ClosePositionAccount.Account, "0");
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryAssetSyncObject)
                {
                    Fund.Reset();
                }
                if (ret.nRetCode == 0)
                {
                    AssetUtils.CopyCreditFundEx(Fund, ret.retVal);
                }
                CommandManager.InvalidateRequerySuggested();
            }));
            IsQueryingAsset = false;
            SelectFundAccountIsEnable = IsFundAccountEnable();
        }
        //负债查询
        private async void QueryCreditCompacts()
        {
            // Same guard pattern as the other queries. The busy flag is cleared whether or not the
            // result was null.
            if (ClosePositionAccount == null || ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            if (IsQueryingCompact)
            {
                return;
            }
            IsQueryingCompact = true;
            // A failed query gives null and leaves the lists as they are.
            List<AccountCreditCompactViewModel> compacts = await CATSCreditCompactAdapter.Query(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
            if (compacts != null)
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryCreditAssetCompactsSyncObject)
                {
                    QueryCreditAssetCompacts.Clear();
                    // Compacts with Compact_type "0" go to the asset-compact list and those with
                    // "1" to the securities-compact list. Other types appear in neither.
                    QueryCreditAssetCompacts.InsertRange(compacts.Where(x => x.Compact_type == "0").ToList());
                }
                lock (QueryCreditSecuCompactsSyncObject)
                {
                    QueryCreditSecuCompacts.Clear();
                    QueryCreditSecuCompacts.InsertRange(compacts.Where(x => x.Compact_type == "1").ToList());
                }
                // With MQHQ chosen, the symbol picker is rebuilt from the distinct symbols of the
                // fresh securities compacts. SelectedOperateTypeChanged skips this step while the
                // query is still running and leaves it to this code.
                if (SelectedOperateType != null && SelectedOperateType.OperateType == "MQHQ")
                {
                    List<string> fullSymbols = new List<string>();
                    lock (QueryCreditSecuCompactsSyncObject)
                    {
                        fullSymbols = QueryCreditSecuCompacts.Select(x => x.FullSymbol).Distinct().ToList();
                    }
                    CreditSecuCompactList.Clear();
                    foreach (var symbol in fullSymbols)
                    {
                        PositionViewModel position = new PositionViewModel
                        {
                            FullSymbol = symbol
                        };
                        CreditSecuCompactList.Add(position);
                    }
                }
                CommandManager.InvalidateRequerySuggested();
            }));
            IsQueryingCompact = false;
            SelectFundAccountIsEnable = IsFundAccountEnable();
        }

        /// <summary>
        /// Busy flags for the three queries. They are read by the refresh command's CanExecute and
        /// by IsFundAccountEnable.
        /// </summary>
        private bool IsQueryingAsset { get; set; }
        private bool IsQueryingPosition { get; set; }
        private bool IsQueryingCompact { get; set; }

        private ICommand _RefreshCurrentPageCommand;
        /// <summary>
        /// Re-runs only the query behind the visible tab, at most once every 2 seconds per tab.
        /// CanExecute is false while any query is running.
        /// </summary>
        public ICommand RefreshCurrentPageCommand
        {
            get
            {
                if (_RefreshCurrentPageCommand == null)
                {
                    _RefreshCurrentPageCommand = new RelayCommand(
                        (param) =>
                        {
                            if (TabSelectedIndex == (int)Tabindex.Asset)
                            {
                                // MinValue means never refreshed. For example, a click 1.5 s after
                                // the last asset refresh is ignored, and a click at 2 s or later
                                // runs it.
                                if (_LatestRefreshAssetTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshAssetTime).TotalSeconds >= 2)
                                {
                                    QueryCreditAsset();
                                    _LatestRefreshAssetTime = DateTime.Now;
                                }
                            }
                            else if (TabSelectedIndex == (int)Tabindex.Position)
                            {
                                if (_LatestRefreshPositionTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshPositionTime).TotalSeconds >= 2)
                                {
                                    QueryCreditPosition();
                                    _LatestRefreshPositionTime = DateTime.Now;
                                    // The extra requery runs through the position view's
                                    // dispatcher on the UI thread.
                                    CreditPositionView.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        CommandManager.InvalidateRequerySuggested();
                                    }));
                                }
                            }
                            else if (TabSelectedIndex == (int)Tabindex.AssetCompact || TabSelectedIndex == (int)Tabindex.SecuCompact)
                            {
                                if (_LatestRefreshCompactTime == DateTime.MinValue || (DateTime.Now - _LatestRefreshCompactTime).TotalSeconds >= 2)
                                {
                                    QueryCreditCompacts();
                                    _LatestRefreshCompactTime = DateTime.Now;
                                }
                            }
                        }, (param) =>
                        {
                            return !IsQueryingAsset && !IsQueryingPosition && !IsQueryingCompact;
                        });
                }
                return _RefreshCurrentPageCommand;
            }
        }

        #region 刷新最后时间请求时间
        private DateTime _LatestRefreshAssetTime = DateTime.MinValue;
        private DateTime _LatestRefreshPositionTime = DateTime.MinValue;
        private DateTime _LatestRefreshCompactTime = DateTime.MinValue;
        #endregion

        /// <summary>
        /// Holds a Tabindex value: 0 asset, 1 position, 2 asset compacts, 3 securities compacts, 4
        /// sub-orders.
        /// </summary>
        int _TabSelectedIndex;
        public int TabSelectedIndex
        {
            get { return _TabSelectedIndex; }
            set
            {
                this.UpdateProperty(ref _TabSelectedIndex, value);
            }
        }

        ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand(
                        (o) =>
                        {
                            if (OperatorIsLogined)
                            {
                                // The command parameter selects the import target when it is a
                                // CreditAlgoCloseCSVImportTargetType. Any other parameter falls
                                // back to target 0.
                                DoImportCSVFile((CreditAlgoCloseCSVImportTargetType)((o is CreditAlgoCloseCSVImportTargetType) ? (int)(CreditAlgoCloseCSVImportTargetType)o : 0));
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

        private readonly static string _FileFileConfigKey = "_CreditAlgoCloseCSVFileName_";
        /// <summary>
        /// Picks a CSV file and opens the import window for the chosen target, handing it the
        /// operator's credentials. The file name is stored in configuration when the window closes.
        /// </summary>
        private void DoImportCSVFile(CreditAlgoCloseCSVImportTargetType targetType)
        {
            string fileName = string.Empty;

            //弹出文件选择框
            if (string.IsNullOrEmpty(fileName))
            {
                // fileName always starts empty, so the file dialog is always shown.
                System.Windows.Forms.OpenFileDialog openFileDlg = new System.Windows.Forms.OpenFileDialog()
                {
                    Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*",
                    FilterIndex = 1,
                    Multiselect = false
                };

                if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = openFileDlg.FileName;
                }
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                CreditAlgoCloseCSVImportViewModel viewModel = new CreditAlgoCloseCSVImportViewModel(targetType);
                viewModel.OperatorNo = OperatorNo;
                viewModel.OperatorPasswd = OperatorPasswd;
                viewModel.FileName = fileName;
                DefaultWindow window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_BatchImportTheTwoFinancialAlgorithmsToClosePositions"),
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsZh ? 660 : 780,
                    Height = 600,
                    Content = viewModel,
                    ResizeMode = System.Windows.ResizeMode.NoResize
                };
                viewModel.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                // The file name is saved only after the window has closed, so a file changed
                // inside the import window is the one stored.
                window.Closed += (o, e) =>
                {
                    WHelper.ModifyConfiguration(_FileFileConfigKey, viewModel.FileName);
                };
                window.ShowDialog();
            }
        }

        #region 过滤器

        #region 状态过滤器

        /// <summary>
        /// These resource keys are both the text of the status filter check boxes and the values
        /// the filter command matches them back against.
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
        private static string _WrapStatusStopAndFinishText
        {
            get
            {
                return "Res_StopTargetVolumeComplete";
            }
        }
        private static string _WrapStatusStopAndRemainText
        {
            get
            {
                return "Res_StopTargetRemaining";
            }
        }

        /// <summary>
        /// Built once on first read. Every box starts unchecked, which means no status filter.
        /// </summary>
        private IList<AlgoFilterItem> _WrapStatusFilterItems;
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>()
                    {
                        new AlgoFilterItem( false, _WrapStatusReadyText),
                        new AlgoFilterItem( false, _WrapStatusExecutingText),
                        new AlgoFilterItem( false, _WrapStatusStopAndFinishText),
                        new AlgoFilterItem( false, _WrapStatusStopAndRemainText)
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
        /// Null means no status filter. Otherwise it holds the WrapedStatus values whose boxes are
        /// checked.
        /// </summary>
        private List<int> WrapStatusFilter { get; set; }
        private ICommand _WrapStatusFilterSourceUpdatedCommand;
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand(
                        (o) =>
                        {
                            // Each checked box adds its status. With none checked the filter
                            // becomes null, and HasSetWrapStatusFilter follows whether a filter is
                            // now active.
                            List<int> wrapStatusFilter = new List<int>();
                            foreach (var x in WrapStatusFilterItems)
                            {
                                if ((string)x.FilterProperty == _WrapStatusReadyText)
                                {
                                    if (x.IsChecked)
                                    {
                                        wrapStatusFilter.Add((int)AlgoInstanceViewModel.WrapedStatus.Ready);
                                    }
                                }
                                else if ((string)x.FilterProperty == _WrapStatusExecutingText)
                                {
                                    if (x.IsChecked)
                                    {
                                        wrapStatusFilter.Add((int)AlgoInstanceViewModel.WrapedStatus.Executing);
                                    }
                                }
                                else if ((string)x.FilterProperty == _WrapStatusStopAndFinishText)
                                {
                                    if (x.IsChecked)
                                    {
                                        wrapStatusFilter.Add((int)AlgoInstanceViewModel.WrapedStatus.StopAndFinish);
                                    }
                                }
                                else if ((string)x.FilterProperty == _WrapStatusStopAndRemainText)
                                {
                                    if (x.IsChecked)
                                    {
                                        wrapStatusFilter.Add((int)AlgoInstanceViewModel.WrapedStatus.StopAndRemain);
                                    }
                                }

                            }
                            if (wrapStatusFilter.Count == 0)
                            {
                                WrapStatusFilter = null;
                            }
                            else
                            {
                                WrapStatusFilter = wrapStatusFilter;
                            }
                            HasSetWrapStatusFilter = WrapStatusFilter != null;
                            // After 50 ms the instance list is re-filtered on the UI thread.
                            Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(UpdateFilter)));
                        });
                }
                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }
        #endregion

        #region 消息过滤器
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
        private IList<AlgoFilterItem> _MessageFilterItems;
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>()
                    {
                        new AlgoFilterItem( false, _MessageNormalText),
                        new AlgoFilterItem( false, _MessageWarnText)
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
        /// Null means no message filter. Otherwise it holds the checked message levels.
        /// </summary>
        private List<MessageLevel> MessageLevelFilter { get; set; }
        private ICommand _MessageLevelFilterSourceUpdatedCommand;
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand(
                        (o) =>
                        {
                            // The local list has the same name as the property; the property is
                            // reached through "this." below. Checking none clears the filter.
                            List<MessageLevel> MessageLevelFilter = new List<MessageLevel>();
                            foreach (var x in MessageFilterItems)
                            {
                                if ((string)x.FilterProperty == _MessageNormalText)
                                {
                                    if (x.IsChecked)
                                    {
                                        MessageLevelFilter.Add(MessageLevel.Normal);
                                    }
                                }
                                else if ((string)x.FilterProperty == _MessageWarnText)
                                {
                                    if (x.IsChecked)
                                    {
                                        MessageLevelFilter.Add(MessageLevel.Warn);
                                    }
                                }
                            }

                            if (MessageLevelFilter.Count == 0)
                            {
                                this.MessageLevelFilter = null;
                            }
                            else
                            {
                                this.MessageLevelFilter = MessageLevelFilter;
                            }
                            HasSetMessageFilter = this.MessageLevelFilter != null;
                            Task.Delay(50).ContinueWith(x => Application.Current.Dispatcher.BeginInvoke(new Action(UpdateFilter)));
                        });
                }
                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }
        #endregion
        #endregion

        #region ENUM

        /// <summary>
        /// Order of the tabs on the screen. The operate-type change, double click and refresh
        /// command switch or test tabs by these values.
        /// </summary>
        private enum Tabindex
        {
            Asset = 0,
            Position = 1,
            AssetCompact = 2,
            SecuCompact = 3,
            SubOrder = 4
        }

        #endregion

        #region 操作类型

        ObservableCollection<OperateTypeViewModel> _OperateTypeList;
        public ObservableCollection<OperateTypeViewModel> OperateTypeList
        {
            get
            {
                return _OperateTypeList;
            }
            set
            {
                if (_OperateTypeList != value)
                {
                    _OperateTypeList = value;
                    OnPropertyChanged("OperateTypeList");
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        OperateTypeViewModel _SelectedOperateType;
        /// <summary>
        /// Every change resets the dependent selections and tabs through
        /// SelectedOperateTypeChanged, then revalidates the order.
        /// </summary>
        public OperateTypeViewModel SelectedOperateType
        {
            get
            {
                return _SelectedOperateType;
            }
            set
            {
                if (_SelectedOperateType != value)
                {
                    _SelectedOperateType = value;
                    OnPropertyChanged("SelectedOperateType");
                    SelectedOperateTypeChanged();
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        /// <summary>
        /// Resets the symbol, compact type, order type and quantity while keeping the operate type.
        /// It then offers the compact types that fit the new operate type and switches to the
        /// matching tab.
        /// </summary>
        private void SelectedOperateTypeChanged()
        {
            ResetSelectedParam(false);
            if (SelectedOperateType == null)
            {
                return;
            }
            // MQHQ works from securities compacts, so the symbol picker lists the distinct symbols
            // of those compacts.
            if (SelectedOperateType.OperateType == "MQHQ")  //  卖券还券
            {
                CreditSecuCompactList.Clear();
                CompactTypeList = new ObservableCollection<CompactTypeViewModel>
                {
                    new CompactTypeViewModel{ CompactType="PTRQ" },   //普通融券
                    new CompactTypeViewModel{ CompactType="ZXRQ" }                      //专项融券
                };
                // While a compact query is running, the picker stays empty here; the query fills
                // it when it finishes with MQHQ still selected.
                if (!IsQueryingCompact)
                {
                    List<string> fullSymbols = new List<string>();
                    lock (QueryCreditSecuCompactsSyncObject)
                    {
                        fullSymbols = QueryCreditSecuCompacts.Select(x => x.FullSymbol).Distinct().ToList();
                    }
                    foreach (var symbol in fullSymbols)
                    {
                        PositionViewModel position = new PositionViewModel
                        {
                            FullSymbol = symbol
                        };
                        CreditSecuCompactList.Add(position);
                    }
                }
                TabSelectedIndex = (int)Tabindex.SecuCompact;
            }
            else if (SelectedOperateType.OperateType == "MQHK") //资金还款
            {
                // MQHK uses the asset-compact tab. Its symbol picker is not rebuilt here.
                CompactTypeList = new ObservableCollection<CompactTypeViewModel>
                {
                    new CompactTypeViewModel{ CompactType="PTRZ" },   //普通融资
                    new CompactTypeViewModel{ CompactType="ZXRZ" }                      //专项融资
                };
                TabSelectedIndex = (int)Tabindex.AssetCompact;
            }
            else if (SelectedOperateType.OperateType == "MQCK")   // 卖券出库
            {
                // MQCK has one compact type, which is selected at once. The order type is cleared
                // because CheckOrderParamIsValid does not look at it for MQCK.
                CompactTypeList = new ObservableCollection<CompactTypeViewModel>
                {
                    new CompactTypeViewModel{ CompactType="HYBH" }                                       //合约编号
                };
                SelectedCompactType = CompactTypeList.First();
                SelectedOrderType = null;
                TabSelectedIndex = (int)Tabindex.Position;
            }
        }

        OrderTypeViewModel _SelectedOrderType;
        /// <summary>
        /// Every change updates which compact rows can be ticked, then revalidates the order.
        /// </summary>
        public OrderTypeViewModel SelectedOrderType
        {
            get
            {
                return _SelectedOrderType;
            }
            set
            {
                if (_SelectedOrderType != value)
                {
                    _SelectedOrderType = value;
                    OnPropertyChanged("SelectedOrderType");
                    SelectedOrderTypeChanged();
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        private ObservableCollection<OrderTypeViewModel> _OrderTypeList;
        public ObservableCollection<OrderTypeViewModel> OrderTypeList
        {
            get
            {
                return _OrderTypeList;
            }
            set
            {
                if (_OrderTypeList != value)
                {
                    _OrderTypeList = value;
                    OnPropertyChanged("OrderTypeList");
                }
            }
        }
        /// <summary>
        /// Sets which compact rows can be ticked. ZDGH under MQHQ allows only the chosen symbol's
        /// securities compacts, and under MQHK allows every asset compact once a symbol is chosen.
        /// SXGH locks and unticks all rows.
        /// </summary>
        private void SelectedOrderTypeChanged()
        {
            if (SelectedOrderType == null || SelectedOperateType == null)
            {
                return;
            }
            if (SelectedOrderType.OrderType == "ZDGH") //自动归还
            {
                if (SelectedOperateType.OperateType == "MQHQ")
                {
                    if (SelectedSymbol != null && SelectedSymbol.FullSymbol.Length > 0)
                    {
                        lock (QueryCreditSecuCompactsSyncObject)
                        {
                            // Both lists come from a ToList copy, so every row gets a definite
                            // editable state.
                            QueryCreditSecuCompacts.ToList().Where(x => x.FullSymbol == SelectedSymbol.FullSymbol).ToList().ForEach(x => x.IsCurrentEditable = true);
                            QueryCreditSecuCompacts.ToList().Where(x => x.FullSymbol != SelectedSymbol.FullSymbol).ToList().ForEach(x => x.IsCurrentEditable = false);
                        }
                    }
                }
                else if (SelectedOperateType.OperateType == "MQHK")
                {
                    if (SelectedSymbol != null && SelectedSymbol.FullSymbol.Length > 0)
                    {
                        lock (QueryCreditSecuCompactsSyncObject)
                        {
                            QueryCreditAssetCompacts.ToList().ForEach(x => x.IsCurrentEditable = true);
                        }
                    }
                }
            }
            else if (SelectedOrderType.OrderType == "SXGH") //手动归还
            {
                // Unticking every row under SXGH leaves no compact ids to send.
                // GetSelectedAssetCompactId and GetSelectedSecuCompactId also return empty strings
                // for SXGH.
                lock (QueryCreditSecuCompactsSyncObject)
                {
                    QueryCreditSecuCompacts.ToList().ForEach(x => { x.IsCurrentEditable = false; x.IsSelected = false; });
                }
                lock (QueryCreditSecuCompactsSyncObject)
                {
                    QueryCreditAssetCompacts.ToList().ForEach(x => { x.IsCurrentEditable = false; x.IsSelected = false; });
                }
            }
        }

        ObservableCollection<CompactTypeViewModel> _CompactTypeList;
        public ObservableCollection<CompactTypeViewModel> CompactTypeList
        {
            get
            {
                return _CompactTypeList;
            }
            set
            {
                if (_CompactTypeList != value)
                {
                    _CompactTypeList = value;
                    OnPropertyChanged("CompactTypeList");
                }
            }
        }

        PositionViewModel _SelectedSymbol;
        /// <summary>
        /// A new symbol resets its dependent values in order. MQCK takes the quantity and stock
        /// account from the position, then the editable rows are updated, the asset quantity is
        /// recomputed when the existing comment's condition holds, the order is revalidated, and
        /// both compact views are re-filtered.
        /// </summary>
        public PositionViewModel SelectedSymbol
        {
            get
            {
                return _SelectedSymbol;
            }
            set
            {
                if (_SelectedSymbol != value)
                {
                    _SelectedSymbol = value;
                    OnPropertyChanged("SelectedSymbol");
                    SelectedSymbolChanged();
                    SelectedOrderTypeChanged();
                    // Recomputing from the asset selection overwrites TargetQty, except under MQCK
                    // and MQHQ, which keep the value already set for them.
                    if (SelectedOperateType == null || (SelectedOperateType.OperateType != "MQCK" && SelectedOperateType.OperateType != "MQHQ"))
                    {
                        AssetCompactsSelectionManager_SelectionChanged();
                    }
                    OrderParamIsValid = CheckOrderParamIsValid();
                    // Both compact filters read SelectedSymbol or SelectedCompactType, so they are
                    // refreshed under their own locks after either changes.
                    lock (QueryCreditSecuCompactsSyncObject)
                    {
                        CreditSecuCompactsView.Refresh();
                    }
                    lock (QueryCreditAssetCompactsSyncObject)
                    {
                        CreditAssetCompactsView.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Only MQCK takes values from the chosen position. The target quantity becomes the whole
        /// enabled quantity, for example "800" becomes 800.
        /// </summary>
        private void SelectedSymbolChanged()
        {
            if (SelectedSymbol == null)
            {
                return;
            }
            if (SelectedOperateType == null)
            {
                return;
            }
            if (SelectedOperateType.OperateType == "MQCK")
            {
                TargetQty = SelectedSymbol.EnabledQty.ToInt();
            }
            if (StockAccountList == null)
            {
                return;
            }
            // The stock account is chosen from the symbol's exchange: first one whose MainFlag is
            // "1", otherwise the first account on that exchange. It stays null if the exchange has
            // none, which keeps an MQCK order invalid.
            if (SelectedOperateType != null && SelectedOperateType.OperateType == "MQCK")
            {
                SelectedStockAccount = StockAccountList.FirstOrDefault(x => x.Exchange == SelectedSymbol.Exchange && x.MainFlag == "1");
                if (SelectedStockAccount == null)
                {
                    SelectedStockAccount = StockAccountList.FirstOrDefault(x => x.Exchange == SelectedSymbol.Exchange);
                }
            }
        }

        private ObservableCollection<PositionViewModel> _PositionList;
        public ObservableCollection<PositionViewModel> PositionList
        {
            get
            {
                return _PositionList;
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

        CompactTypeViewModel _SelectedCompactType;
        /// <summary>
        /// Changing the compact type changes which source the compact filters accept, so both views
        /// are refreshed before the order is revalidated.
        /// </summary>
        public CompactTypeViewModel SelectedCompactType
        {
            get
            {
                return _SelectedCompactType;
            }
            set
            {
                if (_SelectedCompactType != value)
                {
                    _SelectedCompactType = value;
                    OnPropertyChanged("SelectedCompactType");
                    lock (QueryCreditSecuCompactsSyncObject)
                    {
                        CreditSecuCompactsView.Refresh();
                    }
                    lock (QueryCreditAssetCompactsSyncObject)
                    {
                        CreditAssetCompactsView.Refresh();
                    }
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        StockAccountViewModel _SelectedStockAccount;
        public StockAccountViewModel SelectedStockAccount
        {
            get
            {
                return _SelectedStockAccount;
            }
            set
            {
                if (_SelectedStockAccount != value)
                {
                    _SelectedStockAccount = value;
                    OnPropertyChanged("SelectedStockAccount");
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        private ObservableCollection<StockAccountViewModel> _StockAccountList;
        public ObservableCollection<StockAccountViewModel> StockAccountList
        {
            get
            {
                return _StockAccountList;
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

        AlgoParamViewModel _AlgoParam;
        /// <summary>
        /// Handlers move from the old algorithm view model to the new one, so only the current one
        /// drives start-time clamping and validation.
        /// </summary>
        public AlgoParamViewModel AlgoParam
        {
            get
            {
                return _AlgoParam;
            }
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
        /// When the algorithm's input parameters change, any start or begin time already in the
        /// past is moved to now. For Hong Kong symbols the end time is then reset.
        /// </summary>
        private void _AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InputParam")
            {
                if (e.PropertyName == "InputParam")
                {
                    AlgoParamViewModel vm = sender as AlgoParamViewModel;
                    if (vm != null && vm.InputParam != null)
                    {
                        foreach (var item in vm.InputParam)
                        {
                            if (item.ParamName == "startTime" || item.ParamName == "beginTime")
                            {
                                try
                                {
                                    if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)//时间类型
                                    {
                                        // Time-type parameters are compared as DateTime values. A
                                        // start at or before now becomes exactly now.
                                        if ((DateTime)item.Value <= DateTime.Now)
                                        {
                                            item.Value = DateTime.Now;
                                        }
                                    }
                                    else if (item is IntegerAlgoParam) //整数类型
                                    {
                                        // Integer parameters hold the time as HHmmss digits. For
                                        // example, at 10:30:15 the current time is 103015, and a
                                        // value of 93000 is raised to it.
                                        long currenttime = long.Parse(DateTime.Now.ToString("HHmmss"));
                                        if ((long)item.Value < currenttime)
                                        {
                                            item.Value = currenttime;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A value that fails to cast or parse is logged and the
                                    // parameter is left as it was.
                                    WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                                }
                            }
                        }
                    }
                }
                // IsHKSymbol covers both symbol kinds tested in WHelper. A null symbol is passed
                // straight to WHelper.
                if (IsHKSymbol(SelectedSymbol?.FullSymbol))
                {
                    InitEndTime();
                }
            }
        }

        private bool IsHKSymbol(string symbol)
        {
            return WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);
        }

        /// <summary>
        /// Sets the first parameter named "endTime" to one fixed value for Hong Kong symbols and
        /// another for all others. It uses the DateTime form for time-type parameters and the digit
        /// string for integer ones.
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
                            if (item is DateTimeHMAlgoParam || item is DateTimeHMSAlgoParam)//时间类型
                            {
                                item.Value = WHelper.ToDateTime(IsHKSymbol(SelectedSymbol?.FullSymbol) ? "160000" : "145500");
                            }
                            else if (item is IntegerAlgoParam) //整数类型
                            {
                                item.Value = IsHKSymbol(SelectedSymbol?.FullSymbol) ? "160000" : "145500";
                            }
                        }
                        catch (Exception ex)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Choosing another algorithm changes AlgoId, which CheckOrderParamIsValid requires to be
        /// non-empty.
        /// </summary>
        private void _AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            OrderParamIsValid = CheckOrderParamIsValid();
        }

        /// <summary>
        /// Clears every order input, unticks and locks every compact row, and clears the algorithm
        /// choice. The operate type is kept when resetOperateType is false. Runs through
        /// Dispatcher.Invoke, so it is synchronous and works from the start callbacks' threads too.
        /// </summary>
        private void ResetSelectedParam(bool resetOperateType = true)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                SelectedCompactType = null;
                // Each cleared setter triggers its own change logic and revalidation, so the
                // selections are reset in this order before the rows are unticked.
                SelectedSymbol = null;
                SelectedStockAccount = null;
                SelectedOrderType = null;
                TargetQty = 0;
                lock (QueryCreditSecuCompactsSyncObject)
                {
                    QueryCreditSecuCompacts.ToList().ForEach(x => { x.IsCurrentEditable = false; x.IsSelected = false; });
                }
                lock (QueryCreditAssetCompactsSyncObject)
                {
                    QueryCreditAssetCompacts.ToList().ForEach(x => { x.IsCurrentEditable = false; x.IsSelected = false; });
                }
                // Clearing IsSubmitting here ends the submitting state that ExecuteCommand set.
                IsSubmitting = false;
                if (resetOperateType)
                {
                    SelectedOperateType = null;
                }
                AlgoView.MoveCurrentToPosition(-1);
                AlgoParam.SelectedAlgoItem = null;
            }));
        }

        /// <summary>
        /// Full reset when a fund account is logged out: all queried data, the selected account and
        /// its info, and every order choice.
        /// </summary>
        private void ResetDisplayParam()
        {
            ResetAssetPositionCompact();
            SelectedCompactType = null;
            SelectedFundAccount = null;
            AccountInfo = null;
            SelectedSymbol = null;
            SelectedOperateType = null;
            AlgoView.MoveCurrentToPosition(-1);
            AlgoParam.SelectedAlgoItem = null;
        }

        /// <summary>
        /// Empties every queried list and the fund summary, each under the lock its bound view
        /// uses.
        /// </summary>
        private void ResetAssetPositionCompact()
        {
            lock (QueryStockAccountSyncObject)
            {
                StockAccountList.Clear();
            }
            lock (QueryStockPositionsSyncObject)
            {
                PositionList.Clear();
                QueryStockPositions.Clear();
            }
            lock (QueryCreditAssetCompactsSyncObject)
            {
                QueryCreditAssetCompacts.Clear();
            }
            lock (QueryCreditSecuCompactsSyncObject)
            {
                QueryCreditSecuCompacts.Clear();
            }
            lock (QueryAssetSyncObject)
            {
                Fund.Reset();
            }
        }

        ICommand _ResetCommand;
        public ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                {
                    _ResetCommand = new RelayCommand(
                        (param) =>
                        {
                            // The reset button clears the operate type as well.
                            ResetSelectedParam();
                        });
                }
                return _ResetCommand;
            }
        }

        /// <summary>
        /// Bound state of the submit button. Every order input setter and selection handler
        /// recomputes it through CheckOrderParamIsValid.
        /// </summary>
        private bool _OrderParamIsValid;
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

        private bool _IsSubmitting;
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

        /// <summary>
        /// Any change of the quantity revalidates the order, since a quantity of 0 is never valid.
        /// </summary>
        int _TargetQty;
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
        /// Comma-joined ids of the ticked asset compacts, for example "A1,A2". SXGH gives an empty
        /// string. SelectedOrderType is read without a null check, so it must be set.
        /// </summary>
        private string GetSelectedAssetCompactId()
        {
            string compactId = string.Empty;
            if (SelectedOrderType.OrderType == "SXGH") //手动归还
            {
                return compactId;
            }
            List<AccountCreditCompactViewModel> selectedItems = (CreditAssetCompactsView as AccountCreditCompactView).SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>().ToList();
            if (selectedItems != null && selectedItems.Count > 0)
            {
                foreach (var item in selectedItems)
                {
                    compactId += item.Compact_id + ",";
                }
            }
            compactId = compactId.TrimEnd(',');
            return compactId;
        }

        /// <summary>
        /// Same as GetSelectedAssetCompactId but for the ticked securities compacts.
        /// </summary>
        private string GetSelectedSecuCompactId()
        {
            string compactId = string.Empty;
            if (SelectedOrderType.OrderType == "SXGH") //手动归还
            {
                return compactId;
            }
            List<AccountCreditCompactViewModel> selectedItems = (CreditSecuCompactsView as AccountCreditCompactView).SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>().ToList();
            if (selectedItems != null && selectedItems.Count > 0)
            {
                foreach (var item in selectedItems)
                {
                    compactId += item.Compact_id + ",";
                }
            }
            compactId = compactId.TrimEnd(',');
            return compactId;
        }

        /// <summary>
        /// The order needs an account, compact type, symbol, positive quantity and a non-empty
        /// algorithm id. MQCK also needs a stock account and no order type. Other operate types
        /// need an order type. SXGH needs nothing more, while ZDGH needs at least one ticked
        /// compact of the matching kind.
        /// </summary>
        private bool CheckOrderParamIsValid()
        {
            bool ret = false;
            if (SelectedOperateType != null)
            {
                ret = (ClosePositionAccount != null)
                    && (SelectedCompactType != null)
                    && (SelectedSymbol != null)
                    && (TargetQty > 0)
                    && (AlgoParam != null && AlgoParam.AlgoId.Length > 0);
                // MQCK returns here, before the order type is looked at.
                if (SelectedOperateType.OperateType == "MQCK")
                {
                    ret &= (SelectedStockAccount != null);
                    return ret;
                }
                if (SelectedOrderType == null)
                {
                    return false;
                }
                if (SelectedOrderType.OrderType == "SXGH") //手动归还
                {
                    return ret;
                }
                // MQHQ under ZDGH needs ticked securities compacts, and MQHK under ZDGH needs
                // ticked asset compacts. Any other operate type keeps the base result.
                if (SelectedOperateType.OperateType == "MQHQ")
                {
                    var selectItems = (CreditSecuCompactsView as AccountCreditCompactView).SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>();
                    if (selectItems != null && selectItems.ToList().Count > 0)
                    {
                        ret &= true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (SelectedOperateType.OperateType == "MQHK")
                {
                    var selectItems = (CreditAssetCompactsView as AccountCreditCompactView).SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>();
                    if (selectItems != null && selectItems.ToList().Count > 0)
                    {
                        ret &= true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Starts one algorithm instance per batch of up to _maxCptCnt ticked compacts. It spreads
        /// TargetQty across the batches and waits for each start callback before going on, then
        /// resets the inputs.
        /// </summary>
        private void StartBatchAlgoClosePosition()
        {
            //获取选中的负债，按批次依次启动算法
            int tQty = TargetQty;
            // Only MQHQ and MQHK take compacts from a view. Any other operate type leaves the list
            // empty and returns before starting anything.
            int selectCount = 0;
            List<AccountCreditCompactViewModel> selectedItems = new List<AccountCreditCompactViewModel>();
            if (SelectedOperateType.OperateType == "MQHQ")
            {
                selectedItems = (CreditSecuCompactsView as AccountCreditCompactView).SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>().ToList();
            }
            else if (SelectedOperateType.OperateType == "MQHK")
            {
                selectedItems = (CreditAssetCompactsView as AccountCreditCompactView).SelectionManager.GetSelectedItems<AccountCreditCompactViewModel>().ToList();
            }
            if (selectedItems != null)
            {
                selectCount = selectedItems.Count();
            }
            int loopTime = 0;
            if (selectCount == 0)
            {
                return;
            }
            else if (selectCount % _maxCptCnt > 0)
            {
                // Number of batches rounded up. For example, 120 / 50 = 2 with a remainder of 20
                // gives 3 batches, while 100 gives exactly 2.
                loopTime = selectCount / _maxCptCnt + 1;
            }
            else
            {
                loopTime = selectCount / _maxCptCnt;
            }
            for (int i = 0; i < loopTime; i++)
            {
                AutoResetEvent autoEvent = new AutoResetEvent(false);
                int closeQty = 0;
                // Size of batch i is the rest of the compacts, capped at _maxCptCnt. For example,
                // with 120 compacts, batch 2 holds 120 − 100 = 20.
                int thisCount = (selectCount - i * _maxCptCnt >= _maxCptCnt) ? _maxCptCnt : selectCount - i * _maxCptCnt;
                string compactId = string.Empty;
                var selectedCompactView = new List<AccountCreditCompactViewModel>();
                for (int n = 0; n < thisCount; n++)
                {
                    compactId += selectedItems[n + i * _maxCptCnt].Compact_id + ",";
                    selectedCompactView.Add(selectedItems[n + i * _maxCptCnt]);
                }
                // Each batch's quantity is worked out the same way as the on-screen total: shares
                // from price for MQHK, or summed compact amounts for MQHQ.
                if (SelectedOperateType.OperateType == "MQHK")
                {
                    closeQty = ConvertSelectedAssetCompactsQty(selectedCompactView);
                }
                else if (SelectedOperateType.OperateType == "MQHQ")
                {
                    selectedCompactView.ForEach(x =>
                    {
                        closeQty += Convert.ToInt32(x.Real_compact_amount);
                    });
                }
                // The remaining target caps each batch. For example, with a target of 1,000 and
                // batches worth 600 each, the batches get 600, then 400, and the third finds
                // nothing left and stops the loop.
                if (closeQty > tQty)
                {
                    closeQty = tQty;
                    tQty = 0;
                }
                else
                {
                    // With a single batch the whole TargetQty is used, even when the compacts
                    // alone would give less.
                    if (loopTime == 1)
                    {
                        closeQty = tQty;
                    }
                    tQty = tQty - closeQty;
                }
                if (closeQty <= 0)
                {
                    break;
                }
                compactId = compactId.TrimEnd(',');
                CreditAlgoCloseAddViewModel viewModel = new CreditAlgoCloseAddViewModel(
                    new Dictionary<string, string>
                    {
                        { "account",ClosePositionAccount.Account},
                        { "accountType",ClosePositionAccount.AcctType},
                        { "symbolFull",SelectedSymbol.FullSymbol},
                        { "targetQty",closeQty.ToString()},
                        { "tradeSide",SelectedOperateType.Entrust_bs},
                    }, AlgoParam);
                // The tag makes InstanceFilter show the new instance in this screen.
                viewModel.SourceChannel = SourceChannel;
                if (viewModel != null)
                {
                    // This decides how the compact ids reach the server: as an extra parameter
                    // string passed to StartAlgo, or through a separate commit request after a
                    // successful start.
                    bool isAEVersion = CATSAccountInfoAdapter.GetCATSAccountInfo().IsAEVersion();
                    viewModel.StartAlgo((ret, instanceId) =>
                    {
                        if (ret && instanceId.Length > 0)
                        {
                            //需要后台commitparam
                            if (!isAEVersion)
                            {
                                // The commit request carries the new instance id, this batch's
                                // compact ids and a cash-group property mapped from the compact
                                // type.
                                CommitAlgoInstanceParamReq req = new CommitAlgoInstanceParamReq();
                                req.acct = ClosePositionAccount.Account;
                                req.acctType = ClosePositionAccount.AcctType;
                                req.algoId = AlgoParam.AlgoId;
                                req.algoInstanceId = instanceId;
                                req.stockAccount = "";
                                req.compactIdStr = compactId;
                                req.cashgroupProp = "";
                                if (WConst.CreditAlgoCloseCompactType2Soucre.ContainsKey(SelectedCompactType.CompactType))
                                {
                                    req.cashgroupProp = WConst.CreditAlgoCloseCompactType2Cashgroup[SelectedCompactType.CompactType];
                                }
                                CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(req, (retCommit, retmsg) =>
                                {
                                    if (!retCommit)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + retmsg, ResourcesHelper.GetResource("Res_Remind"), isShowClose: true);
                                        }));
                                    }
                                });
                            }

                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + instanceId, ResourcesHelper.GetResource("Res_Remind"), isShowClose: true);
                            }));
                        }
                        // The event is set on success and failure alike, so the waiting loop
                        // always moves on after a callback.
                        autoEvent.Set();
                    }, false, string.Empty, string.Empty, isAEVersion ? $"compactIdStr={compactId}|spcashStatus=1" : string.Empty);
                    // -1 waits with no timeout, so the next batch starts only after this batch's
                    // callback has run.
                    autoEvent.WaitOne(-1);
                }
            }
            // Runs once after all batches, or after the loop stops early when no quantity is left.
            ResetSelectedParam();
        }

        /// <summary>
        /// Starts one instance for the whole TargetQty. After a successful start it always sends
        /// the commit request; MQCK also sends the stock account and the "HYBH" value from the
        /// compact-type map as its compact id string. Inputs are reset on both outcomes.
        /// </summary>
        private void StartSingleAlgoClosePosition()
        {
            CreditAlgoCloseAddViewModel viewModel = new CreditAlgoCloseAddViewModel(
               new Dictionary<string, string>
               {
                        { "account",ClosePositionAccount.Account},
                        { "accountType",ClosePositionAccount.AcctType},
                        { "symbolFull",SelectedSymbol.FullSymbol},
                        { "targetQty",TargetQty.ToString()},
                        { "tradeSide",  SelectedOperateType.Entrust_bs},
               }, AlgoParam);
            viewModel.SourceChannel = SourceChannel;
            if (viewModel != null)
            {
                viewModel.StartAlgo((ret, instanceId) =>
                {
                    if (ret && instanceId.Length > 0)
                    {
                        CommitAlgoInstanceParamReq req = new CommitAlgoInstanceParamReq();
                        req.acct = ClosePositionAccount.Account;
                        req.acctType = ClosePositionAccount.AcctType;
                        req.algoId = AlgoParam.AlgoId;
                        req.algoInstanceId = instanceId;
                        req.stockAccount = "";
                        req.compactIdStr = "";
                        req.cashgroupProp = "";
                        if (SelectedOperateType.OperateType == "MQCK")
                        {
                            req.stockAccount = SelectedStockAccount.StockAccount;
                            req.compactIdStr = WConst.CreditAlgoCloseCompactTypeMap["HYBH"];
                        }
                        // The cash-group property stays empty when the compact type is not a key
                        // of the source map.
                        if (WConst.CreditAlgoCloseCompactType2Soucre.ContainsKey(SelectedCompactType.CompactType))
                        {
                            req.cashgroupProp = WConst.CreditAlgoCloseCompactType2Cashgroup[SelectedCompactType.CompactType];
                        }
                        CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(req, (retCommit, retmsg) =>
                        {
                            if (!retCommit)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + retmsg, ResourcesHelper.GetResource("Res_Remind"), isShowClose: true);
                                }));
                            }
                        });
                        ResetSelectedParam();
                    }
                    else
                    {
                        ResetSelectedParam();
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + instanceId, ResourcesHelper.GetResource("Res_Remind"), isShowClose: true);
                        }));
                    }
                }, false);
            }
        }

        ICommand _ExecuteCommand;
        /// <summary>
        /// Revalidates the inputs, requires the account's contract info query to succeed with
        /// crdtFlag equal to "3", asks for confirmation, and then starts the batch or single path.
        /// </summary>
        public ICommand ExecuteCommand
        {
            get
            {
                if (_ExecuteCommand == null)
                {
                    _ExecuteCommand = new RelayCommand(
                        async (param) =>
                        {
                            if (!CheckOrderParamIsValid()) //委托参数不合法
                            {
                                return;
                            }

                            // The contract check runs on each execute, so a failed query blocks
                            // the start with the same message as a wrong flag.
                            var dealerInfo = await CATSAwaitAdapter.ClientContractInfoQuery(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
                            bool isCanCommit = false;
                            if (dealerInfo.nRetCode == 0 && dealerInfo.retVal != null)
                            {
                                if (dealerInfo.retVal.crdtFlag == "3")
                                {
                                    isCanCommit = true;
                                }
                            }
                            if (!isCanCommit)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheClientDidNotApplyForALiquidationOrder"), isShowClose: true);
                                return;
                            }

                            if ((MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmStartAlgorithm"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, isShowClose: true) == MessageBoxResult.Yes))
                            {
                                // IsSubmitting stays true until ResetSelectedParam clears it after
                                // the start.
                                IsSubmitting = true;
                                // Only ZDGH on a compact-based operate type goes through the batch
                                // path. MQCK and SXGH start a single instance.
                                if (SelectedOperateType.OperateType != "MQCK" && SelectedOrderType.OrderType == "ZDGH")
                                {
                                    StartBatchAlgoClosePosition();
                                }
                                else
                                {
                                    StartSingleAlgoClosePosition();
                                }
                            }
                        });
                }
                return _ExecuteCommand;
            }
        }

        #endregion
    }
}
