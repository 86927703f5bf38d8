/*
 * A view model holds the bindable parameters for an order that monitors a symbol's price,
 * including the monitor-price mode, rise amounts, replace-price settings and cost-price options.
 * Setting MoniterSymbolFull swaps the market-data subscription, fills tick and lot size from the
 * commodity and seeds MonitorPrice. It then raises PropertyChanged, which the constructor routes
 * to RasingTrendParamViewModel_PropertyChanged; that handler refreshes the limit-up/limit-down
 * text and, from the account's current position, the cost-price options. Groups of booleans are
 * also exposed as encoded strings (MonitorPriceType, CostPriceFlag, MonitorPrice2DiffType) for
 * reading and restoring. Closing releases the market-data subscription.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// 追高止损 
    /// </summary>
    [CsvEntry("Res_SeekingHighProfit")]
    public class ToTargetProfitHighStopParamViewModel : CloseableViewModel
    {
        /// <summary>
        /// Backing fields for tick and lot size; the MoniterSymbolFull setter fills them from the
        /// commodity, or with 0.01 and 100 when the commodity is not found.
        /// </summary>
        double currentSymbolTickSize;
        double currentSymbolLotSize;
        /// <summary>
        /// 焦点控制器
        /// </summary>
        public FocusManagerLogicBox FocusLogicBox { get; set; }
        /// <summary>
        /// 帐户信息
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; set; }

        /// <summary>
        /// 当前商品最小变动价位
        /// </summary>
        public double CurrentSymbolTickSize
        {
            get { return currentSymbolTickSize; }
            set
            {
                // Like the other setters here, PropertyChanged is raised only when the value
                // actually differs, so assigning the same value again notifies nobody.
                if (this.currentSymbolTickSize != value)
                {
                    this.currentSymbolTickSize = value;
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }
        /// <summary>
        /// 当前商品合约单
        /// </summary>
        public double CurrentSymbolLotSize
        {
            get { return currentSymbolLotSize; }
            set
            {
                if (this.currentSymbolLotSize != value)
                {
                    this.currentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }
        /// <summary>
        /// Backing field for the monitored symbol; every change of it flows through the setter
        /// below and then through the PropertyChanged handler.
        /// </summary>
        string moniterSymbolFull;
        /// <summary>
        /// 被监控商品完整代码系统主次月周商品之一
        /// </summary>
        [CsvEntry("Res_MonitoringCode")]
        public string MoniterSymbolFull
        {
            get { return moniterSymbolFull; }
            set
            {
                // Order inside the setter: release the old subscription, subscribe the new symbol,
                // fill sizes, seed MonitorPrice, then raise PropertyChanged last. The handler that
                // reacts to it therefore already sees the new MDViewModel, tick size and lot size.
                if (this.moniterSymbolFull != value)
                {
                    this.moniterSymbolFull = value;
                    // The refresh handler and the subscription of the previous symbol are released
                    // before the new symbol is subscribed, so updates for the old symbol stop
                    // reaching this object.
                    if (this.MDViewModel != null)
                    {
                        this.MDViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        CATSCommonMDAdapter.UnSubCommonMD(this.MDViewModel);
                    }
                    // For an empty or whitespace symbol nothing is subscribed and sizes and
                    // MonitorPrice are left as they were here; the PropertyChanged handler then
                    // resets MonitorPrice to 0.
                    if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(this.moniterSymbolFull))
                    {
                        this.MDViewModel = CATSCommonMDAdapter.SubCommonMD(this.moniterSymbolFull);
                        this.MDViewModel.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        // The commodity lookup supplies the tick size and the data needed for the
                        // lot size.
                        var symbol = !string.IsNullOrEmpty(this.MoniterSymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.MoniterSymbolFull) : null;
                        if (symbol != null)
                        {
                            this.CurrentSymbolTickSize = symbol.m_dblTickSize;
                            // Lot size depends on the current account's type; when
                            // AccountComprehensiveInfo or its account is null, null is passed as
                            // the type.
                            this.CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(symbol, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                        }
                        else
                        {
                            this.CurrentSymbolTickSize = 0.01;
                            this.CurrentSymbolLotSize = 100;
                        }
                        // MonitorPrice starts from Zjcj when it is available, otherwise 0; a 0
                        // here is filled later by MDViewModel_Updated on the first refresh.
                        this.MonitorPrice = this.MDViewModel == null || this.MDViewModel.Zjcj == null ? 0 : this.MDViewModel.Zjcj.Value;
                    }
                    // Raising this notification runs RasingTrendParamViewModel_PropertyChanged
                    // synchronously, which updates UpAndDown, cost-price options and raises
                    // OnSymbolChangedEvent.
                    OnPropertyChanged("MoniterSymbolFull");
                }
            }
        }

        OprationTypeEnum oprationType;
        /// <summary>
        /// 开平仓类型
        /// </summary>
        public OprationTypeEnum OprationType
        {
            get { return oprationType; }
            set
            {
                if (this.oprationType != value)
                {
                    this.oprationType = value;
                    OnPropertyChanged("OprationType");
                }
            }
        }
        /// <summary>
        /// 挂单价格选项
        /// </summary>
        public List<string> PriceDiffTypeList
        {
            // The options come from ToPriceOrerType.OptionPriceDiffTypeList on each read, so every
            // instance shows the same list.
            get { return ToPriceOrerType.OptionPriceDiffTypeList; }
        }
        /// <summary>
        /// Defaults to true, so a new instance starts with the specified-price mode. The five mode
        /// flags (this one, IsOpenPrice, IsLastClosePrice, IsUpChargeAbsolute, IsUpChargePercent)
        /// are combined by MonitorPriceType; setting one here does not clear the others.
        /// </summary>
        bool isSpecifiedPrice = true;
        /// <summary>
        /// 是否为指定价格
        /// </summary>
        [CsvEntry("Res_MonitoringPriceType", "Res_SpecifiedPrice0CurrentOffer1YesterdayPrice2AboveCostPriceYuan3", 1)]
        public bool IsSpecifiedPrice
        {
            get { return isSpecifiedPrice; }
            set
            {
                if (this.isSpecifiedPrice != value)
                {
                    this.isSpecifiedPrice = value;
                    OnPropertyChanged("IsSpecifiedPrice");
                }
            }
        }
        bool isOpenPrice;
        /// <summary>
        /// 是否为当前价
        /// </summary>
        public bool IsOpenPrice
        {
            get { return isOpenPrice; }
            set
            {
                if (this.isOpenPrice != value)
                {
                    this.isOpenPrice = value;
                    OnPropertyChanged("IsOpenPrice");
                }
            }
        }
        bool isLastClosePrice;
        /// <summary>
        /// 是否为昨收
        /// </summary>
        public bool IsLastClosePrice
        {
            get { return isLastClosePrice; }
            set
            {
                if (this.isLastClosePrice != value)
                {
                    this.isLastClosePrice = value;
                    OnPropertyChanged("IsLastClosePrice");
                }
            }
        }


        /// <summary>
        /// Selects the cost-price mode with an absolute amount; read by MonitorPriceType and
        /// CostPriceFlag, and cleared by the symbol handler when no position or no cost price
        /// exists.
        /// </summary>
        bool isUpChargeAbsolute;
        /// <summary>
        /// 成本价 绝对值
        /// </summary>
        public bool IsUpChargeAbsolute
        {
            get { return isUpChargeAbsolute; }
            set
            {
                if (this.isUpChargeAbsolute != value)
                {
                    this.isUpChargeAbsolute = value;
                    OnPropertyChanged("IsUpChargeAbsolute");
                }
            }
        }


        /// <summary>
        /// Defaults to true; the symbol handler turns it off when the symbol has no position or the
        /// position's cost price is 0.
        /// </summary>
        bool isUpChargeAbsoluteEnable = true;
        /// <summary>
        /// 成本价 绝对值
        /// </summary>
        public bool IsUpChargeAbsoluteEnable
        {
            get { return isUpChargeAbsoluteEnable; }
            set
            {
                if (this.isUpChargeAbsoluteEnable != value)
                {
                    this.isUpChargeAbsoluteEnable = value;
                    OnPropertyChanged("IsUpChargeAbsoluteEnable");
                }
            }
        }

        bool isUpChargePercent;
        /// <summary>
        /// 成本价 百分比
        /// </summary>
        public bool IsUpChargePercent
        {
            get { return isUpChargePercent; }
            set
            {
                if (this.isUpChargePercent != value)
                {
                    this.isUpChargePercent = value;
                    OnPropertyChanged("IsUpChargePercent");
                }
            }
        }
        /// <summary>
        /// Defaults to true; the symbol handler turns it off only when the symbol has no position.
        /// </summary>
        bool isUpChargePercentEnbale = true;
        /// <summary>
        /// 成本价  百分比
        /// </summary>
        public bool IsUpChargePercentEnable
        {
            get { return isUpChargePercentEnbale; }
            set
            {
                if (this.isUpChargePercentEnbale != value)
                {
                    this.isUpChargePercentEnbale = value;
                    OnPropertyChanged("IsUpChargePercentEnable");
                }
            }
        }
        /// <summary>
        /// Percent and absolute rise amounts are kept in separate fields; which one applies is not
        /// decided in this class.
        /// </summary>
        double upOverPercent;
        /// <summary>
        /// 上涨百分比
        /// </summary>
        [CsvEntry("Res_AmountOfDecline", "Res_AccordingToTheValueOfContinuedRising", 4)]
        public double UpOverPrecent
        {
            get { return upOverPercent; }
            set
            {
                if (this.upOverPercent != value)
                {
                    this.upOverPercent = value;
                    OnPropertyChanged("UpOverPrecent");
                }
            }
        }
        double upOverAbsolute;
        /// <summary>
        /// 上涨绝对值  
        /// </summary>
        public double UpOverAbsolute
        {
            get { return upOverAbsolute; }
            set
            {
                if (this.upOverAbsolute != value)
                {
                    this.upOverAbsolute = value;
                    OnPropertyChanged("UpOverAbsolute");
                }
            }
        }
        string replacePriceType;
        /// <summary>
        /// 追价类型
        /// </summary>
        [CsvEntry("Res_ReplacePriceType", "Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp", 2001)]
        public string ReplacePriceType
        {
            get { return replacePriceType; }
            set
            {
                if (this.replacePriceType != value)
                {
                    this.replacePriceType = value;
                    OnPropertyChanged("ReplacePriceType");
                }
            }
        }
        /// <summary>
        /// The replace value is kept as text and starts as "0".
        /// </summary>
        string replacePrice = "0";
        /// <summary>
        /// 追价值
        /// </summary>
        [CsvEntry("Res_ReplacePriceOrOffset", "Res_PriceCustomAmountPriceOtherOffset_Percentage", 2002)]
        public string ReplacePrice
        {
            get { return replacePrice; }
            set
            {
                if (this.replacePrice != value)
                {
                    this.replacePrice = value;
                    OnPropertyChanged("ReplacePrice");
                }
            }
        }
        /// <summary>
        /// Backing field for AutoCancelSec.
        /// </summary>
        int _AutoCancelSel;
        /// <summary>
        /// 自动撤销时间
        /// </summary>
        [CsvEntry("Res_TimeOfAutomaticCancellation", "Res_TimeOfAutomaticCancellation", 2003)]
        public int AutoCancelSec
        {
            get { return _AutoCancelSel; }
            set
            {
                if (this.AutoCancelSec != value)
                {
                    this._AutoCancelSel = value;
                    OnPropertyChanged("AutoCancelSec");
                }
            }
        }
        int _ReplaceMaxCount;
        /// <summary>
        /// 最大撤单次数
        /// </summary>
        [CsvEntry("Res_MaximumWithdrawalTimes", "Res_MaximumWithdrawalTimes", 2004)]
        public int ReplaceMaxCount
        {
            get { return _ReplaceMaxCount; }
            set
            {
                if (this._ReplaceMaxCount != value)
                {
                    this._ReplaceMaxCount = value;
                    OnPropertyChanged("ReplaceMaxCount");
                }
            }
        }
        /// <summary>
        /// The stored value is overwritten on every read, because the getter derives the type from
        /// MonitorDiffPriceTypeText; the text is the real source.
        /// </summary>
        TradePriceDiffTypeEnum monitorDiffPriceType;
        /// <summary>
        /// 被监控单价涨跌类型
        /// </summary>
        public TradePriceDiffTypeEnum MonitorDiffPriceType
        {
            get
            {
                // Only the exact text "Res_AbsoluteValue" gives PRICE_DIFF_TYPE_ABS; null or any
                // other text gives PRICE_DIFF_TYPE_RATIO, so a new instance reports the ratio
                // type.
                monitorDiffPriceType = "Res_AbsoluteValue".Equals(MonitorDiffPriceTypeText) ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                return monitorDiffPriceType;
            }

            set
            {
                if (this.monitorDiffPriceType != value)
                {
                    this.monitorDiffPriceType = value;
                    OnPropertyChanged("MonitorDiffPriceType");
                }
            }
        }

        /// <summary>
        /// String form of the diff type. The getter fills it once from the enum's integer value
        /// when it is blank and then returns the cached string; the setter drives
        /// MonitorDiffPriceTypeText, which in turn sets the enum.
        /// </summary>
        string monitorPrice2DiffType;
        [CsvEntry("Res_FallingVolumeType", "Res_AbsoluteValue1OffsetScale2", 3)]
        public string MonitorPrice2DiffType
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.monitorPrice2DiffType))
                {
                    // The cached string is the enum's numeric value as text, taken from whatever
                    // MonitorDiffPriceType derives at this moment.
                    this.monitorPrice2DiffType = ((int)MonitorDiffPriceType).ToString();
                }
                return monitorPrice2DiffType;
            }
            set
            {
                if (this.monitorPrice2DiffType != value)
                {
                    this.monitorPrice2DiffType = value;
                    // Only "1" selects the absolute text; any other string, for example "2",
                    // selects "Res_OffsetScale" and so the ratio type. Example: set "1", the text
                    // becomes "Res_AbsoluteValue" and MonitorDiffPriceType becomes
                    // PRICE_DIFF_TYPE_ABS.
                    this.MonitorDiffPriceTypeText = this.monitorPrice2DiffType.Equals("1") ? "Res_AbsoluteValue" : "Res_OffsetScale";
                    OnPropertyChanged("MonitorPrice2DiffType");
                }
            }
        }

        string monitorDiffPriceTypeText;
        public string MonitorDiffPriceTypeText
        {
            get
            {
                return this.monitorDiffPriceTypeText;
            }
            set
            {
                if (this.monitorDiffPriceTypeText != value)
                {
                    this.monitorDiffPriceTypeText = value;
                    OnPropertyChanged("MonitorDiffPriceTypeText");
                    // The text notification goes out before the enum is updated; the enum setter
                    // raises its own notification only if the stored enum changes.
                    this.MonitorDiffPriceType = this.monitorDiffPriceTypeText.Equals("Res_AbsoluteValue") ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                }
            }
        }

        double monitorPrice;
        /// <summary>
        /// Shared with MDViewModel_Updated so that its check for a zero price and the following
        /// assignment are not interleaved with another assignment. Monitor locks are reentrant, so
        /// that handler can call this setter while already holding the lock.
        /// </summary>
        protected readonly object LockMonitorPrice = new object();
        /// <summary>
        /// 监控价
        /// </summary>
        public double MonitorPrice
        {
            get
            {
                // The getter reads without taking the lock.
                return this.monitorPrice;
            }

            set
            {
                lock (LockMonitorPrice)
                {
                    if (this.monitorPrice != value)
                    {
                        this.monitorPrice = value;
                        OnPropertyChanged("MonitorPrice");
                    }
                }
            }
        }
        string monitorPriceType;
        /// <summary>
        /// 监控价类型
        /// </summary>
        public string MonitorPriceType
        {
            get
            {
                // The flags are checked in a fixed order and the last true flag wins; both
                // cost-price flags map to GIVEN. Example: IsSpecifiedPrice and IsOpenPrice both
                // true gives the OPEN value. With all flags false, the previously stored string is
                // returned, initially null.
                if (IsSpecifiedPrice)
                {
                    monitorPriceType = ((int)TradeMonitorPriceTypeEnum.GIVEN).ToString();
                }
                if (IsOpenPrice)
                {
                    monitorPriceType = ((int)TradeMonitorPriceTypeEnum.OPEN).ToString();
                }
                if (IsLastClosePrice)
                {
                    monitorPriceType = ((int)TradeMonitorPriceTypeEnum.LAST_CLOSE).ToString();
                }
                if (IsUpChargeAbsolute)
                {
                    monitorPriceType = ((int)TradeMonitorPriceTypeEnum.GIVEN).ToString();
                }
                if (IsUpChargePercent)
                {
                    monitorPriceType = ((int)TradeMonitorPriceTypeEnum.GIVEN).ToString();
                }
                return monitorPriceType;
            }
            set
            {
                if (this.monitorPriceType != value)
                {
                    this.monitorPriceType = value;
                    OnPropertyChanged("MonitorPriceType");
                }
            }
        }

        string costPriceFlag = string.Empty;
        /// <summary>
        /// 成本价
        /// </summary>
        public string CostPriceFlag
        {
            get
            {
                // Encodes the cost-price mode as "true_1" for absolute and "true_2" for percent;
                // if neither flag is set, an empty string is returned.
                costPriceFlag = string.Empty;
                if (IsUpChargeAbsolute)
                {
                    costPriceFlag = "true_1";
                }
                // Percent is checked after absolute, so if both flags are true the result is
                // "true_2".
                if (IsUpChargePercent)
                {
                    costPriceFlag = "true_2";
                }
                return costPriceFlag;
            }

            set
            {
                // The notification depends on the change check, but the flag handling below runs
                // on every assignment, even when the value is unchanged.
                if (this.costPriceFlag != value)
                {
                    this.costPriceFlag = value;
                    OnPropertyChanged("CostPriceFlag");
                }
                // An empty flag clears both cost-price modes and restores one of the other three
                // modes from the stored monitorPriceType field, not from the recomputed getter.
                // That field must hold a value here, so MonitorPriceType should be assigned before
                // CostPriceFlag.
                if (string.IsNullOrWhiteSpace(costPriceFlag))
                {
                    IsUpChargeAbsolute = false;
                    IsUpChargePercent = false;
                    if (monitorPriceType.Equals(((int)TradeMonitorPriceTypeEnum.OPEN).ToString()))
                    {
                        IsOpenPrice = true;
                    }
                    if (monitorPriceType.Equals(((int)TradeMonitorPriceTypeEnum.GIVEN).ToString()))
                    {
                        IsSpecifiedPrice = true;
                    }
                    if (monitorPriceType.Equals(((int)TradeMonitorPriceTypeEnum.LAST_CLOSE).ToString()))
                    {
                        IsLastClosePrice = true;
                    }
                }
                else
                {
                    // Example: "true_2" splits into "true" and "2"; since "2" is not "1",
                    // IsUpChargePercent is set. "true_1" sets IsUpChargeAbsolute, any other suffix
                    // such as "true_3" also sets the percent mode, and text without exactly one
                    // underscore changes nothing. Other mode flags are not cleared here.
                    var costPriceArr = costPriceFlag.Split('_');
                    if (costPriceArr.Length == 2 && !string.IsNullOrWhiteSpace(costPriceArr[1]))
                    {
                        if (costPriceArr[1].Equals("1"))
                        {
                            IsUpChargeAbsolute = true;
                        }
                        else
                        {
                            IsUpChargePercent = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filled by the symbol handler from a stock position's cost price, or 0 for other
        /// positions.
        /// </summary>
        double costPrice;
        /// <summary>
        /// 成本价
        /// </summary>
        public double CostPrice
        {
            get { return costPrice; }
            set
            {
                if (costPrice != value)
                {
                    this.costPrice = value;
                    OnPropertyChanged("CostPrice");
                }
            }
        }
        /// <summary>
        /// Starts with the generic cost-price label; the symbol handler replaces it with the actual
        /// cost when one above zero is known.
        /// </summary>
        string costPriceText = ResourcesHelper.GetResource("Res_AboveCostPrice");
        /// <summary>
        /// 成本价文字显示
        /// </summary>
        public string CostPriceText
        {
            get { return costPriceText; }
            set
            {
                if (this.costPriceText != value)
                {
                    this.costPriceText = value;
                    OnPropertyChanged("CostPriceText");
                }
            }
        }
        bool isHasPosition;
        /// <summary>
        /// 是否有持仓
        /// </summary>
        public bool IsHasPosition
        {
            get { return isHasPosition; }
            set
            {
                if (this.isHasPosition != value)
                {
                    this.isHasPosition = value;
                    OnPropertyChanged("IsHasPosition");
                }
            }
        }
        string upAndDown;
        /// <summary>
        /// 涨跌停板
        /// </summary>
        public string UpAndDown
        {
            get { return upAndDown; }
            set
            {
                if (this.upAndDown != value)
                {
                    this.upAndDown = value;
                    OnPropertyChanged("UpAndDown");
                }
            }
        }
        /// <summary>
        /// Assigned only by the MoniterSymbolFull setter in this class; it is the subscribed
        /// market-data object that is released on close.
        /// </summary>
        private CommonMDViewModel mdViewModel;
        /// <summary>
        /// 当前行情数据
        /// </summary>
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return mdViewModel;
            }
            set
            {
                if (mdViewModel != value)
                {
                    mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }
        /// <summary>
        /// When the symbol has no position, the symbol handler overwrites this with the last traded
        /// price, or 0 without market data.
        /// </summary>
        double monitorPriceDiffValue;
        /// <summary>
        /// 监控价格差值
        /// </summary>
        [CsvEntry("Res_MonitoringPriceValue", "Res_MonitoringPrice0AmountMonitoringPrice12IgnoreMonitoringPrice3", 2)]
        public double MonitorPriceDiffValue
        {
            get
            {
                return monitorPriceDiffValue;
            }
            set
            {
                if (monitorPriceDiffValue != value)
                {
                    monitorPriceDiffValue = value;
                    OnPropertyChanged("MonitorPriceDiffValue");
                }
            }
        }
        /// <summary>
        /// 上次停止监控类型
        /// </summary>
        public int MonitorType { get; set; }

        /// <summary>
        /// Kept in a field so the same delegate instance is passed to both RegisterWeakRefreshEvent
        /// and UnRegisterWeakRefreshEvent.
        /// </summary>
        EventHandler _MDViewModelUpdatedHandler;
        /// <summary>
        /// Raised by the symbol handler with the new symbol, but only when AccountComprehensiveInfo
        /// is set.
        /// </summary>
        public delegate void OnSymbolChanged(string symbolFull);
        public event OnSymbolChanged OnSymbolChangedEvent;
        /// <summary>
        /// 构造函数
        /// </summary>
        public ToTargetProfitHighStopParamViewModel()
        {
            // The view model listens to its own notifications, so the symbol logic runs after the
            // MoniterSymbolFull setter raises its change.
            this.PropertyChanged += RasingTrendParamViewModel_PropertyChanged;
            this.RequestClosing += RasingTrendParamViewModel_RequestClosing;
            _MDViewModelUpdatedHandler = new EventHandler(MDViewModel_Updated);
        }

        /// <summary>
        /// One-shot fill of MonitorPrice: on the first refresh after subscribing, a price still at
        /// 0 is taken from the current MDViewModel's Zjcj, then the handler unregisters itself.
        /// Example: the setter seeded 0 because Zjcj was null; the first refresh with Zjcj set
        /// fills the price, and a price typed in meanwhile is kept.
        /// </summary>
        void MDViewModel_Updated(object sender, EventArgs e)
        {
            var mdModel = sender as CommonMDViewModel;
            if (mdModel != null)
            {
                lock (LockMonitorPrice)
                {
                    if (this.MonitorPrice == 0)
                    {
                        this.MonitorPrice = this.MDViewModel == null || this.MDViewModel.Zjcj == null ? 0 : this.MDViewModel.Zjcj.Value;
                    }
                }
                // Unregistration happens even when Zjcj is still null, so later refreshes no
                // longer fill a zero price.
                mdModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
            }
        }
        /// <summary>
        /// Releases the market-data subscription when the view model is asked to close; it is
        /// skipped if no symbol was ever subscribed.
        /// </summary>
        void RasingTrendParamViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (this.MDViewModel != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(this.MDViewModel);
            }
        }
        void RasingTrendParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes of the monitored symbol are handled; all other notifications are
            // ignored.
            if (e.PropertyName == "MoniterSymbolFull")
            {
                CATSBizMarketData marketData = null;
                // An empty symbol clears the limit text, resets the monitor price and re-enables
                // both cost-price options.
                if (string.IsNullOrWhiteSpace(this.MoniterSymbolFull))
                {
                    this.UpAndDown = string.Empty;
                    this.MonitorPrice = 0;
                    IsUpChargeAbsoluteEnable = true;
                    IsUpChargePercentEnable = true;
                }
                else
                {
                    marketData = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(this.MoniterSymbolFull);
                    var symbol = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.MoniterSymbolFull);
                    // A zero previous close would divide by zero, so the limit text is left empty
                    // in that case. Example: up limit 11, down limit 9, previous close 10 gives
                    // rates 0.1 and -0.1, shown as percentages with two decimals, about 10.00% and
                    // -10.00%.
                    if (symbol != null && symbol.m_dblPrevClose != 0)
                    {
                        var upRate = symbol.m_dblUpPrice / symbol.m_dblPrevClose - 1;
                        var downRate = symbol.m_dblDownPrice / symbol.m_dblPrevClose - 1;
                        this.UpAndDown = string.Format("{0} {1}({2:P2})，{3} {4}({5:P2})", ResourcesHelper.GetResource("Res_LimitUp"), symbol.m_dblUpPrice.GetPriceString(symbol), (upRate), ResourcesHelper.GetResource("Res_LimitDown"), symbol.m_dblDownPrice.GetPriceString(symbol), (downRate));
                    }
                    else
                    {
                        this.UpAndDown = string.Empty;
                    }
                }
                // CurrentSymbol is assigned before CurrentSymbolPosition is read, so the position
                // is looked up right after the account info is pointed at the new symbol.
                if (AccountComprehensiveInfo != null)
                {
                    AccountComprehensiveInfo.CurrentSymbol = this.MoniterSymbolFull;
                    // Without a position both cost-price options are disabled, and a selected one
                    // is switched back to the specified-price mode.
                    if (AccountComprehensiveInfo.CurrentSymbolPosition == null)
                    {
                        this.IsUpChargeAbsoluteEnable = false;
                        this.IsUpChargePercentEnable = false;
                        this.IsHasPosition = false;
                        if (this.IsUpChargeAbsolute)
                        {
                            this.IsUpChargeAbsolute = false;
                            this.IsSpecifiedPrice = true;
                        }
                        if (this.IsUpChargePercent)
                        {
                            this.IsUpChargePercent = false;
                            this.IsSpecifiedPrice = true;
                        }
                        // marketData stays null when the symbol is empty, so the value becomes 0
                        // in that case.
                        MonitorPriceDiffValue = marketData == null ? 0 : marketData.m_dblLastPrice;
                        this.CostPriceText = ResourcesHelper.GetResource("Res_AboveCostPrice");
                    }
                    else
                    {
                        var stockPosition = AccountComprehensiveInfo.CurrentSymbolPosition as AccountStockPositionViewModel;
                        // Only stock positions carry a cost price here; other position types give
                        // 0, which turns off the absolute cost option but still allows the
                        // percent option.
                        this.CostPrice = stockPosition == null ? 0 : stockPosition.CostPrice.Value;
                        this.IsUpChargeAbsoluteEnable = this.CostPrice != 0;
                        if (this.CostPrice == 0 && this.IsUpChargeAbsolute)
                        {
                            this.IsUpChargeAbsolute = false;
                            this.IsSpecifiedPrice = true;
                        }
                        this.IsUpChargePercentEnable = true;
                        this.IsHasPosition = true;
                        // A positive cost is shown with two decimals, for example 12.5 as "12.50";
                        // zero or a negative cost falls back to the generic label.
                        if (this.CostPrice > 0)
                        {
                            this.CostPriceText = string.Format($"{ResourcesHelper.GetResource("Res_CostPrice")}" + "({0})" + ResourcesHelper.GetResource("Res_Above"), CostPrice.ToString("F2"));
                        }
                        else
                        {
                            this.CostPriceText = ResourcesHelper.GetResource("Res_AboveCostPrice");
                        }
                    }
                    // Listeners are notified with the new symbol, including an empty one, after
                    // the position-based options are updated.
                    OnSymbolChangedEvent?.Invoke(this.MoniterSymbolFull);
                }
            }
        }
    }
}
