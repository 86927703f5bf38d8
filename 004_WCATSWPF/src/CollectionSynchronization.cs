/*
 * Registers one collection with WPF's BindingOperations so bound views tolerate changes made from
 * worker threads. The registration is paired with a single lock object that callers fetch through
 * GetCollectionSyncLock and hold while they change the collection.
 */
using System.Collections;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace WCATSWPF
{
    public class CollectionSynchronization
    {
        private object _CollectionSynchronizationLock = new object();
        private bool _NeedDoEnableCollectionSynchronization = true;

        void EnableCollectionSynchronization(IEnumerable collection)
        {
            if (null == collection)
            {
                return;
            }

            //无论在哪个线程中访问都需要使用同一个同步锁，否则就会没有效果
            if (Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
            {
                // Off the UI thread, registration is run through the application dispatcher, and
                // Invoke blocks until it has finished.
                Application.Current.Dispatcher.Invoke(() =>

                 {
                     BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
                 });
            }
            else
            {
                BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
            }
        }

        public void DoEnableCollectionSynchronization(IEnumerable collection)
        {
            if (_NeedDoEnableCollectionSynchronization)
            {
                // The flag is cleared before the null check, so a first call with null uses up the
                // one registration and later collections are ignored.
                _NeedDoEnableCollectionSynchronization = false;//只做一次足以

                EnableCollectionSynchronization(collection);
            }
        }

        public object GetCollectionSyncLock()
        {
            return _CollectionSynchronizationLock;
        }
    }
}
