/*
 * Drives the dialog that moves financing or securities-lending contract quota between trading
 * nodes of the current credit account. It fills in the base transfer flow: OnAssetUpdate copies
 * the available financing and lending quotas from the account fund, and IsValide and CheckValid
 * gate the base TransferCommand. GetConfirmMessage supplies the confirmation text, and DoTransfer
 * sends the request and reports the result through the base prompt. One TransferAmt is sent for
 * whichever quota flags are set.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Windows;
using Ui = System.Ui_zh_Hans;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class NodeContractQuotaTransferViewModel: NodeTransferBaseViewModel
    {
        #region 属性
        private string _TransferType = "";
        /// <summary>
        /// 划转类型
        /// </summary>
        public string TransferType
        {
            get => _TransferType;
            set
            {
                if (_TransferType != value)
                {
                    _TransferType = value;
                    OnPropertyChanged(nameof(TransferType));
                }
            }
        }

        /// <summary>
        /// IsRZQuota starts true and IsRQQuota false, so a fresh dialog transfers financing quota.
        /// The two flags are independent properties, and nothing in this class keeps them mutually
        /// exclusive.
        /// </summary>
        private bool _IsRZQuota = true;
        /// <summary>
        /// 融资(融资额度)
        /// </summary>
        public bool IsRZQuota
        {
            get => _IsRZQuota;
            set
            {
                if (_IsRZQuota != value)
                {
                    _IsRZQuota = value;
                    OnPropertyChanged(nameof(IsRZQuota));
                }
            }
        }

        private bool _IsRQQuota;
        /// <summary>
        /// 融券(融券额度)
        /// </summary>
        public bool IsRQQuota
        {
            get => _IsRQQuota;
            set
            {
                if (_IsRQQuota != value)
                {
                    _IsRQQuota = value;
                    OnPropertyChanged(nameof(IsRQQuota));
                }
            }
        }

        private double _RZEnableQuota;
        /// <summary>
        /// 可划转融资额度
        /// </summary>
        public double RZEnableQuota
        {
            get => _RZEnableQuota;
            set
            {
                if (_RZEnableQuota != value)
                {
                    _RZEnableQuota = value;

                    OnPropertyChanged(nameof(RZEnableQuota));
                }
            }
        }

        private double _RQEnableQuota;
        /// <summary>
        /// 可划转融券额度
        /// </summary>
        public double RQEnableQuota
        {
            get => _RQEnableQuota;
            set
            {
                if(_RQEnableQuota != value)
                {
                    _RQEnableQuota = value;
                    OnPropertyChanged(nameof(RQEnableQuota));
                }
            }
        }

        private double _TransferAmt;
        /// <summary>
        /// 划转额度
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
                    // IsValide, and with it the can-execute state of TransferCommand, depends on
                    // TransferAmt. Queuing InvalidateRequerySuggested on the dispatcher makes WPF
                    // re-query it, so the button enables once the amount turns positive.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }
        #endregion

        public NodeContractQuotaTransferViewModel() : base()
        {
            Title = "Res_NodeContractQuotaTransfer";
        }

        /// <summary> 两融基础资产更新通知接口 </summary>
        protected override void OnAssetUpdate()
        {
            // When the current account fund is not an AccountCreditFundViewModel, null included,
            // both available quotas fall back to 0 rather than keeping the previous account's
            // values.
            if (SELREVEXCreditAccountComprehensiveInfo.CurrentAccountFund is AccountCreditFundViewModel creditAcctFund)
            {
                RZEnableQuota = creditAcctFund.RZEnableQuota;
                RQEnableQuota = creditAcctFund.RQEnableQuota;
            }
            else
            {
                RZEnableQuota = 0;
                RQEnableQuota = 0;
            }
        }

        public override bool IsValide
        {
            get
            {
                // Adds a positive-amount requirement to the base account and node-support checks;
                // an amount of 0 or below keeps the command disabled.
                return  base.IsValide && TransferAmt > 0;
            }
        }

        public override string GetConfirmMessage()
        {
            // The type label follows IsRZQuota alone, so when it is false the lending label
            // appears even if IsRQQuota is also false. N2 renders two decimals with group
            // separators under the current culture, e.g. 1234.5 as 1,234.50 under en-US.
            var txtTransferType = IsRZQuota ? Ui.Res_FinancingQuota : Ui.Res_SecuritiesLendingQuota;
            var txtTransferDirection = IsSHToSZ ? Ui.Res_TransferFromShanghaiToShenzhen : Ui.Res_TransferFromShenzhenToShanghai;
            return $"{Ui.Res_TransferType}：{txtTransferType}\n{Ui.Res_TransferDirection}：{txtTransferDirection}\n{Ui.Res_TransferAmount}：{TransferAmt.ToString("N2")}";
        }

        public override bool CheckValid()
        {
            // Only amounts strictly above MaxTransferAmt (10,000,000,000) are rejected, and an
            // amount exactly equal passes. A rejection shows a reminder box and stops the command
            // before the confirmation step.
            if (TransferAmt > MaxTransferAmt)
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
            var req = new CATSBizManager_CSharp.ContractlimitTransferBetweenNodesReqField()
            {
                acctType = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount.AcctType,
                acct = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount.Account,
                acctTypeSecond = "",
                acctSecond = "",
                fundPassword = "",
            };
            // Each quota field carries the amount only when its flag is set and is an empty string
            // otherwise; with both flags true, both fields carry the same amount. The amount uses
            // double.ToString() with the current culture, e.g. 500000 becomes "500000".
            req.finQuota = IsRZQuota ? TransferAmt.ToString() : "";
            req.shtsQuota = IsRQQuota ? TransferAmt.ToString() : "";
            // The direction code comes from the base class, where it starts as "1".
            req.direction = TransferDirection;
            req.extraParam = "";
            string msg = "";


            // DoTransfer is async void, so the base command regains control at this await while
            // the request is still pending.
            var rsp = await CATSAwaitAdapter.ContractlimitTransferBetweenNodes(req);
            // Any nonzero nRetCode counts as failure. The message then joins the failure text, the
            // code and the server text, e.g. code 12 gives "…:12_" followed by sErrorMsg.
            if (rsp.nRetCode != 0)
            {
                msg = $"{Ui.Res_ContractQuotaTransferFailed}:{rsp.nRetCode}_{rsp.sErrorMsg}";
            }
            else
            {
                IsSubmitSuccess = true;
                msg = Ui.Res_ContractQuotaTransferSuccessful;
            }
            // The message is shown through the base prompt on the UI dispatcher, where it stays
            // for 30 seconds. IsSubmitting is left for the base command to clear.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowPropmtMsg(msg);
            }));
        }
    }
}
