/*
 * Collects the order numbers of successful order submissions per symbol. A one-shot
 * System.Threading.Timer sums each symbol's filled amount from the order adapter and passes the
 * results to a callback. The timer is created disarmed; Start arms it, and each run re-arms it in
 * its finally block, so runs never overlap. OrdersQtyStatistics collects the same data without a
 * timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class OrdersStatistics : IDisposable
    {
        private bool disposed;
        private readonly System.Threading.Timer _timer;
        private readonly int time;

        /// <summary>
        /// Maps each symbol to the order numbers taken from ServerResult.Msg. Each list is locked
        /// on itself, because Add and the timer access it from different threads.
        /// </summary>
        protected readonly ConcurrentDictionary<string, List<string>> Results = new();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                _timer.Dispose();
            }
            disposed = true;
        }

        ~OrdersStatistics()
        {
            Dispose(false);
        }

        public void Add(string symbol, ServerResult r)
        {
            if (!r.IsSuccess)
            {
                return;
            }
            // The update delegate runs outside any dictionary lock, so the list is locked before
            // it is appended to.
            Results.AddOrUpdate(symbol, k => [r.Msg], (k, buf) =>
            {
                lock (buf)
                {
                    buf.Add(r.Msg);
                }
                return buf;
            });
        }

        public OrdersStatistics(Action<IList<OrdersStatisticsResult>> action)
        {
            time = (int)TimeSpan.FromSeconds(1).TotalMilliseconds;

            // A due time of -1 leaves the timer disarmed; nothing runs until Start is called.
            _timer = new System.Threading.Timer((object _) =>
            {
                try
                {
                    var r1 = new List<OrdersStatisticsResult>();
                    foreach (var item in Results)
                    {
                        var symbol = item.Key;
                        List<string> buf;
                        // Copies the list under its lock, then looks up each order outside the
                        // lock. Symbols with no order numbers are skipped.
                        lock (item.Value)
                        {
                            if (item.Value.Count == 0)
                            {
                                continue;
                            }
                            buf = item.Value.ToList();
                        }

                        var FilledAmount = 0d;
                        foreach (var orderno in buf)
                        {
                            // Order numbers that the adapter cannot find add nothing; for example,
                            // fills of 100 and 250 with one unknown order give 350.
                            var order = CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(orderno);
                            if (order != null)
                            {
                                FilledAmount += order.FilledAmount;
                            }
                        }
                        var r = new OrdersStatisticsResult() { Symbol = symbol, FilledAmount = FilledAmount };
                        r1.Add(r);
                        action.Invoke(r1);
                    }
                }
                catch (Exception ex)
                {
                    WHelper.Log(LogLevel.Error, ex.Message);
                }
                finally
                {
                    // Re-arms the timer whether the run succeeded or failed, so statistics keep
                    // running about one second after each pass.
                    Start();
                }
            }, null, -1, -1);
        }

        internal void Start()
        {
            try
            {
                // Period -1 makes each arming fire once after 1000 ms; any exception from Change
                // is caught.
                _timer?.Change(time, -1);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Keeps the same per-symbol collection of successful order numbers as OrdersStatistics,
    /// without a timer or any aggregation.
    /// </summary>
    public class OrdersQtyStatistics
    {
        public void Add(string symbol, ServerResult r)
        {
            if (!r.IsSuccess)
            {
                return;
            }

            Results.AddOrUpdate(symbol, k => [r.Msg], (k, buf) =>
            {
                lock (buf)
                {
                    buf.Add(r.Msg);
                }
                return buf;
            });
        }

        protected readonly ConcurrentDictionary<string, List<string>> Results = new();
    }

    public class OrdersStatisticsResult
    {
        public double FilledAmount { get; set; }
        public string Symbol { get; set; }
    }
}
