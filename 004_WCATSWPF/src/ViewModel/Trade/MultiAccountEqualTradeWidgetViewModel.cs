/*
 * Backs a multi-account distribution stock order widget. It owns one
 * MultiAccountEqualOrderViewModel built for MultiAccountDistribution and exposes it as Order.
 * Order-side notifications (price, price type, money mode, symbol) and widget-side notifications
 * (enabled balance, price type, market sub-type, distribution type) are routed through two
 * handlers, which either recompute the reference maximum buy quantity and its visibility or copy
 * the widget's selection into the order. The quantity is derived from enabled balance, price,
 * commodity multiplier and lot size. Price-type and sub-type lists are rebuilt per market whenever
 * the base asks for price types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using System.Windows;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class MultiAccountEqualTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        /// <summary>
        /// Assigned once at construction, so Order always returns this instance and the casts to
        /// MultiAccountEqualOrderViewModel below always succeed.
        /// </summary>
        private MultiAccountEqualOrderViewModel multiAccountEqualOrder = new MultiAccountEqualOrderViewModel(MultiAccountTradeType.MultiAccountDistribution);
        public override OrderViewModel Order
        {
            get
            {
                return multiAccountEqualOrder;
            }
        }
        #region event
        public MultiAccountEqualTradeWidgetViewModel() : base()
        {
            DisplayName = "Res_TotalAllocationSale";
            // Set only here, because the DistributionTypeTextList setter is private.
            DistributionTypeTextList = new List<string>() { "0", "1" };
            // Computed before any handler is attached, from whatever symbol and price the order
            // holds at this point.
            ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();

            // Order edits are handled by OrderEx_PropertyChanged. This widget's own notifications,
            // including base-class ones such as SelectedPriceType and
            // CurrentAccountEnabledBalance, go to the second handler.
            Order.PropertyChanged += OrderEx_PropertyChanged;
            PropertyChanged += MultiAccountEqualTradeWidgetViewModel_PropertyChanged;
            this.UseSpCashChangedEvent += this.MultiAccountEqualTradeWidgetViewModel_UseSpCashChangedEvent;
            // Initial sync of OrderParam with UseSpCash; the change handler only covers later
            // toggles.
            multiAccountEqualOrder.OrderParam = UseSpCash ? Const.WConst.UseSpcachText : "";
        }

        /// <summary>
        /// OrderParam carries the UseSpcachText constant while UseSpCash is set, and an empty
        /// string otherwise.
        /// </summary>
        private void MultiAccountEqualTradeWidgetViewModel_UseSpCashChangedEvent(object sender, EventArgs e)
        {
            multiAccountEqualOrder.OrderParam = UseSpCash ? Const.WConst.UseSpcachText : "";
        }
        /// <summary>
        /// Routes widget-side notifications: a balance change recomputes the quantity, and
        /// price-type, sub-type and distribution-type changes are copied into the order.
        /// </summary>
        private void MultiAccountEqualTradeWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentAccountEnabledBalance")
            {
                UpdateReferenceMaxBuyStockQty();
            }
            if (e.PropertyName == "SelectedPriceType")
            {
                // Only price type "1" forwards the sub-type. Other price types leave the order's
                // SelectedSubPriceType as it was.
                if (SelectedPriceType == "1")
                {
                    if (Order is MultiAccountEqualOrderViewModel)
                    {
                        (Order as MultiAccountEqualOrderViewModel).SelectedSubPriceType = SelectedMarketPriceSubType;
                    }
                }
            }

            // Every sub-type change is forwarded regardless of price type, including the default
            // set by GetMarketPriceSubTypeList.
            if (e.PropertyName == "SelectedMarketPriceSubType")
            {
                if (Order is MultiAccountEqualOrderViewModel)
                {
                    (Order as MultiAccountEqualOrderViewModel).SelectedSubPriceType = SelectedMarketPriceSubType;
                }
            }
            // The field starts null, so the order's DistributionType is not written until the user
            // first picks a value.
            if (e.PropertyName == "DistributionType")
            {
                if (Order is MultiAccountEqualOrderViewModel)
                {
                    (Order as MultiAccountEqualOrderViewModel).DistributionType = DistributionType;
                }
            }

        }


        /// <summary>
        /// Price and price-type edits recompute the quantity; money-mode edits only re-evaluate
        /// visibility.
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
                // Only IsGGTSymbol is refreshed on a symbol change; the reference quantity waits
                // for a price, price type or balance notification.
                IsGGTSymbol = WHelper.IsGGTSymbol(Order.Symbol);
            }
        }

        #endregion

        #region 属性

        private int _ReferenceMaxBuyStockQty;
        /// <summary>
        /// Notifies only when the number actually changes.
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
                    // Built on first access and cached. Executing it writes the current reference
                    // quantity, possibly 0, into AmountValue.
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
                // Reference comparison: a new list instance always notifies, even with equal
                // contents.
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

                    // Posted to the UI dispatcher so WPF re-queries CanExecute for commands once
                    // the flag changes; CanSwitchMoneyAndCount depends on it.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));

                    //港股通标的只能按数量交易，不能按金额交易
                    if (IsGGTSymbol)
                    {
                        // Applies only on the transition to true; clearing the flag does not
                        // restore money mode.
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }

        private IEnumerable<string> distributionTypeTextList;
        public IEnumerable<string> DistributionTypeTextList
        {
            get { return distributionTypeTextList; }
            private set
            {
                if (distributionTypeTextList != value)
                {
                    distributionTypeTextList = value;
                    OnPropertyChanged("DistributionTypeTextList");
                }
            }
        }
        private string distributionType;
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

        

        /// <summary>
        /// Together with the setter above, this keeps GGT symbols in quantity mode by disabling the
        /// switch.
        /// </summary>
        protected override bool CanSwitchMoneyAndCount()
        {
            //港股通需要按数量交易，不能按金额交易

            return !IsGGTSymbol;
        }

        #endregion

        /// <summary>
        /// Recomputes ReferenceMaxBuyStockQty as a whole-lot quantity affordable from the enabled
        /// balance. With no symbol, an unknown commodity or an index, it resets to 0 and hides the
        /// hint.
        /// </summary>
        private void UpdateReferenceMaxBuyStockQty()
        {
            if (string.IsNullOrEmpty(Order.Symbol) == false)
            {
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
                {
                    // A NaN or zero price, a price type without a price value, or null account
                    // info leaves the quantity at 0 instead of dividing by an unusable price.
                    if (Order.IsNeedPriceValue() && !double.IsNaN(Order.PriceValue) && Order.PriceValue != 0 && AccountComprehensiveInfo != null)
                    {
                        double multiplier = CATSBizBase.GetCommodityMultiplier(Order.Symbol, Order.AcctType);
                        if (commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                        {
                            // This sub-type uses a fixed divisor of 100 instead of the price, e.g.
                            // balance 9,999 and lot size 10: (int)99.99 = 99, 99 / 10 = 9, times
                            // 10 gives 90.
                            ReferenceMaxBuyStockQty = (int)(AccountComprehensiveInfo.CurrentAccountEnabledBalance / 100) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                        }
                        else
                        {
                            // The int cast truncates, and the integer divide-then-multiply rounds
                            // down to the lot size. For example, balance 50,000, price 8.8,
                            // multiplier 1 and lot 100 give 5,681.8, then 5,681, then 56 lots,
                            // then 5,600.
                            ReferenceMaxBuyStockQty = (int)(AccountComprehensiveInfo.CurrentAccountEnabledBalance / (Order.PriceValue * multiplier)) / (int)Order.CurrentSymbolLotSize * (int)Order.CurrentSymbolLotSize;
                        }
                    }
                    else
                    {
                        ReferenceMaxBuyStockQty = 0;
                    }
                    // The visibility test ignores AccountComprehensiveInfo, so the hint may appear
                    // showing 0 when that info is null.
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
        /// Returns true only for a known non-index commodity in quantity mode whose price type
        /// needs a price and whose price is neither NaN nor zero.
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

        /// <summary>
        /// Refreshes the sub-type list first, then picks price-type codes from the Market property.
        /// SZ, SH and BJ share six codes, HKSH and HKSZ get only "0", and any other market yields
        /// null.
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
                // These two markets have one price type and, below, no sub-type list.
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
            // Builds a fresh list on each call, so MarketPriceSubTypeList always raises a
            // notification.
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
                // A null list skips the default selection below, so SelectedMarketPriceSubType
                // keeps its earlier value.
                MarketPriceSubTypeList = null;
            }
            if (MarketPriceSubTypeList != null && MarketPriceSubTypeList.Count() > 0)
            {
                // Defaults to the first entry, e.g. "Q" for SZ or "U" for SH and BJ. If this is a
                // new value, the widget handler forwards it to the order.
                SelectedMarketPriceSubType = MarketPriceSubTypeList.ToList()[0];
            }
        }
        /// <summary>
        /// 设置账户 信用下单按钮是否可见
        /// </summary>
        public void SetCreditOprationButtonVisible()
        {
            // Order is always the MultiAccountEqualOrderViewModel field, so this cast yields a
            // non-null value.
            List<ModelAccount> SelectedAccounts =(Order as MultiAccountEqualOrderViewModel).SelectedAccounts;
            Boolean IsAllCredit = false;
            // The result is true only if the list is non-empty and every account is a credit
            // account; the first non-credit account ends the loop with false. A null or empty list
            // gives false.
            if (SelectedAccounts != null && SelectedAccounts.Count > 0)
            {
                foreach(var account in SelectedAccounts)
                {
                    if(CATSBizBase.IsCreditAcct(account.AcctType))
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

            // Posted to the UI dispatcher so the method can run on any thread; the property
            // updates when the queued action executes.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsShowCreditButton = IsAllCredit;
            }));
        }
    }
}
