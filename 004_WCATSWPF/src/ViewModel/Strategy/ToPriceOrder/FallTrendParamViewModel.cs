/*
 * Holds the parameters of a falling-trend to-price order, and its CsvEntry attributes mark which
 * properties are exported and in what order. Setting MoniterSymbolFull raises PropertyChanged, and
 * the handler then reads the commodity to fill the limit-up/limit-down text, tick size and lot
 * size, and sets MonitorPrice from the snapshot last price. After that, the setter drops any
 * earlier market-data subscription and subscribes to the new symbol; its refresh callback fills
 * MonitorPrice only while it is still 0. The price-difference type is kept in three linked forms:
 * a code string, a resource-key text and an enum. The subscription is released when RequestClosing
 * fires.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Const;
using WCATSWPF.Helper;
namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    [CsvEntry("Res_DownTrend", null, 0)]
    public class FallTrendParamViewModel : ToPriceParamBase
    {
        public Common.FocusManagerLogicBox FocusLogicBox { get; set; }
        /// <summary>
        /// Stays 0 until a symbol is set; if the commodity is not found it falls back to 0.01 (lot
        /// size to 100).
        /// </summary>
        double currentSymbolTickSize = default(double);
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
                    OnPropertyChanged(nameof(CurrentSymbolTickSize));
                }
            }
        }
        double currentSymbolLotSize = default(double);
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
                    OnPropertyChanged(nameof(CurrentSymbolLotSize));
                }
            }
        }
        string moniterSymbolFull;
        /// <summary>
        ///   <para>Monitoring code</para>
        ///   <para>监控合约</para>
        /// </summary>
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
                    // PropertyChanged fires before the old subscription is dropped, so the handler
                    // runs while the previous MDViewModel is still set. On the first assignment it
                    // is null, so the handler subscribes, and the code below then drops that
                    // subscription and subscribes again.
                    OnPropertyChanged("MoniterSymbolFull");
					if (MDViewModel != null)
					{
						CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
						MDViewModel = null;
					}
					if (!string.IsNullOrWhiteSpace(MoniterSymbolFull))
					{
						MDViewModel = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(MoniterSymbolFull);
						if (MDViewModel != null)
						{
							// Each market-data refresh takes LockMonitorPrice and copies Zjcj into
							// MonitorPrice only while MonitorPrice is still 0, so a price that is
							// already set is kept.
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
					}
				}
            }
        }

        public List<string> PriceDiffTypeList
        {
            get
            {
                return ToPriceOrerType.OptionPriceDiffTypeList;
            }
        }

        TradePriceDiffTypeEnum monitorDiffPriceType = default(TradePriceDiffTypeEnum);
        public TradePriceDiffTypeEnum MonitorDiffPriceType
        {
            get
            {
                // The getter ignores the stored value and derives the enum from the text each
                // time; any text other than "Res_AbsoluteValue", including null, gives
                // PRICE_DIFF_TYPE_RATIO.
                monitorDiffPriceType = "Res_AbsoluteValue".Equals(MonitorDiffPriceTypeText)
                    ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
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
        string monitorPrice2DiffType;
        [CsvEntry("Res_ContinueToDropDown", "Res_AbsoluteValue1OffsetScale2", 1)]
        public string MonitorPrice2DiffType
        {
            get
            {
                if (string.IsNullOrWhiteSpace(monitorPrice2DiffType))
                {
                    // When empty, the code string falls back to the enum's integer value written
                    // as text.
                    monitorPrice2DiffType = ((int)MonitorDiffPriceType).ToString();
                }
                return monitorPrice2DiffType;
            }
            set
            {
                if (monitorPrice2DiffType != value)
                {
                    monitorPrice2DiffType = value;
                    // Only "1" maps to the absolute text and any other code maps to offset scale;
                    // setting the text in turn sets the enum. Example: "1" gives
                    // Res_AbsoluteValue, which gives PRICE_DIFF_TYPE_ABS.
                    MonitorDiffPriceTypeText = monitorPrice2DiffType.Equals("1") ?
                        "Res_AbsoluteValue" : "Res_OffsetScale";
                    OnPropertyChanged("MonitorPrice2DiffType");
                }
            }
        }

        string monitorDiffPriceTypeText;
        public string MonitorDiffPriceTypeText
        {
            get
            {
                return monitorDiffPriceTypeText;
            }
            set
            {
                if (monitorDiffPriceTypeText != value)
                {
                    monitorDiffPriceTypeText = value;
                    OnPropertyChanged("MonitorDiffPriceTypeText");
                    MonitorDiffPriceType =
                        monitorDiffPriceTypeText.Equals("Res_AbsoluteValue")
                        ? TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS : TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO;
                }
            }
        }

      
        double upOverPercent = default(double);
        /// <summary>
        /// Has no CsvEntry, so unlike UpOverAbsolute it is not part of the exported columns.
        /// </summary>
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

        double upOverAbsolute = default(double);
        [CsvEntry("Res_DownsideVolume", "Res_AccordingToTheValueOfContinuedDecline", 2)]
        public double UpOverAbsolute
        {
            get
            {
                return upOverAbsolute;
            }
            set
            {
                if (upOverAbsolute != value)
                {
                    upOverAbsolute = value;
                    OnPropertyChanged("UpOverAbsolute");
                }
            }
        }
        string upAndDown;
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

        CommonMDViewModel mdViewModel;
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
                    OnPropertyChanged(nameof(MDViewModel));
                }
            }
        }

        public FallTrendParamViewModel()
        {
            // The view model listens to its own property changes so that a symbol change can fill
            // in the commodity details.
            PropertyChanged += FallTrendParamViewModel_PropertyChanged;
            RequestClosing += FallTrendParamViewModel_RequestClosing;
        }

        private void FallTrendParamViewModel_RequestClosing(object sender, EventArgs e)
        {
            if (MDViewModel != null)
            {
                // Releases the market-data subscription on close; the MDViewModel reference itself
                // is left in place.
                CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            }
        }

        /// <summary>
        /// Runs after the MoniterSymbolFull setter, since the setter raises PropertyChanged first.
        /// This subscribes only when the setter left no MDViewModel, and it
        /// resets MonitorPrice to the snapshot last price, or 0 when there is none.
        /// </summary>
        private void FallTrendParamViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MoniterSymbolFull))
            {
                CATSBizManager_CSharp.Commodity commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull);
                if (commodity != null)
                {
                    // A previous close of 0 would make the rate division meaningless, so the text
                    // is left empty in that case. Example: prev close 10, up 11, down 9 gives
                    // rates of 10.00% and -10.00% under the P2 format.
                    if (commodity.m_dblPrevClose != 0)
                    {
                        double dbrate = commodity.m_dblUpPrice / commodity.m_dblPrevClose - 1;
                        double limitRate = commodity.m_dblDownPrice / commodity.m_dblPrevClose - 1;
                        UpAndDown = $"{ResourcesHelper.GetResource("Res_LimitUp")} {WHelper.GetPriceString(commodity.m_dblUpPrice, commodity)}({dbrate:P2})，{ResourcesHelper.GetResource("Res_LimitDown")} {WHelper.GetPriceString(commodity.m_dblDownPrice, commodity)}({limitRate:P2})";
                    }
                    else
                    {
                        UpAndDown = String.Empty;
                    }
                    CurrentSymbolTickSize = commodity.m_dblTickSize;
                    CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity);
                }
                else
                {
                    UpAndDown = String.Empty;
                    CurrentSymbolTickSize = 0.01;
                    CurrentSymbolLotSize = 100;
                }
                if (MDViewModel == null)
                    MDViewModel = CATSAdapter.CATSCommonMDAdapter.SubCommonMD(MoniterSymbolFull);
                var execDetail = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(MoniterSymbolFull);
                // A missing snapshot leaves MonitorPrice at 0, which allows the refresh callback
                // set in the setter to fill it later.
                MonitorPrice = execDetail == null ? 0 : execDetail.m_dblLastPrice;
            }
        }


        #region ... DJXD 四点建仓 结构 属性 ...

		private string _HedgeFlag;
		/// <summary> 套保标志,投机:1,套利:2,套保:3
		/// </summary>
		[CsvEntry("套保标志", "投机:1,套利:2,套保:3", 2000)]
		public string HedgeFlag
		{
			get => _HedgeFlag;
			// Assigns the value through UpdateProperty rather than through an explicit comparison
			// and OnPropertyChanged call as the other properties do.
			set => this.UpdateProperty(ref _HedgeFlag, value);
		}

        #endregion
    }
}
