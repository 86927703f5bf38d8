/*
 * A collection view over a manager's shared list that also carries the IsSpCash flag. Callers
 * outside the class get instances from the static factory, which enables synchronization on the
 * list with the given lock first.
 */
using System.Collections;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountCreditEnsloSecuQtyView : SyncNeedListCollecitonView
    {
        public bool IsSpCash { get; set; } = true;
        protected AccountCreditEnsloSecuQtyView(IList list, object syncObject, bool isSpcash) : base(list, syncObject)
        {
            IsSpCash = isSpcash;
        }

        public static AccountCreditEnsloSecuQtyView CreateAccountCreditEnsloSecuQtyView(IList list, object syncObject, bool isSpcash)
        {
            // Synchronization is enabled before construction, so the view never reads the list
            // without the lock.
            EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountCreditEnsloSecuQtyView(list, syncObject, isSpcash);
        }
    }
}
