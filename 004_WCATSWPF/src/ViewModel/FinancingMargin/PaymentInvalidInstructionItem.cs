/*
 * Carries one order outcome as text: client id, balance, result code and message, as written to
 * the DBF file.
 */
namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 还款还息指令错误定义
    /// </summary>
    public class PaymentInvalidInstructionItem
    {
        public string ClientId { get; set; }

        public string OccurBalance { get; set; }

        public string Code { get; set; }

        public string Message { get; set; }
    }
}
