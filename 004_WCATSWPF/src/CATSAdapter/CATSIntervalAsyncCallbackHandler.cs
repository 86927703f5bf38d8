/*
 * Batches tag updates from the CATS callback and delivers them on a private background thread once
 * per second. BizSubTagCallback logs each tag unless busy logging is disabled, then appends the
 * list under one fixed key in _callbackEventsMap while holding _Mutext. The worker thread wakes
 * every WaitIntervalMilliseconds and takes out each type's pending entries under the same lock. It
 * dispatches them outside the lock to CATSTagAdapter, then runs AddTagToTarget on every tick
 * whether or not tags arrived. An exception in the loop ends the thread, and the app shuts down
 * after showing a message box.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;

namespace WCATSWPF.CATSAdapter
{
    public class CATSIntervalAsyncCallbackHandler
    {
        private enum CallbackType
        {
            /// <summary>
            /// The only callback type, so every loop over the enum visits just this one value.
            /// </summary>
            Tag = 0,
        };

        private static readonly object _mutext = new object();

        private Thread _Thread;
        /// <summary>
        /// Single key under which all tag batches of one interval collect, so they are dispatched
        /// together.
        /// </summary>
        private readonly string _TagUpdateFakeKey = "tagupdate";

        /// <summary>
        /// Guards _callbackEventsMap between the callback threads and the worker thread.
        /// </summary>
        private object _Mutext = new object();

        private Dictionary<CallbackType, Dictionary<string, object>> _callbackEventsMap = new Dictionary<CallbackType, Dictionary<string, object>>();

        private static bool IsBusyLogDisable { get; set; } = false;

        private int WaitIntervalMilliseconds { get; set; } = 1000;

        #region Singleton
        private static CATSIntervalAsyncCallbackHandler _Singleton;
        /// <summary>
        /// Created on first access. Creating it starts the worker thread, so nothing is batched
        /// until this runs.
        /// </summary>
        public static CATSIntervalAsyncCallbackHandler Singleton
        {
            get
            {
                lock (_mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new CATSIntervalAsyncCallbackHandler();
                    }
                }
                return _Singleton;
            }
        }
        #endregion

        /// <summary>
        /// Reads the busy-log setting once and refreshes it whenever GlobalEventCenter raises a
        /// setting event. The delegate sits in a static field so it stays referenced.
        /// </summary>
        static CATSIntervalAsyncCallbackHandler()
        {
            IsBusyLogDisable = BasicSettingViewModel.BusyLogDisable();

            _SettingChangedHandler = SettingChangedHandler;
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        private static EventHandler _SettingChangedHandler;

        private static void SettingChangedHandler(object sender, EventArgs e)
        {
            IsBusyLogDisable = BasicSettingViewModel.BusyLogDisable();
        }

        #region constructor
        /// <summary>
        /// Gives every callback type an empty pending map before the thread starts, so the worker's
        /// indexer lookups never miss. As a background thread, the worker does not keep the process
        /// alive at exit.
        /// </summary>
        public CATSIntervalAsyncCallbackHandler()
        {
            foreach (CallbackType callbackType in Enum.GetValues(typeof(CallbackType)))
            {
                _callbackEventsMap[callbackType] = new Dictionary<string, object>();
            }

            _Thread = new Thread(ThreadStartFunc);
            _Thread.Name = "CATSAsyncCallbackHandlerEx";
            _Thread.IsBackground = true;
            _Thread.Start(null);
        }
        #endregion

        private void ThreadStartFunc(object param)
        {
            try
            {
                while (true)
                {
                    // Because the sleep comes first, a batch waits up to one interval before it is
                    // dispatched.
                    Thread.Sleep(WaitIntervalMilliseconds);

                    foreach (CallbackType callbackType in Enum.GetValues(typeof(CallbackType)))
                    {
                        List<KeyValuePair<string, object>> vals = new List<KeyValuePair<string, object>>();
                        // Entries are copied and the map cleared inside the lock, then dispatched
                        // outside it. A slow CATSTagAdapter call therefore never blocks
                        // BizSubTagCallbackInternal, and batches that arrive meanwhile wait for
                        // the next tick.
                        lock (_Mutext)
                        {
                            Dictionary<string, object> map = _callbackEventsMap[callbackType];
                            foreach (var kv in map)
                            {
                                KeyValuePair<string, object> replace = new KeyValuePair<string, object>(kv.Key, kv.Value);
                                vals.Add(replace);
                            }
                            map.Clear();
                        }
                        foreach (var kv in vals)
                        {
                            DoDispatch(callbackType, kv.Key, kv.Value);
                        }

                        // Nested inside the outer loop. With the one callback type, AddTagToTarget
                        // runs once per tick here, and twice on ticks that also had tags.
                        foreach (CallbackType type in Enum.GetValues(typeof(CallbackType)))
                        {
                            DoDispatchAlwaysTask(type);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WHelper.Log(Const.LogLevel.Info, "CACH CATSIntervalAsyncCallbackHandler Thread Exception : {0}\r\n{1}", e.Message, e.StackTrace);

                // With no running WPF application the error is only logged. Otherwise the UI
                // thread shows the message, closes the app and shuts down.
                if (System.Windows.Application.Current != null)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AbnormalSituationOccurred", WordsType.Sentence) + e.Message + ResourcesHelper.GetResource("Res_PleaseExitTheProgramAndTryAgain"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.OK, true, false);
                        Thread.Sleep(500);
                        App.DoCloseApp(true);
                        System.Windows.Application.Current.Shutdown();
                    }));
                }
            }
        }
        private void DoDispatch(CallbackType type, string key, object value)
        {
            switch (type)
            {
                case CallbackType.Tag:
                    // The cast holds because BizSubTagCallbackInternal is the only writer of this
                    // key and stores an IList<List<TagRspItem>>.
                    DispatchTagUpdate((IList<List<TagRspItem>>)value);
                    DispatchAddTagToTarget();
                    break;

                default:
                    break;
            }
        }
        private void DoDispatchAlwaysTask(CallbackType type)
        {
            switch (type)
            {
                case CallbackType.Tag:
                    DispatchAddTagToTarget();
                    break;
                default:
                    break;
            }
        }

        private void DispatchTagUpdate(IList<List<TagRspItem>> tagUpdateItems)
        {
            if (tagUpdateItems == null || tagUpdateItems.Count == 0)
            {
                return;
            }
            // Each queued list goes to OnDispatch separately, in arrival order.
            foreach (List<TagRspItem> items in tagUpdateItems)
            {
                CATSTagAdapter.Singleton.OnDispatch(items);
            }
        }

        private void DispatchAddTagToTarget()
        {
            CATSTagAdapter.Singleton.AddTagToTarget();
        }

        private void BizSubTagCallbackInternal(List<TagRspItem> tags)
        {
            lock (_Mutext)
            {
                object value;
                IList<List<TagRspItem>> deques;
                // The first batch of an interval creates the list; later batches append to it
                // until the worker clears the map.
                if (!_callbackEventsMap[CallbackType.Tag].TryGetValue(_TagUpdateFakeKey, out value))
                {
                    deques = new List<List<TagRspItem>>();
                    _callbackEventsMap[CallbackType.Tag][_TagUpdateFakeKey] = deques;
                }
                else
                {
                    deques = (IList<List<TagRspItem>>)value;
                }
                deques.Add(tags);
            }
        }

        public static void BizSubTagCallback(List<TagRspItem> tags)
        {
            // A null list skips the log but is still queued.
            if (!IsBusyLogDisable && tags != null)
            {
                tags.ForEach(x => WHelper.AppendEventLog(Const.LogLevel.Info, $"CACH.Tags: {x.m_sCatsAcct}, {x.m_sCategory}, {x.m_sKey}, {x.m_sTag}"));
            }

            CATSIntervalAsyncCallbackHandler.Singleton.BizSubTagCallbackInternal(tags);
        }

    }
}
