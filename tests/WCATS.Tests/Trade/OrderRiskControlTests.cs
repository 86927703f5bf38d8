/*
 * Exercises the risk-control classes one by one: the order-speed window, the failure and cancel
 * counters, the exchange ban, and the speed limit that also caps the distinct codes in a window. A
 * subclass feeds the speed window fixed moments so its timing is tested without waiting. Each
 * check shows the limit by its last allowed call and its first refused one.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.ViewModel.Trade;

namespace WCATS.Tests.Trade
{
    /// <summary>
    /// The order risk controls that DataServiceRC applies before an order or a cancel is sent.
    /// </summary>
    public class OrderRiskControlTests
    {
        /// <summary>
        /// Makes the protected counting method callable with a given moment instead of the clock.
        /// </summary>
        private sealed class ClockedOrderSpeed : RC_OrderSpeed
        {
            public ClockedOrderSpeed(int count, int ms, int executeTimes = 1) : base(count, ms, executeTimes) { }
            public int At(int count, DateTime moment) => RC_ProcessOrdersCount(count, moment);
        }

        [Fact]
        public void OrderSpeedGrantsOnlyTheQuotaLeftInTheWindow()
        {
            var t0 = new DateTime(2026, 1, 5, 9, 30, 0);
            var speed = new ClockedOrderSpeed(3, 1000);
            // Asking 5 with a quota of 3 grants the 3 that fit.
            Assert.Equal(3, speed.At(5, t0));
            // At 500 ms the first 3 are still inside the 1000 ms window, so nothing is granted.
            Assert.Equal(0, speed.At(1, t0.AddMilliseconds(500)));
            // The first grant leaves the window after 1000 ms and frees its quota.
            Assert.Equal(3, speed.At(3, t0.AddMilliseconds(1001)));

            // Spread over 4 slices of 250 ms, a fresh window grants 10 / 4 orders at once.
            Assert.Equal(2, new ClockedOrderSpeed(10, 1000, 4).At(10, t0));

            // A batch is granted whole or not at all: a partial grant gives its quota back.
            var live = new RC_OrderSpeed(3, 60000);
            // 2 of 3 used; the next 2 need more than the 1 left, so they are refused whole and the
            // 1 is still free.
            Assert.True(live.RC_TryProcessOrdersCount(2));
            Assert.False(live.RC_TryProcessOrdersCount(2));
            Assert.True(live.RC_TryProcessOrdersCount(1));
            Assert.False(live.RC_TryProcessOrdersCount(1));
            // With the quota spent, the interval it reports is above zero.
            Assert.True(live.GetValidIntervalMs() > 0);
        }

        [Fact]
        public void FailureAndCancelCountersBlockAtTheirLimits()
        {
            var fail = new RC_FailOrder(2);
            // One failure of a limit of 2 still passes; the second reaches the limit and blocks.
            fail.RR();
            Assert.True(fail.RC());
            fail.RR();
            Assert.False(fail.RC());

            var failInARow = new RC_FailOrderContinue(1);
            failInARow.RR();
            Assert.False(failInARow.RC());
            // A reset ends the run of failures, so orders pass again.
            failInARow.RRReset();
            Assert.True(failInARow.RC());

            // The share of failed orders counts only from the base count of orders on.
            var percent = new RC_FailOrderPercent(0.3, 5);
            // 3 failed of 4 is 75%, but 4 is below the base of 5, so it passes; at 6 orders, 3/6 =
            // 50% is over 30% and blocks.
            percent.RRTotalCounts(4);
            percent.RR(3);
            Assert.True(percent.RC());
            percent.RRTotalCounts(6);
            Assert.False(percent.RC());

            var sameCancel = new RC_SameCancel(2);
            // Cancels are counted per order number: the second cancel of 1001 blocks it, while
            // 1002 and an empty number still pass.
            sameCancel.RR("1001");
            Assert.True(sameCancel.RC("1001"));
            sameCancel.RR("1001");
            Assert.False(sameCancel.RC("1001"));
            Assert.True(sameCancel.RC("1002"));
            Assert.True(sameCancel.RC(""));

            var forbidden = new RC_ExchangeForbidden(new List<string> { "SH" });
            // Only the listed exchange is refused; other exchanges and null pass.
            Assert.False(forbidden.RC("SH"));
            Assert.True(forbidden.RC("SZ"));
            Assert.True(forbidden.RC(null));
        }

        [Fact]
        public void OptionSpeedLimitsTheDistinctCodesInTheWindowAndGivesBackAPartialBatch()
        {
            // the option accounts' scan queue: at most 2 codes a minute, 10 orders
            var queue = new WCATSWPF.ViewModel.Trade.ClientTrade.ClientInstructionRCQueue(2, 10, 60000);
            // Four instructions across three codes: the first three use two codes, and 10003 would
            // be a third, so it stays queued.
            foreach (var symbol in new[] { "10001.SH", "10001.SH", "10002.SH", "10003.SH" })
                queue.Enqueue(new WCATSWPF.ViewModel.Trade.ClientTrade.ClientInstruction { Symbol = symbol });
            Assert.Equal(3, queue.Dequeue().Count);
            Assert.Null(queue.Dequeue());
            Assert.Equal(1, queue.Count);

            var rc = new RC_OrderSpeedWithCode(2, 10, 60000);
            // Three new codes exceed the limit of 2, so the batch is refused and counts nothing,
            // which leaves room for C alone.
            Assert.False(rc.RC_TryProcessOrdersCountWithCodes(new List<string> { "A", "B", "C" }));
            Assert.True(rc.RC_TryProcessOrdersCountWithCodes(new List<string> { "C" }));
            // With C held, A and B would make three codes; A alone makes two.
            Assert.False(rc.RC_TryProcessOrdersCountWithCodes(new List<string> { "A", "B" }));
            Assert.True(rc.RC_TryProcessOrdersCountWithCodes(new List<string> { "A" }));
        }

        [Fact]
        public void OptionSpeedAtItsCodeLimitStillTakesOrdersForCodesAlreadyInTheWindow()
        {
            var rc = new RC_OrderSpeedWithCode(2, 10, 60000);
            // A and B fill the code limit; a batch of only those codes passes while the order
            // total, 5, stays within 10, and a new code is refused.
            Assert.True(rc.RC_TryProcessOrdersCountWithCodes(new List<string> { "A", "B" }));
            Assert.True(rc.RC_TryProcessOrdersCountWithCodes(new List<string> { "A", "B", "A" }));
            Assert.False(rc.RC_TryProcessOrdersCountWithCodes(new List<string> { "C" }));
        }
    }
}
