/*
 * Builds a collection view over a shared list and lock object; the factory must call
 * EnableEnableCollectionSynchronization on that pair before constructing, which the protected
 * constructor forces.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Linq;

namespace WCATSWPF.ViewModel.Trade.Bond
{
    public class BondImpawnStockDetailView : SyncNeedListCollecitonView
    {
        protected BondImpawnStockDetailView(IList list, object syncObject)
            : base(list, syncObject)
        {
        }

        public static BondImpawnStockDetailView CreateAccountPledgeDetailView(IList list, object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);

            return new BondImpawnStockDetailView(list, syncObject);
        }
    }

}
