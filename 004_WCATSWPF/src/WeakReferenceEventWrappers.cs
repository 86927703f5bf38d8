/*
 * Keeps event handlers behind weak references, with one class for Action<T> and one for
 * EventHandler that share the same logic. Register ignores null and any delegate instance already
 * listed, Unregister removes the first live match, and DoHandler calls every live handler and then
 * prunes the collected ones. All access goes through a lock held per instance. Because only weak
 * references are kept, a handler stays registered only while something else keeps the delegate
 * object alive.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace WCATSWPF
{
    public class WeakReferenceActionEventWrapper<T>
    {
        /// <summary>
        /// Duplicates are matched by delegate instance. A second delegate built from the same
        /// method and target is a different object, so it is added again. Collected entries are
        /// skipped here and left for DoHandler to prune.
        /// </summary>
        public void RegisterHandler(Action<T> handler)
        {
            lock (_lock)
            {
                if (handler != null)
                {
                    if (_HandlerList.Count > 0)
                    {
                        Action<T> tmpHandler;
                        foreach (WeakReference<Action<T>> wHandler in _HandlerList)
                        {
                            if (wHandler.TryGetTarget(out tmpHandler))
                                if (ReferenceEquals(tmpHandler, handler)) return;
                        }
                    }
                    _HandlerList.Add(new WeakReference<Action<T>>(handler));
                }
            }
        }

        /// <summary>
        /// Removing an item inside the foreach works only because the method returns at once,
        /// before the enumerator advances. A handler that is not found, or whose entry was
        /// collected, leaves the list unchanged.
        /// </summary>
        public void UnRegisterHandler(Action<T> handler)
        {
            lock (_lock)
            {
                if (_HandlerList.Count > 0)
                {
                    foreach (WeakReference<Action<T>> wHandler in _HandlerList)
                    {
                        Action<T> tmpHandler;
                        if (wHandler.TryGetTarget(out tmpHandler))
                        {
                            if (ReferenceEquals(tmpHandler, handler))
                            {
                                _HandlerList.Remove(wHandler);
                                return;
                            }
                        }
                    }
                }
            }
        }

        public void DoHandler(T arg)
        {
            lock (_lock)
            {
                if (_HandlerList.Count == 0) return;
                // Handlers run over a copy while the lock is held. The lock is reentrant, so a
                // handler that registers or unregisters on the same thread changes the list and
                // not the copy being walked. Other threads wait until every handler has returned.
                var handlers = new WeakReference<Action<T>>[_HandlerList.Count];
                _HandlerList.CopyTo(handlers, 0);
                IList<object> removeList = new List<object>();
                Action<T> tmpHandler;

                foreach (var handler in handlers)
                {
                    if (handler.TryGetTarget(out tmpHandler))
                    {
                        tmpHandler(arg);
                    }
                    else
                    {
                        removeList.Add(handler); // 이미 GC된 대리자 등록
                    }
                }
                //do the clean
                if (removeList.Count > 0)
                {
                    // Pruning happens after all the calls, so a handler that throws stops both the
                    // remaining calls and this cleanup.
                    _HandlerList.RemoveAll((WeakReference<Action<T>> x) => removeList.Contains(x));
                }
            }
        }

        /// <summary>
        /// The count includes entries whose targets have been collected but not yet pruned.
        /// </summary>
        public int Count
        {
            get { lock (_lock) { return _HandlerList.Count; } }
        }

        #region private member
        private List<WeakReference<Action<T>>> _HandlerList = new List<WeakReference<Action<T>>>();
        private object _lock = new object();
        #endregion
    }

    public class WeakReferenceEventWrapper
    {
        /// <summary>
        /// The same rules as the Action&lt;T&gt; wrapper apply: null is ignored and duplicates are
        /// matched by delegate instance.
        /// </summary>
        public void RegisterHandler(EventHandler handler)
        {
            lock (_lock)
            {
                if (handler != null)
                {
                    if (_HandlerList.Count > 0)
                    {
                        EventHandler tmpHandler;
                        foreach (WeakReference<EventHandler> wHandler in _HandlerList)
                        {
                            if (wHandler.TryGetTarget(out tmpHandler))
                                if (ReferenceEquals(tmpHandler, handler)) return;
                        }
                    }
                    _HandlerList.Add(new WeakReference<EventHandler>(handler));
                }
            }
        }

        public void UnRegisterHandler(EventHandler handler)
        {
            lock (_lock)
            {
                if (_HandlerList.Count > 0)
                {
                    foreach (WeakReference<EventHandler> wHandler in _HandlerList)
                    {
                        EventHandler tmpHandler;
                        if (wHandler.TryGetTarget(out tmpHandler))
                        {
                            if (ReferenceEquals(tmpHandler, handler))
                            {
                                _HandlerList.Remove(wHandler);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every live handler receives the same sender and arguments, and dead entries are removed
        /// after the loop, as in the Action&lt;T&gt; version.
        /// </summary>
        public void DoHandler(object sender, EventArgs arg)
        {
            lock (_lock)
            {
                if (_HandlerList.Count == 0) return;
                var handlers = new WeakReference<EventHandler>[_HandlerList.Count];
                _HandlerList.CopyTo(handlers, 0);
                IList<object> removeList = new List<object>();
                EventHandler tmpHandler;

                foreach (var handler in handlers)
                {
                    if (handler.TryGetTarget(out tmpHandler))
                    {
                        tmpHandler(sender, arg);
                    }
                    else
                    {
                        removeList.Add(handler); // 이미 GC된 대리자 등록
                    }
                }
                //do the clean
                if (removeList.Count > 0)
                {
                    _HandlerList.RemoveAll((WeakReference<EventHandler> x) => removeList.Contains(x));
                }
            }
        }

        public int Count
        {
            get { lock (_lock) { return _HandlerList.Count; } }
        }

        #region private member
        private List<WeakReference<EventHandler>> _HandlerList = new List<WeakReference<EventHandler>>();
        private object _lock = new object();
        #endregion
    }

}
