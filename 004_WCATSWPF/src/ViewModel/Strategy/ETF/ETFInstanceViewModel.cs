/*
 * A WPF view model for one ETF arbitrage strategy instance, premium or discount by ETFSubType. The
 * constructor loads order and price settings from ETFUIShowSettings. Once the instance has an ID
 * and a symbol and should be shown, TryQueryExtraInfo subscribes market data and starts a
 * half-second timer that refreshes limits, the dynamic cash difference and the run-log scroll.
 * Edits to price types, ticks or offsets pass through a 200 ms combo delay and a 50 ms polling
 * timer, which waits for 500 ms of quiet before DoUpdatePrice sends "updatePrice" through
 * DoArbAction to CATSETFArbAdapter. Status changes drive the lifecycle: Stopped unsubscribes and
 * hides, any other status shows. Static helpers GetTargetAmount, GetVWAP, CalcFee and GetPNL walk
 * the order book and compute fee-adjusted profit, and the view and its run log can float into
 * separate windows.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DordeRo;
using DordeRo.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFInstanceViewModel : StrategyInstanceViewModel, ICloseable, IFloatable
    {
        public bool IsEtfETFInstanceFirstLoad { get; set; } = true;
        // 设置订单最大罚单量
        private bool _IsSetMaxSingleVolForOrderETF = false;
        public bool IsSetMaxSingleVolForOrderETF { get => _IsSetMaxSingleVolForOrderETF; set => this.UpdateProperty(ref _IsSetMaxSingleVolForOrderETF, value); }
        // 单个订单最大量
        private double _MaxSingleVolForOrderETF = double.NaN;
        /// <summary>
        /// Starts as NaN and is replaced in the constructor by
        /// ETFUIShowSettings.GetMaxSingleVolForOrderETF, so the NaN only lasts until construction
        /// finishes.
        /// </summary>
        public double MaxSingleVolForOrderETF { get => _MaxSingleVolForOrderETF; set => this.UpdateProperty(ref _MaxSingleVolForOrderETF, value); }
        // 报单拆单数
        private double _MaxSplitOrderCnt = double.NaN;
        /// <summary>
        /// Also NaN until the constructor reads ETFUIShowSettings.GetMaxSplitOrderCnt.
        /// </summary>
        public double MaxSplitOrderCnt { get => _MaxSplitOrderCnt; set => this.UpdateProperty(ref _MaxSplitOrderCnt, value); }
        // 买入评价置信度
        private bool _IsSetBuyEvaluateRate = false;
        public bool IsSetBuyEvaluateRate { get => _IsSetBuyEvaluateRate; set => this.UpdateProperty(ref _IsSetBuyEvaluateRate, value); }
        /// <summary>
        /// The 95 default is replaced in the constructor by ETFUIShowSettings.GetBuyEvaluateRate.
        /// </summary>
        private double _BuyEvaluateRate = 95;
        public double BuyEvaluateRate { get => _BuyEvaluateRate; set => this.UpdateProperty(ref _BuyEvaluateRate, value); }

        //部分成交后追价重报
        private bool _IsSendContinueIfPartFilled = false;
        public bool IsSendContinueIfPartFilled { get => _IsSendContinueIfPartFilled; set => this.UpdateProperty(ref _IsSendContinueIfPartFilled, value); }

        private bool _IsSetPriceOffsetValue = false;
        public bool IsSetPriceOffsetValue { get => _IsSetPriceOffsetValue; set => this.UpdateProperty(ref _IsSetPriceOffsetValue, value); }
        // 成分股现金替代涨跌幅比例限制
        private bool _IsPriceLimitPercent = false;
        public bool IsPriceLimitPercent { get => _IsPriceLimitPercent; set => this.UpdateProperty(ref _IsPriceLimitPercent, value); }
        private double _PriceLimitPercent = double.NaN;
        public double PriceLimitPercent { get => _PriceLimitPercent; set => this.UpdateProperty(ref _PriceLimitPercent, value); }
        private double _PriceLimitTickSize = double.NaN;
        public double PriceLimitTickSize { get => _PriceLimitTickSize; set => this.UpdateProperty(ref _PriceLimitTickSize, value); }
        /// <summary>
        /// Set once in the constructor before anything else. It picks the premium or discount
        /// branch for tick defaults and saved config, the ArbTypeText resource key, and the book
        /// side that GetEstimatePnl walks.
        /// </summary>
        public Enum_ETFFlag ETFSubType { get; set; }
        private bool _IsCrossMarketETF = false;
        /// <summary>
        /// Filled by TryQueryExtraInfo from CheckIsCrossMarketETF once the ETF info query returns.
        /// </summary>
        public bool IsCrossMarketETF
        {
            get { return _IsCrossMarketETF; }
            set
            {
                if (_IsCrossMarketETF != value)
                {
                    _IsCrossMarketETF = value;
                    OnPropertyChanged("IsCrossMarketETF");
                }
            }
        }
        /// <summary>
        /// The 0.001 default holds until TryQueryExtraInfo reads the "ETF_FEE" system parameter
        /// under the key "ETF_" plus SymbolFull. Any change raises a notification that
        /// ETFInstanceViewModel_PropertyChanged turns into a backend update and a copy to other
        /// instances on the same symbol.
        /// </summary>
        private double _FundCompanyFeeRate = 0.001;
        public double FundCompanyFeeRate
        {
            get
            {
                return _FundCompanyFeeRate;
            }
            set
            {
                // This equality guard ends the fan-out. When another instance copies the value
                // back to this one, it is already equal, so no second notification goes out.
                if (_FundCompanyFeeRate != value)
                {
                    _FundCompanyFeeRate = value;
                    OnPropertyChanged("FundCompanyFeeRate");
                }
            }
        }

        /// <summary>
        /// Both placeholders hold the same dash. LoadLimitInfo compares CreationLimit and
        /// RedemptionLimit against _DefaultQtyStr to decide whether a real limit is available
        /// before it divides by it.
        /// </summary>
        protected const string _DefaultQtyStr = "——";
        protected const string _DefaultStr = "——";
        /// <summary>
        /// Holds the creation limit as a count of creation units formatted with "N0", or the dash
        /// when LoadLimitInfo finds no usable limit.
        /// </summary>
        private string creationLimit = _DefaultQtyStr;
        public string CreationLimit
        {
            get { return creationLimit; }
            set
            {
                if (creationLimit != value)
                {
                    creationLimit = value;
                    OnPropertyChanged("CreationLimit");
                }
            }
        }
        /// <summary>
        /// Counted in creation units, not shares. LoadLimitInfo divides the raw value by the
        /// creation/redemption unit.
        /// </summary>
        private long openInterest = 0;
        public long OpenInterest
        {
            get { return openInterest; }
            set
            {
                if (openInterest != value)
                {
                    openInterest = value;
                    OnPropertyChanged("OpenInterest");
                }
            }
        }
        /// <summary>
        /// Despite its name, this holds a fraction (0.6 for 60%), because LoadLimitInfo divides
        /// volume by the limit without scaling by 100.
        /// </summary>
        private double realTimeSubscriptionPercentage = 0;
        public double RealTimeSubscriptionPercentage
        {
            get { return realTimeSubscriptionPercentage; }
            set
            {
                if (realTimeSubscriptionPercentage != value)
                {
                    realTimeSubscriptionPercentage = value;
                    OnPropertyChanged("RealTimeSubscriptionPercentage");
                }
            }
        }
        private string redemptionLimit = _DefaultQtyStr;
        public string RedemptionLimit
        {
            get { return redemptionLimit; }
            set
            {
                if (redemptionLimit != value)
                {
                    redemptionLimit = value;
                    OnPropertyChanged("RedemptionLimit");
                }
            }
        }
        private long prevOpenInterest = 0;
        public long PrevOpenInterest
        {
            get { return prevOpenInterest; }
            set
            {
                if (prevOpenInterest != value)
                {
                    prevOpenInterest = value;
                    OnPropertyChanged("PrevOpenInterest");
                }
            }
        }
        private double realTimeRedemptionPercentage = 0;
        public double RealTimeRedemptionPercentage
        {
            get { return realTimeRedemptionPercentage; }
            set
            {
                if (realTimeRedemptionPercentage != value)
                {
                    realTimeRedemptionPercentage = value;
                    OnPropertyChanged("RealTimeRedemptionPercentage");
                }
            }
        }
        /// <summary>
        /// Both views are built in the constructor from the same reversed resource list. IsTicks
        /// comes from PriceParamIndex, not from the view's current position.
        /// </summary>
        public ICollectionView PriceParamView { get; private set; }
        public ICollectionView ReplacePriceParamView { get; private set; }
        private ETFInfoViewModel _ETFInfo;
        public ETFInfoViewModel ETFInfo
        {
            get { return _ETFInfo; }
            set
            {
                if (_ETFInfo != value)
                {
                    _ETFInfo = value;
                    OnPropertyChanged("ETFInfo");
                }
            }
        }
        private ETFExpectEarningItemViewModel _ETFEarning;
        public ETFExpectEarningItemViewModel ETFEarning
        {
            get { return _ETFEarning; }
            set
            {
                if (_ETFEarning != value)
                {
                    _ETFEarning = value;
                    OnPropertyChanged("ETFEarning");
                }
            }
        }
        private bool _IsShowFiveBidAskItems = true;
        public bool IsShowFiveBidAskItems
        {
            get { return _IsShowFiveBidAskItems; }
            set
            {
                if (_IsShowFiveBidAskItems != value)
                {
                    _IsShowFiveBidAskItems = value;
                    OnPropertyChanged("IsShowFiveBidAskItems");
                    // The choice is saved at once as "5" or "10" under the bid/ask item-count
                    // setting, so later views pick it up.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Stock_BidAskShowItemCount, value ? "5" : "10");
                }
            }
        }
        private ETFArbitrageBalanceViewModel _ArbBalanceViewModel;
        public ETFArbitrageBalanceViewModel ArbBalanceViewModel
        {
            get { return _ArbBalanceViewModel; }
            set
            {
                if (_ArbBalanceViewModel != value)
                {
                    _ArbBalanceViewModel = value;
                    OnPropertyChanged("ArbBalanceViewModel");
                }
            }
        }
        private CommonMDViewModel _MDViewModel;
        public CommonMDViewModel MDViewModel
        {
            get { return _MDViewModel; }
            set
            {
                if (_MDViewModel != value)
                {
                    _MDViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }
        private BidAskBookViewModel _bbViewModel;
        public BidAskBookViewModel BBViewModel
        {
            get { return _bbViewModel; }
            set
            {
                if (_bbViewModel != value)
                {
                    _bbViewModel = value;
                    OnPropertyChanged("BBViewModel");
                }
            }
        }
        private string _RelationSymbol = string.Empty;
        /// <summary>
        /// Static, so every instance shares one cache keyed by SymbolFull. SymbolChanged reads it,
        /// and LoadRelationSymbol fills it so a symbol is only queried once per process.
        /// </summary>
        private static Dictionary<string, string> _DicRelationSymbol = new Dictionary<string, string>();
        public string RelationSymbol
        {
            get { return _RelationSymbol; }
            set { this.UpdateProperty(ref _RelationSymbol, value); }
        }
        private bool _IsTicks = false;
        public bool IsTicks
        {
            get { return _IsTicks; }
            set { this.UpdateProperty(ref _IsTicks, value); }
        }
        private bool _IsReplaceTicks = false;
        public bool IsReplaceTicks
        {
            get { return _IsReplaceTicks; }
            set { this.UpdateProperty(ref _IsReplaceTicks, value); }
        }
        /// <summary>
        /// Index 0 means the offset is given in ticks. PriceParamView_PropertyChanged derives
        /// IsTicks from this value.
        /// </summary>
        private int _PriceParamIndex = 0;
        public int PriceParamIndex
        {
            get { return _PriceParamIndex; }
            set
            {
                if (_PriceParamIndex != value)
                {
                    _PriceParamIndex = value;
                    OnPropertyChanged("PriceParamIndex");
                }
            }
        }
        private int _ReplacePriceParamIndex = 0;
        public int ReplacePriceParamIndex
        {
            get { return _ReplacePriceParamIndex; }
            set
            {
                this.UpdateProperty(ref _ReplacePriceParamIndex, value);
            }
        }

        /// <summary>
        /// Entered as a percent. DoUpdatePrice divides by 100 before sending, so 0.5 goes out as a
        /// ratio of 0.0050.
        /// </summary>
        private double _HundredPriceOffsetPercent = 0;
        public double HundredPriceOffsetPercent
        {
            get { return _HundredPriceOffsetPercent; }
            set { this.UpdateProperty(ref _HundredPriceOffsetPercent, value); }
        }
        private double _HundredReplacePriceOffsetPercent = 0;
        public double HundredReplacePriceOffsetPercent
        {
            get { return _HundredReplacePriceOffsetPercent; }
            set { this.UpdateProperty(ref _HundredReplacePriceOffsetPercent, value); }
        }
        /// <summary>
        /// The constructor seeds this from the premium or discount ETF tick setting.
        /// ArbParam_PropertyChanged resets it to 0 when an absolute ETF price is switched on.
        /// </summary>
        private int _PriceTicks = 0;
        public int PriceTicks
        {
            get { return _PriceTicks; }
            set { this.UpdateProperty(ref _PriceTicks, value); }
        }
        private int _ReplacePriceTicks = 0;
        public int ReplacePriceTicks
        {
            get { return _ReplacePriceTicks; }
            set { this.UpdateProperty(ref _ReplacePriceTicks, value); }
        }

        private ICommand _SetPriceCommand;
        public ICommand SetPriceCommand
        {
            get
            {
                // The price is applied only when the parameter is a double and ArbParam wants an
                // absolute ETF price. NaN is ignored so the current price is not wiped. Setting
                // ETFPrice reaches ArbParam_PropertyChanged, which schedules a debounced price
                // update.
                return _SetPriceCommand ?? (_SetPriceCommand = new RelayCommand(param =>
                {
                    if (param is double price && ArbParam.IsNeedETFPrice)
                    {
                        if (!double.IsNaN(price))
                        {
                            ArbParam.ETFPrice = price;
                        }
                    }
                }));
            }
        }
        private ICommand _SetCountCommand;
        public ICommand SetCountCommand
        {
            get
            {
                return _SetCountCommand ?? (_SetCountCommand = new RelayCommand(param => { }));
            }
        }

        private string etfQty = _DefaultQtyStr;
        public string EtfQty
        {
            get { return etfQty; }
            set
            {
                if (etfQty != value)
                {
                    etfQty = value;
                    OnPropertyChanged("EtfQty");
                }
            }
        }
        private string preIncome = _DefaultStr;
        public string PreIncome
        {
            get { return preIncome; }
            set
            {
                if (preIncome != value)
                {
                    preIncome = value;
                    OnPropertyChanged("PreIncome");
                }
            }
        }
        private string fixIncome = _DefaultStr;
        public string FixIncome
        {
            get { return fixIncome; }
            set
            {
                if (fixIncome != value)
                {
                    fixIncome = value;
                    OnPropertyChanged("FixIncome");
                }
            }
        }
        private string estimatePNL;
        public string EstimatePNL
        {
            get { return estimatePNL; }
            set
            {
                if (estimatePNL != value)
                {
                    estimatePNL = value;
                    OnPropertyChanged("EstimatePNL");
                }
            }
        }
        private string estimatePNLNoFee;
        public string EstimatePNLNoFee
        {
            get { return estimatePNLNoFee; }
            set
            {
                if (estimatePNLNoFee != value)
                {
                    estimatePNLNoFee = value;
                    OnPropertyChanged("EstimatePNLNoFee");
                }
            }
        }
        private string preIncomeBuy1 = _DefaultStr;
        public string PreIncomeBuy1
        {
            get { return preIncomeBuy1; }
            set
            {
                if (preIncomeBuy1 != value)
                {
                    preIncomeBuy1 = value;
                    OnPropertyChanged("PreIncomeBuy1");
                }
            }
        }
        /// <summary>
        /// Mirrors the global float-PNL setting. The constructor seeds it, and
        /// ETFInstanceViewModel_CheckFloatPNLChanged keeps it in step with ETFHelper broadcasts.
        /// </summary>
        private bool showPreIncomeBuy1;
        public bool ShowPreIncomeBuy1
        {
            get { return showPreIncomeBuy1; }
            set
            {
                if (showPreIncomeBuy1 != value)
                {
                    showPreIncomeBuy1 = value;
                    OnPropertyChanged("ShowPreIncomeBuy1");
                }
            }
        }
        private bool showPreIncomeBuyChk;
        public bool ShowPreIncomeBuyChk
        {
            get { return showPreIncomeBuyChk; }
            set
            {
                if (showPreIncomeBuyChk != value)
                {
                    showPreIncomeBuyChk = value;
                    OnPropertyChanged("ShowPreIncomeBuyChk");
                }
            }
        }
        /// <summary>
        /// Created in the constructor for the current subtype. Its PropertyChanged handler decides
        /// when price changes must be pushed to the backend.
        /// </summary>
        private ETFArbParamViewModel _ArbParam;
        public ETFArbParamViewModel ArbParam
        {
            get { return _ArbParam; }
            set
            {
                if (_ArbParam != value)
                {
                    _ArbParam = value;
                    OnPropertyChanged("ArbParam");
                }
            }
        }
        private bool _IsCheckCreateETF;
        public bool IsCheckCreateETF
        {
            get { return _IsCheckCreateETF; }
            set
            {
                if (_IsCheckCreateETF != value)
                {
                    _IsCheckCreateETF = value;
                    OnPropertyChanged("IsCheckCreateETF");
                }
            }
        }
        private bool _IsCheckRedeemETF;
        public bool IsCheckRedeemETF
        {
            get { return _IsCheckRedeemETF; }
            set
            {
                if (_IsCheckRedeemETF != value)
                {
                    _IsCheckRedeemETF = value;
                    OnPropertyChanged("IsCheckRedeemETF");
                }
            }
        }
        /// <summary>
        /// Loaded from saved config on the first full GetPNLText call, and only for the premium
        /// subtype.
        /// </summary>
        private bool _IsCheckPlaceUpStopStocks;
        public bool IsCheckPlaceUpStopStocks
        {
            get { return _IsCheckPlaceUpStopStocks; }
            set { this.UpdateProperty(ref _IsCheckPlaceUpStopStocks, value); }
        }
        private bool _IsSTStocksCashReplace;
        public bool IsSTStocksCashReplace
        {
            get { return _IsSTStocksCashReplace; }
            set { this.UpdateProperty(ref _IsSTStocksCashReplace, value); }
        }
        private int _LogBalanceStatisSelectedIndex;
        public int LogBalanceStatisSelectedIndex
        {
            get { return _LogBalanceStatisSelectedIndex; }
            set
            {
                if (_LogBalanceStatisSelectedIndex != value)
                {
                    _LogBalanceStatisSelectedIndex = value;
                    OnPropertyChanged("LogBalanceStatisSelectedIndex");
                }
            }
        }
        private StrategyRunLogViewModel _SelectedRunLogItem;
        public StrategyRunLogViewModel SelectedRunLogItem
        {
            get { return _SelectedRunLogItem; }
            set
            {
                if (_SelectedRunLogItem != value)
                {
                    _SelectedRunLogItem = value;
                    OnPropertyChanged("SelectedRunLogItem");
                }
            }
        }
        private bool _IsRunLogAutoScrollToLast = true;
        public bool IsRunLogAutoScrollToLast
        {
            get { return _IsRunLogAutoScrollToLast; }
            set
            {
                if (_IsRunLogAutoScrollToLast != value)
                {
                    _IsRunLogAutoScrollToLast = value;
                    OnPropertyChanged("IsRunLogAutoScrollToLast");
                    // Turning auto-scroll back on forces one scroll even if the item count has not
                    // changed since the last scroll, so the grid jumps to the newest entry at
                    // once.
                    if (_IsRunLogAutoScrollToLast)
                    {
                        TryScrollLogToLast(true);
                    }
                }
            }
        }
        private bool _IsJustShowImportantRunLog;
        public bool IsJustShowImportantRunLog
        {
            get { return _IsJustShowImportantRunLog; }
            set
            {
                if (_IsJustShowImportantRunLog != value)
                {
                    _IsJustShowImportantRunLog = value;
                    OnPropertyChanged("IsJustShowImportantRunLog");
                    // The filter is re-applied right away. RunLogsView replacements also reapply
                    // it through ETFInstanceViewModel_PropertyChanged.
                    UpdateRunlogViewFilter();
                }
            }
        }
        /// <summary>
        /// Changes the log view's filter under its SyncObject lock and inside DeferRefresh, so the
        /// filter, the live-filtering flag and the property list take effect in one refresh. With
        /// the flag on, only entries of Level 3 pass. "Level" is registered for live filtering so
        /// an entry whose Level changes after insertion is re-checked. With the flag off, the
        /// filter is removed. Does nothing while RunLogsView is null.
        /// </summary>
        private void UpdateRunlogViewFilter()
        {
            if (RunLogsView != null)
            {
                lock (RunLogsView.SyncObject)
                {
                    using (RunLogsView.DeferRefresh())
                    {
                        RunLogsView.IsLiveFiltering = IsJustShowImportantRunLog;
                        RunLogsView.LiveFilteringProperties.Clear();
                        if (IsJustShowImportantRunLog)
                        {
                            RunLogsView.LiveFilteringProperties.Add("Level");
                            RunLogsView.Filter = item => item is StrategyRunLogViewModel log && log.Level == 3;
                        }
                        else
                        {
                            RunLogsView.Filter = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Lets TryQueryExtraInfo subscribe data even when the instance is not both shown and
        /// locally created. Status Stopped clears it.
        /// </summary>
        private bool _IsForceToShow;
        public bool IsForceToShow
        {
            get { return _IsForceToShow; }
            set
            {
                if (_IsForceToShow != value)
                {
                    _IsForceToShow = value;
                    OnPropertyChanged("IsForceToShow");
                }
            }
        }
        /// <summary>
        /// Together with NeedToShow, this decides whether TryQueryExtraInfo subscribes market data.
        /// A change reruns that check.
        /// </summary>
        private bool _IsLocalCreatedInstance;
        public bool IsLocalCreatedInstance
        {
            get { return _IsLocalCreatedInstance; }
            set
            {
                if (_IsLocalCreatedInstance != value)
                {
                    _IsLocalCreatedInstance = value;
                    OnPropertyChanged("IsLocalCreatedInstance");
                }
            }
        }
        private string _ClientInfo = string.Empty;
        public string ClientInfo
        {
            get { return _ClientInfo; }
            set
            {
                if (_ClientInfo != value)
                {
                    _ClientInfo = value;
                    OnPropertyChanged("ClientInfo");
                }
            }
        }
        private bool _IsFloating;
        public bool IsFloating
        {
            get { return _IsFloating; }
            set
            {
                if (_IsFloating != value)
                {
                    _IsFloating = value;
                    OnPropertyChanged("IsFloating");
                }
            }
        }
        private bool _IsCalcPnlUseFee;
        public bool IsCalcPnlUseFee
        {
            get { return _IsCalcPnlUseFee; }
            set
            {
                if (_IsCalcPnlUseFee != value)
                {
                    _IsCalcPnlUseFee = value;
                    OnPropertyChanged("IsCalcPnlUseFee");
                }
            }
        }
        private bool _SHCreationRedemptionLimitUseCJL;
        public bool SHCreationRedemptionLimitUseCJL
        {
            get { return _SHCreationRedemptionLimitUseCJL; }
            set
            {
                if (_SHCreationRedemptionLimitUseCJL != value)
                {
                    _SHCreationRedemptionLimitUseCJL = value;
                    OnPropertyChanged("SHCreationRedemptionLimitUseCJL");
                }
            }
        }
        public bool IsFirstFiltered { get; set; }

        /// <summary>
        /// Set by RunlogAddingCommand or by the floating log window. TryScrollLogToLast only uses
        /// it while the grid's DataContext is this instance, so a grid reused for another instance
        /// is left alone.
        /// </summary>
        private DataGrid _LogDataGrid;
        /// <summary>
        /// Located by LoadCommand as the element named "_priceinput" inside the loaded grid. It
        /// stays null if that element is not found.
        /// </summary>
        public DoubleUpDown priceInput;

        private ICommand _LoadCommand;
        public ICommand LoadCommand
        {
            get
            {
                return _LoadCommand ?? (_LoadCommand = new RelayCommand(param =>
                {
                    if (param is Grid grid)
                    {
                        priceInput = WPFHelper.FindElement<DoubleUpDown>(grid, "_priceinput");
                    }
                }));
            }
        }
        private ICommand _UnLoadCommand;
        public ICommand UnLoadCommand
        {
            get
            {
                return _UnLoadCommand ?? (_UnLoadCommand = new RelayCommand(param => { }));
            }
        }
        private ICommand _RunlogAddingCommand;
        public ICommand RunlogAddingCommand
        {
            get
            {
                return _RunlogAddingCommand ?? (_RunlogAddingCommand = new RelayCommand(param =>
                {
                    _LogDataGrid = param as DataGrid;
                }));
            }
        }
        private ICommand _InstanceIDCopyCommand;
        public ICommand InstanceIDCopyCommand
        {
            get
            {
                return _InstanceIDCopyCommand ?? (_InstanceIDCopyCommand = new RelayCommand(param =>
                {
                    // Copies InstanceID to the clipboard and shows a notice that closes itself
                    // after 1000 ms.
                    Clipboard.SetDataObject(InstanceID);
                    WPFMessageBox.ShowTimeout(null, InstanceID, ResourcesHelper.GetResource("Res_CopySucceeded"), 1000, true, false);
                }));
            }
        }
        private ICommand _SetFundCompanyFeeRateCommand;
        public ICommand SetFundCompanyFeeRateCommand
        {
            get
            {
                // Opens a modal dialog seeded with the current rate. Confirming saves only a
                // changed rate, under group "ETF_FEE" and key "ETF_" plus SymbolFull. The local
                // property is updated only when the save returns code 0, so a failed save keeps
                // the old rate and shows the server message on the dispatcher. The width depends
                // on the UI language.
                return _SetFundCompanyFeeRateCommand ?? (_SetFundCompanyFeeRateCommand = new RelayCommand(param =>
                {
                    var feeRateVM = new ETFFundCompanyFeeRateSetViewModel(FundCompanyFeeRate);
                    var window = new DefaultWindow
                    {
                        Title = ResourcesHelper.GetResource("Res_SettingTransactionFeeRateOfFundCompany"),
                        Content = feeRateVM,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        ResizeMode = ResizeMode.NoResize,
                        Width = LocalizationHelper.Singleton.IsChs ? 320 : 360,
                        Height = 180
                    };
                    // Once the window is loaded, focus goes to the element named "_fee" so the
                    // user can type at once. Nothing happens if it is absent.
                    window.Loaded += (o, e) =>
                    {
                        FrameworkElement feeInput = WPFHelper.FindElement<FrameworkElement>(window, "_fee");
                        if (feeInput != null)
                        {
                            feeInput.Focus();
                        }
                    };
                    feeRateVM.RequestClose += (o, s) =>
                    {
                        window.Close();
                    };
                    feeRateVM.ConfirmEvent += async (o, e) =>
                    {
                        // The sender is the dialog's view model, so the confirmed rate is read
                        // from it rather than from the captured feeRateVM.
                        double feeRate = (o as ETFFundCompanyFeeRateSetViewModel).FeeRate;
                        if (feeRate != FundCompanyFeeRate)
                        {
                            Dictionary<string, string> paramDic = new Dictionary<string, string>();
                            string key = "ETF_" + SymbolFull;
                            paramDic[key] = feeRate.ToString();
                            CRetVal<int> ret = await CATSAwaitAdapter.SaveSystemParam("ETF_FEE", paramDic, false);
                            if (ret.nRetCode == 0)
                            {
                                // Assigning here raises FundCompanyFeeRate, which pushes the rate
                                // to the running backend instance and to other views of the same
                                // ETF.
                                FundCompanyFeeRate = feeRate;
                            }
                            else
                            {
                                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToSetTransactionFeeRateOfFundCompany", WordsType.Space | WordsType.Colon) + ret.sErrorMsg,
                                                       ResourcesHelper.GetResource("Res_Remind"), true);
                                }));
                            }
                        }
                    };
                    // ShowDialog blocks until the dialog's RequestClose closes the window.
                    window.ShowDialog();
                }));
            }
        }
        private ICommand _OpenCashDifferenceDetailsCommand;
        public ICommand OpenCashDifferenceDetailsCommand
        {
            get
            {
                // A fresh ETFInfoViewModel replaces ETFInfo, which is also what LoadLimitInfo and
                // the P&L code read. The query callback writes into _Item, the same object passed
                // to ETFDetailedListViewModel, so the detail view sees the callback's values
                // whenever it runs. The window is modal and owned by the main window.
                return _OpenCashDifferenceDetailsCommand ?? (_OpenCashDifferenceDetailsCommand = new RelayCommand(param =>
                {
                    ETFInfo = new ETFInfoViewModel(SymbolFull);
                    ETFInfo.QueryInfo(o =>
                    {
                        _Item.symbol = o.FundId_ss;
                        _Item.date = o.TradingDay;
                        _Item.esticash = o.EstimateCashComponent.ToString("0.00");
                        _Item.cashdif = o.CashComponent.ToString("0.00");
                        _Item.components = o.Components;
                    });
                    var detailVM = new ETFDetailedListViewModel(_Item, SymbolFull, true);
                    new DefaultWindow
                    {
                        Title = ResourcesHelper.GetResource("Res_Check") + ResourcesHelper.GetResource("Res_CashDifferenceDetails") + "---" + SymbolFull,
                        ShowInTaskbar = false,
                        WindowState = WindowState.Normal,
                        ResizeMode = ResizeMode.CanResize,
                        Width = LocalizationHelper.Singleton.IsZh ? 750 : 850,
                        Height = 600,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Padding = new Thickness(0, 0, 0, 0),
                        Content = detailVM
                    }.ShowDialog();
                }));
            }
        }

        /// <summary>
        /// Shared by both price-parameter combo boxes. A change to either one restarts the same 200
        /// ms delay.
        /// </summary>
        private DispatcherTimer _comboDelayTimer;
        /// <summary>
        /// True while a combo change waits for its 200 ms delay. ThisPropertyChanged clears it when
        /// an offset edit takes over the pending update.
        /// </summary>
        private bool _isComboWaiting;
        /// <summary>
        /// Created lazily by OperateUpdatePriceTimer and then only enabled or disabled. It polls
        /// every 50 ms for the end of the 500 ms quiet period.
        /// </summary>
        private DispatcherTimer _UpdatePriceTimer;

        /// <summary>
        /// Edits to the four offset properties restart the quiet period before a price update. If a
        /// combo change is still waiting, its delay timer is cancelled, because the update it would
        /// schedule is scheduled here anyway. The constructor subscribes this handler last, so its
        /// own initial PriceTicks and ReplacePriceTicks assignments do not schedule an update.
        /// </summary>
        private void ThisPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PriceTicks" || e.PropertyName == "HundredPriceOffsetPercent" || e.PropertyName == "HundredReplacePriceOffsetPercent" || e.PropertyName == "ReplacePriceTicks")
            {
                if (_isComboWaiting)
                {
                    _comboDelayTimer?.Stop();
                    _isComboWaiting = false;
                    OperateUpdatePriceTimer(true);
                    return;
                }
                OperateUpdatePriceTimer(true);

            }
        }
        /// <summary>
        /// Runs on every CurrentChanged of the ETF price-parameter view. It sets IsTicks from
        /// PriceParamIndex, then restarts the shared 200 ms delay. Each new change within 200 ms
        /// restarts the delay, so only the last selection schedules an update. When the delay
        /// finally ticks, it stops itself, clears the waiting flag and starts the price-update
        /// debounce.
        /// </summary>
        private void PriceParamView_PropertyChanged()
        {
            if (PriceParamView != null)
            {
                IsTicks = PriceParamIndex == 0;
                if (_comboDelayTimer != null) _comboDelayTimer.Stop();                                  
                // The timer and its Tick handler are created only once. Later calls reuse it, so
                // the handler is never attached twice.
                if (_comboDelayTimer == null)
                {
                    _comboDelayTimer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromMilliseconds(200)
                    };
                    _comboDelayTimer.Tick += (s, args) =>
                    {
                        _comboDelayTimer.Stop();
                        _isComboWaiting = false;
                        OperateUpdatePriceTimer(true);
                    };
                }                
                _comboDelayTimer?.Start();
                _isComboWaiting = true;
            }
        }
        /// <summary>
        /// Same flow as PriceParamView_PropertyChanged for the replacement-stock side. It sets
        /// IsReplaceTicks from ReplacePriceParamIndex and shares the same delay timer, so changes
        /// on either side fold into one update.
        /// </summary>
        private void ReplacePriceParamView_PropertyChanged()
        {
            if (ReplacePriceParamView != null)
            {
                IsReplaceTicks = ReplacePriceParamIndex == 0;
                if (_comboDelayTimer != null) _comboDelayTimer.Stop();
                if (_comboDelayTimer == null)
                {
                    _comboDelayTimer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromMilliseconds(200)
                    };
                    _comboDelayTimer.Tick += (s, args) =>
                    {
                        _comboDelayTimer.Stop();
                        _isComboWaiting = false;
                        OperateUpdatePriceTimer(true);
                    };
                }
                _comboDelayTimer?.Start();
                _isComboWaiting = true;
            }
        }
        /// <summary>
        /// Order matters here. ArbParam exists before its handler is attached. The instance
        /// handlers and the ETFHelper broadcasts are wired before the saved settings are loaded.
        /// The combo views are positioned before CurrentChanged is subscribed, and
        /// ThisPropertyChanged comes last so that loading defaults schedules no price update.
        /// </summary>
        public ETFInstanceViewModel(Enum_ETFFlag etfFlag) : base(StrategyType.ETFArbitrage)
        {
            this.ETFSubType = etfFlag;
            this.ArbParam = new ETFArbParamViewModel(this.ETFSubType);
            this.ArbParam.PropertyChanged += ArbParam_PropertyChanged;
            this.PropertyChanged += ETFInstanceViewModel_PropertyChanged;
            this.RequestClosing += ETFInstanceViewModel_RequestClosing;
            this.FloatRequest += ETFInstanceViewModel_FloatRequest;
            this.ExecStatisDataUpdateEvent += ETFInstanceViewModel_ExecStatisDataUpdateEvent;
            this.SymbolFullChanged += SymbolChanged;
            ETFHelper.GetInstance().CalcPnlUseFeeChanged += ETFInstanceViewModel_CalcPnlUseFeeChanged;
            ETFHelper.GetInstance().ShowPNLChkChanged += ETFInstanceViewModel_ShowPNLChkChanged;
            ETFHelper.GetInstance().CheckFloatPNLChanged += ETFInstanceViewModel_CheckFloatPNLChanged;
            ETFHelper.GetInstance().SHCreationRedemptionLimitUseCJLChanged += ETFInstanceViewModel_SHCreationRedemptionLimitUseCJLChanged;
            this.ShowPreIncomeBuyChk = ETFUIShowSettings.GetShowFloatPNLChk();
            this.ShowPreIncomeBuy1 = ETFViewModel.CheckFloatPNL;
            this.IsCalcPnlUseFee = ETFUIShowSettings.GetIsCalcPnlUseFee();
            this.SHCreationRedemptionLimitUseCJL = ETFUIShowSettings.GetSHCreationRedemptionLimitUseCJL();
            // 订单最大罚单量
            this.IsSetMaxSingleVolForOrderETF = ETFUIShowSettings.IsMaxSingleVolForOrderETF();
            this.MaxSingleVolForOrderETF = ETFUIShowSettings.GetMaxSingleVolForOrderETF();
            //部分成交后追价重报
            this.IsSendContinueIfPartFilled = ETFUIShowSettings.GetSendContinueIfPartFilled();
            // 成分股现金替代涨跌幅比例限制
            this.IsPriceLimitPercent = ETFUIShowSettings.IsSetPriceLimitPercent();
            this.PriceLimitPercent = ETFUIShowSettings.GetPriceLimitPercent();
            this.PriceLimitTickSize = ETFUIShowSettings.GetPriceLimitTickSize();
            // 买入评价置信度
            this.IsSetBuyEvaluateRate = ETFUIShowSettings.IsBuyEvaluateRate();
            this.BuyEvaluateRate = ETFUIShowSettings.GetBuyEvaluateRate();
            // 报单拆单数
            this.MaxSplitOrderCnt = ETFUIShowSettings.GetMaxSplitOrderCnt();
            this.IsSetPriceOffsetValue = ETFUIShowSettings.GetIsSetPriceOffsetValue();
            // Premium instances read the premium tick settings; every other subtype reads the
            // discount ones.
            if (this.ETFSubType == Enum_ETFFlag.Premium)
            {
                this.PriceTicks = ETFUIShowSettings.GetPremiumETFTicksValue();
                this.ReplacePriceTicks = ETFUIShowSettings.GetPremiumStockTicksValue();
            }
            else
            {
                this.PriceTicks = ETFUIShowSettings.GetDiscountETFTicksValue();
                this.ReplacePriceTicks = ETFUIShowSettings.GetDiscountStockTicksValue();
            }
            // The resource string is split on "|" and reversed. The resulting array is shared by
            // both views, so both list the same choices in the same order.
            var items = ResourcesHelper.GetResource(PortfolioCommon.PRICE_TYPE_PARAM_CN).Split("|".ToCharArray()).Reverse().ToArray();
            this.PriceParamView = new ListCollectionViewEx(items);
            this.ReplacePriceParamView = new ListCollectionViewEx(items);
            // Both views start at position 0 before CurrentChanged handlers exist, so this first
            // positioning does not start the combo delay timer.
            PriceParamView.MoveCurrentToPosition(0);
            ReplacePriceParamView.MoveCurrentToPosition(0);
            PriceParamView.CurrentChanged += (o, e) => { PriceParamView_PropertyChanged(); };
            ReplacePriceParamView.CurrentChanged += (o, e) => { ReplacePriceParamView_PropertyChanged(); };
            PropertyChanged += ThisPropertyChanged;
        }

        /// <summary>
        /// Follows the global ETFHelper broadcast so every instance uses the same Shanghai limit
        /// source.
        /// </summary>
        private void ETFInstanceViewModel_SHCreationRedemptionLimitUseCJLChanged(bool shCRLimitChk)
        {
            SHCreationRedemptionLimitUseCJL = shCRLimitChk;
        }
        private void ETFInstanceViewModel_CheckFloatPNLChanged(bool checkFloatPNL)
        {
            ShowPreIncomeBuy1 = checkFloatPNL;
        }
        private void ETFInstanceViewModel_ShowPNLChkChanged(bool shoPNLChk)
        {
            ShowPreIncomeBuyChk = shoPNLChk;
        }
        /// <summary>
        /// The broadcast is ignored while the instance has no ID or is Stopped. Only initialized,
        /// non-stopped instances take the new flag, and each one logs the change with its ID.
        /// GetPNL reads ETFUIShowSettings directly, so this property affects only what binds to it.
        /// </summary>
        private void ETFInstanceViewModel_CalcPnlUseFeeChanged(bool calcPnlUseFee)
        {
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(InstanceID))
            {
                return;
            }
            if (Status == StrategyStatus.Stopped)
            {
                return;
            }
            IsCalcPnlUseFee = calcPnlUseFee;
            WHelper.AppendEventLog(LogLevel.Info, $"CalcPnlUseFeeChanged:{InstanceID},{calcPnlUseFee}");
        }
        /// <summary>
        /// Uses the shared cache when it already holds the symbol; otherwise it starts an
        /// asynchronous lookup. An empty or blank symbol leaves RelationSymbol unchanged.
        /// </summary>
        private void SymbolChanged(object sender, EventArgs args)
        {
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(SymbolFull))
            {
                if (!_DicRelationSymbol.ContainsKey(SymbolFull))
                {
                    LoadRelationSymbol();
                    return;
                }
                RelationSymbol = _DicRelationSymbol[SymbolFull];
            }
        }
        /// <summary>
        /// Runs the lookup on a thread-pool task. Single quotes in the symbol are doubled before
        /// the symbol is placed in the query, and the date bounds use today's yyyyMMdd. Each
        /// returned row with at least one column overwrites RelationSymbol, so the last row wins
        /// and is cached under SymbolFull. Nothing happens if no FD manager is available. A nonzero
        /// return code is logged on the dispatcher.
        /// </summary>
        private async void LoadRelationSymbol()
        {
            await Task.Run(async () =>
            {
                string today = DateTime.Now.ToString("yyyyMMdd");
                string symbol = SymbolFull?.Replace("'", "''");
                string sqlBase = $"select s_info_ralatedcode from RalatedSecuritiesCode where s_info_windcode='{symbol}' and s_relation_typcode='115003001'"
                                 + $"and s_info_effective_dt<='{today}' and(s_info_invalid_dt>='{today}' or s_info_invalid_dt is null)";
                List<string> paramNames = new List<string>();
                List<string> paramValues = new List<string>();
                CATSBizManager_CSharp.CATSBizManager fdBizManager = await ExteneralDataHelper.getFDBizManager();
                if (fdBizManager != null)
                {
                    CRetVal<CATSFDData> ret = await CATSAwaitAdapter.QueryFDData(sqlBase, paramNames, paramValues, fdBizManager);
                    if (ret?.nRetCode == 0)
                    {
                        if (ret.retVal.TableData != null && ret.retVal.TableData.Count > 0)
                        {
                            for (int i = 0; i < ret.retVal.TableData.Count; i++)
                            {
                                List<string> row = ret.retVal.TableData[i];
                                if (row.Count > 0)
                                {
                                    // This assignment runs on the worker task, not on the UI
                                    // thread.
                                    RelationSymbol = row[0];
                                    _DicRelationSymbol[SymbolFull] = RelationSymbol;
                                }
                            }
                        }
                    }
                    else
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"QueryFDData:{ret?.nRetCode}-{ret?.sErrorMsg}");
                        }));
                    }
                }
            });
        }
        /// <summary>
        /// Hosts this view model in a new non-modal window whose title is bound to DisplayName, so
        /// a rename updates the title. IsFloating stays true until the window closes. RequestClose
        /// and UnfloatRequest both close the window, returning the view to its docked host.
        /// </summary>
        private void ETFInstanceViewModel_FloatRequest(object sender, FloatEventArgs args)
        {
            ETFInstanceViewModel instance = this;
            Window window = new DefaultWindow
            {
                Padding = new Thickness(0, 0, 0, 0),
                ShowInTaskbar = true,
                ShowActivated = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = instance
            };
            Binding titleBinding = new Binding
            {
                Source = instance,
                Path = new PropertyPath("DisplayName")
            };
            window.SetBinding(Window.TitleProperty, titleBinding);
            IsFloating = true;
            window.Loaded += (a, b) =>
            {
                window.Activate();
            };
            window.Closed += (a, b) =>
            {
                IsFloating = false;
            };
            instance.RequestClose += (o, arg) =>
            {
                window.Close();
            };
            instance.UnfloatRequest += (o, arg) =>
            {
                window.Close();
            };
            window.Show();
        }
        /// <summary>
        /// Debounces price updates. Enabling stamps the current time and starts or re-enables the
        /// 50 ms timer. Each tick checks whether 500 ms have passed since the last stamp; if so, it
        /// disables the timer and sends the update once. For edits at t=0 and t=300 ms, the update
        /// goes out on the first tick at or after t=800 ms. Disabling leaves the stamp alone. A
        /// call with false before the timer exists does nothing.
        /// </summary>
        private void OperateUpdatePriceTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (bEnable)
                {
                    _LatestUpdatePriceTime = DateTime.Now;
                }
                if (_UpdatePriceTimer == null)
                {
                    if (bEnable)
                    {
                        _UpdatePriceTimer = new DispatcherTimer();
                        _UpdatePriceTimer.Interval = TimeSpan.FromMilliseconds(50);
                        _UpdatePriceTimer.Tick += (sender, arg) =>
                        {
                            if ((DateTime.Now - _LatestUpdatePriceTime).TotalMilliseconds >= 500)
                            {
                                OperateUpdatePriceTimer(false);
                                // The timer is disabled before the send, so a slow or failing send
                                // cannot trigger a second update from the same burst of edits.
                                DoUpdatePrice("Res_UpdatePriceParameters");
                            }
                        };
                        _UpdatePriceTimer.Start();
                    }
                }
                else
                {
                    _UpdatePriceTimer.IsEnabled = bEnable;
                }
            }
        }
        /// <summary>
        /// When an absolute ETF price becomes required, ETFPrice is seeded from the last price, or
        /// from the previous close when the last price is 0. A NaN last price leaves ETFPrice as it
        /// was. The tick and percent offsets are reset so the absolute price is not shifted.
        /// Turning the option off sets ETFPrice to 0. Price-type changes always schedule an update;
        /// ETFPrice changes schedule one only while an absolute price is in use.
        /// </summary>
        private void ArbParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsNeedETFPrice")
            {
                if (ArbParam.IsNeedETFPrice)
                {
                    CATSBizManager_CSharp.CATSBizMarketData marketData = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(SymbolFull);
                    if (marketData != null && !double.IsNaN(marketData.m_dblLastPrice))
                    {
                        if (marketData.m_dblLastPrice != 0)
                        {
                            // Setting ETFPrice re-enters this handler with "ETFPrice" while
                            // IsNeedETFPrice is true, which schedules the debounced update.
                            ArbParam.ETFPrice = marketData.m_dblLastPrice;
                        }
                        else
                        {
                            CATSBizManager_CSharp.Commodity commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
                            if (commodity != null && commodity.m_dblPrevClose != 0)
                            {
                                ArbParam.ETFPrice = commodity.m_dblPrevClose;
                            }
                        }
                    }
                    HundredPriceOffsetPercent = 0;
                    PriceTicks = 0;
                    return;
                }
                ArbParam.ETFPrice = 0;
                return;
            }
            if (e.PropertyName == "PriceType_ETF")
            {
                OperateUpdatePriceTimer(true);
                return;
            }
            if (e.PropertyName == "PriceType_Stock")
            {
                OperateUpdatePriceTimer(true);
                return;
            }
            if (e.PropertyName == "ETFPrice" && ArbParam.IsNeedETFPrice)
            {
                OperateUpdatePriceTimer(true);
            }
        }
        /// <summary>
        /// Takes a snapshot of the statistics rows under the view's lock, then counts outside it.
        /// Rows for the ETF itself and rows with Tradeside "G" or "F" are removed, leaving
        /// component rows. A row counts as finished at CompletePercent of 1 or more. For example,
        /// 50 remaining rows with 42 finished give Finish 42, Total 50 and Remain 8. If no rows
        /// remain, the three counts keep their previous values.
        /// </summary>
        private void ETFInstanceViewModel_ExecStatisDataUpdateEvent(object sender, EventArgs e)
        {
            if (ExecStatisDataView != null)
            {
                List<StrategyExecStatisDataViewModel> statisItems;
                lock (ExecStatisDataView.SyncObject)
                {
                    statisItems = ExecStatisDataView.Cast<StrategyExecStatisDataViewModel>().ToList();
                }
                statisItems.RemoveAll(x => x.SymbolFull == SymbolFull || x.Tradeside == "G" || x.Tradeside == "F");
                if (statisItems.Count > 0)
                {
                    FinishStockNum = statisItems.Count(x => x.CompletePercent >= 1);
                    TotalStockNum = statisItems.Count;
                    RemainStockNum = TotalStockNum - FinishStockNum;
                }
            }
        }
        private int _TotalStockNum;
        public int TotalStockNum
        {
            get { return _TotalStockNum; }
            set
            {
                if (_TotalStockNum != value)
                {
                    _TotalStockNum = value;
                    OnPropertyChanged("TotalStockNum");
                }
            }
        }
        private int _FinishStockNum;
        public int FinishStockNum
        {
            get { return _FinishStockNum; }
            set
            {
                if (_FinishStockNum != value)
                {
                    _FinishStockNum = value;
                    OnPropertyChanged("FinishStockNum");
                }
            }
        }
        private int _RemainStockNum;
        public int RemainStockNum
        {
            get { return _RemainStockNum; }
            set
            {
                if (_RemainStockNum != value)
                {
                    _RemainStockNum = value;
                    OnPropertyChanged("RemainStockNum");
                }
            }
        }
        private DispatcherTimer _PNLRefreshTimer;
        /// <summary>
        /// Creates the 0.5 s timer on first use; later calls only re-enable it. StopRefreshPNLTimer
        /// disables it without discarding it, so a restart reuses the same timer and handler.
        /// </summary>
        private void StartRefreshPNLTimer()
        {
            if (_PNLRefreshTimer == null)
            {
                _PNLRefreshTimer = new DispatcherTimer();
                _PNLRefreshTimer.Tick += _IPNLRefreshTimer_Tick;
                _PNLRefreshTimer.Interval = TimeSpan.FromSeconds(0.5);
                _PNLRefreshTimer.IsEnabled = true;
                _PNLRefreshTimer.Start();
            }
            else
            {
                _PNLRefreshTimer.IsEnabled = true;
            }
        }
        private void StopRefreshPNLTimer()
        {
            if (_PNLRefreshTimer != null)
            {
                _PNLRefreshTimer.IsEnabled = false;
            }
        }
        /// <summary>
        /// Each half-second tick, in this order: applies saved config on the first call that has
        /// the needed data, refreshes the dynamic cash difference, scrolls the log if new entries
        /// arrived, and recomputes the creation and redemption figures. The string from GetPNLText
        /// is not used here.
        /// </summary>
        private void _IPNLRefreshTimer_Tick(object sender, EventArgs e)
        {
            GetPNLText();
            SetDynamicCashDiffEx();
            TryScrollLogToLast(false);
            LoadLimitInfo();
        }
        /// <summary>
        /// Shows limits in creation units: a limit of 5,000,000 shares with a unit of 1,000,000
        /// displays "5". A nonpositive limit or unit shows the dash. Shanghai symbols with the CJL
        /// option use Cjsl.HandCount times 100 as shares for both interest fields. For example,
        /// 30,000 hands with a unit of 1,000,000 give 3, and against a 5,000,000 limit give 0.6.
        /// Other cases use the market data's open interest and previous open interest. Any
        /// exception is logged and the values stay as they were.
        /// </summary>
        public void LoadLimitInfo()
        {
            if (MDViewModel != null && ETFInfo != null)
            {
                try
                {
                    long unit = ETFInfo.CreationRedemptionUnit;
                    CreationLimit = ETFInfo.CreationLimit > 0 && ETFInfo.CreationRedemptionUnit > 0
                        ? (ETFInfo.CreationLimit / ETFInfo.CreationRedemptionUnit).ToString("N0") : _DefaultQtyStr;
                    RedemptionLimit = ETFInfo.RedemptionLimit > 0 && ETFInfo.CreationRedemptionUnit > 0
                        ? (ETFInfo.RedemptionLimit / ETFInfo.CreationRedemptionUnit).ToString("N0") : _DefaultQtyStr;
                    if (SymbolFull.EndsWith("SH") && SHCreationRedemptionLimitUseCJL)
                    {
                        // A zero or negative unit, or missing Cjsl data, yields 0 instead of
                        // dividing.
                        long cjlQty = unit <= 0 || MDViewModel.Cjsl == null ? 0 : MDViewModel.Cjsl.HandCount * 100 / unit;
                        OpenInterest = cjlQty;
                        PrevOpenInterest = cjlQty;
                        RealTimeSubscriptionPercentage = CreationLimit == _DefaultQtyStr || MDViewModel.Cjsl == null ? 0 : MDViewModel.Cjsl.HandCount * 100d / ETFInfo.CreationLimit;
                        RealTimeRedemptionPercentage = RedemptionLimit == _DefaultQtyStr || MDViewModel.Cjsl == null ? 0 : MDViewModel.Cjsl.HandCount * 100d / ETFInfo.RedemptionLimit;
                    }
                    else
                    {
                        OpenInterest = MDViewModel.OpenInterest == null || unit <= 0 ? 0 : (long)MDViewModel.OpenInterest.Value / unit;
                        PrevOpenInterest = MDViewModel.PrevOpenInterest == null || unit <= 0 ? 0 : (long)MDViewModel.PrevOpenInterest.Value / unit;
                        // The guard tests the unit-count OpenInterest, but the numerator is the
                        // raw share value, so the ratio is shares over the share limit.
                        RealTimeSubscriptionPercentage = OpenInterest <= 0 || CreationLimit == _DefaultQtyStr ? 0 : MDViewModel.OpenInterest.Value / ETFInfo.CreationLimit;
                        RealTimeRedemptionPercentage = PrevOpenInterest <= 0 || RedemptionLimit == _DefaultQtyStr ? 0 : MDViewModel.PrevOpenInterest.Value / ETFInfo.RedemptionLimit;
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, ex.ToString());
                }
            }
        }
        /// <summary>
        /// Item count at the last scroll. Non-forced calls compare against it to tell whether new
        /// log rows arrived.
        /// </summary>
        private long LatestScrollItemsCount { get; set; }
        /// <summary>
        /// Scrolls only when auto-scroll is on, a grid is attached and bound to this instance, and
        /// the log view exists. Timer-driven calls scroll only when the grid's item count has
        /// changed since the last scroll, so the user's selection is not taken over every half
        /// second. Forced calls scroll whenever the grid has items. The newest log becomes the
        /// selected item, and the last row is brought into view.
        /// </summary>
        private void TryScrollLogToLast(bool force = false)
        {
            if (IsRunLogAutoScrollToLast && _LogDataGrid != null && RunLogsView != null && _LogDataGrid.DataContext == this)
            {
                int count = _LogDataGrid.Items.Count;
                if (count > 0 && (force || LatestScrollItemsCount != count))
                {
                    SelectedRunLogItem = LatestRunLog;
                    LatestScrollItemsCount = count;
                    _LogDataGrid.ScrollIntoView(_LogDataGrid.Items[count - 1]);
                }
            }
        }
        /// <summary>
        /// Returns a resource key, not display text. Callers pass it through
        /// ResourcesHelper.GetResource.
        /// </summary>
        public string ArbTypeText
        {
            get
            {
                return ETFSubType == Enum_ETFFlag.Premium ? "Res_Spill" : "Res_Fracture";
            }
        }

        /// <summary>
        /// Reused by OpenCashDifferenceDetailsCommand. Each query callback overwrites its fields
        /// for the current symbol.
        /// </summary>
        private ETFHisOrderItem _Item = new ETFHisOrderItem();
        /// <summary>
        /// Stamp of the latest price-related edit. The update timer waits until it is 500 ms old.
        /// </summary>
        private DateTime _LatestUpdatePriceTime = DateTime.MinValue;
        /// <summary>
        /// Guards _UpdatePriceTimer creation and _LatestUpdatePriceTime in OperateUpdatePriceTimer.
        /// </summary>
        private object _TimerLock = new object();
        private string _TabTitle = string.Empty;
        public string TabTitle
        {
            get { return _TabTitle; }
            set
            {
                if (_TabTitle != value)
                {
                    _TabTitle = value;
                    OnPropertyChanged("TabTitle");
                }
            }
        }

        /// <summary>
        /// Asks the user before the tab closes. Only Yes stops the backend strategy and hides the
        /// instance; any other answer leaves the strategy running.
        /// </summary>
        private void ETFInstanceViewModel_RequestClosing(object sender, EventArgs e)
        {
            string message = $"{ResourcesHelper.GetResource("Res_ClosingTheCurrentTabWillStopTheBackendStrategyInstance", WordsType.Comma)}"
                             + $"{ResourcesHelper.GetResource("Res_AreYouSureYouWantToClose", WordsType.Space)}"
                             + $"{WHelper.GetCommodityName(SymbolFull)}[{ResourcesHelper.GetResource(ArbTypeText)}]"
                             + $"{ResourcesHelper.GetResource("Res_DoYou", WordsType.QuestionMark)}";
            if (WPFMessageBox.Show(message, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
            {
                return;
            }
            DoOperation(StrategyOperationType.Stop, null);
            NeedToShow = false;
        }
        public bool NeedToWriteLog { get; set; }
        /// <summary>
        /// Central reaction to this instance's own property changes. Identity and visibility
        /// changes retry the market-data setup. Status drives subscribe or unsubscribe. View
        /// replacements get their sort and filter re-applied. A fee-rate change is pushed to the
        /// backend and copied to matching views.
        /// </summary>
        private void ETFInstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InstanceID" || e.PropertyName == "SymbolFull" || e.PropertyName == "IsLocalCreatedInstance"
                || e.PropertyName == "NeedToShow" || e.PropertyName == "IsForceToShow")
            {
                // TryQueryExtraInfo posts to the dispatcher and checks its own conditions, so
                // calling it for each of these five properties is harmless once ETFInfo is set.
                TryQueryExtraInfo();
                if (e.PropertyName == "SymbolFull")
                {
                    TabTitle = WHelper.GetCommodityName(SymbolFull) + "[" + ResourcesHelper.GetResource(ArbTypeText) + "]";
                }
            }
            else if (e.PropertyName == "Status")
            {
                // A stopped instance is hidden, its refresh timer is paused, and its ETF quote and
                // book are unsubscribed and cleared, so later ticks skip work that needs
                // MDViewModel.
                if (Status == StrategyStatus.Stopped)
                {
                    NeedToShow = false;
                    IsForceToShow = false;
                    StopRefreshPNLTimer();
                    if (MDViewModel != null)
                    {
                        CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                        MDViewModel = null;
                    }
                    if (BBViewModel != null)
                    {
                        CATSCommonMDAdapter.UnSubBidAsk(BBViewModel);
                        BBViewModel = null;
                    }
                }
                else
                {
                    // Setting NeedToShow raises its own change, which comes back here and calls
                    // TryQueryExtraInfo.
                    NeedToShow = true;
                }
            }
            else if (e.PropertyName == "ExecStatisDataView")
            {
                if (ExecStatisDataView != null)
                {
                    lock (ExecStatisDataView.SyncObject)
                    {
                        using (ExecStatisDataView.DeferRefresh())
                        {
                            // Live ascending sort by CompletePercent keeps the least complete rows
                            // at the top as fills arrive.
                            ExecStatisDataView.IsLiveSorting = true;
                            ExecStatisDataView.SortDescriptions.Clear();
                            ExecStatisDataView.SortDescriptions.Add(new SortDescription("CompletePercent", ListSortDirection.Ascending));
                        }
                    }
                }
            }
            else if (e.PropertyName == "RunLogsView")
            {
                // Posted to the dispatcher so the filter is applied after the new view is fully in
                // place.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateRunlogViewFilter();
                }));
            }
            else if (e.PropertyName == "LatestRunLog")
            {
                NeedToWriteLog = true;
            }
            else if (e.PropertyName == "FundCompanyFeeRate")
            {
                // The backend update goes through UpdateInstanceCommand with the same string that
                // DoUpdateInstance maps to DoUpdateFundCompanyFeeRate.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateInstanceCommand.Execute("updateFundCompanyFeeRate");
                }));
                // Other running, locally created instances on the same symbol, and self-trade
                // views showing this ETF, receive the same rate. Each copy raises their own
                // change, and the equality guard stops it from echoing back.
                ETFViewModel.GetLocalCreatedRunningETFArbInstance()
                    .Where(x => x.SymbolFull == SymbolFull && !ReferenceEquals(this, x))
                    .Select(x => x as ETFInstanceViewModel)
                    .ToList()
                    .ForEach(x => x.FundCompanyFeeRate = FundCompanyFeeRate);
                ETFSelfTradeViewModel.S_SelfTradeVMs
                    .Where(x => x.SelectedETF?.ETFSymbol == SymbolFull)
                    .ToList()
                    .ForEach(x => x.FundCompanyFeeRate = FundCompanyFeeRate);
            }
        }
        /// <summary>
        /// Runs on the dispatcher after the current change has finished. It acts only once an ID
        /// and symbol exist and ETFInfo is still null, so it sets up at most once per ETFInfo. It
        /// also needs either a shown, locally created instance or IsForceToShow. It subscribes the
        /// ETF quote and book, starts the refresh timer, creates the balance view, queries ETF
        /// info, and takes the expected-earnings entry for the symbol.
        /// </summary>
        private void TryQueryExtraInfo()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!string.IsNullOrEmpty(InstanceID) && !string.IsNullOrEmpty(SymbolFull) && ETFInfo == null)
                {
                    if ((NeedToShow && IsLocalCreatedInstance) || IsForceToShow)
                    {
                        MDViewModel = CATSCommonMDAdapter.SubCommonMD(SymbolFull);
                        BBViewModel = CATSCommonMDAdapter.SubBidAsk(SymbolFull);
                        StartRefreshPNLTimer();
                        ArbBalanceViewModel = new ETFArbitrageBalanceViewModel(InstanceID);
                        ArbBalanceViewModel.SubExtendedAlgoInstance();
                        ETFInfo = new ETFInfoViewModel(SymbolFull);
                        ETFInfo.QueryInfo(async etf =>
                        {
                            OnPropertyChanged("ETFInfo");
                            ArbBalanceViewModel.ETFInfo = ETFInfo;
                            IsCrossMarketETF = CheckIsCrossMarketETF(ETFInfo);
                            string key = "ETF_" + SymbolFull;
                            CRetVal<Dictionary<string, string>> ret = await CATSAwaitAdapter.QuerySystemParamDic("ETF_FEE", key);
                            if (ret.nRetCode == 0)
                            {
                                Dictionary<string, string> paramDic = ret.retVal;
                                if (paramDic.ContainsKey(key))
                                {
                                    FundCompanyFeeRate = ExtensionMethods.ToDouble(paramDic[key], FundCompanyFeeRate);
                                }
                            }
                        });
                        ETFEarning = CATSAdapter.CATSETFExpectEarningAdapter.GetETFExpectEarnings().FirstOrDefault(x => x.SymbolFull == SymbolFull);
                    }
                }
            }));
        }

        private UIPrice _UpStopMarketValue = new UIPrice(double.NaN) { NAString = "——" };
        public UIPrice UpStopMarketValue { get => _UpStopMarketValue; set => this.UpdateProperty(ref _UpStopMarketValue, value); }
        private UIPrice _DownStopMarketValue = new UIPrice(double.NaN) { NAString = "——" };
        public UIPrice DownStopMarketValue { get => _DownStopMarketValue; set => this.UpdateProperty(ref _DownStopMarketValue, value); }
        /// <summary>
        /// Lets GetPNLText apply saved config only once, on the first call where market data,
        /// expected earnings and ETF info with a positive unit are all available.
        /// </summary>
        private bool _FirstLoad = true;
        /// <summary>
        /// Caches of component subscriptions keyed by SymbolFull. unSubMD releases everything in
        /// both.
        /// </summary>
        private Dictionary<string, CommonMDViewModel> MDDict = new Dictionary<string, CommonMDViewModel>();
        private Dictionary<string, BidAskBookViewModel> BBBookDict = new Dictionary<string, BidAskBookViewModel>();
        /// <summary>
        /// These start true and turn false once a batch call finds nothing new to subscribe, so
        /// later refreshes skip the batch step.
        /// </summary>
        private bool needToSubMD = true;
        private bool needToSubBBBook = true;
        /// <summary>
        /// Gates component subscriptions and their use in the cash-difference and estimate code. It
        /// is set once from config and system parameters in GetPNLText.
        /// </summary>
        private bool _SubRealMD;
        public bool SubRealMD
        {
            get { return _SubRealMD; }
            set
            {
                if (_SubRealMD != value)
                {
                    _SubRealMD = value;
                    OnPropertyChanged("SubRealMD");
                }
            }
        }
        private UIPrice _StopMarketValue = new UIPrice(double.NaN) { NAString = "——" };
        public UIPrice StopMarketValue { get => _StopMarketValue; set => this.UpdateProperty(ref _StopMarketValue, value); }
        public bool IsSELREVEXAccount
        {
            get
            {
                return WHelper.IsSELREVEXStockAcct(AccountType) || WHelper.IsSELREVEXCreditAcct(AccountType);
            }
        }

        /// <summary>
        /// Applies saved GUI config once, then always returns the dash placeholder. SubRealMD is
        /// enabled only when its config value is present and not "0" and the system parameter
        /// "ALGO.ETFArbitrage.ShowSubRealMD" exists. For the other settings, "0" means false and
        /// any other non-blank value means true. Blank entries keep the constructor defaults.
        /// </summary>
        private string GetPNLText()
        {
            CATSBizManager_CSharp.CATSBizMarketData marketData = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(this.SymbolFull);
            ETFExpectEarningItemViewModel expectData = CATSAdapter.CATSETFExpectEarningAdapter.GetETFExpectEarnings().FirstOrDefault(x => x.SymbolFull == SymbolFull);
            if (marketData != null && expectData != null && ETFInfo != null && ETFInfo.CreationRedemptionUnit > 0)
            {
                if (_FirstLoad)
                {
                    if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_SubRealMD)))
                    {
                        SubRealMD = GlobalHelper.GetInstance().GlobalSystemParam.ContainsKey("ALGO.ETFArbitrage.ShowSubRealMD") &&
                                        WHelper.GetConfigByKey(SettingConst.GUI_ETF_SubRealMD, "") != "0" ? true : false;
                    }
                    if (ETFSubType == Enum_ETFFlag.Premium)
                    {
                        if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumPriceTypeETF)))
                        {
                            // Setting the price types raises ArbParam changes, which schedule a
                            // debounced price update with the restored values.
                            ArbParam.PriceType_ETF = WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumPriceTypeETF);
                        }
                        if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumPriceTypeStock)))
                        {
                            ArbParam.PriceType_Stock = WHelper.GetConfigByKey(SettingConst.GUI_ETF_PremiumPriceTypeStock);
                        }
                        if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_AutoPlaceETFPurchase)))
                        {
                            IsCheckCreateETF = WHelper.GetConfigByKey(SettingConst.GUI_ETF_AutoPlaceETFPurchase) == "0" ? false : true;
                        }
                        if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_PlaceUpStopStocks)))
                        {
                            IsCheckPlaceUpStopStocks = WHelper.GetConfigByKey(SettingConst.GUI_ETF_PlaceUpStopStocks) == "0" ? false : true;
                        }
                        if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_STStockCashReplace)))
                        {
                            IsSTStocksCashReplace = WHelper.GetConfigByKey(SettingConst.GUI_ETF_STStockCashReplace) == "0" ? false : true;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountPriceTypeETF)))
                        {
                            ArbParam.PriceType_ETF = WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountPriceTypeETF);
                        }
                        if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountPriceTypeStock)))
                        {
                            ArbParam.PriceType_Stock = WHelper.GetConfigByKey(SettingConst.GUI_ETF_DiscountPriceTypeStock);
                        }
                        if (!string.IsNullOrWhiteSpace(WHelper.GetConfigByKey(SettingConst.GUI_ETF_AutoPlaceETFRedeem)))
                        {
                            IsCheckRedeemETF = WHelper.GetConfigByKey(SettingConst.GUI_ETF_AutoPlaceETFRedeem) == "0" ? false : true;
                        }
                    }
                }
                // Cleared only inside the data check, so the config load waits until the required
                // data has arrived.
                _FirstLoad = false;
             
            }           
            return _DefaultQtyStr;

        }
        /// <summary>
        /// Requests only symbols not already in MDDict and stores each returned view model under
        /// its own SymbolFull. When every requested symbol is already cached, needToSubMD turns
        /// false so callers stop asking. Symbols the adapter does not return stay out of the cache
        /// and are requested again next time. Nothing happens while SubRealMD is off.
        /// </summary>
        private void batchSubMD(List<string> symbols)
        {
            if (this.SubRealMD)
            {
                List<string> symbolsToSub = new List<string>();
                symbols.ForEach(x =>
                {
                    if (!MDDict.ContainsKey(x))
                    {
                        symbolsToSub.Add(x);
                    }
                });
                if (symbolsToSub.Count > 0)
                {
                    List<CommonMDViewModel> equityIndexMDVMS = CATSQueryMDAdapter.BatchSubCommonMD(symbolsToSub);
                    equityIndexMDVMS?.ForEach(x =>
                    {
                        if (x is CommonMDViewModel vm)
                        {
                            MDDict[vm.SymbolFull] = vm;
                        }
                    });
                }
                else
                {
                    needToSubMD = false;
                }
            }
        }
        /// <summary>
        /// Maps components to their symbols and reuses the symbol overload, including its SubRealMD
        /// check and caching.
        /// </summary>
        private void batchSubMD(List<ETFComponentViewModel> components)
        {
            if (this.SubRealMD)
            {
                List<string> symbolsToSub = new List<string>();
                components.ForEach(x => symbolsToSub.Add(x.SymbolFull));
                batchSubMD(symbolsToSub);
            }
        }
        /// <summary>
        /// Same caching scheme as batchSubMD, but for bid/ask books in BBBookDict. needToSubBBBook
        /// turns false once nothing new needs subscribing.
        /// </summary>
        private void batchSubBBBook(List<string> symbols)
        {
            if (this.SubRealMD)
            {
                List<string> symbolsToSub = new List<string>();
                symbols.ForEach(x =>
                {
                    if (!BBBookDict.ContainsKey(x))
                    {
                        symbolsToSub.Add(x);
                    }
                });
                if (symbolsToSub.Count > 0)
                {
                    List<BidAskBookViewModel> bbVMS = CATSQueryMDAdapter.BatchSubBidAsk(symbolsToSub);
                    bbVMS?.ForEach(x =>
                    {
                        if (x is BidAskBookViewModel vm)
                        {
                            BBBookDict[vm.SymbolFull] = vm;
                        }
                    });
                }
                else
                {
                    needToSubBBBook = false;
                }
            }
        }
        private void batchSubBBBook(List<ETFComponentViewModel> components)
        {
            if (this.SubRealMD)
            {
                List<string> symbolsToSub = new List<string>();
                components.ForEach(x => symbolsToSub.Add(x.SymbolFull));
                batchSubBBBook(symbolsToSub);
            }
        }
        /// <summary>
        /// Estimates arbitrage P&amp;L for one creation unit. The ETF side is the VWAP of up to 10
        /// book levels, limited by the configured ETF price type; the discount subtype walks asks,
        /// any other walks bids. The stock side is the expected buy or sell DIOPV. With SubRealMD
        /// on, component prices for the fee calculation come from the first valid bid (discount) or
        /// ask level, then the last price, then the previous close. Returns NaN when data is
        /// missing or either price is 0 or NaN.
        /// </summary>
        private double GetEstimatePnl(bool isDiscount)
        {
            CATSBizManager_CSharp.CATSBizMarketData marketData = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(this.SymbolFull);
            var pnl = double.NaN;
            ETFExpectEarningItemViewModel expectData = ETFInfo == null ? null : CATSAdapter.CATSETFExpectEarningAdapter.GetETFExpectEarnings().FirstOrDefault(x => x.SymbolFull == ETFInfo.ETFSymbol);
            if (marketData != null && expectData != null && ETFInfo != null && ETFInfo.CreationRedemptionUnit > 0 && ETFInfo.Components != null)
            {
                int pkCount = 0;
                double vwap = GetVWAP(this.ETFSubType == Enum_ETFFlag.Discount, ETFInfo.CreationRedemptionUnit, 10,
                                        GetETFPriceValue(marketData, ArbParam.PriceType_ETF), BBViewModel, out pkCount);
                double diopv = isDiscount ? expectData.BuyDIOPV : expectData.SellDIOPV;
                if (!double.IsNaN(vwap) && vwap != 0 && !double.IsNaN(diopv) && diopv != 0)
                {
                    Dictionary<string, double> priceDic = new Dictionary<string, double>();
                    double downStopMarketValue = 0;
                    double upStopMarketValue = 0;
                    if (this.SubRealMD)
                    {
                        if (needToSubBBBook)
                        {
                            batchSubBBBook(ETFInfo.Components);
                        }
                        if (needToSubMD)
                        {
                            batchSubMD(ETFInfo.Components);
                        }
                        ETFInfo.Components.ForEach(x =>
                        {
                            if (BBBookDict.ContainsKey(x.SymbolFull))
                            {
                                var viewModel = BBBookDict[x.SymbolFull];
                                if (viewModel != null)
                                {
                                    for (var k = 0; k < viewModel.BidBookItems.Count; k++)
                                    {
                                        // The loop bound is the bid list's count for both sides.
                                        var item = isDiscount ? viewModel.BidBookItems[k] : viewModel.AskBookItems[k];
                                        if (item != null && item.Price != null && !item.Price.IsNaN)
                                        {
                                            priceDic[x.SymbolFull] = item.Price.Value;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (MDDict.ContainsKey(x.SymbolFull))
                            {
                                var viewModel = MDDict[x.SymbolFull];
                                if (viewModel != null)
                                {
                                    // Up-stop and down-stop totals are summed here as locals only;
                                    // the DownStopMarketValue and UpStopMarketValue properties are
                                    // not changed.
                                    if (viewModel.IsDownStop && viewModel.Zjcj != null && !viewModel.Zjcj.IsNaN)
                                    {
                                        downStopMarketValue += x.Quantity * viewModel.Zjcj.Value;
                                    }
                                    else if (viewModel.IsUpStop && viewModel.Zjcj != null && !viewModel.Zjcj.IsNaN)
                                    {
                                        upStopMarketValue += x.Quantity * viewModel.Zjcj.Value;
                                    }
                                    if (!priceDic.ContainsKey(x.SymbolFull))
                                    {
                                        if (viewModel.Zjcj != null && !viewModel.Zjcj.IsNaN)
                                        {
                                            priceDic[x.SymbolFull] = viewModel.Zjcj.Value;
                                        }
                                        else if (viewModel.Zrsp != null && !viewModel.Zrsp.IsNaN)
                                        {
                                            priceDic[x.SymbolFull] = viewModel.Zrsp.Value;
                                        }
                                    }
                                }
                            }
                        });
                    }
                    pnl = GetPNL(isDiscount, vwap, diopv, ETFInfo, ETFViewModel.S_ETFFeeInfo, priceDic, FundCompanyFeeRate);
                }
            }
            return pnl;
        }
        /// <summary>
        /// Returns true when any component's extracted exchange differs from the ETF's. For
        /// example, an ETF extracted as SH with one component extracted as SZ returns true. A null
        /// ETF, missing or empty components, or an ETF whose exchange cannot be extracted returns
        /// false.
        /// </summary>
        public static bool CheckIsCrossMarketETF(ETFInfoViewModel etfInfo)
        {
            if (etfInfo == null || etfInfo.Components == null || etfInfo.Components.Count == 0)
            {
                return false;
            }
            //获取 etfInfo 的市场
            string exchange = WHelper.ExtractExchange(etfInfo.ETFSymbol);
            if (string.IsNullOrEmpty(exchange))
            {
                return false;
            }
            return etfInfo.Components.Exists(x => WHelper.ExtractExchange(x.SymbolFull) != exchange);
        }
        /// <summary>
        /// Adds each configured fee as its rate times its base and skips NaN rates. The two ETF GHF
        /// rates apply per ETF quantity; every other rate applies per amount. A non-NaN stockSxf
        /// argument replaces the configured STOCKSXF rate of its market, but only when that
        /// configured rate is itself non-NaN. SELLYHS applies for discount and BUYYHS otherwise, on
        /// both markets' stock amounts together. For example, discount, 1,000,000 of SH stock,
        /// STOCKSXF_SH 0.0002, SELLYHS 0.0005 and all others NaN gives 200 + 500 = 700. A null or
        /// unused feeInfo gives 0.
        /// </summary>
        private static double CalcFee(bool isDiscount, double shEtfAmount, double szEtfAmount, double shStockAmount, double szStockAmount,
                                        int shETFQty, int szETFQty, ETFFeeInfos feeInfo, double stockSxf_SH = double.NaN, double stockSxf_SZ = double.NaN)
        {
            if (feeInfo != null && feeInfo.IsUsed)
            {
                double fee = 0;
                if (!double.IsNaN(feeInfo.ETFGHF_SH))
                {
                    fee += shETFQty * feeInfo.ETFGHF_SH;
                }
                if (!double.IsNaN(feeInfo.ETFSXF_SH))
                {
                    fee += shEtfAmount * feeInfo.ETFSXF_SH;
                }
                if (!double.IsNaN(feeInfo.STOCKGHF_SH))
                {
                    fee += shStockAmount * feeInfo.STOCKGHF_SH;
                }
                if (!double.IsNaN(feeInfo.STOCKSXF_SH))
                {
                    fee += double.IsNaN(stockSxf_SH) ? shStockAmount * feeInfo.STOCKSXF_SH : shStockAmount * stockSxf_SH;
                }
                if (!double.IsNaN(feeInfo.ETFGHF_SZ))
                {
                    fee += szETFQty * feeInfo.ETFGHF_SZ;
                }
                if (!double.IsNaN(feeInfo.ETFSXF_SZ))
                {
                    fee += szEtfAmount * feeInfo.ETFSXF_SZ;
                }
                if (!double.IsNaN(feeInfo.STOCKGHF_SZ))
                {
                    fee += szStockAmount * feeInfo.STOCKGHF_SZ;
                }
                if (!double.IsNaN(feeInfo.STOCKSXF_SZ))
                {
                    fee += double.IsNaN(stockSxf_SZ) ? szStockAmount * feeInfo.STOCKSXF_SZ : szStockAmount * stockSxf_SZ;
                }
                if (isDiscount)
                {
                    if (!double.IsNaN(feeInfo.SELLYHS))
                    {
                        fee += (shStockAmount + szStockAmount) * feeInfo.SELLYHS;
                    }
                }
                else
                {
                    if (!double.IsNaN(feeInfo.BUYYHS))
                    {
                        fee += (shStockAmount + szStockAmount) * feeInfo.BUYYHS;
                    }
                }
                return fee;
            }
            return 0;
        }
        /// <summary>
        /// Gross P&amp;L is the price gap times the creation unit: (stock − ETF) for discount, (ETF
        /// − stock) otherwise. For example, discount with ETF 1.000, stock 1.002 and unit 1,000,000
        /// gives 2,000. Fees are deducted only when the global fee setting is on. Returns NaN when
        /// either price is 0 or NaN, etfInfo is null, or the unit is not positive.
        /// </summary>
        public static double GetPNL(bool isDiscount, double etfPrice, double stockPrice, ETFInfoViewModel etfInfo, ETFFeeInfos feeInfo,
                                    Dictionary<string, double> priceDic = null, double fundCompanyFeeRate = 0.001)
        {
            if (!double.IsNaN(etfPrice) && etfPrice != 0 && !double.IsNaN(stockPrice) && stockPrice != 0 && etfInfo != null && etfInfo.CreationRedemptionUnit > 0)
            {
                var pnl = isDiscount ? (stockPrice - etfPrice) * etfInfo.CreationRedemptionUnit : (etfPrice - stockPrice) * etfInfo.CreationRedemptionUnit;
                if (ETFUIShowSettings.GetIsCalcPnlUseFee())
                {
                    var etfAmount = etfPrice * etfInfo.CreationRedemptionUnit;
                    var stockAmount = stockPrice * etfInfo.CreationRedemptionUnit;
                    string exchange = WHelper.ExtractExchange(etfInfo.ETFSymbol);
                    if (priceDic != null)
                    {
                        // Components listed on the other exchange that are not must-cash
                        // substitutes are valued from priceDic. Symbols without a price count as
                        // 0.
                        List<ETFComponentViewModel> crossComponents = etfInfo.Components?.Where(x => (WHelper.ExtractExchange(x.SymbolFull) != exchange)
                            && ETFUtils.IsMustCashSubstitute_Real(x.CashSubstitute) == false).ToList() ?? new List<ETFComponentViewModel>();
                        if (crossComponents.Count > 0)
                        {
                            double crossAmount = 0;
                            crossComponents.ForEach(x =>
                            {
                                crossAmount += priceDic.ContainsKey(x.SymbolFull) ? priceDic[x.SymbolFull] * x.Quantity : 0;
                            });
                            // Cross-market value goes into the stock slot of the opposite market,
                            // with fundCompanyFeeRate replacing both stock SXF rates. That value
                            // is then removed from stockAmount so it is not charged again below.
                            double crossFee = exchange == "SH" ? CalcFee(isDiscount, 0, 0, 0, crossAmount, 0, 0, feeInfo, fundCompanyFeeRate, fundCompanyFeeRate)
                                                               : CalcFee(isDiscount, 0, 0, crossAmount, 0, 0, 0, feeInfo, fundCompanyFeeRate, fundCompanyFeeRate);
                            pnl -= crossFee;
                            stockAmount -= crossAmount;
                        }
                    }
                    var mustCashStockAmount = etfInfo.Components.Where(x => ETFUtils.IsMustCashSubstitute_Real(x.CashSubstitute))
                                     .Sum(x => x.CashSubstituteAmt);
                    stockAmount -= mustCashStockAmount; //剔除完全成分股替代
                    stockAmount -= etfInfo.EstimateCashComponent;//剔除差额现金替代
                    // The remaining stock amount and the full ETF amount are charged on the ETF's
                    // own market, with the creation unit as the ETF quantity.
                    var fee = exchange == "SH" ? CalcFee(isDiscount, etfAmount, 0, stockAmount, 0, etfInfo.CreationRedemptionUnit, 0, feeInfo, double.NaN, double.NaN)
                                : CalcFee(isDiscount, 0, etfAmount, 0, stockAmount, 0, etfInfo.CreationRedemptionUnit, feeInfo, double.NaN, double.NaN);
                    pnl -= fee;
                }
                return pnl;
            }
            return double.NaN;
        }

        /// <summary>
        /// Average fill price for targetQty, taken from GetTargetAmount's total amount. For
        /// example, a total of 1,001,400 for 1,000,000 gives 1.0014. NaN passes through.
        /// </summary>
        public static double GetVWAP(bool isBuy, long targetQty, int maxPKIndex, double limitPrice, BidAskBookViewModel ba, out int outPKIndex)
        {
            double sum = GetTargetAmount(isBuy, targetQty, maxPKIndex, limitPrice, ba, out outPKIndex);
            if (double.IsNaN(sum))
            {
                return double.NaN;
            }
            return sum / targetQty;
        }
        /// <summary>
        /// Walks up to maxPKIndex levels of asks (buy) or bids (sell), with each level's size
        /// scaled by the confidence setting and truncated. A level beyond limitPrice, or with a NaN
        /// price, stops the walk, and any remainder is priced at limitPrice. A NaN or zero quantity
        /// stops it at the previous price. Example: buy 1,000,000 at confidence 0.5 against asks
        /// 1.001×1,200,000 and 1.002×1,000,000 with a 1.005 limit. Level 1 fills 600,000 for
        /// 600,600 and level 2 fills 400,000 for 400,800, so the sum is 1,001,400 and outPKIndex is
        /// 2. A non-positive total returns NaN.
        /// </summary>
        public static double GetTargetAmount(bool isBuy, long targetQty, int maxPKIndex, double limitPrice, BidAskBookViewModel ba, out int outPKIndex)
        {
            double sum = double.NaN;
            outPKIndex = 0;
            // A null book, a nonpositive level count or a nonpositive target returns NaN with
            // outPKIndex 0.
            if (ba != null && maxPKIndex > 0 && targetQty > 0)
            {
                var books = isBuy ? ba.AskBookItems.ToList() : ba.BidBookItems.ToList();
                int count = 0;
                sum = 0;
                double price = double.NaN;
                var degreeOfConfidence = ETFUIShowSettings.GetDegreeOfConfidence();
                while (targetQty > 0 && count < maxPKIndex && count < books.Count)
                {
                    var subQty = books[count].Count != null && !books[count].Count.IsNaN ? books[count].Count.Value : double.NaN;
                    var subPrice = books[count].Price != null && !books[count].Price.IsNaN ? books[count].Price.Value : double.NaN;

                    if (isBuy && subPrice <= limitPrice || !isBuy && subPrice >= limitPrice)
                    {
                        if (double.IsNaN(subPrice) || double.IsNaN(subQty) || subQty == 0)
                        {
                            break;
                        }

                        // Truncating can give 0 for tiny levels, for example 1 share at 0.5. That
                        // level then adds nothing and the walk moves on.
                        var actQty = (long)(subQty * degreeOfConfidence);
                        sum += Math.Min(actQty, targetQty) * subPrice;
                        targetQty -= actQty;
                        targetQty = targetQty < 0 ? 0 : targetQty;
                        price = subPrice;

                        outPKIndex = count + 1;
                        count++;
                    }
                    else
                    {
                        price = limitPrice;
                        break;
                    }
                }
                // Only quantity left after the walk is priced here. A NaN limit fails both
                // comparisons, so the walk ends at once, price stays NaN, and the result is NaN.
                if (targetQty > 0 && !double.IsNaN(price))
                {
                    sum += targetQty * price;
                }
                if (sum <= 0)
                {
                    sum = double.NaN;
                }
            }
            return sum;
        }
        /// <summary>
        /// Maps a price-type resource key to the matching field of the ETF's market data; the
        /// absolute type returns ArbParam.ETFPrice. Any other key returns 0. As a buy-side limit, 0
        /// rejects every positive ask so the VWAP is NaN. As a sell-side limit, it accepts every
        /// bid.
        /// </summary>
        private double GetETFPriceValue(CATSBizManager_CSharp.CATSBizMarketData marketData, string priceTypeText)
        {
            if (priceTypeText == "Res_AbsoluteValue")
            {
                return ArbParam.ETFPrice;
            }
            else if (priceTypeText == "Res_PreviousClosingPrice")
            {
                return marketData.m_dblPrevClosePrice;
            }
            else if (priceTypeText == "Res_OpeningPrice")
            {
                return marketData.m_dblOpenPrice;
            }
            else if (priceTypeText == "Res_HighPrice")
            {
                return marketData.m_dblHighPrice;
            }
            else if (priceTypeText == "Res_LowPrice")
            {
                return marketData.m_dblLowPrice;
            }
            else if (priceTypeText == "Res_UpLimitPrice")
            {
                return marketData.m_dblHighLimited;
            }
            else if (priceTypeText == "Res_DownLimitPrice")
            {
                return marketData.m_dblLowLimited;
            }
            else if (priceTypeText == "Res_CurrentPrice")
            {
                return marketData.m_dblLastPrice;
            }
            else if (priceTypeText == "Res_Sell1")
            {
                return marketData.m_dblAskPrice[0];
            }
            else if (priceTypeText == "Res_Sell2")
            {
                return marketData.m_dblAskPrice[1];
            }
            else if (priceTypeText == "Res_Sell3")
            {
                return marketData.m_dblAskPrice[2];
            }
            else if (priceTypeText == "Res_Sell4")
            {
                return marketData.m_dblAskPrice[3];
            }
            else if (priceTypeText == "Res_Sell5")
            {
                return marketData.m_dblAskPrice[4];
            }
            else if (priceTypeText == "Res_Buy1")
            {
                return marketData.m_dblBidPrice[0];
            }
            else if (priceTypeText == "Res_Buy2")
            {
                return marketData.m_dblBidPrice[1];
            }
            else if (priceTypeText == "Res_Buy3")
            {
                return marketData.m_dblBidPrice[2];
            }
            else if (priceTypeText == "Res_Buy4")
            {
                return marketData.m_dblBidPrice[3];
            }
            else if (priceTypeText == "Res_Buy5")
            {
                return marketData.m_dblBidPrice[4];
            }
            return 0;
        }
        /// <summary>
        /// Shows the dash while the value is NaN. SetDynamicCashDiffEx replaces it only with finite
        /// values, so a failed refresh keeps the last number shown.
        /// </summary>
        private UIPrice _DynamicCashDiff = new UIPrice(double.NaN) { NAString = "——" };
        public UIPrice DynamicCashDiff
        {
            get { return _DynamicCashDiff; }
            set { this.UpdateProperty(ref _DynamicCashDiff, value); }
        }
        /// <summary>
        /// Lets SetDynamicCashDiff subscribe index-weight symbols outside the ETF only once. After
        /// that, it reuses symbolsNotCaculated.
        /// </summary>
        private Boolean needToSubMDIndexWeight = true;
        /// <summary>
        /// Computes the cash difference from index weights when SubRealMD is on and the ETF has a
        /// positive previous close and unit. Each component with positive last and previous prices
        /// adds (index qty − ETF qty) × price change. For example, 1,200 vs 1,000 shares moving
        /// 10.00→10.50 adds 100. Components with CashSubstitute "2", "4" or "6" add amount ×
        /// relative change, so 50,000 at +5% adds 2,500. Index symbols outside the ETF add index
        /// qty × change. The result is shown rounded with "n0".
        /// </summary>
        public void SetDynamicCashDiff()
        {
            if (this.SubRealMD)
            {
                CATSBizManager_CSharp.CATSBizMarketData marketData = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetMarketData(this.SymbolFull);
                if (marketData != null && marketData.m_dblPrevClosePrice > 0 && ETFInfo != null && ETFInfo.CreationRedemptionUnit > 0)
                {
                    var cashDiff = 0.0;
                    double mustSubstituteMV = 0;
                    var indexWeightQty = ExteneralDataHelper.getInstance().getIndexWeight(ETFInfo, "");
                    if (indexWeightQty != null && indexWeightQty.Count > 0)
                    {
                        if (this.needToSubMD)
                        {
                            batchSubMD(ETFInfo.Components);
                        }
                        var symbolsCaculated = new List<string>();
                        ETFInfo?.Components?.ForEach(x =>
                        {
                            symbolsCaculated.Add(x.SymbolFull);
                            if (MDDict.ContainsKey(x.SymbolFull))
                            {
                                var viewModel = MDDict[x.SymbolFull];
                                if (viewModel != null && viewModel.Zrsp != null && !viewModel.Zrsp.IsNaN && viewModel.Zrsp.Value > 0
                                    && viewModel.Zjcj != null && !viewModel.Zjcj.IsNaN && viewModel.Zjcj.Value > 0)
                                {
                                    if (indexWeightQty.ContainsKey(x.SymbolFull))
                                    {
                                        cashDiff += (indexWeightQty[x.SymbolFull] - x.Quantity) * (viewModel.Zjcj.Value - viewModel.Zrsp.Value);
                                    }
                                    if (x.CashSubstitute == "2" || x.CashSubstitute == "4" || x.CashSubstitute == "6")
                                    {
                                        mustSubstituteMV += x.CashSubstituteAmt * (viewModel.Zjcj.Value - viewModel.Zrsp.Value) / viewModel.Zrsp.Value;
                                    }
                                }
                            }
                        });
                        if (needToSubMDIndexWeight)
                        {
                            foreach (var KeyValue in indexWeightQty)
                            {
                                if (!symbolsCaculated.Contains(KeyValue.Key))
                                {
                                    this.symbolsNotCaculated.Add(KeyValue.Key);
                                }
                            }
                            if (symbolsNotCaculated.Count > 0)
                            {
                                batchSubMD(symbolsNotCaculated);
                            }
                            needToSubMDIndexWeight = false;
                        }
                        foreach (var symbol in symbolsNotCaculated)
                        {
                            if (MDDict.ContainsKey(symbol) && indexWeightQty.ContainsKey(symbol))
                            {
                                var viewModel = MDDict[symbol];
                                if (viewModel != null && viewModel.Zjcj != null && !viewModel.Zjcj.IsNaN && viewModel.Zrsp != null && !viewModel.Zrsp.IsNaN)
                                {
                                    cashDiff += indexWeightQty[symbol] * (viewModel.Zjcj.Value - viewModel.Zrsp.Value);
                                }
                            }                             
                        }
                        var totaldiff = cashDiff + mustSubstituteMV;
                        this.DynamicCashDiff = new UIPrice(totaldiff, 0, "n0");
                    }
                }
            }
        }

        /// <summary>
        /// Needs the expected-earnings entry for the ETF symbol. When ETFEarning exists and a
        /// usable local cache file is present, the value is recomputed from the cache into
        /// ETFEarning and shown from there. Otherwise the server value is shown. A NaN or infinite
        /// value in either path leaves the previous display.
        /// </summary>
        public void SetDynamicCashDiffEx()
        {
            ETFExpectEarningItemViewModel expectData = ETFInfo == null ? null : CATSAdapter.CATSETFExpectEarningAdapter.GetETFExpectEarnings().FirstOrDefault(x => x.SymbolFull == ETFInfo.ETFSymbol);
            if (expectData == null)
            {
                return;
            }
            if (ETFEarning != null && CheckIsLoadLocalData() && ETFInfo != null)
            {
                SetDynamicCashDiffFromLocal();
                if (!Common.Helpers.IsNaNOrInfinityDouble(ETFEarning.DynamicCashDiff))
                {
                    DynamicCashDiff = new UIPrice(ETFEarning.DynamicCashDiff, 0, "n0");
                }
                return;
            }
            if (!Common.Helpers.IsNaNOrInfinityDouble(expectData.DynamicCashDiff))
            {
                DynamicCashDiff = new UIPrice(expectData.DynamicCashDiff, 0, "n0");
            }
        }
        public override void DoStart(Action<bool, string> callback)
        {
            // Start and stop are delegated to CATSETFArbAdapter, which receives this instance and
            // reports through the callback.
            CATSETFArbAdapter.DoStart(this, callback);
        }
        protected override void DoStop(Action<bool, string> callback)
        {
            CATSETFArbAdapter.DoStop(this, callback);
        }
        /// <summary>
        /// Clears OperatingType one second after a trading action starts. CanUpdateInstance uses
        /// OperatingType to refuse the same action again for about that long.
        /// </summary>
        private DispatcherTimer _OperationTypeResetTimer;
        private void StartOperationTypeResetTimer()
        {
            if (_OperationTypeResetTimer == null)
            {
                _OperationTypeResetTimer = new System.Windows.Threading.DispatcherTimer();
                _OperationTypeResetTimer.Tick += new EventHandler(_OperationTypeResetTimer_Tick);
                _OperationTypeResetTimer.Interval = TimeSpan.FromSeconds(1);
                _OperationTypeResetTimer.IsEnabled = true;
                _OperationTypeResetTimer.Start();
            }
            else
            {
                _OperationTypeResetTimer.IsEnabled = true;
            }
        }
        void _OperationTypeResetTimer_Tick(object sender, EventArgs e)
        {
            ResetOperationType();
        }
        private void StopOperationTypeResetTimer()
        {
            if (_OperationTypeResetTimer != null)
            {
                _OperationTypeResetTimer.IsEnabled = false;
            }
        }
        private string _OperatingType = string.Empty;
        public string OperatingType
        {
            get
            {
                return _OperatingType;
            }
            // The setter is private so that only DoArbAction and ResetOperationType change it. The
            // requery is posted to the dispatcher so command buttons re-check CanExecute on the UI
            // thread.
            private set
            {
                if (_OperatingType != value)
                {
                    _OperatingType = value;
                    OnPropertyChanged("OperatingType");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }
        public void ResetOperationType()
        {
            OperatingType = string.Empty;
            StopOperationTypeResetTimer();
        }
        /// <summary>
        /// Sends one action to the backend. Only the four trading types mark OperatingType and
        /// start the one-second reset. Callers must not put a "type" entry in args, because
        /// Dictionary.Add throws on a duplicate key. The result is handled on the dispatcher: on
        /// failure, OperatingType is cleared and an error is shown, except for the two sell
        /// actions. The caller's callback runs afterwards in both cases.
        /// </summary>
        public void DoArbAction(string actionType, string title, Dictionary<string, string> args = null, Action<bool, string> callback = null)
        {
            if (actionType == "buyStocks" || actionType == "sellETF" ||
                actionType == "buyETF" || actionType == "sellStocks")
            {
                OperatingType = actionType;
                StartOperationTypeResetTimer();
            }
            if (args == null)
            {
                args = new Dictionary<string, string>();
            }
            args.Add("type", actionType);
            WHelper.AppendEventLog(LogLevel.Info, ResourcesHelper.GetResource(title));
            CATSETFArbAdapter.UpDateOnParam(this, args, (b, s) =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!b)
                    {
                        ResetOperationType();
                        if (actionType != "sellETF" && actionType != "sellStocks")
                        {
                            WPFMessageBox.Show(s, ResourcesHelper.GetResource(title), true);
                        }
                    }
                    callback?.Invoke(b, s);
                }));
            });
        }

        private bool _NeedToShow = true;
        /// <summary>
        /// Drives visibility. Each change reruns TryQueryExtraInfo through
        /// ETFInstanceViewModel_PropertyChanged, and Status sets it true or false.
        /// </summary>
        public bool NeedToShow { get => _NeedToShow; set { if (_NeedToShow != value) { _NeedToShow = value; OnPropertyChanged("NeedToShow"); } } }

        /// <summary>
        /// Allows an action only while Running and only if it differs from the action in flight.
        /// For example, after "buyStocks" a second "buyStocks" is refused until the reset timer or
        /// a failure clears OperatingType, while "createETF" is allowed.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            string typeStr = param as string;
            return Status == StrategyStatus.Running && typeStr != OperatingType;
        }
        /// <summary>
        /// Routes the command parameter string to the matching action. Unknown strings, and any
        /// call while not Running, do nothing.
        /// </summary>
        protected override void DoUpdateInstance(object param)
        {
            string typeStr = param as string;
            if (Status == StrategyStatus.Running)
            {
                switch (typeStr)
                {
                    case "buyStocks":
                        DoBuyStocks();
                        break;
                    case "createETF":
                        DoCreateETF();
                        break;
                    case "sellETF":
                        DoSellETF();
                        break;
                    case "buyETF":
                        DoBuyETF();
                        break;
                    case "redeemETF":
                        DoRedeemETF();
                        break;
                    case "sellStocks":
                        DoSellStocks();
                        break;
                    case "restart":
                        DoRestartArb();
                        break;
                    case "updateFundCompanyFeeRate":
                        DoUpdateFundCompanyFeeRate();
                        break;

                }
            }
        }

        /// <summary>
        /// Empty hooks. This class sends none of these actions itself; DoUpdateInstance only calls
        /// the hooks.
        /// </summary>
        protected virtual void DoBuyStocks()
        { }
        protected virtual void DoCreateETF()
        { }
        protected virtual void DoSellETF()
        { }
        protected virtual void DoBuyETF()
        { }
        protected virtual void DoRedeemETF()
        { }
        protected virtual void DoSellStocks()
        { }
        /// <summary>
        /// Sends "restart" with no extra arguments, logged under the "Res_PositionTransferIn"
        /// title. Only exceptions thrown while building or sending the request reach the catch;
        /// backend failures come back through DoArbAction's callback.
        /// </summary>
        protected virtual void DoRestartArb()
        {
            try
            {
                // 发送重启指令
                Dictionary<string, string> args = new Dictionary<string, string>();
                DoArbAction("restart", "Res_PositionTransferIn", args);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, ex.ToString());
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater"), true);
            }
        }
        /// <summary>
        /// Offsets are sent only when enabled, and either ticks or a ratio, never both. The percent
        /// is divided by 100 and rounded to four decimals, so 0.5 becomes "0.0050" and 0.3 becomes
        /// "0.0030".
        /// </summary>
        protected virtual void DoUpdatePrice(string title)
        {
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                // The displayed price-type texts are turned into backend values by
                // ETFArbParamViewModel.GetPriceTypeValue.
                args.Add("priceType_STOCK", ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_Stock));
                args.Add("priceType_ETF", ETFArbParamViewModel.GetPriceTypeValue(ArbParam.PriceType_ETF));
                // Sent on every update. While no absolute price is needed,
                // ArbParam_PropertyChanged has already set it to 0.
                args.Add("priceValue_ETF", ArbParam.ETFPrice.ToString());
                if (IsSetPriceOffsetValue)
                {
                    // NaN or infinite percentages are reset to 0 first, so the formatted ratio is
                    // always a number.
                    if (Common.Helpers.IsNaNOrInfinityDouble(HundredPriceOffsetPercent))
                    {
                        HundredPriceOffsetPercent = 0;
                    }
                    if (Common.Helpers.IsNaNOrInfinityDouble(HundredReplacePriceOffsetPercent))
                    {
                        HundredReplacePriceOffsetPercent = 0;
                    }
                    args.Add("tick_ETF", IsTicks ? PriceTicks.ToString() : "0");
                    args.Add("ratio_ETF", IsTicks ? "0" : (HundredPriceOffsetPercent / 100).ToString("0.0000"));
                    args.Add("tick_stock", IsReplaceTicks ? ReplacePriceTicks.ToString() : "0");
                    args.Add("ratio_stock", IsReplaceTicks ? "0" : (HundredReplacePriceOffsetPercent / 100).ToString("0.0000"));
                }
                // "updatePrice" is not one of DoArbAction's four trading types, so it does not
                // block other commands through OperatingType.
                DoArbAction("updatePrice", title, args);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, ex.ToString());
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater"), true);
            }
        }

        /// <summary>
        /// Sends the current rate with default double formatting. It is reached through
        /// UpdateInstanceCommand after FundCompanyFeeRate changes.
        /// </summary>
        protected virtual void DoUpdateFundCompanyFeeRate()
        {
            try
            {
                Dictionary<string, string> args = new Dictionary<string, string>();
                args.Add("fundCompanyFeeRate", FundCompanyFeeRate.ToString());
                DoArbAction("updateFundCompanyFeeRate", "Res_SettingFundCompanyRate", args);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, ex.ToString());
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NetworkCommunicationIsAbnormalPleaseTryAgainLater"), true);
            }
        }

        /// <summary>
        /// Releases every component quote and book in the two caches, but leaves the dictionaries
        /// filled. The ETF's own MDViewModel and BBViewModel are released separately when Status
        /// becomes Stopped.
        /// </summary>
        private void unSubMD()
        {
            CATSQueryMDAdapter.BatchUnSubCommonMD(MDDict.Values.ToList());
            CATSQueryMDAdapter.BatchUnSubBidAsk(BBBookDict.Values.ToList());
        }
        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Order matters: component data is released, then RequestClosing asks for
                // confirmation and may stop the backend, then RequestClose tells the host and any
                // floating window to close.
                return this._closeCommand ?? (this._closeCommand = new RelayCommand(param =>
                {

                    unSubMD();
                    this.PrevRequestClose();
                    this.OnRequestClose();
                }));
            }
        }
        public event EventHandler RequestClose;

        public event EventHandler RequestClosing;
        public virtual void PrevRequestClose()
        {
            if (RequestClosing != null)
                RequestClosing(this, EventArgs.Empty);
        }
        public virtual void OnRequestClose()
        {
            var handler = this.RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private ICommand _FloatCommand;
        public ICommand FloatCommand
        {
            get
            {
                return _FloatCommand ?? (_FloatCommand = new RelayCommand(o =>
                {
                    var source = o as string;
                    // The parameter is passed on as the float source; a non-string parameter
                    // becomes null.
                    this.OnRequestFloat(source);
                }));
            }
        }
        public virtual void OnRequestFloat(string source)
        {
            var handler = this.FloatRequest;
            if (handler != null)
            {
                handler(this, new FloatEventArgs { Source = source });
            }
        }
        public event FloatEventHandler FloatRequest;

        private ICommand _UnfloatCommand;
        public ICommand UnfloatCommand
        {
            get
            {
                return _UnfloatCommand ?? (_UnfloatCommand = new RelayCommand(o =>
                {
                    this.OnRequestUnfloat();
                }));
            }
        }
        public virtual void OnRequestUnfloat()
        {
            var handler = this.UnfloatRequest;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        public event EventHandler UnfloatRequest;
        /// <summary>
        /// Static, so all instances share one floating log window and the lock that guards it.
        /// </summary>
        private static object _LogFloatWndMutext = new object();
        private static Window _LogFloatWnd = null;
        /// <summary>
        /// Shows the instance's run log in one shared topmost window. Each call wraps the instance
        /// in a new ETFLogFloatViewModel. The first call creates the window; while it is open,
        /// later calls swap its content and title to the new instance. When auto-scroll is on, the
        /// grid named "_LogDataGrid" is attached to the new view model and scrolled to the end. A
        /// null instance does nothing.
        /// </summary>
        private static void FloatInstanceLogToWindow(ETFInstanceViewModel instance)
        {
            if (instance == null)
            {
                return;
            }
            var floatVM = new ETFLogFloatViewModel(instance);
            lock (_LogFloatWndMutext)
            {
                if (_LogFloatWnd == null)
                {
                    Window window = new DefaultWindow
                    {
                        Padding = new Thickness(0, 0, 0, 0),
                        Topmost = true,
                        ShowInTaskbar = true,
                        ShowActivated = true,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Content = floatVM,
                        Owner = null,
                        Title = instance.TabTitle
                    };
                    window.Loaded += (a, b) =>
                    {
                        if (floatVM.Instance != null && floatVM.Instance.IsRunLogAutoScrollToLast)
                        {
                            DataGrid logGrid = WPFHelper.FindElement<FrameworkElement>(window, "_LogDataGrid") as DataGrid;
                            if (logGrid != null)
                            {
                                floatVM._LogDataGrid = logGrid;
                                floatVM.TryScrollLogToLast(true);
                            }
                        }
                        window.Activate();
                    };
                    // On closing, the floating view model's refresh timer is stopped and it is
                    // detached from the instance and the window. The static reference is then
                    // cleared under the lock, so the next double-click builds a new window.
                    window.Closing += (a, b) =>
                    {
                        floatVM.StopRefreshPNLTimer();
                        floatVM.Instance = null;
                        window.Content = null;
                        lock (_LogFloatWndMutext)
                        {
                            _LogFloatWnd = null;
                        }
                    };
                    window.Closed += (a, b) =>
                    {
                    };
                    _LogFloatWnd = window;
                    window.Show();
                }
                else
                {
                    // Reusing the window keeps its position and size. Only the content, title and
                    // log-grid hookup change.
                    _LogFloatWnd.Content = floatVM;
                    _LogFloatWnd.Title = instance.TabTitle;
                    if (floatVM.Instance != null && floatVM.Instance.IsRunLogAutoScrollToLast)
                    {
                        DataGrid logGrid = WPFHelper.FindElement<FrameworkElement>(_LogFloatWnd, "_LogDataGrid") as DataGrid;
                        if (logGrid != null)
                        {
                            floatVM._LogDataGrid = logGrid;
                            floatVM.TryScrollLogToLast(true);
                        }
                    }
                }
            }
        }
        private ICommand _LogHeaderDoubleClickCommand;
        public ICommand LogHeaderDoubleClickCommand
        {
            get
            {
                return _LogHeaderDoubleClickCommand ?? (_LogHeaderDoubleClickCommand = new RelayCommand(param =>
                {
                    FloatInstanceLogToWindow(this);
                }));
            }
        }

        #region 上次打开页面的缓存数据
        /// <summary>
        /// Returns true only when the relative file "ETFCashDiffCache\{SymbolFull}_CashDiff.json"
        /// exists, is not blank, and deserializes to at least one model. The path is resolved
        /// against the process's current directory. Read or parse errors are logged at Debug level
        /// and treated as no cache.
        /// </summary>
        private bool CheckIsLoadLocalData() 
        {
            
            try
            {
                string cacheFilePath = $"ETFCashDiffCache\\{SymbolFull}_CashDiff.json";

                if (!File.Exists(cacheFilePath))
                {
                    return false;
                }

                string jsonContent = File.ReadAllText(cacheFilePath);
                if (string.IsNullOrWhiteSpace(jsonContent))
                {
                    return false;
                }

                // 反序列化获取成分股数量数据
                ETFDetailJson etfDetailJson = JsonConvert.DeserializeObject<ETFDetailJson>(jsonContent);
                if (etfDetailJson == null || etfDetailJson.Models == null || etfDetailJson.Models.Count == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "CheckIsLoadLocalData error for " + SymbolFull + ": " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Index-weight symbols outside the ETF's components. SetDynamicCashDiff fills it once and
        /// then reuses it on every call.
        /// </summary>
        private List<string> symbolsNotCaculated = new List<string>();
        /// <summary>
        /// Rebuilds the cash difference from the cached quantities. It maps each cached Symbol to
        /// its RealQty, with later duplicates overwriting earlier ones. It subscribes component
        /// quotes if still needed, computes the value, and stores it in ETFEarning.DynamicCashDiff
        /// only when finite. Any error is logged, and the previous value is kept.
        /// </summary>
        private void SetDynamicCashDiffFromLocal()
        {
            try
            {
                if (ETFEarning == null || ETFInfo == null || ETFInfo.Components == null)
                {
                    return;
                }
                // 检查是否存在缓存文件
                string cacheFilePath = $"ETFCashDiffCache\\{SymbolFull}_CashDiff.json";

                if (!File.Exists(cacheFilePath))
                {
                    return;
                }

                string jsonContent = File.ReadAllText(cacheFilePath);
                if (string.IsNullOrWhiteSpace(jsonContent))
                {
                    return;
                }

                // 反序列化获取成分股数量数据
                ETFDetailJson etfDetailJson = JsonConvert.DeserializeObject<ETFDetailJson>(jsonContent);
                if (etfDetailJson == null || etfDetailJson.Models == null || etfDetailJson.Models.Count == 0)
                {
                    return;
                }

                // 构建成分股数量字典
                Dictionary<string, float> indexWeightQty = new Dictionary<string, float>();
                foreach (var etfDetailItem in etfDetailJson.Models)
                {
                    indexWeightQty[etfDetailItem.Symbol] = etfDetailItem.RealQty;
                }

                if (indexWeightQty.Count == 0)
                {
                    return;
                }
                if (this.needToSubMD)
                {
                    batchSubMD(ETFInfo.Components);
                }
                double dynamicCashDiff = CalculateDynamicCashDiff(ETFInfo.Components, indexWeightQty);
                if (!Common.Helpers.IsNaNOrInfinityDouble(dynamicCashDiff))
                {
                    ETFEarning.DynamicCashDiff = dynamicCashDiff;
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "SetDynamicCashDiffFromLocal error for " + SymbolFull + ": " + ex.Message);
                // 出错时不做处理
            }
        }

        /// <summary>
        /// Same formula as SetDynamicCashDiff, but with float quantities from the cache and without
        /// the once-only flag. Components contribute only when MDDict already holds positive last
        /// and previous prices. Returns NaN when either input is null or empty.
        /// </summary>
        private double CalculateDynamicCashDiff(List<ETFComponentViewModel> etfComponents, Dictionary<string, float> indexWeightQty)
        {
            if (etfComponents == null || etfComponents.Count == 0)
            {
                return double.NaN;
            }

            if (indexWeightQty == null || indexWeightQty.Count == 0)
            {
                return double.NaN;
            }

            var cashDiff = 0.0;
            double mustSubstituteMV = 0;

            // 第一部分：计算ETF成分股的差异
            foreach (var component in etfComponents)
            {
                if (MDDict.ContainsKey(component.SymbolFull))
                {
                    var viewModel = MDDict[component.SymbolFull];
                    if (viewModel != null && viewModel.Zrsp != null && !viewModel.Zrsp.IsNaN && viewModel.Zrsp.Value > 0
                        && viewModel.Zjcj != null && !viewModel.Zjcj.IsNaN && viewModel.Zjcj.Value > 0)
                    {
                        if (indexWeightQty.ContainsKey(component.SymbolFull))
                        {
                            cashDiff += (indexWeightQty[component.SymbolFull] - component.Quantity) * (viewModel.Zjcj.Value - viewModel.Zrsp.Value);
                        }
                        if (component.CashSubstitute == "2" || component.CashSubstitute == "4" || component.CashSubstitute == "6")
                        {
                            mustSubstituteMV += component.CashSubstituteAmt * (viewModel.Zjcj.Value - viewModel.Zrsp.Value) / viewModel.Zrsp.Value;
                        }
                    }
                }
            }

            // 第二部分：处理指数成分股中不在ETF成分股列表中的股票
            var componentSymbols = new HashSet<string>(etfComponents.Select(c => c.SymbolFull));
            var missingSymbols = new List<string>();

            // 预先收集需要订阅的股票
            foreach (var weight in indexWeightQty)
            {
                // Symbols already in MDDict are skipped, so each refresh requests only symbols
                // that are still missing.
                if (!componentSymbols.Contains(weight.Key) && !MDDict.ContainsKey(weight.Key))
                {
                    missingSymbols.Add(weight.Key);
                }
            }



            // 批量订阅
            if (missingSymbols.Count > 0)
            {
                batchSubMD(missingSymbols);
            }

            // 计算差异
            foreach (var weight in indexWeightQty)
            {
                // Index-only symbols count only when their view model has non-NaN prices. Zero
                // prices are accepted, unlike the component loop. A view model subscribed just
                // above may not have prices yet and then adds nothing until a later refresh.
                if (!componentSymbols.Contains(weight.Key))
                {
                    if (MDDict.ContainsKey(weight.Key))
                    {
                        var mdViewModel = MDDict[weight.Key];
                        if (mdViewModel != null && mdViewModel.Zjcj != null && !mdViewModel.Zjcj.IsNaN
                            && mdViewModel.Zrsp != null && !mdViewModel.Zrsp.IsNaN)
                        {
                            cashDiff += weight.Value * (mdViewModel.Zjcj.Value - mdViewModel.Zrsp.Value);
                        }
                    }
                }
            }


            // Both parts are in currency. For example, 200 extra index shares rising 0.5 plus
            // 2,500 of must-substitute change give 2,600.
            return cashDiff + mustSubstituteMV;
        }

        #endregion
    }
}
