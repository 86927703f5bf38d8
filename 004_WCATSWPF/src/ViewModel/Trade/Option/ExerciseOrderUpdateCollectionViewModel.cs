/*
 * Narrows the enhanced order update collection to exercise orders, keeping only non-null entries
 * whose TradeSide is "OCE".
 */
namespace WCATSWPF.ViewModel.Trade.Option
{
    public class ExerciseOrderUpdateCollectionViewModel : EnhanceOrderUpdateCollectionViewModelEx
    {

        public ExerciseOrderUpdateCollectionViewModel(System.Collections.ObjectModel.ObservableCollection<OrderUpdateViewModel> orderSource, object syncLock) : base(orderSource, syncLock)
        {

        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            return order != null && order.TradeSide == "OCE";
        }

    }
}
