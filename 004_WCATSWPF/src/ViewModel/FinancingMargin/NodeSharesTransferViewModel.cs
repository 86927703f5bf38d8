/*
 * Drives the dialog that moves a quantity of one security between trading nodes of the current
 * credit account. The user supplies a full symbol and a quantity, and setting the symbol also
 * looks up its lot size. The class fills the base transfer flow with its own validation,
 * confirmation text and stock transfer request. It keeps the base class's empty OnAssetUpdate, so
 * no available quantity is loaded here.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using MessageBoxUtils;
using Ui = System.Ui_zh_Hans;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class NodeSharesTransferViewModel : NodeTransferBaseViewModel
    {
        #region 属性
        private long _TransferQty;
        /// <summary>
        /// 划转数量
        /// </summary>
        public long TransferQty
        {
            get => _TransferQty;
            set
            {
                if (_TransferQty != value)
                {
                    _TransferQty = value;
                    OnPropertyChanged(nameof(TransferQty));
                    // IsValide depends on TransferQty, so the command's can-execute state is
                    // re-queried after each change.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private string _SymbolFull = string.Empty;
        /// <summary>
        /// 标的证券代码SymbolFull
        /// </summary>
        public string SymbolFull
        {
            get => _SymbolFull;
            set
            {
                if(_SymbolFull != value)
                {
                    _SymbolFull = value;
                   OnPropertyChanged(nameof(SymbolFull));

                    // A blank or cleared symbol leaves LotSize at its previous value, which starts
                    // at 100. For a non-blank symbol, the lot size from GetCommodityLotSize is
                    // turned into a string and converted with ToInt(-1).
                    if (!SymbolFull.IsNullOrEmptyOrWhiteSpace())
                    {
                        LotSize = CATSBizBase.GetCommodityLotSize(SymbolFull).ToString().ToInt(-1);
                    }
                    // The requery runs whether or not the symbol is blank, because a non-blank
                    // symbol is part of IsValide.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private int _LotSize = 100;
        public int LotSize
        {
            get => _LotSize;
            set
            {
                if (_LotSize != value)
                {
                    _LotSize = value;
                    OnPropertyChanged(nameof(LotSize));
                }
            }
        }
        #endregion

        public NodeSharesTransferViewModel() : base()
        {
            Title = "Res_NodeSharesTransfer"; 
        }

        public override bool IsValide
        {
            get
            {
                // Both a non-blank symbol and a positive quantity are required, besides the base
                // account and node-support checks.
                return  base.IsValide && !SymbolFull.IsNullOrEmptyOrWhiteSpace() && TransferQty > 0;
            }
        } 

        public override string GetConfirmMessage()
        {
            var txtTransferDirection = IsSHToSZ ? Ui.Res_TransferFromShanghaiToShenzhen : Ui.Res_TransferFromShenzhenToShanghai;
            // The quantity is shown raw, without N2 grouping, e.g. 1500 appears as 1500.
            return $"{Ui.Res_TransferDirection}：{txtTransferDirection}\n{Ui.Res_Transfernumber}：{TransferQty}";
        }

        public override bool CheckValid()
        {
            // Quantities above MaxTransferQty (2,000,000,000) are rejected with a reminder box,
            // and an exactly equal quantity passes.
            if (TransferQty > MaxTransferQty)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExceedsTheMaximumTransferQuantity"),ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            return true;
        }

        public override void DoReset()
        {
            TransferQty = 0;
        }

        public override async void DoTransfer()
        {
            var req = new CATSBizManager_CSharp.StockTransferBetweenNodesReqField();
            req.acctType = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount.AcctType;
            req.acct = SELREVEXCreditAccountComprehensiveInfo.CurrentAccount.Account;
            req.acctTypeSecond = "";
            req.acctSecond = "";
            req.fundPassword = "";
            // The symbol goes out as entered, and the long quantity as its decimal string, e.g.
            // 1500 as "1500".
            req.symbol = SymbolFull;
            req.transQty = TransferQty.ToString();
            req.direction = TransferDirection;
            req.extraParam = "";
            string msg = string.Empty;
            var rsp = await CATSAwaitAdapter.StockTransferBetweenNodes(req);
            // A nonzero nRetCode yields the failure text with the code and server message; zero
            // sets IsSubmitSuccess.
            if (rsp.nRetCode != 0)
            {
                msg = $"{Ui.Res_ShareTransferFailed}:{rsp.nRetCode}_{rsp.sErrorMsg}";
            }
            else
            {
                IsSubmitSuccess = true;
                msg = Ui.Res_SuccessfulTransferOfShares;
            }
            // The result is shown on the UI dispatcher through the base prompt, which clears after
            // 30 seconds.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowPropmtMsg(msg);

            }));
        }
    }
}
