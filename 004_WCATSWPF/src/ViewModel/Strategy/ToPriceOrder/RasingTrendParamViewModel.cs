/*
 * Holds the parameters of the rising-trend price-chasing order; properties marked with CsvEntry
 * carry a label, a hint and a column order. Setting MoniterSymbolFull replaces the market-data
 * subscription, loads the tick and lot sizes, and seeds MonitorPrice. Through the constructor's
 * PropertyChanged handler it also fills the limit-up/limit-down text. The price-difference type is
 * kept in three linked forms: MonitorPrice2DiffType ("1" for absolute) sets
 * MonitorDiffPriceTypeText, and that text decides MonitorDiffPriceType. Closing the view releases
 * the market-data subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CATSBizManager_CSharp;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// 追价委托_上涨趋势参数
    /// </summary>
    [CsvEntry("Res_UpTrend", null, 0)]
    public class RasingTrendParamViewModel : ToPriceParamBase
    {
        #region 字段
        private double currentSymbolTickSize;
        private double currentSymbolLotSize;
        private string moniterSymbolFull;
        /// <summary>
        /// The enum, code and text fields below hold the same diff-type choice in three forms.
        /// </summary>
        private TradePriceDiffTypeEnum monitorDiffPriceType;
        private string monitorPrice2DiffType;
        private string monitorDiffPriceTypeText;
        private double upOverPercent;
        private double upOverAbsolute;
        private string upAndDown;
        private CommonMDViewModel mdViewModel;
        private string _HedgeFlag;
        #endregion

        #region 构造函数
        /// <summary>
        /// The class subscribes to its own PropertyChanged so it can react to changes of the
        /// monitored symbol.
        /// </summary>
        public RasingTrendParamViewModel()
        {
            this.PropertyChanged += RasingTrendParamViewModel_PropertyChanged;
            RequestClosing += RasingTrendParamViewModel_RequestClosing;
        }
        #endregion

        #region 属性
        public FocusManagerLogicBox FocusLogicBox { get; set; }

        /// <summary>
        /// 合约最小变动变化量
        /// </summary>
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

        /// <summary>
        /// 监控合约
        /// </summary>
        [CsvEntry("Res_MonitoringCode", null, 0)]
        public string MoniterSymbolFull
        {
            get { return moniterSymbolFull; }
            set
            {
                // The change notification is raised before the subscription swap below runs.
                if (moniterSymbolFull != value)
                {
                    moniterSymbolFull = value;
                    OnPropertyChanged("MoniterSymbolFull");
                    // Setting a blank symbol keeps the previous sizes.
                    if (MDViewModel != null)
                    {
                        // The old subscription is released and cleared before any new one is made,
                        // so a blank symbol leaves no subscription active.
                        CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                        MDViewModel = null;
                    }
                    if (!string.IsNullOrWhiteSpace(MoniterSymbolFull))
                    {
                        MDViewModel = CATSCommonMDAdapter.SubCommonMD(MoniterSymbolFull);
                        if (MDViewModel != null)
                        {
                            // MonitorPrice is filled from Zjcj only while it is still 0. The first
                            // refresh therefore seeds it and later refreshes leave it alone.
                            // LockMonitorPrice guards the check and the write together.
                            MDViewModel.RegisterWeakRefreshEvent((sender, o) =>
                            {
                                lock (LockMonitorPrice)
                                {
                                    if (MonitorPrice == 0d)
                                    {
                                        MonitorPrice = MDViewModel.Zjcj.Value;
                                    }
                                }
                            });
                        }
                        Commodity commodity = !string.IsNullOrEmpty(MoniterSymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull) : null;
                        if (commodity != null)
                        {
                            // If the commodity is not found, the sizes fall back to a tick of 0.01
                            // and a lot of 100.
                            CurrentSymbolTickSize = commodity.m_dblTickSize;
                            CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, "");
                        }
                        else
                        {
                            CurrentSymbolTickSize = 0.01;
                            CurrentSymbolLotSize = 100;
                        }
                    }
                }
            }
        }

        //价差类型下拉筛选值
        public List<string> PriceDiffTypeList
        {
            get
            {
                // Returns the shared option list from ToPriceOrerType.
                return ToPriceOrerType.OptionPriceDiffTypeList;
            }
        }

        public TradePriceDiffTypeEnum MonitorDiffPriceType
        {
            get
            {
                // The getter recomputes from MonitorDiffPriceTypeText on every read, so the text
                // is what actually decides the type; a null text gives the ratio type.
                monitorDiffPriceType = "Res_AbsoluteValue".Equals(MonitorDiffPriceTypeText) ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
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

        [CsvEntry("Res_KeepRising", "Res_AbsoluteValue1OffsetScale2", 1)]
        public string MonitorPrice2DiffType
        {
            get
            {
                // When no code has been set, it is derived from the numeric value of the current
                // MonitorDiffPriceType, which the getter computes from the text.
                if (string.IsNullOrWhiteSpace(monitorPrice2DiffType))
                {
                    monitorPrice2DiffType = ((int)MonitorDiffPriceType).ToString();
                }
                return monitorPrice2DiffType;
            }
            set
            {
                if (monitorPrice2DiffType != value)
                {
                    monitorPrice2DiffType = value;
                    // "1" maps to "Res_AbsoluteValue" and any other code maps to
                    // "Res_OffsetScale". The text setter then sets the enum, so "1" ends as
                    // PRICE_DIFF_TYPE_ABS.
                    MonitorDiffPriceTypeText = monitorPrice2DiffType.Equals("1") ? "Res_AbsoluteValue" : "Res_OffsetScale";
                    OnPropertyChanged("MonitorPrice2DiffType");
                }
            }
        }

        public string MonitorDiffPriceTypeText
        {
            get { return monitorDiffPriceTypeText; }
            set
            {
                if (monitorDiffPriceTypeText != value)
                {
                    monitorDiffPriceTypeText = value;
                    OnPropertyChanged("MonitorDiffPriceTypeText");
                    // Keeps the enum in step with the text: only "Res_AbsoluteValue" gives the
                    // absolute type.
                    MonitorDiffPriceType = monitorDiffPriceTypeText.Equals("Res_AbsoluteValue") ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                }
            }
        }

        /// <summary>
        /// 上涨幅度(百分比)
        /// </summary>
        [CsvEntry("Res_RisingRange", "Res_AccordingToTheValueOfContinuedRising", 2)]
        public double UpOverPrecent
        {
            // Exported as CSV column 2, while the CSV column-1 property chooses absolute or ratio.
            get { return upOverPercent; }
            set
            {
                if (upOverPercent != value)
                {
                    upOverPercent = value;
                    OnPropertyChanged("UpOverPrecent");
                }
            }
        }

        /// <summary>
        /// 上涨幅度(绝对值)
        /// </summary>
        public double UpOverAbsolute
        {
            get { return upOverAbsolute; }
            set
            {
                if (upOverAbsolute != value)
                {
                    upOverAbsolute = value;
                    OnPropertyChanged("UpOverAbsolute");
                }
            }
        }

        /// <summary>
        /// 涨跌停信息
        /// </summary>
        public string UpAndDown
        {
            get { return upAndDown; }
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
                return this.mdViewModel;
            }
            set
            {
                if (this.mdViewModel != value)
                {
                    this.mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        /// <summary>
        /// Exported as CSV column 2000; UpdateProperty assigns the field and raises the change
        /// notification.
        /// </summary>
        [CsvEntry("套保标志", "投机:1,套利:2,套保:3", 2000)]
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set { this.UpdateProperty(ref _HedgeFlag, value, "HedgeFlag"); }
        }
        #endregion

        #region 事件响应
        private void RasingTrendParamViewModel_RequestClosing(object sender, EventArgs e)
        {
            // Releases the subscription but leaves MDViewModel still referring to it.
            if (MDViewModel != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            }
        }

        private void RasingTrendParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MoniterSymbolFull")
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull);
                // A previous close of 0 is skipped so the division cannot happen. Example: with
                // previous close 10, limit-up 11 and limit-down 9, the percentages are 10.00% and
                // -10.00%.
                if (commodity != null && commodity.m_dblPrevClose != 0d)
                {
                    double upPercent = commodity.m_dblUpPrice / commodity.m_dblPrevClose - 1d;
                    double downPercent = commodity.m_dblDownPrice / commodity.m_dblPrevClose - 1d;
                    UpAndDown = $"{ResourcesHelper.GetResource("Res_LimitUp", null)} {WHelper.GetPriceString(commodity.m_dblUpPrice, commodity)}({upPercent:P2})，{ResourcesHelper.GetResource("Res_LimitDown", null)} {WHelper.GetPriceString(commodity.m_dblDownPrice, commodity)}({downPercent:P2})";
                }
                else
                {
                    UpAndDown = string.Empty;
                }
                // Subscribes only when no model is held, so a subscription made in the setter is
                // not duplicated.
                if (MDViewModel == null)
                    MDViewModel = CATSCommonMDAdapter.SubCommonMD(MoniterSymbolFull);
                var marketData = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(MoniterSymbolFull);
                // Overwrites MonitorPrice with the last price, or with 0 when there is no market
                // data. A 0 lets the refresh callback seed the price later.
                MonitorPrice = marketData == null ? 0d : marketData.m_dblLastPrice;
            }
        }
        #endregion
    }
}
