/*
 * Parses a CSV instruction file into UniversalInstruction objects. Each row must have 7 or 8
 * columns, and a single bad row rejects the whole file. ReadInstructionFile opens the file, Read
 * filters and converts the rows through ConvertToInstruction, and each result is stamped with the
 * file's base name as SourceGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using System.Collections;
using System.Runtime.CompilerServices;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    public class UniversalInstructionReader : IUniversalInstructionReader
    {
        public virtual IEnumerable<UniversalInstruction> ReadInstructionFile(string filePath)
        {
            // A null, empty or missing path yields null, not an empty sequence.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return null;
            using (CSVReader cr = new CSVReader(filePath))
            {
                List<UniversalInstruction> list = Read(filePath, cr);
                if (list == null)
                    return null;
                // Tags every instruction with the file's base name, so "orders.csv" becomes the
                // SourceGroup "orders".
                list.ForEach(x => { x.SourceGroup = Path.GetFileNameWithoutExtension(filePath); });
                return list;
            }
        }

        public List<UniversalInstruction> Read(string filePath, CSVReader cr)
        {
            // Drops empty rows and rows made of a single blank cell, then converts each remaining
            // row. A row that cannot be converted becomes null.
            var list = cr.Lines().Where(x => x.Length > 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList().Select(x => ConvertToInstruction(x)).ToList();
            // All or nothing: one null entry logs an error and makes the whole file return null.
            foreach (var i in list)
            {
                if (i == null)
                {
                    WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, string.Format("Read general instruction file, file {0} Wrong content: wrong number of columns included ", Path.GetFileName(filePath)));
                    return null;
                }
            }
            return list;
        }

        public virtual UniversalInstruction ConvertToInstruction(string[] tokens)
        {
            // Any column count other than 7 or 8 is rejected.
            if (tokens == null || (tokens.Length != 7 && tokens.Length != 8))
                return null;
            // Seven columns: account type, account, symbol, target quantity, side, strategy type
            // and parameters.
            if (tokens.Length == 7)
            {
                UniversalInstruction inst = new UniversalInstruction();
                inst.AcctType = tokens[0].Trim();
                inst.Account = tokens[1].Trim();
                // The symbol is padded and given an exchange suffix. If either step throws, the
                // trimmed raw text is kept.
                try
                {
                    var symbol = WHelper.PadSymbol(tokens[2].Trim());
                    inst.SymbolFull = WHelper.AppendExchange(symbol, true);
                }
                catch (Exception)
                {
                    inst.SymbolFull = tokens[2].Trim();
                }
                inst.TargetQty = tokens[3].Trim();
                inst.TradeSide = tokens[4].Trim();
                inst.StrategyType = tokens[5].Trim();
                inst.Param = tokens[6].Trim();
                return inst;
            }
            else if(tokens.Length == 8)
            {
                // Eight columns follow the same layout, preceded by a SourceID column.
                UniversalInstruction inst = new UniversalInstruction();
                inst.SourceID = tokens[0].Trim();
                inst.AcctType = tokens[1].Trim();
                inst.Account = tokens[2].Trim();
                try
                {
                    var symbol = WHelper.PadSymbol(tokens[3].Trim());
                    inst.SymbolFull = WHelper.AppendExchange(symbol, true);
                }
                catch (Exception)
                {
                    inst.SymbolFull = tokens[3].Trim();
                }
                inst.TargetQty = tokens[4].Trim();
                inst.TradeSide = tokens[5].Trim();
                inst.StrategyType = tokens[6].Trim();
                inst.Param = tokens[7].Trim();
                return inst;
            }
            return null;
        }
    }
}
