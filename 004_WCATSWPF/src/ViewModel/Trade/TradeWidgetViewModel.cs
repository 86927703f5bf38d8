/*
 * View models for the stock trade widgets, covering limit-price, market-price and amount-based
 * orders; each supplies its own price-type list per market. In the limit-price widget, a new
 * symbol refreshes the GGT/GG/HKZ flags, the quantity unit, the suggested maximum buy quantity and
 * the bond valuation. Price, amount-mode and balance changes only recompute that suggestion or its
 * visibility. For symbols on exchange "SH" with commodity type "03", accounts accepted by
 * WHelper.IsA5Acct and the limit-price display name, it fetches a debounced valuation through
 * CATSAwaitAdapter.BondRiskCheck. Before submission it runs the same check with the order price,
 * possibly opening a confirmation dialog and appending the returned serial number to OrderParam.
 * The market-price widget clears the order price whenever the chosen price type needs no limit
 * price.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.MarketData;
using static CATSBizManager_CSharp.CATSBizBase;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// Limit-price widget whose Order is a private SmartOrderViewModelEx unless a subclass
    /// overrides Order; derived widgets reuse its handlers, order parameters and bond checks.
    /// </summary>
    public class StockLimitPriceTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        #region public

        private SmartOrderViewModelEx _orderEx = new SmartOrderViewModelEx();
        public override OrderViewModel Order => _orderEx;

        /// <summary>
        /// Suggested maximum buy quantity, rounded down to whole lots by
        /// UpdateReferenceMaxBuyStockQty; it is 0 whenever no estimate can be made.
        /// </summary>
        int _ReferenceMaxBuyStockQty = 0;
        public int ReferenceMaxBuyStockQty
        {
            get
            {
                return _ReferenceMaxBuyStockQty;
            }
            set
            {
                if (_ReferenceMaxBuyStockQty != value)
                {
                    _ReferenceMaxBuyStockQty = value;
                    OnPropertyChanged(nameof(ReferenceMaxBuyStockQty));
                }
            }
        }
        ICommand _SetMaxBuyStockQtyCommand;
        public ICommand SetMaxBuyStockQtyCommand
        {
            get
            {
                if (_SetMaxBuyStockQtyCommand == null)
                {
                    // Copies the last computed suggestion into the amount field without
                    // recomputing, so it uses whatever the latest price, symbol or balance change
                    // produced.
                    _SetMaxBuyStockQtyCommand = new RelayCommand((param) =>
                    {
                        AmountValue = ReferenceMaxBuyStockQty;
                    }
                    );
                }

                return _SetMaxBuyStockQtyCommand;
            }
        }

        bool _ShowReferenceMaxBuyStockQty;
        public bool ShowReferenceMaxBuyStockQty
        {
            get
            {
                return _ShowReferenceMaxBuyStockQty;
            }
            set
            {
                if (_ShowReferenceMaxBuyStockQty != value)
                {
                    _ShowReferenceMaxBuyStockQty = value;
                    OnPropertyChanged(nameof(ShowReferenceMaxBuyStockQty));
                }
            }
        }

        private IEnumerable<string> _GGTPriceTypeList;
        private IEnumerable<string> _GGPriceTypeList;
        private bool _IsGGTLGSB;
        /// <summary>
        /// Set from WHelper's classification each time the order symbol changes; while any of the
        /// three symbol flags is true, the order is kept in quantity mode.
        /// </summary>
        private bool _IsGGTSymbol;
        private bool _IsGGSymbol;
        private bool _IsHKZSymbol;
        private bool _IsAutoSplit;

        public static string _GGPriceType_Normal => MarketDataConst._ResourceLimitOrder;
        public static string _GGPriceType_Enhance => MarketDataConst._ResourceEnhancedLimitOrder;
        public static string _GGPriceType_Bid => MarketDataConst._ResourceBiddingLimitOrder;
        public static string _GGPriceType_Special => MarketDataConst._ResourceSpecialLimitOrder;

        /// <summary>
        /// Maps the price-type entries offered in GGTPriceTypeList and GGPriceTypeList to the
        /// suffix written after the comma in GetOrderParam; the plain limit entry maps to an empty
        /// suffix. Keys are the _GGPriceType_* values captured once at static initialization.
        /// </summary>
        public static readonly Dictionary<string, string> _PriceTypeToOrderParamMap = new()
        {
            {_GGPriceType_Normal, ""},
            {_GGPriceType_Enhance, "0"},
            {_GGPriceType_Bid, "1"},
            {_GGPriceType_Special, "2"}
        };
        /// <summary>
        /// Null, empty or unmapped entries yield an empty suffix, so GetOrderParam still returns
        /// the prefix with a trailing comma, e.g. "HKN,".
        /// </summary>
        private static string PriceTypeToOrderParam(string priceType)
        {
            if (string.IsNullOrEmpty(priceType) || !_PriceTypeToOrderParamMap.ContainsKey(priceType))
            {
                return string.Empty;
            }
            return _PriceTypeToOrderParamMap[priceType];
        }

        public IEnumerable<string> GGTPriceTypeList
        {
            get { return _GGTPriceTypeList; }
            set
            {
                if (_GGTPriceTypeList != value)
                {
                    _GGTPriceTypeList = value;
                    OnPropertyChanged(nameof(GGTPriceTypeList));
                }
            }
        }

        public IEnumerable<string> GGPriceTypeList
        {
            get { return _GGPriceTypeList; }
            set
            {
                if (_GGPriceTypeList != value)
                {
                    _GGPriceTypeList = value;
                    OnPropertyChanged(nameof(GGPriceTypeList));
                }
            }
        }

        private string _GGTCheckedPriceType = string.Empty;
        public string GGTCheckedPriceType
        {
            get
            {
                return _GGTCheckedPriceType;
            }
            set
            {
                if (_GGTCheckedPriceType != value)
                {
                    _GGTCheckedPriceType = value;
                    OnPropertyChanged(nameof(GGTCheckedPriceType));
                }
            }
        }

        private string _GGCheckedPriceType = string.Empty;
        public string GGCheckedPriceType
        {
            get
            {
                return _GGCheckedPriceType;
            }
            set
            {
                if (_GGCheckedPriceType != value)
                {
                    _GGCheckedPriceType = value;
                    OnPropertyChanged(nameof(GGCheckedPriceType));
                }
            }
        }

        /// <summary>
        /// Also pushed into the order so its lot-size check can be bypassed for GGT/GG/HKZ symbols,
        /// and chooses the HKO prefix over HKN in GetOrderParam.
        /// </summary>
        public bool IsGGTLGSB
        {
            get
            {
                return _IsGGTLGSB;
            }
            set
            {
                if (_IsGGTLGSB != value)
                {
                    _IsGGTLGSB = value;
                    OnPropertyChanged(nameof(IsGGTLGSB));
                    ((SmartOrderViewModelEx)Order).IsGGTLGSB = value;
                }
            }
        }

        public bool IsGGTSymbol
        {
            get
            {
                return _IsGGTSymbol;
            }
            set
            {
                if (_IsGGTSymbol != value)
                {
                    _IsGGTSymbol = value;
                    OnPropertyChanged(nameof(IsGGTSymbol));

                    // Queued on the UI dispatcher so WPF re-queries CanExecute on bound commands
                    // now that the symbol classification changed.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                    // Symbols of this class are entered by quantity only, consistent with
                    // CanSwitchMoneyAndCount returning false while any of the three flags is set.
                    if (IsGGTSymbol)
                    {
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }

        public bool IsGGSymbol
        {
            get
            {
                return _IsGGSymbol;
            }
            set
            {
                if (_IsGGSymbol != value)
                {
                    _IsGGSymbol = value;
                    OnPropertyChanged(nameof(IsGGSymbol));

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                    if (IsGGSymbol)
                    {
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }

        public bool IsHKZSymbol
        {
            get
            {
                return _IsHKZSymbol;
            }
            set
            {
                if (_IsHKZSymbol != value)
                {
                    _IsHKZSymbol = value;
                    OnPropertyChanged(nameof(IsHKZSymbol));

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                    if (IsHKZSymbol)
                    {
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts as the shares label and is replaced by UnitTextChaned whenever the symbol or
        /// account type changes.
        /// </summary>
        private string _UnitText = ResourcesHelper.GetResource(MarketDataConst._ResourceShares);
        public string UnitText
        {
            get
            {
                return _UnitText;
            }
            set
            {
                if (_UnitText != value)
                {
                    _UnitText = value;
                    OnPropertyChanged(nameof(UnitText));
                }
            }
        }

        /// <summary>
        /// Read only by GetOrderParam for symbols outside the GGT/GG/HKZ classes; false adds
        /// SO_ENABLE_SPLIT=0.
        /// </summary>
        public bool IsAutoSplit
        {
            get => _IsAutoSplit;
            set
            {
                if (_IsAutoSplit != value)
                {
                    _IsAutoSplit = value;
                    OnPropertyChanged(nameof(IsAutoSplit));
                }
            }
        }

        /// <summary>
        /// Switching between money and count is allowed only when the symbol belongs to none of the
        /// three classes.
        /// </summary>
        protected override bool CanSwitchMoneyAndCount()
        {
            return !IsGGTSymbol && !IsGGSymbol && !IsHKZSymbol;
        }

        #endregion

        #region constructor

        public StockLimitPriceTradeWidgetViewModel()
        {
            DisplayName = MarketDataConst._ResourceLimitPrice;
            // GGT and HKZ symbols choose between the enhanced and bidding limit types; GG symbols
            // also allow the special limit type.
            GGTPriceTypeList = new List<string>() { _GGPriceType_Enhance, _GGPriceType_Bid };
            GGPriceTypeList = new List<string>() { _GGPriceType_Enhance, _GGPriceType_Bid, _GGPriceType_Special };
            // Evaluated before the PropertyChanged subscription below, so the initial visibility
            // reflects the order's starting state without waiting for a change.
            ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
            Order.PropertyChanged += OrderEx_PropertyChanged;
            this.AccountChangedEvent += StockLimitPriceTradeWidgetViewModel_AccountChangedEvent;

            // PreSubmitCheck
            Order.ExternalPreSubmitCheck += ExternalPreSubmitCheckAsync;
        }

        private void StockLimitPriceTradeWidgetViewModel_AccountChangedEvent(object sender, EventArgs e)
        {
            // An account switch reruns the debounced valuation, because the valuation request
            // includes the account type and account.
            UpdateBondValuation();
        }

        /// <summary>
        /// Price changes recompute the suggestion; amount-mode and price-type changes only
        /// re-evaluate its visibility. Symbol changes refresh every symbol-dependent value, and
        /// account-type changes refresh the unit text.
        /// </summary>
        private void OrderEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PriceValue")
            {
                UpdateReferenceMaxBuyStockQty();
            }
            else
            if (e.PropertyName == nameof(SmartOrderViewModel.IsMoneyAmount) ||
                e.PropertyName == nameof(SmartOrderViewModel.PriceType))
            {
                ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
            }
            else
            if (e.PropertyName == nameof(SmartOrderViewModel.Symbol))
            {
                // The flag setters run first; each one that becomes true switches the order to
                // quantity mode before the suggestion is recomputed.
                IsGGTSymbol = WHelper.IsGGTSymbol(Order.Symbol);
                IsGGSymbol = WHelper.IsGGSymbol(Order.Symbol);
                IsHKZSymbol = WHelper.IsHKZSymbol(Order.Symbol);
                UnitTextChaned();
                UpdateReferenceMaxBuyStockQty();
                UpdateBondValuation();
            }
            else
            if (e.PropertyName == nameof(SmartOrderViewModel.AcctType))
            {
                UnitTextChaned();
            }
        }

        /// <summary>
        /// Does nothing while Order is null; otherwise takes the unit label for the current symbol
        /// and account type from WHelper.
        /// </summary>
        void UnitTextChaned()
        {
            if (Order == null)
            {
                return;
            }
            UnitText = WHelper.GetQtyUnitText(Order.Symbol, Order.AcctType);
        }

        /// <summary>
        /// Balance updates from the base class recompute the suggestion against the new funds.
        /// </summary>
        protected override void OnCurrentAccountEnabledBalanceChanged()
        {
            UpdateReferenceMaxBuyStockQty();
        }

        /// <summary>
        /// Divides the funds available in the symbol's currency by the cost of one unit and
        /// truncates to whole lots. An empty or unknown symbol, or the excluded commodity type,
        /// gives 0 and hides the hint. A missing price, NaN or zero price, or missing account info
        /// gives 0 and re-evaluates visibility.
        /// </summary>
        void UpdateReferenceMaxBuyStockQty()
        {
            if (string.IsNullOrEmpty(Order.Symbol) == false)
            {
                CATSBizManager_CSharp.Commodity Commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                if (Commodity != null && Commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX) // 不是基金
                {
                    if (Order.IsNeedPriceValue() &&
                        double.IsNaN(Order.PriceValue) == false &&
                        Order.PriceValue != 0 &&
                        AccountComprehensiveInfo != null)
                    {
                        // Stays 0 if the currency code matches none of the three branches or the
                        // matching fund is null, which makes the suggestion 0.
                        double currentAccountEnabledBalance = 0;
                        if (AccountComprehensiveInfo.IsCYMERELAccount == false)
                        {
                            if (Commodity.m_sCurrency == "0") // 人民币
                            {
                                currentAccountEnabledBalance = AccountComprehensiveInfo.CurrentAccountFund != null ? AccountComprehensiveInfo.CurrentAccountFund.EnabledBalance : 0;
                            }
                            else if (Commodity.m_sCurrency == "2") // 港币
                            {
                                currentAccountEnabledBalance = AccountComprehensiveInfo.CurrentAccountHKFund != null ? AccountComprehensiveInfo.CurrentAccountHKFund.EnabledBalance : 0;
                            }
                            else if (Commodity.m_sCurrency == "1") // 美元
                            {
                                currentAccountEnabledBalance = AccountComprehensiveInfo.CurrentAccountUSDFund != null ? AccountComprehensiveInfo.CurrentAccountUSDFund.EnabledBalance : 0;
                            }
                        }
                        else
                        {
                            // CYMEREL accounts take buying power from the account helper for the
                            // symbol's currency. Other accounts read the enabled balance of the
                            // fund in that currency.
                            currentAccountEnabledBalance = AccountComprehensiveInfo.CalcCurrentBuyingPower(Commodity.m_sCurrency);
                        }

                        double multiplier = CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(Order.Symbol, Order.AcctType);
                        // This subtype ignores price and multiplier and divides the balance by a
                        // fixed 100. Example: balance 10050 and lot size 10 give (int)100.5 = 100,
                        // then 100 / 10 * 10 = 100.
                        if (Commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                        {
                            // 优先股
                            ReferenceMaxBuyStockQty = (int)(currentAccountEnabledBalance / 100) / ((int)Order.CurrentSymbolLotSize) * ((int)Order.CurrentSymbolLotSize);
                        }
                        else
                        {
                            // Integer division drops partial lots. Example: balance 10000, price
                            // 3.3, multiplier 1 give (int)3030.3 = 3030, and with a lot size of
                            // 100 that becomes 3030 / 100 * 100 = 3000.
                            ReferenceMaxBuyStockQty = (int)(currentAccountEnabledBalance / (Order.PriceValue * multiplier)) / ((int)Order.CurrentSymbolLotSize) * ((int)Order.CurrentSymbolLotSize);
                        }
                    }
                    else
                    {
                        ReferenceMaxBuyStockQty = 0;
                    }

                    // Re-evaluated after the value is set, because the hint also requires quantity
                    // mode, which the calculation itself does not check.
                    ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
                }
                else
                {
                    ReferenceMaxBuyStockQty = 0;
                    ShowReferenceMaxBuyStockQty = false;
                }
            }
            else
            {
                ReferenceMaxBuyStockQty = 0;
                ShowReferenceMaxBuyStockQty = false;
            }
        }

        /// <summary>
        /// Visibility rule shared by the constructor, the property handler and the recompute: the
        /// symbol must be known and not of the excluded type, in quantity mode, and have a price
        /// that is required, not NaN and not zero.
        /// </summary>
        bool IsNeedShowReferenceMaxBuyStockQty()
        {
            if (string.IsNullOrEmpty(Order.Symbol) == false)
            {
                CATSBizManager_CSharp.Commodity Commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                if (Commodity != null && // 必须是可以交易的标的
                    Commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX && // 不能是基金
                    Order.IsMoneyAmount == false && // 必须按数量交易
                    Order.IsNeedPriceValue() && // 必须需要委托价格
                    double.IsNaN(Order.PriceValue) == false &&
                    Order.PriceValue != 0)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region TradeWidgetViewModel override

        /// <summary>
        /// The choice uses this.Market; each listed market gets the single type "0" and any other
        /// market gets null.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> priceTypeList = null;
            if (this.Market == nameof(MarketEnums.SZ))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.SH))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.BJ))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.HKSH) || this.Market == nameof(MarketEnums.HKSZ))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.HK))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.HKZ))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else
            {
                priceTypeList = null;
            }
            return priceTypeList;
        }

        /// <summary>
        /// GGT and HKZ symbols take the GGT price-type choice and GG symbols the GG choice,
        /// prefixed HKO when IsGGTLGSB is set and HKN otherwise. Example: a GG symbol with
        /// IsGGTLGSB false and the special type checked gives "HKN,2". Other symbols get
        /// SO_ENABLE_SPLIT=0 only when auto split is off, or an empty string.
        /// </summary>
        protected override string GetOrderParam(OrderViewModel order)
        {
            if (WHelper.IsGGTSymbol(Order.Symbol) || WHelper.IsHKZSymbol(Order.Symbol)) //港股
            {
                return $"{(IsGGTLGSB ? "HKO" : "HKN")},{PriceTypeToOrderParam(GGTCheckedPriceType)}";
            }
            else if (WHelper.IsGGSymbol(Order.Symbol)) //港股
            {
                return $"{(IsGGTLGSB ? "HKO" : "HKN")},{PriceTypeToOrderParam(GGCheckedPriceType)}";
            }
            else if (!IsAutoSplit)
            {
                return "SO_ENABLE_SPLIT=0";
            }
            return string.Empty;
        }

        #endregion

        #region 内部类

        /// <summary>
        /// Order subclass that skips the base lot-size check for GGT, HKZ and GG symbols while
        /// IsGGTLGSB is set; in all other cases the base rule decides.
        /// </summary>
        class SmartOrderViewModelEx : SmartOrderViewModel
        {
            public bool IsGGTLGSB { get; set; }

            protected override bool CheckAmoutLotSize(double amount)
            {
                if (WHelper.IsGGTSymbol(Symbol) || WHelper.IsHKZSymbol(Symbol) || WHelper.IsGGSymbol(Symbol))
                {
                    if (IsGGTLGSB)
                    {
                        return true;
                    }
                }
                return base.CheckAmoutLotSize(amount);
            }
        }

        #endregion Item

        #region PreSubmitCheck 债券风险确认提示逻辑

        /// <summary>
        /// Applies the same four conditions as the valuation update. BondSubmitEnableFlag stays
        /// cleared for the whole check and dialog and is restored in finally. On confirmation,
        /// accounts passing IsA5StockAcct get |BondRiskSerialNo= plus the returned serial appended
        /// to OrderParam; when no dialog ran, that serial is empty.
        /// </summary>
        private async Task<bool> ExternalPreSubmitCheckAsync(OrderViewModel.PrevSubmitEventArgs args)
        {
            if (WHelper.GetCommodityExchange(Order.Symbol) == "SH" && // 1. 上交所
                WHelper.GetCommodityType(Order.Symbol) == "03" && // 2. 债券
                WHelper.IsA5Acct(Order.AcctType) && // 3. 深A，沪A
                DisplayName == MarketDataConst._ResourceLimitPrice) // 4. 限价委托
            {
                Order.BondSubmitEnableFlag = false;
                try
                {
                    string serialNo = await ShowBondRiskConfirmWindowAsync(args);
                    if (args.Confirm)
                    {
                        if (WHelper.IsA5StockAcct(Order.AcctType))
                        {
                            Order.OrderParam += $"|BondRiskSerialNo={serialNo}";
                        }
                    }
                }
                finally
                {
                    Order.BondSubmitEnableFlag = true;
                }
            }

            return true;
        }


        // 添加防抖取消令牌，取消并且释放上一次的请求
        public CancellationToken PrepareNewDebounceCts()
        {
            CancellationTokenSource toRelease;
            lock (_debounceCtsLock)
            {
                toRelease = _debounceCts;
                _debounceCts = new CancellationTokenSource();
            }
            toRelease?.Cancel();
            toRelease?.Dispose();
            return _debounceCts.Token;
        }

        private CancellationTokenSource _debounceCts;
        /// <summary>
        /// Identifies the latest valuation request; a request that resumes after a newer one has
        /// started sees a different id and drops its result.
        /// </summary>
        private Guid _currentRequestId;
        // 添加防抖资源锁对象
        private readonly object _debounceCtsLock = new();
        /// <summary>
        /// Each call cancels the pending request before starting a new one, so symbol or account
        /// changes arriving within 300 ms of each other collapse into one server call for the last
        /// change.
        /// </summary>
        private void UpdateBondValuation()
        {
            var token = PrepareNewDebounceCts();
            UpdateBondValuationInner(token);
        }

        /// <summary>
        /// async void, so callers do not await it and it catches its own exceptions; a cancelled
        /// delay throws OperationCanceledException, which is deliberately ignored.
        /// </summary>
        private async void UpdateBondValuationInner(CancellationToken token)
        {
            if (WHelper.GetCommodityExchange(Order.Symbol) == "SH" && // 1. 上交所
                WHelper.GetCommodityType(Order.Symbol) == "03" && // 2. 债券
                WHelper.IsA5Acct(Order.AcctType) && // 3. 深A，沪A
                DisplayName == MarketDataConst._ResourceLimitPrice) // 4. 限价委托
            {
                var requestId = Guid.NewGuid();
                _currentRequestId = requestId;

                try
                {
                    // The valuation area is shown before the delay; later failures clear only the
                    // price text and leave the area visible.
                    IsShowBondValuation = true;

                    await Task.Delay(300, token);
                    if (token.IsCancellationRequested || requestId != _currentRequestId)
                    {
                        return;
                    }

                    // Passes a fixed 100 as the price argument, whereas the pre-submit check sends
                    // the order price; only the valuation fields of this response are read.
                    var response = await CATSAwaitAdapter.BondRiskCheck(Order.AcctType, Order.Account, WHelper.ExtractExchange(Order.Symbol), WHelper.RipExchange(Order.Symbol), 100);
                    if (token.IsCancellationRequested || requestId != _currentRequestId)
                    {
                        return;
                    }

                    if (response != null && response.nRetCode == (int)RetCode.RetCodeOK && response.retVal != null)
                    {
                        // cleanPriceFlag is read with -1 as fallback: 0 shows the full-price
                        // valuation, 1 the clean-price one, and any other value clears the price.
                        // A NaN or infinite valuation is shown as empty text.
                        if (response.retVal.cleanPriceFlag.ToInt(-1) == 0)
                        {
                            // 全价
                            BondValuationPriceTitle = ResourcesHelper.GetResource(MarketDataConst._ResourceBondValuationFullPrice, WordsType.Capitalize);
                            BondValuationPrice = response.retVal.valuFullPrice.IsNaNOrInfinityDouble() ? string.Empty : response.retVal.valuFullPrice.ToString();
                        }
                        else if (response?.retVal?.cleanPriceFlag.ToInt(-1) == 1)
                        {
                            // 净价
                            BondValuationPriceTitle = ResourcesHelper.GetResource(MarketDataConst._ResourceBondValuationCleanPrice, WordsType.Capitalize);
                            BondValuationPrice = response.retVal.valuCleanPrice.IsNaNOrInfinityDouble() ? string.Empty : response.retVal.valuCleanPrice.ToString();
                        }
                        else
                        {
                            BondValuationPrice = string.Empty;
                        }
                    }
                    else
                    {
                        BondValuationPrice = string.Empty;
                    }
                }
                catch (OperationCanceledException)
                {
                    // 请求被取消
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"UpdateBondValuationInner failed, Exception:{ex}");
                }
            }
            else
            {
                // Non-matching symbols hide the area; the previous token was already cancelled in
                // UpdateBondValuation, so a pending request for an earlier symbol cannot overwrite
                // it.
                IsShowBondValuation = false;
            }
        }

        /// <summary>
        /// Resets args.Confirm to false, then checks with the order price. A null or failed
        /// response shows an error and leaves Confirm false. Result 2 opens a modal dialog whose
        /// ConfirmEvent sets Confirm and captures the serial; -1 and 1 show errors; any other value
        /// sets Confirm without a dialog. Exceptions are logged and shown to the user.
        /// </summary>
        public async Task<string> ShowBondRiskConfirmWindowAsync(OrderViewModel.PrevSubmitEventArgs args)
        {
            string serialNo = string.Empty;
            args.Confirm = false;
            try
            {
                var response = await CATSAwaitAdapter.BondRiskCheck(Order.AcctType, Order.Account, WHelper.ExtractExchange(Order.Symbol), WHelper.RipExchange(Order.Symbol), (float)Order.PriceValue);
                if (response == null || response.nRetCode != (int)RetCode.RetCodeOK)
                {
                    string errorMsg = response == null ? "BondRiskCheck returned null" : $"BondRiskCheck failed,[{response.nRetCode}]{response.sErrorMsg}";
                    WHelper.AppendEventLog(LogLevel.Error, errorMsg);
                    WPFMessageBox.Show(ResourcesHelper.GetResource(MarketDataConst._ResourceBondRiskCheckFailed, WordsType.Capitalize) + errorMsg,
                        ResourcesHelper.GetResource(MarketDataConst._ResourceRemind), true);
                    return serialNo;
                }

                // A missing retVal is treated as -1, which routes to the error branch.
                int checkResult = response.retVal != null ? response.retVal.checkResult : -1;
                if (checkResult == 2)
                {
                    // 弹出确认框
                    BondRiskConfirmViewModel viewModel = new BondRiskConfirmViewModel(Order, response?.retVal?.specBond);

                    Window window = new DefaultWindow
                    {
                        Title = ResourcesHelper.GetResource(MarketDataConst._ResourceRemind),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = viewModel,
                    };
                    window.SetBinding(Window.WidthProperty, new System.Windows.Data.Binding(nameof(viewModel.Width)) { Source = viewModel });
                    window.SetBinding(Window.HeightProperty, new System.Windows.Data.Binding(nameof(viewModel.Height)) { Source = viewModel });

                    viewModel.RequestClose += (o, e) =>
                    {
                        window.Close();
                    };
                    viewModel.ConfirmEvent += (o, e) =>
                    {
                        serialNo = (o as BondRiskConfirmViewModel)?.SerialNo;
                        args.Confirm = true;
                    };

                    // The await completes once Closed has fired, so serialNo and args.Confirm hold
                    // their final values when the method returns.
                    var closedSignal = new SemaphoreSlim(0, 1);
                    window.Closed += (s, e) => closedSignal.Release();
                    window.ShowDialog();
                    await closedSignal.WaitAsync();
                }
                else if (checkResult == -1)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"BondRiskCheck failed, checkResult:{checkResult}, errorMsg:{response.sErrorMsg}");
                    WPFMessageBox.Show(
                        $"{ResourcesHelper.GetResource(MarketDataConst._ResourceBondRiskCheckFailed, WordsType.Capitalize)}," +
                        $"[{response.nRetCode}]{response.sErrorMsg}",
                        ResourcesHelper.GetResource(MarketDataConst._ResourceRemind), true);
                }
                else if (checkResult == 1)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"BondRiskCheck checkResult:{checkResult}, note:{response.retVal?.note ?? string.Empty}");
                    WPFMessageBox.Show(
                        $"{ResourcesHelper.GetResource(MarketDataConst._ResourceBondRiskCheckFailed, WordsType.Capitalize) + response.retVal?.note }",
                        ResourcesHelper.GetResource(MarketDataConst._ResourceRemind), true);
                }
                else
                {
                    // 0：校验成功，不需要弹出确认框
                    args.Confirm = true;
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"ShowBondRiskConfirmWindow failed, Exception:{ex}");
                WPFMessageBox.Show(ResourcesHelper.GetResource(MarketDataConst._ResourceBondRiskCheckFailed, WordsType.Capitalize) + $"Show BondRiskConfirmWindow failed, Exception:{ex}",
                        ResourcesHelper.GetResource(MarketDataConst._ResourceRemind), true);
            }
            return serialNo;
        }
        #endregion PreSubmitCheck 债券风险确认提示逻辑
    }


    /// <summary>
    /// Market-price widget: when WHelper reports that the selected price type needs no limit price
    /// for the symbol, the order price is forced to NaN, re-checked on price, price-type and symbol
    /// changes.
    /// </summary>
    public class StockMarketPriceTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        #region constructor
        public StockMarketPriceTradeWidgetViewModel()
        {
            DisplayName = MarketDataConst._ResourceMarketPrice;
            this.PropertyChanged += StockMarketPriceTradeWidgetViewModel_PropertyChanged;
            Order.SymbolChanged += Order_SymbolChanged;
            Order.PropertyChanged += Order_PropertyChanged;
        }

        private void Order_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OrderViewModel.PriceValue))
            {
                // The !IsNaN guard turns any repeat PriceValue notification after the reset into a
                // no-op instead of another assignment.
                if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, this.SelectedPriceType) &&
                    !double.IsNaN(Order.PriceValue))
                {
                    Order.PriceValue = double.NaN;
                }
            }
        }

        private void StockMarketPriceTradeWidgetViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedPriceType))
            {
                if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, this.SelectedPriceType))
                {
                    Order.PriceValue = double.NaN;
                }
            }
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            // The SH list depends on Order.Symbol, so it is rebuilt for the new symbol before the
            // limit-price check runs.
            UpdatePriceTypeList();
            if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, this.SelectedPriceType))
            {
                Order.PriceValue = double.NaN;
            }
        }
        #endregion

        #region TradeWidgetViewModel override

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> priceTypeList = null;
            if (this.Market == nameof(MarketEnums.SZ))
            {
                priceTypeList = new List<string>() { "Q", "S", "T", "U", "V" };
            }
            else if (this.Market == nameof(MarketEnums.SH))
            {
                // SH symbols passing IsSHFullMarketPriceTypeSymbol get four types and other SH
                // symbols two; markets not listed get null.
                if (WHelper.IsSHFullMarketPriceTypeSymbol(Order.Symbol))
                {
                    priceTypeList = new List<string>() { "U", "R", "Q", "S" };
                }
                else
                {
                    priceTypeList = new List<string>() { "U", "R" };
                }
            }
            else if (this.Market == nameof(MarketEnums.BJ))
            {
                priceTypeList = new List<string>() { "U", "R", "Q", "S" };
            }
            else
            {
                priceTypeList = null;
            }
            return priceTypeList;
        }

        #endregion
    }

    /// <summary>
    /// Amount-based widget: the order starts in money-amount mode, set after the base constructor,
    /// and only the SZ, SH and HKZ markets get a price-type list.
    /// </summary>
    public class StockMoneyBuyTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        public StockMoneyBuyTradeWidgetViewModel()
        {
            DisplayName = MarketDataConst._ResourceAmount;
            Order.IsMoneyAmount = true;
        }

        #region TradeWidgetViewModel implement

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> priceTypeList = null;
            if (this.Market == nameof(MarketEnums.SZ))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.SH))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else if (this.Market == nameof(MarketEnums.HKZ))
            {
                priceTypeList = new List<string>() { "0" };
            }
            else
            {
                priceTypeList = null;
            }
            return priceTypeList;
        }
        #endregion
    }
}
