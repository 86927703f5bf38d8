/*
 * Single-order widget whose order needs no price and has price type "0" set at construction, and
 * whose orders carry the order parameter "YYSG". RefillCommand clears the symbol and sets the
 * price to NaN on the UI dispatcher, emptying the form for a new entry.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using CATSBizManager_CSharp;


using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    public class YysgTradeWidgetViewModel : FjyTradeWidgetViewModel
    {
        private NotNeedPriceOrderViewModel _SingleOrder = new NotNeedPriceOrderViewModel();

        public override FjyOrderViewModel Order { get { return _SingleOrder; } }

        /// <summary>
        /// Returns "YYSG" whichever order is passed in.
        /// </summary>
        protected override string GetOrderParam(OrderViewModel order)
        {
            return "YYSG";
        }
        public YysgTradeWidgetViewModel()
        {
            DisplayName = ResourcesHelper.GetResource("Res_TenderOffer");
            _SingleOrder.PriceType = "0";
        }


        private ICommand _RefillCommand;
        public ICommand RefillCommand
        {
            get
            {
                // The command is created on first access and reused; its action ignores the
                // parameter and only queues the reset.
                return _RefillCommand ?? (_RefillCommand = new RelayCommand(param =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                                {
                                                                                    _SingleOrder.Symbol = null;
                                                                                    _SingleOrder.PriceValue = Double.NaN;
                                                                                }));
                }));
            }
        }
    }
}
