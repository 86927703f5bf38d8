/*
 * Backs an order-entry form: it checks account, symbol, price and quantity, runs a chain of
 * prompts and risk checks, then calls an overridable Submit and keeps the orders that submission
 * produced so they can be cancelled in one step. The submit command drives the flow in a fixed
 * order: field checks, trade-side rules, the pre-submit event and external check, risk checks that
 * share a ref isAuthorized flag, confirmation, then Submit. IsSubmitting blocks re-entry; it is
 * cleared after a fixed delay in continuous mode, or otherwise by SubComplete. Subclasses report
 * back through SubComplete and RecordLatestOrders, and the latter drives a one-second timer that
 * keeps the cancel command's state current.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Trade
{
    public class OrderViewModel : BaseOrderViewModel
    {
        /// <summary>
        /// Backing field for IsSubmitting; true while a submission is in flight, which disables the
        /// submit command.
        /// </summary>
        private bool _IsSubmitting = false;
        public Dispatcher Dispatcher { get; private set; }
        public OrderViewModel()
        {
            // Captured from the constructing thread; every later BeginInvoke queues command
            // requeries and property resets onto that thread.
            Dispatcher = Dispatcher.CurrentDispatcher;
            // The view model listens to its own property changes so a new Symbol refreshes command
            // state.
            this.PropertyChanged += OrderViewModel_PropertyChanged;
        }

        /// <summary>
        /// When true, the submit command clears IsSubmitting itself 1.5 s after a successful
        /// Submit; when false, it stays set until SubComplete runs.
        /// </summary>
        public bool IsContinousMode { get; set; } = true;

        private void OrderViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                // IsValide and the bond-only condition in the submit CanExecute both depend on
                // Symbol, so WPF is asked to requery every command.
                Dispatcher.BeginInvoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
                SymbolChanged?.Invoke(this, new EventArgs());
            }
        }

        public event EventHandler SymbolChanged;

        /// <summary>
        /// The three symbol tests force a price no matter the price type; for any other symbol the
        /// base overload decides from PriceType.
        /// </summary>
        public virtual bool IsNeedPriceValue()
        {
            if (IsKCBSymbol(Symbol) || WCATSWPF.Helper.WHelper.IsBJSymbol(Symbol) || WCATSWPF.Helper.WHelper.IsRegistrationMarketLimitPriceSymbol(Symbol))
            {
                //北交所	强制必须填写指令价格	
                //注册制取价格一列	强制必须填写指令价格	
                return true;
            }

            return IsNeedPriceValue(PriceType);
        }

        /// <summary>
        /// Cheap form check used both by the submit CanExecute and as the first guard inside
        /// Execute. It is false when any required text field is empty, when the amount is NaN, or
        /// when the price is NaN although one is needed. Example: Account set, Symbol set,
        /// PriceType set and PriceValue NaN gives false only if IsNeedPriceValue() is true.
        /// </summary>
        public virtual bool IsValide
        {
            get
            {
                if (string.IsNullOrEmpty(this.Account) ||
                string.IsNullOrEmpty(this.AcctType) ||
                string.IsNullOrEmpty(this.Symbol) ||
                string.IsNullOrEmpty(this.PriceType) ||
                (IsNeedPriceValue() && double.IsNaN(this.PriceValue)) ||
                double.IsNaN(this.AmountValue))
                {
                    return false;
                }

                //====================
                //判断委托类型
                //====================
                Commodity symCommodityObj = CATSBizManager.GetInstance().GetCatsMDManager()
                    .GetCommodity(this.Symbol);
                // A symbol the market-data manager does not know, or one whose commodity type is
                // an index, cannot be ordered.
                if (symCommodityObj == null || symCommodityObj.m_strCommodityType == CATSBizBase.COM_TYPE_INDEX)
                {
                    return false;
                }
                //====================
                //判断委托类型（结束）
                //====================
                return true;
            }
        }

        /// <summary>
        /// Each real change requeries commands, so the submit button re-enables as soon as the flag
        /// drops.
        /// </summary>
        public bool IsSubmitting
        {
            get
            {
                return _IsSubmitting;
            }
            set
            {
                if (this._IsSubmitting != value)
                {
                    this._IsSubmitting = value;
                    OnPropertyChanged("IsSubmitting");
                    Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        /// <summary>
        /// Consulted only by the submit CanExecute, and only for commodity type "03"; for other
        /// symbols it has no effect.
        /// </summary>
        private bool _BondSubmitEnableFlag = true;
        public bool BondSubmitEnableFlag
        {
            get
            {
                return _BondSubmitEnableFlag;
            }
            set
            {
                if (this._BondSubmitEnableFlag != value)
                {
                    this._BondSubmitEnableFlag = value;
                    OnPropertyChanged("BondSubmitEnableFlag");
                    Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }
        #region 基础检查
        /// <summary>
        /// The price is first rounded to the number of digits GetPrecision returns for the tick,
        /// then must be an exact decimal multiple of the tick. If that is 2 for a 0.05 tick, 10.05
        /// passes, while 10.07 leaves remainder 0.02 and fails. NaN always fails, and a zero tick
        /// size accepts any non-NaN price.
        /// </summary>
        protected virtual bool CheckPriceTickSize(double price)
        {
            if (double.IsNaN(price))
            {
                return false;
            }
            if (0 == this.CurrentSymbolTickSize)
            {
                return true;
            }
            // The conversion to decimal avoids binary remainders such as 0.1 % 0.05 not coming out
            // as exactly zero in double.
            decimal price_tickSize = (decimal)Math.Round(price, this.CurrentSymbolTickSize.GetPrecision());
            decimal tickSize = (decimal)CurrentSymbolTickSize;
            return decimal.Remainder(price_tickSize, tickSize) == (decimal)0.0;
        }

        /// <summary>
        /// A KCB symbol needs only a quantity of at least 200, whatever the lot size. Otherwise,
        /// with lot size 100, 300 passes and 250 fails. A lot size of 0 accepts any amount.
        /// </summary>
        protected virtual bool CheckAmoutLotSize(double amount)
        {
            if (IsKCBSymbol(Symbol))
            {
                return amount >= 200;
            }

            if (0 == this.CurrentSymbolLotSize)
            {
                return true;
            }
            return amount % CurrentSymbolLotSize == 0;
        }

        /// <summary>
        /// Defaults to checked, so the commitment check passes unless the view unchecks it.
        /// </summary>
        private bool _IsSecuritiesLendingPromptChecked = true;
        public bool IsSecuritiesLendingPromptChecked
        {
            get
            {
                return _IsSecuritiesLendingPromptChecked;
            }
            set
            {
                if (this._IsSecuritiesLendingPromptChecked != value)
                {
                    this._IsSecuritiesLendingPromptChecked = value;
                    OnPropertyChanged("IsSecuritiesLendingPromptChecked");
                }
            }
        }

        /// <summary>
        /// Only the trade side "B" needs the commitment; any other side passes without a prompt.
        /// </summary>
        protected virtual bool IsSecuritiesLendingPromptCheck(string tradeSide)
        {
            if ("B" != tradeSide)
            {
                return true;
            }
            if (!this.IsSecuritiesLendingPromptChecked)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseAgreeAndCheckTheRelevantCommitmentOnTheRight"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only when a price is needed; a non-positive price or one off the tick grid shows
        /// the tick size in the message and stops submission.
        /// </summary>
        protected virtual bool IsPriceValueValide(string tradeSide)
        {
            if (IsNeedPriceValue())
            {
                if (PriceValue <= 0 || !CheckPriceTickSize(PriceValue))
                {
                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_TheCommissionPriceShouldBeGreaterThan0AndItShouldBeTheMinimum") + "（{0}）" + ResourcesHelper.GetResource("Res_IntegralMultipleOf"), this.CurrentSymbolTickSize), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A money amount is allowed only on a buy side and must be positive. A share quantity on a
        /// buy side must be positive and pass the lot-size rule, and the message explains which
        /// rule applied. A quantity on any other side only has to be positive.
        /// </summary>
        protected virtual bool IsAmountValueValide(string tradeSide)
        {
            if (double.IsNaN(AmountValue))
            {
                WPFMessageBox.Show(IsMoneyAmount ? ResourcesHelper.GetResource("Res_PleaseEnterTheAmount") : ResourcesHelper.GetResource("Res_PleaseInputQuantity"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (IsMoneyAmount)
            {
                if (!WHelper.IsBuyTradeSide(tradeSide))
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SpecifiedAmountToBuy"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
                if (this.AmountValue <= 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TargetAmountShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            else
            {
                if (WHelper.IsBuyTradeSide(tradeSide))
                {
                    if (AmountValue <= 0 || !CheckAmoutLotSize(AmountValue))
                    {
                        if (IsKCBSymbol(Symbol))
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheQuantityOfStockTradingInSciTechInnovationBoardShouldBeGreater"), ResourcesHelper.GetResource("Res_Remind"));
                        }
                        else if (this.CurrentSymbolLotSize == 0)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BuyQuantityShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"));
                        }
                        else
                        {
                            WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_PurchaseQuantityShouldBeGreaterThan0And", WordsType.Word) + "{0}" + ResourcesHelper.GetResource("Res_IntegralMultipleOf", WordsType.Word), this.CurrentSymbolLotSize), ResourcesHelper.GetResource("Res_Remind"));
                        }
                        return false;
                    }
                }
                else
                {
                    if (this.AmountValue <= 0)
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SellQuantitiyShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"));
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion
        /// <summary>
        /// When true, neither the submit flow nor CustomerConfirm asks the user to confirm,
        /// whatever the trade setting says.
        /// </summary>
        private bool _IgnoreConfirm = false;
        public bool IgnoreConfirm
        {
            get
            {
                return _IgnoreConfirm;
            }
            set
            {
                if (this._IgnoreConfirm != value)
                {
                    this._IgnoreConfirm = value;
                    OnPropertyChanged("IgnoreConfirm");
                }
            }
        }

        /// <summary>
        /// Starts as NaN and is only set from outside; the submit flow passes it as the reference
        /// price to the price-deviation check.
        /// </summary>
        private double _LatestPriceValue = double.NaN;
        public double LatestPriceValue
        {
            get
            {
                return _LatestPriceValue;
            }
            set
            {
                if (this._LatestPriceValue != value)
                {
                    this._LatestPriceValue = value;
                    OnPropertyChanged("LatestPriceValue");
                }
            }
        }

        /// <summary>
        /// Handlers may set Confirm to false to abort. The same args instance is later passed to
        /// SuccessSubmitOrderEvent.
        /// </summary>
        public event PrevSubmitEventHander PrevSubmitOrderEvent;
        public event PrevSubmitEventHander SuccessSubmitOrderEvent;

        public class PrevSubmitEventArgs : EventArgs
        {
            public bool Confirm { get; set; } = true;
        }

        public delegate void PrevSubmitEventHander(object sender, PrevSubmitEventArgs args);

        /// <summary>
        /// Optional asynchronous veto supplied from outside; it receives the args after
        /// PrevSubmitOrderEvent handlers have run.
        /// </summary>
        public Func<PrevSubmitEventArgs, Task<bool>> ExternalPreSubmitCheck { get; set; } = null;

        /// <summary>
        /// With no external check set, this always allows the submission.
        /// </summary>
        protected virtual async Task<bool> PreSubmitCheckAsync(PrevSubmitEventArgs args)
        {
            if (ExternalPreSubmitCheck != null)
            {
                return await ExternalPreSubmitCheck(args);
            }

            return true;
        }

        private ICommand _SubmitOrderCommand = null;
        public ICommand SubmitOrderCommand
        {
            get
            {
                if (_SubmitOrderCommand == null)
                {
                    _SubmitOrderCommand = new Common.Commands.AsyncCommand<object>(async (param) =>
                    {
                        try
                        {
                            // CanExecute may be stale when the command fires, so validity and
                            // re-entry are checked again here.
                            if (IsValide && !IsSubmitting)
                            {
                                // The command parameter must be the trade-side string; any other
                                // parameter leaves TradeSide null or empty and ends the flow with
                                // no message.
                                TradeSide = param as string;
                                if (string.IsNullOrEmpty(TradeSide))
                                {
                                    return;
                                }
                                if (!IsSecuritiesLendingPromptCheck(TradeSide))
                                {
                                    return;
                                }
                                if (!IsPriceValueValide(TradeSide))
                                {
                                    return;
                                }
                                if (!IsAmountValueValide(TradeSide))
                                {
                                    return;
                                }
                                if (!IsAccountFellowSymbol())
                                {
                                    return;
                                }
                                if (WHelper.IsGWStockAcct(this.AcctType) && (!IsMoneyAmount))
                                {
                                    //挂网股票账户，上海国债按手交易时弹框提示
                                    if ("SH" == WHelper.GetCommodityExchange(this.Symbol)
                                    && "03" == WHelper.GetCommodityType(this.Symbol))
                                    {
                                        if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCurrentOrderIsBasedOnHandsConfirmTheSubmission"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo)
                                            != MessageBoxResult.Yes)
                                        {
                                            return;
                                        }
                                    }
                                }
                                // Event handlers run first and may clear Confirm; the asynchronous
                                // check runs regardless, and submission needs both to agree.
                                PrevSubmitEventArgs args = new PrevSubmitEventArgs();
                                PrevSubmitOrderEvent?.Invoke(this, args);
                                var isOk = await PreSubmitCheckAsync(args);

                                if (!(args.Confirm && isOk))
                                {
                                    return;
                                }

                                // Set by reference by any of the max-quantity, max-amount and
                                // deviation checks below; once true, the final confirmation dialog
                                // is skipped.
                                bool isAuthorized = false;
                                // Multi-account trades skip all single-order risk checks and
                                // always reach the confirmation step.
                                if (!IsMultiAccountTrade())
                                {
                                    if (!double.IsNaN(AmountValue))
                                    {
                                        if (!IsMoneyAmount)
                                        {
                                            // Convert.ToInt64 rounds the double to the nearest
                                            // integer, with ties going to the even value, so 100.5
                                            // is checked as 100.
                                            if (!WHelper.ConfirmMaxOrderQuantity(Convert.ToInt64(AmountValue), Symbol, ref isAuthorized, true))
                                            {
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            if (!WHelper.ConfirmMaxOrderAmount(AmountValue, Symbol, ref isAuthorized, true))
                                            {
                                                return;
                                            }
                                        }
                                        if (!IsMoneyAmount)
                                        {
                                            //风控同步检查最大下单量
                                            if (!WHelper.CheckMaxTradeOrderQuantity(AcctType, Account, Symbol, PriceValue, Convert.ToInt64(AmountValue), ref isAuthorized))
                                            {
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            //风控同步检查最大下单金额
                                            if (!WHelper.CheckMaxTradeOrderAmount(AcctType, Account, Symbol, PriceValue, AmountValue, ref isAuthorized))
                                            {
                                                return;
                                            }
                                        }
                                        // The deviation check compares the order price with
                                        // LatestPriceValue, so it runs only when a price is
                                        // required.
                                        if (IsNeedPriceValue())
                                        {
                                            //风控同步检查下单乖离率
                                            if (!WHelper.CheckOrderPriceDeviation(AcctType, Account, Symbol, LatestPriceValue, this.PriceValue, ref isAuthorized))
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }
                                // Confirmation is still asked for unless this is a single-account
                                // trade and some risk check marked it authorised.
                                if (!isAuthorized || IsMultiAccountTrade())
                                {
                                    if (!IgnoreConfirm && BasicSettingViewModel.ConfirmBeforeTrade() && !CustomerConfirm())
                                    {
                                        return;
                                    }
                                }

                                // The previous batch is forgotten before sending, so the
                                // cancel-latest command cannot target old orders while this one is
                                // pending.
                                ResetLatestOrders();
                                // Submit's result becomes the in-flight flag: false re-enables the
                                // button at once, true keeps it disabled.
                                IsSubmitting = Submit();

                                if (IsSubmitting)
                                {
                                    if (IsContinousMode)
                                    {
                                        // The continuation runs off the UI thread, so the success
                                        // event and the flag reset are queued to the dispatcher.
                                        await Task.Delay(1500).ContinueWith((x) => {
                                            Dispatcher.BeginInvoke(() => {
                                                SuccessSubmitOrderEvent?.Invoke(this, args);
                                                IsSubmitting = false;
                                            });
                                        });
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception is logged and shown, and clears the in-flight flag so
                            // the user can try again.
                            WHelper.AppendEventLog(LogLevel.Error, "SubmitOrderCommand error: " + ex.ToString());
                            WPFMessageBox.Show("SubmitOrderCommand error: " + ex.Message, ResourcesHelper.GetResource("Res_Error"));
                            IsSubmitting = false;
                        }
                    }, (param) =>
                    {
                        // For commodity type "03", submitting also needs BondSubmitEnableFlag;
                        // every other type needs only a valid form and no submission in flight.
                        return WHelper.GetCommodityType(this.Symbol) == "03" ?
                        IsValide && !IsSubmitting && BondSubmitEnableFlag : IsValide && !IsSubmitting;
                    });
                }
                return _SubmitOrderCommand;
            }
        }

        //可由外部实现此策略
        public virtual bool IsMultiAccountTrade()
        {
            return false;
        }
        //强买账户与交易代码配对检查
        protected virtual bool IsAccountFellowSymbol()
        {
            // Shows a message and blocks submission when the helper reports that the account type
            // and symbol do not match.
            if (!WHelper.CheckAccountAndSymbolConsistency(AcctType, Symbol))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return true;
        }
        public virtual string GetComfirmText()
        {
            return ResourcesHelper.GetResource("Res_ConfirmOrderSubmission");
        }
        /// <summary>
        /// Returns true without a dialog when IgnoreConfirm is set or the trade setting does not
        /// ask for confirmation; otherwise only a Yes answer passes.
        /// </summary>
        public virtual bool CustomerConfirm()
        {
            if (!IgnoreConfirm && BasicSettingViewModel.ConfirmBeforeTrade() && (WPFMessageBox.Show(GetComfirmText(), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes))
            {
                return false;
            }
            return true;
        }
        #region 提示文字
        /// <summary>
        /// Result text shown in the form; a 60-second timer clears it.
        /// </summary>
        private string _PromptText;
        public string PromptText
        {
            get
            {
                return _PromptText;
            }
            set
            {
                if (this._PromptText != value)
                {
                    this._PromptText = value;
                    this.OnPropertyChanged("PromptText");
                }
            }
        }
        /// <summary>
        /// Trade side of the submission the prompt belongs to, copied when the prompt is set.
        /// </summary>
        private string _PromptTradeSide;
        public string PromptTradeSide
        {
            get
            {
                return _PromptTradeSide;
            }
            set
            {
                if (this._PromptTradeSide != value)
                {
                    this._PromptTradeSide = value;
                    this.OnPropertyChanged("PromptTradeSide");
                }
            }
        }
        /// <summary>
        /// When true, each prompt also opens a message box; it defaults to false.
        /// </summary>
        private bool _PopupPromptText = false;
        public bool PopupPromptText
        {
            get
            {
                return _PopupPromptText;
            }
            set
            {
                if (this._PopupPromptText != value)
                {
                    this._PopupPromptText = value;
                    this.OnPropertyChanged("PopupPromptText");
                }
            }
        }
        /// <summary>
        /// Controls whether a failed result from SubComplete opens a message box; it defaults to
        /// true.
        /// </summary>
        private bool _PopupErrorMsg = true;
        public bool PopupErrorMsg
        {
            get
            {
                return _PopupErrorMsg;
            }
            set
            {
                if (this._PopupErrorMsg != value)
                {
                    this._PopupErrorMsg = value;
                    this.OnPropertyChanged("PopupErrorMsg");
                }
            }
        }
        private DispatcherTimer _PromptTimer = null;
        /// <summary>
        /// Sets the prompt and, for non-empty text, arms a single shared timer that clears the text
        /// on its first tick and then disables itself. The timer is built on first use and only
        /// re-enabled afterwards. An empty prompt clears the text without touching the timer.
        /// </summary>
        private void PropmtForSeconds(string promptText)
        {
            PromptText = promptText;
            PromptTradeSide = TradeSide;

            if (!string.IsNullOrEmpty(promptText))
            {
                if (null == _PromptTimer)
                {
                    _PromptTimer = new DispatcherTimer();
                    _PromptTimer.Interval = TimeSpan.FromSeconds(60); //2016-5-26修改为60秒
                    _PromptTimer.Tick += delegate (object sender, EventArgs arg)
                    {
                        PromptText = string.Empty;
                        _PromptTimer.IsEnabled = false;
                    };
                    _PromptTimer.Start();
                }
                else
                {
                    _PromptTimer.IsEnabled = true;
                }
            }

            // The pop-up follows PopupPromptText alone, so it also opens when the prompt text is
            // empty.
            if (PopupPromptText)
            {
                WPFMessageBox.Show(promptText, ResourcesHelper.GetResource("Res_Remind"));
            }
        }

        #endregion

        /// <summary>
        /// Raised from SubComplete on every result, with null, true or false passed through
        /// unchanged.
        /// </summary>
        public event Action<bool?> CompleteEvent;
        /// <summary>
        /// Subclasses call this when a submission finishes. Null or true shows msg as a timed
        /// prompt; false shows it in a message box only when PopupErrorMsg is set. Outside
        /// continuous mode, it is also the point that clears IsSubmitting, queued to the
        /// dispatcher.
        /// </summary>
        protected void SubComplete(bool? ret, string msg)
        {
            if (!IsContinousMode)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    IsSubmitting = false;
                });
            }
            if (!ret.HasValue)
            {
                PropmtForSeconds(msg);
            }
            else if (ret.Value)
            {
                PropmtForSeconds(msg);
            }
            else
            {
                if (PopupErrorMsg)
                {
                    WPFMessageBox.Show(msg.ToString(), ResourcesHelper.GetResource("Res_Remind"));
                }
            }
            //外部事件
            if (CompleteEvent != null)
            {
                CompleteEvent(ret);
            }
        }
        private string _Description = string.Empty;
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (this._Description != value)
                {
                    this._Description = value;
                    this.OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// The base sends nothing and returns false, so the submit flow stops here unless a
        /// subclass overrides it and returns true once the request is sent.
        /// </summary>
        protected virtual bool Submit()
        {
            return false;
        }
        #region 最近委托撤单
        /// <summary>
        /// Holds copies of the orders from the latest submission; every read and write happens
        /// under _LatestOrdersLock.
        /// </summary>
        private List<TradeCancelItem> LatestOrders { get; set; } = new List<TradeCancelItem>();
        private object _LatestOrdersLock = new object();
        private DispatcherTimer LatestOrderCheckTimer { get; set; }
        /// <summary>
        /// Creates the one-second timer on first use; later calls only re-enable it.
        /// </summary>
        private void StartLatestOrderCheckTimer()
        {
            if (null == LatestOrderCheckTimer)
            {
                LatestOrderCheckTimer = new DispatcherTimer();
                LatestOrderCheckTimer.Interval = TimeSpan.FromSeconds(1);
                LatestOrderCheckTimer.Tick += LatestOrderCheckTimer_Tick;
                LatestOrderCheckTimer.IsEnabled = true;
                LatestOrderCheckTimer.Start();
            }
            else
            {
                LatestOrderCheckTimer.IsEnabled = true;
            }
        }
        private void StopLatestOrderCheckTimer()
        {
            if (null != LatestOrderCheckTimer)
            {
                LatestOrderCheckTimer.IsEnabled = false;
            }
        }
        /// <summary>
        /// Re-evaluates each second, so the cancel command turns off once every recorded order is
        /// completed or unknown.
        /// </summary>
        private void LatestOrderCheckTimer_Tick(object sender, EventArgs e)
        {
            lock (_LatestOrdersLock)
            {
                CanDoLatestOrdersCancel = GetCancelableLatestOrders().Count > 0;
            }
        }
        private bool _CanDoLatestOrdersCancel = false;
        /// <summary>
        /// Each change requeries commands and, on the dispatcher, starts the check timer when true
        /// or stops it when false, so the timer runs only while something is cancellable.
        /// </summary>
        public bool CanDoLatestOrdersCancel
        {
            get
            {
                return _CanDoLatestOrdersCancel;
            }
            set
            {
                if (this._CanDoLatestOrdersCancel != value)
                {
                    this._CanDoLatestOrdersCancel = value;
                    OnPropertyChanged("CanDoLatestOrdersCancel");
                    Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                        if (this._CanDoLatestOrdersCancel)
                        {
                            StartLatestOrderCheckTimer();
                        }
                        else
                        {
                            StopLatestOrderCheckTimer();
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Replaces the recorded batch with copies holding just the account type, account and order
        /// number; null or empty input leaves the list empty and disables cancelling.
        /// </summary>
        protected void RecordLatestOrders(IList<TradeCancelItem> orders)
        {
            lock (_LatestOrdersLock)
            {
                LatestOrders.Clear();
                if (null != orders && orders.Count() > 0)
                {
                    LatestOrders.AddRange(orders.Select(x => new TradeCancelItem()
                    {
                        AcctType = x.AcctType,
                        Acct = x.Acct,
                        OrderNoToCancel = x.OrderNoToCancel
                    }).ToList());

                    WHelper.AppendEventLog(LogLevel.Info, "RecordLatestOrders: "+string.Join(",", orders.Select(x=>x.OrderNoToCancel)));
                }

                CanDoLatestOrdersCancel = GetCancelableLatestOrders().Count > 0;
            }
        }
        /// <summary>
        /// Clearing the list and the flag also stops the check timer through the
        /// CanDoLatestOrdersCancel setter.
        /// </summary>
        protected void ResetLatestOrders()
        {
            lock (_LatestOrdersLock)
            {
                LatestOrders.Clear();
                CanDoLatestOrdersCancel = false;
            }
        }
        /// <summary>
        /// Picks the cancellable orders before asking the user, then sends one batch cancel. It
        /// returns true as soon as the request is sent, and results arrive later in the callback.
        /// </summary>
        protected bool CancelLatestOrders()
        {
            lock (_LatestOrdersLock)
            {
                List<TradeCancelItem> cancelableOrders = GetCancelableLatestOrders();
                if (BasicSettingViewModel.ConfirmBeforeTradeCancel())
                {
                    if (MessageBoxResult.Yes != WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToCancelTheLatestCommission"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo))
                    {
                        return false;
                    }
                }

                WHelper.AppendEventLog(LogLevel.Info, "CancelLatestOrders");

                //开始执行撤单
                CATSOrderUpdateExAdapter.CancelOrdersEx(cancelableOrders, (ret, msg, results) =>
                {
                    // The adapter callback may come from another thread, so result handling is
                    // queued to the dispatcher.
                    Dispatcher.BeginInvoke(() =>
                    {
                        if (ret)
                        {
                            if (null != results)
                            {
                                // An entry whose Item2 is empty counts as a failure; Item1 is
                                // shown as the order number and Item3 as the error text.
                                List<System.Tuple<string, string, string>> resultfails = results.Where(x => x.Item2.IsEmpty()).ToList();
                                if (null != resultfails && resultfails.Count > 0)
                                {
                                    // With a single result, only its error text is shown, without
                                    // the order-number list.
                                    if (results.Count() == 1)
                                    {
                                        WPFMessageBox.Show(resultfails[0].Item3, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                                        return;
                                    }
                                    StringBuilder sb = new StringBuilder();
                                    sb.AppendLine(ResourcesHelper.GetResource("Res_ErrorsOccurredInTheFollowingCancellations", WordsType.Sentence));
                                    sb.AppendLine();
                                    foreach (System.Tuple<string, string, string> resultfail in resultfails)
                                    {
                                        sb.AppendLine(string.Format(ResourcesHelper.GetResource("Res_OrderNumber_DingDanHao", WordsType.Word)+"{0}：{1}", resultfail.Item1, resultfail.Item3));
                                    }
                                    WPFMessageBox.Show(sb.ToString(), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    });
                });
                return true;
            }
        }

        /// <summary>
        /// Filters the recorded batch. An order with no number is dropped. Missing account fields
        /// are filled in from the live order, which changes the stored copy, and the order is
        /// dropped if no live order exists. A known order that is completed, or whose trade side
        /// does not allow cancelling, is dropped; an order not found but with its account fields
        /// set is kept.
        /// </summary>
        private List<TradeCancelItem> GetCancelableLatestOrders()
        {
            return LatestOrders.Where(x =>
            {
                if (string.IsNullOrEmpty(x.OrderNoToCancel))
                {
                    return false;
                }
                OrderUpdateViewModel orderUpdateExViewModel = CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(x.OrderNoToCancel);
                if (string.IsNullOrEmpty(x.AcctType) || string.IsNullOrEmpty(x.Acct))
                {
                    if (orderUpdateExViewModel != null)
                    {
                        x.AcctType = orderUpdateExViewModel.AcctType;
                        x.Acct = orderUpdateExViewModel.Acct;
                    }
                    else
                    {
                        return false;
                    }
                }

                if (null != orderUpdateExViewModel)
                {
                    if (WHelper.OrderIsCompleted((OrderStatus)orderUpdateExViewModel.Status) ||
                    !WHelper.OrderAllowCancelByTradeSide(orderUpdateExViewModel.TradeSide))
                    {
                        return false;
                    }
                }
                return true;
            }).ToList();
        }

        private bool _IsLatestOrdersCanceling = false;
        /// <summary>
        /// True for 1.5 s after a cancel request, to block repeated clicks.
        /// </summary>
        public bool IsLatestOrdersCanceling
        {
            get
            {
                return _IsLatestOrdersCanceling;
            }
            set
            {
                if (this._IsLatestOrdersCanceling != value)
                {
                    this._IsLatestOrdersCanceling = value;
                    OnPropertyChanged("IsLatestOrdersCanceling");
                    Dispatcher.BeginInvoke(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }
        }

        private ICommand _CancelLatestOrdersCommand = null;
        public ICommand CancelLatestOrdersCommand
        {
            get
            {
                if (_CancelLatestOrdersCommand == null)
                {
                    _CancelLatestOrdersCommand = new RelayCommand((param) =>
                    {
                        if (CancelLatestOrders())
                        {
                            IsLatestOrdersCanceling = true;
                            Task.Delay(1500).ContinueWith((x) =>
                            {
                                Dispatcher.BeginInvoke(() =>
                                {
                                    IsLatestOrdersCanceling = false;
                                });
                            });
                        }
                    }, (param) =>
                    {
                        // Enabled only while something is cancellable and no cancel request is in
                        // its 1.5 s window.
                        return CanDoLatestOrdersCancel && (!IsLatestOrdersCanceling);
                    });
                }
                return _CancelLatestOrdersCommand;
            }
        }
        #endregion
    }
}
