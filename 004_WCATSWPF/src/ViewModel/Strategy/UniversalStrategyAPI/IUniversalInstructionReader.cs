/*
 * Reads UniversalInstruction records from a file or converts one token array; the enum numbers six
 * fields, Account=0 to Param=5.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public interface IUniversalInstructionReader
    {
        IEnumerable<UniversalInstruction> ReadInstructionFile(string filePath);

        UniversalInstruction ConvertToInstruction(string[] tokens);
    }


    public enum UniversalInstructionFields
    {
        Account,
        Symbol,
        TradeSide,
        TargetQty,
        InstructionType,
        Param,
    }

}
