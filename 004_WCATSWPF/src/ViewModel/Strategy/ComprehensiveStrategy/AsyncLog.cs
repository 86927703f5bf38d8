/*
 * Collects log lines from callers and appends them in batches to an observable collection that a
 * view can bind to. Post stamps each line and queues it on a producer-consumer processor tied to
 * the cancellation token. The processor's callback appends each batch while holding a lock on
 * Logs, and Clear takes the same lock, so clearing never interleaves with an append.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using WCATSWPF.Common;
using WCATSWPF.Utils;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class AsyncLog : ViewModelBase
    {
        private CancellationToken token;

        public ObservableCollection<string> Logs
        {
            get => _Logs;
            set
            {
                if (_Logs != value)
                {
                    _Logs = value;
                    OnPropertyChanged("Logs");
                }
            }
        }
        protected ObservableCollection<string> _Logs = new ObservableCollection<string>();

        public AsyncLog(CancellationToken token)
        {
            this.token = token;
            _Logs.EnableCollectionSynchronization();
            Processor = ProducerConsumerProcessor<string>.CreateByMulti((obj, items) =>
            {
                lock (Logs)
                {
                    Logs.AddTo(items, 500);
                }
            }, null, token);
        }
        readonly ProducerConsumerProcessor<string> Processor;
        public void Post(string v)
        {
            // Uses local time on a 24-hour clock: "filled" posted at 14:05:09 is queued as
            // "[14:05:09] filled".
            Processor.Post($"[{DateTime.Now:HH:mm:ss}] {v}");
        }

        internal void Clear()
        {
            lock (Logs)
            {
                Logs.Clear();
            }
        }
    }
}
