/*
 * Checks that ClientInstructionRCQueue releases only as many orders as the per-window count
 * allows. With 2 orders per 60000 ms, five queued orders come out as two, then nothing within the
 * same window, and the other three wait in enqueue order.
 */
using System.Linq;
using WCATSWPF.ViewModel.Trade.ClientTrade;

namespace WCATS.Tests.ClientTrade
{
    public class ClientInstructionRCQueueTests
    {
        [Fact]
        public void DequeueHandsOutOnlyWhatTheAccountsSpeedLimitAllowsAndKeepsTheRestInOrder()
        {
            // 2 orders a minute for the account: the queue the scanners send from
            var queue = new ClientInstructionRCQueue(2, 60000);
            foreach (var symbol in new[] { "600000.SH", "600001.SH", "600002.SH", "600003.SH", "600004.SH" })
                queue.Enqueue(new ClientInstruction { InstructionType = 'O', Symbol = symbol, Qty = 100 });
            // A null is enqueued as well, yet the copy below holds only the three real orders.
            queue.Enqueue(null);

            Assert.Equal(new[] { "600000.SH", "600001.SH" }, queue.Dequeue().Select(i => i.Symbol));
            Assert.Null(queue.Dequeue());
            Assert.Equal(new[] { "600002.SH", "600003.SH", "600004.SH" }, queue.CopyQueue().Select(i => i.Symbol));
        }
    }
}
