/*
 * Holds the settings of a price-drop monitor on one symbol. Assigning MoniterSymbolFull drives
 * most of the work. The property-changed event raised for it reaches this class's own handler,
 * which builds a limit-up and limit-down summary and sets MonitorPrice from market data. The
 * setter then replaces the quote subscription, registers a refresh callback that fills
 * MonitorPrice only while it is 0, and loads the tick and lot size. The price-difference type is
 * kept as a string code, a resource-key text and an enum, and the text decides the enum on every
 * read. The quote subscription is released when closing is requested.
 */
using System;
using System.Collections.Generic;
using WCATSCS.Utils.CSVFile;
using System.ComponentModel;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    [CsvEntry("Res_HighAndLow")]
    public class FallDownParamViewModel : ToPriceParamBase
    {
        public FallDownParamViewModel() : base()
        {
            // Subscribing to its own PropertyChanged is what lets a symbol change reach
            // FallTrendParamViewModel_PropertyChanged. RequestClosing is used to release the quote
            // subscription.
            PropertyChanged += FallTrendParamViewModel_PropertyChanged;
            RequestClosing += FallTrendParamViewModel_RequestClosing;
        }

        private double currentSymbolTickSize;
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

        private double currentSymbolLotSize;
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

        private string moniterSymbolFull;
        [CsvEntry("Res_MonitoringCode")]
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
                    OnPropertyChanged("MoniterSymbolFull");
                    // A blank symbol leaves the previous tick size and lot size in place.
                    if (MDViewModel != null)
                    {
                        // Whatever subscription is held is released before a new one is taken.
                        // This includes one the PropertyChanged handler created when MDViewModel
                        // was still null.
                        CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                        MDViewModel = null;
                    }
                    if (!string.IsNullOrWhiteSpace(MoniterSymbolFull))
                    {
                        MDViewModel = CATSCommonMDAdapter.SubCommonMD(MoniterSymbolFull);
                        if (MDViewModel != null)
                        {
                            // The callback fills MonitorPrice from the latest quote only while it
                            // is still 0, for example when no market data existed at the time of
                            // selection. Once a non-zero price is set, later quotes leave it
                            // alone. The lock keeps the check and the write together against other
                            // users of LockMonitorPrice.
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
                        // Commodity data supplies the tick and lot size. Without it, the fallbacks
                        // below are a tick of 0.01 and a lot of 100.
                        var com = !string.IsNullOrEmpty(MoniterSymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull) : null;
                        if (com != null)
                        {
                            CurrentSymbolTickSize = com.m_dblTickSize;
                            CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(com, "");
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
       
        public Common.FocusManagerLogicBox FocusLogicBox { get; set; }

        public List<string> PriceDiffTypeList
        {
            get
            {
                return ToPriceOrerType.OptionPriceDiffTypeList;
            }
        }

        private TradePriceDiffTypeEnum monitorDiffPriceType;
        public TradePriceDiffTypeEnum MonitorDiffPriceType
        {
            get
            {
                // Derived on each read: only the exact text "Res_AbsoluteValue" gives ABS. Null,
                // "Res_OffsetScale" or any other text gives RATIO, whatever the setter stored
                // last.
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

        private string monitorPrice2DiffType;

        [CsvEntry("Res_FallingVolumeType", "Res_AbsoluteValue1OffsetScale2", 1)]
        public string MonitorPrice2DiffType
        {
            get
            {
                // On the first read with no code yet, the enum's integer value is cached as text,
                // taken from the current MonitorDiffPriceTypeText.
                if(string.IsNullOrWhiteSpace(monitorPrice2DiffType))
                {
                    monitorPrice2DiffType = ((int)MonitorDiffPriceType).ToString();
                }
                return monitorPrice2DiffType;
            }
            // Only "1" picks the absolute-value text, and any other code picks offset scale; the
            // text setter then updates the enum. Equals is called on the value, so a null code
            // that passes the guard throws.
            set
            {
                if (monitorPrice2DiffType != value)
                {
                    monitorPrice2DiffType = value;
                    if (monitorPrice2DiffType.Equals("1"))
                        MonitorDiffPriceTypeText = "Res_AbsoluteValue";
                    else
                        MonitorDiffPriceTypeText = "Res_OffsetScale";
                    OnPropertyChanged("MonitorPrice2DiffType");
                }
            }
        }

        private string monitorDiffPriceTypeText;
        public string MonitorDiffPriceTypeText
        {
            get { return monitorDiffPriceTypeText; }
            set
            {
                if (monitorDiffPriceTypeText != value)
                {
                    monitorDiffPriceTypeText = value;
                    OnPropertyChanged("MonitorDiffPriceTypeText");
                    MonitorDiffPriceType = monitorDiffPriceTypeText.Equals("Res_AbsoluteValue") ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                }
            }
        }
        
        private double upOverPercent;
        [CsvEntry("Res_AmountOfDecline", "Res_AccordingToTheFallingAmountType", 2)]
        public double UpOverPrecent
        {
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
        /// Stored apart from UpOverPrecent; nothing here converts between the two.
        /// </summary>
        private double upOverAbsolute;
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

        private CommonMDViewModel mdViewModel;
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return mdViewModel;
            }
            set
            {
                if (this.mdViewModel != value)
                {
                    this.mdViewModel = value;
                    this.OnPropertyChanged("MDViewModel");
                }
            }
        }

        private string _HedgeFlag;
        /// <summary>
        /// The flag is stored as a string code, and the attribute's second argument lists the codes
        /// 1, 2 and 3 with their labels.
        /// </summary>
        [CsvEntry("套保标志", "投机:1,套利:2,套保:3", 2000)]
        public string HedgeFlag
        {
            get
            {
                return this._HedgeFlag;
            }
            set
            {
                this.UpdateProperty(ref this._HedgeFlag, value, "HedgeFlag");
            }
        }

        /// <summary>
        /// Only the current subscription is released here.
        /// </summary>
        private void FallTrendParamViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (MDViewModel != null)
            {
                // Unsubscribing on close releases the quote feed. Each symbol change already
                // released the one before.
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            }
        }

        private void FallTrendParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler runs for every property change but acts only on MoniterSymbolFull.
            if (e.PropertyName == "MoniterSymbolFull")
            {
                var com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull);
                // The zero guard keeps the ratios finite. For example, a previous close of 10.00
                // with a limit up of 11.00 and a limit down of 9.00 gives up = 0.1 and down =
                // -0.1. The P2 format shows these as percentages with two decimals, such as 10.00%
                // and -10.00%.
                if (com != null && com.m_dblPrevClose != 0)
                {
                    double up = com.m_dblUpPrice / com.m_dblPrevClose - 1;
                    double down = com.m_dblDownPrice / com.m_dblPrevClose - 1;

                    UpAndDown = string.Format("{0} {1}({2:P2})，{3} {4}({5:P2})", ResourcesHelper.GetResource("Res_LimitUp"), WHelper.GetPriceString(com.m_dblUpPrice, com), up
                        , ResourcesHelper.GetResource("Res_LimitDown"), WHelper.GetPriceString(com.m_dblDownPrice, com), down);
                }
                else
                {
                    UpAndDown = string.Empty;
                }
                // Subscribes only when none is held. The setter's own release-and-subscribe steps
                // then handle replacing it.
                if (MDViewModel == null)
                    MDViewModel = CATSCommonMDAdapter.SubCommonMD(MoniterSymbolFull);
                var md = CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(MoniterSymbolFull);
                // This overwrites any price already set. Without market data the price becomes 0,
                // which lets the quote callback fill it on a later refresh.
                MonitorPrice = null == md ? 0 : md.m_dblLastPrice;
            }
        }


    }
}
