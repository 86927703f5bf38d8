using WCATSWPF.ViewModel.OTC;

namespace WCATS.Tests.OTC
{
    /// <summary>
    /// Scanned OTC cancel instructions become the cancels the instruction process sends; an order
    /// instruction or none gives no cancel, and a cancel or none gives no order.
    /// (The order itself is a BaseOrderViewModel, whose Symbol setter loads WPF: not run here.)
    /// </summary>
    public class InstructionTranslationTests
    {
        [Fact]
        public void OnlyACancelInstructionTranslatesToACancel()
        {
            var ins = new OTCClientInstruction { InstructionType = 'C', ClientId = "C1", AcctType = "E1", Acct = "1001", OrderNo = "N1", ClientRemark = "r" };
            var cancel = OTCClientInstructionUtils.TranslateToCancel(ins);
            Assert.Equal(("E1", "1001", "N1", "r", ""), (cancel.AcctType, cancel.Acct, cancel.OrderNoToCancel, cancel.ClientRemark, cancel.ErrorMsg));
            Assert.Null(OTCClientInstructionUtils.TranslateToOrder(ins));
            Assert.Null(OTCClientInstructionUtils.TranslateToOrder(null));

            ins.InstructionType = 'O';
            Assert.Null(OTCClientInstructionUtils.TranslateToCancel(ins));
        }
    }
}
