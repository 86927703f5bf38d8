/*
 * Trade widget that offers the sides "J" and "K" and fixes its order at price type "0" and price
 * 1. When the order's symbol or trade side changes, it finds the graded fund entry whose parent
 * symbol equals the order symbol. It then fills AmountValue from the account's enabled positions
 * for that fund and its two A and B symbols. The fund list comes from
 * FJJJArbCommon.GradeFundInfos, so no amount is filled before that list has loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CATSBizManager_CSharp;

using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.FJJJ
{
    public class FJJJMergeTradeWidgetViewModel : FJJJTradeWidgetViewModel
    {
        public int LotSize { get; set; }

        private IEnumerable<string> _TradeSideList;
        public IEnumerable<string> TradeSideList
        {
            get
            {
                return _TradeSideList;
            }
            private set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged("TradeSideList");
                }
            }
        }

        private string _AmountTitle = "Res_OrderQuantity";
        public string AmountTitle
        {
            get
            {
                return _AmountTitle;
            }
            set
            {
                if (_AmountTitle != value)
                {
                    _AmountTitle = value;
                    OnPropertyChanged("AmountTitle");
                }
            }
        }

        private string _AmountUnitTitle = "Res_Shares";
        public string AmountUnitTitle
        {
            get
            {
                return _AmountUnitTitle;
            }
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
        /// Price settings are applied before the handlers are attached. From then on, every symbol
        /// change and trade side change on Order recomputes the amount.
        /// </summary>
        public FJJJMergeTradeWidgetViewModel()
        {
            DisplayName = "Res_SplitAndMerge";
            this.Order.PriceType = "0";
            this.Order.PriceValue = 1;
            this.LotSize = 100;
            TradeSideList = InitTradeSideList();
            this.Order.PropertyChanged += Order_PropertyChanged;
            this.Order.SymbolChanged += Order_SymbolChanged;
        }

        /// <summary>
        /// Only TradeSide changes lead to a recalculation; other order properties are ignored here.
        /// </summary>
        private void Order_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Order.TradeSide))
            {
                UpdateAmountValue();
            }
        }

        private void Order_SymbolChanged(object sender, EventArgs e)
        {
            UpdateAmountValue();
        }

        /// <summary>
        /// AmountValue is left unchanged when the fund list is not loaded, no entry's parent symbol
        /// matches, the position view is missing, or the side is neither "K" nor "J". A symbol with
        /// no position row counts as 0.
        /// </summary>
        private void UpdateAmountValue()
        {
            if (FJJJArbCommon.GradeFundInfos != null)
            {
                var info = FJJJArbCommon.GradeFundInfos.FirstOrDefault(x => x.sPSymbol == this.Order.Symbol);
                if (info != null && this.AccountComprehensiveInfo != null && this.AccountComprehensiveInfo.CurrentAccountPositionView != null)
                {
                    // Every item in the position view must be an AccountStockPositionViewModel, or
                    // the Cast enumeration throws when FirstOrDefault walks it.
                    var View = this.AccountComprehensiveInfo.CurrentAccountPositionView.Cast<AccountStockPositionViewModel>();
                    var collA = View.FirstOrDefault(m => m.SymbolFull == info.sCaSymbol);
                    var qtyA = collA == null ? 0 : collA.EnabledQty;

                    var collB = View.FirstOrDefault(m => m.SymbolFull == info.sCbSymbol);
                    var qtyB = collB == null ? 0 : collB.EnabledQty;

                    var collP = View.FirstOrDefault(m => m.SymbolFull == info.sPSymbol);
                    var qtyP = collP == null ? 0 : collP.EnabledQty;

                    // For "K", A and B shares are paired, so the smaller enabled quantity is
                    // doubled. For example, 300 A and 500 B give 300 × 2 = 600.
                    if (this.Order.TradeSide == "K")
                    {
                        this.AmountValue = (int)Math.Min(qtyA, qtyB) * 2;
                    }
                    else if(this.Order.TradeSide == "J")
                    {
                        // For "J", the whole enabled quantity of the parent symbol is used.
                        this.AmountValue = (int)qtyP;
                    }
                }
            }
        }

        /// <summary>
        /// The constructor calls this virtual method, so an override runs before a subclass
        /// constructor body has run.
        /// </summary>
        protected virtual IEnumerable<string> InitTradeSideList()
        {
            return new List<string>()
            {
                "J",
                "K",
            };
        }
    }
}
