/*
 * Narrows an order collection to combination orders with trade side "OCM" whose code and exchange
 * match one of the given combination types.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class PackOrderUpdateCollectionViewModel: OCOrderUpdateCollectionViewModel
    {
        public PackOrderUpdateCollectionViewModel(ObservableCollection<OrderUpdateViewModel> orderSource, object syncLock, List<OptionCombinationTypeViewModel> ocTypes) 
            : base(orderSource, syncLock,ocTypes)
        {
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            var optionOrder = order as OptionCombinationOrderUpdateViewModel;
            if (optionOrder != null && optionOrder.TradeSide == "OCM")
            {
                // Code and exchange must both match; a null OCTypes yields false, as does any
                // order that is not a combination order.
                return OCTypes?.FirstOrDefault(x => x.OptionCombinationCode == optionOrder.OptionCombinationCode && x.Exchange == optionOrder.Exchange) != null;
            }
            return false;
        }
    }
}
