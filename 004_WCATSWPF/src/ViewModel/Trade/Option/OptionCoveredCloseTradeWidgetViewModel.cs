/*
 * Trade widgets for covered call operations. The close and open widgets set their display name and
 * open/close mode, then veto order submission when the symbol is not a call option. The transfer
 * widget locks or unlocks underlying stock for covered positions. A change of symbol, account or
 * lock direction resets Underlying and AvailableQty, derives the underlying from the market-data
 * commodity, and queries the coverable quantity. Submit asks for confirmation and sends a transfer
 * for TargetQty, re-querying the quantity on success. After each query and transfer,
 * CommandManager.InvalidateRequerySuggested is raised so command enablement picks up the new
 * state.
 */
using MessageBoxUtils;
using System;

using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionCoveredCloseTradeWidgetViewModel : OptionTradeWidgetViewModel
    {
        public OptionCoveredCloseTradeWidgetViewModel()
        {
            DisplayName = "Res_BuyCoverCallToClosePosition";
            CheckedOpenCloseName = _OpenCloseName_CoveredClose;
            // The handler runs before every submission of this widget's order and can cancel it.
            Order.PrevSubmitOrderEvent += Order_PrevSubmitOrderEvent;
        }

        private void Order_PrevSubmitOrderEvent(object sender, OrderViewModel.PrevSubmitEventArgs args)
        {
            // Setting Confirm to false cancels the submission, and the reminder box explains why.
            // Call symbols pass through unchanged.
            if (!WHelper.IsCallOptionSymbol(Order.Symbol))
            {
                args.Confirm = false;
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BuyingCoverCallToClosePositionMustBeCallOption"), ResourcesHelper.GetResource("Res_Remind"));
            }
        }
    }

    public class OptionCoveredNewTradeWidgetViewModel : OptionTradeWidgetViewModel
    {
        public OptionCoveredNewTradeWidgetViewModel()
        {
            DisplayName = "Res_SellCoverCallToOpenPosition";
            CheckedOpenCloseName = _OpenCloseName_CoveredNew;
            // Uses the same pre-submit veto as the covered close widget, with a message specific
            // to opening.
            Order.PrevSubmitOrderEvent += Order_PrevSubmitOrderEvent;
        }

        private void Order_PrevSubmitOrderEvent(object sender, OrderViewModel.PrevSubmitEventArgs args)
        {
            if (!WHelper.IsCallOptionSymbol(Order.Symbol))
            {
                args.Confirm = false;
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SellingCoverCallToOpenPositionMustBeCallOption"), ResourcesHelper.GetResource("Res_Remind"));
            }
        }
    }

    public class OptionCoveredTransferTradeWidgetViewModel : OptionTradeWidgetViewModel
    {
        #region 执行备兑转换/解锁相关

        /// <summary>
        /// Lock-direction codes sent as lockDirection in both the quantity query and the transfer
        /// request.
        /// </summary>
        public const string _LockText = "1";
        public const string _UnLockText = "2";

        #region • 视图控制相关
        /// <summary>
        /// Starts in the lock direction.
        /// </summary>
        private string _CheckedLockText = _LockText;
        /// <summary>
        /// 选中的 开平类型：1 锁定；2 解锁
        /// </summary>
        public string CheckedLockText
        {
            get { return _CheckedLockText; }
            set
            {
                // A null or empty value is ignored, so the previous direction stays in effect.
                if (string.IsNullOrEmpty(value)) return;
                _CheckedLockText = value;
                OnPropertyChanged(nameof(CheckedLockText));
                // The dispatcher of the setting thread is captured before the delay, because the
                // continuation runs off that thread. About 100 ms later, the underlying and
                // quantity are re-derived on that dispatcher.
                Dispatcher dp = Dispatcher.CurrentDispatcher;
                Task.Delay(100).ContinueWith(x =>
                {
                    dp.BeginInvoke(() => { UpdateUnderlyingAndCoveredQty(); });
                });
            }
        }

        /// <summary>
        /// Filled from the commodity's m_sUnderlying. It is reset to empty whenever no symbol,
        /// account or commodity is available, and both requests use it as the symbol.
        /// </summary>
        private string _Underlying = string.Empty;
        /// <summary>
        /// 当前盘口的期权标的。解锁其实就是用标的对应的股票来备兑，所以期权备兑转换中的标的和备兑锁定中的“备兑锁定标的”表达一样的意思
        /// </summary>
        public string Underlying
        {
            get { return _Underlying; }
            set { UpdateProperty(ref _Underlying, value); }
        }
        #endregion

        #region • 查询可备兑量 / 刷新
        private ICommand _SubmitCommand;
        private ICommand _RefreshCommand; //刷新可备兑量
        private ICommand _SetTargetQtyCommand; //设置请求备兑数量
        private QueryOptionCoveredQtyReq OptionCoveredQtyReq { get; set; } = new QueryOptionCoveredQtyReq();

        public OptionCoveredTransferTradeWidgetViewModel() : base()
        {
            // Unlike the covered close and open widgets, this one does not set
            // CheckedOpenCloseName.
            DisplayName = "Res_LockAndUnLock";
            Order.SymbolChanged += Order_SymbolChanged;
            AccountChangedEvent += AccountComprehensiveInfo_AccountChanged;
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            UpdateUnderlyingAndCoveredQty();
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            UpdateUnderlyingAndCoveredQty();
        }

        /// <summary>
        /// 提交
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                if (_SubmitCommand == null)
                {
                    _SubmitCommand = new RelayCommand((param) =>
                    {
                        // The transfer is sent only after the user answers Yes to the confirmation
                        // box.
                        if (WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            OptionCoveredTransfer();
                        }
                    }, param =>
                    {
                        // Enabled only when no transfer is in flight, a symbol and an account are
                        // present, and TargetQty is positive. For example, TargetQty 0 keeps
                        // Submit disabled.
                        return !IsConverting
                            && !string.IsNullOrWhiteSpace(Order?.Symbol)
                            && AccountComprehensiveInfo?.CurrentAccount?.Account != null
                            && TargetQty > 0;
                    });
                }
                return _SubmitCommand;
            }
        }

        /// <summary>
        /// 刷新可备兑量
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand((param) =>
                    {
                        QueryOptionCoveredQty();
                    }, param =>
                    {
                        // Also guards QueryOptionCoveredQty, which dereferences CurrentAccount
                        // without a null check.
                        return AccountComprehensiveInfo?.CurrentAccount != null && !string.IsNullOrWhiteSpace(Order?.Symbol);
                    });
                }
                return _RefreshCommand;
            }
        }

        /// <summary>
        /// 设置请求备兑数量
        /// </summary>
        public ICommand SetTargetQtyCommand
        {
            get
            {
                if (_SetTargetQtyCommand == null)
                {
                    _SetTargetQtyCommand = new RelayCommand((param) =>
                    {
                        // Fills the request with the last queried available quantity. The
                        // TargetQty setter does not cap the value against AvailableQty.
                        TargetQty = AvailableQty;
                    });
                }
                return _SetTargetQtyCommand;
            }
        }

        private long _AvailableQty;
        /// <summary>
        /// 可用备兑量 AvailableQty属性
        /// </summary>
        public long AvailableQty
        {
            get { return _AvailableQty; }
            set { UpdateProperty(ref _AvailableQty, value); }
        }

        private long _TargetQty;
        /// <summary>
        /// 请求备兑量 TargetQty属性
        /// </summary>
        public long TargetQty
        {
            get { return _TargetQty; }
            set
            {
                // Change notification is raised only when the value actually changes.
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged(nameof(TargetQty));
                }
            }
        }

        private bool _IsQuering;
        /// <summary>
        /// 是否正在查询 IsQuering属性
        /// </summary>
        public bool IsQuering
        {
            // True only while the coverable-quantity request is awaited.
            get { return _IsQuering; }
            set { UpdateProperty(ref _IsQuering, value); }
        }

        /// <summary>
        /// 查询可备兑标的
        /// </summary>
        private async void QueryOptionCoveredQty()
        {
            QueryOptionCoveredQtyReq coveredQtyReq = new QueryOptionCoveredQtyReq();
            coveredQtyReq.acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            coveredQtyReq.acct = AccountComprehensiveInfo.CurrentAccount.Account;
            coveredQtyReq.symbol = Underlying;
            coveredQtyReq.lockDirection = CheckedLockText;
            coveredQtyReq.stockAcct = "";
            coveredQtyReq.stockAcctType = "";
            coveredQtyReq.stockStockAcct = "";

            IsQuering = true;
            CRetVal<long> ret = await CATSAwaitAdapter.QueryOptionCoveredQty(coveredQtyReq);
            IsQuering = false;

            if (ret != null && ret.nRetCode == 0)
            {
                AvailableQty = ret.retVal;
            }
            else { AvailableQty = 0; }

            // Re-evaluates CanExecute on the UI dispatcher so the Refresh and Submit buttons
            // reflect the new state.
            await App.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
        #endregion

        #region • 备兑转换/解锁
        private string _PromptText = string.Empty;
        /// <summary>
        /// 提示文字 PromptText属性
        /// </summary>
        public string PromptText
        {
            get { return _PromptText; }
            set { UpdateProperty(ref _PromptText, value); }
        }
        /// <summary>
        /// A plain field without change notification. Submit's CanExecute sees changes to it only
        /// through InvalidateRequerySuggested.
        /// </summary>
        private bool IsConverting;
        /// <summary>
        /// Sends the lock or unlock for TargetQty while IsConverting is set, then writes a success
        /// or error message to PromptText.
        /// </summary>
        private async void OptionCoveredTransfer()
        {
            OptionCoveredTransferReq ctreq = new OptionCoveredTransferReq();
            ctreq.acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
            ctreq.acct = AccountComprehensiveInfo.CurrentAccount.Account;
            ctreq.symbol = Underlying;
            ctreq.lockDirection = CheckedLockText;
            ctreq.stockAcct = "";
            ctreq.stockAcctType = "";
            ctreq.stockStockAcct = "";
            ctreq.qty = TargetQty;
            IsConverting = true;
            var ret = await CATSAwaitAdapter.OptionCoveredTransfer(ctreq);
            IsConverting = false;
            if (ret != null && ret.nRetCode == 0)
            {
                if (CheckedLockText == _LockText)
                {
                    // Example: a successful lock of 100 gives the Lock and Success texts, then
                    // ":100", then the Share text.
                    PromptText = $"{ResourcesHelper.GetResource("Res_Lock") + ResourcesHelper.GetResource("Res_Success")}:{TargetQty}{ResourcesHelper.GetResource("Res_Share")}";
                }
                else
                {
                    PromptText = $"{ResourcesHelper.GetResource("Res_UnLock") + ResourcesHelper.GetResource("Res_Success")}:{TargetQty}{ResourcesHelper.GetResource("Res_Share")}";
                }
                // After success, the available quantity is re-queried because the transfer changes
                // it.
                RefreshCommand.Execute(null);
            }
            else
            {
                // The server's error text is shown. If there was no reply at all, PromptText
                // becomes null.
                PromptText = ret?.sErrorMsg;
            }

            await App.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        #endregion
        #region 更新标的和备兑库存
        private void UpdateUnderlyingAndCoveredQty()
        {
            // The old values are cleared first, so a failed lookup leaves no stale underlying or
            // quantity from the previous symbol.
            AvailableQty = 0;
            Underlying = string.Empty;

            if (!string.IsNullOrWhiteSpace(Order?.Symbol))
            {
                if (AccountComprehensiveInfo?.CurrentAccount != null)
                {
                    #region get commodity
                    // Looks up the order symbol in market data. The underlying, and the query that
                    // depends on it, proceed only when the commodity is found.
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order?.Symbol);
                    #endregion
                    if (commodity != null)
                    {
                        Underlying = commodity.m_sUnderlying;
                        QueryOptionCoveredQty();
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
