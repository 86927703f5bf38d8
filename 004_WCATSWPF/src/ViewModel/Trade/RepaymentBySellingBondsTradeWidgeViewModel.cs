/*
 * Drives the order widget for repaying by selling securities. It keeps the limit price cleared
 * whenever the symbol and price type call for none, offers price-type codes per market, and
 * carries the contracts chosen elsewhere into the order. The owning screen calls SetSelectContract
 * with the picked contracts, and the first one's ID becomes CompactId. GetOrderParam later writes
 * every held contract ID into the order's extra parameter text. The three handlers wired in the
 * constructor all apply the same WHelper.MarketPriceTradeNotNeedLimitPrice check, so the price
 * resets to NaN whichever of price, price type or symbol changes last.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class RepaymentBySellingBondsTradeWidgeViewModel : StockTradeWidgetViewModel
    {
        #region Property

        /// <summary>
        /// Contracts the next order repays; SetSelectContract replaces the whole list, and it is
        /// null after that method is handed null.
        /// </summary>
        private IList<AccountCreditCompactViewModelEx> CreditCompacts { get; set; } = new List<AccountCreditCompactViewModelEx>();

        private string _CompactId;

        #endregion Property

        #region Method

        public RepaymentBySellingBondsTradeWidgeViewModel()
        {
            DisplayName = "Res_RepaymentBySellingBonds";
            PropertyChanged += StockMarketPriceTradeWidgetViewModel_PropertyChanged;

            Order.SymbolChanged += Order_SymbolChanged;
            Order.PropertyChanged += Order_PropertyChanged;
        }

        private void Order_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PriceValue")
            {
                if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, SelectedPriceType))
                {
                    // Setting NaN raises a PriceValue change again; this check lets that second
                    // pass end without another assignment.
                    if (!Double.IsNaN(Order.PriceValue))
                    {
                        Order.PriceValue = Double.NaN;
                    }
                }
            }
        }

        private void StockMarketPriceTradeWidgetViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedPriceType")
            {
                if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, SelectedPriceType))
                {
                    Order.PriceValue = Double.NaN;
                }
            }
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            // The price type list is rebuilt for the new symbol first, and only then is the need
            // for a limit price checked.
            UpdatePriceTypeList();

            if (WHelper.MarketPriceTradeNotNeedLimitPrice(Order.Symbol, SelectedPriceType))
            {
                Order.PriceValue = Double.NaN;
            }
        }

        /// <summary>
        /// Chooses by the widget's Market property. SH offers extra codes only for symbols that
        /// WHelper.IsSHFullMarketPriceTypeSymbol accepts, and any market other than SZ, SH or BJ
        /// yields null.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> _Items;
            if (Market == "SZ")
            {
                _Items = new List<string>() { "0", "Q", "S", "T", "U", "V" };
            }
            else if (Market == "SH")
            {
                if (WHelper.IsSHFullMarketPriceTypeSymbol(Order.Symbol))
                {
                    _Items = new List<string>() { "0", "U", "R", "Q", "S" };
                }
                else
                {
                    _Items = new List<string>() { "0", "U", "R" };
                }
            }
            else if (Market == "BJ")
            {
                _Items = new List<string>() { "0", "U", "R", "Q", "S" };
            }
            else
            {
                _Items = null;
            }

            return _Items;
        }

        public void SetSelectContract(IList<AccountCreditCompactViewModelEx> creditCompacts)
        {
            // The list held before is emptied in place, so anyone else holding that same list
            // instance sees it empty too.
            if (CreditCompacts != null)
            {
                CreditCompacts.Clear();
            }

            CreditCompacts = creditCompacts;

            // Only the first contract's ID goes into CompactId; null or empty input sets it to the
            // empty string.
            if (CreditCompacts != null && CreditCompacts.Count > 0)
            {
                CompactId = CreditCompacts[0].Compact_id;
            }
            else
            {
                CompactId = "";
            }
        }

        public string CompactId
        {
            get
            {
                return _CompactId;
            }

            set
            {
                if (_CompactId != value)
                {
                    _CompactId = value;
                    OnPropertyChanged("CompactId");
                }
            }
        }

        protected override string GetOrderParam(OrderViewModel order)
        {
            // With contracts A1 and B2 the loop builds compactIdStr=A1,B2, and TrimEnd drops the
            // trailing comma. With no contracts the text stays compactIdStr=.
            string _strCompactIDs = "compactIdStr=";

            if (CreditCompacts != null && CreditCompacts.Count() > 0)
            {
                foreach (var item in CreditCompacts)
                {
                    _strCompactIDs += item.Compact_id + ",";
                }
            }

            return WConst.NoneUseSpcachText + ";" + _strCompactIDs.TrimEnd(',');
        }

        #endregion Method
    }
}
