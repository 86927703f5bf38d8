/*
 * Makes WPF collection views receive a source list's changes through weak events, and lets a view
 * be created from a thread other than the application's main dispatcher. ListCollectionViewEx
 * replaces the direct CollectionChanged subscription with a CollectionChangedEventManager
 * listener. MTObservableCollection sends each change to every subscriber on that subscriber's own
 * dispatcher. SafeCreateView registers the list for collection synchronization once per list and
 * dispatcher, in a static dictionary shared by all views, before it builds the view.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace WCATSWPF
{
    public class ListCollectionViewEx : ListCollectionView, IWeakEventListener
    {
        /// <summary>
        /// The base handler is removed from the list's CollectionChanged and a weak listener is
        /// added instead, so the list does not keep the view alive and each change arrives once,
        /// through ReceiveWeakEvent.
        /// </summary>
        public ListCollectionViewEx(IList list)
            : base(list)
        {
            if (list != null)
            {
                if (list is INotifyCollectionChanged)
                {
                    (list as INotifyCollectionChanged).CollectionChanged -= base.OnCollectionChanged;

                    CollectionChangedEventManager.AddListener(list as INotifyCollectionChanged, this);
                }
            }
        }

        #region IWeakEventListener implementation

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (!(e is NotifyCollectionChangedEventArgs))
            {
                //signal the generic WeakEventManager deal with this event.
                return false;
            }
            //dispatch the call to ListCollectionView's OnCollectionChanged inside try-catch.
            try
            {
                base.OnCollectionChanged(sender, e as NotifyCollectionChangedEventArgs);
            }
            catch (Exception ex)
            {
                // The exception is logged at Debug level and thrown again, so the caller still
                // sees the failure.
                WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, "ListCollectionViewEx(" + this.GetType().ToString() + ") Exception ");
                throw ex;
            }

            return true;
        }
        #endregion IWeakEventListener implementation
    }

    public class MTObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        public override event NotifyCollectionChangedEventHandler CollectionChanged;
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The handler is copied into a local before its invocation list is read. A subscriber
            // whose dispatcher belongs to another thread gets a Reset, queued at DataBind
            // priority, instead of e; every other subscriber is called at once with e.
            var eventHandler = CollectionChanged;
            if (eventHandler != null)
            {
                Delegate[] delegates = eventHandler.GetInvocationList();
                // Walk through invocation list
                foreach (NotifyCollectionChangedEventHandler nh in delegates)
                {
                    DispatcherObject dispatcherObject = nh.Target as DispatcherObject;

                    // If the subscriber is a DispatcherObject and different thread
                    if ((dispatcherObject != null) && (dispatcherObject.Dispatcher != null) && (dispatcherObject.Dispatcher.CheckAccess() == false))
                    {
                        // Invoke handler in the target dispatcher's thread
                        dispatcherObject.Dispatcher.BeginInvoke(() => nh.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)), DispatcherPriority.DataBind);

                    }
                    else // Execute handler as is
                        nh.Invoke(this, e);
                }
            }
        }
    }


    public class SyncNeedListCollecitonView : ListCollectionViewEx
    {
        /// <summary>
        /// Weak keys let a registered list still be collected. Each value serves only as a set of
        /// the dispatchers already registered for that list. WeakReference keys compare by
        /// instance, so a lookup scans for a key whose target is the same list.
        /// </summary>
        static private ConcurrentDictionary<WeakReference<System.Collections.IList>, ConcurrentDictionary<Dispatcher, bool>> SynchronizationEnabledDic = new();

        public object? SyncObject { get; set; }
        protected SyncNeedListCollecitonView(IList list, object? syncObject) : base(list)
        {
            SyncObject = syncObject;
        }

        private const int CLEANUP_THRESHOLD = 1000; // 예: 1000번 add될 때마다 Key가 죽은 아이템 제거
        private static int _operationsSinceLastCleanup = 0;
        private static readonly object _cleanupLock = new();

        protected static void EnableEnableCollectionSynchronization(IList list, object? syncObject)
        {
            // The calling thread's dispatcher, created if the thread has none, so registration is
            // tracked per thread.
            Dispatcher enableDispatcher = Dispatcher.CurrentDispatcher;

            var wkList = SynchronizationEnabledDic.Keys.FirstOrDefault(wkKey => wkKey.TryGetTarget(out var target) && ReferenceEquals(target, list)) ?? new WeakReference<IList>(list);
            // 해당 list의 Dispatcher Key에 대한 Value가 ConcurrentDictionary(단순히 Dispatcher Set역할을 위해)이므로 첫 시도만 성공함.
            if (SynchronizationEnabledDic.GetOrAdd(wkList, (wkList) => new ConcurrentDictionary<Dispatcher, bool>()).TryAdd(enableDispatcher, true))
            {
                // EnableCollectionSynchronization runs only on the first call for a given list and
                // non-main dispatcher. Calls from the main thread, repeat calls, and calls made
                // while Application.Current is null enable nothing.
                if ((Application.Current != null) && (enableDispatcher != Application.Current.Dispatcher))
                {
                    BindingOperations.EnableCollectionSynchronization(list, syncObject);
                }
            }

            // Every call counts toward pruning; the call that brings the shared counter to 1000 or
            // more starts a cleanup.
            if (Interlocked.Increment(ref _operationsSinceLastCleanup) >= CLEANUP_THRESHOLD)
            {
                TryCleanupWeakReferences();
            }
        }

        /// <summary>
        /// 주기적으로 호출되어 참조가 해제된 객체에 대한 항목을 정리합니다.
        /// </summary>
        private static void TryCleanupWeakReferences()
        {
            // A thread that finds another thread already cleaning skips rather than waits. Only
            // the thread holding the lock resets the counter.
            if (!Monitor.TryEnter(_cleanupLock)) return;
            try
            {
                Interlocked.Exchange(ref _operationsSinceLastCleanup, 0);

                // The keys are snapshotted with ToList before any removal, and only entries whose
                // list has been collected are dropped.
                var keysToRemove = SynchronizationEnabledDic.Keys
                    .Where(wkKey => !wkKey.TryGetTarget(out _))
                    .ToList();

                foreach (var key in keysToRemove)
                {
                    SynchronizationEnabledDic.TryRemove(key, out _);
                }
            }
            finally
            {
                Monitor.Exit(_cleanupLock);
            }
        }


        /// <summary>
        /// The constructor is protected, so outside code creates views here, with registration done
        /// on the caller's thread before the view exists.
        /// </summary>
        public static SyncNeedListCollecitonView SafeCreateView(IList list, object? syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);
            return new SyncNeedListCollecitonView(list, syncObject);
        }


    }
}
