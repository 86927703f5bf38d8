/*
 * Base view model for a gold-ETF trading widget that keeps its own state in step with an order
 * view model supplied by the derived class. Changes to the order's symbol, price, account type or
 * account arrive through Order_PropertyChanged and Order_SymbolChanged. These handlers refresh the
 * exchange market, the allowed price types, a registration flag and a reference maximum buy
 * quantity. That maximum is derived from the current account's enabled balance, the order price, a
 * commodity multiplier and the symbol's lot size, and SetMaxBuyStockQtyCommand copies it into the
 * order. SetPositionPercentCommand instead sizes the order as a fraction of the account's enabled
 * position, rounded down to whole lots.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ETF;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    public abstract class GoldETFTradeBaseWidgets : BaseViewModel
    {
        #region property
        public string InstanceId { get; set; } = string.Empty;

        private string _WidgetName;
        public string WidgetName
        {
            get => _WidgetName;
            set => UpdateProperty(ref _WidgetName, value);
        }

        private string _WidgetDescription;
        public string WidgetDescription
        {
            get => _WidgetDescription;
            set => UpdateProperty(ref _WidgetDescription, value);
        }

        private string _Market = string.Empty;

        /// <summary>
        /// Supplied by the derived class; every handler and command here reads and writes the order
        /// through it.
        /// </summary>
        public abstract GoldETFOrderViewModel Order { get; }
        public abstract AccountComprehensiveInfoViewModel CurrentAccount { get; }

        /// <summary>
        /// Order must already return a non-null instance while this base constructor runs, because
        /// the constructor subscribes to its events here.
        /// </summary>
        public GoldETFTradeBaseWidgets(string instanceId)
        {
            InstanceId = instanceId;
            Order.SymbolChanged += Order_SymbolChanged;
            Order.PropertyChanged += Order_PropertyChanged;
        }


        public string Market
        {
            get => _Market;
            set => UpdateProperty(ref _Market, value);
        }

        private IEnumerable<string> _PriceTypeList;

        public IEnumerable<string> PriceTypeList
        {
            get => _PriceTypeList;
            set => UpdateProperty(ref _PriceTypeList, value);
        }
        private string _SelectedPriceType;
        public string SelectedPriceType
        {
            get => _SelectedPriceType;
            set
            {
                if (_SelectedPriceType != value)
                {
                    _SelectedPriceType = value;
                    OnPropertyChanged(nameof(SelectedPriceType));
                    // Forwards the chosen price type to the order only on an actual change, so
                    // re-selecting the same entry does not touch Order.
                    Order.PriceType = _SelectedPriceType;
                }
            }
        }

        private bool _IsRegistrationMarketLimitPriceSymbol;

        public bool IsRegistrationMarketLimitPriceSymbol
        {
            get => _IsRegistrationMarketLimitPriceSymbol;
            set => UpdateProperty(ref _IsRegistrationMarketLimitPriceSymbol, value);
        }
        #endregion

        #region  orderViewModelHandle
        /// <summary>
        /// On a symbol change, the market comes from the commodity's exchange and is empty when the
        /// symbol is empty or unknown to the market-data manager. The account view is pointed at
        /// the same symbol. Changes to price, account type or account only recompute the reference
        /// maximum.
        /// </summary>
        private void Order_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Order.Symbol))
            {
                Commodity? commodity = !string.IsNullOrEmpty(Order.Symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol) : null;
                Market = commodity != null ? commodity.m_strExchange : string.Empty;
                if (CurrentAccount != null) CurrentAccount.CurrentSymbol = Order.Symbol;
                IsRegistrationMarketLimitPriceSymbol = WHelper.IsRegistrationMarketLimitPriceSymbol(Order.Symbol);
                UpdateReferenceMaxBuyStockQty();
            }
            if (e.PropertyName == nameof(Order.PriceValue) || e.PropertyName == nameof(Order.AcctType) || e.PropertyName == nameof(Order.Acct))
            {
                UpdateReferenceMaxBuyStockQty();
            }
        }

        /// <summary>
        /// Fills the price from market data only when the order has no usable price yet (NaN or
        /// infinity), so a price already entered is kept.
        /// </summary>
        public void SetFillPriceFromMD(double fillPrice)
        {
            if (WCATSWPF.Common.Helpers.IsNaNOrInfinityDouble(Order.PriceValue))
            {
                Order.PriceValue = fillPrice;
            }
        }

        /// <summary>
        /// Applies the price only when the order's price type needs a price value, or when
        /// WHelper.IsRegistrationMarketLimitPriceSymbol flagged the current symbol.
        /// </summary>
        public void SetPrice(double px)
        {
            if (Order.IsNeedPriceValue() ||  IsRegistrationMarketLimitPriceSymbol)
            {
                Order.PriceValue = px;
            }
        }
        public void SetOrderQty(long qty)
        {
            Order.OrderQty = qty;
        }

        private void Order_SymbolChanged(object? sender, EventArgs e)
        {
            UpdatePriceTypeList();
            UpdateReferenceMaxBuyStockQty();
        }
        #endregion

        #region PriceTypeList 

        /// <summary>
        /// Reads Market, which the Symbol branch of Order_PropertyChanged sets from the commodity's
        /// exchange.
        /// </summary>
        protected void UpdatePriceTypeList()
        {
            IEnumerable<string> priceTypeList = GetPriceTypeList(Market);
            PriceTypeList = priceTypeList;
        }

        /// <summary>
        /// The default returns null, which leaves PriceTypeList null; derived widgets override it
        /// to supply the list for a market.
        /// </summary>
        protected virtual IEnumerable<string> GetPriceTypeList(string market)
        {
            return null;
        }

        #endregion PriceTypeList

        #region MaxBuyStockQty
        private long _ReferenceMaxBuyStockQty = 0;

        public long ReferenceMaxBuyStockQty
        {
            get => _ReferenceMaxBuyStockQty;
            set => UpdateProperty(ref _ReferenceMaxBuyStockQty, value);
        }
        private ICommand? _SetMaxBuyStockQtyCommand;

        public ICommand SetMaxBuyStockQtyCommand
        {
            get
            {
                if (_SetMaxBuyStockQtyCommand == null)
                {
                    _SetMaxBuyStockQtyCommand = new RelayCommand(param =>
                    {
                        if (Order == null)
                        {
                            return;
                        }

                        // Copies the last computed reference maximum as it stands; nothing is
                        // recomputed when the command runs.
                        Order.OrderQty = ReferenceMaxBuyStockQty;
                    });
                }
                return _SetMaxBuyStockQtyCommand;
            }
        }
        /// <summary>
        /// Resets to 0 for an empty symbol, an unknown or index commodity, a price type that needs
        /// no price, or a missing price, account type or account. Otherwise it divides the enabled
        /// balance by price times multiplier, truncates the result and rounds it down to a multiple
        /// of the lot size. For example, balance 10050, price 3, multiplier 1 and lot 100 give
        /// 3350, then 33 lots, so 3300.
        /// </summary>
        private void UpdateReferenceMaxBuyStockQty()
        {
            if (Order.Symbol.IsNullOrEmptyOrWhiteSpace())
            {
                ReferenceMaxBuyStockQty = 0;
                return;
            }
            Commodity? commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Order.Symbol);
            if (commodity != null && commodity.m_strCommodityType != CATSBizBase.COM_TYPE_INDEX)
            {
                if (Order.IsNeedPriceValue())
                {
                    if (!double.IsNaN(Order.PriceValue) &&
                        Order.PriceValue != 0 &&
                        !Order.AcctType.IsNullOrEmptyOrWhiteSpace() &&
                        !Order.Acct.IsNullOrEmptyOrWhiteSpace())
                    {
                        double balance = 0;
                        if (CurrentAccount != null)
                        {
                            // A missing account or fund record counts as a zero balance, which
                            // yields a maximum of 0.
                            balance = CurrentAccount.CurrentAccountFund != null ? CurrentAccount.CurrentAccountFund.EnabledBalance : 0;
                        }
                        double exchangeRate = CATSBizBase.GetCommodityMultiplier(Order.Symbol, Order.AcctType);
                        // For this subtype the price and multiplier are ignored and the balance is
                        // divided by 100 instead. For example, balance 12345 with lot 10 gives
                        // 123, then 12 lots, so 120.
                        if (commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                        {
                            ReferenceMaxBuyStockQty = ((long)(balance / 100) / (long)Order.CurrentSymbolLotSize) * (long)Order.CurrentSymbolLotSize;
                            return;
                        }
                        ReferenceMaxBuyStockQty = ((long)(balance / (Order.PriceValue * exchangeRate)) / (long)Order.CurrentSymbolLotSize) * (long)Order.CurrentSymbolLotSize;
                        return;
                    }
                    ReferenceMaxBuyStockQty = 0;
                    return;
                }
                ReferenceMaxBuyStockQty = 0;
                return;
            }
            ReferenceMaxBuyStockQty = 0;
        }
        #endregion MaxBuyStockQty

        #region OrderQtyPercentage
        private ICommand? _SetPositionPercentCommand;
        public ICommand SetPositionPercentCommand
        {
            get
            {
                if (_SetPositionPercentCommand == null)
                {
                    // The parameter is a fraction string from 0 to 1; an unparseable or
                    // out-of-range value leaves the quantity unchanged. For example, "0.5" with
                    // 1050 enabled and lot 100 gives 525, then 5 lots, so 500.
                    _SetPositionPercentCommand = new RelayCommand(param =>
                    {
                        string? percent = param as string;
                        if (!percent.IsNullOrEmptyOrWhiteSpace() && Order != null && CurrentAccount != null &&
                        double.TryParse(percent, out var result) && result >= 0 && result <= 1)
                        {
                            Order.OrderQty = ((long)(CurrentAccount.EnablePositionQty * result) / (long)Order.CurrentSymbolLotSize) * (long)Order.CurrentSymbolLotSize;
                        }
                    });
                }
                return _SetPositionPercentCommand;
            }
        }
        #endregion
    }
}
