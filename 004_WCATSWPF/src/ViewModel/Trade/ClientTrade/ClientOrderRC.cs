/*
 * Applies per-account limits to client trading for one AcctType and Acct pair, and paces
 * instructions through rate queues. The constructor reads every limit once from the
 * ClientTradeRIndexs singleton. It then builds one checker object per limit, optional "SH" and
 * "SZ" queues plus a catch-all SpeedQueue, and logs the settings. Callers add instructions with
 * Enqueue and drain them with Dequeue. OrderRC, CancelRC and ExchangeRC return a pass flag with a
 * message, and the ...RR methods feed results back to the checkers. Three locked sets record order
 * numbers as waiting, succeeded or failed; while IsRCEnable is false, the checks pass and nothing
 * is recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;

using WCATSWPF.Helper;
using WCATSWPF.Const;


namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class ClientOrderRC
    {
        public string AcctType { get; set; } = String.Empty;
        public string Acct { get; set; } = String.Empty;
        public bool IsTradeEnable { get; private set; }
        /// <summary>
        /// The default of true is always overwritten in the constructor by the value from
        /// ClientTradeRIndexs.
        /// </summary>
        public bool IsRCEnable { get; private set; } = true;

        /// <summary>
        /// Keys are only "SH" and "SZ", and each is added only when that exchange's per-time-unit
        /// count is positive. An empty dictionary means every instruction is routed to SpeedQueue.
        /// </summary>
        private Dictionary<string, ClientInstructionRCQueue> ExchangeToSpeedQueueDic { get; set; } = new Dictionary<string, ClientInstructionRCQueue>();
        /// <summary>
        /// Each checker below is built once in the constructor from that account's values, and no
        /// member shown replaces them afterwards.
        /// </summary>
        private RC_SameCancel SameCancelRC { get; set; }
        private RC_FailCancel FailCancelRC { get; set; }
        private RC_FailOrder FailOrderRC { get; set; }
        private RC_FailOrderContinue FailOrderContinueRC { get; set; }
        private RC_RejectOrder RejectOrderRC { get; set; }
        private RC_FailOrderPercent FailOrderPercentRC { get; set; }
        private RC_ExchangeForbidden ExchangeForbiddenRC { get; set; }
        /// <summary>
        /// The catch-all queue. Its per-time-unit count is the account total minus both exchange
        /// counts.
        /// </summary>
        private ClientInstructionRCQueue SpeedQueue { get; set; }

        /// <summary>
        /// Each of the three order-number sets is touched only inside its own lock object, so work
        /// on one set never waits on another. The queues and checkers get no locking in this class.
        /// </summary>
        private object ProcessedOrderNoLock = new object();
        private HashSet<string> TobeProcessedOrderNos = new HashSet<string>();
        private object SuccessedOrderNoLock = new object();
        private HashSet<string> SuccessedOrderNos = new HashSet<string>();
        private object FailedOrderNoLock = new object();
        private HashSet<string> FailedOrderNos = new HashSet<string>();

        public ClientOrderRC(string acctType, string acct)
        {
            this.AcctType = acctType;
            this.Acct = acct;

            // Both flags are fixed at construction. A later change in ClientTradeRIndexs takes
            // effect only in a newly built ClientOrderRC.
            this.IsTradeEnable = ClientTradeRIndexs.GetInstance().IsTradeEnable(acctType, acct);
            this.IsRCEnable = ClientTradeRIndexs.GetInstance().IsRCEnable(acctType, acct);

            this.FailOrderRC =
                new RC_FailOrder(ClientTradeRIndexs.GetInstance().FailOrderCounts(acctType, acct));
            // Receives a reject count, a reject percent and its base count, the account pair, and
            // a predicate matching entries whose m_strCorrType equals "CLIENT_SCAN_ORDER@4".
            this.RejectOrderRC = new RC_RejectOrder(ClientTradeRIndexs.GetInstance().RejectOrderCounts(acctType, acct),
                ClientTradeRIndexs.GetInstance().RejectOrderPercent(acctType, acct),
                ClientTradeRIndexs.GetInstance().RejectOrderPercentBaseCount(acctType, acct),
                acctType, acct,
                x => x.m_strCorrType == "CLIENT_SCAN_ORDER@4");
            this.FailCancelRC =
                new RC_FailCancel(ClientTradeRIndexs.GetInstance().FailCancelCounts(acctType, acct));
            this.SameCancelRC = new RC_SameCancel(ClientTradeRIndexs.GetInstance().SameCancelCount(acctType, acct));
            this.FailOrderPercentRC = new RC_FailOrderPercent(ClientTradeRIndexs.GetInstance().FailOrderPercent(acctType, acct),
                ClientTradeRIndexs.GetInstance().FailOrderPercentBaseCount(acctType, acct));
            this.FailOrderContinueRC =
                new RC_FailOrderContinue(ClientTradeRIndexs.GetInstance().FailOrderContinueCounts(acctType, acct));

            int exchangeOrderCountPerTimeUnit_SH = ClientTradeRIndexs.GetInstance().ExchangeOrderCountPerTimeUnit_SH(acctType, acct);
            // An exchange queue is created only for a positive count. For option accounts, the
            // queue gets OptionOrderCountCountPerTimeUinit first, then the exchange count and the
            // time unit. Other accounts pass just the count and the time unit.
            if (exchangeOrderCountPerTimeUnit_SH > 0)
            {
                this.ExchangeToSpeedQueueDic["SH"] = CATSBizBase.IsOptionAcct(acctType) ?
                    new ClientInstructionRCQueue(ClientTradeRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct),
                        exchangeOrderCountPerTimeUnit_SH, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct)) :
                new ClientInstructionRCQueue(exchangeOrderCountPerTimeUnit_SH, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));
            }

            int exchangeOrderCountPerTimeUnit_SZ = ClientTradeRIndexs.GetInstance().ExchangeOrderCountPerTimeUnit_SZ(acctType, acct);
            if (exchangeOrderCountPerTimeUnit_SZ > 0)
            {
                this.ExchangeToSpeedQueueDic["SZ"] = CATSBizBase.IsOptionAcct(acctType) ?
                    new ClientInstructionRCQueue(ClientTradeRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct),
                        exchangeOrderCountPerTimeUnit_SZ, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct)) :
                    new ClientInstructionRCQueue(exchangeOrderCountPerTimeUnit_SZ, ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));
            }

            int orderCountPerTimeUnit = ClientTradeRIndexs.GetInstance().OrderCountPerTimeUnit(acctType, acct);
            // Example: an account total of 100 per time unit, with SH at 30 and SZ at 20, leaves
            // 50 for SpeedQueue. With both exchange counts at 0, SpeedQueue keeps all 100. The
            // subtraction uses the raw exchange counts whether or not their queues were created.
            this.SpeedQueue = CATSBizBase.IsOptionAcct(acctType) ?
                new ClientInstructionRCQueue(ClientTradeRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct),
                    orderCountPerTimeUnit - exchangeOrderCountPerTimeUnit_SH - exchangeOrderCountPerTimeUnit_SZ,
                    ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct)) :
                new ClientInstructionRCQueue(orderCountPerTimeUnit - exchangeOrderCountPerTimeUnit_SH - exchangeOrderCountPerTimeUnit_SZ,
                    ClientTradeRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));

            // Collects "SH" and/or "SZ" for the exchanges ClientTradeRIndexs reports as forbidden.
            // The list is handed to RC_ExchangeForbidden, which ExchangeRC consults.
            List<string> forbiddenExchangeCounts = new List<string>();
            if (ClientTradeRIndexs.GetInstance().IsExchangeForbidden_SH(acctType, acct))
            {
                forbiddenExchangeCounts.Add("SH");
            }
            if (ClientTradeRIndexs.GetInstance().IsExchangeForbidden_SZ(acctType, acct))
            {
                forbiddenExchangeCounts.Add("SZ");
            }
            this.ExchangeForbiddenRC = new RC_ExchangeForbidden(forbiddenExchangeCounts);

            // Logs each limit as configured. Percentages use the "p2" format, so a fraction of
            // 0.05 prints as 5.00 percent.
            WHelper.AppendEventLog(LogLevel.INFO, string.Format("{0}_{1} client trade rc params(rcenable: {2},tradeenable: {3},fail: {4},reject: {5},rejectpercent: {6},rejectprecentbasecount: {7},failcancel: {8},samecancel: {9},failpercent: {10} {11},failcontinue: {12})",
                this.AcctType, this.Acct, this.IsRCEnable.ToString(), this.IsTradeEnable.ToString(),
                 this.FailOrderRC.RIndex_FailOrderCount,
                 this.RejectOrderRC.RIndex_RejectOrderCount, this.RejectOrderRC.RIndex_RejectOrderCountPercent.ToString("p2"),
                 this.RejectOrderRC.RIndex_RejectBaseCount,
                 this.FailCancelRC.RIndex_FailCancelCount,
                 this.SameCancelRC.RIndex_SameCancelCount,
                 this.FailOrderPercentRC.RIndex_FailOrderCountPercent.ToString("p2"), this.FailOrderPercentRC.RIndex_OrderBaseCount,
                 this.FailOrderContinueRC.RIndex_FailOrderCount));

            // The logged count is the account total, not the smaller share left to SpeedQueue
            // after the exchange counts.
            WHelper.AppendEventLog(LogLevel.INFO, string.Format("{0}_{1} client trade speed params(count: {2},timeunit: {3}ms)",
                acctType, acct, orderCountPerTimeUnit, SpeedQueue.OrderRC.RIndex_TimeUnitMilliseconds));

            WHelper.AppendEventLog(LogLevel.INFO, string.Format("{0}_{1} client trade forbidden exchanges: {2}",
                 acctType, acct, string.Join(",", forbiddenExchangeCounts)));

            if (CATSBizBase.IsOptionAcct(acctType))
            {
                // Option accounts also log the option count that was passed first to each option
                // queue.
                WHelper.AppendEventLog(LogLevel.INFO, string.Format("{0}_{1} client option trade max code count: {2}",
                this.AcctType, this.Acct, ClientTradeRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct)));
            }

            if (exchangeOrderCountPerTimeUnit_SH > 0)
            {
                WHelper.AppendEventLog(LogLevel.INFO, string.Format("{0}_{1} client trade shanghai speed: {2}",
                   this.AcctType, this.Acct, exchangeOrderCountPerTimeUnit_SH));
            }

            if (exchangeOrderCountPerTimeUnit_SZ > 0)
            {
                WHelper.AppendEventLog(LogLevel.INFO, string.Format("{0}_{1} client trade shenzhen speed: {2}",
                   this.AcctType, this.Acct, exchangeOrderCountPerTimeUnit_SZ));
            }
        }

        public void Enqueue(ClientInstruction inst)
        {
            if (inst == null)
            {
                return;
            }

            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                // With exchange queues present, a cancel goes to whichever queue FirstOrDefault
                // returns from the dictionary, regardless of its symbol. An order goes to the
                // queue for the exchange WHelper.ExtractExchange derives from its Symbol.
                KeyValuePair<string, ClientInstructionRCQueue> kvp = default;
                if (ClientInstructionUtils.IsCancelInstruction(inst))
                {
                    kvp = this.ExchangeToSpeedQueueDic.FirstOrDefault();
                    kvp.Value.Enqueue(inst);
                    return;
                }
                string currentExchange = WHelper.ExtractExchange(inst.Symbol);

                // An exchange without its own queue falls through to SpeedQueue below.
                if (this.ExchangeToSpeedQueueDic.ContainsKey(currentExchange))
                {
                    this.ExchangeToSpeedQueueDic[currentExchange].Enqueue(inst);
                    return;
                }
            }

            // If SpeedQueue's per-time-unit count is zero or less, the method returns without
            // queuing the instruction anywhere.
            if (this.SpeedQueue.OrderRC.RIndex_OrderCountPerTimeUnit > 0)
            {
                this.SpeedQueue.Enqueue(inst);
            }
        }

        public List<ClientInstruction> Dequeue()
        {
            // Gathers from each exchange queue in dictionary order, then from SpeedQueue, into a
            // new list. Null results are skipped, so this branch always returns a list, possibly
            // empty. Without exchange queues, the SpeedQueue result is returned as is, with no
            // null check.
            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                List<ClientInstruction> list = new List<ClientInstruction>();
                foreach (var queue in this.ExchangeToSpeedQueueDic.Values)
                {
                    var insts = queue.Dequeue(0);
                    if (insts != null)
                    {
                        list.AddRange(insts);
                    }
                }

                var speedInsts = this.SpeedQueue.Dequeue(0);
                if (speedInsts != null)
                {
                    list.AddRange(speedInsts);
                }

                return list;
            }

            return this.SpeedQueue.Dequeue(0);
        }

        public List<ClientInstruction> CopyRCInstructions()
        {
            // Uses the same gathering order as Dequeue but calls CopyQueue instead of Dequeue.
            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                List<ClientInstruction> list = new List<ClientInstruction>();
                foreach (var queue in this.ExchangeToSpeedQueueDic.Values)
                {
                    var insts = queue.CopyQueue();
                    if (insts != null)
                    {
                        list.AddRange(insts);
                    }
                }

                var speedInsts = this.SpeedQueue.CopyQueue();
                if (speedInsts != null)
                {
                    list.AddRange(speedInsts);
                }

                return list;
            }

            return this.SpeedQueue.CopyQueue();
        }

        /// <summary>
        /// Clears every queue, or only the instructions that match when a filter is given.
        /// </summary>
        public void ClearRCInstructions(Predicate<ClientInstruction> match = null)
        {
            // The filter, null when omitted, is passed unchanged to every exchange queue's Clear
            // and then to SpeedQueue's.
            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                foreach (var queue in this.ExchangeToSpeedQueueDic.Values)
                {
                    queue.Clear(match);
                }
            }

            this.SpeedQueue.Clear(match);
        }
        public int GetRCInstructionsCount()
        {
            // Returns the sum of every exchange queue's Count plus SpeedQueue's Count.
            if (this.ExchangeToSpeedQueueDic.Count > 0)
            {
                int count = 0;
                foreach (var queue in this.ExchangeToSpeedQueueDic.Values)
                {
                    count += queue.Count;
                }
                count += this.SpeedQueue.Count;
                return count;
            }

            return this.SpeedQueue.Count;
        }

        /// <summary>
        /// One report reaches three checkers at once: FailOrderRC, FailOrderContinueRC and
        /// FailOrderPercentRC. Each gets the same count through RR.
        /// </summary>
        public void FailOrderRR(int count = 1)
        {
            if (!this.IsRCEnable)
            {
                return;
            }

            this.FailOrderRC.RR(count);
            this.FailOrderContinueRC.RR(count);
            this.FailOrderPercentRC.RR(count);
        }
        /// <summary>
        /// A success calls only RRReset on FailOrderContinueRC, so FailOrderRC and
        /// FailOrderPercentRC are not affected by successes.
        /// </summary>
        public void SuccessOrderRR(int count = 1)
        {
            if (!this.IsRCEnable)
            {
                return;
            }

            this.FailOrderContinueRC.RRReset();
        }

        public void FailCancelRR(int count = 1)
        {
            if (!this.IsRCEnable)
            {
                return;
            }

            this.FailCancelRC.RR(count);
        }

        /// <summary>
        /// Feeds FailOrderPercentRC through RRTotalCounts, while FailOrderRR feeds the same checker
        /// through RR.
        /// </summary>
        public void OrderRR(int count = 1)
        {
            if (!this.IsRCEnable)
            {
                return;
            }

            this.FailOrderPercentRC.RRTotalCounts(1);
        }

        /// <summary>
        /// Records the cancel in SameCancelRC under orderNoToCancel, the same key CancelRC later
        /// passes to SameCancelRC.RC.
        /// </summary>
        public void CancelRR(string orderNoToCancel)
        {
            if (!this.IsRCEnable)
            {
                return;
            }

            this.SameCancelRC.RR(orderNoToCancel);
        }

        #region CheckRC
        /// <summary>
        /// FailCancelRC is checked first, then SameCancelRC for this order number. Because of
        /// else-if, only the first one whose RC() returns false sets rcMsg. That message is
        /// resource text, then the configured limit, then a unit resource. The result is true
        /// exactly when rcMsg stays empty, and a disabled account passes with an empty message.
        /// </summary>
        public bool CancelRC(string orderNoToCancel, out string rcMsg)
        {
            rcMsg = string.Empty;

            if (!this.IsRCEnable)
            {
                return true;
            }

            if (!this.FailCancelRC.RC())
            {
                rcMsg = "Res_TheNumberOfFailedCancellationsHasReachedTheUpperLimit".GetResource() + this.FailCancelRC.RIndex_FailCancelCount + "Res_Second_Ci".GetResource();
            }
            else if (!this.SameCancelRC.RC(orderNoToCancel))
            {
                rcMsg = "Res_RepeatedCancellationTimesReachedTheUpperLimit".GetResource() + this.SameCancelRC.RIndex_SameCancelCount + "Res_Second_Ci".GetResource();
            }
            return string.IsNullOrEmpty(rcMsg);
        }

        /// <summary>
        /// Four checks run in this order: FailOrderRC, FailOrderContinueRC, FailOrderPercentRC,
        /// RejectOrderRC. Once one returns false from RC(), the later ones are not called, and that
        /// check alone writes rcMsg.
        /// </summary>
        public bool OrderRC(out string rcMsg)
        {
            rcMsg = string.Empty;

            if (!this.IsRCEnable)
            {
                return true;
            }

            if (!this.FailOrderRC.RC())
            {
                rcMsg = "Res_TheNumberOfFailedDelegatesHasReachedTheMaximum".GetResource() + this.FailOrderRC.RIndex_FailOrderCount + "Res_Second_Ci".GetResource();
            }
            else if (!this.FailOrderContinueRC.RC())
            {
                rcMsg = "Res_TheNumberOfConsecutiveDelegateFailuresHasReachedTheUpperLimit".GetResource() + this.FailOrderContinueRC.RIndex_FailOrderCount + "Res_Second_Ci".GetResource();
            }
            else if (!this.FailOrderPercentRC.RC())
            {
                // The percent limit is printed with "p2", and unlike the count messages, no unit
                // resource is appended.
                rcMsg = "Res_FailedDelegationRatioReachesTheUpperLimit".GetResource() + this.FailOrderPercentRC.RIndex_FailOrderCountPercent.ToString("p2");
            }
            else if (!this.RejectOrderRC.RC())
            {
                // The rejection message is chosen by which trigger RejectOrderRC reports. The
                // count trigger is tested first, then the percent trigger, and otherwise a general
                // rejection message is used.
                if (this.RejectOrderRC.HasRejectOrderTrigger())
                {
                    rcMsg = "Res_RejectionTimesReachedTheUpperLimit".GetResource() + this.RejectOrderRC.RIndex_RejectOrderCount + "Res_Second_Ci".GetResource();
                }
                else if (this.RejectOrderRC.HasRejectOrderPercentTrigger())
                {
                    rcMsg = "Res_RejectionRatioReachesTheUpperLimit".GetResource() + this.RejectOrderRC.RIndex_RejectOrderCountPercent.ToString("p2");
                }
                else
                {
                    rcMsg = "Res_TriggerTheRiskControlOfRejection".GetResource();
                }
            }
            return string.IsNullOrEmpty(rcMsg);
        }

        public bool ExchangeRC(string exchange, out string rcMsg)
        {
            rcMsg = string.Empty;

            if (!this.IsRCEnable)
            {
                return true;
            }

            if (!this.ExchangeForbiddenRC.RC(exchange))
            {
                // The message names the exchange through the resource key
                // WHelper.ConvertExchageToShortNameUIKey returns for it.
                rcMsg = "Res_TradingIsNotAllowed".GetResource() + WHelper.ConvertExchageToShortNameUIKey(exchange).GetResource() + "Res_SubjectOf".GetResource();
            }

            return string.IsNullOrEmpty(rcMsg);
        }
        #endregion

        /// <summary>
        /// Blank order numbers are ignored, and so are all numbers while IsRCEnable is false. In
        /// that case the set stays empty and ContainsTobeProcessedOrderNo returns false. A
        /// duplicate number leaves the HashSet unchanged.
        /// </summary>
        public void AddTobeProcessedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return;
            }

            if (!this.IsRCEnable)
            {
                return;
            }

            lock (this.ProcessedOrderNoLock)
            {
                this.TobeProcessedOrderNos.Add(orderNo);
            }
        }

        /// <summary>
        /// Removal does not check IsRCEnable, and removing a number that is not in the set does
        /// nothing.
        /// </summary>
        public void RemoveTobeProcessedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return;
            }

            lock (this.ProcessedOrderNoLock)
            {
                this.TobeProcessedOrderNos.Remove(orderNo);
            }
        }

        /// <summary>
        /// Blank input returns false without taking the lock.
        /// </summary>
        public bool ContainsTobeProcessedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return false;
            }

            lock (this.ProcessedOrderNoLock)
            {
                return this.TobeProcessedOrderNos.Contains(orderNo);
            }
        }

        /// <summary>
        /// Follows the same rules as AddTobeProcessedOrderNo, guarded by SuccessedOrderNoLock
        /// instead.
        /// </summary>
        public void AddSuccessedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return;
            }

            if (!this.IsRCEnable)
            {
                return;
            }

            lock (this.SuccessedOrderNoLock)
            {
                this.SuccessedOrderNos.Add(orderNo);
            }
        }

        public void RemoveSuccessedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return;
            }

            lock (this.SuccessedOrderNoLock)
            {
                this.SuccessedOrderNos.Remove(orderNo);
            }
        }

        public bool ContainsSuccessedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return false;
            }

            lock (this.SuccessedOrderNoLock)
            {
                return this.SuccessedOrderNos.Contains(orderNo);
            }
        }

        /// <summary>
        /// Follows the same rules again for the failed set, guarded by FailedOrderNoLock.
        /// </summary>
        public void AddFailedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return;
            }

            if (!this.IsRCEnable)
            {
                return;
            }

            lock (this.FailedOrderNoLock)
            {
                this.FailedOrderNos.Add(orderNo);
            }
        }

        public void RemoveFailedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return;
            }

            lock (this.FailedOrderNoLock)
            {
                this.FailedOrderNos.Remove(orderNo);
            }
        }

        public bool ContainsFailedOrderNo(string orderNo)
        {
            if (string.IsNullOrWhiteSpace(orderNo))
            {
                return false;
            }

            lock (this.FailedOrderNoLock)
            {
                return this.FailedOrderNos.Contains(orderNo);
            }
        }
    }
}
