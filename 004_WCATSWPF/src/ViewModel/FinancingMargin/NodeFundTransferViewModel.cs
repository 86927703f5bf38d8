/*
 * Drives the dialog that moves cash between trading nodes of the current credit account. It plugs
 * into the base transfer flow: OnAssetUpdate shows the transferable fund, and IsValide and
 * CheckValid gate TransferCommand. GetConfirmMessage supplies the confirmation text, and
 * DoTransfer sends a fund transfer request and posts the outcome to the base prompt.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;
using Ui = System.Ui_zh_Hans;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class NodeFundTransferViewModel : NodeTransferBaseViewModel
    {
        #region 属性
        private double _TransferAmt;
        /// <summary>
        /// 划转金额
        /// </summary>
        public double TransferAmt
        {
            get => _TransferAmt;
            set
            {
                if (_TransferAmt != value)
                {
                    _TransferAmt = value;
                    OnPropertyChanged(nameof(TransferAmt));

                    // IsValide reads TransferAmt, so this queued requery lets WPF re-evaluate
                    // TransferCommand and enable it once a positive amount is entered.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private double _EnableTransferFund;
        /// <summary>
        /// 可划转资金
        /// </summary>
        public double EnableTransferFund
        {
            get => _EnableTransferFund;
            set
            {
                if (_EnableTransferFund != value)
                {
                    _EnableTransferFund = value;
                    OnPropertyChanged(nameof(EnableTransferFund));
                }
            }
        }
        #endregion

        public NodeFundTransferViewModel() : base()
        {
            Title = "Res_NodeFundTransfer";
        }

        /// <summary> 两融基础资产更新通知接口 </summary>
        protected override void OnAssetUpdate()
        {
            // EnableTransferFund is read from the fund's MDBPKYZJ value. Any other fund type, or a
            // null fund, shows 0.
            if (SELREVEXCreditAccountComprehensiveInfo.CurrentAccountFund is AccountCreditFundViewModel creditAcctFund)
            {
                EnableTransferFund = creditAcctFund.MDBPKYZJ;
            }
            else
            {
                EnableTransferFund = 0;
            }
        }

        public override bool IsValide
        {
            get
            {
                // A positive amount is required on top of the base checks for a selected account
                // that supports node transfer.
                return  base.IsValide &&TransferAmt > 0 ;
            }
        }

        public override string GetConfirmMessage()
        {
            var txtTransferDirection = IsSHToSZ ? Ui.Res_TransferFromShanghaiToShenzhen : Ui.Res_TransferFromShenzhenToShanghai;
            // The confirmation shows only direction and amount, with the amount in N2 form, e.g.
            // 2500 as 2,500.00 under en-US.
            return $"{Ui.Res_TransferDirection}：{txtTransferDirection}\n{Ui.Res_TransferAmount}：{TransferAmt.ToString("N2")}";
        }

        public override bool CheckValid()
        {
            // Amounts above MaxTransferAmt show a reminder box and stop the command before
            // confirmation; an amount exactly equal to the limit passes.
            if(TransferAmt > MaxTransferAmt)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExceedsTheMaximumTransferAmount"), ResourcesHelper.GetResource("Res_Remind"));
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
            var req = new CATSBizManager_CSharp.FundTransferBetweenNodesReqField();
            req.acctType = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount.AcctType;
            req.acct = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount.Account;
            // Secondary account, fund password, currency and extra parameter go out as empty
            // strings. Only the current account, the amount and the direction carry values.
            req.acctTypeSecond = "";
            req.acctSecond = "";
            req.fundPassword = "";
            req.moneyType = "";
            // The amount goes out as double.ToString() under the invariant culture, e.g. 1234.5
            // becomes "1234.5".
            req.occurBalance = TransferAmt.ToString(CultureInfo.InvariantCulture);
            req.direction = TransferDirection;
            req.extraParam = "";
            string msg = string.Empty;
            var rsp = await CATSAwaitAdapter.FundTransferBetweenNodes(req);
            // A nonzero nRetCode marks failure, and the message embeds the code and the server
            // error text. On success, IsSubmitSuccess is raised before the prompt is shown.
            if (rsp.nRetCode != 0)
            {
                msg = $"{Ui.Res_FundTransferFailed}:{rsp.nRetCode}_{rsp.sErrorMsg}";
            }
            else
            {
                IsSubmitSuccess = true;
                msg = Ui.Res_SuccessfulFundTransfer;
            }
            // The prompt is set on the UI dispatcher and is cleared by the base timer after 30
            // seconds.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowPropmtMsg(msg);

            }));
        }
    }
}
