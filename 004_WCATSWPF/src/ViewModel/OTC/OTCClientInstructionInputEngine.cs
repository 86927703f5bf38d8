/*
 * Runs the worker thread that feeds queued instructions to a subclass. Producers call
 * EnqueueInstruction, and when the input source has a positive interval the thread also polls it
 * on that timer. Each wake-up takes the whole queue under a lock and passes the batch to
 * OnProcessInstruction outside it. StartEvent and StopedEvent are raised on the worker task, and
 * StopProcess sets the stop flag before signalling so the woken loop can see it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.Windows;


namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// OTC客户端报单子系统指令输入源引擎
    /// </summary>
    public abstract class OTCClientInstructionInputEngine : BindableBase
    {
        /// <summary>
        /// 指令输入源对象
        /// </summary>
        private IOTCClientInstructionInput InstructionInput { get; set; }

        public OTCClientInstructionInputEngine(IOTCClientInstructionInput instructionInput)
        {
            InstructionInput = instructionInput;
        }

        #region 代处理指令队列操作
        /// <summary>
        /// Auto-reset, so several enqueues before the thread wakes produce one wake-up; that is
        /// enough because each wake-up takes the whole queue.
        /// </summary>
        private AutoResetEvent _InstructionEvent = new AutoResetEvent(false);

        private object _QueueLock = new object();
        private Queue<OTCClientInstruction> _InstructionQueue = new Queue<OTCClientInstruction>();
        /// <summary>
        /// Only a non-empty batch signals the thread; null or empty input is ignored.
        /// </summary>
        public void EnqueueInstruction(IEnumerable<OTCClientInstruction> instructions)
        {
            if (EnqueueInstructionInternal(instructions))
            {
                _InstructionEvent.Set();
            }
        }

        /// <summary>
        /// 入队代处理指令
        /// </summary>
        /// <param name="instructions"></param>
        /// <returns>发生队列改变返回true;否则返回false</returns>
        private bool EnqueueInstructionInternal(IEnumerable<OTCClientInstruction> instructions)
        {
            if (instructions != null && instructions.Count() > 0)
            {
                lock (_QueueLock)
                {
                    foreach (var inst in instructions)
                    {
                        _InstructionQueue.Enqueue(inst);
                    }
                }
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// 线程启动事件
        /// </summary>
        public event EventHandler StartEvent;

        /// <summary>
        /// 线程停止事件
        /// </summary>
        public event EventHandler StopedEvent;

        /// <summary>
        /// 线程是否已经结束
        /// </summary>
        protected bool IsStoped { get; private set; }

        /// <summary>
        /// 启动线程出列委托请求指令并分发到客户端请求计划队列
        /// </summary>
        public void RunProcess()
        {
            // StartEvent handlers run on this task before the first wait, so a subclass can start
            // companion work there.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // 启动代处理线程
                    StartEvent?.Invoke(this, new EventArgs());
                    while (true)
                    {
                        // With an interval of 500 ms, the thread wakes at least every 500 ms to
                        // poll ReadInstructions even if nothing was enqueued, and sooner when
                        // EnqueueInstruction signals. Polled instructions are enqueued without
                        // signalling because this thread is the one that reads them.
                        if (InstructionInput != null && InstructionInput.InputIntervalMillseconds > 0)
                        {
                            // 如果指令输入源处理时间间隔，则后续有其他源需要处理，因此此处超时消息处理
                            _InstructionEvent.WaitOne(InstructionInput.InputIntervalMillseconds);
                            EnqueueInstructionInternal(InstructionInput.ReadInstructions());
                        }
                        else
                        {
                            // 没有后续的其他消息源，因此此处简化为等待消息队列
                            _InstructionEvent.WaitOne();
                        }

                        // After a stop signal the queue is not processed, so anything still queued
                        // is left as is, including what the last poll returned.
                        if (IsStoped)
                        {
                            StopedEvent?.Invoke(this, new EventArgs());
                            break;
                        }

                        OTCClientInstruction[] instructions = null;
                        lock (_QueueLock)
                        {
                            if (_InstructionQueue.Count > 0)
                            {
                                // Copying and clearing under the lock, then processing after
                                // releasing it, means producers are not blocked while a batch is
                                // handled.
                                instructions = new OTCClientInstruction[_InstructionQueue.Count];
                                _InstructionQueue.CopyTo(instructions, 0);
                                _InstructionQueue.Clear();
                            }
                        }

                        if (instructions != null)
                        {
                            OnProcessInstruction(instructions.ToList());
                        }
                    }

                    WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionInputEngine Thread exit");
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionInputEngine Thread Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);

                    // 线程异常退出，同样标记结束并通知等待方
                    IsStoped = true;
                    StopedEvent?.Invoke(this, new EventArgs());

                    // 使用Dispatcher的委托方法在GUI线程调用WPF窗口
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AbnormalSituationOccurredOnTheFlowOfHandlingClientTrade", WordsType.Duplicate) +
                                ex.Message, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK);
                        });
                    }
                }
            });
        }

        /// <summary>
        /// 结束处理线程
        /// </summary>
        public void StopProcess()
        {
            // The flag is set before the event so the worker finds it set once it wakes.
            IsStoped = true;
            _InstructionEvent.Set();
        }

        /// <summary>
        /// 子类实现的指令输入后的处理方法
        /// </summary>
        /// <param name="instructions"></param>
        public abstract void OnProcessInstruction(List<OTCClientInstruction> instructions);
    }
}
