/*
 * Drives the dialog that moves margin amount between trading nodes of the current credit account.
 * It plugs into the base transfer flow: OnAssetUpdate shows the transferable margin, and IsValide
 * and CheckValid gate TransferCommand. GetConfirmMessage supplies the confirmation text, and
 * DoTransfer sends a margin transfer request and posts the outcome to the base prompt.
 */
using CATSBizManager_CSharp;
using System;
using System.Globalization;
using System.Windows;
using MessageBoxUtils;
using Ui = global::UiStrings;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class NodeMarginTransferViewModel : NodeTransferBaseViewModel
    {
        #region 属性
        private double _MarginTransferAmt;
        /// <summary>
        /// 保证金划转额度
        /// </summary>
        public double MarginTransferAmt
        {
            get =>  _MarginTransferAmt;
            set
            {
                if (_MarginTransferAmt != value)
                {
                    _MarginTransferAmt = value;
                    OnPropertyChanged(nameof(MarginTransferAmt));
                    // IsValide reads MarginTransferAmt, so this queued requery makes WPF
                    // re-evaluate whether TransferCommand can run after each change.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private double _EnableMargin;
        /// <summary>
        /// 可划转保证金额度
        /// </summary>
        public double EnableMargin
        {
            get => _EnableMargin;
            set
            {
                if (_EnableMargin != value)
                {
                    _EnableMargin = value;
                    OnPropertyChanged(nameof(EnableMargin));
                }
            }
        }
        #endregion

        public NodeMarginTransferViewModel() : base()
        {
            Title = "Res_NodeMarginTransfer";
        }

        /// <summary> 两融基础资产更新通知接口 </summary>
        protected override void OnAssetUpdate()
        {
            // The available margin comes from the fund's EnabledMargin. A fund of any other type,
            // or none, shows 0, so values from the previous account don't linger.
            if (SELREVEXCreditAccountComprehensiveInfo.CurrentAccountFund is AccountCreditFundViewModel creditAcctFund)
            { 
                EnableMargin = creditAcctFund.EnabledMargin;
            }
            else
            {
                EnableMargin = 0;
            }
        }

        public override bool IsValide
        {
            get
            {
                // Only a positive margin amount passes, on top of the base account and
                // node-support checks.
                return base.IsValide && MarginTransferAmt > 0;
            }
        }

        public override string GetConfirmMessage()
        {
            var txtTransferDirection = IsSHToSZ ? Ui.Res_TransferFromShanghaiToShenzhen : Ui.Res_TransferFromShenzhenToShanghai;
            // The amount appears in N2 form, e.g. 80000 as 80,000.00 under en-US, after the
            // direction chosen by IsSHToSZ.
            return $"{Ui.Res_TransferDirection}：{txtTransferDirection}\n{Ui.Res_TransferAmount}：{MarginTransferAmt.ToString("N2")}";
        }

        public override bool CheckValid()
        {
            // Amounts strictly above MaxTransferAmt are rejected with a reminder box, which ends
            // the command before confirmation.
            if (MarginTransferAmt > MaxTransferAmt)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExceedsTheMaximumTransferAmount"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            return true;
        }

        public override void DoReset()
        {
            MarginTransferAmt = 0;
        }

        public override async void DoTransfer()
        {
            var req = new CATSBizManager_CSharp.MarginTransferBetweenNodesReqField();
            req.acctType = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount.AcctType;
            req.acct = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount.Account;
            // Unlike the fund transfer, this request sets no currency field. Secondary account,
            // password and extra parameter are sent empty.
            req.acctTypeSecond = "";
            req.acctSecond = "";
            req.fundPassword = "";
            // The amount is serialised with the invariant culture's number format.
            req.occurBalance = MarginTransferAmt.ToString(CultureInfo.InvariantCulture);
            req.direction = TransferDirection;
            req.extraParam = "";
            string msg = string.Empty;
            var rsp = await CATSAwaitAdapter.MarginTransferBetweenNodes(req);
            // Any nonzero nRetCode is reported with the code and server text; a zero code sets
            // IsSubmitSuccess and picks the success text.
            if (rsp.nRetCode != 0)
            {
                msg = $"{Ui.Res_MarginTransferFailed}:{rsp.nRetCode}_{rsp.sErrorMsg}";
            }
            else
            {
                IsSubmitSuccess = true;
                msg = Ui.Res_MarginTransferSuccessful;
            }
            // The prompt is set on the UI dispatcher and disappears after the base class's
            // 30-second timer.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowPropmtMsg(msg);

            }));
        }
    }
}
