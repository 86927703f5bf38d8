/*
 * Runs the FJJJ subscribe/redeem widget. The trade side picks the amount and unit title keys: "H"
 * gives subscription amount, and "I" gives redeemed shares. When the side is "I" or the order
 * symbol changes, the amount is prefilled with the enabled quantity the current account holds of
 * the matching parent fund. That lookup needs FJJJArbCommon.GradeFundInfos and the account's
 * position view. If either is missing, the amount is left untouched.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.FJJJ
{
    public class FJJJPurchaseAndRedeemTradeWidgetViewModel : FJJJTradeWidgetViewModel
    {
        private string _AmountTitle = string.Empty;
        private string _AmountUnitTitle = string.Empty;

        /// <summary>
        /// The price and lot settings are assigned before the Order handlers are attached, so those
        /// assignments don't trigger an amount refresh.
        /// </summary>
        public FJJJPurchaseAndRedeemTradeWidgetViewModel()
        {
            this.DisplayName = "Res_Subscribe";
            this.Order.PriceType = "0";
            this.Order.PriceValue = 1.0d;
            LotSize = 1;
            this.TradeSideList = InitTradeSideList();
            this.Order.PropertyChanged += Order_PropertyChanged;
            this.Order.SymbolChanged += Order_SymbolChanged;
        }
        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            UpdateAmoutValue();
        }

        /// <summary>
        /// Acts only when the order symbol is some grade fund's sPSymbol (the parent fund). The
        /// position row is matched on SymbolFull. With no matching row the quantity is 0.
        /// </summary>
        private void UpdateAmoutValue()
        {
            if(FJJJArbCommon.GradeFundInfos != null)
            {
                var gradeFund = FJJJArbCommon.GradeFundInfos.FirstOrDefault(x => x.sPSymbol == this.Order.Symbol);
                if (gradeFund != null && this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccountPositionView != null)
                {
                    var items = this.AccountComprehensiveInfo.CurrentAccountPositionView.Cast<ViewModel.Mine.AccountStockPositionViewModel>();
                    var parentFundQty  = items.FirstOrDefault(m => m.SymbolFull == gradeFund.sPSymbol);
                    double fundQty = parentFundQty == null ? 0 : parentFundQty.EnabledQty;

                    // Only the "I" side is prefilled. For example, an enabled quantity of 1500.0
                    // gives AmountValue 1500, and fractions are cut off by the int cast. On "H"
                    // the amount keeps whatever it held.
                    if (this.Order.TradeSide == "I")
                    {
                        AmountValue = (int)fundQty;
                    }
                }
            }
        }

        private IEnumerable<string> _TradeSideList;
        public IEnumerable<string> TradeSideList
        {
            get { return _TradeSideList; }
            private set
            {
                // Compares references, so assigning a new list with equal items still raises the
                // change.
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged("TradeSideList");                  
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass can offer other sides. The constructor calls it once to fill
        /// TradeSideList.
        /// </summary>
        protected virtual IEnumerable<string> InitTradeSideList()
        {
            return new List<string>{"H",
                                   "I"};

        }

        private void Order_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Titles are set first, then the amount is refreshed, so switching to "I" also fills
            // in the redeemable shares. Any side other than "H" or "I" clears both titles.
            if(e.PropertyName == "TradeSide")
            {
                if(this.Order.TradeSide == "H")
                {
                    this.AmountTitle = "Res_SubscriptionAmount";
                    this.AmountUnitTitle = "Res_Element";
                }
                else if(this.Order.TradeSide == "I")
                {
                    this.AmountTitle = "Res_RedeemedShares";
                    this.AmountUnitTitle = "Res_Share";
                }
                else
                {
                    this.AmountTitle = ""; 
                    this.AmountUnitTitle = "";
                }
                UpdateAmoutValue();
            }
        }

        public string AmountTitle
        {
            get { return _AmountTitle; }
            set
            {
                if (_AmountTitle != value)
                {
                    _AmountTitle = value;
                    OnPropertyChanged("AmountTitle");
                }
            }
        }

        public string AmountUnitTitle
        {
            get { return _AmountUnitTitle; }
            set
            {
                if (_AmountUnitTitle != value)
                {
                    _AmountUnitTitle = value;
                    OnPropertyChanged("AmountUnitTitle");
                }
            }
        }

        /// <summary>
        /// Set to 1 in the constructor. Nothing here reads it.
        /// </summary>
        public int LotSize { get; set; }
    }
}
