/*
 * Guards order placement for one account with a rate queue of recent payment instructions and two
 * failure counters: a running total and a consecutive count. Their limits are read per account at
 * construction. Callers report each result through FailOrderRR or SuccessOrderRR and ask OrderRC
 * before placing the next order. A failure advances both counters, while a success clears only the
 * consecutive one. The queue methods pass straight through to the rate queue.
 */
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using System.Collections.Concurrent;
using WCATSWPF.ViewModel.Trade;
using DordeRo;


namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 下单风控队列
    /// </summary>
    public class PaymentOrderRC
    {
        /// <summary>
        /// 指令速率队列
        /// </summary>
        private PaymentInstructionRCQueue SpeedQueue { get; set; }
        /// <summary>
        /// 下单风控累计失败次数
        /// </summary>
        private RC_FailOrder FailOrderRC { get; set; }
        /// <summary>
        /// 下单风控连续累计失败次数
        /// </summary>
        private RC_FailOrderContinue FailOrderContinueRC { get; set; }
        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType { get; set; } = string.Empty;
        /// <summary>
        /// 账户
        /// </summary>
        public string Acct { get; set; } =  string.Empty;
        /// <summary>
        /// 是否启用风控
        /// </summary>
        public bool IsRCEnable { get; private set; } = true;
        /// <summary>
        /// 账户下单风控
        /// </summary>
        public PaymentOrderRC(string acctType, string acct)
        {
            this.AcctType = acctType;
            this.Acct = acct;
            this.IsRCEnable = true;
            // The running total of failures and the consecutive count each take their own
            // configured limit.
            this.FailOrderRC = new RC_FailOrder(PaymentAutoScanRIndexs.GetInstance().FailOrderCounts(acctType, acct));
            this.FailOrderContinueRC = new RC_FailOrderContinue(PaymentAutoScanRIndexs.GetInstance().FailOrderContinueCounts(acctType, acct));
            // The rate queue takes two settings fetched here: an order count per time unit and the
            // unit length in milliseconds. Both are handed over as values.
            this.SpeedQueue = new PaymentInstructionRCQueue(PaymentAutoScanRIndexs.GetInstance().OrderSpeedQueue(acctType, acct), PaymentAutoScanRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));
        }

        #region Queue
        public void Enqueue(PaymentInstruction inst)
        {
            if (inst == null)
                return;
            // Instructions are recorded only when the per-unit count limit is above zero. With a
            // limit of 0 or less the queue stays empty and instructions are dropped. A null
            // instruction is ignored.
            if(this.SpeedQueue.OrderRC.RIndex_OrderCountPerTimeUnit > 0)
                this.SpeedQueue.Enqueue(inst);
        }
        public List<PaymentInstruction> Dequeue()
        {
            return this.SpeedQueue.Dequeue(0);
        }
        /// <summary>
        /// 复制指令序列
        /// </summary>
        public List<PaymentInstruction> CopyRCInstructions()
        {
            return this.SpeedQueue.CopyQueue();
        }
        /// <summary>
        /// 清空指令序列
        /// </summary>
        public void ClearRCInstructions()
        {
            this.SpeedQueue.Clear();
        }
        /// <summary>
        /// 指令队列中指令的数量
        /// </summary>
        /// <returns></returns>
        public int GetRCInstructionsCount()
        {
            return this.SpeedQueue.Count;
        }
        #endregion
        
        /// <summary>
        /// 失败订单风控
        /// </summary>
        public void FailOrderRR(int count = 1)
        {
            if (!this.IsRCEnable)
                return;
            // Both counters advance by the same count. Only SuccessOrderRR resets the consecutive
            // counter, and nothing in this class lowers the running total.
            this.FailOrderRC.RR(count);
            this.FailOrderContinueRC.RR(count);
        }
        /// <summary>
        /// 成功订单风控
        /// </summary>
        public void SuccessOrderRR(int count = 1)
        {
            if (!this.IsRCEnable)
                return;
            // Only the consecutive counter is reset; the running total keeps every failure already
            // recorded.
            this.FailOrderContinueRC.RRReset();
        }
        /// <summary>
        /// 账户下单风控检测。
        /// </summary>
        /// <param name="rcMsg"></param>
        /// <returns></returns>
        public bool OrderRC(out string rcMsg)
        {
            rcMsg = string.Empty;
            if (!this.IsRCEnable)
                return true;
            // The total limit is checked first, so when both limits are reached only the
            // total-failure message is returned. Each message is built from a localized prefix,
            // the configured limit and a localized unit word.
            if (!this.FailOrderRC.RC())
            {
                rcMsg = $"{ResourcesHelper.GetResource("Res_TheNumberOfFailedDelegatesHasReachedTheMaximum", WordsType.AllUpper, null)}{FailOrderRC.RIndex_FailOrderCount}{ResourcesHelper.GetResource("Res_Second_Ci", WordsType.FirstUpper, null)}";
            }
            else if (!this.FailOrderContinueRC.RC())
            {
                rcMsg = $"{ResourcesHelper.GetResource("Res_TheNumberOfConsecutiveDelegateFailuresHasReachedTheUpperLimit", WordsType.AllUpper, null)}{FailOrderContinueRC.RIndex_FailOrderCount}{ResourcesHelper.GetResource("Res_Second_Ci", WordsType.FirstUpper, null)}";
            }
            // An empty message means both checks passed, so true allows the order.
            return string.IsNullOrEmpty(rcMsg);

        }
    }
}
