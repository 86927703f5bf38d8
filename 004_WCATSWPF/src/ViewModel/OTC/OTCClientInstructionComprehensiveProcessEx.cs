/*
 * Adds per-account risk control on top of the base instruction processor. Instructions for
 * accounts whose risk-control object is enabled are queued in that object instead of being sent. A
 * background loop, started with the processor, drains those queues in passes and hands each
 * dequeued instruction back to the instance that queued it, which sends it through the base path.
 * Each order or cancel is first checked against the account's trade permission and risk-control
 * limits, and client callbacks and push updates feed success and failure counts back into the same
 * object. The risk-control objects, their map and the owner table are static, so every instance
 * sees and drains the same queues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Trade.ClientTrade;

namespace WCATSWPF.ViewModel.OTC
{
    public class OTCClientInstructionComprehensiveProcessEx : OTCClientInstructionProcess
    {
        // 是否已经挂载风控报单反馈处理函数
        private static bool _HasInitedProcessRCOrderUpdated = false;
        // 已经挂载风控报单反馈处理函数的账号类型
        private static ISet<string> _InitedRCOrderUpdatedCorrTypes = new HashSet<string>();

        /// <summary>
        /// Guards every read and write of AcctToRCMap; callers take one lookup or a snapshot under
        /// it and call the rc methods, apart from its constructor, outside the lock.
        /// </summary>
        private static object RCMapLock { get; set; } = new object();
        /// <summary>
        /// Shared by every instance and keyed by "acctType_acct"; nothing is stored when
        /// construction fails, so that account is retried on its next lookup.
        /// </summary>
        private static Dictionary<string, OTCClientOrderRC> AcctToRCMap = new Dictionary<string, OTCClientOrderRC>();
        /// <summary>
        /// Risk-control messages already written to the usage log, checked and filled under a lock
        /// on the set itself, so each distinct message is logged once per process across all
        /// instances and all three call sites.
        /// </summary>
        private static ISet<string> HasUploadUsageMessage { get; set; } = new HashSet<string>();
        /// <summary>
        /// The instance that queued each throttled instruction. The queues sit in the shared rc
        /// objects, so whichever instance's thread dequeues an instruction hands it to this one.
        /// </summary>
        private static ConditionalWeakTable<OTCClientInstruction, OTCClientInstructionComprehensiveProcessEx> RCInstructionOwners = new ConditionalWeakTable<OTCClientInstruction, OTCClientInstructionComprehensiveProcessEx>();

        /// <summary>
        /// An instruction that was never registered falls back to the calling instance, so grouping
        /// in ProcessRCInstructions always gets an instance to send through.
        /// </summary>
        private OTCClientInstructionComprehensiveProcessEx OwnerOf(OTCClientInstruction inst)
        {
            return RCInstructionOwners.TryGetValue(inst, out var owner) ? owner : this;
        }

        public enum AcctTypeEnum : int
        {
            Stock = 0,
            Credit = 1,
            Future = 2,
            Option = 3,
            Unknown = 4,
        }

        /// <summary>
        /// Creates the account's rc object on first use inside the map lock, so two threads cannot
        /// build two objects for one key; for example acctType "S" and acct "1001" give the key
        /// "S_1001". A constructor exception is logged and null is returned, and callers treat null
        /// as no risk control for that account.
        /// </summary>
        private OTCClientOrderRC GetRC(string acctType, string acct)
        {
            string mapKey = acctType + "_" + acct;
            OTCClientOrderRC rc = null;
            lock (RCMapLock)
            {
                if (!AcctToRCMap.TryGetValue(mapKey, out rc))
                {
                    try
                    {
                        rc = new OTCClientOrderRC(acctType, acct);
                        AcctToRCMap[mapKey] = rc;
                    }
                    catch (Exception e)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "OTCClientOrderRC Create Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// 构造代处理类对象
        /// </summary>
        /// <param name="corrType">当前代处理对象账号类型，对应C++层的sCorrType_，C#层的CATSBizOrderUpdate.m_strCorrType</param>
        /// <param name="corrId">当前代处理对象账号名称，对应C++层的sCorrId_，C#层的CATSBizOrderUpdate.m_strCorrId</param>
        /// <param name="instructionInput">指令输入源对象</param>
        /// <param name="orderUpdateProcess">报单主推处理类对象，只有主无法创建多个CATSAsyncCallbackHandler时（如管理端客户端监控）才不为空</param>
        public OTCClientInstructionComprehensiveProcessEx(string corrType, string corrId, IOTCClientInstructionInput instructionInput,
            ClientOrderUpdateProcess orderUpdateProcess = null) : base(corrType, corrId, instructionInput, orderUpdateProcess)
        {
            // The base engine raises StartEvent on its worker task, so the drain thread starts
            // once for each RunProcess call.
            StartEvent += (sender, e) =>
            {
                // 启用报撤单消息线程
                RunRCProcess();
            };
            // By the time StopedEvent fires IsStoped is already true, so the woken drain loop
            // breaks instead of running another pass.
            StopedEvent += (sender, e) =>
            {
                // 结束报撤单消息线程
                _RCInstructionEvent.Set();
            };

            // The client callback for an order and its push update can arrive in either order, and
            // the three order-number sets in rc let whichever arrives second settle the outcome. A
            // failed submission counts as a failure at once. Otherwise an earlier push decides
            // between success and an exchange rejection, and with no push yet the number is parked
            // as pending for OrderUpdateProcess_ProcessRCOrderUpdateEvent to settle.
            OrderCBEvent += (ret, order) =>
            {
                OTCClientOrderRC rc = GetRC(order.AcctType, order.Account);
                if (rc != null && rc.IsRCEnable)
                {
                    // 记录报单客户端提交数量，放到代处理线程持锁外
                    rc.OrderRR(1);

                    // 报单时发生错误
                    if (!ret)
                    {
                        rc.FailOrderRR(1);
                    }
                    else if (rc.ContainsSuccessedOrderNo(order.OrderNo))
                    {
                        // 已主推成功
                        rc.RemoveSuccessedOrderNo(order.OrderNo);
                        rc.SuccessOrderRR(1);
                    }
                    else if (rc.ContainsFailedOrderNo(order.OrderNo))
                    {
                        // 已主推失败，交易所拒绝
                        rc.RemoveFailedOrderNo(order.OrderNo);
                        rc.FailOrderRR(1);
                    }
                    else
                    {
                        rc.AddTobeProcessedOrderNo(order.OrderNo);
                    }
                }
            };
            // Cancels are counted by target order number, and only failures are recorded here;
            // cancel reject pushes add further failures through
            // OrderUpdateProcess_ProcessRCCancelRejectEvent.
            CancelCBEvent += (ret, cancel) =>
            {
                OTCClientOrderRC rc = GetRC(cancel.AcctType, cancel.Acct);
                if (rc != null && rc.IsRCEnable)
                {
                    // 记录撤单客户端提交数量，放到代处理线程持锁外
                    rc.CancelRR(cancel.OrderNoToCancel);

                    // 撤单时发生错误
                    if (!ret)
                    {
                        rc.FailCancelRR(1);
                    }
                }
            };

            // When an update process is passed in, every instance subscribes to its risk-control
            // events. Otherwise only the first instance of each corrType subscribes to the
            // singleton, because Add on the static set returns false for repeats. Since the rc
            // objects are shared, a second subscription would count every push twice.
            if (orderUpdateProcess != null)
            {
                orderUpdateProcess.ProcessRCOrderUpdateEvent += OrderUpdateProcess_ProcessRCOrderUpdateEvent;
                orderUpdateProcess.ProcessRCCancelRejectEvent += OrderUpdateProcess_ProcessRCCancelRejectEvent;
            }
            else if (_InitedRCOrderUpdatedCorrTypes.Add(corrType))
            {
                //多个CATSAsyncCallbackHandler时，每个Model都报能收到主推，这些Model都需要处理OrderUpdatedLiveProcess_ProcessRCOrderUpdateEvent，并且事件入口需要过滤。
                CATSAsyncCallbackHandler.Singleton.OrderUpdated += (orderUpdates) =>
                {
                    // The singleton raises every update to every subscriber, so each corrType's
                    // handler keeps only its own updates and each update is counted once.
                    var myOrderUpdates = orderUpdates.Where(x => x.m_strCorrType == corrType).ToList();
                    if (myOrderUpdates != null && myOrderUpdates.Count > 0)
                    {
                        OrderUpdateProcess_ProcessRCOrderUpdateEvent(myOrderUpdates);
                    }
                };
                CATSAsyncCallbackHandler.Singleton.OrderUpdateCancelRejected += (orderUpdates) =>
                {
                    var myOrderUpdates = orderUpdates.Where(x => x.m_strCorrType == corrType).ToList();
                    if (myOrderUpdates != null && myOrderUpdates.Count > 0)
                    {
                        OrderUpdateProcess_ProcessRCCancelRejectEvent(myOrderUpdates);
                    }
                };
                _HasInitedProcessRCOrderUpdated = true;
            }
        }

        /// <summary>
        /// 处理报单主推事件的发生
        /// </summary>
        /// <param name="orderUpdates"></param>
        private void OrderUpdateProcess_ProcessRCOrderUpdateEvent(List<CATSBizOrderUpdate> orderUpdates)
        {
            // A cheap exit when no account has an rc object yet, so the batch costs one lock
            // instead of one lock per update.
            lock (RCMapLock)
            {
                if (AcctToRCMap.Count == 0)
                {
                    // 当前批次代处理实例对象不包含风控账号
                    return;
                }
            }
            // Inside this lambda, return only moves on to the next update.
            orderUpdates.ForEach(x =>
            {
                OTCClientOrderRC rc = null;
                lock (RCMapLock)
                {
                    AcctToRCMap.TryGetValue(x.strAcctType + "_" + x.strAcct, out rc);
                }
                // 当前账号存在报撤单风控信息
                if (rc != null && rc.IsRCEnable)
                {
                    // 交易所拒绝
                    if (x.m_nStatus == (int)OrderStatus.Reject && (x.m_strText.StartsWith(CATSBizBase.CatsRejectPrefix) || x.m_strText.StartsWith(CATSBizBase.CounterRejectPrefix)))
                    {
                        // Only rejects whose text starts with the CATS or counter prefix count as
                        // failed submissions. If OrderCBEvent already ran, the failure is counted
                        // now; otherwise the number waits in the failed set for OrderCBEvent to
                        // count it.
                        if (rc.ContainsTobeProcessedOrderNo(x.m_strOrderNo))
                        {
                            //到达客户端之前已经报单
                            rc.FailOrderRR(1);
                            //已经处理了，可以删掉
                            rc.RemoveTobeProcessedOrderNo(x.m_strOrderNo);
                            return;
                        }
                        else
                        {
                            //可以记录下来，等待下一批报单
                            rc.AddFailedOrderNo(x.m_strOrderNo);
                            return;
                        }
                    }
                    // Any update not caught above, including rejects without those prefixes, is
                    // counted as a successful submission. It is counted now if the callback is
                    // pending; otherwise it is recorded for OrderCBEvent.
                    if (rc.ContainsTobeProcessedOrderNo(x.m_strOrderNo))
                    {
                        //第一个报单主推作为报单请求反馈
                        rc.SuccessOrderRR(1);
                        rc.RemoveTobeProcessedOrderNo(x.m_strOrderNo);
                    }
                    else
                    {
                        //报单回调还没有到客户端，等待报单请求反馈
                        rc.AddSuccessedOrderNo(x.m_strOrderNo);
                    }
                }
            });
        }

        /// <summary>
        /// 处理撤单拒绝主推事件的发生
        /// </summary>
        /// <param name="orderUpdates"></param>
        private void OrderUpdateProcess_ProcessRCCancelRejectEvent(List<CATSBizOrderUpdate> orderUpdates)
        {
            // On an enabled account, every cancel reject is counted as a failed cancel except one
            // whose text starts with the CATS prefix.
            orderUpdates.ForEach(x =>
            {
                OTCClientOrderRC rc = null;
                lock (RCMapLock)
                {
                    AcctToRCMap.TryGetValue(x.strAcctType + "_" + x.strAcct, out rc);
                }
                // 当前账号存在报撤单风控信息,并且非未知错误1001
                if (rc != null && rc.IsRCEnable && !x.m_strText.StartsWith(CATSBizBase.CatsRejectPrefix))
                {
                    // 错误的撤单
                    rc.FailCancelRR(1);
                }
            });
        }

        #region 响应报撤单消息相关函数
        /// <summary>
        /// Auto-reset, so several Set calls made while the drain thread is busy collapse into one
        /// wake-up. That is enough because ProcessRCInstructions keeps looping until every queue is
        /// empty.
        /// </summary>
        private AutoResetEvent _RCInstructionEvent = new AutoResetEvent(false);

        /// <summary>
        /// 启动线程处理风控报撤单
        /// </summary>
        public void RunRCProcess()
        {
            // An exception ends this loop for good. It is logged and shown to the user through the
            // WPF dispatcher, and nothing here restarts the task.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (true)
                    {
                        _RCInstructionEvent.WaitOne();
                        // Checked after each wake-up, so a stop signal exits without another drain
                        // pass.
                        if (IsStoped)
                        {
                            break;
                        }

                        ProcessRCInstructions();
                    }
                    WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionComprehensiveProcessEx RC Thread exit");
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionComprehensiveProcessEx RC Thread Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);

                    // 使用Dispatcher的委托方法在GUI线程调用WPF窗口
                    if (System.Windows.Application.Current != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AnExceptionOccurredInTheThreadProcessingTheClientTransaction", WordsType.Duplicate) + ex.Message, ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.OK);
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Raised on the drain thread after every pass, even when the count is unchanged. It
        /// carries the number of instructions still queued across all accounts, including those
        /// queued by other instances.
        /// </summary>
        public event Action<int> WaitingEvent;
        private int _WaitingInstructionCount = 0;
        public int WaitingInstructionCount
        {
            get
            {
                return _WaitingInstructionCount;
            }
            set
            {
                // PropertyChanged fires only on a real change, unlike WaitingEvent.
                if (_WaitingInstructionCount != value)
                {
                    _WaitingInstructionCount = value;
                    OnPropertyChanged("WaitingInstructionCount");
                }
            }
        }

        /// <summary>
        /// 处理风控报撤单消息
        /// </summary>
        private void ProcessRCInstructions()
        {
            WHelper.AppendEventLog(LogLevel.Info, "start to process rc instructions");
            // Marks the passes after the first, so the usage log records throttling only when
            // instructions were still being dequeued after the first pass.
            bool notFirst = false;
            while (true)
            {
                //需要先启动线程排队，取的时候确定意图
                //RC的线程中不要调用CATSBiz的东西
                List<OTCClientOrderRC> rcs = null;
                lock (RCMapLock)
                {
                    // The snapshot covers every account's rc object, not only those this instance
                    // created, so one instance's thread can send instructions that another
                    // instance queued.
                    rcs = AcctToRCMap.Values.Where(x => x != null).ToList();
                }
                List<OTCClientInstruction> queuedInsts = new List<OTCClientInstruction>();
                foreach (var rc in rcs)
                {
                    // A null result just means nothing came from that account on this pass.
                    var peekInsts = rc.Dequeue();
                    if (peekInsts != null)
                    {
                        queuedInsts.AddRange(peekInsts);
                    }
                }
                //然后输出。
                // Each instruction goes out through the instance that queued it.
                foreach (var owned in queuedInsts.GroupBy(OwnerOf))
                {
                    // Sending is split by owner, so each batch goes through its own instance's
                    // base path and stop state. For example, three dequeued instructions, two from
                    // instance A and one from B, become two calls.
                    owned.Key.ProcessDequeuedRCInstructions(owned.ToList());
                }

                //风控埋点
                if (notFirst && queuedInsts.Count > 0)
                {
                    string rcMsg = ResourcesHelper.GetResource("Res_CommissionSpeeding");
                    //这条信息没有出现过
                    lock (HasUploadUsageMessage)
                    {
                        if (!HasUploadUsageMessage.Contains(rcMsg))
                        {
                            HasUploadUsageMessage.Add(rcMsg);
                            // Only the first dequeued instruction's account is written; the Count
                            // check above guarantees that one exists.
                            ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{queuedInsts[0].AcctType}_{queuedInsts[0].Acct},{rcMsg},,");
                        }
                    }
                }

                // On stop, this instance's instructions still held are logged and dropped; another
                // instance's stay queued for it.
                if (IsStoped)
                {
                    List<OTCClientInstruction> abortList = new List<OTCClientInstruction>();
                    rcs.ForEach(x =>
                    {
                        abortList.AddRange(x.CopyRCInstructions().Where(i => OwnerOf(i) == this));
                        // Copying before clearing is what lets the removed instructions still be
                        // logged, and both steps keep only this instance's instructions.
                        x.ClearRCInstructions(i => OwnerOf(i) == this);
                    });
                    LogAbortInstructions(abortList);
                }
                // The loop ends only when the queues of every account are empty. While any
                // instruction waits, this thread keeps cycling.
                WaitingInstructionCount = rcs.Sum(x => x.GetRCInstructionsCount());
                WaitingEvent?.Invoke(WaitingInstructionCount);
                if (WaitingInstructionCount == 0)
                {
                    break;
                }
                notFirst = true;
                // The 2 ms pause between passes keeps the loop from spinning while instructions
                // are still waiting.
                Thread.Sleep(2);
            }
            WHelper.AppendEventLog(LogLevel.Info, "process rc instructions finish");
        }


        /// <summary>
        /// Sends instructions this instance queued through its own base; once it has stopped they
        /// are logged as aborted instead.
        /// </summary>
        private void ProcessDequeuedRCInstructions(List<OTCClientInstruction> insts)
        {
            if (IsStoped)
            {
                LogAbortInstructions(insts);
                return;
            }
            base.OnProcessInstruction(insts);
        }

        /// <summary>
        /// Writes a header with the order count from GetOrders, then each order numbered from 1. A
        /// null or empty input writes nothing.
        /// </summary>
        private void LogAbortInstructions(IEnumerable<OTCClientInstruction> insts)
        {
            if (insts == null || insts.Count() == 0)
            {
                return;
            }
            var orders = GetOrders(insts);
            WHelper.AppendEventLog(LogLevel.Info, "rc abort {0} orders because of user action", orders.Count());
            int i = 1;
            foreach (var order in orders)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"{i++}. {order.ToString()}");
            }
        }

        /// <summary>
        /// Splits a batch. Instructions whose account has risk control enabled are recorded as
        /// owned by this instance and queued in that account's rc object, and the rest go straight
        /// to the base path. For example, with three instructions of which two are on an enabled
        /// account, two are queued, the drain thread is woken and one is sent at once. Directly
        /// sent instructions can therefore go out ahead of queued ones from the same batch.
        /// </summary>
        public override void OnProcessInstruction(List<OTCClientInstruction> instructions)
        {
            List<OTCClientInstruction> rcInsts = new List<OTCClientInstruction>();
            foreach (var inst in instructions)
            {
                OTCClientOrderRC rc = GetRC(inst.AcctType, inst.Acct);
                if (rc != null && rc.IsRCEnable)
                {
                    rcInsts.Add(inst);
                    // The owner is registered before Enqueue because the drain thread may dequeue
                    // the instruction at once and would otherwise fall back to its own instance.
                    RCInstructionOwners.AddOrUpdate(inst, this);
                    rc.Enqueue(inst);
                }
            }
            // 处理完报撤单消息队列后，剩余的代处理消息入队
            if (rcInsts.Count > 0)
            {
                _RCInstructionEvent.Set();
                if (rcInsts.Count < instructions.Count)
                {
                    // The filter keeps the untouched instructions in their original batch order.
                    base.OnProcessInstruction(instructions.Where(x => !rcInsts.Contains(x)).ToList());
                }
            }
            else // 直接处理代处理消息队列
            {
                base.OnProcessInstruction(instructions);
            }
        }
        #endregion

        /// <summary>
        /// Runs the base checks first and the account's risk control after them. A missing rc
        /// object lets the order through. A trade-disabled account is refused even when risk
        /// control itself is off. Each risk-control refusal sets ErrorMsg and raises a local alert.
        /// </summary>
        protected override bool PreProcessOrders(ClientOrder order)
        {
            if (base.PreProcessOrders(order))
            {
                // 预交易风控如下
                OTCClientOrderRC rc = GetRC(order.AcctType, order.Account);
                if (rc == null) 
                {
                    return true;
                }

                // 预交易登录风控1
                if (!rc.IsTradeEnable)
                {
                    order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo", WordsType.Space) + order.Account + "(" + order.AcctType + ")" + ResourcesHelper.GetResource("Res_DoNotHaveTheAuthorityToScanTransaction");
                    ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                    return false;
                }

                if (rc.IsRCEnable)
                {
                    // 预交易扫单风控0
                    string rcMsg = string.Empty;
                    if (!rc.OrderRC(out rcMsg))
                    {
                        // When OrderRC fails without a message, the generic risk-control text is
                        // shown instead.
                        order.ErrorMsg = !string.IsNullOrEmpty(rcMsg) ? rcMsg : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl");
                        ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                        lock (HasUploadUsageMessage)
                        {
                            if (!HasUploadUsageMessage.Contains(rcMsg))
                            {
                                HasUploadUsageMessage.Add(rcMsg);
                                ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{order.AcctType}_{order.Account},{rcMsg},,");
                            }
                        }
                        return false;
                    }

                    // 预交易扫单风控1
                    if (!rc.ExchangeRC(WHelper.ExtractExchange(order.Symbol), out rcMsg))
                    {
                        // The exchange is taken from the order's symbol. Unlike an OrderRC
                        // failure, this refusal is not written to the usage log, and its message
                        // is prefixed with the account.
                        order.ErrorMsg = !string.IsNullOrEmpty(rcMsg) ?
                            ResourcesHelper.GetResource("Res_AccountNo", WordsType.Space) + order.Account + "(" + order.AcctType + ")" + rcMsg : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl");
                        ClientAlertManager.Singleton.AppendLocalAlert(order.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                        return false;
                    }
                }
                
                return true;
            }
            return false;
        }
        /// <summary>
        /// Mirrors PreProcessOrders for cancels: base checks, then the trade permission, then
        /// CancelRC on the target order number. A missing rc object lets the cancel through.
        /// </summary>
        protected override bool PreProcessCancels(ClientCancel cancel)
        {
            if (base.PreProcessCancels(cancel))
            {
                // 预交易风控如下
                OTCClientOrderRC rc = GetRC(cancel.AcctType, cancel.Acct);
                if (rc == null)
                {
                    return true;
                }

                // 预交易登录风控1
                if (!rc.IsTradeEnable)
                {
                    cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo", WordsType.Space) + cancel.Acct + "(" + cancel.AcctType + ")" + ResourcesHelper.GetResource("Res_DoNotHaveTheAuthorityToScanTransaction");
                    ClientAlertManager.Singleton.AppendLocalAlert(cancel.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                    return false;
                }
                
                if (rc.IsRCEnable)
                {
                    // 预交易扫单风控2
                    string rcMsg = string.Empty;
                    if (!rc.CancelRC(cancel.OrderNoToCancel, out rcMsg))
                    {
                        cancel.ErrorMsg = !string.IsNullOrEmpty(rcMsg) ? rcMsg : ResourcesHelper.GetResource("Res_TriggeredClientTransactionRiskControl");
                        ClientAlertManager.Singleton.AppendLocalAlert(cancel.ErrorMsg, ResourcesHelper.GetResource("Res_RiskControlOfSweepTransaction"));
                        lock (HasUploadUsageMessage)
                        {
                            if (!HasUploadUsageMessage.Contains(rcMsg))
                            {
                                HasUploadUsageMessage.Add(rcMsg);
                                ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_ClientOrderRC, "", "", $",,{cancel.AcctType}_{cancel.Acct},{rcMsg},,");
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
