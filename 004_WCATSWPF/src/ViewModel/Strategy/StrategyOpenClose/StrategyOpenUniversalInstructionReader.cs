/*
 * Turns one split line of an instruction file into a UniversalInstruction. A single column gives
 * just the symbol, three columns give symbol, strategy type and parameter, and null or any other
 * column count yields null. The symbol is padded and given an exchange suffix through WHelper; if
 * either step throws, the trimmed raw text is kept as the symbol instead of dropping the line.
 */
using CATSBizManager_CSharp;

using System;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.StrategyConditionTrade;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    public class StrategyOpenUniversalInstructionReader : UniversalInstructionReader
    {
        public override UniversalInstruction ConvertToInstruction(string[] tokens)
        {
            if (tokens == null || (tokens.Length != 1 && tokens.Length != 3))
            {
                return null;
            }
            if (tokens.Length == 1)
            {
                UniversalInstruction instruction = new UniversalInstruction();
                try
                {
                    var symbol = WHelper.PadSymbol(tokens[0].Trim());
                    instruction.SymbolFull = WHelper.AppendExchange(symbol);
                }
                catch (Exception)
                {
                    instruction.SymbolFull = tokens[0].Trim();
                }
                return instruction;
            }
            if (tokens.Length == 3)
            {
                UniversalInstruction instruction = new UniversalInstruction();
                try
                {
                    var symbol = WHelper.PadSymbol(tokens[0].Trim());
                    instruction.SymbolFull = WHelper.AppendExchange(symbol);
                }
                catch (Exception)
                {
                    instruction.SymbolFull = tokens[0].Trim();
                }
                // Strategy type and parameter are kept as trimmed text, with no validation here.
                instruction.StrategyType = tokens[1].Trim();
                instruction.Param = tokens[2].Trim();
                return instruction;
            }
            return null;
        }
    }
}
