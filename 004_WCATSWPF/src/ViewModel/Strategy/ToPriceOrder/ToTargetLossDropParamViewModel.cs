/*
 * Parameter view model for an order that watches one symbol's price. Assigning MoniterSymbolFull
 * swaps the market-data subscription, fills tick and lot size, and seeds MonitorPrice from the
 * latest price. The resulting property-changed notification then runs a handler that builds the
 * limit-up/limit-down text and reads the account position to enable or disable the two cost-based
 * options. A group of bool flags chooses the reference price, and MonitorPriceType,
 * MonitorDiffPriceType and CostPriceFlag turn those flags into string codes.
 * AccountComprehensiveInfo should be assigned before the symbol, because the lot size and all of
 * the position logic read it then. Closing the view model drops the market-data subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder;

[CsvEntry("Res_DropToStopLossPrice", null, 0)]
public class ToTargetLossDropParamViewModel : CloseableViewModel
{
    /// <summary>
    /// Signature of OnSymbolChangedEvent; receives the full symbol string after the position data
    /// has been applied.
    /// </summary>
    public delegate void OnSymbolChanged(string symbolFull);

    private double currentSymbolTickSize;

    private double currentSymbolLotSize;

    private string moniterSymbolFull;

    /// <summary>
    /// Created once in the constructor and kept, so the same delegate instance is passed to both
    /// RegisterWeakRefreshEvent and UnRegisterWeakRefreshEvent.
    /// </summary>
    private EventHandler _MDViewModelUpdatedHandler;

    private OprationTypeEnum oprationType;

    private bool isSpecifiedPrice = true;

    private bool isOpenPrice;

    private bool isLastClosePrice;

    private bool isUpChargeAbsolute;

    private bool isUpChargeAbsoluteEnable = true;

    private bool isUpChargePercent;

    private bool isUpChargePercentEnbale = true;

    private double upOverPercent;

    private string replacePriceType;

    private string replacePrice = "0";

    private int _AutoCancelSel;

    private int _ReplaceMaxCount;

    private string monitorDiffPriceType;

    private double monitorPrice;

    private string monitorPriceType;

    private double costPrice;

    private bool isHasPosition;

    private string upAndDown;

    private CommonMDViewModel mdViewModel;

    private string costPriceFlag = string.Empty;

    private string costPriceText = "Res_UnderCostPrice".GetResource();

    /// <summary>
    /// Shared by the MonitorPrice setter and MDViewModel_Updated. C# locks are re-entrant, so the
    /// nested acquisition in MDViewModel_Updated does not block.
    /// </summary>
    protected readonly object LockMonitorPrice = new object();

    public FocusManagerLogicBox FocusLogicBox { get; set; }

    /// <summary>
    /// Supplies the account type for the lot size and the position for the current symbol. While it
    /// is null, lot size is computed with a null account type and the handler skips all position
    /// logic and the symbol event.
    /// </summary>
    public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; set; }

    public double CurrentSymbolTickSize
    {
        get
        {
            return currentSymbolTickSize;
        }
        set
        {
            if (currentSymbolTickSize != value)
            {
                currentSymbolTickSize = value;
                OnPropertyChanged("CurrentSymbolTickSize");
            }
        }
    }

    public double CurrentSymbolLotSize
    {
        get
        {
            return currentSymbolLotSize;
        }
        set
        {
            if (currentSymbolLotSize != value)
            {
                currentSymbolLotSize = value;
                OnPropertyChanged("CurrentSymbolLotSize");
            }
        }
    }

    [CsvEntry("Res_MonitoringCode", null, 0)]
    public string MoniterSymbolFull
    {
        get
        {
            return moniterSymbolFull;
        }
        set
        {
            if (moniterSymbolFull != value)
            {
                moniterSymbolFull = value;
                // The old subscription is released first, so updates for the previous symbol stop
                // reaching MDViewModel_Updated.
                if (MDViewModel != null)
                {
                    MDViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                    CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                }

                // A blank symbol subscribes nothing; the handler then clears the text and price.
                if (!moniterSymbolFull.IsNullOrEmptyOrWhiteSpace())
                {
                    MDViewModel = CATSCommonMDAdapter.SubCommonMD(moniterSymbolFull);
                    MDViewModel.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                    Commodity commodity = (string.IsNullOrEmpty(moniterSymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(moniterSymbolFull));
                    if (commodity != null)
                    {
                        CurrentSymbolTickSize = commodity.m_dblTickSize;
                        CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                    }
                    else
                    {
                        // When the commodity is unknown, the fallback is a 0.01 tick and a lot of
                        // 100.
                        CurrentSymbolTickSize = 0.01;
                        CurrentSymbolLotSize = 100.0;
                    }

                    // Seeds the price from the latest trade value (Zjcj), or 0 when none has
                    // arrived yet. In that case the first market-data refresh fills it in through
                    // MDViewModel_Updated.
                    MonitorPrice = ((MDViewModel == null || MDViewModel.Zjcj == null) ? 0.0 : MDViewModel.Zjcj.Value);
                }

                // This notification triggers RasingTrendParamViewModel_PropertyChanged, which
                // performs the limit and position work.
                OnPropertyChanged("MoniterSymbolFull");
            }
        }
    }

    public OprationTypeEnum OprationType
    {
        get
        {
            return oprationType;
        }
        set
        {
            if (oprationType != value)
            {
                oprationType = value;
                OnPropertyChanged("OprationType");
            }
        }
    }

    /// <summary>
    /// Builds a new two-entry list on every read, taken from ToPriceOrerType.
    /// </summary>
    public List<string> PriceDiffTypeList => ToPriceOrerType.OptionPriceDiffTypeList;

    /// <summary>
    /// This flag and the four below it act as one choice of reference price, but the setters do not
    /// clear one another. Exclusivity only comes from the code that sets them, such as the handler
    /// falling back to IsSpecifiedPrice.
    /// </summary>
    [CsvEntry("Res_MonitoringPriceType", "Res_SpecifiedPrice0CurrentOffer1YesterdayPrice2AboveCostPriceYuan3", 1)]
    public bool IsSpecifiedPrice
    {
        get
        {
            return isSpecifiedPrice;
        }
        set
        {
            if (isSpecifiedPrice != value)
            {
                isSpecifiedPrice = value;
                OnPropertyChanged("IsSpecifiedPrice");
            }
        }
    }

    public bool IsOpenPrice
    {
        get
        {
            return isOpenPrice;
        }
        set
        {
            if (isOpenPrice != value)
            {
                isOpenPrice = value;
                OnPropertyChanged("IsOpenPrice");
            }
        }
    }

    public bool IsLastClosePrice
    {
        get
        {
            return isLastClosePrice;
        }
        set
        {
            if (isLastClosePrice != value)
            {
                isLastClosePrice = value;
                OnPropertyChanged("IsLastClosePrice");
            }
        }
    }

    public bool IsUpChargeAbsolute
    {
        get
        {
            return isUpChargeAbsolute;
        }
        set
        {
            if (isUpChargeAbsolute != value)
            {
                isUpChargeAbsolute = value;
                OnPropertyChanged("IsUpChargeAbsolute");
            }
        }
    }

    /// <summary>
    /// Both enable flags start true; the symbol handler turns them off when there is no position,
    /// or when the cost is zero for the absolute option.
    /// </summary>
    public bool IsUpChargeAbsoluteEnable
    {
        get
        {
            return isUpChargeAbsoluteEnable;
        }
        set
        {
            if (isUpChargeAbsoluteEnable != value)
            {
                isUpChargeAbsoluteEnable = value;
                OnPropertyChanged("IsUpChargeAbsoluteEnable");
            }
        }
    }

    public bool IsUpChargePercent
    {
        get
        {
            return isUpChargePercent;
        }
        set
        {
            if (isUpChargePercent != value)
            {
                isUpChargePercent = value;
                OnPropertyChanged("IsUpChargePercent");
            }
        }
    }

    public bool IsUpChargePercentEnable
    {
        get
        {
            return isUpChargePercentEnbale;
        }
        set
        {
            if (isUpChargePercentEnbale != value)
            {
                isUpChargePercentEnbale = value;
                OnPropertyChanged("IsUpChargePercentEnable");
            }
        }
    }

    [CsvEntry("Res_MonitoringPriceValue", "Res_MonitoringPrice0AmountMonitoringPrice12IgnoreMonitoringPrice3", 2)]
    public double UpOverPrecent
    {
        get
        {
            return upOverPercent;
        }
        set
        {
            if (upOverPercent != value)
            {
                upOverPercent = value;
                OnPropertyChanged("UpOverPrecent");
            }
        }
    }

    [CsvEntry("Res_ReplacePriceType", "Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp", 2001)]
    public string ReplacePriceType
    {
        get
        {
            return replacePriceType;
        }
        set
        {
            if (replacePriceType != value)
            {
                replacePriceType = value;
                OnPropertyChanged("ReplacePriceType");
            }
        }
    }

    [CsvEntry("Res_ReplacePriceOrOffset", "Res_PriceCustomAmountPriceOtherOffset_Percentage", 2002)]
    public string ReplacePrice
    {
        get
        {
            return replacePrice;
        }
        set
        {
            if (replacePrice != value)
            {
                replacePrice = value;
                OnPropertyChanged("ReplacePrice");
            }
        }
    }

    [CsvEntry("Res_TimeOfAutomaticCancellation", "Res_TimeOfAutomaticCancellation", 2003)]
    public int AutoCancelSec
    {
        get
        {
            return _AutoCancelSel;
        }
        set
        {
            if (_AutoCancelSel != value)
            {
                _AutoCancelSel = value;
                OnPropertyChanged("AutoCancelSec");
            }
        }
    }

    [CsvEntry("Res_MaximumWithdrawalTimes", "Res_MaximumWithdrawalTimes", 2004)]
    public int ReplaceMaxCount
    {
        get
        {
            return _ReplaceMaxCount;
        }
        set
        {
            if (_ReplaceMaxCount != value)
            {
                _ReplaceMaxCount = value;
                OnPropertyChanged("ReplaceMaxCount");
            }
        }
    }

    /// <summary>
    /// Two fixed decimals, for example 1.5 gives "1.50", with the culture's decimal separator.
    /// </summary>
    public string MonitorDiffPriceValue => UpOverPrecent.ToString("f2");

    public string MonitorDiffPriceType
    {
        // Gives "1" for specified, open, last-close or absolute-above-cost, and "2" for
        // percent-above-cost. Percent is checked last, so it wins when both are set. With no flag
        // set, the last stored value is returned. The getter writes the field without raising a
        // notification.
        get
        {
            if (IsSpecifiedPrice || IsOpenPrice || IsLastClosePrice || IsUpChargeAbsolute)
            {
                monitorDiffPriceType = 1.ToString();
            }

            if (IsUpChargePercent)
            {
                monitorDiffPriceType = 2.ToString();
            }

            return monitorDiffPriceType;
        }
        set
        {
            if (monitorDiffPriceType != value)
            {
                monitorDiffPriceType = value;
                OnPropertyChanged("MonitorDiffPriceType");
            }
        }
    }

    public double MonitorPrice
    {
        get
        {
            return monitorPrice;
        }
        set
        {
            lock (LockMonitorPrice)
            {
                if (monitorPrice != value)
                {
                    monitorPrice = value;
                    OnPropertyChanged("MonitorPrice");
                }
            }
        }
    }

    public string MonitorPriceType
    {
        get
        {
            // Later checks override earlier ones, so IsOpenPrice together with IsUpChargeAbsolute
            // yields "1", not "2". Both cost options map to "1". With no flag set, the last stored
            // value is returned.
            if (IsSpecifiedPrice)
            {
                monitorPriceType = 1.ToString();
            }

            if (IsOpenPrice)
            {
                monitorPriceType = 2.ToString();
            }

            if (IsLastClosePrice)
            {
                monitorPriceType = 3.ToString();
            }

            if (IsUpChargeAbsolute)
            {
                monitorPriceType = 1.ToString();
            }

            if (IsUpChargePercent)
            {
                monitorPriceType = 1.ToString();
            }

            return monitorPriceType;
        }
        set
        {
            if (monitorPriceType != value)
            {
                monitorPriceType = value;
                OnPropertyChanged("MonitorPriceType");
            }
        }
    }

    public string CostPriceFlag
    {
        get
        {
            // Returns "true_1" for absolute or "true_2" for percent above cost; otherwise empty.
            costPriceFlag = string.Empty;
            if (IsUpChargeAbsolute)
            {
                costPriceFlag = "true_1";
            }

            if (IsUpChargePercent)
            {
                costPriceFlag = "true_2";
            }

            return costPriceFlag;
        }
        // The flag is parsed after assignment even when it did not change, so setting the same
        // value again still re-applies the flags.
        set
        {
            if (costPriceFlag != value)
            {
                costPriceFlag = value;
                OnPropertyChanged("CostPriceFlag");
            }

            // An empty flag clears both cost options and restores the base flag from the stored
            // monitorPriceType field. That field holds whatever MonitorPriceType last computed or
            // was given.
            if (string.IsNullOrWhiteSpace(costPriceFlag))
            {
                IsUpChargeAbsolute = false;
                IsUpChargePercent = false;
                if (monitorPriceType.Equals(2.ToString()))
                {
                    IsOpenPrice = true;
                }

                if (monitorPriceType.Equals(1.ToString()))
                {
                    IsSpecifiedPrice = true;
                }

                if (monitorPriceType.Equals(3.ToString()))
                {
                    IsLastClosePrice = true;
                }
            }
            else
            {
                // "true_1" splits into ["true","1"] and sets IsUpChargeAbsolute. "true_2", or any
                // other non-blank second part, sets IsUpChargePercent. Other flags are not cleared
                // here.
                string[] array = costPriceFlag.Split('_');
                if (array.Length == 2 && !string.IsNullOrWhiteSpace(array[1]))
                {
                    if (array[1].Equals("1"))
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

    public double CostPrice
    {
        get
        {
            return costPrice;
        }
        set
        {
            if (costPrice != value)
            {
                costPrice = value;
                OnPropertyChanged("CostPrice");
            }
        }
    }

    public string CostPriceText
    {
        get
        {
            return costPriceText;
        }
        set
        {
            if (costPriceText != value)
            {
                costPriceText = value;
                OnPropertyChanged("CostPriceText");
            }
        }
    }

    public bool IsHasPosition
    {
        get
        {
            return isHasPosition;
        }
        set
        {
            if (isHasPosition != value)
            {
                isHasPosition = value;
                OnPropertyChanged("IsHasPosition");
            }
        }
    }

    public string UpAndDown
    {
        get
        {
            return upAndDown;
        }
        set
        {
            if (upAndDown != value)
            {
                upAndDown = value;
                OnPropertyChanged("UpAndDown");
            }
        }
    }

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
    /// Plain auto-property; changes raise no notification.
    /// </summary>
    public int MonitorType { get; set; }

    public event OnSymbolChanged OnSymbolChangedEvent;

    /// <summary>
    /// The handler field is assigned here, before any property can be set, so the MoniterSymbolFull
    /// setter always has a delegate to register.
    /// </summary>
    public ToTargetLossDropParamViewModel()
    {
        PropertyChanged += RasingTrendParamViewModel_PropertyChanged;
        RequestClosing += RasingTrendParamViewModel_RequestClosing;
        _MDViewModelUpdatedHandler = MDViewModel_Updated;
    }

    /// <summary>
    /// Runs on a market-data refresh. It fills MonitorPrice only while it is still 0, then
    /// unregisters itself, so later ticks never overwrite a price the user has entered. The price
    /// is read from MDViewModel rather than from the sender.
    /// </summary>
    private void MDViewModel_Updated(object sender, EventArgs e)
    {
        CommonMDViewModel obj = sender as CommonMDViewModel;
        if (obj != null)
        {
            lock (LockMonitorPrice)
            {
                if (MonitorPrice == 0.0)
                {
                    MonitorPrice = ((MDViewModel == null || MDViewModel.Zjcj == null) ? 0.0 : MDViewModel.Zjcj.Value);
                }
            }

            obj.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
        }
    }

    /// <summary>
    /// Drops the market-data subscription when the view model closes; the refresh handler is not
    /// unregistered here.
    /// </summary>
    private void RasingTrendParamViewModel_RequestClosing(object sender, EventArgs e)
    {
        if (MDViewModel != null)
        {
            CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
        }
    }

    /// <summary>
    /// Reacts only to MoniterSymbolFull changes and runs its work through
    /// Application.Current.TryInvoke.
    /// </summary>
    private void RasingTrendParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "MoniterSymbolFull")
        {
            Application.Current.TryInvoke(delegate
            {
                // A blank symbol resets the text and price and re-enables both cost options.
                if (string.IsNullOrWhiteSpace(MoniterSymbolFull))
                {
                    UpAndDown = string.Empty;
                    MonitorPrice = 0.0;
                    IsUpChargeAbsoluteEnable = true;
                    IsUpChargePercentEnable = true;
                }
                else
                {
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull);
                    // The previous-close check avoids dividing by zero. Without a commodity or a
                    // previous close, the limit text is empty.
                    if (commodity != null && commodity.m_dblPrevClose != 0.0)
                    {
                        // With up 11, down 9 and previous close 10, num is 0.1 and num2 is -0.1.
                        // These show as 10.00% and -10.00% with the P2 format.
                        double num = commodity.m_dblUpPrice / commodity.m_dblPrevClose - 1.0;
                        double num2 = commodity.m_dblDownPrice / commodity.m_dblPrevClose - 1.0;
                        UpAndDown = $"{"Res_LimitUp".GetResource()} {commodity.m_dblUpPrice.GetPriceString(commodity)}({num:P2})，{"Res_LimitDown".GetResource()} {commodity.m_dblDownPrice.GetPriceString(commodity)}({num2:P2})";
                    }
                    else
                    {
                        UpAndDown = string.Empty;
                    }
                }

                // The position logic and OnSymbolChangedEvent run only when account info is
                // present.
                if (AccountComprehensiveInfo != null)
                {
                    AccountComprehensiveInfo.CurrentSymbol = MoniterSymbolFull;
                    // With no position, neither cost option can apply. Both are disabled, and a
                    // selected one falls back to IsSpecifiedPrice.
                    if (AccountComprehensiveInfo.CurrentSymbolPosition == null)
                    {
                        IsUpChargeAbsoluteEnable = false;
                        IsUpChargePercentEnable = false;
                        IsHasPosition = false;
                        if (IsUpChargeAbsolute)
                        {
                            IsUpChargeAbsolute = false;
                            IsSpecifiedPrice = true;
                        }

                        if (IsUpChargePercent)
                        {
                            IsUpChargePercent = false;
                            IsSpecifiedPrice = true;
                        }

                        CostPriceText = "Res_UnderCostPrice".GetResource();
                    }
                    else
                    {
                        AccountStockPositionViewModel accountStockPositionViewModel = AccountComprehensiveInfo.CurrentSymbolPosition as AccountStockPositionViewModel;
                        // A position of another type gives a cost of 0, which turns off the
                        // absolute cost option.
                        CostPrice = ((accountStockPositionViewModel == null) ? 0.0 : accountStockPositionViewModel.CostPrice.Value);
                        // The absolute option needs a non-zero cost, while the percent option
                        // stays available whenever a position exists.
                        IsUpChargeAbsoluteEnable = CostPrice != 0.0;
                        if (CostPrice == 0.0 && IsUpChargeAbsolute)
                        {
                            IsUpChargeAbsolute = false;
                            IsSpecifiedPrice = true;
                        }
                        IsUpChargePercentEnable = true;
                        IsHasPosition = true;
                        // For example, a cost of 12.3 is shown as "12.30" between the two resource
                        // texts. A zero or negative cost gets the generic text.
                        if (CostPrice > 0.0)
                        {
                            CostPriceText = string.Format("Res_CostPrice".GetResource() + "({0})" + "Res_Under".GetResource(), CostPrice.ToString("F2"));
                        }
                        else
                        {
                            CostPriceText = "Res_UnderCostPrice".GetResource();
                        }
                    }

                    // Raised after cost and enable state are updated, so subscribers see the new
                    // position data.
                    if (this.OnSymbolChangedEvent != null)
                    {
                        this.OnSymbolChangedEvent(MoniterSymbolFull);
                    }
                }
            });
        }
    }
}
