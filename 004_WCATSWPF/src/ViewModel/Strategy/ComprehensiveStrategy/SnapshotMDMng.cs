/*
 * Lazy cache of snapshot market-data subscriptions used to read last prices. TryGetLastPrice
 * returns NaN for an unsubscribed symbol and queues it. Post then asks a DelayProcessor to run
 * DoSubIfNeed with a delay of 200, which batch-subscribes the queued symbols and records the
 * returned subscriptions. Dispose stops the processor and unsubscribes everything recorded.
 * SyncObject guards both sets.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class SnapshotMDMng : IDisposable
    {
        public readonly object SyncObject = new object();
        private ISet<BasicMDViewModel> SubbedMDs = new HashSet<BasicMDViewModel>();
        private ISet<string> NeedSubMDSymbols = new HashSet<string>();
        private bool disposed = false;

        private DelayProcessor processor;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            if (disposing)
            {
                processor?.Dispose();

                // The set is copied under the lock, and the batch unsubscribe runs outside it.
                List<BasicMDViewModel> tobeUnsubMDs;
                lock (SyncObject)
                    tobeUnsubMDs = SubbedMDs.ToList();
                CATSMDSnapshotAdapter.BatchUnSubCommonMD(tobeUnsubMDs);
            }

            disposed = true;
        }

        ~SnapshotMDMng()
        {
            Dispose(false);
        }

        public SnapshotMDMng()
        {
            processor = new DelayProcessor(() =>
            {
                DoSubIfNeed();
            });
        }

        public double TryGetLastPrice(string symbol)
        {
            var md = CATSMDSnapshotAdapter.GetCommonMD(symbol);
            // Only a missing snapshot queues the symbol. A snapshot without a price is not queued
            // again.
            if (md == null)
            {
                lock (SyncObject)
                {
                    NeedSubMDSymbols.Add(symbol);
                }
            }
            // Returns NaN when there is no snapshot or it has no Zjcj value, so callers must test
            // for NaN rather than zero.
            return md?.Zjcj?.Value ?? double.NaN;
        }

        /// <summary>
        /// Calls made in quick succession can be merged by the DelayProcessor into one later
        /// DoSubIfNeed run.
        /// </summary>
        public void Post()
        {
            processor.Post(200);
        }

        private void DoSubIfNeed()
        {
            lock (SyncObject)
            {
                if (NeedSubMDSymbols.Count > 0)
                {
                    WHelper.Log(LogLevel.Info, $"NeedSubMDSymbols:{NeedSubMDSymbols.Count}");
                    var t = CATSMDSnapshotAdapter.BatchSubCommonMD(NeedSubMDSymbols.ToList());
                    // A null result adds nothing. The queue is still cleared below, so those
                    // symbols are only queued again by a later TryGetLastPrice.
                    t?.ToList().ForEach(x =>
                    {
                        SubbedMDs.Add(x);
                    });
                    NeedSubMDSymbols.Clear();
                }
            }
        }
    }
}
