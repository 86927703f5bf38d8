/*
 * Gives overseas-future position lists their own view type. The protected constructor forces
 * callers through CreatePositionView, which passes the list and its lock to
 * EnableEnableCollectionSynchronization before building the view.
 */
using System.Collections.Generic;
using System.Collections;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountOverseaFuturePositionView : SyncNeedListCollecitonView
    {
        protected AccountOverseaFuturePositionView(IList list, object syncObject) : base(list, syncObject) { }
        public static AccountOverseaFuturePositionView CreatePositionView(IList list, object syncObject)
        {
            SyncNeedListCollecitonView.EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountOverseaFuturePositionView(list, syncObject);
        }
    }
}
