using WCATSWPF.ViewModel.OTC;

namespace WCATS.Tests.OTC
{
    /// <summary>
    /// Scanned OTC client instructions wait in the rate-controlled queue until the order speed lets
    /// them out.
    /// </summary>
    public class InstructionQueueTests
    {
        private static OTCClientInstruction Order(string symbol) =>
            new OTCClientInstruction { InstructionType = OTCClientInstruction.TYPE_ORDER, Symbol = symbol, Qty = 100 };

        [Fact]
        public void QueueReleasesInArrivalOrderNoMoreThanTheRateAllows()
        {
            // Two orders a minute: a third one waits, and a second call in the same minute gets nothing.
            var queue = new OTCClientInstructionRCQueue(2, 60000);
            queue.Enqueue(null);
            queue.Enqueue(Order("600000.SH"));
            queue.Enqueue(Order("000001.SZ"));
            queue.Enqueue(Order("600519.SH"));

            var first = queue.Dequeue();
            Assert.Equal(new[] { "600000.SH", "000001.SZ" }, first.Select(x => x.Symbol));
            Assert.Null(queue.Dequeue());
            Assert.Equal(1, queue.Count);
        }

        [Fact]
        public void MaxCountCapsOneRelease()
        {
            var queue = new OTCClientInstructionRCQueue(10, 60000);
            queue.Enqueue(Order("600000.SH"));
            queue.Enqueue(Order("000001.SZ"));

            Assert.Single(queue.Dequeue(1));
            Assert.Equal("000001.SZ", queue.CopyQueue().Single().Symbol);
        }
    }
}
