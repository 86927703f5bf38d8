
/*
 * Writes rejected algorithm instructions one item at a time, with Close to end output.
 */
namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// 算法废单信息输出
    /// </summary>
    public interface IUniversalInvalidInstructionWriter
    {
        void WriteUniversalInstruction(UniversalInvalidInstructionItem universalFailureCommandItem);

        void Close();
    }
}
