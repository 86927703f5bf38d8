/*
 * Pairs a ClientInstruction with a settable IsSelected flag.
 */
namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public interface IClientInstructionWrapper
    {
        ClientInstruction Instruction { get; set; }

        bool IsSelected { get; set; }
    }
}
