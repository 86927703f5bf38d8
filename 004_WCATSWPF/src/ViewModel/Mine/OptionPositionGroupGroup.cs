/*
 * Option-specific variant of PositionGroupGroup that adds nothing: both constructors pass the item
 * collection and its lock straight to the base.
 */
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    public class OptionPositionGroupGroup : PositionGroupGroup
    {
        public OptionPositionGroupGroup(ObservableCollection<object> items, object synchronizationLock) : base(items, synchronizationLock)
        {
        }

        public OptionPositionGroupGroup(ReadOnlyObservableCollection<object> items, object synchronizationLock):base(items, synchronizationLock)
        {
        }
    }
}
