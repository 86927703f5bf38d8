/*
 * Runs the discount-arbitrage panel for one ETF instance. Three step strings track the buy-ETF,
 * redeem-ETF and sell-stock actions. Each Do* override checks the current inputs, may ask for
 * confirmation, packs the settings into a string dictionary and passes it to DoArbAction. Buying
 * can draw on an existing account position: turning IsUseAcctPosition on reads a copy of that
 * position and caps UseQty at the creation/redemption unit times ArbParam.ETFSingleQty. A
 * successful buy request sets this round's target, and each ExecStatisDataUpdateEvent then
 * refreshes the remaining and filled counts. A step going back to "start" ends the round and
 * resets its flags.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFArbDiscountInstanceViewModel : ETFInstanceViewModel
    {
        /// <summary>
        /// Current buy-ETF step. It is also looked up in _OperationToPromptText, so any value other
        /// than "start", "pause" or "continue" makes CheckBuyETFValide refuse the action.
        /// </summary>
        private string buyETFStep;
        private string redeemETFStep;
        private string sellStockStep;
        private bool isConform;
        private bool isUseAcctPosition;
        /// <summary>
        /// Position quantity captured when IsUseAcctPosition was switched on. DoBuyETF rejects a
        /// UseQty above it, and switching the option off does not reset it.
        /// </summary>
        private long _CurrentPositionQty;
        /// <summary>
        /// This round's buy counters. The target is set in the buy callback, the remaining quantity
        /// comes from the execution statistics row, and the filled quantity is the target minus the
        /// remaining quantity.
        /// </summary>
        private long _BuyETFFilledQtyThisTime;
        private long _BuyETFTargetQtyThisTime;
        private long _BuyETFRemainQtyThisTime;
        /// <summary>
        /// Account position used across the successful buy requests of the current round. Each
        /// request adds to it, and it is set back to 0 when BuyETFStep returns to "start".
        /// </summary>
        private long _UseQtyThisTime;
        private bool _IsBuyETFInProgress;
        private bool _IsSellStockInProgress;

        public string BuyETFStep
        {
            get => buyETFStep;
            set
            {
                if (buyETFStep != value)
                {
                    // A change back to "start" from a non-empty step ends the previous buy round,
                    // so the round's flag and used quantity are reset before the new value is
                    // stored. The empty check stops the constructor's first assignment, made while
                    // the field is still null, from doing this.
                    if (!string.IsNullOrEmpty(buyETFStep) && value == "start")
                        OnBuyETFStepFinishOneTime();
                    buyETFStep = value;
                    OnPropertyChanged(nameof(BuyETFStep));
                }
            }
        }
        public string RedeemETFStep
        {
            get => redeemETFStep;
            set
            {
                if (redeemETFStep != value)
                {
                    redeemETFStep = value;
                    OnPropertyChanged(nameof(RedeemETFStep));
                }
            }
        }

        public string SellStockStep
        {
            get => sellStockStep;
            set
            {
                if (sellStockStep != value)
                {
                    // Same round-end rule as BuyETFStep: a move back to "start" from an earlier
                    // non-empty step clears IsSellStockInProgress, but the first assignment does
                    // not.
                    if (!string.IsNullOrEmpty(sellStockStep) && value == "start")
                        OnSellStockStepFinishOneTime();
                    sellStockStep = value;
                    OnPropertyChanged(nameof(SellStockStep));
                }
            }
        }

        public string EtfRedeemQty
        {
            get { return etfRedeemQty; }
            set
            {
                if (etfRedeemQty != value)
                {
                    etfRedeemQty = value;
                    OnPropertyChanged(nameof(EtfRedeemQty));
                }
            }
        }
        /// <summary>
        /// Placeholder text shown until a redeem quantity is assigned.
        /// </summary>
        private string etfRedeemQty = "——";

        public bool IsConform
        {
            get { return isConform; }
            set
            {
                if (isConform != value)
                {
                    isConform = value;
                    OnPropertyChanged(nameof(IsConform));
                }
            }
        }

        public IEnumerable<string> _ETFBuyPercentTexts;
        /// <summary>
        /// Choices offered for the buy ratio. The constructor fills it once with the three text
        /// constants below.
        /// </summary>
        public IEnumerable<string> ETFBuyPercentTexts
        {
            get { return _ETFBuyPercentTexts; }
            set
            {
                if (_ETFBuyPercentTexts != value)
                {
                    _ETFBuyPercentTexts = value;
                    OnPropertyChanged(nameof(ETFBuyPercentTexts));
                }
            }
        }

        private string _ETFBuyPercent;
        /// <summary>
        /// Display texts that GetETFBuyPercent matches by exact string equality, so ETFBuyPercent
        /// must hold one of these values for a buy to pass validation.
        /// </summary>
        public static readonly string _AllText = "All";
        public static readonly string _ThirdText = "1/3";
        public static readonly string _ForthText = "1/4";
        public string ETFBuyPercent
        {
            get { return _ETFBuyPercent; }
            set
            {
                if (_ETFBuyPercent != value)
                {
                    _ETFBuyPercent = value;
                    OnPropertyChanged(nameof(ETFBuyPercent));
                }
            }
        }

        /// <summary>
        /// Turns the selected ratio text into the fraction sent as buyPercent_ETF. Any other value,
        /// including null, gives NaN, which CheckBuyETFValide reports as no ratio selected. The
        /// "1/3" choice is sent as the truncated 0.333, not as an exact third.
        /// </summary>
        private double GetETFBuyPercent()
        {
            if (ETFBuyPercent == _AllText)
                return 1; //数值为 1
            if (ETFBuyPercent == _ThirdText)
                return 0.333; // 数值为 0.333
            if (ETFBuyPercent == _ForthText)
                return 0.25; // 数值为 0.25
            return double.NaN;
        }


        public string UseQty
        {
            get { return useQty; }
            set
            {
                if (useQty != value)
                {
                    useQty = value;
                    OnPropertyChanged(nameof(UseQty));
                }
            }
        }
        /// <summary>
        /// Text of the position quantity to use. DoBuyETF sends "0" in its place whenever
        /// IsUseAcctPosition is off.
        /// </summary>
        private string useQty = "0";

        public bool IsUseAcctPosition
        {
            get
            {
                return isUseAcctPosition;
            }

            set
            {
                if (isUseAcctPosition != value)
                {
                    isUseAcctPosition = value;
                    OnPropertyChanged(nameof(IsUseAcctPosition));
                    // Switching the option on pre-fills UseQty and CurrentPositionQty from a copy
                    // of the account position for this account and symbol.
                    if (isUseAcctPosition)
                    {
                        if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(AccountType, Account, SymbolFull, out CATSBizTradeAcctPosition acctPosition))
                        {
                            // UseQty defaults to the smaller of the held quantity and the unit
                            // times the single quantity; without ETFInfo the cap is
                            // double.MaxValue, so the whole position is used. Example: position
                            // 1,500,000, unit 1,000,000 and single quantity 1 give 1000000.
                            UseQty = Math.Min(acctPosition.m_nCurrentQty, ETFInfo != null ? ETFInfo.CreationRedemptionUnit * ArbParam.ETFSingleQty : double.MaxValue).ToString();
                            CurrentPositionQty = acctPosition.m_nCurrentQty;
                        }
                        else
                        {
                            // No position was found, so both the quantity to use and the recorded
                            // position become zero.
                            UseQty = "0";
                            CurrentPositionQty = 0;
                        }
                        // Using the position also forces the buy ratio back to "All".
                        ETFBuyPercent = _AllText;
                    }
                    else
                    {
                        // Switching the option off only clears UseQty; CurrentPositionQty keeps
                        // its last value.
                        UseQty = "0";
                    }
                }
            }
        }

        public bool CanUseAcctPosition
        {
            get { return _CanUseAcctPosition; }
            set
            {
                if (_CanUseAcctPosition != value)
                {
                    _CanUseAcctPosition = value;
                    OnPropertyChanged(nameof(CanUseAcctPosition));
                }
            }
        }
        /// <summary>
        /// Starts true. DoBuyETF sets it to false after sending a buy request, and the code here
        /// never sets it back to true.
        /// </summary>
        private bool _CanUseAcctPosition = true;
        public long CurrentPositionQty
        {
            get { return _CurrentPositionQty; }
            set
            {
                if (_CurrentPositionQty != value)
                {
                    _CurrentPositionQty = value;
                    OnPropertyChanged(nameof(CurrentPositionQty));
                }
            }
        }

        /// <summary>
        /// The base class receives the Discount flag. All three steps start as "start" while their
        /// fields are null, so no round-end reset runs. The default collection view is moved to
        /// "All" so that a bound selector shows the same choice as ETFBuyPercent.
        /// </summary>
        public ETFArbDiscountInstanceViewModel() : base(Enum_ETFFlag.Discount)
        {
            BuyETFStep = "start";
            RedeemETFStep = "start";
            SellStockStep = "start";
            ETFBuyPercentTexts = new[] { _AllText, _ThirdText, _ForthText};
            ETFBuyPercent = _AllText;
            CollectionViewSource.GetDefaultView(ETFBuyPercentTexts).MoveCurrentTo(_AllText);
            ExecStatisDataUpdateEvent += ETFArbDiscountInstanceViewModel_ExecStatisDataUpdateEvent;
        }

        /// <summary>
        /// Maps each accepted step to the resource key of its confirmation prompt. Its keys are
        /// also the only steps the Check*Valide methods accept.
        /// </summary>
        private Dictionary<string, string> _OperationToPromptText = new Dictionary<string, string>()
        {
            {"start", "Res_IsBuyingETFExecuted"},
            {"pause", "Res_DoYouWantToCancelTheOrder"},
            {"continue", "Res_DoYouWantToSupplementTheOrder"},
        };
        /// <summary>
        /// Runs on each execution statistics update: it refreshes the buy progress first, then
        /// marks the stock sale in progress exactly while RemainStockNum is non-zero.
        /// </summary>
        private void ETFArbDiscountInstanceViewModel_ExecStatisDataUpdateEvent(object sender, EventArgs e)
        {
            UpdateBuyETFProgressInfo();
            if (RemainStockNum == 0)
                IsSellStockInProgress = false;
            else
                IsSellStockInProgress = true;
        }

        private void OnSellStockStepFinishOneTime()
        {
            IsSellStockInProgress = false;
        }

        /// <summary>
        /// Ends a buy round: the progress flag is cleared and the accumulated used position is
        /// reset, so the next round's target starts from the full unit times single quantity.
        /// </summary>
        private void OnBuyETFStepFinishOneTime()
        {
            IsBuyETFInProgress = false;
            UseQtyThisTime = 0;
        }
        /// <summary>
        /// Takes a list snapshot of the view while holding its SyncObject, then uses the first row
        /// for this symbol whose Tradeside is not "G". The remaining and filled quantities change
        /// only when that row has a positive TargetQty. Filled is worked out from this round's own
        /// target, not the row's: target 900,000 with row remainder 300,000 gives 600,000 filled.
        /// Once the remainder is 0 the in-progress flag is cleared.
        /// </summary>
        private void UpdateBuyETFProgressInfo()
        {
            if (ExecStatisDataView != null)
            {
                lock (ExecStatisDataView.SyncObject)
                {
                    // 把延期申购排除在外
                    StrategyExecStatisDataViewModel vm = ExecStatisDataView.Cast<StrategyExecStatisDataViewModel>().ToList()
                        .FirstOrDefault(x => x.SymbolFull == SymbolFull && x.Tradeside != "G");
                    if (vm != null)
                    {
                        if (vm.TargetQty > 0)
                        {
                            BuyETFRemainQtyThisTime = vm.RemainQty;
                            BuyETFFilledQtyThisTime = BuyETFTargetQtyThisTime - BuyETFRemainQtyThisTime;
                        }
                        if (BuyETFRemainQtyThisTime == 0)
                            IsBuyETFInProgress = false;
                    }
                }
            }
        }

        public long BuyETFFilledQtyThisTime
        {
            get => _BuyETFFilledQtyThisTime;
            set
            {
                if (_BuyETFFilledQtyThisTime != value)
                {
                    _BuyETFFilledQtyThisTime = value;
                    OnPropertyChanged(nameof(BuyETFFilledQtyThisTime));
                }
            }
        }
        public long BuyETFTargetQtyThisTime
        {
            get => _BuyETFTargetQtyThisTime;
            set
            {
                if (_BuyETFTargetQtyThisTime != value)
                {
                    _BuyETFTargetQtyThisTime = value;
                    OnPropertyChanged(nameof(BuyETFTargetQtyThisTime));
                }
            }
        }
        public long BuyETFRemainQtyThisTime
        {
            get => _BuyETFRemainQtyThisTime;
            set
            {
                if (_BuyETFRemainQtyThisTime != value)
                {
                    _BuyETFRemainQtyThisTime = value;
                    OnPropertyChanged(nameof(BuyETFRemainQtyThisTime));
                }
            }
        }

        public long UseQtyThisTime
        {
            get => _UseQtyThisTime;
            set
            {
                if (_UseQtyThisTime != value)
                {
                    _UseQtyThisTime = value;
                    OnPropertyChanged(nameof(UseQtyThisTime));
                }
            }
        }

        public bool IsBuyETFInProgress
        {
            get => _IsBuyETFInProgress;
            set
            {
                if (_IsBuyETFInProgress != value)
                {
                    _IsBuyETFInProgress = value;
                    OnPropertyChanged(nameof(IsBuyETFInProgress));
                }
            }
        }

        /// <summary>
        /// Checks the buy inputs in a fixed order and stops at the first failure with a message: a
        /// known step, loaded ETFInfo, a price type, a non-zero non-NaN price for the
        /// absolute-value type, a positive single quantity, a valid non-negative UseQty when the
        /// position is used, and a ratio.
        /// </summary>
        private bool CheckBuyETFValide()
        {
            if (!_OperationToPromptText.ContainsKey(BuyETFStep))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (ETFInfo == null)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_HaveTObtainTheInformationOfFundSubscriptionAndRedemptionList"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (string.IsNullOrEmpty(ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_ETF)))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectETFPortType"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (ArbParam.PriceType_ETF == "Res_AbsoluteValue")
            {
                if (double.IsNaN(ArbParam.ETFPrice) || ArbParam.ETFPrice == 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputETFLockPrice"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            if (ArbParam.ETFSingleQty <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputVaildETFUnit"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (IsUseAcctPosition)
            {
                // Rejects text that IsLong refuses or that converts to a negative number. Zero is
                // allowed here.
                if (!UseQty.IsLong() || UseQty.ToLong(-1) < 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterTheValidNumberOfPositionsToBeUsed"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            if (double.IsNaN(GetETFBuyPercent()))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectRatioOfBuyingETF"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Buy flow: validate, optionally confirm, warn on a high absolute price, check the
        /// position limits, build the parameters and send them. The callback then updates this
        /// round's counters.
        /// </summary>
        protected override void DoBuyETF()
        {
            if (!CheckBuyETFValide())
                return;
            // The confirmation prompt depends on the step, for example a cancel question for
            // "pause", and is asked only when IsConform is set.
            if (IsConform)
            {
                if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(_OperationToPromptText[BuyETFStep]),
                        ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;
            }
            //自我判断最新价
            /*若当前输入价格高于最新价≥0.05元：按“是（Y）”继续执行；按“否（N）”则撤销本次指令。
            若当前输入价格高于最新价＜0.05元：直接执行指令。
            若当前输入价格与最新价持平：直接执行指令
            */
            if (ArbParam.PriceType_ETF.Equals("Res_AbsoluteValue"))
            {
                // The price warning is skipped for "pause" and when MDViewModel.Zjcj is missing or
                // NaN. Example: ETFPrice 1.250 against 1.200 gives a difference of 0.05, so the
                // prompt is shown; 1.240 sends the order without asking.
                if (BuyETFStep != "pause" && MDViewModel != null && MDViewModel.Zjcj != null && !MDViewModel.Zjcj.IsNaN && ArbParam.ETFPrice - MDViewModel.Zjcj.Value>= 0.05)
                {
                    if (MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentInputPriceIsHigherThanTheLatestPrice")}" + $"{MDViewModel.Zjcj.Value}" + $"{ResourcesHelper.GetResource("Res_RMB005Continue")}",
                        ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        return;
                }
            }

            if (IsUseAcctPosition)
            {
                // Two limits on the position used: no more than the recorded position, and no more
                // than the unit times the single quantity. ETFInfo is non-null here because
                // CheckBuyETFValide has already passed.
                if (UseQty.ToLong(-1) > CurrentPositionQty)
                {
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheQuantityUsedCannotBeGreaterThanTheTotalPosition", WordsType.CommonConst)}"+ $"{CurrentPositionQty}", ResourcesHelper.GetResource("Res_Remind"));
                    return;
                }
                if (UseQty.ToLong(-1) > ArbParam.ETFSingleQty * ETFInfo.CreationRedemptionUnit)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheNumberOfPositionsUsedShouldNotBeGreaterThanTheNumberOfETFsTo"));
                    return;
                }
            }
            try
            {
                // Every parameter is sent as a string. Most flags use lower-case "true"/"false",
                // but autoPlaceETFRedeem uses "1"/"0", and the max split entries are added only
                // when that option is set.
                Dictionary<string, string> paramsDir = new Dictionary<string, string>();
                paramsDir.Add("step", BuyETFStep);
                paramsDir.Add("priceType_ETF", ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_ETF));
                paramsDir.Add("singleQty", ArbParam.ETFSingleQty.ToString());
                paramsDir.Add("priceValue_ETF", ArbParam.ETFPrice.ToString());
                paramsDir.Add("isUseAcctPosition", IsUseAcctPosition.ToString().ToLower());
                paramsDir.Add("useQty", IsUseAcctPosition ? UseQty : "0");
                paramsDir.Add("buyPercent_ETF", GetETFBuyPercent().ToString());
                paramsDir.Add("autoPlaceETFRedeem",
                    IsCheckRedeemETF ? "1" : "0");
                if (IsSetMaxSingleVolForOrderETF)
                {
                    paramsDir.Add("maxSingleVolForOrderETF", MaxSingleVolForOrderETF.ToString());
                    paramsDir.Add("maxSplitOrderCnt", MaxSplitOrderCnt.ToString());
                }

                paramsDir.Add("sendContinueIfPartFilled", IsSendContinueIfPartFilled ? "true" : "false");
                if (IsPriceLimitPercent)
                {
                    // The percentage is entered in hundreds and sent as a fraction: 10 becomes
                    // "0.1". When the limit is off, both entries are still sent as "0.0".
                    paramsDir.Add("priceLimitPercent", (PriceLimitPercent / 100).ToString());
                    paramsDir.Add("priceLimitTickSize", PriceLimitTickSize.ToString());
                }
                else
                {
                    paramsDir.Add("priceLimitPercent", "0.0");
                    paramsDir.Add("priceLimitTickSize", "0.0");
                }
                if (IsSetBuyEvaluateRate)
                {
                    paramsDir.Add("buyEvaluateRate", BuyEvaluateRate.ToString());
                }

                if (IsSetPriceOffsetValue)
                {
                    // NaN or infinite offsets are written back as 0 to the view model's own
                    // properties before formatting. Ratios go out with four decimals, so 0.5
                    // becomes "0.0050". Tick mode sends a ratio of "0" and ratio mode sends a tick
                    // of "0".
                    if (Helpers.IsNaNOrInfinityDouble(HundredPriceOffsetPercent)) 
                        HundredPriceOffsetPercent = 0;
                    if (Helpers.IsNaNOrInfinityDouble(HundredReplacePriceOffsetPercent))
                        HundredReplacePriceOffsetPercent = 0;
                    paramsDir.Add("tick_ETF", IsTicks ? PriceTicks.ToString() : "0");
                    paramsDir.Add("ratio_ETF",
                        IsTicks ? "0" : (HundredPriceOffsetPercent / 100).ToString("0.0000"));
                    paramsDir.Add("tick_stock", IsReplaceTicks ? ReplacePriceTicks.ToString() : "0");
                    paramsDir.Add("ratio_stock",
                        IsReplaceTicks ? "0" : (HundredReplacePriceOffsetPercent / 100).ToString("0.0000"));
                }

                // Captured in locals so the callback uses the values that were sent, because
                // IsUseAcctPosition and UseQty are reset just after DoArbAction is called.
                long thisTimeUseQty = IsUseAcctPosition ? UseQty.ToLong(-1) : 0;
                int thisTimeETFSingleQty = ArbParam.ETFSingleQty;
                var isStartBuyETF = BuyETFStep == "start";
                var converter = new ETFArbStepToTextConverter();
                string txt = $"{converter.Convert(BuyETFStep, null, null, null)}" + ResourcesHelper.GetResource("Res_Buy", WordsType.StrategyConst) + $"ETF";
                DoArbAction("buyETF", txt, paramsDir, (ret, msg) =>
                 {
                     if (ret)
                     {
                         UseQtyThisTime += thisTimeUseQty;
                         // This round's target is the unit times the single quantity minus all
                         // position used so far. Example: unit 1,000,000, single quantity 2 and
                         // 500,000 used give 1,500,000. Without ETFInfo the target is 0.
                         BuyETFTargetQtyThisTime = ETFInfo != null ? ETFInfo.CreationRedemptionUnit * thisTimeETFSingleQty - UseQtyThisTime : 0;
                         UpdateBuyETFProgressInfo();
                         // Only a successful "start" request with a positive target marks the buy
                         // as in progress. Pause and continue requests leave the flag as it is.
                         if (isStartBuyETF && BuyETFTargetQtyThisTime > 0)
                             IsBuyETFInProgress = true;
                     }
                 });
                // Runs after the request is handed over, whatever its result, and disables the
                // position option. Turning it off through the setter also resets UseQty to "0".
                CanUseAcctPosition = false;
                IsUseAcctPosition = false;
            }
            catch (Exception e)
            {
                // An exception from building the parameters or from DoArbAction is logged and
                // shown as a communication error. It skips the two lines above, so the position
                // option stays as it was.
                WHelper.AppendEventLog(LogLevel.Error, "{0}", e);
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater"));
            }
        }

        /// <summary>
        /// Redeeming needs only a known step; no price or quantity is checked.
        /// </summary>
        private bool CheckRedeemETFValide()
        {
            if (!_OperationToPromptText.ContainsKey(RedeemETFStep))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return true;
        }

        protected override void DoRedeemETF()
        {
            if (!CheckRedeemETFValide())
                return;
            Dictionary<string, string> paramsDir = new Dictionary<string, string>();
            paramsDir.Add("step", RedeemETFStep);
            try
            {
                // Only the step is sent. The text argument is the resource key itself, and there
                // is no callback.
                DoArbAction("redeemETF", "Res_StartToRedeemETF", paramsDir, null);
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "{0}", e);
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater"));
            }
        }
        #region 卖股票
        public bool IsSellStockInProgress
        {
            get => _IsSellStockInProgress;
            set
            {
                if (_IsSellStockInProgress != value)
                {
                    _IsSellStockInProgress = value;
                    OnPropertyChanged(nameof(IsSellStockInProgress));
                }
            }
        }
        /// <summary>
        /// Selling needs a known step and a stock price type.
        /// </summary>
        private bool CheckSellStocksValide()
        {
            if (!_OperationToPromptText.ContainsKey(SellStockStep))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            if (string.IsNullOrEmpty(ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_Stock)))
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheStockOpeningType"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            return true;
        }
        /// <summary>
        /// Sends the step, the stock price type, the price limit and the optional offsets. The
        /// offsets use the same mapping and NaN handling as DoBuyETF, and there are no quantity or
        /// split entries.
        /// </summary>
        protected override void DoSellStocks()
        {
            if (!CheckSellStocksValide())
                return;
            Dictionary<string, string> paramsDir = new Dictionary<string, string>();
            paramsDir.Add("step", SellStockStep);
            paramsDir.Add("priceType_STOCK", ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_Stock));
            if (IsPriceLimitPercent)
            {
                paramsDir.Add("priceLimitPercent", (PriceLimitPercent / 100).ToString());
                paramsDir.Add("priceLimitTickSize", PriceLimitTickSize.ToString());
            }
            else
            {
                paramsDir.Add("priceLimitPercent", "0.0");
                paramsDir.Add("priceLimitTickSize", "0.0");
            }

            if (IsSetPriceOffsetValue)
            {
                if (Helpers.IsNaNOrInfinityDouble(HundredPriceOffsetPercent))
                    HundredPriceOffsetPercent = 0;
                if (Helpers.IsNaNOrInfinityDouble(HundredReplacePriceOffsetPercent))
                    HundredReplacePriceOffsetPercent = 0;

                paramsDir.Add("tick_ETF", IsTicks ? PriceTicks.ToString() : "0");
                paramsDir.Add("ratio_ETF",
                    IsTicks ? "0" : (HundredPriceOffsetPercent / 100).ToString("0.0000"));
                paramsDir.Add("tick_stock",
                    IsReplaceTicks ? ReplacePriceTicks.ToString() : "0");
                paramsDir.Add("ratio_stock",
                    IsReplaceTicks ? "0" : (HundredReplacePriceOffsetPercent / 100).ToString("0.0000"));
            }

            try
            {
                var isStartSellStock = SellStockStep == "start";
                var converter = new ETFArbStepToTextConverter();
                var txt = $"{converter.Convert(SellStockStep, null, null, null)}{ResourcesHelper.GetResource("Res_SellStock", WordsType.ArbitrageConst)}";
                // The callback does nothing. IsSellStockInProgress is driven only by the
                // statistics update and by SellStockStep returning to "start".
                DoArbAction("sellStocks", txt, paramsDir, (ret, msg) =>
                {
                });
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "{0}", e);
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater"));
            }
        }
        #endregion

        /// <summary>
        /// Created once on first access. It runs UpdateInstanceCommand only while the buy step is
        /// "pause" or "continue", and can execute only when no operation is running and the base
        /// CanUpdateInstance allows it.
        /// </summary>
        public ICommand JustPauseResumeBuyETFCommand
        {
            get
            {
                if (_JustPauseResumeBuyETFCommand == null)
                    _JustPauseResumeBuyETFCommand = new RelayCommand(param =>
                    {
                        if (BuyETFStep == "pause" || BuyETFStep == "continue")
                            UpdateInstanceCommand.Execute(param);
                    }, param =>
                    {
                        if ((BuyETFStep == "pause" || BuyETFStep == "continue") && !IsOperating)
                            return CanUpdateInstance(param);
                        return false;
                    });
                return _JustPauseResumeBuyETFCommand;
            }
        }

        private ICommand _JustPauseResumeBuyETFCommand;

        /// <summary>
        /// Counterpart of the command above for the "start" step, with an extra redemption-limit
        /// prompt before the update.
        /// </summary>
        public ICommand JustStartBuyETFCommand
        {
            get
            {
                if (_JustStartBuyETFCommand == null)
                    _JustStartBuyETFCommand = new RelayCommand(param =>
                    {
                        if (BuyETFStep == "start")
                        {
                            var dic = GlobalHelper.GetInstance().GlobalSystemParam;
                            // The prompt is on unless the setting is exactly "0", so a missing
                            // setting (default "") leaves it on. The limit defaults to 80 when the
                            // global parameters lack it, and is compared as a fraction: 80 means a
                            // RealTimeRedemptionPercentage of 0.8 or more.
                            bool smAskbuy = WHelper.GetConfigByKey(SettingConst.GUI_ETF_SZBuyInConfirm, "") != "0";
                            var limitEtf = dic.ContainsKey(SettingConst.ETF_SZ_RedemptionLimit)
                                ? dic[SettingConst.ETF_SZ_RedemptionLimit].ToDouble(-1)
                                : 80;
                            if (smAskbuy && limitEtf / 100 <= RealTimeRedemptionPercentage
                                && WHelper.ExtractExchange(SymbolFull).ToUpper() == "SZ")
                            { //勾选确认且赎回比例大于限制 且是深交所才进行提示
                                if (MessageBoxUtils.WPFMessageBox.Show(
                                    string.Format(ResourcesHelper.GetResource("Res_Redemptionlimitconfirmpurchase"),
                                    limitEtf)
                                    , ResourcesHelper.GetResource("Res_Remind")
                                    , MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                                    return;
                            }
                            UpdateInstanceCommand.Execute(param);
                        }
                    }, param => (BuyETFStep == "start") && !IsOperating && CanUpdateInstance(param));
                return _JustStartBuyETFCommand;
            }
        }
        private ICommand _JustStartBuyETFCommand;

        /// <summary>
        /// Created once on first access. It opens a fixed-size modal dialog that owns a settings
        /// view model built from ETFInfo and this instance. The dialog closes when that view model
        /// raises RequestClose, and ShowDialog blocks until then.
        /// </summary>
        public ICommand SeniorSettingCommand
        {
            get
            {
                if (seniorSettingCommand == null)
                    seniorSettingCommand = new RelayCommand((o) =>
                    {
                        var vm = new ETFDiscountInfoSettingViewModel(ETFInfo, this);
                        vm.SetAccount(Account, AccountType);
                        DefaultWindow window = new DefaultWindow();
                        window.Title = "ETF折价套利-设置不卖出股票---" + SymbolFull;
                        window.ShowInTaskbar = false;
                        window.ResizeMode = ResizeMode.NoResize;
                        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        window.Owner = Application.Current.MainWindow;
                        window.Width = 860;
                        window.Height = 640;
                        window.Content = vm;
                        vm.RequestClose += (sender, e) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();
                    });
                return seniorSettingCommand;
            }
        }
        private ICommand seniorSettingCommand;
    }
}
