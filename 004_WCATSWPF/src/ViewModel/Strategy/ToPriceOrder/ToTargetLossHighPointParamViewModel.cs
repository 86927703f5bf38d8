/*
 * Holds the editable parameters of a strategy that watches one symbol: trigger type and trigger
 * value, replacement price type and price, auto-cancel seconds and maximum replace count. CsvEntry
 * attributes mark which properties map to CSV entries. Setting MoniterSymbolFull loads the
 * commodity's tick size and lot size, and its change notification is caught by the class's own
 * PropertyChanged handler. Through Application.Current.TryInvoke, that handler rebuilds the
 * limit-up and limit-down text, passes the symbol to AccountComprehensiveInfo to update
 * IsHasPosition, and raises OnSymbolChangedEvent. MonitorDiffPriceValue and MonitorDiffPriceType
 * derive their values from the absolute and percent flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    [CsvEntry("Res_TrackingHighStopLoss")]
    public class ToTargetLossHighPointParamViewModel : CloseableViewModel
    {
        /// <summary>
        /// 焦点控制实例
        /// </summary>
        public FocusManagerLogicBox FocusLogicBox { get; set; }
        /// <summary>
        /// May be null. The symbol setter reads its current account type for the lot size, and the
        /// symbol handler writes the symbol into it.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; set; }
        public delegate void OnSymbolChanged(string symbolFull);

        /// <summary>
        /// Raised at the end of the symbol handler with the current symbol, which may be empty.
        /// </summary>
        public event OnSymbolChanged OnSymbolChangedEvent;

        #region 监控代码相关

        private double currentSymbolTickSize;
        /// <summary>
        /// 当前选中合约的最小变动单位
        /// </summary>
        public double CurrentSymbolTickSize
        {
            get { return currentSymbolTickSize; }
            set
            {
                if (currentSymbolTickSize == value)
                    return;
                currentSymbolTickSize = value;
                OnPropertyChanged(nameof(CurrentSymbolTickSize));
            }
        }

        private double currentSymbolLotSize;
        /// <summary>
        /// 当前选中合约的手数
        /// </summary>
        public double CurrentSymbolLotSize
        {
            get { return currentSymbolLotSize; }
            set
            {
                if (currentSymbolLotSize == value)
                    return;
                currentSymbolLotSize = value;
                OnPropertyChanged(nameof(CurrentSymbolLotSize));
            }
        }

        private string moniterSymbolFull;
        [CsvEntry("Res_MonitoringCode")]
        public string MoniterSymbolFull
        {
            get { return moniterSymbolFull; }
            set
            {
                if (moniterSymbolFull == value)
                    return;
                moniterSymbolFull = value;
                OnPropertyChanged(nameof(MoniterSymbolFull));
                // Only a non-blank symbol updates tick size and lot size; clearing the symbol
                // keeps the previous values.
                if (!moniterSymbolFull.IsNullOrEmptyOrWhiteSpace())
                {
                    // Looks up the commodity in the market-data manager; a null result leads to
                    // the fallback values below.
                    var symbol = !string.IsNullOrEmpty(MoniterSymbolFull) ? CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager()
                  .GetCommodity(MoniterSymbolFull) : null;
                    if (symbol != null)
                    {
                        CurrentSymbolTickSize = symbol.m_dblTickSize;
                        // Lot size depends on the account type. If there is no account info or no
                        // current account, null is passed.
                        CurrentSymbolLotSize = CATSBizManager_CSharp.CATSBizBase.GetCommodityLotSize(
                         symbol, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                    }
                    else
                    {
                        // Fallback values used when the symbol is not found in market data.
                        CurrentSymbolTickSize = 0.01d;
                        CurrentSymbolLotSize = 100d;
                    }

                }
            }
        }
        public List<string> PriceDiffTypeList { get { return ToPriceOrerType.OptionPriceDiffTypeList; } }

        /// <summary>
        /// 监控代码偏离类型百分比
        /// </summary>
        private bool isMonitorDiffTypePercent;
        /// <summary>
        /// IsMonitorDiffTypePercent and IsMonitorDiffTypeAbsolute are separate flags, and neither
        /// setter clears the other.
        /// </summary>
        public bool IsMonitorDiffTypePercent
        {
            get { return isMonitorDiffTypePercent; }
            set
            {
                if (isMonitorDiffTypePercent == value)
                    return;
                isMonitorDiffTypePercent = value;
                OnPropertyChanged(nameof(IsMonitorDiffTypePercent));
            }
        }

        /// <summary>
        /// 监控代码偏离类型绝对值
        /// </summary>
        private bool isMonitorDiffTypeAbsolute = true;
        [CsvEntry("Res_TriggerType", "Res_TheLatestPriceIsUnderTheHighPriceYuanPoint0AndTheLatestPriceIs", 1)]
        public bool IsMonitorDiffTypeAbsolute
        {
            get { return isMonitorDiffTypeAbsolute; }
            set
            {
                if (isMonitorDiffTypeAbsolute == value)
                    return;
                isMonitorDiffTypeAbsolute = value;
                OnPropertyChanged(nameof(IsMonitorDiffTypeAbsolute));
            }
        }

        private double upOverAbsolution;
        /// <summary>
        /// Read by MonitorDiffPriceValue when IsMonitorDiffTypeAbsolute is true.
        /// </summary>
        public double UpOverAbsolution
        {
            get { return upOverAbsolution; }
            set
            {
                if (upOverAbsolution == value)
                {
                    return;
                }
                upOverAbsolution = value;
                OnPropertyChanged(nameof(UpOverAbsolution));
            }
        }
        private double upOverPercent;
        /// <summary>
        /// 监控代码偏离值
        /// </summary>
        [CsvEntry("Res_TriggerValue", "Res_TriggerValue0YuanPointTriggerValue1YuanPoint", 2)]
        public double UpOverPrecent
        {
            get { return upOverPercent; }
            set
            {
                if (upOverPercent == value)
                {
                    return;
                }
                upOverPercent = value;
                OnPropertyChanged(nameof(UpOverPrecent));
            }
        }
        private string replacePriceType;
        /// <summary>
        /// 委托价格类型
        /// </summary>
        [CsvEntry("Res_ReplacePriceType", "Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp", 2001)]
        public string ReplacePriceType
        {
            get { return replacePriceType; }
            set
            {
                if (replacePriceType == value)
                    return;
                replacePriceType = value;
                OnPropertyChanged(nameof(ReplacePriceType));
            }
        }

        private string replacePrice = "0";
        /// <summary>
        /// 偏价差/偏移价格
        /// </summary>
        [CsvEntry("Res_ReplacePriceOrOffset", "Res_PriceCustomAmountPriceOtherOffset_Percentage", 2002)]
        public string ReplacePrice
        {
            get { return replacePrice; }
            set
            {
                if (replacePrice == value)
                    return;
                replacePrice = value;
                OnPropertyChanged(nameof(ReplacePrice));
            }
        }

        private int _AutoCancelSel;
        [CsvEntry("Res_TimeOfAutomaticCancellation", "Res_TimeOfAutomaticCancellation", 2003)]
        public int AutoCancelSec
        {
            get => _AutoCancelSel;
            set
            {
                if (_AutoCancelSel != value)
                {
                    _AutoCancelSel = value;
                    OnPropertyChanged(nameof(AutoCancelSec));
                }
            }
        }
        private int _ReplaceMaxCount;
        [CsvEntry("Res_MaximumWithdrawalTimes", "Res_MaximumWithdrawalTimes", 2004)]
        public int ReplaceMaxCount
        {
            get => _ReplaceMaxCount;
            set
            {
                if (_ReplaceMaxCount != value)
                {
                    _ReplaceMaxCount = value;
                    OnPropertyChanged(nameof(ReplaceMaxCount));
                }
            }
        }
        #endregion
        /// <summary>
        /// Formats the active trigger value to two decimals. For example, if absolute is set and
        /// UpOverAbsolution is 1.5, the result is "1.50"; otherwise UpOverPrecent 3 gives "3.00".
        /// "F2" and "f2" mean the same format.
        /// </summary>
        public string MonitorDiffPriceValue
        {
            get
            {
                if (IsMonitorDiffTypeAbsolute)
                    return upOverAbsolution.ToString("F2");
                else
                    return UpOverPrecent.ToString("f2");
            }
        }
        private bool isHasPosition;
        /// <summary>
        /// 是否有持仓
        /// </summary>
        public bool IsHasPosition
        {
            get { return isHasPosition; }
            set
            {
                if (isHasPosition == value)
                    return;
                isHasPosition = value;
                OnPropertyChanged(nameof(IsHasPosition));
            }
        }

        private string monitorDiffPriceType;
        /// <summary>
        /// 监控代码偏离类型TriggerType
        /// </summary>
        public string MonitorDiffPriceType
        {
            // The getter recomputes the value from the flags: absolute gives the ABS code and
            // percent gives the RATIO code. Percent is checked second, so it wins when both flags
            // are true. When neither is true, the last stored value is returned.
            get
            {
                if (IsMonitorDiffTypeAbsolute)
                {
                    monitorDiffPriceType = ((int)TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS).ToString();
                }
                if (IsMonitorDiffTypePercent)
                {
                    monitorDiffPriceType = ((int)TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO).ToString();
                }
                return monitorDiffPriceType;
            }
            set
            {
                if (monitorDiffPriceType == value)
                    return;
                monitorDiffPriceType = value;
                OnPropertyChanged(nameof(MonitorDiffPriceType));
            }
        }
        private double monitorPrice;
        public double MonitorPrice
        {
            get
            {
                return monitorPrice;
            }
            set
            {
                if (monitorPrice == value)
                    return;
                monitorPrice = value;
                OnPropertyChanged(nameof(MonitorPrice));
            }
        }

        /// <summary>
        /// Defaults to the integer value of WatchPriceTypeValue.ZDJ, stored as a string.
        /// </summary>
        private string monitorPriceType = ((int)WatchPriceTypeValue.ZDJ).ToString();
        /// <summary>
        /// MonitorType
        /// </summary>
        public string MonitorPriceType
        {
            get
            {
                return monitorPriceType;
            }
            set
            {
                if (monitorPriceType == value)
                    return;
                monitorPriceType = value;
                OnPropertyChanged(nameof(MonitorPriceType));
            }
        }

        private string upAndDown;
        /// <summary>
        /// 行情-涨跌幅显示
        /// </summary>
        public string UpAndDown
        {
            get
            {
                return upAndDown;
            }
            set
            {
                if (upAndDown == value)
                    return;
                upAndDown = value;
                OnPropertyChanged(nameof(UpAndDown));
            }
        }

        public int MonitorType { get; set; }

        /// <summary>
        /// Subscribes to its own PropertyChanged so that changing MoniterSymbolFull updates the
        /// quote text, the position flag and listeners.
        /// </summary>
        public ToTargetLossHighPointParamViewModel()
        {
            PropertyChanged += RasingTrendParamViewModel_PropertyChanged;
            RequestClosing += RasingTrendParamViewModel_RequestClosing;
        }

        private void RasingTrendParamViewModel_RequestClosing(object sender, EventArgs e)
        {
        }

        private void RasingTrendParamViewModel_PropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // Only changes to the symbol are handled; all other property changes are ignored.
            if (e.PropertyName == nameof(MoniterSymbolFull))
            {
                System.Windows.Application.Current.TryInvoke(() =>
                {
                    // A blank symbol clears the quote text and resets MonitorPrice to 0.
                    if (string.IsNullOrWhiteSpace(MoniterSymbolFull))
                    {
                        UpAndDown = string.Empty;
                        MonitorPrice = 0;
                    }
                    else
                    {
                        CATSBizManager_CSharp.Commodity instrument = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull);
                        // Requires a non-zero previous close, because both ranges divide by it.
                        if (instrument != null && instrument.m_dblPrevClose != 0)
                        {
                            // For example, with an up price of 11 and a previous close of 10,
                            // upRange is 0.1, shown as 10.00% by P2. A down price of 9 gives
                            // dnRange = -0.1, shown as -10.00%.
                            double upRange = (instrument.m_dblUpPrice / instrument.m_dblPrevClose) - 1d;
                            double dnRange = (instrument.m_dblDownPrice / instrument.m_dblPrevClose) - 1d;
                            UpAndDown = $"{ResourcesHelper.GetResource("Res_LimitUp")} {WCATSWPF.Helper.WHelper.GetPriceString(instrument.m_dblUpPrice, instrument)}({upRange:P2})，{ResourcesHelper.GetResource("Res_LimitDown")} {WCATSWPF.Helper.WHelper.GetPriceString(instrument.m_dblDownPrice, instrument)}({dnRange:P2})";
                        }
                        else
                        {
                            UpAndDown = string.Empty;
                        }
                    }
                    // CurrentSymbol is set before CurrentSymbolPosition is read, so the position
                    // checked belongs to the new symbol; any non-null position counts as having a
                    // position.
                    if (AccountComprehensiveInfo != null)
                    {
                        AccountComprehensiveInfo.CurrentSymbol = MoniterSymbolFull;
                        if (AccountComprehensiveInfo.CurrentSymbolPosition == null)
                        {
                            IsHasPosition = false;
                        }
                        else
                        {
                            var currentPosition = AccountComprehensiveInfo.CurrentSymbolPosition;
                            IsHasPosition = true;
                        }
                    }
                    // Raised after the quote and position updates, so subscribers see the new
                    // values.
                    if (OnSymbolChangedEvent != null)
                        OnSymbolChangedEvent(MoniterSymbolFull);
                });
            }
        }
    }
}
