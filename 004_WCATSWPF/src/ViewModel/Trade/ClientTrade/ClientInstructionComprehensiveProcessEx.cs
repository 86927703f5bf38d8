/*
 * Routes client trade instructions through shared per-account rate controllers (ClientOrderRC)
 * before they are sent. An engine thread drains a queue of instructions, filled by callers or
 * polled from an input at an interval, and hands each batch to OnProcessInstruction. The subclass
 * diverts instructions whose account has an enabled RC into that RC's queue and wakes a second
 * thread. That thread dequeues from every RC, sends each instruction through the instance that
 * queued it, and loops until no RC holds waiting instructions. Order and cancel callbacks plus
 * order updates feed success and failure counts back into the RC, and the pre-process overrides
 * reject orders and cancels that the RC refuses.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class ClientInstructionComprehensiveProcessEx : ClientInstructionProcess
    {
        public enum AcctTypeEnum : int
        {
            Stock = 0, // 约定和通信定义保持一致
            Credit = 1, // 约定和通信定义保持一致
            Future = 2, // 约定和通信定义保持一致
            Option = 3, // 约定和通信定义保持一致
            Unknown = 4
        }
        private static object RCMapLock { get; set; } = new Object();
        /// <summary>
        /// Keyed by account type and account joined with an underscore, e.g. type "1" and account
        /// "A1" give "1_A1". Static, so every instance shares the same RCs; entries are added by
        /// GetRC and never removed.
        /// </summary>
        private static Dictionary<string, ClientOrderRC> AcctToRCMap = new Dictionary<string, ClientOrderRC>();
        /// <summary>
        /// Messages already sent to the usage log, so each distinct message is uploaded once per
        /// process; callers lock on the set itself.
        /// </summary>
        private static ISet<string> HasUploadUsageMessage { get; set; } = new HashSet<string>();
        // The instance that queued each throttled instruction: the queues sit in the shared RCs,
        // so whichever instance's thread dequeues an instruction hands it back to this one.
        private static ConditionalWeakTable<ClientInstruction, ClientInstructionComprehensiveProcessEx> RCInstructionOwners = new ConditionalWeakTable<ClientInstruction, ClientInstructionComprehensiveProcessEx>();
        /// <summary>
        /// Falls back to the current instance when the instruction was never registered or its
        /// table entry is gone.
        /// </summary>
        private ClientInstructionComprehensiveProcessEx OwnerOf(ClientInstruction inst)
        {
            return RCInstructionOwners.TryGetValue(inst, out var owner) ? owner : this;
        }
        private int _WaitingInstructionCount;
        /// <summary>
        /// Creates the RC lazily under the map lock. If the constructor throws, the error is
        /// logged, nothing is stored and null is returned, so the next call tries again; callers
        /// treat null as "no RC, trade directly".
        /// </summary>
        private ClientOrderRC GetRC(string acctType, string acct)//RC实际上在管理账户维度的速率和频率，如果账户没有RC，本身可以直接交易
        {
            string rcKey = acctType + "_" + acct;
            ClientOrderRC rc = null;
            lock (RCMapLock)
            {
                if (!AcctToRCMap.TryGetValue(rcKey, out rc))
                {
                    try
                    {
                        rc = new ClientOrderRC(acctType, acct);
                        AcctToRCMap[rcKey] = rc;
                    }
                    catch (Exception e)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "ClientOrderRC Create Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// Auto-reset: several Set calls before one WaitOne collapse into a single wake-up, which
        /// is enough because ProcessRCInstructions keeps draining until no RC has work.
        /// </summary>
        private System.Threading.AutoResetEvent _RCInstructionEvent = new System.Threading.AutoResetEvent(false);

        private static bool _HasInitedProcessRCOrderUpdated = false;
        /// <summary>
        /// Corr types whose global CATS order-update handlers are already subscribed, so a second
        /// instance with the same corr type does not add duplicate handlers that would count each
        /// update twice.
        /// </summary>
        private static ISet<string> _InitedRCOrderUpdatedCorrTypes = new HashSet<string>();

        public ClientInstructionComprehensiveProcessEx(string corrType, string corrId, IClientInstructionInput instructionInput, ClientOrderUpdateProcess orderUpdateProcess = null)
            : base(corrType, corrId, instructionInput, orderUpdateProcess)
        {
            // The RC thread starts when the engine starts; the stop handler sets the RC event so
            // that thread wakes, sees the stopped flag and exits.
            this.StartEvent += (sender, e) =>
            {
                this.RunRCProcess();
            };

            this.StopedEvent += (sender, e) =>
            {
                this._RCInstructionEvent.Set();
            };

            this.OrderCBEvent += (ret, order) =>
            {
                // The callback and the matching order update can arrive in either order. If the
                // update came first, its outcome was parked in the successed or failed set and is
                // settled here; otherwise the order number is parked as to-be-processed and the
                // update handler settles it.
                ClientOrderRC rc = GetRC(order.AcctType, order.Account);
                if (rc != null && rc.IsRCEnable)
                {
                    // Counts the returned order before judging its outcome; a failed callback is
                    // counted as a failure at once and is not parked.
                    rc.OrderRR(1);
                    if (!ret)
                    {  // call back fail
                        rc.FailOrderRR(1);
                        return;
                    }

                    if (rc.ContainsSuccessedOrderNo(order.OrderNo)) // already update back
                    {
                        rc.RemoveSuccessedOrderNo(order.OrderNo);
                        rc.SuccessOrderRR(1);
                        return;
                    }

                    if (rc.ContainsFailedOrderNo(order.OrderNo))
                    {
                        rc.RemoveFailedOrderNo(order.OrderNo);
                        rc.FailOrderRR(1);
                        return;
                    }

                    rc.AddTobeProcessedOrderNo(order.OrderNo);
                }
            };

            this.CancelCBEvent += (ret, cancel) =>
            {
                ClientOrderRC rc = GetRC(cancel.AcctType, cancel.Acct);
                if (rc != null && rc.IsRCEnable)
                {
                    // Cancels are counted against the order number being cancelled; only a failed
                    // callback records a cancel failure here, other failures come from
                    // cancel-reject updates.
                    rc.CancelRR(cancel.OrderNoToCancel);
                    if (!ret)
                    {// call back fail
                        rc.FailCancelRR(1);
                        return;
                    }
                }
            };

            // With an update process, its RC events are used; without one, the global CATS
            // callbacks are filtered by this instance's corr type.
            if (orderUpdateProcess != null)
            {
                orderUpdateProcess.ProcessRCOrderUpdateEvent += OrderUpdateProcess_ProcessRCOrderUpdateEvent;
                orderUpdateProcess.ProcessRCCancelRejectEvent += OrderUpdateProcess_ProcessRCCancelRejectEvent;
            }
            else
            {
                // HashSet.Add returns false for a corr type seen before. The handlers capture the
                // first instance, which is harmless because the methods they call only touch the
                // static RC map.
                if (_InitedRCOrderUpdatedCorrTypes.Add(corrType))
                {
                    CATSAsyncCallbackHandler.Singleton.OrderUpdated += (orderUpdates) =>
                    {
                        var sameTypeOrderUpdates = orderUpdates.Where(x => x.m_strCorrType == corrType).ToList();
                        if (sameTypeOrderUpdates != null && sameTypeOrderUpdates.Count > 0)
                        {
                            OrderUpdateProcess_ProcessRCOrderUpdateEvent(sameTypeOrderUpdates);
                        }
                    };
                    CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += (orderUpdates) =>
                    {
                        var sameTypeOrderUpdates = orderUpdates.Where(x => x.m_strCorrType == corrType).ToList();
                        if (sameTypeOrderUpdates != null && sameTypeOrderUpdates.Count > 0)
                        {
                            OrderUpdateProcess_ProcessRCCancelRejectEvent(sameTypeOrderUpdates);
                        }
                    };
                    _HasInitedProcessRCOrderUpdated = true;
                }
            }
        }

        private void OrderUpdateProcess_ProcessRCOrderUpdateEvent(List<CATSBizOrderUpdate> orderUpdates)
        {
            // With no RC in the map, no update can match, so the whole batch is skipped.
            lock (RCMapLock)
            {
                if (AcctToRCMap.Count == 0)
                    return;
            }
            orderUpdates.ForEach(x =>
            {
                ClientOrderRC rc = null;
                lock (RCMapLock)
                {
                    // TryGetValue rather than GetRC, so an update never creates an RC for an
                    // account that has not traded through this class.
                    AcctToRCMap.TryGetValue(x.strAcctType + "_" + x.strAcct, out rc);
                }
                if (rc != null && rc.IsRCEnable)
                {
                    if (x.m_nStatus == (int)OrderStatus.Reject)
                    {
                        // Only rejects whose text starts with the CATS or counter prefix count as
                        // failures; other rejects fall through and are counted as successes below.
                        if (x.m_strText.StartsWith(CATSBizBase.CatsRejectPrefix) || x.m_strText.StartsWith(CATSBizBase.CounterRejectPrefix))
                        {
                            if (rc.ContainsTobeProcessedOrderNo(x.m_strOrderNo))
                            {
                                rc.FailOrderRR(1);
                                rc.RemoveTobeProcessedOrderNo(x.m_strOrderNo);
                            }
                            else
                                rc.AddFailedOrderNo(x.m_strOrderNo);
                            // Returns from the lambda only, so ForEach moves on to the next
                            // update.
                            return;
                        }
                    }

                    if (rc.ContainsTobeProcessedOrderNo(x.m_strOrderNo))
                    {
                        rc.SuccessOrderRR(1);
                        rc.RemoveTobeProcessedOrderNo(x.m_strOrderNo);
                    }
                    else
                        rc.AddSuccessedOrderNo(x.m_strOrderNo);
                }
            });
        }

        /// <summary>
        /// A cancel reject counts as a cancel failure unless its text starts with the CATS reject
        /// prefix.
        /// </summary>
        private void OrderUpdateProcess_ProcessRCCancelRejectEvent(List<CATSBizOrderUpdate> orderUpdates)
        {
            orderUpdates.ForEach(x =>
            {
                ClientOrderRC rc = null;
                lock (RCMapLock)
                {
                    AcctToRCMap.TryGetValue(x.strAcctType + "_" + x.strAcct, out rc);
                }
                if (rc != null && rc.IsRCEnable)
                {
                    if (!x.m_strText.StartsWith(CATSBizBase.CatsRejectPrefix))
                    {
                        rc.FailCancelRR(1);
                    }
                }
            });
        }

        /// <summary>
        /// Runs a loop on a pool task that sleeps on the RC event and drains RC queues on each
        /// wake. An exception ends the loop for good: it is logged and shown in a message box on
        /// the UI dispatcher, and the loop is not restarted.
        /// </summary>
        public void RunRCProcess()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        this._RCInstructionEvent.WaitOne();
                        if (this.IsStoped)
                        {
                            break;
                        }

                        this.ProcessRCInstructions();
                    }

                    WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionComprehensiveProcessEx RC Thread exit");
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionComprehensiveProcessEx RC Thread Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);
                    if (System.Windows.Application.Current != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            WPFMessageBox.Show(Res_AnExceptionOccurredInTheThreadProcessingTheClientTransaction + ex.Message,
                                            Res_Remind,
                                            MessageBoxButton.OK,
                                            true,
                                            false);
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Raised after every draining pass with the total number of instructions still queued
        /// across all RCs.
        /// </summary>
        public event Action<int> WaitingEvent;

        /// <summary>
        /// Raises a property change only when the value actually changes.
        /// </summary>
        public int WaitingInstructionCount
        {
            get { return _WaitingInstructionCount; }
            set
            {
                if (_WaitingInstructionCount != value)
                {
                    _WaitingInstructionCount = value;
                    OnPropertyChanged(nameof(WaitingInstructionCount));
                }
            }
        }

        /// <summary>
        /// Each pass snapshots the RCs, dequeues from each, sends the result through its owners,
        /// then recounts what is left; it sleeps 2 ms and repeats until the count is zero.
        /// bIsAbondant becomes true after the first pass, so a later pass that still dequeues means
        /// instructions are being throttled.
        /// </summary>
        private void ProcessRCInstructions()
        {
            WHelper.AppendEventLog(LogLevel.Info, "start to process rc instructions");

            bool bIsAbondant = false;
            while (true)
            {

                List<ClientOrderRC> orderRcs = null;
                lock (RCMapLock)
                {
                    // The list is copied under the lock so Dequeue and the later counts run
                    // without holding it.
                    orderRcs = AcctToRCMap.Values
                        .Where(x => x != null).ToList();
                }

                List<ClientInstruction> allInstList = new List<ClientInstruction>();
                foreach (var rc in orderRcs)
                {
                    // Dequeue may return null, which is skipped.
                    var insts = rc.Dequeue();
                    if (insts != null)
                    {
                        allInstList.AddRange(insts);
                    }
                }

                // Because the RCs are shared, this thread may dequeue instructions another
                // instance queued; grouping by owner sends each group through that instance's base
                // and its own stopped check.
                foreach (var owned in allInstList.GroupBy(OwnerOf))
                {
                    owned.Key.ProcessDequeuedRCInstructions(owned.ToList());
                }

                // Example: pass one dequeues some instructions and others remain, so after the 2
                // ms sleep pass two dequeues more; bIsAbondant is now true, and the speeding
                // message is uploaded once, tagged with the first instruction's account.
                if (bIsAbondant && allInstList.Count > 0)
                {
                    lock (HasUploadUsageMessage)
                    {
                        string hasAbondantMsg = Res_CommissionSpeeding;
                        if (!HasUploadUsageMessage.Contains(hasAbondantMsg))
                        {
                            HasUploadUsageMessage.Add(hasAbondantMsg);
                            ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{allInstList[0].AcctType}_{allInstList[0].Acct},{hasAbondantMsg},,");
                        }
                    }
                }

                // Only this instance's queued instructions are aborted; another instance's stay.
                if (base.IsStoped)
                {
                    // On stop, this instance's remaining instructions are copied out and removed
                    // from every RC, then logged as aborted.
                    List<ClientInstruction> abortList = new List<ClientInstruction>();
                    orderRcs.ForEach(x =>
                    {
                        abortList.AddRange(x.CopyRCInstructions().Where(i => OwnerOf(i) == this));
                        x.ClearRCInstructions(i => OwnerOf(i) == this);
                    });
                    this.LogAbortInstructions(abortList);
                }

                // Sums queues in all RCs, including other instances' queues, so this loop keeps
                // running while any instance has waiting instructions.
                WaitingInstructionCount = orderRcs.Sum(x => x.GetRCInstructionsCount());
                WaitingEvent?.Invoke(WaitingInstructionCount);

                if (WaitingInstructionCount == 0)
                    break;
                bIsAbondant = true;
                System.Threading.Thread.Sleep(2);
            }

            WHelper.AppendEventLog(LogLevel.Info, "process rc instructions finish");
        }

        /// <summary>
        /// Sends instructions this instance queued through its own base; once stopped they are
        /// logged as aborted instead.
        /// </summary>
        private void ProcessDequeuedRCInstructions(List<ClientInstruction> insts)
        {
            // Checks the owner's stopped flag, which may differ from that of the instance whose
            // thread dequeued the instructions.
            if (base.IsStoped)
            {
                this.LogAbortInstructions(insts);
                return;
            }
            base.OnProcessInstruction(insts);
        }

        /// <summary>
        /// Returns quietly on null or empty input; otherwise logs a header with the order count
        /// from GetOrders and one numbered line per order, starting at 1.
        /// </summary>
        private void LogAbortInstructions(IEnumerable<ClientInstruction> insts)
        {
            if (insts == null || insts.Count() == 0)
            {
                return;
            }

            var orders = this.GetOrders(insts);

            WHelper.AppendEventLog(LogLevel.Info, "rc abort {0} orders because of user action", orders.Count());
            int id = 1;
            foreach (var order in orders)
            {
                var level = (int)LogLevel.Info;
                WHelper.AppendEventLog((LogLevel)level, "{0}. {1}", id++, order.ToString());
            }
        }

        /// <summary>
        /// Splits the batch: instructions for accounts with an enabled RC are queued in that RC,
        /// the rest go straight to the base. Example: three instructions, two on an RC account, are
        /// handled as two enqueued and the event set, then the third sent through the base at once,
        /// possibly before the queued two.
        /// </summary>
        public override void OnProcessInstruction(List<ClientInstruction> instructions)
        {
            List<ClientInstruction> rcInsts = new List<ClientInstruction>();

            foreach (var inst in instructions)
            {

                ClientOrderRC rc = GetRC(inst.AcctType, inst.Acct);
                if (rc != null && rc.IsRCEnable)//没有RC就直接处理
                {
                    rcInsts.Add(inst);
                    // The owner is registered before the enqueue because the RC thread may dequeue
                    // immediately; registered afterwards, OwnerOf could fall back to the dequeuing
                    // instance.
                    RCInstructionOwners.AddOrUpdate(inst, this);
                    rc.Enqueue(inst);
                }
            }

            if (rcInsts.Count > 0)
            {
                this._RCInstructionEvent.Set();

                if (rcInsts.Count < instructions.Count)
                {
                    base.OnProcessInstruction(instructions.Where(x => !rcInsts.Contains(x)).ToList());
                }
            }
            else
            {
                base.OnProcessInstruction(instructions);
            }
        }

        /// <summary>
        /// The base checks run first. With no RC the order passes; with trading disabled it is
        /// rejected with an alert; with RC enabled, both the order check and the exchange check
        /// must pass. Only order-check failures are uploaded to the usage log, once per distinct
        /// message.
        /// </summary>
        protected override bool PreProcessOrders(ClientOrder order)
        {
            if (base.PreProcessOrders(order))
            {
                ClientOrderRC rc = GetRC(order.AcctType, order.Account);
                if (rc == null)
                {
                    return true;
                }

                if (!rc.IsTradeEnable)
                {
                    order.ErrorMsg = $"{Res_AccountNo}{order.Account}({order.AcctType}){Res_DoNotHaveTheAuthorityToScanTransaction}";
                    ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, Res_RiskControlOfSweepTransaction);
                    return false;
                }

                if (rc.IsRCEnable)
                {
                    string errMsg = string.Empty;
                    if (!rc.OrderRC(out errMsg))
                    {
                        order.ErrorMsg = !string.IsNullOrEmpty(errMsg) ? errMsg : Res_TriggeredClientTransactionRiskControl;
                        ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, Res_RiskControlOfSweepTransaction);
                        lock (HasUploadUsageMessage)
                        {
                            if (!HasUploadUsageMessage.Contains(errMsg))
                            {
                                HasUploadUsageMessage.Add(errMsg);
                                ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{order.AcctType}_{order.Account},{errMsg},,");
                            }
                        }

                        return false;
                    }
                    // The exchange is taken from the order symbol; its message is prefixed with
                    // account number and type, unlike the order-check message.
                    if (!rc.ExchangeRC(WHelper.ExtractExchange(order.Symbol), out errMsg))
                    {
                        order.ErrorMsg = !string.IsNullOrEmpty(errMsg) ? $"{Res_AccountNo}{order.Account}({order.AcctType}){errMsg}" : Res_TriggeredClientTransactionRiskControl;
                        ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, Res_RiskControlOfSweepTransaction);
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors PreProcessOrders for cancels, keyed by the order number being cancelled, with no
        /// exchange check.
        /// </summary>
        protected override bool PreProcessCancels(ClientCancel cancel)
        {
            if (base.PreProcessCancels(cancel))
            {
                ClientOrderRC rc = GetRC(cancel.AcctType, cancel.Acct);
                if (rc == null)
                {
                    return true;
                }

                if (!rc.IsTradeEnable)
                {
                    cancel.ErrorMsg = $"{Res_AccountNo}{cancel.Acct}({cancel.AcctType}){Res_DoNotHaveTheAuthorityToScanTransaction}";
                    ClientAlertManager.Singleton.AppendLocalAlert(cancel.ErrorMsg, Res_RiskControlOfSweepTransaction);
                    return false;
                }

                if (rc.IsRCEnable)
                {
                    string errMsg = string.Empty;
                    if (!rc.CancelRC(cancel.OrderNoToCancel, out errMsg))
                    {
                        cancel.ErrorMsg = !string.IsNullOrEmpty(errMsg) ? errMsg : Res_TriggeredClientTransactionRiskControl;
                        ClientAlertManager.Singleton.AppendLocalAlert(cancel.ErrorMsg, Res_RiskControlOfSweepTransaction);
                        lock (HasUploadUsageMessage)
                        {
                            if (!HasUploadUsageMessage.Contains(errMsg))
                            {
                                HasUploadUsageMessage.Add(errMsg);
                                ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{cancel.AcctType}_{cancel.Acct},{errMsg},,");
                            }
                        }
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Worker base: callers enqueue instructions under a lock, and one thread takes the whole queue
    /// as a batch and passes it to the abstract OnProcessInstruction.
    /// </summary>
    public abstract class ClientInstructionInputEngine : BindableBase
    {
        public abstract void OnProcessInstruction(List<ClientInstruction> instructions);

        private IClientInstructionInput InstructionInput { get; set; }

        public ClientInstructionInputEngine(IClientInstructionInput instructionInput)
        {
            InstructionInput = instructionInput;
        }

        private System.Threading.AutoResetEvent _InstructionEvent = new System.Threading.AutoResetEvent(false);
        private object _QueueLock = new object();

        private Queue<ClientInstruction> _InstructionQueue = new Queue<ClientInstruction>();
        /// <summary>
        /// Signals the worker only when something was actually queued.
        /// </summary>
        public void EnqueueInstruction(IEnumerable<ClientInstruction> instructions)
        {
            if (this.EnqueueInstructionInternal(instructions))
            {
                _InstructionEvent.Set();
            }
        }

        /// <summary>
        /// Count() enumerates the sequence once before the lock; null or empty input queues nothing
        /// and returns false.
        /// </summary>
        private bool EnqueueInstructionInternal(IEnumerable<ClientInstruction> instructions)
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

        public event EventHandler StartEvent;
        public event EventHandler StopedEvent;

        /// <summary>
        /// Set by StopProcess or by a thread exception and never reset, so a later RunProcess exits
        /// after its first wake-up.
        /// </summary>
        protected bool IsStoped
        {
            get; private set;
        }

        /// <summary>
        /// Raises the start event on the worker thread before the loop, so start handlers run off
        /// the caller's thread.
        /// </summary>
        public void RunProcess()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (StartEvent != null)
                    {
                        StartEvent(this, new EventArgs());
                    }

                    while (true)
                    {
                        // Polling mode: waits up to the interval, then reads from the input
                        // whether woken by timeout or by a signal; e.g. with 500 ms, reads happen
                        // at least every 500 ms. Otherwise it waits until an enqueue or stop.
                        if (this.InstructionInput != null && this.InstructionInput.InputIntervalMillseconds > 0)
                        {
                            _InstructionEvent.WaitOne(this.InstructionInput.InputIntervalMillseconds);
                            this.EnqueueInstructionInternal(this.InstructionInput.ReadInstructions());
                        }
                        else
                        {
                            _InstructionEvent.WaitOne();
                        }

                        // Checked before the queue is drained, so instructions still queued at
                        // stop are dropped rather than processed.
                        if (this.IsStoped)
                        {
                            if (StopedEvent != null)
                            {
                                StopedEvent(this, new EventArgs());
                            }
                            break;
                        }

                        // The queue is copied and cleared under the lock, and the batch is
                        // processed outside it, so enqueuers are not blocked while orders are
                        // sent.
                        ClientInstruction[] instructionSnapshot = null;
                        lock (_QueueLock)
                        {
                            if (_InstructionQueue.Count > 0)
                            {
                                instructionSnapshot = new ClientInstruction[_InstructionQueue.Count];
                                _InstructionQueue.CopyTo(instructionSnapshot, 0);
                                _InstructionQueue.Clear();
                            }
                        }

                        if (instructionSnapshot != null)
                        {
                            this.OnProcessInstruction(instructionSnapshot.ToList());
                        }
                    }

                    WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionInputEngine Thread exit");
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionInputEngine Thread Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);
                    // Marks the engine stopped and raises the stopped event so dependent threads
                    // waiting on it, such as the RC thread, wake and exit too.
                    this.IsStoped = true;
                    if (StopedEvent != null)
                    {
                        StopedEvent(this, new EventArgs());
                    }
                    if (System.Windows.Application.Current != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            WPFMessageBox.Show(Res_AbnormalSituationOccurredOnTheFlowOfHandlingClientTrade + ex.Message,
                                                Res_Remind,
                                                MessageBoxButton.OK,
                                                true,
                                                false);
                        });
                    }
                }
            });
        }

        /// <summary>
        /// The flag is set before the signal so the woken thread sees it on its stopped check.
        /// </summary>
        public void StopProcess()
        {
            this.IsStoped = true;
            _InstructionEvent.Set();
        }
    }
}
