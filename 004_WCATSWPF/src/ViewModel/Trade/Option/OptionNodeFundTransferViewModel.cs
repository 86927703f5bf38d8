/*
 * Transfers funds of the current option account in either direction between the Shanghai and
 * Shenzhen nodes. OnOptionUpdate refreshes the transferable amount from the account fund's
 * CurrentBalance. IsValide additionally needs a positive amount, and CheckValid rejects amounts
 * above MaxTransferAmt with a message box. DoTransfer sends the request, marks success when the
 * return code is 0, and shows the result on the UI thread.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionNodeFundTransferViewModel : OptionNodeTransferBaseViewModel
    {
        private double _TransferAmt;
        private double _EnableTransferFund;

        public double TransferAmt
        {
            get => _TransferAmt; set
            {
                if (_TransferAmt != value)
                {
                    _TransferAmt = value;
                    OnPropertyChanged(nameof(TransferAmt));
                    // Queued on the UI dispatcher so WPF re-evaluates command CanExecute states
                    // after the amount changes.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        public double EnableTransferFund
        {
            get => _EnableTransferFund; set
            {
                if (_EnableTransferFund != value)
                {
                    _EnableTransferFund = value;
                    OnPropertyChanged(nameof(EnableTransferFund));
                }
            }
        }

        public OptionNodeFundTransferViewModel()
        {
            Title = Res.Res_NodeFundTransfer;
        }

        protected override void OnOptionUpdate()
        {
            // Any fund object that is not an AccountOptionFundViewModel, including null, leaves 0
            // transferable.
            if (OptionAccountComprehensiveInfo.CurrentAccountFund is AccountOptionFundViewModel accountOptionFundViewModel)
            {
                EnableTransferFund = accountOptionFundViewModel.CurrentBalance;
            }
            else
            {
                EnableTransferFund = 0;
            }
        }

        /// <summary>
        /// A 0 or negative amount is never valid, whatever the base checks say.
        /// </summary>
        public override bool IsValide => base.IsValide && TransferAmt > 0;

        public override string GetConfirmMessage()
        {
            string transferModeStr = IsSHToSZ ? Ui.Res_TransferFromShanghaiToShenzhen : Ui.Res_TransferFromShenzhenToShanghai;
            // The amount is shown with two decimals and group separators in the current culture,
            // e.g. 1234.5 as "1,234.50" under an English culture.
            return $"{Ui.Res_TransferDirection}：{transferModeStr}\n{Ui.Res_TransferAmount}：{TransferAmt.ToString("N2")}";
        }

        public override bool CheckValid()
        {
            // Only the upper bound is checked here; positivity is left to IsValide.
            if (TransferAmt > MaxTransferAmt)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExceedsTheMaximumTransferAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            return true;
        }

        public override void DoReset()
        {
            TransferAmt = 0;
        }

        /// <summary>
        /// Secondary account, password, currency and extra parameters are sent as empty strings.
        /// Only the account, amount and direction carry values.
        /// </summary>
        public override async void DoTransfer()
        {
            CATSBizManager_CSharp.FundTransferBetweenNodesReqField fundTransferBetweenNodesReqField = new FundTransferBetweenNodesReqField();
            fundTransferBetweenNodesReqField.acctType = OptionAccountComprehensiveInfo.CurrentAccount.AcctType;
            fundTransferBetweenNodesReqField.acct = OptionAccountComprehensiveInfo.CurrentAccount.Account;
            fundTransferBetweenNodesReqField.acctTypeSecond = "";
            fundTransferBetweenNodesReqField.acctSecond = "";
            fundTransferBetweenNodesReqField.fundPassword = "";
            fundTransferBetweenNodesReqField.moneyType = "";
            // Invariant culture keeps '.' as the decimal separator in every locale, e.g. 1234.5 is
            // sent as "1234.5".
            fundTransferBetweenNodesReqField.occurBalance = TransferAmt.ToString(CultureInfo.InvariantCulture);
            fundTransferBetweenNodesReqField.direction = TransferDirection;
            fundTransferBetweenNodesReqField.extraParam = "";

            string msg = string.Empty;
            var ret = await CATSAwaitAdapter.FundTransferBetweenNodes(fundTransferBetweenNodesReqField);
            // A nonzero code yields a failure message built from the code and the returned error
            // text, and IsSubmitSuccess is left unchanged.
            if (ret.nRetCode != 0)
            {
                msg = $"{Ui.Res_FundTransferFailed}:{ret.nRetCode}_{ret.sErrorMsg}";
            }
            else
            {
                IsSubmitSuccess = true;
                msg = Ui.Res_SuccessfulFundTransfer;
            }

            // The prompt is shown on the UI dispatcher, and awaiting the dispatcher call lets
            // DoTransfer finish only after the prompt has run.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowPropmtMsg(msg);
            }));
        }
    }
}
