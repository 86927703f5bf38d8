/*
 * Receives callbacks from the CATSBizManager layer on whatever thread raises them, stores each one
 * in a per-type pending map under a lock, and signals an AutoResetEvent. Each instance has a
 * background thread that wakes, empties every map in enum order and forwards the batched items to
 * adapters, registered handlers and public events. Updates that arrive before a drain are merged:
 * replaced by symbol or id, merged per algo instance, appended to lists of batches, or collapsed
 * into a single flag. Three lazily created static instances are used here, each with its own
 * thread, maps and event: the general Singleton, one for asset notifications that spaces its
 * drains at least 500 ms apart, and one for order updates. Public events are always raised through
 * Singleton, and they run on these background threads, not the UI thread.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using DispatcherObject = System.Windows.Threading.DispatcherObject;

namespace WCATSWPF.CATSAdapter
{
    public class CATSAsyncCallbackHandler
    {
        /// <summary>
        /// Static lock used only for lazy creation of the three shared instances. It is separate
        /// from the per-instance _Mutext, which guards the pending maps and handler lists.
        /// </summary>
        private static readonly object _mutext = new object();

        /// <summary>
        /// Consumer thread started by the constructor. It is marked as a background thread, so it
        /// does not keep the process alive on exit.
        /// </summary>
        private Thread _Thread = null;



        /// <summary>
        /// Fixed keys: each of these types keeps at most one pending entry. Every update of that
        /// type between two drains lands in the same entry, either a flag or a list of batches.
        /// </summary>
        readonly String _AssetFakeKey = "assetupdated";
        readonly String _AssetRefreshKey = "assetrefresh";
        readonly String _OrderUpdateFakeKey = "orderupdated";
        readonly String _TradeUpdateFakeKey = "tradeupdated";
        readonly String _FSBasisFakeKey = "fsbasisupdated";
        readonly String _FSIterationFakeKey = "fsiterationupdated";


        /// <summary>
        /// Declaration order is the order in which the consumer thread drains and dispatches the
        /// maps on each wake, because Enum.GetValues returns the values sorted by their underlying
        /// number.
        /// </summary>
        enum CallbackType { Strategy, MarketData, Asset, OrderUpdate, StrategyExecStatic, MarketDataSnapshot, FSBasis, FSIteration, RunLog, ETFArbPos, TradeUpdate, AssetRefresh, ReviewInstruction, OrderQueue }

        private static CATSAsyncCallbackHandler _Singleton = null;
        /// <summary>
        /// Auto-reset: several Set calls before the thread wakes release it only once. That is
        /// enough because each wake drains every map. A Set that arrives during dispatch leaves the
        /// event signaled, so the next loop passes the wait at once.
        /// </summary>
        private AutoResetEvent _Event = new AutoResetEvent(false);
        /// <summary>
        /// Guards _callbackEventsMap and both handler lists. Producers and the consumer thread hold
        /// it only while merging or copying, never while dispatching.
        /// </summary>
        private object _Mutext = new object();
        /// <summary>
        /// One pending map per CallbackType, all created in the constructor, so indexing by type
        /// never misses. The value shape depends on the type: a single item, a nested id map, a
        /// list of batches or a flag string.
        /// </summary>
        private Dictionary<CallbackType, Dictionary<String, Object>> _callbackEventsMap = new Dictionary<CallbackType, Dictionary<String, Object>>();
        /// <summary>
        /// Handlers for algo instance, exec statistic and run log updates. Registration is per
        /// instance, and those callbacks are queued on Singleton, so handlers must be registered on
        /// Singleton to receive them.
        /// </summary>
        private IList<ISubAlgoInstanceHandler> _algoHandlers = new List<ISubAlgoInstanceHandler>();
        private IList<IETFArbPositionHandler> _etfArbPosHandlers = new List<IETFArbPositionHandler>();


        /// <summary>
        /// Lazily created general-purpose instance with no wait interval. The lock is taken on
        /// every get, not only on first creation.
        /// </summary>
        public static CATSAsyncCallbackHandler Singleton
        {
            get
            {
                lock (_mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new CATSAsyncCallbackHandler();
                    }
                }
                return _Singleton;
            }
        }

        private static System.EventHandler _SettingChangedHandler = null;

        /// <summary>
        /// Cached setting, read by the static constructor and re-read by SettingChangedHandler.
        /// When true, most per-callback event-log lines are skipped.
        /// </summary>
        private static bool IsBusyLogDisable { get; set; } = false;

        /// <summary>
        /// Cached setting. When true, DispatchOrderUpdate plays a beep for order batches, no more
        /// than once per second per instance.
        /// </summary>
        private static bool IsOrderUpdatePlaySound { get; set; } = false;

        /// <summary>
        /// Last beep time for this instance. MinValue lets the first qualifying batch beep at once.
        /// </summary>
        private System.DateTime PrevSoundPlayTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Runs before any instance or static member is used, so both cached settings are loaded
        /// before the first callback. Later changes arrive through the handler registered with
        /// GlobalEventCenter.
        /// </summary>
        static CATSAsyncCallbackHandler()
        {
            IsBusyLogDisable = WCATSWPF.ViewModel.BasicSettingViewModel.BusyLogDisable();
            IsOrderUpdatePlaySound = WCATSWPF.ViewModel.BasicSettingViewModel.OrderUpdatePlaySound();
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);
        }

        /// <summary>
        /// Minimum time in milliseconds from the start of a wait to the start of a drain. A value
        /// of 0 disables the extra sleep.
        /// </summary>
        private int WaitIntervalMilliseconds { get; set; }

        /// <summary>
        /// Negative intervals are clamped to 0. The thread is started last, after every pending map
        /// exists, so it never looks up a missing CallbackType key.
        /// </summary>
        public CATSAsyncCallbackHandler(int waitIntervalMilliseconds = 0, string name = "")
        {
            WaitIntervalMilliseconds = Math.Max(0, waitIntervalMilliseconds);
            foreach (CallbackType type in Enum.GetValues(typeof(CallbackType)))
            {
                _callbackEventsMap[type] = new Dictionary<String, Object>();
            }
            _Thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadStartFunc))
            {
                Name = String.IsNullOrEmpty(name) ? "CATSAsyncHandleThread" : name
            };
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        /// <summary>
        /// Consumer loop. It waits for a signal and, if an interval is set, stretches the wait so
        /// more callbacks can coalesce. It then copies and clears each type's map under the lock
        /// and dispatches the copy outside it. Any exception that escapes a dispatch ends the loop
        /// for good, so this instance delivers no further updates and the app is shut down.
        /// </summary>
        private void ThreadStartFunc(object param)
        {
            try
            {
                while (true)
                {
                    DateTime waitStart = DateTime.Now;
                    _Event.WaitOne();
                    int waited = (int)(DateTime.Now - waitStart).TotalMilliseconds;
                    // Example with a 500 ms interval: if the signal comes after 120 ms, the thread
                    // sleeps 380 ms more; if it comes after 800 ms, there is no sleep. If the
                    // event was set during the previous dispatch, waited is near 0 and almost the
                    // full 500 ms is slept. So such an instance drains at most about twice a
                    // second.
                    if (WaitIntervalMilliseconds > 0 && waited <= WaitIntervalMilliseconds)
                    {
                        Thread.Sleep(WaitIntervalMilliseconds - waited);
                    }

                    foreach (CallbackType type in Enum.GetValues(typeof(CallbackType)))
                    {
                        // Review instructions are handed over as one map per wake, with an empty
                        // key, rather than item by item. DispatchReviewInstructions is called on
                        // every wake, even when the map is empty.
                        if (type == CallbackType.ReviewInstruction)
                        {
                            var instructionMap = new Dictionary<string, ReviewInstruction>();
                            lock (_Mutext)
                            {
                                var events = _callbackEventsMap[type];
                                foreach (var item in events)
                                {
                                    // The as-cast gives null for a value that is not a
                                    // ReviewInstruction. The queueing method stores only
                                    // ReviewInstruction objects in this map.
                                    instructionMap[item.Key] = item.Value as ReviewInstruction;
                                }
                                events.Clear();
                            }
                            DoDispatch(type, string.Empty, instructionMap);
                        }
                        else
                        {
                            // Copying and clearing under the lock lets producers keep queueing
                            // while this copy is dispatched without holding the lock.
                            var pendingEvents = new List<KeyValuePair<string, object>>();
                            lock (_Mutext)
                            {
                                var events = _callbackEventsMap[type];
                                foreach (var item in events)
                                {
                                    pendingEvents.Add(new KeyValuePair<string, object>(item.Key, item.Value));
                                }
                                events.Clear();
                            }

                            foreach (var item in pendingEvents)
                            {
                                DoDispatch(type, item.Key, item.Value);
                            }

                            // After the individual snapshots are dispatched, listeners get the
                            // list of symbols updated in this pass. This runs on every wake, with
                            // an empty list when no snapshot was pending.
                            if (type == CallbackType.MarketDataSnapshot)
                            {
                                var symbols = new List<string>();
                                foreach (var item in pendingEvents)
                                {
                                    symbols.Add(item.Key);
                                }
                                CATSMDSnapshotAdapter.InvokeUpdateEvent(symbols);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logged at Info level. The UI part is posted to the WPF dispatcher because this
                // code runs on the background thread.
                WHelper.Log(LogLevel.Info, "CACH Thread Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                // Without a current WPF Application, only the log entry is written and the thread
                // simply ends.
                if (System.Windows.Application.Current != null)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Shows a localized notice that includes the exception message, pauses
                        // briefly on the UI thread, then runs the app's own close routine before
                        // shutting WPF down.
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AbnormalSituationOccurred", WordsType.Sentence) + e.Message + ResourcesHelper.GetResource("Res_PleaseExitTheProgramAndTryAgain"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.OK, true, false);
                        Thread.Sleep(500);
                        App.DoCloseApp(true);
                        System.Windows.Application.Current.Shutdown();
                    }));
                }
            }
        }

        /// <summary>
        /// Casts each pending value back to the shape its queueing method stored. A mismatch
        /// between the two throws InvalidCastException here, which ends the consumer loop.
        /// </summary>
        private void DoDispatch(CallbackType type, string key, object value)
        {
            switch (type)
            {
                case CallbackType.MarketData:
                    DispatchMarketData(key, (CATSBizMarketData)value);
                    break;
                case CallbackType.Strategy:
                    DispatchAlgoInstance(key, (IDictionary<String, AlgoInstanceInfoEx>)value);
                    break;
                case CallbackType.StrategyExecStatic:
                    DispatchAlgoExecStaticUpdate(key, (IDictionary<String, CATSBizAlgoExecStaticUpdate>)value);
                    break;
                case CallbackType.Asset:
                    DispatchAssetUpdate();
                    break;
                case CallbackType.AssetRefresh:
                    DispatchAssetRefresh();
                    break;
                case CallbackType.OrderUpdate:
                    DispatchOrderUpdate((IList<List<CATSBizOrderUpdate>>)value);
                    break;
                case CallbackType.TradeUpdate:
                    DispatchTradeUpdate((IList<List<TradeUpdate>>)value);
                    break;
                case CallbackType.MarketDataSnapshot:
                    DispatchMarketDataSnapshot(key, (CATSBizMarketDataSnapshot)value);
                    break;
                case CallbackType.FSBasis:
                    DispatchFSBasis((IList<List<FutureStockBasises>>)value);
                    break;
                case CallbackType.FSIteration:
                    DispatchFSIteration();
                    break;
                case CallbackType.RunLog:
                    DispatchAlgoRunLog(key, (IDictionary<String, AlgoInstanceRunLog>)value);
                    break;
                case CallbackType.ETFArbPos:
                    DispatchETFArbPos(key, (ETFArbitragePosition)value);
                    break;
                case CallbackType.ReviewInstruction:
                    DispatchReviewInstructions((Dictionary<string, ReviewInstruction>)value);
                    break;
                case CallbackType.OrderQueue:
                    DispatchOrderQueue(key, (CATSBizOrderQueue)value);
                    break;
            }
        }

        /// <summary>
        /// Receives every basis batch queued since the last drain, in arrival order, as one list of
        /// lists.
        /// </summary>
        private void DispatchFSBasis(IList<List<FutureStockBasises>> basisesList)
        {
            CATSFSArbBasisAdapter.OnDispatch(basisesList);
        }

        /// <summary>
        /// Only a flag is queued for iterations, so the adapter is told once per wake that
        /// something changed, however many callbacks arrived.
        /// </summary>
        private void DispatchFSIteration()
        {
            CATSArbIterationAdapter.GetInstance().OnDispatch();
        }

        private int GetCount(IList<List<CATSBizOrderUpdate>> orderListList)
        {
            if (orderListList == null)
            {
                return 0;
            }
            int count = 0;
            foreach (var orders in orderListList)
            {
                if (orders != null)
                {
                    count += orders.Count;
                }
            }
            return count;
        }

        private void DispatchMarketData(string symbol, CATSBizMarketData data)
        {
            CATSCommonMDAdapter.OnDispatch(data);
        }

        private void DispatchMarketDataSnapshot(string symbol, CATSBizMarketDataSnapshot data)
        {
            CATSMDSnapshotAdapter.OnDispatch(data);
        }

        /// <summary>
        /// Latest wins per symbol: ticks for the same symbol that arrive before a drain replace
        /// each other, so only the newest reaches CATSCommonMDAdapter.
        /// </summary>
        private void BizSubMarketDataCallbackInternal(CATSBizMarketData data)
        {
            lock (_Mutext)
            {
                _callbackEventsMap[CallbackType.MarketData][data.m_strSymbol] = data;
            }

            _Event.Set();
        }

        public static void BizSubMarketDataCallback(CATSBizMarketData data)
        {
            Singleton.BizSubMarketDataCallbackInternal(data);
        }

        /// <summary>
        /// Null or empty lists return before Set is called, so they never wake the thread. Each
        /// snapshot replaces any pending one for the same symbol.
        /// </summary>
        private void BizSubMarketDataSnapshotCallbackInternal(IList<CATSBizMarketDataSnapshot> dataList)
        {
            lock (_Mutext)
            {
                if (dataList == null || dataList.Count == 0)
                {
                    return;
                }
                foreach (var data in dataList)
                {
                    _callbackEventsMap[CallbackType.MarketDataSnapshot][data.m_strSymbol] = data;
                }
            }

            _Event.Set();
        }

        public static void BizSubMarketDataSnapshotCallback(IList<CATSBizMarketDataSnapshot> dataList)
        {
            Singleton.BizSubMarketDataSnapshotCallbackInternal(dataList);
        }

        /// <summary>
        /// Two-level merge: algo id maps to instance id, which maps to the pending instance. A
        /// repeat for a pending instance copies the status, message, date and time fields and each
        /// parameter into the object already queued. Parameters absent from the newer update keep
        /// their older values, and any field not copied keeps the value from the first pending
        /// update. A null instance returns without waking the thread.
        /// </summary>
        private void BizSubAlgoInstanceExCallbackInternal(AlgoInstanceInfoEx instance)
        {
            lock (_Mutext)
            {
                if (instance == null)
                {
                    return;
                }
                object outValue;
                IDictionary<String, AlgoInstanceInfoEx> instanceMap = null;
                if (!_callbackEventsMap[CallbackType.Strategy].TryGetValue(instance.algoId, out outValue))
                {
                    instanceMap = new Dictionary<String, AlgoInstanceInfoEx>();
                    _callbackEventsMap[CallbackType.Strategy][instance.algoId] = instanceMap;
                }
                else
                {
                    instanceMap = (IDictionary<String, AlgoInstanceInfoEx>)outValue;
                }
                AlgoInstanceInfoEx existsInstance = null;
                if (instanceMap.TryGetValue(instance.algoInstId, out existsInstance))
                {
                    existsInstance.stoped = instance.stoped;
                    existsInstance.message = instance.message;
                    existsInstance.date = instance.date;
                    existsInstance.time = instance.time;
                    existsInstance.startTime = instance.startTime;
                    existsInstance.stopTime = instance.stopTime;

                    foreach (var item in instance.m_Params)
                    {
                        existsInstance.m_Params[item.Key] = item.Value;
                    }
                }
                else
                {
                    instanceMap[instance.algoInstId] = instance;
                }
            }
            _Event.Set();
        }

        /// <summary>
        /// Runs on the caller's thread: it writes an optional log line, then queues on Singleton.
        /// </summary>
        public static void BizSubAlgoInstanceExCallback(AlgoInstanceInfoEx instance)
        {
            if (!IsBusyLogDisable)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.AlgoInstanceEx:{0}-{1}", instance.algoId, instance.algoInstId);
            }
            Singleton.BizSubAlgoInstanceExCallbackInternal(instance);
        }

        /// <summary>
        /// Merges exec statistic data by key into the pending update for the same algo and
        /// instance. A new dictionary is built from the old entries plus the new ones and then
        /// assigned, so the earlier dictionary object is left unchanged. Example: pending keys A
        /// and B plus incoming B and C give A, B with its new value, and C.
        /// </summary>
        private void BizSubAlgoExecStaticUpdateCallbackInternal(CATSBizAlgoExecStaticUpdate execStatic)
        {
            lock (_Mutext)
            {
                if (execStatic == null)
                {
                    return;
                }
                object outValue;
                IDictionary<String, CATSBizAlgoExecStaticUpdate> execStaticMap = null;
                if (!_callbackEventsMap[CallbackType.StrategyExecStatic].TryGetValue(execStatic.m_strAlgoId, out outValue))
                {
                    execStaticMap = new Dictionary<String, CATSBizAlgoExecStaticUpdate>();
                    _callbackEventsMap[CallbackType.StrategyExecStatic][execStatic.m_strAlgoId] = execStaticMap;
                }
                else
                {
                    execStaticMap = (IDictionary<String, CATSBizAlgoExecStaticUpdate>)outValue;
                }
                CATSBizAlgoExecStaticUpdate existsExecStatic = null;
                if (execStaticMap.TryGetValue(execStatic.m_strAlgoInstanceId, out existsExecStatic))
                {
                    var newExecStaticDatas = new Dictionary<string, CATSBizExecStatisDatas>(existsExecStatic.m_ExecStaticDatas);
                    foreach (var item in execStatic.m_ExecStaticDatas)
                    {
                        newExecStaticDatas[item.Key] = item.Value;
                    }
                    existsExecStatic.m_ExecStaticDatas = newExecStaticDatas;
                }
                else
                {
                    execStaticMap[execStatic.m_strAlgoInstanceId] = execStatic;
                }
            }
            _Event.Set();
        }

        public static void BizSubAlgoExecStaticUpdateCallback(CATSBizAlgoExecStaticUpdate execStatic)
        {
            if (!IsBusyLogDisable)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.AlgoExecStaticUpdate:{0}-{1}-{2} items", execStatic.m_strAlgoId, execStatic.m_strAlgoInstanceId, execStatic.m_ExecStaticDatas != null ? execStatic.m_ExecStaticDatas.Count : 0);
            }
            Singleton.BizSubAlgoExecStaticUpdateCallbackInternal(execStatic);
        }

        /// <summary>
        /// Run logs are appended, not replaced. Two callbacks for the same instance before a drain
        /// deliver one object whose logs list holds the first batch followed by the second.
        /// </summary>
        private void BizSubAlgoRunLogCallbackInternal(AlgoInstanceRunLog log)
        {
            lock (_Mutext)
            {
                if (log == null)
                {
                    return;
                }
                object outValue;
                IDictionary<String, AlgoInstanceRunLog> logMap = null;
                if (!_callbackEventsMap[CallbackType.RunLog].TryGetValue(log.algoId, out outValue))
                {
                    logMap = new Dictionary<String, AlgoInstanceRunLog>();
                    _callbackEventsMap[CallbackType.RunLog][log.algoId] = logMap;
                }
                else
                {
                    logMap = (IDictionary<String, AlgoInstanceRunLog>)outValue;
                }
                AlgoInstanceRunLog existsLog = null;
                if (logMap.TryGetValue(log.algoInstanceId, out existsLog))
                {
                    existsLog.logs.AddRange(log.logs);
                }
                else
                {
                    logMap[log.algoInstanceId] = log;
                }
            }
            _Event.Set();
        }

        public static void BizSubAlgoRunLogCallback(AlgoInstanceRunLog log)
        {
            if (!IsBusyLogDisable)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.AlgoRunLog:{0}-{1}-{2} items", log.algoId, log.algoInstanceId, log.logs != null ? log.logs.Count : 0);
            }
            Singleton.BizSubAlgoRunLogCallbackInternal(log);
        }

        /// <summary>
        /// Keyed by algo instance id only. The first position object queued is kept, and positions
        /// from later callbacks are appended to its v_Positions list in arrival order.
        /// </summary>
        private void BizSubETFArbPosCallbackInternal(ETFArbitragePosition pos)
        {
            lock (_Mutext)
            {
                if (pos == null)
                {
                    return;
                }
                object outValue;
                if (!_callbackEventsMap[CallbackType.ETFArbPos].TryGetValue(pos.sAlgoInstanceId, out outValue))
                {
                    _callbackEventsMap[CallbackType.ETFArbPos][pos.sAlgoInstanceId] = pos;
                }
                else
                {
                    var existsPos = outValue as ETFArbitragePosition;
                    existsPos.v_Positions.AddRange(pos.v_Positions);
                }
            }
            _Event.Set();
        }

        /// <summary>
        /// Unlike most callbacks here, this one writes its log line whatever IsBusyLogDisable says.
        /// </summary>
        public static void BizSubETFArbPosCallback(ETFArbitragePosition pos)
        {
            WHelper.AppendEventLog(LogLevel.Info, "CACH.ETFArbPos:{0}-{1} items", pos.sAlgoInstanceId, pos.v_Positions != null ? pos.v_Positions.Count : 0);
            Singleton.BizSubETFArbPosCallbackInternal(pos);
        }

        /// <summary>
        /// Separate instance for asset notifications with a 500 ms interval. Bursts of account,
        /// fund and position callbacks collapse into at most about two asset dispatches per second,
        /// on a thread of their own.
        /// </summary>
        private static CATSAsyncCallbackHandler OnlyForAssetHandler
        {
            get
            {
                lock (_mutext)
                {
                    if (_OnlyForAssetHandler == null)
                    {
                        _OnlyForAssetHandler = new CATSAsyncCallbackHandler(500, "CATSAsyncHandleThreadAsset");
                    }
                }
                return _OnlyForAssetHandler;
            }
        }

        /// <summary>
        /// Only a flag is stored. The callback's account data is not passed on; the adapter is only
        /// told that assets changed.
        /// </summary>
        private void BizSubAssetUpdateCallbackInternal()
        {
            lock (_Mutext)
            {
                _callbackEventsMap[CallbackType.Asset][_AssetFakeKey] = "true";
            }

            _Event.Set();
        }

        /// <summary>
        /// Separate flag for a full refresh, dispatched as OnDispatch(true). It can be pending
        /// together with the plain update flag, and then both are dispatched in the same pass,
        /// Asset first.
        /// </summary>
        private void BizSubAssetRefreshCallbackInternal()
        {
            lock (_Mutext)
            {
                _callbackEventsMap[CallbackType.AssetRefresh][_AssetRefreshKey] = "true";
            }

            _Event.Set();
        }

        /// <summary>
        /// PMS account data is used only for the log line, which is written whatever
        /// IsBusyLogDisable says. The queued signal is the plain asset-update flag.
        /// </summary>
        public static void BizSubPMSAssetUpdateCallback(CATSBizPMSTradeAcctInfo acctInfo)
        {
            if (acctInfo != null)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.PMSAssetUpdate:{0}-{1},{2} funds,{3} positions", acctInfo.m_strAcctType, acctInfo.m_strAcct, acctInfo.m_mFundInfo.Count, acctInfo.m_mPositionInfo.Count);
            }
            OnlyForAssetHandler.BizSubAssetUpdateCallbackInternal();
        }

        /// <summary>
        /// Credit account callbacks log only when a fund account is present, but they always queue
        /// the asset-update flag.
        /// </summary>
        public static void BizSubCreditAssetUpdateCallback(CATSBizCreditAcctFund creditAcctFund)
        {
            if (creditAcctFund != null && !string.IsNullOrEmpty(creditAcctFund.m_strFundAcct))
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.CreditAssetUpdate:{0}-{1},{2} Compacts", creditAcctFund.m_strAcctType, creditAcctFund.m_strFundAcct, creditAcctFund.m_Compacts.Count);
            }
            OnlyForAssetHandler.BizSubAssetUpdateCallbackInternal();
        }

        /// <summary>
        /// A null acctInfo means a refresh: it queues the AssetRefresh flag instead of the Asset
        /// flag. Fund and position details are logged only for a named account while busy logging
        /// is enabled. A non-null account with an empty name still queues a plain update.
        /// </summary>
        public static void BizSubAssetUpdateCallback(CATSBizTradeAcctInfo acctInfo = null)
        {
            if (acctInfo != null && !String.IsNullOrEmpty(acctInfo.m_strAcct) && !IsBusyLogDisable)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.AssetUpdate:{0}-{1},{2} funds,{3} positions", acctInfo.m_strAcctType, acctInfo.m_strAcct, acctInfo.m_mFundInfo.Count, acctInfo.m_mPositionInfo.Count);
                acctInfo.m_mFundInfo.Values.ToList().ForEach(x =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"CACH.FundInfo: {acctInfo.m_strAcctType}, {acctInfo.m_strAcct}, {x.m_dblCurrentBalance}, {x.m_dblEnabledBalance}, {x.m_dblCurrMargin}, {x.m_dblCloseProfit}, {x.m_dblPositionProfit}");
                });
                acctInfo.m_mPositionInfo.Values.ToList().ForEach(x =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"CACH.PositionInfo: {acctInfo.m_strAcctType}, {acctInfo.m_strAcct}, {x.m_strSymbol}, {x.m_nCurrentQty}, {x.m_nEnabledQty}, {x.m_strDirection}, {x.m_nTodayPosition}, {x.m_dblIncomeBalance}, {x.m_dblCloseProfitByDate}");
                });
            }
            if (acctInfo == null)
            {
                OnlyForAssetHandler.BizSubAssetRefreshCallbackInternal();
                return;
            }
            OnlyForAssetHandler.BizSubAssetUpdateCallbackInternal();
        }

        /// <summary>
        /// Position detail callbacks are logged and then raise the same generic asset-update flag.
        /// </summary>
        public static void BizSubFuturePositionDetailCallback(FuturePositonDetails positionDetails)
        {
            if (positionDetails != null)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.FuturePositionDetail:{0}-{1},{2} positiondetails", positionDetails.m_sAcctType, positionDetails.m_sAcctId, positionDetails.m_PositionDetails.Count);
            }
            OnlyForAssetHandler.BizSubAssetUpdateCallbackInternal();
        }

        private static CATSAsyncCallbackHandler _OnlyForAssetHandler = null;

        private static CATSAsyncCallbackHandler _OnlyForTradeOrderHandler = null;

        /// <summary>
        /// Dedicated order-update instance with no interval. Order updates are processed on their
        /// own thread, apart from the algo, market data and trade work done on Singleton.
        /// </summary>
        private static CATSAsyncCallbackHandler OnlyForTradeOrderHandler
        {
            get
            {
                lock (_mutext)
                {
                    if (_OnlyForTradeOrderHandler == null)
                    {
                        _OnlyForTradeOrderHandler = new CATSAsyncCallbackHandler(0, "CATSAsyncHandleThreadTradeOrder");
                    }
                }
                return _OnlyForTradeOrderHandler;
            }
        }

        /// <summary>
        /// All order batches between two drains are appended, in arrival order, to one list under a
        /// fixed key. A null batch is appended too; DispatchOrderUpdate treats it as a reset
        /// signal.
        /// </summary>
        private void BizSubOrderUpdateCallbackInternal(List<CATSBizOrderUpdate> orders)
        {
            lock (_Mutext)
            {
                object outValue;
                IList<List<CATSBizOrderUpdate>> orderList = null;
                if (!_callbackEventsMap[CallbackType.OrderUpdate].TryGetValue(_OrderUpdateFakeKey, out outValue))
                {
                    orderList = new List<List<CATSBizOrderUpdate>>();
                    _callbackEventsMap[CallbackType.OrderUpdate][_OrderUpdateFakeKey] = orderList;
                }
                else
                {
                    orderList = (IList<List<CATSBizOrderUpdate>>)outValue;
                }
                orderList.Add(orders);
            }
            _Event.Set();
        }

        /// <summary>
        /// Logging and response-time recording run on the caller's thread before queueing, and
        /// every order number in the batch is stamped with the arrival time. A null batch skips
        /// both steps but is still queued.
        /// </summary>
        public static void BizSubOrderUpdateCallback(List<CATSBizOrderUpdate> orders)
        {
            if (!IsBusyLogDisable)
            {
                if (orders != null)
                {
                    orders.ForEach(x =>
                    {
                        WHelper.AppendEventLog(LogLevel.Info, $"CACH.OrderUpdate: {x.m_strOrderNo}, {x.m_nStatus}, {x.strAcctType}, {x.strAcct}, {x.m_strSymbol}, {x.m_strTradeSide}, {x.m_nOrderQty}, {x.m_nFilledQty}");
                    });
                }
            }
            if (orders != null)
            {
                ResponseTimeStatisLogHelper.GetInstance().OrderUpdate(orders.Select(x => x.m_strOrderNo).ToList(), DateTime.Now);
            }
            OnlyForTradeOrderHandler.BizSubOrderUpdateCallbackInternal(orders);
        }

        public event Action<List<CATSBizOrderUpdate>> OrderUpdateCancelRejected;

        /// <summary>
        /// Handled synchronously on the caller's thread, with no queueing. One local alert is added
        /// per cancel reject or replace reject. Singleton's subscribers then receive the full list,
        /// including orders that are not rejects.
        /// </summary>
        public static void BizSubAlertCancelRejectCallback(List<CATSBizOrderUpdate> orders)
        {
            if (orders != null)
            {
                var onlyRejects = orders.Where(x => x.m_nStatus == (int)OrderStatus.CancelReject || x.m_nStatus == (int)OrderStatus.ReplaceReject).ToList();
                foreach (var reject in onlyRejects)
                {
                    var actionName = reject.m_nStatus == (int)OrderStatus.CancelReject ? ResourcesHelper.GetResource("Res_CancelReject") : ResourcesHelper.GetResource("Res_ReplaceReject");
                    ClientAlertManager.Singleton.AppendLocalAlert($"{actionName}:{reject.strAcctType}_{reject.strAcct} {ResourcesHelper.GetResource("Res_Order")}:{reject.m_strOriginalOrderNo} {reject.m_strText}");
                }
                Singleton.OrderUpdateCancelRejected?.Invoke(orders);
            }
        }

        /// <summary>
        /// Same list-of-batches scheme as order updates, but queued on Singleton rather than on the
        /// order-update instance.
        /// </summary>
        private void BizSubTradeUpdateCallbackInternal(List<TradeUpdate> tradeUpdates)
        {
            lock (_Mutext)
            {
                object outValue;
                List<List<TradeUpdate>> tradeUpdateList = null;
                if (!_callbackEventsMap[CallbackType.TradeUpdate].TryGetValue(_TradeUpdateFakeKey, out outValue))
                {
                    tradeUpdateList = new List<List<TradeUpdate>>();
                    _callbackEventsMap[CallbackType.TradeUpdate][_TradeUpdateFakeKey] = tradeUpdateList;
                }
                else
                {
                    tradeUpdateList = (List<List<TradeUpdate>>)outValue;
                }
                tradeUpdateList.Add(tradeUpdates);
            }
            _Event.Set();
        }

        public static void BizSubTradeUpdateCallback(List<TradeUpdate> tradeUpdates)
        {
            if (!IsBusyLogDisable)
            {
                if (tradeUpdates != null)
                {
                    tradeUpdates.ForEach(x =>
                    {
                        WHelper.AppendEventLog(LogLevel.Info, $"CACH.TradeUpdate: {x.orderNo}, {x.tradeNo}, {x.quantity}, {x.price}, {x.tradeType}");
                    });
                }
            }
            Singleton.BizSubTradeUpdateCallbackInternal(tradeUpdates);
        }

        /// <summary>
        /// Basis batches accumulate in arrival order under one key and reach the adapter as a
        /// single list of lists.
        /// </summary>
        private void BizSubFSBasisCallbackInternal(List<FutureStockBasises> basises)
        {
            lock (_Mutext)
            {
                object outValue;
                IList<List<FutureStockBasises>> basisList = null;
                if (!_callbackEventsMap[CallbackType.FSBasis].TryGetValue(_FSBasisFakeKey, out outValue))
                {
                    basisList = new List<List<FutureStockBasises>>();
                    _callbackEventsMap[CallbackType.FSBasis][_FSBasisFakeKey] = basisList;
                }
                else
                {
                    basisList = (IList<List<FutureStockBasises>>)outValue;
                }
                basisList.Add(basises);
            }
            _Event.Set();
        }

        public static void BizSubFSBasisCallback(List<FutureStockBasises> basises)
        {
            Singleton.BizSubFSBasisCallbackInternal(basises);
        }

        /// <summary>
        /// The integer argument is not kept; only a flag is stored. Several iteration callbacks
        /// before a drain therefore produce one dispatch.
        /// </summary>
        private void BizSubFSIterationCallbackInternal(int pcb)
        {
            lock (_Mutext)
            {
                _callbackEventsMap[CallbackType.FSIteration][_FSIterationFakeKey] = "true";
            }
            _Event.Set();
        }

        public static void BizSubFSIterationCallback(int pcb)
        {
            Singleton.BizSubFSIterationCallbackInternal(pcb);
        }

        /// <summary>
        /// Each instruction replaces any pending one with the same instID, so only the latest state
        /// per instruction is dispatched.
        /// </summary>
        private void BizSubReviewInstructionCallbackInternal(IEnumerable<ReviewInstruction> instructions)
        {
            lock (_Mutext)
            {
                var reviewInstructions = _callbackEventsMap[CallbackType.ReviewInstruction];
                foreach (var instruction in instructions)
                {
                    reviewInstructions[instruction.instID] = instruction;
                }
            }
            _Event.Set();
        }

        public static void BizSubReviewInstructionCallback(IEnumerable<ReviewInstruction> instructions)
        {
            if (!IsBusyLogDisable && instructions != null)
            {
                foreach (var instruction in instructions)
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"CACH.ReviewInstruction: {instruction.instID} {instruction.acct}({instruction.acctType}) {instruction.symbol} {instruction.tradeSide} {instruction.status}");
                }
            }
            Singleton.BizSubReviewInstructionCallbackInternal(instructions);
        }

        /// <summary>
        /// Keyed by symbol and trade side joined together, so only the newest queue per symbol and
        /// side is kept until the next drain.
        /// </summary>
        private void BizSubOrderQueueCallbackInternal(CATSBizOrderQueue orderQueue)
        {
            lock (_Mutext)
            {

                _callbackEventsMap[CallbackType.OrderQueue][orderQueue.m_strSymbol + orderQueue.m_strTradeSide] = orderQueue;
            }
            _Event.Set();
        }

        public static void BizSubOrderQueueCallback(CATSBizOrderQueue orderQueue)
        {

            Singleton.BizSubOrderQueueCallbackInternal(orderQueue);
        }

        /// <summary>
        /// Agent callbacks feed the same pending maps as the normal ones. Agent and normal updates
        /// with equal algo and instance ids therefore merge into one entry.
        /// </summary>
        public static void BizSubAgentAlgoInstanceExCallback(AlgoInstanceInfoEx instance)
        {
            if (!IsBusyLogDisable)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.AgentAlgoInstanceEx:{0}-{1}", instance.algoId, instance.algoInstId);
            }
            Singleton.BizSubAlgoInstanceExCallbackInternal(instance);
        }

        public static void BizSubAgentAlgoExecStaticUpdateCallback(CATSBizAlgoExecStaticUpdate execStatic)
        {
            if (!IsBusyLogDisable)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.AgentAlgoExecStaticUpdate:{0}-{1}-{2} items", execStatic.m_strAlgoId, execStatic.m_strAlgoInstanceId, execStatic.m_ExecStaticDatas != null ? execStatic.m_ExecStaticDatas.Count : 0);
            }
            Singleton.BizSubAlgoExecStaticUpdateCallbackInternal(execStatic);
        }

        public static void BizSubAgentAlgoRunLogCallback(AlgoInstanceRunLog log)
        {
            if (!IsBusyLogDisable)
            {
                WHelper.AppendEventLog(LogLevel.Info, "CACH.AgentAlgoRunLog:{0}-{1}-{2} items", log.algoId, log.algoInstanceId, log.logs != null ? log.logs.Count : 0);
            }
            Singleton.BizSubAlgoRunLogCallbackInternal(log);
        }

        /// <summary>
        /// Raised on Singleton's consumer thread for each dispatched item, after the matching
        /// handler has run. Subscribers that touch UI objects need to marshal to the UI thread
        /// themselves.
        /// </summary>
        public event Action<AlgoInstanceInfoEx> AlgoInstanceUpdateEvent;
        public event Action<CATSBizAlgoExecStaticUpdate> ExecStatisUpdateEvent;

        /// <summary>
        /// Only the first registered handler whose IsMatchHandler accepts the algo id receives the
        /// instances; the loop breaks after it. Every 500 items the thread sleeps 500 ms, so 1200
        /// pending instances take two pauses, about 1 s extra. The event fires only for items given
        /// to a handler, so nothing is raised when none matches.
        /// </summary>
        private void DispatchAlgoInstance(String algoID, IDictionary<String, AlgoInstanceInfoEx> instanceMap)
        {
            var handlers = SafeGetAlogHandlers();
            if (handlers == null)
            {
                return;
            }
            foreach (var handler in handlers)
            {
                if (handler.IsMatchHandler(algoID))
                {
                    int subCount = 0;
                    foreach (var item in instanceMap)
                    {
                        subCount++;
                        handler.HandleSubInstance(item.Value);

                        if (Singleton.AlgoInstanceUpdateEvent != null && item.Value != null)
                        {
                            Singleton.AlgoInstanceUpdateEvent.Invoke(item.Value);
                        }

                        if (subCount >= 500)
                        {
                            Thread.Sleep(500);
                            subCount = 0;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Same first-match rule and 500-item throttling as DispatchAlgoInstance, applied to exec
        /// statistics.
        /// </summary>
        private void DispatchAlgoExecStaticUpdate(String algoID, IDictionary<String, CATSBizAlgoExecStaticUpdate> execStaticMap)
        {
            var handlers = SafeGetAlogHandlers();
            if (handlers == null)
            {
                return;
            }
            foreach (var handler in handlers)
            {
                if (handler.IsMatchHandler(algoID))
                {
                    int subCount = 0;
                    foreach (var item in execStaticMap)
                    {
                        subCount++;
                        handler.HandleSubExecStaticUpdate(item.Value);

                        if (Singleton.ExecStatisUpdateEvent != null && item.Value != null)
                        {
                            Singleton.ExecStatisUpdateEvent.Invoke(item.Value);
                        }

                        if (subCount >= 500)
                        {
                            Thread.Sleep(500);
                            subCount = 0;
                        }
                    }
                    break;
                }
            }
        }

        public event Action<AlgoInstanceRunLog> AlgoRunLogUpdateEvent;

        /// <summary>
        /// Same first-match rule and throttling, applied to run logs. Each item already holds every
        /// log line appended since the last drain.
        /// </summary>
        private void DispatchAlgoRunLog(String algoID, IDictionary<String, AlgoInstanceRunLog> logMap)
        {
            var handlers = SafeGetAlogHandlers();
            if (handlers == null)
            {
                return;
            }
            foreach (var handler in handlers)
            {
                if (handler.IsMatchHandler(algoID))
                {
                    int subCount = 0;
                    foreach (var item in logMap)
                    {
                        subCount++;
                        handler.HandleSubRunLog(item.Value);

                        if (Singleton.AlgoRunLogUpdateEvent != null && item.Value != null)
                        {
                            Singleton.AlgoRunLogUpdateEvent.Invoke(item.Value);
                        }

                        if (subCount >= 500)
                        {
                            Thread.Sleep(500);
                            subCount = 0;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Passes false for a plain update; DispatchAssetRefresh below passes true for a full
        /// refresh.
        /// </summary>
        private void DispatchAssetUpdate()
        {
            CATSAssetAdapter.Singleton.OnDispatch(false);
        }

        private void DispatchAssetRefresh()
        {
            CATSAssetAdapter.Singleton.OnDispatch(true);
        }

        /// <summary>
        /// Returns true when RemoveAll gives a non-null, non-empty result, meaning at least one
        /// null batch was pending.
        /// </summary>
        private bool RemoveNullList(IList<List<CATSBizOrderUpdate>> ordersList)
        {
            var orderNullLists = ordersList.RemoveAll(x => x == null);
            return orderNullLists != null && orderNullLists.Count > 0;
        }

        public event Action<IList<CATSBizOrderUpdate>> OrderUpdated;

        /// <summary>
        /// A null batch anywhere in the pending list causes one OnDispatchReset before the
        /// remaining batches are dispatched in arrival order. Each batch also reaches OrderUpdated
        /// subscribers, filtered to valid accounts. If processing has run 2 s or longer since the
        /// last check, a warning with the order count is logged and the thread sleeps 500 ms before
        /// continuing.
        /// </summary>
        private void DispatchOrderUpdate(IList<List<CATSBizOrderUpdate>> ordersList)
        {
            if (ordersList == null || ordersList.Count == 0)
            {
                return;
            }
            if (RemoveNullList(ordersList))
            {
                CATSOrderUpdateExAdapter.Singleton.OnDispatchReset();
            }

            DateTime startTime = DateTime.Now;
            int count = 0;
            foreach (var orders in ordersList)
            {
                if (orders != null)
                {
                    CATSOrderUpdateExAdapter.Singleton.OnDispatch(orders);
                    count += orders.Count;
                }
                else
                {
                    CATSOrderUpdateExAdapter.Singleton.OnDispatchReset();
                }

                if (Singleton.OrderUpdated != null && orders != null && orders.Count > 0)
                {
                    Singleton.OrderUpdated.Invoke(orders.Where(x => CATSAccountInfoAdapter.IsAccountValide(x.strAcct, x.strAcctType)).ToList());
                }

                // Example: with batches that take 800 ms each, the check trips after the third
                // batch at 2400 ms. The warning reports those three batches' order count, the
                // thread pauses, and both counters restart.
                if ((DateTime.Now - startTime).TotalMilliseconds >= 2000)
                {
                    var costTime = DateTime.Now - startTime;
                    const int costMilli = 500;
                    const WCATSWPF.Const.LogLevel level = WCATSWPF.Const.LogLevel.Warning;
                    WHelper.AppendEventLog(level, $"Process Order Update ({count}) too long: {costTime.TotalMilliseconds} ms");
                    Thread.Sleep(costMilli);
                    startTime = DateTime.Now;
                    count = 0;
                }
            }

            // At most one beep per drain, and none within 1000 ms of the previous beep on this
            // instance. The sound is played through the UI dispatcher.
            if (IsOrderUpdatePlaySound && ordersList.Count > 0)
            {
                var now = DateTime.Now;
                if ((now - PrevSoundPlayTime).TotalMilliseconds > 1000)
                {
                    PrevSoundPlayTime = now;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { System.Media.SystemSounds.Beep.Play(); }));
                }
            }
        }

        public event Action<List<TradeUpdate>> TradeUpdated;

        /// <summary>
        /// Each pending batch goes to the trade adapter first, then to TradeUpdated subscribers,
        /// filtered to valid accounts.
        /// </summary>
        private void DispatchTradeUpdate(IList<List<TradeUpdate>> tradeUpdatesList)
        {
            if (tradeUpdatesList != null && tradeUpdatesList.Count > 0)
            {
                foreach (var tradeUpdates in tradeUpdatesList)
                {
                    CATSTradeUpdateAdapter.Singleton.OnDispatch(tradeUpdates);
                    Singleton.TradeUpdated?.Invoke(tradeUpdates.Where(x => CATSAccountInfoAdapter.IsAccountValide(x.acct, x.acctType)).ToList());
                }
            }
        }

        /// <summary>
        /// Only the first handler that matches the algo instance id receives the merged position
        /// object.
        /// </summary>
        private void DispatchETFArbPos(String instanceID, ETFArbitragePosition pos)
        {
            var handlers = SafeGetETFArbPosHandlers();
            if (handlers == null)
            {
                return;
            }
            foreach (var handler in handlers)
            {
                if (handler.IsMatchHandler(instanceID))
                {
                    handler.HandETFArbPosition(pos);
                    break;
                }
            }
        }

        private void DispatchReviewInstructions(Dictionary<string, ReviewInstruction> instructionMap)
        {
            CATSReviewInstructionAdapter.Singleton.OnDispatch(instructionMap);
        }

        private void DispatchOrderQueue(string key, CATSBizManager_CSharp.CATSBizOrderQueue orderQueue)
        {
            CATSOrderQueueAdapter.OnDispatch(orderQueue);
        }

        /// <summary>
        /// Registering the same handler twice has no effect. Registration takes the same lock as
        /// queueing, so it can run while the consumer thread is active.
        /// </summary>
        public void RegisteAlgoHandler(ISubAlgoInstanceHandler handler)
        {
            lock (_Mutext)
            {
                if (!_algoHandlers.Contains(handler))
                {
                    _algoHandlers.Add(handler);
                }
            }
        }
        /// <summary>
        /// Returns a copy, so dispatch calls handlers without holding the lock, and handlers
        /// registered during a dispatch are seen only on the next call. Returns null, not an empty
        /// sequence, when nothing is registered, which is why callers check for null.
        /// </summary>
        private IEnumerable<ISubAlgoInstanceHandler> SafeGetAlogHandlers()
        {
            ISubAlgoInstanceHandler[] handlers = null;
            lock (_Mutext)
            {
                if (_algoHandlers.Count > 0)
                {
                    handlers = new ISubAlgoInstanceHandler[_algoHandlers.Count];
                    _algoHandlers.CopyTo(handlers, 0);
                }
            }
            return handlers;
        }

        /// <summary>
        /// Same duplicate check and locking as RegisteAlgoHandler.
        /// </summary>
        public void RegisterETFArbPosHandler(IETFArbPositionHandler handler)
        {
            lock (_Mutext)
            {
                if (!_etfArbPosHandlers.Contains(handler))
                {
                    _etfArbPosHandlers.Add(handler);
                }
            }
        }

        /// <summary>
        /// Same copy-or-null rule as SafeGetAlogHandlers.
        /// </summary>
        private IEnumerable<IETFArbPositionHandler> SafeGetETFArbPosHandlers()
        {
            IETFArbPositionHandler[] handlers = null;
            lock (_Mutext)
            {
                if (_etfArbPosHandlers.Count > 0)
                {
                    handlers = new IETFArbPositionHandler[_etfArbPosHandlers.Count];
                    _etfArbPosHandlers.CopyTo(handlers, 0);
                }
            }
            return handlers;
        }

        /// <summary>
        /// Re-reads both cached settings whenever GlobalEventCenter raises a setting event. The
        /// properties are static, so all three instances see the change.
        /// </summary>
        private static void SettingChangedHandler(object sender, EventArgs e)
        {
            IsBusyLogDisable = WCATSWPF.ViewModel.BasicSettingViewModel.BusyLogDisable();
            IsOrderUpdatePlaySound = WCATSWPF.ViewModel.BasicSettingViewModel.OrderUpdatePlaySound();
        }
    }
}
