/*
 * Keeps one shared BasicMDViewModel per symbol for order-book snapshot data, with a reference
 * count of how many callers hold it, and subscribes or unsubscribes the symbol at the CATS market
 * data manager as that count starts or reaches zero. Callers take view models through SubCommonMD
 * or BatchSubCommonMD and give them back through UnSubCommonMD or BatchUnSubCommonMD. Incoming
 * snapshots reach UpdateCommonMD through OnDispatch, which rewrites the matching view model's
 * fields and queues a UI refresh. Both dictionaries are static, and every method that reads or
 * writes them takes _Mutext first.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Analysis;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 盘口订阅推送对接
    /// </summary>
    public class CATSMDSnapshotAdapter
    {
        /// <summary>
        /// Guards both dictionaries below; every method that touches them locks on it, so
        /// concurrent subscribe, unsubscribe and snapshot updates are serialized.
        /// </summary>
        private static object _Mutext = new object();
        /// <summary>
        /// Number of outstanding subscriptions per symbol. Entries fall to zero but this class
        /// never removes them, so a later SubCommonMD on the same symbol goes from 0 to 1 through
        /// the increment branch.
        /// </summary>
        private static readonly IDictionary<string, int> _CommonMDReferenceCount = new Dictionary<string, int>();
        /// <summary>
        /// The single view model handed to every subscriber of a symbol; an entry is added when the
        /// symbol is first subscribed and removed when its count is found at zero.
        /// </summary>
        private static readonly IDictionary<string, BasicMDViewModel> _CommonMDViewModelMap = new Dictionary<string, BasicMDViewModel>();
        /// <summary>
        /// Raised only through InvokeUpdateEvent, with the symbol list passed to that method.
        /// </summary>
        public static event Action<List<string>> MDUpdatedEvent;

        /// <summary>
        /// 获取通用行情数据视图
        /// </summary>
        public static BasicMDViewModel GetCommonMD(String symbolFull)
        {
            lock (_Mutext)
            {
                // Returns null for a symbol nobody has subscribed; this lookup never creates an
                // entry or changes a count.
                return _CommonMDViewModelMap.ContainsKey(symbolFull) ? _CommonMDViewModelMap[symbolFull] : null;
            }
        }

        /// <summary>
        /// 订阅行情
        /// </summary>
        public static BasicMDViewModel SubCommonMD(string symbolFull)
        {
            lock (_Mutext)
            {
                // Only the first subscriber creates the view model and issues the feed
                // subscription; later callers for the same symbol just share that instance.
                if (!_CommonMDViewModelMap.ContainsKey(symbolFull))
                {
                    _CommonMDViewModelMap[symbolFull] = new BasicMDViewModel(symbolFull);
                    SubMarketData(new List<string>() { symbolFull });
                }
                // Example: three SubCommonMD calls for one symbol leave a count of 3 and one feed
                // subscription, and the symbol is unsubscribed only after three matching
                // UnSubCommonMD calls.
                if (_CommonMDReferenceCount.ContainsKey(symbolFull))
                {
                    _CommonMDReferenceCount[symbolFull]++;
                }
                else
                {
                    _CommonMDReferenceCount[symbolFull] = 1;
                }

                return _CommonMDViewModelMap[symbolFull];
            }
        }

        /// <summary>
        /// 批量订阅行情
        /// </summary>
        public static IList<BasicMDViewModel> BatchSubCommonMD(IList<string> symbolFullList)
        {
            // The result holds one view model per input entry in input order, so a symbol listed
            // twice appears twice and counts twice; null or empty input returns an empty list.
            var vmList = new List<BasicMDViewModel>();
            lock (_Mutext)
            {
                if (symbolFullList != null && symbolFullList.Count > 0)
                {
                    var toSubSymbolFullList = new List<string>();
                    foreach (string symbolFull in symbolFullList)
                    {
                        if (!_CommonMDViewModelMap.ContainsKey(symbolFull))
                        {
                            _CommonMDViewModelMap[symbolFull] = new BasicMDViewModel(symbolFull);
                            toSubSymbolFullList.Add(symbolFull);
                        }
                        if (_CommonMDReferenceCount.ContainsKey(symbolFull))
                        {
                            _CommonMDReferenceCount[symbolFull]++;
                        }
                        else
                        {
                            _CommonMDReferenceCount[symbolFull] = 1;
                        }
                        vmList.Add(_CommonMDViewModelMap[symbolFull]);
                    }
                    if (toSubSymbolFullList.Count > 0)
                    {
                        // New symbols go to the manager in chunks of at most 1000: 2500 new
                        // symbols produce calls with 1000, 1000 and 500 entries, each sent chunk
                        // being removed from the front before the next round.
                        while (true)
                        {
                            // Take(1000).ToList() copies the head, so the RemoveRange below does
                            // not alter the list already handed to SubMarketData.
                            SubMarketData(toSubSymbolFullList.Count > 1000 ? toSubSymbolFullList.Take(1000).ToList() : toSubSymbolFullList);
                            if (toSubSymbolFullList.Count <= 1000)
                            {
                                break;
                            }
                            toSubSymbolFullList.RemoveRange(0, 1000);
                        }
                    }
                }
            }

            return vmList;
        }

        /// <summary>
        /// 取消订阅行情
        /// </summary>
        public static void UnSubCommonMD(BasicMDViewModel vm)
        {
            lock (_Mutext)
            {
                if (vm == null)
                {
                    return;
                }
                // The symbol is found by scanning for the entry whose value is this exact
                // instance; if vm is no longer in the map, no count changes.
                var lst = _CommonMDViewModelMap.GetEnumerator();
                lst.Reset();
                while (lst.MoveNext())
                {
                    if (lst.Current.Value == vm)
                    {
                        _CommonMDReferenceCount[lst.Current.Key]--;
                        break;
                    }
                }
            }

            // Runs after this lock is released and takes it again; it removes the view model and
            // unsubscribes when the count is now zero or missing.
            UnSubIfNecessary(vm.SymbolFull);
        }

        /// <summary>
        /// 批量取消订阅行情
        /// </summary>
        public static void BatchUnSubCommonMD(IList<BasicMDViewModel> vms)
        {
            if (vms == null || vms.Count == 0)
            {
                return;
            }

            lock (_Mutext)
            {
                // Each view model decrements at most one count per occurrence, so passing the same
                // instance twice decrements its symbol twice.
                foreach (var vm in vms)
                {
                    var lst = _CommonMDViewModelMap.GetEnumerator();
                    lst.Reset();
                    while (lst.MoveNext())
                    {
                        if (lst.Current.Value == vm)
                        {
                            _CommonMDReferenceCount[lst.Current.Key]--;
                            break;
                        }
                    }
                }
            }
            // Symbols are checked as a batch so all that reached zero go out in a single
            // UnSubMarketData call.
            BatchUnSubIfNecessary(vms.Select(x => x.SymbolFull).ToList());
        }

        /// <summary>
        /// 如果符合条件，就取消订阅
        /// </summary>
        private static void UnSubIfNecessary(string symbolFull)
        {
            lock (_Mutext)
            {
                // A missing count is treated the same as zero.
                if (!_CommonMDReferenceCount.ContainsKey(symbolFull) || _CommonMDReferenceCount[symbolFull] == 0)
                {
                    _CommonMDViewModelMap.Remove(symbolFull);
                    UnSubMarketData(new List<string> { symbolFull });
                }
            }
        }

        /// <summary>
        /// 如果符合条件，就批量取消订阅
        /// </summary>
        private static void BatchUnSubIfNecessary(IList<string> symbolFullList)
        {
            if (symbolFullList == null || symbolFullList.Count == 0)
            {
                return;
            }

            lock (_Mutext)
            {
                var toUnSubSymbolFullList = new List<string>();
                foreach (string symbolFull in symbolFullList)
                {
                    if (!_CommonMDReferenceCount.ContainsKey(symbolFull) || _CommonMDReferenceCount[symbolFull] == 0)
                    {
                        _CommonMDViewModelMap.Remove(symbolFull);
                        toUnSubSymbolFullList.Add(symbolFull);
                    }
                }
                if (toUnSubSymbolFullList.Count > 0)
                {
                    UnSubMarketData(toUnSubSymbolFullList);
                }
            }
        }

        /// <summary>
        /// 更新通用行情，更新后推送
        /// </summary>
        private static void UpdateCommonMD(CATSBizMarketDataSnapshot md)
        {
            lock (_Mutext)
            {
                // The map is scanned for the key equal to the snapshot's symbol; a snapshot for a
                // symbol with no view model changes nothing.
                var ls = _CommonMDViewModelMap.GetEnumerator();
                ls.Reset();
                while (ls.MoveNext())
                {
                    if (ls.Current.Key == md.m_strSymbol)
                    {
                        // Commodity data supplies multiplier, lot size and price precision; a
                        // precision of 2 gives the format string "f2".
                        var rawCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(md.m_strSymbol);
                        double dblMultipiler = CATSBizBase.GetCommodityMultiplier(rawCommodity);
                        double dblLotSize = CATSBizBase.GetCommodityLotSize(rawCommodity);
                        string pricePrecision = "f" + WHelper.GetPricePrecision(rawCommodity).ToString();
                        // Previous close comes from the commodity when it is known, otherwise from
                        // the snapshot itself.
                        var preClosePrice = rawCommodity != null ? rawCommodity.m_dblPrevClose : md.m_dblPreClosePrice;
                        var model = ls.Current.Value;
                        model.Zrsp = new UIPrice(preClosePrice, preClosePrice, pricePrecision);
                        // A last price of 0 is treated as no trade yet and shown as "--" instead
                        // of a price.
                        model.Zjcj = md.m_dblLastPrice != 0 ? new UIPrice(md.m_dblLastPrice, preClosePrice, pricePrecision) : new UIPrice(double.NaN) { NAString = "--" };
                        model.ZD = md.m_dblLastPrice != 0 && preClosePrice != 0
                            ? new UIPrice(md.m_dblLastPrice - preClosePrice, 0, pricePrecision) : new UIPrice(double.NaN) { NAString = "--" };
                        // Change ratio is rounded to four places for the "p2" percent format: last
                        // 10.5 against a previous close of 10 gives 0.05, shown as 5.00 percent.
                        var ZDF = md.m_dblLastPrice != 0 && preClosePrice != 0 ? Math.Round((md.m_dblLastPrice - preClosePrice) / preClosePrice, 4) : double.NaN;
                        model.ZDF = new UIPrice(ZDF, 0, "p2") { NAString = "--" };
                        model.Cjsl = new UICjl(md.m_nVolume, dblLotSize);
                        model.Cjje = new UICjl(md.m_dblTurnover, dblLotSize);
                        // Index commodities get no average price.
                        if (rawCommodity != null && rawCommodity.m_strCommodityType == CATSBizBase.COM_TYPE_INDEX)
                        {
                            model.Cjjj = new UIPrice(double.NaN) { NAString = "--" };
                        }
                        else
                        {
                            // Average price is turnover divided by volume times multiplier:
                            // turnover 1,000,000 over volume 10,000 with multiplier 10 gives 10;
                            // zero volume shows "--" instead of dividing by zero.
                            model.Cjjj = md.m_nVolume == 0 ? new UIPrice(double.NaN) { NAString = "--" } : new UIPrice(md.m_dblTurnover / (md.m_nVolume * dblMultipiler), preClosePrice, pricePrecision);
                        }

                        // NotifyUpdateSync runs on the calling thread while the lock is held;
                        // NotifyUpdate is queued to the WPF dispatcher so it runs on the
                        // dispatcher thread.
                        model.NotifyUpdateSync();

                        //添加主线程调用，推送行情更新，通知刷新UI
                        var currentApp = Application.Current;
                        // With no WPF Application or dispatcher, the method leaves without queuing
                        // the UI notification.
                        if (currentApp == null || currentApp.Dispatcher == null || md == null)
                        {
                            return;
                        }
                        currentApp.Dispatcher.BeginInvoke(new Action(() => { model.NotifyUpdate(); }));

                        // Keys are unique, so at most one entry can match.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Public entry for snapshot pushes; all the work happens in UpdateCommonMD.
        /// </summary>
        public static void OnDispatch(CATSBizMarketDataSnapshot data)
        {
            UpdateCommonMD(data);
        }

        /// <summary>
        /// 指示行情已更新
        /// </summary>
        public static void InvokeUpdateEvent(List<string> symbolList)
        {
            // Fires only when there are handlers and a non-empty list; null or empty lists are
            // ignored.
            if (MDUpdatedEvent != null && symbolList != null && symbolList.Count > 0)
            {
                MDUpdatedEvent(symbolList);
            }
        }

        /// <summary>
        /// 发起盘口数据订阅
        /// </summary>
        private static void SubMarketData(List<string> symbolFullList)
        {
            //添加报价受限处理
            try
            {
                // Restricted symbols are dropped here, yet they keep their view model and
                // reference count in the maps; they just get no feed subscription.
                symbolFullList = symbolFullList.Where(x => !MDRestriction.Singleton.IsRestricted(x)).ToList();
                // The completion callback only logs the count, symbols, return code and message; a
                // nonzero return code leaves the map entries in place.
                CATSBizManager.GetInstance().GetCatsMDManager().SubMarketSnapshotData(symbolFullList, CATSAsyncCallbackHandler.BizSubMarketDataSnapshotCallback, cb =>
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "subbed {0} marketdataSnapshots: {1}:{2},{3}", symbolFullList.Count, string.Join(",", symbolFullList), cb.nRetCode, cb.sErrorMsg);
                });
            }
            catch (CATSBizException be)
            {
                // Manager exceptions are logged at debug level and not rethrown, so callers still
                // receive their view models.
                WHelper.AppendEventLog(LogLevel.Debug, "SubMarketDataSnapshotFailed: {0}:{1}", string.Join(",", symbolFullList), be.ErrorMsg);
            }
        }

        /// <summary>
        /// 取消盘口数据订阅
        /// </summary>
        private static void UnSubMarketData(List<string> symbolFullList)
        {
            try
            {
                // No restriction filter is applied on this side, so every symbol passed is sent to
                // the manager.
                CATSBizManager.GetInstance().GetCatsMDManager().UnSubMarketSnapshotData(symbolFullList, x =>
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "unsubbed {0} marketdataSnapshots:{1}{2},{3}", symbolFullList.Count, string.Join(",", symbolFullList), x.nRetCode, x.sErrorMsg);
                });
            }
            catch (CATSBizException be)
            {
                // Failures are logged and swallowed; the callers have already removed the map
                // entries by this point.
                WHelper.AppendEventLog(LogLevel.Debug, "UnSubMarketDataSnapshotFailed: {0}:{1}", string.Join(",", symbolFullList), be.ErrorMsg);
            }
        }
    }
}
