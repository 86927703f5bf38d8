/*
 * Puts per-account risk control in front of the base instruction processor. Instructions for an
 * account whose controller has risk control enabled are queued in that controller instead of being
 * sent at once. A background loop, woken by an auto-reset event, drains every controller's queue
 * and hands each instruction back to the instance that queued it, which sends it through the base.
 * Order and cancel callbacks and order updates report outcomes back to the controllers, and the
 * pre-processing overrides reject orders and cancels that the controller forbids. The controllers,
 * the owner table and the set of uploaded messages are static, so every instance shares them.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class DBFUniqueIdClientInstructionProcessEx : DBFUniqueIdClientInstructionProcess
    {
        /// <summary>
        /// Shared by every instance and keyed "acctType_acct". Nothing is cached when construction
        /// fails, so the next lookup for that account retries.
        /// </summary>
        private static Dictionary<string, ClientOrderRC> AcctToRCMap = new Dictionary<string, ClientOrderRC>();
        /// <summary>
        /// Every read or write of AcctToRCMap takes this lock; callers copy what they need under it
        /// and then use the controllers outside it.
        /// </summary>
        private static object RCMapLock { get; set; } = new object();

        /// <summary>
        /// Messages already sent to the usage log, so each distinct text is uploaded once per
        /// process across all instances; the set is also its own lock.
        /// </summary>
        private static ISet<string> HasUploadUsageMessage { get; set; } = new HashSet<string>();

        /// <summary>
        /// The instance that queued each throttled instruction. The queues sit in the shared
        /// controllers, so whichever instance's loop dequeues an instruction hands it to this one.
        /// </summary>
        private static ConditionalWeakTable<ClientInstruction, DBFUniqueIdClientInstructionProcessEx> RCInstructionOwners = new ConditionalWeakTable<ClientInstruction, DBFUniqueIdClientInstructionProcessEx>();

        /// <summary>
        /// Falls back to the calling instance when no owner is recorded for the instruction.
        /// </summary>
        private DBFUniqueIdClientInstructionProcessEx OwnerOf(ClientInstruction inst)
        {
            return RCInstructionOwners.TryGetValue(inst, out var owner) ? owner : this;
        }

        public enum AcctTypeEnum
        {
            Stock,
            Credit,
            Future,
            Option,
            Unknown
        }

        /// <summary>
        /// Creates the account's controller on first use under the map lock. If the constructor
        /// throws, the error is logged and null is returned, and callers treat null as no risk
        /// control for that call.
        /// </summary>
        private ClientOrderRC GetRC(string acctType, string acct)
        {
            // The key format must match the one the order-update handlers rebuild from strAcctType
            // and strAcct, e.g. acctType "Stock" and acct "1001" give "Stock_1001".
            var key = $"{acctType}_{acct}";
            ClientOrderRC rc = null;
            lock (RCMapLock)
            {
                if (!AcctToRCMap.TryGetValue(key, out rc))
                {
                    try
                    {
                        rc = new ClientOrderRC(acctType, acct);
                        AcctToRCMap[key] = rc;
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
        /// Being auto-reset, each wait consumes one signal, and several Sets made while a pass is
        /// running collapse into a single further pass.
        /// </summary>
        private AutoResetEvent _RCInstructionEvent = new AutoResetEvent(false);
        /// <summary>
        /// Ties the loop's start and stop to the base events, reports order and cancel callbacks to
        /// the account controllers, and subscribes to order updates either through the given
        /// orderUpdateProcess or through the global callback handler.
        /// </summary>
        public DBFUniqueIdClientInstructionProcessEx(string corrType, string corrId, IClientInstructionInput instructionInput, ClientOrderUpdateProcess orderUpdateProcess = null)
            : base(corrType, corrId, instructionInput, orderUpdateProcess)
        {
            this.StartEvent += (sender, e) =>
            {
                // Each start launches a new loop task.
                this.RunRCProcess();
            };

            this.StopedEvent += (sender, e) =>
            {
                // Wakes the waiting loop so it sees IsStoped and exits; without it the loop would
                // stay blocked in WaitOne.
                _RCInstructionEvent.Set();
            };

            OrderCBEvent += (ret, order) =>
            {
                // GetRC may create the controller here if this account has none yet.
                var rc = GetRC(order.AcctType, order.Account);
                if (rc == null || !rc.IsRCEnable)
                {
                    return;
                }

                // Every callback on an enabled controller records OrderRR; then exactly one of
                // failure, success or pending is recorded.
                rc.OrderRR();
                if (!ret)
                {
                    rc.FailOrderRR();
                    return;
                }

                // The order update can arrive before this callback, in which case the update
                // handler has stored the number as succeeded or failed and it is settled here. If
                // it has not arrived, the number is left pending for that handler. Example: an
                // accepted update comes first and calls AddSuccessedOrderNo; this callback then
                // finds the number, removes it and records SuccessOrderRR.
                if (rc.ContainsSuccessedOrderNo(order.OrderNo))
                {
                    rc.RemoveSuccessedOrderNo(order.OrderNo);
                    rc.SuccessOrderRR();
                    return;
                }

                if (rc.ContainsFailedOrderNo(order.OrderNo))
                {
                    rc.RemoveFailedOrderNo(order.OrderNo);
                    rc.FailOrderRR();
                    return;
                }

                rc.AddTobeProcessedOrderNo(order.OrderNo);
            };

            this.CancelCBEvent += (ret, cancel) =>
            {
                var rc = GetRC(cancel.AcctType, cancel.Acct);
                if (rc == null || !rc.IsRCEnable)
                {
                    return;
                }

                // Every cancel callback records CancelRR for the order being cancelled; a failed
                // call also records FailCancelRR.
                rc.CancelRR(cancel.OrderNoToCancel);
                if (!ret)
                {
                    rc.FailCancelRR();
                }
            };

            // With a dedicated update process, this instance's handlers are attached directly to
            // it.
            if (orderUpdateProcess != null)
            {
                orderUpdateProcess.ProcessRCOrderUpdateEvent += OrderUpdateProcess_ProcessRCOrderUpdateEvent;
                orderUpdateProcess.ProcessRCCancelRejectEvent += OrderUpdateProcess_ProcessRCCancelRejectEvent;
            }
            else
            {
                // The set is static, so only the first instance per corrType built without
                // orderUpdateProcess subscribes to the global callbacks.
                if (_InitedRCOrderUpdatedCorrTypes.Add(corrType))
                {
                    // The global batch is filtered to the corrType captured here, so one
                    // subscription serves every instance of that corrType; the handlers only touch
                    // the static map.
                    CATSAsyncCallbackHandler.Singleton.OrderUpdated += (orderUpdates) =>
                    {
                        var rsts = orderUpdates.Where(x => x.m_strCorrType == corrType).ToList();
                        if (rsts != null && rsts.Count > 0)
                        {
                            OrderUpdateProcess_ProcessRCOrderUpdateEvent(rsts);
                        }
                    };
                    CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += (orderUpdates) =>
                    {
                        var canceRejectRsts = orderUpdates.Where(x => x.m_strCorrType == corrType).ToList();
                        if (canceRejectRsts != null && canceRejectRsts.Count > 0)
                        {
                            OrderUpdateProcess_ProcessRCCancelRejectEvent(canceRejectRsts);
                        }
                    };
                    _HasInitedProcessRCOrderUpdated = true;
                }
            }
        }

        static bool _HasInitedProcessRCOrderUpdated = false;
        /// <summary>
        /// corrTypes that already have a global update subscription; the set is never cleared, so
        /// those subscriptions last for the life of the process.
        /// </summary>
        static ISet<string> _InitedRCOrderUpdatedCorrTypes = new HashSet<string>();

        /// <summary>
        /// Settles each update against its account's controller. It only reads the map and never
        /// creates controllers, so updates for accounts that GetRC has not seen are ignored.
        /// </summary>
        private void OrderUpdateProcess_ProcessRCOrderUpdateEvent(List<CATSBizOrderUpdate> orderUpdates)
        {
            lock (RCMapLock)
            {
                // No controller exists yet, so no update can match one.
                if (AcctToRCMap.Count == 0)
                {
                    return;
                }
            }

            orderUpdates.ForEach(x =>
            {
                ClientOrderRC rc = null;
                lock (RCMapLock)
                {
                    AcctToRCMap.TryGetValue($"{x.strAcctType}_{x.strAcct}", out rc);
                }

                if (rc == null || !rc.IsRCEnable)
                {
                    return;
                }

                // Only rejects whose text starts with one of the two prefixes count as failures;
                // every other update, including other rejects, counts as a success.
                if (x.m_nStatus == (int)OrderStatus.Reject)
                {
                    if (x.m_strText.StartsWith(CATSBizBase.CatsRejectPrefix) || x.m_strText.StartsWith(CATSBizBase.CounterRejectPrefix))
                    {
                        // If the callback came first, the number is pending and is settled now;
                        // otherwise it is kept as failed for the callback to settle.
                        if (rc.ContainsTobeProcessedOrderNo(x.m_strOrderNo))
                        {
                            rc.FailOrderRR();
                            rc.RemoveTobeProcessedOrderNo(x.m_strOrderNo);
                        }
                        else
                        {
                            rc.AddFailedOrderNo(x.m_strOrderNo);
                        }
                        return;
                    }
                }

                // Same pairing as for rejects: settle a pending number now, or keep it as
                // succeeded until its callback arrives.
                if (rc.ContainsTobeProcessedOrderNo(x.m_strOrderNo))
                {
                    rc.SuccessOrderRR();
                    rc.RemoveTobeProcessedOrderNo(x.m_strOrderNo);
                }
                else
                {
                    rc.AddSuccessedOrderNo(x.m_strOrderNo);
                }
            });
        }

        private void OrderUpdateProcess_ProcessRCCancelRejectEvent(List<CATSBizOrderUpdate> orderUpdates)
        {
            orderUpdates.ForEach(x =>
            {
                ClientOrderRC rc = null;
                lock (RCMapLock)
                {
                    AcctToRCMap.TryGetValue($"{x.strAcctType}_{x.strAcct}", out rc);
                }

                if (rc == null || !rc.IsRCEnable)
                {
                    return;
                }

                // Cancel rejects whose text starts with CatsRejectPrefix are not counted; any
                // other reject, including one with CounterRejectPrefix, records FailCancelRR.
                if (!x.m_strText.StartsWith(CATSBizBase.CatsRejectPrefix))
                {
                    rc.FailCancelRR();
                }
            });
        }

        /// <summary>
        /// Each wake-up runs one draining pass, and a stop ends the loop. An exception is logged
        /// and shown to the user, and the loop then ends for good.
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
                        // Checked after every wake, so the Set from StopedEvent exits without
                        // another pass.
                        if (this.IsStoped)
                        {
                            break;
                        }
                        this.ProcessRCInstructions();
                    }
                    WHelper.AppendEventLog(LogLevel.Info, "DBFUniqueIdClientInstructionProcessEx RC Thread exit");
                }
                catch (Exception e)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "DBFUniqueIdClientInstructionProcessEx RC Thread Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                    if (Application.Current != null)
                    {
                        // The message box must run on the UI thread, so it is posted to the
                        // dispatcher; it is skipped when no WPF application is running.
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_AnExceptionOccurredInTheThreadProcessingTheClientTransaction", WordsType.Sentence)}{e.Message}", ResourcesHelper.GetResource("Res_Remind"));
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Raised after every pass with the number still queued across all controllers, not only
        /// this instance's.
        /// </summary>
        public event Action<int> WaitingEvent;

        private int _WaitingInstructionCount;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public int WaitingInstructionCount
        {
            get { return _WaitingInstructionCount; }
            set
            {
                if (_WaitingInstructionCount != value)
                {
                    _WaitingInstructionCount = value;
                    OnPropertyChanged("WaitingInstructionCount");
                }
            }
        }

        /// <summary>
        /// Each pass takes whatever every account's controller releases and hands each instruction
        /// to the instance that queued it. It repeats every 2 ms until no instruction is queued.
        /// After a stop, this instance's instructions still queued are logged as aborted and
        /// cleared.
        /// </summary>
        private void ProcessRCInstructions()
        {
            WHelper.AppendEventLog(LogLevel.Info, $"start to process rc dbf uniqueid instructions");
            // False on the first pass, so the speeding message is uploaded only when a later pass
            // still releases instructions after a pass that left some queued.
            var needWarn = false;
            while (true)
            {
                List<ClientOrderRC> rcs = null;
                lock (RCMapLock)
                {
                    // Copied under the lock so that Dequeue and the other controller calls run
                    // without holding the map lock.
                    rcs = AcctToRCMap.Values.Where(x => x != null).ToList();
                }
                var insts = new List<ClientInstruction>();
                foreach (var rc in rcs)
                {
                    // Dequeue returns whatever batch the controller releases now, or null; how
                    // many it releases is up to the controller.
                    var inst = rc.Dequeue();
                    if (inst != null)
                    {
                        insts.AddRange(inst);
                    }
                }
                // Grouping by owner sends each instruction through the instance that queued it, so
                // that instance's base and stop state apply. Example: A queued i1 and B queued i2;
                // A's loop dequeues both, then A handles [i1] and B handles [i2].
                foreach (var owned in insts.GroupBy(OwnerOf))
                {
                    owned.Key.ProcessDequeuedRCInstructions(owned.ToList());
                }

                if (needWarn && insts.Count > 0)
                {
                    lock (HasUploadUsageMessage)
                    {
                        var warnMesage = ResourcesHelper.GetResource("Res_CommissionSpeeding");
                        if (!HasUploadUsageMessage.Contains(warnMesage))
                        {
                            HasUploadUsageMessage.Add(warnMesage);
                            // The log line names only the account of the first released
                            // instruction.
                            ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{insts[0].AcctType}_{insts[0].Acct},{warnMesage},,");
                        }
                    }
                }

                // Only this instance's queued instructions are aborted; another instance's stay
                // queued for it.
                if (IsStoped)
                {
                    var abortList = new List<ClientInstruction>();
                    rcs.ForEach(x =>
                    {
                        abortList.AddRange(x.CopyRCInstructions().Where(i => OwnerOf(i) == this));
                        x.ClearRCInstructions(i => OwnerOf(i) == this);
                    });
                    LogAbortInstructions(abortList);
                }

                // Counts every instance's queued instructions, so this loop keeps polling while
                // another instance still has instructions waiting.
                WaitingInstructionCount = rcs.Sum(x => x.GetRCInstructionsCount());
                WaitingEvent?.Invoke(WaitingInstructionCount);

                if (WaitingInstructionCount == 0)
                {
                    break;
                }
                needWarn = true;
                // The 2 ms pause gives the controllers time to release more before the next pass.
                Thread.Sleep(2);
            }
            WHelper.AppendEventLog(LogLevel.Info, $"process rc dbf uniqueid instructions finish");
        }

        /// <summary>
        /// Sends dequeued instructions that this instance queued, through its own base and
        /// correlation id; once it has stopped they are logged as aborted instead.
        /// </summary>
        private void ProcessDequeuedRCInstructions(List<ClientInstruction> insts)
        {
            if (IsStoped)
            {
                LogAbortInstructions(insts);
                return;
            }
            base.OnProcessInstruction(insts);
        }

        private void LogAbortInstructions(IEnumerable<ClientInstruction> insts)
        {
            // Nothing is logged for null or empty input.
            if (insts == null || insts.Count() == 0)
            {
                return;
            }

            // Only what GetOrders extracts from the instructions is counted and listed, numbered
            // from 1.
            var orders = GetOrders(insts);
            WHelper.AppendEventLog(LogLevel.Info, $"rc abort dbf uniqueid {orders.Count()} orders because of user action");
            var ix = 1;
            foreach (var order in orders)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"{ix++}. {order.ToString()}");
            }
        }


        /// <summary>
        /// Splits the batch: instructions whose account has an enabled controller are queued and
        /// recorded as owned by this instance, and the rest go straight to the base in their
        /// original order. Example: [a(enabled), b(none), c(enabled)] queues a and c and sends [b]
        /// to the base.
        /// </summary>
        public override void OnProcessInstruction(List<ClientInstruction> instructions)
        {
            var rcInsts = new List<ClientInstruction>();
            foreach (var inst in instructions)
            {
                // GetRC creates the controller on first use, so from here on the account is in the
                // map that the update handlers read.
                var rc = GetRC(inst.AcctType, inst.Acct);
                if (rc == null || !rc.IsRCEnable)
                {
                    continue;
                }

                rcInsts.Add(inst);
                // The owner is recorded before Enqueue, so a loop that dequeues the instruction at
                // once already finds its owner instead of falling back to itself.
                RCInstructionOwners.AddOrUpdate(inst, this);
                rc.Enqueue(inst);
            }

            if (rcInsts.Count > 0)
            {
                _RCInstructionEvent.Set();

                if (rcInsts.Count < instructions.Count)
                {
                    // Only the part that was not queued is sent; when every instruction was
                    // queued, the base is not called here.
                    base.OnProcessInstruction(instructions.Where(x => !rcInsts.Contains(x)).ToList());
                }
            }
            else
            {
                base.OnProcessInstruction(instructions);
            }
        }

        /// <summary>
        /// Runs only after the base check passes. A null controller lets the order through.
        /// Disabled trading rejects it whether or not risk control is on. An enabled controller
        /// must pass OrderRC and then ExchangeRC. Each rejection sets ErrorMsg and raises a local
        /// alert.
        /// </summary>
        protected override bool PreProcessOrders(ClientOrder order)
        {
            if (base.PreProcessOrders(order))
            {
                var rc = GetRC(order.AcctType, order.Account);
                if (rc == null)
                {
                    return true;
                }

                if (!rc.IsTradeEnable)
                {
                    order.ErrorMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceSuffix)}{order.Account}({order.AcctType}){ResourcesHelper.GetResource("Res_DoNotHaveTheAuthorityToScanTransaction")}";
                    ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                    return false;
                }

                if (rc.IsRCEnable)
                {
                    var rcDesc = string.Empty;
                    // An OrderRC failure is also uploaded to the usage log, once per distinct
                    // description; an ExchangeRC failure only raises an alert.
                    if (!rc.OrderRC(out rcDesc))
                    {
                        order.ErrorMsg = !string.IsNullOrEmpty(rcDesc) ? rcDesc : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl");
                        ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                        lock (HasUploadUsageMessage)
                        {
                            if (!HasUploadUsageMessage.Contains(rcDesc))
                            {
                                HasUploadUsageMessage.Add(rcDesc);
                                ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{order.AcctType}_{order.Account},{rcDesc},,");
                            }
                        }
                        return false;
                    }

                    // The exchange is taken from the order's symbol.
                    if (!rc.ExchangeRC(WHelper.ExtractExchange(order.Symbol), out rcDesc))
                    {
                        order.ErrorMsg = !string.IsNullOrEmpty(rcDesc) ? $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceSuffix)}{order.Account}({order.AcctType}){rcDesc}" : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl");
                        ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Same shape as PreProcessOrders, but CancelRC checks the order number being cancelled,
        /// and there is no exchange check.
        /// </summary>
        protected override bool PreProcessCancels(ClientCancel cancel)
        {
            if (base.PreProcessCancels(cancel))
            {
                var rc = GetRC(cancel.AcctType, cancel.Acct);
                if (rc == null)
                {
                    return true;
                }

                if (!rc.IsTradeEnable)
                {
                    cancel.ErrorMsg = $"{ResourcesHelper.GetResource("Res_AccountNo", WordsType.SpaceSuffix)}{cancel.Acct}({cancel.AcctType}){ResourcesHelper.GetResource("Res_DoNotHaveTheAuthorityToScanTransaction")}";
                    ClientAlertManager.Singleton.AppendLocalAlert(cancel.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                    return false;
                }

                if (rc.IsRCEnable)
                {
                    var rcDesc = string.Empty;
                    if (!rc.CancelRC(cancel.OrderNoToCancel, out rcDesc))
                    {
                        cancel.ErrorMsg = !string.IsNullOrEmpty(rcDesc) ? rcDesc : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl");
                        ClientAlertManager.Singleton.AppendLocalAlert(cancel.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                        lock (HasUploadUsageMessage)
                        {
                            if (!HasUploadUsageMessage.Contains(rcDesc))
                            {
                                HasUploadUsageMessage.Add(rcDesc);
                                ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{cancel.AcctType}_{cancel.Acct},{rcDesc},,");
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
}
