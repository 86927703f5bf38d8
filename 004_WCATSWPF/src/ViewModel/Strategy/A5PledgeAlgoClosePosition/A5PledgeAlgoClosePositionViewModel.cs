/*
 * Drives a screen that closes positions through algorithms on pledge close accounts. An operator
 * logs in through a dialog, and each fund account picked from the list is then logged in with the
 * operator's number and password, registered with the CATSBizManager account manager and
 * subscribed to fund and order updates. Its stock accounts, funds and positions are then queried
 * into lists, each guarded by its own lock object. Fund accounts the screen has seen are kept in
 * _Accounts and written to one registry value, which the constructor reads back. Algo instances
 * appear only after operator login and only when they carry this screen's SourceChannel, and
 * optional status and message filters narrow them further. The manual form checks white-list sell
 * limits, asks for confirmation and starts an algo, while other commands export statistics to CSV,
 * import a CSV batch and open the white-list and daily-statistics windows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.Const;
using Microsoft.Win32;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition;
using ResourcesHelper = System.ResourcesHelper;
using Button = System.Windows.Controls.Button;


#nullable enable
namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    /// <summary>
    /// Builds on StrategyCategoryViewModel with StrategyType.Alog; InstanceView, ConfigInstanceView
    /// and the base SwitchToInstance come from there, and this class hides the base
    /// SelectedFundAccount with its own property.
    /// </summary>
    public class A5PledgeAlgoClosePositionViewModel : StrategyCategoryViewModel
    {
        /// <summary>
        /// Creates what the screen works on: the position and fund views, the stock account and
        /// position lists, the fund accounts and their view (choosing one logs it in with the
        /// operator's number and password), the manual order form and the securities-finance
        /// algorithms with their view; then the accounts saved in the registry are loaded.
        /// </summary>
        public A5PledgeAlgoClosePositionViewModel()
            : base(StrategyType.Alog)
        {
            // Both result views are built over the query collections with the same lock objects
            // that QueryStockFund, QueryPosition and ResetAssetPosition take before clearing or
            // adding, so each collection and its view are given one shared lock.
            StockFundQueyView = StockFundView.CreateStockFundView(QueryStockFundResuts, QueryStockFundSyncObject);
            PositionView = AccountStockPositionView.CreatePositionView(QueryStockPositions, QueryStockPositionsSyncObject);
            StockAccountList = new ObservableCollection<StockAccountViewModel>();
            PositionList = new ObservableCollection<PositionViewModel>();

            _Accounts = new ObservableCollection<AccountInfoViewModel>();
            FundAccountListView = AccountInfoView.CreateAccountInfoView(_Accounts, _AccountsSync);
            // Picking an account in the list drives the login path through
            // FundAccountListView_CurrentChanged; moving the current position to -1 is how the add
            // and delete handlers clear the pick without starting a login.
            FundAccountListView.CurrentChanged += FundAccountListView_CurrentChanged;

            ManualStockTradeVM = new PledgeCloseManualStockTradeViewModel();

            // AlgoView is the default collection view of the algo list, so the reset methods move
            // it to -1 to clear its current item together with AlgoParam.SelectedAlgoItem.
            AlgoParam = new AlgoParamViewModel(new ClosePositionAlgoTradeHelper(ClosePositionAlgoTradeHelper.BuildAlgoTypes(), ClosePositionAlgoTradeHelper.BuildAlgoInfos()));
            AlgoView = CollectionViewSource.GetDefaultView(AlgoParam.AlgoInfoSource);
            // When the base class has no InstanceView, SelectionManager stays null.
            if (InstanceView != null)
            {
                SelectionManager = new StrategyInstanceSelectionManager(InstanceView, InstanceView.SyncObject);
            }

            // Runs last because it adds to _Accounts under _AccountsSync, and both must already
            // exist.
            LoadLoginedFundAccount();
        }

        #region Private Data Members

        /// <summary>
        /// Lock for _Accounts; it is handed to the account list view and taken by the methods here
        /// that add, remove or serialize accounts.
        /// </summary>
        private object _AccountsSync = new object();
        
        /// <summary>
        /// Fund accounts known to the screen; its contents are what SaveLoginedFundAccount writes
        /// to the registry.
        /// </summary>
        private ObservableCollection<AccountInfoViewModel> _Accounts;

        /// <summary>
        /// Root grid of the screen, set by OnLoad and searched for named input boxes to focus;
        /// stays null when OnLoad gets anything other than a Grid.
        /// </summary>
        private System.Windows.Controls.Grid _root;

        /// <summary>
        /// Tag set on each algo started by the execute command; InstanceFilter shows only instances
        /// carrying it, so algos started elsewhere on the same accounts stay off this screen.
        /// </summary>
        public const string SourceChannel = "pledgeClose";
        #endregion

        
        #region Region Management


        public override int LayoutRegionCount
        {
            get { return 2; }
        }

        public ICollectionView? AlgoView
        {
            get;
            set;
        }

        public StrategyInstanceSelectionManager SelectionManager
        {
            get;
            set;
        }

        #endregion
        #region Override

        /// <summary>
        /// Keeps the root grid before the base load runs, so later focus lookups can search it.
        /// </summary>
        protected override void OnLoad(object param)
        {
            _root = param as Grid;
            base.OnLoad(param);
        }

        /// <summary>
        /// Moves keyboard focus to the element named "_zjzh" under the root grid, doing nothing
        /// when either the grid or the element is absent.
        /// </summary>
        void FundAccountEditFocus()
        {
            if (_root != null)
            {
                var txb = WPFHelper.FindElement<FrameworkElement>(_root, "_zjzh");
                if (txb != null)
                {
                    txb.Focus();
                }
            }
        }


        /// <summary>
        /// Grouping by account is on unless the saved setting is exactly "0"; a missing key yields
        /// the empty default, which also turns grouping on, so only an explicit "0" keeps it off.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);

            if (WHelper.GetConfigByKey(SettingConst.GUI_Algo_AccountGroup_Check, "") != "0")
            {
                IsAccountGroup = true;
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

                    // The regrouping is queued to the UI dispatcher after a 50 ms delay instead of
                    // running inside the setter, while the setting below is saved at once as "1"
                    // or "0".
                    Task.Delay(50).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RefreshGroup();
                        }));
                    }
                    );

                    WHelper.ModifyConfiguration(SettingConst.GUI_Algo_AccountGroup_Check, _IsAccountGroup ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Rebuilds the grouping of the instance view under its lock; DeferRefresh holds back the
        /// refresh until the using block ends, so clearing and re-adding cause one refresh. Live
        /// grouping on AcctDesc keeps rows moving between groups when that property changes, and
        /// with grouping off both lists stay empty.
        /// </summary>
        private void RefreshGroup()
        {
            if (InstanceView == null)
                return;

            lock (InstanceView.SyncObject)
            {
                using (InstanceView.DeferRefresh())
                {
                    InstanceView.IsLiveGrouping = true;
                    InstanceView.GroupDescriptions.Clear();
                    InstanceView.LiveGroupingProperties.Clear();

                    if (IsAccountGroup)
                    {
                        InstanceView.LiveGroupingProperties.Add("AcctDesc");
                        PropertyGroupDescription group1 = new PropertyGroupDescription("AcctDesc");
                        InstanceView.GroupDescriptions.Add(group1);
                    }
                }
            }
        }
        #endregion

        #region StrategyCategoryViewModel


        RelayCommand _SetWhiteListCommand;
        
        /// <summary>
        /// Opens the white-list dialog modally; it needs the operator login because the dialog's
        /// view model is given the operator number and password it works with.
        /// </summary>
        public ICommand SetWhiteListCommand
        {
            get
            {
                if (_SetWhiteListCommand == null)
                {
                    _SetWhiteListCommand = new RelayCommand((param) =>
                    {
                        if (!OperatorIsLogined)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        var vm = new PledgeCloseWhiteListSetViewModel();
                        vm.OperatorNo = OperatorNo;
                        vm.OperatorPasswd = OperatorPasswd;
                        var window = new DefaultWindow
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
                            // The list is loaded only once the window has loaded, and RequestClose
                            // from the view model is the way this code closes the window.
                            vm.LoadWhiteList();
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


        private RelayCommand _ExportStaticDatasCommand;
        
        /// <summary>
        /// Wraps the export so any exception, from the file dialog, the writer or a converter, ends
        /// in a message box with the exception text instead of escaping the command.
        /// </summary>
        public ICommand ExportStaticDatasCommand
        {
            get
            {
                if (_ExportStaticDatasCommand == null)
                {
                    _ExportStaticDatasCommand = new RelayCommand((param) =>
                    {
                        try
                        {
                            ExportStaticDatasToCSV();
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExportExecutionStatisticsException") + ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }

                return _ExportStaticDatasCommand;
            }
        }

        /// <summary>
        /// Asks for a target file, writes one header row and then one row per algo instance that
        /// has execution statistics, and afterwards offers to open the file.
        /// </summary>
        private void ExportStaticDatasToCSV()
        {
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.DefaultExt = "*.csv";
            sfd.AddExtension = true;
            sfd.Filter = @"csv files|*.csv";
            sfd.OverwritePrompt = true;
            sfd.CheckPathExists = true;
            sfd.Title = ResourcesHelper.GetResource("Res_ExportAllExecutionStatistics");
            // The default name joins two resource strings with today's short date; any '/' in that
            // date becomes '_' because a slash cannot appear in a Windows file name.
            sfd.FileName = string.Format(
                "{0}_" + ResourcesHelper.GetResource("Res_PerformStatistics") + "_{1}",
                ResourcesHelper.GetResource("Res_PledgeAlgoClosePosition"),
                DateTime.Now.Date.ToShortDateString().Replace('/', '_')
            );
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (sfd.FileName == null)
                {
                    return;
                }

                using (CSVWriter writer = new CSVWriter(sfd.FileName))
                {
                    // Header with 19 columns; each data row below must list its values in this
                    // same order.
                    writer.WriteLine(new[] { ResourcesHelper.GetResource("Res_Account"), ResourcesHelper.GetResource("Res_Code"), ResourcesHelper.GetResource("Res_Name"), ResourcesHelper.GetResource("Res_Trade"), ResourcesHelper.GetResource("Res_Algo"), ResourcesHelper.GetResource("Res_TargetVolumeAmount"), ResourcesHelper.GetResource("Res_Volume"), ResourcesHelper.GetResource("Res_CompletionRatio"), ResourcesHelper.GetResource("Res_ExecutionAmount"), ResourcesHelper.GetResource("Res_AvgPrice"), ResourcesHelper.GetResource("Res_CancellationRate"), ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang"), ResourcesHelper.GetResource("Res_NoOfOrderCancellation"), ResourcesHelper.GetResource("Res_NoOfOrderRejection"), ResourcesHelper.GetResource("Res_NoOfOrders"), ResourcesHelper.GetResource("Res_CancellationTimes"), ResourcesHelper.GetResource("Res_RejectionTimes"), ResourcesHelper.GetResource("Res_RecentNews"), ResourcesHelper.GetResource("Res_PerformanceInformation") });
                    List<AlgoInstanceViewModel> list = null;
                    // The instances are copied to a list under the view's lock, so the slower CSV
                    // writing loop runs without holding it.
                    lock (InstanceView.SyncObject)
                        list = InstanceView.Cast<AlgoInstanceViewModel>().ToList();

                    var symbolNameConv = new SymbolFullToSymbolNameConverter();

                    var stateConv = new StrategyStatusToTextConverter();
                    foreach (AlgoInstanceViewModel item in list)
                    {
                        // Instances without statistics get no row at all, so the file can hold
                        // fewer rows than the view has instances.
                        if (item.ExecStatisData == null)
                        {
                            continue;
                        }

                        // Target column: an amount with two decimals when TargetAmt is positive,
                        // otherwise the quantity, e.g. TargetAmt 0 with TargetQty 5000 gives
                        // "5000" and TargetAmt 12000.5 gives "12000.50". The last column joins
                        // output parameters as name:value pairs with '|', e.g. "a:1|b:2", and is
                        // empty when there are none.
                        writer.WriteLine(new[]
                        {
                            item.Account,
                            item.SymbolFull,
                            symbolNameConv.Convert(item.SymbolFull, null, null, null) as string,
                            ResourcesHelper.GetResource(WHelper.TradeSideToUIKey(item.ExecStatisData.Tradeside, item.AccountType)),
                            item.AlgoParam.SelectedAlgoItem.NameEn,
                            item.TargetAmt > 0 ? item.TargetAmt.ToString("f2") : item.TargetQty.ToString(),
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
                            stateConv.Convert(item.Status, null, null, null) as string,
                            item.AlgoOutputParam != null ? string.Join("|", item.AlgoOutputParam.Select(x => x.ParamName + ":" + x.StringValue)) : string.Empty
                        });
                    }
                }

                // Asked only after the using block has closed the writer, so the file is complete
                // when opened; shell execution hands it to the program registered for .csv, and a
                // failure to start is ignored.
                if ((MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo)) == MessageBoxResult.Yes)
                {
                    try
                    {
                        System.Diagnostics.Process ferexe = new System.Diagnostics.Process();
                        ferexe.StartInfo.FileName = sfd.FileName;
                        ferexe.StartInfo.UseShellExecute = true;
                        ferexe.Start();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Subscribes order updates for one account at most once: the account is recorded under
        /// _SubedTrdAccountLock before any await, so a second call for the same type and account
        /// returns at once even while the first login is still running. With needLogin the account
        /// is first logged in with the operator number and password, and on failure the record is
        /// removed so a later call can try again. Being async void, callers cannot wait for it.
        /// </summary>
        async void SubOrderUpdate(string acctType, string acct, bool needLogin = false)
        {
            var modelAcct = new ModelAccount() { Account = acct, AcctType = acctType };

            lock (_SubedTrdAccountLock)
            {
                // Accounts match on both number and type, so the same number under another account
                // type counts as a separate subscription.
                ModelAccount item = _SubedTrdAccount.FirstOrDefault(x => x.Account == modelAcct.Account && x.AcctType == modelAcct.AcctType);
                if (item == null)
                {
                    _SubedTrdAccount.Add(modelAcct);
                }
                else
                {
                    return;
                }
            }

            if (needLogin)
            {
                // Login options as key=value pairs joined by '|', e.g. operator 1001 gives
                // "UserID=1001|UserForceLogin=1".
                string logoninfoEx = $"UserID={OperatorNo}|UserForceLogin=1";
                var ret1 = await CATSAccountInfoAdapter.TradeAcctLoginEx(modelAcct.AcctType, modelAcct.Account, OperatorPasswd, logoninfoEx);
                if (ret1.nRetCode == 0)
                {
                    GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
                }
                else
                {
                    lock (_SubedTrdAccountLock)
                    {
                        // Removes the same object that was added above, so the match is by
                        // reference and no other record is touched.
                        _SubedTrdAccount.Remove(modelAcct);
                    }
                }
            }
            else
            {
                GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(modelAcct);
            }
        }

        /// <summary>
        /// Raises the fund subscription event only the first time a type and account pair is seen;
        /// entries are never removed from _SubedFundUpateAccount, and unlike SubOrderUpdate no lock
        /// is taken.
        /// </summary>
        void SubFundUpdate(string acctType, string acct)
        {
            var modelAcct = new ModelAccount() { Account = acct, AcctType = acctType };

            var item = _SubedFundUpateAccount.FirstOrDefault(x => x.Account == modelAcct.Account && x.AcctType == modelAcct.AcctType);

            if (item == null)
            {
                _SubedFundUpateAccount.Add(modelAcct);
                GlobalHelper.GetInstance().PledgeCloseAccountSubFundEvent(modelAcct);
            }
        }


        RelayCommand _LeftDoubleClickCommand;
      
        /// <summary>
        /// On double-click, an instance on an A5 stock close account type is registered with the
        /// account manager and gets a logged-in order subscription; then the currently selected
        /// instance, not necessarily the clicked one, shows its statistics on the sub-order tab,
        /// and the screen moves to TabIndex.SubOrder, value 3.
        /// </summary>
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand((param) =>
                    {
                        var instance = param as AlgoInstanceViewModel;
                        if (instance != null && CATSBizBase.IsA5StockCloseAcct(instance.AccountType))
                        {
                            CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizManager_CSharp.CATSBizTradeAcctInfo
                            {
                                m_strAcctType = instance.AccountType,
                                m_strAcct = instance.Account
                            });
                            CATSAccountInfoAdapter.Refresh();
                            SubOrderUpdate(instance.AccountType, instance.Account, true);
                        }

                        if (CurrentSelectedInstance != null)
                        {
                            CurrentSelectedInstance.IsShowingStat = true;
                            if (CurrentSelectedInstance.InstanceExtraViewModel != null)
                            {
                                CurrentSelectedInstance.InstanceExtraViewModel.SelectedTabName = "Res_Suborder";
                            }
                        }

                        TabSelectedIndex = (int)TabIndex.SubOrder;
                    }, (param) =>
                    {
                        return true;
                    });
                }

                return _LeftDoubleClickCommand;
            }
        }

        AlgoInstanceViewModel _CurrentSelectedInstance;
        
        /// <summary>
        /// Selecting an instance always turns its statistics display on; deselecting leaves the
        /// previous instance's flag as it was.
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

                    if (_CurrentSelectedInstance != null && _CurrentSelectedInstance.IsShowingStat == false)
                    {
                        _CurrentSelectedInstance.IsShowingStat = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores null and non-algo instances; an algo instance becomes the current selection only
        /// when the instance view currently contains it, but the base switch runs for it either
        /// way.
        /// </summary>
        public override void SwitchToInstance(StrategyInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }

            var algoInstance = instance as AlgoInstanceViewModel;
            if (algoInstance == null)
            {
                return;
            }

            if (InstanceView.Cast<AlgoInstanceViewModel>().Contains(algoInstance))
            {
                CurrentSelectedInstance = algoInstance;
            }



            base.SwitchToInstance(instance);
        }

        /// <summary>
        /// Returns whether an instance belongs on this screen: none before operator login, and
        /// afterwards only instances whose account type is an A5 stock close type and whose
        /// SourceChannel is pledgeClose, narrowed by the optional status and message filters. Each
        /// such instance also registers its account and requests a logged-in order subscription,
        /// which the de-duplication in SubOrderUpdate reduces to one login per account.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            if (!OperatorIsLogined)
            {
                return false;
            }

            if (CATSBizBase.IsA5StockCloseAcct(instance.AccountType) && (instance.SourceChannel == A5PledgeAlgoClosePositionViewModel.SourceChannel))
            {
                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizManager_CSharp.CATSBizTradeAcctInfo
                {
                    m_strAcctType = instance.AccountType,
                    m_strAcct = instance.Account
                });
                CATSAccountInfoAdapter.Refresh();
                // This runs before the status and message checks, so an instance hidden by those
                // filters still has its account registered and subscribed.
                SubOrderUpdate(instance.AccountType, instance.Account, needLogin: true);
                // A null filter skips its check; when both filters are set an instance must appear
                // in both lists.
                if (WrapStatusFilter != null)
                {
                    // It means filter is applied.
                    // Check if this instance can pass the filter.

                    if (!WrapStatusFilter.Contains(((AlgoInstanceViewModel)instance).WrapStatus))
                    {
                        // Can't pass the filter.
                        return false;
                    }
                }
                if (MessageLevelFilter != null)
                {
                    // It means filter is applied.
                    // Check if this instance can pass the filter.

                    if (!MessageLevelFilter.Contains(((AlgoInstanceViewModel)instance).MsgLevel))
                    {
                        // Can't pass the filter.
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion


        #region 质押账户处理
        AccountInfoViewModel _AccountInfo = null;
        
        /// <summary>
        /// Details of the fund account now being worked on, filled by QueryFundAccountInfo and
        /// cleared to null by ResetDisplayParam.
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

        AccountInfoViewModel _SelectedFundAccount;
        /// <summary>
        /// Hides the base member of the same name. Each change copies the account type and number
        /// into the manual order and builds its CorrId as type_account_PledgeClose, e.g. type T and
        /// account 100 give "T_100_PledgeClose"; with no account both parts are empty, giving
        /// "__PledgeClose". The online order list is reloaded only for a non-null account.
        /// </summary>
        public new AccountInfoViewModel SelectedFundAccount
        {
            get { return _SelectedFundAccount; }
            set
            {
                if (_SelectedFundAccount != value)
                {
                    _SelectedFundAccount = value;
                    OnPropertyChanged("SelectedFundAccount");
                    ManualStockTradeVM.StockTrade.Order.AcctType = _SelectedFundAccount?.AccountType;
                    ManualStockTradeVM.StockTrade.Order.Account = _SelectedFundAccount?.FundAccount;
                    (ManualStockTradeVM.StockTrade.Order as PledgeCloseSmartOrderViewModel).CorrId = $"{_SelectedFundAccount?.AccountType}_{_SelectedFundAccount?.FundAccount}_{PledgeCloseSuffix}";
                    if (_SelectedFundAccount != null)
                    {
                        ManualStockTradeVM.UpdateOnlineTradeOrderList(_SelectedFundAccount.FundAccount, _SelectedFundAccount.AccountType);
                    }
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        SyncNeedListCollecitonView _FundAccountListView = null;
        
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
        /// Position -1 means no account is current, which the add and delete handlers set on
        /// purpose, so nothing happens. Otherwise ResetDisplayParam clears the lists and sets
        /// SelectedFundAccount to null, so the check below takes the current item as the new
        /// selection and logs it in.
        /// </summary>
        void FundAccountListView_CurrentChanged(object sender, EventArgs e)
        {
            if (FundAccountListView.CurrentPosition == -1)
            {
                return;
            }

            ResetDisplayParam();
            var current = (AccountInfoViewModel)FundAccountListView.CurrentItem;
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
        }

        bool _OperatorIsLogined = false;
        
        /// <summary>
        /// Only the change to true triggers OnOperatorLogin, and that method does its work once;
        /// setting the flag back to false undoes nothing.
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
                    if (_OperatorIsLogined)
                    {
                        OnOperatorLogin();
                    }
                }
            }
        }

        /// <summary>
        /// The account that queries, subscriptions and orders on this screen use; it is created
        /// once, and only its fields are overwritten when another fund account is picked.
        /// </summary>
        ModelAccount ClosePositionAccount { get; set; } = new ModelAccount();

        bool _IsAccountGroup = false;
        
        bool _FundAccountIsLogined = false;
        
        /// <summary>
        /// Set true as DoFundAccountLogin begins and false again on both outcomes, so it is true
        /// only while that login request is pending.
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

        /// <summary>
        /// Operator number, filled from a successful login dialog and sent as UserID in the fund
        /// account logins this class makes itself.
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
        /// Operator password, filled together with the operator number and passed to fund account
        /// logins and to the white-list, import and add-account view models.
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

        /// <summary>
        /// Guards OnOperatorLogin so its subscriptions and view setup run once per instance of this
        /// class.
        /// </summary>
        bool _InitOperatorLogin = false;
        
        /// <summary>
        /// First operator login only: subscribes white-list order updates through a new white-list
        /// view model carrying the operator number and password, subscribes order updates, sets up
        /// the instance view and refreshes it under its lock. The refresh matters because
        /// InstanceFilter returns false for every instance before login, so it lets through
        /// instances that were filtered out earlier.
        /// </summary>
        void OnOperatorLogin()
        {
            if (!_InitOperatorLogin)
            {
                var instance = new PledgeCloseWhiteListSetViewModel();
                instance.OperatorNo = OperatorNo;
                instance.OperatorPasswd = OperatorPasswd;
                instance.SubWhiteListOrderUpdate();
                CATSOrderUpdateExAdapter.DoSubOrderUpdate();

                ConfigInstanceView();
                lock (InstanceView.SyncObject)
                {
                    InstanceView.Refresh();
                }

                _InitOperatorLogin = true;
            }
        }


        /// <summary>
        /// Logs in the selected fund account when the operator is already logged in. Success
        /// registers it with the stock accounts the login returned, subscribes fund and order
        /// updates without a second login, and queries stock accounts, positions and funds; failure
        /// re-enables account selection, clears the selection and shows the error on the UI thread.
        /// </summary>
        async void DoFundAccountLogin()
        {
            if (SelectedFundAccount == null)
            {
                return;
            }
            // Old lists are cleared first so the previous account's funds and positions never show
            // next to the new account.
            ResetAssetPosition();

            FundAccountIsLogined = true;
            ClosePositionAccount.AcctType = SelectedFundAccount.AccountType;
            ClosePositionAccount.Account = SelectedFundAccount.FundAccount;
            string logoninfoEx = $"UserID={OperatorNo}|UserForceLogin=1";

            CRetVal<List<CATSStockAcct>> loginRet = await CATSAccountInfoAdapter.TradeAcctLoginEx(ClosePositionAccount.AcctType, ClosePositionAccount.Account, OperatorPasswd, logoninfoEx);
            if (loginRet.nRetCode == 0)
            {
                FundAccountIsLogined = false;
                ClosePositionAccount.IsLogined = true;
                OperatorIsLogined = true;

                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizManager_CSharp.CATSBizTradeAcctInfo
                {
                    m_strAcctType = ClosePositionAccount.AcctType,
                    m_strAcct = ClosePositionAccount.Account,
                    m_listStockAcct = loginRet.retVal
                });
                CATSAccountInfoAdapter.Refresh();

                SubFundUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
                // No login flag here, since the account has just been logged in above.
                SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);

                QueryFundAccountInfo();
                QueryPosition();
                // QueryStockFund is async void, so the started task ends when that method reaches
                // its first await; awaiting it does not wait for the 2 second delay or the fund
                // query, which finish on their own later.
                await Task.Factory.StartNew(() =>
                {
                    QueryStockFund(true);
                });
            }
            else
            {
                // Selection is re-enabled here, since this path starts no query whose end would
                // restore it through IsFundAccountEnable.
                SelectFundAccountIsEnable = true;
                FundAccountIsLogined = false;
                ClosePositionAccount.IsLogined = false;
                SelectedFundAccount = null;
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FundAccountLoginFailed") + "：" + loginRet.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                }));
            }
        }

        RelayCommand _AddFundAccountCommand = null;
        
        /// <summary>
        /// Opens the add-account login dialog; on a result of 0 it keeps the operator credentials,
        /// closes the dialog, registers the new account with its stock accounts, marks the operator
        /// logged in, which runs the one-time setup, and adds the account to the saved list. This
        /// path neither selects the new account nor logs it in as the working account.
        /// </summary>
        public ICommand AddFundAccountCommand
        {
            get
            {
                if (_AddFundAccountCommand == null)
                {
                    _AddFundAccountCommand = new RelayCommand((param) =>
                    {
                        var vm = new AddPledgeFundAccountViewModel(string.Empty, OperatorNo, OperatorPasswd);
                        vm.PledgeFundAccountLoginResultChanged += async (o, e) =>
                        {
                            if (vm.LoginResult == 0)
                            {
                                OperatorNo = vm.OpAccount;
                                OperatorPasswd = vm.OpPassword;
                                vm.CloseCommand.Execute(null);

                                CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizManager_CSharp.CATSBizTradeAcctInfo
                                {
                                    m_strAcctType = vm.SelectedPledgeCloseAcctType,
                                    m_strAcct = vm.FundAccount,
                                    m_listStockAcct = vm.GetStockaccts()
                                });
                                CATSAccountInfoAdapter.Refresh();
                                OperatorIsLogined = true;

                                // Account details are fetched asynchronously, and the account
                                // joins _Accounts and the registry only when that query succeeds.
                                SyncAccountInfo(vm.FundAccount, vm.SelectedPledgeCloseAcctType);
                                lock (_AccountsSync)
                                {
                                    // Clearing the current position leaves no account picked, and
                                    // FundAccountListView_CurrentChanged ignores position -1, so
                                    // no login starts here.
                                    FundAccountListView?.MoveCurrentToPosition(-1);
                                }

                                var txb = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                                if (txb != null)
                                {
                                    txb.Focus();
                                }
                            }
                        };

                        // Fixed-size dialog centred on the main window; its width is 354 with
                        // English text and 320 otherwise.
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_FundAccountLogin"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Content = vm,
                            Width = System.LocalizationHelper.Singleton.IsEn ? 354 : 320,
                            Height = 340
                        };
                        window.Loaded += (sender, arg) =>
                        {
                            if (string.IsNullOrEmpty(vm.FundAccount))
                            {
                                var txb = WPFHelper.FindElement<FrameworkElement>(window, "_fundaccount");
                                if (txb != null)
                                {
                                    txb.Focus();
                                }
                            }
                        };
                        vm.RequestClose += (a, b) =>
                        {
                            window.Close();
                            var txb = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                            if (txb != null)
                            {
                                txb.Focus();
                            }
                        };

                        window.ShowDialog();
                    }, (param) =>
                    {
                        return true;
                    });
                }

                return _AddFundAccountCommand;
            }
        }

        RelayCommand _DeleteFundAccountCommand = null;
        
        /// <summary>
        /// Opens a dialog over the live _Accounts list; the dialog marks entries with IsDelete and
        /// this command removes them when it reports completion.
        /// </summary>
        public ICommand DeleteFundAccountCommand
        {
            get
            {
                if (_DeleteFundAccountCommand == null)
                {
                    _DeleteFundAccountCommand = new RelayCommand((param) =>
                    {
                        var vm = new DeleteFundAccountViewModel(_Accounts);
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_DeleteFundAccount"),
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
                            // Under the account lock the pick is cleared, the working account is
                            // reset if it is among the marked ones, the marked entries are removed
                            // and the remaining list is saved, so the registry value matches the
                            // list after removal.
                            lock (_AccountsSync)
                            {
                                FundAccountListView.MoveCurrentToPosition(-1);
                                if (SelectedFundAccount != null &&
                                    _Accounts.FirstOrDefault(x => x.FundAccount == SelectedFundAccount.FundAccount && x.IsDelete) != null)
                                {
                                    FundAccountUnLogin();
                                }
                                _Accounts.RemoveAll(x => x.IsDelete);
                                SaveLoginedFundAccount();
                            }
                        };
                        vm.RequestClose += (a, b) =>
                        {
                            window.Close();
                            var txb = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                            if (txb != null)
                            {
                                txb.Focus();
                            }
                        };

                        window.ShowDialog();
                    }, (param) =>
                    {
                        return true;
                    });
                }

                return _DeleteFundAccountCommand;
            }
        }


        /// <summary>
        /// With the operator logged in, selection is disabled and DoFundAccountLogin does the work.
        /// Otherwise a login dialog opens for the selected account; success stores the operator
        /// credentials, marks the operator logged in, registers the account, subscribes updates and
        /// starts the queries, while failure or closing the dialog without success clears
        /// SelectedFundAccount.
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
                // ClosePositionAccount is set before the dialog opens, so the subscriptions and
                // queries in the success handler use the account picked in the list.
                ClosePositionAccount.AcctType = SelectedFundAccount.AccountType;
                ClosePositionAccount.Account = SelectedFundAccount.FundAccount;

                var vm = new AddPledgeFundAccountViewModel(SelectedFundAccount?.FundAccount, OperatorNo, OperatorPasswd);
                vm.FundAccount = ClosePositionAccount.Account;
                vm.PledgeFundAccountLoginResultChanged += (o, e) =>
                {
                    if (vm.LoginResult == 0) 
                    {
                        OperatorNo = vm.OpAccount;
                        OperatorPasswd = vm.OpPassword;
                        OperatorIsLogined = true;

                        CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAcctManager().AddA5OPERCloseAcct(new CATSBizManager_CSharp.CATSBizTradeAcctInfo
                        {
                            m_strAcctType = vm.SelectedPledgeCloseAcctType,
                            m_strAcct = vm.FundAccount,
                            m_listStockAcct = vm.GetStockaccts()
                        });
                        CATSAccountInfoAdapter.Refresh();

                        SubFundUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
                        SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);


                        QueryFundAccountInfo();
                        QueryPosition();
                        // The fund query is started on a pool thread and not awaited; it waits 2
                        // seconds before querying.
                        Task.Factory.StartNew(() =>
                        {
                            QueryStockFund(true);
                        });

                        vm.CloseCommand.Execute(null);
                        var txb = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                        if (txb != null)
                        {
                            txb.Focus();
                        }
                    }
                    else
                    {
                        SelectedFundAccount = null;
                    }
                };

                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_FundAccountLogin"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Content = vm,
                    Width = System.LocalizationHelper.Singleton.IsEn ? 354: 320,
                    Height = 340
                };
                // Focus goes to a named box depending on which value is still blank, checked in
                // the order fund account, operator account, operator password; with all three
                // filled nothing is focused.
                window.Loaded += (sender, arg) =>
                {
                    if (vm.FundAccount.IsNullOrEmptyOrWhiteSpace())
                    {
                        var txb = WPFHelper.FindElement<FrameworkElement>(window, "_password");
                        if (txb != null)
                        {
                            txb.Focus();
                        }
                    }
                    else if (vm.OpAccount.IsNullOrEmptyOrWhiteSpace())
                    {
                        var txb = WPFHelper.FindElement<FrameworkElement>(window, "_opaccount");
                        if (txb != null)
                        {
                            txb.Focus();
                        }
                    }
                    else if (vm.OpPassword.IsNullOrEmptyOrWhiteSpace())
                    {
                        var txb = WPFHelper.FindElement<FrameworkElement>(window, "_password");
                        if (txb != null)
                        {
                            txb.Focus();
                        }
                    }
                };
                vm.RequestClose += (a, b) =>
                {
                    window.Close();
                    var txb = WPFHelper.FindElement<FrameworkElement>(_root, "_fundaccount");
                    if (txb != null)
                    {
                        txb.Focus();
                    }
                    // Both closing paths clear the selection unless the login returned 0, so a
                    // cancelled dialog leaves no account selected.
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
        }

        /// <summary>
        /// Only local state is reset: the login flag, the lists, the algo pick, the selection and
        /// the account details.
        /// </summary>
        void FundAccountUnLogin()
        {
            FundAccountIsLogined = false;
            ResetDisplayParam();
        }

        /// <summary>
        /// Registry path under HKEY_CURRENT_USER that holds the saved account list, stored in the
        /// value named below.
        /// </summary>
        private const string regKey = "Software\\WCATSWPF\\A5PledgeAlgoClosePositionEx";

        private const string loginedFundAccountKey = "A5loginedFundAccountEx";

        /// <summary>
        /// Writes the serialized account list, opening the key for writing and creating it when it
        /// does not exist yet; every caller here holds _AccountsSync while calling it.
        /// </summary>
        void SaveLoginedFundAccount()
        {
            RegistryKey subKey = null;
            using (subKey = Registry.CurrentUser.OpenSubKey(regKey, true))
            {
                if (subKey == null)
                {
                    subKey = Registry.CurrentUser.CreateSubKey(regKey);
                }
                subKey.SetValue(loginedFundAccountKey, ParseLoginedAccountToString());
            }
        }

        /// <summary>
        /// Opens the key read-only; with no key or no value nothing is added and the list starts
        /// empty.
        /// </summary>
        void LoadLoginedFundAccount()
        {
            using (var subKey = Registry.CurrentUser.OpenSubKey(regKey))
            {
                if (subKey != null)
                {
                    ParseLoginedAccountToViewModel(subKey.GetValue(loginedFundAccountKey)?.ToString());
                }
            }
        }

        /// <summary>
        /// Reads records separated by ';', each with four ','-separated fields in the order type,
        /// account, name, branch. A record with any other field count is skipped, so a name
        /// containing a comma drops its whole record. Example: "T,100,N,B;T,200,,B" gives two
        /// accounts, the second with an empty name. Duplicates are added as they come.
        /// </summary>
        void ParseLoginedAccountToViewModel(string regValue)
        {
            if (regValue != null && regValue.Length > 0)
            {
                string[] accts = regValue.Split(new char[] { ';' });
                if (accts.Length > 0)
                {
                    foreach (var item in accts)
                    {
                        string[] fields = item.Split(new char[] { ',' });
                        if (fields.Length == 4)
                        {
                            AccountInfoViewModel fundLoginInfo = new AccountInfoViewModel
                            {
                                AccountType = fields[0],
                                FundAccount = fields[1],
                                AccountName = fields[2],
                                BranchName = fields[3]
                            };
                            lock (_AccountsSync)
                            {
                                _Accounts.Add(fundLoginInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of ParseLoginedAccountToViewModel: each account becomes type,account,name,branch
        /// followed by ';', and the final ';' is trimmed. Null fields become empty through string
        /// concatenation, e.g. accounts (T,100,N,B) and (T,200,null,B) give "T,100,N,B;T,200,,B";
        /// an empty list gives an empty string.
        /// </summary>
        string ParseLoginedAccountToString()
        {
            string result = string.Empty;
            foreach (var item in _Accounts)
            {
                result += item.AccountType + ',' + item.FundAccount + ',' + item.AccountName + ',' + item.BranchName + ';';
            }
            if (result.Length > 0)
            {
                result = result.TrimEnd(';');
            }

            return result;
        }
        #endregion


        #region 委托

        /// <summary>
        /// Lock objects for the fund results and the positions, also handed to their views in the
        /// constructor.
        /// </summary>
        object QueryStockFundSyncObject { get; set; } = new object();

        object QueryStockPositionsSyncObject { get; set; } = new object();

        // 列定义 查询股票账户可用资金
        ObservableCollection<StockFundViewModel> QueryStockFundResuts { get; set; } = new ObservableCollection<StockFundViewModel>();

        // 列定义 查询股票账户持仓
        ObservableCollection<AccountStockPositionViewModel> QueryStockPositions { get; set; } = new ObservableCollection<AccountStockPositionViewModel>();

        /// <summary>
        /// Lock for StockAccountList, taken by QueryFundAccountInfo and ResetAssetPosition.
        /// </summary>
        object QueryStockAccountSyncObject { get; set; } = new object();
       

        SyncNeedListCollecitonView _PositionView = null;
        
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

        SyncNeedListCollecitonView _StockFundQueyView = null;
        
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
        /// Refills the stock account list from WHelper.GetStockAccts for ClosePositionAccount, then
        /// queries account details. On success AccountInfo is created if needed and updated, the
        /// account is added to _Accounts when no entry has the same fund account number, and the
        /// list is saved; a failed query shows the error message.
        /// </summary>
        async void QueryFundAccountInfo()
        {
            if (StockAccountList == null)
                return;

            lock (QueryStockAccountSyncObject)
            {
                StockAccountList.Clear();
            };

            var ret = WHelper.GetStockAccts(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
            if (ret != null && ret.Count() > 0)
            {
                lock (QueryStockAccountSyncObject)
                {
                    ret.ForEach(x =>
                    {
                        StockAccountList.Add(new StockAccountViewModel { StockAccount = x.StockAcct, Exchange = x.Exchange, MainFlag = x.MainFlag });
                    });
                };
            }

            var reqRet = await CATSAwaitAdapter.QueryAccountInfo(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
            if (reqRet.nRetCode == 0)
            {
                if (AccountInfo == null)
                {
                    AccountInfo = new AccountInfoViewModel();
                }
                AccountInfo.BranchNo = reqRet.retVal.branchNo;
                AccountInfo.BranchName = reqRet.retVal.branchName;
                AccountInfo.ClientName = reqRet.retVal.clientName;
                AccountInfo.ClientStatus = reqRet.retVal.clientStatus;
                AccountInfo.FullName = reqRet.retVal.fullName;
                AccountInfo.FundAccount = ClosePositionAccount.Account;

                lock (_AccountsSync)
                {
                    // Matching is by fund account number alone, so an entry for the same number
                    // under another type counts as present.
                    var cur = _Accounts.FirstOrDefault(x => x.FundAccount == ClosePositionAccount.Account);
                    if (cur == null)
                    {
                        _Accounts.Add(new AccountInfoViewModel
                        {
                            AccountType = ClosePositionAccount.AcctType,
                            FundAccount = ClosePositionAccount.Account,
                            AccountName = AccountInfo?.ClientName,
                            BranchName = AccountInfo?.BranchName
                        });
                    }
                    SaveLoginedFundAccount();
                }
            } else
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError") + reqRet.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                }));
            }
        }

        /// <summary>
        /// Fills the fund results on the UI thread for ClosePositionAccount, optionally after a 2
        /// second wait, and only funds whose Currency is "0" are used. IsQueryingStockFund keeps a
        /// second call from running while one is pending, and while it is set the refresh command's
        /// CanExecute is false.
        /// </summary>
        async void QueryStockFund(bool delay = false)
        {
            if (delay)
            {
                await Task.Delay(2000);
            }

            if (ClosePositionAccount == null ||
                ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
                return;

            if (IsQueryingStockFund)
            {
                return;
            }
            IsQueryingStockFund = true;
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var assts = CATSAssetAdapter.Singleton.GetFundList(ClosePositionAccount.Account, ClosePositionAccount.AcctType).Where(x => x.Currency == "0");
                // The old results are cleared only when new funds exist, so an empty answer leaves
                // the previous rows on screen.
                if (assts != null && assts.Count() > 0)
                {
                    lock (QueryStockFundSyncObject)
                    {
                        QueryStockFundResuts.Clear();
                    }
                    foreach (var asst in assts)
                    {
                        var item = asst as AccountStockFundViewModel;
                        if (item == null) continue;
                        var stockFund = new StockFundViewModel();
                        stockFund.Account = ClosePositionAccount.Account;
                        stockFund.MoneyType = "0";
                        stockFund.CurrentBalance = item.CurrentBalance;
                        stockFund.EnableBalance = item.EnabledBalance;
                        stockFund.FrozenBalance = item.FrozenBalance;
                        stockFund.FetchBalance = item.FetchBalance;
                        stockFund.FetchCash = item.FetchBalance;
                        stockFund.MarketValue = item.MarketValue;
                        stockFund.AssetBalance = item.AccountAsset;
                        lock (QueryStockFundSyncObject)
                        {
                            QueryStockFundResuts.Add(stockFund);
                        }
                    }
                }

                // Asks WPF's CommandManager to re-evaluate commands so the refresh command, whose
                // check reads IsFundAccountEnable, can update its enabled state.
                CommandManager.InvalidateRequerySuggested();
            }));
            IsQueryingStockFund = false;
            SelectFundAccountIsEnable = IsFundAccountEnable();
        }

        /// <summary>
        /// Adds a newly logged-in account to _Accounts and saves the list once its details are
        /// known. The local AccountInfo shadows the property of the same name, so the screen's
        /// AccountInfo is not touched; a failed query changes nothing and shows no message.
        /// </summary>
        async void SyncAccountInfo(string acct,string acctType)
        {
            var reqRet = await CATSAwaitAdapter.QueryAccountInfo(acctType, acct);
            if (reqRet.nRetCode == 0)
            {
                AccountInfoViewModel AccountInfo = new AccountInfoViewModel();
                AccountInfo.BranchNo = reqRet.retVal.branchNo;
                AccountInfo.BranchName = reqRet.retVal.branchName;
                AccountInfo.ClientName = reqRet.retVal.clientName;
                AccountInfo.ClientStatus = reqRet.retVal.clientStatus;
                AccountInfo.FullName = reqRet.retVal.fullName;
                AccountInfo.FundAccount = acct;

                lock (_AccountsSync)
                {
                    var cur = _Accounts.FirstOrDefault(x => x.FundAccount == acct);
                    if (cur == null)
                    {
                        _Accounts.Add(new AccountInfoViewModel
                        {
                            AccountType = acctType,
                            FundAccount = acct,
                            AccountName = AccountInfo?.ClientName,
                            BranchName = AccountInfo?.BranchName
                        });
                    }
                    SaveLoginedFundAccount();
                }
            }
        }

        /// <summary>
        /// Queries positions for ClosePositionAccount and rebuilds both the manual-trade symbol
        /// list and the position grid on the UI thread; both lists are cleared even when the query
        /// fails, so an error shows as an empty grid. IsQueryingPosition blocks overlapping calls.
        /// </summary>
        async void QueryPosition()
        {
            if (ClosePositionAccount == null ||
                ClosePositionAccount.Account.IsNullOrEmptyOrWhiteSpace())
                return;

            if (IsQueryingPosition)
            {
                return;
            }

            IsQueryingPosition = true;

            var ret = await CATSCreditClosePositionAdapter.QueryPosition(ClosePositionAccount.AcctType, ClosePositionAccount.Account, "");
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (QueryStockPositionsSyncObject)
                {
                    PositionList.Clear();
                    QueryStockPositions.Clear();
                }

                // Rows are built only for a successful query with at least one position.
                if (ret.nRetCode == 0 && ret.retVal.Count > 0)
                {
                    foreach (var item in ret.retVal)
                    {
                        var pos = new PositionViewModel();
                        var accountPosition = new AccountStockPositionViewModel();
                        pos.FullSymbol = item.symbol;
                        // Kept as text; SelectedSymbolChanged turns it back into TargetQty.
                        pos.EnabledQty = item.enabledQty.ToString();
                        pos.Exchange = WHelper.GetCommodityExchange(item.symbol);

                        var prevClosePrice = WHelper.GetPrevClosePrice(item.symbol);
                        accountPosition.SymbolFull = item.symbol;
                        accountPosition.SymbolName = WHelper.GetCommodityName(item.symbol);
                        accountPosition.BeginQty = item.beginQty;
                        accountPosition.CurrentQty = item.currentQty;
                        accountPosition.EnabledQty = item.enabledQty;
                        accountPosition.FrozenQty = item.frozenQty;
                        accountPosition.RealBuyQty = item.realBuyQty;
                        accountPosition.RealSellQty = item.realSellQty;
                        // Price text uses the symbol's precision, e.g. precision 2 gives format
                        // "f2", and the money columns use "n2" with group separators.
                        int precision = WHelper.GetPricePrecision(item.symbol);
                        string valueFormat = "f" + precision.ToString();
                        accountPosition.PrevClosePrice = new Common.UIPrice(prevClosePrice, prevClosePrice, valueFormat);
                        // A zero price from the query is shown as NaN rather than 0.
                        accountPosition.CostPrice = item.costPrice == 0 ? new Common.UIPrice(double.NaN) : new Common.UIPrice(item.costPrice, item.costPrice, valueFormat);
                        accountPosition.LastPrice = item.lastPrice == 0 ? new Common.UIPrice(double.NaN) : new Common.UIPrice(item.lastPrice, prevClosePrice, valueFormat);

                        // Change and change ratio need both the last price and the previous close
                        // to be non-zero. E.g. last 10.50 and previous close 10.00 give a change
                        // of 0.50 and a ratio of 0.05 after rounding to four places, shown with
                        // "p2" as 5.00 percent.
                        accountPosition.ZD = item.lastPrice != 0 && prevClosePrice != 0 ? new Common.UIPrice(item.lastPrice - prevClosePrice, 0, valueFormat) : new Common.UIPrice(double.NaN);
                        double rnf = item.lastPrice != 0 && prevClosePrice != 0 ? Math.Round((item.lastPrice - prevClosePrice) / prevClosePrice, 4) : double.NaN;
                        accountPosition.RnF = new Common.UIPrice(rnf, 0, "p2");
                        accountPosition.MarketValue = new Common.UIPrice(item.marketValue, item.marketValue, "n" + precision.ToString());
                        accountPosition.Pnl = new Common.UIPrice(item.incomeBalance, 0, "n" + precision.ToString());

                        // Profit rate compares the last price with the cost price and needs both
                        // non-zero; cost 8 and last 10 give (10 - 8) / 8 = 0.25.
                        double profitRate = item.lastPrice != 0 && item.costPrice != 0 ? (item.lastPrice - item.costPrice) / item.costPrice : double.NaN;
                        accountPosition.ProfitRate = new Common.UIPrice(profitRate, 0, "p2");
                        lock (QueryStockPositionsSyncObject)
                        {
                            PositionList.Add(pos);
                            QueryStockPositions.Add(accountPosition);
                        }
                    }
                }

                CommandManager.InvalidateRequerySuggested();
            }));

            IsQueryingPosition = false;
            SelectFundAccountIsEnable = IsFundAccountEnable();
        }

        /// <summary>
        /// Enables the fund account picker; FundAccountLogin turns it off, and the end of each
        /// query turns it back on only when neither query is still running.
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

        bool IsFundAccountEnable()
        {
            return !IsQueryingStockFund && !IsQueryingPosition;
        }

        bool IsQueryingStockFund { get; set; } = false;


        bool IsQueryingPosition { get; set; } = false;

        RelayCommand _RefreshCurrentPageCommand = null;
        
        public ICommand RefreshCurrentPageCommand
        {
            get
            {
                if (_RefreshCurrentPageCommand == null)
                {
                    // Refreshes only the tab on screen, and each tab at most once every 2 seconds:
                    // presses at 0 s and 1.5 s run one query, a press at 2 s runs another. The
                    // time is stamped when the query is started, even if it then returns early
                    // because one is already pending. Tabs other than Asset and Position do
                    // nothing.
                    _RefreshCurrentPageCommand = new RelayCommand((param) =>
                    {
                        switch (TabSelectedIndex)
                        {
                            case (int)TabIndex.Asset:
                                {
                                    if (_LatestRefreshAssetTime == DateTime.MinValue
                                    || (DateTime.Now - _LatestRefreshAssetTime).TotalSeconds >= 2)
                                    {
                                        // No delay here, unlike the call made after login.
                                        QueryStockFund();
                                        _LatestRefreshAssetTime = DateTime.Now;
                                    }
                                    break;
                                }
                            case (int)TabIndex.Position:
                                {
                                    if (_LatestRefreshPositionTime == DateTime.MinValue
                                    || (DateTime.Now - _LatestRefreshPositionTime).TotalSeconds >= 2)
                                    {
                                        QueryPosition();
                                        _LatestRefreshPositionTime = DateTime.Now;
                                    }
                                    // Command state is re-evaluated again on the position view's
                                    // dispatcher, whether or not a query was started.
                                    PositionView.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        CommandManager.InvalidateRequerySuggested();
                                    }));
                                    break;
                                }
                        }


                    }, (param) =>
                    {
                        // The command is disabled while either query is running.
                        return IsFundAccountEnable();
                    });
                }

                return _RefreshCurrentPageCommand;
            }
        }

        int _TabSelectedIndex = 0;
        
        /// <summary>
        /// Selected tab of the main tab control, compared against TabIndex values: Asset 0,
        /// Position 1, ManualOrder 2, SubOrder 3.
        /// </summary>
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

        int _TradeTabSelectedIndex = 0;
        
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

        bool _TradeTabIsEnable = false;
        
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

        // 导入CSV文件
        RelayCommand _ImportCSVCommand = null;
        
        /// <summary>
        /// Needs the operator login because the import view model receives the operator number and
        /// password.
        /// </summary>
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    _ImportCSVCommand = new RelayCommand((o) =>
                    {
                        if (!OperatorIsLogined)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        DoImportCSVFile();
                    });
                }

                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// Lets the user pick a file, with CSV first in the filter list, then opens the import
        /// window modally for it; cancelling the picker leaves strFile empty and nothing more
        /// happens. When the window closes, the view model's FileName as it stands then is saved
        /// under _FileFileConfigKey.
        /// </summary>
        private void DoImportCSVFile()
        {
            string strFile = string.Empty;

            if ((strFile == null) || (strFile.Length == 0))
            {
                System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();
                openDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                openDialog.FilterIndex = 1;
                openDialog.Multiselect = false;
                if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    strFile = openDialog.FileName;
                }
                else
                {
                    strFile = string.Empty;
                }
            }

            if ((!string.IsNullOrEmpty(strFile)))
            {
                var vm = new PledgeAlgoCloseCSVImportViewModel();
                vm.OperatorNo = OperatorNo;
                vm.OperatorPasswd = OperatorPasswd;
                vm.FileName = strFile;
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_BatchImportPledgeAlgorithmToClosePositions"),
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    Width = System.LocalizationHelper.Singleton.IsZh ? 660 : 780,
                    Height = 600,
                    Content = vm,
                    ResizeMode = ResizeMode.NoResize
                };
                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.Closed += (o, e) =>
                {
                    WHelper.ModifyConfiguration(_FileFileConfigKey, vm.FileName);
                };
                window.ShowDialog();
            }
        }
        #endregion


        #region 成交汇总

        #region 筛选
        /// <summary>
        /// Resource keys that serve both as captions of the status filter items and as the text the
        /// filter command matches on; the command maps them to status codes 0 to 3 in this order.
        /// </summary>
        private static string _WrapStatusReadyText { get { return "Res_BeReady"; } }
        private static string _WrapStatusExecutingText { get { return "Res_InOperation"; } }
        private static string _WrapStatusStopAndFinishText { get { return "Res_StopTargetVolumeComplete"; } }
        private static string _WrapStatusStopAndRemainText { get { return "Res_StopTargetRemaining"; } }

        private IList<AlgoFilterItem> _WrapStatusFilterItems = null;
        
        /// <summary>
        /// Created once with all four items unchecked, so no status filter applies at first.
        /// </summary>
        public IList<AlgoFilterItem> WrapStatusFilterItems
        {
            get
            {
                if (_WrapStatusFilterItems == null)
                {
                    _WrapStatusFilterItems = new List<AlgoFilterItem>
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

        bool _HasSetWrapStatusFilter = false;
        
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
        /// Status codes an instance must have to pass InstanceFilter; null means any status passes.
        /// </summary>
        List<int> WrapStatusFilter { get; set; }

        RelayCommand _WrapStatusFilterSourceUpdatedCommand = null;
        
        public ICommand WrapStatusFilterSourceUpdatedCommand
        {
            get
            {
                if (_WrapStatusFilterSourceUpdatedCommand == null)
                {
                    // Rebuilds the status filter from the checked items: Ready gives 0, Executing
                    // 1, StopAndFinish 2, StopAndRemain 3, e.g. checking the second and fourth
                    // items gives [1, 3]. With nothing checked the filter becomes null instead of
                    // an empty list, since an empty list would hide every instance. The view is
                    // refreshed on the UI thread 50 ms later.
                    _WrapStatusFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        List<int> filter = new List<int>();

                        foreach (var item in WrapStatusFilterItems)
                        {
                            if ((string)item.FilterProperty == _WrapStatusReadyText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(0);
                                }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusExecutingText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(1);
                                }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopAndFinishText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(2);
                                }
                            }
                            else if ((string)item.FilterProperty == _WrapStatusStopAndRemainText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(3);
                                }
                            }

                        }
                        if (filter.Count == 0)
                        {
                            WrapStatusFilter = null;
                        }
                        else
                        {
                            WrapStatusFilter = filter;
                        }

                        HasSetWrapStatusFilter = WrapStatusFilter != null;

                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateFilter();
                            }));
                        }
                        );
                    }
                     );
                }

                return _WrapStatusFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Resource keys for the two message filter items, matched by text in the message filter
        /// command.
        /// </summary>
        private static string _MessageNormalText { get { return "Res_GeneralNews"; } }
        private static string _MessageWarnText { get { return "Res_WarningMessage"; } }

        private IList<AlgoFilterItem>? _MessageFilterItems = null;
        
        public IList<AlgoFilterItem> MessageFilterItems
        {
            get
            {
                if (_MessageFilterItems == null)
                {
                    _MessageFilterItems = new List<AlgoFilterItem>
                    {
                        new AlgoFilterItem(false, _MessageNormalText),
                        new AlgoFilterItem(false, _MessageWarnText),
                    };
                }

                return _MessageFilterItems;
            }
        }

        bool _HasSetMessageFilter = false;
        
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
        /// Message levels an instance must have to pass InstanceFilter; null means any level
        /// passes.
        /// </summary>
        List<MessageLevel> MessageLevelFilter { get; set; }

        RelayCommand _MessageLevelFilterSourceUpdatedCommand = null;
        
        public ICommand MessageLevelFilterSourceUpdatedCommand
        {
            get
            {
                if (_MessageLevelFilterSourceUpdatedCommand == null)
                {
                    // Same scheme as the status filter: the normal item adds MessageLevel.Normal,
                    // the warning item MessageLevel.Warn, and nothing checked leaves the filter
                    // null.
                    _MessageLevelFilterSourceUpdatedCommand = new RelayCommand((o) =>
                    {
                        List<MessageLevel> filter = new List<MessageLevel>();

                        foreach (var item in MessageFilterItems)
                        {
                            if ((string)item.FilterProperty == _MessageNormalText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(MessageLevel.Normal);
                                }
                            }
                            else if ((string)item.FilterProperty == _MessageWarnText)
                            {
                                if (item.IsChecked)
                                {
                                    filter.Add(MessageLevel.Warn);
                                }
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

                        Task.Delay(50).ContinueWith(x =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateFilter();
                            }));
                        }
                        );
                    }
                     );
                }

                return _MessageLevelFilterSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Refreshing the view under its lock runs InstanceFilter again over the instances, so
        /// filter changes take effect.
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
        #endregion

        #endregion
        #region 手工交易
        // 交易
        PositionViewModel _SelectedSymbol = null;
        
        /// <summary>
        /// Order of steps: SelectedSymbolChanged first sets TargetQty and the stock account for the
        /// new symbol, then the symbol goes into the manual order and validity is rechecked with
        /// all of them in place.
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
                    ManualStockTradeVM.StockTrade.Order.Symbol = _SelectedSymbol?.FullSymbol;

                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }
       
        ObservableCollection<PositionViewModel> _PositionList = null;
        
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
        /// Copies the symbol's enabled quantity into TargetQty, parsed with ToInt(-1), and picks a
        /// stock account on the symbol's exchange, preferring one whose MainFlag is "1" and falling
        /// back to the first account on that exchange; with no account on the exchange the
        /// selection becomes null and the order stays invalid. A null symbol changes neither value.
        /// </summary>
        void SelectedSymbolChanged()
        {
            if (SelectedSymbol == null)
            {
                return;
            }
            TargetQty = SelectedSymbol.EnabledQty.ToInt(-1);
            if (StockAccountList == null)
            {
                return;
            }
            SelectedStockAccount = StockAccountList.Where(x => x.Exchange == SelectedSymbol.Exchange && x.MainFlag == "1").FirstOrDefault();
            if (SelectedStockAccount == null)
            {
                SelectedStockAccount = StockAccountList.Where(x => x.Exchange == SelectedSymbol.Exchange).FirstOrDefault();
            }
        }

        StockAccountViewModel _SelectedStockAccount = null;
        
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
                    (ManualStockTradeVM.StockTrade.Order as PledgeCloseSmartOrderViewModel).StockAcct = _SelectedStockAccount?.StockAccount;
                    OrderParamIsValid = CheckOrderParamIsValid();
                }
            }
        }

        ObservableCollection<StockAccountViewModel> _StockAccountList = null;
        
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

        AlgoParamViewModel _AlgoParam = null;
        
        /// <summary>
        /// Moving the two handlers from the old object to the new one leaves only the current
        /// AlgoParam able to change this screen's validity and times.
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
        /// When InputParam changes, any start time already past is moved to now: date-time
        /// parameters are compared with DateTime.Now, integer ones with the time of day as an
        /// HHmmss number, e.g. 09:30:15 gives 93015. Conversion errors are logged and leave that
        /// parameter as it was. For symbols that pass IsHKSymbol the end time is set afterwards.
        /// </summary>
        private void _AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InputParam")
            {
                if (e.PropertyName == "InputParam")
                {
                    var model = sender as AlgoParamViewModel;
                    if (model != null)
                    {
                        if (model.InputParam != null)
                        {
                            foreach (var item in model.InputParam)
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
                                            long timeNow = long.Parse(DateTime.Now.ToString("HHmmss"));
                                            if ((long)item.Value < timeNow)
                                            {
                                                item.Value = timeNow;
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", exception.Message, exception.StackTrace);
                                    }
                                }
                            }
                        }
                    }
                }

                if (IsHKSymbol(SelectedSymbol?.FullSymbol))
                {
                    InitEndTime();
                }
            }
        }

        /// <summary>
        /// True when either WHelper.IsGGSymbol or WHelper.IsGGTSymbol accepts the symbol; a null
        /// symbol is passed to them as is.
        /// </summary>
        bool IsHKSymbol(string symbol) => WHelper.IsGGSymbol(symbol) || WHelper.IsGGTSymbol(symbol);

        /// <summary>
        /// Sets only the first parameter named endTime, then returns: a date-time parameter gets
        /// WHelper.ToDateTime of one of two fixed strings and an integer parameter gets the string
        /// itself, "160000" when the symbol passes IsHKSymbol and "145500" otherwise. Errors are
        /// logged.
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

                                item.Value = WHelper.ToDateTime(IsHKSymbol(SelectedSymbol?.FullSymbol)?"160000":"145500");
                            }
                            else if (item is IntegerAlgoParam)
                            {
                                item.Value = IsHKSymbol(SelectedSymbol?.FullSymbol) ? "160000" : "145500";
                            }

                            return;
                        }
                        catch (Exception exception)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "Exception : {0} \r\n{1}", exception.Message, exception.StackTrace);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A different algo choice can change AlgoId, so validity is recomputed.
        /// </summary>
        private void _AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            OrderParamIsValid = CheckOrderParamIsValid();
        }

        /// <summary>
        /// Clears the manual order picks and ends IsSubmitting; Dispatcher.Invoke runs the work on
        /// the UI thread and waits for it, so the StartAlgo callback can call this whatever thread
        /// it runs on.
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
        /// Clears everything tied to the working fund account: the lists, the algo pick, the
        /// account selection and details, the symbol and the quantity.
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
        /// Each collection is cleared under the same lock its writers and view use.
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

        RelayCommand _ResetCommand = null;
        
        public ICommand ResetCommand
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
        
        bool _OrderParamIsValid = false;
        
        /// <summary>
        /// Cached result of CheckOrderParamIsValid, refreshed by the setters of the fund account,
        /// symbol, stock account and quantity and by algo selection changes, so bindings get a
        /// change notification.
        /// </summary>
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

        bool _IsSubmitting = false;
        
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

        int _TargetQty = 0;
        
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
        /// An order is valid with a symbol, a stock account, a positive quantity and an algo with a
        /// non-empty AlgoId; ClosePositionAccount is created with the object and never replaced, so
        /// that check always passes.
        /// </summary>
        bool CheckOrderParamIsValid()
        {
            return ClosePositionAccount != null
                && SelectedSymbol != null
                && SelectedStockAccount != null
                && TargetQty > 0
                && AlgoParam != null
                && AlgoParam.AlgoId.Length > 0;
        }

        RelayCommand _ExecuteCommand = null;
        
        public ICommand ExecuteCommand
        {
            get
            {
                if (_ExecuteCommand == null)
                {
                    // Rechecks validity, then applies the white-list limits for the account and
                    // symbol: a positive ShortLimitQty triggers the sell count check and a
                    // positive LongLimitQty the sell amount check, each with TargetQty, and a
                    // failed check aborts with a message. A symbol without a white-list entry
                    // skips both checks. After the user confirms, the algo is started through a
                    // CreditAlgoCloseAddViewModel.
                    _ExecuteCommand = new RelayCommand((param) =>
                    {
                        if (!CheckOrderParamIsValid())
                        {
                            return;
                        }
                        var whiteItem = CATSAdapter.CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(ClosePositionAccount.AcctType, ClosePositionAccount.Account, SelectedSymbol.FullSymbol);
                        if (whiteItem != null)
                        {
                           if (whiteItem.ShortLimitQty > 0)
                            {
                                if (!PledgeCloseUtils.CheckMaxSellCount(ClosePositionAccount.AcctType, ClosePositionAccount.Account, SelectedSymbol.FullSymbol, TargetQty))
                                {
                                    MessageBoxUtils.WPFMessageBox.Show("此次委托成交后预计将超出卖出成交数量上限，委托失败", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                                    return;
                                }
                            }
                            if (whiteItem.LongLimitQty > 0)
                            {
                                if (!PledgeCloseUtils.CheckMaxSellAmt(ClosePositionAccount.AcctType, ClosePositionAccount.Account, SelectedSymbol.FullSymbol, TargetQty))
                                {
                                    MessageBoxUtils.WPFMessageBox.Show("此次委托成交后预计将超出卖出成交金额上限，委托失败", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                                    return;
                                }
                            }
                          
                           
                        }
                      
                 

                        if ((MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmStartAlgorithm"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo)) != MessageBoxResult.Yes)
                        {
                            return;
                        }

                        IsSubmitting = true;
                        // Parameters for the new instance; tradeSide and A5OPRIpawnSell are fixed
                        // values, and the quantity is sent as text.
                        var vm = new CreditAlgoCloseAddViewModel(new Dictionary<string, string>
                        {
                            { "account", ClosePositionAccount.Account },
                            { "accountType", ClosePositionAccount.AcctType },
                            { "symbolFull", SelectedSymbol.FullSymbol },
                            { "targetQty", TargetQty.ToString() },
                            { "tradeSide", "2"},
                            {"A5OPRIpawnSell","1" }
                        }, AlgoParam);
                        // Without this tag InstanceFilter would keep the new instance off this
                        // screen.
                        vm.SourceChannel = A5PledgeAlgoClosePositionViewModel.SourceChannel;

                        // The version decides how the stock account and the A5OPRIpawnSell=1
                        // option are passed: directly to StartAlgo for the AE version, or
                        // afterwards through CommitAlgoInstanceParam otherwise.
                        bool isAEVersion = CATSAccountInfoAdapter.GetCATSAccountInfo().IsAEVersion();
                        vm.StartAlgo(new Action<bool, string>((ret, instanceId) =>
                        {
                            // Success needs both a true result and a non-empty instance id; on
                            // failure the second value is shown as the error text.
                            if (ret && instanceId.Length > 0)
                            {
                                Action afterCommitParam = () =>
                                {
                                    SubOrderUpdate(ClosePositionAccount.AcctType, ClosePositionAccount.Account);
                                };

                                if(isAEVersion)
                                {
                                    afterCommitParam.Invoke();
                                }
                                else
                                {
                                    // The request is built before ResetSelectedParam below clears
                                    // the picks, so it carries the submitted algo id and stock
                                    // account; the order subscription follows whether the commit
                                    // succeeds or not.
                                    CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(new CommitAlgoInstanceParamReq
                                    {
                                        acct = ClosePositionAccount.Account,
                                        acctType = ClosePositionAccount.AcctType,
                                        algoId = AlgoParam.AlgoId,
                                        algoInstanceId = instanceId,
                                        stockAccount = SelectedStockAccount.StockAccount,
                                        compactIdStr = string.Empty,
                                        cashgroupProp = string.Empty,
                                        param = { { "A5OPRIpawnSell","1" } }
                                    }, (retCommit, retmsg) =>
                                    {
                                        if (!retCommit)
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + retmsg, ResourcesHelper.GetResource("Res_Remind"), true);
                                            }));
                                        }

                                        afterCommitParam.Invoke();
                                    });
                                }

                                // Runs after the commit call returns rather than inside its
                                // callback, and clears IsSubmitting.
                                ResetSelectedParam();
                            }
                            else
                            {
                                ResetSelectedParam();
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "：" + instanceId, ResourcesHelper.GetResource("Res_Remind"), true);
                                }));
                            }
                        }), false, string.Empty, isAEVersion ? SelectedStockAccount?.StockAccount : string.Empty, isAEVersion ? "A5OPRIpawnSell=1" : string.Empty);
                    });
                }

                return _ExecuteCommand;
            }
        }

        #region 手工排单交易

        /// <summary>
        /// Manual order form; the setters of SelectedFundAccount, SelectedSymbol and
        /// SelectedStockAccount write their values into its order.
        /// </summary>
        PledgeCloseManualStockTradeViewModel _ManualStockTradeVM = null;

        public PledgeCloseManualStockTradeViewModel ManualStockTradeVM
        {
            get => _ManualStockTradeVM;

            set
            {
                if (_ManualStockTradeVM != value)
                {
                    _ManualStockTradeVM = value;
                    OnPropertyChanged("ManualStockTradeVM");
                }
            }
        }

        string _SelectIntervalValue;

        /// <summary>
        /// Parses a range "a-b" and puts a random multiple of 100 from it into the manual order
        /// amount. The first differing value after construction is dropped without being stored. A
        /// value needs exactly one '-'; a part that is not a number counts as 0 and parts are
        /// truncated to int, e.g. "1000-5000" yields one of 1000, 1100, ..., 4900, while "-5-10"
        /// splits into three parts and is ignored.
        /// </summary>
        public string SelectIntervalValue { get => _SelectIntervalValue;
            set
            {
                if (_SelectIntervalValue != value) 
                {
                    if (_Isfirstload) {
                        _Isfirstload = false;
                        return;
                    }                  
                    _SelectIntervalValue = value;
                    OnPropertyChanged("SelectIntervalValue");
                    if (ManualStockTradeVM != null && ManualStockTradeVM.StockTrade != null
                        &&!string.IsNullOrEmpty(SelectIntervalValue)
                        &&SelectIntervalValue.Contains("-") && (SelectIntervalValue.Split('-').Length == 2)) {
                            int Volume1 = 0;
                            int Volume2 = 0;
                            if (SelectIntervalValue.Split('-')[0].IsDoubleNotNaN())
                            {
                                Volume1 = (int)double.Parse(SelectIntervalValue.Split('-')[0]);
                            }
                            if (SelectIntervalValue.Split('-')[1].IsDoubleNotNaN())
                            {
                                Volume2 = (int)double.Parse(SelectIntervalValue.Split('-')[1]);
                            }                          
                                ManualStockTradeVM.StockTrade.AmountValue = GetRandomNumber(Volume1, Volume2);
                    }
                }              
            }
        }
        
        private bool _Isfirstload = true;
        /// <summary>
        /// Returns a random multiple of 100 in [min, max), or min when there is none; for a
        /// non-negative min, (min + 99) / 100 * 100 is the smallest multiple of 100 not below it.
        /// E.g. 150 and 190 give 200, which is not below 190, so 150 is returned; 150 and 450 loop
        /// until Next yields 200, 300 or 400. A new Random is created on each call.
        /// </summary>
        int GetRandomNumber(int min, int max) {
            if (max <= min || (min + 99) / 100 * 100 >= max)
            {
                return min;
            }
            Random ran = new Random();
            int result = 0;
            do
            {
                result = ran.Next(min, max);
            }
            while (result % 100 != 0);
            return result;
        }

        /// <summary>
        /// Reloads the pledge close white-list items through the adapter singleton; being async
        /// void, its caller cannot wait for the reload.
        /// </summary>
        async void InitManualStockTrade()
        {
            await CATSPledgeCloseWhiteListAdapter.GetInstance().ReLoadPledgeCloseWhiteItems();
        }
        #endregion
        #endregion

        RelayCommand _StatisticsDailyCommand = null;
        
        public ICommand StatisticsDailyCommand
        {
            get
            {
                if (_StatisticsDailyCommand == null)
                {
                    // Needs the operator login; the account numbers are copied under
                    // _AccountsSync, and the statistics window opens modeless with Show, so the
                    // main window stays usable while it is open.
                    _StatisticsDailyCommand = new RelayCommand((param) =>
                    {
                        if (!OperatorIsLogined)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheTellerAccountIsNotLoggedInPleaseLogInToTheTellerAccountFirst"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        List<string> accountList = new List<string>();
                        lock (_AccountsSync)
                        {
                             accountList = _Accounts.Select(x => x.FundAccount).ToList();
                        }
                        

                        var vm = new ClosePositionStatisticsDailyViewModle(accountList);
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_TradeSummary"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.CanResizeWithGrip,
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
                    }, (param) =>
                    {
                        return true;
                    });
                }
                return _StatisticsDailyCommand;
            }
        }
        #region Dashboard

        bool _SelectFundAccountIsEnable = false;
       
        /// <summary>
        /// Lock for _SubedTrdAccount, the order subscriptions already requested.
        /// </summary>
        object _SubedTrdAccountLock = new object();
        List<ModelAccount> _SubedTrdAccount = new List<ModelAccount>();

        /// <summary>
        /// Fund subscriptions already requested, read and written only by SubFundUpdate.
        /// </summary>
        List<ModelAccount> _SubedFundUpateAccount = new List<ModelAccount>();

        string _operatorNo = string.Empty;

        string _operatorPasswd = string.Empty;
        #endregion

        /// <summary>
        /// Configuration key under which the last imported CSV file name is saved.
        /// </summary>
        static readonly string _FileFileConfigKey = "_PledgeAlgoCloseCSVFileName_";
        /// <summary>
        /// Last part of the manual order CorrId.
        /// </summary>
        public const string PledgeCloseSuffix = "PledgeClose";

        #region RefreshCurrentPage
        /// <summary>
        /// Times of the last asset and position refresh; DateTime.MinValue means never, which lets
        /// the first press run at once.
        /// </summary>
        DateTime _LatestRefreshAssetTime = DateTime.MinValue;
        
        DateTime _LatestRefreshPositionTime = DateTime.MinValue;
        
        DateTime _LatestRefreshCompactTime = DateTime.MinValue;
        #endregion

        /// <summary>
        /// Implicit values 0 to 3 in this order; TabSelectedIndex is compared with them by cast, so
        /// the order must follow the tabs.
        /// </summary>
        public enum TabIndex
        {
            Asset,
            Position,
            ManualOrder,
            SubOrder
        }

        enum TradeTabIndex
        {
            Algo,
            Trade,
        }
        
    }
}
