/*
 * Adds no behaviour to PositionGroupGroup: both constructors pass the items and shared lock to the
 * base, and TopPositionGroupGroup uses this type for its stock, bond and fund subgroups.
 */
using System;
using System.Collections.ObjectModel;

namespace WCATSWPF.ViewModel.Mine
{
    public class StockPositionGroupGroup : PositionGroupGroup
    {
        public StockPositionGroupGroup(System.Collections.ObjectModel.ObservableCollection<Object> items, Object synchronizationLock)
            : base(items, synchronizationLock)
        {

        }

        public StockPositionGroupGroup(System.Collections.ObjectModel.ReadOnlyObservableCollection<Object> items, Object synchronizationLock)
            : base(items, synchronizationLock)
        {

        }
    }
}
