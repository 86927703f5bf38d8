/*
 * Serves as the common base of the FJJJ trade widgets. It lazily creates one FJJJOrderViewModel
 * that serves as Order for the widget's whole life. It offers a command that replaces a child-fund
 * symbol with its parent fund, looked up in FJJJArbCommon.GradeFundInfos. Price types are limited
 * to a single choice on the SZ and SH markets.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;


using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.FJJJ
{
    public class FJJJTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        private ICommand _ChangeToParentFundSymbolCommand;
        /// <summary>
        /// Created on first read and reused afterwards. Both the execute and can-execute delegates
        /// look for a grade fund whose sCaSymbol or sCbSymbol equals the current order symbol. The
        /// command is enabled only when such a fund exists and GradeFundInfos is loaded. Executing
        /// sets the order symbol to that fund's sPSymbol.
        /// </summary>
        public ICommand ChangeToParentFundSymbolCommand
        {
            get
            {
                if (_ChangeToParentFundSymbolCommand == null)
                {
                    _ChangeToParentFundSymbolCommand = new RelayCommand(
                        (param) =>
                        {
                            if (FJJJArbCommon.GradeFundInfos != null)
                            {
                                var gradeFund = FJJJArbCommon.GradeFundInfos.FirstOrDefault(x => x.sCaSymbol == this.Order.Symbol || x.sCbSymbol == this.Order.Symbol);
                                if (gradeFund != null)
                                {
                                    // Changing Order.Symbol raises the order's own symbol and
                                    // property events, so subscribers refresh from the parent
                                    // fund.
                                    this.Order.Symbol = gradeFund.sPSymbol;
                                }
                            }
                        },
                       (param) =>
                       {
                           if (FJJJArbCommon.GradeFundInfos != null)
                           {
                               var gradeFund = FJJJArbCommon.GradeFundInfos.FirstOrDefault(x => x.sCaSymbol == this.Order.Symbol || x.sCbSymbol == this.Order.Symbol);
                               if (gradeFund != null)
                               {
                                   return true;
                               }
                           }
                           return false;
                       });
                }
                return _ChangeToParentFundSymbolCommand;
            }
        }

        /// <summary>
        /// Returns the same FJJJOrderViewModel instance on every read. Handlers that subclasses
        /// attach in their constructors therefore stay on the order the widget uses.
        /// </summary>
        public override OrderViewModel Order
        {
            get
            {
                if (_FJJJOrder == null)
                {
                    _FJJJOrder = new FJJJOrderViewModel();
                }
                return _FJJJOrder;
            }
        }
        private FJJJOrderViewModel _FJJJOrder;

        public FJJJTradeWidgetViewModel()
        {

        }

        /// <summary>
        /// Chooses by this.Market. SZ and SH each give the one-item list "0", and any other market
        /// gives null.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            IList<string> priceTypeList = null;
            if (this.Market == "SZ")
            {
                priceTypeList = new List<string>{"0"};
            }
            else if (this.Market == "SH")
            {
                priceTypeList = new List<string>{"0"};
            }
            else
            {
                priceTypeList = null;
            }
            return priceTypeList;
        }
    }
}
