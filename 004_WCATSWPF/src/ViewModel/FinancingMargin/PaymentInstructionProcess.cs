/*
 * Drains repayment instructions on a background task started by RunProcess, turns each batch into
 * orders, validates them and sends each valid order as an asynchronous cash repayment request. The
 * per-order outcomes are then written through the invalid-instruction writer. Producers call
 * EnqueueInstruction, or the optional input source is polled on a timed wait. Both feed
 * _InstructionQueue, and _InstructionEvent wakes the loop. Every order's account is matched
 * against ValideAccounts, a list rebuilt from an account view created on the UI thread. Outcomes
 * collect in _ErrorQueue, including successes with code 0, and are drained after each batch.
 * PaymentInstructionRCQueue is a separate locked list that hands out instructions in the counts
 * its OrderRC allows.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 还款还息指令处理
    /// </summary>
    public class PaymentInstructionProcess : BindableBase
    {
        /// <summary>
        /// Built on the UI thread in the constructor; its CollectionChanged event rebuilds
        /// ValideAccounts.
        /// </summary>
        private ICollectionView ValideAccountsView { get; set; }
        /// <summary>
        /// Snapshot list of permitted accounts, replaced as a whole when the view changes rather
        /// than edited in place; PreProcessOrders reads it from the worker task.
        /// </summary>
        private List<ModelAccount> ValideAccounts { get; set; }
        /// <summary>
        /// Optional polled source; when its interval is positive, the run loop reads from it after
        /// every timed wait.
        /// </summary>
        private IPaymentInstructionInput InstructionInput { get; set; }
        /// <summary>
        /// Set to null by CloseWriter, after which the run loop stops writing outcomes.
        /// </summary>
        public IPaymentInvalidInstructionWriter PaymentInvalidInstructionWriter { get; private set; }

        #region Instruction Queue with Event

        /// <summary>
        /// Auto-reset, so one Set wakes the run loop once; EnqueueInstruction and StopProcess set
        /// it.
        /// </summary>
        private AutoResetEvent _InstructionEvent = new AutoResetEvent(false);
        private object _QueueLock = new object();
        /// <summary>
        /// Guarded by _QueueLock for every enqueue and for the run loop's copy-and-clear.
        /// </summary>
        private Queue<PaymentInstruction> _InstructionQueue = new Queue<PaymentInstruction>();
        /// <summary>
        /// Receives one entry per order outcome from whichever thread produced it;
        /// ConvertPaymentInstructionError drains it.
        /// </summary>
        private ConcurrentQueue<ErrorInstructionInfo> _ErrorQueue = new ConcurrentQueue<ErrorInstructionInfo>();
        private object _WriterLock = new object();

        #endregion Instruction Queue with Event
        #region Process Event

        private AutoResetEvent _ProcessEvent = new AutoResetEvent(false);

        #endregion Process Event


        public PaymentInstructionProcess(IPaymentInstructionInput instructionInput, IPaymentInvalidInstructionWriter paymentInvalidInstructionWriter)
        {
            InstructionInput = instructionInput;
            PaymentInvalidInstructionWriter = paymentInvalidInstructionWriter;

            // The account view is created and first read through the dispatcher, so this object
            // must be constructed while Application.Current exists.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ValideAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();
                ValideAccountsView.CollectionChanged += LoginedAccountsView_CollectionChanged;
                ValideAccounts = ValideAccountsView.Cast<ModelAccount>().ToList();
            });
        }

        #region 处理订单 回调事件

        /// <summary>
        /// 回调事件
        /// </summary>
        public event Action<IEnumerable<IPaymentOrder>> ProcessedOrdersEvent;

        /// <summary>
        /// 处理后的订单
        /// </summary>
        /// <param name="orders"></param>
        protected void NotifyProcessedOrders(IEnumerable<IPaymentOrder> orders)
        {
            if (null != orders)
            {
                ProcessedOrdersEvent?.Invoke(orders);
            }
        }
        private void LoginedAccountsView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ValideAccounts = ValideAccountsView.Cast<ModelAccount>().ToList();
        }

        #endregion

        #region 指令处理

        /// <summary>
        /// 处理指令
        /// </summary>
        /// <param name="instructions">处理的指令</param>
        public virtual void OnProcessInstruction(List<PaymentInstruction> instructions)
        {
            // Because ProcessOrders is async void, this call can return while requests are still
            // awaited; outcomes enqueued after that are written by a later pass of the run loop
            // that drains _ErrorQueue.
            var orders = GetOrders(instructions);
            ProcessOrders(orders);
        }

        /// <summary>
        /// 指令处理为订单
        /// </summary>
        /// <param name="pamentorders"></param>
        protected async void ProcessOrders(IEnumerable<PaymentOrder> pamentorders)
        {
            // Count() enumerates the sequence; each later loop over the same sequence enumerates
            // it again.
            if (null == pamentorders || pamentorders.Count() == 0)
            {
                return;
            }

            // Every order is checked against the account list first; a rejected order gets an
            // ErrorMsg and an error entry with code -1, and the filter below drops it.
            foreach (var item in pamentorders)
            {
                PreProcessOrders(item);
            }

            //验证订单的有效性
            List<PaymentOrder> valideorders = pamentorders.Where(order => string.IsNullOrEmpty(order.ErrorMsg)).ToList();

            // Orders are sent one at a time: each request is awaited before the next is sent.
            for (int i = 0; i < valideorders.Count; i++)
            {
                // CheckValue rewrites ErrorMsg, setting it to an empty string when the order
                // passes.
                if (CheckValue(valideorders[i]))
                {
                    // Runs after CheckValue, so the 50-item limits are counted on the
                    // ';'-separated form, while the request carries ',' separators.
                    ReplaceDelimiter(valideorders[i]);
                    CRetVal<CashRepaymentRspField> bizret = await CashRepayment(valideorders[i]);
                    if (0 == bizret.nRetCode)
                    {
                        // N2 gives two decimals with group separators under the current culture,
                        // e.g. 1234.5 becomes "1,234.50" under en-US; the credit-account path
                        // always returns 0, giving "0.00".
                        valideorders[i].ResultBalance = bizret.retVal.occurBalance.ToString("N2");
                    }
                    else
                    {
                        valideorders[i].ErrorMsg = bizret.sErrorMsg;
                    }

                    OrderCBEvent?.Invoke((0 == bizret.nRetCode), valideorders[i]);

                    // Successful orders are enqueued too, with code 0, so the writer records every
                    // checked order and not only failures.
                    EnqueuePaymentInstructionError(valideorders[i], bizret.nRetCode);
                }
                else
                {
                    // Failed validation: the combined message from CheckValue is recorded with
                    // code -1, no request is sent and OrderCBEvent is not raised.
                    EnqueuePaymentInstructionError(valideorders[i], -1);
                }

                // After every tenth order (i = 9, 19, ...) the thread pauses for 10 ms.
                if ((i + 1) % 10 == 0)
                {
                    Thread.Sleep(10);
                }
            }


            WHelper.AppendEventLog(LogLevel.Info, "PaymentInstructionProcess processed {0} orders", pamentorders.Count());
            int nCount = 1;
            // Logs and timestamps every order in the batch, including those rejected before
            // sending.
            foreach (var item in pamentorders)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"{nCount++}. {item.ToString()}");
                item.Time = DateTime.Now;

            }
            // Subscribers receive the full batch, rejected orders included, each carrying its
            // ErrorMsg or ResultBalance.
            ProcessedOrdersEvent?.Invoke(pamentorders);
        }

        /// <summary>
        /// 预处理订单
        /// </summary>
        /// <param name="order"></param>
        /// <returns>true: 成功并且下单，false：失败</returns>
        protected virtual bool PreProcessOrders(PaymentOrder order)
        {
            // An order passes only if an account matches both its number and its type exactly; the
            // three messages distinguish an empty number, an empty type and an unknown or
            // unauthorized pair.
            if (null == ValideAccounts.Find(x => x.Account == order.Acct && x.AcctType == order.AcctType))
            {
                if (string.IsNullOrEmpty(order.Acct))
                {
                    order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
                }
                else if (string.IsNullOrEmpty(order.AcctType))
                {
                    order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
                }
                else
                {
                    order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo") + order.Acct + "("+ order.AcctType+")" + ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized");
                }
                EnqueuePaymentInstructionError(order, -1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指令转订单
        /// </summary>
        /// <param name="instructions"></param>
        /// <returns></returns>
        protected List<PaymentOrder> GetOrders(IEnumerable<PaymentInstruction> instructions)
        {
            // A null input yields an empty list, which ProcessOrders treats as nothing to do.
            if (null == instructions)
            {
                return new List<PaymentOrder>();
            }
            WHelper.AppendEventLog(LogLevel.Info, "GetOrders valid count:{0}", instructions.Count());
            // Each instruction maps to exactly one order, in the same sequence.
            return instructions.Select(x => PaymentInstructionUtils.TranslateToOrder(x)).ToList();
        }

        /// <summary>
        /// 输入指令
        /// </summary>
        /// <param name="instructions"></param>
        public void EnqueueInstruction(IEnumerable<PaymentInstruction> instructions)
        {
            // The event is set only when at least one instruction was queued, so an empty call
            // does not wake the loop.
            if (EnqueueInstructionInternal(instructions))
            {
                _InstructionEvent.Set();
            }
        }

        private bool EnqueueInstructionInternal(IEnumerable<PaymentInstruction> instructions)
        {
            if (null != instructions && instructions.Count() > 0)
            {
                lock (_QueueLock)
                {
                    foreach (var item in instructions)
                    {
                        _InstructionQueue.Enqueue(item);
                    }
                }

                return true;
            }
            return false;
        }

        #endregion


        #region Process Function

        /// <summary>
        /// Raised from the worker task, not the UI thread, as is StopedEvent.
        /// </summary>
        public event EventHandler StartEvent;

        public event EventHandler StopedEvent;

        /// <summary>
        /// Set by StopProcess or by an exception in the run loop; the loop checks it only after a
        /// wake.
        /// </summary>
        protected bool IsStoped { get; private set; }

        /// <summary>
        /// 处理指令 线程
        /// </summary>
        public void RunProcess()
        {
            // The loop runs on a thread-pool task until it sees IsStoped or an exception ends it.
            var task = Task.Factory.StartNew(() =>
            {
                try
                {
                    StartEvent?.Invoke(this, new EventArgs());

                    // Each pass waits, optionally reads from the input source, stops if asked,
                    // takes the whole queue, processes it, then writes every queued outcome. With
                    // a positive interval, the wait ends on Set or on timeout: e.g. 500 gives a
                    // read about every half second when idle. Otherwise the loop waits for Set
                    // alone.
                    while (true)
                    {
                        // 从文件输入指令
                        if (InstructionInput != null && InstructionInput.RepaymentInputIntervalMillseconds > 0)
                        {
                            // 时间参数控制
                            _InstructionEvent.WaitOne(InstructionInput.RepaymentInputIntervalMillseconds);

                            // Read instructions are queued without setting the event; this same
                            // pass picks them up below.
                            EnqueueInstructionInternal(InstructionInput.ReadInstructions());
                        }
                        else
                        {
                            _InstructionEvent.WaitOne();
                        }


                        // Checked after the wait, so the Set from StopProcess ends the loop before
                        // another batch is taken; instructions still queued stay unprocessed.
                        if (IsStoped)
                        {
                            StopedEvent?.Invoke(this, new EventArgs());
                            break;
                        }

                        // 获取待处理指令列表
                        PaymentInstruction[] arrTemp = null;
                        // Copy and clear happen under one lock, so items enqueued meanwhile land
                        // in the emptied queue for the next pass.
                        lock (_QueueLock)
                        {
                            if (_InstructionQueue.Count > 0)
                            {
                                arrTemp = new PaymentInstruction[_InstructionQueue.Count];
                                _InstructionQueue.CopyTo(arrTemp, 0);
                                _InstructionQueue.Clear();
                            }
                        }

                        // 处理指令
                        if (null != arrTemp)
                        {
                            OnProcessInstruction(arrTemp.ToList());
                        }

                        // Drained on every pass, even when no batch was taken.
                        var convertedErrorLists = ConvertPaymentInstructionError();
                        if (PaymentInvalidInstructionWriter != null)
                        {
                            convertedErrorLists.ForEach(x => PaymentInvalidInstructionWriter.WritePaymentInstruction(x));
                        }
                    }

                    WHelper.AppendEventLog(LogLevel.Info, "PaymentInstructionInputEngine Thread exit");
                }
                catch (Exception ex)
                {
                    // Any exception ends the loop for good; the flag is set and StopedEvent is
                    // raised here because the normal exit path is skipped.
                    WHelper.AppendEventLog(LogLevel.Info, "PaymentInstructionInputEngine Thread Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);

                    IsStoped = true;
                    StopedEvent?.Invoke(this, new EventArgs());

                    // The notice is posted asynchronously to the UI thread, and only while an
                    // application exists.
                    if (null != Application.Current)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show("处理还款还息指令线程发生异常" + ex.Message, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true);
                        });
                    }
                }
            });
        }

        public void StopProcess()
        {
            // The flag is set before the event so that the woken loop sees it.
            IsStoped = true;
            _InstructionEvent.Set();
        }

        #endregion

        #region 发送请求
        /// <summary>
        /// Raised once per sent order, with true when the return code was 0.
        /// </summary>
        public event Action<bool, PaymentOrder> OrderCBEvent;

        /// <summary>
        /// Returns a task completed by the trade manager's callback. If the call throws
        /// CATSBizException, the task completes at once with code -1 and the exception text; other
        /// exceptions propagate to the caller. TrySetResult ignores any second completion.
        /// </summary>
        public Task<CRetVal<CashRepaymentRspField>> CashRepayment(PaymentOrder order)
        {
            TaskCompletionSource<CRetVal<CashRepaymentRspField>> tcs = new TaskCompletionSource<CRetVal<CashRepaymentRspField>>();
            // Account types accepted by IsA5CreditAcct go through SingleOrder with the amount as
            // the price and fixed side and type values; all others use the CashRepayment request.
            if (WHelper.IsA5CreditAcct(order.AcctType))
            {
                try
                {
                    SingleOrderField field = new SingleOrderField
                    {
                        acctType = order.AcctType,
                        acct = order.Acct,
                        symbol = string.Empty,
                        orderQty = 0,
                        tradeSide = "DRL",
                        orderType = "0",
                        orderPrice = order.OccurBalance,
                    };

                    // Any CashGroupProp other than "2" gives 0. Example: CashGroupProp "1",
                    // CompactId "C1", CompactIdStr "A,B", an empty PendfareIdStr and RepayType "0"
                    // give
                    // "spcashStatus=0|compactId=C1|compactIdStr=A,B|pendfareIdStr=|repayType=0".
                    if ("2" == order.CashGroupProp)
                    {
                        field.orderParam = "spcashStatus=1";
                    }
                    else
                    {
                        field.orderParam = "spcashStatus=0";
                    }

                    field.orderParam += $"|compactId={order.CompactId}|compactIdStr={order.CompactIdStr}|pendfareIdStr={order.PendfareIdStr}|repayType={order.RepayType}";

                    CATSBizManager.GetInstance().GetCatsTrdManager().SingleOrder(field, (ret) =>
                    {
                        // This path reports no balance, so a success yields occurBalance 0; the
                        // error text is kept only for non-zero codes.
                        var bizret = new CRetVal<CashRepaymentRspField>()
                        {
                            nRetCode = ret.nRetCode,
                            sErrorMsg = (0 == ret.nRetCode ? string.Empty : ret.sErrorMsg),
                            retVal = new CashRepaymentRspField() { occurBalance = 0 }
                        };

                        tcs.TrySetResult(bizret);

                    }, 0);
                }
                catch (CATSBizException e)
                {
                    CRetVal<CashRepaymentRspField> bizret = new CRetVal<CashRepaymentRspField>()
                    {
                        nRetCode = -1,
                        sErrorMsg = e.ToString(),
                        retVal = new CashRepaymentRspField() { occurBalance = 0 }
                    };

                    WHelper.AppendEventLog(LogLevel.Error, "Biz CashRepayment csv " + bizret.sErrorMsg);
                    tcs.TrySetResult(bizret);
                }
            }
            else
            {
                var reqField = new CashRepaymentReqField();
                reqField.acct = order.Acct;
                reqField.acctType = order.AcctType;
                reqField.cashgroupProp = order.CashGroupProp;
                reqField.moneyType = order.MoneyType;
                reqField.occurBalance = order.OccurBalance;
                reqField.payType = order.PayType;
                reqField.repayType = order.RepayType;
                reqField.compactId = order.CompactId;
                reqField.compactIdStr = order.CompactIdStr;
                reqField.pendfareIdStr = order.PendfareIdStr;

                try
                {
                    CATSBizManager.GetInstance().GetCatsTrdManager().CashRepayment(reqField, (ret) =>
                    {
                        // The manager's result, including its balance, is passed through
                        // unchanged.
                        tcs.TrySetResult(ret);
                    }, 0);
                }
                catch (CATSBizException e)
                {
                    CRetVal<CashRepaymentRspField> bizret = new CRetVal<CashRepaymentRspField>()
                    {
                        nRetCode = -1,
                        sErrorMsg = e.ToString(),
                        retVal = new CashRepaymentRspField() { occurBalance = 0 }
                    };

                    WHelper.AppendEventLog(LogLevel.Error, "Biz CashRepayment csv " + bizret.sErrorMsg);
                    tcs.TrySetResult(bizret);

                }

            }


            return tcs.Task;
        }

        #endregion

        #region 错误处理

        /// <summary>
        /// Records the order's current ResultBalance and ErrorMsg, so it must be called after those
        /// are set; a null order is ignored.
        /// </summary>
        public void EnqueuePaymentInstructionError(PaymentOrder paymentOrder, int code)
        {
            if (paymentOrder != null)
            {
                _ErrorQueue.Enqueue(new ErrorInstructionInfo
                {
                    Client_Id = paymentOrder.ClientId,
                    Occur_Balance = paymentOrder.ResultBalance,
                    Code = code.ToString(),
                    Message = paymentOrder.ErrorMsg
                });
            }
        }

        /// <summary>
        /// Takes every entry present while draining; entries added during the drain may be
        /// included.
        /// </summary>
        private List<PaymentInvalidInstructionItem> ConvertPaymentInstructionError()
        {
            List<PaymentInvalidInstructionItem> convertedLists = new List<PaymentInvalidInstructionItem>();
            ErrorInstructionInfo instruction = null;
            while (_ErrorQueue.TryDequeue(out instruction))
            {
                convertedLists.Add(new PaymentInvalidInstructionItem
                {
                    ClientId = instruction.Client_Id,
                    OccurBalance = instruction.Occur_Balance,
                    Code = instruction.Code,
                    Message = instruction.Message
                });
            }
            return convertedLists;
        }

        /// <summary>
        /// Holds an outcome between the worker's enqueue and the writer item; every property
        /// defaults to an empty string.
        /// </summary>
        private class ErrorInstructionInfo
        {
            public string Client_Id { get; set; } = string.Empty;

            public string Occur_Balance { get; set; } = string.Empty;

            public string Code { get; set; } = string.Empty;

            public string Message { get; set; } = string.Empty;
        }

        #endregion  错误处理

        #region Check Value

        /// <summary>
        /// Runs every check instead of stopping at the first failure, joins the messages with
        /// commas and drops trailing commas. Example: PayType "2" with MoneyType "1" yields the
        /// unsupported-category text, a comma, then the currency text. The string fields must be
        /// non-null, since their Length and Split are read directly.
        /// </summary>
        private bool CheckValue(PaymentOrder order)
        {
            bool isvalid = true;
            string resultMessage = "";
            //交易类型
            if (order.PayType != "0" && order.PayType != "1")
            {
                resultMessage += ResourcesHelper.GetResource("Res_ThisRepaymentCategoryIsNotCurrentlySupported") + ",";
                isvalid = false;
            }

            // Category "1" needs a contract number or a contract number string.
            if (order.PayType == "1" && string.IsNullOrEmpty(order.CompactId) && string.IsNullOrEmpty(order.CompactIdStr))
            {
                resultMessage += ResourcesHelper.GetResource("Res_ContractNumberAndContractNumberStringCannotBeEmpty") + ",";
                isvalid = false;
            }

            //操作类型
            if (order.PayType.Length > 1)
            {
                resultMessage += ResourcesHelper.GetResource("Res_RepaymentMethod") + ResourcesHelper.GetResource("Res_ExceedingFieldLength") + ",";
                isvalid = false;
            }

            //划拨类型
            if (order.RepayType.Length > 1)
            {
                resultMessage += ResourcesHelper.GetResource("Res_ReturnCategory") + ResourcesHelper.GetResource("Res_ExceedingFieldLength") + ",";
                isvalid = false;
            }

            //头寸性质
            if (order.CashGroupProp.Length > 1)
            {
                resultMessage += ResourcesHelper.GetResource("Res_PositionNature") + ResourcesHelper.GetResource("Res_ExceedingFieldLength") + ",";
                isvalid = false;
            }

            //币种
            if (order.MoneyType.Length > 1)
            {
                resultMessage += ResourcesHelper.GetResource("Res_MoneyType") + ResourcesHelper.GetResource("Res_ExceedingFieldLength") + ",";
                isvalid = false;
            }

            //还款金额
            if (order.OccurBalance <= 0d)
            {
                resultMessage += "还款金额必须大于0";
                isvalid = false;
            }

            //还款金额
            if (order.OccurBalance > double.MaxValue)
            {
                resultMessage += ResourcesHelper.GetResource("Res_RepaymentAmount") + ResourcesHelper.GetResource("Res_ExceedingTheMaximumValue");
                isvalid = false;
            }

            //合约编号
            if (order.CompactId.Length > 100)
            {
                resultMessage += ResourcesHelper.GetResource("Res_ContractNo") + ResourcesHelper.GetResource("Res_ExceedingFieldLength") + ",";
                isvalid = false;
            }

            //合约编号
            if (order.CompactIdStr.Length > 4000)
            {
                resultMessage += ResourcesHelper.GetResource("Res_ContractNoString") + ResourcesHelper.GetResource("Res_ExceedingFieldLength") + ",";
                isvalid = false;
            }

            // Counts the separated items: "a;b" gives 2 and an empty string gives 1, so 51 or more
            // items fail.
            if (order.CompactIdStr.Split(';').Count() > 50)
            {
                resultMessage += "合约数量不能超过50,";
                isvalid = false;
            }
            //待扣收费用编号
            if (order.PendfareIdStr.Length > 4000)
            {
                resultMessage += ResourcesHelper.GetResource("Res_PendingDeductionFeeFlowString") + ResourcesHelper.GetResource("Res_ExceedingFieldLength") + ",";
                isvalid = false;
            }

            if (order.PendfareIdStr.Split(';').Count() > 50)
            {
                resultMessage += "待扣收费用数量不能超过50,";
                isvalid = false;
            }

            if (order.CashGroupProp != "1" && order.CashGroupProp != "2")
            {
                resultMessage += "不支持该头寸性质,";
                isvalid = false;
            }

            if (order.MoneyType != "0")
            {
                resultMessage += "目前只支持人民币,";
                isvalid = false;
            }


            // Even a passing order gets ErrorMsg set, to an empty string.
            order.ErrorMsg = resultMessage.TrimEnd(',');

            return isvalid;
        }
        #endregion


        #region 序列化指令

        public void CloseWriter()
        {
            // Closes and nulls the writer under _WriterLock, so repeated calls close it only once;
            // the run loop then skips writing.
            lock (_WriterLock)
            {
                if (PaymentInvalidInstructionWriter != null)
                {
                    PaymentInvalidInstructionWriter.Close();
                    PaymentInvalidInstructionWriter = null;
                }
            }
        }

        #endregion

        #region 代替分割

        private void ReplaceDelimiter(PaymentOrder order)
        {
            order.CompactIdStr = order.CompactIdStr.Replace(';', ',');
            order.PendfareIdStr = order.PendfareIdStr.Replace(';', ',');
        }

        #endregion
    }

    /// <summary>
    /// Locked list that hands out instructions in arrival order, in counts decided by OrderRC.
    /// </summary>
    public class PaymentInstructionRCQueue
    {
        private object QueueLock { get; set; } = new object();

        private List<PaymentInstruction> Queue = new List<PaymentInstruction>();
        public ViewModel.Trade.RC_OrderSpeed OrderRC { get; private set; }

        /// <summary>
        /// The two constructors differ only in the OrderRC type they create; the second also takes
        /// a per-code count.
        /// </summary>
        public PaymentInstructionRCQueue(int orderCountPerTimeUnit, int timeUnitMilliseconds)
        {
            OrderRC = new ViewModel.Trade.RC_OrderSpeed(orderCountPerTimeUnit, timeUnitMilliseconds, 1, 1);
        }

        public PaymentInstructionRCQueue(int codeCountPerTimeUnit, int orderCountPerTimeUnit, int timeUnitMilliseconds)
        {
            OrderRC = new ViewModel.Trade.RC_OrderSpeedWithCode(codeCountPerTimeUnit,orderCountPerTimeUnit, timeUnitMilliseconds, 1, 1);
        }

        /// <summary>
        /// Null instructions are dropped.
        /// </summary>
        public void Enqueue(PaymentInstruction inst)
        {
            if (null == inst)
            {
                return;
            }

            lock (QueueLock)
            {
                Queue.Add(inst);
            }
        }

        /// <summary>
        /// Asks OrderRC for an allowed count, requesting min(maxCount, Count) when maxCount is
        /// positive or the whole queue otherwise, then removes that many from the front. Example:
        /// with 30 queued and maxCount 10, 10 are requested; if 10 are allowed, the first 10 are
        /// returned and 20 remain. Returns null, not an empty list, when none are allowed.
        /// </summary>
        public List<PaymentInstruction> Dequeue(int maxCount = 0)
        {
            lock (QueueLock)
            {
                //测速
                int nAllowCount = 0;
                nAllowCount = OrderRC.RC_ProcessOrdersCount(maxCount > 0 ? Math.Min(maxCount, Queue.Count) : Queue.Count);
                if (nAllowCount > 0)
                {
                    //获取待处理指令列表
                    var orders = Queue.Take(nAllowCount).ToList();
                    Queue.RemoveRange(0, nAllowCount);
                    return orders;
                }
            }

            return null;
        }

        public int Count
        {
            get
            {
                lock (QueueLock)
                {
                    return Queue.Count();
                }
            }
        }

        /// <summary>
        /// Returns a new list, so later queue changes do not affect it.
        /// </summary>
        public List<PaymentInstruction> CopyQueue()
        {
            lock (QueueLock)
            {
               return Queue.Select(x => x).ToList();
            }

        }

        public void Clear()
        {
            lock (QueueLock)
            {
                Queue.Clear();
            }
        }
    }
}
