/*
 * Keeps one adapter per WPF Dispatcher, each holding a reference-counted map from full symbol to a
 * shared OrderQueueCoupleViewModel. SubOrderQueue creates the view model and subscribes with the
 * market-data manager on the first reference for a symbol; UnSubOrderQueue decrements the count,
 * and once it reaches zero it removes the view model and unsubscribes. Incoming order-queue data
 * goes to the static OnDispatch, which copies the set of adapters under the static lock and then
 * calls each adapter's DoDispatch to update the bid or ask side under that adapter's own lock.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.CATSAdapter
{
    internal class CATSOrderQueueAdapter
    {
        /// <summary>
        /// Guards only the dispatcher-to-adapter dictionary; each instance locks its own maps with
        /// _Mutext.
        /// </summary>
        private static readonly object _mutext = new();
        private static Dictionary<Dispatcher, CATSOrderQueueAdapter> _DispatcherToInstDic = new Dictionary<Dispatcher, CATSOrderQueueAdapter>();

        /// <summary>
        /// Returns a copy made under the lock, so callers can iterate without holding it while
        /// GetInstance adds entries.
        /// </summary>
        private static Dictionary<Dispatcher, CATSOrderQueueAdapter> GetAllInstance()
        {
            lock (_mutext)
            {
                // 防止遍历的时候_DispatcherToInstDic元素被破坏
                var dispatcherToInstDic = new Dictionary<Dispatcher, CATSOrderQueueAdapter>();

                foreach (var item in _DispatcherToInstDic)
                {
                    dispatcherToInstDic[item.Key] = item.Value;
                }
                return dispatcherToInstDic;
            }
        }

        /// <summary>
        /// Keyed by Dispatcher.CurrentDispatcher, which creates a dispatcher for the calling thread
        /// if it has none, so each calling thread gets its own adapter.
        /// </summary>
        public static CATSOrderQueueAdapter GetInstance()
        {
            lock (_mutext)
            {
                CATSOrderQueueAdapter? inst = null;

                if (!_DispatcherToInstDic.TryGetValue(Dispatcher.CurrentDispatcher, out inst))
                {
                    inst = new CATSOrderQueueAdapter();
                    _DispatcherToInstDic[Dispatcher.CurrentDispatcher] = inst;
                }
                return inst;
            }
        }

        private object _Mutext = new object();
        /// <summary>
        /// How many subscribers each full symbol has on this adapter; the view model map below
        /// holds the single instance they all share.
        /// </summary>
        private readonly IDictionary<string, int> _CommonMDReferenceCount = new Dictionary<string, int>();
        private readonly IDictionary<string, OrderQueueCoupleViewModel> _CommonMDViewModelMap = new Dictionary<string, OrderQueueCoupleViewModel>();

        private CATSOrderQueueAdapter()
        {
        }

        public OrderQueueCoupleViewModel SubOrderQueue(string symbolFull)
        {
            lock (_Mutext)
            {
                // Marks the first subscription; only then is the server asked, so a second call
                // for the same symbol returns the same view model with count 2 and no new request.
                bool is_next = false;

                if (!_CommonMDViewModelMap.ContainsKey(symbolFull))
                {
                    _CommonMDViewModelMap[symbolFull] = new OrderQueueCoupleViewModel(symbolFull);
                    is_next = true;
                }

                if (_CommonMDReferenceCount.ContainsKey(symbolFull))
                {
                    _CommonMDReferenceCount[symbolFull] += 1;
                }
                else
                {
                    _CommonMDReferenceCount[symbolFull] = 1;
                }

                if (is_next)
                {
                    // The server call is asynchronous and its outcome is only logged; the view
                    // model is returned whether or not the subscription succeeds.
                    SubQueue(symbolFull);
                }

                return _CommonMDViewModelMap[symbolFull];
            }
        }

        private bool UnSubIfNecessary(string symbolFull)
        {
            lock (_Mutext)
            {
                // True when the count is missing or zero; removing the view model makes later data
                // for that symbol be ignored by DoDispatch.
                if (!_CommonMDReferenceCount.ContainsKey(symbolFull) || _CommonMDReferenceCount[symbolFull] == 0)
                {
                    _CommonMDViewModelMap.Remove(symbolFull);
                    return true;
                }
                return false;
            }
        }

        public void UnSubOrderQueue(OrderQueueCoupleViewModel orderQueue)
        {
            lock (_Mutext)
            {
                var isNext = false;

                // The symbol is found by comparing view model references; a view model not in the
                // map changes nothing.
                var iter = _CommonMDViewModelMap.GetEnumerator();
                iter.Reset();

                while (iter.MoveNext())
                {
                    var item = iter.Current;

                    if (item.Value == orderQueue)
                    {
                        // Clamped at zero: a count of 1 becomes 0 and the symbol is removed and
                        // unsubscribed, while a count of 2 becomes 1 and stays.
                        _CommonMDReferenceCount[item.Key] = Math.Max(0, _CommonMDReferenceCount[item.Key] - 1);

                        // UnSubIfNecessary takes the same lock again; C# lock is reentrant on one
                        // thread, so this does not block.
                        if (UnSubIfNecessary(item.Key))
                        {
                            isNext = true;
                        }
                        // Breaking here matters because UnSubIfNecessary may have removed the
                        // entry, and calling MoveNext on an enumerator after the dictionary
                        // changed would throw InvalidOperationException.
                        break;
                    }
                }

                if (isNext)
                {
                    // The unsubscribe uses the view model's own SymbolFull rather than the map
                    // key.
                    UnsubQueue(orderQueue.SymbolFull);
                }
            }
        }

        private void SubQueue(string symbol)
        {
            // An empty symbol is skipped without a server call or a log entry.
            if (string.IsNullOrEmpty(symbol))
            {
                return;
            }

            try
            {
                // BizSubOrderQueueCallback handles the pushed queue data; the lambda only logs
                // whether the subscription request succeeded.
                CATSBizManager.GetInstance().GetCatsMDManager().SubOrderQueue(symbol, CATSAsyncCallbackHandler.BizSubOrderQueueCallback, (retVal) =>
                {
                    if (retVal.nRetCode == 0)
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "SubOrderQueue Successed:{0}：{1}", symbol, retVal.sErrorMsg);
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "SubOrderQueue Failed:{0}:{1}", symbol, retVal.sErrorMsg);
                    }
                });
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "SubOrderQueue Failed:{0}:{1}", symbol, ex.ErrorMsg);
            }
        }

        private void UnsubQueue(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return;
            }

            try
            {
                CATSBizManager.GetInstance().GetCatsMDManager().UnSubOrderQueue(symbol, (x) =>
                {
                    if (x.nRetCode == 0)
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "UnSubOrderQueue Successed:{0}：{1}", symbol, x.sErrorMsg);
                    }
                    else
                    {
                        WHelper.AppendEventLog(Const.LogLevel.Debug, "UnSubOrderQueue Failed:{0}:{1}", symbol, x.sErrorMsg);
                    }
                });
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, "UnSubOrderQueue Failed:{0}:{1}", symbol, ex.ErrorMsg);
            }
        }

        /// <summary>
        /// Data for a symbol with no view model on this adapter is ignored.
        /// </summary>
        private void DoDispatch(CATSBizOrderQueue orderQueue)
        {
            lock (_Mutext)
            {
                if (!_CommonMDViewModelMap.ContainsKey(orderQueue.m_strSymbol))
                {
                    return;
                }

                var cvm = _CommonMDViewModelMap[orderQueue.m_strSymbol];
                var orderQueueVM = cvm.BidOrderQueue;

                // Buy-side data updates the bid queue; any other side updates the ask queue.
                if (WHelper.IsBuyTradeSide(orderQueue.m_strTradeSide))
                {
                    orderQueueVM = cvm.BidOrderQueue;
                }
                else
                {
                    orderQueueVM = cvm.AskOrderQueue;
                }

                if (orderQueueVM == null)
                {
                    return;
                }

                // The integer time and date are turned into strings and combined by
                // WHelper.ToDateTime.
                orderQueueVM.Time = WHelper.ToDateTime(orderQueue.m_nTime.ToString(), orderQueue.m_nDate.ToString());
                // Price comes from the first entry, or NaN when the queue is empty.
                orderQueueVM.Price = orderQueue.m_vOrders.Count > 0 ? orderQueue.m_vOrders[0].m_dblPrice : double.NaN;
                // Each volume is split into quotient and remainder by 100, so 12345 becomes (123,
                // 45).
                orderQueueVM.UpdateQtys(orderQueue.m_vOrders.Select(x => new Tuple<int, int>(x.m_nVolume / 100, x.m_nVolume % 100)).ToList());
            }
        }

        /// <summary>
        /// Adapters are dispatched outside the static lock, each under its own lock, and DoDispatch
        /// runs directly on the calling thread.
        /// </summary>
        public static void OnDispatch(CATSBizOrderQueue orderQueue)
        {
            List<CATSOrderQueueAdapter> top = new List<CATSOrderQueueAdapter>();
            foreach (var item in GetAllInstance())
            {
                top.Add(item.Value);
            }
            for (int i = 0; i < top.Count; i++)
            {
                top[i].DoDispatch(orderQueue);
            }
        }
    }
}
