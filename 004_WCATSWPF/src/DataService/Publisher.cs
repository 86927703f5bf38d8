/*
 * Sits between subscribers and the CATSBizManager back end, and turns several kinds of data into
 * queued updates for one consumer. Each subscription kind keeps a reference count under its own
 * lock. Only the first subscription for a symbol or stream reaches the back end. Only the last
 * unsubscription for market data and snapshots is sent back; for trade, order and strategy streams
 * it only detaches event handlers. Back-end callbacks drop data nobody holds, push the rest into
 * concurrent queues and set UpdateEvent, and the consumer then drains them with the
 * TryDequeue/Dequeue methods. Callers get a string code ("0" or "1", or the back end's code) plus
 * a message.
 */
using CATSBizManager_CSharp;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WCATSWPF.DataService
{
    /// <summary>
    /// 数据接口的发布者，可用于对接订阅者
    /// 职责：
    /// 1.转发外部的请求到业务底层CATSBizManager.dll
    /// 2.缓存订阅者订阅的行情，
    /// 同一个symbol的订阅，只有第一个订阅请求会转发给底层，后续的订阅请求不会转发
    /// </summary>
    public class Publisher : IMarketDataPool, IMDSnapshotPool, ITradeUpdatePool, IOrderUpdatePool, IDataServiceEventPool , IUniversalResultQueue, ICancelRejectOrderUpdatePool
    {
        /// <summary>
        /// 用一个同一个更新线程处理行情消息，回调等 
        /// </summary>
        public AutoResetEvent UpdateEvent { get; private set; } = new AutoResetEvent(false);

        /// <summary>
        /// Subscribes and then unsubscribes one symbol. When that symbol is neither restricted nor
        /// already held, its count goes to 1 and the back end gets a subscribe, then the count
        /// drops to 0 and the back end gets an unsubscribe. A failure code arriving afterwards
        /// finds no key, so RemoveSubSymbol does nothing.
        /// </summary>
        public Publisher()
        {
            SubMarketData("000001.SH", string.Empty, null);
            UnSubMarketData("000001.SH", null);
        }

        #region 行情接口
        /// <summary>
        /// 已经订阅的symbol
        /// </summary>
        Dictionary<string, int> MDSubbedSymbols { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Raw market data waits here from the back-end callback until the consumer takes it. The
        /// dictionary above maps each symbol to how many callers hold it, and a key exists only
        /// while that count is at least 1.
        /// </summary>
        ConcurrentQueue<CATSBizMarketData> MDQueue { get; set; } = new ConcurrentQueue<CATSBizMarketData>();
        /// <summary>
        /// A symbol counts as subscribed exactly when its key is present; the lock keeps callback
        /// threads and subscribing threads from reading the dictionary mid-change.
        /// </summary>
        private bool IsMDSubbed(string symbolFull)
        {
            lock (MDSubbedSymbols)
            {
                return MDSubbedSymbols.ContainsKey(symbolFull);
            }
        }
        /// <summary>
        /// Only the count changes; the columns argument is not stored anywhere.
        /// </summary>
        private void RecordMDSubSymbol(string symbolFull, string columns)
        {
            lock (MDSubbedSymbols)
            {
                if (MDSubbedSymbols.ContainsKey(symbolFull))
                {
                    MDSubbedSymbols[symbolFull]++;
                }
                else
                {
                    MDSubbedSymbols[symbolFull] = 1;
                }
            }
        }
        /// <summary>
        /// An unknown symbol is ignored. The key is removed once the count reaches zero or below,
        /// so IsMDSubbed turns false at that moment.
        /// </summary>
        private void RemoveSubSymbol(string symbolFull)
        {
            lock (MDSubbedSymbols)
            {
                if (MDSubbedSymbols.ContainsKey(symbolFull))
                {
                    MDSubbedSymbols[symbolFull]--;
                    if (MDSubbedSymbols[symbolFull] <= 0)
                    {
                        MDSubbedSymbols.Remove(symbolFull);
                    }
                }
            }
        }
        /// <summary>
        /// Returns an empty string for every symbol, whatever was passed to SubMarketData.
        /// </summary>
        public string GetSubColumns(string symbolFull)
        {
            return "";
        }
        /// <summary>
        /// 将行情写入队列
        /// </summary>
        /// <param name="md"></param>
        public void EnqueueMD(CATSBizMarketData md)
        {
            // No subscription check happens here; BizSubMarketDataCallback filters before calling
            // this, while direct callers enqueue unfiltered.
            this.MDQueue.Enqueue(md);

        }
        /// <summary>
        /// Returns false with md set to null when the queue is empty, so the consumer can loop
        /// until false.
        /// </summary>
        public bool TryDequeueMD(out CATSBizMarketData md)
        {
            return this.MDQueue.TryDequeue(out md);
        }
        #region 行情接口
        /// <summary>
        /// 行情回调：
        /// 已订阅的行情写入队列，并通知更新线程
        /// </summary>
        /// <param name="md"></param>
        public void BizSubMarketDataCallback(CATSBizMarketData md)
        {
            if (md is null)
            {
                return;
            }
            // Data for a symbol whose count has already dropped to zero is discarded, e.g. ticks
            // still arriving between the last unsubscription and the back end's acknowledgement.
            if (!IsMDSubbed(md.m_strSymbol))
            {
                return;
            }
            EnqueueMD(md); 
            // Because UpdateEvent is an AutoResetEvent, several Sets before the consumer waits
            // wake it only once. A consumer that takes one item per wake would leave the rest
            // waiting for the next signal.
            this.UpdateEvent.Set();
        }

        /// <summary>
        /// 订阅
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="callback"></param>
        public void SubMarketData(string symbolFull, string columns, Action<string, string> callback = null)
        {
            // A null or empty symbol is refused with "1" and nothing is counted.
            if (string.IsNullOrEmpty(symbolFull))
            {
                callback?.Invoke("1", "empty symbol");
                return;
            }
            // Restricted symbols are refused before any counting, so they never appear in
            // MDSubbedSymbols.
            if (MDRestriction.Singleton.IsRestricted(symbolFull))
            {
                callback?.Invoke("1", $"{symbolFull} is restricted");
                return;
            }
            else if (IsMDSubbed(symbolFull))
            {
                // A later subscriber only raises the count and hears "0" at once. It does not wait
                // for the back end, even if the first subscription is still pending or later
                // fails.
                RecordMDSubSymbol(symbolFull, columns);
                callback?.Invoke("0", string.Empty);
                return;
            }
            else // 没有订阅过这个symbol才订阅
            {
                try
                {
                    // The count is recorded before the back-end call. Data delivered before the
                    // acknowledgement therefore already passes the IsMDSubbed filter in
                    // BizSubMarketDataCallback.
                    RecordMDSubSymbol(symbolFull, columns);
                    // Each single-symbol request draws a fresh ID from GlobalHelper and passes it
                    // as the last argument of the back-end call.
                    long lRequestID = GlobalHelper.GetInstance().GetNextID();
                    CATSBizManager.GetInstance().GetCatsMDManager().SubMarketData(symbolFull, BizSubMarketDataCallback, (retVal) =>
                    {
                        if (retVal.nRetCode == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "SubMarketDataSuccessed:{0}：{1}", symbolFull, retVal.sErrorMsg);
                        }
                        else
                        {
                            // A non-zero return code takes back the count recorded above. If other
                            // callers joined in the meantime, their share stays, e.g. a count of 2
                            // falls to 1.
                            RemoveSubSymbol(symbolFull);
                            WHelper.AppendEventLog(LogLevel.Debug, "SubMarketDataFailed:{0}:{1}", symbolFull, retVal.sErrorMsg);
                            WHelper.AppendEventLog(LogLevel.Error, LogShowType.MsgInBoth | LogShowType.OutMsgWindow, "CATSCommonMDAdapter", $"Market subscription failed", "{0} Market subscription failed:{1}", symbolFull, retVal.sErrorMsg);
                            WCATSWPF.ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert($"{System.ResourcesHelper.GetResource("Res_SubMarketDataFailed")}{retVal.sErrorMsg}");
                        }
                        // The caller hears the back end's numeric code as a string: "0" on
                        // success, anything else on failure.
                        callback?.Invoke(retVal.nRetCode.ToString(), retVal.sErrorMsg);
                    }, lRequestID);
                }
                catch (CATSBizException ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "SubMarketDataFailed:{0}:{1}", symbolFull, ex.ErrorMsg);
                    WHelper.AppendEventLog(LogLevel.Error, LogShowType.MsgInBoth | LogShowType.OutMsgWindow,
                        "CATSCommonMDAdapter", $"Market subscription failed", "{0} Market subscription failed:{1}", symbolFull, ex.ErrorMsg);

                    // When the call throws, the count recorded above is taken back out and the
                    // caller is told "1".
                    RemoveSubSymbol(symbolFull);
                    callback?.Invoke("1", ex.ErrorMsg);
                }
            }
        }

        public void UnSubMarketData(string symbolFull, Action<string, string> callback = null)
        {
            // A null or empty symbol gets "1" with an empty message.
            if (string.IsNullOrEmpty(symbolFull))
            {
                callback?.Invoke("1", $"{string.Empty}");
                return;
            }
            if (IsMDSubbed(symbolFull))
            {
                // Decrement first, then look again. A symbol held twice falls to 1 and stays
                // subscribed; the back end is only asked once the count reaches zero.
                RemoveSubSymbol(symbolFull);
                // Other holders remain, so only this caller is released and the back end is left
                // alone.
                if (IsMDSubbed(symbolFull))
                {
                    callback?.Invoke("0", $"unsub {symbolFull} marketdata success");
                }
                else
                {
                    try
                    {
                        long lRequestID = GlobalHelper.GetInstance().GetNextID();
                        // Last holder gone: the back end is asked to stop. Its result is only
                        // logged and does not change the count, which is already zero.
                        CATSBizManager.GetInstance().GetCatsMDManager().UnSubMarketData(symbolFull, (x) =>
                        {
                            if (x.nRetCode == 0)
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, "UnSubMarketDataSuccessed:{0}：{1}", symbolFull, x.sErrorMsg);
                            }
                            else
                            {
                                WHelper.AppendEventLog(LogLevel.Debug, "UnSubMarketDataFailed:{0}:{1}", symbolFull, x.sErrorMsg);
                                WHelper.AppendEventLog(LogLevel.Error, LogShowType.MsgInBoth | LogShowType.OutMsgWindow, "MainWindowViewModel", $"Market unsubscribe failed", "{0} Market unsubscribe failed:{1}", symbolFull, x.sErrorMsg);
                            }
                        }, lRequestID);
                    }
                    catch (CATSBizException ex)
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "UnSubMarketDataFailed:{0}:{1}", symbolFull, ex.ErrorMsg);
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.MsgInBoth | LogShowType.OutMsgWindow, "MainWindowViewModel", $"Market unsubscribe failed", "{0} Market unsubscribe failed:{1}", symbolFull, ex.ErrorMsg);
                    }
                    // The caller hears "0" as soon as the request is issued, before the back end
                    // answers and also after a CATSBizException.
                    callback?.Invoke("0", $"unsub {symbolFull} marketdata success");
                }
            }
            else
            {
                // Unsubscribing a symbol this class never counted reports "1".
                callback?.Invoke("1", $"not yet sub {symbolFull} marketdata");
            }
        }
        #endregion
        #endregion

        #region 快照行情接口
        /// <summary>
        /// 已经订阅的symbol
        /// </summary>
        Dictionary<string, int> MDSnapshotSubbedSymbols { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Snapshot data follows the same per-symbol counting as market data, with its own
        /// dictionary, lock and queue.
        /// </summary>
        ConcurrentQueue<CATSBizMarketDataSnapshot> MDSnapshotQueue { get; set; } = new ConcurrentQueue<CATSBizMarketDataSnapshot>();
        private bool IsMDSnapshotSubbed(string symbolFull)
        {
            lock (MDSnapshotSubbedSymbols)
            {
                return MDSnapshotSubbedSymbols.ContainsKey(symbolFull);
            }
        }
        /// <summary>
        /// The columns argument is not stored; only the count per symbol changes.
        /// </summary>
        private void RecordMDSnapshotSubSymbol(string symbolFull, string columns)
        {
            lock (MDSnapshotSubbedSymbols)
            {
                if (MDSnapshotSubbedSymbols.ContainsKey(symbolFull))
                {
                    MDSnapshotSubbedSymbols[symbolFull]++;
                }
                else
                {
                    MDSnapshotSubbedSymbols[symbolFull] = 1;
                }
            }
        }
        /// <summary>
        /// A missing symbol is ignored, and the key goes once the count reaches zero or below.
        /// </summary>
        private void RemoveSnapshotSubSymbol(string symbolFull)
        {
            lock (MDSnapshotSubbedSymbols)
            {
                if (MDSnapshotSubbedSymbols.ContainsKey(symbolFull))
                {
                    MDSnapshotSubbedSymbols[symbolFull]--;
                    if (MDSnapshotSubbedSymbols[symbolFull] <= 0)
                    {
                        MDSnapshotSubbedSymbols.Remove(symbolFull);
                    }
                }
            }
        }
        /// <summary>
        /// Returns an empty string for every symbol.
        /// </summary>
        public string GetSnapshotSubColumns(string symbolFull)
        {
            return "";
        }
        /// <summary>
        /// 将已订阅的快照行情写入队列
        /// </summary>
        /// <param name="mds"></param>
        public void EnqueueMDSnapshot(IList<CATSBizMarketDataSnapshot> mds)
        {
            // A null or empty batch is ignored. Inside a batch, null entries and symbols with no
            // holder are skipped, so only subscribed snapshots reach the queue.
            if (mds == null || mds.Count == 0) return;
            foreach (var md in mds)
            {
                if (md is null)
                {
                    continue;
                }
                if (IsMDSnapshotSubbed(md.m_strSymbol))
                    this.MDSnapshotQueue.Enqueue(md);
            }
        }
        public bool TryDequeueMDSnapshot(out CATSBizMarketDataSnapshot md)
        {
            return this.MDSnapshotQueue.TryDequeue(out md);
        }
        #region 行情接口
        /// <summary>
        /// 快照行情回调：
        /// 写入队列，并通知更新线程
        /// </summary>
        /// <param name="dataList"></param>
        public void BizSubMarketDataSnapshotCallback(IList<CATSBizMarketDataSnapshot> dataList)
        {
            // UpdateEvent is set even when the batch put nothing into the queue, e.g. a null list;
            // the consumer then finds the queue empty.
            EnqueueMDSnapshot(dataList);
            this.UpdateEvent.Set();
        }

        /// <summary>
        /// 订阅
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="callback"></param>
        public void SubMarketDataSnapshot(List<string> symbolFullList, string columns, Action<string, string> callback = null)
        {
            if (symbolFullList is not null)
            {
                // Restricted symbols are cut from the caller's own list by RemoveAll, so the
                // caller's List is changed by this call.
                var restrictedSymbols = symbolFullList.Where(x => MDRestriction.Singleton.IsRestricted(x)).ToList();
                if (restrictedSymbols is not null && restrictedSymbols.Count > 0)
                {
                    symbolFullList.RemoveAll(x => restrictedSymbols.Contains(x));
                    WHelper.AppendEventLog(LogLevel.Debug, $"{"SubMarketDataSnapshot restricted symbols"}: {string.Join(",", restrictedSymbols)}");
                }
            }
            // A list made up only of restricted symbols ends up empty here and is answered with
            // "1", "empty symbol".
            if (symbolFullList is null || symbolFullList.Count == 0)
            {
                callback?.Invoke("1", "empty symbol");
                return;
            }
            else // 没有订阅过这个symbol才订阅
            {
                var newSymbols = new List<string>();
                // Every symbol's count is raised, but only symbols not held before are sent to the
                // back end. With the list [A, A] and A new, newSymbols is [A] and A's count ends
                // at 2.
                symbolFullList.ForEach(x =>
                {
                    if (!IsMDSnapshotSubbed(x))
                    {
                        newSymbols.Add(x);
                    }
                    RecordMDSnapshotSubSymbol(x, columns);
                });
                // If every symbol was already held, no back-end call is made and the caller hears
                // "0" at once.
                if (newSymbols.Count == 0)
                {
                    callback?.Invoke("0", "marketdata snapshot has subbed");
                    return ;
                }
                // The snapshot request passes 0 as its request ID, not one drawn from
                // GlobalHelper.
                try
                {
                    // When the back end returns a failure code, the counts recorded above for the
                    // new symbols are rolled back.
                    CATSBizManager.GetInstance().GetCatsMDManager().SubMarketSnapshotData(
                        newSymbols,
                        BizSubMarketDataSnapshotCallback,
                        (cb) =>
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "subbed marketdataSnapshots: {0}:{1},{2}", string.Join(",", newSymbols), cb.nRetCode, cb.sErrorMsg);
                            if (cb.nRetCode != 0)
                            {
                                newSymbols.ForEach(RemoveSnapshotSubSymbol);
                            }
                            // As with single symbols, the caller hears the back end's code as a
                            // string.
                            callback?.Invoke(cb.nRetCode.ToString(), cb.sErrorMsg);
                        },
                        0);
                }
                catch (CATSBizException ex)
                {
                    // The counts recorded above for the new symbols are rolled back, and the
                    // caller is told "1".
                    WHelper.AppendEventLog(LogLevel.Debug, "SubMarketDataSnapshotFailed: {0}:{1}", string.Join(",", symbolFullList), ex.ErrorMsg);
                    newSymbols.ForEach(RemoveSnapshotSubSymbol);
                    callback?.Invoke("1", ex.ErrorMsg);
                }
            }
        }

        public void UnSubMarketDataSnapshot(List<string> symbolFullList, Action<string, string> callback = null)
        {
            // A null or empty list is answered "1".
            if (symbolFullList == null || symbolFullList.Count == 0)
            {
                callback?.Invoke("1", $"empty symbol");
                return;
            }
            var needUnsubSymbols = new List<string>();
            // Symbols never subscribed are skipped silently. Each held symbol loses one count, and
            // only those whose count reaches zero go to the back end. A symbol held twice is kept.
            symbolFullList.ForEach(x =>
            {
                if (IsMDSnapshotSubbed(x))
                {
                    RemoveSnapshotSubSymbol(x);
                    if (!IsMDSnapshotSubbed(x))
                    {
                        needUnsubSymbols.Add(x);
                    }
                }
            });
            // If no symbol dropped to zero, the back end is not called at all.
            if(needUnsubSymbols.Count > 0)
            {
                try
                {
                    CATSBizManager.GetInstance().GetCatsMDManager().UnSubMarketSnapshotData(needUnsubSymbols, (x) =>
                    {
                        if (x.nRetCode == 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "UnSubMarketDataSnapshotSuccessed:{0}：{1}", string.Join(",", needUnsubSymbols), x.sErrorMsg);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "UnSubMarketDataSnapshotFailed:{0}:{1}", string.Join(",", needUnsubSymbols), x.sErrorMsg);
                        }
                    }, 0);
                }
                catch (CATSBizException ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "UnSubMarketDataSnapshotFailed: {0}:{1}", string.Join(",", needUnsubSymbols), ex.ErrorMsg);
                }
            }
            // The caller always hears "0" here: for skipped symbols, for kept symbols, and after a
            // logged CATSBizException.
            callback?.Invoke("0", $"unsub marketdata snapshot success");
        }
        #endregion
        #endregion
        #region 成交回报接口
        /// <summary>
        /// Trade updates from the account-wide subscription wait here until the consumer takes
        /// them.
        /// </summary>
        ConcurrentQueue<TradeUpdate> TDQueue { get; set; } = new ConcurrentQueue<TradeUpdate>();
        /// <summary>
        /// 交易，是否已订阅
        /// 订阅统计
        /// 交易有个特点：需要整个账户订阅一次，而且从来不会退订。退订的时候不需要通知业务层
        /// 为了统一接口实现方式，仍然采用统计数量接口实现
        /// </summary>
        object TradeUpdateLock = new object();
        /// <summary>
        /// Number of current holders of the trade update stream, read and changed only under
        /// TradeUpdateLock.
        /// </summary>
        int TradeUpdateSubCount = 0;
        /// <summary>
        /// 将成交回报写入队列
        /// </summary>
        /// <param name="tdList"></param>
        public void EnqueueTradeUpdate(IList<TradeUpdate> tdList)
        {
            // The list is not checked for null here; BizSubTradeUpdateCallback drops null and
            // empty lists before calling this.
            foreach (var friend in tdList)
            {
                this.TDQueue.Enqueue(friend);
            }
            // One Set per batch, not per update, is enough because the consumer drains the whole
            // queue.
            this.UpdateEvent.Set();
        }

        public bool TryDequeueTradeUpdate(out TradeUpdate td)
        {
            return this.TDQueue.TryDequeue(out td);
        }
        #region 成交接口
        public void BizSubTradeUpdateCallback(List<TradeUpdate> tradeUpdates)
        {
            if (tradeUpdates != null && tradeUpdates.Count > 0)
            {
                EnqueueTradeUpdate(tradeUpdates);
            }
        }
        /// <summary>
        /// 订阅
        /// </summary>
        /// <param name="callback"></param>
        public void SubTradeUpdate(Action<string, string> callback = null)
        {
            // Holding either of the two trade-update privileges is enough; only when both are
            // missing is the caller refused with "1".
            if (!FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT) && !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT))
            {
                callback?.Invoke("1", $"has no right to sub trade update info");
                return;
            }
            lock (TradeUpdateLock)
            {
                // The first holder asks the back end via DoSubTradeUpdate and attaches the
                // handler. Doing both only on the 0→1 step keeps the handler from being attached
                // twice.
                if (TradeUpdateSubCount == 0)
                {
                    CATSTradeUpdateAdapter.DoSubTradeUpdate();
                    CATSAsyncCallbackHandler.Singleton.TradeUpdated += Singleton_TradeUpdated;
                    TradeUpdateSubCount = 1;
                }
                else
                {
                    TradeUpdateSubCount++;
                }
            }
            callback?.Invoke("0", $"sub trade update success");
        }

        /// <summary>
        /// 退订
        /// </summary>
        /// <param name="callback"></param>
        public void UnSubTradeUpdate(Action<string, string> callback = null)
        {
            // The same privilege check guards unsubscription, so a caller without either privilege
            // cannot lower the count.
            if (!FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_TRADEUPDATEOUTPUT) && !FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT))
            {
                callback?.Invoke("1", $"has no right to sub trade update info");
                return;
            }
            lock (TradeUpdateLock)
            {
                // The count never drops below zero, so extra unsubscriptions change nothing and
                // still report "0".
                if (TradeUpdateSubCount > 0)
                {
                    TradeUpdateSubCount--;
                    if (TradeUpdateSubCount == 0)
                    {
                        // At zero, only the handler is detached and the back end is not told.
                        // Sequence sub, unsub, sub gives 1, 0, 1, and that second 0→1 step calls
                        // DoSubTradeUpdate again.
                        CATSAsyncCallbackHandler.Singleton.TradeUpdated -= Singleton_TradeUpdated;
                    }
                }
            }
            callback?.Invoke("0", $"unsub trade update success");
        }

        private void Singleton_TradeUpdated(List<TradeUpdate> obj)
        {
            // 整个账户订阅委托成交了
            BizSubTradeUpdateCallback(obj);
        }
        #endregion
        #endregion
        #region 委托接口
        /// <summary>
        /// Order updates and cancel rejections come from the same account order subscription but
        /// through different CATSAsyncCallbackHandler events, so each has its own queue.
        /// </summary>
        ConcurrentQueue<CATSBizOrderUpdate> ODQueue { get; set; } = new ConcurrentQueue<CATSBizOrderUpdate>();
        ConcurrentQueue<CATSBizOrderUpdate> CancelRejectQueue { get; set; } = new ConcurrentQueue<CATSBizOrderUpdate>();
        /// <summary>
        /// 订阅，是否已订阅
        /// 订阅统计
        /// 交易有个特点：需要整个账户订阅一次，而且从来不会退订。退订的时候不需要通知业务层
        /// 为了统一接口实现方式，仍然采用统计数量接口实现
        /// </summary>
        object OrderUpdateLock = new object();
        /// <summary>
        /// Order updates and cancel-reject notices are counted separately, each under its own lock,
        /// so releasing one stream does not detach the other.
        /// </summary>
        int OrderUpdateSubCount = 0;
        object CancelOrderNoticeLock = new object();
        int CancelOrderNoticeSubCount = 0;
        /// <summary>
        /// 将委托回报写入队列
        /// </summary>
        /// <param name="updates"></param>
        public void EnqueueOrderUpdate(IList<CATSBizOrderUpdate> updates)
        {
            // No null check; BizSubOrderUpdateCallback drops null and empty lists before this.
            foreach (var friend in updates)
            {
                this.ODQueue.Enqueue(friend);
            }
            this.UpdateEvent.Set();
        }

        public bool TryDequeueOrderUpdate(out CATSBizOrderUpdate update)
        {
            return this.ODQueue.TryDequeue(out update);
        }
        #region 委托接口
        public void BizSubOrderUpdateCallback(IList<CATSBizOrderUpdate> tradeUpdates)
        {
            if (tradeUpdates != null && tradeUpdates.Count > 0)
            {
                EnqueueOrderUpdate(tradeUpdates);
            }
        }
        /// <summary>
        /// No null check here either; BizSubCancelRejectUpdateCallback filters null and empty lists
        /// first.
        /// </summary>
        public void EnqueueCancelRejectUpdate(IList<CATSBizOrderUpdate> updates)
        {
            foreach (var friend in updates)
            {
                this.CancelRejectQueue.Enqueue(friend);
            }
            this.UpdateEvent.Set();
        }

        public bool TryDequeueCancelRejectUpdate(out CATSBizOrderUpdate update)
        {
            return this.CancelRejectQueue.TryDequeue(out update);
        }
        public void BizSubCancelRejectUpdateCallback(IList<CATSBizOrderUpdate> cancelRejectUpdates)
        {
            if (cancelRejectUpdates != null && cancelRejectUpdates.Count > 0)
            {
                EnqueueCancelRejectUpdate(cancelRejectUpdates);
            }
        }
        /// <summary>
        /// Reference-counted like SubTradeUpdate, but with no privilege check. Subscribing always
        /// reports "0".
        /// </summary>
        public void SubOrderUpdate(Action<string, string> callback = null)
        {
            lock (OrderUpdateLock)
            {
                if (OrderUpdateSubCount == 0)
                {
                    // This back-end call is also made by SubCancelOrderNotice on its own first
                    // subscription, so it can run twice when both streams are opened.
                    CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                    CATSAsyncCallbackHandler.Singleton.OrderUpdated += Singleton_OrderUpdated;
                    OrderUpdateSubCount = 1;
                }
                else
                {
                    OrderUpdateSubCount++;
                }
            }
            callback?.Invoke("0", $"sub order update success");
        }
        /// <summary>
        /// At zero only the OrderUpdated handler is detached, and the count never goes below zero.
        /// </summary>
        public void UnSubOrderUpdate(Action<string, string> callback = null)
        {
            lock (OrderUpdateLock)
            {
                if (OrderUpdateSubCount > 0)
                {
                    OrderUpdateSubCount--;
                    if (OrderUpdateSubCount == 0)
                    {
                        CATSAsyncCallbackHandler.Singleton.OrderUpdated -= Singleton_OrderUpdated;
                    }
                }
            }
            callback?.Invoke("0", $"unsub order update success");
        }

        /// <summary>
        /// 订阅撤单拒绝回报：拒绝回报夹杂在这个账户的委托当中，所以需要订阅委托
        /// </summary>
        /// <param name="callback"></param>
        public void SubCancelOrderNotice(Action<string, string> callback = null)
        {
            // Counted apart from order updates. The first holder asks for the order subscription
            // again and attaches the cancel-reject handler.
            lock (CancelOrderNoticeLock)
            {
                if (CancelOrderNoticeSubCount == 0)
                {
                    CATSOrderUpdateExAdapter.DoSubOrderUpdate();
                    CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += Singleton_OrderUpdateCancelRejected;
                    CancelOrderNoticeSubCount = 1;
                }
                else
                {
                    CancelOrderNoticeSubCount++;
                }
            }
            callback?.Invoke("0", $"sub cancelorder notice success");
        }
        /// <summary>
        /// At zero only the cancel-reject handler is detached, and the count never goes below zero.
        /// </summary>
        public void UnSubCancelOrderNotice(Action<string, string> callback = null)
        {
            lock (CancelOrderNoticeLock)
            {
                if (CancelOrderNoticeSubCount > 0)
                {
                    CancelOrderNoticeSubCount--;
                    if (CancelOrderNoticeSubCount == 0)
                    {
                        CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected -= Singleton_OrderUpdateCancelRejected;
                    }
                }
            }
            callback?.Invoke("0", $"unsub cancelorder notice success");
        }
        /// <summary>
        /// These IDs are a plain list: duplicates are kept, and Remove deletes only the first
        /// match. Adding an ID twice therefore needs two removes before IsSubOrderUpdate turns
        /// false.
        /// </summary>
        List<string> _SubOrderUpdateInstId = new List<string>();
        object _SubOrderUpdateLock = new object();
        public void AddSubOrderUpdate(string instId)
        {
            lock (_SubOrderUpdateLock)
            {
                this._SubOrderUpdateInstId.Add(instId);
            }
        }
        public bool IsSubOrderUpdate(string instId)
        {
            lock (_SubOrderUpdateLock)
            {
                return this._SubOrderUpdateInstId.Contains(instId);
            }
        }
        public void RemoveSubOrderUpdate(string instId)
        {
            lock (_SubOrderUpdateLock)
            {
                this._SubOrderUpdateInstId.Remove(instId);
            }
        }
        /// <summary>
        /// HasSubAllOrderUpdate is true while any ID is held, whichever one.
        /// </summary>
        List<string> _SubAllOrderUpdateInstId = new List<string>();
        object _SubAllOrderUpdateLock = new object();
        public void AddSubAllOrderUpdate(string instId)
        {
            lock (_SubAllOrderUpdateLock)
            {
                this._SubAllOrderUpdateInstId.Add(instId);
            }
        }
        public bool HasSubAllOrderUpdate()
        {
            lock (_SubAllOrderUpdateLock)
            {
                return this._SubAllOrderUpdateInstId.Count() > 0;
            }
        }
        public void RemoveSubAllOrderUpdate(string instId)
        {
            lock (_SubAllOrderUpdateLock)
            {
                this._SubAllOrderUpdateInstId.Remove(instId);
            }
        }
        object _SubOldOrderUpdateLock = new object();
        /// <summary>
        /// A bare counter guarded by its own lock. HasSubOldOrderUpdate is true only while it is
        /// above zero.
        /// </summary>
        int _SubOldOrderUpdateCnt = 0;
        public void AddSubOldOrderUpdate( )
        {
            lock (_SubOldOrderUpdateLock)
            {
                _SubOldOrderUpdateCnt++;
            }
        }
        public bool HasSubOldOrderUpdate( )
        {
            lock (_SubOldOrderUpdateLock)
            {
                return _SubOldOrderUpdateCnt > 0;
            }
        }
        /// <summary>
        /// Unlike the subscription counts above, this one is not held at zero. A remove with no
        /// matching add leaves -1, and the next add only brings it back to 0.
        /// </summary>
        public void RemoveSubOldOrderUpdate( )
        {
            lock (_SubOldOrderUpdateLock)
            {
                _SubOldOrderUpdateCnt--;
            }
        }
        private void Singleton_OrderUpdated(IList<CATSBizOrderUpdate> obj)
        {
            BizSubOrderUpdateCallback(obj);
        }
        private void Singleton_OrderUpdateCancelRejected(List<CATSBizOrderUpdate> cancelrejectUpdates)
        {
            BizSubCancelRejectUpdateCallback(cancelrejectUpdates);
        }
        /// <summary>
        /// Same list rules as the order-update IDs: duplicates are kept and Remove takes out one
        /// match at a time.
        /// </summary>
        List<string> _SubTradeUpdateInstId = new List<string>();
        object _SubTradeUpdateLock = new object();
        public void AddSubTradeUpdate(string instId)
        {
            lock (_SubTradeUpdateLock)
            {
                this._SubTradeUpdateInstId.Add(instId);
            }
        }
        public bool IsSubTradeUpdate(string instId)
        {
            lock (_SubTradeUpdateLock)
            {
                return this._SubTradeUpdateInstId.Contains(instId);
            }
        }
        public void RemoveSubTradeUpdate(string instId)
        {
            lock (_SubTradeUpdateLock)
            {
                this._SubTradeUpdateInstId.Remove(instId);
            }
        }
        /// <summary>
        /// HasSubAllTradeUpdate is true while any ID is held.
        /// </summary>
        List<string> _SubAllTradeUpdateInstId = new List<string>();
        object _SubAllTradeUpdateLock = new object();
        public void AddSubAllTradeUpdate(string instId)
        {
            lock (_SubAllTradeUpdateLock)
            {
                this._SubAllTradeUpdateInstId.Add(instId);
            }
        }
        public bool HasSubAllTradeUpdate()
        {
            lock (_SubAllTradeUpdateLock)
            {
                return this._SubAllTradeUpdateInstId.Count() > 0;
            }
        }
        public void RemoveSubAllTradeUpdate(string instId)
        {
            lock (_SubAllTradeUpdateLock)
            {
                this._SubAllTradeUpdateInstId.Remove(instId);
            }
        }
        object _SubOldTradeUpdateLock = new object();
        /// <summary>
        /// HasSubOldTradeUpdate is true only while this counter is above zero.
        /// </summary>
        int _SubOldTradeUpdateCnt = 0;
        public void AddSubOldTradeUpdate( )
        {
            lock (_SubOldTradeUpdateLock)
            {
                _SubOldTradeUpdateCnt++;
            }
        }
        public bool HasSubOldTradeUpdate( )
        {
            lock (_SubOldTradeUpdateLock)
            {
                return _SubOldTradeUpdateCnt > 0;
            }
        }
        /// <summary>
        /// Not held at zero, so an unmatched remove makes the counter negative.
        /// </summary>
        public void RemoveSubOldTradeUpdate()
        {
            lock (_SubOldTradeUpdateLock) {
                _SubOldTradeUpdateCnt--;
            }
        }
        #endregion
        #endregion

        #region 通用策略实例和统计接口
        /// <summary>
        /// Strategy instance and execution statistics results are gathered in this queue; its
        /// reference count decides whether the two back-end events are handled.
        /// </summary>
        UniversalResultQueue ResultQueue { get; set; } = new UniversalResultQueue();
        int UniversalResultSubCount = 0;
        object UniversalResultLock = new object();
        #region 通用策略实例和统计接口
        /// <summary>
        /// Returns whatever the queue's EnqueueResult returns, and signals UpdateEvent whatever
        /// that value is.
        /// </summary>
        public int EnqueueResult(IEnumerable<UniversalResultItem> results)
        {
            int ret = ResultQueue.EnqueueResult(results);
            UpdateEvent.Set();
            return ret;
        }

        public List<UniversalResultItem> DequeueAllResult()
        {
            return ResultQueue.DequeueAllResult();
        }
        public UniversalResultItem DequeueResult()
        {
            return ResultQueue.DequeueResult();
        }
        /// <summary>
        /// The first holder attaches both handlers together, and the last one detaches both. Later
        /// holders only raise the count, and the caller always hears "0".
        /// </summary>
        public void SubUniversalResult(Action<string, string> callback = null)
        {
            lock (UniversalResultLock)
            {
                if (UniversalResultSubCount == 0)
                {
                    CATSAsyncCallbackHandler.Singleton.AlgoInstanceUpdateEvent += Singleton_AlgoInstanceUpdateEvent;
                    CATSAsyncCallbackHandler.Singleton.ExecStatisUpdateEvent += Singleton_ExecStatisUpdateEvent;
                    UniversalResultSubCount = 1;
                }
                else
                {
                    UniversalResultSubCount++;
                }
            }
            callback?.Invoke("0", $"sub strategy stats success");
        }
        /// <summary>
        /// The count never drops below zero; at zero both handlers are detached.
        /// </summary>
        public void UnSubUniversalResult(Action<string, string> callback = null)
        {
            lock (UniversalResultLock)
            {
                if (UniversalResultSubCount > 0)
                {
                    UniversalResultSubCount--;
                    if (UniversalResultSubCount == 0)
                    {
                        CATSAsyncCallbackHandler.Singleton.AlgoInstanceUpdateEvent -= Singleton_AlgoInstanceUpdateEvent;
                        CATSAsyncCallbackHandler.Singleton.ExecStatisUpdateEvent -= Singleton_ExecStatisUpdateEvent;
                    }
                }
            }
            callback?.Invoke("0", $"unsub strategy stats success");
        }
        private void Singleton_ExecStatisUpdateEvent(CATSBizAlgoExecStaticUpdate obj)
        {
            if (ResultQueue != null)
            {
                // The consumer is woken only when OnExecStatisUpdate returns a positive number, so
                // updates that add nothing do not signal.
                if (ResultQueue.OnExecStatisUpdate(obj) > 0)
                {
                    UpdateEvent.Set();
                }
            }
        }

        private void Singleton_AlgoInstanceUpdateEvent(AlgoInstanceInfoEx obj)
        {
            if (ResultQueue != null)
            {
                // As with statistics, the consumer is woken only for a positive return from
                // OnStrategyInstanceUpdate.
                if (ResultQueue.OnStrategyInstanceUpdate(obj) > 0)
                {
                    UpdateEvent.Set();
                }
            }
        }
        #endregion
        #endregion

        #region 事件类型接口
        ConcurrentQueue<DataServiceEvent> EventQueue { get; set; } = new ConcurrentQueue<DataServiceEvent>();
        /// <summary>
        /// Queues and signals in one step. UpdateEvent is set even for a null event, which
        /// EnqueueEvent drops.
        /// </summary>
        public void NotifyEvent(DataServiceEvent ev)
        {
            EnqueueEvent(ev);
            this.UpdateEvent.Set();
        }
        /// <summary>
        /// Null events are dropped. On its own this method does not set UpdateEvent, so the event
        /// waits until some other signal wakes the consumer.
        /// </summary>
        public void EnqueueEvent(DataServiceEvent ev)
        {
            if (ev is null) return;
            this.EventQueue.Enqueue(ev);
        }
        public bool TryDequeueEvent(out DataServiceEvent ev)
        {
            return this.EventQueue.TryDequeue(out ev);
        }
        #endregion
    }
}
