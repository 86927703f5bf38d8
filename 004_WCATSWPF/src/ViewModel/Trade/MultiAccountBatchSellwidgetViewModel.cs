/*
 * Drives a batch-sell trade widget whose Order is a MultiAccountEqualOrderViewModel created for
 * MultiAccountSell, so one entered order is spread over several accounts. Property-change handlers
 * on the widget and on the order copy widget-side choices (sell-all, market sub price type, the
 * UseSpCash flag) into that order. The same handlers recompute a reference maximum quantity from
 * the account's enabled balance, price, multiplier and lot size. Price-type and market-sub-type
 * lists are chosen per market, and the IsGGTSymbol flag locks the order into quantity mode.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 批量卖出
    /// </summary>
    public class MultiAccountBatchSellwidgetViewModel : StockTradeWidgetViewModel
    {
        /// <summary>
        /// Created once with the sell trade type and never replaced; Order returns this instance,
        /// so the handlers wired in the constructor and every cast of Order to
        /// MultiAccountEqualOrderViewModel in this class refer to it.
        /// </summary>
        private MultiAccountEqualOrderViewModel multiAccountEqualOrder = new MultiAccountEqualOrderViewModel(MultiAccountTradeType.MultiAccountSell);

        public override OrderViewModel Order { get { return multiAccountEqualOrder; } }

        /// <summary>
        /// Whole number of units, always a multiple of the order's lot size, that the enabled
        /// balance covers at the current price; UpdateReferenceMaxBuyStockQty sets it to zero when
        /// the symbol, commodity or price does not allow an estimate.
        /// </summary>
        private int _ReferenceMaxBuyStockQty;
        public int ReferenceMaxBuyStockQty
        {
            get { return _ReferenceMaxBuyStockQty; }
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
                    _SetMaxBuyStockQtyCommand = new RelayCommand((param) =>
                                                                {
                                                                    // Copies the current estimate as is, including zero
                                                                    // when no estimate could be made.
                                                                    this.AmountValue = this.ReferenceMaxBuyStockQty;
                                                                });

                return _SetMaxBuyStockQtyCommand;
            }
        }

        /// <summary>
        /// Holds the result of IsNeedShowReferenceMaxBuyStockQty, recomputed in the constructor,
        /// after each estimate, and when the order's price type or money/quantity mode changes.
        /// </summary>
        private bool _ShowReferenceMaxBuyStockQty;
        public bool ShowReferenceMaxBuyStockQty
        {
            get { return _ShowReferenceMaxBuyStockQty; }
            set
            {
                if (_ShowReferenceMaxBuyStockQty != value)
                {
                    _ShowReferenceMaxBuyStockQty = value;
                    OnPropertyChanged("ShowReferenceMaxBuyStockQty");
                }
            }
        }

        #region 通用港股通委托扩展
        private IEnumerable<string> _GGTPriceTypeList;
        /// <summary>
        /// 通用港股通价格类型列表
        /// </summary>
        public IEnumerable<string> GGTPriceTypeList
        {
            get { return _GGTPriceTypeList; }
            set
            {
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
            get { return _GGTCheckedPriceType; }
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
        /// <summary>
        /// 当前委托是否为通用港股通沪|深委托，区分通用港股通买|卖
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
                    OnPropertyChanged("IsGGTLGSB");
                }
            }
        }

        private bool _IsGGTSymbol;
        /// <summary>
        /// 当前代码是否为通用港股通支持的代码，作为界面显示|隐藏ui元素及开启|关闭功能判断之一
        /// <para> 若为true，则允许使用通用港股通功能 </para>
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
                    // Queued on the UI dispatcher so WPF re-evaluates command states after the
                    // flag flips, since CanSwitchMoneyAndCount depends on it.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));

                    // A flagged symbol forces quantity mode, and CanSwitchMoneyAndCount refuses
                    // switching while the flag stays set.
                    if (this.IsGGTSymbol)
                    {
                        Order.IsMoneyAmount = false;
                    }
                }
            }
        }

        /// <summary>
        /// 切换金额 | 数量
        /// </summary>
        /// <returns></returns>
        protected override bool CanSwitchMoneyAndCount()
        {
            return !this.IsGGTSymbol;
        }
        #endregion

        /// <summary>
        /// The initial visibility check runs before any handlers are attached. OrderParam is seeded
        /// from UseSpCash here and again by the UseSpCash change handler, so both assignments must
        /// stay in step.
        /// </summary>
        public MultiAccountBatchSellwidgetViewModel()
            : base()
        {
            this.DisplayName = "Res_SellInBulk";
            ShowReferenceMaxBuyStockQty = IsNeedShowReferenceMaxBuyStockQty();

            this.Order.PropertyChanged += this.OrderEx_PropertyChanged;
            this.PropertyChanged += MultiAccountEqualTradeWidgetViewModel_PropertyChanged;
            this.UseSpCashChangedEvent += MultiAccountEqualTradeWidgetViewModel_UseSpCashChangedEvent;
            multiAccountEqualOrder.OrderParam = this.UseSpCash == true ? WConst.UseSpcachText : "";
        }

        /// <summary>
        /// Puts WConst.UseSpcachText into the order's OrderParam when UseSpCash is true, otherwise
        /// an empty string.
        /// </summary>
        private void MultiAccountEqualTradeWidgetViewModel_UseSpCashChangedEvent(object sender, EventArgs e)
        {
            multiAccountEqualOrder.OrderParam = this.UseSpCash == true ? WConst.UseSpcachText : "";
        }



        private bool isShowCreditButton;
        /// <summary>
        /// 是否显示信用交易按钮
        /// </summary>
        public bool IsShowCreditButton
        {
            get => isShowCreditButton;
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
        /// Widget-side sell-all choice; the widget's own-property handler copies it into the order,
        /// where it skips the quantity check and replaces each sub-order's quantity with that
        /// account's enabled position.
        /// </summary>
        private bool isSellAllPosition = false;
        public bool IsSellAllPosition
        {
            get
            {
                return isSellAllPosition;
            }
            set
            {
                if (isSellAllPosition != value)
                {
                    isSellAllPosition = value;

                    OnPropertyChanged("IsSellAllPosition");
                }
            }
        }

        /// <summary>
        /// Kept as the opposite of IsSellAllPosition whenever that flag changes; starts true
        /// because sell-all starts false.
        /// </summary>
        private bool isSellSelfInput = true;
        public bool IsSellSelfInput
        {
            get
            {
                return isSellSelfInput;
            }
            set
            {
                if (isSellSelfInput != value)
                {
                    isSellSelfInput = value;

                    OnPropertyChanged("IsSellSelfInput");
                }
            }
        }

        /// <summary>
        /// Handles the widget's own notifications. A balance change refreshes the estimate, while
        /// price-type, sub-type and sell-all changes are copied into the order, because the order
        /// builds its sub-orders from its own copies.
        /// </summary>
        void MultiAccountEqualTradeWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentAccountEnabledBalance")
            {
                UpdateReferenceMaxBuyStockQty();
            }


            if (e.PropertyName == "SelectedPriceType")
            {
                // Only price type "1" carries a sub type; the order later gives each sub-order
                // this sub type as its PriceType.
                if (SelectedPriceType == "1" && this.Order is MultiAccountEqualOrderViewModel)
                {
                    ((this.Order as MultiAccountEqualOrderViewModel)).SelectedSubPriceType = this.SelectedMarketPriceSubType;
                }
            }

            if (e.PropertyName == "SelectedMarketPriceSubType")
            {
                // Copied on every change whatever the price type, so the order already holds the
                // current sub type when "1" is picked later.
                if (this.Order is MultiAccountEqualOrderViewModel)
                {
                    ((this.Order as MultiAccountEqualOrderViewModel)).SelectedSubPriceType = this.SelectedMarketPriceSubType;
                }
            }

            if (e.PropertyName == "IsSellAllPosition")
            {
                this.IsSellSelfInput = !this.IsSellAllPosition;

                if (this.Order is MultiAccountEqualOrderViewModel)
                {
                    ((this.Order as MultiAccountEqualOrderViewModel)).IsSellAllPosition = this.IsSellAllPosition;
                }
            }
        }

        /// <summary>
        /// Reacts to the order's notifications. A price change refreshes the estimate, a price-type
        /// change refreshes the estimate and its visibility, a money/quantity switch refreshes only
        /// visibility, and a symbol change re-evaluates IsGGTSymbol.
        /// </summary>
        void OrderEx_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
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
                IsGGTSymbol = WHelper.IsGGTSymbol(Order.Symbol);
            }
        }

        private void UpdateReferenceMaxBuyStockQty()
        {
            if (!string.IsNullOrEmpty(Order.Symbol))
            {
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
                if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
                {
                    // Needs a price type that takes a price, a non-NaN non-zero price and account
                    // info; otherwise the estimate is zero, though visibility is still recomputed
                    // below.
                    if (Order.IsNeedPriceValue() && !double.IsNaN(Order.PriceValue) && Order.PriceValue != 0 && AccountComprehensiveInfo != null)
                    {
                        double dblMultiplier = CATSBizBase.GetCommodityMultiplier(Order.Symbol, Order.AcctType);
                        if (commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                        {
                            // For this subtype the price is ignored and the balance is divided by
                            // a fixed 100 before rounding down to whole lots, e.g. balance 25,000
                            // with lot 10: 250 / 10 * 10 = 250.
                            ReferenceMaxBuyStockQty = ((int)(AccountComprehensiveInfo.CurrentAccountEnabledBalance / (100)) / (int)Order.CurrentSymbolLotSize) * (int)Order.CurrentSymbolLotSize;
                        }
                        else
                        {
                            // Balance over price times the contract multiplier, truncated, then
                            // rounded down to whole lots by integer division, e.g. balance 10,000
                            // at price 9.5, multiplier 1, lot 100: 1052 → 10 lots → 1000.
                            ReferenceMaxBuyStockQty = ((int)((AccountComprehensiveInfo.CurrentAccountEnabledBalance) / (Order.PriceValue * dblMultiplier)) / (int)Order.CurrentSymbolLotSize) * (int)Order.CurrentSymbolLotSize;
                        }
                    }
                    else
                        ReferenceMaxBuyStockQty = 0;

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
        /// True only in quantity mode for a known non-index commodity whose price type takes a
        /// price that is set and non-zero. Account info is not checked, so the hint can show a zero
        /// estimate when account info is absent.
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
        /// The sub-type list is refreshed first, and both lists are chosen by the Market property.
        /// SZ, SH and BJ share the same six types, HKSH and HKSZ offer only "0", and any other
        /// market gets null.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            GetMarketPriceSubTypeList(market);
            IList<string> retList;
            if (Market == "SZ")
            {
                retList = new List<string> { "0", "1", "PL", "AL", "LP", "SP" };
            }
            else if (Market == "SH")
            {
                retList = new List<string> { "0", "1", "PL", "AL", "LP", "SP" };
            }
            else if (Market == "HKSH" || Market == "HKSZ")
            {
                retList = new List<string> { "0" };
            }
            else if (Market == "BJ")
            {
                retList = new List<string> { "0", "1", "PL", "AL", "LP", "SP" };
            }
            else
            {
                retList = null;
            }
            return retList;
        }

        private IEnumerable<string> marketPriceSubTypeList;
        /// <summary>
        /// 市价委托下拉列表
        /// </summary>
        public IEnumerable<string> MarketPriceSubTypeList
        {
            get { return marketPriceSubTypeList; }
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
        /// 选中的市价委托值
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
        /// Each listed market gets its own sub-type list, and its first entry becomes the
        /// selection, which the own-property handler then pushes into the order. Other markets get
        /// a null list and keep the previous selection.
        /// </summary>
        private void GetMarketPriceSubTypeList(string market)
        {
            if (Market == "SZ")
            {
                MarketPriceSubTypeList = new List<string> { "Q", "S", "T", "U", "V" };
            }
            else if (Market == "SH")
            {
                MarketPriceSubTypeList = new List<string> { "U", "R" };
            }
            else if(Market == "BJ")
            {
                MarketPriceSubTypeList = new List<string>() { "U", "R", "Q", "S" };
            }
            else
            {
                MarketPriceSubTypeList = null;
            }

            if (MarketPriceSubTypeList != null && MarketPriceSubTypeList.Count() > 0)
            {
                SelectedMarketPriceSubType = MarketPriceSubTypeList.ToList()[0];
            }
        }

        /// <summary>
        /// Shows the credit button only if every selected account is a credit account. The loop
        /// stops at the first non-credit account, and an empty or null list also gives false, e.g.
        /// [credit, cash, credit] → false. The property is then set through the UI dispatcher
        /// queue.
        /// </summary>
        public void SetCreditOprationButtonVisible()
        {
            List<ModelAccount> modelAccounts = (this.Order as MultiAccountEqualOrderViewModel).SelectedAccounts;
            bool isShowCreditButton = false;
            if (modelAccounts != null && modelAccounts.Count > 0)
            {
                foreach (var acct in modelAccounts)
                {
                    if (CATSBizBase.IsCreditAcct(acct.AcctType))
                    {
                        isShowCreditButton = true;
                    }
                    else
                    {
                        isShowCreditButton = false;
                        break;
                    }
                }
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsShowCreditButton = isShowCreditButton;
            }));

        }

    }
}
