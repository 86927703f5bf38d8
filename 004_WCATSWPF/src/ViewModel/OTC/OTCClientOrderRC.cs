/*
 * Holds the risk-control state for client instructions of one account type and account. The
 * constructor reads thresholds once from ClientTradeRIndexs and uses them to build a set of
 * counters and a set of send-rate queues. Callers enqueue instructions and later take what the
 * queues release, call OrderRC, CancelRC or ExchangeRC before sending, and report outcomes through
 * the RR methods so the counters move. Three locked sets track order numbers that are pending,
 * succeeded or failed. IsRCEnable is fixed at construction. When it is false every check passes
 * and the counting and Add methods do nothing, but rate queuing still applies.
 */
using System;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using ResWordKeys = UiStrings;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// OTC校验相关
    /// </summary>
    public class OTCClientOrderRC
    {
        public string AcctType { get; set; } = string.Empty;

        public string Acct { get; set; } = string.Empty;

        /// <summary>
        /// This flag is assigned only here and in the constructor, so it cannot change after
        /// construction. Every check, counter and Add method below consults it.
        /// </summary>
        public bool IsRCEnable { get; private set; } = true;

        public bool IsTradeEnable { get; private set; }


        #region 校验节点
        // 撤单重复校验
        private RC_SameCancel SameCancelRC { get; set; }

        // 撤单失败校验
        private RC_FailCancel FailCancelRC { get; set; }

        // 委托失败
        private RC_FailOrder FailOrderRC { get; set; }

        // 委托失败（连续）
        private RC_FailOrderContinue FailOrderContinueRC { get; set; }

        // 废单成功
        private RC_RejectOrder RejectOrderRC { get; set; }

        // 委托失败（比率）
        private RC_FailOrderPercent FailOrderPercentRC { get; set; }

        // 委托交易所限制
        private RC_ExchangeForbidden ExchangeForbiddenRC { get; set; }

        #endregion



        #region 发送速度控制
        /// <summary>
        /// The shared rate queue takes every instruction that no exchange queue takes. Its limit is
        /// the total limit minus the SH and SZ limits.
        /// </summary>
        private OTCClientInstructionRCQueue SpeedQueue { get; set; }

        /// <summary>
        /// Holds a queue only under "SH" and "SZ", and only when that exchange's limit is positive.
        /// When the dictionary is empty, all routing, dequeuing, copying and counting go through
        /// SpeedQueue alone.
        /// </summary>
        private Dictionary<string, OTCClientInstructionRCQueue> ExchangeToSpeedQueueDic { get; set; } = new();
        #endregion

        #region 回报跟踪
        // 待处理
        private readonly object ProcessedOrderNoLock = new();
        /// <summary>
        /// Each set has its own lock object, so work on one set never waits on another. HashSet
        /// ignores duplicate order numbers.
        /// </summary>
        private HashSet<string> TobeProcessedOrderNos = new HashSet<string>();

        // 成功
        private readonly object SuccessedOrderNoLock = new();
        private HashSet<string> SuccessedOrderNos = new();


        // 失败
        private readonly object FailedOrderNoLock = new();
        private HashSet<string> FailedOrderNos = new();
        #endregion



        public OTCClientOrderRC(string acctType, string acct)
        {
            AcctType = acctType;
            Acct = acct;

            IsTradeEnable = ClientTradeRIndexs.GetInstance().IsTradeEnable(acctType, acct);
            IsRCEnable = ClientTradeRIndexs.GetInstance().IsRCEnable(acctType, acct);

            // Each counter is built from this account's thresholds. The reject counter also
            // receives a filter that only accepts updates whose correlation type equals a fixed
            // string.
            FailOrderRC = new(ClientTradeRIndexs.GetInstance().FailOrderCounts(acctType, acct));
            RejectOrderRC = new(ClientTradeRIndexs.GetInstance().RejectOrderCounts(acctType, acct),
                ClientTradeRIndexs.GetInstance().RejectOrderPercent(acctType, acct),
                ClientTradeRIndexs.GetInstance().RejectOrderPercentBaseCount(acctType, acct), 
                acctType, acct, (p_Update => p_Update.m_strCorrType == "CLIENT_SCAN_ORDER@4"));

            FailCancelRC = new(ClientTradeRIndexs.GetInstance().FailCancelCounts(acctType, acct));
            SameCancelRC = new(ClientTradeRIndexs.GetInstance().SameCancelCount(acctType, acct));

            FailOrderPercentRC = new(ClientTradeRIndexs.GetInstance().FailOrderPercent(acctType, acct),
                ClientTradeRIndexs.GetInstance().FailOrderPercentBaseCount(acctType, acct));
            FailOrderContinueRC = new(ClientTradeRIndexs.GetInstance().FailOrderContinueCounts(acctType, acct));


            // An exchange queue is created only for a positive limit. For an option account the
            // queue also receives the option per-unit count as its first argument.
            int shSpeedLimit = ClientTradeRIndexs.GetInstance().ExchangeOrderCountPerTimeUnit_SH(acctType, acct);
            if (shSpeedLimit > 0)
            {
                ExchangeToSpeedQueueDic["SH"] = CATSBizBase.IsOptionAcct(acctType) ?
                    new(ClientTradeRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct),
                        shSpeedLimit, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct)):
                    new(shSpeedLimit, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));
            }

            int szSpeedLimit = ClientTradeRIndexs.GetInstance().ExchangeOrderCountPerTimeUnit_SZ(acctType, acct);
            if (szSpeedLimit > 0)
            {
                ExchangeToSpeedQueueDic["SZ"] = CATSBizBase.IsOptionAcct(acctType) ?
                    new(ClientTradeRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct),
                        szSpeedLimit, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct)):
                    new(szSpeedLimit, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));
            }

            // The shared queue gets the total minus both exchange limits. For example, a total of
            // 100 with SH 30 and SZ 20 leaves 50. With both exchange limits at 0 the shared queue
            // gets the whole 100.
            int speedLimit = ClientTradeRIndexs.GetInstance().OrderCountPerTimeUnit(acctType, acct);
            SpeedQueue = CATSBizBase.IsOptionAcct(acctType) ?
                new(ClientTradeRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct),
                    speedLimit - shSpeedLimit - szSpeedLimit, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct)):
                new(speedLimit - shSpeedLimit - szSpeedLimit, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));

            // Each exchange flagged as forbidden adds its code ("SH" or "SZ") to this list.
            // ExchangeRC then rejects that exchange.
            List<string> exchangeForbiddenList = new();
            if (ClientTradeRIndexs.GetInstance().IsExchangeForbidden_SH(acctType, acct))
            {
                exchangeForbiddenList.Add("SH");
            }

            if (ClientTradeRIndexs.GetInstance().IsExchangeForbidden_SZ(acctType, acct))
            {
                exchangeForbiddenList.Add("SZ");
            }
            ExchangeForbiddenRC = new(exchangeForbiddenList);

            // log
            WHelper.AppendEventLog(LogLevel.INFO, $"{AcctType}_{Acct} client trade rc params(rcenable: {IsRCEnable.ToString()},tradeenable: {IsTradeEnable.ToString()}" +
                    $",fail: {FailOrderRC.RIndex_FailOrderCount}" +
                    $",reject: {RejectOrderRC.RIndex_RejectOrderCount},rejectpercent: {RejectOrderRC.RIndex_RejectOrderCountPercent.ToString("p2")},rejectprecentbasecount: {RejectOrderRC.RIndex_RejectBaseCount}" +
                    $",failcancel: {FailCancelRC.RIndex_FailCancelCount},samecancel: {SameCancelRC.RIndex_SameCancelCount}" +
                    $",failpercent: {FailOrderPercentRC.RIndex_FailOrderCountPercent.ToString("p2")} {FailOrderPercentRC.RIndex_OrderBaseCount}" +
                    $",failcontinue: {FailOrderContinueRC.RIndex_FailOrderCount})");

            // The logged count is the total limit, taken before the exchange limits were
            // subtracted.
            WHelper.AppendEventLog(LogLevel.INFO, $"{acctType}_{acct} client trade speed params(count: {speedLimit},timeunit: {SpeedQueue.OrderRC.RIndex_TimeUnitMilliseconds}ms)");

            WHelper.AppendEventLog(LogLevel.INFO, $"{acctType}_{acct} client trade forbidden exchanges: {string.Join(",", exchangeForbiddenList)}");

            if (CATSBizBase.IsOptionAcct(acctType))
            {
                WHelper.AppendEventLog(LogLevel.INFO, $"{AcctType}_{Acct} client option trade max code count: {ClientTradeRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct)}");
            }

            if (shSpeedLimit > 0)
            {
                WHelper.AppendEventLog(LogLevel.INFO, $"{AcctType}_{Acct} client trade shanghai speed: {shSpeedLimit}");
            }

            if (szSpeedLimit > 0)
            {
                WHelper.AppendEventLog(LogLevel.INFO, $"{AcctType}_{Acct} client trade shenzhen speed: {szSpeedLimit}");
            }
        }


        #region 发送速度
        public void Enqueue(OTCClientInstruction inst)
        {
            // A null instruction is ignored and never queued.
            if (inst == null)
            {
                return;
            }

            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                // A cancel goes to the first queue that the dictionary enumerates. Its symbol is
                // not consulted, because the exchange is only taken from symbols of orders.
                if (OTCClientInstructionUtils.IsCancelInstruction(inst))
                {
                    var pair = this.ExchangeToSpeedQueueDic.FirstOrDefault();
                    pair.Value.Enqueue(inst);
                    return;
                }
                else
                {
                    // An order goes to the queue for its symbol's exchange when one exists.
                    // Otherwise it falls through to the shared queue.
                    var exchange = WHelper.ExtractExchange(inst.Symbol);
                    if (this.ExchangeToSpeedQueueDic.ContainsKey(exchange))
                    {
                        this.ExchangeToSpeedQueueDic[exchange].Enqueue(inst);
                        return;
                    }
                }
            }

            // The shared queue takes an instruction only when its configured per-unit count is
            // positive; otherwise the instruction is not queued at all. For example, with only an
            // SH queue and a shared count of 0, an SZ order goes nowhere.
            if (this.SpeedQueue.OrderRC.RIndex_OrderCountPerTimeUnit > 0)
            {
                this.SpeedQueue.Enqueue(inst);
            }
        }

        public List<OTCClientInstruction> Dequeue()
        {
            // Takes what each exchange queue releases first and what the shared queue releases
            // last, and skips null results. The combined list is returned even when it is empty.
            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                List<OTCClientInstruction> rcInstList = new List<OTCClientInstruction>();

                foreach (var speedQueueRC in this.ExchangeToSpeedQueueDic.Values)
                {
                    var _instList = speedQueueRC.Dequeue();
                    if (_instList != null)
                    {
                        rcInstList.AddRange(_instList);
                    }
                }

                var instList = this.SpeedQueue.Dequeue();
                if (instList != null)
                {
                    rcInstList.AddRange(instList);
                }

                return rcInstList;
            }

            // With no exchange queues, the shared queue's result is returned unchanged.
            return this.SpeedQueue.Dequeue();
        }

        public List<OTCClientInstruction> CopyRCInstructions()
        {
            // Follows the same order and null handling as Dequeue, but calls CopyQueue on each
            // queue instead of Dequeue.
            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                List<OTCClientInstruction> rcInstList = new List<OTCClientInstruction>();

                foreach (var speedQueueRC in this.ExchangeToSpeedQueueDic.Values)
                {
                    var _instList = speedQueueRC.CopyQueue();
                    if(_instList != null)
                    {
                        rcInstList.AddRange(_instList);
                    }
                }

                var instList = this.SpeedQueue.CopyQueue();
                if (instList != null)
                {
                    rcInstList.AddRange(instList);
                }

                return rcInstList;
            }

            return this.SpeedQueue.CopyQueue();
        }

        /// <summary>
        /// The shared queue is always cleared, even when exchange queues exist. With a filter only
        /// the instructions that match are removed.
        /// </summary>
        public void ClearRCInstructions(Predicate<OTCClientInstruction> match = null)
        {
            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                foreach (var speedQueueRC in this.ExchangeToSpeedQueueDic.Values)
                {
                    speedQueueRC.Clear(match);
                }
            }

            this.SpeedQueue.Clear(match);
        }

        public int GetRCInstructionsCount()
        {
            // Adds the counts of all exchange queues and then the shared queue's count. With no
            // exchange queues only the shared count is returned.
            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                int count = 0;

                foreach (var speedQueueRC in this.ExchangeToSpeedQueueDic.Values)
                {
                    count += speedQueueRC.Count;
                }

                count += this.SpeedQueue.Count;

                return count;
            }
            return this.SpeedQueue.Count;
        }
        #endregion


        #region 失败跟踪
        /// <summary>
        /// 委托失败,委托失败（连续）,废单跟踪
        /// </summary>
        /// <param name="count"></param>
        public void FailOrderRR(int count = 1)
        {
            if (this.IsRCEnable == false)
            {
                return;
            }

            // One report of failed orders advances three counters: total failures, consecutive
            // failures and the failure side of the ratio check.
            this.FailOrderRC.RR(count);
            this.FailOrderContinueRC.RR(count);
            this.FailOrderPercentRC.RR(count);
        }

        /// <summary>
        /// 委托成功, 委托失败（连续） 跟踪
        /// </summary>
        /// <param name="count"></param>
        public void SuccessOrderRR(int count = 1)
        {
            if (this.IsRCEnable == false)
            {
                return;
            }

            // A success resets only the consecutive-failure counter. The total-failure and ratio
            // counters keep their values.
            this.FailOrderContinueRC.RRReset();
        }

        public void FailCancelRR(int count = 1)
        {
            if (this.IsRCEnable == false)
            {
                return;
            }

            this.FailCancelRC.RR(count);
        }

        public void OrderRR(int count = 1)
        {
            if (this.IsRCEnable == false)
            {
                return;
            }

            // Counts a sent order toward the ratio counter's total, which is kept apart from the
            // failures that FailOrderRR adds.
            this.FailOrderPercentRC.RRTotalCounts(1);
        }

        public void CancelRR(string orderNoToCancel)
        {
            if (this.IsRCEnable == false)
            {
                return;
            }

            // Records a cancel attempt against this order number, so SameCancelRC.RC can later
            // compare repeats for the same number.
            this.SameCancelRC.RR(orderNoToCancel);
        }
        #endregion


        #region 校验
        public bool CancelRC(string orderNoToCancel, out string rcMsg)
        {
            rcMsg = string.Empty;
            if (this.IsRCEnable == false)
            {
                return true;
            }

            // The failed-cancel limit is checked before the repeated-cancel limit. Only the first
            // breach produces a message, built as a localized prefix, the configured limit and a
            // count suffix.
            if (this.FailCancelRC.RC() == false)
            {
                rcMsg = $"{ResourcesHelper.GetResource("Res_TheNumberOfFailedCancellationsHasReachedTheUpperLimit", WordsType.ORDER)}{FailCancelRC.RIndex_FailCancelCount}{ResourcesHelper.GetResource(nameof(ResWordKeys.Res_Second_Ci), WordsType.SUFFIX)}";
            }
            else if (this.SameCancelRC.RC(orderNoToCancel) == false)
            {
                rcMsg = $"{ResourcesHelper.GetResource("Res_RepeatedCancellationTimesReachedTheUpperLimit", WordsType.ORDER)}{SameCancelRC.RIndex_SameCancelCount}{ResourcesHelper.GetResource(nameof(ResWordKeys.Res_Second_Ci), WordsType.SUFFIX)}";
            }
            
            // The result is true exactly when no message was set.
            return string.IsNullOrEmpty(rcMsg);
        }

        public bool OrderRC(out string rcMsg)
        {
            rcMsg = string.Empty;
            if (this.IsRCEnable == false)
            {
                return true;
            }

            // The checks run in a fixed order: failure count, consecutive failures, failure ratio,
            // then rejects. They stop at the first that fails, so the message names only that
            // limit.
            if(this.FailOrderRC.RC() == false)
            {
                rcMsg = $"{ResourcesHelper.GetResource("Res_TheNumberOfFailedDelegatesHasReachedTheMaximum", WordsType.ORDER)}{FailOrderRC.RIndex_FailOrderCount}{ResourcesHelper.GetResource(nameof(ResWordKeys.Res_Second_Ci), WordsType.SUFFIX)}";
            }
            else if (this.FailOrderContinueRC.RC() == false)
            {
                rcMsg = $"{ResourcesHelper.GetResource("Res_TheNumberOfConsecutiveDelegateFailuresHasReachedTheUpperLimit", WordsType.ORDER)}{FailOrderContinueRC.RIndex_FailOrderCount}{ResourcesHelper.GetResource(nameof(ResWordKeys.Res_Second_Ci), WordsType.SUFFIX)}";
            }
            else if (this.FailOrderPercentRC.RC() == false)
            {
                // Ratio thresholds are formatted with "p2", meaning a percentage with two
                // decimals.
                rcMsg = $"{ResourcesHelper.GetResource("Res_FailedDelegationRatioReachesTheUpperLimit", WordsType.ORDER)}{FailOrderPercentRC.RIndex_FailOrderCountPercent.ToString("p2")}";
            }
            else if (this.RejectOrderRC.RC() == false)
            {
                // The reject counter can fail by count or by ratio. The message names whichever
                // trigger reports true, testing the count first, and falls back to a generic
                // reject message if neither does.
                if (this.RejectOrderRC.HasRejectOrderTrigger())
                {
                    rcMsg = $"{ResourcesHelper.GetResource("Res_RejectionTimesReachedTheUpperLimit", WordsType.ORDER)}{RejectOrderRC.RIndex_RejectOrderCount}{ResourcesHelper.GetResource(nameof(ResWordKeys.Res_Second_Ci), WordsType.SUFFIX)}";
                }
                else if (this.RejectOrderRC.HasRejectOrderPercentTrigger())
                {
                    rcMsg = $"{ResourcesHelper.GetResource("Res_RejectionRatioReachesTheUpperLimit", WordsType.ORDER)}{RejectOrderRC.RIndex_RejectOrderCountPercent.ToString("p2")}";
                }
                else
                {
                    rcMsg = $"{ResourcesHelper.GetResource("Res_TriggerTheRiskControlOfRejection")}";
                }
            }
            
            return string.IsNullOrEmpty(rcMsg);
        }

        public bool ExchangeRC(string exchange, out string rcMsg)
        {
            rcMsg = string.Empty;
            if (this.IsRCEnable == false)
            {
                return true;
            }

            // When the exchange is rejected, the message is assembled from a prefix, the
            // exchange's localized short name and a suffix.
            if (this.ExchangeForbiddenRC.RC(exchange) == false)
            {
                rcMsg = $"{ResourcesHelper.GetResource("Res_TradingIsNotAllowed", WordsType.PREFIX)}{ResourcesHelper.GetResource(WHelper.ConvertExchageToShortNameUIKey(exchange))}{ResourcesHelper.GetResource("Res_SubjectOf", WordsType.SUFFIX)}";
            }

            return string.IsNullOrEmpty(rcMsg);
        }
        #endregion


        #region 回报跟踪Order
        /// <summary>
        /// OrderNo 的状态：
        /// OTC 已提交
        /// FIX 未接受
        /// CATS 待处理 
        /// 
        /// 成功
        /// 失败
        /// </summary>

        public void AddTobeProcessedOrderNo(string orderNo)
        {
            // Blank or whitespace order numbers are ignored by every method in these sets. The Add
            // methods also do nothing when risk control is off, so in that case the Contains
            // methods stay false.
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            if (this.IsRCEnable == false)
            {
                return;
            }

            lock (ProcessedOrderNoLock)
            {
                TobeProcessedOrderNos.Add(orderNo);
            }
        }

        public void RemoveTobeProcessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            // Remove skips the enable check. Removing a number that is not present does nothing.
            lock (ProcessedOrderNoLock)
            {
                TobeProcessedOrderNos.Remove(orderNo);
            }
        }

        public bool ContainsTobeProcessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }

            lock (ProcessedOrderNoLock)
            {
                return TobeProcessedOrderNos.Contains(orderNo);
            }
        }

        #region 成功
        public void AddSuccessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            if (this.IsRCEnable == false)
            {
                return;
            }

            // Uses the same pattern as the pending set, under its own lock.
            lock (SuccessedOrderNoLock)
            {
                SuccessedOrderNos.Add(orderNo);
            }
        }

        public void RemoveSuccessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            lock (SuccessedOrderNoLock)
            {
                SuccessedOrderNos.Remove(orderNo);
            }
        }

        public bool ContainsSuccessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }

            lock (SuccessedOrderNoLock)
            {
                return SuccessedOrderNos.Contains(orderNo);
            }
        }
        #endregion

        #region 失败
        public void AddFailedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            if (this.IsRCEnable == false)
            {
                return;
            }

            // Uses the same pattern as the pending set, under its own lock.
            lock (FailedOrderNoLock)
            {
                FailedOrderNos.Add(orderNo);
            }
        }

        public void RemoveFailedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            lock (FailedOrderNoLock)
            {
                FailedOrderNos.Remove(orderNo);
            }
        }

        public bool ContainsFailedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
            }

            lock (FailedOrderNoLock)
            {
                return FailedOrderNos.Contains(orderNo);
            }
        }
        #endregion
        #endregion
    }
}
