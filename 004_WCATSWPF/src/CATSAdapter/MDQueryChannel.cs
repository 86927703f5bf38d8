/*
 * Fetches market data by polling rather than subscribing: each request asks the CATS market-data
 * manager for a list of symbols and hands every returned record to the shared MDContainer through
 * OnUpdate. Lists longer than 100 symbols are cut into packages. A dispatcher timer re-queries,
 * every 3 seconds, the container's symbols that are dummy or inside a trading session and are not
 * restricted. The timer is paused when a request starts and switched back on from the last
 * package's callback, so the next tick comes only after that package has answered. The unsubscribe
 * calls do nothing.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Other;

namespace WCATSWPF.CATSAdapter
{
    using GlobalHelper = Helper.GlobalHelper;
    class MDQueryChannel : IMDChannel
    {

        /// <summary>
        /// Created by the first EnableRefresh(true); before that, EnableRefresh(false) has nothing
        /// to pause.
        /// </summary>
        DispatcherTimer _RefreshTimer;
        static readonly double _RefreshIntervalMills = 3000;
        /// <summary>
        /// Largest number of symbols in one QueryMDList request; 250 symbols go out as 100, 100 and
        /// 50.
        /// </summary>
        static readonly int MaxPackageCount = 100;

        /// <summary>
        /// The first call with true creates and starts the timer; later calls only flip IsEnabled.
        /// QueryMDList reaches this through Application.Current.Dispatcher, so the timer is created
        /// and toggled on the UI thread.
        /// </summary>
        private void EnableRefresh(bool bEnable)
        {
            if (_RefreshTimer == null)
            {
                if (bEnable)
                {
                    _RefreshTimer = new DispatcherTimer();
                    _RefreshTimer.Interval = TimeSpan.FromMilliseconds(_RefreshIntervalMills);
                    _RefreshTimer.Tick += (sender, arg) =>
                    {
                        if (Container == null)
                        {
                            return;
                        }
                        // The container is re-read on each tick, so symbols added there are picked
                        // up without a subscribe call; outside trading hours only dummy entries
                        // are refreshed.
                        var symbols = Container.GetMDs()
                            .Where(x => {
                                return (x.IsDummyMD || IsTradingTime(x.SymbolFull)) && !x.IsRestricted;
                            }).Select(x => x.SymbolFull).ToList();
                        QueryMDList_SubPackage(symbols);
                    };
                    _RefreshTimer.Start();
                }
            }
            else
            {
                _RefreshTimer.IsEnabled = bEnable;
            }
        }

        private MDContainer Container { get; set; }

        /// <summary>
        /// Maps a symbol to its exchange and commodity subtype, filled from GetCommodity on first
        /// lookup; a symbol with no commodity is not cached and is looked up again next time.
        /// </summary>
        private ConcurrentDictionary<string, Tuple<string, string>> SymbolDic { get; set; } = new();
        /// <summary>
        /// Trading sessions as (open, close) minutes after midnight, keyed by "exchange_subtype".
        /// </summary>
        private ConcurrentDictionary<string, List<Tuple<int, int>>> OpenCloseTimesDic = new();

        public MDQueryChannel(MDContainer container)
        {
            Container = container;
        }

        public void SubMD(string symbol)
        {
            QueryMDList_SubPackage(new List<string>() { symbol });
        }

        /// <summary>
        /// Polling holds no subscription to cancel, so this and BatchUnsubMD do nothing; a symbol
        /// is refreshed for as long as the container returns it.
        /// </summary>
        public void UnsubMD(string symbol)
        {
            ;
        }
        
        public void BatchSubMD(List<string> symbols)
        {
            QueryMDList_SubPackage(symbols);
        }

        public void BatchUnsubMD(List<string> symbols)
        {
            ;
        }

        /// <summary>
        /// Turns an HHMM time into minutes after midnight: 930 gives 9*60+30 = 570, and 1500 gives
        /// 900.
        /// </summary>
        int CalcMin(int times)
        {
            return times / 100 * 60 + times % 100;
        }

        bool IsTradingTime(string symbol)
        {
            // An empty symbol counts as outside trading hours, but a symbol the commodity lookup
            // does not know counts as trading, so it is still refreshed.
            if (string.IsNullOrEmpty(symbol))
            {
                return false;
            }
            Tuple<string, string> exchangeSubType = null;
            if (!SymbolDic.TryGetValue(symbol, out exchangeSubType))
            {
                var c = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
                if (c == null)
                {
                    return true;
                }
                exchangeSubType = new Tuple<string, string>(c.m_strExchange, c.m_strCommoditySubType);
                SymbolDic[symbol] = exchangeSubType;
            }
            List<Tuple<int, int>> times = null;
            if (!OpenCloseTimesDic.TryGetValue($"{exchangeSubType.Item1}_{exchangeSubType.Item2}", out times))
            {
                try
                {
                    CATSBizManager.GetInstance().GetCatsMDManager().GetTradingSessions(exchangeSubType.Item1, exchangeSubType.Item2, (CRetVal<List<int>> ret) => {
                        if (ret.nRetCode == 0)
                        {
                            var sessionTimes = new List<Tuple<int, int>>();
                            // The reply is a flat list of open and close pairs; with an odd count,
                            // the last value is ignored.
                            for (int i = 0; i < ret.retVal.Count / 2; i++)
                            {
                                var open = CalcMin(ret.retVal[2 * i]);
                                var close = CalcMin(ret.retVal[2 * i + 1]);
                                sessionTimes.Add(new Tuple<int, int>(open, close));
                            }
                            OpenCloseTimesDic[$"{exchangeSubType.Item1}_{exchangeSubType.Item2}"] = sessionTimes;
                        }
                    });
                }
                catch (CATSBizException ex)
                { 
                }
                // Whatever the request's outcome, and even after a CATSBizException, the whole day
                // from 0 to 1440 is written under the key and used for this check, so any check
                // that finds this entry treats the symbol as trading at every minute.
                times = new List<Tuple<int, int>>() { new Tuple<int, int>(0, 1440) };
                OpenCloseTimesDic[$"{exchangeSubType.Item1}_{exchangeSubType.Item2}"] = times;
            }
            var now = DateTime.Now;
            int nowMin = now.Hour * 60 + now.Minute;
            int si = 0;
            // The first session opens 15 minutes early and each later one 2 minutes early; every
            // session closes 2 minutes late. With sessions 930-1130 and 1300-1500, the accepted
            // minutes are 555 to 692 and 778 to 902, so 9:15 already counts as trading.
            foreach (var t in times)
            {
                // 9:15 > flow(9:00 - 9:15), close+2 > 16:32
                if (nowMin >= t.Item1 - (si == 0 ? 15 : 2) && nowMin <= t.Item2 + 2)
                {
                    return true;
                }
                si++;
            }
            return false;
        }
        /// <summary>
        /// Counts failed query callbacks in a row across all packages; any successful reply resets
        /// it to 0.
        /// </summary>
        int ContinuousErrorCount { get; set; }

        /// <summary>
        /// Splitting takes symbols off the front of the caller's list, so afterwards that list
        /// holds only the last package, for example 50 of 250.
        /// </summary>
        private void QueryMDList_SubPackage(List<string> symbols)
        {
            if (symbols == null || symbols.Count == 0)
            {
                return;
            }
            if (symbols.Count <= MaxPackageCount)
            {
                QueryMDList(symbols);
                return;
            }
            var packages = new List<List<string>>();
            while (symbols.Count > MaxPackageCount)
            {
                packages.Add(symbols.Take(MaxPackageCount).ToList());
                symbols.RemoveRange(0, MaxPackageCount);
            }
            if (symbols.Count > 0)
            {
                packages.Add(symbols);
            }
            foreach (var package in packages)
            {
                // Only the last package passes cb as true, so the timer is paused and resumed
                // around that one request; the earlier packages leave it alone.
                QueryMDList(package, packages.IndexOf(package) == packages.Count - 1);
            }
        }

        private void QueryMDList(List<string> symbols, bool cb = true)
        {
            if (symbols == null || symbols.Count == 0)
            {
                return;
            }
            try
            {
                if (cb)
                {
                    Application.Current.Dispatcher.BeginInvoke(() => {
                        EnableRefresh(false);
                    });
                }
                CATSBizManager.GetInstance().GetCatsMDManager().QueryMDList(symbols, (CRetVal<List<CATSBizMarketData>> ret) =>
                {
                    if (ret.nRetCode == 0)
                    {
                        ContinuousErrorCount = 0;
                        if (Container == null)
                        {
                            return;
                        }
                        foreach (var v in ret.retVal)
                        {
                            // A null container drops the reply and also skips re-enabling the
                            // timer below.
                            Container.OnUpdate(v);
                        }
                    }
                    else
                    {
                        ++ContinuousErrorCount;
                    }
                    // From the sixth failure in a row onward, each failed reply raises the alert
                    // and returns before re-enabling the timer, so polling stays paused until a
                    // SubMD or BatchSubMD request succeeds.
                    if (ContinuousErrorCount > 5)
                    {
                        ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_MarketRefreshFailedETFSelfServiceCommissionAndOtherFunctionsOf"));
                        return;
                    }
                    // 最后一条
                    if (cb)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            EnableRefresh(true);
                        });
                    }
                });
            }
            catch (CATSBizException ex)
            {
                // A thrown CATSBizException is only logged and does not count toward
                // ContinuousErrorCount.
                WHelper.AppendEventLog(LogLevel.Error, $"QueryMDList Exception: {ex.ErrorCode}, {ex.ErrorMsg}");

                if (cb)
                {
                    // Like the callback path, this goes through the dispatcher, so it runs after
                    // the queued pause.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        EnableRefresh(true);
                    });
                }
            }
        }
    }
}
