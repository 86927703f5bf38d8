/*
 * Turns one split CSV row into a GPDX UniversalInstruction for the universal import screen. A
 * 4-field row is account type, account, symbol and parameter; a 5-field row puts a source id
 * first. Any other count, or null, returns null.
 */
using System;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.GPDX
{
    public class GPDXUniversalInstructionReader : UniversalInstructionReader
    {
        public override UniversalInstruction ConvertToInstruction(string[] tokens)
        {
            if (tokens == null || (tokens.Length != 4 && tokens.Length != 5))
            {
                return null;
            }
            #region 4 without param
            if (tokens.Length == 4)
            {
                UniversalInstruction instruction = new UniversalInstruction();
                instruction.AcctType = (tokens[0]).Trim();      // in format aa
                instruction.Account = (tokens[1]).Trim();     // in format 123
                try
                {
                    // The symbol is padded and given its exchange suffix through WHelper. If
                    // either call throws, the trimmed symbol as written in the file is kept
                    // instead.
                    string simpleSymbol = (tokens[2]).Trim();
                    string paddedSymbol = WHelper.PadSymbol(simpleSymbol);
                    instruction.SymbolFull = WHelper.AppendExchange(paddedSymbol, true, true);
                }
                catch (Exception ex)
                {
                    instruction.SymbolFull = (tokens[2]).Trim();
                }
                // Every instruction from this reader gets the GPDX type key, whatever the row
                // contains.
                instruction.StrategyType = UniversalUtils._GPDX_TypeKey;
                instruction.Param = (tokens[3]).Trim();
                return instruction;
            }
            #endregion

            #region 5 with param
            if (tokens.Length == 5)
            {
                UniversalInstruction instruction = new UniversalInstruction();
                // In the 5-field form every later field moves one position to the right, so the
                // parameter is read from index 4.
                instruction.SourceID = (tokens[0]).Trim();
                instruction.AcctType = (tokens[1]).Trim();      // in format aa
                instruction.Account = (tokens[2]).Trim();     // in format 123
                try
                {
                    string simpleSymbol = (tokens[3]).Trim();
                    string paddedSymbol = WHelper.PadSymbol(simpleSymbol);
                    instruction.SymbolFull = WHelper.AppendExchange(paddedSymbol, true, true);
                }
                catch (Exception ex)
                {
                    instruction.SymbolFull = (tokens[3]).Trim();
                }

                instruction.StrategyType = UniversalUtils._GPDX_TypeKey;
                instruction.Param = (tokens[4]).Trim();
                return instruction;
            }
            #endregion
            return null;
        }

    }

}
