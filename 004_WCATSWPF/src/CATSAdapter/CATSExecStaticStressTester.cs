/*
 * Runs a periodic concurrency test on a cache of CATSBizAlgoExecStaticUpdate objects keyed by
 * instance ID, and logs how many exceptions concurrent reads produce. Start loads a JSON config
 * and, only when it is enabled, sets up a timer that runs RunRound about once a second. Each round
 * builds a fresh map and lock, then runs writer tasks that merge random statistics into the cached
 * entry and reader tasks that enumerate that entry outside the lock while cloning each value. The
 * useLegacyCode flag picks how merges are done: writing into the cached dictionary in place, or
 * building a merged copy and swapping the reference.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Writer/Reader 并发压测器（验证用，只在配置文件存在时启用）。
    /// 配置文件路径：C:\test1111.json；内容示例：
    /// {
    ///   "enabled": true,
    ///   "useLegacyCode": true,          // true = 复现旧代码(原地修改) ，false = 修复后代码(COW)
    ///   "algoId": "STRESS_ALGO",
    ///   "algoInstanceId": "STRESS_INST_001",
    ///   "writerThreads": 4,
    ///   "readerThreads": 4,
    ///   "roundMs": 500,
    ///   "keysPerCall": 20,
    ///   "randomizeSymbol": true,
    ///   "distinctSymbols": 64
    /// }
    /// </summary>
    public static class CATSExecStaticStressTester
    {
        /// <summary>
        /// Start reads this file once per start; the config cannot be changed while the tester is
        /// running.
        /// </summary>
        private const string ConfigPath = @"C:\test1111.json";
        private static readonly object _startLock = new object();
        /// <summary>
        /// _timer and _started are only changed under _startLock. _running is a separate 0/1 flag,
        /// set with Interlocked, that keeps timer rounds from overlapping.
        /// </summary>
        private static Timer _timer;
        private static bool _started;
        private static int _running;

        /// <summary>
        /// Property names are lowercase to match the JSON keys. Any key left out of the file keeps
        /// the default shown, except enabled, which defaults to false, so the file has to turn the
        /// tester on explicitly.
        /// </summary>
        public class TesterConfig
        {
            public bool enabled { get; set; }
            public bool useLegacyCode { get; set; } = true;
            public string algoId { get; set; } = "STRESS_ALGO";
            public string algoInstanceId { get; set; } = "STRESS_INST_001";
            public int writerThreads { get; set; } = 4;
            public int readerThreads { get; set; } = 4;
            public int roundMs { get; set; } = 500;
            public int keysPerCall { get; set; } = 20;
            public bool randomizeSymbol { get; set; } = true;
            public int distinctSymbols { get; set; } = 64;
            public string acct { get; set; } = "100000001";
            public string acctType { get; set; } = "STOCK";
            public string stockAcct { get; set; } = "A123456789";
            public string symbol { get; set; } = "600030.SH";
            public string tradeSide { get; set; } = "BUY";
        }

        /// <summary>
        /// Does nothing if already started or if the config is missing or disabled. In the missing
        /// or disabled case _started stays false, so a later Start reads the file again.
        /// </summary>
        public static void Start()
        {
            lock (_startLock)
            {
                if (_started) return;
                var cfg = LoadConfig();
                if (cfg == null || !cfg.enabled) return;
                _started = true;
                Log($"[CATS-5419] 压测器已启动: mode={(cfg.useLegacyCode ? "LEGACY(修复前)" : "FIXED(修复后)")}, "
                    + $"algoId={cfg.algoId}, algoInstId={cfg.algoInstanceId}, writers={cfg.writerThreads}, "
                    + $"readers={cfg.readerThreads}, roundMs={cfg.roundMs}, keysPerCall={cfg.keysPerCall}");
                // The first round runs after one second and then every second, using the config
                // captured here.
                _timer = new Timer(_ => RunRound(cfg), null, 1000, 1000);
            }
        }

        /// <summary>
        /// Disposing the timer stops new rounds, but a round already in progress runs to
        /// completion. Resetting _started lets a later Start reload the config.
        /// </summary>
        public static void Stop()
        {
            lock (_startLock)
            {
                if (_timer != null) { _timer.Dispose(); _timer = null; }
                _started = false;
            }
        }

        /// <summary>
        /// The counters, map, lock and cancellation source are all local, so each round starts from
        /// an empty cache. A timer tick that arrives while a round is still running returns
        /// immediately.
        /// </summary>
        private static void RunRound(TesterConfig cfg)
        {
            if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
            {
                return; // 上一轮还没跑完
            }
            long writeCount = 0, readCount = 0, exCount = 0;
            try
            {
                object cacheLock = new object();
                Dictionary<string, CATSBizAlgoExecStaticUpdate> algoMap =
                    new Dictionary<string, CATSBizAlgoExecStaticUpdate>();
                var cts = new CancellationTokenSource();

                List<Task> tasks = new List<Task>();
                // At least one writer and one reader always run, even when the config gives 0 or a
                // negative count.
                for (int i = 0; i < Math.Max(1, cfg.writerThreads); i++)
                {
                    int seed = i;
                    // writeCount is a captured local updated through Interlocked inside the tasks,
                    // which is why the summary uses Interlocked.Read.
                    tasks.Add(Task.Run(() => WriterLoop(cfg, cacheLock, algoMap, cts.Token, seed, ref writeCount)));
                }
                for (int i = 0; i < Math.Max(1, cfg.readerThreads); i++)
                {
                    tasks.Add(Task.Run(() => ReaderLoop(cfg, cacheLock, algoMap, cts.Token, ref readCount, ref exCount)));
                }

                // The round runs for at least 50 ms. After cancellation it waits up to 5 seconds
                // for the tasks, and any exception from a task is discarded here.
                Thread.Sleep(Math.Max(50, cfg.roundMs));
                cts.Cancel();
                try { Task.WaitAll(tasks.ToArray(), 5000); } catch { /* 吃掉本次压测的异常 */ }

                string result = exCount > 0
                    ? $"★检测到并发修改异常★"
                    : "无异常";
                Log($"[CATS-5419] 本轮结果 mode={(cfg.useLegacyCode ? "LEGACY" : "FIXED")} "
                    + $"写={Interlocked.Read(ref writeCount)} 读={Interlocked.Read(ref readCount)} "
                    + $"异常={Interlocked.Read(ref exCount)} -> {result}");
            }
            catch (Exception ex)
            {
                Log("[CATS-5419] 压测轮异常: " + ex);
            }
            finally
            {
                Interlocked.Exchange(ref _running, 0);
            }
        }

        /// <summary>
        /// XOR-ing the tick count with seed times 7919 gives writers started in the same tick
        /// different random sequences.
        /// </summary>
        private static void WriterLoop(TesterConfig cfg, object cacheLock,
            Dictionary<string, CATSBizAlgoExecStaticUpdate> algoMap, CancellationToken token, int seed,
            ref long writeCount)
        {
            var rnd = new Random(Environment.TickCount ^ (seed * 7919));
            while (!token.IsCancellationRequested)
            {
                var update = new CATSBizAlgoExecStaticUpdate();
                update.m_strAlgoId = cfg.algoId;
                update.m_strAlgoInstanceId = cfg.algoInstanceId;
                // Entries with the same GetDataKey overwrite each other, so one update can hold
                // fewer than keysPerCall entries.
                for (int n = Math.Max(1, cfg.keysPerCall), k = 0; k < n; k++)
                {
                    var data = BuildExecStatisDatas(cfg, rnd);
                    lock (cacheLock)
                    {
                        // The update is still local to this writer at this point; it only becomes
                        // visible to readers in UpdateCache.
                        update.m_ExecStaticDatas[data.GetDataKey()] = data;
                    }
                }
                UpdateCache(cfg, cacheLock, algoMap, update);
                Interlocked.Increment(ref writeCount);

                // 轻微扰动退出让出
                if ((rnd.Next(8) & 7) == 0)
                    Thread.SpinWait(20);
                else
                    Thread.Yield();
            }
        }

        /// <summary>
        /// The first update for an instance ID is stored as the cache entry object itself, and
        /// every later update is merged into that entry's dictionary.
        /// </summary>
        private static void UpdateCache(TesterConfig cfg, object cacheLock,
            Dictionary<string, CATSBizAlgoExecStaticUpdate> algoMap, CATSBizAlgoExecStaticUpdate update)
        {
            lock (cacheLock)
            {
                if (algoMap.TryGetValue(update.m_strAlgoInstanceId, out var cached))
                {
                    if (cfg.useLegacyCode)
                    {
                        // 旧代码：直接往缓存字典里塞——会抛 InvalidOperationException
                        foreach (var kv in update.m_ExecStaticDatas)
                        {
                            // This branch adds keys to the same dictionary a reader may be
                            // enumerating outside the lock, and a Dictionary enumerator throws
                            // InvalidOperationException once the dictionary has been changed.
                            cached.m_ExecStaticDatas[kv.Key] = kv.Value;
                        }
                    }
                    else
                    {
                        // 新代码：COW 替换整个字典——绝不会有 in-flight 的枚举者抛异常
                        var merged = new Dictionary<string, CATSBizExecStatisDatas>(cached.m_ExecStaticDatas);
                        foreach (var kv in update.m_ExecStaticDatas)
                        {
                            merged[kv.Key] = kv.Value;
                        }
                        // Readers already enumerating keep the previous dictionary, which is never
                        // written again once the reference is swapped.
                        cached.m_ExecStaticDatas = merged;
                    }
                }
                else
                {
                    algoMap[update.m_strAlgoInstanceId] = update;
                }
            }
        }

        /// <summary>
        /// The lock is held only while fetching the cached entry; the enumeration and DeepClone
        /// happen outside it. That lock-free enumeration is what the exception count measures.
        /// </summary>
        private static void ReaderLoop(TesterConfig cfg, object cacheLock,
            Dictionary<string, CATSBizAlgoExecStaticUpdate> algoMap, CancellationToken token,
            ref long readCount, ref long exCount)
        {
            while (!token.IsCancellationRequested)
            {
                CATSBizAlgoExecStaticUpdate cached = null;
                lock (cacheLock)
                {
                    if (algoMap.TryGetValue(cfg.algoInstanceId, out var v)) cached = v;
                }
                // Before any writer has stored the instance there is nothing to read, so the
                // reader yields and tries again.
                if (cached == null) { Thread.Yield(); continue; }
                try
                {
                    Interlocked.Increment(ref readCount);
                    foreach (var kv in cached.m_ExecStaticDatas)
                    {
                        var snapshot = kv.Value.DeepClone();
                        // FilledQty is drawn from the range 0 to OrderQty, so this line never
                        // logs.
                        if (snapshot.m_nFilledQty < 0) Log("impossible");
                    }
                }
                catch (InvalidOperationException ex)
                {
                    // Both catch blocks share one counter, so only the first five exceptions
                    // overall are logged, whatever their type. For example, three
                    // InvalidOperationExceptions followed by four other errors log the other
                    // errors only at counts 4 and 5.
                    Interlocked.Increment(ref exCount);
                    long n = Interlocked.Read(ref exCount);
                    if (n <= 5) Log($"[CATS-5419] 读端捕获并发修改异常(第{n}次): " + ex.Message);
                }
                catch (Exception ex)
                {
                    Interlocked.Increment(ref exCount);
                    long n = Interlocked.Read(ref exCount);
                    if (n <= 5) Log($"[CATS-5419] 读端捕获其它异常(第{n}次): " + ex.GetType().Name + " " + ex.Message);
                }
                Thread.Yield();
            }
        }

        /// <summary>
        /// Fills every field with consistent random values. TargetQty is 1000 to 99999, OrderQty is
        /// below TargetQty, FilledQty is at most OrderQty, and PendingQty is their difference, so
        /// it is never negative.
        /// </summary>
        private static CATSBizExecStatisDatas BuildExecStatisDatas(TesterConfig cfg, Random rnd)
        {
            var d = new CATSBizExecStatisDatas();
            d.m_strAcctType = cfg.acctType;
            d.m_strAcct = cfg.acct;
            d.m_strStockAcct = cfg.stockAcct;
            d.m_strSymbol = cfg.symbol;
            d.m_strTradeSide = cfg.tradeSide;
            if (cfg.randomizeSymbol)
            {
                // With distinctSymbols 64 the suffix is 0 to 63, giving symbols such as
                // "600030.SH.17".
                d.m_strSymbol = cfg.symbol + "." + rnd.Next(cfg.distinctSymbols);
            }
            d.m_nTargetQty = rnd.Next(1000, 100000);
            d.m_nOrderQty = rnd.Next(0, d.m_nTargetQty);
            d.m_dblOrderPrice = Math.Round(rnd.NextDouble() * 100, 2);
            d.m_nFilledQty = rnd.Next(0, d.m_nOrderQty + 1);
            d.m_nPendingQty = d.m_nOrderQty - d.m_nFilledQty;
            d.m_dblAvgPrice = Math.Round(rnd.NextDouble() * 100, 2);
            d.m_nCancelQty = rnd.Next(0, 100);
            d.m_nRejectQty = rnd.Next(0, 10);
            d.m_nOrderCnt = rnd.Next(0, 50);
            d.m_nCancelCnt = rnd.Next(0, 5);
            d.m_nFilledCnt = rnd.Next(0, 50);
            d.m_nPendingCnt = rnd.Next(0, 5);
            d.m_nRejectCnt = rnd.Next(0, 3);
            d.m_strRemark = "stress";
            d.m_strLastOrderNo = rnd.Next(100000, 999999).ToString();
            d.m_nLastOrderStatus = rnd.Next(0, 8);
            d.m_strLastOrderType = "LIMIT";
            d.m_dblLastOrderPrice = Math.Round(rnd.NextDouble() * 100, 2);
            d.m_strLastError = string.Empty;
            return d;
        }

        /// <summary>
        /// Returns null when the file is absent, blank, holds the JSON literal null, or fails to
        /// read or deserialize. Start treats each of these as disabled.
        /// </summary>
        private static TesterConfig LoadConfig()
        {
            try
            {
                if (!File.Exists(ConfigPath)) return null;
                string json = File.ReadAllText(ConfigPath);
                if (string.IsNullOrWhiteSpace(json)) return null;
                return JsonConvert.DeserializeObject<TesterConfig>(json);
            }
            catch (Exception ex)
            {
                Log("[CATS-5419] 读取配置失败(C:\\test1111.json): " + ex.Message);
                return null;
            }
        }

        private static void Log(string msg)
        {
            // Any exception thrown by the logger is swallowed, so logging can never break a round
            // or the timer.
            try { WHelper.Log(LogLevel.Warn, "{0}", msg); } catch { /* ignore */ }
        }
    }
}
