/*
 * Builds YLGESS position views over a shared list. The factory calls the base
 * EnableEnableCollectionSynchronization with the list and its lock before constructing the view,
 * and the protected constructor leaves the factory as the way to create one.
 */
using System.Collections;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountYLGESSPositionView : SyncNeedListCollecitonView
    {
        protected AccountYLGESSPositionView(IList list, object syncObject) : base(list, syncObject)
        {
        }

        public static AccountYLGESSPositionView CreatePositionView(IList list, object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountYLGESSPositionView(list, syncObject);
        }
    }
}
