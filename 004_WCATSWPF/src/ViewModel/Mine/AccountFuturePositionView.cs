/*
 * Position view for futures assets, built from outside its class hierarchy only through
 * CreatePositionView. That method passes the list and its lock to
 * EnableEnableCollectionSynchronization before wrapping them.
 */
using System.Collections;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountFuturePositionView : SyncNeedListCollecitonView
    {
        protected AccountFuturePositionView(IList list, object syncObject)
          : base(list, syncObject)
        {
        }

        public static AccountFuturePositionView CreatePositionView(
          IList list,
          object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountFuturePositionView(list, syncObject);
        }

    }
}
