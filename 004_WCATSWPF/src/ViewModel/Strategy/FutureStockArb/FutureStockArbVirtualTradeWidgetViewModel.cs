/*
 * Holds a single order for a virtual trade widget and notifies bindings when a different
 * OrderViewModel instance is assigned; assigning the same reference again raises nothing.
 */
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbVirtualTradeWidgetViewModel : BindableBase
    {
        #region Field
        private OrderViewModel _Order;
        public OrderViewModel Order
        {
            get { return _Order; }
            set {
                if(_Order != value)
                {
                    _Order = value;
                    OnPropertyChanged(nameof(Order));
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Order stays null until a caller assigns one.
        /// </summary>
        public FutureStockArbVirtualTradeWidgetViewModel()
        {

        }
        #endregion
    }
}
