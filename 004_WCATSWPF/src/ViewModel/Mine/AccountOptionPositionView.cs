/*
 * Position view for options assets, built from outside its class hierarchy only through
 * CreatePositionView. That method passes the list and its lock to
 * EnableEnableCollectionSynchronization before wrapping them.
 */
using System.Collections;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountOptionPositionView : SyncNeedListCollecitonView
    {
        protected AccountOptionPositionView(IList list, object syncObject)
          : base(list, syncObject)
        {
        }

        public static AccountOptionPositionView CreatePositionView(
          IList list,
          object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountOptionPositionView(list, syncObject);
        }
    }
}
