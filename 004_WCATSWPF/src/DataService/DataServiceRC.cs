/*
 * Gates orders, cancels, strategy starts and exchange access for one account using risk-control
 * thresholds. The constructor reads the thresholds for the given account type and account from the
 * DataServiceRIndexs singleton, builds one checker object per rule and logs the settings. Callers
 * report outcomes through the RR methods (failed and successful orders, failed cancels, cancel
 * attempts, placed orders). They ask permission through the RC methods, which return false with a
 * localized message when a checker refuses. Three lock-guarded sets track order numbers as
 * pending, succeeded or failed.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.DataService
{
    public class DataServiceRC
    {
        /// <summary>
        /// Set once in the constructor from the account's configuration and only exposed and
        /// logged; none of the checks in this class consult them.
        /// </summary>
        public bool IsTradeEnable { get; private set; }
        public bool IsStrategyEnable { get; private set; }

        /// <summary>
        /// The true initializers are always overwritten in the constructor. IsOrderRCEnable gates
        /// the order, cancel and exchange methods and the Add methods for order numbers.
        /// IsStrategyRCEnable gates only the two strategy methods.
        /// </summary>
        public bool IsOrderRCEnable { get; private set; } = true;
        public bool IsStrategyRCEnable { get; private set; } = true;
        /// <summary>
        /// Each checker is built once in the constructor, and the running counts behind the RR and
        /// RC calls live inside it, so state persists for the life of this instance.
        /// </summary>
        private RC_SameCancel SameCancelRC { get; set; }
        private RC_FailCancel FailCancelRC { get; set; }
        private RC_FailOrder FailOrderRC { get; set; }
        private RC_FailOrderContinue FailOrderContinueRC { get; set; }
        private RC_RejectOrder RejectOrderRC { get; set; }
        private RC_FailOrderPercent FailOrderPercentRC { get; set; }
        private RC_ExchangeForbidden ExchangeForbiddenRC { get; set; }
        /// <summary>
        /// Speed and StrategySpeed are public and are not consulted by any RC method in this class;
        /// callers work with them directly.
        /// </summary>
        public RC_OrderSpeed Speed { get; private set; }

        /// <summary>
        /// Strategy-start failures reuse the RC_FailOrder checker type, but with the
        /// strategy-failure threshold and a counter separate from FailOrderRC.
        /// </summary>
        private RC_FailOrder FailStrategyRC { get; set; }
        public RC_OrderSpeed StrategySpeed { get; private set; }

        /// <summary>
        /// Each set has its own lock object, so work on one set never waits on another.
        /// </summary>
        private object ProcessedOrderNoLock = new object();
        private HashSet<string> TobeProcessedOrderNos = new HashSet<string>();

        private object SuccessedOrderNoLock = new object();
        private HashSet<string> SuccessedOrderNos = new HashSet<string>();

        private object FailedOrderNoLock = new object();
        private HashSet<string> FailedOrderNos = new HashSet<string>();

        /// <summary>
        /// The checkers are built from the constructor arguments, so assigning new values here
        /// later does not reload any thresholds; only the option log line reads these properties.
        /// </summary>
        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        public DataServiceRC(string acctType, string acct)
        {
            AcctType = acctType;
            Acct = acct;
            // Every threshold below comes from the same singleton, keyed by the account type and
            // account passed in.
            IsTradeEnable = DataServiceRIndexs.GetInstance().IsTradeEnable(acctType, acct);
            IsStrategyEnable = DataServiceRIndexs.GetInstance().IsStrategyEnable(acctType, acct);

            IsOrderRCEnable = DataServiceRIndexs.GetInstance().IsOrderRCEnable(acctType, acct);
            IsStrategyRCEnable = DataServiceRIndexs.GetInstance().IsStrategyRCEnable(acctType, acct);


            FailOrderRC = new RC_FailOrder(DataServiceRIndexs.GetInstance().FailOrderCounts(acctType, acct));
            // The predicate passed here is true for the client strategy orders (the corr types
            // GetCorrType gives); how RC_RejectOrder uses it is decided inside that class.
            RejectOrderRC = new RC_RejectOrder(
                DataServiceRIndexs.GetInstance().RejectOrderCounts(acctType, acct),
                DataServiceRIndexs.GetInstance().RejectOrderPercent(acctType, acct),
                DataServiceRIndexs.GetInstance().RejectOrderPercentBaseCount(acctType, acct),
                acctType, acct,
                x => WHelper.IsClientStrategyOrder(x.m_strCorrType));
            // FailCancelRC limits failed cancels in total, while SameCancelRC limits repeated
            // cancels of one order number (see CancelRR and CancelRC).
            FailCancelRC = new RC_FailCancel(DataServiceRIndexs.GetInstance().FailCancelCounts(acctType, acct));
            SameCancelRC = new RC_SameCancel(DataServiceRIndexs.GetInstance().SameCancelCount(acctType, acct));
            FailOrderPercentRC = new RC_FailOrderPercent(DataServiceRIndexs.GetInstance().FailOrderPercent(acctType, acct), DataServiceRIndexs.GetInstance().FailOrderPercentBaseCount(acctType, acct));
            FailOrderContinueRC = new RC_FailOrderContinue(DataServiceRIndexs.GetInstance().FailOrderContinueCounts(acctType, acct));
            // Option accounts get RC_OrderSpeedWithCode, which also receives the per-code order
            // limit; all other accounts get a plain RC_OrderSpeed built from the count per time
            // unit and the time unit in milliseconds.
            Speed = CATSBizBase.IsOptionAcct(acctType) ? 
                new RC_OrderSpeedWithCode(
                DataServiceRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct),
                DataServiceRIndexs.GetInstance().OrderCountPerTimeUnit(acctType, acct), 
                DataServiceRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct),
                1, 
                1) 
                :
                new RC_OrderSpeed(
                DataServiceRIndexs.GetInstance().OrderCountPerTimeUnit(acctType, acct), 
                DataServiceRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));
            // Only "SH" and "SZ" can enter this list, so when neither is forbidden the checker is
            // built from an empty list. ExchangeRC later hands the caller's exchange string to
            // this checker.
            List<string> exchanges=new List<string>();
            if (DataServiceRIndexs.GetInstance().IsExchangeForbidden_SH(acctType, acct))
            {
                exchanges.Add("SH");
            }
            if (DataServiceRIndexs.GetInstance().IsExchangeForbidden_SZ(acctType, acct))
            {
                exchanges.Add("SZ");
            }
            ExchangeForbiddenRC = new RC_ExchangeForbidden(exchanges);

            FailStrategyRC = new RC_FailOrder(DataServiceRIndexs.GetInstance().FailStrategyCounts(acctType, acct));
            // The strategy speed checker shares the order time unit and uses its own count limit.
            StrategySpeed = new RC_OrderSpeed(DataServiceRIndexs.GetInstance().StrategyCountPerTimeUnit(acctType, acct), DataServiceRIndexs.GetInstance().TimeUnitMilliseconds(acctType, acct));

            // The percentages are printed with the "p2" format, so a threshold of 0.05 is logged
            // as 5.00 % (spacing depends on culture).
            WHelper.AppendEventLog(LogLevel.Info, $"{acctType}_{acct} DataService order rc params(orderrcenable: {IsOrderRCEnable.ToString()},tradeenable: {IsTradeEnable.ToString()},strategyrcenable: {IsStrategyRCEnable.ToString()},strategyenable: {IsStrategyEnable.ToString()},orderfail: {FailOrderRC.RIndex_FailOrderCount},strategyfail: {FailStrategyRC.RIndex_FailOrderCount},reject: {RejectOrderRC.RIndex_RejectOrderCount},rejectpercent: {RejectOrderRC.RIndex_RejectOrderCountPercent.ToString("p2")},rejectprecentbasecount: {RejectOrderRC.RIndex_RejectBaseCount},failcancel: {FailCancelRC.RIndex_FailCancelCount},samecancel: {SameCancelRC.RIndex_SameCancelCount},failpercent: {FailOrderPercentRC.RIndex_FailOrderCountPercent.ToString("p2")} {FailOrderPercentRC.RIndex_OrderBaseCount},failcontinue: {FailOrderContinueRC.RIndex_FailOrderCount})");
            WHelper.AppendEventLog(LogLevel.Info, $"{acctType}_{acct} DataService order speed params(count: {Speed.RIndex_OrderCountPerTimeUnit},timeunit: {Speed.RIndex_TimeUnitMilliseconds}ms)");
            WHelper.AppendEventLog(LogLevel.Info, $"{acctType}_{acct} DataService strategy speed params(count: {StrategySpeed.RIndex_OrderCountPerTimeUnit},timeunit: {StrategySpeed.RIndex_TimeUnitMilliseconds}ms)");
            WHelper.AppendEventLog(LogLevel.Info, $"{acctType}_{acct} DataService order forbidden exchanges: {string.Join(",", exchanges)}");
            if (CATSBizBase.IsOptionAcct(acctType))
            {
                WHelper.AppendEventLog(LogLevel.Info, $"{AcctType}_{Acct} DataService option order max code count: {DataServiceRIndexs.GetInstance().OptionOrderCountCountPerTimeUinit(acctType, acct)}");
            }
        }

        /// <summary>
        /// Records strategy-start failures that StrategyRC checks; it does nothing when strategy
        /// risk control is off.
        /// </summary>
        public void FailStrategyRR(int count = 1)
        {
            if (!IsStrategyRCEnable) { return; }

            FailStrategyRC.RR(count);
        }
        /// <summary>
        /// One failed order feeds three checkers: the total failure count, the consecutive failure
        /// run and the failure share used by FailOrderPercentRC.
        /// </summary>
        public void FailOrderRR(int count = 1)
        {
            if (!IsOrderRCEnable) { return; }

            FailOrderRC.RR(count);
            FailOrderContinueRC.RR(count);
            FailOrderPercentRC.RR(count);
        }
        /// <summary>
        /// A success only resets the consecutive-failure run; the total failure count and the
        /// failure share keep their values.
        /// </summary>
        public void SuccessOrderRR(int count = 1)
        {
            if (!IsOrderRCEnable) { return; }
            FailOrderContinueRC.RRReset();
        }
        public void FailCancelRR(int count = 1)
        {
            if (!IsOrderRCEnable) { return; }

            FailCancelRC.RR(count);
        }

        /// <summary>
        /// Grows the order base that FailOrderPercentRC weighs against the failures recorded by
        /// FailOrderRR.
        /// </summary>
        public void OrderRR(int count = 1)
        {
            if (!IsOrderRCEnable) { return; }
            FailOrderPercentRC.RRTotalCounts(1);
        }
        /// <summary>
        /// Records one cancel attempt for this order number, giving SameCancelRC the per-order
        /// repeat count that CancelRC checks.
        /// </summary>
        public void CancelRR(string orderNoToCancel)
        {
            if (!IsOrderRCEnable) { return; }

            SameCancelRC.RR(orderNoToCancel);
        }
        /// <summary>
        /// Checks failed cancels first and repeated cancels second; only the first refusal is
        /// reported. The result is true exactly when no message was set, and it is also true when
        /// order risk control is off.
        /// </summary>
        public bool CancelRC(string orderNoToCancel, out string rcMsg)
        {
            rcMsg = string.Empty;
            if (!IsOrderRCEnable) { return true; }

            if (!FailCancelRC.RC())
            {
                // The message is a localized prefix, the configured threshold and a localized unit
                // word.
                rcMsg = $"{Helper.WHelper.GetLocalStrings("Res_TheNumberOfFailedCancellationsHasReachedTheUpperLimit")}{FailCancelRC.RIndex_FailCancelCount}{Helper.WHelper.GetLocalStrings("Res_Second_Ci")}";
            }
            else if (!SameCancelRC.RC(orderNoToCancel))
            {
                rcMsg = $"{Helper.WHelper.GetLocalStrings("Res_RepeatedCancellationTimesReachedTheUpperLimit")}{SameCancelRC.RIndex_SameCancelCount}{Helper.WHelper.GetLocalStrings("Res_Second_Ci")}";
            }
            return string.IsNullOrEmpty(rcMsg);
        }
        /// <summary>
        /// Checks run in a fixed order: total failures, consecutive failures, failure share, then
        /// rejections. The first refusing checker decides the message, so a later rule that would
        /// also refuse is not reported.
        /// </summary>
        public bool OrderRC(out string rcMsg)
        {
            rcMsg = string.Empty;
            if (!IsOrderRCEnable) { return true; }

            if (!FailOrderRC.RC())
            {
                rcMsg = $"{Helper.WHelper.GetLocalStrings("Res_TheNumberOfFailedDelegatesHasReachedTheMaximum")}{FailOrderRC.RIndex_FailOrderCount}{Helper.WHelper.GetLocalStrings("Res_Second_Ci")}";
            }
            else if (!FailOrderContinueRC.RC())
            {
                rcMsg = $"{Helper.WHelper.GetLocalStrings("Res_TheNumberOfConsecutiveDelegateFailuresHasReachedTheUpperLimit")}{FailOrderContinueRC.RIndex_FailOrderCount}{Helper.WHelper.GetLocalStrings("Res_Second_Ci")}";
            }
            else if (!FailOrderPercentRC.RC())
            {
                // The share is printed with "p2", so 0.3 shows as 30.00 %.
                rcMsg = Helper.WHelper.GetLocalStrings("Res_FailedDelegationRatioReachesTheUpperLimit") + FailOrderPercentRC.RIndex_FailOrderCountPercent.ToString("p2");
            }
            else if (!RejectOrderRC.RC())
            {
                // When the reject checker refuses, the message names the count trigger first, then
                // the percentage trigger. If RejectOrderRC reports neither, a generic rejection
                // message is used.
                if (RejectOrderRC.HasRejectOrderTrigger())
                {
                    rcMsg = $"{Helper.WHelper.GetLocalStrings("Res_RejectionTimesReachedTheUpperLimit")}{RejectOrderRC.RIndex_RejectOrderCount}{Helper.WHelper.GetLocalStrings("Res_Second_Ci")}";
                }
                else if (RejectOrderRC.HasRejectOrderPercentTrigger())
                {
                    rcMsg = Helper.WHelper.GetLocalStrings("Res_RejectionRatioReachesTheUpperLimit") + RejectOrderRC.RIndex_RejectOrderCountPercent.ToString("p2");
                }
                else
                {
                    rcMsg = Helper.WHelper.GetLocalStrings("Res_TriggerTheRiskControlOfRejection");
                }
            }
            return string.IsNullOrEmpty(rcMsg);
        }

        /// <summary>
        /// Gated by IsStrategyRCEnable rather than IsOrderRCEnable, so strategies can stay checked
        /// while order checks are off, or the reverse.
        /// </summary>
        public bool StrategyRC(out string rcMsg)
        {
            rcMsg = string.Empty;
            if (!IsStrategyRCEnable) { return true; }

            if (!FailStrategyRC.RC())
            {
                rcMsg = $"{Helper.WHelper.GetLocalStrings("Res_TheNumberOfFailedStartupPoliciesHasReachedTheMaximum")}{FailStrategyRC.RIndex_FailOrderCount}{Helper.WHelper.GetLocalStrings("Res_Second_Ci")}";
            }
            return string.IsNullOrEmpty(rcMsg);
        }
        /// <summary>
        /// Refuses when ExchangeForbiddenRC rejects the given exchange; it is always allowed when
        /// order risk control is off.
        /// </summary>
        public bool ExchangeRC(string exchange, out string rcMsg)
        {
            rcMsg = string.Empty;
            if (!IsOrderRCEnable) { return true; }

            if (!ExchangeForbiddenRC.RC(exchange))
            {
                // The exchange code is turned into a UI resource key and then into its localized
                // short name between the two message parts.
                rcMsg = Helper.WHelper.GetLocalStrings("Res_TradingIsNotAllowed") + Helper.WHelper.GetLocalStrings(WHelper.ConvertExchageToShortNameUIKey(exchange)) + Helper.WHelper.GetLocalStrings("Res_SubjectOf");
            }
            return string.IsNullOrEmpty(rcMsg);
        }

        /// <summary>
        /// Blank numbers are ignored, and a duplicate add leaves the set unchanged. With order risk
        /// control off nothing is added, so ContainsTobeProcessedOrderNo then returns false for
        /// every number.
        /// </summary>
        public void AddTobeProcessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return; }
            if (!IsOrderRCEnable) { return; }

            lock (ProcessedOrderNoLock)
            {
                TobeProcessedOrderNos.Add(orderNo);
            }
        }
        /// <summary>
        /// Removal is not gated by IsOrderRCEnable, and removing an absent number does nothing.
        /// </summary>
        public void RemoveTobeProcessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return; }
            lock (ProcessedOrderNoLock)
            {
                TobeProcessedOrderNos.Remove(orderNo);
            }
        }
        /// <summary>
        /// Blank input returns false without taking the lock.
        /// </summary>
        public bool ContainsTobeProcessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return false; }
            lock (ProcessedOrderNoLock)
            {
                return TobeProcessedOrderNos.Contains(orderNo);
            }
        }
        /// <summary>
        /// Same pattern as the pending set: blank numbers are skipped and nothing is added while
        /// order risk control is off.
        /// </summary>
        public void AddSuccessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return; }
            if (!IsOrderRCEnable) { return; }
            lock (SuccessedOrderNoLock)
            {
                SuccessedOrderNos.Add(orderNo);
            }
        }
        /// <summary>
        /// Works regardless of the risk-control switch; an absent number is a no-op.
        /// </summary>
        public void RemoveSuccessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return; }
            lock (SuccessedOrderNoLock)
            {
                SuccessedOrderNos.Remove(orderNo);
            }
        }
        public bool ContainsSuccessedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return false; }
            lock (SuccessedOrderNoLock)
            {
                return SuccessedOrderNos.Contains(orderNo);
            }
        }
        /// <summary>
        /// Failed numbers are kept apart from successes under their own lock; blank numbers and a
        /// disabled order switch skip the add.
        /// </summary>
        public void AddFailedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return; }
            if (!IsOrderRCEnable) { return; }
            lock (FailedOrderNoLock)
            {
                FailedOrderNos.Add(orderNo);
            }
        }
        public void RemoveFailedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return; }
            lock (FailedOrderNoLock)
            {
                FailedOrderNos.Remove(orderNo);
            }
        }
        /// <summary>
        /// Returns false for blank input or for any number never added, including every number
        /// while order risk control was off.
        /// </summary>
        public bool ContainsFailedOrderNo(string orderNo)
        {
            if (orderNo.IsNullOrEmptyOrWhiteSpace()) { return false; }
            lock (FailedOrderNoLock)
            {
                return FailedOrderNos.Contains(orderNo);
            }
        }
    }
}
