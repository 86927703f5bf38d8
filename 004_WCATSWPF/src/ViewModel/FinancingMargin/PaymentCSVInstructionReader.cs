/*
 * Parses one repayment CSV file into PaymentInstruction objects, one per line, and rejects the
 * whole file: if any line fails to parse it returns null. The owning client is taken from the file
 * name, not from the contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.IO;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class PaymentCSVInstructionReader
    {
        /// <summary>
        /// Returns null if any line has a wrong number of columns
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static IEnumerable<PaymentInstruction> ReadCSVInstructionFile(String filePath)
        {
            using (CSVReader reader = new CSVReader(filePath))
            {
                // All lines are materialised before the reader is disposed at the end of the using
                // block.
                var allTokens = reader.Lines().ToList();
                if (allTokens != null)
                {
                    List<PaymentInstruction> instructions = allTokens.Select(tokens => ReadCSVLine(tokens))
                        .ToList();

                    // A single bad line rejects the file, and that includes a line that produced
                    // an empty token array.
                    foreach (var ins in instructions)
                    {
                        if (ins == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, String.Format("CSV Document scan Payment {0} Wrong content: wrong number of columns", Path.GetFileName(filePath)));
                            return null;
                        }
                    }

                    instructions.ForEach(x =>
                    {
                        // Overwrites the empty ClientId set for each line; for example C001.csv
                        // gives ClientId C001.
                        x.ClientId = Path.GetFileNameWithoutExtension(filePath);                        
                    });                    

                    return instructions;
                }
                return null;
            }           
        }

        private static PaymentInstruction ReadCSVLine(String[] tokens)
        {
            if (tokens == null || tokens.Length == 0)
            {
                return null;
            }

            PaymentInstruction order = new PaymentInstruction();
            // At least 11 columns are required and are read by position 0 to 10; any further
            // columns are ignored, and fewer columns yield null.
            if (tokens.Length >= 11)
            {                
                order.ClientId = String.Empty;                
                order.AcctType = tokens[0].Trim();
                order.Acct = tokens[1].Trim();
                order.PayType = tokens[2].Trim();               
                order.RepayType = tokens[3].Trim();
                order.CashGroupProp = tokens[4].Trim();
                order.MoneyType = tokens[5].Trim();
                order.OccurBalance = tokens[6].Trim().ToDouble(-1);
                order.CompactId = tokens[7].Trim();
                order.CompactIdStr = tokens[8].Trim();
                order.PendfareIdStr = tokens[9].Trim();
                order.Reserved = tokens[10].Trim();
                return order;
            }
            return null;
        }        
    }
}
