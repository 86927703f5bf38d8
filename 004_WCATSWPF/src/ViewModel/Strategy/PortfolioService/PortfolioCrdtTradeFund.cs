/*
 * Two WPF view models for cash operations on a credit account: repaying debt with cash, and moving
 * funds between the main account and a sub account. Each constructor starts an async credit-info
 * query through CATSDLIAwaitAdapter and copies the first returned record into
 * ClientMarginCreditInfo. The available balance is taken from that record. A querying flag and
 * IsExecuting feed each command's CanExecute. After the user confirms, Execete sends the request
 * with OccurBalance formatted to two decimals. It shows the result, raises ExecetePlanSucceed on
 * success and asks CommandManager to requery so bound buttons refresh.
 */
using CATSBizManager_CSharp;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;


namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 现金还款
    /// </summary>
    public class PortfolioCashRepayViewModel : BaseViewModel
    {
        /// <summary>
        /// Amount the user enters. The command stays disabled until it is greater than zero.
        /// </summary>
        private double occurBalance;
        private bool _IsExcuting;
        /// <summary>
        /// Set before the credit query starts and read by CashRepayCommand's CanExecute. It raises
        /// no change notification, so a requery must follow each change.
        /// </summary>
        private Boolean IsMarginCreditInfoQuerying;
        private double _AvailBalance = 0;
        private ICommand _CashRepayCommand;

        /// <summary>
        /// Raised with null sender and null args only after the repayment call returns code zero.
        /// </summary>
        public EventHandler ExecetePlanSucceed;

        public ClientHoldingViewModel ClientHoldingItem { get; set; }

        public double OccurBalance
        {
            get => occurBalance;
            set
            {
                UpdateProperty(ref occurBalance, value);
            }

        }

        public bool IsExecuting
        {
            get => _IsExcuting;
            set
            {
                UpdateProperty(ref _IsExcuting, value);
            }

        }

        /// <summary>
        /// Created up front so bindings have a non-null object before the query fills it in place.
        /// </summary>
        public ClientMarginCreditInfoViewModel ClientMarginCreditInfo { get; private set; } = new ClientMarginCreditInfoViewModel();

        /// <summary>
        /// Holds PortfolioServiceUtils.DefRnfValue until a successful query with a numeric
        /// AssureEnbuyBalance replaces it.
        /// </summary>
        private UIPrice _TotalAvailBalance = PortfolioServiceUtils.DefRnfValue;


        /// <summary>
        /// 初始化现金还款
        /// </summary>
        /// <param name="model"></param>
        public PortfolioCashRepayViewModel(ClientHoldingViewModel model)
        {
            ClientHoldingItem = model;

            // A null model skips the query entirely, so the credit info and balances keep their
            // initial values.
            if (ClientHoldingItem != null)
            {
                LoadMarginCreditInfo(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.ProdCode);
            }

        }
        public double AvailBalance
        {
            get => _AvailBalance; set
            {
                UpdateProperty(ref _AvailBalance, value);
            }
        }



        public UIPrice TotalAvailBalance
        {
            get => _TotalAvailBalance;
            set => UpdateProperty(ref _TotalAvailBalance, value);
        }

        /// <summary>
        /// Called without awaiting from the constructor, so the view model is usable before the
        /// results arrive.
        /// </summary>
        private async void LoadMarginCreditInfo(string acctType, string acct, string prodCode)
        {
            //注意这里是需要显示加载过程的，加载过程中避免允许执行操作
            IsMarginCreditInfoQuerying = true;
            var retVal = await CATSDLIAwaitAdapter.QueryClientMarginCreditInfo(acctType, acct, prodCode);
            // Success needs code zero and at least one record. Only the first record is copied.
            if (retVal.nRetCode == 0 && retVal.retVal != null && retVal.retVal.Count > 0)
            {
                IsMarginCreditInfoQuerying = false;

                PortfolioServiceUtils.CopyClientCreditInfo(ClientMarginCreditInfo, retVal.retVal[0]);

                // A NaN balance leaves both AvailBalance and TotalAvailBalance unchanged. Example:
                // AssureEnbuyBalance 1000 and CacheAsset 500 give AvailBalance 1000 and
                // TotalAvailBalance 1500.
                if (!double.IsNaN(ClientMarginCreditInfo.AssureEnbuyBalance.Value)) {
                    AvailBalance = ClientMarginCreditInfo.AssureEnbuyBalance.Value;
                    TotalAvailBalance = new UIPrice(AvailBalance + ClientHoldingItem.CacheAsset.Value, 0);
                }
            }
            else
            {
                IsMarginCreditInfoQuerying = false;
                MessageBoxUtils.WPFMessageBox.Show($"查询客户信用额度信息失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", Properties.Resources.Res_Remind);
            }

            // The querying flag does not notify, so CanExecute is re-evaluated here to enable or
            // disable the button once loading ends.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
        /// <summary>
        /// 还款
        /// </summary>
        public ICommand CashRepayCommand
        {
            get
            {
                if (_CashRepayCommand is null)
                {
                    // The cap applies only when both CacheAsset and TotalDebt are numbers. If
                    // CacheAsset exceeds the debt, the cap is the debt: cache 900 and debt 800
                    // reject 850. Otherwise the cap is CacheAsset plus AvailBalance: cache 500,
                    // debt 800 and available 1000 allow up to 1500. If either value is NaN, the
                    // flow goes straight to confirmation.
                    _CashRepayCommand = new RelayCommand(param =>
                    {
                        if (!double.IsNaN(ClientHoldingItem.CacheAsset.Value) && !double.IsNaN(ClientHoldingItem.TotalDebt.Value))
                        {
                            if (ClientHoldingItem.CacheAsset.Value > ClientHoldingItem.TotalDebt.Value)
                            {
                                if (OccurBalance > ClientHoldingItem.TotalDebt.Value)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show("还款金额不能大于负债", Properties.Resources.Res_Remind);
                                    return;
                                }
                            }
                            else
                            {
                                if (OccurBalance > ClientHoldingItem.CacheAsset.Value + AvailBalance)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show("还款金额不能大于可还资金", Properties.Resources.Res_Remind);
                                    return;
                                }

                            }
                        }

                        // Only a Yes answer proceeds. Any other result drops the request silently.
                        if (MessageBoxUtils.WPFMessageBox.Show("若您有在途未完成的交易方案，此操作有可能会导致交易方案无法完成，是否继续执行？", Properties.Resources.Res_Inquiry_XunWen, MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                        {
                            Execete();
                        }
                    },
                    param => !IsExecuting && !IsMarginCreditInfoQuerying && OccurBalance > 0);
                }
                return _CashRepayCommand;
            }
        }
        /// <summary>
        /// This method does no checks of its own, so the limit checks and confirmation apply only
        /// when it runs through CashRepayCommand. The amount is rounded to two decimals, so 123.456
        /// is sent as "123.46".
        /// </summary>
        public async void Execete()
        {
            IsExecuting = true;
            var retVal = await CATSDLIAwaitAdapter.DoCreditTradeDelegateCashRepayment(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.VacId, OccurBalance.ToString("0.00"));
            // Cleared before the result message appears, on both success and failure.
            IsExecuting = false;
            if (retVal != null && retVal.nRetCode == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("现金还款执行成功" + retVal?.retVal, Properties.Resources.Res_Remind);
                ExecetePlanSucceed?.Invoke(null, null);
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"现金还款执行失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", Properties.Resources.Res_Remind);
            }

            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });

        }
    }


    /// <summary>
    /// 资金划转
    /// </summary>
    public class PortfolioCashTransferViewModel : BaseViewModel
    {
        /// <summary>
        /// Direction codes passed unchanged to the fund transfer call. SelectedTransferText holds
        /// one of them and starts as main-to-sub.
        /// </summary>
        public static string _MainAcctToSubAcct = "0";
        public static string _SubAcctToMainAcct = "1";

        private double occurBalance;
        private double _AvailBalance = 0;
        private bool _IsExcuting;
        private string _SelectedTransferText = _MainAcctToSubAcct;
        private ICommand _CashTransferCommand;
        private ICommand _SetPercentCommand;
        /// <summary>
        /// Plain field read by CashTransferCommand's CanExecute, so changes take effect only after
        /// a requery.
        /// </summary>
        private bool IsMarginCreditInfoQuerying;

        /// <summary>
        /// Raised with null sender and args after a transfer returns code zero.
        /// </summary>
        public EventHandler ExecetePlanSucceed;

        /// <summary>
        /// The setter notifies at once, then recomputes AvailBalance 100 ms later. Main-to-sub uses
        /// AssureEnbuyBalance, and a NaN value leaves the balance unchanged. Any other code is
        /// treated as sub-to-main and uses TransferBalance, or 0 when the holding or value is
        /// missing.
        /// </summary>
        public string SelectedTransferText
        {
            get => _SelectedTransferText;
            set
            {
                if (_SelectedTransferText != value)
                {
                    _SelectedTransferText = value;
                    OnPropertyChanged("SelectedTransferText");
                    // Captured on the setting thread because the continuation runs on a pool
                    // thread. The update is posted back through this dispatcher before touching
                    // bound properties.
                    var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                    Task.Delay(100).ContinueWith(x =>
                    {
                        dispatcher.BeginInvoke(() =>
                        {
                            // Re-read inside the callback rather than using the value just set, so
                            // rapid switches settle on the latest selection.
                            if (SelectedTransferText == _MainAcctToSubAcct)
                            {
                                //由主账户转子账户
                                if (ClientMarginCreditInfo != null && !double.IsNaN(ClientMarginCreditInfo.AssureEnbuyBalance.Value))
                                    AvailBalance = ClientMarginCreditInfo.AssureEnbuyBalance.Value;
                            }
                            else
                            {
                                if (ClientHoldingItem != null && !double.IsNaN(ClientHoldingItem.TransferBalance.Value))
                                    AvailBalance = ClientHoldingItem.TransferBalance.Value;
                                else
                                    AvailBalance = 0;
                            }
                        });
                    });
                }
            }
        }

        public ClientHoldingViewModel ClientHoldingItem { get; set; }

        public double OccurBalance
        {
            get => occurBalance;
            set
            {
                UpdateProperty(ref occurBalance, value);
            }

        }

        public double AvailBalance
        {
            get => _AvailBalance; set
            {
                UpdateProperty(ref _AvailBalance, value);
            }
        }

        public bool IsExecuting
        {
            get => _IsExcuting;
            set
            {
                UpdateProperty(ref _IsExcuting, value);
            }

        }

        public ClientMarginCreditInfoViewModel ClientMarginCreditInfo { get; private set; } = new ClientMarginCreditInfoViewModel();

        /// <summary>
        /// 初始化现金划转
        /// </summary>
        /// <param name="model"></param>
        public PortfolioCashTransferViewModel(ClientHoldingViewModel model)
        {
            // Unlike the repay view model, the query runs even when the model is null, with null
            // arguments.
            ClientHoldingItem = model;

            //调用获取可以划转的资金
            LoadMarginCreditInfo(ClientHoldingItem?.AcctType, ClientHoldingItem?.Acct, ClientHoldingItem?.ProdCode);
        }

        public ICommand CashTransferCommand
        {
            get
            {
                if (_CashTransferCommand is null)
                {
                    // Enabled only when no query or execution is in progress and the amount is
                    // positive. There are no balance limit checks here, only the confirmation.
                    _CashTransferCommand = new RelayCommand(param =>
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show("若您有在途未完成的交易方案，此操作有可能会导致交易方案无法完成，是否继续执行？", Properties.Resources.Res_Inquiry_XunWen, MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                        {
                            Execete();
                        }
                    },
                    param => !IsMarginCreditInfoQuerying && !IsExecuting && OccurBalance > 0);
                }
                return _CashTransferCommand;
            }
        }
        public ICommand SetPercentCommand
        {
            get
            {
                if (_SetPercentCommand is null)
                {
                    // Converts the parameter and assigns it directly as the amount, with no
                    // scaling in this code. A null parameter is ignored.
                    _SetPercentCommand = new RelayCommand(param =>
                    {
                        if (param != null)
                            OccurBalance = Convert.ToDouble(param);
                    });
                }
                return _SetPercentCommand;
            }
        }
        private async void LoadMarginCreditInfo(string acctType, string acct, string prodCode)
        {
            //注意这里是需要显示加载过程的，加载过程中避免允许执行操作
            IsMarginCreditInfoQuerying = true;
            var retVal = await CATSDLIAwaitAdapter.QueryClientMarginCreditInfo(acctType, acct, prodCode);
            // Only the first record is copied into ClientMarginCreditInfo.
            if (retVal.nRetCode == 0 && retVal.retVal != null && retVal.retVal.Count > 0)
            {
                IsMarginCreditInfoQuerying = false;

                PortfolioServiceUtils.CopyClientCreditInfo(ClientMarginCreditInfo, retVal.retVal[0]);

                // Only the main-to-sub direction takes its balance from this query. The
                // sub-to-main balance is set only through the SelectedTransferText setter.
                if ((SelectedTransferText == _MainAcctToSubAcct) && !double.IsNaN(ClientMarginCreditInfo.AssureEnbuyBalance.Value))
                    //由主账户转子账户
                    AvailBalance = ClientMarginCreditInfo.AssureEnbuyBalance.Value;
            }
            else
            {
                IsMarginCreditInfoQuerying = true;
                MessageBoxUtils.WPFMessageBox.Show($"查询客户信用额度信息失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", Properties.Resources.Res_Remind);
            }

            // The flag does not notify, so CanExecute is re-evaluated here after the query
            // completes.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// This method does no checks of its own, so confirmation applies only when it runs through
        /// CashTransferCommand.
        /// </summary>
        public async void Execete()
        {
            IsExecuting = true;
            // The direction code is sent as is, the amount as a two-decimal string, and the last
            // argument as an empty string.
            var retVal = await CATSDLIAwaitAdapter.DoCreditTradeDelegateFundTransfer(ClientHoldingItem.AcctType, ClientHoldingItem.Acct, ClientHoldingItem.VacId, SelectedTransferText, OccurBalance.ToString("0.00"), "");
            // Cleared before the result message appears, on both success and failure.
            IsExecuting = false;
            if (retVal != null && retVal.nRetCode == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("资金划转执行成功" + retVal?.retVal, Properties.Resources.Res_Remind);
                ExecetePlanSucceed?.Invoke(null, null);
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"资金划转执行失败:[{retVal?.nRetCode}]{retVal?.sErrorMsg}", Properties.Resources.Res_Remind);
            }

            // Re-evaluates CanExecute now that IsExecuting is false, so the button can re-enable.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });

        }
    }
}
