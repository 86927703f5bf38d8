/*
 * Drives the inter-node cash transfer form on top of InterNodeTransferBaseViewModel. The base
 * class runs the asset-update hooks on the UI thread. The overrides here copy the current
 * account's available balance into EnableTransferFund, taking it from the credit or the stock fund
 * model depending on the account type. When TransferCommand runs, the base calls IsValide,
 * CheckValid and GetConfirmMessage in turn. After the user confirms, it calls DoTransfer, which
 * sends the amount to the adapter and posts the outcome to the prompt text.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Globalization;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Mine
{
    class InterNodeFundTransferViewModel : InterNodeTransferBaseViewModel
    {
        private double _TransferAmt = 0;

        private double _EnableTransferFund = 0;

        public double TransferAmt
        {
            get
            {
                return _TransferAmt;
            }
            set
            {
                if (_TransferAmt != value)
                {
                    _TransferAmt = value;
                    OnPropertyChanged("TransferAmt");
                    // Asks WPF to requery CanExecute, because TransferCommand is enabled only
                    // while IsValide holds, and IsValide now depends on this amount being above
                    // zero.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        /// <summary>
        /// Available balance shown to the user; the two asset hooks below refresh it.
        /// </summary>
        public double EnableTransferFund
        {
            get
            {
                return _EnableTransferFund;
            }
            set
            {
                if (_EnableTransferFund != value)
                {
                    _EnableTransferFund = value;
                    OnPropertyChanged("EnableTransferFund");
                }
            }
        }

        public InterNodeFundTransferViewModel() : base()
        {
            this.Title = "Res_NodeFundTransfer";
        }

        /// <summary>
        /// Acts only when the current fund belongs to a credit account; for other account types
        /// EnableTransferFund is left as it is and OnStockAssetUpdate may set it instead.
        /// </summary>
        protected override void OnCreditAssetUpdate()
        {
            FundBaseViewModel fund = TransferAccountComprehensiveInfo.CurrentAccountFund;
            if (fund == null)
            {
                return;
            }

            if (CATSBizBase.IsCreditAcct(fund.AccountType))
            {
                AccountCreditFundViewModel creditFund = TransferAccountComprehensiveInfo.CurrentAccountFund as AccountCreditFundViewModel;
                if (creditFund != null)
                {
                    EnableTransferFund = creditFund.MDBPKYZJ;
                }
                else
                {
                    // A credit account whose fund object is not the credit fund model shows zero
                    // rather than the previous figure.
                    EnableTransferFund = 0;
                }
            }
        }

        /// <summary>
        /// Stock-account counterpart of OnCreditAssetUpdate, reading EnabledBalance; both hooks run
        /// on every asset update and every account change.
        /// </summary>
        protected override void OnStockAssetUpdate()
        {
            FundBaseViewModel fund = TransferAccountComprehensiveInfo.CurrentAccountFund;
            if (fund == null)
            {
                return;
            }

            if (CATSBizBase.IsStockAcct(fund.AccountType))
            {
                AccountStockFundViewModel stockFund = TransferAccountComprehensiveInfo.CurrentAccountFund as AccountStockFundViewModel;
                if (stockFund != null)
                {
                    EnableTransferFund = stockFund.EnabledBalance;
                }
                else
                {
                    EnableTransferFund = 0;
                }
            }
        }

        /// <summary>
        /// Adds an amount check to the base test for a selected account that supports transfer; an
        /// amount of zero or less keeps the command disabled.
        /// </summary>
        public override bool IsValide
        {
            get
            {
                return base.IsValide && TransferAmt > 0;
            }
        }

        public override string GetConfirmMessage()
        {
            // IsSHToSZ is set from the account type prefix when the account changes, so the
            // direction text follows the selected account.
            string direction = IsSHToSZ ? Ui.Res_TransferFromShanghaiToShenzhen : Ui.Res_TransferFromShenzhenToShanghai;
            // N2 formats under the current culture, e.g. 1234.5 shows as 1,234.50 with an English
            // culture.
            string message = String.Format("{0}：{1}\n{2}：{3}", Ui.Res_TransferDirection, direction, Ui.Res_TransferAmount, TransferAmt.ToString("N2"));
            return message;
        }

        public override bool CheckValid()
        {
            // The limit is inclusive: 10000000000 itself passes, while 10000000000.01 is refused
            // with a message and the send never starts.
            if (TransferAmt > MaxTransferAmt)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExceedsTheMaximumTransferAmount"), ResourcesHelper.GetResource("Res_Remind"), isUseSystemMeesageBox: true);
                return false;
            }

            return true;
        }

        public override void DoReset()
        {
            TransferAmt = 0;
        }

        public override async void DoTransfer()
        {
            // Only the primary account, amount and direction carry data; the second account,
            // password, currency and extra fields go out empty.
            FundTransferBetweenNodesReqField f = new FundTransferBetweenNodesReqField();
            f.acctType = TransferAccountComprehensiveInfo.CurrentAccount.AcctType;
            f.acct = TransferAccountComprehensiveInfo.CurrentAccount.Account;
            f.acctTypeSecond = "";
            f.acctSecond = "";
            f.fundPassword = "";
            f.moneyType = "";
            // Sent with the invariant-culture double-to-string conversion, not the "N2" format used
            // in the confirmation text.
            f.occurBalance = TransferAmt.ToString(CultureInfo.InvariantCulture);
            f.direction = this.TransferDirection;
            f.extraParam = "";

            string msg = string.Empty;
            // Unless the task has already completed, control returns to TransferCommand at this
            // await, which then schedules IsSubmitting to clear about a second later; the result
            // is handled here once the adapter call finishes.
            CRetVal<string> re = await CATSAwaitAdapter.FundTransferBetweenNodes(f);
            // Any nonzero code counts as failure, and the message carries both the code and the
            // adapter's error text.
            if (re.nRetCode != 0)
            {
                msg = $"{Ui.Res_FundTransferFailed}:{re.nRetCode}_{re.sErrorMsg}";
            }
            else
            {
                IsSubmitSuccess = true;
                msg = Ui.Res_SuccessfulFundTransfer;
            }

            // The prompt is set on the UI thread, where its DispatcherTimer clears it after 30
            // seconds.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowPropmtMsg(msg);
            }));
        }       
    }
}
