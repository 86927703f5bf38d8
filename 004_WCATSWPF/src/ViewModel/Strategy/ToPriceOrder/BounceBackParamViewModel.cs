/*
 * Holds the editable parameters of a bounce-back to-price order and ties them to live data for the
 * monitored symbol. Assigning MoniterSymbolFull drives everything. Its setter swaps the
 * market-data subscription and reads tick and lot size. The PropertyChanged handler wired in the
 * constructor rebuilds the limit-up/limit-down text and seeds MonitorPrice. The three
 * difference-type members form a chain: the CSV-facing string sets the display text, and the text
 * sets the enum. Closing the view releases the current subscription.
 */
using System;
using System.Collections.Generic;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    [CsvEntry("Res_BottomBounce_TanDiFanDan")]
    public  class BounceBackParamViewModel:ToPriceParamBase
    {
        /// <summary>
        /// 焦点逻辑框
        /// </summary>
        public WCATSWPF.Common.FocusManagerLogicBox FocusLogicBox { get; set; }
        private double currentSymbolTickSize;
        /// <summary>
        /// Set only by the MoniterSymbolFull setter in this class, and it keeps its old value when
        /// the symbol is set to blank.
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
                { currentSymbolTickSize = value; OnPropertyChanged("CurrentSymbolTickSize"); }
            }
        }

        private double currentSymbolLotSize;
        /// <summary>
        /// Taken from CATSBizBase.GetCommodityLotSize for the symbol's commodity record, and also
        /// only written by the MoniterSymbolFull setter.
        /// </summary>
        public double CurrentSymbolLotSize
        {
            get
            {
                return currentSymbolLotSize;
            }
            set
            {
                if (currentSymbolLotSize != value)
                { currentSymbolLotSize = value; OnPropertyChanged("CurrentSymbolLotSize"); }
            }
        }


        private string moniterSymbolFull;
        /// <summary>
        /// 监控合约
        /// </summary>
        ///
        [CsvEntry("Res_MonitoringCode")]
        public string MoniterSymbolFull
        {
            get { return moniterSymbolFull; }
            set
            {
                if (moniterSymbolFull != value)
                {
                    moniterSymbolFull = value;
                    OnPropertyChanged("MoniterSymbolFull");
                
                    //注册合约行情
                    if (MDViewModel != null)
                    {
                        // The previous symbol's feed is released and the reference cleared before
                        // a new one is taken, so switching symbols holds at most one feed from
                        // this setter, and a blank symbol leaves none.
                        CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                        MDViewModel = null;
                    }
                    if (!string.IsNullOrWhiteSpace(this.MoniterSymbolFull))
                    {
                        MDViewModel = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(this.MoniterSymbolFull);
                        if (MDViewModel != null)
                        {
                            // On each refresh, MonitorPrice is filled from Zjcj only while it is
                            // still 0. So the first update after a reset seeds it and later ticks
                            // leave it alone. The lock keeps that check-and-set from interleaving
                            // with other code holding LockMonitorPrice.
                            MDViewModel.RegisterWeakRefreshEvent((sender, o) =>
                            {
                                lock (LockMonitorPrice)
                                {
                                    if (MonitorPrice == 0)
                                    {
                                        MonitorPrice = MDViewModel.Zjcj.Value;
                                    }
                                }
                            });
                        }

                        var commodity = !string.IsNullOrEmpty(MoniterSymbolFull) ?
                                        CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull) :
                                        null;

                        // Without a commodity record, 0.01 and 100 are used as fallback tick and
                        // lot sizes.
                        if (commodity != null)
                        {
                            CurrentSymbolTickSize = commodity.m_dblTickSize;
                            CurrentSymbolLotSize =   CATSBizManager_CSharp.CATSBizBase.GetCommodityLotSize(commodity);
                        }
                        else {
                            CurrentSymbolTickSize = 0.01;
                            CurrentSymbolLotSize = 100; }
                    }
                }
            }
        }

        /// <summary>
        /// 偏移/差值 类型下拉
        /// </summary>
        public List<string> PriceDiffTypeList
        {
            get
            {
                return WCATSWPF.ViewModel.Strategy.ToPriceOrder.ToPriceOrerType.OptionPriceDiffTypeList;
            }
        }

        private TradePriceDiffTypeEnum monitorDiffPriceType;
        /// <summary>
        /// 监控价--差值计算方式
        /// </summary>
        public TradePriceDiffTypeEnum MonitorDiffPriceType
        {
            get
            {
                // Re-derived from MonitorDiffPriceTypeText on every read. Exactly
                // "Res_AbsoluteValue" gives ABS, and anything else, null included, gives RATIO. A
                // value assigned through the setter is therefore replaced on the next read unless
                // the text agrees.
                monitorDiffPriceType = (string.Equals(MonitorDiffPriceTypeText, "Res_AbsoluteValue") ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO);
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

        private string monitorPrice2DiffType;
        /// <summary>
        /// 监控价1与监控价2的【偏移/差值类型】
        /// </summary>
        [CsvEntry("Res_ReboundVolumeType", "Res_AbsoluteValue1OffsetScale2", 1)]
        public string MonitorPrice2DiffType
        {
            get
            {
                // With nothing stored yet, the value is filled from the int of
                // MonitorDiffPriceType, which is the RATIO member while no text is set. A stored
                // non-blank string is returned as is.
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
                    // Only the string "1" maps to the absolute-value text, and any other string
                    // maps to Res_OffsetScale. Assigning the text also sets the enum, so "1" ends
                    // as ABS and "2" as RATIO. The value must be non-null, since Equals is called
                    // on it.
                    MonitorDiffPriceTypeText = monitorPrice2DiffType.Equals("1") ? "Res_AbsoluteValue" : "Res_OffsetScale";
                    OnPropertyChanged("MonitorPrice2DiffType");
                }
            }
        }

        private string monitorDiffPriceTypeText;
        /// <summary>
        /// 监控价--差值计算方式 文本
        /// </summary>
        public string MonitorDiffPriceTypeText
        {
            get { return monitorDiffPriceTypeText; }
            set
            {
                if (monitorDiffPriceTypeText != value)
                {
                    monitorDiffPriceTypeText = value;
                    OnPropertyChanged("MonitorDiffPriceTypeText");

                    // This is the only call of the MonitorDiffPriceType setter in this class,
                    // keeping the enum in step with the text.
                    MonitorDiffPriceType = (string.Equals(monitorDiffPriceTypeText, "Res_AbsoluteValue") ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO);
                }
            }
        }

        private double upOverPercent;
        /// <summary>
        /// 超过涨幅（绝对）
        /// </summary>
        [CsvEntry("Res_ReboundVolume", "Res_AccordingToTheValueOfReboundType", 2)]
        public double UpOverPrecent
        {
            // Carries the CsvEntry mapping for the rebound amount; UpOverAbsolute below has no
            // CsvEntry.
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

        private double upOverAbsolute;
        /// <summary>
        /// 【最低】监控价之后涨幅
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

        private string upAndDown;
        /// <summary>
        /// 合约涨跌停
        /// </summary>
        public string UpAndDown
        {
            // Rebuilt by the PropertyChanged handler whenever the symbol changes. It is empty when
            // there is no commodity record or its previous close is 0.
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

        private ViewModel.CommonMDViewModel mdViewModel;
        /// <summary>
        /// Current market-data subscription for MoniterSymbolFull. It is replaced by the symbol
        /// setter and released in the RequestClosing handler.
        /// </summary>
        public ViewModel.CommonMDViewModel MDViewModel
        {
            get { return mdViewModel; }
            set
            {
                if (mdViewModel != value)
                {
                    mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        private string _HedgeFlag;
        [CsvEntry("套保标志", "投机:1,套利:2,套保:3", 2000)]
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set { this.UpdateProperty(ref _HedgeFlag, value); }
        }
        /// <summary>
        /// Both handlers are attached at construction, so the symbol-change logic and the release
        /// on close apply to every instance.
        /// </summary>
        public BounceBackParamViewModel()
        {
            this.PropertyChanged += FallTrendParamViewModel_PropertyChanged;
            this.RequestClosing += FallTrendParamViewModel_RequestClosing;
        }

        /// <summary>
        /// Releases the feed held for the monitored symbol when the view asks to close.
        /// </summary>
        private void FallTrendParamViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (MDViewModel != null)
            {
                CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            }
        }

        private void FallTrendParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MoniterSymbolFull")
            {

                CATSBizManager_CSharp.Commodity com = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull);
                // Limits are shown relative to the previous close. For example, a previous close
                // of 10.00 with an up price of 11.00 and a down price of 9.00 gives 0.1 and -0.1,
                // printed with P2 as 10.00% and -10.00% (exact form depends on culture). A zero
                // previous close skips the division and empties the text.
                if (com != null && com.m_dblPrevClose != 0)
                {
                    double upPer = com.m_dblUpPrice / com.m_dblPrevClose - 1;
                    double downPer = com.m_dblDownPrice / com.m_dblPrevClose - 1;
                    UpAndDown = $"{System.ResourcesHelper.GetResource("Res_LimitUp", null)} {WCATSWPF.Helper.WHelper.GetPriceString(com.m_dblUpPrice, com)}({upPer:P2})，{System.ResourcesHelper.GetResource("Res_LimitDown", null)} {WCATSWPF.Helper.WHelper.GetPriceString(com.m_dblDownPrice, com)}({downPer:P2})";
                }
                else
                {
                    UpAndDown = string.Empty;
                }

                // Subscribes only when the setter left no MDViewModel, and sets
                // MonitorPrice straight from the latest snapshot price, 0 when there is none.
                if (MDViewModel == null)
                    MDViewModel = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(MoniterSymbolFull);
                
                // A 0 written here lets the refresh callback registered by the setter fill
                // MonitorPrice from Zjcj on the next update.
                var md = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(MoniterSymbolFull);
                MonitorPrice = md == null ? 0 : md.m_dblLastPrice;
            }
        }
    }
}
