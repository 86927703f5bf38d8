/*
 * Backs a dialog that creates an overnight order or amends an existing one. The constructor fixes
 * the add or amend mode and subscribes to account changes and to this object's own
 * PropertyChanged. In add mode, choosing a Symbol subscribes market data, loads tick and lot size,
 * and seeds Price. The four side flags and TradeSide keep each other in step through
 * PropertyChanged. AddCommand is enabled by IsInputComplete and checks the quantity with
 * ValidateDataCorrect; AddGYQDInstanceViewModel then sends the order, closing the dialog on
 * success or showing the error on failure. When ModifyInstance is set, the request carries its
 * serial number, and Symbol changes are compared against its symbol.
 */
using CATSBizManager_CSharp;
using System;
using WCATSWPF.CATSAdapter;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Const;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.ToTimeOrder
{
    public class AddGYQDViewModel: CloseableViewModel
    {
        /// <summary>
        /// Expression-bodied, so the resource lookup runs on every read rather than once.
        /// </summary>
        static string infoTxt => ResourcesHelper.GetResource("Res_RiskTipsOrdersEntrustedOvernightWillNormallyBeExecutedAtThe");
        public string InfoTxt => infoTxt;
        private bool isSuccess;
        public bool IsSuccess
        {
            get { return isSuccess; }
            set
            {
                if (isSuccess != value)
                {
                    isSuccess = value;
                    OnPropertyChanged("IsSuccess");
                }
            }
        }
        /// <summary>
        /// The default of 100, like the 0.01 tick size below, is the same fallback used when a
        /// symbol has no commodity record.
        /// </summary>
        private double _CurrentSymbolLotSize = 100;
        public double CurrentSymbolLotSize
        {
            get { return _CurrentSymbolLotSize; }
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;

                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }
        private double currentSymbolTickSize = 0.01;
        public double CurrentSymbolTickSize
        {
            get { return currentSymbolTickSize; }
            set
            {
                if (currentSymbolTickSize != value)
                {
                    currentSymbolTickSize = value;

                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }

        private string symbol;
        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                if (symbol != value)
                {
                    symbol = value;
                    // In amend mode, entering a symbol different from the order's own switches to
                    // add mode for good, because the !isAdd guard never lets it switch back. isAdd
                    // changes before OnPropertyChanged, so the Symbol handler already sees the new
                    // mode. For example, amending an order on X and entering Y subscribes Y's
                    // market data, while re-entering X does not.
                    if (ModifyInstance != null && !isAdd)
                    {
                        isAdd = !ModifyInstance.M_sSymbol.Equals(value);
                    }
                    OnPropertyChanged("Symbol");
                }
            }
        }

        private CommonMDViewModel mDViewModel;
        public CommonMDViewModel MDViewModel
        {
            get { return mDViewModel; }
            set
            {
                if (mDViewModel != value)
                {
                    mDViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        private bool isBuy = true;
        /// <summary>
        /// 是否买入
        /// </summary>
        public bool IsBuy
        {
            get
            {
                return isBuy;
            }
            set
            {
                if (isBuy != value)
                {
                    isBuy = value;
                    // Only a true value changes TradeSide, and the TradeSide handler then clears
                    // the other three flags; setting the flag to false leaves TradeSide unchanged.
                    if (isBuy)
                    {
                        TradeSide = "1";
                    }
                    OnPropertyChanged("IsBuy");
                }
            }
        }

        private bool isSell;
        /// <summary>
        /// 是否卖出
        /// </summary>
        public bool IsSell
        {
            get
            {
                return isSell;
            }
            set
            {
                if (isSell != value)
                {
                    isSell = value;
                    if (isSell)
                    {
                        TradeSide = "2";
                    }
                    OnPropertyChanged("IsSell");
                }
            }
        }

        private bool isRQMC;
        /// <summary>
        /// 是否融券卖出
        /// </summary>
        public bool IsRQMC
        {
            get
            {
                return isRQMC;
            }
            set
            {
                if (isRQMC != value)
                {
                    isRQMC = value;
                    if (isRQMC)
                    {
                        // Short selling maps to code "B", and margin buying below maps to "A".
                        TradeSide = "B";
                    }
                    OnPropertyChanged("IsRQMC");
                }
            }
        }

        private bool isRZMR;
        /// <summary>
        /// 是否融资买入
        /// </summary>
        public bool IsRZMR
        {
            get
            {
                return isRZMR;
            }
            set
            {
                if (isRZMR != value)
                {
                    isRZMR = value;
                    if (isRZMR)
                    {
                        TradeSide = "A";
                    }
                    OnPropertyChanged("IsRZMR");
                }
            }
        }

        /// <summary>
        /// True when the dialog creates an order and false when it amends one; it is set by the
        /// constructor and afterwards only ever flipped to true by the Symbol setter.
        /// </summary>
        private bool isAdd;//true新增//fase修改
        /// <summary>
        /// Starts at "1" to agree with isBuy defaulting to true.
        /// </summary>
        private string tradeSide = "1";
        /// <summary>
        /// 买入卖出
        /// </summary>
        public string TradeSide
        {
            get
            {
                return tradeSide;
            }
            set
            {
                if (tradeSide != value)
                {
                    tradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }

        private double price = 0;
        /// <summary>
        /// 委托价格
        /// </summary>
        public double Price
        {
            get
            {
                return price;
            }
            set
            {
                if (price != value)
                {
                    price = value;
                    OnPropertyChanged("Price");
                }
            }
        }

        private long amount = 100;
        /// <summary>
        /// 委托数量
        /// </summary>
        public long Amount
        {
            get
            {
                return amount;
            }
            set
            {
                if (amount != value)
                {
                    amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }
        private bool isCreditAccount;
        /// <summary>
        /// 是否信用账户
        /// </summary>
        public bool IsCreditAccount
        {
            get { return isCreditAccount; }
            set
            {
                if (isCreditAccount != value)
                {
                    isCreditAccount = value;
                    OnPropertyChanged("IsCreditAccount");
                }
            }
        }
        private string _UnitText = ResourcesHelper.GetResource("Res_Shares");
        public string UnitText
        {
            get
            {
                return _UnitText;
            }
            set
            {
                if (_UnitText != value)
                {
                    _UnitText = value;
                    OnPropertyChanged("UnitText");
                }
            }
        }

        /// <summary>
        /// 待修改的隔夜委托模型
        /// </summary>
        public GYQDInstanceViewModel ModifyInstance { get; set; }

        /// <summary>
        /// Kept in a field so every register and unregister call passes the same handler.
        /// </summary>
        private EventHandler _MDViewModelUpdatedHandler;

        public AddGYQDViewModel(bool addOrAlter)
        {
            // Set first because later Symbol assignments consult it.
            isAdd = addOrAlter;
            AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel();
            // Subscribing means later account switches refresh the credit flag; the immediate
            // SetIsCreditAccount call covers an account already selected at construction.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            SetIsCreditAccount();
            // Listening to its own PropertyChanged is how Symbol and TradeSide changes trigger
            // market-data loading and flag syncing.
            this.PropertyChanged += AddGYQDViewModel_PropertyChanged;

            _MDViewModelUpdatedHandler = MDViewModel_Updated;
        }
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            SetIsCreditAccount();
            // Lot size and unit text depend on the account type, so they are recomputed for the
            // current symbol, while tick size is left as is; nothing happens while no symbol is
            // chosen.
            if (!Symbol.IsNullOrEmptyOrWhiteSpace())
            {
                CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(Symbol, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                UnitText = WHelper.GetQtyUnitText(symbol, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
            }
        }

        private void SetIsCreditAccount()
        {
            // With no current account, IsCreditAccount keeps its previous value.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                IsCreditAccount = CATSBizBase.IsCreditAcct(AccountComprehensiveInfo.CurrentAccount.AcctType);
            }
        }

        /// <summary>
        /// One-shot handler: on the first market-data refresh it fills Price from the latest price
        /// (Zjcj) only if Price is still 0, so a typed price is kept. It reads Zjcj from the
        /// current MDViewModel rather than the sender, then unregisters itself from the sender.
        /// </summary>
        private void MDViewModel_Updated(object sender, EventArgs e)
        {
            CommonMDViewModel cmd = sender as CommonMDViewModel;
            if (cmd != null)
            {
                if (Price == 0)
                {
                    Price = MDViewModel == null || MDViewModel.Zjcj == null ? 0 : MDViewModel.Zjcj.Value;
                }
                
                cmd.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
            }
        }

        void AddGYQDViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                // In amend mode with an unchanged symbol no market data is subscribed, so tick
                // size, lot size, Price and UnitText keep whatever the caller set.
                if (isAdd)
                {
                    if (MDViewModel != null)
                    {
                        // The handler is detached and the old symbol unsubscribed before the new
                        // subscription, so a late refresh from the old symbol cannot overwrite
                        // Price.
                        MDViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                    }
                    if (!string.IsNullOrWhiteSpace(Symbol))
                    {
                        MDViewModel = CATSCommonMDAdapter.SubCommonMD(Symbol);
                        // Registered before Price is read below, so if no quote has arrived yet
                        // and Price comes out as 0, the one-shot handler fills it on the first
                        // refresh.
                        MDViewModel.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        
                        //更新该合约市场数据行情相关信息
                        Commodity currentCommodity = string.IsNullOrEmpty(Symbol) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
                        if (currentCommodity != null)
                        {
                            CurrentSymbolTickSize = currentCommodity.m_dblTickSize;
                            CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(currentCommodity, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                        }
                        else
                        {
                            // No commodity record is found, so tick size and lot size fall back to
                            // 0.01 and 100.
                            CurrentSymbolTickSize = 0.01;
                            CurrentSymbolLotSize = 100;
                        }
                        // Overwrites any earlier Price, so switching symbols always resets the
                        // price to the new symbol's latest quote, or to 0 without one.
                        Price = MDViewModel == null || MDViewModel.Zjcj == null ? 0 : MDViewModel.Zjcj.Value;
                        UnitText = WHelper.GetQtyUnitText(symbol, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                    }
                }
            }
            else if (e.PropertyName == "TradeSide")
            {
                // Each branch sets the flag matching the code and clears the rest. Flags whose
                // value does not change raise no event, so the flag-to-TradeSide-to-handler cycle
                // ends after one round. An unknown code leaves all four flags untouched.
                if ("1".Equals(TradeSide))
                {
                    IsBuy = true;
                    IsSell = false;
                    IsRZMR = false;
                    IsRQMC = false;
                }
                if ("2".Equals(TradeSide))
                {
                    IsBuy = false;
                    IsSell = true;
                    IsRZMR = false;
                    IsRQMC = false;
                }
                if ("A".Equals(TradeSide))
                {
                    IsBuy = false;
                    IsSell = false;
                    IsRZMR = true;
                    IsRQMC = false;
                }
                if ("B".Equals(TradeSide))
                {
                    IsBuy = false;
                    IsSell = false;
                    IsRZMR = false;
                    IsRQMC = true;
                }
            }
        }

        private void AddGYQDInstanceViewModel(string strOperateType = "0")
        {
            bool bQueryCommodity = false;
            
            // Returns without sending when WHelper.ConfirmMaxOrderQuantity rejects this amount for
            // the symbol.
            if (!WHelper.ConfirmMaxOrderQuantity(Amount, Symbol, ref bQueryCommodity))
                return;

            // Reached through AddCommand only after IsInputComplete has found a current account.
            // Amount is a long while the order quantity is an int, hence the cast.
            var binary = new OvernightOrder
            {
                m_sAcctId = AccountComprehensiveInfo.CurrentAccount.Account,
                m_sAcctType = AccountComprehensiveInfo.CurrentAccount.AcctType,
                m_dblPrice = Price, m_nQty = (int)Amount, m_sSymbol = Symbol, m_sTradeSide = TradeSide
            };
            var caption = ResourcesHelper.GetResource("Res_Add");
            // A ModifyInstance turns the request into an amendment by carrying that order's serial
            // number and switches the log caption to the amend text; without one, the serial
            // number is left unset and the caption reads as an add.
            if (ModifyInstance != null)
            {
                binary.m_nSerialNo =ModifyInstance.M_nSerialNo;
                caption = ResourcesHelper.GetResource("Res_Amend");
            }

            // strOperateType is passed through as given, and AddCommand uses the default "0". In
            // the callback, nRetCode 0 counts as success and any other code as failure, reported
            // with sErrorMsg.
            CATSBizManager.GetInstance().GetCatsTrdManager().SetOvernightOrder(binary,  strOperateType, cb =>
            {
                if (cb.nRetCode == 0)
                {
                    WHelper.AppendEventLog(LogLevel.Info, LogShowType.Trade | LogShowType.ResultArea, "Overnight Order", "", caption+"Request sent successfully!");
                    // Set inside the callback before the dispatched action below reads it.
                    IsSuccess = true;
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Info, LogShowType.Trade | LogShowType.ResultArea, "Overnight Order", "",
                        caption + " Overnight delegation failed. Please try again later{0}"
                        ,cb.sErrorMsg);
                    IsSuccess = false;
                }
                // Closing the dialog and showing the message box are queued on the WPF application
                // dispatcher, so they run on the UI thread whichever thread invokes the callback.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (IsSuccess)
                    {
                        //关闭界面
                        CloseCommand.Execute("");
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(cb.sErrorMsg);
                    }
                }));
            });
        }

        private ICommand addCommand;
        public ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                {
                    // Created lazily once and cached, so every binding gets the same command
                    // instance.
                    addCommand = new RelayCommand(
                        p =>
                        {
                            // Validation runs on execute, after CanExecute (IsInputComplete) has
                            // already allowed the click.
                            if (ValidateDataCorrect())
                            {
                                AddGYQDInstanceViewModel();
                            }
                        },
                        s =>
                        {
                            return IsInputComplete();
                        }
                        );
                }
                return addCommand;
            }
        }

        /// <summary>
        /// Non-KCB symbols need a whole multiple of the lot size: with lot 100, 300 passes and 250
        /// fails (250 % 100 = 50), and a lot size of 0 accepts any amount. KCB symbols, as judged
        /// by WHelper.IsKCBSymbol, only need at least 200.
        /// </summary>
        private bool CheckAmoutLotSize(double amount)
        {
            if (!WHelper.IsKCBSymbol(Symbol))
                return CurrentSymbolLotSize == 0 || (amount % CurrentSymbolLotSize == 0);
            else
            {
                return amount >= 200;
            }
        }
        /// <summary>
        /// 在下单之前检查待订单数据的正确性
        /// </summary>
        /// <returns>订单数据正确性的检查返回值</returns>
        private bool ValidateDataCorrect()
        {
            // Only sides that WHelper.IsBuyTradeSide accepts are checked against the lot rule; any
            // other side passes straight through.
            if (WHelper.IsBuyTradeSide(TradeSide))
            {
                if (!CheckAmoutLotSize(Amount))
                {
                    // The KCB message explains the 200 minimum, while the other message formats
                    // the current lot size into its text, for example 100.
                    if (BaseOrderViewModel.IsKCBSymbol(Symbol))
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheQuantityOfStockTradingInSciTechInnovationBoardShouldBeGreater"), ResourcesHelper.GetResource("Res_Remind"));
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_PurchaseQuantityShouldBeGreaterThan0And", WordsType.Word_formatMessage) + "{0}" + ResourcesHelper.GetResource("Res_IntegralMultipleOf", WordsType.Word_formatMessage), CurrentSymbolLotSize) ,ResourcesHelper.GetResource("Res_Remind"));
                    }
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// 检查语句是否完整以启用检查按钮
        /// </summary>
        /// <returns></returns>
        private bool IsInputComplete()
        {
            // Drives CanExecute of AddCommand, and also guarantees AddGYQDInstanceViewModel a
            // current account to read.
            if (AccountComprehensiveInfo.CurrentAccount == null)
                return false;
            if (string.IsNullOrWhiteSpace(this.Symbol))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(this.TradeSide))
            {
                return false;
            }
            if (double.IsNaN(this.Amount))
            {
                return false;
            }

            // Only NaN is rejected, so a Price of 0 passes.
            if (double.IsNaN(this.Price))
            {
                return false;
            }
            return true;
        }

        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(
                        p =>
                        {
                            // Closes through the base CloseCommand without sending anything.
                            CloseCommand.Execute(true);
                        });
                }
                return cancelCommand;
            }
        }
    }
}
