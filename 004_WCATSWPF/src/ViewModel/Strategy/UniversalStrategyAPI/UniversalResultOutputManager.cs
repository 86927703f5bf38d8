/*
 * Carries one strategy result, and writes queued results to a writer on a background task.
 * Enqueuing signals an AutoResetEvent, and the task wakes, drains the whole queue and writes each
 * item while holding the writer lock. Because CloseWriter takes the same lock, it never closes the
 * writer in the middle of a batch. StopProcess sets a flag and signals once more, so the loop
 * drains a final time, exits and raises StopedEvent on the background thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public class UniversalResultItem
    {
        public string StrategyInstanceID
        {
            get; set;
        }

        public StrategyStatus Status
        {
            get; set;
        }

        public string SourceGroup
        {
            get; set;
        }

        public string SourceID
        {
            get; set;
        }

        public string Message
        {
            get; set;
        }

        public bool IsPaused
        {
            get;set;
        }

        
        public CATSBizManager_CSharp.CATSBizExecStatisDatas ExecStatis
        {
            get; set;
        }
    }

    /// <summary>
    /// 结果输出管理
    /// </summary>
    public class UniversalResultOutputManager : UniversalResultQueue
    {
        /// <summary>
        /// Auto reset: several enqueues before the task wakes collapse into one signal, which is
        /// enough because each wake drains everything queued.
        /// </summary>
        private System.Threading.AutoResetEvent _ResultUpdateEvent = new System.Threading.AutoResetEvent(false);
        private object _WriterLock = new object();
        public event EventHandler StopedEvent;

        private bool _IsStoped;
        public IUniversalResultWriter Writer
        {
            get;
            private set;
        }

        public UniversalResultOutputManager(IUniversalResultWriter writer)
        {
            EnqueueEvent += UniversalResultOutputManager_EnqueueEvent;
            Writer = writer;
            // The task starts here, so results enqueued right after construction are already
            // picked up.
            RunProcess();
        }

        private void UniversalResultOutputManager_EnqueueEvent(object sender, EventArgs e)
        {
            _ResultUpdateEvent.Set();
        }

        public void StopProcess()
        {
            _IsStoped = true;
            _ResultUpdateEvent.Set();
        }

        public void CloseWriter()
        {
            // After this, later batches are still dequeued but dropped, since the loop writes only
            // while Writer is non-null.
            lock (_WriterLock)
            {
                if (Writer != null)
                {
                    Writer.Close();
                    Writer = null;
                }
            }
        }

        private void RunProcess()
        {
            //使用线程
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    do
                    {
                        _ResultUpdateEvent.WaitOne();
                        var results = DequeueAllResult();
                        if (results != null)
                        {
                            lock (_WriterLock)
                            {
                                if (Writer != null)
                                {
                                    foreach(var r in results )
                                    {
                                        Writer.Write(r);
                                    }
                                }
                            }
                        }
                    } while (!_IsStoped);
                    // Raised on the background thread, so UI handlers have to marshal to the
                    // dispatcher themselves.
                    if(StopedEvent != null)
                    {
                        StopedEvent(this, new EventArgs());
                    }
                }
                catch (Exception ex)
                {
                    // An exception from dequeueing or writing ends the loop for good. It is
                    // logged, it is shown to the user on the UI thread if an application is
                    // running, and StopedEvent is not raised.
                    Helper.WHelper.AppendEventLog(Const.LogLevel.Info, "UniversalResultOutputManager Thread Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);
                    if (System.Windows.Application.Current != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show(
                                ResourcesHelper.GetResource("Res_AbnormalSituationOccurredOnTheFlowOfHandlingGeneralTransation", WordsType.AfterSchoolExercise) + ex.Message,
                                ResourcesHelper.GetResource("Res_Remind"),
                                MessageBoxButton.OK,true);

                        }));
                    }
                }
            });
        }
    }
}
