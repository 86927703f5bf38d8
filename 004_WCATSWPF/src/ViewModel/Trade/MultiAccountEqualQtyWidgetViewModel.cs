/*
 * Backs a multi-account equal-quantity stock order widget. It owns one
 * MultiAccountEqualOrderViewModel built for MultiAccountEqualBuy and exposes it as Order. Two
 * PropertyChanged handlers keep the widget and the order in step: order edits (price, price type,
 * money mode, symbol) recompute the reference maximum buy quantity or its visibility, and widget
 * edits (enabled balance, price type, market sub-type, distribution type) trigger a recompute or
 * copy the selection into the order. The reference quantity comes from the enabled balance, the
 * order price, the commodity multiplier and the lot size, and whether it is shown is decided by a
 * separate test. Market-specific price-type and sub-type lists are rebuilt whenever the base asks
 * for price types.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class MultiAccountEqualQtyWidgetViewModel : StockTradeWidgetViewModel
    {
        /// <summary>
        /// Created once with the widget and never reassigned, so the Order override always returns
        /// this same instance, and every cast of Order to MultiAccountEqualOrderViewModel below
        /// yields it.
        /// </summary>
        private MultiAccountEqualOrderViewModel multiAccountEqualOrder = new MultiAccountEqualOrderViewModel(MultiAccountTradeType.MultiAccountEqualBuy);
        public override OrderViewModel Order
        {
            get
            {
                return multiAccountEqualOrder;
            }
        }
        #region event
        public MultiAccountEqualQtyWidgetViewModel() : base()
        {
            DisplayName = "Res_EqualBuy";
            // Fixed choices for DistributionType; the private setter means only this class can
            // replace the list.
            DistributionTypeTextList = new List<string>() { "0", "1" };
            // Evaluated before the handlers below are attached, so the flag starts from whatever
            // symbol and price the order already holds.
            ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();

            // From here on, order edits reach OrderEx_PropertyChanged. This widget's own
            // notifications reach the second handler, including those raised for base-class
            // properties such as SelectedPriceType and CurrentAccountEnabledBalance.
            Order.PropertyChanged += OrderEx_PropertyChanged;
            PropertyChanged += MultiAccountEqualTradeWidgetViewModel_PropertyChanged;
            this.UseSpCashChangedEvent += this.MultiAccountEqualTradeWidgetViewModel_UseSpCashChangedEvent;
            // Seeds OrderParam from the current UseSpCash value. The handler above only reacts to
            // later changes, so without this the order would not reflect the initial flag.
            multiAccountEqualOrder.OrderParam = UseSpCash ? Const.WConst.UseSpcachText : "";
        }

        /// <summary>
        /// Keeps OrderParam in step with UseSpCash: the UseSpcachText constant when the flag is
        /// set, an empty string otherwise.
        /// </summary>
        private void MultiAccountEqualTradeWidgetViewModel_UseSpCashChangedEvent(object sender, EventArgs e)
        {
            multiAccountEqualOrder.OrderParam = UseSpCash ? Const.WConst.UseSpcachText : "";
        }
        /// <summary>
        /// Copies widget-side selections into the order and triggers recomputation. Each property
        /// name is tested independently against the notification.
        /// </summary>
        private void MultiAccountEqualTradeWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentAccountEnabledBalance")
            {
                // The enabled balance is the numerator of the reference quantity, so any change to
                // it recomputes the quantity.
                UpdateReferenceMaxBuyStockQty();
            }
            if (e.PropertyName == "SelectedPriceType" )
            {
                // The sub-type is forwarded only when the price type becomes "1". Switching to any
                // other type leaves the order's SelectedSubPriceType at its last value.
                if (SelectedPriceType == "1")
                {
                    if (Order is MultiAccountEqualOrderViewModel)
                    {
                        (Order as MultiAccountEqualOrderViewModel).SelectedSubPriceType = SelectedMarketPriceSubType;
                    }
                }               
            }

            // Forwards every sub-type change whatever the current price type, including the
            // default picked in GetMarketPriceSubTypeList.
            if (e.PropertyName == "SelectedMarketPriceSubType")
            {
                if (Order is MultiAccountEqualOrderViewModel)
                {
                    (Order as MultiAccountEqualOrderViewModel).SelectedSubPriceType = SelectedMarketPriceSubType;
                }                
            }
            // The order's DistributionType stays untouched until this property first changes,
            // since the field starts null and its setter only notifies on a new value.
            if (e.PropertyName == "DistributionType")
            {
                if (Order is MultiAccountEqualOrderViewModel)
                {
                    (Order as MultiAccountEqualOrderViewModel).DistributionType = DistributionType;
                }
            }
            
        }


        /// <summary>
        /// Price and price-type changes recompute the quantity; money-mode changes only re-evaluate
        /// visibility, since they do not alter the computed number.
        /// </summary>
        private void OrderEx_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PriceValue")
            {
                UpdateReferenceMaxBuyStockQty();
            }
            else if (e.PropertyName == "IsMoneyAmount" || e.PropertyName == "PriceType")
            {
                if (e.PropertyName == "PriceType")
                {
                    UpdateReferenceMaxBuyStockQty();
                }
                ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();
            }
            else if (e.PropertyName == "Symbol")
            {
                // A symbol change only refreshes IsGGTSymbol here. The reference quantity is not
                // recomputed until a price, price type or balance notification arrives.
                IsGGTSymbol = WHelper.IsGGTSymbol(Order.Symbol);
            }
        }

        /// <summary>
        /// Sets ReferenceMaxBuyStockQty to the largest whole-lot quantity the enabled balance can
        /// pay for. It resets the quantity to 0 and hides the hint when there is no symbol, the
        /// commodity is unknown, or the commodity is an index.
        /// </summary>
        private void UpdateReferenceMaxBuyStockQty()
        {
            if (string.IsNullOrEmpty(Order.Symbol) == false)
            {
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
                {
                    // A missing, NaN or zero price, a price type that needs no price value, or
                    // absent account info all yield 0 instead of dividing by an unusable price.
                    if (Order.IsNeedPriceValue() && !double.IsNaN(Order.PriceValue) && Order.PriceValue != 0 && AccountComprehensiveInfo != null)
                    {
                        double multiplier = CATSBizBase.GetCommodityMultiplier(Order.Symbol, Order.AcctType);
                        if (commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                        {
                            // For this sub-type the price is ignored and the balance is divided by
                            // a fixed 100. Integer division then rounds down to whole lots, e.g.
                            // balance 25,050 with lot size 10 gives 250, and 250 / 10 * 10 = 250.
                            ReferenceMaxBuyStockQty = (int)(AccountComprehensiveInfo.CurrentAccountEnabledBalance / 100) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                        }
                        else
                        {
                            // Truncating to int, then dividing and re-multiplying by the lot size,
                            // rounds down to a lot multiple. For example, balance 10,000, price
                            // 30, multiplier 1 and lot 100 give 333.33, truncated to 333; 333 /
                            // 100 = 3, times 100 gives 300.
                            ReferenceMaxBuyStockQty = (int)(AccountComprehensiveInfo.CurrentAccountEnabledBalance / (Order.PriceValue * multiplier)) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                        }
                    }
                    else
                    {
                        ReferenceMaxBuyStockQty = 0;
                    }
                    // Visibility uses its own test, which does not look at
                    // AccountComprehensiveInfo, so the hint can show with 0 when that info is
                    // null.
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
        /// True only for a known, non-index commodity in quantity mode (IsMoneyAmount false) whose
        /// price type needs a price and whose price is a real, non-zero number.
        /// </summary>
        private bool IsNeedShowReferenceMaxBuyStockQty()
        {
            if (string.IsNullOrEmpty(Order.Symbol))
            {
                return false;
            }
            Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
            if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX && !Order.IsMoneyAmount && Order.IsNeedPriceValue() && !double.IsNaN(Order.PriceValue) && Order.PriceValue != 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        private int _ReferenceMaxBuyStockQty;
        /// <summary>
        /// Notifies only on a new value, so recomputations that land on the same number do not
        /// refresh the view.
        /// </summary>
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
                    OnPropertyChanged("ReferenceMaxBuyStockQty");
                }
            }
        }

        private ICommand _SetMaxBuyStockQtyCommand;
        public ICommand SetMaxBuyStockQtyCommand
        {
            get
            {
                if (_SetMaxBuyStockQtyCommand == null)
                {
                    // Created lazily on first read and then reused. Executing it copies the
                    // current reference quantity into AmountValue, including 0 when no quantity
                    // could be computed.
                    _SetMaxBuyStockQtyCommand = new RelayCommand((param) =>
                    {
                        AmountValue = ReferenceMaxBuyStockQty;
                    });
                }
                return _SetMaxBuyStockQtyCommand;
            }
        }

        private bool _ShowReferenceMaxBuyStockQty;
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
                    OnPropertyChanged("ShowReferenceMaxBuyStockQty");
                }
            }
        }

        private IEnumerable<string> _GGTPriceTypeList;
        public IEnumerable<string> GGTPriceTypeList
        {
            get
            {
                return _GGTPriceTypeList;
            }
            set
            {
                // Compared by reference, so assigning a new list instance always notifies, even
                // when its contents are equal.
                if (_GGTPriceTypeList != value)
                {
                    _GGTPriceTypeList = value;
                    OnPropertyChanged("GGTPriceTypeList");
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
                    OnPropertyChanged("GGTCheckedPriceType");
                }
            }
        }

        private bool _IsGGTLGSB;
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
                    OnPropertyChanged("IsGGTLGSB");
                }
            }
        }

        private bool _IsGGTSymbol;
        /// <summary>
        /// 是否是港股通标的
        /// </summary>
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
                    OnPropertyChanged("IsGGTSymbol");

                    // Queued on the UI dispatcher so WPF re-queries CanExecute on commands after
                    // the flag flips; CanSwitchMoneyAndCount below reads this flag.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));

                    //港股通标的只能按数量交易，不能按金额交易
                    if (IsGGTSymbol)
                    {
                        // Forced only when the flag turns true; turning it off leaves the money
                        // mode as it was.
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }
        /// <summary>
        /// Disables the money/quantity switch for GGT symbols. This works together with the
        /// IsGGTSymbol setter, which also forces quantity mode.
        /// </summary>
        protected override bool CanSwitchMoneyAndCount()
        {
            //港股通需要按数量交易，不能按金额交易

            return !IsGGTSymbol;
        }

        private bool isShowCreditButton;
        public bool IsShowCreditButton
        {
            get { return isShowCreditButton; }
            set
            {
                if (isShowCreditButton != value)
                {
                    isShowCreditButton = value;
                    OnPropertyChanged("IsShowCreditButton");
                }
            }
        }

        private IEnumerable<string> distributionTypeTextList;
        public IEnumerable<string> DistributionTypeTextList
        {
            get { return distributionTypeTextList; }
            // Private setter: only the constructor assigns this list.
            private set
            {
                if (distributionTypeTextList != value)
                {
                    distributionTypeTextList = value;
                    OnPropertyChanged("DistributionTypeTextList");
                }
            }
        }
        private string distributionType ;
        public string DistributionType
        {
            get { return distributionType; }
            set
            {
                if (distributionType != value)
                {
                    distributionType = value;
                    OnPropertyChanged("DistributionType");
                }
            }
        }
        /// <summary>
        /// Calls GetMarketPriceSubTypeList first so the sub-type list and its default selection are
        /// refreshed whenever the base asks for price types. Both methods branch on the Market
        /// property. SZ, SH and BJ get the same six codes, HKSH and HKSZ get only "0", and any
        /// other market gets null.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            GetMarketPriceSubTypeList(market);

            IList<string> priceTypeList = null;
            if (Market == "SZ")
            {
                priceTypeList = new List<string>() { "0", "1", "PL", "AL", "LP", "SP" };
            }
            else if (Market == "SH")
            {
                priceTypeList = new List<string>() { "0", "1", "PL", "AL", "LP", "SP" };
            }

            else if (Market == "HKSH" || Market == "HKSZ")
            {
                // These markets offer a single price type, and GetMarketPriceSubTypeList gives
                // them no sub-type list.
                priceTypeList = new List<string>() { "0" };
            }
            else if (Market == "BJ")
            {
                priceTypeList = new List<string>() { "0", "1", "PL", "AL", "LP", "SP" };
            }
            else
            {
                priceTypeList = null;
            }
            return priceTypeList;
        }
        /// <summary>
        /// 市价细类型选项
        /// </summary>
        private IEnumerable<string> marketPriceSubTypeList;
        public IEnumerable<string> MarketPriceSubTypeList
        {
            get
            {
                return marketPriceSubTypeList;
            }
            set
            {
                if (marketPriceSubTypeList != value)
                {
                    marketPriceSubTypeList = value;
                    OnPropertyChanged("MarketPriceSubTypeList");
                }
            }
        }


        private string _selectedMarketPriceSubType;
        /// <summary>
        /// 选中的市价细类型
        /// </summary>
        public string SelectedMarketPriceSubType
        {
            get
            {
                return _selectedMarketPriceSubType;
            }
            set
            {
                if (_selectedMarketPriceSubType != value)
                {
                    _selectedMarketPriceSubType = value;
                    OnPropertyChanged("SelectedMarketPriceSubType");
                }
            }
        }

        /// <summary>
        /// 获取市价细类型选项
        /// </summary>
        private void GetMarketPriceSubTypeList(string market)
        {
            // Each call builds a new list instance, so MarketPriceSubTypeList notifies every time.
            if (Market == "SZ")
            {
                MarketPriceSubTypeList = new List<string>() { "Q", "S", "T", "U", "V" };
            }
            else if (Market == "SH")
            {
                MarketPriceSubTypeList = new List<string>() { "U", "R" };
            }
            else if (Market == "BJ")
            {
                MarketPriceSubTypeList = new List<string>() { "U", "R", "Q", "S" };
            }
            else
            {
                // For markets without sub-types the list becomes null, and the check below then
                // leaves SelectedMarketPriceSubType at its previous value.
                MarketPriceSubTypeList = null;
            }
            if (MarketPriceSubTypeList != null && MarketPriceSubTypeList.Count() > 0)
            {
                // Picks the first entry as the default, e.g. "Q" for SZ or "U" for SH and BJ. When
                // this differs from the current value it raises SelectedMarketPriceSubType, which
                // the widget handler forwards to the order.
                SelectedMarketPriceSubType = MarketPriceSubTypeList.ToList()[0];
            }
        }
        /// <summary>
        /// 设置账户 信用下单按钮是否可见
        /// </summary>
        public void SetCreditOprationButtonVisible()
        {
            // Order is always the MultiAccountEqualOrderViewModel field, so this cast is not null
            // here.
            List<ModelAccount> SelectedAccounts = (Order as MultiAccountEqualOrderViewModel).SelectedAccounts;
            Boolean IsAllCredit = false;
            // IsAllCredit ends true only when the list is non-empty and every account is a credit
            // account. The first non-credit account sets it false and stops the loop, e.g.
            // [credit, cash, credit] gives false. A null or empty list gives false.
            if (SelectedAccounts != null && SelectedAccounts.Count > 0)
            {
                foreach (var account in SelectedAccounts)
                {
                    if (CATSBizBase.IsCreditAcct(account.AcctType))
                    {
                        IsAllCredit = true;
                    }
                    else
                    {
                        IsAllCredit = false;
                        break;
                    }
                }
            }

            // The assignment is posted to the UI dispatcher, so this method can be called off the
            // UI thread. The view sees the new value only after the queued action runs.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsShowCreditButton = IsAllCredit;
            }));
        }

    }
    
}
