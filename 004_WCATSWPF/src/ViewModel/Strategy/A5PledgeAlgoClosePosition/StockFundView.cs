/*
 * Provides a collection view over a list and an equality comparer for white-list items.
 * WhiteItemExComparer treats two items as the same when both SubAcctType and SubAcct match,
 * ignoring any other fields. The StockFundView constructor is protected, so outside code creates a
 * view through CreateStockFundView, which enables collection synchronization for the list and lock
 * object before building the view. Callers then use InitSelectionManager to attach an
 * ItemsSelectionManager tied to this view and its SyncObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class WhiteItemExComparer : IEqualityComparer<WhiteListSetViewModel.WhiteItemEx>
    {
        public bool Equals(WhiteListSetViewModel.WhiteItemEx x, WhiteListSetViewModel.WhiteItemEx y)
        {
            // Two null references count as equal, while a null paired with a non-null item counts
            // as unequal, because the check compares references.
            if (x == null || y == null)
                return x == y;

            return x.SubAcctType == y.SubAcctType && x.SubAcct == y.SubAcct;
        }

        public int GetHashCode(WhiteListSetViewModel.WhiteItemEx obj)
        {
            //Check whether the object is null
            if (obj == null) return 0;

            // Hashes the same two fields that Equals compares, so items that are equal always hash
            // alike; a null item hashes to 0.
            return obj.SubAcctType.GetHashCode() ^ obj.SubAcct.GetHashCode();
        }
    }

    public class StockFundView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected ItemsSelectionManager _SelectionManager;
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises one event per name, in array order; a null array throws instead of being ignored.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");

            foreach (string name in propertyNames)
                OnPropertyChanged(name);
        }

        protected StockFundView(IList list, Object syncObject)
            : base(list, syncObject)
        {
        }

        public ItemsSelectionManager SelectionManager
        {
            get { return _SelectionManager; }

            set
            {
                // Assigning the same manager instance again raises no event.
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    OnPropertyChanged("SelectionManager");
                }
            }
        }
        public static StockFundView CreateStockFundView(IList list, Object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);

            return new StockFundView(list, syncObject);
        }
        public void InitSelectionManager()
        {
            SelectionManager = new ItemsSelectionManager(this, SyncObject);
        }
    }
}
