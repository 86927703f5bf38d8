/*
 * Drives the premium side of an ETF arbitrage instance through three stepwise actions: buying the
 * component basket, applying to create ETF units, and selling ETF. Each action is tracked by a
 * step string such as "start", "pause" or "continue". DoBuyStocks, DoCreateETF and DoSellETF
 * validate inputs and ask for confirmation in message boxes, then pack the settings into a string
 * dictionary and hand it, with a callback, to the inherited DoArbAction. The step strings are
 * shared state: they decide which checks run, which prompt appears and whether the start and
 * pause/resume buy commands can execute. Execution statistics from the base class feed the
 * sell-ETF progress counters, while the basket-settings dialog and the basket reset hold
 * IsUpdatingBacketInfo true to block other work until they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using Application = System.Windows.Application;
using GridLengthConverter = System.Windows.GridLengthConverter;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Window = System.Windows.Window;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// Passes Enum_ETFFlag.Premium to the base class; the constructor puts all three actions at
    /// "start" and defaults the sell ratio to the whole position.
    /// </summary>
    public class ETFArbPremiumInstanceViewModel : ETFInstanceViewModel
    { public ETFArbPremiumInstanceViewModel() : base(Enum_ETFFlag.Premium)
        {
            BuyStockStep = "start"; // 溢价-买篮子初始值为开始
            // Creation also begins at "start", one of the steps that CheckCreateETFValide accepts.
            CreateETFStep = "start";
            SellETFStep = "start"; // 溢价-卖ETF初始值为开始

            // These are the three ratio labels offered for selling ETF. GetETFSellPercent maps
            // each label to a fraction, so a label added here also needs a branch there, or
            // selling is refused.
            ETFSellPercentTexts = new[]
            {
                _AllText,
                _HalfText,
                _ThirdText
            };

            ETFSellPercent = _AllText;

            // Moves the current item of the default collection view so that a bound selector shows
            // "All" as selected from the start, matching ETFSellPercent.
            CollectionViewSource.GetDefaultView(ETFSellPercentTexts).MoveCurrentTo(_AllText);

            PropertyChanged += ETFArbPremiumInstanceViewModel_PropertyChanged;
            // Each execution-statistics update from the base class refreshes the sell-ETF progress
            // counters.
            ExecStatisDataUpdateEvent += ETFArbPremiumInstanceViewModel_ExecStatisDataUpdateEvent;
        }


        private void ETFArbPremiumInstanceViewModel_ExecStatisDataUpdateEvent(object sender, EventArgs e)
        {
            UpdateSellETFProgressInfo();
        }


        public string EtfExecuteQty
        {
            get { return etfExecuteQty; }
            set
            {
                if (etfExecuteQty != value)
                {
                    etfExecuteQty = value;
                    OnPropertyChanged(nameof(EtfExecuteQty));
                }
            }
        }

        public string EtfToCreateQty
        {
            get { return etfToCreateQty; }
            set
            {
                if (etfToCreateQty != value)
                {
                    // Any change to this quantity clears CreatingETFQty before the new value is
                    // stored. Units from the last creation request then stop counting in the next
                    // CheckCreateETFQty.
                    OnCreateETFStepFinishOneTime();
                    etfToCreateQty = value;
                    OnPropertyChanged(nameof(EtfToCreateQty));
                }
            }
        }

        public string EtfCreateQty
        {
            get { return etfCreateQty; }
            set
            {
                if (etfCreateQty != value)
                {
                    etfCreateQty = value;
                    OnPropertyChanged(nameof(EtfCreateQty));
                }
            }
        }

        public string CashReplaceAmt
        {
            get { return cashReplaceAmt; }
            set
            {
                if (cashReplaceAmt != value)
                {
                    cashReplaceAmt = value;
                    OnPropertyChanged(nameof(CashReplaceAmt));
                }
            }
        }

        public string CashRepRealtime
        {
            get { return cashRepRealtime; }
            set
            {
                if (cashRepRealtime != value)
                {
                    cashRepRealtime = value;
                    OnPropertyChanged(nameof(CashRepRealtime));
                }
            }
        }

        public string BuyStockStep
        {
            get { return buyStockStep; }
            set
            {
                if (buyStockStep != value)
                {
                    // Only a move back to "start" from an earlier non-empty step counts as a
                    // finished round; the first assignment in the constructor, made from null,
                    // does not.
                    if (!string.IsNullOrEmpty(buyStockStep) && value == "start")
                    {
                        // 进入到开始状态前，说明溢价买股票单次已完成，那么此时需要重置状态
                        OnBuyStockStepFinishOneTime();
                    }

                    buyStockStep = value;
                    OnPropertyChanged(nameof(BuyStockStep));
                    // Command availability reads BuyStockStep, so WPF is asked to re-query
                    // CanExecute; posting through the dispatcher runs that request on the UI
                    // thread whatever thread set the step.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        public string CreateETFStep
        {
            get { return createETFStep; }
            set
            {
                if (createETFStep != value)
                {
                    createETFStep = value;
                    OnPropertyChanged(nameof(CreateETFStep));
                }
            }
        }

        public string SellETFStep
        {
            get { return sellETFStep; }
            set
            {
                if (sellETFStep != value)
                {
                    sellETFStep = value;
                    OnPropertyChanged(nameof(SellETFStep));
                }
            }
        }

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

        public IEnumerable<string> _ETFSellPercentTexts;
        public IEnumerable<string> ETFSellPercentTexts
        {
            get
            {
                return _ETFSellPercentTexts;
            }
            set
            {
                // Compared by reference, so a new sequence with the same contents still raises the
                // notification.
                if (!ReferenceEquals(_ETFSellPercentTexts, value))
                {
                    _ETFSellPercentTexts = value;
                    OnPropertyChanged(nameof(ETFSellPercentTexts));
                }
            }
        }

        /// <summary>
        /// These exact strings serve both as the displayed labels and as the values
        /// GetETFSellPercent compares against.
        /// </summary>
        public static readonly string _AllText = "All";

        public static readonly string _HalfText = "1/2";

        public static readonly string _ThirdText = "1/3";

        private string _ETFSellPercent;

        public string ETFSellPercent
        {
            get { return _ETFSellPercent; }
            set
            {
                if (_ETFSellPercent != value)
                {
                    _ETFSellPercent = value;
                    OnPropertyChanged(nameof(ETFSellPercent));
                }
            }
        }

        private void ETFArbPremiumInstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void ETFComponentInfoSettingViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        private long _SellETFFilledQtyThisTime;

        private long _SellETFTargetQtyThisTime;

        private long _SellETFRemainQtyThisTime;

        private bool _IsSellETFInProgress;

        private bool _IsUpdatingBacketInfo;
        private bool _IsBuyStockInProgress;
        private ICommand _JustPauseResumeBuyStockCommand;

        private ICommand _JustStartBuyStockCommand;

        /// <summary>
        /// Maps a step to the resource key of its confirmation prompt. The Check*Valide methods
        /// also treat these keys as the only accepted steps for all three actions, so any other
        /// step value blocks the action with a status message.
        /// </summary>
        private Dictionary<string, string> _OperationToPromptText = new Dictionary<string, string>()
        {
            { "start", "Res_DoYouExecuteStockPurchase" },
            { "pause", "Res_DoYouWantToCancelTheOrder" },
            { "continue", "Res_DoYouWantToSupplementTheOrder" },
        };

        private string buyStockStep;
        private string createETFStep;
        private string sellETFStep;
        private bool isConform;

        /// <summary>
        /// Quantity and cash fields are display strings that start as a dash placeholder;
        /// CheckCreateETFQty treats any non-integer text, including this placeholder, as zero
        /// baskets ready.
        /// </summary>
        private string etfExecuteQty = "——";
        private string etfToCreateQty = "——";
        private string etfCreateQty = "——";
        private string cashReplaceAmt = "——";
        private string cashRepRealtime = "——";
        private const int MinStartIntervalSec = 2;

        private DateTime StartStepTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Takes the sell progress from the statistics row for this instance's own symbol, skipping
        /// rows whose Tradeside is "F". For target 1000 and filled 400, remaining becomes 600 and
        /// selling shows as in progress; at filled 1000 remaining is 0 and the flag clears. A row
        /// whose target is 0 or less leaves the counts as they were, and the flag is then set from
        /// the earlier remaining value.
        /// </summary>
        private void UpdateSellETFProgressInfo()
        {
            if (ExecStatisDataView != null)
            {
                // Enumeration happens under the view's SyncObject so the collection is read while
                // holding the same lock its writers use.
                lock (ExecStatisDataView.SyncObject)
                {
                    // ToList snapshots the view before the search; if several rows share the
                    // symbol, FirstOrDefault takes the first.
                    var ETFSymbolExecStatisInfo = ExecStatisDataView.Cast<StrategyExecStatisDataViewModel>().ToList().FirstOrDefault(x => x.SymbolFull == SymbolFull && x.Tradeside != "F");

                    if (ETFSymbolExecStatisInfo != null)
                    {
                        if (ETFSymbolExecStatisInfo.TargetQty > 0)
                        {
                            SellETFTargetQtyThisTime = ETFSymbolExecStatisInfo.TargetQty;
                            SellETFFilledQtyThisTime = ETFSymbolExecStatisInfo.FilledQty;
                            SellETFRemainQtyThisTime = SellETFTargetQtyThisTime - SellETFFilledQtyThisTime;
                        }

                        if (SellETFRemainQtyThisTime == 0)
                        {
                            IsSellETFInProgress = false;
                        }
                        else
                        {
                            IsSellETFInProgress = true;
                        }
                    }
                }
            }
        }

        public long SellETFFilledQtyThisTime
        {
            get { return _SellETFFilledQtyThisTime; }
            set
            {
                if (_SellETFFilledQtyThisTime != value)
                {
                    _SellETFFilledQtyThisTime = value;
                    OnPropertyChanged(nameof(SellETFFilledQtyThisTime));
                }
            }
        }

        public long SellETFTargetQtyThisTime
        {
            get { return _SellETFTargetQtyThisTime; }
            set
            {
                if (_SellETFTargetQtyThisTime != value)
                {
                    _SellETFTargetQtyThisTime = value;
                    OnPropertyChanged(nameof(SellETFTargetQtyThisTime));
                }
            }
        }

        public long SellETFRemainQtyThisTime
        {
            get { return _SellETFRemainQtyThisTime; }
            set
            {
                if (_SellETFRemainQtyThisTime != value)
                {
                    _SellETFRemainQtyThisTime = value;
                    OnPropertyChanged(nameof(SellETFRemainQtyThisTime));
                }
            }
        }

        public bool IsSellETFInProgress
        {
            get { return _IsSellETFInProgress; }
            set
            {
                if (_IsSellETFInProgress != value)
                {
                    _IsSellETFInProgress = value;
                    OnPropertyChanged(nameof(IsSellETFInProgress));
                }
            }
        }

        /// <summary>
        /// Counts the units asked for by the latest creation request. DoCreateETF sets it, and it
        /// goes back to zero when that request fails or EtfToCreateQty changes.
        /// </summary>
        private int CreatingETFQty { get; set; }

        private void OnBuyStockStepFinishOneTime()
        {
            IsBuyStockInProgress = false;
            // Records when the last buy round ended.
            StartStepTime = DateTime.Now;
        }

        private void OnCreateETFStepFinishOneTime()
        {
            CreatingETFQty = 0;
        }

        // 更新篮子信息时禁止其他操作
        public bool IsUpdatingBacketInfo
        {
            get { return _IsUpdatingBacketInfo; }
            private set
            {
                if (_IsUpdatingBacketInfo != value)
                {
                    _IsUpdatingBacketInfo = value;
                    OnPropertyChanged(nameof(IsUpdatingBacketInfo));
                    // Commands whose CanExecute reads this flag, such as SeniorSettingCommand, are
                    // re-queried on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        /// <summary>
        /// Builds one entry per component with cash substitution and balance use both turned off,
        /// and sends them to the trading manager for this ETF. The busy flag goes up before the
        /// call and comes down in the callback, or in the catch if a CATSBizException is thrown, so
        /// a second reset cannot start while one is pending.
        /// </summary>
        private void ResetETFPremiumBasketInfo()
        {
            // Does nothing without component data, or while a reset or the settings dialog already
            // holds the busy flag.
            if (ETFInfo != null && ETFInfo.Components != null && !IsUpdatingBacketInfo)
            {
                List<ETFPremiumBasketInfo> ETFPremiumBasketProperties = new List<ETFPremiumBasketInfo>();
                foreach (var item in ETFInfo.Components)
                {
                    ETFPremiumBasketProperties.Add(
                        new ETFPremiumBasketInfo()
                        {
                            sSymbol = item.SymbolFull,
                            bIsCashSubstitute = false,
                            bIsUseBalance = false
                        }
                    );
                }

                try
                {
                    IsUpdatingBacketInfo = true;
                    CATSBizManager.GetInstance().GetCatsTrdManager().SetETFPremiumBasketInfo(ETFInfo.ETFSymbol,
                        ETFPremiumBasketProperties,
                        (x) =>
                        {
                            if (x.nRetCode == 0)
                            {
                                // On success the change is reported through DoArbAction as an
                                // "updateConfig" action; a non-zero return code instead posts a
                                // reminder to the UI thread.
                                DoArbAction("updateConfig", "Res_ComponentStockSetting");
                            }

                            if (x.nRetCode != 0)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    MessageBoxUtils.WPFMessageBox.Show(
                                        Properties.Resources.Res_Reset + SymbolFull +
                                        Properties.Resources.Res_CashSubstitutionParameterFailureOfComponentStock,
                                        Properties.Resources.Res_Remind)));
                            }

                            // The flag is cleared once the reply arrives, whether the reset
                            // succeeded or failed.
                            IsUpdatingBacketInfo = false;
                        }
                    );
                }
                catch (CATSBizException e)
                {
                    WHelper.AppendEventLog(LogLevel.Error,
                        "SetETFPremiumBasketInfo exception : {0}", e.Message);
                    IsUpdatingBacketInfo = false;
                }
            }
        }

        public bool IsBuyStockInProgress
        {
            get { return _IsBuyStockInProgress; }
            // Set true after a successful start request, and false when the step returns to
            // "start".
            set
            {
                if (_IsBuyStockInProgress != value)
                {
                    _IsBuyStockInProgress = value;
                    OnPropertyChanged(nameof(IsBuyStockInProgress));
                }
            }
        }

        /// <summary>
        /// Checks run in this order: a known step, an ETF price type, a non-zero, non-NaN lock
        /// price when the type is absolute value, a stock price type, and a positive unit count per
        /// round. The first failure shows its message and returns false.
        /// </summary>
        private bool CheckBuyStocksValide()
        {
            if (!_OperationToPromptText.ContainsKey(BuyStockStep))
            {
                MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater,
                    Properties.Resources.Res_Remind);
                return false;
            }

            if (string.IsNullOrEmpty(ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_ETF)))
            {
                MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_PleaseSelectETFPortType,
                    Properties.Resources.Res_Remind);
                return false;
            }

            if (ArbParam.PriceType_ETF == "Res_AbsoluteValue")
            {
                if (double.IsNaN(ArbParam.ETFPrice) || ArbParam.ETFPrice == 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_PleaseInputETFLockPrice,
                        Properties.Resources.Res_Remind);
                    return false;
                }
            }

            if (string.IsNullOrEmpty(ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_Stock)))
            {
                MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_PleaseSelectTheStockOpeningType,
                    Properties.Resources.Res_Remind);
                return false;
            }

            if (ArbParam.ETFSingleQty <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_PleaseInputVaildETFUnit,
                    Properties.Resources.Res_Remind);
                return false;
            }

            return true;
        }

        private bool CheckBuyStockBalance()
        {
            if (ETFEarning != null)
            {
                // Estimates cost as creation unit size times dynamic IOPV times units per round;
                // for example, a unit of 1,000,000, an IOPV of 1.2 and 2 units give 2,400,000.
                double predictETFPrice = ETFInfo.CreationRedemptionUnit * ETFEarning.DIOPV * ArbParam.ETFSingleQty;
                // Only the fund entry with money type "0" is compared. If none exists, or
                // ETFEarning is null, the check passes.
                var balance = CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(AccountType, Account)
                    .FirstOrDefault(x => x.m_strMoneyType == "0");

                if (balance != null && predictETFPrice > balance.m_dblEnabledBalance)
                {
                    // An estimate above the available balance only warns; answering Yes still lets
                    // the purchase go ahead.
                    if (MessageBoxUtils.WPFMessageBox.Show(
                            $"{Properties.Resources.Res_UseDynamicIopvValueToEstimatePurchaseAmount}{predictETFPrice}，{Properties.Resources.Res_GreaterThanTheAvailableBalanceOfTheCurrentAccount}{balance.m_dblEnabledBalance}，{Properties.Resources.Res_DoYouWantToContinueBuying}",
                            Properties.Resources.Res_Remind, MessageBoxButton.YesNo,
                            MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        protected override void DoBuyStocks()
        {
            if (!CheckBuyStocksValide())
            {
                return;
            }

            // The balance estimate is made only when starting a round, not when pausing or
            // continuing.
            if (BuyStockStep == "start" && !CheckBuyStockBalance())
            {
                return;
            }

            // With IsConform set, the user must confirm the prompt mapped from the current step;
            // the lookup cannot miss because CheckBuyStocksValide has already required the key.
            if (IsConform && MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.ResourceManager.GetString(_OperationToPromptText[BuyStockStep]),
                    Properties.Resources.Res_Remind, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("step", BuyStockStep);
            param.Add("priceType_ETF", ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_ETF));
            param.Add("priceValue_ETF", ArbParam.ETFPrice.ToString());
            param.Add("priceType_STOCK", ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_Stock));
            param.Add("singleQty", ArbParam.ETFSingleQty.ToString());
            param.Add("autoPlaceETFPurchase", IsCheckCreateETF ? "1" : "0");
            param.Add("placeUpStopStocks", IsCheckPlaceUpStopStocks ? "1" : "0");
            param.Add("autoCashReplaceSTStock", IsSTStocksCashReplace ? "1" : "0");
            if (IsPriceLimitPercent)
            {
                // Percent input is sent as a fraction, so 5 becomes 0.05; with the limit off, both
                // fields are sent as "0.0".
                param.Add("priceLimitPercent", (PriceLimitPercent / 100d).ToString());
                param.Add("priceLimitTickSize", PriceLimitTickSize.ToString());
            }
            else
            {
                param.Add("priceLimitPercent", "0.0");
                param.Add("priceLimitTickSize", "0.0");
            }

            // The evaluate rate is sent only when enabled; otherwise the key is left out of the
            // parameters.
            if (IsSetBuyEvaluateRate)
            {
                param.Add("buyEvaluateRate", BuyEvaluateRate.ToString());
            }

            if (IsSetPriceOffsetValue)
            {
                // NaN or infinite offsets are reset to 0 on the view model itself before being
                // sent. A percent offset of 1.5 is sent as "0.0150" (the four-decimal format).
                if (Helpers.IsNaNOrInfinityDouble(HundredPriceOffsetPercent))
                {
                    HundredPriceOffsetPercent = 0;
                }

                if (Helpers.IsNaNOrInfinityDouble(HundredReplacePriceOffsetPercent))
                {
                    HundredReplacePriceOffsetPercent = 0;
                }

                // For each leg, ticks and ratio exclude each other: whichever is not chosen is
                // sent as "0".
                param.Add("tick_ETF", IsTicks ? PriceTicks.ToString() : "0");
                param.Add("ratio_ETF", IsTicks ? "0" : (HundredPriceOffsetPercent / 100).ToString("0.0000"));
                param.Add("tick_stock", IsReplaceTicks ? ReplacePriceTicks.ToString() : "0");
                param.Add("ratio_stock", IsReplaceTicks ? "0" : (HundredReplacePriceOffsetPercent / 100).ToString("0.0000"));
            }

            try
            {
                // Captured before sending, so the callback judges the step as it was at send time
                // rather than when the reply arrives; only a successful start marks buying as in
                // progress.
                bool isStartBuyStock = BuyStockStep == "start";
                Common.Converter.ETFArbStepToTextConverter converter =
                    new Common.Converter.ETFArbStepToTextConverter();
                // The action text is the converted step label followed by the buy-stock resource
                // text.
                DoArbAction("buyStocks",
                    $"{converter.Convert(BuyStockStep, null, null, null)}{Properties.Resources.Res_BuyStock}", param, (ret, msg) =>
                    {
                        if (ret && isStartBuyStock)
                        {
                            IsBuyStockInProgress = true;
                        }
                    });
            }
            catch (Exception e)
            {
                // Any exception while sending is logged and reported as a network problem, and the
                // step is left unchanged.
                WHelper.AppendEventLog(LogLevel.Error, "{0}", e);
                MessageBoxUtils.WPFMessageBox.Show(
                    Properties.Resources.Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater, true);
            }
        }

        /// <summary>
        /// Requires a known creation step and a positive unit count per round; price settings play
        /// no part in creation.
        /// </summary>
        private bool CheckCreateETFValide()
        {
            if (!_OperationToPromptText.ContainsKey(CreateETFStep))
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    Properties.Resources.Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater,
                    Properties.Resources.Res_Remind);
                return false;
            }

            if (ArbParam.ETFSingleQty <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_PleaseInputVaildETFUnit,
                    Properties.Resources.Res_Remind);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Warns when this round's units plus units still being created exceed the baskets ready to
        /// create. For example, with 3 ready, 2 in flight and 2 asked, 4 exceeds 3 and the prompt
        /// appears; answering Yes proceeds anyway.
        /// </summary>
        private bool CheckCreateETFQty(int nCreateQty)
        {
            int EtfToCreate = !string.IsNullOrEmpty(EtfToCreateQty) && EtfToCreateQty.IsInt()
                ? EtfToCreateQty.ToInt()
                : 0;
            if (nCreateQty + CreatingETFQty > EtfToCreate && MessageBoxUtils.WPFMessageBox.Show(
                    Properties.Resources
                        .Res_TheCurrentNumberOfBasketsToBePurchasedIsInsufficientIfTheData,
                    Properties.Resources.Res_Remind, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                return false;
            }

            return true;
        }

        protected override void DoCreateETF()
        {
            if (!CheckCreateETFValide())
            {
                return;
            }

            // The basket-count check runs only on a "start" step.
            if (CreateETFStep == "start" && !CheckCreateETFQty(ArbParam.ETFSingleQty))
            {
                return;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("step", CreateETFStep);
            param.Add("singleQty", ArbParam.ETFSingleQty.ToString());
            param.Add("placeUpStopStocks", IsCheckPlaceUpStopStocks ? "1" : "0");
            param.Add("autoCashReplaceSTStock", IsSTStocksCashReplace ? "1" : "0");

            // Recorded before sending so a later check counts these units as in flight; a failed
            // reply sets the count back to zero.
            CreatingETFQty = ArbParam.ETFSingleQty;

            try
            {
                DoArbAction("createETF", "Res_StartToApplyForETF", param, (ret, msg) =>
                {
                    if (!ret)
                    {
                        CreatingETFQty = 0;
                    }
                });
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "{0}", e);
                MessageBoxUtils.WPFMessageBox.Show(
                    Properties.Resources.Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater, true);
            }
        }

        /// <summary>
        /// Maps the selected label to the fraction sent with the sell order, so "1/3" is sent as
        /// 0.333. An unknown or null selection gives NaN, which CheckSellETFValide rejects.
        /// </summary>
        private double GetETFSellPercent()
        {
            if (ETFSellPercent == _AllText)
            {
                return 1;
            }
            else if (ETFSellPercent == _HalfText)
            {
                return 0.5;
            }
            else if (ETFSellPercent == _ThirdText)
            {
                return 0.333;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Uses the same step and ETF price checks as buying, without the stock price type or unit
        /// count, and adds a check for a valid sell ratio.
        /// </summary>
        private bool CheckSellETFValide()
        {
            if (!_OperationToPromptText.ContainsKey(SellETFStep))
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    Properties.Resources.Res_TheCurrentArbitrageStatusIsNotAccuratePleaseTryAgainLater,
                    Properties.Resources.Res_Remind);
                return false;
            }

            if (string.IsNullOrEmpty(ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_ETF)))
            {
                MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_PleaseSelectETFPortType,
                    Properties.Resources.Res_Remind);
                return false;
            }

            if (ArbParam.PriceType_ETF == "Res_AbsoluteValue")
            {
                if (double.IsNaN(ArbParam.ETFPrice) || ArbParam.ETFPrice == 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_PleaseInputETFLockPrice,
                        Properties.Resources.Res_Remind);
                    return false;
                }
            }

            if (double.IsNaN(GetETFSellPercent()))
            {
                MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_PleaseSelectRatioOfSellingETF,
                    Properties.Resources.Res_Remind);
                return false;
            }

            return true;
        }

        protected override void DoSellETF()
        {
            if (!CheckSellETFValide())
            {
                return;
            }

            // When selling at an absolute price and not pausing, a latest price at least 0.05
            // above the entered price asks for confirmation. For example, an entered 1.20 with a
            // last price of 1.26 prompts, while 1.24 does not. Missing or NaN market data skips
            // the check.
            if (ArbParam.PriceType_ETF.Equals("Res_AbsoluteValue") && !"pause".Equals(SellETFStep) && MDViewModel != null && MDViewModel.Zjcj != null && !MDViewModel.Zjcj.IsNaN && MDViewModel.Zjcj.Value - ArbParam.ETFPrice >= 0.05)
            {
                if (MessageBoxUtils.WPFMessageBox.Show(Properties.Resources.Res_CurrentPrice_MuQianZuiXinJia + MDViewModel.Zjcj.Value + Properties.Resources.Res__005MoreThanTheInputPriceContinue,Properties.Resources.Res_Remind, MessageBoxButton.YesNo) != MessageBoxResult.Yes) {
                    return;
                }
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("step", SellETFStep);
            param.Add("priceType_ETF", ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_ETF));
            param.Add("priceValue_ETF", ArbParam.ETFPrice.ToString());
            param.Add("sellPercent_ETF", GetETFSellPercent().ToString());
            // Unlike the other flags, which are sent as "1" or "0", this one is sent as "true" or
            // "false".
            param.Add("sendContinueIfPartFilled", IsSendContinueIfPartFilled ? "true" : "false");
            // Split-order limits are sent only when enabled; otherwise both keys are left out.
            if (IsSetMaxSingleVolForOrderETF)
            {
                param.Add("maxSingleVolForOrderETF", MaxSingleVolForOrderETF.ToString());
                param.Add("maxSplitOrderCnt", MaxSplitOrderCnt.ToString());
            }

            if (IsPriceLimitPercent)
            {
                param.Add("priceLimitPercent", (PriceLimitPercent / 100d).ToString());
                param.Add("priceLimitTickSize", PriceLimitTickSize.ToString());
            }
            else
            {
                param.Add("priceLimitPercent", "0.0");
                param.Add("priceLimitTickSize", "0.0");
            }

            // Offsets are handled as in DoBuyStocks, with NaN or infinite percents reset to 0 on
            // the view model before they are formatted.
            if (IsSetPriceOffsetValue)
            {
                if (Helpers.IsNaNOrInfinityDouble(HundredPriceOffsetPercent))
                {
                    HundredPriceOffsetPercent = 0;
                }

                if (Helpers.IsNaNOrInfinityDouble(HundredReplacePriceOffsetPercent))
                {
                    HundredReplacePriceOffsetPercent = 0;
                }

                param.Add("tick_ETF", IsTicks ? PriceTicks.ToString() : "0");
                param.Add("ratio_ETF", IsTicks ? "0" : (HundredPriceOffsetPercent / 100).ToString("0.0000"));
                param.Add("tick_stock", IsReplaceTicks ? ReplacePriceTicks.ToString() : "0");
                param.Add("ratio_stock", IsReplaceTicks ? "0" : (HundredReplacePriceOffsetPercent / 100).ToString("0.0000"));
            }

            try
            {
                Common.Converter.ETFArbStepToTextConverter converter =
                    new Common.Converter.ETFArbStepToTextConverter();
                // The reply is not handled here; IsSellETFInProgress is set by
                // UpdateSellETFProgressInfo from execution statistics.
                DoArbAction("sellETF",
                    $"{converter.Convert(SellETFStep, null, null, null)}{Properties.Resources.Res_Sell}ETF", param, (ret, msg) =>
                    {
                    });
            }
            catch (Exception e)
            {
                WHelper.AppendEventLog(LogLevel.Error, "{0}", e);
                MessageBoxUtils.WPFMessageBox.Show(
                    Properties.Resources.Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater, true);
            }
        }

        /// <summary>
        /// Lets the inherited update command run only while the buy step is "pause" or "continue",
        /// no operation is running and the base class allows an update. The step is checked again
        /// on execute because it can change after CanExecute was evaluated.
        /// </summary>
        public ICommand JustPauseResumeBuyStockCommand
        {
            get
            {
                return _JustPauseResumeBuyStockCommand ?? (_JustPauseResumeBuyStockCommand =
                    new Common.RelayCommand(param =>
                        {
                            if (BuyStockStep == "pause" || BuyStockStep == "continue")
                            {
                                UpdateInstanceCommand.Execute(param);
                            }
                        }, param => (BuyStockStep == "pause" || BuyStockStep == "continue") &&
                                    !IsOperating && CanUpdateInstance(param)));
            }
        }

        /// <summary>
        /// Same as the pause/resume command, but limited to the "start" step, so the start button
        /// and the pause/resume button are never enabled together.
        /// </summary>
        public ICommand JustStartBuyStockCommand
        {
            get
            {
                return _JustStartBuyStockCommand ?? (_JustStartBuyStockCommand = new Common.RelayCommand(param =>
                {
                    if (BuyStockStep == "start")
                    {
                        UpdateInstanceCommand.Execute(param);
                    }
                }, param => BuyStockStep == "start" && !IsOperating && CanUpdateInstance(param)));
            }
        }

        private ETFComponentInfoSettingViewModel ETFComponentInfoSettingInstance { get; set; }

        private ICommand seniorSettingCommand;

        /// <summary>
        /// Opens the component cash-substitution settings as a modal dialog over the main window.
        /// The command can run only when component data exists and no basket update is under way.
        /// </summary>
        public ICommand SeniorSettingCommand
        {
            get
            {
                if (seniorSettingCommand == null)
                    seniorSettingCommand = new Common.RelayCommand(o =>
                    {
                        // A fresh settings view model is built each time the dialog opens, given
                        // this instance and the current account.
                        var componentInfoSetting = new ETFComponentInfoSettingViewModel(ETFInfo, this);
                        componentInfoSetting.SetAccount(Account, AccountType);
                        Window w = new DefaultWindow
                        {
                            Title = Properties.Resources.Res_ETFPremiumArbitrageCashSubstitution + "---" +
                                    SymbolFull,
                            ShowInTaskbar = false,
                            ResizeMode = System.Windows.ResizeMode.NoResize,
                            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Width = 950,
                            Height = 720,
                            Content = componentInfoSetting
                        };

                        // The dialog closes either when the view model raises RequestClose or when
                        // the user closes the window; both paths reach Closed, which lowers the
                        // busy flag.
                        componentInfoSetting.RequestClose += (sender, e) => { w.Close(); };
                        w.Closed += (sender, e) =>
                        {
                            IsUpdatingBacketInfo = false;
                        };
                        // Raised just before ShowDialog, so this command and the basket reset stay
                        // disabled while the dialog is open.
                        IsUpdatingBacketInfo = true;
                        w.ShowDialog();
                    }, o => ETFInfo != null && ETFInfo.Components != null && !IsUpdatingBacketInfo);

                return seniorSettingCommand;
            }
        }
    }
}
