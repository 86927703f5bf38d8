/*
 * Holds the settings of a rise-to-take-profit price order: the monitored symbol, how the monitor
 * price is chosen, the replace-price settings, the auto-cancel time and the maximum replace count.
 * Setting MoniterSymbolFull swaps the market-data subscription, loads tick and lot size, and seeds
 * MonitorPrice from the latest price. The resulting PropertyChanged then runs a handler on the UI
 * thread that builds the limit-up/limit-down text. When account info is set, the same handler
 * enables or disables the above-cost options from the position and raises OnSymbolChangedEvent. A
 * one-shot market-data handler fills MonitorPrice if it was still zero. MonitorPriceType,
 * MonitorDiffPriceType and CostPriceFlag recompute string codes from the option flags on every
 * read, and closing the view model releases the subscription.
 */
using System;
using System.Collections.Generic;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;
using CATSBizManager_CSharp;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    [CsvEntry("Res_RiseToTakeProfitPrice")]
    public class ToTargetProfitRiseParamViewModel : CloseableViewModel
    {
        /// <summary>
        /// Guards MonitorPrice so that the zero check in MDViewModel_Updated and the assignment
        /// after it happen together; C# locks are re-entrant, so the nested lock in the
        /// MonitorPrice setter does not block.
        /// </summary>
        protected readonly object LockMonitorPrice = new object();

        /// <summary>
        /// Defaults: the specified-price option is selected, both above-cost options are enabled,
        /// the replace price is "0", and the cost label shows the generic above-cost text.
        /// </summary>
        private bool isSpecifiedPrice = true;

        private bool isUpChargeAbsoluteEnable = true;

        private bool isUpChargePercentEnbale = true;

        private string replacePrice = "0";

        private string costPriceFlag = string.Empty;

        private string costPriceText = ResourcesHelper.GetResource("Res_AboveCostPrice");

        public ToTargetProfitRiseParamViewModel()
        {
            // The handler is kept in a field so that the same delegate instance is passed to both
            // RegisterWeakRefreshEvent and UnRegisterWeakRefreshEvent.
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.RasingTrendParamViewModel_PropertyChanged);
            this.RequestClosing += RasingTrendParamViewModel_RequestClosing;
            _MDViewModelUpdatedHandler = MDViewModel_Updated;
        }

        private void MDViewModel_Updated(object sender, EventArgs e)
        {
            // One-shot fill after a market-data refresh: MonitorPrice takes Zjcj only if it is
            // still zero, and the handler then unregisters itself from the sender. The price is
            // read from this.MDViewModel, not from the sender.
            var mdViewModel = sender as CommonMDViewModel;
            if (mdViewModel != null)
            {
                lock (LockMonitorPrice)
                {
                    if (MonitorPrice == 0)
                    {
                        MonitorPrice = this.MDViewModel == null || this.MDViewModel.Zjcj == null ? 0 : this.MDViewModel.Zjcj.Value;
                    }
                }

                mdViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
            }
        }

        private void RasingTrendParamViewModel_RequestClosing(object sender, EventArgs e)
        {
            // Closing releases the current market-data subscription.
            if (MDViewModel != null)
            {
                CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            }
        }

        #region public

        public WCATSWPF.Common.FocusManagerLogicBox FocusLogicBox { get; set; }

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; set; }

        private double currentSymbolTickSize;

        /// <summary>
        /// Falls back to 0.01 when the symbol's commodity cannot be found.
        /// </summary>
        public double CurrentSymbolTickSize { get { return currentSymbolTickSize; } set { if (currentSymbolTickSize != value) { currentSymbolTickSize = value; OnPropertyChanged(nameof(CurrentSymbolTickSize)); } } }

        private double currentSymbolLotSize;

        /// <summary>
        /// Falls back to 100 when the commodity is unknown; otherwise it depends on the current
        /// account type, which may be null.
        /// </summary>
        public double CurrentSymbolLotSize { get { return currentSymbolLotSize; } set { if (currentSymbolLotSize != value) { currentSymbolLotSize = value; OnPropertyChanged(nameof(CurrentSymbolLotSize)); } } }

        private string moniterSymbolFull;
        [CsvEntry("Res_MonitoringCode")]
        public string MoniterSymbolFull
        {
            get => moniterSymbolFull;
            set
            {
                // Steps run in order: release the old subscription, subscribe to the new symbol,
                // load sizes, seed the price, and only then notify. The notification comes last so
                // RasingTrendParamViewModel_PropertyChanged sees the new values. With a blank
                // symbol, the old subscription is released and no new one is made.
                if (moniterSymbolFull != value)
                {
                    moniterSymbolFull = value;

                    //update mdviewmodel
                    if (MDViewModel != null)
                    {
                        MDViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                    }

                    if (!moniterSymbolFull.IsNullOrEmptyOrWhiteSpace())
                    {
                        MDViewModel = CATSCommonMDAdapter.SubCommonMD(moniterSymbolFull);
                        MDViewModel.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                        //update symbol size
                        Commodity commodity = (!string.IsNullOrEmpty(moniterSymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(moniterSymbolFull) : null);
                        if (commodity != null)
                        {
                            CurrentSymbolTickSize = commodity.m_dblTickSize;
                            CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(commodity, AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                        }
                        else
                        {
                            CurrentSymbolTickSize = 0.01;
                            CurrentSymbolLotSize = 100;
                        }
                        //update price
                        MonitorPrice = this.MDViewModel == null || this.MDViewModel.Zjcj == null ? 0 : this.MDViewModel.Zjcj.Value;
                    }

                    OnPropertyChanged("MoniterSymbolFull");
                }
            }
        }

        private OprationTypeEnum oprationType;

        public OprationTypeEnum OprationType { get => oprationType; set { if (oprationType != value) { oprationType = value; OnPropertyChanged("OprationType"); } } }

        public List<string> PriceDiffTypeList => ToPriceOrerType.OptionPriceDiffTypeList;

        [CsvEntry("Res_MonitoringPriceType", "Res_SpecifiedPrice0CurrentOffer1YesterdayPrice2AboveCostPriceYuan3",1)]
        public bool IsSpecifiedPrice
        {
            get => isSpecifiedPrice;
            set
            {
                if (isSpecifiedPrice != value)
                {
                    isSpecifiedPrice = value;
                    OnPropertyChanged("IsSpecifiedPrice");
                }
            }
        }

        private bool isOpenPrice;

        public bool IsOpenPrice
        {
            get => isOpenPrice;
            set
            {
                if (isOpenPrice != value)
                {
                    isOpenPrice = value;
                    OnPropertyChanged("IsOpenPrice");
                }
            }
        }

        private bool isLastClosePrice;

        public bool IsLastClosePrice
        {
            get => isLastClosePrice;
            set
            {
                if (isLastClosePrice != value)
                {
                    isLastClosePrice = value;
                    OnPropertyChanged("IsLastClosePrice");
                }
            }
        }

        private bool isUpChargeAbsolute;

        public bool IsUpChargeAbsolute
        {
            get => isUpChargeAbsolute;
            set
            {
                if (isUpChargeAbsolute != value)
                {
                    isUpChargeAbsolute = value;
                    OnPropertyChanged("IsUpChargeAbsolute");
                }
            }
        }

        public bool IsUpChargeAbsoluteEnable
        {
            get => isUpChargeAbsoluteEnable;
            set
            {
                if (isUpChargeAbsoluteEnable != value)
                {
                    isUpChargeAbsoluteEnable = value;
                    OnPropertyChanged("IsUpChargeAbsoluteEnable");
                }
            }
        }

        private bool isUpChargePercent;

        public bool IsUpChargePercent
        {
            get => isUpChargePercent;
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
            get => isUpChargePercentEnbale;
            set
            {
                if (isUpChargePercentEnbale != value)
                {
                    isUpChargePercentEnbale = value;
                    OnPropertyChanged("IsUpChargePercentEnable");
                }
            }
        }

        private double upOverPercent;

        [CsvEntry("Res_MonitoringPriceValue", "Res_MonitoringPrice0AmountMonitoringPrice12IgnoreMonitoringPrice3",2)]
        public double UpOverPrecent { get => upOverPercent; set { if (upOverPercent != value) { upOverPercent = value; OnPropertyChanged("UpOverPrecent"); } } }

        private string replacePriceType;

        [CsvEntry("Res_ReplacePriceType", "Res_CustomYesterdayClosingPriceOpeningPriceMaximumPriceLowestPriceUp",2001)]
        public string ReplacePriceType { get => replacePriceType; set { if (replacePriceType != value) { replacePriceType = value; OnPropertyChanged("ReplacePriceType"); } } }

        [CsvEntry("Res_ReplacePriceOrOffset", "Res_PriceCustomAmountPriceOtherOffset_Percentage",2002)]
        public string ReplacePrice { get => replacePrice; set { if (replacePrice != value) { replacePrice = value; OnPropertyChanged("ReplacePrice"); } } }

        private int _AutoCancelSel;

        [CsvEntry("Res_TimeOfAutomaticCancellation", "Res_TimeOfAutomaticCancellation",2003)]
        public int AutoCancelSec { get => _AutoCancelSel; set { if (_AutoCancelSel != value) { _AutoCancelSel = value; OnPropertyChanged("AutoCancelSec"); } } }

        private int _ReplaceMaxCount;

        [CsvEntry("Res_MaximumWithdrawalTimes", "Res_MaximumWithdrawalTimes",2004)]
        public int ReplaceMaxCount { get => _ReplaceMaxCount; set { if (_ReplaceMaxCount != value) { _ReplaceMaxCount = value; OnPropertyChanged("ReplaceMaxCount"); } } }

        private string monitorDiffPriceType;

        public string MonitorDiffPriceValue => UpOverPrecent.ToString("f2");

        public string MonitorDiffPriceType
        {
            get
            {
                // Recomputed on each read: "1" for specified, open, last-close or absolute
                // above-cost, and "2" for percent above-cost, which wins because it is checked
                // last. With no option set, the last stored value is returned.
                if (IsSpecifiedPrice || IsOpenPrice || IsLastClosePrice || IsUpChargeAbsolute) monitorDiffPriceType = 1.ToString();
                if (IsUpChargePercent) monitorDiffPriceType = 2.ToString();

                return monitorDiffPriceType;
            }
            set { if (monitorDiffPriceType != value) { monitorDiffPriceType = value; OnPropertyChanged("MonitorDiffPriceType"); } }
        }

        private double monitorPrice;

        public double MonitorPrice
        {
            get => monitorPrice;
            set
            {
                lock (LockMonitorPrice)
                {
                    if (monitorPrice != value) { monitorPrice = value; OnPropertyChanged("MonitorPrice"); }
                }
            }
        }

        private string monitorPriceType;

        public string MonitorPriceType
        {
            get
            {
                // Recomputed on each read: specified gives "1", open gives "2", last close gives
                // "3", and both above-cost options give "1". Later checks win, so with only
                // IsOpenPrice set the result is "2".
                if (IsSpecifiedPrice) monitorPriceType = 1.ToString();
                if (IsOpenPrice) monitorPriceType = 2.ToString();
                if (IsLastClosePrice) monitorPriceType = 3.ToString();
                if (IsUpChargeAbsolute) monitorPriceType = 1.ToString();
                if (IsUpChargePercent) monitorPriceType = 1.ToString();
                return monitorPriceType;
            }
            set { if (monitorPriceType != value) { monitorPriceType = value; OnPropertyChanged("MonitorPriceType"); } }
        }

        public string CostPriceFlag
        {
            // Returns "true_1" for absolute above cost and "true_2" for percent. With neither set,
            // it is empty.
            get
            {
                costPriceFlag = string.Empty;
                if (IsUpChargeAbsolute) costPriceFlag = "true_1";
                if (IsUpChargePercent) costPriceFlag = "true_2";
                return costPriceFlag;
            }
            set
            {
                // Applies a flag to the options. An empty flag clears both above-cost options and
                // reselects the base option from the stored monitorPriceType ("2" open, "1"
                // specified, "3" last close). A flag like "true_1" selects absolute above-cost,
                // and any other non-blank suffix such as "true_2" selects percent. Other options
                // are not cleared by this setter.
                if (costPriceFlag != value)
                {
                    costPriceFlag = value;
                    OnPropertyChanged(nameof(CostPriceFlag));
                }
                if (string.IsNullOrWhiteSpace(costPriceFlag))
                {
                    IsUpChargeAbsolute = false;
                    IsUpChargePercent = false;
                    if (monitorPriceType.Equals(2.ToString())) IsOpenPrice = true;
                    if (monitorPriceType.Equals(1.ToString())) IsSpecifiedPrice = true;
                    if (monitorPriceType.Equals(3.ToString())) { IsLastClosePrice = true; return; }

                }
                else
                {
                    var arrTemp = costPriceFlag.Split('_');
                    if (arrTemp.Length == 2 && string.IsNullOrWhiteSpace(arrTemp[1]) == false)
                    {
                        if (arrTemp[1].Equals("1"))
                            IsUpChargeAbsolute = true;
                        else
                            IsUpChargePercent = true;
                    }
                }
            }
        }

        private double costPrice;

        public double CostPrice
        {
            get => costPrice;
            set
            {
                if (costPrice != value)
                {
                    costPrice = value;
                    OnPropertyChanged(nameof(CostPrice));
                }
            }
        }

        public string CostPriceText
        {
            get => costPriceText;
            set
            {
                if (costPriceText != value)
                {
                    costPriceText = value;
                    OnPropertyChanged(nameof(CostPriceText));
                }
            }
        }


        public delegate void OnSymbolChanged(string symbolFull);

        /// <summary>
        /// Raised by the symbol-change handler after position-dependent options are updated, and
        /// only when AccountComprehensiveInfo is set.
        /// </summary>
        public event OnSymbolChanged OnSymbolChangedEvent;

        private bool isHasPosition;

        public bool IsHasPosition
        {
            get => isHasPosition;
            set
            {
                if (isHasPosition != value)
                {
                    isHasPosition = value;
                    OnPropertyChanged("IsHasPosition");
                }
            }
        }

        private string upAndDown;

        public string UpAndDown
        {
            get => upAndDown;
            set
            {
                if (upAndDown != value)
                {
                    upAndDown = value;
                    OnPropertyChanged(nameof(UpAndDown));
                }
            }
        }

        private CommonMDViewModel mdViewModel;

        private EventHandler _MDViewModelUpdatedHandler;

        public CommonMDViewModel MDViewModel
        {
            get => mdViewModel;
            set
            {
                if (mdViewModel != value)
                {
                    mdViewModel = value;
                    OnPropertyChanged(nameof(MDViewModel));
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification.
        /// </summary>
        public int MonitorType { get; set; }

        #endregion

        #region private


        private void RasingTrendParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to symbol changes; the work is run through TryInvoke on
            // Application.Current.
            if (e.PropertyName == nameof(MoniterSymbolFull))
            {
                System.CommonHelpers.TryInvoke(Application.Current, () =>
                {
                    // A blank symbol clears the limit text and price and re-enables both
                    // above-cost options.
                    if (string.IsNullOrWhiteSpace(MoniterSymbolFull))
                    {
                        UpAndDown = string.Empty;
                        MonitorPrice = 0;
                        IsUpChargeAbsoluteEnable = true;
                        IsUpChargePercentEnable = true;
                    }
                    else
                    {
                        var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(MoniterSymbolFull);
                        // Rates are relative to the previous close, which must be nonzero to
                        // divide. For example, previous close 10 and limit-up 11 give 11/10-1 =
                        // 0.1, shown as 10.00% with P2.
                        if (commodity != null && commodity.m_dblPrevClose != 0)
                        {
                            var upRate = commodity.m_dblUpPrice / commodity.m_dblPrevClose - 1;
                            var downRate = commodity.m_dblDownPrice / commodity.m_dblPrevClose - 1;
                            UpAndDown = $"{ResourcesHelper.GetResource("Res_LimitUp")} {commodity.m_dblUpPrice.GetPriceString(commodity)}({upRate:P2})，{ResourcesHelper.GetResource("Res_LimitDown")} {commodity.m_dblDownPrice.GetPriceString(commodity)}({downRate:P2})";
                        }
                        else
                        {
                            UpAndDown = string.Empty;
                        }
                    }

                    if (AccountComprehensiveInfo != null)
                    {
                        // CurrentSymbol is set first so that CurrentSymbolPosition reflects the
                        // new symbol. Without a position, both above-cost options are disabled,
                        // and a selected one is switched to specified price.
                        AccountComprehensiveInfo.CurrentSymbol = MoniterSymbolFull;
                        //当前持仓不存在
                        if (AccountComprehensiveInfo.CurrentSymbolPosition == null)
                        {
                            IsUpChargeAbsoluteEnable = false;
                            IsUpChargePercentEnable = false;
                            IsHasPosition = false;
                            if (IsUpChargeAbsolute == true)
                            {
                                IsUpChargeAbsolute = false;
                                IsSpecifiedPrice = true;
                            }
                            if (IsUpChargePercent == true)
                            {
                                IsUpChargePercent = false;
                                IsSpecifiedPrice = true;
                            }
                            CostPriceText = ResourcesHelper.GetResource("Res_AboveCostPrice");

                        }
                        //存在
                        else if (AccountComprehensiveInfo.CurrentSymbolPosition != null)
                        {
                            // A position that is not a stock position counts as cost 0. The
                            // percent option is enabled whenever a position exists, while the
                            // absolute option also needs a nonzero cost.
                            var position = AccountComprehensiveInfo.CurrentSymbolPosition as AccountStockPositionViewModel;
                            CostPrice = position == null ? 0 : position.CostPrice.Value;
                            // A zero cost turns off the absolute cost option.
                            IsUpChargeAbsoluteEnable = CostPrice != 0;
                            if (CostPrice == 0 && IsUpChargeAbsolute)
                            {
                                IsUpChargeAbsolute = false;
                                IsSpecifiedPrice = true;
                            }
                            IsUpChargePercentEnable = true;
                            IsHasPosition = true;
                            // The cost label shows the cost only for a positive cost.
                            if (CostPrice > 0)
                            {
                                // Example: cost 12.5 shows as "12.50" between the cost and above
                                // labels.
                                CostPriceText = string.Format(ResourcesHelper.GetResource("Res_CostPrice") + "({0})" + ResourcesHelper.GetResource("Res_Above"), CostPrice.ToString("F2"));
                            }
                            else
                            {
                                CostPriceText = ResourcesHelper.GetResource("Res_AboveCostPrice");
                            }
                        }
                        OnSymbolChangedEvent?.Invoke(MoniterSymbolFull);
                    }
                });
            }

        }
        #endregion

    }
}
