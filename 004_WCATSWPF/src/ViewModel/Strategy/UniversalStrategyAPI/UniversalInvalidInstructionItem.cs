/*
 * Records instructions that failed validation and writes them out on a background task.
 * EnqueueInstructionError turns bad instructions into queued error records and signals an
 * AutoResetEvent. The worker loop wakes on that signal, drains the whole queue and hands each item
 * to the current IUniversalInvalidInstructionWriter under a lock. SetWriter and CloseWriter swap
 * or close the writer under that same lock, and StopProcess makes the loop run one last pass
 * before it raises StopedEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// Flat record handed to the writer; TargetQty is numeric here although the instruction stores
    /// it as text.
    /// </summary>
    public class UniversalInvalidInstructionItem
    {
        public string FileName { get; set; }
        public string Id { get; set; }
        public string AcctType { get; set; }
        public string Acct { get; set; }
        public string Symbol { get; set; }
        public string TradeSide { get; set; }
        public long TargetQty { get; set; }
        public string Errms { get; set; }
        public string WriteTime { get; set; }
    }

    public class UniversalFailureCommandUpdateProcess
    {
        public IUniversalInvalidInstructionWriter UniversalInvalidInstructionWriter { get; private set; }
        /// <summary>
        /// Signalled by enqueueing, by SetWriter and by StopProcess. Several signals before a wait
        /// collapse into a single wake-up, which the full drain covers.
        /// </summary>
        AutoResetEvent _ProcessEvent = new AutoResetEvent(false);
        bool _IsStoped = false;
        /// <summary>
        /// Protects the writer reference so that writes, replacement and closing never overlap.
        /// </summary>
        object _WriterLock = new object();

        /// <summary>
        /// Queued form of an error, converted into UniversalInvalidInstructionItem only when the
        /// worker drains the queue.
        /// </summary>
        class ErrorInstructionInfo
        {
            public string FileName { get; set; } = string.Empty;
            public string Id { get; set; } = string.Empty;
            public string AcctType { get; set; } = string.Empty;
            public string Acct { get; set; } = string.Empty;
            public string Symbol { get; set; } = string.Empty;
            public string TradeSide { get; set; } = string.Empty;
            public long TargetQty { get; set; } = 0;
            public string Errms { get; set; } = string.Empty;
            public string WriteTime { get; set; } = string.Empty;
        }

        ConcurrentQueue<ErrorInstructionInfo> _ErrorQueue = new ConcurrentQueue<ErrorInstructionInfo>();

        public event EventHandler StopedEvent;

        public UniversalFailureCommandUpdateProcess(IUniversalInvalidInstructionWriter writer)
        {
            UniversalInvalidInstructionWriter = writer;
            // The worker starts as soon as the object is built and runs until StopProcess.
            RunProcess();
        }

        void RunProcess()
        {
            Task.Factory.StartNew(
                        new Action(
                            () =>
                            {
                                try
                                {
                                    do
                                    {
                                        // Blocks until a signal arrives. Because this is a
                                        // do-while loop, the wake-up that StopProcess causes still
                                        // drains and writes before the flag is checked.
                                        _ProcessEvent.WaitOne();
                                        // The queue is drained before the lock is taken. If the
                                        // writer is null at that moment, the drained items are not
                                        // written.
                                        var olist = ConvertInstructionError();
                                        lock (_WriterLock)
                                        {
                                            if (UniversalInvalidInstructionWriter != null)
                                                olist.ForEach(x =>
                                                {
                                                    try
                                                    {
                                                        // Each item is written on its own, so an exception
                                                        // is logged and the remaining items are still
                                                        // written.
                                                        UniversalInvalidInstructionWriter.WriteUniversalInstruction(x);
                                                    }
                                                    catch (Exception writeEx)
                                                    {
                                                        WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, "UniversalFailureCommandUpdateProcess Write Exception : {0}\r\n{1}", writeEx.Message, writeEx.StackTrace);
                                                    }
                                                });
                                        }
                                    } while (!_IsStoped);
                                    // Raised on the worker thread once the loop ends.
                                    if (StopedEvent != null)
                                        StopedEvent(this, new EventArgs());
                                }
                                catch (Exception ex)
                                {
                                    // Any exception outside a single write ends the worker for
                                    // good; when an Application exists, a message box is shown on
                                    // the UI thread.
                                    WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Info, "UniversalFailureCommandUpdateProcess Thread Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);
                                    if (System.Windows.Application.Current != null)
                                    {
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_AbnormalSituationOccurredOnTheFlowHandlingClientOrderExport", WordsType.Enum) + ex.Message,
                                                System.ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.OK, true);
                                        }));
                                    }
                                }
                            }));
        }

        /// <summary>
        /// Replacing the writer also wakes the worker, so queued errors are written through the new
        /// writer.
        /// </summary>
        public void SetWriter(IUniversalInvalidInstructionWriter writer)
        {
            lock (_WriterLock)
            {
                UniversalInvalidInstructionWriter = writer;
                _ProcessEvent.Set();
            }
            
        }

        /// <summary>
        /// Sets the flag before signalling, so the woken loop sees it and exits after its final
        /// pass.
        /// </summary>
        public void StopProcess()
        {
            _IsStoped = true;
            _ProcessEvent.Set();
        }

        List<UniversalInvalidInstructionItem> ConvertInstructionError()
        {
            List<UniversalInvalidInstructionItem> olist = new List<UniversalInvalidInstructionItem>();
            ErrorInstructionInfo fi = null;
            while (_ErrorQueue.TryDequeue(out fi))
            {
                olist.Add(new UniversalInvalidInstructionItem() { FileName = fi.FileName, Id = fi.Id, AcctType = fi.AcctType, Acct = fi.Acct, Symbol = fi.Symbol, TradeSide = fi.TradeSide, TargetQty = fi.TargetQty, Errms = fi.Errms, WriteTime = fi.WriteTime });
            }
            return olist;
        }

        /// <summary>
        /// An empty list does nothing and does not signal the worker.
        /// </summary>
        public void EnqueueInstructionError(IList<UniversalInstruction> universalInstructions, string errormsg = "")
        {
            if (universalInstructions.Count > 0)
            {
                foreach (var v in universalInstructions)
                {
                    // With an explicit message, only the first instruction is recorded with that
                    // message, and the loop then ends through the break.
                    if (!string.IsNullOrWhiteSpace(errormsg))
                    {
                        _ErrorQueue.Enqueue(new ErrorInstructionInfo()
                        {
                            FileName = v.SourceGroup, Id = v.SourceID,
                            AcctType = v.AcctType, Acct = v.Account, Symbol = v.SymbolFull, TradeSide = v.TradeSide, TargetQty = v.TargetQty.ToLong(-1),
                            Errms = errormsg, WriteTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                        });
                        break;
                    }

                    // Otherwise, each instruction that fails validation is described by the first
                    // field, in enum order, whose error description resolves to a non-empty
                    // resource text. If no field yields text, nothing is queued for that
                    // instruction.
                    if (v != null && !UniversalUtils.CheckInstructionValide(v))
                    {
                        string errInfo = string.Empty;
                        foreach (UniversalInstructionFields value in Enum.GetValues(typeof(UniversalInstructionFields)))
                        {
                            errInfo = System.ResourcesHelper.GetResource(UniversalUtils.GetErrorDescription(value, v));
                            if (!string.IsNullOrEmpty(errInfo))
                                break;
                        }
                        if (!string.IsNullOrEmpty(errInfo))
                        {
                            _ErrorQueue.Enqueue(new ErrorInstructionInfo()
                            {
                                FileName = v.SourceGroup,
                                Id = v.SourceID,
                                AcctType = v.AcctType,
                                Acct = v.Account,
                                Symbol = v.SymbolFull,
                                TradeSide = v.TradeSide,
                                TargetQty = v.TargetQty.ToLong(-1),
                                Errms = errInfo,
                                WriteTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                            });
                        }

                    }
                }
                // One signal per call, after all its records are queued.
                _ProcessEvent.Set();
            }
        }

        public void CloseWriter()
        {
            // Closes the writer and clears it under the lock, so the worker never writes to a
            // closed writer; later writes are skipped until SetWriter supplies a new one.
            lock (_WriterLock)
            {
                if (UniversalInvalidInstructionWriter != null)
                {
                    UniversalInvalidInstructionWriter.Close();
                    UniversalInvalidInstructionWriter = null;
                }
            }
        }
    }
}
