/*
 * Wraps an equity-derivative position list as a synchronized collection view. Because the
 * constructor is protected, outside code builds one through CreatePositionView, which first
 * enables collection synchronization on the list and its lock.
 */
using System.Collections.Generic;

using System.Collections;
using System.Collections.Concurrent;

using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    // 权益类衍生品
    public class AccountEQDPositionView : SyncNeedListCollecitonView
    {
        protected AccountEQDPositionView(System.Collections.IList list, object syncObject)
            : base(list, syncObject) { }

        /// <summary>
        /// 创建权益类衍生品PositionView
        /// </summary>
        public static AccountEQDPositionView CreatePositionView(System.Collections.IList list, object syncObject)
        {
            SyncNeedListCollecitonView.EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountEQDPositionView(list, syncObject);
        }
    }
}
