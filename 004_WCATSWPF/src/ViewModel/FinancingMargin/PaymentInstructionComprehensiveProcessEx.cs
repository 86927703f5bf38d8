/*
 * Adds rate control for each account on top of PaymentInstructionProcess. Incoming instructions
 * whose account has an enabled PaymentOrderRC are queued on that controller and a background task
 * is signalled; all other instructions go straight to the base processing. The task is started on
 * StartEvent. It drains the queues in rounds, passes each batch to the base, and sleeps 2 ms
 * between rounds until nothing is waiting. StopedEvent wakes the task so it can exit, and a stop
 * discards whatever is still queued. The controller can also refuse each order before it is sent,
 * and failed order callbacks are reported back to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class PaymentInstructionComprehensiveProcessEx : PaymentInstructionProcess
    {
        /// <summary>
        /// Auto-reset, so several Set calls made before the task waits count as one wake-up; that
        /// is enough because each wake-up drains every queue until it is empty.
        /// </summary>
        private System.Threading.AutoResetEvent _RCInstructionEvent = new System.Threading.AutoResetEvent(false);

        public PaymentInstructionComprehensiveProcessEx(IPaymentInstructionInput instructionInput,
            IPaymentInvalidInstructionWriter paymentInvalidInstructionWriter)
            : base(instructionInput, paymentInvalidInstructionWriter)
        {
            base.StartEvent += (sender, e) =>
            {
                RunRCProcess();
            };

            // Wakes the waiting task so it sees IsStoped and leaves its loop instead of blocking.
            base.StopedEvent += (sender, e) =>
            {
                this._RCInstructionEvent.Set();
            };

            base.OrderCBEvent += (ret, order) =>
            {
                PaymentOrderRC rc = GetRC(order.AcctType, order.Acct);
                // Only failed results (ret false) for accounts with rate control enabled are
                // passed to the controller.
                if (rc != null && rc.IsRCEnable && !ret)
                {
                    // 还款还息失败
                    rc.FailOrderRR(1);                    
                }
            };
        }

        public void RunRCProcess()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        this._RCInstructionEvent.WaitOne();

                        if (base.IsStoped)
                        {
                            break;
                        }

                        ProcessRCInstructions();
                    }
                    WHelper.AppendEventLog(LogLevel.Info, "PaymentInstructionComprehensiveProcessEx RC Thread exit");
                }
                catch (Exception e)
                {
                    // An exception ends the task, and queued instructions are not processed again
                    // until RunRCProcess is called again; the user is told through a message box
                    // on the UI thread when a WPF application is running.
                    WHelper.AppendEventLog(LogLevel.Info, "PaymentInstructionComprehensiveProcessEx RC Thread Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                    if (System.Windows.Application.Current != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show("处理限速的客户还款还息交易指令发生异常" + e.Message, 
                                ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.OK, true);
                        }));
                    }
                }
            });
        }

        public event Action<int> WaitingEvent;

        private int _WaitingInstructionCount = 0;
        public int WaitingInstructionCount
        {
            get
            {
                return this._WaitingInstructionCount;
            }
            // Raises the change notification only when the value differs, while WaitingEvent fires
            // on every drain round.
            set
            {
                if (this._WaitingInstructionCount != value)
                {
                    this._WaitingInstructionCount = value;
                    OnPropertyChanged("WaitingInstructionCount");
                }
            }
        }

        private static object RCMapLock { get; set; } = new object();
        /// <summary>
        /// Static, so every instance shares one controller per account; the key is acctType + "_" +
        /// acct, so type 1 and account 888 give 1_888.
        /// </summary>
        private static Dictionary<string, PaymentOrderRC> AcctToRCMap = new Dictionary<string, PaymentOrderRC>();
        private PaymentOrderRC GetRC(string acctType, string acct)
        {
            string key = acctType + "_" + acct;
            PaymentOrderRC rc = null;
            lock (PaymentInstructionComprehensiveProcessEx.RCMapLock)
            {
                if (!AcctToRCMap.TryGetValue(key, out rc))
                {
                    // If the controller constructor throws, nothing is cached and null is
                    // returned, so the next call tries again; callers treat null as no rate
                    // control.
                    try
                    {
                        rc = new PaymentOrderRC(acctType, acct);
                        AcctToRCMap[key] = rc;
                    }
                    catch (Exception e)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "PaymentOrderRC Create Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                    }
                }
            }
            return rc;
        }

        private void ProcessRCInstructions()
        {
            WHelper.AppendEventLog(LogLevel.Info, "start to process payment rc instructions");
            var hasSleeped = false;
            while (true)
            {
                List<PaymentOrderRC> rcList = null;
                lock (PaymentInstructionComprehensiveProcessEx.RCMapLock)
                {
                    // The snapshot is taken under the lock so the queues can be drained without
                    // holding it while other threads add controllers.
                    rcList = AcctToRCMap.Values.Where(x => x != null).ToList();
                }
                var retInsts = new List<PaymentInstruction>();
                foreach (var rc in rcList)
                {
                    var insts = rc.Dequeue();
                    if (insts != null)
                    {
                        retInsts.AddRange(insts);
                    }
                }

                base.OnProcessInstruction(retInsts);

                // hasSleeped becomes true after the first round, so this logs only when
                // instructions were still handed out after at least one 2 ms wait. The static set
                // limits the upload to once per message text for the process, and the entry uses
                // the first instruction's account.
                if (hasSleeped && retInsts.Count > 0)
                {
                    var usageMsg = ResourcesHelper.GetResource("Res_CommissionSpeeding");
                    lock (PaymentInstructionComprehensiveProcessEx.HasUploadUsageMessage)
                    {
                        if (!PaymentInstructionComprehensiveProcessEx.HasUploadUsageMessage.Contains(usageMsg))
                        {
                            PaymentInstructionComprehensiveProcessEx.HasUploadUsageMessage.Add(usageMsg);
                            ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "",
                                "", String.Format(",,{0}_{1},{2},,", retInsts[0].AcctType, retInsts[0].Acct, usageMsg));
                        }
                    }
                }

                // This round's batch has already been processed; only instructions still queued
                // are copied, cleared and logged as aborted.
                if (base.IsStoped)
                {
                    List<PaymentInstruction> abortList = new List<PaymentInstruction>();
                    rcList.ForEach(x =>
                    {
                        abortList.AddRange(x.CopyRCInstructions());
                        x.ClearRCInstructions();
                    });

                    // Log abort instructions
                    LogAbortInstructions(abortList);   
                }

                int waitingCount = rcList.Sum(x => x.GetRCInstructionsCount());
                this.WaitingInstructionCount = waitingCount;
                if (this.WaitingEvent != null)
                {
                    this.WaitingEvent(this.WaitingInstructionCount);
                }

                // Ends the drain when no controller holds instructions; the task then waits for
                // the next signal.
                if (waitingCount == 0)
                {
                    break;
                }

                hasSleeped = true;
                System.Threading.Thread.Sleep(2);
            }
            WHelper.AppendEventLog(LogLevel.Info, "process payment rc instructions finish");
        }

        private void LogAbortInstructions(IEnumerable<PaymentInstruction> insts)
        {
            if (insts == null || insts.Count() == 0)
            {
                return;
            }

            // Converts the aborted instructions to orders through the base so each one can be
            // logged, numbered from 1.
            var orders = base.GetOrders(insts);
            WHelper.AppendEventLog(LogLevel.Info, "payment rc abort {0} orders because of user action", orders.Count());
            int count = 1;
            foreach (var order in orders)
            {
                LogLevel logLevel = LogLevel.Info;
                WHelper.AppendEventLog(logLevel, $"{count++}. {order.ToString()}");
            }
        }

        #region Instruction Process
        public override void OnProcessInstruction(List<PaymentInstruction> instructions)
        {
            List<PaymentInstruction> rcInsts = new List<PaymentInstruction>();
            // Instructions for accounts with rate control enabled are queued on their controller
            // instead of being processed now.
            foreach (var inst in instructions)
            {
                var rc = GetRC(inst.AcctType, inst.Acct);
                if (rc != null && rc.IsRCEnable)
                {
                    rcInsts.Add(inst);
                    rc.Enqueue(inst);
                }
            }

            if (rcInsts.Count > 0)
            {
                this._RCInstructionEvent.Set();
                // Only the remaining instructions go to the base; Contains uses reference equality
                // because PaymentInstruction does not override Equals. If every instruction was
                // queued, the base is not called here.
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
        #endregion

        #region Preprocess
        protected override bool PreProcessOrders(PaymentOrder order)
        {
            // The base check runs first, and a missing controller does not block the order.
            if (base.PreProcessOrders(order))
            {
                var rc = GetRC(order.AcctType, order.Acct);
                if (rc == null)
                {
                    return true;
                }
                string msgKey = string.Empty;
                if (!rc.OrderRC(out msgKey))
                {
                    // A refusal with no message key falls back to the generic risk-control text;
                    // the usage upload below is keyed by msgKey, so it happens once per key for
                    // the whole process, the empty key included.
                    order.ErrorMsg = !string.IsNullOrEmpty(msgKey) ? msgKey : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl");
                    // 创建本地消息
                    ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, "还款还息扫单交易风控");

                    lock (PaymentInstructionComprehensiveProcessEx.HasUploadUsageMessage)
                    {
                        if (!PaymentInstructionComprehensiveProcessEx.HasUploadUsageMessage.Contains(msgKey))
                        {
                            PaymentInstructionComprehensiveProcessEx.HasUploadUsageMessage.Add(msgKey);
                            ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_PaymentOrderRC, "",
                                "", String.Format(",,{0}_{1},{2},,", order.AcctType, order.Acct, msgKey));
                        }
                    }
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Static set of messages already uploaded to the usage log, also used as the lock for
        /// checking and adding them.
        /// </summary>
        private static ISet<string> HasUploadUsageMessage { get; set; } = new HashSet<string>();
    }
}
