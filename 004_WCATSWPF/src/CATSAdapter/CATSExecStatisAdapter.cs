/*
 * Runs one background loop, started when the singleton is first created, that takes pending (algo
 * id, instance id) pairs from a queue and passes each to SyncSubExecStaticUpdate. The counting
 * semaphore wakes the loop once per unit of pending work, the auto-reset event gates each pass,
 * and the queue is shared with callers under its own lock.
 */
using System;
using CATSBizManager_CSharp;
using System.Threading;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using ZeroMQ;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.Collections.Generic;

namespace WCATSWPF.CATSAdapter
{
    public class CATSExecStatisAdapter
    {
        private static readonly object _mutext = new object();
        private static CATSExecStatisAdapter _instance;
        public static CATSExecStatisAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSExecStatisAdapter();
                    // The loop is started inside the lock together with the instance, so
                    // GetInstance starts it only once per process.
                    _instance.RunExecStatisUpdateThread();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Counts pending requests; each release lets the loop take at most one queued pair, and an
        /// empty queue on waking is tolerated.
        /// </summary>
        private Semaphore _ExecStatisSem = new Semaphore(0, int.MaxValue);
        private readonly AutoResetEvent _ExecStatisSyncEvent = new AutoResetEvent(true);
        private Object _ExecStatisMutext = new Object();
        private Queue<Tuple<string, string>> _NeedSubExecStatisInstanceIds = new Queue<Tuple<string, string>>();

        private void RunExecStatisUpdateThread()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    _ExecStatisSem.WaitOne();
                    // The event starts signalled, so the first pass does not wait; after a 1000 ms
                    // timeout the pass still goes ahead, with only a warning logged.
                    if (!_ExecStatisSyncEvent.WaitOne(1000))
                    {
                        WHelper.AppendEventLog(LogLevel.Warn, "ExecStatisSyncEvent 1000ms wait timeout");
                    }

                    Tuple<string, string> algoInstanceId = null;
                    lock (_ExecStatisMutext)
                    {
                        if (_NeedSubExecStatisInstanceIds.Count > 0)
                        {
                            algoInstanceId = _NeedSubExecStatisInstanceIds.Dequeue();
                        }
                    }
                    if (algoInstanceId != null)
                    {
                        SyncSubExecStaticUpdate(algoInstanceId.Item1, algoInstanceId.Item2);
                    }
                }
            });
        }

        public void EnqueueSubExecStatisUpdate(string algoId, string instanceId)
        {
        }
        private void SyncSubExecStaticUpdate(string algoId, string instanceId)
        {
        }
    }
}
